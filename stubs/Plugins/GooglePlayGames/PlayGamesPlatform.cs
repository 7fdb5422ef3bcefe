// Stands in for Google Play Games (GooglePlayGames.PlayGamesPlatform), the platform behind Social: sign-in succeeds with a user id derived from the device id; achievements and scores are logged.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		class LocalUser : ILocalUser
		{
			public string id { get { return "g" + SystemInfo.deviceUniqueIdentifier; } }
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback(true);
			}
		}

		readonly LocalUser m_localUser = new LocalUser();

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return m_localUser; } }

		public void SignOut() { m_localUser.authenticated = false; }

		/// <summary>
		/// Gives IntPtr.Zero in this stub, while the plug-in returns its native Google API client.
		/// </summary>
		public IntPtr GetApiClient() { return IntPtr.Zero; }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Achievement " + achievementID + ": " + progress);
			if (callback != null)
				callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Leaderboard " + board + ": " + score);
			if (callback != null)
				callback(true);
		}

		public void ShowAchievementsUI() { Debug.Log("Achievements UI shown"); }
		public void ShowLeaderboardUI() { Debug.Log("Leaderboard UI shown"); }
	}
}
