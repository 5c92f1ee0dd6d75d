/*
 * Hit data read by XmlSerializer through Hit.elems; applying it builds a FreezeElemImplement from
 * the start frame, the target and this element.
 */
using ComponentEngine;

public class FreezeElem : BaseElem
{
	public int respect_group;
	public int squeeze_group;

	public override ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return new FreezeElemImplement(begin_frameo, target, this);
	}
}
