using ComponentEngine;

public class SlowDownElem : BaseElem
{
	/// <summary>
	/// Per mille of the move speed.
	/// </summary>
	public float rate_value;

	public override ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return new SpeedElemImplement(this, target);
	}
}
