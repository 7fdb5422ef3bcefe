/*
 * Plays rewarded and interstitial video ads through one shared component and then hands the reward
 * to whichever screen asked for the ad. PlayAd tries Unity Ads first, then Vungle, then AdColony,
 * and each provider's completion callback ends in EndAd. The AdMob interstitial has its own path:
 * RequestAdMob starts loading, ShowAdMob shows the ad or waits for it, and Update polls the wait
 * once a second until the ad loads, fails or times out, after which EndAdMob runs. m_eAdState is
 * shared by every path and records the requesting screen. OpenLoadingPanel, CloseLoadingPanel,
 * EndAd and EndAdMob use it to pick the scene component on the "SceneMaker" object and the
 * follow-up call. AdColonyConfigureAds must be called before AdColony ads can load, because only
 * its configuration callback sends the first AdColony request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AdColony;
using GoogleMobileAds.Api;

public class AdvertisementManager : MonoBehaviour
{

	/// <summary>
	/// Set by the Instance getter when it creates the object, and set again in Awake, so the
	/// Instance getter and direct scene placement both end with the same reference.
	/// </summary>
	private static AdvertisementManager m_Instance = null;

    //광고 종류
    public enum State
    {
        /// <summary>
        /// Each value names the screen that asked for the ad. It decides which SceneMaker component
        /// type is looked up: shop for FreeCharGacha and CharGet, pet for FreePetGacha and PetGet,
        /// market for FreeSeasonTicket, and slobby for the rest.
        /// </summary>
        FreeCharGacha,
        FreePetGacha,
        FreeSeasonTicket,
        FreeGold,
        EndGamePointBoost,
        SeasonGameStart,
        TicketBonusAd,
        CharGet,
        EndGame,
        PetGet
    }

	/// <summary>
	/// When no instance exists, creates a new GameObject and adds this component. Awake then runs,
	/// stores the instance, keeps it across scene loads and initialises the ad SDKs.
	/// </summary>
	public static AdvertisementManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject("AdvertisementHandler").AddComponent<AdvertisementManager>();
            }
            return AdvertisementManager.m_Instance;
        }
    }
    
    //adcolony
    //=========================================
    private string m_strAdColonyAppId = "YOUR_ADCOLONY_APP_ID";
    private string m_strAdColonyInterstitialZoneID = "YOUR_ADCOLONY_ZONE_ID";
    /// <summary>
    /// RequestAd loads interstitials from this zone. Both zone ids are passed to AdColony when it
    /// is configured.
    /// </summary>
    private string m_strAdColonyCurrencyZoneID = "YOUR_ADCOLONY_ZONE_ID";

    /// <summary>
    /// Becomes true only after AdColony reports a non-empty zone list. While it is false,
    /// AdColonyConfigureAds will configure again.
    /// </summary>
    private bool m_isAdColonyInitialized = false;
    /// <summary>
    /// True only between a successful AdColony request and the moment that ad opens, expires or a
    /// later request fails. PlayAd and CheckAdsState read it.
    /// </summary>
    private bool m_isAdColonyAvailable = false;

    private AdColony.InterstitialAd m_pAdColony;
    /// <summary>
    /// Counts consecutive failed AdColony requests. A successful request resets it to 0.
    /// </summary>
    private int m_iAdColonyRequestFailCnt;
    //=========================================

    //admob
    //======================================
    private string m_strAdMobId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    private GoogleMobileAds.Api.InterstitialAd m_pAdMob;
    /// <summary>
    /// True from RequestAdMob until the load or load-failure handler runs.
    /// </summary>
    private bool m_isAdMobRequesting;
    /// <summary>
    /// True while ShowAdMob is waiting for a load that has not finished. Only in this state does
    /// the per-second poll act.
    /// </summary>
    private bool m_isAdMobWaitng;
    /// <summary>
    /// Whether the last AdMob load succeeded. It is only meaningful once m_isAdMobRequesting is
    /// false.
    /// </summary>
    private bool m_isAdMobLoadOk;
    /// <summary>
    /// Server time taken when the wait began. The poll compares it with the current server time to
    /// enforce the maximum delay.
    /// </summary>
    private int m_iAdmobStartTime;
    /// <summary>
    /// Collects frame time so that the AdMob poll runs about once per second.
    /// </summary>
    private float m_fAdMobTimer;

    private AdvertisementManager.State m_eAdState;

    /// <summary>
    /// Vungle's finish event is static, so the handler is removed here so that a destroyed instance
    /// is not called.
    /// </summary>
    void OnDestroy()
    {
        Vungle.onAdFinishedEvent -= OnVungleAdFinishedEvent;
    }

    public void OnVungleAdFinishedEvent( AdFinishedEventArgs arg )
    {
        // Only a completed Vungle view grants the reward through EndAd. A view that is not
        // completed does nothing here.
        if( arg.IsCompletedView )
        {
            EndAd();
        }
    }

    /// <summary>
    /// Initialises Unity Ads and Vungle at once and only registers the AdColony handlers. AdColony
    /// is configured later by AdColonyConfigureAds.
    /// </summary>
    void Awake()
    {
        //초기화
        DontDestroyOnLoad(this);
        m_Instance = this;

		TnkManager.GetInst().TnkAdLoad(0.0f);

        //vungle 기능 켜기
        Vungle.init("YOUR_VUNGLE_APP_ID", "", "");
        Vungle.onAdFinishedEvent += OnVungleAdFinishedEvent;

        // UnityAds 초기화
        UnityEngine.Advertisements.Advertisement.Initialize(/*GameID = */"YOUR_UNITY_ADS_GAME_ID", /*testmode*/false);

        // Add Adcolony event listener functions
        Ads.OnConfigurationCompleted += (List<AdColony.Zone> zones_) =>
        {
            // A null or empty zone list leaves AdColony uninitialised, and no ad is requested.
            if (zones_== null || zones_.Count <= 0)        
            {
                return;
            }
                
            m_isAdColonyInitialized = true;
            
            this.RequestAd();            
        };

        Ads.OnRequestInterstitial += (AdColony.InterstitialAd ad_) =>
        {
            m_pAdColony = ad_;
            m_isAdColonyAvailable = true;
            m_iAdColonyRequestFailCnt = 0;
        };

        // Retries straight away while fewer than 5 failures have happened in a row. For example,
        // failures 1 to 4 each send a new request; at the fifth the count is 5 and requests stop
        // until configuration or a closed ad requests again.
        Ads.OnRequestInterstitialFailed += () =>
        {
            m_isAdColonyAvailable = false;
            m_iAdColonyRequestFailCnt++;

            if (m_iAdColonyRequestFailCnt < 5)
            {
                this.RequestAd();
            }
            
        };

        // Marks the ad as used so that PlayAd and CheckAdsState do not offer an ad that is already
        // showing.
        Ads.OnOpened += (AdColony.InterstitialAd ad_) =>
        {
            m_isAdColonyAvailable = false;
        };
                
        // Asks for the next ad before handing out the reward. EndAd runs on every close, and this
        // handler does not check whether the reward was granted.
        Ads.OnClosed += (AdColony.InterstitialAd ad_) =>
        {
            m_isAdColonyAvailable = false;
            this.RequestAd();
            this.EndAd();
            
        };

        // Drops the expired ad so that it is never passed to ShowAd.
        Ads.OnExpiring += (AdColony.InterstitialAd ad_) =>
        {
            m_pAdColony = null;
            m_isAdColonyAvailable = false;
        };

        Ads.OnIAPOpportunity += (AdColony.InterstitialAd ad_, string iapProductId_, AdsIAPEngagementType engagement_) =>
        {
        };

        Ads.OnRewardGranted += (string zoneId, bool success, string name, int amount) =>
        {
        };

        Ads.OnCustomMessageReceived += (string type, string message) =>
        {
        }; 
    }

    /// <summary>
    /// Resets the timer to 0 instead of subtracting 1, so any extra time is dropped. For example,
    /// 1.03 s becomes 0, and polls come at most once per second.
    /// </summary>
    void Update()
    {
        this.m_fAdMobTimer += Time.deltaTime;
        if (this.m_fAdMobTimer >= 1.0f)
        {
            this.m_fAdMobTimer = 0.0f;
            this.AdMobSecondsUpdate();
        }
    }

    // 1초마다 호출, admob 대기중일 경우만 처리
    void AdMobSecondsUpdate()
    {
        // Does nothing unless ShowAdMob is waiting. The maximum delay is read from the constant
        // table and parsed on every poll. For example, with a start of 1000 and a maximum of 5,
        // the wait ends at server time 1005 or later.
        if (m_isAdMobWaitng == true)
        {
            //! admob 최대 딜레이 넘어갈경우 종료
            if ((SubUtil.GetServerTime() - m_iAdmobStartTime) >= int.Parse(ConstManager.GetInst().GetConstValue("GOOGLEADMOB_MAXDELAY_TIME")))
            {
                // After a timeout all three flags are cleared, so a load that finishes later does
                // not start a show.
                m_isAdMobRequesting = false;
                m_isAdMobWaitng = false;
                m_isAdMobLoadOk = false;
                EndAdMob();
            }

            //! admob 로드 완료후
            else
            {
                // The load or load-failure handler has cleared the requesting flag, so the wait
                // ends with a result.
                if (m_isAdMobRequesting == false)
                {
                    // admob 로딩창 혜제
                    m_isAdMobWaitng = false;

                    // admob 로딩 완료했으면 광고 재생
                    if (m_isAdMobLoadOk == true)
                    {
                        // Closing this ad reaches EndAdMob through HandleInterstitialClosed.
                        this.m_pAdMob.Show();
                    }

                    // admob 로딩 실패했다면 광고 종료처리
                    else
                    {
                        EndAdMob();
                    }
                }
            }
        }
    }

    //로딩창 오픈
    private void OpenLoadingPanel()
    {
        // A scene object named "SceneMaker" with the component for the current state must exist.
        // Without it, the lookup chain throws.
        switch (m_eAdState)
        {
            case State.FreeCharGacha:
                {
                    GameObject.Find("SceneMaker").GetComponent<shop_sceneMaker>().OpenLoadinPanel(LanguageManager.GetInst().GetText("ADMOB_WAITING"), false, false);
                }
                break;
            case State.FreePetGacha:
                {
                    GameObject.Find("SceneMaker").GetComponent<pet_sceneMaker>().OpenLoadinPanel(LanguageManager.GetInst().GetText("ADMOB_WAITING"), false, false);
                }
                break;
            case State.FreeGold:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenLoadinPanel(LanguageManager.GetInst().GetText("ADMOB_WAITING"), false, false);
                }
                break;
            case State.FreeSeasonTicket:
                {
                    GameObject.Find("SceneMaker").GetComponent<market_sceneMaker>().OpenLoadinPanel(LanguageManager.GetInst().GetText("ADMOB_WAITING"), false, false);
                }
                break;
            case State.EndGamePointBoost:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenLoadinPanel(LanguageManager.GetInst().GetText("ADMOB_WAITING"), false, false);
                }
                break;
            case State.SeasonGameStart:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenLoadinPanel(LanguageManager.GetInst().GetText("ADMOB_WAITING"), false, false);
                }
                break;
            case State.TicketBonusAd:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenLoadinPanel(LanguageManager.GetInst().GetText("ADMOB_WAITING"), false, false);
                }
                break;
            case State.CharGet:
                {
                    GameObject.Find("SceneMaker").GetComponent<shop_sceneMaker>().OpenLoadinPanel(LanguageManager.GetInst().GetText("ADMOB_WAITING"), false, false);
                }
                break;
            case State.PetGet:
                {
                    GameObject.Find("SceneMaker").GetComponent<pet_sceneMaker>().OpenLoadinPanel(LanguageManager.GetInst().GetText("ADMOB_WAITING"), false, false);
                }
                break;
            case State.EndGame:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenLoadinPanel(LanguageManager.GetInst().GetText("ADMOB_WAITING"), false, false);
                }
                break;
        }
    }

	//로딩창 닫기
    private void CloseLoadingPanel()
    {
        // Uses the same state-to-component mapping as OpenLoadingPanel and hides that component's
        // m_pLoadingPanel.
        switch (m_eAdState)
        {
            case State.FreeCharGacha:
                {
                    GameObject.Find("SceneMaker").GetComponent<shop_sceneMaker>().m_pLoadingPanel.SetActive(false);
                }
                break;
            case State.FreePetGacha:
                {
                    GameObject.Find("SceneMaker").GetComponent<pet_sceneMaker>().m_pLoadingPanel.SetActive(false);
                }
                break;
            case State.FreeGold:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().m_pLoadingPanel.SetActive(false);
                }
                break;
            case State.FreeSeasonTicket:
                {
                    GameObject.Find("SceneMaker").GetComponent<market_sceneMaker>().m_pLoadingPanel.SetActive(false);
                }
                break;
            case State.EndGamePointBoost:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().m_pLoadingPanel.SetActive(false);
                }
                break;
            case State.SeasonGameStart:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().m_pLoadingPanel.SetActive(false);
                }
                break;
            case State.TicketBonusAd:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().m_pLoadingPanel.SetActive(false);
                }
                break;
            case State.CharGet:
                {
                    GameObject.Find("SceneMaker").GetComponent<shop_sceneMaker>().m_pLoadingPanel.SetActive(false);
                }
                break;
            case State.PetGet:
                {
                    GameObject.Find("SceneMaker").GetComponent<pet_sceneMaker>().m_pLoadingPanel.SetActive(false);
                }
                break;
            case State.EndGame:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().m_pLoadingPanel.SetActive(false);
                }
                break;
        }
    }

    // admob 광고 종료
    private void EndAdMob()
    {
        // Destroys the interstitial, so RequestAdMob must run again before the next ShowAdMob.
        // Only CharGet, PetGet and EndGame have a follow-up step; other states just close the
        // panel.
        this.m_pAdMob.Destroy();
        CloseLoadingPanel();

        switch (m_eAdState)
        {
            case State.CharGet:
                {
                    AutoFade.LoadLevel("SLobby", 0.3f, 0.3f, Color.black);
                }
                break;
            case State.PetGet:
                {
                    AutoFade.LoadLevel("SLobby", 0.3f, 0.3f, Color.black);
                }
                break;
            case State.EndGame:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().NextPageStep();
                }
                break;
        }
    }

    // 나머지 광고 종료
    private void EndAd()
    {
        // Grants the reward for the stored state. CharGet, PetGet and EndGame have no case here,
        // so for them only the loading panel closes.
        CloseLoadingPanel();

        switch (m_eAdState)
        {
            case State.FreeCharGacha:
                {
                    GameObject.Find("SceneMaker").GetComponent<shop_sceneMaker>().OnFreePichBtnClick();
                }
                break;
            case State.FreePetGacha:
                {
                    GameObject.Find("SceneMaker").GetComponent<pet_sceneMaker>().PetFreeGachaBtn();
                }
                break;
            case State.FreeGold:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().WebRequestAdReward();
                }
                break;
            case State.FreeSeasonTicket:
                {
                    GameObject.Find("SceneMaker").GetComponent<market_sceneMaker>().MarketBuyYes();
                }
                break;
            case State.EndGamePointBoost:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().WebRequestBoostScore(2);
                }
                break;
            case State.SeasonGameStart:
                {
                    // 신청기간이 끝남
                    if(SeasonManager.GetInst().m_pAdStartLadderGame.m_iEndTime < SubUtil.GetServerTime())
                    {
                        if (GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().m_pLadderPanel.activeSelf)
                        {
                            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().m_pLadderPanel.SetActive(false);
                        }
                        for (int i = 0; i < SeasonManager.GetInst().m_lLadderGameInfo.Count; i++)
                        {
                            if (SeasonManager.GetInst().m_lLadderGameInfo[i].m_iEndTime < SubUtil.GetServerTime())
                            {
                                SeasonManager.GetInst().m_lLadderGameInfo[i].m_isReward = true;
                            }
                        }
                        GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("LADDER_GAME_END"), OkPanel.OKPANELSTATE.NORMAL);
                        GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().m_pSeasonPanel.transform.Find("ModeScrollView").Find("Scroll View").GetComponent<slobby_seasonGameModeScrollView>().InitContent();
                    }
                    else
                    {
						GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().WebRequestFindGateServer();
                    }
                }
                break;
            case State.TicketBonusAd:
                {
                    GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().TicketRewardAdEnd();
                }
                break;
        }
    }

    // adcolony 초기화
    public void AdColonyConfigureAds(string userName)
    {
        // Does nothing once configuration has produced zones. It can be called again until that
        // happens.
        if (m_isAdColonyInitialized == false)
        {
            AppOptions app_options = new AppOptions();
            app_options.UserId = userName;
            app_options.AdOrientation = AdOrientationType.AdColonyOrientationAll;
            string[] zoneIDs = { m_strAdColonyInterstitialZoneID, m_strAdColonyCurrencyZoneID };
            AdColony.Ads.Configure(m_strAdColonyAppId, app_options, zoneIDs);
        }
    }

    // admob 광고 요청
    public void RequestAdMob()
    {
        // Creates a new interstitial and subscribes the handlers on every call. The flags are
        // reset before LoadAd, so a load callback always finds the requesting state.
        this.m_pAdMob = new GoogleMobileAds.Api.InterstitialAd(m_strAdMobId);

        // Register for ad events.
        this.m_pAdMob.OnAdLoaded += this.HandleInterstitialLoaded;
        this.m_pAdMob.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
        this.m_pAdMob.OnAdOpening += this.HandleInterstitialOpened;
        this.m_pAdMob.OnAdClosed += this.HandleInterstitialClosed;

        // admob 변수 초기화
        this.m_isAdMobRequesting = true;
        this.m_isAdMobWaitng = false;
        this.m_isAdMobLoadOk = false;

        // Request an interstitial ad.
        AdRequest request = new AdRequest.Builder().Build();
        this.m_pAdMob.LoadAd(request);
    }

    // admob 요청할 광고 상태 알려주기
    public void ShowAdMob(AdvertisementManager.State state)
    {
        // The state is stored before anything else so that the panel, the timeout and EndAdMob all
        // use the screen that asked. This needs a prior RequestAdMob.
        this.m_eAdState = state;

        this.OpenLoadingPanel();

        // admob 이 준비됐으면 재생
        if (this.m_isAdMobRequesting == false)
        {
            // Loading has already finished: the ad is shown if it loaded, and otherwise ends at
            // once.
            if (this.m_isAdMobLoadOk == true)
            {
                this.m_pAdMob.Show();
            }
            else
            {
                EndAdMob();
            }
        }

        // admob 준비중이면 대기
        else
        {
            // Loading is still running. The timer and start time are reset so the poll begins a
            // full second later and measures the maximum delay from now.
            m_fAdMobTimer = 0;
            m_iAdmobStartTime = SubUtil.GetServerTime();
            this.m_isAdMobWaitng = true;
        }
    }

    // admob 로드 완료
    void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        // The load handlers only set flags. Showing happens either in ShowAdMob or in the poll.
        m_isAdMobRequesting = false;
        m_isAdMobLoadOk = true;
    }

    // admob 로드 실패
    void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        m_isAdMobRequesting = false;
        m_isAdMobLoadOk = false;
    }

    // admob 광고 열림
    void HandleInterstitialOpened(object sender, EventArgs args)
    {
    }

    // admob 광고 닫힘
    void HandleInterstitialClosed(object sender, EventArgs args)
    {
        // Clears the flags so that a stale success cannot show the destroyed ad again.
        m_isAdMobWaitng = false;
        m_isAdMobLoadOk = false;

        EndAdMob();
    }


    // 광고 요청
    private void RequestAd()
    {
        AdOptions ad_options = new AdOptions();
        // AdColony's own popups before and after the ad are turned off.
        ad_options.ShowPrePopup = false;
        ad_options.ShowPostPopup = false;
        Ads.RequestInterstitialAd(m_strAdColonyCurrencyZoneID, ad_options);
    }

    // 요청할 광고 상태 알려주기
	public void PlayAd(AdvertisementManager.State state)
	{
        // Stores the state before choosing a provider, because the completion callbacks read it
        // later to grant the reward.
        this.m_eAdState = state;

        this.OpenLoadingPanel();

        // === adunity ads 부터 확인
		if( UnityEngine.Advertisements.Advertisement.IsReady() == true )
		{
            SubUtil.ShowLog("AdvertisementManager : Unity Ads Play");

			UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", new UnityEngine.Advertisements.ShowOptions
			{ 
				resultCallback = result =>{
			        // Only a Finished result grants the reward.
			        if (result == UnityEngine.Advertisements.ShowResult.Finished)
			        {
                        EndAd();
			        }
			    } 
			});
		}
        // 없으면 vungle ads
		else if( Vungle.isAdvertAvailable() == true )
		{
            SubUtil.ShowLog("AdvertisementManager : Vungle Ads Play");

			var options = new Dictionary<string, object>();
			// Asks Vungle to play this ad in portrait orientation.
			options["orientation"] = VungleAdOrientation.Portrait;

			Vungle.playAdWithOptions( options );
		}
        // 없으면 adcolony
        else if (m_isAdColonyAvailable == true)
        {
            SubUtil.ShowLog("AdvertisementManager : AdColony Ads Play");

            AdColony.Ads.ShowAd(m_pAdColony);
        }
        // 그것도 없으면 광고 없음 처리
		else
		{
            // No provider is ready, so the panel closes and a not-ready message is shown. CharGet,
            // PetGet and EndGame have no case, so for them only the panel closes.
            SubUtil.ShowLog("AdvertisementManager : No Ads");

            this.CloseLoadingPanel();

            switch (m_eAdState)
            {
                case State.FreeCharGacha:
                    {
                        GameObject.Find("SceneMaker").GetComponent<shop_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("AD_NOTREADY"), OkPanel.OKPANELSTATE.NORMAL);
                    }
                    break;
                case State.FreePetGacha:
                    {
                        GameObject.Find("SceneMaker").GetComponent<pet_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("AD_NOTREADY"), OkPanel.OKPANELSTATE.NORMAL);
                    }
                    break;
                case State.FreeGold:
                    {
                        GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("AD_NOTREADY"), OkPanel.OKPANELSTATE.NORMAL);
                    }
                    break;
                case State.FreeSeasonTicket:
                    {
                        GameObject.Find("SceneMaker").GetComponent<market_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("AD_NOTREADY"), OkPanel.OKPANELSTATE.NORMAL);
                    }
                    break;
                case State.EndGamePointBoost:
                    {
                        // The point-boost screen also removes its ad button before the message is
                        // shown.
                        GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().m_pScoreBoostPanel.CloseAdButton();
                        GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("AD_NOTREADY"), OkPanel.OKPANELSTATE.NORMAL);
                    }
                    break;
                case State.SeasonGameStart:
                    {
                        GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("AD_NOTREADY"), OkPanel.OKPANELSTATE.NORMAL);
                    }
                    break;
                case State.TicketBonusAd:
                    {
                        GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("AD_NOTREADY"), OkPanel.OKPANELSTATE.NORMAL);
                    }
                    break;
            }
		}
	}

    // 재생 가능한 광고가 있는지 확인
    public bool CheckAdsState()
    {
        // === adunity ads 부터 확인
        if (UnityEngine.Advertisements.Advertisement.IsReady() == true)
            return true;
        else if (Vungle.isAdvertAvailable() == true)
            return true;
        else if (m_isAdColonyAvailable == true)
            return true;
        else
            return false;
    }

}
