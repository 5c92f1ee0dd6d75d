/*
 * Signature for playing an action helper against a target unit.
 */
namespace ComponentEngine
{
	public delegate void PlayActionDelegate(ActionHelper action_helper, DomeUnitCore target);
}
