// Stand-in for the Unity engine (UnityEngine): only the calls the game's scripts make, enough that they really run.
// The art and sounds are missing, so Resources gives blank placeholders named after their paths.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Only a GameObject can be copied here; Unity also copies a component together with its
		/// object.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object {
			GameObject go = original as GameObject;
			return go.clone(null, go.name + "(Clone)") as T;
		}
		// 破棄はフレームの終わり
		public static void Destroy(Object obj) {
			if (obj != null) { engine.destroy_queue.Add(obj); }
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal string scene;
		public bool activeSelf = true;
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			scene = engine.building ?? engine.scenes.FirstOrDefault();
			transform = new Transform { gameObject = this };
			engine.objects.Add(this);
		}
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			attach(c);
			return c;
		}
		void attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb) {
				engine.behaviours.Add(mb);
				engine.call(mb, "Awake");
			}
		}
		public static GameObject Find(string name) {
			return engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}
		// 部品と子を写す
		internal GameObject clone(Transform parent, string clone_name) {
			GameObject c = new GameObject(clone_name) { activeSelf = activeSelf };
			c.transform.localPosition = transform.localPosition;
			c.transform.localScale = transform.localScale;
			c.transform.localRotation = transform.localRotation;
			foreach (Component comp in components) { c.attach(comp.copy()); }
			foreach (Transform child in transform.children) { child.gameObject.clone(c.transform, child.gameObject.name); }
			c.transform.parent = parent;
			return c;
		}
		internal IEnumerable<GameObject> self_and_descendants() {
			return new[] { this }.Concat(transform.children.ToArray().SelectMany(t => t.gameObject.self_and_descendants()));
		}
		internal GameObject root => transform.parent == null ? this : transform.parent.gameObject.root;
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		internal virtual Component copy() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public void Invoke(string method, float seconds) {
			engine.invokes.Add((engine.time + seconds, this, method));
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation;
		internal List<Transform> children = new List<Transform>();
		Transform parent_tr;

		public Transform parent { get => parent_tr; set => SetParent(value); }
		public void SetParent(Transform p) {
			parent_tr?.children.Remove(this);
			parent_tr = p;
			p?.children.Add(this);
		}
		public Vector3 position {
			// Parent positions are only added here; Unity also applies the parents' rotation and
			// scale.
			get => parent_tr == null ? localPosition : parent_tr.position + localPosition;
			set => localPosition = parent_tr == null ? value : value - parent_tr.position;
		}
		public Transform Find(string n) { return children.FirstOrDefault(c => c.gameObject.name == n); }
		public void SetSiblingIndex(int index) {
			List<Transform> list = parent_tr.children;
			list.Remove(this);
			list.Insert(Math.Min(index, list.Count), this);
		}
	}

	public class RectTransform : Component {
		public Vector2 sizeDelta;
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
	}

	public struct Quaternion {
		public float x, y, z;
		// 角度のまま持つ
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { x = x, y = y, z = z };
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect {
		public float width, height;
	}

	public class Sprite : Object {
		public Rect rect;
	}

	public class SpriteRenderer : Behaviour {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Camera : Behaviour {
		public float orthographicSize;
		/// <summary>
		/// Found by the object name main_camera here; Unity returns the first enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main => GameObject.Find("main_camera")?.GetComponent<Camera>();
		// 画面の点がそのままワールドの点
		public Vector3 ScreenToWorldPoint(Vector3 p) => p;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public float pitch = 1;
		public bool isPlaying;
		public void Play() {
			isPlaying = true;
			if (!loop && clip != null) { engine.last_sound = clip.name; }
		}
		public void Stop() { isPlaying = false; }
	}

	public static class Resources {
		const int SHEET_SIZE = 128;
		/// <summary>
		/// Any path gives a new object here; Unity returns null when nothing is found at the path.
		/// </summary>
		public static T Load<T>(string path) where T : Object, new() => new T { name = path };
		public static Object Load(string path, Type type) {
			Object o = (Object)Activator.CreateInstance(type);
			o.name = path;
			return o;
		}
		// シートは空の画像の並び
		public static T[] LoadAll<T>(string path) where T : Object, new() {
			// Every path gives 128 entries here; Unity returns what is at the path, or an empty
			// array.
			return Enumerable.Range(0, SHEET_SIZE).Select(i => new T { name = path + "_" + i }).ToArray();
		}
		public static void UnloadUnusedAssets() { }
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouse_down;
		public static bool mouse_held;
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool GetMouseButtonDown(int button) => button == 0 && mouse_down;
		public static bool GetMouseButton(int button) => button == 0 && mouse_held;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
	}

	public static class Time {
		public static float deltaTime;
	}

	public enum SystemLanguage { English, Japanese, Unknown }

	public static class Application {
		public static int targetFrameRate = -1;
		public static string version = "1.0";
		public static string persistentDataPath;
		public static void Quit() { engine.quit = true; }
		/// <summary>
		/// Prints the URL instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		/// <summary>
		/// Languages other than Japanese and English report Unknown here; Unity names many more.
		/// </summary>
		public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch {
			"ja" => SystemLanguage.Japanese,
			"en" => SystemLanguage.English,
			_ => SystemLanguage.Unknown
		};
	}

	public static class SystemInfo {
		public static string deviceModel => Environment.MachineName;
		public static string operatingSystem => RuntimeInformation.OSDescription;
	}

	public static class QualitySettings {
		public static int vSyncCount;
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine("log: " + message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}

	public static class Random {
		internal static System.Random rng = new System.Random();
		public static int Range(int min, int max) => rng.Next(min, max);
	}

	public static class Mathf {
		public static float Abs(float f) => Math.Abs(f);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public static class JsonUtility {
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
	}

	// ランキングのサインインの代わり
	public static class Social {
		public static void ShowLeaderboardUI() { Console.WriteLine("leaderboard opened"); }
	}
}
