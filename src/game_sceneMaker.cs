/*
 * Runs one match scene for three modes: a hide-and-seek mode, its team variant and an arrow mode.
 * Start builds the dialog panels, the map and the arrow-box pool, then either waits a second and
 * calls UnitSetting and GameUISetting (single play) or connects the relay server; Update calls
 * GameSettingEnd, or sends a load-complete packet, once UnitReadyed has counted every unit. Each
 * 0.1-second tick comes from SingleShare locally or from UserShareData decoding packed network
 * bytes, and ends in GameUpdateData, which steps AI, buffs, map objects and the mode's countdown
 * (HideTimeStamp or ArrowTimeStamp). GameOver or TimeOverGameOver assigns ranks and opens the
 * result panels, ExitRoom sends play/end, and WebReqeustRewardComplete closes the socket and loads
 * the lobby. Units are shared through m_kUnitList, m_dUnitList keyed by unique id, and the User
 * objects held by UserManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Random = Chemi.Random;

/// <summary>
/// Scene controller for a single match; most public GameObject fields are wired in the scene, while
/// the three dialog panels are replaced by fresh instances in Start.
/// </summary>
public class game_sceneMaker : MonoBehaviour
{
	/// <summary>
	/// Camera root kept inactive from Start until GameSettingEnd; its follow component is also the
	/// target of the start snap and of StartShackCamera.
	/// </summary>
	public GameObject m_pTk2dCamera;
	/// <summary>
	/// The local player's Unit, assigned in UnitSetting when a User is the same object as
	/// UserManager's m_pMe; GameUISetting, the HP/SP bars and all local-input casts read it, so it
	/// must be set before they run.
	/// </summary>
	public Unit m_pMe;
	public UIPanel m_pResultPanel;
	public GameObject m_pArrowResultPanel;
	public GameObject m_pNormalSkillBtn;
	public GameObject m_pArrowTaggerChangeBtn;
	public UISprite m_pStartCountSpr;
	/// <summary>
	/// Countdown in whole seconds: GameSettingEnd sets 8 for the seek modes and 3 for arrow and
	/// tutorial, and HideTimeStamp or ArrowTimeStamp lowers it by one per elapsed second; in arrow
	/// mode it keeps falling below zero and the negative range drives the match timer branch.
	/// </summary>
	public int m_iStartCount = 0;
	
	/// <summary>
	/// Seconds accumulated toward the next countdown step; a step happens when it reaches 1. Arrow
	/// mode presets it to 1 so the first ArrowTimeStamp call acts on the first tick.
	/// </summary>
	private float m_fStartDeldu = 0.0f;
	
	/// <summary>
	/// Set when the whole match has ended; result buttons then exit the room instead of just hiding
	/// the panel, and the observer button is hidden.
	/// </summary>
	public bool m_isGameOver;
	public GameObject m_pNoticeBox;
	private UILabel m_pTaggerStateLabel;
	private UILabel m_pNoticeLabel;
	/// <summary>
	/// Tagger named in the notice; NoticeText stores it so NoticeBoxArrived, which runs after the
	/// drop-in tween, can read its name and team.
	/// </summary>
	private Unit m_pCurTagger;
	/// <summary>
	/// Seconds left before the notice labels are hidden; NoticeBoxArrived sets it to m_fSkillOnTime
	/// and only HideTimeStamp counts it down, so notices in arrow mode are not hidden by this
	/// timer.
	/// </summary>
	private float m_fNoticeLife = 0.0f;
	private bool m_isLevelUp;
	public UILabel[] m_pCharStatusList;
	public UIProgressBar[] m_pCharHPList;
	private string m_strNoticeText;
	public GameObject m_pScoreBtn;
	public GameObject m_pTutorialPanel;
	public GameObject m_pUIExplain;
	public GameObject m_pOkPanel;
	public GameObject m_pOkCancelPanel;
	public GameObject m_pLoadingPanel;
	public GameObject m_pItemUseBtn;
	public GameObject m_pArrowUseBtn;
	public GameObject m_pEmoticonToggleBtn;
	public GameObject m_pTeamMark;
	public GameObject m_pKillDeathCount;
	public GameObject m_pSkillMessege;
	public UIGrid m_pCharStatusGrid;
	public GameObject m_pTutoSkipBtn;
	public GameObject m_pNetWorkState;
	public GameObject m_pPingState;
	
	/// <summary>
	/// Units in the same order as UserManager's users, as built by UnitSetting; index-based loops
	/// and the tutorial's first-two-units rule depend on that order.
	/// </summary>
	public List<Unit> m_kUnitList = new List<Unit>();
	/// <summary>
	/// Same units keyed by User.m_strUniqueId, used to route decoded network blocks to their unit.
	/// </summary>
	private Dictionary<string, Unit> m_dUnitList = new Dictionary<string, Unit>();
	/// <summary>
	/// Per-user NetState sprite object from that user's status row; its sprite name shows the
	/// connection bucket chosen in NetWorkStateCheck.
	/// </summary>
	private Dictionary<string, GameObject> m_kNetStateMap = new Dictionary<string, GameObject>();
	/// <summary>
	/// Ticks since a share packet last arrived for each user: GameUpdateData adds one per tick and
	/// a received block (or SingleShare for the local user) resets it to 0; after more than 10
	/// ticks a remote human unit gets an idle animation update.
	/// </summary>
	public Dictionary<string, int> m_kUserDisconnectCount = new Dictionary<string, int>();
	
	/// <summary>
	/// Team result for the team mode, set in GameOver and read by the result panel and the play/end
	/// request (1 for a win, 2 otherwise).
	/// </summary>
	private bool m_isTeamWin;
	/// <summary>
	/// Read by ChangeTagger: when true, the new tagger's m_iTagType is only set to 1 if the unit
	/// passing the role is out and still the tagger.
	/// </summary>
	private bool m_isChangeTaggerMust;
	/// <summary>
	/// Display duration of 3.5 seconds shared by the tagger notice and the pet skill message.
	/// </summary>
	private const float m_fSkillOnTime = 3.5f;
	private float m_fSkillTime;
	
	/// <summary>
	/// Accumulates frame time in single play; SingleShare runs each time it passes 0.1 seconds,
	/// matching the fixed 0.1 step GameUpdateData applies.
	/// </summary>
	private float m_fSingleTimer = 0.0f;
	/// <summary>
	/// Accumulates frame time while share packets are enabled; the local unit sends its share data
	/// each time it passes Globals.SHARE_PACKET_SEND_TIME.
	/// </summary>
	private float m_fShareTimer = 0.0f;
	/// <summary>
	/// Set by UnitReadyed once enough units have reported ready; Update acts on it once, guarded by
	/// m_isLoadCheck.
	/// </summary>
	public bool m_isUnitAllReady = false;
	private bool m_isUserGameEnd;
	
	public UIProgressBar m_pHpBar;
	public UIProgressBar m_pSpBar;
	public UILabel m_pHpBarLabel;
	public UILabel m_pSpBarLabel;
	
	/// <summary>
	/// Number of UnitReadyed calls so far.
	/// </summary>
	private int m_iReadyUserCount;
	/// <summary>
	/// Device IP seen at Start or after the last change; SecondUpdate compares the current IP
	/// against it once per second.
	/// </summary>
	private string m_strOldIp;
	private string m_strNowIp;
	/// <summary>
	/// Frame-time accumulator that triggers SecondUpdate once per second.
	/// </summary>
	private float m_fSecTime;
	
	public GameObject m_pResponePanel;
	
	/// <summary>
	/// Remaining arrow-match seconds, read from the arrow game settings when the component is
	/// constructed; ArrowTimeStamp shows and lowers it once per second after the start count ends.
	/// </summary>
	private int m_iArrowModeTime = GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_iArrowModeTime;
	public UILabel m_pArrowTimer;
	/// <summary>
	/// Makes the last-ten-seconds colour change and looping warning sound happen only once.
	/// </summary>
	private bool m_isArrowTimesUp = false;
	public GameObject m_pKillMessage;
	public GameObject m_pCharSkillMessage;
	/// <summary>
	/// Ensures the all-ready handling in Update (GameSettingEnd or the load-complete packet) runs
	/// only once.
	/// </summary>
	private bool m_isLoadCheck = false;
	
	/// <summary>
	/// Live kill messages; each new one pushes the existing ones up by 30 units.
	/// </summary>
	public List<GameObject> m_lKillMessageList = new List<GameObject>();
	/// <summary>
	/// Live character skill messages; each new one shifts the existing ones and their tween
	/// endpoints down by 70 units.
	/// </summary>
	public List<GameObject> m_lCharSkillMessageList = new List<GameObject>();
	
	/// <summary>
	/// Snapshot of every user except the local one, built in UnitSetting and read by the result
	/// panels and friend requests.
	/// </summary>
	public List<UserInfo> m_pUserInfo;
	
	public GameObject m_pReadyBack;
	
	/// <summary>
	/// Index of the tagger selector slot whose chooser becomes the first tagger, drawn in
	/// FirstHiddenConditionCheck and revealed at count 2 of HideTimeStamp; set to -1 when that
	/// chooser is missing or out.
	/// </summary>
	public int m_iWillBeTagger;
	public GameObject m_pTaggerSelectorGrid;
	public GameObject m_pTaggerSelectNotice;
	public GameObject m_pJangMak;
	/// <summary>
	/// Four selector slots filled from the grid's first four children in GameUISetting for the seek
	/// modes only; arrow mode leaves them unset, which is why the selector paths skip arrow mode.
	/// </summary>
	public game_taggerSelector[] m_pTaggerSelector = new game_taggerSelector[4];
	
	public CNJoystick m_pJoystick;
	
	/// <summary>
	/// Per-user integer from the JSON header of the latest share packet; it is cleared before each
	/// packet, so a user missing from a header has that packet's block skipped, and
	/// NetWorkStateCheck buckets it at 200 and 300.
	/// </summary>
	private Dictionary<string, int> m_dUsersDdt = new Dictionary<string, int>();
	
	/// <summary>
	/// Set from outside this class together with m_eRelayServerErrorType; Update clears it and
	/// starts CheckDisconnected once.
	/// </summary>
	public bool m_isRelayServerError = false;
	public RelayServer.RelayServerError m_eRelayServerErrorType;
	
	/// <summary>
	/// Number of arrow boxes ArrowBoxSetting keeps unlocked, read from the map data entry whose
	/// name matches the current map; stays 0 if no entry matches.
	/// </summary>
	public int m_iMaxArrowBoxCount = 0;
	/// <summary>
	/// Every tile-prefab object carrying ArrowBox_obj, collected once in Start as the pool
	/// ArrowBoxSetting unlocks from.
	/// </summary>
	private List<GameObject> m_kArrowBoxs = new List<GameObject>();
	/// <summary>
	/// True until the first ArrowBoxSetting call has marked the boxes left locked at the start.
	/// </summary>
	private bool m_isArrowBoxFirstCheck = true;
	
	public UISprite m_pTent;

	/// <summary>
	/// Running shake coroutine, kept so a new shake stops the previous one instead of stacking.
	/// </summary>
	public Coroutine m_cShackCamera = null;
	
	/// <summary>
	/// Guards the start-of-match skill bonuses so they are applied once even though the count-zero
	/// branch could be reached again.
	/// </summary>
	private bool m_isFirstSkilCheck;
	
	void Start()
	{
		
		// Dialog panels are instantiated from Resources and parented to the UI root; assigning
		// transform.parent keeps world scale, so local scale is reset to 1 afterwards.
		m_pOkPanel = Instantiate (Resources.Load ("UI/OkPanel") as GameObject) as GameObject;
		m_pOkCancelPanel = Instantiate (Resources.Load ("UI/OkCancelPanel") as GameObject) as GameObject;
		m_pLoadingPanel = Instantiate (Resources.Load ("UI/LoadingPanel") as GameObject) as GameObject;
		m_pOkPanel.transform.parent = GameObject.Find ("UI Root").transform;
		m_pOkCancelPanel.transform.parent = GameObject.Find ("UI Root").transform;
		m_pLoadingPanel.transform.parent = GameObject.Find ("UI Root").transform;
		
		m_pOkPanel.transform.localScale = new Vector3 (1, 1, 1);
		m_pOkCancelPanel.transform.localScale = new Vector3 (1, 1, 1);
		m_pLoadingPanel.transform.localScale = new Vector3 (1, 1, 1);
		
		// Each dialog button's 3D BoxCollider is removed with DestroyImmediate so it is gone at
		// once, and a BoxCollider2D of 98 by 44 is added in its place.
		DestroyImmediate(m_pOkPanel.transform.Find("Dialog").Find("okBtn").GetComponent<BoxCollider>());
		DestroyImmediate(m_pOkCancelPanel.transform.Find("Dialog").Find("okBtn").GetComponent<BoxCollider>());
		DestroyImmediate(m_pOkCancelPanel.transform.Find("Dialog").Find("cancelBtn").GetComponent<BoxCollider>());
		
		m_pOkPanel.transform.Find("Dialog").Find("okBtn").gameObject.AddComponent<BoxCollider2D>().size = new Vector2(98,44);
		m_pOkCancelPanel.transform.Find("Dialog").Find("okBtn").gameObject.AddComponent<BoxCollider2D>().size = new Vector2(98,44);
		m_pOkCancelPanel.transform.Find("Dialog").Find("cancelBtn").gameObject.AddComponent<BoxCollider2D>().size = new Vector2(98,44);
		
		// Panels stay hidden until OpenOkPanel, OpenOkCancelPanel or OpenLoadinPanel shows them.
		m_pLoadingPanel.SetActive(false);
		m_pOkPanel.SetActive(false);
		m_pOkCancelPanel.SetActive(false);
		
		m_pUserInfo = new List<UserInfo>();
		// Baseline IP for SecondUpdate's change check.
		m_strOldIp = SubUtil.GetDeviceIp ();
		
		// System.Random.Next(0, 25) returns 0 to 24; 0 and 1 both use the base sprite name and 2
		// to 24 append the number, so 7 gives "login_loading7".
		int iLoad = new System.Random ().Next (0, 25);
		m_pReadyBack.transform.Find ("Sprite").GetComponent<UISprite> ().spriteName = "login_loading" + (iLoad > 1 ? iLoad.ToString () : string.Empty);
		m_pReadyBack.transform.Find ("Sprite").GetComponent<UISprite> ().MakePixelPerfect ();
		
		// Background music changes only when the muteBgm preference is 0; arrow mode has its own
		// track.
		if ( PlayerPrefs.GetInt("muteBgm", 0) == 0 ) 
		{
			SoundManager.Instance.Stop("bgm_outgame");
			if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.ARROW ) 
			{
				SoundManager.Instance.Play("bgm_ingame2", 0, true);
			}
			else 
			{
				SoundManager.Instance.Play("bgm_ingame", 0, true);
			}
		}
		
		// Managers are reset for a new match before the map is created.
		ResourcesManager.GetInst().LoadResources();
		ItemManager.GetInst().InitRandomItem();
		ArrowManager.GetInst().InitRandomArrow ();
		BushManager.Destroy();
		HiddenConditionManager.GetInst().GameStart();
		PlayerManager.GetInst().m_iLastScore = 0;
		PlayerManager.GetInst().m_iFinalScore = 0;
		
		// The map prefab is instantiated at the origin and its tk2dTileMap cached; units,
		// MapObjectTimeStamp and this scan read it through MapManager.
		MapManager.GetInst().m_pMapInst = Instantiate (MapManager.GetInst().m_pMap, Vector3.zero, Quaternion.identity) as GameObject;
		MapManager.GetInst().m_pTileMap = MapManager.GetInst().m_pMapInst.GetComponent<tk2dTileMap>();
		
		int nX = 0, nY = 0;
		int layer = 0;
		GameObject underlyingGameObject = null;
		
		
		tk2dTileMap pMap = MapManager.GetInst().m_pTileMap;
		// Scans every tile prefab once and keeps those with an ArrowBox_obj component as the
		// arrow-box pool.
		for (int i = 0; i < pMap.GetTilePrefabsListCount(); i++)
		{
			pMap.GetTilePrefabsListItem( i, ref nX, ref nY, ref layer, ref underlyingGameObject );
			
			if (underlyingGameObject.GetComponent<ArrowBox_obj>() != null)
			{
				m_kArrowBoxs.Add(underlyingGameObject);
			}
		}
		
		// Finds the current map's entry by name and stops at the first match.
		for (int i = 0; i < MapManager.GetInst().m_pMapDataList.Count; i++)
		{
			if (MapManager.GetInst().m_pMapDataList[i].m_strName.Equals(MapManager.GetInst().m_strNowMapName))
			{
				m_iMaxArrowBoxCount = MapManager.GetInst().m_pMapDataList[i].m_iArrowBoxMaxCount;
				break;
			}
		}
		
		// Hides every status row; UnitSetting turns on only the rows it fills.
		foreach ( var label in m_pCharStatusList )
		{
			label.transform.parent.gameObject.SetActive( false );
		}
		
		// Joystick visuals, camera and the loading backdrop stay in this state until
		// GameSettingEnd reverses them.
		m_pJoystick.transform.Find("Base").gameObject.SetActive(false);
		m_pJoystick.transform.Find("Joystick").gameObject.SetActive(false);
		
		m_pReadyBack.SetActive(true);
		m_pTk2dCamera.SetActive (false);
		
		// Arrow objects are pooled only for arrow mode.
		if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.ARROW ) 
		{
			ObjectPoolManager.GetInst().LoadArrowObj();
		}

		// Single play builds units after a one-second delay; multiplayer starts the relay
		// connection instead.
		if ( PlayerManager.GetInst().SingleGame ) 
		{
			StartCoroutine(TempDelay());
		}
		else 
		{
			RelayServerConnect();
		}
	}
		
	/// <summary>
	/// Waits one second, then builds units before the UI, because GameUISetting reads m_pMe, which
	/// UnitSetting assigns.
	/// </summary>
	IEnumerator TempDelay ()
	{
		yield return new WaitForSeconds (1f);
		UnitSetting ();
		GameUISetting ();
	}
	
	/// <summary>
	/// Sets up mode-specific HUD layout, league frames, the local thumbnail and joystick placement;
	/// must run after UnitSetting.
	/// </summary>
	public void GameUISetting ( )
	{
		// Child 0 of the notice box is the notice text and child 1 the tagger state text, as
		// NoticeBoxArrived expects.
		m_pNoticeLabel = m_pNoticeBox.transform.GetChild(0).GetComponent<UILabel>();
		m_pTaggerStateLabel = m_pNoticeBox.transform.GetChild(1).GetComponent<UILabel>();
		
		m_pSkillMessege.transform.localPosition = new Vector3 (0, -280, 0);
		// A previous-season rank of 0 means unranked and uses the plain frame; otherwise leagues
		// are tested from DIAMOND down, so if DIAMOND's last rank were 100 and GOLD's 1000, rank
		// 350 would get the gold frame.
		if (m_pMe.m_pUser.m_iPrevSeasonRank != 0)
		{
			if (m_pMe.m_pUser.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.DIAMOND))
			{
				GameObject.Find("/UI Root/Panel1/Status").GetComponent<UISprite>().spriteName = "game_ui_status1_dia";
				GameObject.Find("/UI Root/Panel1/Status/hpBar/hp_bar_bg").GetComponent<UISprite>().spriteName = "game_ui_status_hpbg_dia";
				GameObject.Find("/UI Root/Panel1/Status/spBar/sp_bar_bg").GetComponent<UISprite>().spriteName = "game_ui_status_spbg_dia";
			}
			else if (m_pMe.m_pUser.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.GOLD))
			{
				GameObject.Find("/UI Root/Panel1/Status").GetComponent<UISprite>().spriteName = "game_ui_status1_gold";
				GameObject.Find("/UI Root/Panel1/Status/hpBar/hp_bar_bg").GetComponent<UISprite>().spriteName = "game_ui_status_hpbg_gold";
				GameObject.Find("/UI Root/Panel1/Status/spBar/sp_bar_bg").GetComponent<UISprite>().spriteName = "game_ui_status_spbg_gold";
			}
			else if (m_pMe.m_pUser.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.SILVER))
			{
				GameObject.Find("/UI Root/Panel1/Status").GetComponent<UISprite>().spriteName = "game_ui_status1_silver";
				GameObject.Find("/UI Root/Panel1/Status/hpBar/hp_bar_bg").GetComponent<UISprite>().spriteName = "game_ui_status_hpbg_silver";
				GameObject.Find("/UI Root/Panel1/Status/spBar/sp_bar_bg").GetComponent<UISprite>().spriteName = "game_ui_status_spbg_silver";
			}
			else if (m_pMe.m_pUser.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.BRONZE))
			{
				GameObject.Find("/UI Root/Panel1/Status").GetComponent<UISprite>().spriteName = "game_ui_status1_bronze";
				GameObject.Find("/UI Root/Panel1/Status/hpBar/hp_bar_bg").GetComponent<UISprite>().spriteName = "game_ui_status_hpbg_bronze";
				GameObject.Find("/UI Root/Panel1/Status/spBar/sp_bar_bg").GetComponent<UISprite>().spriteName = "game_ui_status_spbg_bronze";
			}
			else
			{
				GameObject.Find("/UI Root/Panel1/Status").GetComponent<UISprite>().spriteName = "game_ui_status1";
				GameObject.Find("/UI Root/Panel1/Status/hpBar/hp_bar_bg").GetComponent<UISprite>().spriteName = "game_ui_status_hpbg";
				GameObject.Find("/UI Root/Panel1/Status/spBar/sp_bar_bg").GetComponent<UISprite>().spriteName = "game_ui_status_spbg";
			}
		}
		else
		{
			GameObject.Find("/UI Root/Panel1/Status").GetComponent<UISprite>().spriteName = "game_ui_status1";
			GameObject.Find("/UI Root/Panel1/Status/hpBar/hp_bar_bg").GetComponent<UISprite>().spriteName = "game_ui_status_hpbg";
			GameObject.Find("/UI Root/Panel1/Status/spBar/sp_bar_bg").GetComponent<UISprite>().spriteName = "game_ui_status_spbg";
		}

		// Thumbnail sprite name is built from the character name, shown pixel-perfect and then
		// scaled to 0.8.
		string charName = m_pMe.m_pUser.m_pCharInfo.GetChar().GetName();
		UISprite charThum = GameObject.Find("/UI Root/Panel1/Status/CharPanel/char_thum").GetComponent<UISprite>();
		charThum.spriteName = "char_" + charName + "_thumnail";
		charThum.MakePixelPerfect();
		charThum.transform.localScale = Vector3.one * 0.8f;
		
		// Seek mode: normal SP icons, zoom 1, no team marks and no kill/death counter.
		if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK )
		{
			m_pSpBar.gameObject.transform.Find("spImg").GetComponent<UISprite>().spriteName = "game_sp_icon";
			m_pSpBar.gameObject.transform.Find("sp_bar").GetComponent<UISprite>().spriteName = "game_sp_bar";
			m_pTk2dCamera.GetComponent<tk2dCamera>().ZoomFactor = 1.0f;
			m_pEmoticonToggleBtn.transform.localPosition = new Vector3 (255, -75, 0);
			m_pEmoticonToggleBtn.transform.GetChild(0).localPosition = new Vector3 (-5, 130, 0);

			// Selector slots are the first four children of the grid; index i here is the index
			// used by key presses, network data and m_iWillBeTagger.
			for ( int i=0; i<4; ++i )
			{
				m_pTaggerSelector[i] = m_pTaggerSelectorGrid.transform.GetChild(i).GetComponent<game_taggerSelector>();
			}

			// Team marks are destroyed immediately so Reposition on the next line lays out the
			// rows without them.
			DestroyImmediate( m_pCharStatusGrid.transform.Find("BlueTeamMark").gameObject );
			DestroyImmediate( m_pCharStatusGrid.transform.Find("RedTeamMark").gameObject );
			m_pTeamMark.gameObject.SetActive( false );
			m_pKillDeathCount.SetActive( false );
			
			m_pCharStatusGrid.Reposition();
		}
		else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
		{
			m_pSpBar.gameObject.transform.Find("spImg").GetComponent<UISprite>().spriteName = "game_sp_icon";
			m_pSpBar.gameObject.transform.Find("sp_bar").GetComponent<UISprite>().spriteName = "game_sp_bar";
			m_pTk2dCamera.GetComponent<tk2dCamera>().ZoomFactor = 1.0f;
			m_pEmoticonToggleBtn.transform.localPosition = new Vector3 (255, -75, 0);
			m_pEmoticonToggleBtn.transform.GetChild(0).localPosition = new Vector3 (-5, 130, 0);
			
			for ( int i=0; i<4; ++i )
			{
				m_pTaggerSelector[i] = m_pTaggerSelectorGrid.transform.GetChild(i).GetComponent<game_taggerSelector>();
			}
			
			m_pCharStatusGrid.transform.Find("BlueTeamMark").gameObject.SetActive(true);
			m_pCharStatusGrid.transform.Find("RedTeamMark").gameObject.SetActive(true);
			m_pTeamMark.gameObject.SetActive( true );
			m_pKillDeathCount.SetActive( false );
			
			m_pTeamMark.transform.Find("TeamIcon").GetComponent<UISprite>().spriteName = (m_pMe.m_pUser.m_iTeam == 0 ? "lobby_team_red" : "lobby_team_blue");
			m_pTeamMark.transform.Find("TeamIcon").Find("label").GetComponent<UISprite>().spriteName = (m_pMe.m_pUser.m_iTeam == 0 ? "game_teamlabel_red" : "game_teamlabel_blue");
		}
		else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.ARROW )
		{
			m_pSpBar.gameObject.transform.Find("spImg").GetComponent<UISprite>().spriteName = "game_mon_sp_icon";
			m_pSpBar.gameObject.transform.Find("sp_bar").GetComponent<UISprite>().spriteName = "game_monsp_bar";
			m_pTk2dCamera.GetComponent<tk2dCamera>().ZoomFactor = 0.8f;
			m_pArrowUseBtn.transform.localPosition = new Vector3 (239, -69, 0);
			m_pEmoticonToggleBtn.transform.localPosition = new Vector3 (340, -48, 0);
			m_pEmoticonToggleBtn.transform.GetChild(0).localPosition = new Vector3 (-95, 130, 0);
			DestroyImmediate( m_pCharStatusGrid.transform.Find("BlueTeamMark").gameObject );
			DestroyImmediate( m_pCharStatusGrid.transform.Find("RedTeamMark").gameObject );
			m_pTeamMark.gameObject.SetActive( false );
			m_pKillDeathCount.SetActive( true );
			
			m_pCharStatusGrid.Reposition();
		}

		// Defaults are fixed control on (1) and reversed control off (0).
		bool isFixedCtrl = (PlayerPrefs.GetInt("isFixedCtrl", 1) == 0 ? false : true);
		bool isReversalCtrl = (PlayerPrefs.GetInt("isReversalCtrl", 0) == 1 ? true : false);
		
		// Without reversal the joystick snaps to the bottom right and each button's world x is
		// negated, mirroring it across x = 0; the emoticon child's local x is negated too so it
		// stays on the same side of its button.
		if ( isReversalCtrl == false )
		{
			m_pJoystick.placementSnap = PlacementSnap.rightBottom;
			m_pJoystick.InitialCalculations();
			m_pItemUseBtn.transform.position = new Vector3(-m_pItemUseBtn.transform.position.x, m_pItemUseBtn.transform.position.y, m_pItemUseBtn.transform.position.z);
			m_pEmoticonToggleBtn.transform.position = new Vector3(-m_pEmoticonToggleBtn.transform.position.x, m_pEmoticonToggleBtn.transform.position.y, m_pEmoticonToggleBtn.transform.position.z);
			m_pEmoticonToggleBtn.transform.GetChild(0).localPosition = new Vector3(-m_pEmoticonToggleBtn.transform.GetChild(0).localPosition.x, m_pEmoticonToggleBtn.transform.GetChild(0).localPosition.y, m_pEmoticonToggleBtn.transform.GetChild(0).localPosition.z);
			m_pNormalSkillBtn.transform.position = new Vector3(-m_pNormalSkillBtn.transform.position.x, m_pNormalSkillBtn.transform.position.y, m_pNormalSkillBtn.transform.position.z);
			m_pArrowTaggerChangeBtn.transform.position = new Vector3(-m_pArrowTaggerChangeBtn.transform.position.x, m_pArrowTaggerChangeBtn.transform.position.y, m_pArrowTaggerChangeBtn.transform.position.z);
			m_pArrowUseBtn.transform.position = new Vector3(-m_pArrowUseBtn.transform.position.x, m_pArrowUseBtn.transform.position.y, m_pArrowUseBtn.transform.position.z);
		}
		else
		{
			// With reversal the joystick snaps to the bottom left and the scene layout is kept.
			m_pJoystick.placementSnap = PlacementSnap.leftBottom;
			m_pJoystick.InitialCalculations();
		}
		
		// A fixed control uses the FixedJoystick type, otherwise the floating Joystick type.
		m_pJoystick.isFixedControl = isFixedCtrl;
		if(isFixedCtrl == false)
		{
			m_pJoystick.SetJoystickType(CNJoystick.JoystickType.Joystick);
		}
		else
		{
			m_pJoystick.SetJoystickType(CNJoystick.JoystickType.FixedJoystick);
		}
		// Input stays off until a selector is chosen, the count reaches 3, the tutorial countdown
		// ends or arrow mode starts in GameSettingEnd.
		m_pJoystick.enabled = false;
	}
	
	/// <summary>
	/// Creates one mode-specific Unit per user, fills status rows, sets AI difficulty and spawn
	/// points, and records UserInfo for everyone but the local player.
	/// </summary>
	public void UnitSetting ()
	{
		// FirstHiddenConditionCheck also draws m_iWillBeTagger, so it runs before any units exist.
		FirstHiddenConditionCheck();
		// Count of units already placed per team, used to pick the team mode's status row.
		int[] TeamTmp = new int[2];
		int iWinRateSum = 0;
		int iTotalCount = 0;
		
		// Average win rate over human users only, with integer division: 12 and 25 give 18.
		for ( int i = 0; i < UserManager.GetInst().GetUserCount(); ++i )
		{
			if (!UserManager.GetInst().GetUser(i).m_isCom)
			{
				iWinRateSum += UserManager.GetInst().GetUser(i).m_iWinRate;
				iTotalCount++;
			}
		}
		
		int iAverageWinRate = iWinRateSum/iTotalCount;
		
		for (int i = 0; i < UserManager.GetInst().GetUserCount(); ++i)
		{
			User user = UserManager.GetInst().GetUser(i);
			int iStatusIndex = i;
			
			// Team mode puts team 1 in rows 0 and 1 and team 0 in rows 2 and 3: the second team-0
			// user gets TeamTmp[0] = 1 plus 2, row 3; other modes use the user index.
			if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
			{
				int TeamNum = (user.m_iTeam == 0) ? 2 : 0;
				iStatusIndex = TeamTmp[user.m_iTeam] + TeamNum;
			}

			m_pCharStatusList[iStatusIndex].transform.parent.gameObject.SetActive( true );
			m_pCharStatusList[iStatusIndex].text = user.m_strName;
			
			// Same league thresholds as the local frame, applied to this row's HP background.
			if (user.m_iPrevSeasonRank != 0)
			{
				if (user.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.DIAMOND))
				{
					m_pCharStatusList[iStatusIndex].transform.parent.Find("hpBg").GetComponent<UISprite>().spriteName = "game_hpstatusbg_bar_bg_dia";
				}
				else if (user.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.GOLD))
				{
					m_pCharStatusList[iStatusIndex].transform.parent.Find("hpBg").GetComponent<UISprite>().spriteName = "game_hpstatusbg_bar_bg_gold";
				}
				else if (user.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.SILVER))
				{
					m_pCharStatusList[iStatusIndex].transform.parent.Find("hpBg").GetComponent<UISprite>().spriteName = "game_hpstatusbg_bar_bg_silver";
				}
				else if (user.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.BRONZE))
				{
					m_pCharStatusList[iStatusIndex].transform.parent.Find("hpBg").GetComponent<UISprite>().spriteName = "game_hpstatusbg_bar_bg_bronze";
				}
				else
				{
					m_pCharStatusList[iStatusIndex].transform.parent.Find("hpBg").GetComponent<UISprite>().spriteName = "game_hpstatusbg_bar_bg";
				}
			}
			else
			{
				m_pCharStatusList[iStatusIndex].transform.parent.Find("hpBg").GetComponent<UISprite>().spriteName = "game_hpstatusbg_bar_bg";
			}

			// Dictionary.Add throws on a repeated unique id, so ids must be distinct.
			m_kNetStateMap.Add(user.m_strUniqueId, m_pCharStatusList[iStatusIndex].gameObject.transform.parent.Find("NetState").gameObject);
			
			int GrageBadge = user.GetGradeBadge( UserManager.GetInst().m_iGameMode );
			m_pCharStatusList[iStatusIndex].transform.parent.Find("gradeBadge").GetComponent<UISprite>().spriteName = "ui_grade_" + GrageBadge;
			
			string nationCode = user.m_strNationCode;
			
			// Nation codes without a flag sprite fall back to "none".
			if(!SubUtil.IsExistFlag(nationCode))
				nationCode = "none";
				
			m_pCharStatusList[iStatusIndex].transform.parent.Find("country").GetComponent<UISprite>().spriteName = "game_flag_" + nationCode;
			
			// The character prefab's own Unit is removed at once so the mode-specific subclass
			// added below is the only Unit on the object.
			GameObject userObj = Instantiate (CharManager.GetInst().GetCharObj( user.m_pCharInfo.GetChar().GetName() )) as GameObject;
			DestroyImmediate(userObj.GetComponent<Unit>() );
			
			Unit pControlChar = null;
			
			// Mode and computer flag choose the subclass: HS for seek, HT for team seek, A for
			// arrow, each with a Com variant for AI users.
			if (UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK) 
			{
				if (user.m_isCom)
				{
					pControlChar = userObj.AddComponent<HSComUnit> ();
				}
				else 
				{
					pControlChar = userObj.AddComponent<HSUnit> ();
				}
			}
			else if (UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK) 
			{
				if (user.m_isCom)
				{
					pControlChar = userObj.AddComponent<HTComUnit> ();
				}
				else 
				{
					pControlChar = userObj.AddComponent<HTUnit> ();
				}
			}
			else if (UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.ARROW) 
			{
				if (user.m_isCom)
				{
					pControlChar = userObj.AddComponent<AComUnit> ();
				}
				else 
				{
					pControlChar = userObj.AddComponent<AUnit> ();
				}
			}
			
			{
				// Wires the unit to this scene, its User, the joystick, the tile map and its
				// status row.
				pControlChar.m_pGameScene = this;
				
				pControlChar.m_pUser = user;

				pControlChar.m_pJoyStick = GameObject.Find("/GUI Camera/Joystick").GetComponent<CNJoystick>();
				pControlChar.m_pTileMap = MapManager.GetInst().m_pMapInst.GetComponent<tk2dTileMap>();
				
				pControlChar.m_pStatusHPBar = m_pCharHPList[iStatusIndex];
				pControlChar.m_pStatusNameLabel = m_pCharStatusList[iStatusIndex];
				
				// HP bar colour is chosen relative to the local user's team: "game_hpstatus_bar"
				// for other teams, the "_g" variant for the same team.
				if (UserManager.GetInst().GetUser(i).m_iTeam != UserManager.GetInst().m_pMe.m_iTeam)
				{
					pControlChar.m_pStatusHPBar.transform.parent.Find("hpBar").GetComponent<UISprite>().spriteName = "game_hpstatus_bar";
				}
				else
				{
					pControlChar.m_pStatusHPBar.transform.parent.Find("hpBar").GetComponent<UISprite>().spriteName = "game_hpstatus_bar_g";
				}


				pControlChar.m_pStatusHPBar.transform.parent.Find("tagger").gameObject.SetActive(false);
			}
			
			// Counter advances after the row index was taken, so the next user of that team gets
			// the following row.
			if (UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK)
			{
				TeamTmp [user.m_iTeam]++;
			}
		
			pControlChar.m_iTeam = user.m_iTeam;
			// Disconnect counter starts at 0; like m_kNetStateMap this Add requires unique ids.
			m_kUserDisconnectCount.Add(user.m_strUniqueId, 0);
			
			user.m_pUnit = pControlChar;
			
			// AI difficulty follows the human average win rate; in the seek modes under 10 gives
			// level 1, under 20 level 2, else 3, so an average of 15 gives 2.
			if ( user.m_isCom )
			{
				if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK )
				{
					if(iAverageWinRate < 10)
					{
						((HSComUnit)user.m_pUnit).SetDifficultLevel(1);
					}
					else if(iAverageWinRate < 20)
					{
						((HSComUnit)user.m_pUnit).SetDifficultLevel(2);
					}
					else
					{
						((HSComUnit)user.m_pUnit).SetDifficultLevel(3);
					}
					
					// A single-play user with fewer than 3 total games always faces level 1,
					// overriding the win-rate choice.
					if ( PlayerManager.GetInst().SingleGame && PlayerManager.GetInst().GetTotalGameCount() < 3 )
					{
						((HSComUnit)user.m_pUnit).SetDifficultLevel(1);
					}
				}
				else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
				{
					if(iAverageWinRate < 10)
					{
						((HTComUnit)user.m_pUnit).SetDifficultLevel(1);
					}
					else if(iAverageWinRate < 20)
					{
						((HTComUnit)user.m_pUnit).SetDifficultLevel(2);
					}
					else
					{
						((HTComUnit)user.m_pUnit).SetDifficultLevel(3);
					}
					
					if ( PlayerManager.GetInst().SingleGame && PlayerManager.GetInst().GetTotalGameCount() < 3 )
					{
						((HTComUnit)user.m_pUnit).SetDifficultLevel(1);
					}
				}
				else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.ARROW )
				{
					// Arrow AI adds an offset to the base AI level: under 10 adds 0, under 20 0.2,
					// under 25 0.45, under 30 0.5, under 45 0.55, else 0.6, so an average of 27
					// adds 0.5.
					if(iAverageWinRate < 10)
					{
						((AComUnit)user.m_pUnit).m_fDifficultLevel = GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_fAiLevel;
					}
					else if(iAverageWinRate < 20)
					{
						((AComUnit)user.m_pUnit).m_fDifficultLevel = GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_fAiLevel + 0.2f;
					}
					else if(iAverageWinRate < 25)
					{
						((AComUnit)user.m_pUnit).m_fDifficultLevel = GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_fAiLevel + 0.45f;
					}
					else if(iAverageWinRate < 30)
					{
						((AComUnit)user.m_pUnit).m_fDifficultLevel = GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_fAiLevel + 0.5f;
					}
					else if(iAverageWinRate < 45)
					{
						((AComUnit)user.m_pUnit).m_fDifficultLevel = GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_fAiLevel + 0.55f;
					}
					else
					{
						((AComUnit)user.m_pUnit).m_fDifficultLevel = GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_fAiLevel + 0.6f;
					}
					
					// Same newcomer override as above, back to the base AI level.
					if ( PlayerManager.GetInst().SingleGame && PlayerManager.GetInst().GetTotalGameCount() < 3 )
					{
						((AComUnit)user.m_pUnit).m_fDifficultLevel = GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_fAiLevel;
					}
				}
			}
			
			// Spawn point comes from the user's sequence number; the prefab's own z is kept so
			// layering is unchanged.
			Vector2 pTmp = MapManager.GetInst().GetStartPos(user.m_iSequence);
			pControlChar.SetPosition(new Vector3(pTmp.x, pTmp.y, userObj.transform.localPosition.z));
			
			m_dUnitList[user.m_strUniqueId] = pControlChar;
			
			m_kUnitList.Add(pControlChar);
			
			// Local unit is found by reference equality with UserManager's m_pMe; only other users
			// get a UserInfo.
			if (user == UserManager.GetInst().m_pMe)
			{
				m_pMe = pControlChar;
			}
			else 
			{
				
				// Skill list keeps null entries for empty slots so index j stays aligned with
				// skill slot j when the result panel fills its slot icons.
				UserInfo pInfo = new UserInfo();
				pInfo.m_strName = user.m_strName;
				pInfo.m_iGrade = user.GetGradeBadge(UserManager.GetInst().m_iGameMode);
				pInfo.m_isCom = user.m_isCom;
				pInfo.m_strSrl = user.m_strUniqueId;
				pInfo.m_lSkillList = new List<Skill>();
				
				for (int j = 0; j < user.m_pCharInfo.GetSkillSlotList().Count; j++)
				{
					if (user.m_pCharInfo.GetSkillSlotList()[j].m_pSkill != null)
					{
						pInfo.m_lSkillList.Add(user.m_pCharInfo.GetSkillSlotList()[j].m_pSkill.GetSkill());
					}
					else
					{
						pInfo.m_lSkillList.Add(null);	
					}
				}
				
				m_pUserInfo.Add (pInfo);
			}
		}
	}
	
	/// <summary>
	/// Ends loading: points the camera at the local unit, sets up the per-mode HUD and countdown,
	/// and reveals the scene and joystick.
	/// </summary>
	public void GameSettingEnd( )
	{
		// Camera Target <- m_pMe
		for (int i = 0; i < m_kUnitList.Count; ++i)
		{
			// Follow target is the local unit and the camera is moved to its x and y at once so
			// play starts centred on it.
			if (m_kUnitList [i].m_pUser == UserManager.GetInst ().m_pMe)
			{
				tk2dTileMapDemoFollowCam pTileCam = m_pTk2dCamera.GetComponent<tk2dTileMapDemoFollowCam> ();
				pTileCam.target = m_pMe.transform;
				Vector3 pTmp = pTileCam.transform.localPosition;
				pTmp.x = m_pMe.transform.localPosition.x;
				pTmp.y = m_pMe.transform.localPosition.y;
				
				pTileCam.transform.localPosition = pTmp;
				break;
			}
		}
		
		if (Tutorial.GetInst().IsEnable() == false)
		{
			// Seek mode opens the 8-second tagger selection with its curtain and notice, and hides
			// the arrow-only buttons and timer.
			if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK )
			{
				m_iStartCount = 8;
				m_pStartCountSpr.gameObject.SetActive(false);
				m_pJangMak.SetActive(true);
				m_pTaggerSelectorGrid.SetActive(true);
				m_pTaggerSelectNotice.SetActive(true);
				m_pNoticeBox.SetActive(true);
				m_pTaggerSelectorGrid.GetComponent<UIGrid>().Reposition();
				
				m_pEmoticonToggleBtn.SetActive(true);
				m_pItemUseBtn.SetActive(true);
				m_pNormalSkillBtn.SetActive(true);
				m_pArrowTaggerChangeBtn.SetActive(false);
				m_pArrowUseBtn.SetActive(false);
				
				m_pArrowTimer.gameObject.SetActive (false);
			}
			else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
			{
				m_iStartCount = 8;
				m_pStartCountSpr.gameObject.SetActive(false);
				m_pJangMak.SetActive(true);
				m_pTaggerSelectorGrid.SetActive(true);
				m_pTaggerSelectNotice.SetActive(true);
				m_pNoticeBox.SetActive(true);
				m_pTaggerSelectorGrid.GetComponent<UIGrid>().Reposition();
				
				m_pEmoticonToggleBtn.SetActive(true);
				m_pItemUseBtn.SetActive(true);
				m_pNormalSkillBtn.SetActive(true);
				m_pArrowTaggerChangeBtn.SetActive(false);
				m_pArrowUseBtn.SetActive(false);
				
				m_pArrowTimer.gameObject.SetActive (false);
			}
			else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.ARROW )
			{
				// Arrow mode enables input at once and starts a 3-second count; m_fStartDeldu of 1
				// makes the first ArrowTimeStamp tick show "3" straight away.
				m_fStartDeldu = 1;
				m_pJoystick.enabled = true;
				m_iStartCount = 3;
				m_pStartCountSpr.gameObject.SetActive(true);
				m_pStartCountSpr.MakePixelPerfect();
				m_pJangMak.SetActive(false);
				m_pTaggerSelectorGrid.SetActive(false);
				m_pTaggerSelectNotice.SetActive(false);
				m_pNoticeBox.SetActive(false);
				
				m_pEmoticonToggleBtn.SetActive(true);
				m_pItemUseBtn.SetActive(true);
				m_pNormalSkillBtn.SetActive(false);
				m_pArrowTaggerChangeBtn.SetActive(true);
				m_pArrowUseBtn.SetActive(true);
	
				m_pArrowTimer.text = SubUtil.GetTimeStringMin(m_iArrowModeTime);
				m_pArrowTimer.gameObject.SetActive (true);
			}
		}
		else
		{
			// Tutorial uses a 3-second count without tagger selection and hands control to the
			// Tutorial with this scene and the local unit.
			m_iStartCount = 3;
			m_pTaggerSelectorGrid.SetActive(false);
			m_pTaggerSelectNotice.SetActive(false);
			m_pJangMak.SetActive(false);
			
			Tutorial.GetInst().OpenGameScene(this, m_pMe);
			
			m_pEmoticonToggleBtn.SetActive(false);
			m_pArrowUseBtn.SetActive(false);
			
			// Skip is hidden only for a first-time player: tutorial preference still 0 and scores
			// in modes 0 and 1 summing to below 1.
			if ( PlayerPrefs.GetInt("tutorial", 0) == 0 && (PlayerManager.GetInst().GetTotalScore(0)+PlayerManager.GetInst().GetTotalScore(1) < 1) )
			{
				m_pTutoSkipBtn.SetActive( false );
			}
			else
			{
				m_pTutoSkipBtn.SetActive( true );
			}
			
			m_pArrowTimer.gameObject.SetActive (false);
		}
		
		// Loading is over: the camera turns on, the backdrop goes away and the joystick visuals
		// appear.
		m_pTk2dCamera.SetActive (true);
		m_pReadyBack.SetActive(false);
		
		m_pJoystick.transform.Find("Base").gameObject.SetActive(true);
		m_pJoystick.transform.Find("Joystick").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Keeps m_iMaxArrowBoxCount boxes unlocked by unlocking random locked boxes from the pool;
	/// runs every arrow tick.
	/// </summary>
	public void ArrowBoxSetting()
	{
		// Boxes already open count toward the maximum.
		List<GameObject> kOpenBox = new List<GameObject>();
		for (int i = 0; i < m_kArrowBoxs.Count; ++i)
		{
			if (!m_kArrowBoxs[i].GetComponent<ArrowBox_obj>().GetIsLock())
			{
				kOpenBox.Add(m_kArrowBoxs[i]);
			}
		}
		
		// Draws random pool indices and unlocks one only when it is still locked and not already
		// listed; draws that hit open boxes just repeat, so the loop ends when the open count
		// reaches the maximum.
		while(kOpenBox.Count < m_iMaxArrowBoxCount)
		{
			int iRandomNum = Random.Range(0, m_kArrowBoxs.Count - 1); 
			
			if (!kOpenBox.Contains(m_kArrowBoxs[iRandomNum]) && m_kArrowBoxs[iRandomNum].GetComponent<ArrowBox_obj>().GetIsLock())
			{
				m_kArrowBoxs[iRandomNum].GetComponent<ArrowBox_obj>().SetLock(false);
				
				kOpenBox.Add(m_kArrowBoxs[iRandomNum]);
			}
		}
		
		// On the first call the boxes left locked after filling are flagged m_bFirstUsed.
		if (m_isArrowBoxFirstCheck)
		{
			m_isArrowBoxFirstCheck = false;
			for (int i = 0; i < m_kArrowBoxs.Count; ++i)
			{
				if (m_kArrowBoxs[i].GetComponent<ArrowBox_obj>().GetIsLock())
				{
					m_kArrowBoxs[i].GetComponent<ArrowBox_obj>().m_bFirstUsed = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Only waits; it delays nothing unless a caller yields on it.
	/// </summary>
	public IEnumerator DelayFunction(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
	}
	
	/// <summary>
	/// Skipping the tutorial leaves through the same path as ending a match.
	/// </summary>
	public void TutorialSkip()
	{
		ExitRoom();
	}

	/// <summary>
	/// Called once per unit that reports ready; in the tutorial two units are enough, otherwise
	/// every user must report, so with 4 users the fourth call sets m_isUnitAllReady.
	/// </summary>
	public void UnitReadyed()
	{
		int iMaxCount;
		
		if (Tutorial.GetInst().IsEnable())
		{
			iMaxCount = 2;
		}
		else 
		{
			iMaxCount = UserManager.GetInst().GetUserCount();
		}
		
		m_iReadyUserCount++;
		
		if (m_iReadyUserCount >= iMaxCount)
		{
			m_isUnitAllReady = true;
		}
	}

	/// <summary>
	/// Once per second in multiplayer, a changed device IP closes the relay socket and shows a
	/// dialog that returns to the lobby.
	/// </summary>
	public void SecondUpdate ()
	{
		if (!PlayerManager.GetInst().SingleGame) {

			m_strNowIp = SubUtil.GetDeviceIp ();

			if (!m_strNowIp.Equals (m_strOldIp)) {
				// Baseline is updated first so the dialog is raised once per change, showing the
				// old and new address above the message.
				m_strOldIp = SubUtil.GetDeviceIp ();

				RelayServer.GetInst ().CloseSocket ();

				OpenOkPanel (m_strOldIp + "\n" + m_strNowIp + "\n" + LanguageManager.GetInst ().GetText ("SOCKET_CONNECT_EXCEPTION"), OkPanel.OKPANELSTATE.LOBBYGO);
			}
		}

	}

	/// <summary>
	/// Per-frame input, the one-second IP check, mode-specific loading and tick pacing, and relay
	/// error handling.
	/// </summary>
	void Update ()
	{
		// Escape goes to the top-most open dialog: OK panel first, then OK/Cancel (cancelled),
		// then the result panel unless its loading indicator is shown.
		if ( Input.GetKeyDown(KeyCode.Escape) )
		{
			if ( m_pOkPanel.activeSelf )
			{
				m_pOkPanel.GetComponent<OkPanel>().OkBtn();
			}
			else if ( m_pOkCancelPanel.activeSelf )
			{
				m_pOkCancelPanel.GetComponent<OkCancelPanel>().CancelBtn();
			}
			else if ( m_pResultPanel.gameObject.activeSelf )
			{
				if ( !m_pResultPanel.transform.Find("loading").gameObject.activeSelf )
				{
					// On the result panel Escape exits when the match is over, otherwise it only
					// hides the panel like the OK button.
					if ( m_isGameOver == true )
					{
						ExitBtn();
					}
					else
					{
						ResultOkBtn();
					}
				}
			}
		}
		
		m_fSecTime += Time.deltaTime;

		// Resets to 0 rather than subtracting, so leftover time above one second is dropped.
		if ( m_fSecTime >= 1 ) {
			SecondUpdate ();
			m_fSecTime = 0;
		}

		// Keys 1 to 4 map to selector slots 0 to 3; if several are pressed in the same frame the
		// highest one wins.
		int iKeyCode = -1;
		if(Input.GetKeyDown(KeyCode.Alpha1)) { iKeyCode = 0; }
		if(Input.GetKeyDown(KeyCode.Alpha2)) { iKeyCode = 1; }
		if(Input.GetKeyDown(KeyCode.Alpha3)) { iKeyCode = 2; }
		if(Input.GetKeyDown(KeyCode.Alpha4)) { iKeyCode = 3; }

		// Ignored in arrow mode, where the selector slots are not set up, and for disabled slot
		// buttons.
		if( iKeyCode != -1 && UserManager.GetInst().m_iGameMode != (int)UserManager.GameMode.ARROW && m_pTaggerSelector[iKeyCode].GetComponent<UIButton>().isEnabled )
		{
			OnTaggerSelectorBtn( m_pTaggerSelector[iKeyCode].gameObject );
		}

		// The tutorial calls GameSettingEnd once units are ready and then only runs the Tutorial
		// update; the return skips the relay error check below.
		if ( Tutorial.GetInst().IsEnable() )
		{
			if ( m_isLoadCheck == false )
			{
				if ( m_isUnitAllReady == true ) 
				{
					m_isLoadCheck = true;
					GameSettingEnd();
				}
			}
			else 
			{
				Tutorial.GetInst().Update();
			}
			return;
		}
		else if ( PlayerManager.GetInst().SingleGame ) 
		{
			if ( m_isLoadCheck == false )
			{
				if ( m_isUnitAllReady == true ) 
				{
					m_isLoadCheck = true;
					GameSettingEnd();
				}
			}
			else 
			{
				// In single play SingleShare stands in for the network and runs about every 0.1
				// seconds, the step GameUpdateData assumes.
				m_fSingleTimer += Time.deltaTime;
				if ( m_fSingleTimer >= 0.1 ) 
				{
					SingleShare();
					m_fSingleTimer = 0;
				}
			}
		}
		else 
		{
			// Multiplayer reports loading complete once; GameSettingEnd is not called here.
			if ( m_isLoadCheck == false )
			{
				if ( m_isUnitAllReady == true ) 
				{
					m_isLoadCheck = true;
					RelayServer.GetInst().SendLoadCompletePacket();
				}
			}
			
			#region Share
			// After share packets are enabled, the local unit sends its mode's share data each
			// SHARE_PACKET_SEND_TIME; the cast must match the subclass chosen in UnitSetting.
			if (RelayServer.GetInst().m_isSharePacketStart)
			{
				m_fShareTimer += Time.deltaTime;

				if (m_fShareTimer >= Globals.SHARE_PACKET_SEND_TIME)
				{
					if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK )
					{
						((HSUnit)m_pMe).SendHideAndSickShareData();
					}
					else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
					{
						((HTUnit)m_pMe).SendHideAndSickShareData();
					}
					else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.ARROW )
					{
						((AUnit)m_pMe).SendArrowShareData();
					}
					
					m_fShareTimer = 0;
				}
			}
			#endregion
			
			// The relay client is updated every frame in multiplayer.
			RelayServer.GetInst().Update();
		}

		// The flag is cleared before starting CheckDisconnected so each reported error opens only
		// one dialog.
		if ( m_isRelayServerError ) 
		{
			m_isRelayServerError = false;
			StartCoroutine( CheckDisconnected() );
		}
	}
	
	/// <summary>
	/// Draws the first tagger's selector slot and records hidden-condition values for particular
	/// character line-ups in the room.
	/// </summary>
	public void FirstHiddenConditionCheck ()
	{
		// Slot index drawn from Random.Range(0, 3).
		m_iWillBeTagger = Random.Range(0, 3);
		
		List<int> m_kCharIds = new List<int>();
		// Walks all room slots and skips empty ones, collecting each present user's character id.
		for (int i = 0; i < Globals.MAX_ROOM_USER; i++)
		{
			if (UserManager.GetInst().GetUser(i) == null)
			{
				continue;
			}
			m_kCharIds.Add(UserManager.GetInst().GetUser(i).m_pCharInfo.GetChar().GetId());
		}
		
		// When all three listed character ids are present, hidden condition 5 is set to 3; the
		// next two checks work the same for conditions 11 and 12.
		if (m_kCharIds.Contains(104) && m_kCharIds.Contains(205) && m_kCharIds.Contains(140))
		{
			HiddenConditionManager.GetInst().SetValue(5, 3);	
		}
		
		if (m_kCharIds.Contains(169) && m_kCharIds.Contains(174) && m_kCharIds.Contains(175))
		{
			HiddenConditionManager.GetInst().SetValue(11, 3);
		}
		
		if (m_kCharIds.Contains(126) && m_kCharIds.Contains(140) && m_kCharIds.Contains(170))
		{
			HiddenConditionManager.GetInst().SetValue(12, 3);
		}
	}
	
	/// <summary>
	/// Resets the relay's ping value to 60, its ping count to 0 and marks this as the first connect
	/// before connecting.
	/// </summary>
	public void RelayServerConnect ()
	{
		RelayServer.GetInst().m_fPingValue = 60;
		RelayServer.GetInst().m_iPingCheckCount = 0;
		RelayServer.GetInst().m_isFirstConnect = true;
		RelayServer.GetInst().Connect();
	}
	
	/// <summary>
	/// Single-play tick: feeds the local unit's own input through the same RecvNetPos path used for
	/// received packets, then runs GameUpdateData.
	/// </summary>
	public void SingleShare()
	{
		// Resetting the local counter keeps the local unit from ever being treated as a silent
		// user.
		m_kUserDisconnectCount[UserManager.GetInst().m_pMe.m_strUniqueId] = 0;

		// Seek modes pass the start position, the joystick vector, whether the skill button is
		// held, the item and emoticon state and the chosen selector slot, with 100 as the last
		// argument where network play passes the user's m_dUsersDdt value.
		if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK )
		{
			((HSUnit)m_pMe).RecvNetPos(m_pMe.m_iPacketIndex, new Vector3(m_pMe.m_kStartSinglePos.x, m_pMe.m_kStartSinglePos.y), new Vector3(m_pMe.m_kNetJoyStickVec.x, m_pMe.m_kNetJoyStickVec.y), ( m_pNormalSkillBtn.GetComponent<UIButton>().state == UIButtonColor.State.Pressed ? true : false ), m_pMe.m_bItemUsePress, (int)m_pMe.m_iUseEmoticon, ((HSUnit)m_pMe).m_iTaggerSelectorIndex, 100);	
		}
		else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
		{
			((HTUnit)m_pMe).RecvNetPos(m_pMe.m_iPacketIndex, new Vector3(m_pMe.m_kStartSinglePos.x, m_pMe.m_kStartSinglePos.y), new Vector3(m_pMe.m_kNetJoyStickVec.x, m_pMe.m_kNetJoyStickVec.y), ( m_pNormalSkillBtn.GetComponent<UIButton>().state == UIButtonColor.State.Pressed ? true : false ), m_pMe.m_bItemUsePress, (int)m_pMe.m_iUseEmoticon, ((HTUnit)m_pMe).m_iTaggerSelectorIndex, 100);	
		}
		else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.ARROW )
		{
			// Arrow mode sends the respawn position while a respawn is in progress, otherwise the
			// start position, plus the last joystick vector and the arrow button state.
			Vector2 vTmp;
			if ( ((AUnit)m_pMe).m_isResponeStart == true )
				vTmp = ((AUnit)m_pMe).m_vResponePos;
			else 
			{
				vTmp.x = m_pMe.m_kStartSinglePos.x;
				vTmp.y = m_pMe.m_kStartSinglePos.y;
			}
				
			
			((AUnit)m_pMe).RecvNetPos(m_pMe.m_iPacketIndex, new Vector3(vTmp.x, vTmp.y), new Vector3(m_pMe.m_kNetJoyStickVec.x, m_pMe.m_kNetJoyStickVec.y), new Vector3(m_pMe.m_kNetLastJoyStickVec.x, m_pMe.m_kNetLastJoyStickVec.y), ((AUnit)m_pMe).m_isResponeStart, ((AUnit)m_pMe).m_bTaggerChangeUse, ((AUnit)m_pMe).m_bArrowUsePress, m_pArrowUseBtn.GetComponent<game_arrowUseBtn>().m_isMoveArrow, m_pArrowUseBtn.GetComponent<game_arrowUseBtn>().m_isStopArrow, m_pMe.m_bItemUsePress, (int)m_pMe.m_iUseEmoticon, 100);	
		}
		
		// With no network the local connection icon is set straight to full.
		m_kNetStateMap[UserManager.GetInst().m_pMe.m_strUniqueId].GetComponent<UISprite>().spriteName = "game_network_full";
		
		GameUpdateData();
	}
	
	/// <summary>
	/// Steps every AI user's unit by 0.1 seconds; the cast must match the mode's Com subclass.
	/// </summary>
	public void ComShare()
	{
		for ( int i = 0 ; i < UserManager.GetInst().GetUserCount(); i++ )
		{
			User user = UserManager.GetInst().GetUser(i);

			if ( user.m_isCom )
			{
				if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK )
				{
					((HSComUnit)user.m_pUnit).AIRecvNetPos(0.1f);	
				}
				else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
				{
					((HTComUnit)user.m_pUnit).AIRecvNetPos(0.1f);	
				}
				else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.ARROW )
				{
					((AComUnit)user.m_pUnit).AIRecvNetPos(0.1f);	
				}
			}
		}
	}
	
	
	/// <summary>
	/// Decodes one share packet: a 2-byte length N read with BitConverter (host byte order), N
	/// bytes of UTF-8 JSON mapping each user id to an integer, then fixed-size per-player blocks;
	/// with N = 20 the JSON spans bytes 2 to 21 and blocks start at byte 22.
	/// </summary>
	public void UserShareData(byte[] shareData) 
	{
		byte[] jsonSizeData = new byte[2];
		System.Array.Copy(shareData, 0, jsonSizeData, 0, 2);
		int jsonSize = BitConverter.ToUInt16(jsonSizeData, 0);
		byte[] jsonData = new byte[jsonSize];
		System.Array.Copy(shareData, 2, jsonData, 0, jsonSize);
		
		string jsonString = Encoding.UTF8.GetString(jsonData, 0, jsonData.Length);
		ChemiJson.JsonTextParser pJsonParser = new ChemiJson.JsonTextParser();
		ChemiJson.JsonObjectCollection json = (ChemiJson.JsonObjectCollection)pJsonParser.Parse( jsonString );
		
		// The map is rebuilt from each packet, so only users named in this header get their blocks
		// applied.
		m_dUsersDdt.Clear();
		
		for (int i = 0; i < json.Count; i++ )
		{
			// Each JSON value is turned to a string and parsed as an int; a non-integer value
			// makes int.Parse throw.
			m_dUsersDdt.Add(json[i].Name, int.Parse(json[i].GetValue().ToString()));
		}
		
		// Moves the block bytes to the front and resizes the array so the share methods read
		// blocks from offset 0.
		int copyLength = shareData.Length - (2+jsonSize);
		Array.Copy(shareData, (2+jsonSize), shareData, 0, copyLength);
		
		shareData = (byte[])SubUtil.ResizeArray(shareData, copyLength);
		
		// Both seek modes use 34-byte blocks; arrow mode uses 42-byte blocks.
		if (UserManager.GetInst().m_iGameMode != (int)UserManager.GameMode.ARROW)
		{
			HideAndSickShare(shareData);
		}
		else
		{
			ArrowShare(shareData);
		}
		
		// A simulation tick follows every received packet.
		GameUpdateData();
	}
	
	/// <summary>
	/// Sets a user's connection icon from their m_dUsersDdt value: up to 200 is full, 201 to 300
	/// half, above 300 low; units that are out show full. The id must be in m_dUsersDdt, which
	/// callers check first.
	/// </summary>
	public void NetWorkStateCheck(Unit pCharScript)
	{
		if (!pCharScript.m_isGameOver)
		{
			if (m_dUsersDdt[pCharScript.m_pUser.m_strUniqueId] <= 200)
			{
				m_kNetStateMap[pCharScript.m_pUser.m_strUniqueId].GetComponent<UISprite>().spriteName = "game_network_full";
			}
			else if (m_dUsersDdt[pCharScript.m_pUser.m_strUniqueId] <= 300)
			{
				m_kNetStateMap[pCharScript.m_pUser.m_strUniqueId].GetComponent<UISprite>().spriteName = "game_network_half";
			}
			else
			{
				m_kNetStateMap[pCharScript.m_pUser.m_strUniqueId].GetComponent<UISprite>().spriteName = "game_network_low";
			}
		}
		else
		{			
			m_kNetStateMap[pCharScript.m_pUser.m_strUniqueId].GetComponent<UISprite>().spriteName = "game_network_full";
		}
	}
	
	/// <summary>
	/// Applies 42-byte arrow blocks: id int32, packet number uint32, five bools (tagger change,
	/// item, arrow, move arrow, stop arrow), emoticon int32, respawn bool, position x/y, joystick
	/// x/y and last joystick x/y as floats.
	/// </summary>
	public void ArrowShare(byte[] shareData)
	{
		int iUnitSize = 42;
		// Integer division drops a trailing partial block, so 90 bytes give 2 blocks.
		int iPlayerCount = shareData.Length / iUnitSize;
		
		for(int i = 1; i <= iPlayerCount; i++ )
		{
			byte[] RecvData = new byte[iUnitSize];
			// Each pass reads the block at the front of the buffer; the buffer is shifted after
			// every pass.
			Array.Copy(shareData, 0, RecvData, 0, iUnitSize);
			
			int index = 0;
			byte[] srl = new byte[4];
			Array.Copy(RecvData, index, srl, 0, srl.Length);
			// The id is read as an int and turned to decimal text to match the string keys of the
			// unit maps.
			string strSrl = "" + (BitConverter.ToInt32(srl, 0));
			index += srl.Length;

			// Blocks for users not named in this packet's header are still consumed but not
			// applied.
			if (m_dUsersDdt.ContainsKey(strSrl))
			{
				byte[] pNumData = new byte[4];
				Array.Copy(RecvData, index, pNumData, 0, pNumData.Length);
				uint pNum = BitConverter.ToUInt32(pNumData, 0);
				index += pNumData.Length;
				
				byte[] pChangeUseData = new byte[1];
				Array.Copy(RecvData, index, pChangeUseData, 0, pChangeUseData.Length);
				bool pChangeUse = BitConverter.ToBoolean(pChangeUseData, 0);
				index += pChangeUseData.Length;

				byte[] pItemUseData = new byte[1];
				Array.Copy(RecvData, index, pItemUseData, 0, pItemUseData.Length);
				bool pItemUse = BitConverter.ToBoolean(pItemUseData, 0);
				index += pItemUseData.Length;

				byte[] pArrowUseData = new byte[1];
				Array.Copy(RecvData, index, pArrowUseData, 0, pArrowUseData.Length);
				bool pArrowUse = BitConverter.ToBoolean(pArrowUseData, 0);
				index += pArrowUseData.Length;
				
				byte[] pMoveArrowData = new byte[1];
				Array.Copy(RecvData, index, pMoveArrowData, 0, pMoveArrowData.Length);
				bool pMoveArrow = BitConverter.ToBoolean(pMoveArrowData, 0);
				index += pMoveArrowData.Length;

				byte[] pStopArrowData = new byte[1];
				Array.Copy(RecvData, index, pStopArrowData, 0, pStopArrowData.Length);
				bool pStopArrow = BitConverter.ToBoolean(pStopArrowData, 0);
				index += pStopArrowData.Length;
				
				byte[] pEmoticonData = new byte[4];
				Array.Copy(RecvData, index, pEmoticonData, 0, pEmoticonData.Length);
				int pEmoticon = BitConverter.ToInt32(pEmoticonData, 0);
				index += pEmoticonData.Length;

				byte[] pNetExistData = new byte[1];
				Array.Copy(RecvData, index, pNetExistData, 0, pNetExistData.Length);
				bool pNetExist = BitConverter.ToBoolean(pNetExistData, 0);
				index += pNetExistData.Length;

				byte[] pPosXData = new byte[4];
				Array.Copy(RecvData, index, pPosXData, 0, pPosXData.Length);
				float pPosX = BitConverter.ToSingle(pPosXData, 0);
				index += pPosXData.Length;
				
				byte[] pPosYData = new byte[4];
				Array.Copy(RecvData, index, pPosYData, 0, pPosYData.Length);
				float pPosY = BitConverter.ToSingle(pPosYData, 0);
				index += pPosYData.Length;
				
				byte[] pJoyStickVecXData = new byte[4];
				Array.Copy(RecvData, index, pJoyStickVecXData, 0, pJoyStickVecXData.Length);
				float pJoyStickVecX = BitConverter.ToSingle(pJoyStickVecXData, 0);
				index += pJoyStickVecXData.Length;
				
				byte[] pJoyStickVecYData = new byte[4];
				Array.Copy(RecvData, index, pJoyStickVecYData, 0, pJoyStickVecYData.Length);
				float pJoyStickVecY = BitConverter.ToSingle(pJoyStickVecYData, 0);
				index += pJoyStickVecYData.Length;
				
				byte[] pLastJoyStickVecXData = new byte[4];
				Array.Copy(RecvData, index, pLastJoyStickVecXData, 0, pLastJoyStickVecXData.Length);
				float pLastJoyStickVecX = BitConverter.ToSingle(pLastJoyStickVecXData, 0);
				index += pLastJoyStickVecXData.Length;
				
				byte[] pLastJoyStickVecYData = new byte[4];
				Array.Copy(RecvData, index, pLastJoyStickVecYData, 0, pLastJoyStickVecYData.Length);
				float pLastJoyStickVecY = BitConverter.ToSingle(pLastJoyStickVecYData, 0);

				// Receiving a block marks the user as heard from this tick.
				m_kUserDisconnectCount[strSrl] = 0;

				((AUnit)m_dUnitList[strSrl]).RecvNetPos(pNum, new Vector3(pPosX, pPosY), new Vector3(pJoyStickVecX, pJoyStickVecY), new Vector3(pLastJoyStickVecX, pLastJoyStickVecY), pNetExist, pChangeUse, pArrowUse, pMoveArrow, pStopArrow, pItemUse, pEmoticon, m_dUsersDdt[strSrl]);
				
				NetWorkStateCheck(m_dUnitList[strSrl]);
			}
			
			// Drops the consumed block from the front by shifting and resizing, whether or not it
			// was applied.
			int copyLength = shareData.Length - iUnitSize;
			Array.Copy(shareData, iUnitSize, shareData, 0, copyLength);
			
			shareData = (byte[])SubUtil.ResizeArray(shareData, copyLength);
		}
	}
	
	/// <summary>
	/// Applies 34-byte seek blocks: id int32, packet number uint32, skill bool, item bool, emoticon
	/// int32, selector slot int32, then position x/y and joystick x/y as floats.
	/// </summary>
	public void HideAndSickShare(byte[] shareData)
	{
		// 4 + 4 + 1 + 1 + 4 + 4 + four 4-byte floats adds up to 34.
		int iUnitSize = 34;
		int iPlayerCount = shareData.Length / iUnitSize;
		
		for(int i = 1; i <= iPlayerCount; i++ )
		{
			byte[] RecvData = new byte[iUnitSize];
			Array.Copy(shareData, 0, RecvData, 0, iUnitSize);
			
			int index = 0;
			byte[] srl = new byte[4];
			Array.Copy(RecvData, index, srl, 0, srl.Length);
			string strSrl = "" + (BitConverter.ToInt32(srl, 0));
			index += srl.Length;

			if (m_dUsersDdt.ContainsKey(strSrl))
			{
				byte[] pNumData = new byte[4];
				Array.Copy(RecvData, index, pNumData, 0, pNumData.Length);
				uint pNum = BitConverter.ToUInt32(pNumData, 0);
				index += pNumData.Length;
				
				byte[] pSkillUseData = new byte[1];
				Array.Copy(RecvData, index, pSkillUseData, 0, pSkillUseData.Length);
				bool pSkillUse = BitConverter.ToBoolean(pSkillUseData, 0);
				index += pSkillUseData.Length;
				
				byte[] pItemUseData = new byte[1];
				Array.Copy(RecvData, index, pItemUseData, 0, pItemUseData.Length);
				bool pItemUse = BitConverter.ToBoolean(pItemUseData, 0);
				index += pItemUseData.Length;
				
				byte[] pEmoticonData = new byte[4];
				Array.Copy(RecvData, index, pEmoticonData, 0, pEmoticonData.Length);
				int pEmoticon = BitConverter.ToInt32(pEmoticonData, 0);
				index += pEmoticonData.Length;

				byte[] pTaggerSelectorIndexData = new byte[4];
				Array.Copy(RecvData, index, pTaggerSelectorIndexData, 0, pTaggerSelectorIndexData.Length);
				int pTaggerSelectorIndex = BitConverter.ToInt32(pTaggerSelectorIndexData, 0);
				index += pTaggerSelectorIndexData.Length;
				
				byte[] pPosXData = new byte[4];
				Array.Copy(RecvData, index, pPosXData, 0, pPosXData.Length);
				float pPosX = BitConverter.ToSingle(pPosXData, 0);
				index += pPosXData.Length;
				
				byte[] pPosYData = new byte[4];
				Array.Copy(RecvData, index, pPosYData, 0, pPosYData.Length);
				float pPosY = BitConverter.ToSingle(pPosYData, 0);
				index += pPosYData.Length;
				
				byte[] pJoyStickVecXData = new byte[4];
				Array.Copy(RecvData, index, pJoyStickVecXData, 0, pJoyStickVecXData.Length);
				float pJoyStickVecX = BitConverter.ToSingle(pJoyStickVecXData, 0);
				index += pJoyStickVecXData.Length;
				
				byte[] pJoyStickVecYData = new byte[4];
				Array.Copy(RecvData, index, pJoyStickVecYData, 0, pJoyStickVecYData.Length);
				float pJoyStickVecY = BitConverter.ToSingle(pJoyStickVecYData, 0);

				m_kUserDisconnectCount[strSrl] = 0;
				
				// The cast picks the seek or team subclass to match the mode; in any other mode
				// the block is read but not applied.
				if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK )
				{
					((HSUnit)m_dUnitList[strSrl]).RecvNetPos(pNum, new Vector3(pPosX, pPosY), new Vector3(pJoyStickVecX, pJoyStickVecY), pSkillUse, pItemUse, pEmoticon, pTaggerSelectorIndex, m_dUsersDdt[strSrl]);
				}
				else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
				{
					((HTUnit)m_dUnitList[strSrl]).RecvNetPos(pNum, new Vector3(pPosX, pPosY), new Vector3(pJoyStickVecX, pJoyStickVecY), pSkillUse, pItemUse, pEmoticon, pTaggerSelectorIndex, m_dUsersDdt[strSrl]);
				}
				
				NetWorkStateCheck(m_dUnitList[strSrl]);
			}
			
			int copyLength = shareData.Length - iUnitSize;
			Array.Copy(shareData, iUnitSize, shareData, 0, copyLength);
			
			shareData = (byte[])SubUtil.ResizeArray(shareData, copyLength);
		}
	}

	/// <summary>
	/// One 0.1-second simulation step for every mode; the order is AI, units, map objects, buffs,
	/// buff events, then mode rules.
	/// </summary>
	public void GameUpdateData ()
	{
		ComShare ();

		for ( int i = 0; i < m_kUnitList.Count; i++ ) 
		{
			// In the tutorial only the first two units are stepped.
			if ( Tutorial.GetInst().IsEnable() && (i > 1) ) 
			{
				break;
			}
			
			m_kUnitList [i].TimeStamp (0.1f);
			// Counter rises each tick and is reset when a block arrives; more than 10 ticks, about
			// a second of silence, gives a remote human unit an idle animation update.
			m_kUserDisconnectCount[m_kUnitList[i].m_pUser.m_strUniqueId]++;

			if ( (m_kUnitList[i].m_pUser.m_isCom == false) && (m_kUserDisconnectCount[m_kUnitList[i].m_pUser.m_strUniqueId] > 10) && (m_kUnitList[i] != m_pMe) )
			{
				m_kUnitList[i].AnimationUpdate( Vector3.zero );
			}
		}

		MapObjectTimeStamp (0.1f);

		// All buffs are updated in one pass before any buff events run in a second pass.
		for ( int i = 0; i < UserManager.GetInst().GetUserCount(); ++i )
		{
			Unit pUnit = UserManager.GetInst().GetUser(i).m_pUnit;
			
			if (pUnit)
			{
				pUnit.UpdateBuffs(0.1f);
			}
		}
		
		for ( int i = 0; i < UserManager.GetInst().GetUserCount(); ++i )
		{
			Unit pUnit = UserManager.GetInst().GetUser(i).m_pUnit;
			
			if (pUnit)
			{
				pUnit.UpdateAllBuffEvent(0.1f);
			}
		}
		
		if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK || UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
		{
			for ( int i = 0; i < UserManager.GetInst().GetUserCount(); i++ ) 
			{
				Unit pUnit = UserManager.GetInst().GetUser(i).m_pUnit;
				
				// A unit flagged by GameOver triggers a tagger change; it is a forced change only
				// when that unit is out while still the tagger.
				if ( pUnit.m_isOnChangeNotMe )
				{
					pUnit.m_isOnChangeNotMe = false;
					
					if ( pUnit.m_isGameOver && pUnit.IsTagger() )
					{
						m_isChangeTaggerMust = true;
					}
					else
					{
						m_isChangeTaggerMust = false;
					}
					
					ChangeTagger( pUnit, true );
				}
			}
			
			// Users reported as gone are given a large HP loss and flagged as net-out so CheckHP
			// puts them out; a gone tagger forces a tagger change.
			for (int i = 0; i < UserManager.GetInst().GetNetOutUserCount(); ++i)
			{
				Unit pUnit = UserManager.GetInst().GetOutedUser();
				if (pUnit != null)
				{
					pUnit.OffsetHp(-999999);
					pUnit.m_isNetOutUser = true;
					pUnit.CheckHP();
					pUnit.AnimationUpdate( Vector3.zero );
					if ( pUnit.m_isOnChangeNotMe )
					{
						pUnit.m_isOnChangeNotMe = false;
						m_isChangeTaggerMust = true;
						ChangeTagger( pUnit, true );
					}
				}
			}
			
			// Each current tagger runs its tagger checks after any role change above.
			for ( int i = 0; i < UserManager.GetInst().GetUserCount(); i++ ) 
			{
				Unit pUnit = UserManager.GetInst().GetUser(i).m_pUnit;
				
				if ( pUnit.m_isTagger )
				{
					pUnit.TaggerCheck();
				}
			}

			HideTimeStamp( 0.1f );
		}
		else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.ARROW )
		{
			// Arrow mode puts gone users out the same way but has no tagger handoff here.
			for (int i = 0; i < UserManager.GetInst().GetNetOutUserCount(); ++i)
			{
				Unit pUnit = UserManager.GetInst().GetOutedUser();
				if (pUnit != null)
				{
					pUnit.OffsetHp(-999999);
					pUnit.m_isNetOutUser = true;
					pUnit.CheckHP();
					pUnit.AnimationUpdate( Vector3.zero );
				}
			}
			
			// Arrow boxes are topped up to the maximum every tick.
			ArrowBoxSetting();
			
			// All arrows move before any respawn is processed; both casts need every unit to be an
			// arrow subclass.
			foreach ( Unit pUnit in m_kUnitList )
			{
				((AUnit)pUnit).UpdateArrows(0.1f);
			}

			foreach ( Unit pUnit in m_kUnitList )
			{
				((AUnit)pUnit).UpdateRespone(0.1f);
			}

			ArrowTimeStamp( 0.1f );
		}
	}
	
	/// <summary>
	/// Turns a selector button into a slot index for the local unit; only the first choice sticks
	/// while the unit's index is still -1, and the index then travels in the unit's share data.
	/// </summary>
	public void OnTaggerSelectorBtn ( GameObject pSelector )
	{
		int iSelectIndex = -1;
		for ( int i=0; i<4; ++i )
		{
			if ( pSelector == m_pTaggerSelector[i].gameObject )
			{
				iSelectIndex = i;
				break;
			}
		}
		
		if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK )
		{
			if ( iSelectIndex != -1 && ((HSUnit)m_pMe).m_iTaggerSelectorIndex == -1 )
			{
				((HSUnit)m_pMe).m_iTaggerSelectorIndex = iSelectIndex;
			}
		}
		else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
		{
			if ( iSelectIndex != -1 && ((HTUnit)m_pMe).m_iTaggerSelectorIndex == -1 )
			{
				((HTUnit)m_pMe).m_iTaggerSelectorIndex = iSelectIndex;
			}
		}
	}
	
	/// <summary>
	/// Applies a slot claim by user strId to slot iIndex, resolving clashes by sending the later
	/// claimant back to -1.
	/// </summary>
	public void SelectorData( string strId, int iIndex )
	{
		// Local claim on a free, still enabled slot: mark it as mine, lock all four buttons and
		// enable the joystick.
		if ( UserManager.GetInst().m_pMe.m_strUniqueId == strId )
		{
			if ( m_pTaggerSelector[iIndex].State == game_taggerSelector.SelectState.NONE )
			{
				if(m_pTaggerSelector[iIndex].GetComponent<UIButton>().enabled)
				{
					m_pTaggerSelector[iIndex].SelectedByMe( m_pMe );
					
					for ( int i=0; i<4; ++i )
					{
						m_pTaggerSelector[i].GetComponent<UIButton>().enabled = false;
					}
	
					m_pJoystick.enabled = true;
				}
			}
			else if ( m_pTaggerSelector[iIndex].m_pSelectedUnit.m_pUser.m_strUniqueId != strId )
			{
				if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK )
				{
					HSUnit pUnit = (HSUnit)UserManager.GetInst().GetUserBySrl(Int32.Parse(strId)).m_pUnit;
					pUnit.m_iTaggerSelectorIndex = -1;
				}
				else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
				{
					HTUnit pUnit = (HTUnit)UserManager.GetInst().GetUserBySrl(Int32.Parse(strId)).m_pUnit;
					pUnit.m_iTaggerSelectorIndex = -1;
				}
			}
		}
		else
		{
			// Remote claim on a free slot marks it for that user and disables only that slot's
			// button.
			if ( m_pTaggerSelector[iIndex].State == game_taggerSelector.SelectState.NONE )
			{
				m_pTaggerSelector[iIndex].SelectedByOther( UserManager.GetInst().GetUserBySrl(Int32.Parse( strId )).m_pUnit );
				m_pTaggerSelector[iIndex].GetComponent<UIButton>().enabled = false;
			}
			else if ( m_pTaggerSelector[iIndex].m_pSelectedUnit.m_pUser.m_strUniqueId != strId )
			{
				if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK )
				{
					HSUnit pUnit = (HSUnit)UserManager.GetInst().GetUserBySrl(Int32.Parse(strId)).m_pUnit;
					pUnit.m_iTaggerSelectorIndex = -1;
				}
				else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
				{
					HTUnit pUnit = (HTUnit)UserManager.GetInst().GetUserBySrl(Int32.Parse(strId)).m_pUnit;
					pUnit.m_iTaggerSelectorIndex = -1;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Arrow countdown and match timer, advanced by at most one step per call: 3, 2, 1, then GO
	/// with the start request and skill bonuses, then one match second per step.
	/// </summary>
	private void ArrowTimeStamp( float fDeldu )
	{
		// Resetting to 0 after a step drops leftover time, so with 0.1 ticks a step comes about
		// every ten ticks.
		m_fStartDeldu += fDeldu;
		
		if ( m_fStartDeldu >= 1 )
		{
			// 시작 카운트에는 카운팅 수행
			if ( m_iStartCount > 0 )
			{
				m_pStartCountSpr.spriteName = "game_count" + (m_iStartCount).ToString();
			}
			// 시작 카운트가 끝났으면 초기값 0으로 설정 및 수행
			else if ( m_iStartCount == 0 )
			{
				WebReqeustStart();
				
				m_pStartCountSpr.spriteName = "game_countgo";
				SoundManager.Instance.PlayShot("snd_gogogo");

				// Start-of-match skills raise SP gain, SP max and HP max by the skill value, or
				// grant a random item; an HP max bonus of 20 on 100 refills to 120.
				if ( !m_isFirstSkilCheck )
				{
					for ( int i=0; i<m_kUnitList.Count; ++i )
					{
						int iSkillID;
				
						if ( SkillManager.GetInst().SkillCheck( m_kUnitList[i], Skill.SkillType.START_SP_INCREASE_UP, out iSkillID ) ) 
						{
							m_kUnitList[i].m_fSpIncrease += SkillManager.GetInst().GetSkill(iSkillID).GetValue();
						}
						if ( SkillManager.GetInst().SkillCheck( m_kUnitList[i], Skill.SkillType.START_SP_MAX_UP, out iSkillID ) ) 
						{
							m_kUnitList[i].m_fSpMax += SkillManager.GetInst().GetSkill(iSkillID).GetValue();
						}
						if ( SkillManager.GetInst().SkillCheck( m_kUnitList[i], Skill.SkillType.START_HP_MAX_UP, out iSkillID ) ) 
						{
							m_kUnitList[i].m_fHpMax += SkillManager.GetInst().GetSkill(iSkillID).GetValue();
							m_kUnitList[i].HpMaxFill();
						}
						if ( SkillManager.GetInst().SkillCheck( m_kUnitList[i], Skill.SkillType.START_RANDOM_ITEM_GET, out iSkillID ) ) 
						{
							// Random active items are drawn until the Buff reports it holds one;
							// the loop does not end if no draw succeeds.
							Buff Tmp = new Buff( m_kUnitList[i], ItemManager.GetInst().RandomGetItem(ItemBox_obj.ItemBoxType.Active) );
		
							while( Tmp.m_isHave == false )
							{
								Tmp = new Buff( m_kUnitList[i], ItemManager.GetInst().RandomGetItem(ItemBox_obj.ItemBoxType.Active) );
							}
		
							m_kUnitList[i].EatItem(Tmp);
						}
					}
					
					m_isFirstSkilCheck = true;
				}
			}
			// 시작 카운트가 끝난 후 수행 ( 시간초과 표시 )
			else
			{
				m_pStartCountSpr.gameObject.SetActive( false );
				
				if (m_iArrowModeTime >= 0)
				{
					// At 10 seconds or less the timer turns red and, unless sound is muted, a
					// looping warning starts once; TimeOverGameOver stops it.
					if (m_iArrowModeTime <= 10 && !m_isArrowTimesUp)
					{
						m_isArrowTimesUp = true;
						m_pArrowTimer.color = new Color(1, 0.2f, 0.2f);
						if (PlayerPrefs.GetInt("muteSound", 0) == 0) 
						{
							SoundManager.Instance.Play("snd_arrow_timeup", 2, true);
						}
					}
					m_pArrowTimer.text = SubUtil.GetTimeStringMin(m_iArrowModeTime);
					// The timer shows 0 and drops to -1; the next step then ends the match through
					// TimeOverGameOver if it is not already over.
					m_iArrowModeTime--;
				}
				else if( !m_isGameOver )
				{
					TimeOverGameOver();
				}
			}
			
			// The count keeps falling below zero, which keeps later steps in the timer branch.
			m_iStartCount--;
			m_fStartDeldu = 0;
			m_pStartCountSpr.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// Seek countdown over whole seconds, plus the notice timeout; the count runs from 8 in normal
	/// play and from 3 in the tutorial.
	/// </summary>
	private void HideTimeStamp( float fDeldu )
	{
		m_fStartDeldu += fDeldu;
		
		bool bTimeStampFalg = false;
		// A loop, so a step spanning several seconds lowers the count several times but the
		// actions below run only for the final value.
		while ( m_fStartDeldu >= 1 )
		{
			m_fStartDeldu--;
			m_iStartCount--;
			
			bTimeStampFalg = true;
		}

		////////////////////////////////////////////////////////////
		if ( bTimeStampFalg && m_iStartCount >= -1 )
		{
			if ( Tutorial.GetInst().IsEnable() ) 
			{
				if ( m_iStartCount > 0 ) 
				{
					m_pStartCountSpr.spriteName = "game_count" + (m_iStartCount).ToString();
				}
				else if ( m_iStartCount == 0 )
				{
					m_pStartCountSpr.spriteName = "game_countgo";
					SoundManager.Instance.PlayShot("snd_gogogo");
				}
				else
				{
					// Tutorial end of count: the count sprite is removed, the local unit is made
					// tagger and input is enabled.
					Destroy( m_pStartCountSpr.gameObject );
					RandomPickTagger();
					
					m_pJoystick.enabled = true;
				}
				m_pStartCountSpr.MakePixelPerfect();
			}
			else
			{
				// At 7 every selector starts its selection state.
				if ( m_iStartCount == 7) 
				{
					for ( int i=0; i<4; ++i ) 
					{
						m_pTaggerSelector[i].SelectStart();
					}
				}
				
				// 시작 카운트에는 스프라이트가 표시되지 않음
				if ( m_iStartCount > 3 )
				{
					m_pTaggerSelectNotice.transform.GetChild(0).GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SELECT_TAGGER_SECONDS", (m_iStartCount - 3).ToString () );
				}
				else if ( m_iStartCount == 3 )
				{
					for ( int i=0; i<4; ++i ) 
					{
						m_pTaggerSelector[i].GetComponent<UIButton>().enabled = false;
					}
					
					// Walks m_kUnitList indices up to Globals.MAX_ROOM_USER, so the list must hold
					// that many units.
					for ( int i=0; i<Globals.MAX_ROOM_USER; ++i ) 
					{
						if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK )
						{
							HSUnit pUnit =  (HSUnit)m_kUnitList[i];
							
							if ( pUnit.m_iTaggerSelectorIndex == -1 )
							{
								for ( int j=0; j<4; ++j ) 
								{
									if ( m_pTaggerSelector[j].m_pSelectedUnit == null ) 
									{
										pUnit.m_iTaggerSelectorIndex = j;
										
										if ( pUnit == m_pMe ) 
										{
											m_pTaggerSelector[j].SelectedByMe( pUnit );
										}
										else 
										{
											m_pTaggerSelector[j].SelectedByOther( pUnit );
										}
										
										break;
									}
								}
							}
						}
						else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
						{
							HTUnit pUnit =  (HTUnit)m_kUnitList[i];
							
							if ( pUnit.m_iTaggerSelectorIndex == -1 )
							{
								for ( int j=0; j<4; ++j ) 
								{
									if ( m_pTaggerSelector[j].m_pSelectedUnit == null ) 
									{
										pUnit.m_iTaggerSelectorIndex = j;

										if ( pUnit == m_pMe ) 
										{
											m_pTaggerSelector[j].SelectedByMe( pUnit );
										}
										else 
										{
											m_pTaggerSelector[j].SelectedByOther( pUnit );
										}

										break;
									}
								}
							}
						}
					}
					
					m_pJoystick.enabled = true;
					WebReqeustStart();
				}
				else if ( m_iStartCount == 2 )
				{
					m_pTaggerSelector[m_iWillBeTagger].YOUARETAGGER();
					
					if ( m_pTaggerSelectNotice.activeSelf )
					{
						m_pTaggerSelectNotice.GetComponent<UISprite>().FadeOutWidget(0.5f, false);
						m_pTaggerSelectNotice.transform.GetChild(0).GetComponent<UILabel>().FadeOutWidget(0.5f, false);
					}
				}
				else if ( m_iStartCount == 1 )
				{
				}
				else if ( m_iStartCount == 0 )
				{
					// At 0 start skills apply as in ArrowTimeStamp, guarded by m_isFirstSkilCheck.
					if ( !m_isFirstSkilCheck )
					{
						for ( int i=0; i<m_kUnitList.Count; ++i )
						{
							int iSkillID;
						
							if ( SkillManager.GetInst().SkillCheck( m_kUnitList[i], Skill.SkillType.START_SP_INCREASE_UP, out iSkillID ) ) 
							{
								m_kUnitList[i].m_fSpIncrease += SkillManager.GetInst().GetSkill(iSkillID).GetValue();
							}
							if ( SkillManager.GetInst().SkillCheck( m_kUnitList[i], Skill.SkillType.START_SP_MAX_UP, out iSkillID ) ) 
							{
								m_kUnitList[i].m_fSpMax += SkillManager.GetInst().GetSkill(iSkillID).GetValue();
							}
							if ( SkillManager.GetInst().SkillCheck( m_kUnitList[i], Skill.SkillType.START_HP_MAX_UP, out iSkillID ) ) 
							{
								m_kUnitList[i].m_fHpMax += SkillManager.GetInst().GetSkill(iSkillID).GetValue();
								m_kUnitList[i].HpMaxFill();
							}
							if ( SkillManager.GetInst().SkillCheck( m_kUnitList[i], Skill.SkillType.START_RANDOM_ITEM_GET, out iSkillID ) ) 
							{
								Buff Tmp = new Buff( m_kUnitList[i], ItemManager.GetInst().RandomGetItem(ItemBox_obj.ItemBoxType.Active) );
			
								while( Tmp.m_isHave == false )
								{
									Tmp = new Buff( m_kUnitList[i], ItemManager.GetInst().RandomGetItem(ItemBox_obj.ItemBoxType.Active) );
								}
			
								m_kUnitList[i].EatItem(Tmp);
							}
						}
						
						m_isFirstSkilCheck = true;
					}
					
					// 술어 보완 생명 체크를 저 위에 옮겼는데 일단 이 위치에서 체크를 해 주는게, 나머지 로직은 영향을 덜 가지므로 문제 없을 듯
					// 차라리 여기까지 기다려서 판단해 주는 게 더 나은 거 같다. 
					Unit m_pTmp = m_pTaggerSelector[m_iWillBeTagger].m_pSelectedUnit;
					if ( m_pTmp != null && !m_pTmp.m_isGameOver ) 
					{
						m_pTmp.m_iTagType = 0;
						m_pTmp.TagMe();
						m_pTmp.SpMaxFill();
					
						m_pTaggerSelector[m_iWillBeTagger].FadeOut();
					}
					else
					{
						m_iWillBeTagger = -1;
						RandomPickTagger();
						
						m_pTaggerSelectNotice.transform.GetChild(0).GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SELECT_TAGGER_OUT");
						Destroy(m_pTaggerSelectNotice, 3);
						m_pTaggerSelectNotice.GetComponent<UISprite>().alpha = 1;
						m_pTaggerSelectNotice.transform.GetChild(0).GetComponent<UILabel>().alpha = 1;
					}
					
					// All selector indices go back to -1 once the tagger is settled.
					for ( int i=0; i<m_kUnitList.Count; ++i )
					{
						if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.SEEK )
						{
							HSUnit pUnit =  (HSUnit)m_kUnitList[i];
							pUnit.m_iTaggerSelectorIndex = -1;
						}
						else if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
						{
							HTUnit pUnit =  (HTUnit)m_kUnitList[i];
							pUnit.m_iTaggerSelectorIndex = -1;
						}
					}
					
					// The curtain and every selector part fade out; the null check covers the
					// curtain being gone.
					if ( m_pJangMak != null )
					{
						m_pJangMak.GetComponent<UISprite>().FadeOutWidget(0.5f, true);
						
						for ( int i=0; i<m_pTaggerSelector.Length; ++i ) 
						{
							m_pTaggerSelector[i].transform.Find("CheckSprite").GetComponent<UISprite>().FadeOutWidget(0.5f, true);
							m_pTaggerSelector[i].transform.Find("ScrollClose").GetComponent<UISprite>().FadeOutWidget(0.5f, true);
							m_pTaggerSelector[i].transform.Find("ScrollOpen").GetComponent<UISprite>().FadeOutWidget(0.5f, true);
							m_pTaggerSelector[i].transform.Find("SelectedName").GetComponent<UILabel>().FadeOutWidget(0.5f, true);
						}
					}

					m_pStartCountSpr.spriteName = "game_countgo";
					SoundManager.Instance.PlayShot("snd_gogogo");
				}
				else
				{
					m_pTaggerSelectorGrid.SetActive(false);
					Destroy( m_pStartCountSpr.gameObject );
				}
			}
		}
		
		// Notice labels hide once their lifetime runs out, counted in the same step as the
		// countdown.
		if (m_fNoticeLife > 0)
		{
			m_fNoticeLife -= fDeldu;
			
			if (m_fNoticeLife <= 0)
			{
				m_fNoticeLife = 0;
				m_pNoticeLabel.enabled = false;
				m_pTaggerStateLabel.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Steps every HP, SP and box object on the map's object layer; objects are matched by names
	/// containing "hp ", "sp " or "Box".
	/// </summary>
	public void MapObjectTimeStamp (float fDeldu)
	{
		int nX = 0, nY = 0;
		int layer = 0;
		GameObject underlyingGameObject = null;
		
		
		tk2dTileMap pMap = MapManager.GetInst().m_pTileMap;
		for (int i = 0; i < pMap.GetTilePrefabsListCount(); i++)
		{
			pMap.GetTilePrefabsListItem( i, ref nX, ref nY, ref layer, ref underlyingGameObject );
			
			if ( layer == MapManager.m_iObjLayerNum )
			{
				if (underlyingGameObject != null && (underlyingGameObject.name.Contains("hp ") || underlyingGameObject.name.Contains("sp ") || underlyingGameObject.name.Contains("Box")) )
				{
					ObjBase pObj = ObjManager.GetInst().GetObjCache(underlyingGameObject).m_pBaseScript;

					pObj.TimeStamp( fDeldu );
				}
			}
		}
	}

	/// <summary>
	/// Replays the item button's scale tween from the start, waiting a frame before enabling and
	/// playing it.
	/// </summary>
	public IEnumerator PlayItemEatAni()
	{
		m_pItemUseBtn.transform.GetChild(0).GetComponent<TweenScale>().ResetToBeginning();
		// 일시적으로 TweenScale.cs 스크립트를 못 읽는 경우가 있는 것 같습니다. 임시방편으로 넣어두었음.
		yield return new WaitForEndOfFrame();
		m_pItemUseBtn.transform.GetChild(0).GetComponent<TweenScale>().enabled = true;
		m_pItemUseBtn.transform.GetChild(0).GetComponent<TweenScale>().PlayForward();
	}
	
	/// <summary>
	/// Same replay for the arrow button's scale tween.
	/// </summary>
	public IEnumerator ArrowItemEatAni()
	{
		m_pArrowUseBtn.transform.GetChild(0).GetComponent<TweenScale>().ResetToBeginning();
		// 일시적으로 TweenScale.cs 스크립트를 못 읽는 경우가 있는 것 같습니다. 임시방편으로 넣어두었음.
		yield return new WaitForEndOfFrame();
		m_pArrowUseBtn.transform.GetChild(0).GetComponent<TweenScale>().enabled = true;
		m_pArrowUseBtn.transform.GetChild(0).GetComponent<TweenScale>().PlayForward();
	}
	
	/// <summary>
	/// Makes a random living unit the tagger with tag type 0 and full SP; in the tutorial draws
	/// repeat until they land on the local unit.
	/// </summary>
	private void RandomPickTagger ()
	{

		if ( Tutorial.GetInst().IsEnable() )
		{
			while ( true ) 
			{
				int iIndex = Random.Range(0, (m_kUnitList.Count - 1));
				
				if ( m_kUnitList[iIndex].m_isGameOver == false && m_kUnitList[iIndex] == m_pMe ) 
				{
					m_kUnitList[iIndex].m_iTagType = 0;
					m_kUnitList[iIndex].TagMe();
					m_kUnitList[iIndex].SpMaxFill();
					
					break;
				}
			}
		}
		else
		{
			while ( true ) 
			{
				int iIndex = Random.Range(0, (m_kUnitList.Count - 1));
				
				if ( m_kUnitList[iIndex].m_isGameOver == false ) 
				{
					m_kUnitList[iIndex].m_iTagType = 0;
					m_kUnitList[iIndex].TagMe();
					m_kUnitList[iIndex].SpMaxFill();
					
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Passes the tagger role from pUnit's side to a random living target, retrying draws until one
	/// qualifies; bNotMe keeps pUnit from being chosen.
	/// </summary>
	public void ChangeTagger ( Unit pUnit, bool bNotMe )
	{
		Unit pNowTag = null;
		
		// Current tagger is the first user whose unit has m_isTagger set; it is null when there is
		// none.
		for ( int i = 0; i < UserManager.GetInst().GetUserCount(); ++i )
		{
			if ( UserManager.GetInst().GetUser(i).m_pUnit.m_isTagger )
			{
				pNowTag = UserManager.GetInst().GetUser(i).m_pUnit;
				break;
			}
		}
		
		int iTmp = 0;
		
		for (int i = 0; i < m_kUnitList.Count; i++)
		{
			if (!m_kUnitList [i].m_isGameOver)
				iTmp++;
		}
		
		int iGameMode = UserManager.GetInst().m_iGameMode;
		
		// Nothing happens unless more than one unit is still in the match.
		while ( iTmp > 1 )
		{
			int iIndex = Random.Range(0, (m_kUnitList.Count - 1));
			
			Unit pTarget = m_kUnitList[iIndex];
			
			if ( bNotMe && pTarget == pUnit )
			{
				continue;
			}
			
			// In team mode with more than two units in the match, targets on pUnit's team are
			// skipped.
			if ( iTmp > 2 && iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
			{
				if( pUnit.IsMyTeam(pTarget) )
				{
					continue;
				}
			}
			
			// A target qualifies if it is not the current tagger, or, with bNotMe, if only two
			// remain or it is team mode; e.g. with two left and bNotMe, the only other living unit
			// is accepted.
			if ( pTarget != pNowTag || (bNotMe && iTmp == 2 && pTarget == pNowTag) || (bNotMe && iTmp > 2 && iGameMode == (int)UserManager.GameMode.TEAM_SEEK) )
			{
				if ( !pTarget.m_isGameOver )
				{
					if ( !m_isChangeTaggerMust )
					{
						pTarget.m_iTagType = 1;
					}
					else 
					{
						if ( pUnit.m_isGameOver && pUnit.IsTagger() )
						{
							pTarget.m_iTagType = 1;
						}
					}
					
					pUnit.ChangeTagger( pNowTag, pTarget );
						
					break;
				}
			}
		}
	}

	/// <summary>
	/// Finds the UserInfo whose id, parsed as an int, equals id; returns null when none matches,
	/// including for the local user, who has no entry.
	/// </summary>
	public UserInfo GetUserInfo ( int id )
	{
		for ( int i = 0; i < m_pUserInfo.Count; ++i ) 
		{
			if ( Int32.Parse( m_pUserInfo[i].m_strSrl ) == id ) 
			{
				return m_pUserInfo[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Fills the arrow result table sorted by rank, updates the local best score and experience
	/// bar, then after delay seconds shows it if isShow is set.
	/// </summary>
	public IEnumerator ShowArrowGameOverUI (float delay, bool isShow)
	{
		List<ArrowUserRankInfo> arrowUnits = new List<ArrowUserRankInfo>();
		for (int i = 0; i < m_kUnitList.Count; i++)
		{
			// The local grade is computed from the local total score; other users use their stored
			// grade badge.
			ArrowUserRankInfo info = new ArrowUserRankInfo();
			info.m_strName = m_kUnitList[i].m_pUser.m_strName;
			info.m_iSrl = int.Parse(m_kUnitList[i].m_pUser.m_strUniqueId);
			if (m_kUnitList[i] == m_pMe) 
			{
				info.m_iGrade = ExpTable.GetInst().GetGradeByRankPoint(PlayerManager.GetInst().GetTotalScore(UserManager.GetInst().m_iGameMode));
			}
			else 
			{
				info.m_iGrade = m_kUnitList[i].m_pUser.GetGradeBadge(UserManager.GetInst().m_iGameMode);
			}
			info.m_iRank = m_kUnitList[i].m_pUser.m_iRank;
			info.m_iRankBonus = ExpTable.GetInst().GetRankRankPoint(info.m_iRank);
			info.m_iKillCount = ((AUnit)m_kUnitList[i]).m_iKillCount;
			info.m_iDamage = ((AUnit)m_kUnitList[i]).m_iTotalDamage;
			info.m_iDeathCount = ((AUnit)m_kUnitList[i]).m_iDeathCount;
			info.m_iScore = m_kUnitList[i].m_pUser.m_iLastRankPoint;
			arrowUnits.Add(info);
		}
		
		// Bubble sort by ascending rank, so rank 1 is the top row; equal ranks keep their order.
		for (int i = arrowUnits.Count - 1; i > 0; i--)
		{
			for (int j = 0; j < i; j++)
			{
				if (arrowUnits[j].m_iRank > arrowUnits[j+1].m_iRank)
				{
					ArrowUserRankInfo tempInfo = arrowUnits[j];
					arrowUnits[j] = arrowUnits[j+1];
					arrowUnits[j+1] = tempInfo;
				}
			}
		}
		
		// Row i reads arrowUnits[i], so UserList must not have more rows than there are units.
		for (int i = 0; i < m_pArrowResultPanel.transform.Find("UserList").childCount; i++)
		{
			m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("Name").GetComponent<UILabel>().text = arrowUnits[i].m_strName;
			m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("Grade").GetComponent<UISprite>().spriteName = "ui_grade_" + arrowUnits[i].m_iGrade;
			m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("Rank").GetComponent<UILabel>().text = arrowUnits[i].m_iRank.ToString();
			m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("RankBonus").GetComponent<UILabel>().text = ExpTable.GetInst().GetRankRankPoint(arrowUnits[i].m_iRank).ToString();
			m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("KillCount").GetComponent<UILabel>().text = arrowUnits[i].m_iKillCount.ToString();
			m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("Damage").GetComponent<UILabel>().text = arrowUnits[i].m_iDamage.ToString();
			m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("DeathCount").GetComponent<UILabel>().text = arrowUnits[i].m_iDeathCount.ToString();
			m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("Score").GetComponent<UILabel>().text = arrowUnits[i].m_iScore.ToString();
			// Finds the row's User by unique id to choose the league frame with the same
			// thresholds as the HUD.
			User findUnitInfo = null;
			for (int j = 0; j < m_kUnitList.Count; j++)
			{
				if (m_kUnitList[j].m_pUser.m_strUniqueId.Equals(arrowUnits[i].m_iSrl.ToString()))
				{
					findUnitInfo = m_kUnitList[j].m_pUser;
					break;
				}
			}
			
			
			if (findUnitInfo.m_iPrevSeasonRank != 0)
			{
				if (findUnitInfo.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.DIAMOND))
				{
					m_pArrowResultPanel.transform.Find("UserList").GetChild(i).GetComponent<UISprite>().spriteName = "lobby_namechange_bg_dia";
				}
				else if (findUnitInfo.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.GOLD))
				{
					m_pArrowResultPanel.transform.Find("UserList").GetChild(i).GetComponent<UISprite>().spriteName = "lobby_namechange_bg_gold";
				}
				else if (findUnitInfo.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.SILVER))
				{
					m_pArrowResultPanel.transform.Find("UserList").GetChild(i).GetComponent<UISprite>().spriteName = "lobby_namechange_bg_silver";
				}
				else if (findUnitInfo.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.BRONZE))
				{
					m_pArrowResultPanel.transform.Find("UserList").GetChild(i).GetComponent<UISprite>().spriteName = "lobby_namechange_bg_bronze";
				}
				else
				{
					m_pArrowResultPanel.transform.Find("UserList").GetChild(i).GetComponent<UISprite>().spriteName = "lobby_namechange_bg";
				}
			}
			else
			{
				m_pArrowResultPanel.transform.Find("UserList").GetChild(i).GetComponent<UISprite>().spriteName = "lobby_namechange_bg";
			}

			// Local skills come from the character's slots; others from the UserInfo snapshot,
			// with nulls for empty slots.
			List<Skill> skillList = new List<Skill>();
			if (int.Parse(m_pMe.m_pUser.m_strUniqueId) == arrowUnits[i].m_iSrl)
			{
				for (int j = 0; j < m_pMe.m_pUser.m_pCharInfo.GetSkillSlotList().Count; j++)
				{
					if (m_pMe.m_pUser.m_pCharInfo.GetSkillSlotList()[j].m_pSkill != null)
					{
						skillList.Add(m_pMe.m_pUser.m_pCharInfo.GetSkillSlotList()[j].m_pSkill.GetSkill());	
					}
					else
					{
						skillList.Add(null);
					}
				}
			}
			else
			{
				for (int j = 0; j < GetUserInfo(arrowUnits[i].m_iSrl).m_lSkillList.Count; j++)
				{
					if (GetUserInfo(arrowUnits[i].m_iSrl).m_lSkillList[j] != null)
					{
						skillList.Add(GetUserInfo(arrowUnits[i].m_iSrl).m_lSkillList[j]);
					}
					else
					{
						skillList.Add(null);
					}
				}
			}
			
			// A null skill shows the empty slot sprite and hides its comment icon.
			for (int j = 0; j < m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("SkillSlots").childCount; j++)
			{
				if (skillList[j] != null)
				{
					m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("SkillSlots").GetChild(j).GetComponent<UISprite>().spriteName = skillList[j].GetResImgName();
					m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("SkillSlots").GetChild(j).Find("Comment").gameObject.SetActive(true);
					m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("SkillSlots").GetChild(j).Find("Comment").GetComponent<UISprite>().spriteName = skillList[j].GetResCommentName();
				}
				else
				{
					m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("SkillSlots").GetChild(j).GetComponent<UISprite>().spriteName = "character_slot";
					m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("SkillSlots").GetChild(j).Find("Comment").gameObject.SetActive(false);
				}
			}
			
			bool isFriend = false;
			for (int j = 0; j < FriendManager.GetInst().GetFriendsList().Count; j++)
			{
				if (arrowUnits[i].m_iSrl == FriendManager.GetInst().GetFriendsList()[j].m_iFriendUserSrl)
				{
					isFriend = true;
					break;
				}
			}
			
			if (isFriend)
			{
				m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("FriendBtn").Find("Background").GetComponent<UISprite>().spriteName = "lobby_friendalready_btn";
			}
			else 
			{
				m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("FriendBtn").Find("Background").GetComponent<UISprite>().spriteName = "lobby_friendplus_btn";
			}
			// The local player's own row always shows the already-friends button.
			if (arrowUnits[i].m_iSrl == int.Parse(m_pMe.m_pUser.m_strUniqueId))
			{
				m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("FriendBtn").Find("Background").GetComponent<UISprite>().spriteName = "lobby_friendalready_btn";
			}
			
			// Perfect is shown only for rank 1 with zero deaths.
			if (arrowUnits[i].m_iRank == 1)
			{
				if (arrowUnits[i].m_iDeathCount == 0)
				{
					m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("Perfect").gameObject.SetActive(true);
				}
				else
				{
					m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("Perfect").gameObject.SetActive(false);
				}
			}
			else
			{
				m_pArrowResultPanel.transform.Find("UserList").GetChild(i).Find("Perfect").gameObject.SetActive(false);
			}
		}
		
		int eventPlusPoint = 0;
		
		PlayerManager.GetInst().m_iFinalScore = m_pMe.m_pUser.m_iLastRankPoint + eventPlusPoint;
		
		int totalScroe = PlayerManager.GetInst ().GetTotalScore (UserManager.GetInst().m_iGameMode) + eventPlusPoint;
		int Rank = ExpTable.GetInst ().GetGradeByRankPoint (totalScroe);
		// Experience within the current grade: with a total of 1250, a previous threshold of 1000
		// and a next threshold of 2000, the bar reads 250 / 1000 (25%); at or past the next
		// threshold it reads Max Level.
		int NowExp = totalScroe - ExpTable.GetInst ().GetPrevGradeRankPoint (Rank);
		int NowGradeMaxExp = ExpTable.GetInst ().GetGradeNextExp (totalScroe) - ExpTable.GetInst ().GetPrevGradeRankPoint (Rank);
		
		float NowExpRate;
		string NowExpStr;
		
		if ( NowExp < NowGradeMaxExp ) 
		{
			NowExpRate = (float)NowExp / (float)NowGradeMaxExp;
			NowExpStr = NowExp + " / " + NowGradeMaxExp + " (" + (int)(NowExpRate*100) + "%)";
		}
		else 
		{
			NowExpRate = 1;
			NowExpStr = "Max Level";
		}
		
		m_pArrowResultPanel.transform.Find("ExpBar").gameObject.SetActive( true );
		m_pArrowResultPanel.transform.Find("ExpBar").GetComponent<UIProgressBar>().value = NowExpRate;
		m_pArrowResultPanel.transform.Find("ExpBar").Find("Exp").GetComponent<UILabel>().text = NowExpStr;
		
		m_pArrowResultPanel.transform.Find("ExpBar").Find("MyGrade").gameObject.SetActive( true );
		m_pArrowResultPanel.transform.Find("ExpBar").Find("MyGrade").GetComponent<UISprite>().spriteName = "ui_grade_" + Rank;
		
		// The best score rises when this match's points exceed it.
		if (m_pMe.m_pUser.m_iLastRankPoint > PlayerManager.GetInst().GetBestScore(UserManager.GetInst().m_iGameMode))
		{
			PlayerManager.GetInst().SetBestScore(UserManager.GetInst().m_iGameMode, m_pMe.m_pUser.m_iLastRankPoint);
		}
		
		m_pArrowResultPanel.transform.Find("MyBest").Find("Score").GetComponent<UILabel>().text = PlayerManager.GetInst().GetBestScore(UserManager.GetInst().m_iGameMode).ToString();
		
		yield return new WaitForSeconds(delay);
		
		// Showing the table hides the respawn panel and the joystick, then opens the scores or
		// refreshes the observer button.
		if (isShow)
		{
			if (m_pResponePanel.activeSelf)
			{
				m_pResponePanel.SetActive(false);
			}
			m_pArrowResultPanel.SetActive(true);
			m_pJoystick.transform.Find("Base").gameObject.SetActive(false);
			m_pJoystick.transform.Find("Joystick").gameObject.SetActive(false);
			if (m_pScoreBtn.activeSelf)
			{
				ScoreBtn();
			}
			else
			{
				RefreshResultOkBtn();
			}
		}
	}
	
	/// <summary>
	/// After fDelay seconds opens the seek result panel for the local unit with its rank, scores
	/// and, outside the tutorial, a friend-request row per other user.
	/// </summary>
	public IEnumerator ShowGameOverUI ( float fDelay, bool isWin, int iRank, int iRemainHp, int iSpCount, int iKill, int iGettedRp )
	{
		yield return new WaitForSeconds(fDelay);
		
		int iMode = UserManager.GetInst().m_iGameMode;
		
		m_pResultPanel.gameObject.SetActive(true);
		
		m_pResultPanel.transform.Find("loading").gameObject.SetActive (false);
		m_pResultPanel.transform.Find("resultBg").Find("rankImg").GetComponent<UISprite>().spriteName = "lobby_medal" + iRank;
		
		if (!Tutorial.GetInst().IsEnable())
		{
			// Row i reads m_pUserInfo[i], so the list needs at least as many entries as there are
			// rows.
			for (int i = 0; i < m_pResultPanel.transform.Find("FriendRequestList").childCount; ++i)
			{
				m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).gameObject.SetActive(true);
				User findUnitInfo = null;
				for (int j = 0; j < m_kUnitList.Count; j++)
				{
					if (m_kUnitList[j].m_pUser.m_strUniqueId.Equals(m_pUserInfo[i].m_strSrl))
					{
						findUnitInfo = m_kUnitList[j].m_pUser;
						break;
					}
				}
				
				
				if (findUnitInfo.m_iPrevSeasonRank != 0)
				{
					if (findUnitInfo.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.DIAMOND))
					{
						m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).GetComponent<UISprite>().spriteName = "lobby_namechange_bg_dia";
					}
					else if (findUnitInfo.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.GOLD))
					{
						m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).GetComponent<UISprite>().spriteName = "lobby_namechange_bg_gold";
					}
					else if (findUnitInfo.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.SILVER))
					{
						m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).GetComponent<UISprite>().spriteName = "lobby_namechange_bg_silver";
					}
					else if (findUnitInfo.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.BRONZE))
					{
						m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).GetComponent<UISprite>().spriteName = "lobby_namechange_bg_bronze";
					}
					else
					{
						m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).GetComponent<UISprite>().spriteName = "lobby_namechange_bg";
					}
				}
				else
				{
					m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).GetComponent<UISprite>().spriteName = "lobby_namechange_bg";
				}
				
				m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).Find("Name").GetComponent<UILabel>().text = m_pUserInfo[i].m_strName;
				m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).Find("Grade").GetComponent<UISprite>().spriteName = "ui_grade_" + m_pUserInfo[i].m_iGrade;
				for (int j = 0; j < m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).Find("SkillSlots").childCount; j++)
				{
					if (m_pUserInfo[i].m_lSkillList[j] != null)
					{
						m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).Find("SkillSlots").GetChild(j).GetComponent<UISprite>().spriteName = m_pUserInfo[i].m_lSkillList[j].GetResImgName();
						m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).Find("SkillSlots").GetChild(j).Find("Comment").gameObject.SetActive(true);
						m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).Find("SkillSlots").GetChild(j).Find("Comment").GetComponent<UISprite>().spriteName = m_pUserInfo[i].m_lSkillList[j].GetResCommentName();
					}
					else
					{
						m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).Find("SkillSlots").GetChild(j).GetComponent<UISprite>().spriteName = "character_slot";
						m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).Find("SkillSlots").GetChild(j).Find("Comment").gameObject.SetActive(false);
					}
				}
				
				bool isFriend = false;
				for (int j = 0; j < FriendManager.GetInst().GetFriendsList().Count; j++)
				{
					if (int.Parse(m_pUserInfo[i].m_strSrl) == FriendManager.GetInst().GetFriendsList()[j].m_iFriendUserSrl)
					{
						isFriend = true;
						break;
					}
				}
				
				if (isFriend)
				{
					m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).Find("FriendBtn").Find("Background").GetComponent<UISprite>().spriteName = "lobby_friendalready_btn";
				}
				else 
				{
					m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).Find("FriendBtn").Find("Background").GetComponent<UISprite>().spriteName = "lobby_friendplus_btn";
				}
			}
			m_pResultPanel.transform.Find("FriendNotice").gameObject.SetActive(true);
		}
		else
		{
			for (int i = 0; i < m_pResultPanel.transform.Find("FriendRequestList").childCount; ++i)
			{
				m_pResultPanel.transform.Find("FriendRequestList").GetChild(i).gameObject.SetActive(false);
			}
			m_pResultPanel.transform.Find("FriendNotice").gameObject.SetActive(false);
			
			m_pResultPanel.transform.Find("resultBg").Find("event").gameObject.SetActive(false);
		}
		
		GameObject.Find("/GUI Camera").GetComponent<Camera>().depth = 1.5f;

		UILabel pMainLabel = m_pResultPanel.transform.Find("resultBg").Find("winCnt").GetComponent<UILabel>();
		
		pMainLabel.gameObject.SetActive(false);

		UISprite pCharImg = m_pResultPanel.transform.Find("resultBg").Find("charImg").GetComponent<UISprite>();
		UISprite pTeamImg = m_pResultPanel.transform.Find("resultBg").Find("teamImg").GetComponent<UISprite>();
		
		if (isWin)
		{
			GameObject pWinEffect = m_pResultPanel.transform.Find("resultBg").Find("eft_Win").gameObject;
			pWinEffect.SetActive (true);
			pWinEffect.GetComponent<ParticleSystem>().Play ();
			pCharImg.spriteName = "char_" + m_pMe.m_pUser.m_pCharInfo.GetChar().GetName() + "_thumnail";
		}
		else
		{
			pCharImg.spriteName = "result_lose_thumbnail";
		}
		pCharImg.MakePixelPerfect();

		Transform pResultSpr = m_pResultPanel.transform.Find("resultBg").Find("resultSpr");
		pResultSpr.GetComponent<UISprite>().spriteName = isWin ? "result_win" : "result_lose";
		pResultSpr.GetComponent<UISprite>().MakePixelPerfect();

		Transform pDataGrid = m_pResultPanel.transform.Find("resultBg").Find("DataGrid");
		// Displayed values: the rank bonus, remaining HP times 20, SP count and kills times 1000.
		pDataGrid.Find("rank").Find("number").GetComponent<UILabel>().text = ExpTable.GetInst().GetRankRankPoint(iRank).ToString();
		pDataGrid.Find("hpPoint").Find("number").GetComponent<UILabel>().text = (iRemainHp * 20).ToString();
		pDataGrid.Find("spCount").Find("number").GetComponent<UILabel>().text = iSpCount.ToString();
		pDataGrid.Find("killCount").Find("number").GetComponent<UILabel>().text = (iKill * 1000).ToString();
		pDataGrid.Find("dayBonus").gameObject.SetActive(false);

		// Team mode shows the team bonus line, filled in later by RefreshResultPanelState, and the
		// team label.
		if ( iMode == (int)UserManager.GameMode.TEAM_SEEK )
		{
			Transform pTmp = pDataGrid.Find("dayBonus");
			pTmp.gameObject.SetActive(true);
			pTmp.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("TEAM_BONUS");
			pTmp.Find("number").GetComponent<UILabel>().text = string.Empty;

			pTeamImg.gameObject.SetActive(true);
			pTeamImg.spriteName = ( m_pMe.m_iTeam == 0 ? "game_teamlabel_red" : "game_teamlabel_blue" );
		}

		RefreshTotalScore( iGettedRp );
		
		PlayerManager.GetInst().LogSpCount = iSpCount;
		PlayerManager.GetInst().LogLastRank = iRank;
		
		RefreshResultOkBtn();

		// In team mode, if the match goes on after the local unit is out the panel is dismissed at
		// once through ResultOkBtn; if it is over, the team result is filled in.
		if ( iMode == (int)UserManager.GameMode.TEAM_SEEK ) 
		{
			if ( m_isGameOver == false && m_pMe.m_isGameOver == true ) 
			{
				ResultOkBtn();
			}

			if ( m_isGameOver == true ) 
			{
				RefreshResultPanelState();
			}
		}
	}

	/// <summary>
	/// Fills the gained and total score and experience bar for the seek result panel, applying an
	/// active end-of-game event multiplier.
	/// </summary>
	private void RefreshTotalScore ( int iGettedRp ) 
	{
		int iMode = UserManager.GetInst().m_iGameMode;

		// EXP Event indication
		EventManager.BuffInfo eventBoundsInfo = EventManager.GetInst().GetBuffInfo(EventManager.BuffInfo.Type.GAMEENDRANKPOINT);
		int eventPlusPoint = 0;
		if (eventBoundsInfo != null)
		{
			// The event counts only between its start and end times by server time; a rate of 200
			// gives "X 2" and, for 150 points, 150*2 - 150 = 150 extra.
			if ((eventBoundsInfo.m_iStartData <= SubUtil.GetServerTime()) && (eventBoundsInfo.m_iEndDate >= SubUtil.GetServerTime()))
			{
				m_pResultPanel.transform.Find("resultBg").Find("event").gameObject.SetActive(true);
				m_pResultPanel.transform.Find("resultBg").Find("event").Find("Warning").gameObject.SetActive(true);
				m_pResultPanel.transform.Find("resultBg").Find("event").Find("Label").GetComponent<UILabel>().text = "EXP Event X " + (EventManager.GetInst().GetBuffInfo(EventManager.BuffInfo.Type.GAMEENDRANKPOINT).m_iRefRate/100).ToString();
				eventPlusPoint = (int)(iGettedRp * (EventManager.GetInst().GetBuffInfo(EventManager.BuffInfo.Type.GAMEENDRANKPOINT).m_iRefRate/100)) - iGettedRp;
			}
			else
			{
				m_pResultPanel.transform.Find("resultBg").Find("event").Find("Warning").gameObject.SetActive(false);
				m_pResultPanel.transform.Find("resultBg").Find("event").gameObject.SetActive(false);
			}
		}
		else
		{
			m_pResultPanel.transform.Find("resultBg").Find("event").Find("Warning").gameObject.SetActive(false);
			m_pResultPanel.transform.Find("resultBg").Find("event").gameObject.SetActive(false);
		}
		
		// Final score includes the event bonus, and the bonus is added to the stored total for the
		// experience bar.
		PlayerManager.GetInst().m_iFinalScore = iGettedRp + eventPlusPoint;
		int totalScroe = PlayerManager.GetInst ().GetTotalScore (iMode) + eventPlusPoint;
		int Rank = ExpTable.GetInst ().GetGradeByRankPoint (totalScroe);
		int NowExp = totalScroe - ExpTable.GetInst ().GetPrevGradeRankPoint (Rank);
		int NowGradeMaxExp = ExpTable.GetInst ().GetGradeNextExp (totalScroe) - ExpTable.GetInst ().GetPrevGradeRankPoint (Rank);

		float NowExpRate;
		string NowExpStr;

		if ( NowExp < NowGradeMaxExp ) 
		{
			NowExpRate = (float)NowExp / (float)NowGradeMaxExp;
			NowExpStr = NowExp + " / " + NowGradeMaxExp + " (" + (int)(NowExpRate*100) + "%)";
		}
		else 
		{
			NowExpRate = 1;
			NowExpStr = "Max Level";
		}

		m_pResultPanel.transform.Find("resultBg").Find("ExpBar").gameObject.SetActive( true );
		m_pResultPanel.transform.Find("resultBg").Find("ExpBar").GetComponent<UIProgressBar>().value = NowExpRate;
		m_pResultPanel.transform.Find("resultBg").Find("ExpBar").Find("Label").GetComponent<UILabel>().text = NowExpStr;

		m_pResultPanel.transform.Find("resultBg").Find("Grade").gameObject.SetActive( true );
		m_pResultPanel.transform.Find("resultBg").Find("Grade").GetComponent<UISprite>().spriteName = "ui_grade_" + Rank;

		UILabel pGetRpLabel = m_pResultPanel.transform.Find ("resultBg").Find ("GetRp").Find ("getRP").GetComponent<UILabel> ();
		pGetRpLabel.text = (iGettedRp + eventPlusPoint).ToString();

		UILabel pTotalRpLabel = m_pResultPanel.transform.Find ("resultBg").Find ("TotalRP").Find ("totalRP").GetComponent<UILabel> ();
		
		// Best score is only tracked outside named rooms; the gained label takes the total label's
		// colours when it sets a new best, and named rooms hide the total.
		if ( UserManager.GetInst().m_strRoomName == string.Empty ) 
		{
			if ( iGettedRp > PlayerManager.GetInst().GetBestScore(iMode) )
			{
				pGetRpLabel.color = pTotalRpLabel.color;
				pGetRpLabel.effectColor = pTotalRpLabel.effectColor;
				
				PlayerManager.GetInst().SetBestScore(iMode, iGettedRp);
			}
			
			pTotalRpLabel.text = PlayerManager.GetInst().GetBestScore(iMode).ToString();
		}
		else if ( UserManager.GetInst().m_strRoomName != string.Empty ) 
		{
			m_pResultPanel.transform.Find ("resultBg").Find ("TotalRP").gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// Team mode only: while the match goes on it shows a no-team-bonus note; once over it shows
	/// team win or loss, the team bonus points, and refreshes the score with the last score.
	/// </summary>
	private void RefreshResultPanelState () 
	{
		if ( UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.TEAM_SEEK ) 
		{
			Transform pResultSpr = m_pResultPanel.transform.Find("resultBg").Find("resultSpr");
			UILabel pMainLabel = m_pResultPanel.transform.Find("resultBg").Find("winCnt").GetComponent<UILabel>();
			UILabel pSubLabel = m_pResultPanel.transform.Find("resultBg").Find("smallSubject").GetComponent<UILabel>();

			if ( m_isGameOver == false ) 
			{
				pResultSpr.gameObject.SetActive(false);
				pMainLabel.gameObject.SetActive(true);
				pSubLabel.gameObject.SetActive(true);
				pSubLabel.text = LanguageManager.GetInst().GetText("NOT_TEAMBONUS_OUTGAME");
			}
			else 
			{
				pResultSpr.GetComponent<UISprite>().spriteName = m_isTeamWin ? "result_team_win" : "result_team_lose";
				pResultSpr.GetComponent<UISprite>().MakePixelPerfect();
				pResultSpr.gameObject.SetActive(true);
				pSubLabel.gameObject.SetActive(true);
				pMainLabel.gameObject.SetActive(false);
				
				Transform pButton = m_pResultPanel.transform.Find("resultBg").Find("observerBtn");
				pButton.gameObject.SetActive(false);

				string str = ( m_pMe.m_pUser.m_iTeam == 0 ? LanguageManager.GetInst().GetText("RED") : LanguageManager.GetInst().GetText("BLUE") )
					+ ( m_isTeamWin ? LanguageManager.GetInst().GetText("TEAM_WIN") : LanguageManager.GetInst().GetText("TEAM_LOSE") );

				pSubLabel.text = str;

				Transform pDataGrid = m_pResultPanel.transform.Find("resultBg").Find("DataGrid");
				Transform pTmp = pDataGrid.Find("dayBonus");
				
				int iScore = ExpTable.GetInst().GetTeamGameRankPoint( m_isTeamWin ? 1 : 2 );
				pTmp.Find("number").GetComponent<UILabel>().text = iScore.ToString();

				RefreshTotalScore( PlayerManager.GetInst().m_iLastScore );
			}
		}
	}

	/// <summary>
	/// The observer button shows only while the match is still running; arrow mode uses its own
	/// result panel's button.
	/// </summary>
	private void RefreshResultOkBtn () 
	{
		Transform pButton;
		
		if (UserManager.GetInst().m_iGameMode != (int) UserManager.GameMode.ARROW)
		{
			pButton = m_pResultPanel.transform.Find ("resultBg").Find ("observerBtn");
		}
		else
		{
			pButton = m_pArrowResultPanel.transform.Find ("observerBtn");
		}
		
		if ( m_isGameOver == true )
		{
			pButton.gameObject.SetActive(false);
		}
		else
		{
			pButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Ends an arrow match on time: ranks every unit by damage minus 50 per death plus 200 per
	/// kill, stops the winners and losers, clears flying arrows and shows the results after 3
	/// seconds.
	/// </summary>
	public void TimeOverGameOver()
	{
		m_isGameOver = true;

		Dictionary<Unit, int> arrowUnits = new Dictionary<Unit, int>();
		for (int i = 0; i < m_kUnitList.Count; ++i)
		{
			arrowUnits.Add(m_kUnitList[i], ((AUnit)m_kUnitList[i]).m_iTotalDamage - (((AUnit)m_kUnitList[i]).m_iDeathCount * 50) + (m_kUnitList[i].m_iKillCount * 200));
		}

		// Units are visited from lowest score to highest, counting rank down from the unit count;
		// equal scores share a rank and the next higher score skips: scores 100, 200, 200, 500 get
		// ranks 4, 3, 3, 1.
		var sortedArrowUnits = from num in arrowUnits orderby num.Value select num;
		int rank = arrowUnits.Count;
		int prevRankPoint = 999999;
		// Starting at -1 cancels the increment of the first, non-tied visit.
		int ignoreRank = -1;
		foreach(KeyValuePair<Unit, int> num in sortedArrowUnits)
		{
			if (prevRankPoint < num.Value)
			{
				rank--;
				rank -= ignoreRank;
				ignoreRank = 0;
			}
			else
			{
				ignoreRank++;
			}
			num.Key.m_pUser.m_iRank = rank;
			num.Key.m_pUser.ArrowGameScoreSet(num.Key.m_pUser.m_iRank);
			prevRankPoint = num.Value;
		}

		SetTentColor( Color.black );
		SoundManager.Instance.PlayShot("snd_win");
		SoundManager.Instance.Stop("snd_arrow_timeup");

		// Units still in play stop: rank 1 wins, others lock movement, drop the tagger role and
		// idle.
		for (int i = 0; i < m_kUnitList.Count; ++i)
		{
			if (!m_kUnitList[i].m_isGameOver)
			{
				if (m_kUnitList[i].m_pUser.m_iRank == 1)
				{
					m_kUnitList[i].Win();
				}
				else 
				{
					m_kUnitList[i].m_bLockMoving = true;
				
					if (m_kUnitList[i].IsTagger())
					{
						((AUnit)m_kUnitList[i]).ChangeNormal();
					}
					
					m_kUnitList[i].AnimationUpdate( Vector3.zero );
				}
			}
			
			// Every shot arrow is destroyed, inactive entries are removed with the index stepped
			// back, and emptied shot lists are removed the same way.
			for (int j = 0; j < ((AUnit)m_kUnitList[i]).GetShotArrowList().Count; j++)
			{
				for (int k = 0; k < ((AUnit)m_kUnitList[i]).GetShotArrowList()[j].m_pArrowObjList.Count; k++)
				{
					((AUnit)m_kUnitList[i]).GetShotArrowList()[j].DestroyArrow(((AUnit)m_kUnitList[i]).GetShotArrowList()[j].m_pArrowObjList[k], gameObject, ((AUnit)m_kUnitList[i]).GetShotArrowList()[j].m_pArrowObjList[k].m_pArrowObj.transform.localPosition, Effect_obj.Type.UnitHit);
				}
				for (int k = 0; k < ((AUnit)m_kUnitList[i]).GetShotArrowList()[j].m_pArrowObjList.Count; k++)
				{
					if (!((AUnit)m_kUnitList[i]).GetShotArrowList()[j].m_pArrowObjList[k].m_isActive)
					{
						((AUnit)m_kUnitList[i]).GetShotArrowList()[j].m_pArrowObjList.RemoveAt(k);
						k--;
					}
				}
				if (((AUnit)m_kUnitList[i]).GetShotArrowList()[j].m_pArrowObjList.Count == 0)
				{
					((AUnit)m_kUnitList[i]).GetShotArrowList().RemoveAt(j);
					j--;
				}
			}
		}
		
		StartCoroutine ( ShowArrowGameOverUI (3, true) );
	}

	/// <summary>
	/// Handles pUnit going out: counts who remains, gives pUnit rank remaining + 1, decides the
	/// local or team outcome and ends the match when one unit, or no local teammate, remains.
	/// </summary>
	public void GameOver ( Unit pUnit )
	{
		int iTmp = 0;

		int[] iTeamTmp = new int[4];
		List<Unit> UnitList = new List<Unit>();
		
		// Survivors are counted overall and per team; iTeamTmp has four entries, so team numbers
		// must be 0 to 3.
		for (int i = 0; i < m_kUnitList.Count; i++)
		{
			if (!m_kUnitList [i].m_isGameOver)
			{
				iTmp++;
				UnitList.Add(m_kUnitList [i]);

				iTeamTmp[m_kUnitList[i].m_iTeam]++;
			}
		}
		
		if (iTmp == 1)
		{
			m_isGameOver = true;
		}
		
		// With 3 units still in play the unit that just went out ranks 4.
		pUnit.m_pUser.m_iRank = iTmp + 1;
		
		if ( m_isGameOver == true )
		{
			UnitList[0].m_pUser.m_iRank = 1;
			if (m_pScoreBtn.activeSelf)
			{
				ScoreBtn();
			}
			else
			{
				RefreshResultOkBtn();
			}
		}
		
		int iScore;
		int iModeScore;
		int iGameMode = UserManager.GetInst().m_iGameMode;
		
		// Local
		if ( m_pMe == pUnit )
		{
			// Local loss: scores are set for the local rank, the tent darkens, emoticons hide and
			// the result opens after 3 seconds outside the tutorial.
			m_pMe.m_pUser.HideAndSickGameScoreSet( m_pMe.m_pUser.m_iRank, out iScore, out iModeScore );
			SetTentColor( Color.black );
			m_pEmoticonToggleBtn.SetActive(false);
			
			if ( iGameMode == (int)UserManager.GameMode.TEAM_SEEK && iTeamTmp[m_pMe.m_iTeam] == 0 )
			{
				m_isGameOver = true;
				m_isTeamWin = false;
			}
			
			SoundManager.Instance.PlayShot("snd_lose");
			
			if ( !Tutorial.GetInst().IsEnable() ) 
			{
				StartCoroutine ( ShowGameOverUI (3f, false, m_pMe.m_pUser.m_iRank, (int)m_pMe.GetHp(), m_pMe.GetAcquireSp(), m_pMe.m_iKillCount, iModeScore) );
			}
		}
		// Local가 아닌
		else if ( iTeamTmp[m_pMe.m_iTeam] != 0 )
		{
			// 모든 게임모드
			if ( iTmp == 1 || ( iTmp == 2 && iTeamTmp[m_pMe.m_iTeam] == 2 ) )
			{
				if ( iGameMode == (int)UserManager.GameMode.TEAM_SEEK )
				{
					m_isGameOver = true;
					m_isTeamWin = true;
				}
				
				if( m_pMe.m_isGameOver == false )
				{
					// A local winner still in play records hidden-condition values from its HP,
					// takes rank 1, scores and gets the win panel or the tutorial result.
					HiddenConditionManager.GetInst().SetValue(3, (int)(m_pMe.GetHp() + 0.5f));
					HiddenConditionManager.GetInst().SetValue(14, (int)(m_pMe.GetHp()));
					
					m_pMe.m_pUser.m_iRank = 1;
					m_pMe.m_pUser.HideAndSickGameScoreSet( m_pMe.m_pUser.m_iRank, out iScore, out iModeScore );
					SetTentColor( Color.black );
					SoundManager.Instance.PlayShot("snd_win");
	
					if ( !Tutorial.GetInst().IsEnable() )
					{
						StartCoroutine ( ShowGameOverUI (3f, true, m_pMe.m_pUser.m_iRank, (int)m_pMe.GetHp(), m_pMe.GetAcquireSp(), m_pMe.m_iKillCount, iModeScore) );
					}
					else 
					{
						Tutorial.GetInst().GameResult();
					}
				}
				
				// 팀전일 경우 사람이 없으면 게임오버화면
				if ( iGameMode == (int)UserManager.GameMode.TEAM_SEEK ) 
				{
					TeamGameResult(true);

					if ( m_pScoreBtn.activeSelf ) 
					{
						ScoreBtn();
					}
					else 
					{
						RefreshResultPanelState();
					}
				}
			}
		}

		// 팀전일 경우 사람이 없으면 게임오버화면
		if ( iGameMode == (int)UserManager.GameMode.TEAM_SEEK && iTeamTmp[m_pMe.m_iTeam] == 0 ) 
		{
			m_isGameOver = true;
			m_isTeamWin = false;

			TeamGameResult(false);

			if ( m_pScoreBtn.activeSelf ) 
			{
				ScoreBtn();
			}
			else 
			{
				RefreshResultPanelState();
			}
		}
		
		// When the match ends every remaining unit plays its win state.
		if ( m_isGameOver == true )
		{
			for (int i = 0; i < UnitList.Count; ++i)
			{
				UnitList[i].Win();
				UnitList[i].AnimationUpdate( Vector3.zero );
			}
		}
		
		// A tagger going out while the match continues flags a role handoff for the next
		// GameUpdateData.
		if ( pUnit.IsTagger() && m_isGameOver == false ) 
		{
			pUnit.m_isOnChangeNotMe = true;
		}
	}
	
	/// <summary>
	/// Adds the team result's rank points (1 for a win, 2 for a loss as the lookup key) to the
	/// stored total and to the last score.
	/// </summary>
	private void TeamGameResult( bool isWin )
	{
		int iGameMode = UserManager.GetInst().m_iGameMode;
		int iGameScore = ExpTable.GetInst().GetTeamGameRankPoint( isWin ? 1 : 2 );
		PlayerManager.GetInst().OffsetTotalScore( iGameMode, iGameScore );
		PlayerManager.GetInst().m_iLastScore += iGameScore;
	}

	/// <summary>
	/// Reopens the result panel for the current mode and refreshes its state and buttons.
	/// </summary>
	public void ScoreBtn ()
	{
		RefreshResultOkBtn();
		m_pScoreBtn.SetActive(false);
		if (UserManager.GetInst().m_iGameMode != (int)UserManager.GameMode.ARROW)
		{
			m_pResultPanel.gameObject.SetActive (true);
		}
		else
		{
			m_pArrowResultPanel.gameObject.SetActive(true);
		}
		RefreshResultPanelState();
		
		GameObject.Find("/GUI Camera").GetComponent<Camera>().depth = 1.5f;
	}

	public void ExitBtn ()
	{
		ExitRoom ();
	}

	/// <summary>
	/// With the match over this leaves the room; otherwise it hides both panels, shows the score
	/// button and restores the joystick in arrow mode.
	/// </summary>
	public void ResultOkBtn ()
	{
		if ( m_isGameOver == true ) 
		{
			ExitRoom ();
		}
		else
		{
			m_pScoreBtn.SetActive(true);
			if (UserManager.GetInst().m_iGameMode == (int)UserManager.GameMode.ARROW && !m_isGameOver)
			{
				m_pJoystick.transform.Find("Base").gameObject.SetActive(true);
				m_pJoystick.transform.Find("Joystick").gameObject.SetActive(true);
			}
			m_pArrowResultPanel.SetActive(false);
			m_pResultPanel.gameObject.SetActive (false);
			
			GameObject.Find("/GUI Camera").GetComponent<Camera>().depth = 3;
		}
	}
	
	/// <summary>
	/// Hides the result content, then sends play/end outside the tutorial or clears the tutorial
	/// state.
	/// </summary>
	private void ExitRoom ()
	{
		m_pResultPanel.transform.Find("loading").gameObject.SetActive(false);
		m_pResultPanel.transform.Find("resultBg").gameObject.SetActive(false);
		
		if ( !Tutorial.GetInst().IsEnable() )
		{
			m_pArrowResultPanel.SetActive(false);
			m_pResultPanel.gameObject.SetActive (false);
			WebRequestReward();
		}
		else
		{
			Tutorial.GetInst().Clear();
		}
	}

	///////////////////// Web Request /////////////////////
	void WebReqeustStart ()
	{
		Dictionary<string, object> pRefData = new Dictionary<string, object>();
		pRefData.Add("gameSrl", UserManager.GetInst().m_strGameSrl );

		if ( UserManager.GetInst().m_iGameTypeId != 0 ) 
		{
			pRefData.Add("isAd", SeasonManager.GetInst().m_isAdStart );
			pRefData.Add("ladderGameId", SeasonManager.GetInst().m_iLastLadderGameId );
		}

		if ( !UserManager.GetInst().m_strRoomName.Equals(string.Empty) ) 
		{
			pRefData.Add ("roomName", UserManager.GetInst().m_strRoomName);
		}

		pRefData.Add ("mode", UserManager.GetInst().m_iGameMode);

		string sCommand = "play/start";
		WServer.Instance.StartWebRequest(sCommand, pRefData, gameObject, true);	
	}
	
	/// <summary>
	/// Sends play/end with the rank, the first completed hidden-condition id if any, a ladder score
	/// and mode-specific stats under "ref".
	/// </summary>
	void WebRequestReward ()
	{
		Dictionary<string, object> pData = new Dictionary<string, object>();
		Dictionary<string, object> pRefData = new Dictionary<string, object>();

		pData.Add("gameSrl", UserManager.GetInst().m_strGameSrl );

		int[] ccId = HiddenConditionManager.GetInst().GetCompleteList(m_pMe.m_pUser.m_pCharInfo.GetChar().GetId(), m_pMe.m_pUser.m_iRank);
		if (ccId.Length > 0)
		{
			pData.Add("ccId", ccId[0]);
		}
		
		pData.Add("rank", m_pMe.m_pUser.m_iRank );

		int iMode = UserManager.GetInst().m_iGameMode;
		int iLadderScore = 0;

		// The ladder score depends on the ladder type: rank, last score, acquired SP, total damage
		// or kill count.
		if ( UserManager.GetInst().m_iGameTypeId != 0 ) 
		{
			if ( SeasonManager.GetInst().m_eLastLadderGameType == SeasonManager.LadderType.HAS_S_TALENT_TYPE ) 
			{
				iLadderScore = m_pMe.m_pUser.m_iRank;
			}
			else if ( SeasonManager.GetInst().m_eLastLadderGameType == SeasonManager.LadderType.HAS_S_HIGHSCORE_TYPE ) 
			{
				iLadderScore = PlayerManager.GetInst().m_iLastScore;
			}
			else if ( SeasonManager.GetInst().m_eLastLadderGameType == SeasonManager.LadderType.HAS_S_TOPSP_TYPE ) 
			{
				iLadderScore = m_pMe.GetAcquireSp();
			}
			else if ( SeasonManager.GetInst().m_eLastLadderGameType == SeasonManager.LadderType.ARROW_TALENT_TYPE )
			{
				iLadderScore = m_pMe.m_pUser.m_iRank;
			}
			else if ( SeasonManager.GetInst().m_eLastLadderGameType == SeasonManager.LadderType.ARROW_HIGHSCORE_TYPE )
			{
				iLadderScore = PlayerManager.GetInst().m_iLastScore;
			}
			else if ( SeasonManager.GetInst().m_eLastLadderGameType == SeasonManager.LadderType.ARROW_DAMAGE_TYPE )
			{
				iLadderScore = ((AUnit)m_pMe).m_iTotalDamage;
			}
			else if ( SeasonManager.GetInst().m_eLastLadderGameType == SeasonManager.LadderType.ARROW_KILL_TYPE )
			{
				iLadderScore = ((AUnit)m_pMe).m_iKillCount;
			}
			
			SeasonManager.GetInst().SetLadderEndScore( SeasonManager.GetInst().m_eLastLadderGameType, iLadderScore );
		}
		
		if (iMode != (int)UserManager.GameMode.ARROW)
		{
			pRefData.Add ("remainHp", (int)m_pMe.GetHp());
			pRefData.Add ("acquireSp", m_pMe.GetAcquireSp());
			pRefData.Add ("killCnt", m_pMe.m_iKillCount);
			if ( iMode == (int)UserManager.GameMode.TEAM_SEEK )
			{
				pData.Add ("teamRank", (m_isTeamWin?1:2));
			}
		}
		else
		{
			pRefData.Add ("attackPoint", ((AUnit)m_pMe).m_iTotalDamage);
			pRefData.Add ("killCnt", m_pMe.m_iKillCount);
			pRefData.Add ("deadCnt", ((AUnit)m_pMe).m_iDeathCount);
		}
		
		pData.Add("ref", pRefData);

		string sCommand = "play/end";
		WServer.Instance.StartWebRequest(sCommand, pData, gameObject, true);	
	}
	
	public void WebRequestStartComplete ()
	{

	}
	
	/// <summary>
	/// Stores the final rank, logs an end-game event tagged S, M or F (named room), unloads pooled
	/// objects, closes the relay socket and fades to the lobby.
	/// </summary>
	public void WebReqeustRewardComplete ()
	{
		PlayerManager.GetInst().LastRank = m_pMe.m_pUser.m_iRank;
		PlayerManager.GetInst().SetEndGame( true );
		
		string anMode = PlayerManager.GetInst().LogIsSingleGame ? "S" : "M";
		if (UserManager.GetInst().m_strRoomName != string.Empty)
		{
			anMode = "F";
		}

		UnityEngine.Analytics.Analytics.CustomEvent("EndGame" + anMode, new Dictionary<string, object>
		{
			{ "userCnt", PlayerManager.GetInst().LogGameUserCnt },
			{ "rank", PlayerManager.GetInst().LogLastRank },
			{ "rewardGold", PlayerManager.GetInst().GetGoldAdder() },
			{ "spCount", PlayerManager.GetInst().LogSpCount },
			{ "charId", "charId:" + CharManager.GetInst().GetCurCharacter().GetChar().GetId() },
			{ "nation", PlayerManager.GetInst().m_strNationCode }
		});

		ObjectPoolManager.GetInst().UnLoadObj();
		
		RelayServer.GetInst().CloseSocket();

		AutoFade.LoadLevel("SLobby", 0.3f, 0.3f, Color.black);
	}
	
	/// <summary>
	/// Only failure type 1 shows a dialog, which leads back to the lobby.
	/// </summary>
	public void WebRequestStartError ( int failType )
	{
		if ( failType == 1 ) {
			OpenOkPanel( LanguageManager.GetInst().GetText("ALLREADY_PLAY_USER"), OkPanel.OKPANELSTATE.LOBBYGO );
		}
	}
	
	/// <summary>
	/// The result panel is hidden first; failure types 1 to 4 each show their own message before
	/// returning to the lobby.
	/// </summary>
	public void WebRequestRewardError ( int failType )
	{
		m_pResultPanel.gameObject.SetActive (false);
		
		if ( failType == 1 ) {
			OpenOkPanel( LanguageManager.GetInst().GetText("NOT_EXIST_GAME"), OkPanel.OKPANELSTATE.LOBBYGO );
		}
		else if ( failType == 2 ) {
			OpenOkPanel( LanguageManager.GetInst().GetText("NOT_JOIN_USER"), OkPanel.OKPANELSTATE.LOBBYGO );
		} 
		else if ( failType == 3 ) {
			OpenOkPanel( LanguageManager.GetInst().GetText("NOT_EXIST_RANK_INFO"), OkPanel.OKPANELSTATE.LOBBYGO );
		}
		else if ( failType == 4 ) {
			OpenOkPanel( LanguageManager.GetInst().GetText("GAME_END_ERROR4"), OkPanel.OKPANELSTATE.LOBBYGO );
		}
	}
	
	/// <summary>
	/// Restarts the tagger notice: stops any outgoing tween, hides the labels and drops the box
	/// from y 275 to 210, calling NoticeBoxArrived when it lands.
	/// </summary>
	public void NoticeText( Unit pTargetUnit )
	{
		iTween.StopByName(m_pNoticeBox, "TextBoxOut");
		
		m_fNoticeLife = 0;
		m_pNoticeLabel.enabled = false;
		m_pTaggerStateLabel.enabled = false;
		
		m_pCurTagger = pTargetUnit;
		
		m_pNoticeBox.transform.localPosition = new Vector3(15, 275, 0);
		iTween.MoveTo(m_pNoticeBox, iTween.Hash("name", "TextBoxIn", "position", new Vector3(15, 210, 0), "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "NoticeBoxArrived", "oncompletetarget", this.gameObject));
	}
	
	public void SetTentColor(Color kColor)
	{
		m_pTent.color = kColor;
	}
	
	/// <summary>
	/// Fills the notice for m_pCurTagger: orange run-away text for another team's tagger, green
	/// text for the local team, with a separate line when the local player is tagger; the box
	/// slides back out after m_fNoticeLife.
	/// </summary>
	private void NoticeBoxArrived()
	{
		m_pNoticeLabel.enabled = true;
		m_pTaggerStateLabel.enabled = true;
		
		m_pNoticeLabel.text = LanguageManager.GetInst().GetText("TAGGERNOTICE", m_pCurTagger.m_pUser.m_strName);
		
		if (m_pCurTagger.m_pUser.m_iTeam != UserManager.GetInst().m_pMe.m_iTeam)
		{
			m_pTaggerStateLabel.color = new Color(1, 0.3f, 0, 1);
			m_pTaggerStateLabel.text = LanguageManager.GetInst().GetText("TAGGER_RUNAWAY");
		}
		else
		{
			m_pTaggerStateLabel.color = new Color(0.3f, 1, 0, 1);
			if (m_pCurTagger.m_pUser != UserManager.GetInst().m_pMe)
			{
				m_pTaggerStateLabel.text = LanguageManager.GetInst().GetText("TAGGER_HELP");
			}
			else
			{
				m_pTaggerStateLabel.text = LanguageManager.GetInst().GetText("TAGGER_GET");
			}
		}
		
		m_fNoticeLife = m_fSkillOnTime;
		
		TweenScale noticeLabelText = m_pNoticeLabel.GetComponent<TweenScale>();
		noticeLabelText.ResetToBeginning();
		noticeLabelText.Play(true);
		
		TweenScale noticeLabelState = m_pTaggerStateLabel.GetComponent<TweenScale>();
		noticeLabelState.ResetToBeginning();
		noticeLabelState.Play(true);
		
		iTween.MoveTo(m_pNoticeBox, iTween.Hash("name", "TextBoxOut", "position", new Vector3(15, 275, 0), "islocal", true, "time", 0.5f, "delay", m_fNoticeLife, "easetype", iTween.EaseType.easeOutBounce));
	}
	
	/// <summary>
	/// Waits a frame, then, unless the global error handler already reports an error, shows the
	/// disconnect message for the error type; an IP error reconnects instead, marked as not the
	/// first connect.
	/// </summary>
	IEnumerator CheckDisconnected ()
	{
		yield return new WaitForEndOfFrame();
		
		if ( !ErrorExceptionHandler.Instance.m_isError ) 
		{
			switch ( m_eRelayServerErrorType ) 
			{
				case RelayServer.RelayServerError.CONNECT_TIMEOUT: OpenOkPanel( LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_CONNECT_TIMEOUT"), OkPanel.OKPANELSTATE.LOBBYGO ); break;
				case RelayServer.RelayServerError.CONNECT_ALLREADY: OpenOkPanel( LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_CONNECT_ALLREADY"), OkPanel.OKPANELSTATE.LOBBYGO ); break;
				
				case RelayServer.RelayServerError.CONNECT_EXCEPTION: OpenOkPanel( LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_CONNECT_EXCEPTION"), OkPanel.OKPANELSTATE.LOBBYGO ); break;
				case RelayServer.RelayServerError.CONNECTED_EXCEPTION: OpenOkPanel( LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_CONNECTED_EXCEPTION"), OkPanel.OKPANELSTATE.LOBBYGO ); break;
				case RelayServer.RelayServerError.SEND_EXCEPTION: OpenOkPanel( LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_SEND_EXCEPTION"), OkPanel.OKPANELSTATE.LOBBYGO ); break;
				case RelayServer.RelayServerError.RECV_EXCEPTION: OpenOkPanel( LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_RECV_EXCEPTION"), OkPanel.OKPANELSTATE.LOBBYGO ); break;
				case RelayServer.RelayServerError.RECV_ZERO: OpenOkPanel( LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_RECV_ZERO"), OkPanel.OKPANELSTATE.LOBBYGO ); break;
				
				case RelayServer.RelayServerError.ALLREADY_IN_USER: OpenOkPanel( LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("ALLREADY_INUSER"), OkPanel.OKPANELSTATE.LOBBYGO ); break;
				case RelayServer.RelayServerError.FULL_GAME: OpenOkPanel( LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("FULL_GAME"), OkPanel.OKPANELSTATE.LOBBYGO ); break;
				case RelayServer.RelayServerError.ALLREADY_START: OpenOkPanel( LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("ALLREADY_START"), OkPanel.OKPANELSTATE.LOBBYGO ); break;
				case RelayServer.RelayServerError.NOT_VALID_GAME: OpenOkPanel( LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("NOT_VALID_GAME"), OkPanel.OKPANELSTATE.LOBBYGO ); break;
				
				case RelayServer.RelayServerError.SENDED_EXCEPTION: OpenOkPanel( LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_SENDED_EXCEPTION"), OkPanel.OKPANELSTATE.LOBBYGO ); break;
				case RelayServer.RelayServerError.RECVED_EXCEPTION: OpenOkPanel( LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_RECVED_EXCEPTION"), OkPanel.OKPANELSTATE.LOBBYGO ); break;
				
				case RelayServer.RelayServerError.CONNECT_IP_ERROR: 
				{
					RelayServer.GetInst().m_isFirstConnect = false;
					RelayServer.GetInst().Connect();
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns early when the local unit is finished or the tutorial runs; an exception from the
	/// checks, such as m_pMe not yet set, is swallowed.
	/// </summary>
	private void OnApplicationPause( bool focusStatus ) // no focus!!
	{
		try 
		{ 
			if ( m_pMe.m_isGameOver || m_pMe.m_isWin )
			{
				return;
			}
			if ( Tutorial.GetInst().IsEnable() ) 
			{
				return;
			}
		}
		catch ( Exception )
		{
		}
	}

	public void TuturialNextStepTouch ()
	{
		Tutorial.GetInst().NextStepTouch();
	}

	/// <summary>
	/// Shows the pet skill message with its text and image, replays its slide-in and starts the
	/// fade-out.
	/// </summary>
	public void PetSkillOn ( Pet petInfo )
	{
		m_pSkillMessege.SetActive ( true );
	
		m_pSkillMessege.GetComponent<TweenPosition>().ResetToBeginning();
		m_pSkillMessege.GetComponent<TweenPosition>().PlayForward();
	
		m_pSkillMessege.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_" + petInfo.GetSkill().GetId() + "_INGAME_MESSAGE");
		m_pSkillMessege.transform.Find("PetImage").GetComponent<UISprite>().spriteName = "pet_"+petInfo.GetName()+"_thumbnail";
	
		StartCoroutine(SkillOnFinish());
	}
	
	/// <summary>
	/// Keeps the message opaque until 30% of 3.5 seconds, 1.05 seconds, remain, then fades
	/// linearly; at 0.525 seconds left alpha is 0.5. It hides the message once time drops below 0.
	/// </summary>
	public IEnumerator SkillOnFinish ()
	{
		m_fSkillTime = m_fSkillOnTime;
		
		while( true )
		{
			yield return new WaitForEndOfFrame();
			
			m_fSkillTime -= Time.deltaTime;
			float fAlpha = ( m_fSkillTime > m_fSkillOnTime * 0.3f ? 1 : m_fSkillTime / ( m_fSkillOnTime * 0.3f ) );
			
			m_pSkillMessege.transform.Find("Sprite").GetComponent<UISprite>().color = new Color( 1, 1, 1, fAlpha );
			m_pSkillMessege.transform.Find("Label").GetComponent<UILabel>().color = new Color( 1, 1, 1, fAlpha );
			m_pSkillMessege.transform.Find("PetImage").GetComponent<UISprite>().color = new Color( 1, 1, 1, fAlpha );
			
			if ( m_fSkillTime < 0 )
			{
				break;
			}
		}
		
		m_pSkillMessege.SetActive (false);
	}

	/// <summary>
	/// Matches the clicked row by display name; computer users are refused locally, humans get a
	/// friend request by id, and rows already showing friends do nothing.
	/// </summary>
	public void RequestFriend(UILabel name, UISprite friendState)
	{
		if (!friendState.spriteName.Equals("lobby_friendalready_btn"))
		{
			for (int i = 0; i < m_pUserInfo.Count; ++i)
			{
				if (m_pUserInfo[i].m_strName.Equals(name.text))
				{
					if (m_pUserInfo[i].m_isCom)
					{
						OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_DENY"), OkPanel.OKPANELSTATE.NORMAL);
					}
					else
					{
						WebRequestFriendRequest(int.Parse (m_pUserInfo[i].m_strSrl));
					}
					break;
				}
			}
		}
	}
	
	public void WebRequestFriendRequest(string name)
	{
		Dictionary	<string, object> pData = new Dictionary<string, object> ();
		
		pData.Add ("userName", name);
		
		WServer.Instance.StartWebRequest("friend/req", pData, gameObject, true);
	}
	
	public void WebRequestFriendRequest(int srl)
	{
		Dictionary	<string, object> pData = new Dictionary<string, object> ();
		
		pData.Add ("userSrl", srl);
		
		WServer.Instance.StartWebRequest("friend/req", pData, gameObject, true);
	}
	
	public void WebRequestFriendRequestComplete() 
	{
		OpenOkPanel( LanguageManager.GetInst().GetText("FRIEND_REQUESTCOMPLETE"), OkPanel.OKPANELSTATE.NORMAL );
	}
	public void WebRequestFriendRequestError(int failType) 
	{
		if ( failType == 1 ) 
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_NOT_EXIST"), OkPanel.OKPANELSTATE.NORMAL);
		} 
		else if ( failType == 2 ) 
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_DENY"), OkPanel.OKPANELSTATE.NORMAL);
		} 
		else if ( failType == 3 ) 
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_MAX_FRIEND"), OkPanel.OKPANELSTATE.NORMAL);
		} 
		else if ( failType == 4 ) 
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_TARGET_MAX_FRIEND"), OkPanel.OKPANELSTATE.NORMAL);
		} 
		else if ( failType == 5 ) 
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_EXIST"), OkPanel.OKPANELSTATE.NORMAL);
		} 
		else if ( failType == 6 ) 
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_EXIST_REQUEST"), OkPanel.OKPANELSTATE.NORMAL);
		} 
	}
	
	public void OpenOkPanel(string strText, OkPanel.OKPANELSTATE state )
	{
		m_pOkPanel.SetActive (true);
		m_pOkPanel.GetComponent<OkPanel> ().OpenOkPanel (strText, state);
	}
	
	public void OpenOkCancelPanel (string strText, OkCancelPanel.OKCANCELPANELSTATE state)
	{
		m_pOkCancelPanel.SetActive (true);
		m_pOkCancelPanel.GetComponent<OkCancelPanel> ().OpenOkCancelPanel (strText, state);
	}
	
	public void OpenLoadinPanel ( string msg, bool isImage, bool refresh = false )
	{
		m_pLoadingPanel.GetComponent<LoadingPanel>().OpenLoadingPanel( msg, isImage, refresh );
	}
	
	/// <summary>
	/// SP bar fill is SP over max SP, with whole-number labels.
	/// </summary>
	public void UpdateSpBar ()
	{
		m_pSpBar.value = m_pMe.GetSp()/m_pMe.GetMaxSp();
		m_pSpBarLabel.text = ((int)m_pMe.GetSp()).ToString() + " / " + ((int)m_pMe.GetMaxSp()).ToString();
	}
	
	public void UpdateArrowTaggerChangeBar()
	{
		m_pArrowTaggerChangeBtn.transform.Find("Fore").GetComponent<UISprite>().fillAmount = m_pMe.GetSp()/m_pMe.GetMaxSp();
	}
	/// <summary>
	/// HP between 0 and 1 is shown as 1, so 0.4 reads "1 / 100" rather than "0 / 100".
	/// </summary>
	public void UpdateHpBar ()
	{
		m_pHpBar.value = m_pMe.GetHp()/m_pMe.GetHpMax();
		m_pHpBarLabel.text = ((int)((m_pMe.GetHp() > 0 && m_pMe.GetHp() < 1) ? 1 : m_pMe.GetHp())).ToString() + " / " + ((int)m_pMe.GetHpMax()).ToString();
	}
	
	/// <summary>
	/// Vibrates count times, half a second apart.
	/// </summary>
	public void StartVibrate (int count)
	{
		StartCoroutine (Vibrate (count));
	}
	
	public IEnumerator Vibrate (int count)
	{
		for (int i = 0; i < count; i ++)
		{
			Handheld.Vibrate ();
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	/// <summary>
	/// Pushes older kill messages up 30 and places the new one at y -120 under Panel1.
	/// </summary>
	public void ShowArrowKillMessage (string from, string to)
	{
		SoundManager.Instance.PlayShot("snd_arrow_kill");

		for (int i = 0; i < m_lKillMessageList.Count; i++)
		{
			Vector3 pTmp = m_lKillMessageList[i].transform.localPosition;
			m_lKillMessageList[i].transform.localPosition = new Vector3 (pTmp.x, pTmp.y + 30, pTmp.z);
		}
		
		GameObject obj = Instantiate(m_pKillMessage) as GameObject;
		obj.GetComponent<game_killMessage>().m_pGameScene = this;
		obj.GetComponent<game_killMessage>().StartShow(from, to);
		obj.transform.parent = GameObject.Find("UI Root/Panel1").transform;
		obj.transform.localPosition = new Vector3 (0, -120, 2);
		
		m_lKillMessageList.Add(obj);
	}
	
	/// <summary>
	/// Moves older skill messages and their tween endpoints down 70 so running tweens follow, then
	/// places the new one at (-555, 95).
	/// </summary>
	public void ShowCharacterSkillMessage (Unit pUnit, int skillId)
	{
		SoundManager.Instance.PlayShot("snd_petskill");
		
		for (int i = 0; i < m_lCharSkillMessageList.Count; i++)
		{
			Vector3 pTmp = m_lCharSkillMessageList[i].transform.localPosition;
			Vector3 pFrom = m_lCharSkillMessageList[i].GetComponent<TweenPosition>().from;
			Vector3 pTo = m_lCharSkillMessageList[i].GetComponent<TweenPosition>().to;
			m_lCharSkillMessageList[i].GetComponent<TweenPosition>().from = new Vector3 (pFrom.x, pFrom.y - 70, pFrom.z);
			m_lCharSkillMessageList[i].GetComponent<TweenPosition>().to = new Vector3 (pTo.x, pTo.y - 70, pTo.z);
			m_lCharSkillMessageList[i].transform.localPosition = new Vector3 (pTmp.x, pTmp.y - 70, pTmp.z);
		}
		
		GameObject obj = Instantiate(m_pCharSkillMessage) as GameObject;
		obj.GetComponent<game_charSkillMessage>().m_pGameScene = this;
		obj.GetComponent<game_charSkillMessage>().StartShow(pUnit, skillId);
		obj.transform.parent = GameObject.Find("UI Root/Panel1").transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3 (-555, 95, 2);
		
		m_lCharSkillMessageList.Add(obj);
	}
	
	/// <summary>
	/// Stops any running shake so only one shake moves the camera at a time.
	/// </summary>
	public void ShackCamera() 
	{
		if( m_cShackCamera != null )
		{
			StopCoroutine( m_cShackCamera );
		}
		
		m_cShackCamera = StartCoroutine( StartShackCamera() );
	}
	
	/// <summary>
	/// For 0.15 seconds, moves the camera's x by 0.04 in alternating directions each frame,
	/// relative to its position that frame.
	/// </summary>
	public IEnumerator StartShackCamera()
	{
		float shakeTime = 0.15f;
		float startTime = Time.time;
		float endTime = Time.time;
		float pow = 0.04f;

		tk2dTileMapDemoFollowCam pTileCam = m_pTk2dCamera.GetComponent<tk2dTileMapDemoFollowCam> ();
		
		Vector3 kCurPos = pTileCam.transform.localPosition;
		
		while (endTime - startTime < shakeTime)
		{
			pow *= -1;
			
			kCurPos.x = pTileCam.transform.localPosition.x + pow;
			kCurPos.y = pTileCam.transform.localPosition.y;
			
			pTileCam.transform.localPosition = kCurPos;

			endTime = Time.time;
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Updates the local kill and death labels and colours them gold, silver or bronze by the local
	/// unit's rank among units still in play.
	/// </summary>
	public void UpdateKillDeathCount()
	{
		m_pKillDeathCount.transform.Find("KillLabel").GetComponent<UILabel>().text = m_pMe.m_iKillCount.ToString();
		m_pKillDeathCount.transform.Find("DeathLabel").GetComponent<UILabel>().text = ((AUnit)m_pMe).m_iDeathCount.ToString();
		
		Dictionary<Unit, int> arrowUnitsForKill = new Dictionary<Unit, int>();
		Dictionary<Unit, int> arrowUnitsForDeath = new Dictionary<Unit, int>();
		for (int i = 0; i < m_kUnitList.Count; i++)
		{
			if (!m_kUnitList[i].m_isGameOver)
			{
				arrowUnitsForKill.Add(m_kUnitList[i], m_kUnitList[i].m_iKillCount);
				arrowUnitsForDeath.Add(m_kUnitList[i], ((AUnit)m_kUnitList[i]).m_iDeathCount);
			}
		}
		
		// Kills rank highest first, deaths fewest first; ties share a rank and the next value
		// takes the next number, so kills 5, 5, 3 rank 1, 1, 2.
		var sortedKillArrowUnits = from num in arrowUnitsForKill orderby num.Value descending select num;
		var sortedDeathArrowUnits = from num in arrowUnitsForDeath orderby num.Value select num;
		int killRank = 0;
		int killRankCount = 1;
		int prevKillPoint = -1;
		foreach(KeyValuePair<Unit, int> num in sortedKillArrowUnits)
		{
			if (prevKillPoint > num.Value)
			{
				killRankCount++;
			}
			if (num.Key == m_pMe)
			{
				killRank = killRankCount;
				break;
			}
			prevKillPoint = num.Value;
		}

		// A local unit that is out is not in the ranking and gets white labels.
		if (killRank == 1)
		{
			m_pKillDeathCount.transform.Find("KillLabel").GetComponent<UILabel>().color = new Color((float)(246/255f), (float)(225/255f), (float)(20/255f));
		}
		else if (killRank == 2)
		{
			m_pKillDeathCount.transform.Find("KillLabel").GetComponent<UILabel>().color = new Color((float)(175/255f), (float)(175/255f), (float)(175/255f));
		}
		else if (killRank == 3)
		{
			m_pKillDeathCount.transform.Find("KillLabel").GetComponent<UILabel>().color = new Color((float)(200/255f), (float)(150/255f), (float)(40/255f));
		}
		else
		{
			m_pKillDeathCount.transform.Find("KillLabel").GetComponent<UILabel>().color = new Color(1, 1, 1);
		}
		
		int deathRank = 0;
		
		int deathRankCount = 1;
		int prevDeathPoint = 999999;
		foreach(KeyValuePair<Unit, int> num in sortedDeathArrowUnits)
		{
			if (prevDeathPoint < num.Value)
			{
				deathRankCount++;
			}
			if (num.Key == m_pMe)
			{
				deathRank = deathRankCount;
				break;
			}
			prevDeathPoint = num.Value;
		}
		
		if (deathRank == 1)
		{
			m_pKillDeathCount.transform.Find("DeathLabel").GetComponent<UILabel>().color = new Color((float)(246/255f), (float)(225/255f), (float)(20/255f));
		}
		else if (deathRank == 2)
		{
			m_pKillDeathCount.transform.Find("DeathLabel").GetComponent<UILabel>().color = new Color((float)(175/255f), (float)(175/255f), (float)(175/255f));
		}
		else if (deathRank == 3)
		{
			m_pKillDeathCount.transform.Find("DeathLabel").GetComponent<UILabel>().color = new Color((float)(200/255f), (float)(150/255f), (float)(40/255f));
		}
		else
		{
			m_pKillDeathCount.transform.Find("DeathLabel").GetComponent<UILabel>().color = new Color(1, 1, 1);
		}
	}
	
	/// <summary>
	/// Result-panel snapshot of another user: name, id as text, grade, computer flag and skills
	/// with nulls for empty slots.
	/// </summary>
	public class UserInfo
	{
		public string	m_strName;
		public string	m_strSrl;
		public int		m_iGrade;
		public bool		m_isCom;
		public List<Skill>	m_lSkillList;
	}
	
	/// <summary>
	/// One row of the arrow result table, built in ShowArrowGameOverUI and sorted by m_iRank.
	/// </summary>
	public class ArrowUserRankInfo
	{
		public string	m_strName;
		public int		m_iSrl;
		public int		m_iGrade;
		public int		m_iRank;
		public int		m_iRankBonus;
		public int		m_iKillCount;
		public int		m_iDamage;
		public int		m_iDeathCount;
		public int		m_iScore;
	}
}
