/*
 * Read through Hit.elems; applying it creates a HurtDeepenElemImplement from this element, the
 * target and the start frame.
 */
using ComponentEngine;

public class HurtDeepenElem : BaseElem
{
	public override ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return new HurtDeepenElemImplement(this, target, begin_frameo);
	}
}
