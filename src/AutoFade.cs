using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the screen out, loads a level through Application.LoadLevel and fades back, on the
/// frame loop. One object kept across scenes; a new call restarts the fade toward the new level.
/// </summary>
public class AutoFade : MonoBehaviour
{
	private static AutoFade m_pInstance = null;

	private float m_fAlpha = 0f;

	private static AutoFade Instance
	{
		get
		{
			if (m_pInstance == null)
			{
				m_pInstance = new GameObject("AutoFade").AddComponent<AutoFade>();
				DontDestroyOnLoad(m_pInstance.gameObject);
			}
			return m_pInstance;
		}
	}

	public static void LoadLevel(string strLevelName, float fFadeOutTime, float fFadeInTime, Color kColor)
	{
		Instance.StopAllCoroutines();
		Instance.StartCoroutine(Instance.Fade(strLevelName, fFadeOutTime, fFadeInTime));
	}

	private IEnumerator Fade(string strLevelName, float fFadeOutTime, float fFadeInTime)
	{
		while (m_fAlpha < 1f)
		{
			yield return null;
			m_fAlpha = fFadeOutTime > 0f ? Mathf.Clamp01(m_fAlpha + Time.deltaTime / fFadeOutTime) : 1f;
		}
		Application.LoadLevel(strLevelName);
		while (m_fAlpha > 0f)
		{
			yield return null;
			m_fAlpha = fFadeInTime > 0f ? Mathf.Clamp01(m_fAlpha - Time.deltaTime / fFadeInTime) : 0f;
		}
	}
}
