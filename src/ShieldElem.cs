using ComponentEngine;

/// <summary>
/// A shield: a timed marker with its visual, running for time seconds.
/// </summary>
public class ShieldElem : BaseElem
{
	public override ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return new ShieldElemImplement(this, target, begin_frameo);
	}
}
