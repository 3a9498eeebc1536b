// Small replacement for iTween, written from the scripts' calls: MoveTo (position, or x/y/z; islocal;
// time; easetype; oncomplete sent to the target) and ScaleTo (scale), each run by a component on its
// target, and StopByName.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutExpo, easeOutBounce, easeInExpo }

	static readonly List<iTween> running = new List<iTween>();
	string tweenName, oncomplete;
	bool scale, local;
	Vector3 from, to;
	float duration, elapsed;
	EaseType ease;

	public static void MoveTo(GameObject target, Hashtable args) { Begin(target, args, false); }
	public static void ScaleTo(GameObject target, Hashtable args) { Begin(target, args, true); }

	static void Begin(GameObject target, Hashtable args, bool scale)
	{
		var t = target.AddComponent<iTween>();
		t.scale = scale;
		t.local = args["islocal"] as bool? ?? false;
		t.from = scale ? target.transform.localScale : t.local ? target.transform.localPosition : target.transform.position;
		// Only a Vector3 position or scale is read here; iTween also takes a Transform and uses
		// its values.
		t.to = args[scale ? "scale" : "position"] as Vector3? ?? t.from;
		t.to.x = args["x"] as float? ?? t.to.x;
		t.to.y = args["y"] as float? ?? t.to.y;
		t.to.z = args["z"] as float? ?? t.to.z;
		// An int or double time falls back to one second here, whereas iTween turns both into
		// float.
		t.duration = args["time"] as float? ?? 1f;
		t.ease = args["easetype"] as EaseType? ?? EaseType.easeOutExpo;
		t.tweenName = args["name"] as string;
		t.oncomplete = args["oncomplete"] as string;
		running.Add(t);
	}

	public static void StopByName(string name)
	{
		foreach (var t in running.Where(t => t.tweenName == name).ToArray()) t.Stop();
	}

	void Stop()
	{
		running.Remove(this);
		Destroy(this);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float p = Mathf.Clamp01(elapsed / duration);
		Vector3 value = from + (to - from) * Ease(ease, p);
		if (scale) transform.localScale = value;
		else if (local) transform.localPosition = value;
		else transform.position = value;
		if (p < 1f) return;
		Stop();
		if (oncomplete != null) gameObject.SendMessage(oncomplete);
	}

	static float Ease(EaseType type, float p)
	{
		switch (type)
		{
			case EaseType.easeOutExpo: return p >= 1f ? 1f : 1f - (float)System.Math.Pow(2, -10 * p);
			case EaseType.easeInExpo: return p <= 0f ? 0f : (float)System.Math.Pow(2, 10 * (p - 1));
			case EaseType.easeOutBounce:
				if (p < 1 / 2.75f) return 7.5625f * p * p;
				if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
				if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
				p -= 2.625f / 2.75f;
				return 7.5625f * p * p + 0.984375f;
			default: return p;
		}
	}
}
