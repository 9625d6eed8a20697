// Stand-in for iTween, a tween library that no registry serves: a small working replacement that moves or
// scales an object frame by frame over the given time with the given easing.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeInCubic, easeOutCubic, easeInOutCubic, easeOutElastic }

	bool scale;
	bool local;
	Vector3 from;
	Vector3 to;
	float time;
	float elapsed;
	EaseType ease;

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) { h[args[i]] = args[i + 1]; }
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		bool local = args["islocal"] is bool b && b;
		start(target, false, local, (Vector3)args["position"], args);
	}

	public static void MoveBy(GameObject target, Hashtable args) {
		// Only the y amount is read; real iTween's MoveBy also takes x, z and amount.
		start(target, false, true, target.transform.localPosition + new Vector3(0, Convert.ToSingle(args["y"]), 0), args);
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		start(target, true, true, (Vector3)args["scale"], args);
	}

	// 同じ種類の動きは新しいほうが引き継ぐ
	static void start(GameObject target, bool scale, bool local, Vector3 to, Hashtable args) {
		foreach (iTween old in target.GetComponents<iTween>().Where(t => t.scale == scale)) { Destroy(old); }
		iTween t = target.AddComponent<iTween>();
		t.scale = scale;
		t.local = local;
		t.to = to;
		t.from = t.value;
		// Apart from the target value, only time and easeType are read; keys real iTween honours,
		// such as delay, oncomplete or looptype, have no effect here.
		t.time = Convert.ToSingle(args["time"]);
		t.ease = args["easeType"] is EaseType e ? e : EaseType.linear;
	}

	Vector3 value {
		get => scale ? transform.localScale : local ? transform.localPosition : transform.position;
		set {
			if (scale) { transform.localScale = value; }
			else if (local) { transform.localPosition = value; }
			else { transform.position = value; }
		}
	}

	void Update() {
		elapsed += Time.deltaTime;
		float t = Math.Min(1.0f, elapsed / time);
		value = from + (to - from) * eased(t);
		if (t >= 1.0f) { Destroy(this); }
	}

	float eased(float t) {
		switch (ease) {
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 3) / 2;
			case EaseType.easeOutElastic: return t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3) + 1);
			default: return t;
		}
	}
}
