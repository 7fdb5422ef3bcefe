/*
 * Runs the pre-match room screen. Start creates the shared Ok, OkCancel and loading panels that
 * later methods depend on, so it must run before the rest. RefreshReadyScene redraws user slots,
 * ready and team state, and the mode display from UserManager. Incoming gate data goes through
 * RefreshReadyScene(data) into GateServerRecv, which updates users, map, mode, chat and kicks
 * before the redraw. Local changes are sent to the gate server as UTF-8 JSON. Update pumps
 * GateServer every frame, counts matching-wait seconds, and collects chat keyboard input. It also
 * handles Escape and defers gate errors to a coroutine that shows the matching dialog.
 */
using System;
using System.Text;
using UnityEngine;
using ChemiJson;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One instance per ready scene. Start registers it with GateServer, and its fields hold per-scene
/// state that is reset in Start.
/// </summary>
public class sready_sceneMaker : MonoBehaviour
{
    public GameObject m_pPlayBtn;
    public GameObject m_pModeChangeBtn;
    public GameObject m_pTeamChangeBtn;

    public UIGrid m_pGrid;
    public UIGrid m_pChatGrid;
    public GameObject m_pOkPanel;
    public GameObject m_pOkCancelPanel;
    public GameObject m_pLoadingPanel;
    public GameObject m_pSelectModePanel;
    public GameObject m_pTutorialPanel;

    public UILabel m_pRoomName;
    public UILabel m_pTeamWarning;
    public UILabel m_pReadyWarning;

    public UISprite m_pCurModeSpr;

    public GameObject m_pMapSelect;
    public GameObject m_pMessageBoard;

    /// <summary>
    /// Set by OpenKickPanel from the slot label's text, read by KickYes to find the user through
    /// GetUserById, and cleared by KickCancel.
    /// </summary>
    public string m_strKickUserName;

    /// <summary>
    /// Non-null only while an on-screen keyboard opened by OpenChat is pending; Update polls it,
    /// sends the text once done, then nulls it.
    /// </summary>
    private TouchScreenKeyboard m_pChatKeyboard;

    private int m_iRequestStartMatchCount = 0;
    /// <summary>
    /// Seconds accumulator and tick counter for the matching wait; Update advances them only while
    /// GateServer reports matching standby.
    /// </summary>
    private float m_fMatchingTimer = 0.0f;
    private int m_iMatchingCount = 0;
    private float m_fDelayTimer = 0.0f;
    private int m_iDelayCount = 0;

    /// <summary>
    /// Recomputed by RefreshReadyScene for the room master; StartBtn sends the start only when both
    /// are true.
    /// </summary>
    private bool m_isGameReadyOk = false;
    private bool m_isGameTeamOk = false;

    private int m_iLoadingImg = 0;

    private bool m_isOkPanelOut = false;

    /// <summary>
    /// Serial of the user in the last RequestFriend call, reused when the friend error callback
    /// reports the user as already a friend.
    /// </summary>
    private int m_iFriendReqSrl = 0;

    /// <summary>
    /// Device IP seen on the previous one-second check; a change from m_strNowIp is treated as a
    /// lost connection.
    /// </summary>
    private string m_strOldIp = string.Empty;
    private string m_strNowIp = string.Empty;

    /// <summary>
    /// Time since the last SecondUpdate, in seconds.
    /// </summary>
    private float m_fSecTime = 0.0f;

    /// <summary>
    /// Current tutorial page and mode; the mode is used directly as a child index of
    /// "TutorialList", so mode values must match the child order there.
    /// </summary>
    private int m_iNowTutorialIndex = 0;
    private int m_iNowTutorialMode = 0;

    /// <summary>
    /// Raised when a gate error should be reported; Update consumes it once and starts
    /// CheckDisconnected, which reads m_eGateServerErrorType.
    /// </summary>
    public bool m_isGateServerError = false;
    public GateServer.GateServerError m_eGateServerErrorType;

    /// <summary>
    /// Set once this client sends a master-kick vote, so MasterKick refuses a second vote until the
    /// scene starts again.
    /// </summary>
    private bool m_isMasterKickVote = false;

    // Use this for initialization
    void Start()
    {
        // Points GateServer at this ready scene instead of the lobby scene, so later GateServer
        // references reach this instance.
        GateServer.GetInst().m_pLobbySceneMaker = null;
        GateServer.GetInst().m_pReadySceneMaker = this;

        m_isMasterKickVote = false;

        // Dialog panels are cloned from Resources and parented under "UI Root". Setting
        // transform.parent keeps world scale, so localScale is reset to 1 right after.
        m_pOkPanel = Instantiate(Resources.Load("UI/OkPanel") as GameObject);
        m_pOkCancelPanel = Instantiate(Resources.Load("UI/OkCancelPanel") as GameObject);

        m_pOkPanel.transform.parent = GameObject.Find("UI Root").transform;
        m_pOkCancelPanel.transform.parent = GameObject.Find("UI Root").transform;

        m_pOkPanel.transform.localScale = new Vector3(1f, 1f, 1f);
        m_pOkCancelPanel.transform.localScale = new Vector3(1f, 1f, 1f);

        // Hidden until OpenOkPanel or OpenOkCancelPanel activates them.
        m_pOkPanel.SetActive(false);
        m_pOkCancelPanel.SetActive(false);

        m_pLoadingPanel = Instantiate(Resources.Load("UI/LoadingPanel") as GameObject);

        m_pLoadingPanel.transform.parent = GameObject.Find("UI Root").transform;
        m_pLoadingPanel.transform.localScale = new Vector3(1f, 1f, 1f);

        m_pLoadingPanel.SetActive(false);

        m_pRoomName.text = UserManager.GetInst().m_strRoomName;

        // Blanks every chat label left in the scene's grid.
        ClearChat();

        m_isGameReadyOk = false;
        m_isGameTeamOk = false;

        // A null argument redraws from the current UserManager state without parsing any packet.
        RefreshReadyScene(null);

        // The message board is cloned under "Panel1" at local origin with unit scale.
        GameObject messageBoard = Instantiate(m_pMessageBoard);
        messageBoard.transform.parent = GameObject.Find("Panel1").transform;
        messageBoard.transform.localScale = new Vector3(1, 1, 1);
        messageBoard.transform.localPosition = new Vector3(0, 0, 0);

        // Starting at 1 makes the first standby frame cross the one-second threshold at once, so
        // the wait text appears immediately with count 0.
        m_fMatchingTimer = 1.0f;
        m_iMatchingCount = 0;

        m_fDelayTimer = 0.0f;
        m_iDelayCount = 0;

        // Baseline for the IP comparison in SecondUpdate.
        m_strOldIp = SubUtil.GetDeviceIp();

		PlayerPrefs.SetInt("LastMode", UserManager.GetInst().m_iGameMode);
	}

