using UnityEngine;

/// <summary>
/// A quadratic Bezier curve from start to end bent toward control; Interp(0) is start, Interp(1)
/// is end.
/// </summary>
public class QuadBez
{
	private Vector3 start;
	private Vector3 end;
	private Vector3 control;

	public QuadBez(Vector3 start, Vector3 end, Vector3 control)
	{
		this.start = start;
		this.end = end;
		this.control = control;
	}

	public Vector3 Interp(float t)
	{
		float u = 1 - t;
		return start * (u * u) + control * (2 * u * t) + end * (t * t);
	}
}
