// Stands in for the Tnk ad plug-in (TnkAd.Plugin, TnkAd.EventHandler): an interstitial loads at once and, when shown, is reported shown
// to the handler object named in the call, and stays as the object "TnkInterstitialAd" until the player presses Close or Exit on it.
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
			new GameObject("TnkInterstitialAd").AddComponent<TnkInterstitialAd>().m_strHandlerName = handlerName;
			GameObject.Find(handlerName).SendMessage("onShow", SendMessageOptions.DontRequireReceiver);
		}
	}

	// the shown ad's screen: Close (0) goes back to the game, Exit (2) is the exit the ad offers; the handler is told, and the ad is gone
	public class TnkInterstitialAd : MonoBehaviour
	{
		public string m_strHandlerName;

		public void Close() { Answer(0); }
		public void Exit() { Answer(2); }

		void Answer(int type)
		{
			Destroy(gameObject);
			GameObject.Find(m_strHandlerName).SendMessage("onClose", type, SendMessageOptions.DontRequireReceiver);
		}
	}
}
