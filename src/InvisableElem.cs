/*
 * Read through Hit.elems; applying it creates an InvisableElemImplement from this element, the
 * target and start frame.
 */
using ComponentEngine;

public class InvisableElem : BaseElem
{
	public override ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return new InvisableElemImplement(this, target, begin_frameo);
	}
}
