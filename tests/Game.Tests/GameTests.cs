// Matchmaking and play: quick match single games in the three modes, a friend room, a network game through the
// relay, friend requests; then the rules the game rests on. A second player is a raw socket on the gate and relay (Peer).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class GameTests
{
	// a player on the gate or relay (or, accepted, a gate the game connects to): [u16 length][u16 command][payload], little-endian
	sealed class Peer : IDisposable
	{
		/// <summary>
		/// The socket the reader thread and the writers share; Dispose closes it, which also ends
		/// the reader.
		/// </summary>
		readonly TcpClient m_kClient;
		readonly NetworkStream m_kStream;
		/// <summary>
		/// Holds frames as (command, payload without the command bytes), in arrival order. The
		/// reader thread fills it and Expect takes from it.
		/// </summary>
		readonly BlockingCollection<(int cmd, byte[] data)> m_kIn = new BlockingCollection<(int, byte[])>();

		/// <summary>
		/// Connects to a local port, the gate or the relay.
		/// </summary>
		public Peer(int port) : this(new TcpClient("127.0.0.1", port)) { }
		public Peer(TcpClient c)
		{
			m_kClient = c;
			m_kStream = c.GetStream();
			// The reader reads a 4-byte header: the length at offset 0 counts the command's two
			// bytes plus the payload, and the command is at offset 2. For example, {2,0,101,0} is
			// command 101 with an empty payload. Any failure ends the thread quietly: a closed
			// socket, or a length under 2, which asks for a negative array. IsBackground keeps the
			// thread from holding the test process open.
			new System.Threading.Thread(() =>
			{
				try { while (true) { byte[] h = Read(4); m_kIn.Add((BitConverter.ToUInt16(h, 2), Read(BitConverter.ToUInt16(h, 0) - 2))); } }
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		byte[] Read(int n)
		{
			var b = new byte[n];
			// Loops because one Read may return fewer bytes than asked. A return of 0 or less
			// means the far side closed, and it becomes an IOException that stops the reader.
			for (int got = 0, k; got < n; got += k) if ((k = m_kStream.Read(b, got, n - got)) <= 0) throw new System.IO.IOException();
			return b;
		}

		public void Raw(byte[] bytes) => m_kStream.Write(bytes, 0, bytes.Length);
		public void Send(int cmd, string json = null) => Send(cmd, json == null ? new byte[0] : Encoding.UTF8.GetBytes(json));
		/// <summary>
		/// The length field is 2 plus the payload size, so an empty payload goes out as length 2.
		/// Both fields are two bytes, written by BitConverter.
		/// </summary>
		public void Send(int cmd, byte[] data) => Raw(BitConverter.GetBytes((ushort)(2 + data.Length)).Concat(BitConverter.GetBytes((ushort)cmd)).Concat(data).ToArray());

		// runs the game until a frame with the command comes; its payload
		public byte[] Expect(int cmd, float seconds = 20, Func<byte[], bool> which = null)
		{
			byte[] got = null;
			Game.UntilLive(() =>
			{
				while (got == null && m_kIn.TryTake(out var f)) if (f.cmd == cmd && (which == null || which(f.data))) got = f.data;
				return got != null;
			}, seconds, "command " + cmd);
			return got;
		}
		/// <summary>
		/// An empty part matches every frame, since every string contains "". Parsing throws if the
		/// payload is not a JSON object.
		/// </summary>
		public JsonObject ExpectJson(int cmd, string part = "") => JsonNode.Parse(Expect(cmd, 20, d => Encoding.UTF8.GetString(d).Contains(part))).AsObject();
		public void Dispose() => m_kClient.Close();
	}

	/// <summary>
	/// The name is spliced in without escaping, so it must hold no quote or backslash.
	/// </summary>
	static string Hash(string name) => "{\"userName\":\"" + name + "\",\"winRate\":0,\"isReady\":false,\"team\":0,\"prevSeasonRank\":0,\"badgeList\":[0,0,0]," +
		"\"country\":\"none\",\"charInfo\":{\"charSrl\":100,\"isRandomChar\":false,\"openSkillSlot\":1,\"skill1Slot\":0,\"skill2Slot\":0,\"skill3Slot\":0}}";

	/// <summary>
	/// GameObject.Find returns null for a missing path, so this throws unless the object exists and
	/// is active.
	/// </summary>
	static string Label(string path) => GameObject.Find(path).GetComponent<UILabel>().text;

	// the player in the lobby starts a quick match in the mode (modes 1 and 2 show their how-to first); the game once its units are ready
	static game_sceneMaker QuickMatch(string name, int mode)
	{
		Game.Lobby(name);
		// The mode indexes the message: 0, 1 and 2 pick OkSinglePlay, OkTeamPlay and OkArrowPlay.
		Game.Run("send SceneMaker " + new[] { "OkSinglePlay", "OkTeamPlay", "OkArrowPlay" }[mode]);
		if (mode > 0) Game.Run("send SceneMaker CloseTutorial");
		Game.UntilLive(() => Application.loadedLevelName == "Game", 30, "the game");
		var g = Game.Scene<game_sceneMaker>();
		// Returning before the units are ready would let callers pick from an unfilled unit list.
		Game.Until(() => g.m_isUnitAllReady, 20, "the units");
		return g;
	}

	// the player opens a friend room by name; a second player (registered on the server, a raw socket on the gate) joins it
	static Peer Room(string host, string guest, out int guestSrl)
	{
		Game.Lobby(host);
		GameServer.Store store = Game.Server.Store;
		// The guest is made under the store lock. Its srl is used both in the join frame and to
		// name the room.
		lock (store.Lock) guestSrl = store.NewUser(guest, 1, guest, guest).Srl;
		// Deriving the room name from the new srl gives each call its own room.
		string room = "room" + guestSrl;
		Game.Run("send SceneMaker OpenInputRoomId");
		Game.Until(() => Game.Active("SceneMaker/m_pInputRoomIdPanel"), 10, "the room name panel");
		Game.Run("input SceneMaker/m_pInputRoomIdPanel/inputBg/idInput " + room, "send SceneMaker OkInputRoomId");
		Game.UntilLive(() => Application.loadedLevelName == "SReady", 20, "the ready room");
		var peer = new Peer(store.GatePort);
		// Command 9 joins an existing room (isCreate false). The version carries the client's csv
		// pack version, read from UpdateManager.
		peer.Send(9, "{\"userSrl\":" + guestSrl + ",\"ver\":\"32." + UpdateManager.GetInst().GetCsvFilePackVer() + "\",\"roomName\":\"" + room +
			"\",\"isCreate\":false,\"hopeRoomHash\":{\"roomMap\":\"RANDOM\"},\"userHash\":" + Hash(guest) + "}");
		// Command 106 answers the join. The host must be the room's master.
		JsonObject joined = peer.ExpectJson(106);
		Assert.Equal(int.Parse(PlayerManager.GetInst().GetId()), (int)joined["room"]["masterUserSrl"]);
		// The guest must appear in the second slot of the host's user grid.
		Game.Until(() => Label("SceneMaker/UserGrid/Child1/userId") == guest, 10, "the guest in the second slot");
		return peer;
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void Quick_match_plays_a_single_game_against_three_computers_to_its_end_and_back_to_the_lobby(int mode)
	{
		string name = "Quick" + mode;
		game_sceneMaker g = QuickMatch(name, mode);
		GameServer.User u = Game.Server.Store.ByName(name);
		// Quick match runs as a single game with the three other units played by the computer.
		Assert.True(PlayerManager.GetInst().SingleGame);
		Assert.Equal(3, g.m_kUnitList.Count(x => x.m_pUser.m_isCom));
		if (mode == 0)
		{
			// This waits for the start count to drop to 6 before the key press, so the press lands
			// while the tagger selectors scroll.
			Game.Until(() => g.m_iStartCount <= 6, 15, "the tagger scrolls");
			// Alpha2 picks the selector at index 1, checked on the next line.
			Game.Run("key Alpha2", "wait 0.3");
			Assert.Equal(game_taggerSelector.SelectState.SELECTED_ME, g.m_pTaggerSelector[1].State);
			Game.Until(() => g.m_kUnitList.Any(x => x.IsTagger()), 15, "the first tagger");
			// The unit that became tagger must be the one under the selector at m_iWillBeTagger.
			Assert.Same(g.m_pTaggerSelector[g.m_iWillBeTagger].m_pSelectedUnit, g.m_kUnitList.Single(x => x.IsTagger()));
		}
		Game.Until(() => Game.Active("SceneMaker/m_pEmoticonToggleBtn"), 10, "the emoticon button");
		Game.Run("send SceneMaker/m_pEmoticonToggleBtn OnClick", "wait 0.1");
		// Only an enabled emoticon button can be sent, so the first enabled one is clicked.
		GameObject.Find("SceneMaker/m_pEmoticonToggleBtn/m_pChildPanel/m_pTable").GetComponentsInChildren<game_emoticonBtn>()
			.First(b => b.GetComponent<UIButton>().enabled).SendMessage("OnClick");
		Game.Until(() => g.m_pMe.GetComponentsInChildren<tk2dSprite>().Any(x => x.name.StartsWith("ui_emoticon")), 5, "my emoticon");
		Game.Until(() => g.m_isGameOver, 400, "the end of the game");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<game_sceneMaker>());
		// The server learns the game ended only after the exit button, checked after the lobby
		// loads.
		Assert.False(u.GameEnded);
		// In mode 0 exactly one unit is still in the game; in mode 2 some damage was dealt; modes
		// 0 and 2 have a unit at rank 1.
		if (mode == 0) Assert.Single(g.m_kUnitList, x => !x.m_isGameOver);
		if (mode == 2) Assert.True(g.m_kUnitList.Sum(x => ((AUnit)x).m_iTotalDamage) > 0);
		if (mode != 1) Assert.Contains(g.m_kUnitList, x => x.m_pUser.m_iRank == 1);
		// The arrow mode has its own result list. The others show a medal named by my rank: rank 2
		// gives "lobby_medal2".
		Game.Until(() => mode == 2 ? Label("SceneMaker/m_pArrowResultPanel/UserList/Child0/Rank") == "1"
			: GameObject.Find("SceneMaker/m_pResultPanel/resultBg/rankImg").GetComponent<UISprite>().spriteName == "lobby_medal" + g.m_pMe.m_pUser.m_iRank, 10, "the result");
		// A team wins if any unit of my team, me included, is not out.
		if (mode == 1)
			Assert.Equal(g.m_kUnitList.Any(x => x.m_iTeam == g.m_pMe.m_iTeam && !x.m_isGameOver) ? "result_team_win" : "result_team_lose",
				GameObject.Find("SceneMaker/m_pResultPanel/resultBg/resultSpr").GetComponent<UISprite>().spriteName);
		Game.Run("send SceneMaker ExitBtn");
		Game.Until(() => Application.loadedLevelName == "SLobby", 20, "the lobby");
		Assert.True(u.GameEnded);
		// Entries 3 and 4 of the mode's history sum to 1, and entry 0 must equal the client's
		// total score for that mode.
		Assert.Equal(1, u.Hist[mode][3] + u.Hist[mode][4]);
		Assert.Equal(u.Hist[mode][0], PlayerManager.GetInst().GetTotalScore(mode));
	}

	[Fact]
	public void Friend_room_chats_changes_mode_readies_asks_a_slot_for_friendship_and_kicks()
	{
		using Peer peer = Room("RoomHost", "RoomGuest", out int guest);
		// Command 3 carries the guest's chat, and the host shows it in its chat grid.
		peer.Send(3, "{\"bc\":\"chat\",\"data\":{\"userSrl\":\"" + guest + "\",\"msg\":\"hi\"}}");
		Game.Until(() => Label("SceneMaker/ChatGrid/Child4") == "RoomGuest : hi", 10, "the guest's chat");
		Game.Run("send SceneMaker OpenChat", "input keyboard hello");
		// The host's chat comes back to the guest as a 301 frame. Other 301 frames before it are
		// dropped by ExpectJson.
		Assert.Equal("hello", (string)peer.ExpectJson(301, "chat")["data"]["msg"]);
		// Choosing team hide must reach the guest as a 303 frame with isTeam true.
		Game.Run("send SceneMaker SelectMode", "send SceneMaker SelectTeamHide");
		Assert.True((bool)peer.ExpectJson(303, "mode")["hash"]["isTeam"]);
		// Command 4 sets the guest ready.
		peer.Send(4, "{\"isReady\":true}");
		Game.Until(() => UserManager.GetInst().GetUserBySrl(guest).m_isReady, 10, "the guest ready");
		// RequestFriend is given the slot's name label and its button background.
		Game.Run("send SceneMaker RequestFriend SceneMaker/UserGrid/Child1/userId SceneMaker/UserGrid/Child1/FriendBtn/BackGround");
		int me = int.Parse(PlayerManager.GetInst().GetId());
		// Server requests are pairs of (from, to).
		Game.Until(() => Game.Server.Store.Requests.Any(q => q[0] == me && q[1] == guest), 10, "the friend request");
		// The kick asks for confirmation, and the OK button on the cloned OkCancelPanel confirms
		// it.
		Game.Run("send SceneMaker OpenKickPanel SceneMaker/UserGrid/Child1/userId", "send \"UI Root/OkCancelPanel(Clone)\" OKBtn");
		Assert.Equal(guest, (int)peer.ExpectJson(301, "kick")["data"]["userSrl"]);
		// Closing the guest's socket must empty its slot and leave only the host.
		peer.Dispose();
		Game.Until(() => UserManager.GetInst().GetUserCount() == 1 && Label("SceneMaker/UserGrid/Child1/userId") == "", 10, "the guest gone");
	}

	// a seek-mode share record: srl, packet index, skill, item, emoticon, tagger selector, position, joystick (34 bytes)
	static byte[] SeekRecord(int srl, uint index, int emoticon, Vector2 pos) =>
		BitConverter.GetBytes(srl).Concat(BitConverter.GetBytes(index)).Concat(new byte[2]).Concat(BitConverter.GetBytes(emoticon))
			.Concat(BitConverter.GetBytes(-1)).Concat(BitConverter.GetBytes(pos.x)).Concat(BitConverter.GetBytes(pos.y)).Concat(new byte[8]).ToArray();

	[Fact]
	public void Network_game_shares_records_both_ways_goes_on_when_the_other_leaves_and_asks_him_from_the_results()
	{
		Peer gate = Room("NetHost", "NetGuest", out int guest);
		gate.Send(4, "{\"isReady\":true}");
		Game.Until(() => UserManager.GetInst().GetUserBySrl(guest).m_isReady, 10, "the guest ready");
		Game.Run("send SceneMaker StartBtn");
		// The gate answers the start with 308, carrying the relay as "host:port" and the game srl.
		// The gate socket is no longer needed after this.
		JsonObject end = gate.ExpectJson(308);
		gate.Dispose();
		// Only the port after the colon is used; the relay is reached on the local address.
		using var peer = new Peer(int.Parse(((string)end["relayServer"]).Split(':')[1]));
		// Command 2 joins the relay game as one of two matched users. The 301 reply lists both
		// users.
		peer.Send(2, "{\"gameSrl\":\"" + end["gameSrl"] + "\",\"userSrl\":" + guest + ",\"matchUserCnt\":2,\"userHash\":" + Hash("NetGuest") + "}");
		Assert.Equal(2, JsonNode.Parse(peer.Expect(301)).AsArray().Count);
		// Command 6 has no payload. The game is under way once 304 comes back.
		peer.Send(6);
		peer.Expect(304, 30);
		var g = Game.Scene<game_sceneMaker>();
		Assert.False(PlayerManager.GetInst().SingleGame);
		// The guest's unit is found by his srl as its unique id.
		Unit me = g.m_pMe, him = g.m_kUnitList.Single(x => x.m_pUser.m_strUniqueId == guest.ToString());
		Vector2 to = AABB.V2(him.m_kStartNetPos) + new Vector2(0.2f, 0);
		// The record has packet index 0, emoticon 3, and a position 0.2 to the right of where his
		// unit stands.
		peer.Send(3, SeekRecord(guest, 0, 3, to));
		// The packet index moving to 1 shows the record was applied, so the position and emoticon
		// can be checked.
		Game.UntilLive(() => him.m_iPacketIndex == 1, 10, "his record taken");
		Assert.Equal(to, AABB.V2(him.m_kStartNetPos));
		Assert.Contains(him.GetComponentsInChildren<tk2dSprite>(), s => s.name.StartsWith("ui_emoticon"));
		string mine = PlayerManager.GetInst().GetId();
		// Only a share frame whose JSON head names my id in quotes is kept.
		byte[] share = peer.Expect(302, 10, d => Encoding.UTF8.GetString(d).Contains("\"" + mine + "\""));
		// The layout is [u16 JSON length][JSON][34-byte records], so the first record starts at 2
		// plus the JSON length. A 20-byte head puts it at 22.
		int json = BitConverter.ToUInt16(share, 0), at = 2 + json;
		Assert.Equal(0, (share.Length - at) % 34);
		while (BitConverter.ToInt32(share, at).ToString() != mine) at += 34;
		// Within a record, x is at 4+4+2+4+4 = 18 and y at 22. Both are compared to three
		// decimals.
		Assert.Equal(me.m_kStartSinglePos.x, BitConverter.ToSingle(share, at + 18), 3);
		Assert.Equal(me.m_kStartSinglePos.y, BitConverter.ToSingle(share, at + 22), 3);
		// When the guest's relay socket closes, the game must go on as a single game with his unit
		// out.
		peer.Dispose();
		Game.UntilLive(() => PlayerManager.GetInst().SingleGame && him.m_isGameOver, 20, "his leaving");
		Game.Until(() => g.m_isGameOver, 400, "the end of the game");
		Game.Until(() => Game.Active("SceneMaker/m_pResultPanel/FriendRequestList"), 10, "the results");
		// First throws if none of the three result rows is named NetGuest.
		int row = Enumerable.Range(0, 3).First(i => Label("SceneMaker/m_pResultPanel/FriendRequestList/Child" + i + "/Name") == "NetGuest");
		string path = "SceneMaker/m_pResultPanel/FriendRequestList/Child" + row;
		Game.Run("send SceneMaker RequestFriend " + path + "/Name " + path + "/FriendBtn/Background");
		Game.Until(() => Game.Server.Store.Requests.Any(q => q[0].ToString() == mine && q[1] == guest), 10, "the friend request");
		Game.Run("send SceneMaker ExitBtn");
		Game.Until(() => Application.loadedLevelName == "SLobby", 20, "the lobby");
		// Leaving the results must mark the game ended for the host on the server.
		Assert.True(Game.Server.Store.BySrl(int.Parse(mine)).GameEnded);
	}

	[Fact]
	public void Tagger_passes_the_tag_on_touch_unless_stunned_too_far_or_of_the_same_team()
	{
		game_sceneMaker g = QuickMatch("Tagger", 0);
		Unit a = g.m_kUnitList[0], b = g.m_kUnitList[1], c = g.m_kUnitList[2];
		a.m_iTagType = 0;
		// Making a tagger from no previous holder leaves it stunned, as the next line checks.
		a.ChangeTagger(null, a);
		Assert.True(a.IsTagger() && a.IsStun());
		// b stands 0.3 from a and c stands 0.6 from a.
		b.m_kStartNetPos = a.m_kStartNetPos + new Vector3(0.3f, 0, 0);
		c.m_kStartNetPos = a.m_kStartNetPos + new Vector3(0.6f, 0, 0);
		// A stunned tagger does not pass the tag.
		a.TaggerCheck();
		Assert.False(b.IsTagger());
		// Removing FirstStun ends the stun, so the next check passes the tag to b alone.
		a.RemoveBuff(Buff.BuffType.FirstStun);
		a.TaggerCheck();
		Assert.True(b.IsTagger() && !a.IsTagger() && !c.IsTagger());
		// The new tagger gets AfterStun and is cleared of it so it can pass the tag next.
		Assert.True(b.IsOnBuff(Buff.BuffType.AfterStun));
		b.RemoveBuff(Buff.BuffType.AfterStun);
		// c moves 5 further out, so only a, now on b's team, is in reach.
		c.m_kStartNetPos += new Vector3(5, 0, 0);
		a.m_iTeam = b.m_iTeam;
		b.TaggerCheck();
		Assert.False(a.IsTagger());
	}

	// a tagger that dies hands the tag on by the game: the next tagger's death credits him no kill
	[Fact]
	public void A_tag_handed_on_by_the_game_credits_no_kill()
	{
		game_sceneMaker g = QuickMatch("HandedOn", 0);
		Game.Until(() => g.m_kUnitList.Any(x => x.IsTagger()), 30, "the first tagger");
		Unit a = g.m_kUnitList.Single(x => x.IsTagger());
		int kills = a.m_iKillCount;
		// a's death must hand the tag to another unit, waited for below.
		a.OffsetHp(-1000);
		a.CheckHP();
		Game.Until(() => g.m_kUnitList.Any(x => x != a && x.IsTagger()), 10, "the tag handed on");
		Unit b = g.m_kUnitList.Single(x => x.IsTagger());
		b.OffsetHp(-1000);
		b.CheckHP();
		Assert.True(b.m_isGameOver);
		// b's death as tagger must leave a's kill count unchanged.
		Assert.Equal(kills, a.m_iKillCount);
	}

	[Fact]
	public void Tagger_loses_hp_each_second_others_gain_sp_and_the_dead_take_the_last_rank()
	{
		game_sceneMaker g = QuickMatch("Hitpoints", 0);
		Unit a = g.m_kUnitList[0], b = g.m_kUnitList[1];
		GameInfoManager.HideAndSickBasicGameInfo set = GameInfoManager.GetInst().m_pHideAndSickBasicGameSetting;
		a.m_isTagger = true;
		// b's sp is one below its maximum.
		b.m_fSp = b.m_fSpMax - 1;
		// One tick lowers the tagger's hp by m_iDecreaseHP and brings b's sp to exactly its
		// maximum.
		a.SecondUpdate();
		b.SecondUpdate();
		Assert.Equal(a.m_fHpMax - set.m_iDecreaseHP, a.GetHp());
		Assert.Equal(b.m_fSpMax, b.GetSp());
		// A FirstStun stops the hp loss, so hp stays the same after the next tick.
		a.AddBuff(new Buff(a, Buff.BuffType.FirstStun));
		a.SecondUpdate();
		Assert.Equal(a.m_fHpMax - set.m_iDecreaseHP, a.GetHp());
		// A loss larger than the remaining hp leaves hp at 0, not below.
		a.OffsetHp(-1000);
		Assert.Equal(0, a.GetHp());
		a.CheckHP();
		Assert.True(a.m_isGameOver);
		// With four units, the first to die takes rank 4.
		Assert.Equal(4, a.m_pUser.m_iRank);
	}

	[Fact]
	public void Buffs_last_their_time_replace_their_kind_and_heal_at_once()
	{
		game_sceneMaker g = QuickMatch("Buffs", 0);
		Unit a = g.m_kUnitList[0];
		a.AddBuff(new Buff(a, Buff.BuffType.TrapStun));
		// A second TrapStun replaces the first, so only one is listed.
		a.AddBuff(new Buff(a, Buff.BuffType.TrapStun));
		Assert.Single(a.GetBuffList(), x => x.GetType() == Buff.BuffType.TrapStun);
		Assert.True(a.IsStun());
		// Still stunned after 1.9 seconds but not after 2.1, so the stun lasts between the two.
		// Each step updates the buffs first, then their events.
		a.UpdateBuffs(1.9f);
		a.UpdateAllBuffEvent(1.9f);
		Assert.True(a.IsStun());
		a.UpdateBuffs(0.2f);
		a.UpdateAllBuffEvent(0.2f);
		Assert.False(a.IsStun());
		Assert.Empty(a.GetBuffList());
		a.OffsetHp(-50);
		// From 50 below the maximum, HPPlus leaves hp 30 below it, a heal of 20. It applies at
		// once and leaves no buff in the list.
		a.AddBuff(new Buff(a, Buff.BuffType.HPPlus));
		Assert.Equal(a.m_fHpMax - 30, a.GetHp());
		Assert.Empty(a.GetBuffList());
	}

	[Fact]
	public void Walls_stop_a_move_and_a_shown_sp_pickup_is_eaten_once()
	{
		game_sceneMaker g = QuickMatch("Walls", 0);
		MapManager map = MapManager.GetInst();
		Unit a = g.m_kUnitList[0];
		foreach (Vector3 dir in new[] { new Vector3(-1, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, -1, 0) })
		{
			// The flag is reset for each direction, so each check must set it anew.
			a.m_bCrashWall = false;
			Vector3 end = a.CollisionCheck(dir, 2.5f, 40f, 0.1f, true);
			// In every direction the move must end on a walkable tile with the wall hit recorded.
			map.GetIsoTilePos(end, out int x, out int y);
			Assert.True(map.IsWay(x, y));
			Assert.True(a.m_bCrashWall);
		}
		// Scans the placed tile prefabs for the first sp pickup and pairs it with its tile's
		// center.
		var (sp, on) = Enumerable.Range(0, map.m_pTileMap.GetTilePrefabsListCount()).Select(i =>
		{
			int x = 0, y = 0, l = 0; GameObject o = null;
			map.m_pTileMap.GetTilePrefabsListItem(i, ref x, ref y, ref l, ref o);
			return (o, (Vector3)map.GetTileCenterPos(x, y));
		}).First(p => p.o.GetComponent<ObjBase>() is Sp_obj);
		sp.SetActive(true);
		a.m_fSp = 0;
		// A second touch on the same spot must add nothing: sp ends at exactly one pickup's worth
		// and the pickup is hidden.
		a.ObjCollisionCheck(on);
		a.ObjCollisionCheck(on);
		Assert.False(sp.activeSelf);
		Assert.Equal(a.GetIncreaseSP(), a.GetSp());
	}

	[Fact]
	public void Arrow_record_from_the_relay_moves_the_unit_and_fires_its_arrow()
	{
		game_sceneMaker g = QuickMatch("Records", 2);
		var me = (AUnit)g.m_pMe;
		// The unit holds 3 arrows, so firing one leaves 2 owned and 1 shot.
		me.EatArrow(new Arrow(me, Arrow.ArrowType.Normal), 3);
		Vector2 to = AABB.V2(me.m_kStartNetPos) + new Vector2(0, 0.2f);
		// srl, packet index, tagger change, item, arrow, move arrow, stop arrow, emoticon, respawn, position, joystick, last joystick (42 bytes)
		byte[] record = BitConverter.GetBytes(int.Parse(me.m_pUser.m_strUniqueId)).Concat(BitConverter.GetBytes(me.m_iPacketIndex))
			.Concat(new byte[] { 0, 0, 1, 0, 0 }).Concat(BitConverter.GetBytes(0)).Concat(new byte[1]).Concat(BitConverter.GetBytes(to.x))
			.Concat(BitConverter.GetBytes(to.y)).Concat(new byte[8]).Concat(BitConverter.GetBytes(1f)).Concat(BitConverter.GetBytes(0f)).ToArray();
		// The JSON head that UserShareData expects before the records, keyed by my id.
		byte[] ddt = Encoding.UTF8.GetBytes("{\"" + me.m_pUser.m_strUniqueId + "\":100}");
		// The same layout as a 302 share frame: u16 head length, head, then one 42-byte record.
		g.UserShareData(BitConverter.GetBytes((ushort)ddt.Length).Concat(ddt).Concat(record).ToArray());
		Assert.Equal(to, AABB.V2(me.m_kStartNetPos));
		Assert.Equal(2, me.GetOwnArrow().Count);
		Assert.Single(me.GetShotArrowList());
	}

	// a critical hit adds its bonus to that hit alone: the arrow's later hits deal its power again
	[Fact]
	public void Arrow_critical_bonus_counts_for_its_own_hit_only()
	{
		game_sceneMaker g = QuickMatch("Critical", 2);
		var me = (AUnit)g.m_pMe;
		var target = (AUnit)g.m_kUnitList.First(x => x != me);
		var arrow = new Arrow(me, Arrow.ArrowType.Multi4);
		// A fixed seed makes the hundred hits repeat the same rolls on every run.
		Chemi.Random.InitRandom(1);
		for (int i = 0; i < 100; i++)
		{
			int total = me.m_iTotalDamage;
			// Healing by the maximum before each hit means the hp check measures that hit alone.
			target.OffsetHp(target.m_fHpMax);
			arrow.UnitAttack(new Arrow.ArrowObj { m_pArrowObj = ObjectPoolManager.GetInst().m_pArrowPool.PopObject() }, target);
			// Every hit must deal 10 or 15. A bonus that carried over to later hits would give
			// other values.
			Assert.Contains(me.m_iTotalDamage - total, new[] { 10, 15 });
			Assert.Equal(target.m_fHpMax - (me.m_iTotalDamage - total), target.GetHp());
		}
	}

	[Fact]
	public void Gate_client_joins_frames_cut_across_reads_or_sent_together_and_drops_a_short_one()
	{
		Game.Lobby("Framer");
		// Port 0 lets the system pick a free port. The gate client is pointed at it below.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		GateServer gs = GateServer.GetInst();
		gs.m_strGateServerDns = "127.0.0.1";
		gs.m_strGateServerPort = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
		UserManager.GetInst().m_strRoomName = "";
		gs.m_isFirstConnect = true;
		gs.Connect();
		// The listener stops after one accept; the accepted client acts as the gate.
		using var gate = new Peer(listener.AcceptTcpClient());
		listener.Stop();
		// A frame of length 2 with command 101 and no payload.
		byte[] resPing = { 2, 0, 101, 0 };
		gate.Expect(2);
		// One byte is sent, then the rest 0.2 seconds later. The client must join the pieces and
		// send its next command 2.
		gate.Raw(resPing.Take(1).ToArray());
		Game.Frames(0.2f);
		gate.Raw(resPing.Skip(1).ToArray());
		gate.Expect(2);
		// Four frames in one write must each be taken, after which the client sends command 8 with
		// my srl.
		gate.Raw(resPing.Concat(resPing).Concat(resPing).Concat(resPing).ToArray());
		JsonObject quick = JsonNode.Parse(gate.Expect(8)).AsObject();
		Assert.Equal(PlayerManager.GetInst().GetId(), quick["userSrl"].ToString());
		// A length of 1 cannot hold the two command bytes. The client must drop the link and
		// report a PACKET error.
		gate.Raw(new byte[] { 1, 0, 0, 0 });
		Game.Until(() => !gs.m_isConnect, 10, "the link closed");
		Assert.Equal(GateServer.GateServerError.PACKET, Game.Scene<slobby_sceneMaker>().m_eGateServerErrorType);
	}
}
