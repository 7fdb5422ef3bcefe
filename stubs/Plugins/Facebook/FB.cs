// Stands in for the Facebook SDK (Facebook.Unity): init and log-in succeed with a user id derived from the device id; an app invite reports the dialog cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult { }

	class Result : ILoginResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
	}

	public class AccessToken
	{
		public string UserId { get; private set; }
		public static AccessToken CurrentAccessToken { get; private set; }

		internal static void LogIn() { CurrentAccessToken = new AccessToken { UserId = "fb" + SystemInfo.deviceUniqueIdentifier }; }
		internal static void LogOut() { CurrentAccessToken = null; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>
		/// onHideUnity is never called in this stub and init completes at once, while the SDK calls
		/// onHideUnity whenever its own UI hides or shows the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		/// <summary>
		/// Does nothing here, while the SDK logs an app-activation event to Facebook.
		/// </summary>
		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			AccessToken.LogIn();
			string strUserId = AccessToken.CurrentAccessToken.UserId;
			callback(new Result { RawResult = "{\"user_id\":\"" + strUserId + "\"}", ResultDictionary = new Dictionary<string, object> { { "user_id", strUserId } } });
		}

		public static void LogOut() { AccessToken.LogOut(); }

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IResult> callback)
			{
				callback(new Result { Cancelled = true, RawResult = "{\"cancelled\":true}", ResultDictionary = new Dictionary<string, object> { { "cancelled", true } } });
			}
		}
	}
}
