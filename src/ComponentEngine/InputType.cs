/*
 * Two input kinds: EMove is 0, and EAttack is 1.
 */
namespace ComponentEngine
{
	public enum InputType
	{
		EMove,
		EAttack,
	}
}
