using ComponentEngine;

/// <summary>
/// A shield that takes up to value points of damage for time seconds.
/// </summary>
public class ShieldElem : BaseElem
{
	public int value;

	public override ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return new ShieldElemImplement(this, target, begin_frameo);
	}
}
