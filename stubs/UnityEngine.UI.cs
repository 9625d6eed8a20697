// Stand-in for Unity's UI and scene modules (UnityEngine.UI, UnityEngine.Events, UnityEngine.SceneManagement),
// and the namespaces the scripts name in `using` lines only (UnityEngine.EventSystems, UnityEngine.SocialPlatforms).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public class UnityEvent {
		List<Action> listeners = new List<Action>();
		public void AddListener(Action call) { listeners.Add(call); }
		public void Invoke() {
			foreach (Action a in listeners.ToArray()) {
				try { a(); } catch (Exception e) { engine.log_exception(e); }
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Text : Behaviour {
		public string text;
	}

	public class Button : Behaviour {
		public UnityEvent onClick = new UnityEvent();
		// 実行時に足したリスナーは写さない
		internal override Component copy() {
			Button b = (Button)base.copy();
			b.onClick = new UnityEvent();
			return b;
		}
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager {
		/// <summary>
		/// mode is ignored here; in Unity, Single closes the loaded scenes first and Additive keeps
		/// them.
		/// </summary>
		public static void LoadScene(string name, LoadSceneMode mode) { engine.load_scene(name); }
		public static void UnloadSceneAsync(string name) { engine.unload_scene(name); }
	}
}

// 名前空間だけが要る
namespace UnityEngine.EventSystems {
	public class EventSystem { }
}

namespace UnityEngine.SocialPlatforms {
	public interface ILeaderboard { }
}
