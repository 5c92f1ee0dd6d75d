/*
 * Builds a BuffElemImplement from this element, the target and the starting frame.
 */
using ComponentEngine;

public class BuffElem : BaseElem
{
	public override ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return new BuffElemImplement(this, target, begin_frameo);
	}
}
