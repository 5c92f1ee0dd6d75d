/*
 * Signature for a squeezed action, taking the same arguments as the finish callback.
 */
namespace ComponentEngine
{
	public delegate void ActionSqueezedCallback(ActionBase action, uint now, uint begin, uint end, bool delayed);
}
