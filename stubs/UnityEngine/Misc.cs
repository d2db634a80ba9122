// Stand-in for the Unity engine: services (Debug, Application, PlayerPrefs, Resources, Random), blank assets,
// renderers, animation, particles, GUI and the Android/WWW bits.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Out.WriteLine("Exception: " + exception); }
	}

	public static class Application
	{
		static string dataPath;

		/// <summary>
		/// Fixed values in this stub, unlike Unity, where these come from the running player and
		/// its settings.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string identifier { get { return "com.kitty.game"; } }

		// A per-process folder under the temp directory, made on first use.
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null) dataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-persistent-" + Process.GetCurrentProcess().Id)).FullName;
				return dataPath;
			}
		}

		// Only records the request (EngineLoop.QuitRequested); the host decides.
		public static void Quit() { EngineLoop.QuitRequested = true; }
	}

	/// <summary>
	/// Held in memory only and lost when the process ends, unlike Unity, which keeps the keys on
	/// disk between runs.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> store = new Dictionary<string, string>();

		public static bool HasKey(string key) { return store.ContainsKey(key); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return store.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { store[key] = value; }
		public static void DeleteKey(string key) { store.Remove(key); }
		public static void DeleteAll() { store.Clear(); }
	}

	public static class Resources
	{
		internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		static readonly string[] dataExtensions = { ".json", ".txt", ".csv", ".bytes" };

		// TextAsset: <ResourcesRoot>/<path> plus a data extension, else null. A GameObject is a placeholder prefab;
		// other asset types are blank objects, a ScriptableObject with the values of its prefab data.
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			if (cache.TryGetValue((path, type), out Object found) && found != null) return found;
			Object asset = null;
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string ext in dataExtensions)
				{
					string file = Path.Combine(EngineLoop.ResourcesRoot, path + ext);
					if (File.Exists(file)) { asset = new TextAsset(File.ReadAllText(file)) { bytes = File.ReadAllBytes(file) }; break; }
				}
			}
			else if (type == typeof(GameObject)) asset = EngineLoop.CreatePlaceholder(Path.GetFileName(path), true);
			else if (!type.IsAbstract && !typeof(Component).IsAssignableFrom(type)) asset = (Object)Activator.CreateInstance(type, true);
			if (asset == null) return null;
			asset.name = Path.GetFileName(path);
			cache[(path, type)] = asset;
			if (asset is ScriptableObject so) PrefabData.Apply(so);
			return asset;
		}
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, so each run gives the same sequence until InitState, unlike Unity, which
		/// seeds itself differently at every start.
		/// </summary>
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed) { rng = new System.Random(seed); }
		public static float value { get { return (float)rng.NextDouble(); } }
		public static int Range(int minInclusive, int maxExclusive) { return maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive); }
		/// <summary>
		/// NextDouble is below 1, so maxInclusive itself is never returned here, unlike Unity,
		/// where this overload can return the maximum.
		/// </summary>
		public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive); }
	}

	public class TextAsset : Object
	{
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text); }
		public string text { get; }
		public byte[] bytes { get; internal set; }
	}

	public class Shader : Object { }

	public class Font : Object { }

	public class Material : Object
	{
		static readonly string[] blankProperties = { "_Color", "_MainTex" };
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// Only name, shader and colour are copied, so the texture offsets set on the source are
		/// not, unlike Unity, which copies every property.
		/// </summary>
		public Material(Material source) { name = source.name; shader = source.shader; color = source.color; }

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		/// <summary>
		/// Only _Color and _MainTex count as present, whatever the shader, unlike Unity, where the
		/// answer depends on the shader's properties.
		/// </summary>
		public bool HasProperty(string name) { return Array.IndexOf(blankProperties, name) >= 0; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Bounds bounds { get; private set; }

		// pivot is normalised (0..1); 100 pixels per unit.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Vector3 size = new Vector3(rect.width / 100f, rect.height / 100f, 0f);
			Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
			return new Sprite { texture = texture, rect = rect, bounds = new Bounds(center, size) };
		}
	}

	public abstract class Renderer : Component
	{
		Material mat;

		public Material material { get { return mat ?? (mat = new Material { name = "Default-Material (Instance)" }); } set { mat = value; } }
		public int sortingOrder { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 lo = sprite.bounds.min, hi = sprite.bounds.max;
				Bounds b = new Bounds(transform.TransformPoint(lo), Vector3.zero);
				b.Encapsulate(transform.TransformPoint(new Vector3(hi.x, lo.y, 0f)));
				b.Encapsulate(transform.TransformPoint(new Vector3(lo.x, hi.y, 0f)));
				b.Encapsulate(transform.TransformPoint(hi));
				return b;
			}
		}
	}

	public class AnimationClip : Object
	{
		// Set by the prefab data (read-only in Unity).
		public float length { get; internal set; }
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
		// The clip's curve of its object's localPosition: keys spread evenly from 0 to its length (none: it moves nothing).
		public Vector3[] localPosition { get; set; } = new Vector3[0];

		public void SampleAnimation(GameObject go, float time)
		{
			if (localPosition.Length == 0) return;
			float at = (length > 0f ? Mathf.Clamp01(time / length) : 1f) * (localPosition.Length - 1);
			int key = Mathf.Min((int)at, Mathf.Max(localPosition.Length - 2, 0));
			go.transform.localPosition = localPosition.Length == 1 ? localPosition[0] : localPosition[key] + (localPosition[key + 1] - localPosition[key]) * (at - key);
		}
	}

	public sealed class AnimationEvent
	{
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public float time { get; set; }
	}

	// Nothing is drawn. Play plays the clip of that name from the serialized clips (the prefab data; an unknown clip
	// has no length and no events) for its length, and raises the clip's events on its object at their times, as
	// Unity runs a clip's animation events; a new Play or Stop ends the clip playing.
	public class Animation : Behaviour
	{
		[SerializeField] AnimationClip[] clips = new AnimationClip[0];
		readonly Dictionary<string, AnimationClip> blank = new Dictionary<string, AnimationClip>();
		public readonly List<string> PlayedClips = new List<string>();
		AnimationClip playing;
		// The playing clip's events in time order.
		readonly List<AnimationEvent> due = new List<AnimationEvent>();
		double start;
		int fired, startFrame;

		public AnimationClip clip { get; set; }
		public bool isPlaying { get { return playing != null; } }
		public bool Play() { return clip != null ? Play(clip.name) : false; }
		public bool IsPlaying(string name) { return playing != null && playing.name == name; }
		public void Stop() { playing = null; }

		public bool Play(string animation)
		{
			PlayedClips.Add(animation);
			playing = GetClip(animation);
			start = Time.t;
			startFrame = Time.frameCount;
			fired = 0;
			due.Clear();
			due.AddRange(playing.events);
			due.Sort((a, b) => a.time.CompareTo(b.time));
			EngineLoop.animations.Add(this);
			return true;
		}

		public AnimationClip GetClip(string name)
		{
			foreach (AnimationClip c in clips) if (c != null && c.name == name) return c;
			if (!blank.TryGetValue(name, out AnimationClip b)) blank[name] = b = new AnimationClip { name = name };
			return b;
		}

		// One frame of the clip: its events that are due, then its end; false once it has ended.
		internal bool Tick()
		{
			if (playing == null || destroyed || !isActiveAndEnabled) { playing = null; return false; }
			if (Time.frameCount == startFrame) return true;
			AnimationClip c = playing;
			double elapsed = Time.t - start;
			c.SampleAnimation(gameObject, (float)elapsed);
			while (fired < due.Count && due[fired].time <= elapsed && playing == c)
				gameObject.SendMessage(due[fired].functionName, due[fired++].stringParameter);
			if (playing == c && elapsed >= c.length) playing = null;
			return playing != null;
		}
	}

	// Records what the code sets; no state machine runs.
	public class Animator : Behaviour
	{
		public readonly List<string> Triggers = new List<string>();
		public readonly Dictionary<string, float> Floats = new Dictionary<string, float>();

		public void SetTrigger(string name) { Triggers.Add(name); }
		public void SetFloat(string name, float value) { Floats[name] = value; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	// Nothing is drawn; buttons are never pressed.
	public class GUI
	{
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
	}

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { throw new UnityException("AndroidJavaObject: Java is only available on Android."); }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
	}

	public class WWW
	{
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
}
