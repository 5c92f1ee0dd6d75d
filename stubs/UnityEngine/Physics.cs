// Engine stand-in: Unity's Physics in its plainest form: rays against the colliders' world boxes,
// and trigger enter/exit messages (Step, called by Host once a frame). No bodies are simulated.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		static HashSet<KeyValuePair<Collider, Collider>> setTouching = new HashSet<KeyValuePair<Collider, Collider>>();

		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			return Cast(ray.origin, ray.direction, 0f, out hit, Mathf.Infinity, DefaultRaycastLayers, null, true);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			return Cast(origin, direction, 0f, out hit, maxDistance, layerMask, null, true);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask)
		{
			return Cast(start, end - start, 0f, out hit, (end - start).magnitude, layerMask, null, true);
		}

		// the capsule's two end spheres swept along the direction; the nearer hit counts
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			RaycastHit h2;
			bool b1 = Cast(point1, direction, radius, out hit, maxDistance, layerMask, null, true);
			bool b2 = Cast(point2, direction, radius, out h2, maxDistance, layerMask, null, true);
			if (b2 && (!b1 || h2.distance < hit.distance)) hit = h2;
			return b1 || b2;
		}

		// nearest hit of a ray (a sphere when radius > 0) against the live colliders' boxes grown by
		// the radius; colliders that hold the origin are passed through, as in Unity, and so are those
		// on the object of `ignore` and its children
		internal static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float maxDistance, int layerMask, Collider ignore, bool withTriggers)
		{
			hit = new RaycastHit();
			Ray ray = new Ray(origin, direction);
			bool found = false;
			foreach (Collider c in Live())
			{
				if (IsUnder(c.transform, ignore) || (c.isTrigger && !withTriggers) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				b.extents += Vector3.one * radius;
				float d;
				if (b.Contains(origin) || !b.IntersectRay(ray, out d) || d > maxDistance) continue;
				if (found && d >= hit.distance) continue;
				found = true;
				hit.distance = d;
				hit.point = ray.GetPoint(d) + ray.direction * radius;
				hit.collider = c;
			}
			return found;
		}

		static bool IsUnder(Transform t, Collider root)
		{
			for (; root != null && t != null; t = t.parent)
				if (t == root.transform) return true;
			return false;
		}

		// a trigger reports what moves: a CharacterController or a collider under a Rigidbody
		static bool Moves(Collider c)
		{
			if (c is CharacterController) return true;
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>() != null) return true;
			return false;
		}

		static List<Collider> Live()
		{
			Collider.lAll.RemoveAll(c => !c);
			return Collider.lAll.FindAll(c => c.Live);
		}

		// sends OnTriggerEnter / OnTriggerExit to both objects when a trigger starts or stops touching
		// another collider (Host calls it once a frame, after FixedUpdate)
		public static void Step()
		{
			List<Collider> live = Live();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider t in live)
			{
				if (!t.isTrigger) continue;
				foreach (Collider o in live)
					if (!o.isTrigger && o.gameObject != t.gameObject && (Moves(t) || Moves(o)) && t.Touches(o.bounds))
						now.Add(new KeyValuePair<Collider, Collider>(t, o));
			}
			foreach (KeyValuePair<Collider, Collider> p in now)
				if (!setTouching.Contains(p)) Send("OnTriggerEnter", p);
			foreach (KeyValuePair<Collider, Collider> p in setTouching)
				if (!now.Contains(p) && p.Key && p.Value) Send("OnTriggerExit", p);
			setTouching = now;
		}

		static void Send(string message, KeyValuePair<Collider, Collider> p)
		{
			if (p.Key) p.Key.gameObject.SendMessage(message, p.Value, SendMessageOptions.DontRequireReceiver);
			if (p.Value) p.Value.gameObject.SendMessage(message, p.Key, SendMessageOptions.DontRequireReceiver);
		}
	}
}
