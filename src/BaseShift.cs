using ComponentEngine;
using UnityEngine;

/// <summary>
/// A move a hit forces on the unit it lands on, lasting time seconds; with ignore_collision the
/// unit passes through the others meanwhile. Each kind makes its own ShiftImplement, toward its
/// own target or toward dst_pos.
/// </summary>
public abstract class BaseShift
{
	public float time;
	public bool ignore_collision;

	public abstract ShiftImplement CreateImplemention(DomeUnitCore unit, DomeUnitCore attacker);
	public abstract ShiftImplement CreateImplemention(DomeUnitCore unit, DomeUnitCore attacker, Vector3 dst_pos);
}
