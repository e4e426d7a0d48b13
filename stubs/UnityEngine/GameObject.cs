// Stand-in for the game engine (UnityEngine): GameObject (name, tag, layer, active state, components, finds).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Holds a game object as a name, tag, layer, own active flag and a component list whose first
	/// entry is its Transform, and registers itself with Engine when built. Component lookups skip
	/// destroyed entries, and activeInHierarchy walks up the parents. The static finds scan
	/// Engine.SceneObjects and return only objects active in the hierarchy, and a name containing
	/// '/' is followed as a path down from a root.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;           // root of a prefab: it and its children stay out of the scene
		bool activeSelfValue = true;
		Transform tr;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			Engine.Register(this);
		}

		internal GameObject(string name, bool isPrefab) : this(name) { prefab = isPrefab; }

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }

		// Out of the scene when its root is a prefab.
		internal bool InScene { get { return !destroyed && !tr.root.gameObject.prefab; } }

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; t != null; t = t.parentTr)
					if (!t.go.activeSelfValue) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			if (value) Engine.AwakePending(this);
			else Engine.StopInactiveCoroutines();
		}

		// ---- components ----
		public Component AddComponent(Type type)
		{
			return Engine.AddComponent(this, type);
		}

		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed)
					for (Type t = c.GetType(); t != null; t = t.BaseType)
						if (t.Name == type || t.FullName == type) return c;
			return null;
		}

		internal Component[] GetComponents(Type type)
		{
			List<Component> l = new List<Component>();
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			return Engine.TypedArray<Component>(type, l);
		}

		internal T[] GetComponents<T>() where T : Component { return (T[])GetComponents(typeof(T)); }

		internal void CollectInChildren(Type type, List<Component> into, bool self)
		{
			if (!self && !activeSelfValue) return;
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) into.Add(c);
			foreach (Transform ch in tr.children) ch.go.CollectInChildren(type, into, false);
		}

		internal Component[] GetComponentsInChildren(Type type)
		{
			List<Component> l = new List<Component>();
			CollectInChildren(type, l, true);
			return Engine.TypedArray<Component>(type, l);
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return (T[])GetComponentsInChildren(typeof(T)); }

		// ---- shortcuts ----
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		// ---- messages ----
		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, new object[] { value }, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, new object[] { value }, false, options); }

		// ---- finds ----
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject g in Engine.SceneObjects)
				{
					if (g.tr.parentTr != null || g.name != parts[0] || !g.activeInHierarchy) continue;
					Transform t = g.tr;
					for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
					if (t != null && t.go.activeInHierarchy) return t.go;
				}
				return null;
			}
			foreach (GameObject g in Engine.SceneObjects) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.SceneObjects) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in Engine.SceneObjects) if (g.tag == tag && g.activeInHierarchy) l.Add(g);
			return l.ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject g = new GameObject(type.ToString());
			g.AddComponent(typeof(MeshFilter));
			g.AddComponent(typeof(MeshRenderer));
			// Every type other than Sphere gets a BoxCollider here, while Unity gives a Capsule or
			// Cylinder a CapsuleCollider and a Plane or Quad a MeshCollider.
			if (type == PrimitiveType.Sphere) g.AddComponent(typeof(SphereCollider));
			else g.AddComponent(typeof(BoxCollider));
			return g;
		}
	}
}
