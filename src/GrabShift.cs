using ComponentEngine;
using UnityEngine;

/// <summary>
/// Pulls the unit to the attacker's side.
/// </summary>
public class GrabShift : BaseShift
{
	public override ShiftImplement CreateImplemention(DomeUnitCore unit, DomeUnitCore attacker)
	{
		return new GrabShiftImplement(this, unit, attacker);
	}

	public override ShiftImplement CreateImplemention(DomeUnitCore unit, DomeUnitCore attacker, Vector3 dst_pos)
	{
		return new GrabShiftImplement(this, unit, dst_pos);
	}
}
