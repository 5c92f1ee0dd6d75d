using System.Collections.Generic;
using ComponentEngine;

/// <summary>
/// An element a hit attaches to a unit (damage, cure, buff, control...). Each kind makes its own
/// ElemImplement; baseid tells the elements of one hit apart, _tex_id is the status icon (-1: none)
/// and _vfx the effects played on the unit.
/// </summary>
public class BaseElem
{
	public int baseid;
	public float time;
	public int _tex_id = -1;
	public List<VisualEffect> _vfx = new List<VisualEffect>();

	/// <summary>
	/// Null for a kind with no effect of its own.
	/// </summary>
	public virtual ElemImplement CreateImplemention(uint begin_frameo, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill = null, Bullet bullet = null)
	{
		return null;
	}
}
