// Stand-in for the game's servers: the champion league (season ranking, ladder games and their medals).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class WebApi
	{
		void AddSeason()
		{
			m_kPaths["championLeague/get"] = SeasonGet;
			m_kPaths["championLeague/resultLadderGame"] = LadderReward;
			m_kPaths["championLeague/getLadderGame"] = LadderGame;
			m_kPaths["championLeague/getUser"] = SeasonUser;
			m_kPaths["championLeague/getSeason"] = r => SeasonRanks(r, 0, true);
			m_kPaths["championLeague/getPastSeasons"] = r => new JsonObject { ["pastSeasons"] = S.PastSeasons(r.U, false) };
			m_kPaths["championLeague/getSeasonRanks"] = r => SeasonRanks(r, r.Int("p"), false);
		}

		void SeasonOpen()
		{
			if (Store.Now() > S.SeasonClose) throw new Fail(1);
		}

		IEnumerable<int> LadderIds() { return C.Rows("ladder_game.csv").Select(x => Csv.I(x, "id")); }

		/// <summary>Ladder cycles with a score that the player has not claimed yet and that are over.</summary>
		List<int> Claimable(User u, int ladderId)
		{
			int cur = S.Cycle(ladderId);
			bool ended = Store.Now() >= S.SeasonEnd;
			return u.Ladder.Keys.Where(k => k.StartsWith(ladderId + ".") && !u.LadderClaimed.Contains(k)).Select(k => int.Parse(k.Substring(k.IndexOf('.') + 1)))
				.Where(c => c < cur || ended).ToList();
		}

		JsonObject TopUser(int ladderId, int cycle)
		{
			var top = S.LadderRanking(ladderId, cycle).FirstOrDefault();
			return top.Key == null ? null : new JsonObject { ["ladderGameId"] = ladderId, ["srl"] = top.Key.Srl, ["name"] = top.Key.Name, ["countryCode"] = top.Key.CountryCode, ["score"] = top.Value };
		}

		JsonObject SeasonGet(Req r)
		{
			SeasonOpen();
			User u = r.U;
			var ads = new JsonObject();
			foreach (int id in LadderIds()) { int n; u.LadderAds.TryGetValue(id + "." + S.Cycle(id), out n); ads[id.ToString()] = n; }
			return Badges(u, new JsonObject
			{
				["championLeague"] = S.ChampionLeague(), ["prevSeasonRank"] = S.PrevSeasonRank(u), ["mySeasonLadderMedals"] = S.Medals(u), ["mySeasonRank"] = S.SeasonRank(u),
				["readableLadderGameAdCnts"] = ads,
				["resultLadderGameIds"] = Ints(LadderIds().Where(id => Claimable(u, id).Count > 0)),
				["readableLadderGameTopRankUsers"] = new JsonArray(LadderIds().Select(id => TopUser(id, S.Cycle(id))).Where(t => t != null).ToArray())
			});
		}

		JsonObject LadderReward(Req r)
		{
			SeasonOpen();
			User u = r.U;
			int id = r.Int("id");
			List<int> cycles = Claimable(u, id);
			int? myRank = null;
			JsonObject top = null;
			if (cycles.Count > 0)
			{
				int cycle = cycles.Max();
				foreach (int c in cycles) u.LadderClaimed.Add(id + "." + c);
				var ranking = S.LadderRanking(id, cycle);
				myRank = Store.Rank(ranking, u);
				top = TopUser(id, cycle);
				// the first tier whose rank cap reaches mine, as the lobby picks it
				var tier = C.Rows("ladder_game_rewards.csv").Where(x => Csv.I(x, "id") == id).OrderBy(x => Csv.I(x, "rank")).FirstOrDefault(x => myRank <= Csv.I(x, "rank"));
				if (tier != null)
				{
					int medal = Csv.I(tier, "rewardLadderMedalId");
					if (medal >= 1 && medal <= u.Medals.Length) u.Medals[medal - 1]++;
					for (int n = 1; n <= 2; n++)
						if (Csv.I(tier, "reward" + n + "Type") != 0) S.Grant(u, Csv.I(tier, "reward" + n + "Type"), Csv.I(tier, "reward" + n + "RefId"), Csv.I(tier, "reward" + n + "Ref"));
				}
			}
			if (top != null) top.Remove("ladderGameId");
			return new JsonObject { ["mySeasonRank"] = S.SeasonRank(u), ["myLadderGameRank"] = myRank, ["ladderGameTopRankUser"] = top };
		}

		JsonObject LadderGame(Req r)
		{
			SeasonOpen();
			User u = r.U;
			int id = r.Int("id"), cycle = S.Cycle(id);
			var ranking = S.LadderRanking(id, cycle);
			int mine = ranking.FindIndex(p => p.Key == u);
			List<int> scores;
			u.Ladder.TryGetValue(id + "." + cycle, out scores);
			return new JsonObject
			{
				["ranks"] = Arr(ranking.Take(50), p => new JsonObject { ["srl"] = p.Key.Srl, ["name"] = p.Key.Name, ["countryCode"] = p.Key.CountryCode, ["score"] = p.Value }),
				["myLadderGameRank"] = mine < 0 ? null : new JsonObject { ["rank"] = Store.Rank(ranking, u), ["score"] = ranking[mine].Value },
				["myBestScores"] = Ints((scores ?? new List<int>()).OrderByDescending(s => s).Take(5))
			};
		}

		JsonObject SeasonUser(Req r)
		{
			SeasonOpen();
			User t = S.BySrl(r.Int("userSrl"));
			if (t == null) throw new Fail(1);
			return new JsonObject
			{
				["user"] = new JsonObject { ["srl"] = t.Srl, ["name"] = t.Name, ["countryCode"] = t.CountryCode, ["mountCharacterCsvId"] = t.MountChar },
				["seasonRank"] = S.SeasonRank(t), ["seasonLadderMedals"] = S.Medals(t), ["pastSeasonRanks"] = S.PastSeasons(t, true)
			};
		}

		JsonObject SeasonRanks(Req r, int page, bool first)
		{
			int season = first && r.Has("season") ? r.Int("season") : S.Season;
			var ranking = S.SeasonRanking(season);
			var o = new JsonObject
			{
				["ranks"] = Arr(ranking.Skip(page * S.PageSize).Take(S.PageSize), u => new JsonObject { ["userSrl"] = u.Srl, ["ladderPoint"] = S.SeasonPoint(u, season), ["name"] = u.Name, ["countryCode"] = u.CountryCode }),
				["isNextRanks"] = ranking.Count > (page + 1) * S.PageSize
			};
			if (first)
			{
				o["myRank"] = S.SeasonRank(r.U, season);
				o["myLadderMedals"] = S.Medals(r.U, season);
				o["season"] = season;
			}
			return o;
		}
	}
}
