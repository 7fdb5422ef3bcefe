// Stands in for NGUI's widgets: UIWidget, UILabel, UISprite, UITexture and UIAtlas (values held; a label's size follows its text).
using System;
using System.Collections;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// As NGUI does: rounds the position and resets the scale to 1 (keeping its sign).
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
	}

	// Fades the alpha to 0 over fDuration seconds; bDisable hides the object at the end.
	public void FadeOutWidget(float fDuration, bool bDisable)
	{
		StartCoroutine(FadeOut(fDuration, bDisable));
	}

	IEnumerator FadeOut(float fDuration, bool bDisable)
	{
		float fStart = alpha;
		for (float t = 0f; t < fDuration; t += Time.deltaTime)
		{
			alpha = fStart * (1f - t / fDuration);
			yield return null;
		}
		alpha = 0f;
		if (bDisable) gameObject.SetActive(false);
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	const int FontSize = 20;

	public string text = "";
	public Effect effectStyle;
	public Color effectColor = Color.black;
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	// The label resizes to its text: half the font size per Latin character, the full size for wide (CJK) ones.
	public int width
	{
		get
		{
			int iMax = 0, iLine = 0;
			foreach (char c in text ?? "")
			{
				if (c == '\n') iLine = 0;
				else iLine += c < 0x1100 ? FontSize / 2 : FontSize;
				iMax = Math.Max(iMax, iLine);
			}
			return Math.Max(iMax, 2);
		}
	}

	public int height
	{
		get { return FontSize * ((text ?? "").Split('\n').Length); }
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
	public UIAtlas atlas { get; set; }
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}

public class UIAtlas : MonoBehaviour
{
}
