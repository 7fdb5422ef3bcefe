/*
 * Runs the lobby's account, reward, option and unlock screens. Each server call goes through
 * WServer.StartWebRequest with this object, and each has matching ...Complete and ...Error methods
 * that update PlayerManager, the panels and the page step once the server answers. Google and
 * Facebook linking is a chain that shares state. OnGoogleMapping or OnFacebookMapping sets
 * m_strMappingType and m_strMappingId, WebRequestGetUser fetches the stored account, and the user
 * picks a side with OnPrevData or OnNowData before SelectMappingData asks for confirmation.
 * WebRequestChangeUser then reuses the same two fields. Pet and character unlocks are queues in
 * PetManager and CharManager, read from the front; the last item is mounted on the server.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using SmoothMoves;
using GooglePlayGames;
using Facebook.Unity;

public partial class slobby_sceneMaker : MonoBehaviour 
{

	/// <summary>
	/// If the user is already signed in, the achievements UI opens at once. Otherwise a loading
	/// panel covers the sign-in, and the callback closes it whatever the result before it either
	/// opens the UI or shows LOGIN_FAIL.
	/// </summary>
	public void ShowQuest() {
		if(Social.localUser.authenticated) {
            Social.ShowAchievementsUI();
        }
        else {
			OpenLoadinPanel(string.Empty, false, false);
			
            Social.localUser.Authenticate((bool success) => 
           	{
				CloseLoadingPanel();
				
           		// Either the callback's success flag or the current authenticated state is enough
           		// to go on. LeaderBoarding runs before the achievements UI appears.
           		if(success || Social.localUser.authenticated) {
           		    QuestTable.GetInst().LeaderBoarding();
					Social.ShowAchievementsUI();
           		}
				else {
					OpenOkPanel(LanguageManager.GetInst().GetText("LOGIN_FAIL"), OkPanel.OKPANELSTATE.NORMAL);
           		}
           	});
        }
	}

    /// <summary>
    /// Logs the gold held before the ad. WebRequestAdRewardComplete logs AdShowEnd with the gold
    /// held after the reward, so the two events give a before and after pair.
    /// </summary>
    public void ShowAds() {
		Analytics.CustomEvent("AdShowStart", new Dictionary<string, object>
		{
			{"gold", PlayerManager.GetInst().GetGold()}
		});

		AdvertisementManager.Instance.PlayAd(AdvertisementManager.State.FreeGold);	// 광고보기 보상 호출
	}





	// 타임진행바 알림설정
	private void CheckTimeRewardPush() {
       	// The push option is stored as a string and read with bool.Parse, with "true" as the
       	// default when unset. Any stored text other than a boolean string makes bool.Parse throw a
       	// FormatException.
       	if( bool.Parse(PlayerPrefs.GetString("IsPushOption", "true"))) {
			// The delay comes from ExpTable for the current reward count, multiplied by 1000; a
			// table value of 300 gives 300000.
			long time = (ExpTable.GetInst().GetTimeRewardTime(PlayerManager.GetInst().GetTimeRewardCnt()) * 1000);
			
			// A notification is scheduled only when the count is above 4. For counts 0 to 4
			// nothing is scheduled, and nothing already pending is deleted either.
			if(PlayerManager.GetInst().GetTimeRewardCnt() > 4) {
				LocalPushManager.Instance.SetNotification(LocalPushManager.NotificationType.TimeReward, LanguageManager.GetInst().GetFixText("LOCAL_PUSH_TITLE"), 
                                                          LanguageManager.GetInst().GetFixText("LOCAL_PUSH_TIMEREWARD"), time);
			}
		} else {
			// When pushes are switched off, any pending time-reward notification is removed.
			LocalPushManager.Instance.DeleteNotification(LocalPushManager.NotificationType.TimeReward);
		}
	}



	/// <summary>
	/// The payload is empty, so the server alone decides whether the reward is due. The outcome
	/// goes to WebRequestTimeRewardComplete or WebRequestTimeRewardError.
	/// </summary>
	private void WebRequestTimeReward() {
		Dictionary<string, object> data = new Dictionary<string, object>();
		
		string requestPath = "lobby/rewardTime";

		WServer.Instance.StartWebRequest(requestPath, data, this.gameObject, true);
	}

	public void WebRequestTimeRewardComplete () {
        // The previous reward time is saved before it is overwritten, because the analytics delta
        // at the end needs it.
        int tBeforeTime = PlayerManager.GetInst().GetLastTimeRewardTime();
		
        PlayerManager.GetInst().SetLastTimeRewardTime(SubUtil.GetServerTime());
		// The count is raised before CheckTimeRewardPush, so the next notification delay is looked
		// up with the new count.
		PlayerManager.GetInst().SetTimeRewardCnt(PlayerManager.GetInst().GetTimeRewardCnt() + 1);
		
		// 타임진행바 알림설정
		CheckTimeRewardPush();


		TimeRewardCheck(SubUtil.GetServerTime());

		// The time reward restarts the page sequence from step 0, while the ad reward uses step 1.
		m_iPageStep = 0;
		NextPageStep();

        // Integer division by 60, which the inline comment calls minutes. A gap of 3659 gives 60,
        // because the remainder is dropped.
        int tDeltaTime = (SubUtil.GetServerTime() - tBeforeTime) / 60;
		Analytics.CustomEvent("TimeReward", new Dictionary<string, object>
		{
			{"deltaTime", tDeltaTime},	//분단위
			{"rewardCnt", PlayerManager.GetInst().GetTimeRewardCnt()},
			{"rewardGold", PlayerManager.GetInst().m_iTimeRewardGold}
			
		});
	}
	public void WebRequestTimeRewardError(int failType) {
		// Only failType 1 gives feedback; any other code is ignored here.
		if(failType == 1){
			OpenOkPanel(LanguageManager.GetInst().GetText("NOT_REWARD_TIME"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

	


	/// <summary>
	/// Same empty-payload pattern as the time reward, answered by WebRequestAdRewardComplete or
	/// WebRequestAdRewardError.
	/// </summary>
	public void WebRequestAdReward() {
		Dictionary<string, object> data = new Dictionary<string, object>();
		
		string requestPath = "lobby/rewardAd";

		WServer.Instance.StartWebRequest(requestPath, data, this.gameObject, true);
	}

	public void WebRequestAdRewardComplete() {

		// The new ad reward time is stored before AdRewardCheck runs, so the check sees the fresh
		// timestamp.
		PlayerManager.GetInst().SetLastAdRewardTime(SubUtil.GetServerTime());

		// The animation runs before AdRewardCheck and NextPageStep. It reads the gold adder and
		// then recalculates it.
		PlayAdRewardAni();
		AdRewardCheck(SubUtil.GetServerTime());

		m_iPageStep = 1;
		NextPageStep();

		// The sound and the AdShowEnd event come last, after the scene has been refreshed.
		SoundManager.Instance.PlayShot("snd_gold_get");
		Analytics.CustomEvent("AdShowEnd", new Dictionary<string, object>
		{
			{"gold", PlayerManager.GetInst().GetGold()}
		});
	}
	/// <summary>
	/// Shares the NOT_REWARD_TIME message with the time-reward error; only failType 1 is reported.
	/// </summary>
	public void WebRequestAdRewardError(int failType) {
		if(failType == 1){
			OpenOkPanel(LanguageManager.GetInst().GetText("NOT_REWARD_TIME"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

	/// <summary>
	/// Nothing happens unless the gold adder is positive. The label is written with the adder's
	/// current value before GoldAdderCalc changes it.
	/// </summary>
	private void PlayAdRewardAni() {
		if (PlayerManager.GetInst().GetGoldAdder() > 0) {
			GameObject pRewardAni = m_pAdRewardAni;
			pRewardAni.GetComponent<UILabel>().text = "+" + PlayerManager.GetInst().GetGoldAdder();
			pRewardAni.SetActive(true);
			
			// Both tweens are reset before playing forward, so a second reward replays the
			// float-up from the start rather than from where the last one stopped.
			pRewardAni.GetComponent<TweenAlpha>().ResetToBeginning();
			pRewardAni.GetComponent<TweenPosition>().ResetToBeginning();
			
			pRewardAni.GetComponent<TweenAlpha>().PlayForward();
			pRewardAni.GetComponent<TweenPosition>().PlayForward();
			
			// The top bar is reached by a fixed hierarchy path. If that object is absent, Find
			// returns null and the GetComponent call throws.
			GameObject.Find("/UI Root/TopPanel/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChangeGold();
			PlayerManager.GetInst().GoldAdderCalc();
			
			RefreshScene();
		}
	}
	
	
	public void SetVibrate() {
    }

    /// <summary>
    /// Shows the option panel with its controls set from PlayerPrefs. The two control toggles are
    /// inverted: they read true when the stored value is not 1. With defaults, isFixedCtrl 1 gives
    /// false and isReversalCtrl 0 gives true.
    /// </summary>
    public void OnOpenOption() {
        m_pMuteSoundToggle.value = PlayerPrefs.GetInt("muteSound") == 1 ? true : false;
        m_pMuteBgmToggle.value = PlayerPrefs.GetInt("muteBgm") == 1 ? true : false;
        m_pCtrlToggle.value = PlayerPrefs.GetInt("isFixedCtrl", 1) == 1 ? false : true;
        m_pRvsCtrlToggle.value = PlayerPrefs.GetInt("isReversalCtrl", 0) == 1 ? false : true;
        m_pVibrateToggle.value = PlayerPrefs.GetInt("isVibrate", 0) == 1 ? true : false;

		// A value of 1, which is the default, keeps the normal sprite; any other value shows the
		// _b_ variant. The room-join and push buttons below follow the same pattern.
		if(PlayerPrefs.GetInt("isFriendRequested", 1) == 1) {
			m_pFriendOptionBtn.GetComponent<UIButton>().normalSprite = "setting_friendcall_btn";
		}
		else {
			m_pFriendOptionBtn.GetComponent<UIButton>().normalSprite = "setting_friendcall_b_btn";
		}
		
		if(PlayerPrefs.GetInt("isNoticeGateRoom", 1) == 1) {
			m_pRoomJoinOptionBtn.GetComponent<UIButton>().normalSprite = "setting_friendroom_btn";
		}
		else {
			m_pRoomJoinOptionBtn.GetComponent<UIButton>().normalSprite = "setting_friendroom_b_btn";
		}

		// Panel1 is shown and Panel2 hidden on every open, so the dialog always starts on its
		// first page.
		m_pOptionPanel.transform.Find("Dialog").Find("Panel1").gameObject.SetActive(true);
		m_pOptionPanel.transform.Find("Dialog").Find("Panel2").gameObject.SetActive(false);
		
		m_pOptionPanel.transform.Find("Dialog").Find("Panel1").Find("channelId").GetComponent<UILabel>().text = "CSID:" + PlayerManager.GetInst().ChannelId;
		
		// Picks sign-in or sign-out labels from LoginType. GUEST gives sign-in for both providers,
		// and GOOGLE gives sign-out for Google only. Every other value falls to the last branch
		// and gets the Facebook sign-out label, including FACEBOOK and an unset key, which reads
		// as an empty string.
		if (PlayerPrefs.GetString("LoginType").Equals("GUEST")) {
			m_pMappingGoogleBtn.transform.Find("Label").GetComponent<UILabel>().text = "Sign in with Google";
			m_pMappingFacebookBtn.transform.Find("Label").GetComponent<UILabel>().text = "Sign in with Facebook";
		}
		else if (PlayerPrefs.GetString("LoginType").Equals("GOOGLE")) {
			m_pMappingGoogleBtn.transform.Find("Label").GetComponent<UILabel>().text = "Sign out with Google";
			m_pMappingFacebookBtn.transform.Find("Label").GetComponent<UILabel>().text = "Sign in with Facebook";
		}
		else {
			m_pMappingGoogleBtn.transform.Find("Label").GetComponent<UILabel>().text = "Sign in with Google";
			m_pMappingFacebookBtn.transform.Find("Label").GetComponent<UILabel>().text = "Sign out with Facebook";
		}
		
		// The coupon button is always shown and the restore button always hidden.
		m_pOptionPanel.transform.Find("Dialog").Find("Panel1").Find("Grid3").Find("couponBtn").gameObject.SetActive(true);
		m_pOptionPanel.transform.Find("Dialog").Find("Panel1").Find("Grid3").Find("restoreBtn").gameObject.SetActive(false);

		// 타임진행바 알림설정
		if( bool.Parse(PlayerPrefs.GetString("IsPushOption", "true"))) {
			// Reads the same IsPushOption string that CheckTimeRewardPush reads, so the button
			// matches the scheduling behaviour.
			m_pPushOptionBtn.GetComponent<UIButton>().normalSprite = "setting_push_btn";
		} else {
			m_pPushOptionBtn.GetComponent<UIButton>().normalSprite = "setting_push_b_btn";
		}
		
		// The panel is activated only after all its contents are set.
		m_pOptionPanel.SetActive(true);
    }



	/// <summary>
	/// m_strMappingType is set first, because WebRequestChangeUser and its completion read it
	/// later. A GUEST or FACEBOOK login starts linking Google. Any other login type treats the
	/// button as sign-out.
	/// </summary>
	public void OnGoogleMapping() {
		m_strMappingType = "GOOGLE";
		if(PlayerPrefs.GetString("LoginType").Equals("GUEST") || PlayerPrefs.GetString("LoginType").Equals("FACEBOOK")) {
			OpenLoadinPanel(LanguageManager.GetInst().GetText("MAPPING_READY"), true, false);
			// An existing session supplies the id at once; otherwise sign-in runs first. Either
			// way the id is sent as channel type 1.
			if(Social.localUser.authenticated) {
				m_strMappingId = Social.localUser.id;
				WebRequestGetUser(1, m_strMappingId);
			}
			else {
				Social.localUser.Authenticate((bool success) => 
           		{
           			if(success) {
						m_strMappingId = Social.localUser.id;
						WebRequestGetUser(1, m_strMappingId);
           			}
					else {
						// On failure the loading panel is hidden only if it is still up, then
						// MAPPING_FAIL is shown.
						if (m_pLoadingPanel.activeSelf)
						{
							m_pLoadingPanel.SetActive(false);
						}
						OpenOkPanel(LanguageManager.GetInst().GetText("MAPPING_FAIL"), OkPanel.OKPANELSTATE.NORMAL);
					}
       			});
			}
		}
		else {
			// The sign-out path leaves both Play Games and Facebook, whichever one was used.
			if(Social.localUser.authenticated) {
				((PlayGamesPlatform) Social.Active).SignOut();
			}
			if(FB.IsLoggedIn) {
				FB.LogOut();
			}
			
			// LoginType becomes SELECT before ResetGame.
			PlayerPrefs.SetString("LoginType", "SELECT");
			SubUtil.ResetGame();
		}
	}

	/// <summary>
	/// Freezes game time with timeScale 0 while the game is hidden and sets it back to 1 when it is
	/// shown again.
	/// </summary>
	void OnHideUnity(bool isGameShown) {

		if(!isGameShown){
			Time.timeScale = 0f;
		}
		else {
			Time.timeScale = 1f;
		}
	}





	/// <summary>
	/// Works like OnGoogleMapping with the roles swapped: GUEST or GOOGLE starts linking Facebook,
	/// and any other login type signs out.
	/// </summary>
	public void OnFacebookMapping() {
		m_strMappingType = "FACEBOOK";
		if(PlayerPrefs.GetString("LoginType").Equals("GUEST") || PlayerPrefs.GetString("LoginType").Equals("GOOGLE")) {
			
			OpenLoadinPanel(LanguageManager.GetInst().GetText("MAPPING_READY"), true, false);
			
			// Any open Facebook session is closed first, so the login below starts from no
			// session.
			if(FB.IsLoggedIn) {
				FB.LogOut();
			}
			FB.ActivateApp();
			
			var permissions = new string[]
			{
				"public_profile",
				"email",
				"user_friends"
			};
			// The login result is handled in FaceBookAuthCallback.
			FB.LogInWithReadPermissions(permissions, FaceBookAuthCallback);
		}
		else {
			if(Social.localUser.authenticated) {
				((PlayGamesPlatform) Social.Active).SignOut();
			}
			if(FB.IsLoggedIn) {
				FB.LogOut();
			}
			
			PlayerPrefs.SetString("LoginType", "SELECT");
			SubUtil.ResetGame();
		}
	}
	
	/// <summary>
	/// The result argument is ignored; success is judged only by FB.IsLoggedIn. The token's user id
	/// is sent as channel type 3.
	/// </summary>
	public void FaceBookAuthCallback(ILoginResult result) {
		if (FB.IsLoggedIn) {
			AccessToken aToken = AccessToken.CurrentAccessToken;
			m_strMappingId = aToken.UserId;
			WebRequestGetUser(3, m_strMappingId);
		}
		else {
			if (m_pLoadingPanel.activeSelf)
			{
				m_pLoadingPanel.SetActive(false);
			}
			
			OpenOkPanel(LanguageManager.GetInst().GetText("MAPPING_FAIL"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

	/// <summary>
	/// OnPrevData and OnNowData act as a pair of radio buttons. Each sets m_isMappingOverwrite,
	/// false here and true in OnNowData, and marks its own card green with a check while the other
	/// card goes back to white with no check.
	/// </summary>
	public void OnPrevData() {
		m_isMappingOverwrite = false;
		m_pMappingPanel.transform.Find("PrevGameInfo").Find("PrevGameInfo").GetComponent<UISprite>().color = new Color(0, 1, 0);
		m_pMappingPanel.transform.Find("PrevGameInfo").Find("PrevGameInfo").Find("CheckBack").Find("Check").gameObject.SetActive(true);
		
		m_pMappingPanel.transform.Find("NowGameInfo").Find("NowGameInfo").GetComponent<UISprite>().color = new Color(1, 1, 1);
		m_pMappingPanel.transform.Find("NowGameInfo").Find("NowGameInfo").Find("CheckBack").Find("Check").gameObject.SetActive(false);
	}
	public void OnNowData() {
		m_isMappingOverwrite = true;
		m_pMappingPanel.transform.Find("NowGameInfo").Find("NowGameInfo").GetComponent<UISprite>().color = new Color(0, 1, 0);
		m_pMappingPanel.transform.Find("NowGameInfo").Find("NowGameInfo").Find("CheckBack").Find("Check").gameObject.SetActive(true);
		
		m_pMappingPanel.transform.Find("PrevGameInfo").Find("PrevGameInfo").GetComponent<UISprite>().color = new Color(1, 1, 1);
		m_pMappingPanel.transform.Find("PrevGameInfo").Find("PrevGameInfo").Find("CheckBack").Find("Check").gameObject.SetActive(false);
	}
	
	public void CloseMappingPanel() {
		if (m_pMappingPanel.activeSelf) {
			m_pMappingPanel.SetActive(false);
		}
	}
	/// <summary>
	/// Reads m_isMappingOverwrite as last set by OnPrevData or OnNowData to choose the confirmation
	/// text.
	/// </summary>
	public void SelectMappingData() {
		string tMessage = string.Empty;
		
		if (m_isMappingOverwrite) {
			tMessage = LanguageManager.GetInst().GetText("MAPPING_NOW_SELECT");
		}
		else {
			tMessage = LanguageManager.GetInst().GetText("MAPPING_PREV_SELECT");
		}
		
		// The MAPPING state on the OK/Cancel panel marks this confirmation as the account-choice
		// step.
		OpenOkCancelPanel(tMessage, OkCancelPanel.OKCANCELPANELSTATE.MAPPING);
	}
	public void OnWithdrawal() {
		OpenOkCancelPanel(LanguageManager.GetInst().GetText("WITHDRAWAL_QUESTION"), OkCancelPanel.OKCANCELPANELSTATE.WITHDRAWAL);
	}

	/// <summary>
	/// Sends user/dropout with an empty payload.
	/// </summary>
	public void WebRequestWithdrawal() {
		Dictionary<string, object> data = new Dictionary<string, object>();
		
		string requestPath = "user/dropout";

		WServer.Instance.StartWebRequest(requestPath, data, this.gameObject, true);
	}
	public void WebRequestWithdrawalComplete() {
		// This completion handler serves both withdrawal and mapping, told apart by m_isDropOut.
		// Both messages use the RESET panel state.
		if (m_isDropOut) {
			OpenOkPanel(LanguageManager.GetInst().GetText("WITHDRAWAL_SUCCESS"), OkPanel.OKPANELSTATE.RESET);
		}
		else {
			OpenOkPanel(LanguageManager.GetInst().GetText("MAPPING_SUCCESS"), OkPanel.OKPANELSTATE.RESET);
		}
	}
	public void WebRequestWithdrawalFail(int failType) {
		// Only failType 1 shows the NOT_HSP_WITHDRAWAL message.
		if (failType == 1) {
			OpenOkPanel(LanguageManager.GetInst().GetText("NOT_HSP_WITHDRAWAL"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

	/// <summary>
	/// The channel is sent as a two-item list of type and id. A Google link sends [1, id] and a
	/// Facebook link sends [3, id].
	/// </summary>
	public void WebRequestGetUser(int channelType, string channelId) {
        Dictionary<string, object> data = new Dictionary<string, object>();

        List<object> tChannel = new List<object>();
		tChannel.Add(channelType);
        tChannel.Add(channelId);
        data.Add("channel", tChannel);
		
		string requestPath = "user/get";

		WServer.Instance.StartWebRequest(requestPath, data, this.gameObject, true);
	}

    /// <summary>
    /// Closes the option and loading panels, then fills two cards. The previous card uses
    /// PlayerManager.m_pPrevData; the current card uses live player and character data.
    /// </summary>
    public void WebRequestGetUserComplete() {
		if (m_pOptionPanel.activeSelf)
		{
			m_pOptionPanel.SetActive(false);
		}
        if (m_pLoadingPanel.activeSelf)
        {
            m_pLoadingPanel.SetActive(false);
        }
		
		GameObject prevGameInfo = m_pMappingPanel.transform.Find("PrevGameInfo").Find("PrevGameInfo").gameObject;
		GameObject nowGameInfo = m_pMappingPanel.transform.Find("NowGameInfo").Find("NowGameInfo").gameObject;
		
		
		prevGameInfo.transform.Find("Grade").GetComponent<UISprite>().spriteName = "ui_grade_" + ExpTable.GetInst().GetGradeByRankPoint(PlayerManager.GetInst().m_pPrevData.m_iRankPoint);
		prevGameInfo.transform.Find("Grade").Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().m_pPrevData.m_strName;
		
		prevGameInfo.transform.Find("Gold").Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().m_pPrevData.m_iGold.ToString();
		prevGameInfo.transform.Find("LeaguePoint").Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().m_pPrevData.m_iLeaguePoint.ToString();
		// Reads as "CHARACTER : n / total", where total is the size of the character map.
		prevGameInfo.transform.Find("CharCount").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("CHARACTER") + " : " + PlayerManager.GetInst().m_pPrevData.m_iCharCount + " / " + CharManager.GetInst().GetCharMap().Count; 
		

		// Both check marks are cleared below, so neither card starts out selected.
		prevGameInfo.transform.Find("CheckBack").Find("Check").gameObject.SetActive(false);
		
		
		// The grade uses the higher of the two total scores. For scores 1200 and 900 it is looked
		// up from 1200; a tie uses index 0.
		int chakgeGrade = PlayerManager.GetInst().GetTotalScore(0);
		int diaGrade = PlayerManager.GetInst().GetTotalScore(1);
		int iGrade = 0;
		
		if(chakgeGrade >= diaGrade) {
			iGrade = ExpTable.GetInst().GetGradeByRankPoint(chakgeGrade);
		} else {
			iGrade = ExpTable.GetInst().GetGradeByRankPoint(diaGrade);
		}
		
		nowGameInfo.transform.Find("Grade").GetComponent<UISprite>().spriteName = "ui_grade_" + iGrade;
		nowGameInfo.transform.Find("Grade").Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().GetShowName();
		
		nowGameInfo.transform.Find("Gold").Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().GetGold().ToString();
		nowGameInfo.transform.Find("LeaguePoint").Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().GetLeaguePoint().ToString();
		// Owned characters are the sum of the counts for types 1, 2 and 3.
		nowGameInfo.transform.Find("CharCount").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("CHARACTER") + " : " + (CharManager.GetInst().GetCharacterCountOwn(1) + CharManager.GetInst().GetCharacterCountOwn(2) + CharManager.GetInst().GetCharacterCountOwn(3)) + " / " + CharManager.GetInst().GetCharMap().Count;

		nowGameInfo.transform.Find("CheckBack").Find("Check").gameObject.SetActive(false);
		
		m_pMappingPanel.SetActive(true);
	}
	/// <summary>
	/// failType 2 skips the comparison panel and goes straight to WebRequestChangeUser. failType 1
	/// reports a wrong channel.
	/// </summary>
	public void WebRequestGetUserError(int failType) {
		if (failType == 1) {
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_CHANEL"), OkPanel.OKPANELSTATE.NORMAL);
		} else
		if (failType == 2) {
			WebRequestChangeUser();
		}
	}
	
	/// <summary>
	/// The type number comes from m_strMappingType: GOOGLE adds 1 and FACEBOOK adds 3. Any other
	/// value adds no type, so the list holds only the id.
	/// </summary>
	public void WebRequestChangeUser() {
        Dictionary<string, object> data = new Dictionary<string, object>();
        List<object> tChannel = new List<object>();
		
		if (m_strMappingType.Equals("GOOGLE")) {
			tChannel.Add(1);
			
		}
		else if (m_strMappingType.Equals("FACEBOOK")) {
			tChannel.Add(3);
		}
        tChannel.Add(m_strMappingId);

        data.Add("channel", tChannel);
		
		string requestPath = "user/auth";

		WServer.Instance.StartWebRequest(requestPath, data, this.gameObject, true);
	}

    /// <summary>
    /// Saves the new LoginType and ChannelId. The next OnOpenOption therefore shows the sign-out
    /// label for the linked provider.
    /// </summary>
    public void WebRequestChangeUserComplete() {
		if (m_pMappingPanel.activeSelf)
		{
			m_pMappingPanel.SetActive(false);
		}
		if (m_pOptionPanel.activeSelf)
		{
			m_pOptionPanel.SetActive(false);
		}
		PlayerPrefs.SetString("LoginType", m_strMappingType);
		PlayerManager.GetInst().ChannelId = m_strMappingId;
		
		OpenOkPanel(LanguageManager.GetInst().GetText("MAPPING_SUCCESS"), OkPanel.OKPANELSTATE.NORMAL);
	}
	public void WebRequestChangeUserError(int failType) {
		if (failType == 1) {
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_CHANEL"), OkPanel.OKPANELSTATE.NORMAL);
		} else
		if (failType == 2) {
			// failType 2 here means the account is already confirmed. In WebRequestGetUserError
			// the same code instead continues to WebRequestChangeUser.
			OpenOkPanel(LanguageManager.GetInst().GetText("ALLREADY_CONFIRM_USER"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}
	
	public void OnCloseOption() {
        m_pOptionPanel.SetActive(false);
    }
    public void OpenMarket() {
		// The starting tab is set before the fade, so the Market scene can read it when it loads.
		MarketManager.GetInst().m_iStartMarketTab = 1;
        AutoFade.LoadLevel("Market", 0.3f, 0.3f, Color.black);
    }
    /// <summary>
    /// Sends the pet's csvId. OnPetUnlockOk calls this once the unlock queue is empty.
    /// </summary>
    private void WebRequestPetMount(int iPetId) {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("csvId", iPetId);
		
		string requestPath = "pet/mount";
		
		WServer.Instance.StartWebRequest(requestPath, data, this.gameObject, true);
    }

	/// <summary>
	/// Redraws the current character object and then moves on to the next page step.
	/// </summary>
	public void WebRequestPetMountComplete () {
        RefreshCurCharObj();

        NextPageStep();
    }

	public void WebRequestPetMountError(int failType) {
		if (failType == 1)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_PETINFO"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

    /// <summary>
    /// Sends the character's csvId, which OnCharUnlockOk has already stored in m_iCharId.
    /// </summary>
    private void WebRequestCharMount(int iCharId) {
       	Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("csvId", iCharId);

		string requestPath = "character/mount";
		WServer.Instance.StartWebRequest(requestPath, data, this.gameObject, true);
    }
	
	/// <summary>
	/// The local current character is switched only after the server confirms the mount, using the
	/// m_iCharId stored before the request.
	/// </summary>
	public void WebRequestCharMountComplete () {
		CharManager.GetInst().SetCurCharacter(m_iCharId);

        RefreshCurCharObj();

        NextPageStep();
    }
	
	public void WebRequestCharMountError(int failType) {
		if (failType == 1)
		{
            OpenOkPanel(LanguageManager.GetInst().GetText("CHAR_MOUNT_ERROR1"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

    /// <summary>
    /// Hides the current character and its pet, which may be null, then fills the unlock panel. The
    /// level always reads 1, and the skill rate is looked up for level 1.
    /// </summary>
    private void OpenPetUnlock(int iPetId) {
        m_pCurCharObj.SetActive(false);
        if (m_pCurPetObj != null) {
            m_pCurPetObj.SetActive(false);
        }

        m_pPetUnlockPanel.SetActive(true);

        Pet pPet = PetManager.GetInst().GetPetInfo(iPetId);

        m_pPetUnlockPanel.transform.Find("PetInfoLabelScrollView").Find("Scroll View").Find("PetInfo").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PETVOICE_" + pPet.GetId());

        m_pPetUnlockPanel.transform.Find("PetImage").GetComponent<UISprite>().spriteName = "pet_" + pPet.GetName() + "_thumbnail";
        m_pPetUnlockPanel.transform.Find("PetName").GetComponent<UILabel>().text = pPet.GetShowName();
        m_pPetUnlockPanel.transform.Find("PetLevel").GetComponent<UILabel>().text = "1";
        // A best-character csv id of 0 means there is none, so the bonus line is hidden.
        if (pPet.GetBestCharacterCsvId() != 0) {
            m_pPetUnlockPanel.transform.Find("PetBestCharacterInfo").gameObject.SetActive(true);
            m_pPetUnlockPanel.transform.Find("PetBestCharacterInfo").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("CHARNAME_" + pPet.GetBestCharacterCsvId().ToString()) + LanguageManager.GetInst().GetText("PETBESTCHAR") + " +" + pPet.GetBestCharacterPlusSkillRate() + "%";
        }
        else {
            m_pPetUnlockPanel.transform.Find("PetBestCharacterInfo").gameObject.SetActive(false);
        }
        m_pPetUnlockPanel.transform.Find("PetSkillInfo").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_" + pPet.GetSkill().GetId() + "_EXPLAIN", new object[] { pPet.GetSkill().GetValue().ToString(), pPet.GetSkill().GetConditionCheckCount().ToString(), pPet.GetSkill().GetActionCount().ToString() }) + "\n" + 
		    LanguageManager.GetInst().GetText("SKILL_RATE", new object[] {(PetManager.GetInst().GetPetSkillRate(pPet.GetSkillUpRateType(), 1)).ToString()});
        m_pPetUnlockPanel.transform.Find("PetGrade").GetComponent<UISprite>().spriteName = "pet_grade_" + pPet.GetGrade();

        // The "new" badge and share button appear only when the pet is not already owned.
        if (!(PetManager.GetInst().IsExistPet(iPetId))) {
            m_pPetUnlockPanel.transform.Find("new").gameObject.SetActive(true);
			m_pPetUnlockPanel.transform.Find("ShareBtn").gameObject.SetActive(true);
			
		}
        else {
            m_pPetUnlockPanel.transform.Find("new").gameObject.SetActive(false);
			m_pPetUnlockPanel.transform.Find("ShareBtn").gameObject.SetActive(false);
			
		}

        SoundManager.Instance.PlayShot("snd_gacha_result");

        // Reports the current pet list count to the quest table.
        QuestTable.GetInst().QuestCheckPetCnt(PetManager.GetInst().GetPetList().Count);
    }

    /// <summary>
    /// Takes the next id from the front of the queue and removes it. The list must not be empty, or
    /// index 0 throws. With [5, 8], the first OK shows pet 8; the second stores 8, empties the
    /// list, closes the panel and mounts 8.
    /// </summary>
    public void OnPetUnlockOk()
    {
        m_iPetId = PetManager.GetInst().PetUnlockList[0];
        PetManager.GetInst().PetUnlockList.RemoveAt(0);

        if (PetManager.GetInst().PetUnlockList.Count > 0)
        {
            OpenPetUnlock(PetManager.GetInst().PetUnlockList[0]);
        }
        else
        {
            m_pPetUnlockPanel.SetActive(false);
            WebRequestPetMount(m_iPetId);
        }
    }

    /// <summary>
    /// Hides the current character and pet, then clears any preview named "charInfo" left from an
    /// earlier call before building the new one.
    /// </summary>
    private void OpenCharUnlock(int iCharId) {


		m_pCurCharObj.SetActive(false);
        if (m_pCurPetObj != null) {
            m_pCurPetObj.SetActive(false);
        }
        m_pCharUnlockPanel.SetActive(true);
        Character pCharacter = CharManager.GetInst().GetCharInfo(iCharId);
        GameObject tResult = m_pCharUnlockPanel.transform.Find("result").gameObject;

        for (int i = 0; i < tResult.transform.childCount; i++) {
            if (tResult.transform.GetChild(i).name.Equals("charInfo")) {
                DestroyImmediate(tResult.transform.GetChild(i).gameObject);
            }
        }
        tResult.transform.Find("title").GetComponent<UILabel>().text = pCharacter.GetShowName();

        tResult.transform.Find("explain").GetComponent<UILabel>().text = pCharacter.GetExplain();
        tResult.transform.Find("newBadge").gameObject.SetActive(false);
		
		// The soul gem row is shown only when the maximum is not zero. It reads "3/10" below the
		// maximum, and "MAX" once the owned count reaches it, as with 10 of 10.
		if (pCharacter.GetMaxSoulGemCnt() != 0) {
			tResult.transform.Find("SoulGemLabel").gameObject.SetActive(true);
			tResult.transform.Find("SoulGemLabel").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SHOP_GACHA_SOULGEM", pCharacter.GetShowName());
			if (pCharacter.GetMaxSoulGemCnt() > CharManager.GetInst().GetCharacterOwn(iCharId).GetSoulGemCnt()) {
				tResult.transform.Find("SoulGemLabel").Find("SoulGemCount").GetComponent<UILabel>().text = CharManager.GetInst().GetCharacterOwn(iCharId).GetSoulGemCnt() + "/" + pCharacter.GetMaxSoulGemCnt();
			}
			else {
				tResult.transform.Find("SoulGemLabel").Find("SoulGemCount").GetComponent<UILabel>().text = "MAX";
			}
		}
		else {
			tResult.transform.Find("SoulGemLabel").gameObject.SetActive(false);
		}
		
		
        // Reports the type-2 count and the total character count to the quest table.
        QuestTable.GetInst().QuestCheckHiddenCharCnt(CharManager.GetInst().GetCharacterCountOwn(2));
        QuestTable.GetInst().QuestCheckCharCnt(CharManager.GetInst().GetCharacterList().Count);
        
        // The "new" badge and share button appear only for a character not already owned.
        if (!CharManager.GetInst().IsExistCharacter(iCharId)) {
            tResult.transform.Find("newBadge").gameObject.SetActive(true);
			tResult.transform.Find("ShareBtn").gameObject.SetActive(true);
		}
		else {
			tResult.transform.Find("ShareBtn").gameObject.SetActive(false);
			tResult.transform.Find("newBadge").gameObject.SetActive(false);
		}
		
        // Copies the child named after the character. The copy is renamed "charInfo" so the next
        // call can find and destroy it.
        GameObject tempObj = (CharManager.GetInst().GetCharObj(pCharacter.GetName()) as GameObject);
        GameObject pNewChar = Instantiate(tempObj.transform.Find(pCharacter.GetName()).gameObject) as GameObject;
        pNewChar.name = "charInfo";
		pNewChar.transform.parent = tResult.transform;
        // Scaled to (-120, 120, 120), which mirrors the preview horizontally.
        pNewChar.transform.localScale = new Vector3(-1f, 1f, 1f) * 120f;
        pNewChar.transform.localPosition = new Vector3(0f, -124f, 0f);
        // Automatic playback is turned off so the walk clip plays right away.
        pNewChar.GetComponent<BoneAnimation>().playAutomatically = false;
        pNewChar.GetComponent<BoneAnimation>().Play(pCharacter.GetName() + "_walk");
        SoundManager.Instance.PlayShot("snd_gacha_result");
		
	}

    /// <summary>
    /// The same front-of-queue pattern as OnPetUnlockOk, and the list must not be empty. Once the
    /// last character is dismissed, UnsetRandomCharacter runs and the last id shown is mounted.
    /// </summary>
    public void OnCharUnlockOk() {
        m_iCharId = CharManager.GetInst().CharUnlockList[0];
        CharManager.GetInst().CharUnlockList.RemoveAt(0);

        if (CharManager.GetInst().CharUnlockList.Count > 0) {
            OpenCharUnlock(CharManager.GetInst().CharUnlockList[0]);
		}
		else
		{
			m_pCharUnlockPanel.SetActive(false);
			CharManager.GetInst().UnsetRandomCharacter();
			WebRequestCharMount(m_iCharId);
		}
	}
}
