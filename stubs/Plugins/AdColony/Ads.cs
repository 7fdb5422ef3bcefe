// Stands in for the AdColony SDK (AdColony.Ads): configuring yields the zones, an interstitial loads at once and, when shown, is granted and closed as watched to the end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AdColony
{
	public enum AdOrientationType { AdColonyOrientationAll }
	public enum AdsIAPEngagementType { AdColonyIAPEngagementEndCard }

	public class AppOptions
	{
		public string UserId;
		public AdOrientationType AdOrientation;
	}

	public class AdOptions
	{
		public bool ShowPrePopup;
		public bool ShowPostPopup;
	}

	public class Zone
	{
		public string Identifier;
	}

	public class InterstitialAd
	{
		public string ZoneId;
	}

	public static class Ads
	{
		public static event Action<List<Zone>> OnConfigurationCompleted;
		public static event Action<InterstitialAd> OnRequestInterstitial;
		public static event Action OnRequestInterstitialFailed;
		public static event Action<InterstitialAd> OnOpened;
		public static event Action<InterstitialAd> OnClosed;
		public static event Action<InterstitialAd> OnExpiring;
		public static event Action<InterstitialAd, string, AdsIAPEngagementType> OnIAPOpportunity;
		public static event Action<string, bool, string, int> OnRewardGranted;
		public static event Action<string, string> OnCustomMessageReceived;

		public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
		{
			// Ignores appId and appOptions and raises completion at once, one zone per id, while
			// the AdColony SDK contacts its service and reports completion later.
			OnConfigurationCompleted?.Invoke(zoneIds.Select(id => new Zone { Identifier = id }).ToList());
		}

		public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
		{
			OnRequestInterstitial?.Invoke(new InterstitialAd { ZoneId = zoneId });
		}

		public static void ShowAd(InterstitialAd ad)
		{
			Debug.Log("AdColony ad shown: " + ad.ZoneId);
			OnOpened?.Invoke(ad);
			OnRewardGranted?.Invoke(ad.ZoneId, true, string.Empty, 0);
			OnClosed?.Invoke(ad);
		}
	}
}
