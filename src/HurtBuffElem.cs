/*
 * Listed in Hit.elems for XML loading; applying it creates a HurtBuffElemImplement carrying this
 * element, with work_interval and work_times, the target and start frame.
 */
using ComponentEngine;

public class HurtBuffElem : BaseElem
{
	public float work_interval;
	public int work_times;

	public override ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return new HurtBuffElemImplement(this, target, begin_frameo);
	}
}
