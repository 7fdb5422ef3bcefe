// Stand-in for the game's servers: the in-memory state of the players, their friends, gifts, board and season.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Owned
	{
		public int Soul, MaxSkill;
		public int?[] Skills = new int?[3];
	}

	public class Gift
	{
		public int Srl, Type, RefId, Ref, SendUserSrl, RegDate;
		public string Memo, SendUserName;
	}

	public class Post
	{
		public int Srl, UserSrl, RegDate;
		public string Memo;
		public bool IsDeny;
	}

	public class User
	{
		public int Srl, ChannelType, Gold = 1000, LeaguePoint = 100, PetPoint, AdPoint, Tickets = 5, CharTickets = 1, PetTickets = 1;
		public string Name, ChannelRefId, DeviceId, Ticket, Code, Profile, CountryCode;
		public int RecommendedCnt, MaxFriendCnt, TimeRewardTime, TimeRewardCnt, TicketRewardTime, TicketRewardCnt, AdRewardTime;
		public int CharGachaCnt, BoardDenyExpire, DenyCnt, DailyCharGachaExpire, LastAct, MountChar;
		public int? MountPet;
		public bool IsNaming, BlockAd, FriendRequested = true, NoticeGateRoom = true, UsedRecommend, Withdrawn, CharAdChance, PetAdChance, DailyShow;
		// per mode: rankPoint, bestRankPoint, killCnt, victoryCnt, loseCnt, perfectCnt, attackPoint
		public int[][] Hist = { new int[7], new int[7], new int[7] };
		public int[] LastGain = new int[3];
		public Dictionary<int, Owned> Chars = new Dictionary<int, Owned>();
		public Dictionary<int, int> Pets = new Dictionary<int, int>();
		public HashSet<int> Emoticons = new HashSet<int>(), OnceRewards = new HashSet<int>(), Quests = new HashSet<int>();
		public HashSet<string> Coupons = new HashSet<string>();
		public List<Gift> Gifts = new List<Gift>();
		public Dictionary<int, int[]> Dailies = new Dictionary<int, int[]>();            // event srl -> [progressDay, lastDayIndex]
		public Dictionary<string, int[]> QuestProgress = new Dictionary<string, int[]>(); // "pack.sub" -> [progress, rewarded]
		public Dictionary<int, int[]> MarketAds = new Dictionary<int, int[]>();          // market id -> [cnt, regdate]
		public int[] Medals = new int[0];
		public Dictionary<string, List<int>> Ladder = new Dictionary<string, List<int>>(); // "ladderId.cycle" -> scores
		public Dictionary<string, int> LadderAds = new Dictionary<string, int>();
		public HashSet<string> LadderClaimed = new HashSet<string>();
		public Dictionary<int, int[]> PastMedals = new Dictionary<int, int[]>();         // earlier season -> medals
		public string GameSrl;
		public int GameMode, GameLadderId;
		public bool GameAd, GameEnded = true;

		public int BestRankPoint() { return Hist.Max(h => h[0]); }
	}

	public class Store
	{
		public readonly object Lock = new object();
		public Csv Csv;
		public int WebPort, GatePort;
		public List<User> Users = new List<User>();
		public List<int[]> Friendships = new List<int[]>();   // [srl, userA, userB]
		public List<int[]> Requests = new List<int[]>();      // [from, to]
		public List<Post> Board = new List<Post>();
		public int NextUser = 10001, NextSrl = 1;
		public readonly Random Rand = new Random();
		public readonly int Start = Now();
		public Gate Gate;

		public Store(Csv csv)
		{
			Csv = csv;
			int ago = Setting("GAME_SEASON_AGO", 86400);
			SeasonLength = Setting("GAME_SEASON_LENGTH", 14 * 86400);
			SeasonStart = Start - ago;
			Closing = Math.Min(86400, Math.Max(1, SeasonLength - ago));
			PageSize = Setting("GAME_RANK_PAGE_SIZE", 20);
		}

		static int Setting(string name, int def)
		{
			int v;
			return int.TryParse(Environment.GetEnvironmentVariable(name), out v) ? v : def;
		}

		public static int Now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		public User BySrl(int srl) { return Users.FirstOrDefault(u => u.Srl == srl && !u.Withdrawn); }
		public User ByName(string name) { return Users.FirstOrDefault(u => !u.Withdrawn && string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase)); }
		public User ByTicket(string t) { return t == null ? null : Users.FirstOrDefault(u => u.Ticket == t && !u.Withdrawn); }
		public User ByChannel(int type, string id) { return Users.FirstOrDefault(u => !u.Withdrawn && u.ChannelType == type && u.ChannelRefId == id); }

		// ---- content the server holds (not in the csv pack) ----
		// the season's calendar (settings, in seconds): it began GAME_SEASON_AGO before the server started and lasts GAME_SEASON_LENGTH;
		// its results are open half its closing time after its end and it closes after all of it: a day, or what was left of it at the start
		public int SeasonStart, SeasonLength, Closing, PageSize;
		public int SeasonEnd { get { return SeasonStart + SeasonLength; } }
		public int SeasonClose { get { return SeasonEnd + Closing; } }
		public int Season = 1;
		public JsonObject ChampionLeague()
		{
			return new JsonObject { ["season"] = Season, ["startDate"] = SeasonStart, ["endDate"] = SeasonEnd, ["closeDate"] = SeasonClose, ["resultLimitDate"] = SeasonEnd + Closing / 2 };
		}

		/// <summary>Once its close date has passed, the season is filed with the players' medals and the next one begins.</summary>
		public void CloseSeason()
		{
			for (; Now() >= SeasonClose; Season++, SeasonStart = SeasonClose)
				foreach (User u in Users)
				{
					u.PastMedals[Season] = u.Medals;
					u.Medals = new int[u.Medals.Length];
					u.Ladder.Clear(); u.LadderAds.Clear(); u.LadderClaimed.Clear();
				}
		}
		public static readonly int[][] DailyRewards = { new[] { 1, 1, 300 }, new[] { 1, 3, 1 }, new[] { 1, 1, 500 }, new[] { 1, 4, 1 }, new[] { 1, 7, 3 }, new[] { 1, 2, 50 }, new[] { 1, 1, 1000 } };
		public const int DailySrl = 2, GoldBuffSrl = 1, GoldBuffRate = 200, QuestPack = 1;
		// event quest pack 1: subId -> conType (1 play, 2 win), conCnt, reward type, refId, ref
		public static readonly int[][] EventQuests = { new[] { 1, 1, 3, 1, 1, 500 }, new[] { 2, 2, 1, 1, 4, 1 } };
		// coupons: code -> start offset, end offset (from server start, seconds), reward type, refId, ref (10: a soul gem choice in the gift box)
		public static readonly Dictionary<string, int[]> CouponList = new Dictionary<string, int[]>
		{
			{ "GOLD1000", new[] { -86400, 30 * 86400, 1, 1, 1000 } },
			{ "LEAGUE100", new[] { -86400, 30 * 86400, 1, 2, 100 } },
			{ "TICKET5", new[] { -86400, 30 * 86400, 1, 7, 5 } },
			{ "PETTICKET", new[] { -86400, 30 * 86400, 1, 4, 2 } },
			{ "SOULGEM", new[] { -86400, 30 * 86400, 10, 1, 0 } },
			{ "NOTYET", new[] { 86400, 30 * 86400, 1, 1, 100 } },
			{ "EXPIRED", new[] { -30 * 86400, -86400, 1, 1, 100 } },
		};

		// ---- users ----
		public User NewUser(string name, int channelType, string refId, string deviceId)
		{
			var u = new User { Srl = NextUser++, ChannelType = channelType, DeviceId = deviceId, TimeRewardTime = Now(), TicketRewardTime = Now(), LastAct = Now() };
			u.ChannelRefId = refId ?? ("guest-" + Guid.NewGuid().ToString("N").Substring(0, 16));
			u.Name = name ?? ("Guest" + u.Srl);
			u.IsNaming = name != null;
			u.Code = NewCode();
			u.MaxFriendCnt = Csv.Rows("max_friend_cnt.csv").Where(r => Csv.I(r, "gold") == 0).Select(r => Csv.I(r, "maxFriendCnt")).DefaultIfEmpty(20).Max();
			u.Medals = new int[Csv.Rows("ladder_medal.csv").Count];
			int first = Csv.Rows("character.csv").Select(r => Csv.I(r, "id")).Where(id => id >= 100).DefaultIfEmpty(100).Min();
			AddChar(u, Csv.Find("character.csv", "id", 100) != null ? 100 : first);
			u.MountChar = u.Chars.Keys.First();
			foreach (var r in Csv.Rows("emoticon.csv").Take(2)) u.Emoticons.Add(Csv.I(r, "id"));
			Users.Add(u);
			return u;
		}

		string NewCode()
		{
			const string abc = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			while (true)
			{
				string c = new string(Enumerable.Range(0, 8).Select(i => abc[Rand.Next(abc.Length)]).ToArray());
				if (!Users.Any(u => u.Code == c)) return c;
			}
		}

		public bool AddChar(User u, int id)
		{
			if (u.Chars.ContainsKey(id)) return false;
			var row = Csv.Find("character.csv", "id", id);
			u.Chars[id] = new Owned { MaxSkill = Csv.I(row, "defaultMaxSkillCnt", 1) };
			return true;
		}

		public void AddSoul(User u, int id)
		{
			Owned o;
			int max = Csv.I(Csv.Find("character.csv", "id", id), "maxSoulGemCnt");
			if (u.Chars.TryGetValue(id, out o) && max != 0 && o.Soul < max) o.Soul++;
		}

		/// <summary>Applies a reward as the client's ParseRewardData does; returns the {type, refId, ref} the client reads.</summary>
		public JsonObject Grant(User u, int type, int refId, int amount)
		{
			if (type == 7)
			{
				// random box: 1 gold, 2 league points; the reply carries what came out of it
				refId = refId == 2 ? 2 : 1;
				amount = refId == 1 ? 100 * Rand.Next(1, 6) : 10 * Rand.Next(1, 6);
				type = 1;
			}
			switch (type)
			{
				case 1:
					if (refId == 1) u.Gold += amount;
					else if (refId == 2) u.LeaguePoint += amount;
					else if (refId == 3) u.CharTickets += amount;
					else if (refId == 4) u.PetTickets += amount;
					else if (refId == 7) u.Tickets += amount;
					break;
				case 2: if (!AddChar(u, refId)) AddSoul(u, refId); break;
				case 3: if (!u.Pets.ContainsKey(refId)) u.Pets[refId] = 1; break;
				case 4: u.Emoticons.Add(refId); break;
				case 5: if (refId == 1) u.BlockAd = true; break;
				case 6:
					foreach (var r in Csv.Rows("package_rewards.csv").Where(r => Csv.I(r, "id") == refId))
						Grant(u, Csv.I(r, "rewardType"), Csv.I(r, "rewardRefId"), Csv.I(r, "rewardRef"));
					break;
				case 9: AddSoul(u, refId); break;
			}
			return new JsonObject { ["type"] = type, ["refId"] = refId, ["ref"] = amount };
		}

		public Gift AddGift(User u, int type, int refId, int amount, string memo, User from)
		{
			var g = new Gift { Srl = NextSrl++, Type = type, RefId = refId, Ref = amount, Memo = memo, SendUserSrl = from == null ? 0 : from.Srl, SendUserName = from == null ? null : from.Name, RegDate = Now() };
			u.Gifts.Add(g);
			return g;
		}

		public List<Gift> LiveGifts(User u)
		{
			u.Gifts.RemoveAll(g => g.RegDate + 30 * 86400 < Now());
			return u.Gifts;
		}

		// ---- friends ----
		public List<int> FriendsOf(User u)
		{
			return Friendships.Where(f => f[1] == u.Srl || f[2] == u.Srl).Select(f => f[1] == u.Srl ? f[2] : f[1]).ToList();
		}

		public JsonObject FriendUser(User f)
		{
			return new JsonObject
			{
				["srl"] = f.Srl, ["name"] = f.Name, ["mountCharacterCsvId"] = f.MountChar, ["profile"] = f.Profile,
				["countryCode"] = f.CountryCode, ["lastActTime"] = f.LastAct, ["rankPoint"] = f.BestRankPoint()
			};
		}

		// ---- board ----
		public JsonObject PostJson(Post p)
		{
			User w = Users.FirstOrDefault(x => x.Srl == p.UserSrl);
			return new JsonObject
			{
				["srl"] = p.Srl, ["userSrl"] = p.UserSrl, ["userName"] = w == null ? "" : w.Name, ["memo"] = p.Memo,
				["regdate"] = p.RegDate, ["isDeny"] = p.IsDeny, ["userCountryCode"] = w == null ? null : w.CountryCode
			};
		}

		// ---- season ladder: cycles counted from the season start, as SeasonManager.UpdateLadderGameEndTime does ----
		public int Cycle(int ladderId)
		{
			int hours = Csv.I(Csv.Find("ladder_game.csv", "id", ladderId), "hoursCycle", 24);
			return (Now() - SeasonStart) / Math.Max(1, hours * 3600);
		}

		// a player's medals in a season (0: the current one); none in a season not played
		public int[] MedalsIn(User u, int season)
		{
			int[] m;
			return season == 0 || season == Season ? u.Medals : u.PastMedals.TryGetValue(season, out m) ? m : new int[u.Medals.Length];
		}

		public int SeasonPoint(User u, int season = 0)
		{
			var medals = Csv.Rows("ladder_medal.csv").OrderBy(r => Csv.I(r, "id")).ToList();
			int[] mine = MedalsIn(u, season);
			int p = 0;
			for (int i = 0; i < mine.Length && i < medals.Count; i++) p += mine[i] * Csv.I(medals[i], "ladderPoint");
			return p;
		}

		public List<User> SeasonRanking(int season = 0)
		{
			return Users.Where(u => !u.Withdrawn && SeasonPoint(u, season) > 0).OrderByDescending(u => SeasonPoint(u, season)).ThenBy(u => u.Srl).ToList();
		}

		public int? SeasonRank(User u, int season = 0)
		{
			var ranking = SeasonRanking(season);
			return ranking.Contains(u) ? ranking.Count(x => SeasonPoint(x, season) > SeasonPoint(u, season)) + 1 : (int?)null;
		}

		// the earlier seasons with the player's rank (null: not ranked), or only the ranked ones
		public JsonArray PastSeasons(User u, bool rankedOnly)
		{
			return new JsonArray(Enumerable.Range(1, Season - 1).Where(s => !rankedOnly || SeasonRank(u, s) != null)
				.Select(s => (JsonNode)new JsonObject { ["season"] = s, ["rank"] = SeasonRank(u, s) }).ToArray());
		}

		public int? PrevSeasonRank(User u) { return Season > 1 ? SeasonRank(u, Season - 1) : null; }

		/// <summary>1 + the players with a strictly higher score, so ties share a rank as the lobby's lists count them; 0 when not ranked.</summary>
		public static int Rank(List<KeyValuePair<User, int>> ranking, User u)
		{
			int i = ranking.FindIndex(p => p.Key == u);
			return i < 0 ? 0 : ranking.Count(p => p.Value > ranking[i].Value) + 1;
		}

		/// <summary>Best score per player in one ladder cycle, highest first (ties: earlier srl).</summary>
		public List<KeyValuePair<User, int>> LadderRanking(int ladderId, int cycle)
		{
			string key = ladderId + "." + cycle;
			return Users.Where(u => !u.Withdrawn && u.Ladder.ContainsKey(key) && u.Ladder[key].Count > 0)
				.Select(u => new KeyValuePair<User, int>(u, u.Ladder[key].Max())).OrderByDescending(p => p.Value).ThenBy(p => p.Key.Srl).ToList();
		}

		public JsonArray Medals(User u, int season = 0) { return new JsonArray(MedalsIn(u, season).Select(m => (JsonNode)m).ToArray()); }
	}
}
