// Part of the engine stand-in: the object registry, the message calls, the frame loop with its
// coroutines and delayed calls, and scene loading through a scene table that the host fills.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Stands in for the engine's player loop. The host calls Step once for each frame, and every
	/// frame advances time by FrameTime rather than by real time. Objects, coroutines, delayed
	/// calls, delayed destroys and loads live in static lists, so Reset must run between runs.
	/// Message methods are found by reflection and cached by type and name. Build holds back Awake
	/// and OnEnable until a whole scene or clone exists.
	/// </summary>
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<MonoBehaviour> waking;
		static float fixedTime;

		/// The scene table: scene name to the code that creates that scene's root objects.
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// Scene names in build order (Application.loadedLevel is an index into it).
		public static readonly List<string> SceneOrder = new List<string>();
		/// Seconds each frame lasts (scaled by Time.timeScale).
		public static float FrameTime = 1f / 30f;
		internal static bool MakingAsset;
		/// Set when the game asks to quit; the host ends its loop.
		public static bool QuitRequested;

		internal static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToArray(); } }
		/// True while a coroutine, delayed call, scene load or delayed destroy is still pending.
		public static bool Busy { get { return coroutines.Count > 0 || invokes.Count > 0 || loads.Count > 0 || doomed.Count > 0; } }

		internal static void Register(GameObject go) { if (!go.asset) objects.Add(go); }

		/// Runs body with Awake/OnEnable held back, then wakes every component it added (a scene or a clone).
		public static void Build(Action body)
		{
			List<MonoBehaviour> outer = waking;
			waking = new List<MonoBehaviour>();
			List<MonoBehaviour> mine = waking;
			try { body(); }
			finally { waking = outer; }
			foreach (MonoBehaviour b in mine) Wake(b);
		}

		internal static void Added(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || c.go.asset) return;
			if (waking != null) waking.Add(b);
			else Wake(b);
		}

		static void Wake(MonoBehaviour b)
		{
			if (b.destroyed || !b.go.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
			if (b.enabled && !b.onEnableSent && !b.destroyed) { b.onEnableSent = true; Send(b, "OnEnable"); }
		}
		static void Sleep(MonoBehaviour b)
		{
			if (!b.onEnableSent) return;
			b.onEnableSent = false;
			Send(b, "OnDisable");
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (go.asset) return;
			foreach (Transform t in go.transform.Tree().ToArray())
				foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
				{
					if (nowActive) { if (waking == null || b.awoken) Wake(b); }
					else { Sleep(b); StopCoroutines(b, c => true); }
				}
		}
		internal static void EnabledChanged(Behaviour behaviour)
		{
			var b = behaviour as MonoBehaviour;
			if (b == null || !b.awoken || !b.go.activeInHierarchy) return;
			if (b.enabled) Wake(b); else Sleep(b);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[key] = m;
		}

		/// Calls a message method by name (any visibility) if the object has one; an exception is logged.
		public static bool Send(Object target, string name, object arg = null)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			try
			{
				object r = m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
				var routine = r as IEnumerator;
				if (routine != null && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, routine, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		// ---- coroutines and delayed calls ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var c = new Coroutine { owner = owner, root = routine, method = method };
			if (routine == null || owner.destroyed || !owner.go.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray()) Finish(c);
		}
		static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

		/// Runs the coroutine until it yields something to wait for, or ends.
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0) { Finish(c); return; }
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Finish(c); return; }
				if (!more) { if (c.stack.Count > 0 && c.stack.Peek() == e) c.stack.Pop(); continue; }
				object y = e.Current;
				var nested = y as IEnumerator;
				if (nested != null) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.waitFrame = Time.frameCount;
				var w = y as WaitForSeconds;
				if (w != null) c.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.resumeAt && Time.frameCount > c.waitFrame; // no earlier than the next frame
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			return Time.frameCount > c.waitFrame;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { Finish(c); continue; }
				if (Ready(c, endOfFrame)) Advance(c);
			}
		}

		class Invocation { public MonoBehaviour owner; public string method; public float at; }

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.at || !invokes.Remove(i)) continue;
				Send(i.owner, i.method);
			}
		}

		// ---- destroying ----

		internal static void DestroyLater(Object obj, float t) { doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			var comp = obj as Component;
			if (go != null)
			{
				foreach (Transform t in go.transform.Tree().Reverse().ToArray()) Kill(t.gameObject);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (comp is Transform) DestroyNow(comp.go);
			else if (comp != null)
			{
				KillComponent(comp);
				comp.go.components.Remove(comp);
			}
			else obj.destroyed = true;
		}
		static void Kill(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) KillComponent(c);
			go.destroyed = true;
			objects.Remove(go);
		}
		static void KillComponent(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null)
			{
				if (b.go.activeInHierarchy) Sleep(b);
				StopCoroutines(b, x => true);
				CancelInvoke(b, null);
				if (b.awoken) Send(b, "OnDestroy");
			}
			c.destroyed = true;
		}

		// ---- cloning ----

		internal static Object Clone(Object original, Action<Transform> place)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.go;
			if (go == null)
			{
				Object copy = original is Material ? new Material((Material)original) : (Object)Activator.CreateInstance(original.GetType(), true);
				if (!(original is Material)) CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject made = null;
			Build(() =>
			{
				made = CloneTree(go, null, map);
				made.name = go.name + "(Clone)";
				foreach (var pair in map.ToArray())
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
				if (place != null) place(made.transform);
			});
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			if (parent != null) t.SetParent(parent, false);
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component c in src.components.Skip(1))
			{
				Component copy = go.Add(c.GetType());
				map[c] = copy;
				Added(copy);
			}
			go.SetActive(src.activeSelf);
			foreach (Transform child in st.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		/// Copies the serialized fields (every field for engine types), pointing references into the copied tree.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type type = from.GetType(); type != typeof(Component) && type != typeof(Object); type = type.BaseType)
			{
				if (type == typeof(MonoBehaviour)) continue; // its lifecycle state starts afresh
				bool engine = type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}
		/// A serializable class of the game's is copied by value, as the engine serializes it (to its depth limit).
		static object Remap(object v, Dictionary<Object, Object> map, int depth = 0)
		{
			var o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : v; }
			var array = v as Array;
			// Arrays and lists of reference elements are copied and remapped. An array or list of
			// value types comes from the core library, so it falls through and the clone shares it
			// with the original, where Unity's Instantiate gives the clone its own copy.
			if (array != null && !array.GetType().GetElementType().IsValueType)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, depth), i);
				return copy;
			}
			var list = v as IList;
			if (list != null && v.GetType().IsGenericType && !v.GetType().GetGenericArguments()[0].IsValueType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in list) copy.Add(Remap(x, map, depth));
				return copy;
			}
			Type type = v == null ? null : v.GetType();
			if (type != null && type.IsClass && type.IsSerializable && depth < 7 && !(v is Delegate) && type.Assembly != typeof(object).Assembly
				&& type.Assembly != typeof(Object).Assembly && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object copy = Activator.CreateInstance(type, true);
				for (Type t = type; t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1));
				return copy;
			}
			return v;
		}

		// ---- scenes ----

		internal static AsyncOperation RequestLoad(string scene, bool additive)
		{
			var op = new AsyncOperation { scene = scene, additive = additive };
			loads.Add(op);
			Console.WriteLine("[engine] frame " + Time.frameCount + ": the game asks for scene " + scene);
			return op;
		}

		/// Loads a scene now: every object not kept across loads goes, then the scene table builds the new one.
		public static void LoadScene(string scene, bool additive = false)
		{
			Action build;
			if (!Scenes.TryGetValue(scene, out build))
			{
				Debug.LogError("Level '" + scene + "' couldn't be loaded because it is not in the scene table");
				return;
			}
			if (!additive)
				foreach (GameObject go in Objects.Where(o => o.transform.parent == null && !o.keep)) DestroyNow(go);
			Console.WriteLine("[engine] frame " + Time.frameCount + ": load scene " + scene);
			if (!additive)
			{
				// A scene added to the loaded one leaves the level's name and number as they were.
				Application.loadedLevelName = scene;
				Application.loadedLevel = SceneOrder.IndexOf(scene);
				Time.levelStart = Time.time;
			}
			int before = objects.Count;
			Build(build);
			Console.WriteLine("[engine] scene " + scene + " loaded, " + (objects.Count - before) + " objects created");
			foreach (GameObject go in Objects)
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
					if (go.activeInHierarchy) Send(b, "OnLevelWasLoaded", Application.loadedLevel);
		}

		static void RunLoads()
		{
			foreach (AsyncOperation op in loads.ToArray())
			{
				// Progress rises by 0.3 each frame and stops at 0.9, so a load requested in one
				// frame runs in the third Step after it, if scene activation is allowed. In Unity,
				// progress follows the real loading work.
				op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
				if (op.progress < 0.9f || !op.allowSceneActivation) continue;
				loads.Remove(op);
				LoadScene(op.scene, op.additive);
				op.progress = 1;
				op.isDone = true;
			}
		}

		// ---- the frame loop ----

		static IEnumerable<MonoBehaviour> Live()
		{
			return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled && !b.destroyed).ToArray();
		}
		static void Each(string message)
		{
			foreach (MonoBehaviour b in Live()) if (b.isActiveAndEnabled && !b.destroyed) Send(b, message);
		}

		/// Runs one frame: time, pending scene loads, Start, FixedUpdate, contacts, Update, animation events,
		/// delayed calls, coroutines, LateUpdate, OnGUI, end-of-frame coroutines and delayed destroys.
		public static void Step()
		{
			Time.Advance(FrameTime);
			RunLoads();
			foreach (MonoBehaviour b in Live())
				if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
			fixedTime += Time.deltaTime;
			Time.fixedStep = true;
			for (; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime) Each("FixedUpdate");
			Time.fixedStep = false;
			Physics.Contacts();
			foreach (MonoBehaviour b in Live()) if (b.started && b.isActiveAndEnabled) Send(b, "Update");
			foreach (Animator a in Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Animator>()).ToArray()) if (a.enabled) a.CallEvents();
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour b in Live()) if (b.started && b.isActiveAndEnabled) Send(b, "LateUpdate");
			GUI.Pass(() => { foreach (MonoBehaviour b in Live()) if (b.started && b.isActiveAndEnabled) Send(b, "OnGUI"); });
			RunCoroutines(true);
			foreach (var d in doomed.ToArray())
				if (Time.time >= d.Value) { doomed.Remove(d); DestroyNow(d.Key); }
		}

		/// Tells every running behaviour that the application ends.
		public static void Quit() { Each("OnApplicationQuit"); }

		/// Destroys every scene object and forgets every pending job (a fresh start, for a new run).
		public static void Reset()
		{
			foreach (GameObject go in Objects.Where(o => o.components.Count > 0 && o.transform.parent == null)) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear(); loads.Clear();
			Time.Restart();
			QuitRequested = false;
		}
	}
}
