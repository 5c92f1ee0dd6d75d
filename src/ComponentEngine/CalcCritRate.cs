/*
 * Signature mapping a crit value and the target's combat part to a float rate.
 */
namespace ComponentEngine
{
	public delegate float CalcCritRate(int crit, CombatPartComponent target);
}
