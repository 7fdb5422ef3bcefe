// Stand-in for the game's servers: match start/end, score boost, characters, pets, collections and the market.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class WebApi
	{
		// The stand-in can't check a store receipt, so it refuses every one; only a test's own call sets this.
		public static bool TestOnlyAcceptReceipts;

		void AddPlay()
		{
			m_kPaths["play/start"] = PlayStart;
			m_kPaths["play/end"] = PlayEnd;
			m_kPaths["play/boostRankPoint"] = Boost;
			m_kPaths["character/gacha"] = CharGacha;
			m_kPaths["character/mount"] = r => { if (!r.U.Chars.ContainsKey(r.Int("csvId"))) throw new Fail(1); r.U.MountChar = r.Int("csvId"); return new JsonObject { ["mountCharacterCsvId"] = r.U.MountChar }; };
			m_kPaths["character/buy"] = CharBuy;
			m_kPaths["character/upgradeSkillCnt"] = SkillSlot;
			m_kPaths["lobby/rewardCollection"] = Collection;
			m_kPaths["pet/gacha"] = PetGacha;
			m_kPaths["pet/gachaGradeGachaGroup"] = PetPointGacha;
			m_kPaths["pet/mount"] = r => { if (!r.U.Pets.ContainsKey(r.Int("csvId"))) throw new Fail(1); r.U.MountPet = r.Int("csvId"); return new JsonObject { ["mountPetCsvId"] = r.U.MountPet }; };
			m_kPaths["market/buy"] = MarketBuy;
		}

		int LadderType(int ladderId) { return Csv.I(C.Find("ladder_game.csv", "id", ladderId), "type"); }

		JsonObject PlayStart(Req r)
		{
			User u = r.U;
			string srl = r.Str("gameSrl") ?? "";
			if (srl.Length > 0 && u.GameSrl == srl && !u.GameEnded) throw new Fail(1);
			u.GameSrl = srl; u.GameMode = r.Int("mode"); u.GameLadderId = r.Int("ladderGameId"); u.GameAd = r.Bool("isAd"); u.GameEnded = false;
			var o = new JsonObject { ["userGold"] = u.Gold };
			if (u.GameLadderId != 0)
			{
				int cycle = S.Cycle(u.GameLadderId);
				string key = u.GameLadderId + "." + cycle;
				if (u.GameAd) { int n; u.LadderAds.TryGetValue(key, out n); u.LadderAds[key] = n + 1; }
				else u.Tickets = Math.Max(0, u.Tickets - Csv.I(C.Find("ladder_game.csv", "id", u.GameLadderId), "needLadderGameTicketCnt", 1));
				var rank = S.LadderRanking(u.GameLadderId, cycle);
				int i = rank.FindIndex(p => p.Key == u);
				o["ladderGameRank"] = i < 0 ? null : new JsonObject { ["score"] = rank[i].Value, ["rank"] = Store.Rank(rank, u) };
			}
			return o;
		}

		JsonObject PlayEnd(Req r)
		{
			User u = r.U;
			if (u.GameSrl == null || u.GameSrl != (r.Str("gameSrl") ?? "")) throw new Fail(1);
			if (u.GameEnded) throw new Fail(4);
			int rank = r.Int("rank"), mode = Math.Max(0, Math.Min(2, u.GameMode));
			if (rank < 1) throw new Fail(3);
			u.GameEnded = true;
			JsonObject rf = r["ref"] as JsonObject ?? new JsonObject();
			var p = new Req { P = rf };
			int kill = p.Int("killCnt"), dead = p.Int("deadCnt"), attack = p.Int("attackPoint");
			bool win = mode == 1 ? r.Int("teamRank") == 1 : rank == 1;
			int gold = Math.Max(10, 60 - 15 * (rank - 1)) + kill * 10;
			gold = gold * Store.GoldBuffRate / 100;
			u.Gold += gold;
			int rankPoint = Csv.I(C.Find("rank.csv", "rank", rank), "rankPoint");
			// the same score the client works out (User.HideAndSickGameScoreSet / ArrowGameScoreSet, the team bonus)
			int gain = mode == 2 ? rankPoint + kill * 200 - dead * 50 + attack
				: rankPoint + p.Int("remainHp") * 20 + kill * 1000 + p.Int("acquireSp") + (mode == 1 ? Csv.I(C.Find("team_rank.csv", "rank", win ? 1 : 2), "rankPoint") : 0);
			var o = new JsonObject { ["userGold"] = u.Gold };
			if (u.GameLadderId != 0)
			{
				int cycle = S.Cycle(u.GameLadderId);
				string key = u.GameLadderId + "." + cycle;
				bool proc = Store.Now() < S.SeasonEnd;
				if (proc)
				{
					List<int> scores;
					if (!u.Ladder.TryGetValue(key, out scores)) u.Ladder[key] = scores = new List<int>();
					int best = scores.Count == 0 ? 0 : scores.Max(), type = LadderType(u.GameLadderId);
					int capability = Csv.I(C.Find("ladder_game_capability_rank.csv", "rank", rank), "point");
					// the score SeasonManager.SetLadderEndScore shows: talent types add to the last score (1000 to start)
					int score = type == 1 || type == 4 ? Math.Max(0, (scores.Count == 0 ? 1000 : best) + capability)
						: type == 3 ? p.Int("acquireSp") : type == 6 ? attack : type == 7 ? best + kill : Math.Max(0, gain);
					scores.Add(score);
				}
				else if (!u.GameAd) u.Tickets += Csv.I(C.Find("ladder_game.csv", "id", u.GameLadderId), "needLadderGameTicketCnt", 1);
				o["isLadderGameProc"] = proc;
			}
			else
			{
				int[] h = u.Hist[mode];
				h[0] = Math.Max(0, h[0] + gain);
				h[1] = Math.Max(h[1], gain);
				h[2] += kill;
				if (win) h[3]++; else h[4]++;
				if (rank == 1 && (mode == 2 ? dead == 0 : p.Int("remainHp") >= 100)) h[5]++;
				h[6] += attack;
				u.LastGain[mode] = Math.Max(0, gain);
				o["userHistory"] = History(u, mode);
			}
			QuestCount(u, win);
			var cleared = new List<int>();
			int cc = r.Int("ccId");
			if (cc != 0 && C.Find("quest.csv", "id", cc) != null && u.Quests.Add(cc))
			{
				cleared.Add(cc);
				foreach (var q in C.Rows("quest.csv").Where(x => Csv.I(x, "id") == cc))
					S.Grant(u, Csv.I(q, "rewardType"), Csv.I(q, "rewardRefId"), Csv.I(q, "rewardRef"));
			}
			o["userGold"] = u.Gold;
			o["clearQuestCsvIds"] = Ints(cleared);
			return o;
		}

		JsonObject Boost(Req r)
		{
			User u = r.U;
			int mode = Math.Max(0, Math.Min(2, r.Int("mode"))), cost = C.Const("BOOST_RANK_POINT_GOLD", 300);
			if (u.LastGain[mode] <= 0) throw new Fail(2);
			if (r.Int("act") == 1)
			{
				if (u.Gold < cost) throw new Fail(1);
				u.Gold -= cost;
			}
			u.Hist[mode][0] += u.LastGain[mode];
			u.LastGain[mode] = 0;
			return new JsonObject { ["userHistory"] = History(u, mode) };
		}

		/// <summary>Weighted pick (the csv's rate column); null when the table has nothing to draw.</summary>
		Dictionary<string, string> Draw(IEnumerable<Dictionary<string, string>> rows, string weight)
		{
			var list = rows.ToList();
			int total = list.Sum(x => Math.Max(1, Csv.I(x, weight, 1)));
			int roll = S.Rand.Next(Math.Max(1, total));
			foreach (var x in list) { roll -= Math.Max(1, Csv.I(x, weight, 1)); if (roll < 0) return x; }
			return null;
		}

		void PayDraw(User u, bool ad, ref bool adChance, ref int tickets, string goldKey, int goldDef)
		{
			if (ad)
			{
				if (!adChance) throw new Fail(2);
				adChance = false;
				return;
			}
			int cost = C.Const(goldKey, goldDef);
			if (tickets > 0) tickets--;
			else if (u.Gold >= cost) u.Gold -= cost;
			else throw new Fail(1);
			adChance = true;
		}

		JsonObject CharGacha(Req r)
		{
			User u = r.U;
			var row = Draw(C.Rows("character.csv").Where(x => Csv.I(x, "id") >= 100 && Csv.I(x, "type") == 1 && Csv.B(x, "isActive") && Csv.I(x, "rate") > 0), "rate");
			if (row == null) throw new Fail(1);
			PayDraw(u, r.Bool("isAdChance"), ref u.CharAdChance, ref u.CharTickets, "CHARACTER_GACHA_GOLD", 1000);
			int id = Csv.I(row, "id");
			S.AddChar(u, id); S.AddSoul(u, id); // a new character comes with its first soul gem, as the client counts it
			u.CharGachaCnt++;
			return new JsonObject
			{
				["character"] = new JsonObject { ["characterCsvId"] = id, ["soulgemCnt"] = u.Chars[id].Soul, ["maxSkillCnt"] = u.Chars[id].MaxSkill },
				["characterCsvId"] = id, ["user"] = new JsonObject { ["gold"] = u.Gold, ["characterGachaTicketCnt"] = u.CharTickets }, ["isAdChance"] = u.CharAdChance
			};
		}

		JsonObject CharBuy(Req r)
		{
			User u = r.U;
			int id = r.Int("csvId");
			var row = C.Find("character.csv", "id", id);
			if (row == null) throw new Fail(1);
			if (!Csv.B(row, "isSale") || !Csv.B(row, "isActive")) throw new Fail(2);
			if (r.Has("inAppPaidObj") && !TestOnlyAcceptReceipts) throw new Fail(3);
			if (!r.Has("inAppPaidObj"))
			{
				int price = Csv.I(row, "buyLeaguePoint");
				if (price <= 0 || u.LeaguePoint < price) throw new Fail(3);
				u.LeaguePoint -= price;
			}
			S.AddChar(u, id); S.AddSoul(u, id);
			return new JsonObject { ["userLeaguePoint"] = u.LeaguePoint, ["characterCsvId"] = id };
		}

		JsonObject SkillSlot(Req r)
		{
			User u = r.U;
			int id = r.Int("id");
			if (C.Find("character.csv", "id", id) == null) throw new Fail(1);
			Owned o;
			if (!u.Chars.TryGetValue(id, out o)) throw new Fail(2);
			int cost = C.Const("CHARACTER_MAX_SKILL_CNT" + (o.MaxSkill + 1) + "_UPGRADE_GOLD", 1000);
			if (o.MaxSkill >= C.Const("CHARACTER_MAX_SKILL_CNT", 3) || u.Gold < cost) throw new Fail(3);
			u.Gold -= cost;
			o.MaxSkill++;
			return new JsonObject { ["characterCsvId"] = id, ["maxSkillCnt"] = o.MaxSkill, ["userGold"] = u.Gold };
		}

		JsonObject Collection(Req r)
		{
			User u = r.U;
			var row = C.Find("collection.csv", "id", r.Int("id"));
			if (row == null) throw new Fail(1);
			var conds = Enumerable.Range(1, 3).Select(n => new[] { Csv.I(row, "cond" + n + "Type"), Csv.I(row, "cond" + n + "RefId"), Csv.I(row, "cond" + n + "Cnt") }).Where(c => c[0] != 0).ToList();
			foreach (int[] c in conds)
			{
				bool ok = c[0] == 1 ? u.Chars.ContainsKey(c[1]) : c[0] == 2 ? u.Chars.ContainsKey(c[1]) && u.Chars[c[1]].Soul >= c[2] : c[0] == 3 ? u.AdPoint >= c[2] : true;
				if (!ok) throw new Fail(2);
			}
			int type = Csv.I(row, "rewardType"), refId = Csv.I(row, "rewardRefId"), amount = Csv.I(row, "rewardRef");
			JsonObject reward;
			if (type == 8)
			{
				// a skill: args = [charCsvId, slot (1-based)]
				JsonArray args = r["args"] as JsonArray;
				Owned o;
				if (args == null || args.Count < 2 || !u.Chars.TryGetValue(int.Parse(args[0].ToString()), out o)) throw new Fail(3);
				int slot = int.Parse(args[1].ToString());
				if (o.Skills.Contains(refId)) throw new Fail(4);
				if (slot < 1 || slot > Math.Min(3, o.MaxSkill)) throw new Fail(5);
				int group = Csv.I(C.Find("skill.csv", "id", refId), "group", -1);
				if (o.Skills.Where((s, i) => s != null && i != slot - 1).Any(s => Csv.I(C.Find("skill.csv", "id", s.Value), "group", -2) == group)) throw new Fail(6);
				o.Skills[slot - 1] = refId;
				reward = new JsonObject { ["type"] = type, ["refId"] = refId, ["ref"] = amount };
			}
			else reward = S.Grant(u, type, refId, amount);
			foreach (int[] c in conds)
			{
				if (c[0] == 2) u.Chars[c[1]].Soul -= c[2];
				else if (c[0] == 3) u.AdPoint -= c[2];
			}
			return new JsonObject { ["reward"] = reward };
		}

		JsonObject PetGacha(Req r)
		{
			User u = r.U;
			var row = Draw(C.Rows("pet.csv").Where(x => Csv.B(x, "isActive")), "none");
			if (row == null) throw new Fail(1);
			PayDraw(u, r.Bool("isAdChance"), ref u.PetAdChance, ref u.PetTickets, "PET_GACHA_GOLD", 500);
			int id = Csv.I(row, "id");
			if (u.Pets.ContainsKey(id))
				u.PetPoint = Math.Min(C.Const("MAX_PET_POINT", 300), u.PetPoint + Csv.I(C.Find("pet_grade.csv", "grade", Csv.I(row, "grade")), "rewardPetPoint"));
			else u.Pets[id] = 1;
			return new JsonObject
			{
				["petCsvId"] = id, ["user"] = new JsonObject { ["petGachaTicketCnt"] = u.PetTickets, ["petPoint"] = u.PetPoint, ["gold"] = u.Gold }, ["isAdChance"] = u.PetAdChance
			};
		}

		JsonObject PetPointGacha(Req r)
		{
			User u = r.U;
			var group = C.Find("pet_grade_gacha_group.csv", "id", r.Int("id"));
			if (group == null) throw new Fail(2);
			if (u.PetPoint < Csv.I(group, "petPoint")) throw new Fail(1);
			var pets = C.Rows("pet.csv").Where(x => Csv.B(x, "isActive")).ToList();
			var row = Draw(pets.Any(x => Csv.I(x, "grade") == r.Int("id")) ? pets.Where(x => Csv.I(x, "grade") == r.Int("id")) : pets, "none");
			if (row == null) throw new Fail(2);
			u.PetPoint -= Csv.I(group, "petPoint");
			int id = Csv.I(row, "id");
			if (!u.Pets.ContainsKey(id)) u.Pets[id] = 1;
			return new JsonObject { ["petCsvId"] = id, ["user"] = new JsonObject { ["petPoint"] = u.PetPoint } };
		}

		JsonObject MarketBuy(Req r)
		{
			User u = r.U;
			int id = r.Int("id"), now = Store.Now();
			var row = C.Find("market_sale_list.csv", "id", id);
			if (row == null) throw new Fail(1);
			int type = Csv.I(row, "rewardType"), refId = Csv.I(row, "rewardRefId"), amount = Csv.I(row, "rewardRef");
			if (type == 6 && refId == 3 && u.DailyCharGachaExpire >= now) throw new Fail(4);
			if (Csv.I(row, "saleType") == 2)
			{
				// watched-ad item: maxAdCnt views per refreshAdTime seconds
				int[] ad;
				if (!u.MarketAds.TryGetValue(id, out ad) || ad[1] + Csv.I(row, "refreshAdTime") < now) u.MarketAds[id] = ad = new[] { 0, now };
				if (ad[0] >= Csv.I(row, "maxAdCnt", 1)) throw new Fail(4);
				ad[0]++; ad[1] = now;
			}
			else if (Csv.I(row, "goldPrice") > 0)
			{
				if (u.Gold < Csv.I(row, "goldPrice")) throw new Fail(5);
				u.Gold -= Csv.I(row, "goldPrice");
			}
			else if (!r.Has("inAppPaidObj") || !TestOnlyAcceptReceipts) throw new Fail(5);
			// market kinds: 1 currency, 2 character tickets, 3 character, 4 emoticon, 5 no ads, 6 package (3 = daily pass), 10 soul gem choice
			if (type == 1 || type == 4 || type == 5) S.Grant(u, type, refId, amount);
			else if (type == 6 && refId == 3) u.DailyCharGachaExpire = now + 30 * 86400;
			else if (type == 2) S.AddGift(u, 1, 3, Math.Max(1, amount), "Market", null);
			else if (type == 3) S.AddGift(u, 2, refId, 0, "Market", null);
			else S.AddGift(u, type, refId, amount, "Market", null);
			return new JsonObject { ["user"] = new JsonObject { ["dailyCharacterGachaTicketExpireDate"] = u.DailyCharGachaExpire == 0 ? null : (JsonNode)u.DailyCharGachaExpire } };
		}
	}
}
