/*
 * Runs the lobby scene and its season ladder screens. Start creates the top bar and the shared OK,
 * OK/Cancel and loading popups under the UI roots, starts the lobby music, clears the managers'
 * cached resources, refreshes the character, scene and buttons, and then advances the first page
 * step. The two season start methods look up the ladder chosen in m_iSelectLadderId and record it
 * in SeasonManager and UserManager. The ticket path then asks for a gate server, and the ad path
 * plays an ad instead. The record methods fill the season panel from SeasonManager data, and
 * past-season data is read from a local store or requested from the web before the selector opens.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;


public partial class slobby_sceneMaker : MonoBehaviour
{
    /// <summary>
    /// Start overwrites this and the other two popup fields with fresh instances of the Resources
    /// prefabs, so any value assigned in the Inspector is replaced once the scene starts.
    /// </summary>
    public GameObject    m_pOkPanel;
    public GameObject    m_pOkCancelPanel;
    public GameObject    m_pLoadingPanel;

    public GameObject    m_pGoldBoxPanel;
    public GameObject    m_pCharUnlockPanel;
    public GameObject    m_pPetUnlockPanel;
    public GameObject    m_pAdRewardAni;
    public GameObject    m_pAdRewardBtn;

    public GameObject    m_pOptionPanel;
    public GameObject    m_pStatisticsPanel;
    public GameObject    m_pLanguagePanel;
    public GameObject    m_pCouponPanel;
    public GameObject    m_pStatisticsSelPanel;
    public GameObject    m_pNickInputPanel;
    public slobby_boostScore m_pScoreBoostPanel;
    public GameObject    m_pSelectModePanel;
    public GameObject    m_pInputRoomIdPanel;
    public GameObject    m_pCreditsPanel;

    public GameObject    m_pRandomCharacter;
    public GameObject    m_pEventQuestPanel;
    public UITable       m_pEventQuestTabel;
    public GameObject    m_pGoogleLeaderBoardBtn;
    public GameObject    m_pGoogleQuestBtn;
    public GameObject    m_pGiftBtn;
    public GameObject    m_pFriendBtn;
    public GameObject    m_pGiftPanel;
    public GameObject    m_pGoogleBtn;
    public GameObject    m_pRecordBtn;
    public GameObject    m_pFriendsPanel;
    public GameObject    m_pMappingPanel;
    public GameObject    m_pAttendacneCheckPanel;
    public GameObject    m_pNewAttendanceCheckPanel;
    public GameObject    m_pRecommendInputPanel;
    public GameObject    m_pAdmobLoadinPanel;
    public GameObject    m_pTutorialPanel;
    public GameObject    m_pSoulGemSelectPanel;
    public GameObject    m_pSeasonPanel;
    public GameObject    m_pLadderPanel;
    public GameObject    m_pSeasonRecordPanel;
    public GameObject    m_pSeasonUserInfoPanel;
    public GameObject    m_pSeasonRankInfoPanel;
    public GameObject    m_pLadderGameResultPanel;

    public UIAtlas       m_pLobbyAtlas;
    public UIAtlas       m_pMarketAtlas;

    public GameObject    m_pEventQuestContent;
    public UIInput       m_pIdInput;
    public UIInput       m_pRoomInput;
    
    public UIToggle      m_pVibrateToggle;
    public UIToggle      m_pMuteBgmToggle;
    public UIToggle      m_pMuteSoundToggle;
    public UIToggle      m_pCtrlToggle;
    public UIToggle      m_pRvsCtrlToggle;

    public GameObject    m_pFriendOptionBtn;
    public GameObject    m_pRoomJoinOptionBtn;
    public GameObject    m_pPushOptionBtn;

    public GameObject    m_pMappingGoogleBtn;
    public GameObject    m_pMappingFacebookBtn;

    public UILabel       m_pTimeRewardBar;
    public UILabel       m_pTicketRewardBar;
    public GameObject    m_pGoldBoxOkBtn;
    public BoneAnimation m_pGoldBox;
    public BoneAnimation m_pTicketBox;
    public GameObject    m_pPetRecommend;
    public GameObject    m_pCharRecommend;
    public GameObject    m_pGoldAniLabel;
    public GameObject    m_pLeaguePointAniLabel;
    public GameObject    m_pTicketLabel;

    private int          m_iBoxType;                //박스 상태
    private bool         m_isTicketRewardAdShow;    //티켓 보상해금 광고가 돌았는지
    private int          m_iTicketRewardStep;       //티켓 보상 해금 스텝

    /// <summary>
    /// The prefab is instantiated once in Start, and the live copy is kept in m_pTopBar.
    /// </summary>
    public GameObject    m_pTopBarPrafeb;
    private GameObject   m_pTopBar;
    public GameObject    m_pTempLabel;

    //이벤트 퀘스트 콘텐츠
    private List<GameObject> m_pEventQuestContentList;

    private GameObject   m_pCurCharObj;
    private GameObject   m_pCurPetObj;

    bool                 m_isRewardGoldAniEnd;
    private float        m_fTimeCheck;
    [HideInInspector]
    public bool          m_isConnecting;                   //모드에 따른 게임서버 주소 요청중인지
    private int          m_iConnectionAttemptCnt;
    private float        m_fSecTime;

    private bool         m_isTimeRewardEnable;
    private bool         m_isTicketRewardEnable;

    private int          m_iPageStep;

    private string[]     strGateServer;
    private string       gateServerIp;
    private string       gateServerPort;
    private int          m_iRequestStartMatchCount;        //토탈매치 서버에 게임서버 주소를 요청한 횟수
    [HideInInspector]
    public float         m_fMatchingTimer;                 //매칭 시도하고 있는 시간
    [HideInInspector]
    public int           m_iMatchingCount;                 //매칭을 시도한 횟수

    private int m_iCharId;
    private int m_iPetId;

    private string m_strNick;

    private int m_iBoostScoreActType;

    public int m_iQuestEventIndex;

    private int m_iLoadingImg;

    private float m_ftest;

    public bool m_isGoogleAdmobShow;

    public string m_strMappingType;
    public string m_strMappingId;
    public bool   m_isMappingOverwrite;
    private int m_iRecommendFriendSrl;

    private string m_strScreenShotPath;

    public GameObject m_pDailyPrefeb;
    private int m_iNowTutorialIndex;
    private int m_iNowTutorialMode;

    private bool m_isSelectTutorial;

    /// <summary>
    /// Created empty in Start, so this is null for any code that runs before Start.
    /// </summary>
    public Dictionary<int, int> m_kSelecSoulGem;
    
    //시즌 관련
    public int m_iSelectStorageId; //그룹을 선택했을때 그룹의 종류 id
    /// <summary>
    /// Set before SeasonTicketGameStart or SeasonAdGameStart runs, and matched against each
    /// LadderGameInfo.m_iId.
    /// </summary>
    public int m_iSelectLadderId;  //던전의 id 1,2,3,4,5         일반이면 1 엘리트면 2
    public bool m_isOpenLadderEndGame;
    bool m_isSeasonDuring; //시즌 진행중
    public int m_iSelectSeason;
    public bool m_isDropOut;

    public bool     m_isGateServerError;
    public GateServer.GateServerError m_eGateServerErrorType;
    
    void Start()
    {
        // After reparenting under the object named "TopPanel", the local scale and position are
        // reset. Setting transform.parent keeps the world transform, so without this reset the bar
        // could end up scaled or offset by the parent.
        m_pTopBar = GameObject.Instantiate(m_pTopBarPrafeb) as GameObject;
        m_pTopBar.transform.parent = GameObject.Find("TopPanel").transform;
        m_pTopBar.transform.localScale = new Vector3(1f , 1f, 1f);
        m_pTopBar.transform.localPosition = new Vector3(0f, 0f, 0f);

        //팝업 패널들
        m_pOkPanel        = Instantiate(Resources.Load("UI/OkPanel")        as GameObject) as GameObject;
        m_pOkCancelPanel  = Instantiate(Resources.Load("UI/OkCancelPanel")  as GameObject) as GameObject;
        
        // Both popups go under the object named "UI Root" and get unit scale for the same
        // reparenting reason as the top bar.
        m_pOkPanel.transform.parent        = GameObject.Find("UI Root").transform;
        m_pOkCancelPanel.transform.parent  = GameObject.Find("UI Root").transform;

        m_pOkPanel.transform.localScale        = new Vector3(1f, 1f, 1f);
        m_pOkCancelPanel.transform.localScale  = new Vector3(1f, 1f, 1f);
        
        // The popups start hidden and are shown later through OpenOkPanel and OpenOkCancelPanel.
        m_pOkPanel.SetActive(false);
        m_pOkCancelPanel.SetActive(false);

        //로딩 패널
        m_pLoadingPanel = Instantiate(Resources.Load("UI/LoadingPanel") as GameObject) as GameObject;
        // The loading panel is parented the same way and also starts hidden.
        m_pLoadingPanel.transform.parent       = GameObject.Find("UI Root").transform;
        m_pLoadingPanel.transform.localScale   = new Vector3(1f, 1f, 1f);
        m_pLoadingPanel.SetActive(false);

        //----------리소스 모드 설정----------
        string strResMode;
        strResMode = "Shipping";
     
        // The temporary label is hidden every time the scene starts.
        m_pTempLabel.SetActive(false);

        // The matching state is reset on entering the lobby: the timer starts at 1 and the attempt
        // count at 0.
        m_fMatchingTimer = 1f;
        m_iMatchingCount = 0;

        // Stores the scene start time and zeroes the check counter before SecondsUpdate is first
        // called further down.
        m_fSecTime = Time.time;
        m_fTimeCheck = 0;

        // Clears any leftover connecting flag and sets the page step to 0, so NextPageStep at the
        // end of Start begins from the first step.
        m_isConnecting = false;
        m_iPageStep = 0;

        //로비 음악 플레이
        if (PlayerPrefs.GetInt("muteBgm", 0) == 0)
        {
            // Runs only when the muteBgm pref is 0, which is also its value when the key is
            // missing. The code stops both in-game tracks and starts the lobby track. With any
            // other pref value, no music call is made here.
            SoundManager.Instance.Stop("bgm_ingame");
            SoundManager.Instance.Stop("bgm_ingame2");
            SoundManager.Instance.Play("bgm_outgame", 0, true);
        }

        //----------------------------------

        PlayerManager.GetInst().PushSceneStep("SLobby");
        // The manager caches are cleared before Resources.UnloadUnusedAssets so that assets they
        // were holding are no longer referenced and can be unloaded on the same pass.
        CharManager.GetInst().ClearCharRes();
        PetManager.GetInst().ClearPetRes();
        ObjManager.GetInst().ClearObjRes();
        MapManager.GetInst().ClearMapRes();
        UserManager.GetInst().Clear();
        
        ResourcesManager.GetInst().ClearResourcesMap();
        Resources.UnloadUnusedAssets();
        // Sets the Google button's background sprite and shows the record button every time the
        // lobby opens.
        m_pGoogleBtn.transform.Find("Background").GetComponent<UISprite>().spriteName = "lobby_playset_btn";
        m_pRecordBtn.SetActive(true);
        // The current character object is built before SecondsUpdate and RefreshScene, which both
        // run against the state set up so far.
        RefreshCurCharObj();
     
        SecondsUpdate();
        RefreshScene();

        string strGoogleUID = string.Empty;
        strGoogleUID = "YOUR_ACHIEVEMENT_ID";

        //업적까기
        QuestTable.GetInst().CompleteQuest(strGoogleUID);

        if (CharManager.GetInst().GetIsRandomChar())
        {
            // Only when the random-character flag is set: the id of the random character is stored
            // and made current. Otherwise m_iCharId keeps its earlier value.
            m_iCharId = CharManager.GetInst().GetRandomCharacter().GetChar().GetId();
            CharManager.GetInst().SetCurCharacter(m_iCharId);
        }

        // The event quest list and the soul gem selection are both created here, so they start
        // empty on each scene load.
        m_pEventQuestContentList = new List<GameObject>();
        m_kSelecSoulGem = new Dictionary<int, int>();

        // Refreshes the gift, friend and daily indicators, then sets the date push, once the
        // managers above are ready.
        RefreshGiftBtn();
        RefreshFriendBtn();
        RefreshDailyCount();

        SetDatePush();

        // Called last, so the first page step runs with every panel, list and field above already
        // initialized.
        NextPageStep();
    }
    
    public void IosRestoreBtn()
    {
        // Hands this lobby GameObject to the in-app manager's restore call.
        InAppManager.m_pInst.RestorePurchases(this.gameObject);
    }



    public void GoTicketMarket()
    {
        // Picks market tab 2 first, so the Market scene can read it on load, and then fades to
        // that scene through black using the two 0.3 timing values.
        MarketManager.GetInst().m_iStartMarketTab = 2;
        AutoFade.LoadLevel("Market", 0.3f, 0.3f, Color.black);
    }


    
    //티켓 던전 게임 시작
    public void SeasonTicketGameStart()
    {
        SeasonManager.LadderGameInfo rSelectLadder = null;
        // A linear search that stops at the first ladder whose m_iId matches the selected id.
        for (int i = 0; i < SeasonManager.GetInst().m_lLadderGameInfo.Count; i++)
        {
            if (SeasonManager.GetInst().m_lLadderGameInfo[i].m_iId == m_iSelectLadderId)
            {
                rSelectLadder = SeasonManager.GetInst().m_lLadderGameInfo[i];
                break;
            }
        }

        // m_isReward set means this ladder is already finished. In that case the player sees the
        // LADDER_GAME_END popup and the ladder panel closes.
        if (!rSelectLadder.m_isReward)
        {
            // The held tickets must cover the cost. With 5 tickets and a cost of 5 it starts, and
            // with 4 it goes to the lack-of-tickets popup.
            if (SeasonManager.GetInst().m_iSeasonTicket >= rSelectLadder.m_iSeasonTicket)
            {
                //현재 게임한 기록을 저장
                m_pLadderPanel.transform.Find("TicketStartBtn").Find("TicketAni").GetComponent<TweenAlpha>().ResetToBeginning();
                // Both tweens are reset to their start before the object is activated and played
                // forward, so each press replays the ticket animation from the beginning.
                m_pLadderPanel.transform.Find("TicketStartBtn").Find("TicketAni").GetComponent<TweenPosition>().ResetToBeginning();

                m_pLadderPanel.transform.Find("TicketStartBtn").Find("TicketAni").gameObject.SetActive(true);
                m_pLadderPanel.transform.Find("TicketStartBtn").Find("TicketAni").GetComponent<TweenAlpha>().PlayForward();
                m_pLadderPanel.transform.Find("TicketStartBtn").Find("TicketAni").GetComponent<TweenPosition>().PlayForward();
                // A false m_isAdStart marks this as a ticket game. The cost, ladder id and ladder
                // type are stored so that SeasonManager keeps a record of the game that was
                // started.
                SeasonManager.GetInst().m_isAdStart = false;
                SeasonManager.GetInst().m_iLastSeasonGameTicket = rSelectLadder.m_iSeasonTicket;
                SeasonManager.GetInst().m_iLastLadderGameId     = rSelectLadder.m_iId;
                SeasonManager.GetInst().m_eLastLadderGameType   = rSelectLadder.m_eType;
                // The room name is cleared, the game type id is set to 1, and the game mode comes
                // from the ladder-type table keyed by this ladder's type.
                UserManager.GetInst().m_strRoomName = string.Empty;
                UserManager.GetInst().m_iGameTypeId = 1;
                UserManager.GetInst().m_iGameMode = SeasonManager.GetInst().m_dLadderTypeInfo[rSelectLadder.m_eType].m_iGameMode;
                // Only the on-screen count is lowered here, by parsing the label and subtracting
                // the cost. For example, "7" with a cost of 3 becomes "4".
                // SeasonManager.m_iSeasonTicket itself is not changed in this method.
                int iTemp = int.Parse(m_pLadderPanel.transform.Find("SeasonTicketBack").Find("MySeasonTicketCount").GetComponent<UILabel>().text);
                m_pLadderPanel.transform.Find("SeasonTicketBack").Find("MySeasonTicketCount").GetComponent<UILabel>().text = (iTemp - rSelectLadder.m_iSeasonTicket).ToString();
                // The gate-server request comes after all the game state above has been written.
                WebRequestFindGateServer();
            }
            else
            {
                // With too few tickets, the OK/Cancel popup opens in the LACKTICKET state.
                OpenOkCancelPanel(LanguageManager.GetInst().GetText("SEASON_TICKET_LACK"), OkCancelPanel.OKCANCELPANELSTATE.LACKTICKET);
            }
        }
        else
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("LADDER_GAME_END"), OkPanel.OKPANELSTATE.NORMAL);
            m_pLadderPanel.SetActive(false);
        }
    }

    //광고던전 게임 시작
    public void SeasonAdGameStart()
    {
        SeasonManager.LadderGameInfo rSelectLadder = null;
        // The same first-match search by ladder id as the ticket path.
        for (int i = 0; i < SeasonManager.GetInst().m_lLadderGameInfo.Count; i++)
        {
            if (SeasonManager.GetInst().m_lLadderGameInfo[i].m_iId == m_iSelectLadderId)
            {
                rSelectLadder = SeasonManager.GetInst().m_lLadderGameInfo[i];
                break;
            }
        }

        if (!rSelectLadder.m_isReward)
        {
            // Runs only while the ad count is below its maximum. At or above the maximum, nothing
            // happens and no popup opens.
            if (rSelectLadder.m_iAdCount < rSelectLadder.m_iMaxAdCount)
            {
                //현재 게임한 기록을 저장
                SeasonManager.GetInst().m_isAdStart = true;
                // m_isAdStart is set to true on this path, and m_iLastSeasonGameTicket is not
                // written here. The ladder itself is also kept in m_pAdStartLadderGame.
                SeasonManager.GetInst().m_iLastLadderGameId = rSelectLadder.m_iId;
                SeasonManager.GetInst().m_eLastLadderGameType = rSelectLadder.m_eType;
                UserManager.GetInst().m_strRoomName = string.Empty;
                UserManager.GetInst().m_iGameTypeId = 1;
                UserManager.GetInst().m_iGameMode = SeasonManager.GetInst().m_dLadderTypeInfo[rSelectLadder.m_eType].m_iGameMode;
                SeasonManager.GetInst().m_pAdStartLadderGame = rSelectLadder;
                // Shows the plays left before this ad counts. For example, a maximum of 3 with 1
                // already used gives "2/3".
                m_pLadderPanel.transform.Find("AdStartBtn").Find("AdCount").GetComponent<UILabel>().text = (rSelectLadder.m_iMaxAdCount - rSelectLadder.m_iAdCount) + "/" + rSelectLadder.m_iMaxAdCount;
                // Unlike the ticket path, no gate-server request is made here; the method ends by
                // playing the ad with the SeasonGameStart state.
                AdvertisementManager.Instance.PlayAd(AdvertisementManager.State.SeasonGameStart);
            }
        }
        else
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("LADDER_GAME_END"), OkPanel.OKPANELSTATE.NORMAL);
            m_pLadderPanel.SetActive(false);
        }
    }

    public void OpenSeasonRecordSelecter()
    {
        m_pSeasonRecordPanel.transform.Find("SeasonSelectScrollView").gameObject.SetActive(true);
        // The selector is shown and its list is rebuilt with InitContent before the entry count is
        // read.
        m_pSeasonRecordPanel.transform.Find("SeasonSelectScrollView").Find("Scroll View").GetComponent<slobby_seasonSelectScrollView>().InitContent();
        // The scroll position is reset to 0 only when there are 4 or more entries.
        if (m_pSeasonRecordPanel.transform.Find("SeasonSelectScrollView").Find("Scroll View").GetComponent<slobby_seasonSelectScrollView>().grid.DataList.Count >= 4)
        {
            m_pSeasonRecordPanel.transform.Find("SeasonSelectScrollView").Find("Scroll View").GetComponent<slobby_seasonSelectScrollView>().grid.SetPostion(0);
        }
    }
    
    public void OpenSelectSeason()
    {
        // Works as a toggle: a press while the selector is visible just hides it.
        if(!m_pSeasonRecordPanel.transform.Find("SeasonSelectScrollView").gameObject.activeSelf)
        {
            // Past-season data held locally is read and shown at once. Otherwise a web request is
            // sent, and the selector is not opened by this method.
            if (SeasonManager.GetInst().IsExistMyPastSeason())
            {
                SeasonManager.GetInst().ReadMyPastSeason();
                OpenSeasonRecordSelecter();
            }
            else
            {
                WebRequestGetPastSeasonInfo();
            }
        }
        else
        {
            m_pSeasonRecordPanel.transform.Find("SeasonSelectScrollView").gameObject.SetActive(false);
        }
    }

    public void NowSeasonRecordOpen()
    {
        // Asks for season info with the argument 0.
        WebRequestGetSeasonInfo(0);
    }

    public void OpenSeasonRecordPanel()
    {
        m_pSeasonRecordPanel.SetActive(true);
        // Shows the time left until the current season's reward limit. Once server time reaches
        // that limit, the SEASON_CLOSE text is shown instead.
        if (SeasonManager.GetInst().GetNowSeasonRewardLimitTime() > SubUtil.GetServerTime())
        {
            m_pSeasonRecordPanel.transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " : " + SubUtil.GetTimeString(SeasonManager.GetInst().GetNowSeasonRewardLimitTime() - SubUtil.GetServerTime());
        }
        else
        {
            m_pSeasonRecordPanel.transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SEASON_CLOSE");
        }

        // Any season other than the current one is labeled with its number, and the current one
        // gets the NOW_SEASON text.
        if (m_iSelectSeason != SeasonManager.GetInst().m_iNowSeasonNum)
        {
            m_pSeasonRecordPanel.transform.Find("SeasonSelectBtn").Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SEASON", m_iSelectSeason.ToString());
        }
        else
        {
            m_pSeasonRecordPanel.transform.Find("SeasonSelectBtn").Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NOW_SEASON");
        }

        int iNowPoint = 0;
        // The loop runs once per child of NowSeasonMedal. The medal info list and my-medal list
        // are both read at index i, so each needs at least that many entries.
        for (int i = 0; i < m_pSeasonRecordPanel.transform.Find("NowSeasonMedal").childCount; i++)
        {
            int iMedalId = SeasonManager.GetInst().m_lLadderMedalInfo[i].m_iId;
            int iMedalPoint = SeasonManager.GetInst().m_lLadderMedalInfo[i].m_iSeasonPoint;

            m_pSeasonRecordPanel.transform.Find("NowSeasonMedal").GetChild(i).GetComponent<UILabel>().text = SeasonManager.GetInst().m_lNowSeasonMyMedalList[i].ToString();
            m_pSeasonRecordPanel.transform.Find("NowSeasonMedal").GetChild(i).GetComponent<UILabel>().text = "x" + SeasonManager.GetInst().m_lNowSeasonMyMedalList[i];
            m_pSeasonRecordPanel.transform.Find("NowSeasonMedal").GetChild(i).Find("Sprite").GetComponent<UISprite>().spriteName = "ui_medal_" + iMedalId;
            m_pSeasonRecordPanel.transform.Find("NowSeasonMedal").GetChild(i).Find("Label").GetComponent<UILabel>().text = (iMedalPoint).ToString();

            // Adds up the points as medal point times medals held. For example, two medals worth
            // 10 and one worth 30 give 50.
            iNowPoint += iMedalPoint * SeasonManager.GetInst().m_lNowSeasonMyMedalList[i];
        }

        m_pSeasonRecordPanel.transform.Find("NowSeasonPoint").Find("Label").GetComponent<UILabel>().text = iNowPoint.ToString();

        // The league image is turned on first, because the unranked branches below may hide it
        // again.
        m_pSeasonRecordPanel.transform.Find("NowSeasonImg").gameObject.SetActive(true);
        // A rank of 0 is treated as not joined. That case shows the SEASON_NOT_JOIN text and no
        // league.
        if (SeasonManager.GetInst().m_iNowSeasonRank != 0)
        {
            m_pSeasonRecordPanel.transform.Find("NowSeasonRank").Find("Label").GetComponent<UILabel>().text = SeasonManager.GetInst().m_iNowSeasonRank.ToString();
            
            // Leagues are checked from best to worst against each league's last rank. For example,
            // if diamond ends at rank 10 and gold at 100, rank 57 lands in gold. A rank past the
            // bronze limit shows NOT_LEAGUE and hides the image.
            if (SeasonManager.GetInst().m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.DIAMOND))
            {
                m_pSeasonRecordPanel.transform.Find("NowSeasonImg").GetComponent<UISprite>().spriteName = "ui_champlea_grade_4";
                m_pSeasonRecordPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("DIAMOND_LEAGUE");
            }else if (SeasonManager.GetInst().m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.GOLD))
            {
                m_pSeasonRecordPanel.transform.Find("NowSeasonImg").GetComponent<UISprite>().spriteName = "ui_champlea_grade_3";
                m_pSeasonRecordPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GOLD_LEAGUE");
            }
            else if (SeasonManager.GetInst().m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.SILVER))
            {
                m_pSeasonRecordPanel.transform.Find("NowSeasonImg").GetComponent<UISprite>().spriteName = "ui_champlea_grade_2";
                m_pSeasonRecordPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SILVER_LEAGUE");
            }
            else if (SeasonManager.GetInst().m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.BRONZE))
            {
               
                m_pSeasonRecordPanel.transform.Find("NowSeasonImg").GetComponent<UISprite>().spriteName = "ui_champlea_grade_1";
                m_pSeasonRecordPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("BRONZE_LEAGUE");
            }
            else
            {
                m_pSeasonRecordPanel.transform.Find("NowSeasonImg").gameObject.SetActive(false);
                m_pSeasonRecordPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NOT_LEAGUE");
            }
        }
        else
        {
            //이 경우에는 리그도 뜨면안된다
            m_pSeasonRecordPanel.transform.Find("NowSeasonImg").gameObject.SetActive(false);
            m_pSeasonRecordPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NOT_LEAGUE");
            m_pSeasonRecordPanel.transform.Find("NowSeasonRank").Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SEASON_NOT_JOIN");
        }

        // The season selector always starts closed when the record panel opens.
        m_pSeasonRecordPanel.transform.Find("SeasonSelectScrollView").gameObject.SetActive(false);

        // The score list is rebuilt, and its scroll is reset to 0 only when there are 9 or more
        // entries.
        m_pSeasonRecordPanel.transform.Find("SeasonScoreScrollView").Find("Scroll View").GetComponent<slobby_seasonRecordUserScrollView>().InitContent();
        if (m_pSeasonRecordPanel.transform.Find("SeasonScoreScrollView").Find("Scroll View").GetComponent<slobby_seasonRecordUserScrollView>().grid.DataList.Count >= 9)
        {
            m_pSeasonRecordPanel.transform.Find("SeasonScoreScrollView").Find("Scroll View").GetComponent<slobby_seasonRecordUserScrollView>().grid.SetPostion(0);
        }
    }

    public void CloseSeasonRecordPanel()
    {
        m_pSeasonRecordPanel.SetActive(false);
        // The selector is hidden as well, so it does not show up again the next time the panel
        // opens.
        m_pSeasonRecordPanel.transform.Find("SeasonSelectScrollView").gameObject.SetActive(false);
    }

    public void CloseLadderPanel()
    {
        // Only hides the ladder panel; the selected ladder id is left as it is.
        m_pLadderPanel.SetActive(false);
    }
}
