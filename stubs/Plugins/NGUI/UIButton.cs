// Stands in for NGUI's controls: UIButtonColor, UIButton, UIToggle, UIInput, UIPopupList, UIProgressBar and EventDelegate.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	Color m_kDefaultColor = Color.white;
	GameObject m_pTweenTarget;
	bool m_bInitDone;

	// The widget the button colours; the button itself unless a script clears it.
	public GameObject tweenTarget
	{
		get
		{
			if (!m_bInitDone) { m_bInitDone = true; m_pTweenTarget = gameObject; }
			return m_pTweenTarget;
		}
		set { m_bInitDone = true; m_pTweenTarget = value; }
	}

	public State state { get; set; }

	public Color defaultColor
	{
		get { return m_kDefaultColor; }
		set
		{
			m_kDefaultColor = value;
			if (state == State.Normal && tweenTarget != null)
				foreach (UIWidget w in tweenTarget.GetComponents<UIWidget>()) w.color = value;
		}
	}
}

public class UIButton : UIButtonColor
{
	string m_strNormalSprite;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	public string normalSprite
	{
		get { return m_strNormalSprite; }
		set
		{
			m_strNormalSprite = value;
			UISprite sprite = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
			if (sprite != null && state == State.Normal) sprite.spriteName = value;
		}
	}

	// A press (the start's `send <button> OnClick`) runs the button's click delegates.
	void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	public bool value { get; set; }

	public void Set(bool state)
	{
		value = state;
	}
}

public class UIInput : MonoBehaviour
{
	string m_strValue = "";
	bool m_bChanging;

	public UILabel label;
	// run when the value changes, as NGUI does (not again from inside them)
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public string value
	{
		get { return m_strValue; }
		set
		{
			string old = m_strValue;
			m_strValue = value ?? "";
			label.text = m_strValue;
			if (old == m_strValue || m_bChanging) return;
			m_bChanging = true;
			try { EventDelegate.Execute(onChange); }
			finally { m_bChanging = false; }
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public string value { get; set; }
}

public class UIProgressBar : MonoBehaviour
{
	float m_fValue;

	public float value
	{
		get { return m_fValue; }
		set { m_fValue = Mathf.Clamp01(value); }
	}
}

// A call of a method on a target, with parameters the caller can fill in (NGUI's EventDelegate).
[Serializable]
public class EventDelegate
{
	public class Parameter
	{
		public object value;
	}

	readonly MonoBehaviour m_pTarget;
	readonly MethodInfo m_pMethod;

	public Parameter[] parameters { get; private set; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_pTarget = target;
		m_pMethod = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		parameters = Array.ConvertAll(m_pMethod.GetParameters(), p => new Parameter());
	}

	public void Execute()
	{
		if (m_pTarget != null && m_pTarget.enabled)
			m_pMethod.Invoke(m_pTarget, Array.ConvertAll(parameters, p => p.value));
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}
