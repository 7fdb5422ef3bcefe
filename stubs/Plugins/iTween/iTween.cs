// Stands in for iTween: MoveTo, ScaleTo and ValueTo run as a component on the target over the frame loop and call their callbacks.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutExpo, easeInOutSine, easeOutBounce, easeInOutBounce, easeOutElastic }
	public enum LoopType { none, loop, pingPong }

	string m_strType;
	Hashtable m_kArgs;
	float m_fDelay, m_fTime, m_fRun;
	bool m_bStarted, m_bBack;
	Vector3 m_kFrom, m_kTo;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			if (name.Equals(t.m_kArgs["name"])) t.Dispose();
	}

	// A new tween of a kind replaces the one of that kind already running on the target, as iTween does.
	static void Launch(GameObject target, string type, Hashtable args)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.m_strType == type) t.Dispose();
		iTween tween = target.AddComponent<iTween>();
		tween.m_strType = type;
		tween.m_kArgs = args;
		// Only time sets the length here, while iTween can also take a speed in its place.
		tween.m_fTime = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.m_fDelay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
	}

	void Dispose()
	{
		enabled = false;
		Destroy(this);
	}

	bool IsLocal
	{
		get { return m_kArgs.ContainsKey("islocal") && (bool)m_kArgs["islocal"]; }
	}

	Vector3 Current
	{
		get
		{
			if (m_strType == "scale") return transform.localScale;
			return IsLocal ? transform.localPosition : transform.position;
		}
		set
		{
			if (m_strType == "scale") transform.localScale = value;
			else if (IsLocal) transform.localPosition = value;
			else transform.position = value;
		}
	}

	void Begin()
	{
		if (m_strType == "value")
		{
			// Only float from and to values work here, while iTween's ValueTo also takes Vector2,
			// Vector3, Color and Rect values.
			m_kFrom = new Vector3(Convert.ToSingle(m_kArgs["from"]), 0f, 0f);
			m_kTo = new Vector3(Convert.ToSingle(m_kArgs["to"]), 0f, 0f);
			return;
		}
		m_kFrom = m_kTo = Current;
		object whole = m_kArgs[m_strType == "scale" ? "scale" : "position"];
		// A Transform given as the target position or scale is ignored here, while iTween reads
		// the target from it.
		if (whole is Vector3 v) m_kTo = v;
		if (m_kArgs.ContainsKey("x")) m_kTo.x = Convert.ToSingle(m_kArgs["x"]);
		if (m_kArgs.ContainsKey("y")) m_kTo.y = Convert.ToSingle(m_kArgs["y"]);
		if (m_kArgs.ContainsKey("z")) m_kTo.z = Convert.ToSingle(m_kArgs["z"]);
	}

	void Update()
	{
		if (m_fDelay > 0f && (m_fDelay -= Time.deltaTime) > 0f) return;
		if (!m_bStarted) { m_bStarted = true; Begin(); }
		m_fRun += Time.deltaTime;
		float p = m_fTime > 0f ? Mathf.Clamp01(m_fRun / m_fTime) : 1f;
		// The ease and loop types must be enum values here, while iTween also accepts their names
		// as strings.
		float e = Ease(m_kArgs.ContainsKey("easetype") ? (EaseType)m_kArgs["easetype"] : EaseType.easeOutExpo, m_bBack ? 1f - p : p);
		Vector3 value = m_kFrom + (m_kTo - m_kFrom) * e;
		if (m_strType == "value") Callback("onupdate", value.x);
		else { Current = value; Callback("onupdate", m_kArgs["onupdateparams"]); }
		if (p < 1f) return;
		LoopType loop = m_kArgs.ContainsKey("looptype") ? (LoopType)m_kArgs["looptype"] : LoopType.none;
		if (loop == LoopType.none) Dispose();
		m_fRun = 0f;
		if (loop == LoopType.pingPong) m_bBack = !m_bBack;
		Callback("oncomplete", m_kArgs["oncompleteparams"]);
	}

	// A callback is a method name (sent to its "...target" object, else to the tweened one) or a delegate.
	void Callback(string key, object arg)
	{
		object cb = m_kArgs[key];
		if (cb is Delegate d) d.DynamicInvoke(d.Method.GetParameters().Length == 0 ? null : new[] { arg });
		else if (cb is string method)
		{
			GameObject target = m_kArgs[key + "target"] as GameObject ?? gameObject;
			target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
			case EaseType.easeOutBounce: return BounceOut(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) * 0.5f : BounceOut(2f * t - 1f) * 0.5f + 0.5f;
			case EaseType.easeOutElastic: return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * 2f * Mathf.PI / 0.3f) + 1f;
			default: return t;
		}
	}

	static float BounceOut(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
