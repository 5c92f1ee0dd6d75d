using UnityEngine;

/// <summary>
/// Fires emit_count bullets, emit_time seconds after the action starts and emit_interval seconds
/// apart, spread or scattered over a rectangle (width, length) or a fan of rings (fan_angle in
/// degrees, start_radius to end_radius), placed at emiter_offset and turned by emiter_rot around
/// the origin its rule names.
/// </summary>
public class Emiter
{
	public short baseid;
	public int emit_count = 1;
	public float emit_time;
	public float emit_interval;
	public EmitMode mode;
	public EmitOriginRule origin_rule;
	public EmitShape shape;
	public float width;
	public float length;
	public float fan_angle;
	public float start_radius;
	public float end_radius;
	public Vector3 emiter_offset;
	public Vector3 emiter_rot;
	public Vector3 emit_dir = Vector3.forward;
}
