using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

public class LoginTests
{
	static login_sceneMaker L => Game.Scene<login_sceneMaker>();
	static bool Ready() => Application.loadedLevelName == "Login" && L.m_pProgressStateLabel.GetComponent<UILabel>().text.Trim('.') != "";
	// the text of the OK panel on the screen (null: none), and its button
	static string Ok() => UnityEngine.Object.FindObjectsOfType<OkPanel>().Select(p => p.m_pStr.GetComponent<UILabel>().text).FirstOrDefault();
	static void PressOk() => UnityEngine.Object.FindObjectsOfType<OkPanel>()[0].SendMessage("OkBtn");
	static string Text(string key) => LanguageManager.GetInst().GetText(key);
	static GameServer.User Named(string name) => Game.Server.Store.Users.Single(u => u.Name == name);
	static bool WebPanel() => UnityEngine.Object.FindObjectsOfType<WebOkPanel>().Length > 0;

	static void Register(string name)
	{
		Game.Until(() => Game.Active("SceneMaker/m_pInputBg"), 20, "the nickname panel");
		Game.Run("input SceneMaker/m_pIdInput " + name, "send SceneMaker RegistUser");
		Game.Until(Ready, 20, "touch to start");
	}

	// the first start finds no csv pack, downloads and unpacks it, loads the tables and goes on to log in
	[Fact]
	public void FirstStartFetchesTheCsvPack()
	{
		string dir = Game.Start();
		Game.Until(() => Game.Active("SceneMaker/m_pInputBg"), 20, "the nickname panel");
		Assert.Equal(Game.Server.Store.Csv.Version, File.ReadAllText(Path.Combine(dir, "CsvFiles", "clientCsvPackVer.txt")));
		Assert.Contains("badword", LanguageManager.GetInst().m_lProhibitList);
		Assert.Empty(Engine.Errors);
	}

	// the pack is fetched again only when the version the device holds is not the server's
	[Theory]
	[InlineData(null, false)]
	public void CsvPackIsFetchedWhenItsVersionDiffers(string version, bool fetched)
	{
		string dir = Game.Start();
		Game.Until(() => Game.Active("SceneMaker/m_pInputBg"), 20, "the nickname panel");
		string zip = Path.Combine(dir, "CsvFiles", "CsvFiles.zip");
		if (version != null) File.WriteAllText(Path.Combine(dir, "CsvFiles", "clientCsvPackVer.txt"), version);
		File.SetLastWriteTimeUtc(zip, new DateTime(2020, 1, 1));
		Game.Start(dir);
		Game.Until(() => Game.Active("SceneMaker/m_pInputBg"), 20, "the nickname panel");
		Assert.Equal(fetched, File.GetLastWriteTimeUtc(zip).Year > 2020);
		Assert.Equal(Game.Server.Store.Csv.Version, File.ReadAllText(Path.Combine(dir, "CsvFiles", "clientCsvPackVer.txt")));
		Assert.Contains("badword", LanguageManager.GetInst().m_lProhibitList);
	}

	// a new player names himself once; the next start logs in by itself
	[Fact]
	public void NewPlayerRegistersOnceAndThenLogsInByItself()
	{
		string dir = Game.Start();
		Register("Newbie");
		GameServer.User u = Named("Newbie");
		Assert.Equal(1, u.ChannelType);
		Assert.Equal("GOOGLE", PlayerPrefs.GetString("LoginType"));
		Game.Start(dir);
		Game.Until(Ready, 20, "touch to start");
		Assert.False(Game.Active("SceneMaker/m_pInputBg"));
		Assert.Equal(u.Srl.ToString(), PlayerManager.GetInst().GetId());
		Assert.Empty(Engine.Errors);
	}

