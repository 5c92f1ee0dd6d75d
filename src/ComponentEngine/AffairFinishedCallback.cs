/*
 * The affair counterpart of ActionFinishedCallback, taking the finished AffairBase instead.
 */
namespace ComponentEngine
{
	public delegate void AffairFinishedCallback(AffairBase affair, uint now, uint begin, uint end, bool delayed);
}
