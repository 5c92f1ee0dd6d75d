/*
 * Signature for an action ending, given the current and the next action helper.
 */
namespace ComponentEngine
{
	public delegate void PlayActionEndDelegate(ActionHelper current_action_pointer, ActionHelper next_action);
}