	/// <summary>
	/// Runs about once a second from Update. If the device IP differs from the last one, it takes
	/// the new IP as baseline so the dialog appears once per change. It then closes the gate socket
	/// and shows a dialog in the LOBBYGO state.
	/// </summary>
	public void SecondUpdate()
	{
		m_strNowIp = SubUtil.GetDeviceIp();

		if(!m_strNowIp.Equals(m_strOldIp))
		{
			m_strOldIp = SubUtil.GetDeviceIp();

			GateServer.GetInst().CloseSocket();
			
			OpenOkPanel("네트워크 연결이 종료되었습니다. 로비로 돌아갑니다.", OkPanel.OKPANELSTATE.LOBBYGO);
		}
	}

    // Update is called once per frame
    void Update()
    {
		// The accumulator is reset to 0 rather than reduced by 1, so the remainder is dropped and
		// each interval is at least one second.
		m_fSecTime += Time.deltaTime;

		if(m_fSecTime >= 1.0f)
		{
			SecondUpdate();

			m_fSecTime = 0.0f;
		}

        // The gate connection is advanced every frame, before the standby and error checks below
        // read its state.
        GateServer.GetInst().Update();

        if (GateServer.GetInst().GetMatchingStandBy())
        {
            m_fMatchingTimer += Time.deltaTime;

            if (m_fMatchingTimer  > 1)
            {
                // The count is tested before it is incremented. With a limit of 3, ticks show 0,
                // 1, 2 and 3, and the fifth tick times out, about four seconds after the first.
                if (m_iMatchingCount > Globals.NETWORK_MATCHING_SEC)
                {
                    // Ends standby and closes the socket, then raises the error flag, which the
                    // check at the end of this same Update call picks up as MATCH_TIMEOUT.
                    GateServer.GetInst().SetMatchingStandBy(false);
                    GateServer.GetInst().CloseSocket();

                    m_fMatchingTimer = 1;
                    m_iMatchingCount = 0;

					m_isGateServerError = true;
					m_eGateServerErrorType = GateServer.GateServerError.MATCH_TIMEOUT;
                }
                else
                {
                    OpenLoadinPanel(LanguageManager.GetInst().GetText("GAMEMATCHINGSTANDBY", m_iMatchingCount.ToString()), true);

                    m_iMatchingCount++;
                }

                m_fMatchingTimer = 0.0f;
            }
        }

        if (m_pChatKeyboard != null && m_pChatKeyboard.done)
        {
            // The message is shown locally with the player's own user before it is broadcast to
            // the room.
            UpdateChat(UserManager.GetInst().m_pMe, m_pChatKeyboard.text);

            SendChat(m_pChatKeyboard.text);

            m_pChatKeyboard = null;
        }

        // Escape closes only the topmost open item, in this priority: Ok panel (as OK), OkCancel
        // panel (as Cancel), the top bar's message board, mode selection, tutorial. With none open
        // and no loading panel showing, it leaves for the lobby.
        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {
            if (m_pOkPanel.activeSelf == true)
            {
                m_pOkPanel.GetComponent<OkPanel>().OkBtn();
            }
            else if (m_pOkCancelPanel.activeSelf == true)
            {
                m_pOkCancelPanel.GetComponent<OkCancelPanel>().CancelBtn();
            }
            else if (GameObject.Find("TopBar1(Clone)").transform.Find("AllMessageBoardPanel").gameObject.activeSelf == true)
            {
                GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().AllMessageBoardCloseBtn();
            }
            else if(m_pSelectModePanel.activeSelf == true)
            {
                CloseSelectMode();
            }
            else if (m_pTutorialPanel.activeSelf == true)
            {
                CloseTutorial();
            }
            else if (m_pLoadingPanel.activeSelf == false)
            {
                BackBtn();
            }
        }

        if (m_isGateServerError == true)
        {
            // Cleared before the coroutine starts so one error produces one report.
            m_isGateServerError = false;

            StartCoroutine(CheckDisconnected());
        }
    }

