// Stands in for the Vungle SDK: an ad is available once initialised and, when played, reports a completed view.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum VungleAdOrientation { Portrait }

public class AdFinishedEventArgs : EventArgs
{
	public bool IsCompletedView { get; set; }
}

public class Vungle
{
	static bool s_isInitialized;

	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

	public static void init(string androidAppId, string iosAppId, string winAppId) { s_isInitialized = true; }
	public static bool isAdvertAvailable() { return s_isInitialized; }

	public static void playAdWithOptions(Dictionary<string, object> options)
	{
		Debug.Log("Vungle ad shown");
		onAdFinishedEvent?.Invoke(new AdFinishedEventArgs { IsCompletedView = true });
	}
}
