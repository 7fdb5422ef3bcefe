// The champion league: ladder matches and their rewards, the season rankings, the season's end; the server stand-in's settings
// place the season's calendar so that a ladder cycle and the season end while a test runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;
using SUser = GameServer.User;

public class SeasonTests
{
	const string P = "SceneMaker/m_pSeasonPanel/", Rows = P + "ModeScrollView/Scroll View/grid/Row", Lad = "SceneMaker/m_pLadderPanel/",
		Rec = "SceneMaker/m_pSeasonRecordPanel/", Sel = Rec + "SeasonSelectScrollView/Scroll View/grid/Row", Result = "SceneMaker/m_pLadderGameResultPanel";

	static Store S => Game.Server.Store;
	static SUser Me(string name) { lock (S.Lock) return S.Users.Last(u => u.Name == name); }

	// a new server stand-in whose season began `ago` seconds before it started and lasts `length` seconds, its ranking paged by `page`
	static void Calendar(int ago, int length, int page = 20)
	{
		string[] names = { "GAME_SEASON_AGO", "GAME_SEASON_LENGTH", "GAME_RANK_PAGE_SIZE" };
		int[] values = { ago, length, page };
		for (int i = 0; i < names.Length; i++) Environment.SetEnvironmentVariable(names[i], values[i].ToString());
		Game.NewServer();
		foreach (string n in names) Environment.SetEnvironmentVariable(n, null);
	}

	// the object at the path (active ones first), or null: unlike GameObject.Find it makes no placeholder
	static GameObject Get(string path)
	{
		Transform t = null;
		foreach (string n in path.Split('/'))
		{
			IEnumerable<Transform> level = t == null ? Engine.Roots().Select(r => r.transform) : Enumerable.Range(0, t.childCount).Select(t.GetChild);
			t = level.OrderBy(c => !c.gameObject.activeSelf).FirstOrDefault(c => c.name == n);
			if (t == null) return null;
		}
		return t.gameObject;
	}
	static bool Shown(string path) => Get(path)?.activeInHierarchy == true;
	static string Text(string path) => Get(path).GetComponent<UILabel>().text;
	static string Lang(string key, object arg = null) => arg == null ? LanguageManager.GetInst().GetText(key) : LanguageManager.GetInst().GetText(key, arg.ToString());
	static void Send(string path, string method) => Game.Run("send \"" + path + "\" " + method);
	static UIReuseGrid Grid(string panel) => Get(panel + "SeasonScoreScrollView/Scroll View/grid").GetComponent<UIReuseGrid>();

	static void OpenSeason()
	{
		Game.Run("send SceneMaker WebRequestGetSeason");
		Game.Until(() => Shown(Rows + "0"), 10, "the season panel");
	}

	// the lobby's popups after a match (attendance, the reward box) are closed as a player would
	static void ClosePopups()
	{
		if (Shown("SceneMaker/m_pAttendacneCheckPanel")) Game.Run("send SceneMaker CloseDailyPanel");
		if (Shown("SceneMaker/m_pGoldBoxPanel") && Shown("SceneMaker/m_pGoldBoxOkBtn")) Game.Run("send SceneMaker GoldBoxCheckOK");
	}

	// the arrow ladder (the season panel's second row), started by ticket or ad; its time runs out (the game job plays it
	// through) and the result's OK button leads back to the ladder panel, which is closed again
	static void PlayLadder(string start)
	{
		OpenSeason();
		Send(Rows + "1", start);
		Game.UntilLive(() => { lock (S.Lock) return Application.loadedLevelName == "Game" && S.Users.Last().GameLadderId == 2 && !S.Users.Last().GameEnded; }, 30, "the arrow ladder match");
		Game.Run("send SceneMaker TimeOverGameOver");
		Game.Until(() => Shown("SceneMaker/m_pArrowResultPanel"), 10, "the match's result");
		Game.Run("send SceneMaker ResultOkBtn");
		Game.Until(() => { ClosePopups(); return Shown(Lad + "Record"); }, 300, "the ladder's record after the match");
	}

