// Engine stand-in: Unity's GeometryUtility: camera frustum planes and the box test.
namespace UnityEngine
{
	public static class GeometryUtility
	{
		// left, right, bottom, top, near, far; normals point inside, as in Unity
		public static Plane[] CalculateFrustumPlanes(Camera cam)
		{
			Transform t = cam.transform;
			Vector3 p = t.position, f = t.rotation * Vector3.forward, r = t.rotation * Vector3.right, u = t.rotation * Vector3.up;
			float tanV = (float)System.Math.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float tanH = tanV * cam.aspect;
			return new Plane[] {
				new Plane(Vector3.Cross(u, f - r * tanH), p),
				new Plane(Vector3.Cross(f + r * tanH, u), p),
				new Plane(Vector3.Cross(f - u * tanV, r), p),
				new Plane(Vector3.Cross(r, f + u * tanV), p),
				new Plane(f, p + f * cam.nearClipPlane),
				new Plane(-f, p + f * cam.farClipPlane)
			};
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds b)
		{
			foreach (Plane pl in planes)
			{
				Vector3 n = pl.normal, c = b.center, e = b.extents;
				Vector3 far = new Vector3(c.x + (n.x >= 0 ? e.x : -e.x), c.y + (n.y >= 0 ? e.y : -e.y), c.z + (n.z >= 0 ? e.z : -e.z));
				if (pl.GetDistanceToPoint(far) < 0f) return false;
			}
			return true;
		}
	}
}
