// Stand-in for the game engine (UnityEngine and its UI, SceneManagement and Purchasing parts): only the
// members that src/ uses, plus the player loop (Engine) that a host steps in place of the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		/// <summary>
		/// Destruction takes effect at once here, unlike Unity, which delays it to the end of the
		/// frame.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (o is GameObject g) {
				g.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList().ForEach(b => Engine.Send(b, "OnDestroy"));
				g.components.ForEach(c => c.destroyed = true);
				Engine.Objects.Remove(g);
			} else if (o is Component c) {
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			Engine.Objects.Add(this);
		}

		/// <summary>
		/// Only sets the flag; unlike Unity, no OnEnable or OnDisable runs, and Awake waits for the
		/// next Step.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		/// <summary>
		/// Awake waits for the next Step here, whereas Unity calls it at once on an active object.
		/// </summary>
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
		public void Invoke(string method, float time) => Engine.timers.Add(new Engine.Timer { owner = this, method = method, due = Engine.time + time, repeat = -1 });
		public void InvokeRepeating(string method, float time, float repeatRate) => Engine.timers.Add(new Engine.Timer { owner = this, method = method, due = Engine.time + time, repeat = repeatRate });
	}

	/// <summary>
	/// The player loop: each step runs Awake of new behaviours on active objects, then Start, then Update,
	/// then the Invoke timers and coroutines that are due. A script's exception is logged and the frame goes on.
	/// Destroying an object sends OnDestroy to its awoken behaviours; starting a coroutine on a destroyed one throws.
	/// </summary>
	public static class Engine
	{
		public static List<GameObject> Objects = new List<GameObject>();
		internal static double time, realtime;
		internal static List<Timer> timers = new List<Timer>();
		static List<Routine> routines = new List<Routine>();

		internal class Timer { public MonoBehaviour owner; public string method; public double due; public float repeat; }
		class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public double until; public bool real; }

		public static void Step(float frame)
		{
			Time.deltaTime = frame * Time.timeScale;
			time += Time.deltaTime;
			realtime += frame;
			var live = Objects.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			foreach (var b in live.Where(b => !b.awoken)) {
				b.awoken = true;
				Send(b, "Awake");
			}
			foreach (var b in live.Where(b => b.enabled && !b.started && !b.destroyed)) {
				b.started = true;
				Send(b, "Start");
			}
			foreach (var b in live.Where(b => b.enabled && !b.destroyed && b.gameObject.activeSelf))
				Send(b, "Update");
			foreach (var t in timers.ToList().Where(t => t.due <= time + 1e-6)) {
				if (t.repeat < 0 || t.owner.destroyed)
					timers.Remove(t);
				t.due += t.repeat;
				if (!t.owner.destroyed)
					Send(t.owner, t.method);
			}
			foreach (var r in routines.ToList().Where(r => (r.real ? realtime : time) + 1e-6 >= r.until))
				Advance(r);
		}

		/// <summary>Calls a method of the behaviour by name, public or not, as the engine sends its messages.</summary>
		public static void Send(object b, string method, params object[] args)
		{
			var m = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, args.Select(a => a.GetType()).ToArray(), null);
			try {
				m?.Invoke(b, args);
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException);
			}
		}

		internal static void Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (owner.destroyed)
				throw new NullReferenceException("coroutine started on the destroyed " + owner.name);
			var r = new Routine { owner = owner };
			r.stack.Push(routine);
			routines.Add(r);
			Advance(r);
		}

		static void Advance(Routine r)
		{
			// Only destruction stops a coroutine here; Unity also stops coroutines when the object
			// is deactivated.
			while (!r.owner.destroyed && r.stack.Count > 0) {
				var top = r.stack.Peek();
				try {
					if (!top.MoveNext()) {
						r.stack.Pop();
						continue;
					}
				} catch (Exception e) {
					Debug.Log(e);
					break;
				}
				if (top.Current is IEnumerator nested) {
					r.stack.Push(nested);
					continue;
				}
				r.real = top.Current is WaitForSecondsRealtime;
				r.until = top.Current is WaitForSeconds w ? time + w.seconds : top.Current is WaitForSecondsRealtime rt ? realtime + rt.seconds : 0;
				return;
			}
			routines.Remove(r);
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class WaitForSecondsRealtime
	{
		internal float seconds;
		public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>
		/// A settable field here; in Unity this is a read-only property.
		/// </summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Mathf
	{
		public static float Floor(float f) => (float)Math.Floor(f);
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
	}

	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class TextAsset : Object { public string text; }

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Only logs; Unity plays the clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volume) => Debug.Log($"play {clip.name} at volume {volume}");
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteKey(string key) => values.Remove(key);
		public static void DeleteAll() => values.Clear();
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value;
	}

	/// <summary>Loads a text file from the Resources folder beside the program, the path without its extension.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			// A missing file throws here; Unity's Resources.Load gives null.
			string file = Directory.GetFiles(dir, path + ".*")[0];
			return (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) };
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Color32 color = new Color32(255, 255, 255, 255);
		public Sprite sprite;
	}

	public class Slider : Behaviour
	{
		float current;
		/// <summary>Called with the new value whenever the value changes.</summary>
		public Action<float> onValueChanged;

		public float value {
			get => current;
			set {
				// No clamp to the 0–1 range, unlike Unity's slider.
				if (current == value)
					return;
				current = value;
				onValueChanged?.Invoke(value);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		static Scene active;
		/// <summary>Raised once the named scene is the active one; the host then builds its objects.</summary>
		public static event Action<Scene> sceneLoaded = delegate { };

		public static Scene GetActiveScene() => active;

		public static void LoadScene(string name)
		{
			// Loads at once and spares nothing; Unity loads the scene in the next frame and keeps
			// DontDestroyOnLoad objects.
			foreach (var g in Engine.Objects.ToList())
				Object.Destroy(g);
			active = new Scene { name = name };
			sceneLoaded(active);
		}
	}
}

namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		public string localizedPriceString, localizedTitle;
	}

	public class Product
	{
		public ProductMetadata metadata;
	}
}
