// Stand-in for the game's servers: the web API over HTTP, its envelope, and the account paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>A per-endpoint failType (1..79) or a global code (80..99, with message).</summary>
	public class Fail : Exception
	{
		public int Code;
		public JsonObject Reply;
		public Fail(int code, JsonObject data = null, string message = null) : base(message ?? ("fail " + code)) { Code = code; Reply = data ?? new JsonObject(); }
	}

	public class Req
	{
		public JsonObject P;
		public User U;
		public JsonNode this[string k] { get { JsonNode n; return P.TryGetPropertyValue(k, out n) ? n : null; } }
		public bool Has(string k) { return this[k] != null; }
		public string Str(string k) { JsonNode n = this[k]; return n == null ? null : n.ToString(); }
		public int Int(string k, int def = 0) { double d; string s = Str(k); return s != null && double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (int)d : def; }
		public bool Bool(string k) { string s = Str(k); return s != null && (s.Equals("true", StringComparison.OrdinalIgnoreCase) || s == "1"); }
	}

	public partial class WebApi
	{
		readonly Store S;
		readonly Csv C;
		readonly HttpListener m_kListener = new HttpListener();
		readonly Dictionary<string, Func<Req, JsonObject>> m_kPaths = new Dictionary<string, Func<Req, JsonObject>>();
		static readonly HashSet<string> NoTicket = new HashSet<string> { "prepare", "update/csvPack", "regist", "login", "loginTransfer", "nation", "notice/get" };
		static readonly byte[] NoticePng = Png.Make(64, 32, 40, 120, 200);

		public WebApi(Store s)
		{
			S = s;
			C = s.Csv;
			m_kPaths["prepare"] = Prepare;
			m_kPaths["regist"] = Regist;
			m_kPaths["login"] = Login;
			m_kPaths["loginTransfer"] = LoginTransfer;
			m_kPaths["nation"] = r => new JsonObject { ["status"] = r.U != null && r.U.CountryCode != null ? "success" : "fail", ["countryCode"] = r.U == null ? null : r.U.CountryCode };
			m_kPaths["lobby/setCountryCode"] = r => { r.U.CountryCode = r.Str("countryCode"); return new JsonObject(); };
			m_kPaths["user/changeName"] = ChangeName;
			m_kPaths["user/update"] = UserUpdate;
			m_kPaths["user/dropout"] = r => { r.U.Withdrawn = true; r.U.Ticket = null; return new JsonObject(); };
			m_kPaths["user/get"] = UserGet;
			m_kPaths["user/auth"] = UserAuth;
			m_kPaths["user/upgradeMaxFriendCnt"] = UpgradeMaxFriend;
			AddLobby();
			AddPlay();
			AddSeason();
		}

		public void Start()
		{
			m_kListener.Prefixes.Add("http://127.0.0.1:" + S.WebPort + "/");
			m_kListener.Prefixes.Add("http://localhost:" + S.WebPort + "/");
			m_kListener.Start();
			new Thread(() =>
			{
				while (m_kListener.IsListening)
				{
					HttpListenerContext ctx;
					try { ctx = m_kListener.GetContext(); } catch { return; }
					ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
				}
			}) { IsBackground = true }.Start();
		}

		void Serve(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath.Trim('/');
			try
			{
				if (ctx.Request.HttpMethod == "GET")
				{
					byte[] bytes = path == "CsvFiles.zip" ? C.Zip : path.StartsWith("notice/") && path.EndsWith(".png") ? NoticePng : null;
					Console.WriteLine("GET " + path + " " + (bytes == null ? 404 : 200));
					ctx.Response.StatusCode = bytes == null ? 404 : 200;
					ctx.Response.ContentType = path.EndsWith(".zip") ? "application/zip" : "image/png";
					if (bytes != null) ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
					ctx.Response.Close();
					return;
				}
				string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
				JsonObject reply = Handle(path, body, ctx.Request.Headers["ticket"]);
				byte[] outBytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
				ctx.Response.ContentType = "application/json; charset=utf-8";
				ctx.Response.OutputStream.Write(outBytes, 0, outBytes.Length);
				ctx.Response.Close();
			}
			catch (Exception e)
			{
				Console.WriteLine(path + " server error: " + e.Message);
				try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch { }
			}
		}

		/// <summary>One request: {"errorCode":0,"data":{...}} or a failure in the same envelope.</summary>
		public JsonObject Handle(string path, string body, string ticket)
		{
			var r = new Req();
			int code = 0;
			JsonObject data;
			string message = null;
			lock (S.Lock)
			{
				try
				{
					Func<Req, JsonObject> f;
					if (!m_kPaths.TryGetValue(path, out f)) throw new Fail(82, null, "unknown request " + path);
					try { r.P = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body).AsObject(); }
					catch (Exception) { throw new Fail(80, null, "bad request body"); }
					r.U = S.ByTicket(ticket);
					if (r.U == null && !NoTicket.Contains(path)) throw new Fail(92, null, "session expired, please log in again");
					if (r.U != null) r.U.LastAct = Store.Now();
					S.CloseSeason();
					data = f(r);
				}
				catch (Fail e)
				{
					code = e.Code;
					data = e.Reply;
					if (code >= 80) message = e.Message;
				}
				catch (Exception e)
				{
					Console.WriteLine(path + " server error: " + e);
					code = 80;
					data = new JsonObject();
					message = "server error";
				}
			}
			Console.WriteLine(path + " " + code + (r.U != null ? " user " + r.U.Srl : "") + (message != null ? " " + message : ""));
			var reply = new JsonObject { ["errorCode"] = code, ["data"] = data };
			if (message != null) reply["message"] = message;
			return reply;
		}

		static JsonArray Arr<T>(IEnumerable<T> items, Func<T, JsonNode> f) { return new JsonArray(items.Select(f).ToArray()); }
		static JsonArray Ints(IEnumerable<int> items) { return Arr(items, i => (JsonNode)i); }

		// ---- account ----

		JsonObject Prepare(Req r)
		{
			if (r.Str("clientCsvPackVer") == C.Version) return new JsonObject { ["resourceUpdate"] = null };
			return new JsonObject { ["resourceUpdate"] = new JsonObject { ["url"] = "http://127.0.0.1:" + S.WebPort + "/CsvFiles.zip", ["clientCsvPackVer"] = C.Version } };
		}

		bool Channel(Req r, out int type, out string id)
		{
			type = 0; id = null;
			JsonArray ch = r["channel"] as JsonArray;
			if (ch == null || ch.Count < 2 || ch[1] == null) return false;
			type = int.Parse(ch[0].ToString());
			id = ch[1].ToString();
			return type >= 0 && type <= 4 && id.Length > 0;
		}

		/// <summary>failType for a name: 3 length, 4 prohibited word, 5 taken (0 = fine).</summary>
		int NameCheck(string name, User self)
		{
			if (name.Length < 2 || name.Length > 12) return 3;
			if (C.Rows("prohibited_words.csv").Any(w => w.ContainsKey("prohibitWord") && w["prohibitWord"].Length > 0 && name.IndexOf(w["prohibitWord"], StringComparison.OrdinalIgnoreCase) >= 0)) return 4;
			User other = S.ByName(name);
			return other != null && other != self ? 5 : 0;
		}

		JsonObject Regist(Req r)
		{
			int type = 0; string id = null;
			if (r.Has("channel") && !Channel(r, out type, out id)) throw new Fail(1);
			if (id != null && S.ByChannel(type, id) != null) throw new Fail(2);
			string name = r.Str("name");
			if (name != null)
			{
				int bad = NameCheck(name, null);
				if (bad != 0) throw new Fail(bad);
			}
			User u = S.NewUser(name, type, id, r.Str("deviceId"));
			Console.WriteLine("new user " + u.Srl + " " + u.Name + " channel " + u.ChannelType + ":" + u.ChannelRefId);
			return LoginData(u);
		}

		JsonObject Login(Req r)
		{
			int type; string id;
			if (!Channel(r, out type, out id)) throw new Fail(1);
			User u = S.ByChannel(type, id);
			if (u == null)
			{
				if (S.Users.Any(x => x.Withdrawn && x.ChannelType == type && x.ChannelRefId == id)) throw new Fail(4);
				string dev = r.Str("deviceId");
				throw new Fail(2, new JsonObject { ["sameDeviceUsers"] = Arr(S.Users.Where(x => !x.Withdrawn && dev != null && x.DeviceId == dev), x => new JsonObject
				{
					["srl"] = x.Srl, ["gold"] = x.Gold, ["leaguePoint"] = x.LeaguePoint, ["characterCnt"] = x.Chars.Count, ["name"] = x.Name, ["rankPoint"] = x.BestRankPoint()
				}) });
			}
			u.DeviceId = r.Str("deviceId") ?? u.DeviceId;
			return LoginData(u);
		}

		JsonObject LoginTransfer(Req r)
		{
			int type; string id;
			if (!Channel(r, out type, out id)) throw new Fail(1);
			User u = S.BySrl(r.Int("srl"));
			if (u == null || u.DeviceId != r.Str("deviceId")) throw new Fail(2);
			if (S.ByChannel(type, id) != null || u.ChannelType != 0) throw new Fail(3);
			u.ChannelType = type;
			u.ChannelRefId = id;
			return LoginData(u);
		}

		JsonObject LoginData(User u)
		{
			int now = Store.Now(), today = now / 86400;
			u.Ticket = Guid.NewGuid().ToString("N");
			// daily attendance: the first login of a day moves the event on and puts the day's reward in the gift box
			int[] d;
			if (!u.Dailies.TryGetValue(Store.DailySrl, out d)) u.Dailies[Store.DailySrl] = d = new int[] { 0, -1 };
			if (d[1] < today && d[0] < Store.DailyRewards.Length)
			{
				int[] rw = Store.DailyRewards[d[0]];
				d[0]++; d[1] = today;
				S.AddGift(u, rw[0], rw[1], rw[2], "Daily " + d[0], null);
				u.DailyShow = true;
			}
			bool broken = !u.GameEnded && u.GameLadderId != 0;
			if (broken) u.GameEnded = true;
			Post last = S.Board.LastOrDefault();
			var user = new JsonObject
			{
				["srl"] = u.Srl, ["name"] = u.Name, ["isNaming"] = u.IsNaming, ["gold"] = u.Gold, ["leaguePoint"] = u.LeaguePoint,
				["channelType"] = u.ChannelType, ["channelRefId"] = u.ChannelRefId, ["petPoint"] = u.PetPoint, ["adPoint"] = u.AdPoint,
				["ladderGameTicketCnt"] = u.Tickets, ["dailyCharacterGachaTicketExpireDate"] = u.DailyCharGachaExpire == 0 ? null : (JsonNode)u.DailyCharGachaExpire,
				["code"] = u.Code, ["recommendedCnt"] = u.RecommendedCnt, ["profile"] = u.Profile, ["isBlockAd"] = u.BlockAd,
				["isFriendRequested"] = u.FriendRequested, ["isNoticeGateRoom"] = u.NoticeGateRoom, ["maxFriendCnt"] = u.MaxFriendCnt,
				["countryCode"] = u.CountryCode, ["timeRewardTime"] = u.TimeRewardTime, ["timeRewardCnt"] = u.TimeRewardCnt,
				["timeLadderGameTicketRewardTime"] = u.TicketRewardTime, ["timeLadderGameTicketRewardCnt"] = u.TicketRewardCnt,
				["adRewardTime"] = u.AdRewardTime, ["characterGachaCnt"] = u.CharGachaCnt, ["boardDenyExpireDate"] = u.BoardDenyExpire == 0 ? null : (JsonNode)u.BoardDenyExpire,
				["mountCharacterCsvId"] = u.MountChar, ["mountPetCsvId"] = u.MountPet, ["characterGachaTicketCnt"] = u.CharTickets, ["petGachaTicketCnt"] = u.PetTickets
			};
			return Badges(u, new JsonObject
			{
				["time"] = now, ["ticket"] = u.Ticket, ["user"] = user, ["isBreakLadderGame"] = broken, ["championLeaguePrevSeasonRank"] = S.PrevSeasonRank(u),
				["friendUserSrls"] = Ints(S.FriendsOf(u)),
				["userHistories"] = Arr(Enumerable.Range(0, 3), m => History(u, m)),
				["characters"] = Arr(u.Chars, c => new JsonObject
				{
					["characterCsvId"] = c.Key, ["soulgemCnt"] = c.Value.Soul, ["maxSkillCnt"] = c.Value.MaxSkill,
					["skill1CsvId"] = c.Value.Skills[0], ["skill2CsvId"] = c.Value.Skills[1], ["skill3CsvId"] = c.Value.Skills[2]
				}),
				["eventIngameQuestPacks"] = new JsonArray(QuestPackJson(u)),
				["emoticonCsvIds"] = Ints(u.Emoticons),
				["notices"] = new JsonArray(new JsonObject { ["file"] = "http://127.0.0.1:" + S.WebPort + "/notice/welcome.png", ["link"] = null }),
				["pets"] = Arr(u.Pets, p => new JsonObject { ["petCsvId"] = p.Key, ["level"] = p.Value }),
				["lastBoard"] = last == null ? null : S.PostJson(last),
				["marketAds"] = Arr(u.MarketAds, m => new JsonObject { ["marketCsvId"] = m.Key, ["cnt"] = m.Value[0], ["regdate"] = m.Value[1] }),
				["championLeague"] = S.ChampionLeague()
			});
		}

		static JsonObject History(User u, int mode)
		{
			int[] h = u.Hist[mode];
			return new JsonObject
			{
				["mode"] = mode, ["rankPoint"] = h[0], ["bestRankPoint"] = h[1], ["killCnt"] = h[2], ["victoryCnt"] = h[3],
				["loseCnt"] = h[4], ["perfectCnt"] = h[5], ["attackPoint"] = h[6]
			};
		}

		/// <summary>The lobby badges and events (the login reply and the lobby's replies carry them).</summary>
		JsonObject Badges(User u, JsonObject o)
		{
			int now = Store.Now();
			int[] d;
			u.Dailies.TryGetValue(Store.DailySrl, out d);
			o["giftCnt"] = S.LiveGifts(u).Count;
			o["friendRequestedCnt"] = S.Requests.Count(q => q[1] == u.Srl);
			o["events"] = new JsonArray(
				new JsonObject
				{
					["type"] = 1, ["srl"] = Store.GoldBuffSrl, ["name"] = "Gold bonus", ["startDate"] = S.Start - 86400, ["endDate"] = S.Start + 30 * 86400,
					["ref"] = new JsonObject { ["type"] = 2, ["rate"] = Store.GoldBuffRate }
				},
				new JsonObject
				{
					["type"] = 2, ["srl"] = Store.DailySrl, ["happenType"] = 1, ["name"] = "Attendance", ["startDate"] = S.Start - 86400, ["endDate"] = S.Start + 30 * 86400,
					["ref"] = new JsonObject { ["progressDay"] = d == null ? 0 : d[0], ["isProc"] = u.DailyShow }
				});
			u.DailyShow = false;
			return o;
		}

		JsonObject ChangeName(Req r)
		{
			// FAIL_TYPE: 1 NICKNAME_DUPLICATION, 2 NICKNAME_LENGTH_LIMIT, 3 NICKNAME_NOT_ALLOW_STRING, 4 NICKNAME_EXIST, 5 NOT_ENOUGH_MONEY
			string name = r.Str("name") ?? "";
			if (name == r.U.Name) throw new Fail(1);
			int bad = NameCheck(name, r.U);
			if (bad != 0) throw new Fail(bad == 3 ? 2 : bad == 4 ? 3 : 4);
			int cost = r.U.IsNaming ? C.Const("NICK_CHANGE_GOLD", 500) : 0;
			if (r.U.Gold < cost) throw new Fail(5);
			r.U.Gold -= cost;
			r.U.Name = name;
			r.U.IsNaming = true;
			return new JsonObject();
		}

		JsonObject UserUpdate(Req r)
		{
			if (r.Has("isFriendRequested")) r.U.FriendRequested = r.Bool("isFriendRequested");
			if (r.Has("isNoticeGateRoom")) r.U.NoticeGateRoom = r.Bool("isNoticeGateRoom");
			if (r.Has("profile")) r.U.Profile = r.Str("profile");
			return new JsonObject();
		}

		JsonObject UserGet(Req r)
		{
			int type; string id;
			if (!Channel(r, out type, out id) || type == 0) throw new Fail(1);
			User f = S.ByChannel(type, id);
			if (f == null || f == r.U) throw new Fail(2);
			return new JsonObject
			{
				["findUser"] = new JsonObject { ["srl"] = f.Srl, ["name"] = f.Name, ["gold"] = f.Gold, ["leaguePoint"] = f.LeaguePoint, ["maxRankPoint"] = f.BestRankPoint(), ["characterCnt"] = f.Chars.Count }
			};
		}

		JsonObject UserAuth(Req r)
		{
			int type; string id;
			if (!Channel(r, out type, out id) || type == 0) throw new Fail(1);
			if (r.U.ChannelType != 0) throw new Fail(2);
			User old = S.ByChannel(type, id);
			if (old != null) { old.ChannelType = 0; old.ChannelRefId = "guest-" + Guid.NewGuid().ToString("N").Substring(0, 16); }
			r.U.ChannelType = type;
			r.U.ChannelRefId = id;
			return new JsonObject { ["channel"] = new JsonObject { ["type"] = type, ["refId"] = id } };
		}

		JsonObject UpgradeMaxFriend(Req r)
		{
			var tier = C.Rows("max_friend_cnt.csv").OrderBy(t => Csv.I(t, "maxFriendCnt")).FirstOrDefault(t => Csv.I(t, "maxFriendCnt") > r.U.MaxFriendCnt);
			if (tier == null || r.U.Gold < Csv.I(tier, "gold")) throw new Fail(1);
			r.U.Gold -= Csv.I(tier, "gold");
			r.U.MaxFriendCnt = Csv.I(tier, "maxFriendCnt");
			return new JsonObject { ["gold"] = r.U.Gold, ["maxFriendCnt"] = r.U.MaxFriendCnt };
		}
	}
}
