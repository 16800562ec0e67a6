// Working replacement for the iTween tween library, written from the game's calls: Hash, ScaleTo, MoveTo and
// the iTween component that moves an object's scale or position over time, then sends its oncomplete message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeOutBack }
	public enum LoopType { none, pingPong }

	Hashtable args;
	bool isScale, isStarted;
	Vector3 from, to;
	float elapsed;

	/// <summary>Pairs of key and value; keys match whatever their case.</summary>
	public static Hashtable Hash(params object[] args) {
		var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		// An odd count of arguments throws IndexOutOfRangeException in this stub, whereas iTween's
		// Hash logs an error and returns null.
		for(int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, true);
	public static void ScaleTo(GameObject target, Vector3 scale, float time) => Launch(target, Hash("scale", scale, "time", time), true);
	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, false);

	static void Launch(GameObject target, Hashtable args, bool isScale) {
		var tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.isScale = isScale;
	}

	float Number(string key, float otherwise) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
	bool Flag(string key) => args[key] is bool b && b;

	Vector3 current {
		get => isScale ? transform.localScale : Flag("islocal") ? transform.localPosition : transform.position;
		set {
			if(isScale) transform.localScale = value;
			else if(Flag("islocal")) transform.localPosition = value;
			else transform.position = value;
		}
	}

	void Update() {
		elapsed += Flag("ignoretimescale") ? Time.unscaledDeltaTime : Time.deltaTime;
		float delay = Number("delay", 0), time = Number("time", 1);
		if(elapsed < delay) return;
		if(!isStarted) {
			isStarted = true;
			from = to = current;
			if(args[isScale ? "scale" : "position"] is Vector3 whole) to = whole;
			to = new Vector3(Number("x", to.x), Number("y", to.y), Number("z", to.z));
		}
		float t = time <= 0 ? 1 : (elapsed - delay) / time;
		if(args["looptype"] is LoopType.pingPong) {
			t %= 2;
			current = from + (to - from) * Ease(t > 1 ? 2 - t : t);
			return;
		}
		if(t < 1) {
			current = from + (to - from) * Ease(t);
			return;
		}
		current = to;
		Destroy(this);
		if(args["oncomplete"] is string message) {
			var target = args["oncompletetarget"] as GameObject ?? gameObject;
			if(args.ContainsKey("oncompleteparams")) target.SendMessage(message, args["oncompleteparams"]);
			else target.SendMessage(message);
		}
	}

	float Ease(float t) {
		// Any ease other than easeOutBack, including none given, runs linear here; iTween's own
		// default ease is easeOutExpo.
		if(!(args["easetype"] is EaseType.easeOutBack)) return t;
		t -= 1;
		return t * t * (2.70158f * t + 1.70158f) + 1;
	}
}
