using UnityEngine;
using System;
using GoogleMobileAds.Api;

public static class GoogleAdmobScript
{
	public static InterstitialAd interstitial;

	public static bool m_isRequesting;
	public static bool m_isShowWaitng;
	public static bool m_isLoadOk;
	public static int m_iAdmobStartTime;

	private static slobby_sceneMaker m_lobbySecne;
	private static shop_sceneMaker m_shopScene;

	private static string outputMessage = string.Empty;

	public static string OutputMessage{
		set{
			outputMessage = value;
		}
	}

	private static AdmobState m_eState;

	public enum AdmobState
	{
		CHARGET_STATE,
		ENDGAME_STATE
	}

	public static void RequestInterstitial(object sceneObject, AdmobState state)
	{
		m_isRequesting = true;
		m_isShowWaitng = false;
		m_isLoadOk = false;

		m_eState = state;

		if (m_eState == AdmobState.CHARGET_STATE)
		{
			m_shopScene = (shop_sceneMaker)sceneObject;
		}
		else if (m_eState == AdmobState.ENDGAME_STATE)
		{
			m_lobbySecne = (slobby_sceneMaker)sceneObject;
		}

		#if UNITY_ANDROID
		string adUnitId = "INSERT_ANDROID_INTERSTITIAL_AD_UNIT_ID_HERE";
		#elif UNITY_IPHONE
		string adUnitId = "INSERT_IOS_INTERSTITIAL_AD_UNIT_ID_HERE";
		#else
		string adUnitId = "unexpected_platform";
		#endif

		// Initialize an InterstitialAd.
		interstitial = new InterstitialAd(adUnitId);

		//Register delegates
		interstitial.OnAdLoaded+= HandleInterstitialLoaded;
		interstitial.OnAdFailedToLoad+= HandleInterstitialFailedToLoad;
		interstitial.OnAdOpening+= HandleInterstitialOpened;
		interstitial.OnAdClosed+= HandleInterstitialClosed;
		interstitial.OnAdLeavingApplication+= HandleInterstitialLeftApplication;

		// Load the interstitial with the request.
		interstitial.LoadAd(createAdRequest());

	}

	static AdRequest createAdRequest()
	{
		return new AdRequest.Builder().Build();
	}

	//Interstitial delegates
	public static void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		m_isRequesting = false;
		m_isLoadOk = true;

		#if CHEAT
		Debug.Log("GoogleAdmobScript.HandleInterstitialLoaded");
		#endif
	}

	public static void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		m_isRequesting = false;
		m_isLoadOk = false;

		interstitial.Destroy(); // 로딩에 실패, 다시 로딩하기 위해 기존의 인스턴스를 제거.
		
		#if CHEAT		
		Debug.Log("GoogleAdmobScript.HandleInterstitialFailedToLoad");
		#endif

	}
	
	public static void HandleInterstitialOpened(object sender, EventArgs args)
	{
		m_isShowWaitng = false;
		#if CHEAT
		Debug.Log("GoogleAdmobScript.HandleInterstitialOpened");
		#endif

	}
	
	static void HandleInterstitialClosing(object sender, EventArgs args)
	{
		#if CHEAT
		Debug.Log("GoogleAdmobScript.HandleInterstitialClosing");
		#endif
		

		m_isShowWaitng = false;
	}

	public static void HandleInterstitialClosed(object sender, EventArgs args)
	{		
		#if CHEAT
		Debug.Log("GoogleAdmobScript.HandleInterstitialClosed");
		#endif

		m_isShowWaitng = false;
		m_isLoadOk = false;

		if(m_eState == AdmobState.CHARGET_STATE)
		{		
			AutoFade.LoadLevel("SLobby", 0.3f, 0.3f, Color.black);
		}
		else if (m_eState == AdmobState.ENDGAME_STATE)
		{

			if (m_lobbySecne.m_pLoadingPanel.activeSelf == true)
			{
				m_lobbySecne.m_pLoadingPanel.SetActive(false);
			}

			m_lobbySecne.NextPageStep();
		}
		interstitial.Destroy();
	}

	public static void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		#if CHEAT
		Debug.Log("GoogleAdmobScript.HandleInterstitialLeftApplication");
		#endif

	}
}


public class MyTnkHandler : TnkAd.EventHandler
{
	public GameObject	m_pExitPanel;
	public GameObject	m_pLoadingPanel;
	public GameObject	m_pOkPanel;

	public bool			m_isShow = false;

	public override void onClose(int type)
	{
		if (type == 2)
		{
			Application.Quit();
		}
		else if (type == 0 || type == 1)
		{
			if (m_pLoadingPanel.activeSelf == true)
			{
				m_pLoadingPanel.SetActive(false);
			}
		}
		
		TnkAd.Plugin.Instance.prepareInterstitialAd("on_app_exit", "TnkEventHandler");
	}

	public override void onFailure(int errCode)
	{
		m_isShow = false;
		TnkAd.Plugin.Instance.prepareInterstitialAd("on_app_exit", "TnkEventHandler");
	}

	public override void onLoad()
	{
		m_isShow = true;
	}

	public override void onShow()
	{

	}
}
