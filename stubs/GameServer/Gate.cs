// Stand-in for the game's servers: the gate server (matchmaking and rooms), as GateServer.cs speaks to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public class Gate
	{
		class GUser
		{
			public Conn C;
			public int Srl, Mode;
			public string Ver;
			public bool Team;
			public JsonObject Hash = new JsonObject(), Hope;
			public Room Room;
			public DateTime Since;
		}

		class Room
		{
			public string Name, Ver;
			public int Master;
			public JsonObject Hash;
			public bool Matched;
			public List<GUser> Users = new List<GUser>();
		}

		const int QuickWaitSeconds = 4, MaxUsers = 4;
		readonly object L = new object();
		readonly List<GUser> m_kWaiting = new List<GUser>();
		readonly Dictionary<string, Room> m_kRooms = new Dictionary<string, Room>();
		readonly Relay m_pRelay;
		readonly Random m_kRand = new Random();
		int m_iGameSrl = 1;
		public int Port;

		public Gate(Relay relay) { m_pRelay = relay; }

		public void Start(int port)
		{
			Port = Conn.Listen(port, Serve);
			new Thread(() => { while (true) { Thread.Sleep(250); lock (L) QuickTick(); } }) { IsBackground = true }.Start();
		}

		/// <summary>(member srl, room name) of every room still gathering players, for friend/getGateRooms.</summary>
		public List<KeyValuePair<int, string>> RoomList()
		{
			lock (L) return m_kRooms.Values.Where(r => !r.Matched).SelectMany(r => r.Users.Select(u => new KeyValuePair<int, string>(u.Srl, r.Name))).ToList();
		}

		void Serve(Conn c)
		{
			var u = new GUser { C = c };
			try { c.Pump(L, "gate", (cmd, data) => Handle(u, cmd, data)); }
			finally { lock (L) Leave(u); }
		}

		static JsonObject Json(byte[] data) { return JsonNode.Parse(Encoding.UTF8.GetString(data)).AsObject(); }

		void Others(GUser u, int cmd, byte[] data)
		{
			if (u.Room != null) foreach (GUser o in u.Room.Users) if (o != u) o.C.Send(cmd, data);
		}

		void Handle(GUser u, int cmd, byte[] data)
		{
			switch (cmd)
			{
				case 1: break;                    // HEARTBEAT
				case 2: u.C.Send(101, null); break; // PING
				case 3: Others(u, 301, data); break; // BC: chat, kick and masterKick go to the rest of the room
				case 4:
				{
					JsonObject set = Json(data);
					foreach (var kv in set.ToList()) u.Hash[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
					u.C.Send(105, null);
					Others(u, 305, Encoding.UTF8.GetBytes(new JsonObject { ["srl"] = u.Srl, ["hash"] = set.DeepClone() }.ToJsonString()));
					break;
				}
				case 5:
					u.C.Send(104, null);
					Others(u, 304, Encoding.UTF8.GetBytes(new JsonObject { ["srl"] = u.Srl }.ToJsonString()));
					break;
				case 6:
				{
					if (u.Room == null || u.Room.Master != u.Srl) { u.C.Send(202, null); break; }
					JsonObject set = Json(data);
					foreach (var kv in set.ToList()) u.Room.Hash[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
					u.C.Send(103, null);
					Others(u, 303, Encoding.UTF8.GetBytes(new JsonObject { ["hash"] = set.DeepClone() }.ToJsonString()));
					break;
				}
				case 7: u.C.Send(102, null); Others(u, 302, Encoding.UTF8.GetBytes("{}")); break;
				case 8: QuickMatch(u, Json(data)); break;
				case 9: RoomJoin(u, Json(data)); break;
				case 10: RoomMatch(u, Json(data)); break;
			}
		}

		void QuickMatch(GUser u, JsonObject p)
		{
			u.Srl = (int)p["userSrl"];
			u.Ver = (string)p["ver"];
			u.Mode = (int)p["mode"];
			u.Team = p["isTeam"] != null && (bool)p["isTeam"];
			u.Hope = p["hopeRoomHash"] as JsonObject ?? new JsonObject();
			u.Since = DateTime.UtcNow;
			Console.WriteLine("gate: quick match " + u.Srl + " mode " + u.Mode + (p["isSoloMatch"] != null && (bool)p["isSoloMatch"] ? " solo" : ""));
			if (p["isSoloMatch"] != null && (bool)p["isSoloMatch"]) Match(new List<GUser> { u }, null, "RANDOM", u.Srl);
			else
			{
				m_kWaiting.RemoveAll(w => w.Srl == u.Srl);
				m_kWaiting.Add(u);
			}
		}

		/// <summary>Waiting players of one mode and version play together: four at once, or whoever waited long enough.</summary>
		void QuickTick()
		{
			foreach (var group in m_kWaiting.GroupBy(w => w.Mode + "/" + w.Ver).ToList())
			{
				var list = group.OrderBy(w => w.Since).ToList();
				while (list.Count >= MaxUsers) { Match(list.Take(MaxUsers).ToList(), null, "RANDOM", list[0].Srl); list = list.Skip(MaxUsers).ToList(); }
				if (list.Count > 0 && (DateTime.UtcNow - list[0].Since).TotalSeconds >= QuickWaitSeconds) Match(list, null, "RANDOM", list[0].Srl);
			}
		}

		void RoomJoin(GUser u, JsonObject p)
		{
			u.Srl = (int)p["userSrl"];
			u.Ver = (string)p["ver"];
			u.Hash = p["userHash"] as JsonObject ?? new JsonObject();
			string name = (string)p["roomName"] ?? "";
			Room room;
			// a player coming back on a new socket replaces the old one
			GUser stale = m_kRooms.TryGetValue(name, out room) ? room.Users.FirstOrDefault(x => x.Srl == u.Srl && x != u) : null;
			if (stale != null) Leave(stale);
			if (!m_kRooms.TryGetValue(name, out room))
			{
				var hope = p["hopeRoomHash"] as JsonObject ?? new JsonObject();
				room = new Room { Name = name, Ver = u.Ver, Master = u.Srl, Hash = (JsonObject)hope.DeepClone() };
				if (room.Hash["roomMap"] == null) room.Hash["roomMap"] = "RANDOM";
				if (room.Hash["mode"] == null) room.Hash["mode"] = 0;
				m_kRooms[name] = room;
			}
			else if (room.Matched || room.Users.Count >= MaxUsers) { u.C.Send(206, new byte[] { 2 }); return; }
			else if (room.Ver != u.Ver) { u.C.Send(206, new byte[] { 3 }); return; }
			room.Users.Add(u);
			u.Room = room;
			Console.WriteLine("gate: " + u.Srl + " joins room '" + name + "' (" + room.Users.Count + ")");
			u.C.SendJson(106, new JsonObject
			{
				["room"] = new JsonObject { ["name"] = room.Name, ["masterUserSrl"] = room.Master, ["hash"] = room.Hash.DeepClone() },
				["users"] = new JsonArray(room.Users.Select(x => (JsonNode)UserJson(x)).ToArray())
			});
			Others(u, 309, Encoding.UTF8.GetBytes(UserJson(u).ToJsonString()));
		}

		static JsonObject UserJson(GUser u) { return new JsonObject { ["srl"] = u.Srl, ["hash"] = u.Hash.DeepClone() }; }

		void RoomMatch(GUser u, JsonObject p)
		{
			Room room = u.Room;
			if (room == null || room.Master != u.Srl || room.Matched) { u.C.Send(207, null); return; }
			room.Matched = true;
			var where = p["where"] as JsonObject;
			string map = where != null && where["roomMap"] != null ? (string)where["roomMap"] : "RANDOM";
			if (p["mode"] != null) room.Hash["mode"] = (int)p["mode"];
			Match(room.Users.ToList(), p["teams"] as JsonArray, map, room.Master);
		}

		/// <summary>EVT_MATCH_START now, EVT_MATCH_END a second later; more than one player gets a relay game.</summary>
		void Match(List<GUser> users, JsonArray teams, string map, int master)
		{
			foreach (GUser w in users) m_kWaiting.Remove(w);
			GUser first = users[0];
			int mode = first.Room != null ? (int)first.Room.Hash["mode"] : first.Mode;
			if (teams == null)
			{
				teams = new JsonArray();
				if (first.Team && users.Count > 1)
					for (int t = 0; t < 2; t++) teams.Add(new JsonArray(users.Where((x, i) => i % 2 == t).Select(x => (JsonNode)x.Srl).ToArray()));
				else foreach (GUser x in users) teams.Add(new JsonArray(x.Srl));
			}
			string gameSrl = "G" + (m_iGameSrl++) + "-" + m_kRand.Next(100000, 999999);
			var srls = users.Select(x => x.Srl).ToList();
			if (users.Count > 1) m_pRelay.Register(gameSrl, srls);
			// the seed and start order the first player (or the room's creator) proposed in hopeRoomHash
			JsonObject hope = first.Room != null ? first.Room.Hash : first.Hope;
			JsonNode seq = hope["userSequence"] is JsonArray a && a.Count == 4 ? a.DeepClone() : new JsonArray(new List<int> { 0, 1, 2, 3 }.OrderBy(x => m_kRand.Next()).Select(x => (JsonNode)x).ToArray());
			JsonNode seed = hope["seed"] != null ? hope["seed"].DeepClone() : m_kRand.Next(9999999);
			var end = new JsonObject
			{
				["gameSrl"] = gameSrl,
				["relayServer"] = users.Count > 1 ? "127.0.0.1:" + m_pRelay.Port : null,
				["room"] = new JsonObject
				{
					["masterUserSrl"] = master, ["ver"] = first.Ver ?? "",
					["hash"] = new JsonObject { ["roomMap"] = map, ["mode"] = mode, ["seed"] = seed, ["userSequence"] = seq }
				},
				["teams"] = teams.DeepClone()
			};
			Console.WriteLine("gate: match " + gameSrl + " mode " + mode + " users " + string.Join(",", srls));
			foreach (GUser x in users) x.C.Send(306, null);
			byte[] endBytes = Encoding.UTF8.GetBytes(end.ToJsonString());
			Task.Delay(1000).ContinueWith(_ => { foreach (GUser x in users) x.C.Send(308, endBytes); });
		}

		void Leave(GUser u)
		{
			m_kWaiting.Remove(u);
			Room room = u.Room;
			if (room == null) return;
			room.Users.Remove(u);
			u.Room = null;
			if (room.Users.Count == 0) { m_kRooms.Remove(room.Name); return; }
			if (room.Master == u.Srl) room.Master = room.Users[0].Srl;
			var outMsg = Encoding.UTF8.GetBytes(new JsonObject { ["userSrl"] = u.Srl, ["masterUserSrl"] = room.Master }.ToJsonString());
			foreach (GUser o in room.Users) o.C.Send(310, outMsg);
		}
	}
}