	// the nickname checks: in the client (empty, prohibited word, not letters or digits) and the server's answer (length)
	[Theory]
	[InlineData("", null)]
	[InlineData("xxBadWORDxx", "PROHIBIT_STRING")]
	[InlineData("Al_ice", "WRONG_STRING")]
	[InlineData("A", "WRONG_STRING_LENGTH")]
	public void BadNicknamesAreRefused(string name, string message)
	{
		Game.Start();
		int users = Game.Server.Store.Users.Count;
		Game.Until(() => Game.Active("SceneMaker/m_pInputBg"), 20, "the nickname panel");
		Game.Run("input SceneMaker/m_pIdInput " + name, "send SceneMaker RegistUser");
		Game.Until(() => Ok() != null || message == null, 20, "the OK panel");
		Assert.Equal(message == null ? null : Text(message), Ok());
		Assert.True(Game.Active("SceneMaker/m_pInputBg"));
		Assert.Equal(users, Game.Server.Store.Users.Count);
	}

	// the login type remembered on the device picks the sign-in; a new account keeps that type
	[Theory]
	[InlineData("GOOGLE", 1)]
	[InlineData("GAMECENTER", 2)]
	[InlineData("FACEBOOK", 3)]
	[InlineData("GUEST", 0)]
	public void LoginTypePicksTheSignIn(string type, int channel)
	{
		Facebook.Unity.FB.LogOut();
		Game.Start();
		PlayerPrefs.SetString("LoginType", type);
		Register("Type" + channel);
		Assert.Equal(channel, Named("Type" + channel).ChannelType);
		Assert.Equal(type, PlayerPrefs.GetString("LoginType"));
		Assert.Equal(Named("Type" + channel).ChannelRefId, PlayerManager.GetInst().ChannelId);
	}

	// a guest of this device, then a Facebook sign-in from the login type panel takes the guest's account over
	[Fact]
	public void SignInTakesOverTheGuestOfThisDevice()
	{
		Facebook.Unity.FB.LogOut();
		string dir = Game.Start();
		PlayerPrefs.SetString("LoginType", "SELECT");
		Game.Until(() => Game.Active("SceneMaker/m_pLoginTypePanel"), 20, "the login type panel");
		Game.Run("send SceneMaker GuestLogin");
		Register("Guesty");
		Assert.Equal(Named("Guesty").ChannelRefId, PlayerPrefs.GetString("guestLocalLoginId"));
		Game.Start(dir);
		Game.Until(Ready, 20, "the guest logs in by itself");
		PlayerPrefs.SetString("LoginType", "SELECT");
		Game.Start(dir);
		Game.Until(() => Game.Active("SceneMaker/m_pLoginTypePanel"), 20, "the login type panel");
		Game.Run("send SceneMaker FacebookLogin");
		Game.Until(() => Game.Active("SceneMaker/m_pMappingPanel"), 20, "the account list");
		Assert.Equal(2, L.m_pMappingTable.transform.childCount);
		Game.Run("send SceneMaker/m_pMappingTable/m_pMappingContent(Clone)#1 SelectBtn", "send SceneMaker SelectMappingUser");
		Game.Until(Ready, 20, "touch to start");
		Assert.Equal(3, Named("Guesty").ChannelType);
		Assert.Equal("FACEBOOK", PlayerPrefs.GetString("LoginType"));
		Assert.False(Game.Active("SceneMaker/m_pMappingPanel"));
		Assert.Empty(Engine.Errors);
	}

	// the account list: nothing chosen, a new account, an account that already has a sign-in
	[Theory]
	[InlineData(-1, "MAPPING_SELECT_LABEL")]
	[InlineData(0, null)]
	[InlineData(1, "ALLREADY_CHANNEL_REGIST")]
	public void AccountListChoices(int row, string message)
	{
		Game.Start();
		lock (Game.Server.Store.Lock) Game.Server.Store.NewUser("Googler", 1, "g-other", SystemInfo.deviceUniqueIdentifier);
		Game.Until(() => Game.Active("SceneMaker/m_pMappingPanel"), 20, "the account list");
		login_sceneMaker scene = L;
		if (row >= 0) Game.Run("send SceneMaker/m_pMappingTable/m_pMappingContent(Clone)#" + row + " SelectBtn");
		Game.Run("send SceneMaker SelectMappingUser");
		Game.Until(() => Ok() != null || row == 0, 20, "the OK panel");
		Assert.Equal(message == null ? null : Text(message), Ok());
		Assert.Equal(row == 0, Game.Active("SceneMaker/m_pInputBg"));
		Assert.Equal(row != 0, Game.Active("SceneMaker/m_pMappingPanel"));
		if (message == null) return;
		PressOk();
		Game.Frames(0.2f);
		Assert.Equal(row == 1, L != scene);
	}