    /// <summary>
    /// Waits one second, then reports the stored gate error unless ErrorExceptionHandler has
    /// already flagged an error. Each listed type shows "DISCONNECTED" plus a type-specific text
    /// and returns to the lobby. CONNECT_IP_ERROR instead reconnects, and types not listed show
    /// nothing.
    /// </summary>
    IEnumerator CheckDisconnected()
    {
        yield return new WaitForSeconds(1f);

        if (ErrorExceptionHandler.Instance.m_isError == false)
        {
            switch (m_eGateServerErrorType)
            {
                case GateServer.GateServerError.CONNECT_ALLREADY:

                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_CONNECT_ALLREADY"), OkPanel.OKPANELSTATE.LOBBYGO);
                    break;

                case GateServer.GateServerError.CONNECTED_EXCEPTION:

                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_CONNECTED_EXCEPTION"), OkPanel.OKPANELSTATE.LOBBYGO);
                    break;

                case GateServer.GateServerError.CONNECT_EXCEPTION:

                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_CONNECT_EXCEPTION"), OkPanel.OKPANELSTATE.LOBBYGO);
                    break;

                case GateServer.GateServerError.CONNECT_TIMEOUT:

                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_CONNECT_TIMEOUT"), OkPanel.OKPANELSTATE.LOBBYGO);
                    break;

                case GateServer.GateServerError.MATCH_TIMEOUT:

                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_MATCH_TIMEOUT"), OkPanel.OKPANELSTATE.LOBBYGO);
                    break;

                case GateServer.GateServerError.PACKET:

                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_PACKET_ERROR"), OkPanel.OKPANELSTATE.LOBBYGO);
                    break;

                case GateServer.GateServerError.RECVED_EXCEPTION:

                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_RECVED_EXCEPTION"), OkPanel.OKPANELSTATE.LOBBYGO);
                    break;

                case GateServer.GateServerError.RECV_EXCEPTION:

                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_RECV_EXCEPTION"), OkPanel.OKPANELSTATE.LOBBYGO);
                    break;

                case GateServer.GateServerError.RECV_ZERO:

                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_RECV_ZERO"), OkPanel.OKPANELSTATE.LOBBYGO);
                    break;

                case GateServer.GateServerError.ROOM_FULL:

                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("ROOM_FULL"), OkPanel.OKPANELSTATE.LOBBYGO);
                    break;

                case GateServer.GateServerError.ROOM_VER_DIFFERENT:

                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("ROOM_NO_VERSION"), OkPanel.OKPANELSTATE.LOBBYGO);
                    break;

                case GateServer.GateServerError.SENDED_EXCEPTION:

                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_SENDED_EXCEPTION"), OkPanel.OKPANELSTATE.LOBBYGO);
                    break;

                case GateServer.GateServerError.SEND_EXCEPTION:

                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_SEND_EXCEPTION"), OkPanel.OKPANELSTATE.LOBBYGO);
                    break;

                case GateServer.GateServerError.CONNECT_IP_ERROR:

                    // Clears the first-connect flag before reconnecting instead of showing a
                    // dialog.
                    GateServer.GetInst().m_isFirstConnect = false;

                    GateServer.GetInst().Connect();

                    break;
            }
        }
    }

    /// <summary>
    /// The loading panel is hidden first so the dialog does not share the screen with a loading
    /// state. The panel object is activated before its component is told what to show.
    /// </summary>
    public void OpenOkPanel(string strText, OkPanel.OKPANELSTATE state)
    {
        if (m_pLoadingPanel.activeSelf == true)
        {
            m_pLoadingPanel.SetActive(false);
        }

        m_pOkPanel.SetActive(true);
        m_pOkPanel.GetComponent<OkPanel>().OpenOkPanel(strText, state);
    }

    public void OpenOkCancelPanel(string strText, OkCancelPanel.OKCANCELPANELSTATE state)
    {
        m_pOkCancelPanel.SetActive(true);
        m_pOkCancelPanel.GetComponent<OkCancelPanel>().OpenOkCancelPanel(strText, state);
    }

    /// <summary>
    /// Walks the chat grid from the last child down and empties each label's text; every child must
    /// carry a UILabel.
    /// </summary>
    private void ClearChat()
    {
        for (int i = m_pChatGrid.GetChildList().Count - 1; i >= 0; i--)
        {
            UILabel uiLabel = m_pChatGrid.GetChild(i).GetComponent<UILabel>();

            uiLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Closes the gate socket before the faded switch to the "SLobby" scene.
    /// </summary>
    public void BackBtn()
    {
        GateServer.GetInst().CloseSocket();

        AutoFade.LoadLevel("SLobby", 0.3f, 0.3f, Color.black);
    }

    /// <summary>
    /// For the room master, it refreshes to recompute the ready and team flags. It returns silently
    /// if either fails; otherwise it clears both and requests the match. Other players toggle their
    /// own ready state and send it.
    /// </summary>
    public void StartBtn()
    {
        if (UserManager.GetInst().IsRoomMaster() == true)
        {
            RefreshReadyScene(null);

            if (m_isGameReadyOk == false || m_isGameTeamOk == false)
            {
                return;
            }

            m_isGameReadyOk = false;
            m_isGameTeamOk = false;

            SendStartInfo();
        }
        else
        {
            if (UserManager.GetInst().m_pMe.m_isReady == true)
            {
                SendReadyChangeInfo(false);
            }
            else
            {
                SendReadyChangeInfo(true);
            }
        }
    }

    /// <summary>
    /// True when every user in UserManager is ready. With zero users the counts are both 0, so it
    /// also returns true. RefreshReadyScene marks the master ready, so the master always counts.
    /// </summary>
    public bool UsersReadyCheck()
    {
        int iUserCount = UserManager.GetInst().GetUserCount();

        int iReadyCount = 0;

        for (int i = 0; i < iUserCount; i++)
        {
            User pUser = UserManager.GetInst().GetUser(i);

            if (pUser.m_isReady == true)
            {
                iReadyCount++;
            }
        }

        if (iReadyCount == iUserCount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks team sizes only when the mode value is 1; every other mode passes. Each user's team
    /// value indexes a two-slot array, and it fails as soon as a team exceeds two. For example,
    /// teams 0, 0, 0, 1 fail on the third 0.
    /// </summary>
    public bool UsersTeamCheck()
    {
        int[] iTeamCount = new int[2];

        if (UserManager.GetInst().m_iGameMode == 1)
        {
            for (int i = 0; i < UserManager.GetInst().GetUserCount(); i++)
            {
                iTeamCount[UserManager.GetInst().GetUser(i).m_iTeam]++;

                if (iTeamCount[UserManager.GetInst().GetUser(i).m_iTeam] > 2)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Shared redraw entry point. Incoming packet bytes are applied first, then the map, slots,
    /// button sprites, warnings and mode display are rebuilt from UserManager.
    /// </summary>
    public void RefreshReadyScene(byte[] data)
    {
        if (data != null)
        {
            GateServerRecv(data);
        }

        m_pMapSelect.GetComponent<sready_mapSelect>().RefreshValue(UserManager.GetInst().m_strMapName);

        // The master is forced ready on every refresh, so the master never blocks UsersReadyCheck.
        UserManager.GetInst().GetMasterUser().m_isReady = true;

        // Every slot up to Globals.MAX_ROOM_USER is refreshed with the user at the same index, so
        // the grid needs at least that many children.
        for (int i = 0; i < Globals.MAX_ROOM_USER; i++)
        {
            sready_charSlot pCharacterBack = m_pGrid.GetChild(i).GetComponent<sready_charSlot>();

            pCharacterBack.RefreshInfo(UserManager.GetInst().GetUser(i), i);
        }

        if (UserManager.GetInst().IsRoomMaster() == true)
        {
            // Starting needs all users ready and at least two users; a lone master is never
            // cleared to start.
            if (UsersReadyCheck() == true && UserManager.GetInst().GetUserCount() >= 2)
            {
                m_isGameReadyOk = true;
            }
            else
            {
                m_isGameReadyOk = false;
            }

            if (UsersTeamCheck() == false)
            {
                m_isGameTeamOk = false;
            }
            else
            {
                m_isGameTeamOk = true;
            }

            // The active start sprite is used only when both checks pass; otherwise the alternate
            // start sprite is shown.
            if (m_isGameReadyOk == true && m_isGameTeamOk == true)
            {
                m_pPlayBtn.transform.Find("Background").GetComponent<UISprite>().spriteName = "lobby_start_btn";                
                m_pPlayBtn.GetComponent<UIButton>().normalSprite = "lobby_start_btn";
            }
            else
            {
				m_pPlayBtn.transform.Find("Background").GetComponent<UISprite>().spriteName = "lobby_startb_btn";
                m_pPlayBtn.GetComponent<UIButton>().normalSprite = "lobby_startb_btn";
            }

            m_pModeChangeBtn.SetActive(true);
        }
        else
        {
            m_pPlayBtn.transform.Find("Background").GetComponent<UISprite>().spriteName = "lobby_ready_btn";
            m_pPlayBtn.GetComponent<UIButton>().normalSprite = "lobby_ready_btn";

            m_pModeChangeBtn.SetActive(false);
        }

        // Only team mode shows the team-change button; free-for-all and every other mode hide it.
        if (UserManager.GetInst().m_iGameMode == (int)E_GAME_MODE.MODE_TEAM)
        {
            m_pCurModeSpr.GetComponent<UISprite>().spriteName = "lobby_smallteams_btn";

            m_pTeamChangeBtn.SetActive(true);
        }
        else if(UserManager.GetInst().m_iGameMode == (int)E_GAME_MODE.MODE_FFA)
        {
            m_pCurModeSpr.GetComponent<UISprite>().spriteName = "lobby_smallfree_btn";
            
            m_pTeamChangeBtn.SetActive(false);
        }
        else
        {
            m_pCurModeSpr.GetComponent<UISprite>().spriteName = "lobby_smallarrow_btn";

            m_pTeamChangeBtn.SetActive(false);
        }

        // This warning is shown to all players, not only the master, once two or more users are
        // present and someone is not ready.
        if (UsersReadyCheck() == false && UserManager.GetInst().GetUserCount() >= 2)
        {
            m_pReadyWarning.gameObject.SetActive(true);
            m_pReadyWarning.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ROOM_NOREADY_WARNING");
        }
        else
        {
            m_pReadyWarning.gameObject.SetActive(false);
        }

        if (UsersTeamCheck() == false)
        {
            m_pTeamWarning.gameObject.SetActive(true);
            m_pTeamWarning.text = LanguageManager.GetInst().GetText("VSTEAM_ERROR");
        }
        else
        {
            m_pTeamWarning.gameObject.SetActive(false);
        }

        // A mode change ends in a refresh, so this also closes the mode panel after a selection.
        if (m_pSelectModePanel.activeSelf == true)
        {
            m_pSelectModePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the waiting panel with the current matching count and refresh set, then asks the gate
    /// server to match the room.
    /// </summary>
    public void SendStartInfo()
    {
        OpenLoadinPanel(LanguageManager.GetInst().GetText("GAMEMATCHINGSTANDBY", m_iMatchingCount.ToString()), true, true);

        GateServer.GetInst().SendRoomMatchPacket();
    }

    /// <summary>
    /// Sends {"roomMap": name} as a room hash. Every local user is marked not ready first, and the
    /// refresh then re-marks the master ready before the packet goes out.
    /// </summary>
    public void SendMapChangeInfo(string mapName)
    {
        JsonObjectCollection pCollection = new JsonObjectCollection();

        pCollection.Add(new JsonStringValue("roomMap", mapName));

        for (int i = 0; i < UserManager.GetInst().GetUserCount(); i++ )
        {
            UserManager.GetInst().GetUser(i).m_isReady = false;
        }

        RefreshReadyScene(null);

        GateServer.GetInst().SendRoomHashSet(Encoding.UTF8.GetBytes(pCollection.ToString()));
    }

    /// <summary>
    /// Stores the chosen mode, switches to that mode's first map and sends the map change, then
    /// closes the map list. Two room hash packets go out: the map first, then {"mode", "isTeam"}.
    /// Receivers handle each one separately in GateServerRecv.
    /// </summary>
    public void SendModeChangeInfo()
    {
        PlayerPrefs.SetInt("LastMode", UserManager.GetInst().m_iGameMode);

        string strNewMap = m_pMapSelect.GetComponent<sready_mapSelect>().FirstModeMap(UserManager.GetInst().m_iGameMode);

        m_pMapSelect.GetComponent<sready_mapSelect>().RefreshValue(strNewMap);

        SendMapChangeInfo(strNewMap);

        for (int i = 0; i < UserManager.GetInst().GetUserCount(); i++)
        {
            UserManager.GetInst().GetUser(i).m_isReady = false;
        }

        RefreshReadyScene(null);

        if (m_pMapSelect.transform.Find("Scroll View").gameObject.activeSelf == true)
        {
            m_pMapSelect.transform.Find("Scroll View").gameObject.SetActive(false);
            m_pMapSelect.transform.Find("Back").gameObject.SetActive(false);
        }

        JsonObjectCollection pCollection = new JsonObjectCollection();

        pCollection.Add(new JsonNumericValue("mode", UserManager.GetInst().m_iGameMode));
        // isTeam is read from the mode info table indexed by the mode value, so the table needs an
        // entry at that index.
        pCollection.Add(new JsonBooleanValue("isTeam", GameInfoManager.GetInst().m_pModeInfo[UserManager.GetInst().m_iGameMode].m_isTeam));

        GateServer.GetInst().SendRoomHashSet(Encoding.UTF8.GetBytes(pCollection.ToString()));
    }

    /// <summary>
    /// Opens mode selection and tints each of the three entries. Mode info indices 0, 1 and 2
    /// correspond to the free-for-all, team and arrow entries, as in the Select methods below.
    /// Active modes are white, and inactive ones are 0.3 grey.
    /// </summary>
    public void SelectMode()
    {
		m_pSelectModePanel.SetActive (true);

		if(GameInfoManager.GetInst().m_pModeInfo[0].m_isActive == true)
		{			
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Label").GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Label_s").GetComponent<UILabel>().color = new Color(1f, 1f, 1f);            
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Sprite").GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Background").GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
		}
		else
		{
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Label").GetComponent<UILabel>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Label_s").GetComponent<UILabel>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Sprite").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Background").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
		}

        if (GameInfoManager.GetInst().m_pModeInfo[1].m_isActive == true)
        {
			m_pSelectModePanel.transform.Find("Team Mode").Find("Label").GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
            m_pSelectModePanel.transform.Find("Team Mode").Find("Label_s").GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
            m_pSelectModePanel.transform.Find("Team Mode").Find("Sprite").GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
            m_pSelectModePanel.transform.Find("Team Mode").Find("Background").GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
        }
        else
        {
			m_pSelectModePanel.transform.Find("Team Mode").Find("Label").GetComponent<UILabel>().color = new Color(0.3f, 0.3f, 0.3f);
            m_pSelectModePanel.transform.Find("Team Mode").Find("Label_s").GetComponent<UILabel>().color = new Color(0.3f, 0.3f, 0.3f);
            m_pSelectModePanel.transform.Find("Team Mode").Find("Sprite").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
            m_pSelectModePanel.transform.Find("Team Mode").Find("Background").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
        }

        if (GameInfoManager.GetInst().m_pModeInfo[2].m_isActive == true)
        {
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("Label").GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
            m_pSelectModePanel.transform.Find("Arrow Mode").Find("Label_s").GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
            m_pSelectModePanel.transform.Find("Arrow Mode").Find("Sprite").GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
            m_pSelectModePanel.transform.Find("Arrow Mode").Find("Background").GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
        }
        else
        {
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("Label").GetComponent<UILabel>().color = new Color(0.3f, 0.3f, 0.3f);
            m_pSelectModePanel.transform.Find("Arrow Mode").Find("Label_s").GetComponent<UILabel>().color = new Color(0.3f, 0.3f, 0.3f);
            m_pSelectModePanel.transform.Find("Arrow Mode").Find("Sprite").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
            m_pSelectModePanel.transform.Find("Arrow Mode").Find("Background").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
        }
    }

    public void CloseSelectMode()
    {
        m_pSelectModePanel.SetActive(false);
    }

    /// <summary>
    /// Ignored when mode info 0 is inactive, so a greyed entry does nothing when pressed.
    /// </summary>
    public void SelectSingleHide()
    {
        if (GameInfoManager.GetInst().m_pModeInfo[0].m_isActive == true)
        {
            UserManager.GetInst().m_iGameMode = (int)E_GAME_MODE.MODE_FFA;

            SendModeChangeInfo();
        }
    }

    public void SelectTeamHide()
    {
        if (GameInfoManager.GetInst().m_pModeInfo[1].m_isActive == true)
        {
            UserManager.GetInst().m_iGameMode = (int)E_GAME_MODE.MODE_TEAM;

            SendModeChangeInfo();
        }
    }

    public void SelectArrow()
    {
        if (GameInfoManager.GetInst().m_pModeInfo[2].m_isActive == true)
        {
            UserManager.GetInst().m_iGameMode = (int)E_GAME_MODE.MODE_ARROW;

            SendModeChangeInfo();
        }
    }

    /// <summary>
    /// Each tutorial opener closes mode selection, starts at page 0 for its mode, and shows the
    /// panel.
    /// </summary>
    public void FFAOpenTutorial()
    {
        CloseSelectMode();

        m_iNowTutorialIndex = 0;
        m_iNowTutorialMode = (int)E_GAME_MODE.MODE_FFA;

        ShowTutorialPanel();
    }

    public void TeamOpenTutorial()
    {
        CloseSelectMode();

        m_iNowTutorialIndex = 0;
        m_iNowTutorialMode = (int)E_GAME_MODE.MODE_TEAM;

        ShowTutorialPanel();
    }

    public void ArrowOpenTutorial()
    {
        CloseSelectMode();

        m_iNowTutorialIndex = 0;
        m_iNowTutorialMode = (int)E_GAME_MODE.MODE_ARROW;

        ShowTutorialPanel();
    }

    /// <summary>
    /// Activates only the mode's child under "TutorialList" and only the current page inside it.
    /// Prev is hidden on page 0 and Next on the last page. For example, with three pages, index 2
    /// hides Next.
    /// </summary>
    public void ShowTutorialPanel()
    {
        for (int i = 0; i < m_pTutorialPanel.transform.Find("TutorialList").childCount; i++)
        {
            if (m_iNowTutorialMode == i)
            {
                m_pTutorialPanel.transform.Find("TutorialList").GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                m_pTutorialPanel.transform.Find("TutorialList").GetChild(i).gameObject.SetActive(false);
            }
        }


        for (int i = 0; i < m_pTutorialPanel.transform.Find("TutorialList").GetChild(m_iNowTutorialMode).childCount; i++)
        {
            if (m_iNowTutorialIndex == i)
            {
                m_pTutorialPanel.transform.Find("TutorialList").GetChild(m_iNowTutorialMode).GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                m_pTutorialPanel.transform.Find("TutorialList").GetChild(m_iNowTutorialMode).GetChild(i).gameObject.SetActive(false);
            }
        }

        m_pTutorialPanel.transform.Find("PrevBtn").gameObject.SetActive(true);
        m_pTutorialPanel.transform.Find("NextBtn").gameObject.SetActive(true);

        if (m_iNowTutorialIndex == 0)
        {
            m_pTutorialPanel.transform.Find("PrevBtn").gameObject.SetActive(false);
        }

        if (m_iNowTutorialIndex == m_pTutorialPanel.transform.Find("TutorialList").GetChild(m_iNowTutorialMode).childCount - 1)
        {
            m_pTutorialPanel.transform.Find("NextBtn").gameObject.SetActive(false);
        }

        m_pTutorialPanel.SetActive(true);
    }

    /// <summary>
    /// Stays in range only because ShowTutorialPanel hides Next on the last page.
    /// </summary>
    public void NextTutorial()
    {
        m_iNowTutorialIndex++;

        ShowTutorialPanel();
    }

    /// <summary>
    /// Stays at or above zero only because ShowTutorialPanel hides Prev on page 0.
    /// </summary>
    public void PrevTutorial()
    {
        m_iNowTutorialIndex--;

        ShowTutorialPanel();
    }

    /// <summary>
    /// Closing a tutorial returns to mode selection rather than to the room.
    /// </summary>
    public void CloseTutorial()
    {
        m_pTutorialPanel.SetActive(false);

        SelectMode();
    }

    /// <summary>
    /// The remaining kick allowance comes from PlayerPrefs, defaulting to 0, so kicks are refused
    /// until the key is set. Any nonzero value allows the kick. The stored count is decremented
    /// before {"bc":"kick","data":{"userSrl":n}} is broadcast.
    /// </summary>
    public void SendKickUserInfo(int userSrl)
    {
		int iMasterKickLimitCount = PlayerPrefs.GetInt("RoomMasterKickLimitCount", 0);

        if (iMasterKickLimitCount != 0)
        {
            JsonObjectCollection pCollection = new JsonObjectCollection();

            pCollection.Add(new JsonStringValue("bc", "kick"));

            JsonObjectCollection pCollectionData = new JsonObjectCollection("data");

            pCollectionData.Add(new JsonNumericValue("userSrl", userSrl));

            pCollection.Add(pCollectionData);

			iMasterKickLimitCount --;
			
			PlayerPrefs.SetInt("RoomMasterKickLimitCount", iMasterKickLimitCount);

            GateServer.GetInst().SendBcPacket(Encoding.UTF8.GetBytes(pCollection.ToString()));
        }
        else
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("ROOM_MASTER_KICK_LIMIT_COUNT", ConstManager.GetInst().GetConstValue("ROOM_MASTER_KICK_LIMIT_COUNT")), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    /// <summary>
    /// The local user is updated before the {"isReady"} user hash is sent, so the next refresh
    /// already shows the new state.
    /// </summary>
    public void SendReadyChangeInfo(bool ready)
    {
        UserManager.GetInst().m_pMe.m_isReady = ready;

        JsonObjectCollection pCollection = new JsonObjectCollection();

        pCollection.Add(new JsonBooleanValue("isReady", UserManager.GetInst().m_pMe.m_isReady));

        GateServer.GetInst().SendUserHashSet(Encoding.UTF8.GetBytes(pCollection.ToString()));
    }

    /// <summary>
    /// Blocks a second vote in this scene; otherwise it asks for confirmation with the MASTERKICK
    /// dialog state.
    /// </summary>
    public void MasterKick()
    {
        if (m_isMasterKickVote == true)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("ALLREADY_MASTER_KICK_VOTE"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else
        {
            OpenOkCancelPanel(LanguageManager.GetInst().GetText("MASTER_KICK"), OkCancelPanel.OKCANCELPANELSTATE.MASTERKICK);
        }
    }

    /// <summary>
    /// Uses the same PlayerPrefs allowance pattern as kicks, with its own key and a default of 0. A
    /// permitted vote decrements the allowance, marks this client as having voted, and broadcasts
    /// "masterKick". It then shows the accrued-kick threshold.
    /// </summary>
    public void SendMasterKickInfo()
    {
		int iMasterKickVoteLimitCount = PlayerPrefs.GetInt("RoomMasterKickVoteLimitCount", 0);

		if (iMasterKickVoteLimitCount != 0)
        {
            JsonObjectCollection pCollection = new JsonObjectCollection();

            pCollection.Add(new JsonStringValue("bc", "masterKick"));

			iMasterKickVoteLimitCount --;

            m_isMasterKickVote = true;
			
			PlayerPrefs.SetInt("RoomMasterKickVoteLimitCount", iMasterKickVoteLimitCount);

            GateServer.GetInst().SendBcPacket(Encoding.UTF8.GetBytes(pCollection.ToString()));

            OpenOkPanel(LanguageManager.GetInst().GetText("MASTER_KICK_CONFIRM", ConstManager.GetInst().GetConstValue("ROOM_MASTER_ACCRUE_KICK_COUNT")), OkPanel.OKPANELSTATE.NORMAL);
        }
        else
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("ROOM_MASTER_KICK_ACCRUE_LIMIT_COUNT", ConstManager.GetInst().GetConstValue("ROOM_MASTER_KICK_VOTE_LIMIT_COUNT")), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    /// <summary>
    /// Flips the local team between 1 and 0, with any nonzero value becoming 0. It redraws, then
    /// sends the new team as a user hash.
    /// </summary>
    public void SendTeamChangeInfo()
    {
        if (UserManager.GetInst().m_pMe.m_iTeam == 0)
        {
            UserManager.GetInst().m_pMe.m_iTeam = 1;
        }
        else
        {
            UserManager.GetInst().m_pMe.m_iTeam = 0;
        }

        RefreshReadyScene(null);

        JsonObjectCollection pCollection = new JsonObjectCollection();

        pCollection.Add(new JsonNumericValue("team", UserManager.GetInst().m_pMe.m_iTeam));

        GateServer.GetInst().SendUserHashSet(Encoding.UTF8.GetBytes(pCollection.ToString()));
    }

    /// <summary>
    /// Broadcasts {"bc":"chat","data":{"userSrl","msg"}}. The serial is sent as a string, and the
    /// receiver parses its text, so either form works.
    /// </summary>
    private void SendChat(string msg)
    {
        JsonObjectCollection pCollection = new JsonObjectCollection();

        pCollection.Add(new JsonStringValue("bc", "chat"));

        JsonObjectCollection pCollectionData = new JsonObjectCollection("data");

        pCollectionData.Add(new JsonStringValue("userSrl", UserManager.GetInst().m_pMe.m_strUniqueId));
        pCollectionData.Add(new JsonStringValue("msg", msg));

        pCollection.Add(pCollectionData);

        GateServer.GetInst().SendBcPacket(Encoding.UTF8.GetBytes(pCollection.ToString()));
    }

    /// <summary>
    /// Decodes the bytes as UTF-8 JSON. A top-level "srl" marks a per-user hash update. Otherwise
    /// it handles a room "hash" (map, mode) and/or a "bc" broadcast (kick, chat, masterKick).
    /// </summary>
    public void GateServerRecv(byte[] data)
    {
        string strText = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);

        JsonTextParser pTextParser = new JsonTextParser();

        JsonObjectCollection pCollection = (JsonObjectCollection)pTextParser.Parse(strText);

        if (pCollection["srl"] != null)
        {
            int iUserSrl = Int32.Parse(pCollection["srl"].GetValue().ToString());

            JsonObjectCollection collectionHash = (JsonObjectCollection)pCollection["hash"];

            int iUserCount = UserManager.GetInst().GetUserCount();

            for (int i = 0; i < iUserCount; i++)
            {
                User pUser = UserManager.GetInst().GetUser(i);

                // The serial is parsed and turned back into a string before comparing, so "042"
                // becomes 42 and matches a unique id of "42".
                if (pUser.m_strUniqueId.Equals(iUserSrl.ToString()) == true)
                {
                    if (collectionHash["isReady"] != null)
                    {
                        pUser.m_isReady = Boolean.Parse(collectionHash["isReady"].GetValue().ToString());
                    }
                    if (collectionHash["team"] != null)
                    {
                        pUser.m_iTeam = Int32.Parse(collectionHash["team"].GetValue().ToString());
                    }

                    break;
                }
            }
        }
        else
        {
            if (pCollection["hash"] != null)
            {
                JsonObjectCollection pCollectionHash = (JsonObjectCollection)pCollection["hash"];

                if (pCollectionHash["roomMap"] != null)
                {
                    m_pMapSelect.GetComponent<sready_mapSelect>().RefreshValue(pCollectionHash["roomMap"].GetValue().ToString());

                    // A map or mode change from the room makes every non-master client drop its
                    // ready state and send that.
                    if (UserManager.GetInst().IsRoomMaster() == false)
                    {
                        SendReadyChangeInfo(false);
                    }
                }

                if (pCollectionHash["mode"] != null)
                {
                    UserManager.GetInst().m_iGameMode = Int32.Parse(pCollectionHash["mode"].GetValue().ToString());

                    PlayerPrefs.SetInt("LastMode", UserManager.GetInst().m_iGameMode);

                    if (UserManager.GetInst().IsRoomMaster() == false)
                    {
                        SendReadyChangeInfo(false);
                    }
                }
            }

            if (pCollection["bc"] != null)
            {
                string broadcast = pCollection["bc"].GetValue().ToString();

                JsonObjectCollection pCollectionData = (JsonObjectCollection)pCollection["data"];

                if (broadcast.Equals("kick"))
                {
                    int iTargetUserSrl = Int32.Parse(pCollectionData["userSrl"].GetValue().ToString());

                    // Only the targeted client reacts to a kick, closing its socket before showing
                    // the lobby-bound dialog.
                    if (UserManager.GetInst().m_pMe.m_strUniqueId.Equals(iTargetUserSrl.ToString()) == true)
                    {
                        GateServer.GetInst().CloseSocket();

                        Kicked();
                    }
                }

                if (broadcast.Equals("chat"))
                {
                    string strUserSrl = pCollectionData["userSrl"].GetValue().ToString();
                    string strMsg = pCollectionData["msg"].GetValue().ToString();

                    UpdateChat(UserManager.GetInst().GetUserBySrl(Int32.Parse(strUserSrl)), strMsg);
                }

                if (broadcast.Equals("masterKick"))
                {
                    // Every client counts each vote against the current master. Only when the
                    // count reaches ROOM_MASTER_ACCRUE_KICK_COUNT and this client is the master
                    // does it disconnect.
                    UserManager.GetInst().GetMasterUser().m_iAccrueKickCount++;

                    if (UserManager.GetInst().GetMasterUser().m_iAccrueKickCount >= Int32.Parse(ConstManager.GetInst().GetConstValue("ROOM_MASTER_ACCRUE_KICK_COUNT")) &&
                        UserManager.GetInst().GetMasterUser() == UserManager.GetInst().m_pMe)
                    {
                        GateServer.GetInst().CloseSocket();

                        MasterKicked();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Formats "name : message" with prohibited words replaced. Each label takes the text of the
    /// one after it, and the last gets the new line. For example, A, B, C, D becomes B, C, D, new,
    /// and the oldest line is dropped.
    /// </summary>
    private void UpdateChat(User pUser, string strMsg)
    {
        string strChat = pUser.m_strName + " : " + SubUtil.ReplaceProhibitLanguage(strMsg);

        for (int i = 0; i < m_pChatGrid.GetChildList().Count - 1; i++)
        {
            UILabel uiLabel = m_pChatGrid.GetChild(i).GetComponent<UILabel>();
            UILabel uiLabel_ = m_pChatGrid.GetChild(i + 1).GetComponent<UILabel>();

            uiLabel.text = uiLabel_.text;
        }

        UILabel uiLabelLast = m_pChatGrid.GetChild(m_pChatGrid.GetChildList().Count - 1).GetComponent<UILabel>();

        uiLabelLast.text = strChat;
    }

    /// <summary>
    /// Update collects the text once the keyboard reports done.
    /// </summary>
    public void OpenChat()
    {
        m_pChatKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
    }

    /// <summary>
    /// Both branches show the matching-wait panel; only non-masters pass refresh as true.
    /// </summary>
    public void StandbyStart()
    {
        if (UserManager.GetInst().IsRoomMaster() == true)
        {
            OpenLoadinPanel(LanguageManager.GetInst().GetText("GAMEMATCHINGSTANDBY", m_iMatchingCount.ToString()), true);
        }
        else
        {
            OpenLoadinPanel(LanguageManager.GetInst().GetText("GAMEMATCHINGSTANDBY", m_iMatchingCount.ToString()), true, true);
        }
    }

    /// <summary>
    /// The kick target is identified by the slot label's text, which KickYes later resolves through
    /// GetUserById.
    /// </summary>
    public void OpenKickPanel(UILabel pUserLabel)
    {
        m_strKickUserName = pUserLabel.text;

        OpenOkCancelPanel(LanguageManager.GetInst().GetText("KICK_CONFIRM") + "\n" + m_strKickUserName, OkCancelPanel.OKCANCELPANELSTATE.KICK);
    }

    /// <summary>
    /// The stored name is converted to the user's unique id and parsed as an int for the kick
    /// broadcast.
    /// </summary>
    public void KickYes()
    {
        SendKickUserInfo(Int32.Parse(UserManager.GetInst().GetUserById(m_strKickUserName).m_strUniqueId));
    }

    public void KickCancel()
    {
        m_strKickUserName = string.Empty;
    }

    public void Kicked()
    {
        OpenOkPanel(LanguageManager.GetInst().GetText("KICK_BY_MASTER"), OkPanel.OKPANELSTATE.LOBBYGO);
    }

    public void MasterKicked()
    {
        OpenOkPanel(LanguageManager.GetInst().GetText("MASTER_ACCRUE_KICK", ConstManager.GetInst().GetConstValue("ROOM_MASTER_ACCRUE_KICK_COUNT")), OkPanel.OKPANELSTATE.LOBBYGO);
    }

    /// <summary>
    /// Does nothing when the slot's friend sprite already shows an existing friend. Otherwise it
    /// resolves the label's name to a serial, remembers it for the error callback, and sends the
    /// request.
    /// </summary>
    public void RequestFriend(UILabel name, UISprite friendState)
    {
        if (friendState.spriteName.Equals("lobby_friendalready_btn") == false)
        {
            m_iFriendReqSrl = Int32.Parse(UserManager.GetInst().GetUserById(name.text).m_strUniqueId);

            WebRequestFriendRequest(m_iFriendReqSrl);
        }
    }

    /// <summary>
    /// Both overloads post to "friend/req" with this game object; one identifies the target by
    /// name, the other by serial.
    /// </summary>
    public void WebRequestFriendRequest(string name)
    {
        Dictionary<string, object> sendValue = new Dictionary<string, object>();

        sendValue.Add("userName", name);

        string url = "friend/req";

        WServer.Instance.StartWebRequest(url, sendValue, this.gameObject, true);
    }

    public void WebRequestFriendRequest(int srl)
    {
        Dictionary<string, object> sendValue = new Dictionary<string, object>();

        sendValue.Add("userSrl", srl);
        
        string url = "friend/req";

        WServer.Instance.StartWebRequest(url, sendValue, this.gameObject, true);
    }

    public void WebRequestFriendRequestComplete()
    {
        OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_REQUESTCOMPLETE"), OkPanel.OKPANELSTATE.NORMAL);
    }

    /// <summary>
    /// Maps failure codes 1 to 6 to dialogs, and other codes show nothing. Code 5 also adds the
    /// remembered serial to the local friends list and redraws, so the slot can show the friend
    /// state.
    /// </summary>
    public void WebRequestFriendRequestError(int failType)
    {
        if (failType == 1)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_NOT_EXIST"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 2)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_DENY"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 3)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_MAX_FRIEND"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 4)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_TARGET_MAX_FRIEND"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 5)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_EXIST"), OkPanel.OKPANELSTATE.NORMAL);

            FriendManager.FriendsInfo pFriendsInfo = new FriendManager.FriendsInfo();

            pFriendsInfo.m_iFriendUserSrl = m_iFriendReqSrl;

            FriendManager.GetInst().GetFriendsList().Add(pFriendsInfo);

            RefreshReadyScene(null);
        }
        else if (failType == 6)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_EXIST_REQUEST"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    /// <summary>
    /// Forwards to the LoadingPanel component on the panel created in Start; the refresh flag is
    /// passed through unchanged.
    /// </summary>
    public void OpenLoadinPanel(string msg, bool isImage, bool refresh = false)
    {
        m_pLoadingPanel.GetComponent<LoadingPanel>().OpenLoadingPanel(msg, isImage, refresh);
    } 
}
