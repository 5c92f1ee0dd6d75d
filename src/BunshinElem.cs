/*
 * Builds a BunshinElemImplement from this element, the target and the starting frame.
 */
using ComponentEngine;

public class BunshinElem : BaseElem
{
	public override ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return new BunshinElemImplement(this, target, begin_frameo);
	}
}
