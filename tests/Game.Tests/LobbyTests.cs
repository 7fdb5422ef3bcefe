using System.Collections.Generic;
using SUser = GameServer.User;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

// The lobby's own jobs: screen, timed rewards, options, coupon, nickname, account, statistics, navigation, score boost.
public class LobbyTests
{
	/// <summary>
	/// Looked up anew on each use, so after a scene reload it gives the new component;
	/// LanguageChangeReloadsTheLobby compares two reads to detect the reload.
	/// </summary>
	static slobby_sceneMaker Lobby => Game.Scene<slobby_sceneMaker>();
	static string Text(string path) => GameObject.Find(path).GetComponent<UILabel>().text;
	static string Gold() => Text("/UI Root/TopPanel/TopBar1(Clone)/m_pGold/Label");
	/// <summary>
	/// Null while the OK panel is inactive, so "Popup() != null" serves as the wait for any refusal
	/// or confirmation message.
	/// </summary>
	static string Popup() => Lobby.m_pOkPanel.activeSelf ? Lobby.m_pOkPanel.GetComponent<OkPanel>().m_pStr.GetComponent<UILabel>().text : null;
	static string Say(string id) => LanguageManager.GetInst().GetText(id);
	/// <summary>
	/// Returns null when no server user has the name; NicknameRefusals uses that to create
	/// "LbTaken" only on its first row.
	/// </summary>
	static SUser Server(string name) => Game.Server.Store.Users.Find(u => u.Name == name);
	/// <summary>
	/// Searches every Transform in the loaded objects by name, so a spawned model such as
	/// "bear(Clone)" counts wherever it sits in the hierarchy.
	/// </summary>
	static bool Shown(string name) => System.Array.Exists(Object.FindObjectsOfType<Transform>(), t => t.name == name);

	// a new player in the lobby with the day's attendance closed
	static SUser Enter(string name, string loginType = null)
	{
		Game.Lobby(name, loginType);
		// The attendance panel is expected on every entry; closing it here lets later commands
		// reach the lobby's other panels.
		Assert.True(Game.Active("SceneMaker/m_pAttendacneCheckPanel"));
		Game.Run("send SceneMaker CloseDailyPanel");
		return Server(name);
	}

	// the server's clock runs in real time, the game's faster: the server's timers are moved back to match
	static void Elapse(SUser u, int seconds)
	{
		// Game.Frames advances the game's clock by these seconds. The server's two reward
		// timestamps are then moved back by the same amount, so the server also sees the wait as
		// over.
		Game.Frames(seconds);
		lock (Game.Server.Store.Lock) { u.TimeRewardTime -= seconds; u.TicketRewardTime -= seconds; }
	}

	/// <summary>
	/// Both the panel and its OK button must be active, because the button is inactive while the
	/// box is still animating.
	/// </summary>
	static void WaitBox() => Game.Until(() => Game.Active("SceneMaker/m_pGoldBoxPanel") && Game.Active("SceneMaker/m_pGoldBoxOkBtn"), 60, "the reward box");

	// the box's button opens it, then closes it once the reward is shown
	static void OpenAndCloseBox()
	{
		WaitBox();
		// The first GoldBoxCheckOK opens the box. The wait for the button to become active again
		// marks the reward as shown. The second press closes the panel.
		Game.Run("send SceneMaker GoldBoxCheckOK");
		Game.Until(() => Game.Active("SceneMaker/m_pGoldBoxOkBtn"), 30, "the box opened");
		Game.Run("send SceneMaker GoldBoxCheckOK");
		Game.Until(() => !Game.Active("SceneMaker/m_pGoldBoxPanel"), 30, "the box closed");
	}

	// an arrow match from the lobby whose time runs out; its result's OK leads back to the lobby
	static void PlayAMatch(SUser u)
	{
		// "wait 0.5" steps half a second of frames before the tutorial popup of the mode screen is
		// closed.
		Game.Run("send SceneMaker OpenSelectMode", "send SceneMaker OkArrowPlay", "wait 0.5", "send SceneMaker CloseTutorial");
		// the gate server matches in real time: the game's clock keeps its pace meanwhile
		for (int i = 0; i < 100 && Application.loadedLevelName != "Game"; i++) Engine.Run(0.1f);
		// The server counts the match as started once the user has a game serial and the game is
		// not yet marked ended.
		Game.Until(() => { lock (Game.Server.Store.Lock) return u.GameSrl != null && !u.GameEnded; }, 60, "the match started");
		Game.Run("send SceneMaker TimeOverGameOver");
		Game.Until(() => Game.Active("SceneMaker/m_pArrowResultPanel"), 60, "the match's result");
		Game.Run("send SceneMaker ResultOkBtn");
		Game.Until(() => Application.loadedLevelName == "SLobby", 60, "back in the lobby");
	}

