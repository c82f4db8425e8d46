// Stand-in for the engine's (UnityEngine) runtime: the frame loop, lifecycle calls, coroutines and time.
// The host (stubs/Player) drives it with Engine.Step and Engine.LoadScene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		/// <summary>The working folder: Assets/ is read from it, PlayerPrefs are kept in it.</summary>
		public static string WorkingFolder = Directory.GetCurrentDirectory();
		public static TextWriter Out = Console.Out;
		/// <summary>The one source of chance (UnityEngine.Random and the framework's); the setting
		/// RANDOM_SEED makes a run repeatable.</summary>
		public static System.Random Random = NewRandom();
		/// <summary>Set to false to play as if the device had no network; the setting NETWORK=off does so at reset.</summary>
		public static bool NetworkReachable = true;
		/// <summary>Raised by Reset, so that every stand-in drops the state of the last run.</summary>
		public static event Action OnReset;
		public static int FrameCount { get; private set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Behaviour> created = new List<Behaviour>();
		static readonly HashSet<Behaviour> awoken = new HashSet<Behaviour>(), started = new HashSet<Behaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static int batchDepth;
		static string pendingScene;

		static System.Random NewRandom()
		{
			int seed;
			return int.TryParse(Environment.GetEnvironmentVariable("RANDOM_SEED"), out seed) ? new System.Random(seed) : new System.Random();
		}

		public static void Print(string line) { Out.WriteLine(line); }

		public static void Reset()
		{
			objects.Clear(); destroyQueue.Clear(); behaviours.Clear(); created.Clear();
			awoken.Clear(); started.Clear(); coroutines.Clear();
			batchDepth = 0; pendingScene = null; FrameCount = 0; Input.mouseUpFrame = -1;
			Time.time = 0; Random = NewRandom(); NetworkReachable = Environment.GetEnvironmentVariable("NETWORK") != "off";
			if (OnReset != null) OnReset();
		}

		public static IEnumerable<GameObject> Roots
		{
			get { return objects.Where(o => !o.destroyed && !o.isAsset && o.transform.parent == null).ToList(); }
		}

		/// <summary>Host view: the active objects of a hierarchy, parents first.</summary>
		public static IEnumerable<GameObject> ActiveHierarchy(GameObject root)
		{
			return root.activeInHierarchy ? Subtree(root) : Enumerable.Empty<GameObject>();
		}

		/// <summary>Host view: the component an object holds, without making a blank one.</summary>
		public static T Existing<T>(GameObject go) where T : class
		{
			return go.components.OfType<T>().FirstOrDefault();
		}

		public static bool HasMethod(GameObject go, string method)
		{
			foreach (var c in go.components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(m => m.Name == method)) return true;
			return false;
		}

		/// <summary>Resolves a type of the game or of the stand-ins by its name.</summary>
		public static Type FindType(string name)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				var t = asm.GetType(name);
				if (t != null) return t;
			}
			return null;
		}

		/// <summary>Loads an engine scene at the end of the frame: the old objects go, the scene's object comes.</summary>
		public static void LoadScene(string name) { pendingScene = name; }

		static void SwitchScene()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (var root in Roots) DestroyNow(root);
			Print("engine scene: " + name);
			string spec = Placeholders.Spec("scene:" + name) ?? (FindType(name + "Handler") != null ? name + "Handler" : name);
			Placeholders.MakeObject(name, spec, null);
		}

		/// <summary>Plays one frame: Start, Update, coroutines, tweens, end of frame, destroys, scene loads.</summary>
		public static void Step()
		{
			FrameCount++;
			Time.time += FrameTime;
			foreach (var b in behaviours.ToArray())
			{
				if (!Live(b)) continue;
				if (started.Add(b)) Invoke(b, "Start", null);
				if (Live(b)) Invoke(b, "Update", null);
			}
			foreach (var c in coroutines.ToArray()) if (Ready(c, false)) Resume(c);
			Holoville.HOTween.HOTween.Update(FrameTime);
			foreach (var c in coroutines.ToArray()) if (Ready(c, true)) Resume(c);
			foreach (var o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			if (pendingScene != null) SwitchScene();
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Step();
		}

		static bool Live(Behaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

		internal static IDisposable Batch() { batchDepth++; return new BatchEnd(); }

		class BatchEnd : IDisposable
		{
			public void Dispose()
			{
				if (--batchDepth > 0) return;
				batchDepth++;
				while (created.Count > 0)
				{
					var b = created[0];
					created.RemoveAt(0);
					if (b && b.gameObject.activeInHierarchy) Activate(b);
				}
				batchDepth--;
			}
		}

		internal static void Created(Behaviour b)
		{
			behaviours.Add(b);
			created.Add(b);
		}

		static void Activate(Behaviour b)
		{
			if (awoken.Add(b)) Invoke(b, "Awake", null);
			if (b.enabled && b.gameObject.activeInHierarchy) Invoke(b, "OnEnable", null);
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			using (Batch())
			{
				foreach (var o in Subtree(go))
					foreach (var b in o.components.OfType<Behaviour>().ToArray())
					{
						if (created.Contains(b)) continue;
						if (nowActive) Activate(b);
						else if (b.enabled && awoken.Contains(b)) Disable(b);
					}
			}
		}

		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					foreach (var o in Subtree(child.gameObject)) yield return o;
		}

		static void Disable(Behaviour b)
		{
			Invoke(b, "OnDisable", null);
			// A disabled behaviour loses its coroutines here. In Unity, setting enabled to false
			// leaves them running, and only deactivating or destroying the object stops them.
			StopCoroutines(c => c.owner == b);
		}

		internal static void EnabledChanged(Behaviour b, bool value)
		{
			if (value) Activate(b);
			else if (awoken.Contains(b)) Disable(b);
		}

		/// <summary>
		/// DestroyNow calls no OnDestroy, unlike Unity, which calls it on each of the object's
		/// scripts that had been awoken.
		/// </summary>
		static void DestroyNow(Object o)
		{
			if (!o) return;
			var go = o as GameObject;
			if (go == null)
			{
				var b = o as Behaviour;
				if (b != null && Live(b) && awoken.Contains(b)) Disable(b);
				((Component)o).gameObject.components.Remove((Component)o);
				o.destroyed = true;
				return;
			}
			if (go.activeInHierarchy) ActiveChanged(go, false);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			foreach (var g in go.Hierarchy().ToList())
			{
				foreach (var c in g.components)
				{
					c.destroyed = true;
					var b = c as Behaviour;
					if (b != null) { behaviours.Remove(b); awoken.Remove(b); started.Remove(b); }
				}
				g.destroyed = true;
				objects.Remove(g);
			}
		}

		/// <summary>Calls a method by name (any visibility) with no argument or one.</summary>
		internal static bool Invoke(object target, string methodName, object arg)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName) continue;
					var ps = m.GetParameters();
					if (ps.Length > 1) continue;
					try
					{
						m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
					}
					catch (TargetInvocationException e)
					{
						// The game code's exception is rethrown to the caller, so a failing Awake,
						// Start or Update stops the rest of this Step. Unity logs it and goes on
						// with the other scripts.
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
					return true;
				}
			}
			return false;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Print("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.Where(which).ToList()) { c.done = true; coroutines.Remove(c); }
		}

		class Until { public float time; public int frame; }

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.done) return false;
			if (c.waitFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			var until = c.waitFor as Until;
			if (until != null) return FrameCount >= until.frame && Time.time >= until.time - 1e-4f;
			var inner = c.waitFor as Coroutine;
			return inner == null || inner.done;
		}

		static void Resume(Coroutine c)
		{
			if (coroutines.Contains(c)) Advance(c);
		}

		/// <summary>Runs the coroutine to its next wait; nested enumerators run in place. An exception ends the
		/// coroutine and is logged, as the engine does.</summary>
		static void Advance(Coroutine c)
		{
			c.waitFor = null;
			while (c.stack.Count > 0 && !c.done)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Print("error: " + e.GetType().Name + ": " + e.Message + " (in " + top.GetType().FullName + ")");
					break;
				}
				if (!more)
				{
					c.stack.Pop();
					continue;
				}
				object y = top.Current;
				var nested = y as IEnumerator;
				if (nested != null) { c.stack.Push(nested); continue; }
				var inner = y as Coroutine;
				if (inner != null && inner.done) continue;
				var wait = y as WaitForSeconds;
				if (wait != null) y = new Until { time = Time.time + wait.seconds, frame = FrameCount + 1 };
				else if (y == null || !(y is WaitForEndOfFrame || y is Coroutine)) y = new Until { time = 0, frame = FrameCount + 1 };
				c.waitFor = y;
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// A fixed 1/60 s here, unlike Unity, where it is the measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameTime; } }
		/// <summary>
		/// This equals game time here, unlike Unity, where it counts real seconds since startup.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English, Korean }
	public enum KeyCode { D, S }

	public static class Application
	{
		public static int targetFrameRate { get; set; }
		public static string dataPath { get { return Path.Combine(Engine.WorkingFolder, "Assets"); } }
		/// <summary>
		/// Always English here, unlike Unity, which reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability
		{
			get { return Engine.NetworkReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
		/// <summary>
		/// Returns nothing here, unlike Unity, which returns an AsyncOperation to follow the load.
		/// </summary>
		public static void LoadLevelAsync(string levelName) { Engine.LoadScene(levelName); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(Convert.ToString(message)); }
		public static void LogWarning(object message) { Engine.Print("warning: " + message); }
		public static void LogError(object message) { Engine.Print("error: " + message); }
	}

	public static class Handheld
	{
		/// <summary>
		/// Empty bodies show no indicator, unlike Unity on a handheld device.
		/// </summary>
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public static class Random
	{
		public static int Range(int min, int max) { return max <= min ? min : Engine.Random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)Engine.Random.NextDouble() * (max - min); }
		public static float value { get { return (float)Engine.Random.NextDouble(); } }
	}

	/// <summary>Touches come from the host as world points.</summary>
	public static class Input
	{
		/// <summary>
		/// This can be set here, while Unity makes it read-only and gives it in screen pixels.
		/// </summary>
		public static Vector3 mousePosition { get; set; }
		internal static int mouseUpFrame = -1, mouseUpButton;
		/// <summary>Host: the button (0 left, 1 right) is released; the next frame sees it.</summary>
		public static void MouseUp(int button = 0) { mouseUpFrame = Engine.FrameCount + 1; mouseUpButton = button; }
		public static bool GetMouseButtonUp(int button) { return button == mouseUpButton && mouseUpFrame == Engine.FrameCount; }
		/// <summary>
		/// Always false, since no keyboard is read, unlike Unity.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public static class Physics
	{
		/// <summary>Hits the front (lowest z) enabled collider of an active object under the ray's point.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			// The ray's direction is ignored and only its origin is tested against collider
			// bounds. Unity casts along the ray and reports the nearest hit by distance.
			hitInfo = new RaycastHit();
			Collider best = null;
			foreach (var go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components.OfType<Collider>())
					if (c.enabled && c.bounds.Contains(ray.origin) && (best == null || c.bounds.center.z < best.bounds.center.z))
						best = c;
			}
			hitInfo.collider = best;
			return best != null;
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			// Only text files with these extensions load, always as a TextAsset, and anything else
			// gives null. Unity loads any asset type from Resources.
			foreach (string ext in new[] { ".json", ".txt", ".bytes" })
			{
				string file = Path.Combine(Application.dataPath, "Resources", path + ext);
				if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			return null;
		}
	}

	/// <summary>Preferences kept in PlayerPrefs.json in the working folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static PlayerPrefs() { Engine.OnReset += () => values = null; }

		static string FilePath { get { return Path.Combine(Engine.WorkingFolder, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}
		public static void SetInt(string key, int value) { Values[key] = (long)value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void Save() { File.WriteAllText(FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(Values, Newtonsoft.Json.Formatting.Indented)); }
	}

	public static class Social
	{
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Engine.Print("achievement reported: " + achievementID + " " + progress);
			// The callback always gets true and no service is called, unlike Unity, where the
			// platform's social service may report failure.
			if (callback != null) callback(true);
		}
		public static void ReportScore(int score, string board, Action<bool> callback)
		{
			Engine.Print("score reported: " + board + " " + score);
			if (callback != null) callback(true);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; }
	}
}
