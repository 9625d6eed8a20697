// Stand-in for Unity's player loop: the host registers scene builders, loads scenes and steps frames through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class engine {
		public static Dictionary<string, Action> scene_builders = new Dictionary<string, Action>();
		public static List<string> scenes = new List<string>();
		public static List<GameObject> objects = new List<GameObject>();
		public static float time;
		public static bool quit;
		public static string last_sound;
		internal static string building;
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<(float at, MonoBehaviour target, string method)> invokes = new List<(float, MonoBehaviour, string)>();
		internal static List<Object> destroy_queue = new List<Object>();

		public static void reset(int seed) {
			scene_builders.Clear(); scenes.Clear(); objects.Clear();
			behaviours.Clear(); invokes.Clear(); destroy_queue.Clear();
			time = 0; quit = false; last_sound = null; building = null;
			Application.targetFrameRate = -1;
			Input.mouse_down = Input.mouse_held = false;
			Input.keys.Clear();
			Random.rng = new System.Random(seed);
		}

		public static void load_scene(string name) {
			scenes.Add(name);
			building = name;
			scene_builders[name]();
			building = null;
		}

		public static void unload_scene(string name) {
			scenes.Remove(name);
			destroy_queue.AddRange(objects.Where(o => o.transform.parent == null && o.scene == name));
		}

		// プレハブはシーンの外に置く
		public static GameObject prefab(GameObject go) {
			foreach (GameObject o in go.self_and_descendants()) { objects.Remove(o); }
			return go;
		}

		public static int scene_index(GameObject go) => scenes.IndexOf(go.root.scene);

		// 1フレーム: Start, Update, 時間の来たInvoke, Destroy
		public static void step() {
			// Each frame adds a fixed 1/targetFrameRate seconds, or 1/60 with no rate set; Unity
			// instead sets deltaTime from the real length of the previous frame.
			Time.deltaTime = 1.0f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.started && running(b)) { b.started = true; call(b, "Start"); }
			}
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.started && running(b)) { call(b, "Update"); }
			}
			time += Time.deltaTime;
			foreach (var inv in invokes.Where(i => i.at <= time).ToArray()) {
				invokes.Remove(inv);
				if (!inv.target.destroyed) { call(inv.target, inv.method); }
			}
			foreach (Object o in destroy_queue.ToArray()) { destroy_now(o); }
			destroy_queue.Clear();
		}

		public static void pause() {
			// Pause and resume reach every behaviour back to back, with no frame between; Unity
			// sends each only when the application really pauses or resumes.
			foreach (MonoBehaviour b in behaviours.ToArray()) { call(b, "OnApplicationPause", true); }
			foreach (MonoBehaviour b in behaviours.ToArray()) { call(b, "OnApplicationPause", false); }
		}

		static bool running(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

		internal static void call(object target, string method, params object[] args) {
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				m?.Invoke(target, args.Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				log_exception(e.InnerException);
			}
		}

		// Unity のように例外は記録して続ける
		internal static void log_exception(Exception e) {
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static void destroy_now(Object o) {
			if (o is Component c) {
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				if (c is MonoBehaviour mb) { behaviours.Remove(mb); }
				return;
			}
			GameObject go = (GameObject)o;
			go.transform.parent = null;
			foreach (GameObject g in go.self_and_descendants()) {
				objects.Remove(g);
				g.destroyed = true;
				foreach (Component comp in g.components.ToArray()) { destroy_now(comp); }
			}
		}
	}
}