	// the ladder's cycle ends (on the server's clock: the frames run the game's faster); its reward is claimed
	static void ClaimLadder()
	{
		Game.UntilLive(() => { lock (S.Lock) return S.Cycle(2) > 0; }, 40, "the ladder's end");
		Game.Run("send SceneMaker CloseLadderPanel");
		OpenSeason();
		Game.Until(() => Shown(Rows + "1/RewardBtn"), 10, "the reward button");
		Send(Rows + "1", "GetReward");
		Game.Until(() => Shown(Result), 10, "the ladder's reward");
	}

	[Fact]
	public void LadderCycleEndsAfterAMatchAndItsRewardIsClaimed()
	{
		Calendar(86400 - 25, 14 * 86400);   // the 24-hour cycles end 25 s after the server's start
		try
		{
			Game.Lobby("SeaLadder");
			int tickets = SeasonManager.GetInst().m_iSeasonTicket, lp = PlayerManager.GetInst().GetLeaguePoint();
			PlayLadder("TicketGameStart");
			Assert.Equal("1", Text(Lad + "NowRank/Label"));
			Assert.Equal(tickets - 1, SeasonManager.GetInst().m_iSeasonTicket);
			// the reward tiers: ranks 1, 2 and 3, with two rewards, then one each
			Assert.Equal(string.Join(" ", Lang("RANK", 1), Lang("RANK", 2), Lang("RANK", 3), "100 3 50 1"),
				string.Join(" ", new[] { "0/Rank", "1/Rank", "2/Rank", "0/Rank/Rewards/Child0/Label", "0/Rank/Rewards/Child1/Label", "1/Rank/Rewards/Child0/Label", "2/Rank/Rewards/Child0/Label" }.Select(c => Text(Lad + "Rewards/Child" + c))));
			Assert.False(Shown(Lad + "Rewards/Child1/Rank/Rewards/Child1"));

			ClaimLadder();
			Assert.Equal(Lang("LADDER_GAME_LAST_RANK", 1) + " 100 x3", Text(Result + "/Rank") + " " + Text(Result + "/RewardInfo/Rewards/Child0") + " " + Text(Result + "/RewardInfo/Rewards/Child1"));
			Assert.Equal("x1", Text(P + "NowSeasonMedal/Child0"));
			Assert.Equal((lp + 100).ToString(), Text("UI Root/TopPanel/TopBar1(Clone)/m_pLeaguePoint/Label"));
			Assert.Equal(tickets + 2, SeasonManager.GetInst().m_iSeasonTicket);
			Assert.False(Shown(Rows + "1/RewardBtn"));
			Assert.Empty(Engine.Errors);
		}
		finally { Game.NewServer(); }
	}

	[Fact]
	public void SeasonRankingPagesWhenScrolledToItsEnd()
	{
		Calendar(86400 - 30, 14 * 86400, 1);   // one player a page
		try
		{
			string first = Game.Lobby("SeaRankA");
			PlayLadder("TicketGameStart");
			Game.Lobby("SeaRankB");
			PlayLadder("AdGameStart");
			ClaimLadder();
			Game.Relogin(first);
			ClaimLadder();

			Game.Run("send SceneMaker NowSeasonRecordOpen");
			Game.Until(() => Shown(Rec + "SeasonScoreScrollView") && Grid(Rec).DataList.Count == 1, 10, "the first page");
			Game.Run("send \"" + Rec + "SeasonScoreScrollView/Scroll View/grid\" SetPostion 0");
			Game.Until(() => Grid(Rec).DataList.Count == 2, 10, "the next page");
			Assert.Equal("SeaRankA SeaRankB", Text(Rec + "SeasonScoreScrollView/Scroll View/grid/Row0/Name") + " " + Text(Rec + "SeasonScoreScrollView/Scroll View/grid/Row1/Name"));
			Assert.False(SeasonManager.GetInst().m_isSeasonGetNext);
		}
		finally { Game.NewServer(); }
	}

