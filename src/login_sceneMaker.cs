/*
 * Runs the login scene, from a clean start to the lobby. Start clears the manager singletons and
 * server sockets, builds the popup panels, and starts StartPanel, which checks network and storage
 * permissions before asking the server to compare the client's csv pack. Once the pack check
 * succeeds, Login picks a provider from the saved "LoginType" preference, fills PlayerManager's
 * ChannelType and ChannelId, and sends a "login" request; failures can lead to nickname
 * registration or to choosing an existing account on the same device. After a successful login the
 * image notices are queued, GameReady shows the touch prompt, and NextSceneGo leads to the
 * tutorial, or to the notices and then the lobby. The public methods named ...Complete, ...Fail
 * and ...Error are never called inside this class, and each request hands WServer this.gameObject,
 * so those methods are how results come back.
 */
using UnityEngine;
using Facebook.Unity;
using GooglePlayGames;
using Signalphire;
using Signalphire.AndroidBuddyPermissions;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using ChemiJson;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.Analytics;

/// <summary>
/// Most panel fields are wired in the scene, and the calls below assume they are set. The OK,
/// OK/Cancel and loading panel fields are replaced in Start.
/// </summary>
public class login_sceneMaker : MonoBehaviour
{
	// form
	public GameObject m_pPanel1 = null;
	/// <summary>
	/// Start overwrites this field and the next two with fresh instances from Resources, so any
	/// inspector value is discarded.
	/// </summary>
	public GameObject m_pOkPanel = null;
	public GameObject m_pOkCancelPanel = null;
	public GameObject m_pLoadingPanel = null;
	public GameObject m_pImageNoticePanel = null;
	/// <summary>
	/// The checkbox's sprite name is the only record of whether "do not show today" is ticked,
	/// compared against m_strNoticeCheckEnable.
	/// </summary>
	public GameObject m_pNoticeCheck = null;
	/// <summary>
	/// Nickname input. OnNickInputed trims it so the label stays no wider than 124.
	/// </summary>
	public UIInput m_pIdInput = null;
	/// <summary>
	/// Background of the registration input. Update checks it first when Escape is pressed.
	/// </summary>
	public GameObject m_pInputBg = null;
	public GameObject m_pLoginTypePanel = null;
	public GameObject m_pGuestLoginWarningPanel = null;
	public GameObject m_pPermissionPanel = null;
	/// <summary>
	/// Mapping panel, plus the table and row prefab that RefreshMappingContent fills from
	/// m_lMappingData.
	/// </summary>
	public GameObject m_pMappingPanel = null;
	public UITable m_pMappingTable = null;
	public GameObject m_pMappingContent = null;

	// string
	public string m_strNick = string.Empty;

	// bool
	private bool m_isExitGame = false;
	private bool m_isOpenMarket = false;
	/// <summary>
	/// These two sprite names double as the checked and unchecked states of m_pNoticeCheck.
	/// </summary>
	private const string m_strNoticeCheckEnable = "game_scrollcheck";
	private const string m_strNoticeCheckDisable = "game_scrollcheck_b";

	/// <summary>
	/// Keys loaded from the "DoNotShowTodayList" preference by ImageNoticeStart. ImageNoticeProcess
	/// skips any notice whose key is in it.
	/// </summary>
	private List<string> m_kDoNotShowTodayList = null;

	// int
	// class
	public List<Notices> m_lImageNotices = null;
	/// <summary>
	/// Reset to 0 in Start. WebRequestNoticeGetComplete moves on only when this equals the number
	/// of queued notices.
	/// </summary>
	public int m_iImageNoticesCheckCount = 0;
	// etc
	public GameObject m_pTitleSprite = null;
	/// <summary>
	/// Shows animated dots while loading and the touch prompt after GameReady. Its child okBtn
	/// stays disabled until then.
	/// </summary>
	public GameObject m_pProgressStateLabel = null;

	// local
	private bool m_isRegistedUser = false;
	/// <summary>
	/// Timer and counter for the dot animation in Update, which runs while m_isLoginSceneLoading is
	/// true.
	/// </summary>
	private float m_fLoginSceneTimer = 0.0f;
	private int m_iLoginSceneCount = 0;
	private bool m_isLoginSceneLoading = false;
	/// <summary>
	/// When filled by WebRequestLoginError, index 0 is always a type 1 "create new" entry with srl
	/// 0, and the existing accounts follow as type 2.
	/// </summary>
	public List<PlayerManager.MappingData> m_lMappingData = null;
	/// <summary>
	/// Game Center timeout state. Start arms the 10 second timer in Update, and Checker is set when
	/// it expires so a late authentication callback is ignored.
	/// </summary>
	private float m_fIosLoginTimer = 0f;
	private bool m_isIosLoginStart = false;
	private bool m_isIosLoginChecker = false;

	/// <summary>
	/// Pairs a notice file key with its texture. ImageNoticeProcess shows a notice only once its
	/// texture is non-null.
	/// </summary>
	public class Notices
	{
		public string m_strKey = string.Empty;
		public Texture2D m_pTexture2D = null;
	}

	// 퍼미션을 요청하기 전에 리스터를 걸어준다(리스너가 빠지면(request 끝나기전에 끄면) 갤럭시에서 리스너를 찾지못하는 현상발생)
	private void Awake()
	{
		// If any requested permission comes back denied, PermissionCheck runs again and may reopen
		// the permission panel; otherwise the server step begins. For example, read granted and
		// write denied gives a count of 1, so PermissionCheck runs.
		AndroidBuddy.OnAndroidPermissionCallback +=
			(requestResult) => {
				int iDeniedCount = 0;

				foreach(var result in requestResult)
                {
					if(result.Status == NativeAndroidPermissionStatus.PERMISSION_DENIED)
                    {
						iDeniedCount += 1;
                    }
                }

				if(0 < iDeniedCount)
                {
					PermissionCheck();
                }
                else
                {
					GetServerIp();
				}
			};
	}

