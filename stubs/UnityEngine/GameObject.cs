// Engine stand-in: UnityEngine.GameObject, holds its components; made with `new` it is in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		public Transform transform;
		public string tag = "Untagged";
		public int layer;
		public bool isStatic;
		internal List<Component> lComponents = new List<Component>();
		internal bool bActive = true, bInScene, bDontDestroyOnLoad;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			bInScene = inScene;
			transform = new Transform();
			transform.gameObject = this;
			lComponents.Add(transform);
			if (inScene) Host.lObjects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// A primitive: its mesh (only bounds), a renderer and a mesh collider.
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			Vector3 size = type == PrimitiveType.Plane ? new Vector3(10f, 0f, 10f) : type == PrimitiveType.Quad ? new Vector3(1f, 1f, 0f)
				: type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder ? new Vector3(1f, 2f, 1f) : Vector3.one;
			Mesh mesh = new Mesh { name = type.ToString(), bounds = new Bounds(Vector3.zero, size) };
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
			go.AddComponent<MeshRenderer>();
			// Every primitive gets a MeshCollider here, whereas Unity gives a cube a BoxCollider,
			// a sphere a SphereCollider, and a capsule or cylinder a CapsuleCollider.
			go.AddComponent<MeshCollider>().sharedMesh = mesh;
			return go;
		}

		public bool activeSelf { get { return bActive; } }
		public bool activeInHierarchy
		{
			get { return bInScene && bActive && !bDestroyed && (transform.tParent == null || transform.tParent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			if (bActive != value) Host.ChangeActive(this, () => bActive = value);
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			lComponents.Add(c);
			if (c is MonoBehaviour mb && activeInHierarchy)
			{
				Host.Awake(mb);
				if (mb.enabled && !mb.bDestroyed) Host.Call(mb, "OnEnable");
			}
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return lComponents.Find(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>()
		{
			foreach (Component c in lComponents)
				if (c is T t) return t;
			return default(T);
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in lComponents)
				if (c is T t) l.Add(t);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] a = GetComponentsInChildren<T>(false);
			return a.Length > 0 ? a[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			foreach (Component c in GetComponentsInChildren(typeof(object), includeInactive))
				if (c is T t) l.Add(t);
			return l.ToArray();
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> l = new List<Component>();
			CollectChildren(transform, type, includeInactive, l);
			Array a = Array.CreateInstance(type.IsSubclassOf(typeof(Component)) ? type : typeof(Component), l.Count);
			for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
			return (Component[])a;
		}
		static void CollectChildren(Transform t, Type type, bool includeInactive, List<Component> l)
		{
			if (!includeInactive && !t.gameObject.bActive) return;
			foreach (Component c in t.gameObject.lComponents)
				if (type.IsInstanceOfType(c)) l.Add(c);
			foreach (Transform child in t.lChildren) CollectChildren(child, type, includeInactive, l);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool bFound = false;
			foreach (Component c in lComponents.ToArray())
				if (c is MonoBehaviour mb && Host.Call(mb, methodName, value)) bFound = true;
			if (!bFound && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject FindWithTag(string tag)
		{
			// A tag that is not defined simply finds nothing here, whereas Unity raises an error
			// for it.
			return Host.lObjects.Find(go => go.tag == tag && go.activeInHierarchy);
		}
	}
}
