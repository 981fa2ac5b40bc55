// Stand-in for the Unity engine: the frame loop that the host drives, scenes, time, input and settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	/// <summary>The host's entry: gives the build list, then steps frames while Input.keys holds the keys.</summary>
	public static class Host {
		internal class Timer {
			public MonoBehaviour owner;
			public string method;
			public float at, rate;
			public IEnumerator routine;
		}

		internal static List<Timer> timers = new List<Timer>();
		internal static List<Object> destroying = new List<Object>();
		internal static List<Action> scenes;
		internal static int scene, loading = -1;
		static bool building;
		internal static long frames;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>True once a scene past the build list was asked for.</summary>
		public static bool stopped;
		public static IEnumerable<GameObject> objects => GameObject.all;

		public static void start(params Action[] buildList) {
			scenes = buildList.ToList();
			frames = 0;
			stopped = false;
			// Every start empties the saved values in this stub, unlike Unity, whose PlayerPrefs
			// persist between sessions.
			PlayerPrefs.values.Clear();
			Input.keys.Clear();
			// The stub reseeds with 1, so each run draws the same numbers, whereas Unity seeds its
			// random generator differently each session.
			Random.random = new System.Random(1);
			load(0);
		}

		static void load(int index) {
			foreach (GameObject g in GameObject.all)
				g.destroyed = true;
			GameObject.all.Clear();
			timers.Clear();
			destroying.Clear();
			scene = index;
			loading = -1;
			building = true;
			scenes[index]();
			building = false;
			foreach (GameObject g in GameObject.all.Where(g => g.transform.parent == null).ToArray())
				awake(g);
		}

		/// <summary>One frame: Start, physics, Update, due invokes and coroutines, destroys, then a pending scene load.</summary>
		public static void frame() {
			foreach (Component c in live().Where(c => c.awoken && !c.started && (!(c is Behaviour b) || b.enabled))) {
				c.started = true;
				call(c, "Start");
			}
			Physics2D.step();
			foreach (Component c in live())
				if (c is MonoBehaviour b && b.enabled && b.started && c.gameObject.activeInHierarchy)
					call(c, "Update");
			Timer due;
			while ((due = timers.Where(t => t.at <= Time.time + 1e-4f).OrderBy(t => t.at).FirstOrDefault()) != null) {
				if (due.routine != null) {
					resume(due);
					continue;
				}
				if (due.rate > 0)
					due.at += due.rate;
				else
					timers.Remove(due);
				call(due.owner, due.method);
			}
			foreach (GameObject g in destroying.OfType<GameObject>().ToArray())
				remove(g);
			destroying.Clear();
			if (loading >= 0)
				load(loading);
			Input.before = new HashSet<string>(Input.keys);
			frames++;
		}

		static IEnumerable<Component> live() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToArray();

		static void remove(GameObject g) {
			g.destroyed = true;
			GameObject.all.Remove(g);
			timers.RemoveAll(t => t.owner.gameObject == g);
			foreach (Transform child in g.transform.children)
				remove(child.gameObject);
		}

		/// <summary>Runs Awake once on each component of this object and its children that is active.</summary>
		internal static void awake(GameObject g) {
			if (building)
				return;
			foreach (Component c in g.components.ToArray())
				if (!c.awoken && g.activeInHierarchy) {
					c.awoken = true;
					call(c, "Awake");
				}
			foreach (Transform child in g.transform.children.ToArray())
				awake(child.gameObject);
		}

		internal static void resume(Timer timer) {
			if (!timer.routine.MoveNext())
				timers.Remove(timer);
			else
				timer.at = Time.time + (timer.routine.Current is WaitForSeconds w ? w.seconds : Time.deltaTime);
		}

		internal static FieldInfo[] fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

		internal static MethodInfo find(Type t, string name, int count) {
			if (!methods.TryGetValue((t, name, count), out MethodInfo m))
				methods[(t, name, count)] = m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
			return m;
		}

		/// <summary>Calls a method by name, private ones too, with the overload that takes these arguments.</summary>
		internal static bool call(Component c, string method, params object[] args) {
			MethodInfo m = find(c.GetType(), method, args.Length);
			if (m == null)
				return false;
			try {
				m.Invoke(c, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}
	}

	public static class Time {
		/// <summary>
		/// Every frame lasts a fixed 0.02 seconds in this stub, whereas Unity's deltaTime is the
		/// measured length of the last frame and varies.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time => (float)(Host.frames * 0.02);
	}

	public static class Screen {
		/// <summary>
		/// The stub uses a fixed 800 by 600 size, whereas Unity reports the real window size.
		/// </summary>
		public static int width = 800, height = 600;
	}

	public static class Random {
		internal static System.Random random = new System.Random(1);
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key) => values.GetValueOrDefault(key);
		public static void SetInt(string key, int value) => values[key] = value;
	}

	/// <summary>Keys held by the host: left, right, jump, fire, switch. A button is down on its first frame only.</summary>
	public static class Input {
		public static HashSet<string> keys = new HashSet<string>();
		internal static HashSet<string> before = new HashSet<string>();
		static readonly Dictionary<string, string> buttons = new Dictionary<string, string> { ["Jump"] = "jump", ["Fire1"] = "fire", ["Fire2"] = "switch" };

		/// <summary>
		/// The stub returns -1, 0 or 1 at once from the held keys, without the gradual rise and
		/// fall that Unity applies to keyboard axes.
		/// </summary>
		public static float GetAxis(string axis) => (keys.Contains("right") ? 1 : 0) - (keys.Contains("left") ? 1 : 0);
		public static bool GetButtonDown(string button) => keys.Contains(buttons[button]) && !before.Contains(buttons[button]);
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
	}

	public static class SceneManager {
		public static Scene GetActiveScene() => new Scene { buildIndex = Host.scene };

		public static void LoadScene(int index) {
			if (index < Host.scenes.Count) {
				Host.loading = index;
				Console.WriteLine("load scene " + index);
			} else {
				Host.stopped = true;
				Console.WriteLine("scene " + index + " is not in the build list");
			}
		}
	}
}

// PlayerControl imports this namespace and uses nothing in it; the stand-in holds no ad service.
namespace UnityEngine.Advertisements {
	static class Advertisement { }
}
