// The champion league: the season panel, the season rankings and player cards, ladder matches and their rewards.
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
	// another player (the test's players all start with "Sea" and leave the rankings when it ends)
	static SUser Rival(string name) => S.NewUser(name, 0, null, "sea-device");
	static void Leave() { lock (S.Lock) { S.Season = 1; foreach (SUser u in S.Users.Where(u => u.Name.StartsWith("Sea"))) u.Withdrawn = true; } }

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

	[Fact]
	public void SeasonPanelShowsDatesMedalsRankAdsAndTopPlayers()
	{
		Game.Lobby("SeaPanel");
		int rank;
		KeyValuePair<SUser, int> top;
		lock (S.Lock)
		{
			SUser me = Me("SeaPanel");
			me.Medals = new[] { 1, 0, 2 };
			me.LadderAds["1." + S.Cycle(1)] = 1;
			Rival("SeaRival").Ladder["1." + S.Cycle(1)] = new List<int> { 400, 900000 };
			rank = S.SeasonRank(me).Value;
			top = S.LadderRanking(1, S.Cycle(1))[0];
		}
		try
		{
			OpenSeason();
			Assert.Equal(S.SeasonEnd, SeasonManager.GetInst().GetNowSeasonEndTime());
			Assert.StartsWith(Lang("REMAIN_TIME"), Text(P + "RemainTime"));
			Assert.Equal("x2", Text(P + "NowSeasonMedal/Child2"));
			Assert.Equal(Lang("RANK", rank), Text(P + "NowSeasonRank"));
			Assert.EndsWith(" : 140", Text(P + "NowSeasonPoint"));
			Assert.Equal("2/3", Text(Rows + "0/AdStartBtn/AdCount"));
			Assert.Equal(top.Key.Name + " " + top.Value, Text(Rows + "0/BestUserBtn/BestUserName") + " " + Text(Rows + "0/BestUserBtn/BestUserScore"));
			Assert.Empty(Engine.Errors);
		}
		finally { Leave(); }
	}

	[Fact]
	public void SeasonRankingPagesAndShowsPastSeasonsAndPlayerCards()
	{
		Game.Lobby("SeaRec");
		int ranked;
		lock (S.Lock)
		{
			S.Season = 2;
			Me("SeaRec").PastMedals[1] = new[] { 0, 1, 0 };
			Rival("SeaOld").PastMedals[1] = new[] { 1, 0, 0 };
			for (int i = 0; i < 21; i++) Rival("SeaRec" + i).Medals = new[] { 0, 0, 1 + i };
			ranked = S.SeasonRanking().Count;
		}
		try
		{
			OpenSeason();
			Game.Run("send SceneMaker NowSeasonRecordOpen");
			Game.Until(() => Shown(Rec + "SeasonScoreScrollView") && Grid(Rec).DataList.Count == 20, 10, "the first page");
			Assert.Equal("1", Text(Rec + "SeasonScoreScrollView/Scroll View/grid/Row0/Rank"));
			// the list scrolled to its end binds its last row again, which asks for the next page
			Grid(Rec).UpdateAllCellData();
			Game.Until(() => Grid(Rec).DataList.Count == System.Math.Min(ranked, 40), 10, "the next page");
			Assert.Equal(ranked > 40, SeasonManager.GetInst().m_isSeasonGetNext);

			Game.Run("send SceneMaker OpenSelectSeason");
			Game.Until(() => Shown(Sel + "1"), 10, "the past seasons");
			Assert.Equal(Lang("NOW_SEASON"), Text(Sel + "0/Name"));
			Assert.Equal(Lang("SEASON", 1) + " : " + Lang("DIAMOND_LEAGUE") + " (" + Lang("RANK", 2) + ")", Text(Sel + "1/Name"));
			Send(Sel + "1", "SelectSeason");
			Game.Until(() => Text(Rec + "SeasonSelectBtn/Label") == Lang("SEASON", 1), 10, "season 1's ranking");
			Assert.Equal(2, Grid(Rec).DataList.Count);

			Send(Rec + "SeasonScoreScrollView/Scroll View/grid/Row0", "OpenUserInfo");
			Game.Until(() => Shown("SceneMaker/m_pSeasonUserInfoPanel/UserName"), 10, "the player card");
			Assert.Equal("SeaOld", Text("SceneMaker/m_pSeasonUserInfoPanel/UserName"));
			Assert.Equal(Lang("SEASON_NOT_JOIN"), Text("SceneMaker/m_pSeasonUserInfoPanel/NowSeasonRank"));
			Assert.Equal(Lang("SEASON", 1) + " : " + Lang("DIAMOND_LEAGUE") + " " + Lang("RANK", 1),
				Text("SceneMaker/m_pSeasonUserInfoPanel/SeasonScoreScrollView/Scroll View/grid/Row0/Rank"));
			Assert.Empty(Engine.Errors);
		}
		finally { Leave(); }
	}

	[Fact]
	public void PastSeasonsComeFromTheDeviceFilesUntilANewSeasonBegins()
	{
		string dir = Game.Lobby("SeaCache");
		lock (S.Lock) { S.Season = 2; Me("SeaCache").PastMedals[1] = new[] { 0, 0, 1 }; }
		try
		{
			OpenSeason();
			Game.Run("send SceneMaker NowSeasonRecordOpen");
			Game.Until(() => Shown(Rec + "SeasonSelectBtn"), 10, "the season ranking");
			Game.Run("send SceneMaker OpenSelectSeason");
			Game.Until(() => Shown(Sel + "1"), 10, "the past seasons");
			Send(Sel + "1", "SelectSeason");
			Game.Until(() => File.Exists(Path.Combine(dir, "pastSeason_top_rank_1.txt")), 10, "season 1's ranking kept");
			string shown = Text(Sel + "1/Name");
			Assert.Contains(Lang("RANK", 1), shown);

			// the server forgets season 1: the device still shows what it kept
			lock (S.Lock) Me("SeaCache").PastMedals.Clear();
			Game.Run("send SceneMaker OpenSelectSeason");
			Assert.Equal(shown, Text(Sel + "1/Name"));
			Send(Sel + "1", "SelectSeason");
			Assert.Single(Grid(Rec).DataList);

			// in season 3 the kept list lacks season 2, so it is asked for again
			lock (S.Lock) S.Season = 3;
			OpenSeason();
			Game.Until(() => SeasonManager.GetInst().m_iNowSeasonNum == 3, 10, "season 3");
			Game.Run("send SceneMaker OpenSelectSeason");
			Game.Until(() => Shown(Sel + "2"), 10, "the past seasons again");
			Assert.Equal(Lang("SEASON", 1) + " : " + Lang("NOT_LEAGUE") + " (" + Lang("SEASON_NOT_JOIN") + ")", Text(Sel + "1/Name"));
		}
		finally { Leave(); }
	}

	[Fact]
	public void LadderMatchSpendsATicketScoresAtTheEndAndItsRewardIsClaimed()
	{
		Game.Lobby("SeaLadder");
		SUser me = Me("SeaLadder");
		int tickets = SeasonManager.GetInst().m_iSeasonTicket, lp = PlayerManager.GetInst().GetLeaguePoint();
		try
		{
			OpenSeason();
			Send(Rows + "1", "TicketGameStart");
			Game.UntilLive(() => { lock (S.Lock) return Application.loadedLevelName == "Game" && me.GameLadderId == 2 && !me.GameEnded; }, 30, "the arrow ladder match");
			// the match's time runs out (the game job plays it through); the result's OK button leads back to the lobby
			Game.Run("send SceneMaker TimeOverGameOver");
			Game.Until(() => Shown("SceneMaker/m_pArrowResultPanel"), 10, "the match's result");
			Game.Run("send SceneMaker ResultOkBtn");
			Game.Until(() => { ClosePopups(); return Shown(Lad + "Record"); }, 300, "the ladder's record after the match");
			int score;
			lock (S.Lock) score = me.Ladder["2." + S.Cycle(2)].Single();
			Assert.Equal(score.ToString(), Text(Lad + "Record/Label"));
			Assert.Equal("1", Text(Lad + "NowRank/Label"));
			Assert.Equal(tickets - 1, SeasonManager.GetInst().m_iSeasonTicket);

			// the ladder's cycle ends: the score is the last cycle's now, and its reward waits
			lock (S.Lock) { me.Ladder["2." + (S.Cycle(2) - 1)] = me.Ladder["2." + S.Cycle(2)]; me.Ladder.Remove("2." + S.Cycle(2)); }
			Game.Run("send SceneMaker CloseLadderPanel", "send SceneMaker WebRequestGetSeason");
			Game.Until(() => Shown(Rows + "1/RewardBtn"), 10, "the reward button");
			Send(Rows + "1", "GetReward");
			Game.Until(() => Shown(Result), 10, "the ladder's reward");
			Assert.Equal(Lang("LADDER_GAME_LAST_RANK", 1) + " 100 x3", Text(Result + "/Rank") + " " + Text(Result + "/RewardInfo/Rewards/Child0") + " " + Text(Result + "/RewardInfo/Rewards/Child1"));
			Assert.Equal("x1", Text(P + "NowSeasonMedal/Child0"));
			Assert.Equal((lp + 100).ToString(), Text("UI Root/TopPanel/TopBar1(Clone)/m_pLeaguePoint/Label"));
			Assert.Equal(tickets + 2, SeasonManager.GetInst().m_iSeasonTicket);
			lock (S.Lock) Assert.Equal(new[] { tickets + 2, lp + 100, 1 }, new[] { me.Tickets, me.LeaguePoint, me.Medals[0] });
			Assert.False(Shown(Rows + "1/RewardBtn"));
		}
		finally { Leave(); }
	}

	[Theory]
	[InlineData(1, true)]   // just the ladder's cost
	[InlineData(0, false)]
	public void LadderPanelStartsWithEnoughTicketsElseOffersTheMarket(int tickets, bool starts)
	{
		string dir = Game.Lobby("SeaTicket" + tickets);
		lock (S.Lock) Me("SeaTicket" + tickets).Tickets = tickets;
		Game.Relogin(dir);
		try
		{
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
			}
		}
		finally { Leave(); }
	}

	[Theory]
	[InlineData(2, true)]
	[InlineData(3, false)]   // the cycle's ads are used up
	public void AdLadderStartWatchesAnAdInsteadOfATicket(int used, bool starts)
	{
		Game.Lobby("SeaAd" + used);
		SUser me = Me("SeaAd" + used);
		string key;
		int tickets;
		lock (S.Lock) { key = "1." + S.Cycle(1); me.LadderAds[key] = used; tickets = me.Tickets; }
		try
		{
			OpenSeason();
			Send(Rows + "0", "AdGameStart");
			if (starts)
			{
				Game.UntilLive(() => Application.loadedLevelName == "Game" && SeasonManager.GetInst().m_lLadderGameInfo[0].m_iAdCount == used + 1, 30, "the ladder match");
				lock (S.Lock) Assert.Equal(new[] { used + 1, tickets }, new[] { me.LadderAds[key], me.Tickets });
				Assert.Equal(tickets, SeasonManager.GetInst().m_iSeasonTicket);
			}
			else
				Assert.Equal(Lang("AD_NOT_START"), Text("UI Root/OkPanel(Clone)/m_pStr"));
		}
		finally { Leave(); }
	}

	[Theory]
	[InlineData(500, new[] { 900, 800 }, 3, 3)]      // third: the third medal and a ticket
	[InlineData(100, new[] { 900, 800, 700 }, 4, 0)] // past the last tier: nothing
	public void FinishedLadderRewardFollowsTheRankTier(int mine, int[] others, int rank, int medal)
	{
		Game.Start();
		string key = "1." + (S.Cycle(1) - 1);
		lock (S.Lock) for (int i = 0; i < others.Length; i++) Rival("SeaTierRival" + i).Ladder[key] = new List<int> { others[i] };
		Game.Lobby("SeaTier" + rank);
		SUser me = Me("SeaTier" + rank);
		lock (S.Lock) me.Ladder[key] = new List<int> { mine };
		int tickets = SeasonManager.GetInst().m_iSeasonTicket, lp = PlayerManager.GetInst().GetLeaguePoint();
		try
		{
			OpenSeason();
			Game.Until(() => Shown(Rows + "0/RewardBtn"), 10, "the reward button");
			Send(Rows + "0", "GetReward");
			Game.Until(() => Shown(Result), 10, "the ladder's reward");
			Assert.Equal(rank, SeasonManager.GetInst().m_iLadderRewardRank);
			Assert.Equal(medal != 0, Shown(Result + "/RewardInfo"));
			if (medal == 0) Assert.Equal(Lang("LADDER_GAME_NOT_CONTAIN_RANK"), Text(Result + "/Info"));
			int[] gained = { medal == 2 ? 50 : 0, medal == 3 ? 1 : 0, medal == 2 ? 1 : 0, medal == 3 ? 1 : 0 };
			Assert.Equal(gained, new[] { PlayerManager.GetInst().GetLeaguePoint() - lp, SeasonManager.GetInst().m_iSeasonTicket - tickets,
				SeasonManager.GetInst().m_lNowSeasonMyMedalList[1], SeasonManager.GetInst().m_lNowSeasonMyMedalList[2] });
			lock (S.Lock) Assert.Equal(gained, new[] { me.LeaguePoint - lp, me.Tickets - tickets, me.Medals[1], me.Medals[2] });
		}
		finally { Leave(); }
	}
}
