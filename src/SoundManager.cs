using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sound is device output: this records what plays. Channel 0 is music (muted by PlayerPrefs
/// muteBgm), every other channel and PlayShot are effects (muted by muteSound).
/// </summary>
public class SoundManager
{
	private static SoundManager m_pInstance = null;

	// Every sound started, in order.
	public List<string> m_kPlayedList = new List<string>();
	// Looping sounds now playing.
	public List<string> m_kLoopList = new List<string>();

	public static SoundManager Instance
	{
		get
		{
			if (m_pInstance == null)
				m_pInstance = new SoundManager();
			return m_pInstance;
		}
	}

	public void Play(string strName, int iChannel, bool isLoop)
	{
		if (PlayerPrefs.GetInt(iChannel == 0 ? "muteBgm" : "muteSound", 0) == 1)
			return;
		m_kPlayedList.Add(strName);
		if (isLoop && !m_kLoopList.Contains(strName))
			m_kLoopList.Add(strName);
	}

	public void PlayShot(string strName)
	{
		if (PlayerPrefs.GetInt("muteSound", 0) == 1)
			return;
		m_kPlayedList.Add(strName);
	}

	public void Stop(string strName)
	{
		m_kLoopList.Remove(strName);
	}
}