	// the image notices of the login reply, "do not show today", then touch to start goes to the lobby
	[Fact]
	public void NoticesShowUntilTurnedOffForToday()
	{
		string dir = Game.Start();
		PlayerPrefs.SetInt("tutorial", 1);
		Register("Reader");
		Game.Run("send SceneMaker NextSceneGo");
		Game.Until(() => Game.Active("SceneMaker/m_pImageNoticePanel"), 20, "the notice");
		Assert.NotNull(L.m_pImageNoticePanel.transform.Find("Dialog/ImageBtn/Image").GetComponent<UITexture>().mainTexture);
		Game.Run("send SceneMaker ToggleNoticeDoNotShowToday", "send SceneMaker OnImageNoticePanelOkBtn");
		Game.Until(() => Application.loadedLevelName == "SLobby", 20, "the lobby");
		Game.Start(dir);
		Game.Until(Ready, 20, "touch to start");
		Game.Run("send SceneMaker NextSceneGo");
		Game.Until(() => Application.loadedLevelName == "SLobby" || Game.Active("SceneMaker/m_pImageNoticePanel"), 20, "the lobby");
		Assert.Equal("SLobby", Application.loadedLevelName);
		Assert.Empty(Engine.Errors);
	}

	// a first run plays the tutorial (tuto_map) to its end; the first clear is paid once by lobby/rewardOnce
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TutorialPlaysToTheLobbyAndPaysOnce(bool paidBefore)
	{
		Game.Start();
		Register("Tutee" + paidBefore.ToString()[0]);
		GameServer.User u = Named("Tutee" + paidBefore.ToString()[0]);
		if (paidBefore) lock (Game.Server.Store.Lock) u.OnceRewards.Add(1);
		int gold = u.Gold;
		Game.Run("send SceneMaker NextSceneGo");
		Game.Until(() => Application.loadedLevelName == "Game" && Game.Active("SceneMaker/m_pTutorialPanel/touchIcon"), 20, "the tutorial game");
		Touch(0); Touch(41);
		At(120); Walk(14, 7);
		Touch(130); Walk(14, 9); Walk(10, 10); Walk(10, 12);
		At(220); Walk(10, 16); Walk(10, 18);
		At(300); Walk(10, 22);
		Touch(330);
		At(380);
		Walk(Com(), 1);
		Game.Run("key J");
		Touch(400);
		for (int i = 0; i < 50 && TutorialStep() == 420; i++) Walk(Com(), 3);
		Touch(430); Walk(12, 44);
		Touch(450); Walk(10, 47);
		Touch(490);
		Game.Until(() => Game.Active("SceneMaker/m_pResultPanel"), 20, "the result");
		Game.Run("send SceneMaker ExitBtn");
		Game.Until(() => Application.loadedLevelName == "SLobby" || Ok() != null, 20, "the reward");
		if (paidBefore)
		{
			Assert.Equal(Text("ALLREADY_GET_REWARD"), Ok());
			PressOk();
			Game.Until(() => Application.loadedLevelName == "SLobby", 20, "the lobby");
		}
		Assert.Equal(gold + (paidBefore ? 0 : 300), u.Gold);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
		Assert.Empty(Engine.Errors);
	}

