using UnityEngine;

/// <summary>
/// A Catmull-Rom spline through the given points; Interp(0) is the first point, Interp(1) the
/// last.
/// </summary>
public class CRSpline
{
	private Vector3[] pts;

	public CRSpline(Vector3[] points)
	{
		// The ends are doubled so the curve runs through the first and the last point.
		pts = new Vector3[points.Length + 2];
		points.CopyTo(pts, 1);
		pts[0] = points[0];
		pts[pts.Length - 1] = points[points.Length - 1];
	}

	public Vector3 Interp(float t)
	{
		int iSections = pts.Length - 3;
		t = Mathf.Clamp01(t);
		int i = Mathf.Min(Mathf.FloorToInt(t * iSections), iSections - 1);
		float u = t * iSections - i;
		Vector3 a = pts[i];
		Vector3 b = pts[i + 1];
		Vector3 c = pts[i + 2];
		Vector3 d = pts[i + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}
}
