// Engine stand-in: Unity's Collider: an axis-aligned box in the world (rotation left out),
// which Physics casts rays against and tests triggers with.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal static List<Collider> lAll = new List<Collider>();

		public bool enabled = true;
		public bool isTrigger;

		public Collider() { lAll.Add(this); }

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal bool Live { get { return enabled && gameObject.activeInHierarchy; } }

		// whether this collider's volume touches the box
		internal virtual bool Touches(Bounds b)
		{
			Bounds a = bounds;
			Vector3 d = a.center - b.center, e = a.extents + b.extents;
			return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y && Mathf.Abs(d.z) <= e.z;
		}

		// a box at the transform: local center and size scaled by the lossy scale
		protected Bounds ScaledBox(Vector3 center, Vector3 size)
		{
			Vector3 s = transform.lossyScale;
			return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
		}
	}
}