	[Fact]
	public void EnteringShowsThePlayerAndRunsTheTimers()
	{
		Game.Lobby("LbEnter");
		Assert.Empty(Engine.Errors);
		Assert.True(Game.Active("SceneMaker/m_pAttendacneCheckPanel"));
		// A new player starts with 1000 gold and 100 league points.
		Assert.Equal("1000", Gold());
		Assert.Equal("100", Text("/UI Root/TopPanel/TopBar1(Clone)/m_pLeaguePoint/Label"));
		Assert.Equal("LbEnter", Text("/UI Root/Panel1/MyInfo/NickName"));
		Assert.Equal("ui_grade_0", GameObject.Find("/UI Root/Panel1/MyInfo/GradeBadge/Background").GetComponent<UISprite>().spriteName);
		Assert.EndsWith("X 1", Text("/UI Root/Panel1/CharpickBtn/Child0/Child0"));
		Assert.True(Shown("bear(Clone)"));
		// The first waits are under a minute, so the hours:minutes label reads 00:00. The 61
		// frames-seconds that follow end them, and both labels and buttons switch to their free
		// state.
		Assert.Equal("00:00", Lobby.m_pTimeRewardBar.text);
		Assert.Equal("00:00", Lobby.m_pTicketRewardBar.text);
		Game.Frames(61);
		Assert.Equal("Free", Lobby.m_pTimeRewardBar.text);
		Assert.Equal("Free", Lobby.m_pTicketRewardBar.text);
		Assert.Equal("lobby_freeopen_btn", GameObject.Find("SceneMaker/TimeRewardBtn/Background").GetComponent<UISprite>().spriteName);
		Assert.Equal("lobby_ticketopen_btn", GameObject.Find("SceneMaker/TicketRewardBtn/Background").GetComponent<UISprite>().spriteName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GradeAndMountedPetComeFromTheServerData()
	{
		string dir = Game.Lobby("LbGrade");
		SUser u = Server("LbGrade");
		// Hist[2][0] is the arrow mode's total score, as the statistics below show: 10000 gives
		// grade 2. Pets[1] = 1 with MountPet = 1 puts pet 1 on the player, which spawns
		// pet01(Clone).
		lock (Game.Server.Store.Lock) { u.Hist[2][0] = 10000; u.Pets[1] = 1; u.MountPet = 1; }
		Game.Relogin(dir);
		Assert.Equal("ui_grade_2", GameObject.Find("/UI Root/Panel1/MyInfo/GradeBadge/Background").GetComponent<UISprite>().spriteName);
		Assert.True(Shown("pet01(Clone)"));
		Game.Run("send SceneMaker OnOptionOpenStatistics");
		// The FFA score was never set, so that mode stays at grade 0.
		Assert.Equal("ui_grade_0", GameObject.Find("SceneMaker/m_pStatisticsSelPanel/FFABtn/Grade").GetComponent<UISprite>().spriteName);
		Assert.Equal("ui_grade_2", GameObject.Find("SceneMaker/m_pStatisticsSelPanel/ArrowBtn/Grade").GetComponent<UISprite>().spriteName);
		Game.Run("send SceneMaker OnOptionSelectStaticsMode SceneMaker/m_pStatisticsSelPanel/ArrowBtn");
		// 2000 of the 7000 points needed for the next grade. 2000 / 7000 is 28.57 %, and the label
		// shows 28, so the percentage is truncated.
		Assert.Equal("2000 / 7000 (28%)", Text("SceneMaker/m_pStatisticsPanel/ExpBar/Label"));
		Assert.Equal("10000", Text("SceneMaker/m_pStatisticsPanel/Grid/totalScore/Child0"));
		Assert.True(Game.Active("SceneMaker/m_pStatisticsPanel/Grid/perpectWin"));
		Assert.Empty(Engine.Errors);
	}

	// user_grade.csv: grade n holds the points below row n+1's maxRankPoint; past the last row stays the last grade
	[Theory]
	[InlineData(3000, 1, 5000)]
	public void GradeFromRankPoints(int rankPoint, int grade, int remain)
	{
		// The modulo only keeps each row's player name distinct and short; 3000 gives "LbR3000".
		Game.Lobby("LbR" + rankPoint % 99991);
		Assert.Equal(grade, ExpTable.GetInst().GetGradeByRankPoint(rankPoint));
		Assert.Equal(remain, ExpTable.GetInst().GetGradeRemainExp(rankPoint));
		// Only grade 9 is expected to count as the maximum grade.
		Assert.Equal(grade == 9, ExpTable.GetInst().IsMaxGrade(rankPoint));
	}

	[Fact]
	public void TimeRewardPaysGoldThroughTheBox()
	{
		SUser u = Enter("LbTime");
		// A click before the wait is over opens no box.
		Game.Run("send SceneMaker TimeRewardClick");
		Game.Frames(1);
		Assert.False(Game.Active("SceneMaker/m_pGoldBoxPanel"));
		Elapse(u, 61);
		Game.Run("send SceneMaker TimeRewardClick");
		OpenAndCloseBox();
		// One time reward pays 100 gold, and the client label and the server agree.
		Assert.Equal("1100", Gold());
		Assert.Equal(1100, u.Gold);
		Assert.Equal(1, PlayerManager.GetInst().GetTimeRewardCnt());
		// The count is now 1, and the next wait starts; it shows as 00:04 on the hours:minutes
		// label.
		Assert.Equal("00:04", Lobby.m_pTimeRewardBar.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TimeRewardClaimedBeforeTheServerTimeIsRefused()
	{
		SUser u = Enter("LbEarly");
		// The client's clock passes the wait but the server's timestamps are not moved back, so
		// the server still refuses with NOT_REWARD_TIME and no gold changes hands.
		Game.Frames(61);
		Game.Run("send SceneMaker TimeRewardClick");
		Game.Until(() => Popup() != null, 60, "the refusal");
		Assert.Equal(Say("NOT_REWARD_TIME"), Popup());
		Assert.Equal(1000, u.Gold);
		Assert.Equal("1000", Gold());
	}

	// the label shows hours:minutes left, truncated, and "Free" once the time is up
	[Theory]
	[InlineData(7199, "01:59")]
	[InlineData(0, "Free")]
	public void RewardTimerLabel(int remain, string label)
	{
		Enter("LbLabel" + remain);
		// With counts 5 and 3, the test expects waits of 7200 s and 3600 s. Passing last + wait -
		// remain as "now" leaves remain seconds. For example, 7199 s is 1 h 59 min 59 s, which the
		// label shows as "01:59".
		PlayerManager.GetInst().SetTimeRewardCnt(5);
		PlayerManager.GetInst().SetTicketRewardCnt(3);
		int last = PlayerManager.GetInst().GetLastTimeRewardTime();
		Lobby.TimeRewardCheck(last + 7200 - remain);
		Assert.Equal(label, Lobby.m_pTimeRewardBar.text);
		last = PlayerManager.GetInst().GetLastTicketRewardTime();
		Lobby.TicketRewardCheck(last + 3600 - remain);
		Assert.Equal(label, Lobby.m_pTicketRewardBar.text);
	}

	// time_reward_cnt.csv and time_ladder_game_ticket_reward_cnt.csv: the last row at or below the count
	[Theory]
	[InlineData(5, 120, 60)]
	public void RewardWaitGrowsWithTheCount(int count, int timeMinutes, int ticketMinutes)
	{
		Game.Lobby("LbWait" + count);
		// The tables are given in minutes and the methods return seconds: count 5 gives 120 × 60 =
		// 7200 s and 60 × 60 = 3600 s.
		Assert.Equal(timeMinutes * 60, ExpTable.GetInst().GetTimeRewardTime(count));
		Assert.Equal(ticketMinutes * 60, ExpTable.GetInst().GetTicketRewardTime(count));
	}

	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 2)]
	public void TicketRewardGivesLadderTickets(bool ad, int tickets)
	{
		// A distinct player per row, because the server keeps users from earlier rows.
		SUser u = Enter(ad ? "LbTicketAd" : "LbTicket");
		Elapse(u, 61);
		Game.Run("send SceneMaker TicketRewardClick");
		WaitBox();
		Game.Run("send SceneMaker GoldBoxCheckOK");
		Game.Until(() => Game.Active("SceneMaker/m_pGoldBoxOkBtn"), 30, "the box opened");
		Assert.True(Game.Active("SceneMaker/m_pGoldBoxPanel/TicketBonusBtn"));
		if (ad)
		{
			// The ad raises the ticket adder to 2, so that row gets two tickets instead of one.
			Game.Run("send SceneMaker TicketRewardAdClick");
			Game.Until(() => PlayerManager.GetInst().GetTicketAdder() == 2, 60, "the bonus tickets");
		}
		Game.Run("send SceneMaker GoldBoxCheckOK");
		// A new player holds 5 ladder tickets, so the row expects 6 without the ad and 7 with it.
		Game.Until(() => SeasonManager.GetInst().m_iSeasonTicket == 5 + tickets, 60, "the tickets");
		Assert.Equal(5 + tickets, u.Tickets);
		Assert.Equal(1, u.TicketRewardCnt);
		Game.Frames(1.5f);
		Assert.Equal("00:09", Lobby.m_pTicketRewardBar.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AdRewardPaysGoldAndHidesTheButton()
	{
		SUser u = Enter("LbAd");
		Assert.True(Game.Active("SceneMaker/m_pAdRewardBtn"));
		// Watching the ad pays 100 gold, shown as "+100"; the button is gone 1.5 s later.
		Game.Run("send SceneMaker ShowAds");
		Game.Until(() => Gold() == "1100", 60, "the ad's gold");
		Assert.Equal("+100", Lobby.m_pAdRewardAni.GetComponent<UILabel>().text);
		Assert.Equal(1100, u.Gold);
		Game.Frames(1.5f);
		Assert.False(Game.Active("SceneMaker/m_pAdRewardBtn"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OptionsAreKeptAcrossARestart()
	{
		Game.Lobby("LbOptions");
		// The device's data folder, passed to Relogin so the restart keeps this device's
		// PlayerPrefs.
		string dir = Application.persistentDataPath;
		Game.Run("send SceneMaker CloseDailyPanel", "send SceneMaker OnOpenOption");
		Assert.False(Lobby.m_pCtrlToggle.value);
		// Notification 1 is scheduled while push is on.
		Assert.True(NotificationManager.Scheduled.ContainsKey(1));
		// Each entry is "option toggleField". Its toggle is flipped first and its handler is then
		// called with the toggle's path, so every option is stored as the opposite of its starting
		// value.
		foreach (string t in new[] { "CtrlFix m_pCtrlToggle", "CtrlRvs m_pRvsCtrlToggle", "Vibrate m_pVibrateToggle", "MuteBgm m_pMuteBgmToggle", "MuteSound m_pMuteSoundToggle" })
		{
			string[] w = t.Split(' ');
			bool was = GameObject.Find("SceneMaker/" + w[1]).GetComponent<UIToggle>().value;
			Game.Run("send SceneMaker/" + w[1] + " Set " + !was, "send SceneMaker OnOption" + w[0] + " SceneMaker/" + w[1]);
		}
		Game.Run("send SceneMaker OnOptionPush");
		Assert.False(NotificationManager.Scheduled.ContainsKey(1));
		Assert.Equal("setting_push_b_btn", Lobby.m_pPushOptionBtn.GetComponent<UIButton>().normalSprite);
		Game.Relogin(dir);
		Assert.False(NotificationManager.Scheduled.ContainsKey(1));
		Game.Run("send SceneMaker OnOpenOption");
		// The values expected after the restart show that the options were read back from storage.
		Assert.True(Lobby.m_pCtrlToggle.value);
		Assert.False(Lobby.m_pRvsCtrlToggle.value);
		Assert.True(Lobby.m_pVibrateToggle.value && Lobby.m_pMuteBgmToggle.value && Lobby.m_pMuteSoundToggle.value);
		Assert.Equal("setting_push_b_btn", Lobby.m_pPushOptionBtn.GetComponent<UIButton>().normalSprite);
		Game.Run("send SceneMaker OnOptionPush");
		// Turning push back on schedules notification 5.
		Assert.True(NotificationManager.Scheduled.ContainsKey(5));
		Game.Run("send SceneMaker OnCreditOpen");
		Assert.True(Game.Active("SceneMaker/m_pCreditsPanel") && !Game.Active("SceneMaker/m_pOptionPanel"));
		// Escape from the credits returns to the option panel rather than the lobby.
		Game.Run("key Escape", "wait 0.1");
		Assert.True(!Game.Active("SceneMaker/m_pCreditsPanel") && Game.Active("SceneMaker/m_pOptionPanel"));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData("OnOptionFriend", "isFriendRequested", "FRIEND_OPTION_WARNING")]
	[InlineData("OnOptionGateRoom", "isNoticeGateRoom", "FRIEND_JOIN_OPTION_WARNING")]
	public void FriendSwitchesGoToTheServer(string button, string key, string warning)
	{
		// key.Length differs between the rows (17 and 16), which keeps the player names distinct.
		SUser u = Enter("LbSw" + key.Length);
		// Reads the server flag that this row's button controls.
		System.Func<bool> on = () => key == "isFriendRequested" ? u.FriendRequested : u.NoticeGateRoom;
		Game.Run("send SceneMaker OnOpenOption", "send SceneMaker " + button);
		Assert.Equal(Say(warning), Popup());
		// OK on the warning confirms switching the option off.
		Game.Run("send \"UI Root/OkPanel(Clone)\" OkBtn");
		Game.Until(() => !on(), 60, "the switch off on the server");
		// The default 1 here, and 0 further down, makes each assert fail unless the value was
		// actually stored.
		Assert.Equal(0, PlayerPrefs.GetInt(key, 1));
		Game.Run("send SceneMaker " + button);
		Game.Until(on, 60, "the switch on again");
		Assert.Equal(1, PlayerPrefs.GetInt(key, 0));
	}

	[Fact]
	public void LanguageChangeReloadsTheLobby()
	{
		Enter("LbLang");
		slobby_sceneMaker before = Lobby;
		Game.Run("send SceneMaker OnOpenOption", "send SceneMaker OnOptionOpenLanguage", "send SceneMaker OnOptionChangeLanguage SceneMaker/m_pLanguagePanel/Korean");
		// The reload is detected by comparing the new component with the one read before.
		Game.Until(() => Lobby != before && Lobby != null, 30, "the lobby reloaded");
		Game.Frames(1);
		Assert.StartsWith("캐릭터 뽑기", Text("/UI Root/Panel1/CharpickBtn/Child0/Child0"));
		Assert.Equal("Korean", PlayerPrefs.GetString("localLanguage"));
	}

	[Fact]
	public void CouponPaysOnceAndIsRefusedAfter()
	{
		SUser u = Enter("LbCoupon");
		// GOLD1000 pays 1000 gold through the reward box: 1000 becomes 2000.
		Game.Run("send SceneMaker OnOpenOption", "send SceneMaker OnCouponOpen", "input SceneMaker/m_pCouponPanel/inputBg/idInput GOLD1000", "send SceneMaker OkCoupon");
		OpenAndCloseBox();
		Assert.Equal("2000", Gold());
		Assert.Equal(2000, u.Gold);
		Game.Run("send SceneMaker OnCouponOpen", "input SceneMaker/m_pCouponPanel/inputBg/idInput GOLD1000", "send SceneMaker OkCoupon");
		Game.Until(() => Popup() != null, 60, "the refusal");
		Assert.Equal(Say("SAMECOUPON"), Popup());
	}

	[Theory]
	[InlineData("NOSUCH", "NOTCOUPON")]
	[InlineData("NOTYET", "LESSCOUPON")]
	[InlineData("EXPIRED", "PASSCOUPON")]
	public void CouponRefusalsSayWhy(string code, string message)
	{
		SUser u = Enter("LbCp" + code);
		Game.Run("send SceneMaker OnOpenOption", "send SceneMaker OnCouponOpen", "input SceneMaker/m_pCouponPanel/inputBg/idInput " + code, "send SceneMaker OkCoupon");
		Game.Until(() => Popup() != null, 60, "the refusal");
		Assert.Equal(Say(message), Popup());
		// A refused coupon closes the coupon panel and pays nothing.
		Assert.False(Game.Active("SceneMaker/m_pCouponPanel"));
		Assert.Equal(1000, u.Gold);
	}

	[Fact]
	public void NicknameChangeCostsGold()
	{
		SUser u = Enter("LbNick");
		Game.Run("send SceneMaker OnChangeNick");
		// The pay button shows that the change costs gold.
		Assert.True(Game.Active("SceneMaker/m_pNickInputPanel/inputBg/payBtn"));
		Game.Run("input SceneMaker/m_pNickInputPanel/inputBg/idInput LbNick2", "send SceneMaker OnNickInputOk");
		Game.Until(() => !Game.Active("SceneMaker/m_pNickInputPanel"), 60, "the name changed");
		Assert.Equal("LbNick2", u.Name);
		Assert.Equal("LbNick2", Text("/UI Root/Panel1/MyInfo/NickName"));
		// A change costs 500 gold: 1000 becomes 500 on both sides.
		Assert.Equal(500, PlayerManager.GetInst().GetGold());
		Assert.Equal(500, u.Gold);
	}

	// empty and prohibited names stop before the request (their own messages); the server refuses a taken one
	[Theory]
	[InlineData("", null)]
	[InlineData("admin1", "PROHIBIT_STRING")]
	[InlineData("LbTaken", "EXIST_NICKNAME")]
	[InlineData("LbNickSame", "ALLREADY_CHANGE_NICKNAME")]
	public void NicknameRefusals(string name, string message)
	{
		// A user holding the taken name, created only when absent, under the store's lock.
		lock (Game.Server.Store.Lock) if (Server("LbTaken") == null) Game.Server.Store.NewUser("LbTaken", 0, null, "another device");
		// The name lengths 0, 6, 7 and 10 keep each row's player distinct.
		SUser u = Enter("LbNr" + name.Length);
		// For this row the request repeats the player's own current name, "LbNr10".
		if (name == "LbNickSame") name = u.Name;
		Game.Run("send SceneMaker OnChangeNick", "input SceneMaker/m_pNickInputPanel/inputBg/idInput " + name, "send SceneMaker OnNickInputOk", "wait 1");
		// The empty name expects no popup, so this wait ends at once. In every row the panel stays
		// open and no gold is taken.
		Game.Until(() => message == null || Popup() != null, 60, "the refusal");
		Assert.Equal(message == null ? null : Say(message), Popup());
		Assert.True(Game.Active("SceneMaker/m_pNickInputPanel"));
		Assert.Equal(1000, u.Gold);
	}

	[Fact]
	public void GuestLinksGoogleAccount()
	{
		SUser u = Enter("LbGuest", "GUEST");
		// Guest accounts have channel type 0. Linking Google sets type 1 and the reference id "g"
		// plus the device id.
		Assert.Equal(0, u.ChannelType);
		Game.Run("send SceneMaker OnOpenOption");
		Assert.Equal("Sign in with Google", Text("SceneMaker/m_pMappingGoogleBtn/Label"));
		Game.Run("send SceneMaker OnGoogleMapping");
		Game.Until(() => Popup() != null, 60, "the link");
		Assert.Equal(Say("MAPPING_SUCCESS"), Popup());
		Assert.Equal(1, u.ChannelType);
		Assert.Equal("g" + SystemInfo.deviceUniqueIdentifier, u.ChannelRefId);
		Assert.Equal("GOOGLE", PlayerPrefs.GetString("LoginType"));
		Game.Run("send \"UI Root/OkPanel(Clone)\" OkBtn", "send SceneMaker OnOpenOption");
		Assert.Equal("Sign out with Google", Text("SceneMaker/m_pMappingGoogleBtn/Label"));
	}

	[Fact]
	public void LinkToAnAccountInUseShowsBothAccounts()
	{
		Game.Lobby("LbGuest2", "GUEST");
		// An account with channel 3 and the "fb" reference this device's link would use, holding
		// 777 gold. The Facebook link therefore finds it taken and lists both accounts.
		lock (Game.Server.Store.Lock) Game.Server.Store.NewUser("LbOwner", 3, "fb" + SystemInfo.deviceUniqueIdentifier, "another device").Gold = 777;
		Game.Run("send SceneMaker CloseDailyPanel", "send SceneMaker OnOpenOption", "send SceneMaker OnFacebookMapping");
		Game.Until(() => Game.Active("SceneMaker/m_pMappingPanel"), 60, "the mapping panel");
		// The test expects the account's name in the label named Grade.
		Assert.Equal("LbOwner", Text("SceneMaker/m_pMappingPanel/PrevGameInfo/PrevGameInfo/Grade/Label"));
		Assert.Equal("777", Text("SceneMaker/m_pMappingPanel/PrevGameInfo/PrevGameInfo/Gold/Label"));
		Assert.Equal("LbGuest2", Text("SceneMaker/m_pMappingPanel/NowGameInfo/NowGameInfo/Grade/Label"));
		Assert.False(Game.Active("SceneMaker/m_pOptionPanel"));
	}

	[Fact]
	public void WithdrawalClosesTheAccount()
	{
		SUser u = Enter("LbDrop");
		Game.Run("send SceneMaker OnOpenOption", "send SceneMaker OnWithdrawal", "send \"UI Root/OkCancelPanel(Clone)\" OKBtn");
		Game.Until(() => Popup() != null, 60, "the answer");
		Assert.Equal(Say("WITHDRAWAL_SUCCESS"), Popup());
		Assert.True(u.Withdrawn);
		Game.Run("send \"UI Root/OkPanel(Clone)\" OkBtn");
		Game.Until(() => Application.loadedLevelName == "Login", 30, "back to the login");
	}

	[Theory]
	[InlineData("GoToCharScene", "Char", "MainPanel")]
	[InlineData("GoToShop", "Shop", "Panel1")]
	[InlineData("PetBuyBtn", "Pet", "Panel1")]
	[InlineData("PetListBtn", "PetList", "Panel1")]
	[InlineData("OpenMarket", "Market", "Panel1")]
	[InlineData("GoTicketMarket", "Market", "Panel1")]
	public void ButtonsLeadToTheScenesAndBack(string button, string scene, string panel)
	{
		// Lengths are concatenated, not added: "GoToShop" with "Shop" gives "LbGo84". Every row
		// gets its own name.
		Enter("LbGo" + button.Length + scene.Length);
		Game.Run("send SceneMaker " + button);
		Game.Until(() => Application.loadedLevelName == scene, 10, scene);
		Game.Frames(1);
		if (scene == "Market")
			Assert.Equal(button == "OpenMarket" ? market_sceneMaker.MarketTabState.ONE_TAB : market_sceneMaker.MarketTabState.TWO_TAB, Game.Scene<market_sceneMaker>().m_eMarketTabState);
		// Each scene's top bar sits under a different panel, so the back button's path comes from
		// the row.
		Game.Run("send \"UI Root/" + panel + "/TopBar1(Clone)\" OkBackBtn");
		Game.Until(() => Application.loadedLevelName == "SLobby", 30, "back to the lobby");
	}

	[Fact]
	public void ShopNeedsATicketOrEnoughGold()
	{
		string dir = Game.Lobby("LbPoor");
		SUser u = Server("LbPoor");
		// No character tickets and 999 gold: the pick button shows its disabled sprite and the
		// shop stays closed.
		lock (Game.Server.Store.Lock) { u.CharTickets = 0; u.Gold = 999; }
		Game.Relogin(dir);
		Assert.Equal("lobby_pick_btnd", GameObject.Find("/UI Root/Panel1/CharpickBtn/Child0").GetComponent<UISprite>().spriteName);
		Game.Run("send SceneMaker GoToShop", "wait 1");
		Assert.Equal("SLobby", Application.loadedLevelName);
	}

	// Escape closes the panels, then shows the exit ad that the login loaded (its handler kept across the scene loads): Close goes back to the lobby, where the next Escape shows the ad again, and its Exit ends the game
	[Fact]
	public void EscapeClosesPanelsThenShowsTheExitAdOrAsksToQuit()
	{
		Game.Lobby("LbEscape");
		// The first Escape closes the attendance panel and the second closes the options. The
		// third reaches the exit ad.
		Game.Run("key Escape", "wait 0.1");
		Assert.False(Game.Active("SceneMaker/m_pAttendacneCheckPanel"));
		Game.Run("send SceneMaker OnOpenOption", "key Escape", "wait 0.1");
		Assert.False(Game.Active("SceneMaker/m_pOptionPanel"));
		var logs = new List<string>();
		// Collects log text during the third Escape only. The handler is removed in finally so it
		// does not outlive this test.
		Application.LogCallback keep = (text, stack, type) => logs.Add(text);
		Application.logMessageReceived += keep;
		try { Game.Run("key Escape", "wait 0.1"); }
		finally { Application.logMessageReceived -= keep; }
		Assert.Contains("Tnk ad shown: on_app_exit", logs);
		Game.Run("send TnkInterstitialAd Close", "wait 0.1");
		Assert.False(Engine.QuitRequested);
		// Close destroys the ad object without quitting. The next Escape shows it again, and Exit
		// requests the quit.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<TnkAd.TnkInterstitialAd>());
		Game.Run("key Escape", "wait 0.1", "send TnkInterstitialAd Exit");
		Assert.True(Engine.QuitRequested);
	}

	// after a game: the box pays the game's gold (with the gold event's rate), then the boost offer doubles the last gain
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AfterAGameTheBoxPaysAndTheBoostAddsTheScore(bool ad)
	{
		SUser u = Enter(ad ? "LbBoostAd" : "LbBoostGold");
		// A chance of 100 makes the boost offer certain; after it is shown, the chance reads 20.
		PlayerPrefs.SetInt("scoreBoostProb", 100);
		PlayAMatch(u);
		WaitBox();
		Assert.Equal("X 2", Text("SceneMaker/m_pGoldBoxPanel/event/rate"));
		OpenAndCloseBox();
		Assert.Equal(u.Gold.ToString(), Gold());
		// Values read after the box has paid, so the boost is measured against them.
		int gold = u.Gold, gain = u.LastGain[2], score = u.Hist[2][0];
		Game.Until(() => Game.Active("SceneMaker/m_pScoreBoostPanel"), 60, "the boost offer");
		Assert.Equal(20, PlayerPrefs.GetInt("scoreBoostProb"));
		Assert.Equal(0, PlayerManager.GetInst().m_iFinalScore);
		Game.Run("send SceneMaker " + (ad ? "OnBoostScoreByAd" : "OnBoostScoreByGold"));
		Game.Until(() => Game.Active("SceneMaker/m_pScoreBoostPanel/m_pAfterSuccess"), 60, "the boost");
		// The boost adds the match's last gain to the arrow score once more.
		Assert.Equal(score + gain, u.Hist[2][0]);
		Assert.Equal(score + gain, PlayerManager.GetInst().GetTotalScore(2));
		// The gold boost costs 300; the ad boost is free.
		Assert.Equal(ad ? gold : gold - 300, u.Gold);
		Assert.Equal(u.Gold.ToString(), Gold());
		Game.Run("send SceneMaker CloseBoostScorePanel");
		// GetEndGame turning false marks the end of the post-game steps.
		Game.Until(() => !PlayerManager.GetInst().GetEndGame(), 60, "the end of the post-game steps");
		Assert.Empty(Engine.Errors);
	}

	// a missed offer raises the next chance by 20; the steps go on to their end
	[Fact]
	public void MissedBoostOfferRaisesItsChance()
	{
		SUser u = Enter("LbBoostMiss");
		// A chance of 0 means no offer is made, and the chance is raised to 20.
		PlayerPrefs.SetInt("scoreBoostProb", 0);
		PlayAMatch(u);
		OpenAndCloseBox();
		Game.Until(() => !PlayerManager.GetInst().GetEndGame(), 60, "the end of the post-game steps");
		Assert.False(Game.Active("SceneMaker/m_pScoreBoostPanel"));
		Assert.Equal(20, PlayerPrefs.GetInt("scoreBoostProb"));
		Assert.Empty(Engine.Errors);
	}

	// this device can't record: the recording button answers with the refusal
	[Fact]
	public void RecordingIsRefusedOnThisDevice()
	{
		Enter("LbRecord");
		Game.Run("send SceneMaker RecordMovie", "wait 0.2");
		Assert.Equal(Say("RECORDING_NOT_SUPPORT"), Popup());
	}

	// a player signed out of Google: the leaderboard button signs in behind the loading panel, which closes again
	[Fact]
	public void LeaderboardSignsInAndClosesTheLoadingPanel()
	{
		Enter("LbBoard");
		// Signed out first, so the button has to sign in and then hide the loading panel.
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		Game.Run("send SceneMaker ShowLeaderBoard", "wait 0.2");
		Assert.True(Social.localUser.authenticated);
		Assert.False(Game.Active("UI Root/LoadingPanel(Clone)"));
	}
}
