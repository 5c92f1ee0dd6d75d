using ComponentEngine;
using UnityEngine;

/// <summary>
/// Moves the unit by distance (x, z in its own facing) on an arc of height distance.y.
/// </summary>
public class FixedShift : BaseShift
{
	public Vector3 distance;

	public override ShiftImplement CreateImplemention(DomeUnitCore unit, DomeUnitCore attacker)
	{
		return new FixedShiftImplement(this, unit);
	}

	public override ShiftImplement CreateImplemention(DomeUnitCore unit, DomeUnitCore attacker, Vector3 dst_pos)
	{
		return new FixedShiftImplement(this, unit, dst_pos);
	}
}
