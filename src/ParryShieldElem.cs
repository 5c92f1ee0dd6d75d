/*
 * Creates this element's ParryShieldElemImplement, bound to the target unit and to the begin frame
 * it receives.
 */
using ComponentEngine;

public class ParryShieldElem : BaseElem
{
	public override ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return new ParryShieldElemImplement(this, target, begin_frameo);
	}
}
