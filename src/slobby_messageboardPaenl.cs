/*
 * Drives the message board strip shown at the top of several scenes, plus the gold and
 * league-point counters beside it. Start lays out buttons and positions for whichever scene
 * controller is on the "SceneMaker" object, and Update polls every second to fetch the newest
 * post. Each board request stores its focus serial in PlayerManager.m_iMessageBoardSrl before
 * sending. The completion handlers read that serial and the message list held in PlayerManager,
 * then redraw the one-line preview and the scrolling full list. Sending a post is gated by
 * m_isSendable, which is set only by MessageInputChanage, and m_isFirstSend, which is reset by
 * InitSendBtn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class slobby_messageboardPaenl : MonoBehaviour 
{
	public GameObject m_pAllMessageBoardList;
	public GameObject m_pOneMessageBoardList;
	
	public GameObject m_pSettingBtn;
	public GameObject m_pWebLinkBtn;
	public GameObject m_pBackBtn;

    public GameObject m_pGold;
    public GameObject m_pLeaguePoint;

	public UIInput 	  m_pMessageInput;
	public int		  m_iMessageIndex;
	
	//매세지보드 갱신용
	private float 	  m_fSecTime;
	/// <summary>
	/// Only true while the input holds non-empty user text; OnSendMessageBtnOK does nothing while
	/// it is false.
	/// </summary>
	private bool	  m_isSendable;
	/// <summary>
	/// Set by InitSendBtn so that the first MessageInputChanage call after a reset keeps the send
	/// button grey, even though the input then holds the notice text.
	/// </summary>
	private bool	  m_isFirstSend;

	public GameObject m_pMessageContent;
    //로딩 패널
    public GameObject	m_pLoadingPanel;

    private bool m_isOpenAllMessageBoard;
	
	void Start ()
	{
		// Fills the preview from whatever list PlayerManager already holds, before any request in
		// this scene has returned.
		OneMessageBoardUpdate();

		if(LanguageManager.GetInst().GetBaseLanguage().Equals("Korean"))
		{
			m_pWebLinkBtn.transform.Find("Background").GetComponent<UISprite>().spriteName = "lobby_naver_btn";
		}
		else
		{
			m_pWebLinkBtn.transform.Find("Background").GetComponent<UISprite>().spriteName = "lobby_facebook_btn";
		}
		
		// Scene controllers are checked in order, and the first match decides the layout; any
		// scene other than lobby or ready gets the back button with the web link left visible.
		if( GameObject.Find( "SceneMaker" ).GetComponent<slobby_sceneMaker>() != null )
		{
			m_pSettingBtn.SetActive(true);
			m_pBackBtn.SetActive (false);
			SetLobbyScenePosition ();
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<sready_sceneMaker>() != null )
		{
			m_pSettingBtn.SetActive(false);
			m_pBackBtn.SetActive (true);
			m_pWebLinkBtn.SetActive( false );
			SetOtherScenePosition();
		}
		else
		{
			m_pSettingBtn.SetActive(false);
			m_pBackBtn.SetActive (true);
			SetOtherScenePosition();
		}

		RefreshGoldLeaguePoint ();

		// Set last so a freshly opened scene cannot send until the user has edited the input.
		m_isSendable = false;
		m_isFirstSend = true;
	}

	public void ShowLoadingPanel(string strText, bool imgRefresh)
	{
		m_pLoadingPanel.SetActive(true);

		int index;

		if(imgRefresh)
		{
			// Next's upper bound is exclusive, so index runs 0 to 21; 0 and 1 both map to the
			// unsuffixed sprite name, e.g. 1 gives "login_loading" and 7 gives "login_loading7".
			index = new System.Random().Next(0, 22);
		}
		else
		{
			index = 3;
		}

        m_pLoadingPanel.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "login_loading" + (index > 1 ? index.ToString() : string.Empty);
        m_pLoadingPanel.transform.Find("Sprite").GetComponent<UISprite>().MakePixelPerfect();
        // The text label is looked up as child index 1, so the panel's child order must stay
        // fixed.
        m_pLoadingPanel.transform.GetChild(1).GetComponent<UILabel>().text = strText;
    }
	
	public void SetLobbyScenePosition()
	{
        // Lobby layout sits 35 units further left than SetOtherScenePosition for all three
        // elements (-197 vs -162, -2 vs 33, -6 vs 29), which leaves room for the setting button.
        m_pOneMessageBoardList.transform.localPosition = new Vector3 (-197.0f, 216.0f, 0.0f);

        m_pGold.transform.localPosition = new Vector3(-2.0f, 215.0f, 0.0f);
        m_pLeaguePoint.transform.localPosition = new Vector3(-6.0f, 215.0f, 0.0f);
	}
	
	public void SetOtherScenePosition()
	{
        m_pOneMessageBoardList.transform.localPosition = new Vector3 (-162.0f, 216.0f, 0.0f);

        m_pGold.transform.localPosition = new Vector3(33.0f, 215.0f, 0.0f);
        m_pLeaguePoint.transform.localPosition = new Vector3(29.0f, 215.0f, 0.0f);
	}

	public void OkBackBtn()
	{
		// Calls back on the first scene controller found in this order; if none match, the press
		// does nothing.
		if( GameObject.Find( "SceneMaker" ).GetComponent<sready_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<sready_sceneMaker>().BackBtn();
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<char_sceneMaker>() != null )
		{
			GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>().OnBack();
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<market_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<market_sceneMaker>().OnBack();
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<pet_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<pet_sceneMaker>().BackBtn();
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<petlist_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<petlist_sceneMaker>().BackBtn();
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<shop_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<shop_sceneMaker>().OnBack();
		}
	}

    public void RefreshGoldLeaguePoint()
    {
		// Copies the current values from PlayerManager as text; the Change methods below only
		// animate and do not update the text.
		m_pGold.transform.Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().GetGold().ToString();
		m_pLeaguePoint.transform.Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().GetLeaguePoint().ToString();
    }

	public void ChangeGold()
	{			
		// Shrinks the label to 0.3 and bounces it back to full size over 0.7 seconds to draw
		// attention to a changed value.
		m_pGold.transform.Find("Label").localScale = Vector3.one * 0.3f;
		iTween.ScaleTo( m_pGold.transform.Find("Label").gameObject, iTween.Hash( "scale", new Vector3( 1.0f, 1.0f, 1.0f ), "time", 0.7f, "easetype", iTween.EaseType.easeInOutBounce ) );
	}

	public void ChagneLeaguePoint()
	{
		m_pLeaguePoint.transform.Find("Label").localScale = Vector3.one * 0.3f;
		iTween.ScaleTo( m_pLeaguePoint.transform.Find("Label").gameObject, iTween.Hash( "scale", new Vector3( 1.0f, 1.0f, 1.0f ), "time", 0.7f, "easetype", iTween.EaseType.easeInOutBounce ) );
	}

	public void OpenOption()
	{
		GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker> ().OnOpenOption ();
	}

	public void OpenWebLink() 
	{
		if( LanguageManager.GetInst().GetBaseLanguage().Equals( "Korean" ) )
		{
			Application.OpenURL( "http://cafe.community.example/gamecafe" );
		}
		else
		{
			Application.OpenURL( "https://www.social.example/GamePage" );
		}
	}

    public void OpenGoMarket()
    {
		// In the ready scene the gate server socket is closed before leaving for the market.
		if( GameObject.Find( "SceneMaker" ).GetComponent<sready_sceneMaker>() != null )
		{
			GateServer.GetInst ().CloseSocket ();
		}

		MarketManager.GetInst().m_iStartMarketTab = 3;
		AutoFade.LoadLevel("Market", 0.3f, 0.3f, Color.black);
    }

    public void ExplainLeaguepoint()
    {
		OpenOkPanel (LanguageManager.GetInst ().GetText ("LEAGUEPOINT_EXPLAIN"), OkPanel.OKPANELSTATE.NORMAL );
    }

	void Update ()
	{
		m_fSecTime += Time.deltaTime;
		if (m_fSecTime >= 1.0f)
		{
			m_fSecTime = 0.0f;
			SecondsUpdate();			
		}
	}

	public void SecondsUpdate()
	{
		// Remaining = interval - (now - last update); e.g. interval 30, last 100, now 131 gives
		// -1, so a fetch fires. The timestamp is written before the request, so the next fetch
		// waits a full interval whether or not this one succeeds.
		int CurrentTime = SubUtil.GetServerTime ();
		double RestTime = (double)PlayerManager.GetInst ().GetMessageBoardUpdateTime ();
		double fRemainTime = RestTime - (CurrentTime - PlayerManager.GetInst ().GetLastMessageBoardUpdateTime ());        
        
		if (fRemainTime <= 0)
		{
			PlayerManager.GetInst().SetLastMessageBoardUpdateTime(SubUtil.GetServerTime());
			WebRequestUpdateLastMessage ();
		}
	}

	//차단하기
	public void WebRequestDenyMessage( int messageSrl )
	{
		Dictionary<string, object> pOptions = new Dictionary<string, object>();

		// Stored in PlayerManager before sending, the same as in every board request here, so
		// shared state records which post the last request targeted.
		PlayerManager.GetInst().m_iMessageBoardSrl = messageSrl;
		pOptions.Add( "srl", messageSrl );

		string postUrl = "board/deny";
		WServer.Instance.StartWebRequest(postUrl, pOptions, gameObject, true);
	}
	
	public void WebRequestDenyMessageComplete()
	{
		OneMessageBoardUpdate();
		AllMessageBoardUpdate();
	}
	
	public void WebRequestDenyMessageError(int failType)
	{
		// Only fail types 1 and 2 show a message; any other value is ignored.
		if (failType == 1)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_MESSAGE"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(failType == 2)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("ALLREADY_BLOCK_MESSAGE"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

	//삭제하기
	public void WebRequestDeleteMessage( int messageSrl )
	{
		Dictionary<string, object> pOptions = new Dictionary<string, object>();

		PlayerManager.GetInst().m_iMessageBoardSrl = messageSrl;
		pOptions.Add( "srl", messageSrl );

		string postUrl = "board/del";
		WServer.Instance.StartWebRequest(postUrl, pOptions, gameObject, true);
	}
	
	public void WebRequestDeleteMessageComplete()
	{
		OneMessageBoardUpdate();
		AllMessageBoardUpdate();
	}
	
	public void WebRequestDeleteMessageError(int failType)
	{
	}
	
	//메세지보드 글 보내기
	private void WebRequestSendMessage(string message, int messageSrl)
	{
		Dictionary<string, object> pOptions = new Dictionary<string, object>();

		// A serial of 0 means the list is empty, and then focusSrl is left out of the request.
		PlayerManager.GetInst().m_iMessageBoardSrl = messageSrl;
		pOptions.Add("memo", message);

		if(messageSrl != 0)
		{
			pOptions.Add("focusSrl", messageSrl);
		}

		string postUrl = "board/add";
		WServer.Instance.StartWebRequest(postUrl, pOptions, gameObject, true);
	}
	
	public void WebRequestSendMessageComplete()
	{
		OneMessageBoardUpdate();
		AllMessageBoardUpdate();
		InitSendBtn();

		// The gold label is rewritten from PlayerManager, because posting is checked against the
		// BOARD_WRITE_GOLD cost.
		m_pGold.transform.Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().GetGold().ToString();
	}
	
	public void WebRequestSendMessageError(int failType)
	{
		if (failType == 1)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_STRING_LENGTH"), OkPanel.OKPANELSTATE.NORMAL );
		}
		else if(failType == 2)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("IMPOSE_BOARD"), OkPanel.OKPANELSTATE.NORMAL );
		}
	}

	//리스트 받기 전체 메시지 보드 받기 따로
	private void WebRequestMessageBoardList(int messageSrl)
	{
		Dictionary<string, object> pOptions = new Dictionary<string, object>();
		
		// Zero asks for the list from the top, and WebRequestMessageBoardListComplete uses that to
		// decide whether to open the full board.
		PlayerManager.GetInst().m_iMessageBoardSrl = messageSrl;

		if(messageSrl != 0)
		{
			pOptions.Add("focusSrl", messageSrl);
		}
		
		string postUrl = "board/gets";
		WServer.Instance.StartWebRequest(postUrl, pOptions, gameObject, true);
	}

	public void WebRequestMessageBoardListComplete()
	{
		// A non-zero deny count is shown to the player each time a list arrives.
		if(PlayerManager.GetInst().GetMyDenyMessageCount() != 0)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("MESSAGEBLOCK", PlayerManager.GetInst().GetMyDenyMessageCount().ToString()), OkPanel.OKPANELSTATE.NORMAL);
		}
		
		// Only a top-of-list fetch (serial 0) opens and resets the full board; a page fetch with a
		// focus serial just redraws the existing view.
		if(PlayerManager.GetInst().m_iMessageBoardSrl == 0)
		{
			OnAllMessageBoard();
		}

		OneMessageBoardUpdate();
		AllMessageBoardUpdate();
	}
	
	public void WebRequestMessageBoardListError(int failType)
	{
	}

	public void WebRequestUpdateLastMessage()
	{
		Dictionary<string, object> pOptions = new Dictionary<string, object>();		

		string postUrl = "board/getLast";
		WServer.Instance.StartWebRequest(postUrl, pOptions, gameObject, true);
	}
	
	public void WebRequestUpdateLastMessageComplete()
	{
		// On an empty list the preview keeps its previous text instead of being cleared.
		if(PlayerManager.GetInst().GetMessageBoardList().Count != 0)
		{
			OneMessageBoardUpdate();
		}
	}
	
	public void WebRequestUpdateLastMessageError(int failType)
	{
	}
	
	//추가 리스트 받기
	public void RequestMoreMessageBoardList( int messageSrl )
	{
		WebRequestMessageBoardList (messageSrl);
	}

	public void OnSendMessageBtnOK()
	{
		if(m_isSendable)
		{
			// A deny expiry at or after the current server time blocks posting before the gold
			// check is reached.
			if(PlayerManager.GetInst().m_iBoardDenyExpireDate >= SubUtil.GetServerTime())
			{
				OpenOkPanel(LanguageManager.GetInst().GetText("IMPOSE_BOARD"), OkPanel.OKPANELSTATE.NORMAL);
			}		
			else
			{
				// The cost constant is parsed as an int each time; too little gold offers the shop
				// through an OK/cancel panel instead of sending.
				if(PlayerManager.GetInst().GetGold() < int.Parse(ConstManager.GetInst().GetConstValue("BOARD_WRITE_GOLD")))
				{
					OpenOkCancelBtn( LanguageManager.GetInst().GetText("LACK_GOLDGOSHOP"), OkCancelPanel.OKCANCELPANELSTATE.LACKGOLD );
				}
				else
				{
					UILabel label = m_pMessageInput.GetComponent<UIInput>().label;
					// The text is read from the rendered label, which MessageInputChanage has
					// already trimmed to 300 width.
					string message = label.text;
					int messageSrl;
					
					if(PlayerManager.GetInst().GetMessageBoardList().Count == 0)
					{
						messageSrl = 0;
					}
					else
					{
						// The newest post (index 0) is sent as focusSrl, and 0 stands for an empty
						// board.
						messageSrl = PlayerManager.GetInst().GetMessageBoardList()[0].m_iMessageSrl;
					}
					
					WebRequestSendMessage(message, messageSrl);	
				}
			}
		}
	}

	public void InitSendBtn()
	{
		m_isFirstSend		= true;
		m_isSendable		= false;

		// Fills the input with the localized notice that contains the post cost; the flag reset
		// above stops this text from counting as sendable.
		m_pMessageInput.GetComponent<UIInput>().value = LanguageManager.GetInst().GetText("MESSAGEBOARD_SENDNOTISE", (ConstManager.GetInst().GetConstValue("BOARD_WRITE_GOLD")).ToString()) ;
	}
	
	public void AllMessageBoardCloseBtn()
	{
		m_pAllMessageBoardList.SetActive(false);
	}

	//전체 메시지 보드를 열었을 때
	public void OpenAllMessageBoard()
	{
		// On the first open, or when a newer message is flagged, the cached list is cleared and
		// re-fetched from the top; the completion handler then opens the board. Otherwise the
		// board opens at once from the cache.
		if( PlayerManager.GetInst().GetFirstOpenAllMessageBoard() == true )
		{
			PlayerManager.GetInst().GetMessageBoardList().Clear();
			WebRequestMessageBoardList(0);
			PlayerManager.GetInst().SetFirstOpenAllMessageBoard( false );
		}
		else if(PlayerManager.GetInst().GetLastMessageUpdate() == true)
		{
			PlayerManager.GetInst().GetMessageBoardList().Clear();
			WebRequestMessageBoardList(0);
			PlayerManager.GetInst().SetLastMessageUpdate(false);
		}
		else
		{
			OnAllMessageBoard();
			OneMessageBoardUpdate();
			AllMessageBoardUpdate();
		}
	}

	public void OnAllMessageBoard()
	{
		m_pAllMessageBoardList.SetActive(true);

		// Clears the reused rows, then sets the clip offset y to 0 and the local y to 9 so the
		// list starts scrolled to the top.
		m_pAllMessageBoardList.transform.Find("MessageBoardReuseList").GetComponent<UIDraggablePanel2>().RemoveAll();
        
        Vector2 pOrigin = m_pAllMessageBoardList.transform.Find( "MessageBoardReuseList" ).GetComponent<UIPanel>().clipOffset;
        Vector3 pOrigin2 = m_pAllMessageBoardList.transform.Find( "MessageBoardReuseList" ).transform.localPosition;

        m_pAllMessageBoardList.transform.Find("MessageBoardReuseList").GetComponent<UIPanel>().clipOffset = new Vector2( pOrigin.x, 0.0f );
        m_pAllMessageBoardList.transform.Find("MessageBoardReuseList").transform.localPosition = new Vector3( pOrigin2.x, 9.0f, pOrigin2.z );
        
        m_pAllMessageBoardList.transform.Find("BackGroundPanel").Find("SendMessageBtn").Find("Label").GetComponent<UILabel>().text = (ConstManager.GetInst().GetConstValue("BOARD_WRITE_GOLD")).ToString();

		InitSendBtn();
	}
	
	public void OpenOkPanel( string str, OkPanel.OKPANELSTATE state )
	{
		// Same first-match dispatch as OkBackBtn, over a longer list of scene controllers; if none
		// match, no panel opens.
		if( GameObject.Find( "SceneMaker" ).GetComponent<char_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<char_sceneMaker>().OpenOkPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<game_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<game_sceneMaker>().OpenOkPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<login_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<login_sceneMaker>().OpenOkPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<market_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<market_sceneMaker>().OpenOkPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<pet_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<pet_sceneMaker>().OpenOkPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<petlist_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<petlist_sceneMaker>().OpenOkPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<shop_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<shop_sceneMaker>().OpenOkPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<slobby_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<slobby_sceneMaker>().OpenOkPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<sready_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<sready_sceneMaker>().OpenOkPanel(str, state );
		}
	}

	public void OpenOkCancelBtn( string str, OkCancelPanel.OKCANCELPANELSTATE state )
	{
		if( GameObject.Find( "SceneMaker" ).GetComponent<char_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<char_sceneMaker>().OpenOkCancelPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<game_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<game_sceneMaker>().OpenOkCancelPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<login_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<login_sceneMaker>().OpenOkCancelPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<market_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<market_sceneMaker>().OpenOkCancelPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<pet_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<pet_sceneMaker>().OpenOkCancelPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<petlist_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<petlist_sceneMaker>().OpenOkCancelPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<shop_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<shop_sceneMaker>().OpenOkCancelPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<slobby_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<slobby_sceneMaker>().OpenOkCancelPanel(str, state );
		}
		else if( GameObject.Find( "SceneMaker" ).GetComponent<sready_sceneMaker>() != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<sready_sceneMaker>().OpenOkCancelPanel(str, state );
		}
	}

	//메시지 글자 길이 체크
	public void MessageInputChanage()
	{
        // Removes the last character until the rendered label is no wider than 300, so long or
        // pasted text is cut from the end.
        while (m_pMessageInput.label.width > 300)
		{
            m_pMessageInput.value = m_pMessageInput.value.Substring(0, m_pMessageInput.value.Length - 1);
		}

		GameObject sendBtn 	= m_pAllMessageBoardList.transform.Find("BackGroundPanel").Find("SendMessageBtn").gameObject;

		// The first change after InitSendBtn only greys the button and clears the flag; later
		// changes set the colour and m_isSendable from whether the label has text.
		if(m_isFirstSend)
		{
			sendBtn.transform.Find("Label").GetComponent<UILabel>().color = new Color(0.4f, 0.4f, 0.4f);
			sendBtn.transform.Find("Background").GetComponent<UISprite>().color = new Color(0.4f, 0.4f, 0.4f);
			sendBtn.transform.Find("Gold").GetComponent<UISprite>().color = new Color(0.4f, 0.4f, 0.4f);

			m_isFirstSend = false;
		}
		else
		{
			UILabel label = m_pMessageInput.GetComponent<UIInput>().label;

			if (label.text.Length > 0)
			{	
				sendBtn.transform.Find("Label").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
				sendBtn.transform.Find("Background").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
				sendBtn.transform.Find("Gold").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);

				m_isSendable = true;
				return;
			}
			else
			{
				sendBtn.transform.Find("Label").GetComponent<UILabel>().color = new Color(0.4f, 0.4f, 0.4f);
				sendBtn.transform.Find("Background").GetComponent<UISprite>().color = new Color(0.4f, 0.4f, 0.4f);
				sendBtn.transform.Find("Gold").GetComponent<UISprite>().color = new Color(0.4f, 0.4f, 0.4f);

				m_isSendable = false;
				return;
			}
		}
	}	
	
	public void OneMessageBoardUpdate()
	{
		if(PlayerManager.GetInst().GetMessageBoardList().Count != 0)
		{
			string message;

			// The preview always shows the newest entry (index 0) as "name : message" with
			// prohibited words replaced; a denied entry shows the localized placeholder instead of
			// its text.
			if(PlayerManager.GetInst().GetMessageBoardList()[0].m_isDeny)
			{
				message = LanguageManager.GetInst().GetText("MESSAGEBOARD_DENY_MESSAGE");
			}
			else
			{
				message = PlayerManager.GetInst().GetMessageBoardList()[0].m_strMessage;
			}
			
			m_pOneMessageBoardList.transform.Find("Background").Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().GetMessageBoardList()[0].m_strUserName + " : " + SubUtil.ReplaceProhibitLanguage( message );
		}
		else
		{
			m_pOneMessageBoardList.transform.Find("Background").Find("Label").GetComponent<UILabel>().text = string.Empty;
		}
	}	
	
	public void AllMessageBoardUpdate()
	{
		// The reuse list is built for the current count, and rows are bound by index as they come
		// into view.
		m_pAllMessageBoardList.transform.Find("MessageBoardReuseList").GetComponent<UIDraggablePanel2>().Init(	PlayerManager.GetInst().GetMessageBoardList().Count, 
		                                                                                                         	(UIListItem item, int index)  =>
		                                 		                                                                {
																														slobby_messageBoardContent content = item.Target.GetComponent<slobby_messageBoardContent>();
										                                                                	   		if (content != null)
										                                                                	   		{
																															content.SetMessageContent(index);

                                                                                                                            // When the last row is bound and the server has
                                                                                                                            // reported more messages, the next page is requested
                                                                                                                            // using that row's serial as focus, which gives
                                                                                                                            // endless scrolling.
                                                                                                                            if (index == PlayerManager.GetInst().GetMessageBoardList().Count-1 && PlayerManager.GetInst().m_isNextMessage == true)
										                                                                    	   		{
											                                                                    	   		RequestMoreMessageBoardList(PlayerManager.GetInst().GetMessageBoardList()[index].m_iMessageSrl);
										                                                                    	   		}						                                                                    	   			
										                                                                	   		}
														                                                 } );
	}
}
