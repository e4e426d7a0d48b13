// Stand-in for the game engine (UnityEngine): the host's handle on the engine (scenes, frame loop, coroutines, messages, input).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float waitUntil;
		internal Coroutine waitingFor;
		internal int stepFrame = -1;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Engine
	{
		public const float FixedStep = 0.02f;
		public static Action<string> Log = Console.WriteLine;
		public static event Action OnReset;
		public static event Action OnFrame;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static bool building;
		static bool hasPendingLoad;
		static int pendingIndex;
		static string pendingName;
		internal static int frameCount;

		// ---- scenes ----
		public static void RegisterScene(int index, string name, Action build)
		{
			scenes[index] = new KeyValuePair<string, Action>(name, build);
		}

		internal static bool HasScene(int index) { return scenes.ContainsKey(index); }

		public static void LoadScene(int index)
		{
			if (!scenes.ContainsKey(index)) { Log("Level " + index + " couldn't be loaded because it was not registered."); return; }
			Load(index);
		}

		public static void LoadScene(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenes)
				if (s.Value.Key == name) { Load(s.Key); return; }
			Log("Level '" + name + "' couldn't be loaded because it was not registered.");
		}

		static void Load(int index)
		{
			foreach (GameObject g in new List<GameObject>(objects))
				if (g.InScene && g.transform.parent == null) DestroyNow(g);
			Cleanup();
			Application.level = index;
			Application.levelName = scenes[index].Key;
			building = true;
			try { scenes[index].Value(); }
			catch (Exception e) { LogException(e); }
			finally { building = false; }
			foreach (GameObject g in new List<GameObject>(objects))
				if (g.transform.parent == null) AwakePending(g);
		}

		internal static void RequestLoad(int index, string name)
		{
			hasPendingLoad = true;
			pendingIndex = index;
			pendingName = name;
		}

		public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

		public static IEnumerable<GameObject> SceneObjects
		{
			get
			{
				List<GameObject> l = new List<GameObject>();
				foreach (GameObject g in objects) if (g.InScene) l.Add(g);
				return l;
			}
		}

		public static void Reset()
		{
			foreach (GameObject g in new List<GameObject>(objects))
				if (g.transform.parent == null) DestroyNow(g);
			objects.Clear(); scripts.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear(); scenes.Clear();
			hasPendingLoad = false; building = false; frameCount = 0;
			Resources.Clear();
			Input.ResetState();
			Time.ResetState();
			Random.Reseed();
			Application.level = 0; Application.levelName = "";
			Screen.lockCursor = false; Screen.showCursor = true;
			AudioListener.pause = false; AudioListener.volume = 1f;
			RenderSettings.fogColor = Color.grey; RenderSettings.fogEndDistance = 300f;
			Physics.ResetState();
			GUI.ResetState();
			if (OnReset != null) OnReset();
		}

		// ---- frame loop ----
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		static void Frame()
		{
			frameCount++;
			Time.Advance();
			Input.BeginFrame();

			foreach (MonoBehaviour mb in scripts.ToArray())
			{
				if (mb.started || mb.destroyed || !mb.go.InScene || !mb.go.activeInHierarchy) continue;
				// Unity follows Awake with OnEnable before Start; this loop sends only Awake and
				// then Start.
				if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
				if (!mb.enabled || mb.destroyed) continue;
				mb.started = true;
				Call(mb, "Start", null);
			}

			if (Time.timeScale > 0)
			{
				// FixedUpdate runs exactly once per frame here. Unity runs it zero or more times a
				// frame to hold a fixed step against real time.
				Phase("FixedUpdate");
				try { Physics.Simulate(Time.deltaTime); } catch (Exception e) { LogException(e); }
			}
			Phase("Update");
			if (OnFrame != null) { try { OnFrame(); } catch (Exception e) { LogException(e); } }
			StepCoroutines();
			RunInvokes();
			Phase("LateUpdate");
			GUI.BeginPass();
			try { Phase("OnGUI"); }
			finally { GUI.EndPass(); }
			RunDestroys();
			if (hasPendingLoad)
			{
				hasPendingLoad = false;
				if (pendingName != null) LoadScene(pendingName); else LoadScene(pendingIndex);
			}
		}

		static void Phase(string method)
		{
			foreach (MonoBehaviour mb in scripts.ToArray())
				if (mb.started && mb.enabled && !mb.destroyed && mb.go.InScene && mb.go.activeInHierarchy)
					Call(mb, method, null);
		}

		// ---- objects ----
		internal static void Register(GameObject g) { objects.Add(g); }

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (type == typeof(Transform)) return g.transform;
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Log("AddComponent: " + type + " is not a component that can be added.");
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.type != null && g.GetComponent(rc.type) == null && !rc.type.IsAbstract) AddComponent(g, rc.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(g, c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !building && g.InScene && g.activeInHierarchy)
			{
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
			return c;
		}

		static void Attach(GameObject g, Component c)
		{
			c.go = g;
			g.components.Add(c);
			if (c is MonoBehaviour) scripts.Add((MonoBehaviour)c);
		}

		// Awake for scripts below g that are now active in the scene and were not awoken yet.
		internal static void AwakePending(GameObject g)
		{
			if (building || !g.InScene || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.awoken || mb.destroyed || !g.activeInHierarchy) continue;
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
			foreach (Transform t in g.transform.children.ToArray()) AwakePending(t.gameObject);
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject g in objects)
			{
				if (!g.InScene || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) l.Add(g);
				foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}

		internal static T[] TypedArray<T>(Type type, List<Component> items)
		{
			if (!typeof(T).IsAssignableFrom(type)) type = typeof(T);
			T[] arr = (T[])System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) arr[i] = (T)(object)items[i];
			return arr;
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float delay)
		{
			if ((object)obj == null || obj.destroyed) return;
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
			for (int i = destroys.Count - 1; i >= 0; i--)
				if (destroys[i].Value <= Time.time) { due.Insert(0, destroys[i]); destroys.RemoveAt(i); }
			foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
			Cleanup();
		}

		/// <summary>
		/// No OnDisable or OnDestroy is sent to the scripts removed here, unlike Unity, which calls
		/// them when an object or script is destroyed.
		/// </summary>
		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			if (g != null)
			{
				foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
				foreach (Component c in g.components)
				{
					c.destroyed = true;
					if (c is MonoBehaviour) scripts.Remove((MonoBehaviour)c);
				}
				Transform p = g.transform.parentTr;
				if (p != null) p.children.Remove(g.transform);
				g.transform.parentTr = null;
				g.destroyed = true;
				objects.Remove(g);
				return;
			}
			Component comp = o as Component;
			if (comp is Transform) { Log("Can't destroy Transform component of '" + comp.name + "'."); return; }
			if (comp != null)
			{
				if (comp.go != null) comp.go.components.Remove(comp);
				if (comp is MonoBehaviour) scripts.Remove((MonoBehaviour)comp);
			}
			o.destroyed = true;
		}

		static void Cleanup()
		{
			routines.RemoveAll(r => r.done || r.owner.destroyed);
			invokes.RemoveAll(i => i.Key.destroyed);
			destroys.RemoveAll(d => d.Key.destroyed);
		}

		// ---- Instantiate ----
		internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original is GameObject ? (GameObject)original : original is Component ? ((Component)original).go : null;
			if (srcRoot == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CopyTree(srcRoot, map, sources);
			root.name = srcRoot.name + "(Clone)";
			Transform srcT = srcRoot.transform;
			root.transform.localPosition = srcT.position;
			root.transform.localRotation = srcT.rotation;
			foreach (Component src in sources)
			{
				Component dst = (Component)map[src];
				// Every instance field is copied, private and non-serialized ones included, down
				// to Component. Unity's Instantiate copies only serialized fields and leaves the
				// rest at their defaults.
				for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				{
					if (t == typeof(MonoBehaviour) || t == typeof(Object)) continue;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(dst, Remap(f.GetValue(src), map));
				}
				dst.OnCopied();
			}
			if (position.HasValue) root.transform.localPosition = position.Value;
			if (rotation.HasValue) root.transform.localRotation = rotation.Value;
			AwakePending(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject g = new GameObject(src.name);
			g.tag = src.tag;
			g.layer = src.layer;
			if (!src.activeSelf) g.SetActive(false);
			map[src] = g;
			map[src.transform] = g.transform;
			Transform st = src.transform, dt = g.transform;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(g, copy);
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform ch in st.children)
			{
				GameObject cg = CopyTree(ch.gameObject, map, sources);
				cg.transform.parentTr = dt;
				dt.children.Add(cg.transform);
			}
			return g;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : v; }
			System.Array arr = v as System.Array;
			if (arr != null)
			{
				System.Array copy = (System.Array)arr.Clone();
				if (arr.Rank == 1 && !arr.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) list.Add(Remap(e, map));
				return list;
			}
			// Any other reference, such as an instance of an ordinary class, ends up shared by
			// original and copy; Unity's serialization gives the copy its own instance of a
			// serializable class field.
			return v;
		}

		// ---- messages ----
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

		static MethodInfo[] Candidates(Type type, string name, int argc)
		{
			string key = type.AssemblyQualifiedName + "|" + name + "|" + argc;
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			List<MethodInfo> exact = new List<MethodInfo>(), none = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int pc = m.GetParameters().Length;
					if (pc == argc) exact.Add(m);
					else if (pc == 0) none.Add(m);
				}
			exact.AddRange(none);
			found = exact.ToArray();
			methodCache[key] = found;
			return found;
		}

		// Whether the arguments fit the method's leading parameters (a method without parameters takes any).
		public static bool ArgsFit(MethodInfo m, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) return true;
			for (int i = 0; i < args.Length; i++)
			{
				Type pt = ps[i].ParameterType;
				if (args[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(args[i])) return false;
			}
			return true;
		}

		// Calls the named method of a script by reflection (public or not, most derived first); an IEnumerator
		// result runs as a coroutine of that script; an exception is logged. Returns whether a receiver was found.
		public static bool CallMethod(Component c, string method, params object[] args)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed) return false;
			if (args == null) args = new object[0];
			foreach (MethodInfo m in Candidates(mb.GetType(), method, args.Length))
			{
				if (!ArgsFit(m, args)) continue;
				object r = null;
				try { r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null); }
				catch (Exception e) { LogException(e); return true; }
				IEnumerator it = r as IEnumerator;
				if (it != null) StartCoroutine(mb, it);
				return true;
			}
			return false;
		}

		static void Call(MonoBehaviour mb, string method, object[] args) { CallMethod(mb, method, args); }

		internal static void Send(GameObject g, string method, object[] args, bool upwards, SendMessageOptions options)
		{
			bool found = false;
			if ((object)g != null && !g.destroyed && g.activeInHierarchy)
			{
				for (Transform t = g.transform; t != null; t = upwards ? t.parentTr : null)
					foreach (Component c in t.gameObject.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed && CallMethod(c, method, args)) found = true;
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Log("SendMessage " + method + " has no receiver!");
		}

		internal static void LogException(Exception e)
		{
			Log(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- coroutines and Invoke ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy)
			{
				Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.routine = routine;
			Step(co);
			if (!co.done) routines.Add(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.stepFrame = frameCount;
			co.waitingFor = null;
			co.waitUntil = 0;
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e) { LogException(e); co.done = true; return; }
			object y = co.routine.Current;
			// Only WaitForSeconds and a Coroutine get their own timing; any other yielded value,
			// null or not, resumes on the next frame. Unity gives its other yield instructions
			// their own timing.
			if (y is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is Coroutine) co.waitingFor = (Coroutine)y;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				if (co.stepFrame == frameCount) continue;
				if (co.waitingFor != null && !co.waitingFor.done) continue;
				if (Time.time < co.waitUntil) continue;
				Step(co);
			}
			routines.RemoveAll(r => r.done);
		}

		internal static void StopInactiveCoroutines()
		{
			foreach (Coroutine co in routines)
				if (!co.owner.destroyed && !co.owner.go.activeInHierarchy) co.done = true;
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
		{
			invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>(mb, new KeyValuePair<string, float>(method, Time.time + delay)));
		}

		static void RunInvokes()
		{
			foreach (KeyValuePair<MonoBehaviour, KeyValuePair<string, float>> inv in invokes.ToArray())
			{
				if (inv.Value.Value > Time.time) continue;
				invokes.Remove(inv);
				if (!inv.Key.destroyed) Call(inv.Key, inv.Value.Key, null);
			}
		}

		// ---- input host ----
		public static KeyCode PressKey(string keyOrKeyCodeName) { return Input.Press(keyOrKeyCodeName, 1); }
		public static void HoldKey(string key, int frames) { Input.Press(key, frames); }
		public static void SetMouse(Vector3 pos) { Input.SetMouse(pos); }
		public static void MouseButton(int button, bool down) { Input.SetButton(button, down); }
		public static void Hover(GameObject g) { Mouse(g, "OnMouseEnter"); }
		/// <summary>
		/// OnMouseDown and OnMouseUp are sent back to back in one call, with no OnMouseUpAsButton.
		/// Unity spreads them over the frames of a real press and also sends OnMouseUpAsButton.
		/// </summary>
		public static void Click(GameObject g) { if (Mouse(g, "OnMouseDown")) Mouse(g, "OnMouseUp"); }
		public static void Leave(GameObject g) { Mouse(g, "OnMouseExit"); }

		static bool Mouse(GameObject g, string method)
		{
			bool hasCollider = false;
			if (g) foreach (Component c in g.components) if (c is Collider && !c.destroyed && ((Collider)c).enabled) hasCollider = true;
			if (!hasCollider)
			{
				Log("Engine: no mouse event " + method + " for '" + (g ? g.name : "null") + "' (no enabled collider).");
				return false;
			}
			Send(g, method, null, false, SendMessageOptions.DontRequireReceiver);
			return true;
		}

		// ---- player prefs ----
		public static string PrefsPath
		{
			get { return PlayerPrefs.Path; }
			set { PlayerPrefs.Path = value; }
		}
	}
}