	// Use this for initialization
	void Start()
	{
		// Every listed manager is cleared before logging in again, so no state from an earlier
		// session carries into this login.
		ErrorExceptionHandler.Instance.InitHandler();

		// 데이타 지우기
		ExpTable.Destroy();
		QuestTable.Destroy();
		Tutorial.Destroy();
		BushManager.Destroy();
		CharManager.Destroy();
		ConstManager.Destroy();
		EventManager.Destroy();
		EventQuestManager.Destroy();
		FriendManager.Destroy();
		GameInfoManager.Destroy();
		HiddenConditionManager.Destroy();
		ItemManager.Destroy();
		LanguageManager.Destroy();
		MapManager.Destroy();
		MarketManager.Destroy();
		ObjManager.Destroy();
		PetManager.Destroy();
		PlayerManager.Destroy();
		SkillManager.Destroy();
		UserManager.Destroy();
		UpdateManager.Destroy();
		RecommendedManager.Destroy();
		TnkManager.Destroy();
		ResourcesManager.Destroy();
		CollectionManager.Destroy();
		EmoticonManager.Destroy();
		SeasonManager.Destroy();
		AnalyticsManager.Destroy();

        // The sockets are closed before the singletons are destroyed, so the dropped instances
        // leave no open connection.
        GateServer.GetInst().CloseSocket();
		RelayServer.GetInst().CloseSocket();

		GateServer.Destroy();
		RelayServer.Destroy();

		// Assigning transform.parent keeps the world scale, so localScale is reset to 1 after
		// reparenting under "UI Root".
		m_pOkPanel = (GameObject)Instantiate((GameObject)Resources.Load("UI/OkPanel"));
		m_pOkCancelPanel = (GameObject)Instantiate((GameObject)Resources.Load("UI/OkCancelPanel"));
		m_pLoadingPanel = (GameObject)Instantiate((GameObject)Resources.Load("UI/LoadingPanel"));

		m_pOkPanel.transform.parent = GameObject.Find("UI Root").transform;
		m_pOkCancelPanel.transform.parent = GameObject.Find("UI Root").transform;
		m_pLoadingPanel.transform.parent = GameObject.Find("UI Root").transform;
		m_pOkPanel.transform.localScale = new Vector3(1, 1, 1);
		m_pOkCancelPanel.transform.localScale = new Vector3(1, 1, 1);
		m_pLoadingPanel.transform.localScale = new Vector3(1, 1, 1);

		// 최초 폼 비활성화
		m_pOkPanel.SetActive(false);
		m_pOkCancelPanel.SetActive(false);
		m_pLoadingPanel.SetActive(false);

		// Set before any request is started from this scene.
		WServer.Instance.m_isEndable = true;

		// Both providers are initialized up front, so whichever one Login picks is ready.
		GooglePlayInit();
		FBInit();

		LanguageManager.GetInst();
		FontManager.Instance.SizeInit();

		// Keeps the device screen on during the login scene.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		string strBuildTest = "Shipping";

		GameObject.Find("UI Root").transform.Find("Panel1").Find("buildInfo").GetComponent<UILabel>().text =
			"Spooky Runner " + strBuildTest +" ver " + Globals.CLIENT_VERSION + " (" + Globals.BUILD_DATE + ")";

		// 폼 비활성화
		m_pPanel1.SetActive(false);

		m_pProgressStateLabel.GetComponent<UILabel>().text = string.Empty;
		m_pProgressStateLabel.GetComponent<TweenAlpha>().enabled = false;
		m_pProgressStateLabel.transform.Find("okBtn").GetComponent<UIButton>().enabled = false;

		// title 스프라이트
		if(LanguageManager.GetInst().GetBaseLanguage() == "Korean")
		{
			// The title sprite is chosen by base language. All three Chinese variants share
			// title_logo_chi, and any unlisted language falls through to title_logo_eng.
			m_pTitleSprite.GetComponent<UISprite>().spriteName = "title_logo_kor";
		}

		else if(LanguageManager.GetInst().GetBaseLanguage() == "Japanese")
		{
			m_pTitleSprite.GetComponent<UISprite>().spriteName = "title_logo_jap";
		}

		else if(LanguageManager.GetInst().GetBaseLanguage() == "Thai")
		{
			m_pTitleSprite.GetComponent<UISprite>().spriteName = "title_logo_tai";
		}

		else if(LanguageManager.GetInst().GetBaseLanguage() == "ChineseSimplified")
		{
			m_pTitleSprite.GetComponent<UISprite>().spriteName = "title_logo_chi";
		}

		else if(LanguageManager.GetInst().GetBaseLanguage() == "ChineseTraditional")
		{
			m_pTitleSprite.GetComponent<UISprite>().spriteName = "title_logo_chi";
		}

		else if(LanguageManager.GetInst().GetBaseLanguage() == "Chinese")
		{
			m_pTitleSprite.GetComponent<UISprite>().spriteName = "title_logo_chi";
		}

		else if(LanguageManager.GetInst().GetBaseLanguage() == "Vietnamese")
		{
			m_pTitleSprite.GetComponent<UISprite>().spriteName = "title_logo_vie";
		}

		else
		{
			m_pTitleSprite.GetComponent<UISprite>().spriteName = "title_logo_eng";
		}

		// 최대 FPS 설정
		Application.targetFrameRate = 60;

		// 변수 초기화
		m_lImageNotices = new List<Notices>();
		m_lMappingData = new List<PlayerManager.MappingData>();
		m_kDoNotShowTodayList = new List<string>();

		m_iImageNoticesCheckCount = 0;
		m_fIosLoginTimer = 0.0f;
		m_isIosLoginStart = false;
		m_isIosLoginChecker = false;

		m_fLoginSceneTimer = 0.0f;
		m_iLoginSceneCount = 0;
		// The dot animation in Update runs until GameReady clears this flag.
		m_isLoginSceneLoading = true;

		StartCoroutine(StartPanel());
	}