	[Fact]
	public void SeasonEndsClosesAndIsKeptAsAPastSeason()
	{
		Calendar(86400 - 25, 86400);   // the season ends with the first cycle, 25 s after the server's start, and closes 25 s later
		try
		{
			string dir = Game.Lobby("SeaEnd");
			PlayLadder("TicketGameStart");
			ClaimLadder();
			string end = P + "ModeScrollView/Scroll View/SeasonEnd/";
			Game.UntilLive(() => Shown(end + "SeasonResult"), 30, "the closed season");
			Assert.Equal(Lang("SEASON_RESULT", 1) + " : " + Lang("RANK", 1) + " " + Lang("POINT", 100), Text(end + "SeasonResult/SeasonRank") + " " + Text(end + "SeasonResult/SeasonPoint"));

			Game.UntilLive(() => SeasonManager.GetInst().m_iNowSeasonNum == 2 && Shown(Rows + "1/TicketStartBtn"), 30, "the next season");
			Assert.Equal("x0", Text(P + "NowSeasonMedal/Child0"));
			Game.Run("send SceneMaker NowSeasonRecordOpen");
			Game.Until(() => Shown(Rec + "SeasonSelectBtn"), 10, "the season ranking");
			Game.Run("send SceneMaker OpenSelectSeason");
			Game.Until(() => Shown(Sel + "1"), 10, "the past seasons");
			Assert.Equal(Lang("SEASON", 1) + " : " + Lang("DIAMOND_LEAGUE") + " (" + Lang("RANK", 1) + ")", Text(Sel + "1/Name"));
			Send(Sel + "1", "SelectSeason");
			Game.Until(() => Text(Rec + "SeasonSelectBtn/Label") == Lang("SEASON", 1), 10, "season 1's ranking");
			Assert.Equal("SeaEnd 100", Text(Rec + "SeasonScoreScrollView/Scroll View/grid/Row0/Name") + " " + Text(Rec + "SeasonScoreScrollView/Scroll View/grid/Row0/Score"));
			Assert.True(File.Exists(Path.Combine(dir, "myPastSeason.txt")) && File.Exists(Path.Combine(dir, "pastSeason_top_rank_1.txt")));
			Assert.Empty(Engine.Errors);
		}
		finally { Game.NewServer(); }
	}

	[Theory]
	[InlineData(1, true)]   // just the ladder's cost
	[InlineData(0, false)]
	public void LadderPanelStartsWithEnoughTicketsElseOffersTheMarket(int tickets, bool starts)
	{
		string dir = Game.Lobby("SeaTicket" + tickets);
		lock (S.Lock) Me("SeaTicket" + tickets).Tickets = tickets;
		Game.Relogin(dir);
		OpenSeason();
		Send(Rows + "0", "OpenRank");
		Game.Until(() => Shown(Lad + "Title"), 10, "the ladder panel");
		Game.Run("send SceneMaker SeasonTicketGameStart");
		if (starts)
			Game.UntilLive(() => Application.loadedLevelName == "Game", 30, "the ladder match");
		else
		{
			Assert.Equal(Lang("SEASON_TICKET_LACK"), Text("UI Root/OkCancelPanel(Clone)/m_pStr"));
			Game.Run("send \"UI Root/OkCancelPanel(Clone)\" OKBtn");
			Game.Until(() => Application.loadedLevelName == "Market", 10, "the market");
			Assert.Equal(2, MarketManager.GetInst().m_iStartMarketTab);
			// the ticket tab lists the season tickets
			Game.Until(() => Get("SceneMaker/m_pGrid/m_pMarketContent(Clone)")?.GetComponent<UISprite>().spriteName == "market_tiket_200", 10, "the tickets");
		}
	}
}
