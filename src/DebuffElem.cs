/*
 * Builds a DebuffElemImplement from itself, the target and the begin frame; the attacker, skill
 * and bullet are dropped.
 */
using ComponentEngine;

public class DebuffElem : BaseElem
{
	public override ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return new DebuffElemImplement(this, target, begin_frameo);
	}
}
