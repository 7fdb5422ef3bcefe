// Stand-in for the game's servers: the lobby's web paths (timed rewards, coupons, events, friends, gifts, message board).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class WebApi
	{
		void AddLobby()
		{
			m_kPaths["lobby/rewardOnce"] = RewardOnce;
			m_kPaths["lobby/rewardTime"] = RewardTime;
			m_kPaths["lobby/rewardAd"] = RewardAd;
			m_kPaths["lobby/rewardTimeLadderGameTicket"] = RewardTicket;
			m_kPaths["lobby/rewardCoupon"] = Coupon;
			m_kPaths["lobby/getEventIngameQuestPack"] = GetQuestPack;
			m_kPaths["lobby/rewardEventIngameQuestPack"] = RewardQuestPack;
			m_kPaths["event/getDailies"] = Dailies;
			m_kPaths["friend/req"] = FriendReq;
			m_kPaths["friend/gets"] = FriendGets;
			m_kPaths["friend/del"] = FriendDel;
			m_kPaths["friend/reqAccept"] = FriendAccept;
			m_kPaths["friend/reqCancel"] = FriendCancel;
			m_kPaths["friend/recommend"] = Recommend;
			m_kPaths["friend/getGateRooms"] = GateRooms;
			m_kPaths["giift/gets"] = r => Badges(r.U, new JsonObject { ["gifts"] = Arr(S.LiveGifts(r.U), g => GiftJson(r.U, g)) });
			m_kPaths["giift/reward"] = GiftReward;
			m_kPaths["board/add"] = BoardAdd;
			m_kPaths["board/gets"] = BoardGets;
			m_kPaths["board/getLast"] = r => new JsonObject { ["board"] = S.Board.Count == 0 ? null : S.PostJson(S.Board.Last()) };
			m_kPaths["board/deny"] = BoardDeny;
			m_kPaths["board/del"] = BoardDel;
			m_kPaths["play/findGateServer"] = FindGate;
		}

		JsonObject RewardOnce(Req r)
		{
			// id 1: the tutorial's first clear
			int id = r.Int("id");
			if (id != 1) throw new Fail(1);
			if (!r.U.OnceRewards.Add(id)) throw new Fail(2);
			r.U.Gold += 300;
			return new JsonObject { ["userGold"] = r.U.Gold };
		}

		int RefreshMinutes(string file, int cnt)
		{
			// as ExpTable.GetRewardTime: the last row whose cnt is at or below the count, else 0
			return Csv.I(C.Rows(file).LastOrDefault(x => Csv.I(x, "cnt") <= cnt), "refreshMinute", 0);
		}

		JsonObject RewardTime(Req r)
		{
			User u = r.U;
			if (Store.Now() - u.TimeRewardTime < RefreshMinutes("time_reward_cnt.csv", u.TimeRewardCnt) * 60) throw new Fail(1);
			int gold = 100 + 50 * Math.Min(u.TimeRewardCnt, 8);
			u.Gold += gold;
			u.TimeRewardTime = Store.Now();
			u.TimeRewardCnt++;
			return Badges(u, new JsonObject { ["rewardGold"] = gold });
		}

		JsonObject RewardAd(Req r)
		{
			User u = r.U;
			if (Store.Now() - u.AdRewardTime < C.Const("AD_REWARD_TERM_SECONDS", 600)) throw new Fail(1);
			u.Gold += 100;
			u.AdPoint++;
			u.AdRewardTime = Store.Now();
			return Badges(u, new JsonObject { ["user"] = new JsonObject { ["gold"] = u.Gold, ["adPoint"] = u.AdPoint } });
		}

		JsonObject RewardTicket(Req r)
		{
			// isProc false asks how many tickets the box holds; isProc true (after the box, with or without an ad) gives them
			User u = r.U;
			if (Store.Now() - u.TicketRewardTime < RefreshMinutes("time_ladder_game_ticket_reward_cnt.csv", u.TicketRewardCnt) * 60) throw new Fail(1);
			int cnt = 1 + (r.Bool("isProc") && r.Bool("isAd") ? 1 : 0);
			if (r.Bool("isProc"))
			{
				u.Tickets += cnt;
				u.TicketRewardTime = Store.Now();
				u.TicketRewardCnt++;
			}
			return Badges(u, new JsonObject { ["rewardCnt"] = cnt });
		}

		JsonObject Coupon(Req r)
		{
			string code = (r.Str("coupon") ?? "").Trim().ToUpperInvariant();
			int[] c;
			if (!Store.CouponList.TryGetValue(code, out c)) throw new Fail(1);
			if (Store.Now() < S.Start + c[0]) throw new Fail(2);
			if (Store.Now() > S.Start + c[1]) throw new Fail(3);
			if (!r.U.Coupons.Add(code)) throw new Fail(4);
			if (c[2] == 10) S.AddGift(r.U, c[2], c[3], c[4], "Coupon", null);
			return Badges(r.U, new JsonObject { ["reward"] = S.Grant(r.U, c[2], c[3], c[4]) });
		}

		// ---- event quest pack (one pack, open for the server's run) ----
		int[] QuestState(User u, int sub)
		{
			int[] q;
			string key = Store.QuestPack + "." + sub;
			if (!u.QuestProgress.TryGetValue(key, out q)) u.QuestProgress[key] = q = new int[2];
			return q;
		}

		public void QuestCount(User u, bool win)
		{
			foreach (int[] q in Store.EventQuests)
				if (q[1] == 1 || (q[1] == 2 && win)) QuestState(u, q[0])[0]++;
		}

		JsonObject QuestPackJson(User u)
		{
			var quests = new JsonObject();
			foreach (int[] q in Store.EventQuests)
				quests[q[0].ToString()] = new JsonObject
				{
					["packId"] = Store.QuestPack, ["subId"] = q[0], ["characterCsvId"] = u.MountChar, ["conType"] = q[1], ["conRef"] = 0,
					["conCnt"] = q[2], ["rewardType"] = q[3], ["rewardRefId"] = q[4], ["rewardRef"] = q[5]
				};
			return new JsonObject
			{
				["id"] = Store.QuestPack, ["startDate"] = S.Start - 86400, ["endDate"] = S.Start + 30 * 86400, ["quests"] = quests,
				["questProgresses"] = QuestProgressJson(u)
			};
		}

		JsonArray QuestProgressJson(User u)
		{
			return Arr(Store.EventQuests, q => new JsonObject { ["subId"] = q[0], ["progress"] = Math.Min(QuestState(u, q[0])[0], q[2]), ["isReward"] = QuestState(u, q[0])[1] != 0 });
		}

		JsonObject GetQuestPack(Req r)
		{
			if (r.Int("id") != Store.QuestPack || Store.Now() > S.Start + 30 * 86400) throw new Fail(1);
			return new JsonObject { ["quests"] = QuestProgressJson(r.U) };
		}

		JsonObject RewardQuestPack(Req r)
		{
			if (r.Int("id") != Store.QuestPack || Store.Now() > S.Start + 30 * 86400) throw new Fail(1);
			int[] q = Store.EventQuests.FirstOrDefault(x => x[0] == r.Int("subId"));
			if (q == null || QuestState(r.U, q[0])[0] < q[2]) throw new Fail(2);
			if (QuestState(r.U, q[0])[1] != 0) throw new Fail(3);
			QuestState(r.U, q[0])[1] = 1;
			S.Grant(r.U, q[3], q[4], q[5]);
			return new JsonObject();
		}

		JsonObject Dailies(Req r)
		{
			var srls = (r["srls"] as JsonArray ?? new JsonArray()).Select(n => int.Parse(n.ToString())).Where(s => s == Store.DailySrl).Distinct();
			return new JsonObject
			{
				["eventDailies"] = Arr(srls, s => new JsonObject
				{
					["eventSrl"] = s,
					["days"] = Arr(Enumerable.Range(0, Store.DailyRewards.Length), i => new JsonObject
					{
						["day"] = i + 1, ["rewardType"] = Store.DailyRewards[i][0], ["rewardRefId"] = Store.DailyRewards[i][1], ["rewardRef"] = Store.DailyRewards[i][2]
					})
				})
			};
		}

		// ---- friends ----
		JsonObject FriendReq(Req r)
		{
			User me = r.U, t = r.Has("userSrl") ? S.BySrl(r.Int("userSrl")) : S.ByName(r.Str("userName") ?? "");
			if (t == null) throw new Fail(1);
			if (t == me) throw new Fail(7);
			List<int> mine = S.FriendsOf(me);
			if (mine.Contains(t.Srl)) throw new Fail(5);
			if (S.Requests.Any(q => q[0] == me.Srl && q[1] == t.Srl)) throw new Fail(6);
			if (!t.FriendRequested) throw new Fail(2);
			if (mine.Count >= me.MaxFriendCnt) throw new Fail(3);
			if (S.FriendsOf(t).Count >= t.MaxFriendCnt) throw new Fail(4);
			var reply = new JsonObject { ["friendUser"] = S.FriendUser(t) };
			int[] back = S.Requests.FirstOrDefault(q => q[0] == t.Srl && q[1] == me.Srl);
			if (back != null)
			{
				// the other player had asked already: both become friends at once
				S.Requests.Remove(back);
				int srl = S.NextSrl++;
				S.Friendships.Add(new[] { srl, me.Srl, t.Srl });
				reply["directAddFriendSrl"] = srl;
			}
			else S.Requests.Add(new[] { me.Srl, t.Srl });
			return reply;
		}

		JsonObject FriendGets(Req r)
		{
			User me = r.U;
			var friends = S.Friendships.Where(f => f[1] == me.Srl || f[2] == me.Srl).ToList();
			return Badges(me, new JsonObject
			{
				["friends"] = Arr(friends, f =>
				{
					User o = S.Users.First(x => x.Srl == (f[1] == me.Srl ? f[2] : f[1]));
					return new JsonObject { ["srl"] = f[0], ["friendUserSrl"] = o.Srl, ["user"] = S.FriendUser(o), ["isDelete"] = o.Withdrawn };
				}),
				["friendRequesteds"] = Arr(S.Requests.Where(q => q[1] == me.Srl), q => new JsonObject { ["friendUserSrl"] = q[0], ["user"] = S.FriendUser(S.Users.First(x => x.Srl == q[0])) }),
				["friendRequests"] = Arr(S.Requests.Where(q => q[0] == me.Srl), q => new JsonObject { ["friendUserSrl"] = q[1], ["user"] = S.FriendUser(S.Users.First(x => x.Srl == q[1])) })
			});
		}

		JsonObject FriendDel(Req r)
		{
			int n = S.Friendships.RemoveAll(f => f[0] == r.Int("srl") && (f[1] == r.U.Srl || f[2] == r.U.Srl));
			if (n == 0) throw new Fail(1);
			return new JsonObject();
		}

		JsonObject FriendAccept(Req r)
		{
			User me = r.U, t = S.BySrl(r.Int("userSrl"));
			if (t == me) throw new Fail(1);
			int[] q = t == null ? null : S.Requests.FirstOrDefault(x => x[0] == t.Srl && x[1] == me.Srl);
			if (q == null) { S.Requests.RemoveAll(x => x[0] == r.Int("userSrl") && x[1] == me.Srl); throw new Fail(2); }
			if (S.FriendsOf(me).Contains(t.Srl)) { S.Requests.Remove(q); throw new Fail(5); }
			if (S.FriendsOf(me).Count >= me.MaxFriendCnt) throw new Fail(3);
			if (S.FriendsOf(t).Count >= t.MaxFriendCnt) throw new Fail(4);
			S.Requests.Remove(q);
			S.Requests.RemoveAll(x => x[0] == me.Srl && x[1] == t.Srl);
			S.Friendships.Add(new[] { S.NextSrl++, t.Srl, me.Srl });
			return Badges(me, new JsonObject());
		}

		JsonObject FriendCancel(Req r)
		{
			// one path cancels a sent request and refuses a received one
			int other = r.Int("userSrl");
			S.Requests.RemoveAll(q => (q[0] == r.U.Srl && q[1] == other) || (q[0] == other && q[1] == r.U.Srl));
			return Badges(r.U, new JsonObject());
		}

		JsonObject Recommend(Req r)
		{
			string code = (r.Str("userCode") ?? "").Trim().ToUpperInvariant();
			User owner = S.Users.FirstOrDefault(u => !u.Withdrawn && u.Code == code);
			if (owner == null || owner == r.U) throw new Fail(1);
			if (r.U.UsedRecommend || S.Users.Any(u => u.UsedRecommend && u.DeviceId != null && u.DeviceId == r.U.DeviceId)) throw new Fail(2);
			r.U.UsedRecommend = true;
			S.AddGift(r.U, 1, 1, C.Const("RECOMMEND_REWARD_REF", 500), "Recommend code", owner);
			owner.RecommendedCnt++;
			foreach (var row in C.Rows("recommended.csv").Where(x => Csv.I(x, "cnt") == owner.RecommendedCnt))
				S.AddGift(owner, Csv.I(row, "rewardType"), Csv.I(row, "rewardRefId"), Csv.I(row, "rewardRef"), "Recommended x" + owner.RecommendedCnt, r.U);
			return new JsonObject();
		}

		JsonObject GateRooms(Req r)
		{
			List<int> friends = S.FriendsOf(r.U);
			var rooms = S.Gate.RoomList().Where(x => friends.Contains(x.Key) && S.BySrl(x.Key) != null && S.BySrl(x.Key).NoticeGateRoom).ToList();
			var o = new JsonObject
			{
				["gateRooms"] = Arr(rooms, x =>
				{
					User f = S.BySrl(x.Key);
					return new JsonObject { ["name"] = x.Value, ["user"] = new JsonObject { ["srl"] = f.Srl, ["name"] = f.Name, ["bestBadge"] = Badge(f.BestRankPoint()), ["countryCode"] = f.CountryCode } };
				})
			};
			if (r.Bool("isReferFriends"))
				o["referFriends"] = Arr(S.Users.Where(u => u != r.U && !u.Withdrawn && !friends.Contains(u.Srl) && u.FriendRequested).OrderByDescending(u => u.LastAct).Take(5), u => new JsonObject
				{
					["srl"] = u.Srl, ["name"] = u.Name, ["countryCode"] = u.CountryCode, ["mountCharacterCsvId"] = u.MountChar, ["rankPoint"] = u.BestRankPoint()
				});
			return Badges(r.U, o);
		}

		// the badge (grade) of a rank point, as ExpTable.GetGradeByRankPoint reads user_grade.csv
		int Badge(int rankPoint)
		{
			var rows = C.Rows("user_grade.csv");
			return Csv.I(rows.FirstOrDefault(x => rankPoint < Csv.I(x, "maxRankPoint")) ?? rows.Last(), "id") - 1;
		}

		JsonObject FindGate(Req r)
		{
			string room = r.Str("roomName");
			if (room != null && (room.Length < 1 || room.Length > 20)) throw new Fail(2);
			return Badges(r.U, new JsonObject { ["gateServer"] = "127.0.0.1:" + S.GatePort });
		}

		// ---- gifts ----
		JsonObject GiftJson(User u, Gift g)
		{
			return new JsonObject
			{
				["srl"] = g.Srl, ["userSrl"] = u.Srl, ["sendUserSrl"] = g.SendUserSrl, ["memo"] = g.Memo, ["rewardType"] = g.Type, ["rewardRefId"] = g.RefId,
				["rewardRef"] = g.Ref, ["expireDate"] = g.RegDate + 30 * 86400, ["regdate"] = g.RegDate, ["sendUserName"] = g.SendUserName
			};
		}

		JsonObject GiftReward(Req r)
		{
			Gift g = S.LiveGifts(r.U).FirstOrDefault(x => x.Srl == r.Int("srl"));
			if (g == null) throw new Fail(1);
			JsonObject reward;
			if (g.Type == 10)
			{
				// soul gem choice: {"<charCsvId>": count}, MAX_SOULGEM_SELECT_COUNT in all as the client picks them
				var args = r["rewardArgs"] as JsonObject;
				if (args == null) throw new Fail(2);
				var pick = args.Select(a => new KeyValuePair<int, int>(int.Parse(a.Key), int.Parse(a.Value.ToString()))).ToList();
				if (pick.Sum(p => p.Value) != C.Const("MAX_SOULGEM_SELECT_COUNT", 5) || pick.Any(p => !r.U.Chars.ContainsKey(p.Key))) throw new Fail(3);
				foreach (var p in pick) for (int i = 0; i < p.Value; i++) S.AddSoul(r.U, p.Key);
				reward = new JsonObject { ["type"] = 10, ["refId"] = g.RefId, ["ref"] = g.Ref };
			}
			else reward = S.Grant(r.U, g.Type, g.RefId, g.Ref);
			r.U.Gifts.Remove(g);
			return Badges(r.U, new JsonObject { ["reward"] = reward });
		}

		// ---- message board ----
		JsonObject BoardAdd(Req r)
		{
			string memo = r.Str("memo") ?? "";
			int cost = C.Const("BOARD_WRITE_GOLD", 100);
			if (memo.Trim().Length < 1 || memo.Length > 100) throw new Fail(1);
			if (r.U.BoardDenyExpire >= Store.Now() || r.U.Gold < cost) throw new Fail(2);
			r.U.Gold -= cost;
			var p = new Post { Srl = S.NextSrl++, UserSrl = r.U.Srl, Memo = memo, RegDate = Store.Now() };
			S.Board.Add(p);
			// the client appends these as they are: the posts after its newest one (focusSrl), or only the new one
			var posts = r.Has("focusSrl") ? S.Board.Where(x => x.Srl > r.Int("focusSrl")).ToList() : new List<Post> { p };
			return new JsonObject { ["boards"] = Arr(posts.AsEnumerable().Reverse(), S.PostJson), ["userGold"] = r.U.Gold };
		}

		JsonObject BoardGets(Req r)
		{
			var older = S.Board.Where(x => !r.Has("focusSrl") || x.Srl < r.Int("focusSrl")).Reverse().ToList();
			return new JsonObject { ["boards"] = Arr(older.Take(20), S.PostJson), ["isNext"] = older.Count > 20 };
		}

		JsonObject BoardDeny(Req r)
		{
			Post p = S.Board.FirstOrDefault(x => x.Srl == r.Int("srl"));
			if (p == null) throw new Fail(1);
			if (p.IsDeny) throw new Fail(2);
			p.IsDeny = true;
			User w = S.Users.FirstOrDefault(x => x.Srl == p.UserSrl);
			// three reported posts keep the writer off the board for a day
			if (w != null && ++w.DenyCnt % 3 == 0) w.BoardDenyExpire = Store.Now() + 86400;
			return new JsonObject();
		}

		JsonObject BoardDel(Req r)
		{
			if (S.Board.RemoveAll(x => x.Srl == r.Int("srl") && x.UserSrl == r.U.Srl) == 0) throw new Fail(1);
			return new JsonObject();
		}
	}
}