	// Update is called once per frame
	void Update()
	{
		if(m_isLoginSceneLoading)
		{
			m_fLoginSceneTimer += Time.deltaTime;
			// Every 0.05 seconds the counter goes up and the label shows count % 10 dots. For
			// example, a count of 13 shows three dots and a count of 20 shows an empty label.
			if(m_fLoginSceneTimer >= 50.0f * 0.001f)
			{
				m_iLoginSceneCount += 1;

				string strLoginSceneNumber = string.Empty;

				for(int i = 0; i < m_iLoginSceneCount % 10; i++)
				{
					strLoginSceneNumber += ".";
				}

				m_fLoginSceneTimer = 0.0f;

				m_pProgressStateLabel.GetComponent<UILabel>().text = strLoginSceneNumber;
			}
		}

		// Game Center fallback. After 10 seconds without a callback, the timer stops and Checker
		// is set so GameCenterLogin's callback does nothing. The login then uses the saved
		// iosLocalLoginId, or guest login if none is saved.
		if(m_isIosLoginStart == true)
		{
			m_fIosLoginTimer += Time.deltaTime;
			if(m_fIosLoginTimer >= 10.0f)
			{
				m_isIosLoginChecker = true;
				m_isIosLoginStart = false;
				m_fIosLoginTimer = 0.0f;

				if(PlayerPrefs.GetString("iosLocalLoginId", string.Empty).Equals(string.Empty))
				{
					PlayerPrefs.SetString("LoginType", "GUEST");
					Login();
				}
				else
				{
					PlayerManager.GetInst().ChannelType = 2;
					PlayerManager.GetInst().ChannelId = PlayerPrefs.GetString("iosLocalLoginId", string.Empty);
					WebRequestLogin();
				}
			}
		}

		// Escape is handled in priority order: an open registration input is cancelled, which
		// still sends a regist request with no name; an open permission panel is swapped for the
		// PERMISSION confirm; otherwise the app quits.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(m_pInputBg.activeSelf == true)
			{
				OnCancelRegistUser();
			}

			else if(m_pPermissionPanel.activeSelf == true)
			{
				m_pPermissionPanel.SetActive(false);

				// ok cancel panel 오픈
				OpenOkCancelPanel(LanguageManager.GetInst().GetFixText("ANDROID_PERMISSION"), OkCancelPanel.OKCANCELPANELSTATE.PERMISSION);
			}

			else
			{
				// 게임 종료
				Application.Quit();
			}
		}
	}

	// 페북 초기화
	private void FBInit()
	{
		// On first use Init runs with SetInit as its completion callback. If the SDK is already
		// initialized, only ActivateApp is called.
		if(FB.IsInitialized == false)
		{
			FB.Init(this.SetInit, this.OnHideUnity);
		}

		else
		{
			FB.ActivateApp();
		}
	}

	// 페북 동작 정지
	private void OnHideUnity(bool isGameShown)
	{
		// Time scale is 0 while the Facebook UI hides the game and 1 when the game is shown again.
		if(isGameShown == false)
		{
			// 게임 정지
			Time.timeScale = 0;
		}

		else
		{
			// 게임 진행
			Time.timeScale = 1;
		}
	}

	// 페북 시작
	private void SetInit()
	{
		FB.ActivateApp();
	}

	// 구글 플레이 초기화
	private void GooglePlayInit()
	{
		// Activate makes Play Games the platform behind Social.localUser, which GoogleLogin relies
		// on.
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
	}

	// 패널 진행
	private IEnumerator StartPanel()
	{
		// Waits until the frame ends, sets full-screen resolution, and waits for another frame end
		// before showing Panel1.
		yield return new WaitForEndOfFrame();

		Screen.SetResolution(Globals.SCREEN_WIDTH, Globals.SCREEN_HEIGHT, true);

		yield return new WaitForEndOfFrame();
		m_pPanel1.SetActive(true);

		// 음소거가 아니라면(음소거여도 볼륨 옵션값을 수정할 수 있으니 조건을 줘야한다)
		if(PlayerPrefs.GetInt("muteBgm", 0) == 0)
		{
			// The in-game tracks are stopped before the out-game track loops, so only one
			// background track plays.
			SoundManager.Instance.Stop("bgm_ingame");
			SoundManager.Instance.Stop("bgm_ingame2");
			SoundManager.Instance.Play("bgm_outgame", 0, true);
		}

		// With no network, the EXIT-state OK panel opens and the permission and server steps never
		// start.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			PermissionCheck();
		}
		else
		{
			// 인터넷 미연결 팝업 오픈
			OpenOkPanel(LanguageManager.GetInst().GetFixText("NETWORK_NOT_CONNECT"), OkPanel.OKPANELSTATE.EXIT);
		}
	}

	private void PermissionCheck()
	{
		// Only statuses CAN_REQUEST and PROVIDE_RATIONALE count as missing, so any other status
		// lets the flow go straight to GetServerIp. The list is used only for its count.
		StatusResponse iReq = AndroidBuddy.Instance.GetAndroidPermissionStatus("android.permission.READ_EXTERNAL_STORAGE");
		StatusResponse iGrant = AndroidBuddy.Instance.GetAndroidPermissionStatus("android.permission.WRITE_EXTERNAL_STORAGE");

		List<string> kPermissionList = new List<string>();

		if(iReq == StatusResponse.PERMISSION_RESPONSE_CAN_REQUEST ||
			iReq == StatusResponse.PERMISSION_RESPONSE_PROVIDE_RATIONALE)
		{
			kPermissionList.Add("android.permission.READ_EXTERNAL_STORAGE");
		}

		if(iGrant == StatusResponse.PERMISSION_RESPONSE_CAN_REQUEST ||
			iGrant == StatusResponse.PERMISSION_RESPONSE_PROVIDE_RATIONALE)
		{
			kPermissionList.Add("android.permission.WRITE_EXTERNAL_STORAGE");
		}

		if(0 < kPermissionList.Count)
		{
			// 팝업 띄우기
			m_pPermissionPanel.SetActive(true);
		}
		else
		{
			GetServerIp();
		}
	}

	// 로그인
	private void Login()
	{
		string strLoginType = PlayerPrefs.GetString("LoginType", string.Empty);

		// An empty preference, meaning no earlier login, is treated as Google. A value matching
		// none of the branches does nothing.
		if(strLoginType.Equals(string.Empty))
		{
			GoogleLogin();
		}

		else if(strLoginType.Equals("GOOGLE"))
		{
			// 구글 로그인
			GoogleLogin();
		}

		else if(strLoginType.Equals("GAMECENTER"))
		{
			// 게임 센터 로그인
			GameCenterLogin();
		}

		else if(strLoginType.Equals("GUEST"))
		{
			// 게스트로 로그인
			GuestLogin();
		}

		else if(strLoginType.Equals("FACEBOOK"))
		{
			// 페이스북 로그인
			FacebookLogin();
		}

		else if(strLoginType.Equals("SELECT"))
		{
			// 로그인 타입 선택
			SelectLogin();
		}
	}

	// 구글 로그인
	private void GoogleLogin()
	{
		// 로그인 타입 선택창 비활성
		m_pLoginTypePanel.SetActive(false);

		// 구글 유저가 로그인되어 있지 않다면
		if(Social.localUser.authenticated == false)
		{
			// 구글 인증
			Social.localUser.Authenticate((bool success) =>
			{
				// 구글 인증이 성공했다면
				if(success == true)
				{
					// 유저 채널 타입, 아이디 설정
					PlayerManager.GetInst().ChannelType = 1;
					// Channel type 1 marks Google. The same pair is set on the
					// already-authenticated path below. A failed authentication saves SELECT, so
					// the recursive Login call opens the chooser.
					PlayerManager.GetInst().ChannelId = Social.localUser.id;
					// 로그인 웹 리퀘스트
					WebRequestLogin();
                }

                else
				{
					// 로그인 타입 선택
					PlayerPrefs.SetString("LoginType", "SELECT");
					// 로그인 진행
					Login();
				}
			});
		}

		// 구글 유저가 로그인되어 있었다면
		else
		{
			// 유저 채널 타입, 아이디 설정
			PlayerManager.GetInst().ChannelType = 1;
			PlayerManager.GetInst().ChannelId = Social.localUser.id;
			// 로그인 웹 리퀘스트
			WebRequestLogin();
        }
	}

	// 게임 센터 로그인
	private void GameCenterLogin()
	{
		// 로그인 타입 선택창 비활성
		m_pLoginTypePanel.SetActive(false);

		// 게임 센터 유저가 로그인되어 있지 않다면
		if(Social.localUser.authenticated == false)
		{
			// 10초 타이머 시작
			m_isIosLoginStart = true;

			// 게임 센터 인증
			Social.localUser.Authenticate((bool success) =>
			{
				// 10초가 지난게 아니라면
				if(m_isIosLoginChecker == false)
				{
					// 10초 타이머 종료
					m_isIosLoginStart = false;

					// 게임 센터 인증이 성공했다면
					if(success == true || Social.localUser.authenticated == true)
					{
						// 유저 채널 타입, 아이디 설정
						PlayerManager.GetInst().ChannelType = 2;
						// The callback runs only if the 10 second timer has not fired. It accepts
						// either success or an already-authenticated user, and sets channel type
						// 2.
						PlayerManager.GetInst().ChannelId = Social.localUser.id;
						// 로그인 웹 리퀘스트
						WebRequestLogin();
					}

					// 게임 센터 인증이 실패했다면
					else
					{
						// 컴파일 창을 닫거나 로그인을 취소했다면
						if(PlayerPrefs.GetString("iosLocalLoginId", string.Empty).Equals(string.Empty))
						{
							// 로그인 타입 선택
							PlayerPrefs.SetString("LoginType", "GUEST");
							// 로그인 진행
							Login();
						}

						// 계정이 꼬였는데 이전에 게스트로 로그인한 기록이 있다면
						else
						{
							// 유저 채널 타입, 아이디 설정
							PlayerManager.GetInst().ChannelType = 2;
							// Game Center authentication failed but an iosLocalLoginId was saved
							// earlier, so that id is sent as channel type 2.
							PlayerManager.GetInst().ChannelId = PlayerPrefs.GetString("iosLocalLoginId", string.Empty);
							// 로그인 웹 리퀘스트
							WebRequestLogin();
						}
					}
				}
			});
		}

		// 게임 센터 유저가 로그인되어 있었다면
		else
		{
			// 유저 채널 타입, 아이디 설정
			PlayerManager.GetInst().ChannelType = 2;
			PlayerManager.GetInst().ChannelId = Social.localUser.id;
			// 로그인 웹 리퀘스트
			WebRequestLogin();
		}
	}

	// 게스트 로그인
	private void GuestLogin()
	{
		// 로그인 타입 선택창 비활성
		m_pLoginTypePanel.SetActive(false);

		// 유저 채널 타입, 아이디 설정
		PlayerManager.GetInst().ChannelType = 0;
		// Channel type 0 is guest, with its id taken from guestLocalLoginId. An empty id means
		// first login, so the nickname input opens instead of a request.
		PlayerManager.GetInst().ChannelId = PlayerPrefs.GetString("guestLocalLoginId", string.Empty);

		// 첫 로그인이라면
		if(PlayerManager.GetInst().ChannelId.Equals(string.Empty))
		{
			// 닉네임 설정 입력기 소환
			OpenRegistPanel();
		}

		// 첫 로그인이 아니라면
		else
		{
			// 로그인 웹 리퀘스트
			WebRequestLogin();
		}
	}

	// 페이스북 로그인
	private void FacebookLogin()
	{
		// 로그인 타입 선택창 비활성
		m_pLoginTypePanel.SetActive(false);

		// 페북이 초기화되었다면
		if(FB.IsInitialized == true)
		{
			// 페북 유저가 로그인되어 있지 않다면
			if(FB.IsLoggedIn == false)
			{
				// 필요한 엑세스 아이템 목록
				var perms = new List<string>() { "public_profile", "email", "user_friends" };

				// 로그인 시도
				FB.LogInWithReadPermissions(perms, AuthCallBack);
			}

			// 페북 유저가 로그인되어 있었다면
			else
			{
				// 로그인 엑세스 토큰 가져오기
				AccessToken aAccessToken = AccessToken.CurrentAccessToken;

				// 유저 채널 타입, 아이디 설정
				PlayerManager.GetInst().ChannelType = 3;
				// Channel type 3 uses the current access token's user id. Login permissions are
				// requested only when no user is logged in yet.
				PlayerManager.GetInst().ChannelId = aAccessToken.UserId;
				// 로그인 웹 리퀘스트
				WebRequestLogin();
			}
		}

		// 페북이 초기화되어 있지 않다면
		else
		{
			// 페북 초기화 진행
			FB.Init(this.SetInit, this.OnHideUnity);
			// 컴파일 창을 닫거나 로그인을 취소했다면
			PlayerPrefs.SetString("LoginType", "SELECT");
			// 로그인 진행
			Login();
		}
	}

	// 페북 엑세스
	private void AuthCallBack(ILoginResult result)
	{
		// 페북 유저가 로그인되어 있다면
		if(FB.IsLoggedIn == true)
		{
			// 로그인 엑세스 토큰 가져오기
			AccessToken aAccessToken = AccessToken.CurrentAccessToken;

			// 유저 채널 타입, 아이디 설정
			PlayerManager.GetInst().ChannelType = 3;
			// Success is judged by FB.IsLoggedIn, not by fields of result. On cancel or failure,
			// SELECT is saved and the chooser opens.
			PlayerManager.GetInst().ChannelId = aAccessToken.UserId;
			// 로그인 웹 리퀘스트
			WebRequestLogin();
		}

		// 페북 유저가 로그인되어 있지 않았다면
		else
		{
			// 컴파일 창을 닫거나 로그인을 취소했다면
			PlayerPrefs.SetString("LoginType", "SELECT");
			// 로그인 진행
			Login();
		}
	}

	// 로그인 타입 선택
	private void SelectLogin()
	{
		// 로그인 타입 선택창 활성
		m_pLoginTypePanel.SetActive(true);
	}

	private void GetServerIp()
	{
		// 서버 아이디, 포트 체크 리퀘스트
		PlayerManager.GetInst().m_strServerIp = System.Environment.GetEnvironmentVariable("GAME_API_URL") ?? "http://game-api.example:10080";
		// The csv pack check always comes before any login.
		WebRequestCheckClientCsvPack();
	}

	// 런타임 권한 요청
	public void PermissionRequest()
	{
        // 로그인 타입 선택창 비활성화
        m_pPermissionPanel.SetActive(false);

        // 권한 요청 팝업
        AndroidBuddy.Instance.RequestAndroidPermissions(new[]
		{
			"android.permission.READ_EXTERNAL_STORAGE",
			"android.permission.WRITE_EXTERNAL_STORAGE"
		});
	}

	// 서버에게 csv 팩 파일 비교를 요청해본다
	private void WebRequestCheckClientCsvPack()
	{
		// Sends the client's csv pack version, client version and device id to "prepare". Success
		// goes to Login.
		var aGetParams = new Dictionary<string, object>();
		int iPlatformType = 2; // 0=PC, 1=DX, 2=AOS, 3=IOS
		aGetParams.Add("platformType", iPlatformType);
		aGetParams.Add("clientCsvPackVer", UpdateManager.GetInst().GetCsvFilePackVer());
		aGetParams.Add("ver", Globals.CLIENT_VERSION);
		aGetParams.Add("deviceId", SystemInfo.deviceUniqueIdentifier);

		string strCallUrl = "prepare";

		// 웹 리퀘스트 시작
		WServer.Instance.StartWebRequest(strCallUrl, aGetParams, this.gameObject, false);
	}

	// 서버에게 csv 팩 파일 비교를 요청해본다 성공
	public void WebRequestCheckClientCsvPackComplete()
	{
		// 로그인 진행
		Login();
	}

	// 서버에게 csv 팩 파일 비교를 요청해본다 실패
	public void WebRequestCheckClientCsvPackFail(int failType, JsonObjectCollection failData)
	{
		// failType is not examined. Any failure routed here is treated as a pack update, using the
		// "url" and "clientCsvPackVer" values from failData.
		var aGetParams = new Dictionary<string, object>();
		aGetParams.Add("url", failData["url"].GetValue().ToString());
		aGetParams.Add("clientCsvPackVer", failData["clientCsvPackVer"].GetValue().ToString());

		// 웹 리퀘스트 시작
		WServer.Instance.StartWebRequest("update/csvPack", aGetParams, this.gameObject, false);
	}

	// 서버에게 csv 파일을 요청하고 성공했을때 불필요한
	// 패널을 비활성화하고 서버에게 csv 팩 파일 비교를 요청
	public void WebRequestUpdateCsvFileComplete()
	{
		// After an update, the pack check runs again, so the flow repeats until the server accepts
		// the local version.
		WebRequestCheckClientCsvPack();
	}




	// ---------------------------------------------------------------



	// OK 패널 오픈
	public void OpenOkPanel(string strText, OkPanel.OKPANELSTATE state)
	{
		// The panel is activated before its component is configured, and the same order is used
		// for OK/Cancel below.
		m_pOkPanel.SetActive(true);
		m_pOkPanel.GetComponent<OkPanel>().OpenOkPanel(strText, state);
	}

	// OK Cancel 패널 오픈
	public void OpenOkCancelPanel(string strText, OkCancelPanel.OKCANCELPANELSTATE state)
	{
		m_pOkCancelPanel.SetActive(true);
		m_pOkCancelPanel.GetComponent<OkCancelPanel>().OpenOkCancelPanel(strText, state);
	}

	/// <summary>
	/// Checks run in order: empty text returns silently, then prohibited words, then nickname
	/// format. Only a nickname that passes all three is stored and sent. m_strNick later makes
	/// NoticesCheck flag naming.
	/// </summary>
	public void RegistUser()
	{
		if(m_pIdInput.label.text == string.Empty)
		{
			return;
		}

		// 금지어 체크
		if(SubUtil.CheckProhibitLanguage(m_pIdInput.label.text) == true)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("PROHIBIT_STRING"),
			OkPanel.OKPANELSTATE.NORMAL);
			return;
		}

		// 닉네임 체크
		if(SubUtil.CheckNickname(m_pIdInput.label) == true)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_STRING"),	OkPanel.OKPANELSTATE.NORMAL);
			return;
		}

		// 임시 저장
		m_strNick = m_pIdInput.label.text;

		m_pInputBg.SetActive(false);

		// 유저 가입 시도
		WebRequestRegistUser(m_strNick);
	}

	// 유저 가입 취소
	public void OnCancelRegistUser()
	{
		// 임시저장 초기화
		m_strNick = string.Empty;

		// The cancel path still sends a regist request; with an empty nickname,
		// WebRequestRegistUser leaves out the "name" key.
		m_pInputBg.SetActive(false);

		// 유저 가입 시도
		WebRequestRegistUser(m_strNick);
	}

	// 닉네임 입력창 조절
	public void OnNickInputed()
	{
		// Each pass removes the last character until the label width is at most 124.
		while(124 < m_pIdInput.label.width)
		{
			m_pIdInput.value = m_pIdInput.value.Substring(0, m_pIdInput.value.Length - 1);
		}
	}

	// 게임 시작 코루틴
	private IEnumerator StartSLobby()
	{
		yield return new WaitForSeconds(0.1f);

		// After a 0.1 second delay, AutoFade loads "SLobby" with 0.3 and 0.3 as its timing
		// arguments and black as the fade color.
		AutoFade.LoadLevel("SLobby", 0.3f, 0.3f, Color.black);
	}

	// 튜토리얼 시작 코루틴
	private IEnumerator StartTutorial()
	{
		yield return new WaitForSeconds(0.1f);

		Tutorial.GetInst().StartTutorial();
	}

	// 유저 가입 시도
	private void WebRequestRegistUser(string strNick)
	{
		var aGetParams = new Dictionary<string, object>();
		int iPlatformType = 2;  // 0=PC, 1=DX, 2=AOS, 3=IOS
		aGetParams.Add("platformType", iPlatformType);
		// A guest registration (channel type 0) sends no "channel" entry, and "name" is added only
		// when non-empty.
		if(PlayerManager.GetInst().ChannelType != 0)
		{
			List<object> aChannelValue = new List<object>();
			aChannelValue.Add(PlayerManager.GetInst().ChannelType);
			aChannelValue.Add(PlayerManager.GetInst().ChannelId);
			aGetParams.Add("channel", aChannelValue);
		}
		if(!strNick.Equals(string.Empty))
		{
			aGetParams.Add("name", strNick);
		}
		aGetParams.Add("lang", LanguageManager.GetInst().GetBaseLanguage());
		aGetParams.Add("clientCsvPackVer", UpdateManager.GetInst().GetCsvFilePackVer());
		aGetParams.Add("ver", Globals.CLIENT_VERSION);
		aGetParams.Add("roomVer", Globals.ROOM_VERSION);
		aGetParams.Add("deviceId", SystemInfo.deviceUniqueIdentifier);

		string strCallUrl = "regist";

		// 웹 리퀘스트 시작
		WServer.Instance.StartWebRequest(strCallUrl, aGetParams, this.gameObject, false);
	}

	// 로그인 요청
	private void WebRequestLogin()
	{

		var aGetParams = new Dictionary<string, object>();
		int iPlatformType = 2;  // 0=PC, 1=DX, 2=AOS, 3=IOS
		aGetParams.Add("platformType", iPlatformType);

		// Unlike regist, login always sends the [ChannelType, ChannelId] pair, including for
		// guests.
		List<object> aChannelValue = new List<object>();
		aChannelValue.Add(PlayerManager.GetInst().ChannelType);
		aChannelValue.Add(PlayerManager.GetInst().ChannelId);
		aGetParams.Add("channel", aChannelValue);
		
		aGetParams.Add("lang", LanguageManager.GetInst().GetBaseLanguage());
		aGetParams.Add("clientCsvPackVer", UpdateManager.GetInst().GetCsvFilePackVer());
		aGetParams.Add("ver", Globals.CLIENT_VERSION);
		aGetParams.Add("roomVer", Globals.ROOM_VERSION);
		aGetParams.Add("deviceId", SystemInfo.deviceUniqueIdentifier);

		string strCallUrl = "login";

		// 웹 리퀘스트 시작
		WServer.Instance.StartWebRequest(strCallUrl, aGetParams, this.gameObject, false);
	}

	// 매핑 요청
	private void WebRequestTrasnfer(int srl)
	{
		var aGetParams = new Dictionary<string, object>();
		int iPlatformType = 2;  // 0=PC, 1=DX, 2=AOS, 3=IOS
		aGetParams.Add("platformType", iPlatformType);
		List<object> aChannelValue = new List<object>();
		aChannelValue.Add(PlayerManager.GetInst().ChannelType);
		aChannelValue.Add(PlayerManager.GetInst().ChannelId);
		aGetParams.Add("channel", aChannelValue);
		// Same as login plus "srl", the id of the existing account the user picked in the mapping
		// panel.
		aGetParams.Add("srl", srl);
		aGetParams.Add("lang", LanguageManager.GetInst().GetBaseLanguage());
		aGetParams.Add("clientCsvPackVer", UpdateManager.GetInst().GetCsvFilePackVer());
		aGetParams.Add("ver", Globals.CLIENT_VERSION);
		aGetParams.Add("roomVer", Globals.ROOM_VERSION);
		aGetParams.Add("deviceId", SystemInfo.deviceUniqueIdentifier);

		string strCallUrl = "loginTransfer";

		// 웹 리퀘스트 시작
		WServer.Instance.StartWebRequest(strCallUrl, aGetParams, this.gameObject, false);
	}

	// 매핑 실패(20160726)
	public void WebRequestTrasnferError(int failType)
	{
		// Codes 1 to 3 show a RESET-state message; any other code shows nothing.
		if(failType == 1)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_CHANEL"),
				OkPanel.OKPANELSTATE.RESET);
		}

		else if(failType == 2)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("NOT_CONTECT_USER"),
				OkPanel.OKPANELSTATE.RESET);
		}

		else if(failType == 3)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("ALLREADY_CHANNEL_REGIST"),
				OkPanel.OKPANELSTATE.RESET);
		}
	}

	// 로그인 성공
	public void WebRequestLoginComplete()
	{
		// The mapping and login-type panels are closed because a login can finish from either of
		// them.
		if(m_pMappingPanel.activeSelf == true)
		{
			CloseMappingPanel();
		}

		if(m_pLoginTypePanel.activeSelf == true)
		{
			m_pLoginTypePanel.SetActive(false);
		}

		// 로그인 형태 기록
		if(PlayerManager.GetInst().ChannelType == 0)
		{
			// Saving the type makes the next Login go straight to the same provider. A ChannelType
			// outside 0 to 3 leaves the preference unchanged.
			PlayerPrefs.SetString("LoginType", "GUEST");
		}

		else if(PlayerManager.GetInst().ChannelType == 1)
		{
			PlayerPrefs.SetString("LoginType", "GOOGLE");
		}

		else if(PlayerManager.GetInst().ChannelType == 2)
		{
			PlayerPrefs.SetString("LoginType", "GAMECENTER");
		}
        else if (PlayerManager.GetInst().ChannelType == 3)
        {
            PlayerPrefs.SetString("LoginType", "FACEBOOK");
        }

        // 로컬 푸쉬 초기화
        LocalPushManager.Instance.InitLocalPush();

		// 공지사항 체크
		NoticesCheck();
	}







	// nation 요청
	private void WebRequestNationCode()
	{
		// The "nation" request carries no parameters.
		var aGetParams = new Dictionary<string, object>();

		string strCallUrl = "nation";

		// 웹 리퀘스트 시작
		WServer.Instance.StartWebRequest(strCallUrl, aGetParams, this.gameObject, false);
	}

	// nation 응답 성공
	public void WebRequestNationCodeComplete()
	{
		// If the reply filled in a real code, it is sent with setCountryCode first; otherwise the
		// flow skips to the notices.
		if(PlayerManager.GetInst().m_strNationCode.Equals("none") == false)
		{
			WebRequestSetNationCode();
		}

		else
		{
			// 공지사항 체크
			NoticesCheck();
		}
	}

	// 국가코드 체크
	public void NationCodeCheck()
	{
		// The server is asked only while the stored code is still "none".
		if(PlayerManager.GetInst().m_strNationCode.Equals("none") == true)
		{
			// nation 요청
			WebRequestNationCode();
		}

		else
		{
			// 공지사항 체크
			NoticesCheck();
		}
	}

	// setCountryCode 요청
	private void WebRequestSetNationCode()
	{
		var aGetParams = new Dictionary<string, object>();
		aGetParams.Add("countryCode", PlayerManager.GetInst().m_strNationCode);

		string strCallUrl = "lobby/setCountryCode";

		// 웹 리퀘스트 시작
		WServer.Instance.StartWebRequest(strCallUrl, aGetParams, this.gameObject, true);
	}

	// setCountryCode 응답 성공
	public void WebRequestSetNationCodeComplete()
	{
		NoticesCheck();
	}

	// 실패(일단 무시할 거임)
	public void WebRequestSetNationCodeFail(int failType)
	{

	}





	/// <summary>
	/// A non-empty m_strNick means a nickname was entered in this scene, so naming is flagged. One
	/// queue entry with a null texture is made per server notice, in order, before ImageNoticeStart
	/// requests them. With no notices, the flow goes straight to CheckLoginType.
	/// </summary>
	public void NoticesCheck()
	{
		// 신규 닉네임 설정
		if(m_strNick != string.Empty)
		{
			PlayerManager.GetInst().SetIsNaming(true);
		}

		// 공지 체크
		if(PlayerManager.GetInst().m_kNotices.Count > 0)
		{
			for(int i = 0; i < PlayerManager.GetInst().m_kNotices.Count; i++)
			{
				Notices aNotices = new Notices();
				aNotices.m_strKey = PlayerManager.GetInst().m_kNotices[i].m_strFile;
				aNotices.m_pTexture2D = null;
				m_lImageNotices.Add(aNotices);
			}

			ImageNoticeStart();
		}

		else
		{
			CheckLoginType();
		}
	}





	// 이미지 공지 획득 성공
	public void WebRequestNoticeGetComplete()
	{
		// Moves on only when the counter matches the queue size; for example, 3 queued notices
		// need a count of 3.
		if(m_lImageNotices.Count == m_iImageNoticesCheckCount)
		{
			CheckLoginType();
		}
	}

	// 이미지 공지 획득 실패
	public void WebRequestNoticeGetFail(int failType)
	{
		// Only failType 1 lets the flow continue; other failure codes leave it waiting.
		if(failType == 1)
		{
			CheckLoginType();
		}
	}





	public void GameReady()
	{
		// Stops the dot animation, sets ad and analytics identifiers from the player, and turns
		// the label into a tappable touch prompt.
		m_isLoginSceneLoading = false;

		// Ad Colony Identifier 설정, AdColony Ads 설정
		AdvertisementManager.Instance.AdColonyConfigureAds(PlayerManager.GetInst().GetShowName());

		// Analytics userId 설정
		Analytics.SetUserId(PlayerManager.GetInst().ChannelId);

		m_pProgressStateLabel.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("TOUCH_SCREEN");
		m_pProgressStateLabel.GetComponent<TweenAlpha>().enabled = true;
		m_pProgressStateLabel.transform.Find("okBtn").GetComponent<UIButton>().enabled = true;
	}

	public void CheckLoginType()
	{
		// The warning shows only for GUEST. Here ChineseSimplified uses chi_1 while
		// ChineseTraditional and Chinese use chi_2, and unlisted languages, Vietnamese included,
		// get the English sprite. GameReady runs either way.
		if(!PlayerPrefs.GetString("LoginType", string.Empty).Equals("GUEST"))
		{
			m_pGuestLoginWarningPanel.SetActive(false);
		}

		else
		{
			m_pGuestLoginWarningPanel.SetActive(true);

			if(LanguageManager.GetInst().GetBaseLanguage() == "Korean")
			{
				m_pGuestLoginWarningPanel.transform.Find("GoogleLoginExplain").GetComponent<UISprite>().spriteName = "login_hsp_kor";
			}

			else if(LanguageManager.GetInst().GetBaseLanguage() == "Japanese")
			{
				m_pGuestLoginWarningPanel.transform.Find("GoogleLoginExplain").GetComponent<UISprite>().spriteName = "login_hsp_jap";
			}

			else if(LanguageManager.GetInst().GetBaseLanguage() == "Thai")
			{
				m_pGuestLoginWarningPanel.transform.Find("GoogleLoginExplain").GetComponent<UISprite>().spriteName = "login_hsp_tai";
			}

			else if(LanguageManager.GetInst().GetBaseLanguage() == "ChineseSimplified")
			{
				m_pGuestLoginWarningPanel.transform.Find("GoogleLoginExplain").GetComponent<UISprite>().spriteName = "login_hsp_chi_1";
			}

			else if(LanguageManager.GetInst().GetBaseLanguage() == "ChineseTraditional")
			{
				m_pGuestLoginWarningPanel.transform.Find("GoogleLoginExplain").GetComponent<UISprite>().spriteName = "login_hsp_chi_2";
			}

			else if(LanguageManager.GetInst().GetBaseLanguage() == "Chinese")
			{
				m_pGuestLoginWarningPanel.transform.Find("GoogleLoginExplain").GetComponent<UISprite>().spriteName = "login_hsp_chi_2";
			}

			else
			{
				m_pGuestLoginWarningPanel.transform.Find("GoogleLoginExplain").GetComponent<UISprite>().spriteName = "login_hsp_eng";
			}
		}

		GameReady();
	}

	// 로그인 정보에 해당하는 유저가 없음
	private void OpenRegistPanel()
	{
		m_pInputBg.SetActive(true);
	}

	// 로그인 실패(20160726)
	public void WebRequestLoginError(int failType, JsonObjectCollection failData)
	{
		// Code 1 is a wrong channel. Code 2 means no account: it opens the mapping choice when the
		// device has other accounts, otherwise the nickname input. Code 3 is an existing email.
		// Code 4 shows the withdrawal message in the EXIT state.
		if(failType == 1)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_CHANEL"),
				OkPanel.OKPANELSTATE.NORMAL);
		}

		else if(failType == 2)
		{
			// For code 2, failData must hold a "sameDeviceUsers" array. For example, two accounts
			// give three entries: the create-new row, then both accounts.
			JsonArrayCollection jsMappingList = (JsonArrayCollection)failData["sameDeviceUsers"];
			if(jsMappingList.Count != 0)
			{
				m_lMappingData.Clear();

				// 첫번째 요소는 새로 생성
				PlayerManager.MappingData aTopMappingData = new PlayerManager.MappingData();
				aTopMappingData.m_isSelect = false;
				aTopMappingData.m_iType = 1;
				aTopMappingData.m_iSrl = 0;
				m_lMappingData.Add(aTopMappingData);

				for(int i = 0; i < jsMappingList.Count; i++)
				{
					JsonObjectCollection jsMappingData = (JsonObjectCollection)jsMappingList[i];

					PlayerManager.MappingData aMappingData = new PlayerManager.MappingData();
					aMappingData.m_isSelect = false;
					aMappingData.m_iType = 2;
					// int.Parse throws if any of these fields is not a whole number. A null
					// rankPoint is graded as if it were 0.
					aMappingData.m_iSrl = int.Parse(jsMappingData["srl"].GetValue().ToString());
					aMappingData.m_iGold = int.Parse(jsMappingData["gold"].GetValue().ToString());
					aMappingData.m_iLeaguePoint = int.Parse(jsMappingData["leaguePoint"].GetValue().ToString());
					aMappingData.m_iCharCnt = int.Parse(jsMappingData["characterCnt"].GetValue().ToString());
					aMappingData.m_strName = jsMappingData["name"].GetValue().ToString();
				
					if(jsMappingData["rankPoint"].GetValue() != null)
					{
						aMappingData.m_iGrade = ExpTable.GetInst().GetGradeByRankPoint(int.Parse(jsMappingData["rankPoint"].GetValue().ToString()));
					}
					else
					{
						aMappingData.m_iGrade = ExpTable.GetInst().GetGradeByRankPoint(0);
					}

					m_lMappingData.Add(aMappingData);
				}

				OpenMappingPanel();
				RefreshMappingContent();
			}

			else
			{
				// 닉네임 입력창 오픈
				OpenRegistPanel();
			}
		}

		else if(failType == 3)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("EMAIL_EXIST"),
				OkPanel.OKPANELSTATE.NORMAL);
		}

		else if(failType == 4)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("LOGIN_WITHDRAWAL"), OkPanel.OKPANELSTATE.EXIT);
		}
	}

	// 가입 실패
	public void WebRequestRegistUserError(int failType)
	{
		// The input panel is reopened first, so the error message appears over it and the user can
		// retry. Codes 1 to 6 each map to one text.
		OpenRegistPanel();

		if(failType == 1)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_CHANEL"), OkPanel.OKPANELSTATE.NORMAL);
		}

		else if(failType == 2)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("EXIST_USER"),
				OkPanel.OKPANELSTATE.NORMAL);
		}

		else if(failType == 3)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_STRING_LENGTH"), OkPanel.OKPANELSTATE.NORMAL);
		}

		else if(failType == 4)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("PROHIBIT_STRING"), OkPanel.OKPANELSTATE.NORMAL);
		}

		else if(failType == 5)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("EXIST_NICKNAME"), OkPanel.OKPANELSTATE.NORMAL);
		}

		else if(failType == 6)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("EMAIL_EXIST"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

	// 매핑 관련 패널 제어
	private void OpenMappingPanel()
	{
		m_pMappingPanel.SetActive(true);
	}

	// 매핑 관련 패널 제어
	private void CloseMappingPanel()
	{
		m_pMappingPanel.SetActive(false);
	}

	public void RefreshMappingContent()
	{
		// The child count is read before the loop, and child 0 is destroyed each pass;
		// DestroyImmediate detaches it, so the next child becomes index 0. The rows are then
		// rebuilt one per mapping entry, and each row gets its index.
		int iCount = m_pMappingTable.transform.childCount;
		for(int i = 0; i < iCount; ++i)
		{
			Transform aTransform = m_pMappingTable.transform.GetChild(0);
			DestroyImmediate(aTransform.gameObject);
		}

		for(int i = 0; i < m_lMappingData.Count; i++)
		{
			GameObject aMappingContentObject = NGUITools.AddChild(m_pMappingTable.gameObject, m_pMappingContent);
			aMappingContentObject.GetComponent<login_mappingContent>().InitContent(i, m_lMappingData[i]);
		}

		m_pMappingTable.Reposition();
	}

	// 매핑 선택
	public void SelectMappingUser()
	{
		// The first entry with m_isSelect set wins. No selection shows a prompt, the type 1 entry
		// opens registration, and any other entry sends loginTransfer with its srl.
		PlayerManager.MappingData aMappingData = null;
		for(int i = 0; i < m_lMappingData.Count; i++)
		{
			if(m_lMappingData[i].m_isSelect)
			{
				aMappingData = m_lMappingData[i];
				break;
			}
		}

		if(aMappingData == null)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("MAPPING_SELECT_LABEL"), OkPanel.OKPANELSTATE.NORMAL);
		}

		else if(aMappingData.m_iType == 1)
		{
			OpenRegistPanel();
			CloseMappingPanel();
		}

		else
		{
			WebRequestTrasnfer(aMappingData.m_iSrl);
		}
	}

	// 다음 스텝
	public void NextSceneGo()
	{
		// The tutorial runs only when its preference is 0 and scores 0 and 1 add up to less than
		// 1; for example, 0 + 0 starts it. Otherwise the notices are shown before the lobby.
		if(PlayerPrefs.GetInt("tutorial", 0) == 0 &&
			PlayerManager.GetInst().GetTotalScore(0) + PlayerManager.GetInst().GetTotalScore(1) < 1)
		{
			// 튜토리얼 시작 코루틴
			StartCoroutine(StartTutorial());
		}

		else
		{
			StartCoroutine(ImageNoticeProcess());
		}
	}

	// 이미지 공지사항

	private void ImageNoticeStart()
	{
		// 날짜 체크
		int dayOfMonth = DateTime.Now.Day;
		// Only the day-of-month number is stored and compared. A different number clears the saved
		// skip list.
		if(dayOfMonth != PlayerPrefs.GetInt("LastNoticeDay", -1))
		{
			// 오늘 하루 보지 않기 목록 체크(날짜 변경으로 목록 초기화)
			PlayerPrefs.SetInt("LastNoticeDay", dayOfMonth);
			PlayerPrefs.SetString("DoNotShowTodayList", string.Empty);
		}

		// 오늘 하루 보지 않기 체크
		string[] tempDoNotShowTodayList = PlayerPrefs.GetString("DoNotShowTodayList", string.Empty).Split(',');
		// Splitting on commas gives an empty entry for an empty string and for the leading comma
		// OnImageNoticePanelOkBtn writes. Contains matches keys exactly.
		for(int i = 0; i < tempDoNotShowTodayList.Length; i++)
		{
			m_kDoNotShowTodayList.Add(tempDoNotShowTodayList[i]);
		}






		for(int i = 0; i < m_lImageNotices.Count; i++)
		{
			Dictionary<string, object> aGetParams = new Dictionary<string, object>();

			bool isCaching = false;

			string strPath = m_lImageNotices[i].m_strKey;

			// 이미지 캐시 남기기
			PlayerPrefs.SetString("CachedImageNotices", PlayerPrefs.GetString("CachedImageNotices", string.Empty) + strPath + ",");

			// 캐시가 저장되어 있을 수도 있으니 확인
			string strFilePath = PlayerPrefs.GetString("Cached" + strPath, string.Empty);
			if(File.Exists(strFilePath) == true)
			{
				strPath = "file://" + strFilePath;
				isCaching = true;
			}

			aGetParams.Add("isCaching", isCaching);
			aGetParams.Add("key", m_lImageNotices[i].m_strKey);
			aGetParams.Add("url", strPath);

			// 웹 리퀘스트 시작
			WServer.Instance.StartWebRequest("notice/get", aGetParams, this.gameObject, false);
		}
	}

	private IEnumerator ImageNoticeProcess()
	{
		// Checks the queue head once per frame. An empty queue hides the panel and starts the
		// lobby. A skipped key is removed without waiting a frame. A head without a texture keeps
		// the loop waiting, and a shown head stays until NextImageNotice removes it.
		UITexture pTextureComponent = m_pImageNoticePanel.transform.Find("Dialog/ImageBtn/Image").GetComponent<UITexture>();

		while(true)
		{
			// 다음 스텝
			if(m_lImageNotices.Count < 1)
			{
				m_pImageNoticePanel.SetActive(false);

				// 다음 스텝
				StartCoroutine(StartSLobby());
				break;
			}

			// 오늘 하루 보지 않은 공지
			if(m_kDoNotShowTodayList.Contains(m_lImageNotices[0].m_strKey) == true)
			{
				NextImageNotice();
				continue;
			}

			// 이미지
			if(m_lImageNotices[0].m_pTexture2D != null)
			{
				pTextureComponent.mainTexture = m_lImageNotices[0].m_pTexture2D;
				m_pImageNoticePanel.SetActive(true);
			}

			yield return new WaitForEndOfFrame();
		}
	}

	public void ToggleNoticeDoNotShowToday()
	{
		// Clears the button's tweenTarget before the sprite swap that records the new state.
		m_pNoticeCheck.GetComponent<UIButton>().tweenTarget = null;

		if(IsDoNotShowDodayChecked() == true)
		{
			DisableToggleDoNotShowToday();
		}

		else
		{
			EnableToggleDoNotShowToday();
		}
	}

	// 활성
	private void EnableToggleDoNotShowToday()
	{
		m_pNoticeCheck.GetComponent<UISprite>().spriteName = m_strNoticeCheckEnable;
	}

	// 비활성
	private void DisableToggleDoNotShowToday()
	{
		m_pNoticeCheck.GetComponent<UISprite>().spriteName = m_strNoticeCheckDisable;
	}

	// 체크 상태 체크
	private bool IsDoNotShowDodayChecked()
	{
		// The checkbox state is read back from the sprite name, not from a separate flag.
		return m_pNoticeCheck.GetComponent<UISprite>().spriteName == m_strNoticeCheckEnable;
	}

	// 이미지 공지 확인 버튼
	public void OnImageNoticePanelOkBtn()
	{
		// When checked, ",key" is appended to the saved list, which takes effect on the next
		// ImageNoticeStart. The toggle is then reset so the next notice starts unchecked.
		if(IsDoNotShowDodayChecked() == true)
		{
			PlayerPrefs.SetString("DoNotShowTodayList", PlayerPrefs.GetString("DoNotShowTodayList", string.Empty) + "," + m_lImageNotices[0].m_strKey);
		}

		DisableToggleDoNotShowToday();
		NextImageNotice();
	}

	public void NextImageNotice()
	{
		// Does nothing on an empty queue.
		if(0 < m_lImageNotices.Count)
		{
			m_lImageNotices.RemoveAt(0);
		}
	}



	// 로딩 패널 제어
	public void OpenLoadinPanel(string msg, bool isImage, bool refresh = false)
	{
		// Unlike OpenOkPanel, this does not activate the panel object itself.
		m_pLoadingPanel.GetComponent<LoadingPanel>().OpenLoadingPanel(msg, isImage, refresh);
	}






	// 이미지 공지 링크 이동
	public void GoNoticeLink()
	{
		// 링크를 가지고 있다면
		if(GetNoticesLink(m_lImageNotices[0].m_strKey).Equals(string.Empty) == false)
		{
			Application.OpenURL(GetNoticesLink(m_lImageNotices[0].m_strKey));
		}
	}

	public string GetNoticesLink(string fileName)
	{
		// Linear search by file name that returns the first match's link, or an empty string when
		// none matches.
		for(int i = 0; i < PlayerManager.GetInst().m_kNotices.Count; i++)
		{
			// 번호로 확인
			if(PlayerManager.GetInst().m_kNotices[i].m_strFile.Equals(fileName))
			{
				return PlayerManager.GetInst().m_kNotices[i].m_strLink;
			}
		}

		return string.Empty;
	}
}
