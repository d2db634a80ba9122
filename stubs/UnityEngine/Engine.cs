// Stand-in for the Unity engine: the frame driver (EngineLoop, not a Unity class), lifecycle messages, coroutines,
// Destroy/Instantiate, Time and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Object> pending = new List<Object>();
		internal static readonly HashSet<Animation> animations = new HashSet<Animation>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>(), copied = new Dictionary<Type, FieldInfo[]>();
		static readonly List<Type> fillPath = new List<Type>();
		static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();
		const int FillDepth = 5;

		public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static bool QuitRequested { get; internal set; }

		public static void Run(int frames, float dt = 1f / 30f) { for (int i = 0; i < frames; i++) Step(dt); }

		public static void Step(float dt = 1f / 30f)
		{
			Time.frameCount++;
			Time.deltaTime = dt;
			Time.t += dt;
			Time.rt += dt;
			Input.NextFrame();
			Physics.Triggers();
			foreach (MonoBehaviour m in Live()) if (!m.started && m.onEnabled && !m.destroyed) { m.started = true; Send(m, "Start"); }
			// Only Start, Update, LateUpdate and OnGUI go out each frame here. FixedUpdate, which
			// Unity calls on its fixed timestep, is never sent.
			foreach (MonoBehaviour m in Live()) if (m.started && m.onEnabled && !m.destroyed) Send(m, "Update");
			RunCoroutines(false);
			foreach (Animation a in new List<Animation>(animations)) if (!a.Tick()) animations.Remove(a);
			foreach (MonoBehaviour m in Live()) if (m.started && m.onEnabled && !m.destroyed) Send(m, "LateUpdate");
			// OnGUI is sent once per Step, while Unity calls it once per GUI event, usually
			// several times a frame.
			foreach (MonoBehaviour m in Live()) if (m.started && m.onEnabled && !m.destroyed) Send(m, "OnGUI");
			RunCoroutines(true);
			while (pending.Count > 0)
			{
				Object[] batch = pending.ToArray();
				pending.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		// Destroys every object and clears coroutines, Time, Input, PlayerPrefs, Random, Resources cache.
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
			objects.Clear();
			routines.Clear();
			pending.Clear();
			animations.Clear();
			Time.t = Time.rt = 0;
			Time.deltaTime = 0f;
			Time.frameCount = 0;
			Input.Clear();
			PlayerPrefs.DeleteAll();
			Random.InitState(0);
			Resources.cache.Clear();
			Physics.touching.Clear();
			QuitRequested = false;
		}

		public static GameObject CreatePlaceholder(string name, bool prefab)
		{
			GameObject g = new GameObject(name);
			g.placeholder = true;
			g.asset = prefab;
			PrefabData.Attach(g, PrefabData.Load(name));
			return g;
		}

		public static void SetPointer(Vector2 screenPos, bool down) { Input.feed.Enqueue((screenPos, down)); }

		// The key is down for one frame (the next Step).
		public static void PressKey(KeyCode key) { Input.keys.Enqueue(key); }

		// The text is typed in one frame (the next Step): Input.inputString holds it then.
		public static void TypeText(string text) { Input.typed.Enqueue(text); }

		// Sends OnApplicationPause(paused) to the MonoBehaviours of active objects.
		public static void Pause(bool paused) { foreach (MonoBehaviour m in Live()) if (m.awoken && !m.destroyed) Send(m, "OnApplicationPause", paused); }

		public static void Quit()
		{
			foreach (MonoBehaviour m in Live()) if (m.awoken && !m.destroyed) Send(m, "OnApplicationQuit");
			// Nothing is shut down here: objects stay alive, no OnDisable or OnDestroy follows,
			// and further Steps still run. A Unity player closes and destroys its objects after
			// OnApplicationQuit.
			QuitRequested = true;
		}

		internal static void Register(GameObject g) { objects.Add(g); }

		internal static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.comps) if (c is MonoBehaviour m) list.Add(m);
			return list;
		}

		internal static GameObject FindObject(string name)
		{
			foreach (GameObject g in objects) if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
			methods[(type, name)] = found;
			return found;
		}

		// Calls the named method if the component's type has one; exceptions are logged, as Unity does.
		internal static void Send(MonoBehaviour m, string name, object value = null)
		{
			MethodInfo mi = FindMethod(m.GetType(), name);
			if (mi == null) return;
			try
			{
				object r = mi.Invoke(m, mi.GetParameters().Length == 1 ? new[] { value } : null);
				if (r is IEnumerator e && name == "Start") StartCoroutine(m, e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
		}

		static void Wake(MonoBehaviour m)
		{
			if (m.destroyed) return;
			if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
			if (m.enabled && !m.onEnabled && !m.destroyed && m.go.activeInHierarchy) { m.onEnabled = true; Send(m, "OnEnable"); }
		}

		internal static void Activate(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
			{
				if (!g.activeInHierarchy) return;
				if (c is MonoBehaviour m) Wake(m);
			}
			foreach (Transform t in g.transform.children.ToArray()) if (t.go.activeSelf && g.activeInHierarchy) Activate(t.go);
		}

		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour m)
				{
					StopCoroutines(m);
					if (m.onEnabled) { m.onEnabled = false; Send(m, "OnDisable"); }
				}
			foreach (Transform t in g.transform.children.ToArray()) if (t.go.activeSelf) Deactivate(t.go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour m) || m.go == null || !m.awoken || m.destroyed || !m.go.activeInHierarchy) return;
			if (m.enabled && !m.onEnabled) { m.onEnabled = true; Send(m, "OnEnable"); }
			else if (!m.enabled && m.onEnabled) { m.onEnabled = false; Send(m, "OnDisable"); }
		}

		// ---- components and placeholders ----

		// Abstract engine component types get a plain concrete stand-in on placeholders; another abstract type gets its
		// only concrete subclass in the loaded assemblies, if there is exactly one.
		internal static Type Concrete(Type t)
		{
			if (t == typeof(Collider)) return typeof(BoxCollider);
			if (t == typeof(Renderer)) return typeof(SpriteRenderer);
			if (t.IsInterface || t.ContainsGenericParameters) return null;
			if (!t.IsAbstract) return t;
			if (concrete.TryGetValue(t, out Type found)) return found;
			List<Type> subs = new List<Type>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type s in types) if (s != null && !s.IsAbstract && !s.ContainsGenericParameters && t.IsAssignableFrom(s)) subs.Add(s);
			}
			return concrete[t] = subs.Count == 1 ? subs[0] : null;
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (type == typeof(Transform)) return g.transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && g.Own(r.m_Type0) == null && Concrete(r.m_Type0) != null) AddComponent(g, Concrete(r.m_Type0));
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			g.comps.Add(c);
			if (g.placeholder) { PrefabData.Apply(c); Fill(c); }
			// A prefab's object that takes NGUI's touches carries a collider, as NGUI's tools give each button one (the UI
			// camera reads the widgets' rects, so the box has no size of its own and the world's rays pass it by).
			if (g.placeholder && c is MonoBehaviour t && UICamera.TakesInput(t) && g.Own(typeof(Collider)) == null)
				((BoxCollider)AddComponent(g, typeof(BoxCollider))).size = Vector3.zero;
			if (c is MonoBehaviour m && g.activeInHierarchy) Wake(m);
			return c;
		}

		static FieldInfo[] Fields(Type type, Dictionary<Type, FieldInfo[]> cache, Func<FieldInfo, bool> keep)
		{
			if (cache.TryGetValue(type, out FieldInfo[] found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && keep(f)) list.Add(f);
			return cache[type] = list.ToArray();
		}

		static bool IsSerialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		// A component added to a placeholder gets each empty serialized Component/GameObject field filled with the child
		// placeholder of the field's name holding that component (recursively, FillDepth levels, no type twice on one
		// path); a null serialized array, list or plain serializable class becomes an empty one, as Unity's
		// deserialization gives.
		static void Fill(Component c)
		{
			if (fillPath.Count >= FillDepth) return;
			fillPath.Add(c.GetType());
			try
			{
				foreach (FieldInfo f in Fields(c.GetType(), serialized, IsSerialized))
				{
					Type ft = f.FieldType;
					if ((ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))) && f.GetValue(c) == null)
					{
						f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
						continue;
					}
					if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft)
						&& ft.Namespace != "System" && f.GetValue(c) == null)
					{
						f.SetValue(c, Activator.CreateInstance(ft, true));
						continue;
					}
					bool isGo = ft == typeof(GameObject);
					if ((!isGo && !typeof(Component).IsAssignableFrom(ft)) || f.GetValue(c) != null) continue;
					Type ct = isGo ? null : Concrete(ft);
					if (!isGo && (ct == null || fillPath.Contains(ct))) continue;
					GameObject child = PrefabData.Child(c.go, f.Name, true);
					f.SetValue(c, isGo ? (object)child : child.GetComponent(ct));
				}
			}
			finally { fillPath.RemoveAt(fillPath.Count - 1); }
		}

		// ---- destroy and instantiate ----

		internal static void Destroy(Object obj, bool immediate)
		{
			if (obj == null) return;
			if (immediate) DestroyNow(obj);
			else if (!pending.Contains(obj)) pending.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject g)
			{
				if (g.activeInHierarchy) Deactivate(g);
				Kill(g);
				g.transform.SetParentRaw(null);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform is silently ignored here, while Unity refuses it and also
				// logs an error naming the object.
				if (c is Transform) return;
				KillComponent(c);
				c.go.comps.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Kill(GameObject g)
		{
			foreach (Transform t in g.transform.children.ToArray()) Kill(t.go);
			foreach (Component c in g.comps.ToArray()) KillComponent(c);
			g.destroyed = true;
			objects.Remove(g);
		}

		static void KillComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour m)
			{
				StopCoroutines(m);
				if (m.onEnabled) { m.onEnabled = false; Send(m, "OnDisable"); }
				if (m.awoken) Send(m, "OnDestroy");
			}
			c.destroyed = true;
		}

		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject || original is Component)
			{
				GameObject src = original as GameObject ?? ((Component)original).go;
				Dictionary<Object, Object> map = new Dictionary<Object, Object>();
				GameObject root = CopyTree(src, map);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = src.transform.position;
				root.transform.localRotation = src.transform.rotation;
				foreach (KeyValuePair<Object, Object> kv in map)
				{
					if (!(kv.Key is Component from) || from is Transform) continue;
					Component to = (Component)kv.Value;
					if (from is Behaviour b) ((Behaviour)to).SetEnabledRaw(b.enabled);
					foreach (FieldInfo f in Fields(from.GetType(), copied, CopiedField)) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
				}
				if (root.activeInHierarchy) Activate(root);
				return map[original];
			}
			Object copy = original.ShallowCopy();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// Serialized fields, plus every field of the stand-ins' own components (their state lives in the engine side).
		static bool CopiedField(FieldInfo f) { return IsSerialized(f) || f.DeclaringType.Assembly == typeof(Object).Assembly; }

		static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map)
		{
			GameObject d = new GameObject(s.name);
			d.SetActiveRaw(s.activeSelf);
			d.layer = s.layer;
			d.placeholder = s.placeholder;
			d.data = s.data;
			map[s] = d;
			map[s.transform] = d.transform;
			d.transform.localPosition = s.transform.localPosition;
			d.transform.localRotation = s.transform.localRotation;
			d.transform.localScale = s.transform.localScale;
			foreach (Component c in s.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = d;
				d.comps.Add(n);
				map[c] = n;
			}
			foreach (Transform t in s.transform.children) CopyTree(t.go, map).transform.SetParentRaw(d.transform);
			return d;
		}

		// References into the cloned hierarchy are remapped; lists, arrays and [Serializable] classes are copied.
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate || depth > 8) return v;
			if (v is Array a)
			{
				Array n = (Array)a.Clone();
				if (a.Rank == 1) for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(CopyValue(e, map, depth + 1));
				return l;
			}
			// A Dictionary, or an instance of a class without [Serializable], reaches the clone as
			// the same shared instance. Unity does not serialize such fields, so its clone keeps
			// whatever value the component's constructor gives.
			if (!t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace != null && t.Namespace.StartsWith("System"))) return v;
			object copy = RuntimeHelpers.GetUninitializedObject(t);
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
			return copy;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			routines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in routines) if (co.owner == (object)owner) co.done = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				bool ready = endOfFrame ? co.endOfFrame
					: !co.endOfFrame && co.lastFrame != Time.frameCount
						&& (co.waitFor != null ? co.waitFor.done : co.resumeAt < 0 || (co.realtime ? Time.rt : Time.t) >= co.resumeAt);
				if (ready) Advance(co);
			}
			routines.RemoveAll(c => c.done);
		}

		// A coroutine waiting on this one resumes at once, as in Unity.
		static void Finish(Coroutine co)
		{
			co.done = true;
			foreach (Coroutine w in routines.ToArray()) if (w.waitFor == co && !w.done) Advance(w);
		}

		static void Advance(Coroutine co)
		{
			co.lastFrame = Time.frameCount;
			co.endOfFrame = false;
			co.waitFor = null;
			co.resumeAt = -1;
			while (!co.done)
			{
				if (co.stack.Count == 0) { Finish(co); return; }
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				switch (e.Current)
				{
					case WaitForSeconds w: co.resumeAt = Time.t + w.seconds; co.realtime = false; return;
					case WaitForSecondsRealtime w: co.resumeAt = Time.rt + w.seconds; co.realtime = true; return;
					case WaitForEndOfFrame _: co.endOfFrame = true; return;
					case Coroutine c: if (c.done) continue; co.waitFor = c; return;
					case IEnumerator n: co.stack.Push(n); continue;
					default: return;
				}
			}
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame, realtime;
		internal double resumeAt = -1;
		internal int lastFrame;
		internal Coroutine waitFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public static class Time
	{
		internal static double t, rt;
		public static float time { get { return (float)t; } }
		public static float unscaledTime { get { return (float)t; } }
		/// <summary>
		/// This advances by each Step's dt, exactly as time does, rather than by the wall clock as
		/// Unity's does.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)rt; } }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	// Fed by EngineLoop.SetPointer: one queued pointer state is taken per frame; phases follow from the previous frame.
	// EngineLoop.PressKey queues a key that is down for one frame, EngineLoop.TypeText the text typed in one frame.
	public static class Input
	{
		internal static readonly Queue<(Vector2, bool)> feed = new Queue<(Vector2, bool)>();
		static Vector2 pos, lastPos;
		static bool down, wasDown;
		static Touch[] current = new Touch[0];
		internal static readonly Queue<KeyCode> keys = new Queue<KeyCode>();
		static KeyCode? keyDown;
		internal static readonly Queue<string> typed = new Queue<string>();

		// The characters typed this frame ('\b' is backspace).
		public static string inputString { get; private set; } = "";

		public static Vector3 mousePosition { get { return pos; } }
		/// <summary>
		/// The scroll wheel is never fed, so this is always zero, while Unity reports each frame's
		/// wheel movement.
		/// </summary>
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
		/// <summary>
		/// At most one queued key is down per frame, so two keys pressed together need two Steps,
		/// while Unity reports every key pressed in the frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
		/// <summary>
		/// Only button 0 is simulated and any other button reads as up, unlike Unity, which also
		/// reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down && !wasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !down && wasDown; }
		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Touch GetTouch(int index) { return current[index]; }

		internal static void NextFrame()
		{
			wasDown = down;
			lastPos = pos;
			keyDown = keys.Count > 0 ? keys.Dequeue() : (KeyCode?)null;
			inputString = typed.Count > 0 ? typed.Dequeue() : "";
			if (feed.Count > 0) (pos, down) = feed.Dequeue();
			if (!down && !wasDown) { current = new Touch[0]; return; }
			TouchPhase phase = !wasDown ? TouchPhase.Began : !down ? TouchPhase.Ended : pos != lastPos ? TouchPhase.Moved : TouchPhase.Stationary;
			// The pointer becomes a single touch with fingerId 0 and tapCount fixed at 1, while
			// Unity counts quick repeated taps in tapCount.
			current = new[] { new Touch { position = pos, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : pos - lastPos, phase = phase, tapCount = 1 } };
		}

		internal static void Clear()
		{
			feed.Clear();
			keys.Clear();
			keyDown = null;
			typed.Clear();
			inputString = "";
			pos = lastPos = Vector2.zero;
			down = wasDown = false;
			current = new Touch[0];
		}
	}
}
