/*
 * Handles the lobby's option toggles, coupon entry, score boost, event quests, language choice and
 * statistics panels, storing flags in PlayerPrefs and sending server requests. Each request method
 * builds a parameter dictionary and passes it with this GameObject to WServer, and each has
 * ...Complete and ...Error methods of the same name beside it. Several handlers end by calling
 * NextPageStep, some after resetting m_iPageStep to 0, so these panels feed into the lobby's step
 * sequence. RefreshScene rebuilds the gacha buttons, grade badge, skill slots and nickname
 * background from the player, character, pet and season managers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class slobby_sceneMaker : MonoBehaviour {
	public void GoTutorial()
	{
		Tutorial.GetInst ().StartTutorial ();
	}
	
	/// <summary>
	/// Stores 0 when the toggle is checked and 1 when unchecked. The reversal option below uses the
	/// same mapping, while vibrate stores 1 for checked.
	/// </summary>
	public void OnOptionCtrlFix(UIToggle pBtn)
	{
		bool isOn = pBtn.value;
		
		PlayerPrefs.SetInt("isFixedCtrl", isOn ? 0 : 1);
	}
	
	public void OnOptionCtrlRvs(UIToggle pBtn)
	{
		bool isOn = pBtn.value;
		
		PlayerPrefs.SetInt("isReversalCtrl", isOn ? 0 : 1);
	}
	
	public void OnOptionVibrate(UIToggle pBtn)
	{
		bool isOn = pBtn.value;

        PlayerPrefs.SetInt("isVibrate", isOn ? 1 : 0);
	}
	
	/// <summary>
	/// Persists the BGM mute flag and applies it at once by stopping or restarting the looping
	/// lobby track, so the change is heard without reloading the scene.
	/// </summary>
	public void OnOptionMuteBgm(UIToggle pBtn){
		bool isOn = pBtn.value;
		
		if(isOn){
			PlayerPrefs.SetInt("muteBgm", 1);
			SoundManager.Instance.Stop("bgm_outgame");
		}
		else{
			PlayerPrefs.SetInt("muteBgm", 0);
			SoundManager.Instance.Play("bgm_outgame", 0, true);
		}
	}
	
	/// <summary>
	/// Only persists the flag. No sound that is already playing is stopped here.
	/// </summary>
	public void OnOptionMuteSound(UIToggle pBtn){
		bool isOn = pBtn.value;
		
		if(isOn){
			PlayerPrefs.SetInt("muteSound", 1);
		}
		else{
			PlayerPrefs.SetInt("muteSound", 0);
		}
	}

	/// <summary>
	/// When the stored flag is 1, which is also the default when unset, only a warning panel opens,
	/// tagged with the FREINDREQUESTOPTION state. Otherwise the flag is set back to 1 and true is
	/// sent to the server under the same key.
	/// </summary>
	public void OnOptionFriend(){
		if(PlayerPrefs.GetInt("isFriendRequested",1)==1)
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_OPTION_WARNING"), OkPanel.OKPANELSTATE.FREINDREQUESTOPTION);

		else{
			PlayerPrefs.SetInt("isFriendRequested",1);
			WebRequestMyisFriendChange(true, "isFriendRequested");
		}
	}
	/// <summary>
	/// Same pattern as OnOptionFriend, using the isNoticeGateRoom key and the room-join warning.
	/// </summary>
	public void OnOptionGateRoom(){
		if(PlayerPrefs.GetInt("isNoticeGateRoom",1)==1)
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_JOIN_OPTION_WARNING"), OkPanel.OKPANELSTATE.FRIENDROOMJOINOPTION);

		else{
			PlayerPrefs.SetInt("isNoticeGateRoom",1);
			WebRequestMyisFriendChange(true, "isNoticeGateRoom");
		}
	}
	public void OnOptionPush(){
		// bool.Parse throws unless the stored string is "true" or "false", ignoring case. Both
		// branches flip the string and then run the same four refresh calls, so the push schedule,
		// friend button and option panel pick up the new value.
		if(bool.Parse(PlayerPrefs.GetString("IsPushOption", "true"))){
			PlayerPrefs.SetString("IsPushOption", "false");
			SetDatePush();
			RefreshFriendBtn();
			CheckTimeRewardPush();
			OnOpenOption();
		}
		else{
			PlayerPrefs.SetString("IsPushOption", "true");
			SetDatePush();
			RefreshFriendBtn();
			CheckTimeRewardPush();
			OnOpenOption();
		}
	}

	/// <summary>
	/// The PlayerPrefs key is also sent as the server field name, so callers must pass a key that
	/// user/update accepts.
	/// </summary>
	public void WebRequestMyisFriendChange(bool isOn, string key){
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add(key, isOn);
		string path = "user/update";
		WServer.Instance.StartWebRequest(path, parameters, gameObject, true);
	}
	
	/// <summary>
	/// Reopens the option panel so its toggles redraw after the server confirms.
	/// </summary>
	public void WebRequestMyisFriendChangeComplete()
	{
		OnOpenOption();
	}
	
	public void WebRequestMyisFriendChangeError(int failType)
	{
	}
	
	/// <summary>
	/// Returns true only when a boost panel was opened. This requires a positive final score and a
	/// grade below the maximum for the current mode. The chance grows by 20 after each miss and
	/// resets to 20 after each hit.
	/// </summary>
	public bool OpenBoostScoreCondition()
	{
		int iMode = UserManager.GetInst().m_iGameMode;

		if(PlayerManager.GetInst().m_iFinalScore > 0 && !(ExpTable.GetInst ().IsMaxGrade(PlayerManager.GetInst ().GetTotalScore (iMode)))){
			// 기본 확률 20,  증가값 20
			int boostDefaultProb = 20;
			int boostDefaultPlus = 20;

			int boostProb = PlayerPrefs.GetInt("scoreBoostProb", boostDefaultProb);
			// The upper bound of Next is exclusive, so r runs from 1 to 99. A stored chance of 100
			// or more therefore always hits.
			int r = SubUtil.m_pRandom.Next(1, 100);
			int finalScore = PlayerManager.GetInst().m_iFinalScore;

			// Clearing the score means the roll happens only once per finished game, even if this
			// check is reached again.
			PlayerManager.GetInst().m_iFinalScore = 0;
			
			// Example: the chance starts at 20. Four misses raise it to 40, 60, 80 and then 100.
			// The fifth qualifying game must then hit, and the chance resets to 20.
			if(r <= boostProb){
				PlayerPrefs.SetInt("scoreBoostProb", boostDefaultProb);
				OpenBoostScorePanel(finalScore);
				
				return true;
			}
			else{
				PlayerPrefs.SetInt("scoreBoostProb", boostProb + boostDefaultPlus);
			}
		}
	
		return false;
	}

	public void OpenBoostScorePanel(int iLastScore)
	{
		m_pScoreBoostPanel.Open(iLastScore);
		SoundManager.Instance.PlayShot("snd_rebirth");
	}

	public void CloseBoostScorePanel()
	{
		m_pScoreBoostPanel.gameObject.SetActive(false);
		NextPageStep();
	}

	/// <summary>
	/// Gold is checked locally against BOOST_RANK_POINT_GOLD before anything is sent. Act type 1
	/// marks a gold payment.
	/// </summary>
	public void OnBoostScoreByGold()
	{
		if(PlayerManager.GetInst().GetGold() < int.Parse(ConstManager.GetInst().GetConstValue("BOOST_RANK_POINT_GOLD")))
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("LACK_GOLD"), OkPanel.OKPANELSTATE.NORMAL);
			return;
		}
		
		WebRequestBoostScore(1);
	}

	public void OnBoostScoreByAd()
	{
		AdvertisementManager.Instance.PlayAd( AdvertisementManager.State.EndGamePointBoost);
	}

	public void WebRequestBoostScore(int iActType)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();

		// Kept in a field because WebRequestBoostScoreComplete needs to know which payment path
		// was used.
		m_iBoostScoreActType = iActType;
		
		parameters.Add("act", m_iBoostScoreActType);
		parameters.Add("mode", UserManager.GetInst().m_iGameMode);
		
		string path = "play/boostRankPoint";
		WServer.Instance.StartWebRequest(path, parameters, gameObject, true);
	}
	
	public void WebRequestBoostScoreComplete()
	{
		// Gold is deducted only after the server confirms, and by the same constant that was
		// checked. Any other act type clears the ad flag instead.
		if(m_iBoostScoreActType == 1)
			PlayerManager.GetInst().OffsetGold(-int.Parse(ConstManager.GetInst().GetConstValue("BOOST_RANK_POINT_GOLD")));
		else{
			m_isGoogleAdmobShow=false;
		}
		// 로컬에 보상 정보 반영
		UnityEngine.Analytics.Analytics.CustomEvent("BoostScore", new Dictionary<string, object>
		{
			{ "actType", "actType:" + m_iBoostScoreActType.ToString() }
		});

		m_pScoreBoostPanel.Success();
		SoundManager.Instance.PlayShot("snd_gacha_result");

		// Runs the leaderboard update after the boosted score is confirmed. RefreshScene then
		// redraws the gold-dependent lobby buttons.
		QuestTable.GetInst().LeaderBoarding();
		
		RefreshScene();
	}
	
	/// <summary>
	/// On failure the panel closes and the step sequence moves on, the same as when the player
	/// closes it.
	/// </summary>
	public void WebRequestBoostScoreError(int failType)
	{
		m_pScoreBoostPanel.gameObject.SetActive(false);
		NextPageStep();
	}

	public void OnOptionOpenLanguage()
	{
		m_pLanguagePanel.SetActive(true);
	}
	
	public void OnOptionCloseLanguage()
	{
		m_pLanguagePanel.SetActive(false);
	}
	
	/// <summary>
	/// The clicked object's name is used as the language identifier, so language buttons must be
	/// named to match. The lobby scene then reloads with a 0.3 s fade out and in, so every label is
	/// rebuilt in the new language.
	/// </summary>
	public void OnOptionChangeLanguage(GameObject pLangObj)
	{
		LanguageManager.GetInst().SetBaseLanguage(pLangObj.name);
		
		AutoFade.LoadLevel("SLobby", 0.3f, 0.3f, Color.black);
	}
	
	/// <summary>
	/// Returns from the statistics page to the mode-selection panel rather than closing both.
	/// </summary>
	public void OnOptionCloseStatistics()
	{
		m_pStatisticsPanel.SetActive(false);
		m_pStatisticsSelPanel.SetActive(true);
	}

	/// <summary>
	/// Closes the option panel before showing credits. OnCloseCredits reopens it.
	/// </summary>
	public void OnCreditOpen()
	{
		OnCloseOption ();
		m_pCreditsPanel.SetActive (true);
	}

	public void OnCloseCredits()
	{
		m_pCreditsPanel.SetActive(false);

		OnOpenOption ();
	}

	public void OnCouponOpen()
	{
		m_pCouponPanel.SetActive(true);
		
		// Clears text left over from a previous entry each time the panel opens.
		m_pCouponPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().value = string.Empty;		
	}

	public void OkCoupon()
	{
		// Reads the label's displayed text, not the input's value.
		string strCoupon = m_pCouponPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().label.text;
		
		WebRequestCoupon(strCoupon);			
	}
	public void CancelCoupon()
	{
		m_pCouponPanel.SetActive(false);
	}
	
	private void WebRequestCoupon(string strCoupon)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("coupon", strCoupon);
		
		string path = "lobby/rewardCoupon";
		WServer.Instance.StartWebRequest(path, parameters, gameObject, true);
	}
	
	/// <summary>
	/// On success the coupon, option and loading panels close. The step is then reset to 0 so
	/// NextPageStep runs the lobby sequence again from its first step.
	/// </summary>
	public void WebRequestCouponComplete()
	{
		if (m_pCouponPanel.activeSelf)
			        m_pCouponPanel.SetActive(false);
		if (m_pOptionPanel.activeSelf)
			m_pOptionPanel.SetActive(false);
		if (m_pLoadingPanel.activeSelf)
			m_pLoadingPanel.SetActive(false);
		
		m_iPageStep = 0;
		NextPageStep();
	}

	/// <summary>
	/// The coupon and loading panels close for every failure, but only types 1 to 4 show a message,
	/// so other types close silently. The option panel stays open, unlike on success.
	/// </summary>
	public void WebRequestCouponError(int failType)
	{
		if (m_pCouponPanel.activeSelf)
			m_pCouponPanel.SetActive(false);

		if (m_pLoadingPanel.activeSelf)
			m_pLoadingPanel.SetActive(false);
			
		if(failType == 1)	// 쿠폰이 없을 때.
		{
			OpenOkPanel( LanguageManager.GetInst().GetText("NOTCOUPON"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(failType == 2)	// 유효시간이 남았을 때
		{
			OpenOkPanel( LanguageManager.GetInst().GetText("LESSCOUPON"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(failType == 3)	// 쿠폰사용시간이 지났을 때 
		{
			OpenOkPanel( LanguageManager.GetInst().GetText("PASSCOUPON"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(failType == 4)	// 같은쿠폰 또 입력 
		{
			OpenOkPanel( LanguageManager.GetInst().GetText("SAMECOUPON"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

	private void WebRequestEventQuest(string eventId)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("id", eventId);
		
		string path = "lobby/getEventIngameQuestPack";
		WServer.Instance.StartWebRequest(path, parameters, gameObject, true);
	}
	
	/// <summary>
	/// The m_isEventQuestRewardGet flag picks the path. When it is set, the completed count is
	/// updated and the event quest panel opens. Otherwise the step sequence moves on.
	/// </summary>
	public void WebRequestEventQuestComplete()
	{
		if (PlayerManager.GetInst().m_isEventQuestRewardGet)
        {
			SetEventQuestCompleteCount();
        	OpenEventQuest();
			
        }
        else
        {
            NextPageStep();
        }
	}
	
	/// <summary>
	/// Only type 1 shows a message. Other failure types leave the screen as it is.
	/// </summary>
	public void WebRequestEventQuestError(int failType)
	{
		if(failType == 1)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("ALLREADY_END_QUEST"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

	/// <summary>
	/// Both ids are sent as strings under id and subId.
	/// </summary>
	public void WebRequestEventQuestReward(int eventId, int questId, int questIndex)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("id", eventId.ToString());
		parameters.Add("subId", questId.ToString());
		
		string path = "lobby/rewardEventIngameQuestPack";
		WServer.Instance.StartWebRequest(path, parameters, gameObject, true);
	}
	
	/// <summary>
	/// Sets the reward flag before restarting the step sequence at 0. This lets
	/// WebRequestEventQuestComplete take its panel-opening branch the next time it runs.
	/// </summary>
	public void WebRequestEventQuestRewardComplete()
	{		
		if (m_pEventQuestPanel.activeSelf)
			m_pEventQuestPanel.SetActive(false);			
			
		PlayerManager.GetInst().m_isEventQuestRewardGet = true;
		
		m_iPageStep = 0;
		NextPageStep();
	}
	
	public void WebRequestEventQuestRewardError(int failType)
	{
		if(failType == 1)	// 없는 이벤트
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("ALLREADY_END_QUEST"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(failType == 2)	// 잘못된 QuestId
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_REWARD"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(failType == 3)	// 이미 QuestId 보상을 받았습니다.
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("ALLREADY_GET_REWARD"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

	/// <summary>
	/// The login button shows when IsNaming is false and the pay button when it is true, so exactly
	/// one of them is visible.
	/// </summary>
	public void OnChangeNick()
	{
		m_pNickInputPanel.SetActive(true);		
		
		m_pNickInputPanel.transform.Find("inputBg").Find("loginBtn").gameObject.SetActive(!PlayerManager.GetInst().IsNaming());
		m_pNickInputPanel.transform.Find("inputBg").Find("payBtn").gameObject.SetActive(PlayerManager.GetInst().IsNaming());
		
		m_pNickInputPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().value = string.Empty;		
	}

	/// <summary>
	/// 길이가 긴 이름으로 바꾸려할때, 일단 길이 제한을 걸어놓고, Enter 안쳐도 실시간으로 각 기기간의 해상도 차이에 이상없이 딱 맞게 입력하게 조절해줌.
	/// </summary>
	public void OnNickInputed()
	{		
		// Trims one character at a time from the end until the rendered label width is 124 or
		// less. The limit is measured in label width, not in characters, so wider glyphs leave
		// room for fewer characters.
		while(m_pIdInput.label.width > 124)
		{
			m_pIdInput.value = m_pIdInput.value.Substring(0, m_pIdInput.value.Length - 1);
		}
	}

    public void OnRoomInputed()
    {   
        // Same trimming as the nickname field, with a width limit of 200.
        while (m_pRoomInput.label.width > 200)
        {
            m_pRoomInput.value = m_pRoomInput.value.Substring(0, m_pRoomInput.value.Length - 1);
        }
    }

	public void OpenGoogleMenu()
	{
		// Only GOOGLE or GAMECENTER logins get the menu. The leaderboard and quest buttons are
		// shown and hidden together, driven by the leaderboard button's current state.
		if(PlayerPrefs.GetString("LoginType",string.Empty).Equals("GOOGLE") || PlayerPrefs.GetString("LoginType",string.Empty).Equals("GAMECENTER")){
						
		if(m_pGoogleLeaderBoardBtn.activeSelf)
		{
			m_pGoogleLeaderBoardBtn.SetActive(false);	
			m_pGoogleQuestBtn.SetActive(false);	
		}
		else
		{
			m_pGoogleLeaderBoardBtn.SetActive(true);
			m_pGoogleQuestBtn.SetActive(true);	
		}
		}else
			OpenOkPanel( LanguageManager.GetInst().GetText("LEADER_BOARD_WARNING_ANDROID"), OkPanel.OKPANELSTATE.NORMAL);

	}

	public void OnOptionCloseSelectStaticsMode()
	{
		m_pStatisticsSelPanel.SetActive(false);
	}
	
	/// <summary>
	/// The button's name selects the mode. FFA and team share the GAMEMODE_1 title and differ only
	/// in the versus text. Any other name leaves iMode at -1 and both labels empty.
	/// </summary>
	public void OnOptionSelectStaticsMode(GameObject pModeBtn)
	{
		int iMode = -1;
		string strMode = string.Empty;
		string strVersus = string.Empty;
		
		if(pModeBtn.name == "FFABtn")
		{
			strMode = LanguageManager.GetInst().GetText("GAMEMODE_1");
			strVersus = LanguageManager.GetInst().GetText("FFA_GAME");
			iMode = (int)DEFINE.GAME_MODE.FFA;
		}
		else if(pModeBtn.name == "VSTeamBtn")
		{
			strMode = LanguageManager.GetInst().GetText("GAMEMODE_1");
			strVersus = LanguageManager.GetInst().GetText("VSTEAM_GAME");
			iMode = (int)DEFINE.GAME_MODE.VSTEAM;
		}
		else if(pModeBtn.name == "ArrowBtn")
		{
			strMode = LanguageManager.GetInst().GetText("ARROW_GAME");
			strVersus = LanguageManager.GetInst().GetText("FFA_GAME");
			iMode = (int)DEFINE.GAME_MODE.ARROW;
		}
		
		m_pStatisticsSelPanel.SetActive(false);
		m_pStatisticsPanel.SetActive(true);
		
		Transform tGridTrs = m_pStatisticsPanel.transform.Find("Grid");

		// Character counts always use categories 1 and 2, whichever mode was selected.
		int ffaOwnCnt = CharManager.GetInst ().GetCharacterCountOwn (1);
		int ffaTotalCnt = CharManager.GetInst().GetCharacterCountMax(1);
		int arrowOwnCnt = CharManager.GetInst ().GetCharacterCountOwn (2);
		int arrowTotalCnt = CharManager.GetInst().GetCharacterCountMax(2);
		
		m_pStatisticsPanel.transform.Find("Label1").GetComponent<UILabel>().text = strMode;
		m_pStatisticsPanel.transform.Find("Label2").GetComponent<UILabel>().text = strVersus;
		
		int curGrade = ExpTable.GetInst().GetGradeByRankPoint(PlayerManager.GetInst().GetTotalScore(iMode));
		m_pStatisticsPanel.transform.Find("Grade").GetComponent<UISprite>().spriteName = "ui_grade_"+curGrade;
		
		// Example: a previous-grade point of 1000, a next-grade value of 1500 and a total of 1200
		// give cur 200 and need 500. The bar shows "200 / 500 (40%)" and the remaining field shows
		// 300.
		int iCurExp = PlayerManager.GetInst().GetTotalScore(iMode) - ExpTable.GetInst().GetPrevGradeRankPoint(curGrade);
		int iNeedExp = ExpTable.GetInst().GetGradeNextExp(PlayerManager.GetInst().GetTotalScore(iMode)) - ExpTable.GetInst().GetPrevGradeRankPoint(curGrade);
		float fPercentage;
		string strExp;
		
		// When iNeedExp is 0 or less, the else branch runs instead, so the division never gets a
		// zero divisor.
		if(iCurExp < iNeedExp)
		{
			fPercentage = (float)iCurExp / (float)iNeedExp;
			strExp = iCurExp + " / " + iNeedExp + " (" + (int)(fPercentage * 100f) + "%)";
			tGridTrs.Find("nowScore").GetChild(0).GetComponent<UILabel>().text = iCurExp.ToString();
			tGridTrs.Find("remainScore").GetChild(0).GetComponent<UILabel>().text = (iNeedExp - iCurExp).ToString();
		}
		else
		{
			fPercentage = 1f;
			strExp = "Max Level";
			tGridTrs.Find("nowScore").GetChild(0).GetComponent<UILabel>().text = "0";
			tGridTrs.Find("remainScore").GetChild(0).GetComponent<UILabel>().text = "0";
		}
		
		m_pStatisticsPanel.transform.Find("ExpBar").GetComponent<UIProgressBar>().value = fPercentage;
		m_pStatisticsPanel.transform.Find("ExpBar").Find("Label").GetComponent<UILabel>().text = strExp;
		
		tGridTrs.Find("bestScore").GetChild(0).GetComponent<UILabel>().text = PlayerManager.GetInst().GetBestScore(iMode).ToString();
		tGridTrs.Find("totalScore").GetChild(0).GetComponent<UILabel>().text = PlayerManager.GetInst().GetTotalScore(iMode).ToString();
		
		tGridTrs.Find("charCnt").GetChild(0).GetComponent<UILabel>().text = ffaOwnCnt + " / " + ffaTotalCnt;
		
		// 반전모드 이후 반전모드에서만 쓰는 엑스트라 캐릭터가 생김으로써 엑스트라 캐릭카운트 추가
		tGridTrs.Find("hiddenCharCnt").GetChild(0).GetComponent<UILabel>().text = arrowOwnCnt + " / " + arrowTotalCnt;
		
		tGridTrs.Find("killCnt").GetChild(0).GetComponent<UILabel>().text = PlayerManager.GetInst().GetKillCount(iMode).ToString();
		
		
		// Children 6 and 7 of "line" are shown and hidden together with the perfect-win and damage
		// rows, so those child positions must stay matched to those rows.
		if(iMode != (int)DEFINE.GAME_MODE.ARROW)
		{
			tGridTrs.Find("perpectWin").gameObject.SetActive(false);
			tGridTrs.Find("totalDamage").gameObject.SetActive(false);
			
			for(int i=0; i<m_pStatisticsPanel.transform.Find("line").childCount; i++)
			{
				if(i == 6 || i == 7)
					m_pStatisticsPanel.transform.Find("line").GetChild(i).gameObject.SetActive(false);
			}
		}
		else
		{
			tGridTrs.Find("perpectWin").gameObject.SetActive(true);
			tGridTrs.Find("totalDamage").gameObject.SetActive(true);
			
			for(int i=0; i<m_pStatisticsPanel.transform.Find("line").childCount; i++)
			{
				if(i == 6 || i == 7)
					m_pStatisticsPanel.transform.Find("line").GetChild(i).gameObject.SetActive(true);
			}
			
			tGridTrs.Find("perpectWin").GetChild(0).GetComponent<UILabel>().text = PlayerManager.GetInst().GetModeData((int)DEFINE.GAME_MODE.ARROW).m_iPerpectCnt.ToString();
			tGridTrs.Find("totalDamage").GetChild(0).GetComponent<UILabel>().text = PlayerManager.GetInst().GetModeData((int)DEFINE.GAME_MODE.ARROW).m_iTotalDamage.ToString();
		}
	}
	
	/// <summary>
	/// Fills each mode button's grade badge from that mode's total score before a mode is picked.
	/// </summary>
	public void OnOptionOpenStatistics()
	{
		m_pStatisticsSelPanel.SetActive(true);

		int ffaScore = PlayerManager.GetInst().GetTotalScore((int)DEFINE.GAME_MODE.FFA);
		int versusScore = PlayerManager.GetInst().GetTotalScore((int)DEFINE.GAME_MODE.VSTEAM);
		int arrowScore = PlayerManager.GetInst().GetTotalScore((int)DEFINE.GAME_MODE.ARROW);

		int ffaGrade = ExpTable.GetInst().GetGradeByRankPoint(ffaScore);
		int versusGrade = ExpTable.GetInst().GetGradeByRankPoint(versusScore);
		int arrowGrade = ExpTable.GetInst().GetGradeByRankPoint(arrowScore);

		m_pStatisticsSelPanel.transform.Find("FFABtn").Find("Grade").GetComponent<UISprite>().spriteName = "ui_grade_"+ffaGrade;
		m_pStatisticsSelPanel.transform.Find("VSTeamBtn").Find("Grade").GetComponent<UISprite>().spriteName = "ui_grade_"+versusGrade;
		m_pStatisticsSelPanel.transform.Find("ArrowBtn").Find("Grade").GetComponent<UISprite>().spriteName = "ui_grade_"+arrowGrade;
	}
	
	/// <summary>
	/// Redraws lobby widgets that depend on gold, tickets, grade, skills and past season rank. It
	/// looks up objects by absolute scene paths, so those paths must exist.
	/// </summary>
	public void RefreshScene()
	{		
		GameObject charpickBtn = GameObject.Find ("/UI Root/Panel1/CharpickBtn");
		GameObject petpickBtn = GameObject.Find ("/UI Root/Panel1/PetpickBtn");
		
			int gold = int.Parse ( ConstManager.GetInst ().GetConstValue ( "CHARACTER_GACHA_GOLD" ) );
			
			// Order of priority: any ticket, then enough gold, then a greyed button showing the
			// shortfall. Example: a price of 1000 with 700 gold shows "300G".
			if (PlayerManager.GetInst ().m_iCharacterGachaTicketCnt != 0) {
				charpickBtn.transform.GetChild (0).GetComponent<UISprite> ().spriteName = "lobby_pick_btn";
				charpickBtn.transform.GetChild (0).GetChild (0).GetComponent<UILabel> ().text = LanguageManager.GetInst ().GetText ("CHAR_PICK", LanguageManager.GetInst ().GetText ("ADCOLONY_CHAR")) + " X " + PlayerManager.GetInst ().m_iCharacterGachaTicketCnt;
			} else if (PlayerManager.GetInst ().GetGold () >= gold) {
				charpickBtn.transform.GetChild (0).GetComponent<UISprite> ().spriteName = "lobby_pick_btn";
				charpickBtn.transform.GetChild (0).GetChild (0).GetComponent<UILabel> ().text = LanguageManager.GetInst ().GetText ("CHAR_PICK", gold.ToString () + "G");
			} else {
				charpickBtn.transform.GetChild (0).GetComponent<UISprite> ().spriteName = "lobby_pick_btnd";
				charpickBtn.transform.GetChild (0).GetChild (0).GetComponent<UILabel> ().text = LanguageManager.GetInst ().GetText ("CHAR_PICK_LESS", (gold - PlayerManager.GetInst ().GetGold ()).ToString () + "G");
			}
			
			gold = int.Parse (ConstManager.GetInst ().GetConstValue ("PET_GACHA_GOLD"));
			
			if (PlayerManager.GetInst ().m_iPetGachaTicketCnt != 0) {
				petpickBtn.transform.GetChild (0).GetComponent<UISprite> ().spriteName = "lobby_petpick_btn";
				petpickBtn.transform.GetChild (0).GetChild (0).GetComponent<UILabel> ().text = LanguageManager.GetInst ().GetText ("PET_PICK", LanguageManager.GetInst ().GetText ("ADCOLONY_PET")) + " X " + PlayerManager.GetInst ().m_iPetGachaTicketCnt;
			} else if (PlayerManager.GetInst ().GetGold () >= gold) {
				petpickBtn.transform.GetChild (0).GetComponent<UISprite> ().spriteName = "lobby_petpick_btn";
				petpickBtn.transform.GetChild (0).GetChild (0).GetComponent<UILabel> ().text = LanguageManager.GetInst ().GetText ("PET_PICK", gold.ToString () + "G");
			} else {
				petpickBtn.transform.GetChild (0).GetComponent<UISprite> ().spriteName = "lobby_petnotpick_btn";
				petpickBtn.transform.GetChild (0).GetChild (0).GetComponent<UILabel> ().text = LanguageManager.GetInst ().GetText ("PET_PICK_LESS", (gold - PlayerManager.GetInst ().GetGold ()).ToString () + "G");
			}
			
			// Copies the chosen sprite into normalSprite so the button keeps the same image when
			// its own state handling resets it.
			charpickBtn.GetComponent<UIButton> ().normalSprite = charpickBtn.transform.GetChild (0).GetComponent<UISprite> ().spriteName;
			petpickBtn.GetComponent<UIButton> ().normalSprite = petpickBtn.transform.GetChild (0).GetComponent<UISprite> ().spriteName;		
		
		
				
		// MyInfo 객체설정
		int maxScore = 0;
		// The badge uses the highest total score across all game modes, and the grade quest check
		// uses that same grade.
		for(int i=0; i<Globals.GAME_MODE_COUNT; i++)
		{
			int score = PlayerManager.GetInst().GetTotalScore(i);
			if(maxScore < score)
				maxScore = score;
		}
		

		int grade = ExpTable.GetInst().GetGradeByRankPoint(maxScore);		
		GameObject.Find("/UI Root/Panel1/MyInfo/GradeBadge").transform.Find("Background").GetComponent<UISprite>().spriteName = "ui_grade_" + grade;

        //Level업 Quest 업데이트
        QuestTable.GetInst().QuestCheckGrade(grade);

		GameObject.Find("/UI Root/Panel1/MyInfo/Country").GetComponent<UISprite>().spriteName = "game_flag_" + PlayerManager.GetInst().m_strNationCode;

		GameObject.Find("/UI Root/TopPanel/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().RefreshGoldLeaguePoint();
		
		GameObject skillListObj = GameObject.Find("/UI Root/Panel1/MyInfo/SkillSlots");
		int iCurSkillCnt = 0;
		// Non-empty skill slots are packed into consecutive children. Example: slots holding A,
		// empty, B fill children 0 and 1 with A and B.
		for(int i=0; i<CharManager.GetInst().GetCurCharacter().GetSkillSlotList().Count; i++)
		{
			if(CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_pSkill != null)
			{
				skillListObj.transform.GetChild(iCurSkillCnt).gameObject.SetActive(true);
				skillListObj.transform.GetChild(iCurSkillCnt).GetComponent<UISprite>().spriteName = CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_pSkill.GetSkill().GetResImgName();
				skillListObj.transform.GetChild(iCurSkillCnt).GetComponent<UISprite>().MakePixelPerfect();
				skillListObj.transform.GetChild(iCurSkillCnt).Find("Comment").GetComponent<UISprite>().spriteName = CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_pSkill.GetSkill().GetResCommentName();
				skillListObj.transform.GetChild(iCurSkillCnt).Find("Comment").GetComponent<UISprite>().MakePixelPerfect();
				
				iCurSkillCnt++;
			}
		}
		
		// Hides the remaining children up to CHARACTER_MAX_SKILL_CNT, so the slot object needs at
		// least that many children.
		for(int i=iCurSkillCnt; i<int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT")); i++)
		{
			skillListObj.transform.GetChild(i).gameObject.SetActive(false);
		}
		
		//펫 보유 0,캐릭 보유 1 일때 펫 구매 추천
		if(PetManager.GetInst().GetPetList().Count == 0 && PlayerManager.GetInst().GetGold() >= int.Parse(ConstManager.GetInst ().GetConstValue ( "PET_GACHA_GOLD" )))
		{
			// The recommend markers are only switched on here. Nothing in this method turns them
			// off again.
			m_pPetRecommend.SetActive(true);
		}

		if(CharManager.GetInst ().GetCharacterList().Count == 1 && PlayerManager.GetInst().GetGold() >= int.Parse(ConstManager.GetInst ().GetConstValue ( "CHARACTER_GACHA_GOLD" ) ))
		{
			m_pCharRecommend.SetActive(true);
		}

		GameObject.Find("/UI Root/Panel1/MyInfo/NickName").GetComponent<UILabel>().text = PlayerManager.GetInst().GetShowName();

		//직전시즌 랭크의 값에 따라 색상 변경
		if (SeasonManager.GetInst ().m_iMyPastSeasonRank != 0) {
			// Leagues are checked from DIAMOND downward against each league's last rank, so a
			// smaller rank number is better. A rank of 0 means no past season rank and gets the
			// plain background.
			if (SeasonManager.GetInst ().m_iMyPastSeasonRank <= SeasonManager.GetInst ().GetSeasonLastRank (SeasonManager.SeasonLeague.DIAMOND) ) {
				GameObject.Find ("/UI Root/Panel1/MyInfo/NickBackGround").GetComponent<UISprite> ().spriteName = "lobby_namechange_bg_dia";
			} else if (SeasonManager.GetInst ().m_iMyPastSeasonRank <= SeasonManager.GetInst ().GetSeasonLastRank (SeasonManager.SeasonLeague.GOLD) ) {
				GameObject.Find ("/UI Root/Panel1/MyInfo/NickBackGround").GetComponent<UISprite> ().spriteName = "lobby_namechange_bg_gold";
			} else if (SeasonManager.GetInst ().m_iMyPastSeasonRank <= SeasonManager.GetInst ().GetSeasonLastRank (SeasonManager.SeasonLeague.SILVER) ) {
				GameObject.Find ("/UI Root/Panel1/MyInfo/NickBackGround").GetComponent<UISprite> ().spriteName = "lobby_namechange_bg_silver";
			} else if (SeasonManager.GetInst ().m_iMyPastSeasonRank <= SeasonManager.GetInst ().GetSeasonLastRank (SeasonManager.SeasonLeague.BRONZE) ) {
				GameObject.Find ("/UI Root/Panel1/MyInfo/NickBackGround").GetComponent<UISprite> ().spriteName = "lobby_namechange_bg_bronze";
			} else {
				GameObject.Find ("/UI Root/Panel1/MyInfo/NickBackGround").GetComponent<UISprite> ().spriteName = "lobby_namechange_bg";
			}
		} else {
			GameObject.Find ("/UI Root/Panel1/MyInfo/NickBackGround").GetComponent<UISprite> ().spriteName = "lobby_namechange_bg";
		}
	}
	
	/// <summary>
	/// Loads the Pet scene only when a ticket is held or the gold covers the gacha price. Otherwise
	/// the tap does nothing.
	/// </summary>
	public void PetBuyBtn()
	{
		int gold = int.Parse ( ConstManager.GetInst ().GetConstValue ( "PET_GACHA_GOLD" ) );
		if (PlayerManager.GetInst ().m_iPetGachaTicketCnt != 0) {
			AutoFade.LoadLevel ( "Pet", 0.3f, 0.3f, Color.black );
		} else if (PlayerManager.GetInst ().GetGold () >= gold) {
			AutoFade.LoadLevel ( "Pet", 0.3f, 0.3f, Color.black );
		}
	}
	public void PetListBtn()
	{
		AutoFade.LoadLevel ( "PetList", 0.3f, 0.3f, Color.black );
	}
}
