/*
 * Creates a SilenceElemImplement from the begin frame, the target and this element; attacker,
 * skill and bullet are not passed on.
 */
using ComponentEngine;

public class SilenceElem : BaseElem
{
	public int respect_group;
	public int squeeze_group;

	public override ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return new SilenceElemImplement(begin_frameo, target, this);
	}
}
