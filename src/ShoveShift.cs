using ComponentEngine;
using UnityEngine;

/// <summary>
/// Pushes the unit along with the attacker's leap.
/// </summary>
public class ShoveShift : BaseShift
{
	public override ShiftImplement CreateImplemention(DomeUnitCore unit, DomeUnitCore attacker)
	{
		return new ShoveShiftImplement(this, unit, attacker);
	}

	public override ShiftImplement CreateImplemention(DomeUnitCore unit, DomeUnitCore attacker, Vector3 dst_pos)
	{
		return new ShoveShiftImplement(this, unit, attacker, dst_pos);
	}
}
