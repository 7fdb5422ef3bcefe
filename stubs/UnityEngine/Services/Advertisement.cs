// Stands in for Unity Ads (UnityEngine.Advertisements): an ad is ready once initialised and, when shown, reports that it was watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool s_isInitialized;

		public static void Initialize(string gameId, bool testMode) { s_isInitialized = true; }
		public static bool IsReady() { return s_isInitialized; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("Unity Ads shown: " + placementId);
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(ShowResult.Finished);
		}
	}
}
