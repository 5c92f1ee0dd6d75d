/*
 * Callback signature with nothing to pass and nothing to return.
 */
namespace ComponentEngine
{
	public delegate void ConditionDone();
}
