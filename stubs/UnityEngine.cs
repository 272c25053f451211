// Stand-in for the Unity engine (UnityEngine), a host these machines lack. It holds only the members
// the game's scripts call, plus Host: the player's part (scenes, frames, clicks, keys, mouse-downs).
// Nothing is rendered and there is no physics: sounds, scene loads and logs are printed, and each
// GUI call of a frame is written to Host.Drawn.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null and is false.
		static bool Alive(Object o) => !(o is null) && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Here the object is marked dead and a component leaves its list at once, while Unity
		/// delays destruction until after the current Update loop.
		/// </summary>
		public static void Destroy(Object o)
		{
			o.destroyed = true;
			if (o is GameObject g)
			{
				g.components.ForEach(c => c.destroyed = true);
				g.transform.children.ToList().ForEach(t => Destroy(t.gameObject));
			}
			else if (o is Component c) c.gameObject.components.Remove(c);
		}

		public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public void SendMessage(string method, object value) => gameObject.SendMessage(method, value);
	}

	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) => Debug.Log(message);

		// IEnumerator methods run as coroutines; other methods run at once.
		public void StartCoroutine(string method, object value = null)
		{
			if (Call(method, value) is IEnumerator routine) Host.Step(this, routine);
		}

		// Calls a method by name, private ones too; an exception is logged, as Unity does.
		internal object Call(string method, object value)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return Host.NoReceiver;
			try { return m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public bool activeSelf { get; private set; } = true;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.world.Add(this);
		}

		internal bool active => activeSelf && (transform.parent == null || transform.parent.gameObject.active);
		public void SetActive(bool value) => activeSelf = value;

		/// <summary>
		/// The whole name is compared. Unity treats a name containing '/' as a path through the
		/// hierarchy; this stub does not.
		/// </summary>
		public static GameObject Find(string name) => Host.world.FirstOrDefault(g => g && g.active && g.name == name);

		// While a scene is built the new behaviours wake together after it; otherwise at once.
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			if (c is MonoBehaviour b) Host.Wake(b);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		/// <summary>
		/// Components on inactive objects are included here, while Unity's default leaves them out.
		/// </summary>
		public T[] GetComponentsInChildren<T>() =>
			components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();

		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);

		public void SendMessage(string method, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				received |= b.Call(method, value) != Host.NoReceiver;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
	}

	/// <summary>
	/// The position is a plain field. Moving a parent does not move its children, unlike Unity,
	/// where position is the world position derived from the parent.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get => parentTransform;
			set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
		}
	}

	/// <summary>
	/// These fields are not tied to the transform and nothing moves them, while Unity's physics
	/// would update both.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 position, velocity, angularVelocity;
		public Quaternion rotation;
		public bool useGravity = true, isKinematic;
	}

	/// <summary>
	/// Any name gives a new shader here, while Unity returns null for a shader it cannot find.
	/// </summary>
	public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
	public class Material : Object { public Shader shader; }
	public class Renderer : Component { public Material material = new Material(); }

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public bool isPlaying;
		/// <summary>
		/// isPlaying stays true until Stop is called. In Unity it turns false when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; Console.WriteLine("[sound] " + gameObject.name + " plays"); }
		public void Stop() { isPlaying = false; Console.WriteLine("[sound] " + gameObject.name + " stops"); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("[sound] " + clip?.name);
	}

	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
	public class Font : Object { }
	public class TextAsset : Object { public string text; }

	public class GUIStyleState { public Texture2D background; }

	public class GUIStyle
	{
		public static readonly GUIStyle none = new GUIStyle();
		public GUIStyleState normal = new GUIStyleState(), active = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { normal.background = other.normal.background; active.background = other.active.background; }
	}

	public class GUISkin : Object { public GUIStyle GetStyle(string styleName) => new GUIStyle(); }

	public enum ScaleMode { StretchToFill, ScaleToFit }

	public static class GUI
	{
		public static GUISkin skin;

		static void Draw(string kind, Rect r, object content) => Host.Drawn.Add(kind + " " + r + " " + ((content as Object)?.name ?? content));

		// True on the frame of a click inside the rect; the first button that holds it takes it.
		public static bool Button(Rect r, Texture image, GUIStyle style = null)
		{
			Draw("Button", r, image);
			if (Host.click is not { } p || p.x < r.x || p.y < r.y || p.x >= r.x + r.width || p.y >= r.y + r.height) return false;
			Host.click = null;
			return true;
		}

		public static void Box(Rect r, string text) => Draw("Box", r, text);
		public static void Label(Rect r, string text, GUIStyle style = null) => Draw("Label", r, text);
		public static void DrawTexture(Rect r, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true) => Draw("DrawTexture", r, image);
		public static string TextArea(Rect r, string text) { Draw("TextArea", r, text); return text; }
	}

	public class GUIText : Behaviour { public string text; }
	public class GUITexture : Behaviour { public Rect pixelInset; }

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString() => FormattableString.Invariant($"({x}, {y}, {width}, {height})");
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3();
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public override string ToString() => FormattableString.Invariant($"({x}, {y}, {z})");
	}

	public struct Quaternion { public float x, y, z, w; }

	public static class Mathf
	{
		public const float PI = MathF.PI;
		public static float Sin(float f) => MathF.Sin(f);
		public static float Cos(float f) => MathF.Cos(f);
	}

	public class Time { public static float time, deltaTime, timeSinceLevelLoad; }

	/// <summary>
	/// The screen size is fixed at 1024 by 768, while Unity reports the real screen or window size.
	/// </summary>
	public static class Screen { public static int width = 1024, height = 768, sleepTimeout; }
	public static class SleepTimeout { public const int NeverSleep = -1; }

	public enum KeyCode { Escape = 27 }
	public static class Input { public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key); }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>
		/// This is a settable field fixed at local network. Unity reports the device's actual
		/// reachability.
		/// </summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Scenes 0 and 1 are named by their build index.
		public static int loadedLevel => int.TryParse(Host.Scene, out int i) ? i : -1;
		public static void LoadLevel(int index) => LoadLevel(index.ToString());
		public static void LoadLevel(string name) => Host.pending = name;
		public static void Quit() { Console.WriteLine("[application] quit"); Host.Quit = true; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// The prefs live in memory only and are lost when the program exits, while Unity saves
		/// them to disk.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key) => prefs.TryGetValue(key, out object v) && v is string s ? s : "";
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static void DeleteAll() => prefs.Clear();
	}

	public static class Resources
	{
		// From Resources/ beside the build, without extension and in any case: PNG gives a Texture2D
		// of the image's size, any other file a TextAsset.
		public static Object Load(string path)
		{
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = Directory.Exists(root) ? Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).FirstOrDefault(f =>
				string.Equals(Path.ChangeExtension(Path.GetRelativePath(root, f), null).Replace('\\', '/'), path, StringComparison.OrdinalIgnoreCase)) : null;
			if (file == null) return null;
			string name = Path.GetFileNameWithoutExtension(file);
			if (!file.EndsWith(".png", StringComparison.OrdinalIgnoreCase)) return new TextAsset { name = name, text = File.ReadAllText(file) };
			byte[] png = File.ReadAllBytes(file);
			// Only the width and height are read from the PNG header; the texture holds no pixels,
			// unlike Unity, which loads the image itself.
			return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))) { name = name };
		}
	}

	public static class Physics { public static Vector3 gravity = new Vector3(0, -9.81f, 0); }

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("[error] " + message);
	}

	public class WaitForSeconds { internal readonly float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }

	// Real HTTP: a GET, or a POST of the form's fields; a coroutine that yields it waits until isDone.
	public class WWW
	{
		static readonly HttpClient http = new HttpClient();
		readonly Task request;
		public string text = "", error;
		public bool isDone => request.IsCompleted;

		public WWW(string url, WWWForm form = null) => request = Send(url, form);

		async Task Send(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage r = form == null ? await http.GetAsync(url).ConfigureAwait(false)
					: await http.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
				text = await r.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	// Game Center is not on this machine: every sign-in answers not authenticated.
	public class LocalUser { public void Authenticate(Action<bool> callback) => callback(false); }
	public static class Social { public static readonly LocalUser localUser = new LocalUser(); }

	// Only java/util/Locale: getDefault, then getISO3Language, from this machine's culture.
	public class AndroidJavaObject
	{
		public T CallStatic<T>(string methodName) => (T)(object)new AndroidJavaObject();
		public T Call<T>(string methodName) => (T)(object)CultureInfo.CurrentCulture.ThreeLetterISOLanguageName;
	}

	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) { } }

	/// <summary>
	/// The player's part, for the example and the tests: Scenes builds a scene by name (false when the
	/// project holds nothing for it), Frame runs one frame, and Click, Key and MouseDown give input to
	/// the next frame.
	/// </summary>
	public static class Host
	{
		public static Func<string, bool> Scenes = scene => false;
		public static string Scene { get; private set; }
		public static bool Quit;
		public static readonly List<string> Drawn = new List<string>();

		internal static readonly object NoReceiver = new object();
		internal static readonly List<GameObject> world = new List<GameObject>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static (float x, float y)? click;
		internal static string pending;
		static string mouseDown;
		static List<MonoBehaviour> waking;
		static readonly List<(MonoBehaviour owner, IEnumerator routine, Func<bool> ready)> routines = new List<(MonoBehaviour, IEnumerator, Func<bool>)>();

		public static void Click(float x, float y) => click = (x, y);
		public static void Key(KeyCode key) => keys.Add(key);
		public static void MouseDown(string objectName) => mouseDown = objectName;

		// A fresh player: no objects, coroutines, input or saved prefs, and the clock at 0.
		public static void Reset()
		{
			world.ToList().ForEach(Object.Destroy);
			world.Clear();
			routines.Clear();
			keys.Clear();
			Drawn.Clear();
			PlayerPrefs.DeleteAll();
			click = null; pending = mouseDown = Scene = null; Quit = false;
			Time.time = Time.timeSinceLevelLoad = 0;
		}

		// Everything not kept with DontDestroyOnLoad goes; the new objects get their fields set by
		// the builder first, then all wake.
		public static void Load(string scene)
		{
			world.Where(g => g.transform.parent == null && !g.kept).ToList().ForEach(Object.Destroy);
			world.RemoveAll(g => !g);
			Scene = scene; pending = null; Time.timeSinceLevelLoad = 0;
			Console.WriteLine("[scene] " + scene);
			waking = new List<MonoBehaviour>();
			if (!Scenes(scene)) Console.WriteLine("[scene] the project holds nothing for " + scene + ": it loads empty");
			List<MonoBehaviour> woken = waking;
			waking = null;
			woken.ForEach(Wake);
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (waking != null) waking.Add(b);
			else b.Call("Awake", null);
		}

		public static void Frame(float seconds)
		{
			Time.time += seconds; Time.deltaTime = seconds; Time.timeSinceLevelLoad += seconds;
			if (mouseDown != null) GameObject.Find(mouseDown)?.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			Each("Update");
			foreach (var r in routines.ToList())
			{
				if (!r.owner) routines.Remove(r);
				else if (r.ready()) { routines.Remove(r); Step(r.owner, r.routine); }
			}
			Each("LateUpdate");
			Drawn.Clear();
			Each("OnGUI");
			foreach (Behaviour e in world.Where(g => g && g.active).SelectMany(g => g.components.OfType<Behaviour>()).Where(e => e.enabled))
				if (e is GUITexture t) Drawn.Add("GUITexture " + t.pixelInset + " " + t.gameObject.name);
				else if (e is GUIText x) Drawn.Add("GUIText " + x.gameObject.name + " " + x.text);
			click = null; keys.Clear(); mouseDown = null;
			if (pending != null) Load(pending);
		}

		// Enabled behaviours on active objects, each started before its first call.
		static void Each(string method)
		{
			foreach (MonoBehaviour b in world.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()))
			{
				if (!b || !b.enabled || !b.gameObject.active) continue;
				if (!b.started) { b.started = true; b.Call("Start", null); }
				b.Call(method, null);
			}
		}

		// Runs a coroutine to its next yield, then waits for what it yielded.
		internal static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			try { if (!routine.MoveNext()) return; }
			catch (Exception e) { Debug.LogError(e); return; }
			Func<bool> ready = () => true;
			if (routine.Current is WaitForSeconds w) { float at = Time.time + w.seconds; ready = () => Time.time >= at; }
			else if (routine.Current is WWW www) ready = () => www.isDone;
			routines.Add((owner, routine, ready));
		}
	}
}

// backToMenu imports this namespace; it uses nothing from it.
namespace UnityEngine.SceneManagement { public static class SceneManager { } }
