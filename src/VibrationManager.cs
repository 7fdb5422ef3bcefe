using UnityEngine;

/// <summary>
/// Vibration is device output: Handheld.Vibrate is called. As in Arrow, PlayerPrefs isVibrate 0
/// (the default) leaves vibration on.
/// </summary>
public static class VibrationManager
{
	public static void Vibrate(long lMilliseconds)
	{
		if (PlayerPrefs.GetInt("isVibrate", 0) != 0)
			return;
		Handheld.Vibrate();
	}
}
