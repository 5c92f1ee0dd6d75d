// Engine stand-in: UnityEngine.Transform, a node of the object tree with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 vLocalPosition = Vector3.zero, vLocalScale = Vector3.one;
		internal Quaternion qLocalRotation = Quaternion.identity;
		internal Transform tParent;
		internal List<Transform> lChildren = new List<Transform>();

		public Vector3 localPosition { get { return vLocalPosition; } set { vLocalPosition = value; } }
		public Quaternion localRotation { get { return qLocalRotation; } set { qLocalRotation = value; } }
		public Vector3 localScale { get { return vLocalScale; } set { vLocalScale = value; } }
		public Vector3 localEulerAngles { get { return qLocalRotation.eulerAngles; } set { qLocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return tParent == null ? vLocalPosition : tParent.TransformPoint(vLocalPosition); }
			set { vLocalPosition = tParent == null ? value : tParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return tParent == null ? qLocalRotation : tParent.rotation * qLocalRotation; }
			set { qLocalRotation = tParent == null ? value : Quaternion.Inverse(tParent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return tParent == null ? vLocalScale : Vector3.Scale(tParent.lossyScale, vLocalScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = qLocalRotation * Vector3.Scale(vLocalScale, p) + vLocalPosition;
			return tParent == null ? v : tParent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(qLocalRotation) * ((tParent == null ? p : tParent.InverseTransformPoint(p)) - vLocalPosition);
			return new Vector3(v.x / vLocalScale.x, v.y / vLocalScale.y, v.z / vLocalScale.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		// Setting the parent keeps the world position, rotation and scale, as in Unity.
		public Transform parent
		{
			get { return tParent; }
			set { SetParent(value); }
		}
		void SetParent(Transform p)
		{
			for (Transform t = p; t != null; t = t.tParent)
				if (t == this) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			Host.ChangeActive(gameObject, () =>
			{
				if (tParent != null) tParent.lChildren.Remove(this);
				tParent = p;
				if (p != null) p.lChildren.Add(this);
			});
			position = pos;
			rotation = rot;
			Vector3 ps = p == null ? Vector3.one : p.lossyScale;
			vLocalScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
		}
		public Transform root { get { return tParent == null ? this : tParent.root; } }
		public int childCount { get { return lChildren.Count; } }
		public Transform GetChild(int index) { return lChildren[index]; }
		/// <summary>
		/// Children are enumerated from a copy of the child list taken when the loop starts, so
		/// reparenting or adding children inside a foreach does not change what it visits. Unity's
		/// enumerator reads the live child list by index instead.
		/// </summary>
		public IEnumerator GetEnumerator() { return new List<Transform>(lChildren).GetEnumerator(); }

		// A child by name, or by a path of names separated by '/'.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.lChildren)
					if (c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
	}
}
