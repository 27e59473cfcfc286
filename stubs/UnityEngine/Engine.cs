// Stand-in for Unity's player loop and scene loading, driven by the host one frame at a time.
// It runs Start, FixedUpdate, Update, coroutines, Invoke, Animators, LateUpdate and deferred
// destroys in Unity's order; it leaves out rendering, physics simulation, threads and async loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's handle on the stand-in: scenes, frames, input and output.</summary>
	public static class Engine
	{
		internal struct Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static bool building;
		internal static int frame;
		static float fixedAccum;
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static int pendingScene = -1;
		internal static Scene active;

		/// <summary>Set by Application.Quit.</summary>
		public static bool quitRequested;
		/// <summary>Seconds of game time a frame takes at timeScale 1.</summary>
		public static float frameSeconds = 1f / 30f;
		/// <summary>Where Debug.Log, OpenURL and the Android stand-in print.</summary>
		public static Action<string> output = Console.WriteLine;

		/// <summary>Forgets every object, scene and static engine state.</summary>
		public static void Reset()
		{
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
			scenes.Clear();
			pendingScene = -1; frame = 0; fixedAccum = 0; quitRequested = false; building = false;
			active = new Scene();
			Time.Reset();
			Input.Clear();
			TouchScreenKeyboard.current = null;
			EventSystems.EventSystem.current = null;
			AudioListener.volume = 1;
			RenderSettings.fog = false;
			RenderSettings.skybox = null;
			Camera.onPreCull = null;
			Camera.onPreRender = null;
			Screen.width = 1080;
			Screen.height = 1920;
		}

		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		internal static int SceneIndex(string name)
		{
			for (int i = 0; i < scenes.Count; i++) if (scenes[i].Key == name) return i;
			// A name that is not in the build throws here, unlike Unity's SceneManager.LoadScene,
			// which logs an error and goes on; RequestScene does the same for a build index out of
			// range.
			throw new ArgumentException("Scene '" + name + "' is not in the build");
		}

		internal static void RequestScene(int index)
		{
			if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene " + index + " is not in the build");
			pendingScene = index;
		}

		/// <summary>Loads a scene at once (the host's first load).</summary>
		public static void LoadNow(int index)
		{
			pendingScene = index;
			FinishLoad();
		}

		static void FinishLoad()
		{
			int index = pendingScene;
			pendingScene = -1;
			foreach (GameObject go in objects.ToArray()) if (!go.kept && go.transform.parent == null) toDestroy.Add(go);
			DestroyPending();
			active = new Scene(scenes[index].Key, index);
			Time.timeSinceLevelLoad = 0;
			int first = objects.Count;
			building = true;
			try { scenes[index].Value(); }
			finally { building = false; }
			foreach (GameObject go in objects.GetRange(first, objects.Count - first))
				if (go.transform.parent == null && go.activeInHierarchy) Activate(go);
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Frame()
		{
			frame++;
			// deltaTime is always frameSeconds times timeScale, so every frame lasts the same game
			// time, unlike Unity, which measures the real time between frames.
			Time.deltaTime = frameSeconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			RunStarts();
			fixedAccum += Time.deltaTime;
			// The fixed step is always 0.02 s, Unity's default, and there is no cap on catch-up
			// calls, unlike Unity's maximum allowed timestep. At 1/30 s a frame the first frame
			// runs FixedUpdate once and leaves about 0.0133, and the next reaches about 0.0467 and
			// runs it twice.
			while (fixedAccum >= 0.02f)
			{
				fixedAccum -= 0.02f;
				Call("FixedUpdate");
			}
			Call("Update");
			RunCoroutines(false);
			RunInvokes();
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb is Animator a && a.isActiveAndEnabled) a.Advance(Time.deltaTime);
				else if (mb is AudioSource s) s.Advance();
			}
			Call("LateUpdate");
			RunCoroutines(true);
			DestroyPending();
			if (pendingScene >= 0) FinishLoad();
			Input.EndFrame();
		}

		/// <summary>Sends a message to every active behaviour (OnApplicationFocus and the like).</summary>
		public static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.awoken && mb.isActiveAndEnabled) Send(mb, message, arg);
		}

		/// <summary>Start, once, for an awake behaviour that is active and enabled; true when it ran.</summary>
		static bool StartIfDue(MonoBehaviour mb)
		{
			if (mb.started || !mb.awoken || !mb.isActiveAndEnabled) return false;
			mb.started = true;
			Send(mb, "Start");
			return true;
		}

		static void RunStarts()
		{
			bool again = true;
			while (again)
			{
				again = false;
				foreach (MonoBehaviour mb in behaviours.ToArray()) again |= StartIfDue(mb);
			}
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				StartIfDue(mb);
				if (mb.started && mb.isActiveAndEnabled) Send(mb, message);
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.stopped || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
				{
					coroutines.Remove(c);
					continue;
				}
				if (c.endOfFrame != endOfFrame) continue;
				if (!endOfFrame && (c.resumeFrame > frame || c.resumeTime > Time.time)) continue;
				Step(c);
			}
		}

		internal static void Step(Coroutine c)
		{
			c.endOfFrame = false;
			while (c.routine.Count > 0)
			{
				IEnumerator it = c.routine.Peek();
				if (!it.MoveNext())
				{
					c.routine.Pop();
					continue;
				}
				object y = it.Current;
				if (y is IEnumerator nested)
				{
					c.routine.Push(nested);
					continue;
				}
				c.resumeFrame = frame + 1;
				c.resumeTime = 0;
				if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
				else if (y is WaitForEndOfFrame) { c.endOfFrame = true; c.resumeFrame = frame; }
				return;
			}
			coroutines.Remove(c);
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.time > Time.time) continue;
				invokes.Remove(inv);
				if (inv.target.destroyed) continue;
				Send(inv.target, inv.method);
			}
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo Find(Type type, string message)
		{
			string key = type.FullName + ":" + message;
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == message && mi.GetParameters().Length <= 1) { m = mi; break; }
				}
			}
			methods[key] = m;
			return m;
		}

		internal static void Send(Component c, string message, object arg = null)
		{
			MethodInfo m = Find(c.GetType(), message);
			if (m == null) return;
			object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
			try
			{
				object r = m.Invoke(c, args);
				if (r is IEnumerator e && c is MonoBehaviour mb && message == "Start") mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex)
			{
				Exception inner = ex.InnerException;
				output(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
			}
		}

		internal static void Wake(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.awoken) return;
			mb.awoken = true;
			Send(mb, "Awake");
			if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
		}

		/// <summary>Awake and OnEnable for a hierarchy that has just become active.</summary>
		internal static void Activate(GameObject go)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			Gather(go.transform, list);
			foreach (MonoBehaviour mb in list)
			{
				if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
				if (!mb.awoken) Wake(mb);
				else if (mb.enabled) Send(mb, "OnEnable");
			}
		}

		internal static void Deactivate(GameObject go)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			Gather(go.transform, list, true);
			foreach (MonoBehaviour mb in list) if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
		}

		static void Gather(Transform t, List<MonoBehaviour> list, bool all = false)
		{
			if (!all && !t.gameObject.activeSelf) return;
			foreach (Component c in t.gameObject.components) if (c is MonoBehaviour mb) list.Add(mb);
			foreach (Transform child in t.children.ToArray()) Gather(child, list, all);
		}

		static void DestroyPending()
		{
			while (toDestroy.Count > 0)
			{
				Object[] batch = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in batch)
				{
					if (o.destroyed) continue;
					if (o is GameObject go) DestroyObject(go);
					else if (o is Component c) DestroyComponent(c);
				}
			}
		}

		static void DestroyObject(GameObject go)
		{
			if (go.destroyed) return;
			bool wasActive = go.activeInHierarchy;
			foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (wasActive && mb.enabled) Send(mb, "OnDisable");
					Send(mb, "OnDestroy");
				}
				c.destroyed = true;
				if (c is MonoBehaviour m) behaviours.Remove(m);
			}
			go.destroyed = true;
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.awoken)
				{
					if (mb.isActiveAndEnabled) Send(mb, "OnDisable");
					Send(mb, "OnDestroy");
				}
				behaviours.Remove(mb);
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		// Instantiate: clone the hierarchy, copy serialized fields, point internal references at the clones.
		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			bool wasBuilding = building;
			building = true;
			GameObject copy;
			try { copy = CloneObject(source, null, map, pairs); }
			finally { building = wasBuilding; }
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			copy.transform.position = source.transform.position;
			copy.transform.rotation = source.transform.rotation;
			if (!building && copy.activeInHierarchy) Activate(copy);
			return map[original];
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.name = src.name + (parent == null ? "(Clone)" : "");
			go.tag = src.tag;
			go.SetActive(src.activeSelf);
			map[src] = go;
			map[src.transform] = go.transform;
			src.transform.CopyTo(go.transform);
			if (parent != null) go.transform.SetParentLocal(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = go.AddComponent(c.GetType());
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.transform.children) CloneObject(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Any public field that is not readonly counts as serialized whatever its
					// type, so a Dictionary, which Unity's Instantiate does not copy, is carried
					// over to the clone here.
					bool serialized = (f.IsPublic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false) || t.Assembly == typeof(Engine).Assembly && !f.Name.Contains("<");
					if (!serialized || f.IsLiteral) continue;
					if (t.Assembly == typeof(Engine).Assembly && (f.Name == "awoken" || f.Name == "started" || f.Name == "destroyed" || f.Name == "on")) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (value is Array a && a.GetType().GetElementType() is Type et && typeof(Object).IsAssignableFrom(et))
			{
				Array n = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (value is IList l && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
			{
				IList n = (IList)Activator.CreateInstance(value.GetType());
				foreach (object e in l) n.Add(Remap(e, map));
				return n;
			}
			// Values other than engine objects, or arrays and lists of them, come back as they
			// are. An array of plain values or an instance of a serializable class is then shared
			// by the original and the clone, unlike Unity's Instantiate, which gives the clone its
			// own copy.
			return value;
		}
	}

	public struct Scene
	{
		public string name { get; private set; }
		public int buildIndex { get; private set; }
		public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale = 1f;
		internal static void Reset() { deltaTime = 0; time = 0; timeSinceLevelLoad = 0; timeScale = 1f; }
	}

	public static class Debug
	{
		/// <summary>
		/// Every message gets the "log: " prefix and goes to Engine.output with no stack trace,
		/// unlike Unity, which writes it to its console and log.
		/// </summary>
		public static void Log(object message) { Engine.output("log: " + message); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
		public static void LoadScene(string sceneName) { Engine.RequestScene(Engine.SceneIndex(sceneName)); }
		public static Scene GetActiveScene() { return Engine.active; }
	}
}
