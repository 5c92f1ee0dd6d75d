/*
 * Read through Hit.elems; applying it passes this element, with its formula, to a
 * HurtElemImplement with target, attacker, skill and bullet.
 */
using ComponentEngine;

public class HurtElem : BaseElem
{
	public string formula;

	public override ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return new HurtElemImplement(this, target, attacker, skill, bullet);
	}
}
