// Engine stand-in: Unity's SphereCollider.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}

		public override Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * WorldRadius); }
		}

		internal override bool Touches(Bounds b)
		{
			Vector3 c = transform.TransformPoint(center), lo = b.min, hi = b.max;
			Vector3 p = new Vector3(Mathf.Clamp(c.x, lo.x, hi.x), Mathf.Clamp(c.y, lo.y, hi.y), Mathf.Clamp(c.z, lo.z, hi.z));
			return (p - c).sqrMagnitude <= WorldRadius * WorldRadius;
		}
	}
}
