using UnityEngine;
using System.Collections;

/// <summary>
/// The game's wrapper around the Tnk plug-in: the "on_app_exit" interstitial, whose load and close
/// reach the MyTnkHandler on the "TnkEventHandler" object.
/// </summary>
public class TnkManager
{
	private static TnkManager m_pInst = null;

	public static TnkManager GetInst()
	{
		if(m_pInst == null)
		{
			m_pInst = new TnkManager();
		}
		return m_pInst;
	}

	public static void Destroy()
	{
		m_pInst = null;
	}

	// fDelay 초 뒤에 광고 준비
	public void TnkAdLoad(float fDelay)
	{
		GameObject go = GameObject.Find("/TnkEventHandler");
		Object.DontDestroyOnLoad(go);
		go.GetComponent<MyTnkHandler>().StartCoroutine(PrepareAd(fDelay));
	}

	private IEnumerator PrepareAd(float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		TnkAd.Plugin.Instance.prepareInterstitialAd("on_app_exit", "TnkEventHandler");
	}

	// 준비된 광고 보여주기
	public void TnkAdShow()
	{
		TnkAd.Plugin.Instance.showInterstitialAd("on_app_exit", "TnkEventHandler");
	}
}
