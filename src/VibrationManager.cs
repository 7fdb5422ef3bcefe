using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Vibration is device output: Handheld.Vibrate is called and the length recorded. As in Arrow,
/// PlayerPrefs isVibrate 0 (the default) leaves vibration on.
/// </summary>
public static class VibrationManager
{
	public static List<long> m_kVibrateList = new List<long>();

	public static void Vibrate(long lMilliseconds)
	{
		if (PlayerPrefs.GetInt("isVibrate", 0) != 0)
			return;
		Handheld.Vibrate();
		m_kVibrateList.Add(lMilliseconds);
	}
}
