/*
 * The affair counterpart of ActionSqueezedCallback: the squeezed affair, its frames and a delayed
 * flag.
 */
namespace ComponentEngine
{
	public delegate void AffairSqueezedCallback(AffairBase affair, uint now, uint begin, uint end, bool delayed);
}
