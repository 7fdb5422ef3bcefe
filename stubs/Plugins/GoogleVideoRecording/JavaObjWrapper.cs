// Stands in for the Google video-recording bridge (Google.Developers.JavaObjWrapper, GoogleApiClient): there is no Java side, so every static Java call answers false / nothing (this device can't record).
using System;
using UnityEngine;

namespace Google.Developers
{
	public class JavaObjWrapper
	{
		public JavaObjWrapper(IntPtr rawObject) { }

		public static T StaticInvokeCall<T>(string type, string name, string sig, params object[] args)
		{
			Debug.Log("Java call " + type + "." + name + ": not available");
			return default(T);
		}

		public static void StaticInvokeCallVoid(string type, string name, string sig, params object[] args)
		{
			Debug.Log("Java call " + type + "." + name + ": not available");
		}
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class GoogleApiClient : global::Google.Developers.JavaObjWrapper
	{
		public GoogleApiClient(IntPtr ptr) : base(ptr) { }
	}
}
