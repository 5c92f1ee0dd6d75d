/*
 * The affair counterpart of ActionStartedCallback; a start carries no delayed flag.
 */
namespace ComponentEngine
{
	public delegate void AffairStartedCallback(AffairBase affair, uint now, uint begin, uint end);
}
