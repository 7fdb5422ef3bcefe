// Stands in for Unity Analytics (UnityEngine.Analytics): events and the user id are logged, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics " + customEventName + ": " + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)));
		}

		public static void SetUserId(string userId) { Debug.Log("Analytics user: " + userId); }
	}
}
