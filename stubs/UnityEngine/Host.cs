// Engine stand-in: the frame loop that Unity runs. The Player calls RunFrame() once a frame until Quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float FRAME_TIME = 0.02f;
		public static bool Quit;
		internal static bool bQuitSent, bInFixed;
		internal static double dTime, dFixedTime, dRealTime;
		internal static int iFrame;
		internal static List<GameObject> lObjects = new List<GameObject>();
		internal static List<Coroutine> lCoroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, double>> lPendingDestroy = new List<KeyValuePair<Object, double>>();
		static Dictionary<(Type, string), MethodInfo> dictMethods = new Dictionary<(Type, string), MethodInfo>();

		public static void RunFrame()
		{
			iFrame++;
			dRealTime += FRAME_TIME;
			dTime += FRAME_TIME * Time.timeScale;
			while (Time.fixedDeltaTime > 0f && dFixedTime + Time.fixedDeltaTime <= dTime + 1e-5)
			{
				dFixedTime += Time.fixedDeltaTime;
				bInFixed = true;
				// Broadcast does not check bStarted, so FixedUpdate also reaches behaviours whose
				// Start has not run yet, whereas Unity calls Start before a behaviour's first
				// FixedUpdate.
				Broadcast("FixedUpdate", null);
				bInFixed = false;
			}
			Physics.Step();
			InputDriver.BeginFrame();
			foreach (MonoBehaviour mb in Live())
				if (!mb.bStarted && IsLive(mb))
				{
					mb.bStarted = true;
					Call(mb, "Start");
				}
			foreach (MonoBehaviour mb in Live())
				if (mb.bStarted && IsLive(mb)) Call(mb, "Update");
			StepCoroutines();
			Animation.StepAll();
			Broadcast("LateUpdate", null);
			foreach (Event e in InputDriver.FrameEvents())
			{
				if (e.type == EventType.Repaint) GUIRecorder.BeginRepaint();
				Event.current = e;
				Broadcast("OnGUI", null);
			}
			foreach (KeyValuePair<Object, double> p in lPendingDestroy.ToArray())
				if (p.Value <= dTime + 1e-5)
				{
					lPendingDestroy.Remove(p);
					DestroyNow(p.Key);
				}
			InputDriver.EndFrame();
			if (Quit && !bQuitSent)
			{
				bQuitSent = true;
				Broadcast("OnApplicationQuit", null);
			}
		}

		// Sends a message to every active and enabled MonoBehaviour (also for the Player: OnApplicationPause...).
		public static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in Live())
				if (IsLive(mb)) Call(mb, message, arg);
		}

		static bool IsLive(MonoBehaviour mb) { return !mb.bDestroyed && mb.enabled && mb.gameObject.activeInHierarchy; }
		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject go in lObjects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.lComponents)
						if (c is MonoBehaviour mb && mb.enabled) l.Add(mb);
			return l;
		}
		static void CollectBehaviours(Transform t, List<MonoBehaviour> l)
		{
			foreach (Component c in t.gameObject.lComponents)
				if (c is MonoBehaviour mb) l.Add(mb);
			foreach (Transform child in t.lChildren) CollectBehaviours(child, l);
		}

		// Calls a Unity message by name, private ones too; an IEnumerator result runs as a coroutine.
		internal static bool Call(MonoBehaviour mb, string name, object arg = null)
		{
			(Type, string) key = (mb.GetType(), name);
			if (!dictMethods.TryGetValue(key, out MethodInfo mi))
			{
				for (Type t = mb.GetType(); mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && (mi == null || m.GetParameters().Length == (arg == null ? 0 : 1)))
							mi = m;
				dictMethods[key] = mi;
			}
			if (mi == null) return false;
			try
			{
				object r = mi.Invoke(mb, mi.GetParameters().Length == 0 ? null : new object[] { arg });
				if (r is IEnumerator e) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException);
			}
			return true;
		}

		internal static void Awake(MonoBehaviour mb)
		{
			mb.bAwoken = true;
			Call(mb, "Awake");
		}

		// Runs a change to the tree (activation, parenting) and sends Awake/OnEnable/OnDisable where it changes.
		internal static void ChangeActive(GameObject go, System.Action change)
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			CollectBehaviours(go.transform, l);
			bool[] was = l.ConvertAll(IsLive).ToArray();
			change();
			for (int i = 0; i < l.Count; i++)
			{
				MonoBehaviour mb = l[i];
				if (mb.gameObject.activeInHierarchy && !mb.bAwoken) Awake(mb);
				bool now = IsLive(mb);
				if (now && !was[i]) Call(mb, "OnEnable");
				else if (!now && was[i]) Call(mb, "OnDisable");
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb };
			c.stack.Push(routine);
			lCoroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			try
			{
				while (true)
				{
					IEnumerator e = c.stack.Peek();
					if (!e.MoveNext())
					{
						c.stack.Pop();
						if (c.stack.Count > 0) continue;
						c.bDone = true;
						lCoroutines.Remove(c);
						return;
					}
					if (e.Current is IEnumerator nested)
					{
						c.stack.Push(nested);
						continue;
					}
					c.oWait = e.Current;
					c.iYieldFrame = iFrame;
					if (c.oWait is WaitForSeconds w) c.dResume = dTime + w.fSeconds;
					return;
				}
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
				c.bDone = true;
				lCoroutines.Remove(c);
			}
		}

		static void StepCoroutines()
		{
			foreach (Coroutine c in lCoroutines.ToArray())
			{
				if (!lCoroutines.Contains(c)) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy)
				{
					lCoroutines.Remove(c);
					continue;
				}
				object w = c.oWait;
				if (iFrame <= c.iYieldFrame) continue;
				bool bReady = w is WaitForSeconds ? dTime + 1e-5 >= c.dResume
					: w is Coroutine k ? k.bDone
					: w is WWW www ? www.isDone
					: w is AsyncOperation op ? op.isDone
					: true;
				if (bReady) Advance(c);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.lChildren.ToArray()) DestroyNow(child.gameObject);
				bool bWasActive = go.activeInHierarchy;
				foreach (Component c in go.lComponents.ToArray())
					if (!(c is Transform)) DestroyComponent(c, bWasActive);
				go.bDestroyed = go.transform.bDestroyed = true;
				if (go.transform.tParent != null) go.transform.tParent.lChildren.Remove(go.transform);
				go.transform.tParent = null;
				lObjects.Remove(go);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component comp) DestroyComponent(comp, comp.gameObject.activeInHierarchy);
			else o.bDestroyed = true;
		}

		static void DestroyComponent(Component c, bool bGoActive)
		{
			if (c is MonoBehaviour mb)
			{
				if (bGoActive && mb.enabled) Call(mb, "OnDisable");
				if (mb.bAwoken) Call(mb, "OnDestroy");
				lCoroutines.RemoveAll(k => k.owner == mb);
			}
			c.gameObject.lComponents.Remove(c);
			c.bDestroyed = true;
		}

		// Instantiate: copies the tree into the scene; each component gets the original's fields, with
		// references inside the tree pointed at the copies, as Unity does.
		internal static GameObject CloneGameObject(GameObject src)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			root.transform.vLocalPosition = src.transform.position;
			root.transform.qLocalRotation = src.transform.rotation;
			root.transform.vLocalScale = src.transform.lossyScale;
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component c && !(c is Transform)) CopyFields(c, (Component)p.Value, map);
			Activate(root);
			return root;
		}

		// Awake and OnEnable for a tree just put in the scene whole.
		internal static void Activate(GameObject root)
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			CollectBehaviours(root.transform, l);
			foreach (MonoBehaviour mb in l)
				if (!mb.bDestroyed && mb.gameObject.activeInHierarchy)
				{
					if (!mb.bAwoken) Awake(mb);
					if (IsLive(mb)) Call(mb, "OnEnable");
				}
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, bActive = src.bActive };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.vLocalPosition = src.transform.vLocalPosition;
			go.transform.qLocalRotation = src.transform.qLocalRotation;
			go.transform.vLocalScale = src.transform.vLocalScale;
			foreach (Component c in src.lComponents)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				if (c is Behaviour b) ((Behaviour)n).bEnabled = b.bEnabled;
				go.lComponents.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.lChildren)
			{
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.tParent = go.transform;
				go.transform.lChildren.Add(cg.transform);
			}
			return go;
		}

		// Copies the fields a prefab holds: values, engine objects, arrays and lists; other objects
		// (runtime state) only when their class is [Serializable] game data.
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			// Private fields are copied too, whatever their attributes, whereas Unity's
			// Instantiate carries only serialized fields: public or [SerializeField] ones, and no
			// [NonSerialized] ones.
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(src);
					if (v is Delegate) continue;
					if (v is Array a && a.Rank == 1)
					{
						Array n = (Array)a.Clone();
						for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
						v = n;
					}
					else if (v is IList l && v.GetType().IsGenericType)
					{
						IList n = (IList)Activator.CreateInstance(v.GetType());
						foreach (object item in l) n.Add(Remap(item, map));
						v = n;
					}
					else if (v != null && !(v is Object) && !(v is string) && !f.FieldType.IsValueType
						&& (v.GetType().Assembly == typeof(object).Assembly || !v.GetType().IsSerializable)) continue;
					// A serializable object that is neither an array nor a generic list is
					// assigned as the same reference, so the copy shares it with the original,
					// whereas Unity's Instantiate gives the copy its own instance.
					f.SetValue(dst, Remap(v, map));
				}
		}
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			return v is Object o && map.TryGetValue(o, out Object m) ? m : v;
		}
	}
}
