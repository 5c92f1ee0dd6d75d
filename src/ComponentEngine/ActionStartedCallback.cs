/*
 * Signature for a started action; unlike squeeze or finish, it has no delayed flag.
 */
namespace ComponentEngine
{
	public delegate void ActionStartedCallback(ActionBase action, uint now, uint begin, uint end);
}
