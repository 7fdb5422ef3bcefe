// Stands in for the Tnk ad plug-in (TnkAd.Plugin, TnkAd.EventHandler): an interstitial loads at once and, when shown, is reported shown and closed, to the handler object named in the call.
using UnityEngine;

namespace TnkAd
{
	public class EventHandler : MonoBehaviour
	{
		public virtual void onClose(int type) { }
		public virtual void onFailure(int errCode) { }
		public virtual void onLoad() { }
		public virtual void onShow() { }
	}

	public class Plugin
	{
		public static Plugin Instance { get; } = new Plugin();

		public void prepareInterstitialAd(string logicName, string handlerName)
		{
			GameObject.Find(handlerName).SendMessage("onLoad", SendMessageOptions.DontRequireReceiver);
		}

		public void showInterstitialAd(string logicName, string handlerName)
		{
			Debug.Log("Tnk ad shown: " + logicName);
			GameObject.Find(handlerName).SendMessage("onShow", SendMessageOptions.DontRequireReceiver);
			GameObject.Find(handlerName).SendMessage("onClose", 0, SendMessageOptions.DontRequireReceiver);
		}
	}
}
