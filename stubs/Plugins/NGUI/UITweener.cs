// Stands in for NGUI's tweens: UITweener, TweenAlpha, TweenPosition and TweenScale (run on the frame loop).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float m_fFactor, m_fDirection = 1f;
	bool m_bPlaying;

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		m_fDirection = forward ? 1f : -1f;
		m_bPlaying = true;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		m_fFactor = m_fDirection > 0f ? 0f : 1f;
		Sample(m_fFactor);
	}

	protected void Update()
	{
		// Only Play starts the tween here, while in NGUI an enabled tweener runs without a Play
		// call.
		if (!m_bPlaying) return;
		// Time.deltaTime follows Time.timeScale, while NGUI tweens ignore the time scale by
		// default.
		m_fFactor = Mathf.Clamp01(m_fFactor + m_fDirection * (duration > 0f ? Time.deltaTime / duration : 1f));
		Sample(m_fFactor);
		if (m_fFactor != (m_fDirection > 0f ? 1f : 0f)) return;
		m_bPlaying = false;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void Sample(float factor)
	{
		foreach (UIWidget w in GetComponents<UIWidget>()) w.alpha = Mathf.Lerp(from, to, factor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}
