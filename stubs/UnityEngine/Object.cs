// Engine stand-in: UnityEngine.Object, the base of every engine object (destroyed objects compare equal to null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string strName = "";
		public virtual string name { get { return strName; } set { strName = value; } }
		internal bool bDestroyed;

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		internal Object CloneShallow() { return (Object)MemberwiseClone(); }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.bDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && !this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		// A copy, as Unity's Instantiate: a GameObject or component copies its whole tree, other objects their fields.
		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) return Host.CloneGameObject(go);
			if (original is Component c) return Host.CloneGameObject(c.gameObject).lComponents[c.gameObject.lComponents.IndexOf(c)];
			// MemberwiseClone copies references, so a copied Material shares its property
			// dictionary with the original and a SetColor on either shows on both, whereas Unity's
			// copy is independent.
			Object o = original.CloneShallow();
			o.name = original.name + "(Clone)";
			return o;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o is GameObject go ? go.transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj) Host.lPendingDestroy.Add(new KeyValuePair<Object, double>(obj, Host.dTime + t));
		}
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
		/// <summary>
		/// The allowDestroyingAssets argument is ignored here; Unity refuses to destroy an asset
		/// unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Host.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go) go.transform.root.gameObject.bDontDestroyOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject go in Host.lObjects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) l.Add(go);
				foreach (Component c in go.lComponents)
					if (type.IsInstanceOfType(c)) l.Add(c);
			}
			Array a = Array.CreateInstance(type, l.Count);
			for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
			return (Object[])a;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			Object[] a = FindObjectsOfType(type);
			return a.Length > 0 ? a[0] : null;
		}
	}
}
