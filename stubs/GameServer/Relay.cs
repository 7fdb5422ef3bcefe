// Stand-in for the game's servers: the relay server (in-game sharing), as RelayServer.cs speaks to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Relay
	{
		class RGame
		{
			public string Srl;
			public List<int> Expected;
			public List<RUser> Users = new List<RUser>();
			public bool Standby, Started;
			public DateTime Created = DateTime.UtcNow;
		}

		class RUser
		{
			public Conn C;
			public int Srl;
			public RGame G;
			public JsonNode Hash;
			public byte[] Last;
			public bool Loaded, Out;
		}

		const int TickMs = 100, JoinWaitSeconds = 12;
		readonly object L = new object();
		readonly Dictionary<string, RGame> m_kGames = new Dictionary<string, RGame>();
		public int Port;

		public void Start(int port)
		{
			Port = Conn.Listen(port, Serve);
			new Thread(() => { while (true) { Thread.Sleep(TickMs); lock (L) Tick(); } }) { IsBackground = true }.Start();
		}

		/// <summary>The gate's match: the players expected to JOIN this game.</summary>
		public void Register(string gameSrl, List<int> srls)
		{
			lock (L) m_kGames[gameSrl] = new RGame { Srl = gameSrl, Expected = srls };
		}

		void Serve(Conn c)
		{
			var u = new RUser { C = c };
			try { c.Pump(L, "relay", (cmd, data) => Handle(u, cmd, data)); }
			finally { lock (L) Drop(u); }
		}

		void Handle(RUser u, int cmd, byte[] data)
		{
			switch (cmd)
			{
				case 1: break;                      // HEARTBEAT
				case 5: u.C.Send(102, null); break; // PING
				case 3: u.Last = data; break;       // SHARE: the newest record goes out in the next tick
				case 6: u.Loaded = true; TryStart(u.G); break; // LOAD_COMPLET
				case 2:
				{
					JsonObject p = JsonNode.Parse(Encoding.UTF8.GetString(data)).AsObject();
					RGame g;
					int srl = (int)p["userSrl"];
					if (!m_kGames.TryGetValue((string)p["gameSrl"] ?? "", out g)) { u.C.Send(201, new byte[] { 4 }); return; }
					if (g.Users.Any(x => x.Srl == srl && !x.Out)) { u.C.Send(201, new byte[] { 1 }); return; }
					if (g.Standby) { u.C.Send(201, new byte[] { 3 }); return; }
					if (!g.Expected.Contains(srl)) { u.C.Send(201, new byte[] { 2 }); return; }
					u.Srl = srl; u.G = g; u.Hash = p["userHash"] == null ? new JsonObject() : p["userHash"].DeepClone();
					g.Users.Add(u);
					u.C.Send(101, null);
					Console.WriteLine("relay: " + srl + " joins " + g.Srl + " (" + g.Users.Count + "/" + g.Expected.Count + ")");
					if (g.Users.Count == g.Expected.Count) StandBy(g);
					break;
				}
			}
		}

		/// <summary>EVT_STAND_BY_READY: the same [{srl, hash}] list, in match order, to everyone.</summary>
		void StandBy(RGame g)
		{
			g.Standby = true;
			var list = new JsonArray(g.Users.OrderBy(x => g.Expected.IndexOf(x.Srl)).Select(x => (JsonNode)new JsonObject { ["srl"] = x.Srl, ["hash"] = x.Hash.DeepClone() }).ToArray());
			byte[] bytes = Encoding.UTF8.GetBytes(list.ToJsonString());
			foreach (RUser x in g.Users) x.C.Send(301, bytes);
		}

		void TryStart(RGame g)
		{
			if (g == null || !g.Standby || g.Started || !g.Users.Where(x => !x.Out).All(x => x.Loaded)) return;
			g.Started = true;
			Console.WriteLine("relay: game " + g.Srl + " starts");
			foreach (RUser x in g.Users.Where(x => !x.Out)) x.C.Send(304, null);
		}

		void Tick()
		{
			foreach (RGame g in m_kGames.Values.ToList())
			{
				double age = (DateTime.UtcNow - g.Created).TotalSeconds;
				// players who never came: start with those present, or forget a game nobody joined
				if (!g.Standby && g.Users.Count > 0 && age > JoinWaitSeconds) StandBy(g);
				if (g.Users.Count == 0 && age > 60) m_kGames.Remove(g.Srl);
				if (!g.Started) continue;
				// EVT_RELAY_SHARE: [u16 json length][{"<srl>": ddt ms}][the newest record of each player, the sender's own included]
				var live = g.Users.Where(x => !x.Out && x.Last != null).ToList();
				var ddt = new JsonObject();
				var body = new MemoryStream();
				foreach (RUser x in live) { ddt[x.Srl.ToString()] = TickMs; }
				byte[] json = Encoding.UTF8.GetBytes(ddt.ToJsonString());
				body.Write(BitConverter.GetBytes((ushort)json.Length), 0, 2);
				body.Write(json, 0, json.Length);
				foreach (RUser x in live) body.Write(x.Last, 0, x.Last.Length);
				byte[] packet = body.ToArray();
				foreach (RUser x in g.Users.Where(x => !x.Out)) x.C.Send(302, packet);
			}
		}

		void Drop(RUser u)
		{
			RGame g = u.G;
			if (g == null) return;
			u.Out = true;
			if (!g.Standby) g.Users.Remove(u);
			else
			{
				Console.WriteLine("relay: " + u.Srl + " left " + g.Srl);
				byte[] msg = Encoding.UTF8.GetBytes(new JsonObject { ["userSrl"] = u.Srl }.ToJsonString());
				foreach (RUser x in g.Users.Where(x => !x.Out)) x.C.Send(303, msg);
				TryStart(g);
			}
			if (g.Standby && g.Users.All(x => x.Out)) m_kGames.Remove(g.Srl);
		}
	}
}