	static int TutorialStep()
	{
		Type t = Type.GetType("Tutorial, Assembly-CSharp");
		return (int)t.GetField("m_iStep", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(t.GetMethod("GetInst").Invoke(null, null));
	}

	static void At(int step) => Game.Until(() => TutorialStep() == step, 30, "tutorial step " + step);
	static void Touch(int step) { At(step); Game.Run("send SceneMaker TuturialNextStepTouch"); }
	static Vector3 Com() => UnityEngine.Object.FindObjectsOfType<HSComUnit>()[0].m_kTargetPos;

	// the stick pushed toward a tile in short pushes, each let go until the player stands still, until he is on it
	static void Walk(int x, int y) => Walk(MapManager.GetInst().GetTileCenterPos(x, y), 200);
	static void Walk(Vector3 target, int pushes)
	{
		Unit me = Game.Scene<game_sceneMaker>().m_pMe;
		MapManager.GetInst().GetIsoTilePos(target, out int x, out int y);
		for (int i = 0; i < pushes; i++)
		{
			MapManager.GetInst().GetIsoTilePos(me.m_kTargetPos, out int mx, out int my);
			if (mx == x && my == y) return;
			Vector3 d = target - me.m_kTargetPos, p = me.m_kTargetPos;
			Game.Run(FormattableString.Invariant($"joystick {d.x} {d.y}"));
			for (int f = 0; f < 6 && me.m_kTargetPos == p; f++) Engine.Step();
			Game.Run("joystick 0 0");
			do { p = me.m_kTargetPos; Game.Frames(0.1f); } while (me.m_kTargetPos != p);
		}
	}

	// the web error panel; 80 (no answer) sends the request again, 82 quits, 92 (session gone) starts the game again
	[Fact]
	public void WebOkPanelRetriesWhenTheServerComesBack()
	{
		string url = Environment.GetEnvironmentVariable("GAME_API_URL");
		Environment.SetEnvironmentVariable("GAME_API_URL", "http://127.0.0.1:1");
		try { Game.Start(); Game.Until(WebPanel, 20, "the web error panel"); }
		finally { Environment.SetEnvironmentVariable("GAME_API_URL", url); }
		PlayerManager.GetInst().m_strServerIp = url;
		Game.Run("send \"UI Root/WebOkPanel(Clone)\" OkBtn");
		Game.Until(() => Game.Active("SceneMaker/m_pInputBg"), 20, "the nickname panel");
	}

	[Theory]
	[InlineData("no/such", 82)]
	[InlineData("user/update", 92)]
	public void WebOkPanelActsOnItsCode(string path, int code)
	{
		Game.Start();
		Register("Web" + code);
		login_sceneMaker scene = L;
		lock (Game.Server.Store.Lock) Named("Web" + code).Ticket = null;
		WServer.Instance.StartWebRequest(path, new System.Collections.Generic.Dictionary<string, object>(), scene.gameObject, true);
		Game.Until(WebPanel, 20, "the web error panel");
		Game.Run("send \"UI Root/WebOkPanel(Clone)\" OkBtn", "wait 0.2");
		Assert.Equal(code == 82, Engine.QuitRequested);
		Assert.Equal(code == 92, L != scene && Application.loadedLevelName == "Login");
	}

	// the yes/no panel (Escape in the lobby, once its panels are closed and no exit ad is loaded, asks to quit): OK acts on its state, Cancel only closes it
	[Theory]
	[InlineData("OKBtn", true)]
	[InlineData("CancelBtn", false)]
	public void OkCancelPanelActsOnItsState(string button, bool quits)
	{
		Game.Lobby("Quitter" + quits.ToString()[0]);
		GameObject.Find("TnkEventHandler").GetComponent<MyTnkHandler>().m_isShow = false;
		Game.Until(() => UnityEngine.Object.FindObjectsOfType<OkCancelPanel>().Length > 0 || Program.Execute("key Escape") < 0, 20, "the yes/no panel");
		OkCancelPanel panel = UnityEngine.Object.FindObjectsOfType<OkCancelPanel>()[0];
		Assert.Equal(Text("EXIT"), panel.m_pStr.GetComponent<UILabel>().text);
		panel.SendMessage(button);
		Assert.Equal(quits, Engine.QuitRequested);
		Assert.False(panel.gameObject.activeSelf);
	}

	// a closed account: the login answers 4 and the OK panel's EXIT state ends the game
	[Fact]
	public void ClosedAccountEndsTheGame()
	{
		string dir = Game.Start();
		Register("Leaver");
		lock (Game.Server.Store.Lock) Named("Leaver").Withdrawn = true;
		Game.Start(dir);
		Game.Until(() => Ok() != null, 20, "the OK panel");
		Assert.Equal(Text("LOGIN_WITHDRAWAL"), Ok());
		PressOk();
		Assert.True(Engine.QuitRequested);
	}
}
