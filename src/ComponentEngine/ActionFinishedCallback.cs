/*
 * Signature for a finished action: current, begin and end frames, and a delayed flag.
 */
namespace ComponentEngine
{
	public delegate void ActionFinishedCallback(ActionBase action, uint now, uint begin, uint end, bool delayed);
}
