// The start: does Unity's part and no more. It registers the scenes, loads Login, runs the frames at 30 a second
// and takes typed commands, one a line, from the terminal or from the file given as argument.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Internal;

public static class Program
{
	// what the assets would tell (UnityEngine.Placeholder.Components): the row component that a list's cell prefab
	// carries, the elements of the scenes' arrays, and the type of an asset that the scripts load without naming it
	static readonly Dictionary<string, Type[]> s_assets = new Dictionary<string, Type[]>
	{
		{ "NanumGothicExtraBold", new[] { typeof(Font) } },
		{ "Child1", new[] { typeof(BoxCollider2D) } }, // the arrow prefab's hit box (Arrow.UpdateArrow: GetChild(1))
		{ "m_pCharStatusList", new[] { typeof(UILabel), typeof(UILabel), typeof(UILabel), typeof(UILabel) } },
		{ "m_pCharHPList", new[] { typeof(UIProgressBar), typeof(UIProgressBar), typeof(UIProgressBar), typeof(UIProgressBar) } },
		{ "char_scrollView", new[] { typeof(char_charContent) } },
		{ "char_collectionScrollView", new[] { typeof(char_collectionContent) } },
		{ "slobby_ladderUserScrollView", new[] { typeof(slobby_ladderUserContent) } },
		{ "slobby_seasonSelectScrollView", new[] { typeof(slobby_seasonSelectContent) } },
		{ "slobby_seasonUserScrollView", new[] { typeof(slobby_seasonUserContent) } },
		{ "slobby_seasonRecordUserScrollView", new[] { typeof(slobby_seasonRecordUserContent) } },
		{ "slobby_seasonGameModeScrollView", new[] { typeof(slobby_seasonGameModeContent) } },
		{ "slobby_gachaCharScrollView", new[] { typeof(slobby_gachaCharContent) } },
		{ "slobby_gachaCharInfoScrollView", new[] { typeof(slobby_gachaCharInfoContent) } },
		{ "slobby_friendScrollView", new[] { typeof(slobby_friendContent) } },
		{ "m_pTopBar", new[] { typeof(slobby_messageboardPaenl) } }, // the TopBar1 prefab's script (its back button: OkBackBtn)
		{ "m_pItemUseBtn", new[] { typeof(game_itemUseBtn) } },
		{ "m_pEmoticonToggleBtn", new[] { typeof(game_emoticonToggleBtn) } },
		{ "m_pNormalSkillBtn", new[] { typeof(game_normalSkillBtn) } }, { "m_pArrowTaggerChangeBtn", new[] { typeof(game_arrowTaggerChangeBtn) } },
		{ "m_pAttendacneCheckPanel", new[] { typeof(slobby_dailyPanel) } },
	};

	// the names of the objects that these fields hold, where the scripts find them by name (Placeholder.Names)
	static readonly Dictionary<string, string> s_names = new Dictionary<string, string>
	{
		{ "m_pTopBarPrafeb", "TopBar1" }, { "m_pTopBar", "TopBar1" }, { "m_pAllMessageBoardList", "AllMessageBoardPanel" },
		{ "m_pFriendsPanel", "FriendsPanel" }, { "m_pInputFriendNickPanel", "FriendIdInputPanel" },
		{ "m_pInputMyMessagePanel", "MyMessageInputPanel" }, { "m_pGiftPanel", "GiftPanel" },
		{ "slobby_sceneMaker.m_pIdInput", "m_pNickInputPanel/inputBg/idInput" },
		{ "slobby_sceneMaker.m_pTimeRewardBar", "TimeRewardBtn/Label" }, { "slobby_sceneMaker.m_pTicketRewardBar", "TicketRewardBtn/Label" },
		{ "game_itemUseBtn.m_pGameScene", "/SceneMaker" }, { "game_arrowUseBtn.m_pGameScene", "/SceneMaker" },
		{ "game_arrowTaggerChangeBtn.m_pGameScene", "/SceneMaker" },
		{ "game_killMessage.m_pGameScene", "/SceneMaker" }, { "game_charSkillMessage.m_pGameScene", "/SceneMaker" },
		{ "sready_sceneMaker.m_pGrid", "UserGrid" }, { "sready_sceneMaker.m_pChatGrid", "ChatGrid" },
		{ "game_emoticonToggleBtn.m_pTable", "m_pChildPanel/m_pTable" }, { "m_pMapSelect", "MapSelect" },
	};

	// the handlers that the prefabs' inputs call on every change (UIInput.onChange), keyed "<script>.<field>"
	static readonly Dictionary<string, string> s_changes = new Dictionary<string, string> { { "slobby_messageboardPaenl.m_pMessageInput", "MessageInputChanage" } };

	// the fixed slots that a scene object holds (Placeholder.Slots): the join panel's recommended players, the season panels' medals,
	// the ladder panel's best scores, the game results' rows of the other players and of all players (arrow), the ready room's
	// player slots and chat lines, the ladder reward tiers (ladder panel, season panel rows) with their rewards, a ladder result's rewards
	static readonly Dictionary<string, int> s_slots = new Dictionary<string, int> { { "RecommendFriendGrid", 5 }, { "NowSeasonMedal", 3 }, { "BestScores", 5 },
		{ "FriendRequestList", 3 }, { "UserList", 4 }, { "UserGrid", 4 }, { "ChatGrid", 5 },
		{ "Rewards", 3 }, { "Rank/Rewards", 2 }, { "RewardInfo/Rewards", 2 } };

	// the panels, popups and one-shot effects that the scenes and prefabs hold inactive until the scripts show them
	static readonly string[] s_hidden =
	{
		"m_pInputBg", "m_pLoginTypePanel", "m_pPermissionPanel", "m_pImageNoticePanel", "m_pGuestLoginWarningPanel",
		"m_pGoldBoxPanel", "m_pCharUnlockPanel", "m_pPetUnlockPanel", "m_pAdRewardAni", "m_pOptionPanel", "m_pStatisticsPanel",
		"m_pLanguagePanel", "m_pCouponPanel", "m_pStatisticsSelPanel", "m_pNickInputPanel", "m_pScoreBoostPanel", "m_pSelectModePanel",
		"m_pInputRoomIdPanel", "m_pCreditsPanel", "m_pEventQuestPanel", "m_pGiftPanel", "m_pFriendsPanel", "m_pMappingPanel",
		"m_pAttendacneCheckPanel", "m_pNewAttendanceCheckPanel", "m_pRecommendInputPanel", "m_pAdmobLoadinPanel", "m_pTutorialPanel",
		"m_pSoulGemSelectPanel", "m_pSeasonPanel", "m_pLadderPanel", "m_pSeasonRecordPanel", "m_pSeasonUserInfoPanel",
		"m_pSeasonRankInfoPanel", "m_pLadderGameResultPanel", "m_pGoogleLeaderBoardBtn", "m_pGoogleQuestBtn", "m_pPetRecommend",
		"m_pCharRecommend", "m_pGoldAniLabel", "m_pLeaguePointAniLabel", "m_pTicketLabel", "AllMessageBoardPanel",
		"m_pResultPanel", "m_pArrowResultPanel", "m_pScoreBtn", "m_pResponePanel", "m_pChildPanel",
		"m_pPetPointGachaPanel", "m_pSpecialItem", "m_pPetInfo", "m_pPetResult", "m_pResultBg", "m_pWhiteBg", "m_pBlackBack",
		"m_pPickEft", "m_pPickEffect", "FriendIdInputPanel", "MyMessageInputPanel", "m_pUpgradeMaxFriend", "m_pMapSelectList",
	};

	static void Main(string[] args)
	{
		Setup();
		var commands = new BlockingCollection<string>();
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		new Thread(() =>
		{
			string line;
			while ((line = input.ReadLine()) != null) commands.Add(line);
			commands.Add("quit");
		}) { IsBackground = true }.Start();

		Engine.LoadLevel("Login");
		Stopwatch clock = Stopwatch.StartNew();
		double resumeAt = 0;
		for (long frame = 1; !Engine.QuitRequested; frame++)
		{
			Engine.Step();
			int ms = (int)(frame * 1000 / Engine.FrameRate - clock.ElapsedMilliseconds);
			if (ms > 0) Thread.Sleep(ms);
			while (clock.Elapsed.TotalSeconds >= resumeAt && !Engine.QuitRequested && commands.TryTake(out string line))
			{
				try { resumeAt = Math.Max(resumeAt, clock.Elapsed.TotalSeconds + Execute(line)); }
				catch (Exception e) { Console.WriteLine("! " + e.Message); }
			}
		}
	}

	// the scene table and the assets table, as the project's build settings would hold them
	public static void Setup()
	{
		foreach (var kv in s_assets) Placeholder.Components[kv.Key] = kv.Value;
		Placeholder.Hidden.UnionWith(s_hidden);
		foreach (var kv in s_names) Placeholder.Names[kv.Key] = kv.Value;
		foreach (var kv in s_slots) Placeholder.Slots[kv.Key] = kv.Value;
		Placeholder.Filled = (script, field, o) =>
		{
			if (o is UIInput box && s_changes.TryGetValue(script.GetType().Name + "." + field, out string m)) box.onChange.Add(new EventDelegate((MonoBehaviour)script, m));
		};
		AddScene("Login", typeof(login_sceneMaker));
		AddScene("SLobby", typeof(slobby_sceneMaker));
		AddScene("SReady", typeof(sready_sceneMaker));
		AddScene("Game", typeof(game_sceneMaker));
		AddScene("Char", typeof(char_sceneMaker));
		AddScene("Shop", typeof(shop_sceneMaker));
		AddScene("Pet", typeof(pet_sceneMaker));
		AddScene("PetList", typeof(petlist_sceneMaker));
		AddScene("Market", typeof(market_sceneMaker));
	}

	static void AddScene(string name, Type maker) => Engine.AddScene(name, () =>
	{
		Engine.MakePlaceholder("UI Root", null);
		GameObject go = Engine.MakePlaceholder("SceneMaker", null);
		if (maker != null) go.AddComponent(maker);
	});

	// runs one command; returns the seconds to wait before the next one
	public static float Execute(string line)
	{
		List<string> w = Split(line);
		if (w.Count == 0 || w[0].StartsWith("#")) return 0;
		switch (w[0])
		{
			case "send":
				GameObject target = Need(w, 3);
				if (w.Count > 4 && Press(target, w)) break;
				target.SendMessage(w[2], Argument(target, w[2], w.Count > 3 ? string.Join(" ", w.GetRange(3, w.Count - 3)) : null));
				break;
			case "input":
				string text = w.Count > 2 ? string.Join(" ", w.GetRange(2, w.Count - 2)) : "";
				if (w[1] == "keyboard") { if (!Engine.TypeOnKeyboard(text)) Console.WriteLine("! no on-screen keyboard open"); }
				else Need(w, 2, true).GetComponent<UIInput>().value = text;
				break;
			case "key":
				Engine.PressKey(Enum.Parse<KeyCode>(w[1], true));
				break;
			case "joystick":
				foreach (CNJoystick j in UnityEngine.Object.FindObjectsOfType<CNJoystick>()) j.SetDirection(float.Parse(w[1]), float.Parse(w[2]));
				break;
			case "wait":
				return float.Parse(w[1]);
			case "show":
				var sb = new StringBuilder();
				if (w.Count > 1) Show(Need(w, 2).transform, 0, sb);
				else foreach (GameObject r in Engine.Roots()) if (r.activeSelf) Show(r.transform, 0, sb);
				Console.Write(sb);
				break;
			case "quit":
				Engine.Quit();
				break;
			default:
				Console.WriteLine("! unknown command: " + w[0]);
				break;
		}
		return 0;
	}

	static void Show(Transform t, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(t.name);
		foreach (UILabel l in t.GetComponents<UILabel>()) sb.Append("  \"").Append(l.text).Append('"');
		foreach (UISprite s in t.GetComponents<UISprite>()) sb.Append("  [").Append(s.spriteName).Append(']');
		sb.AppendLine();
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) Show(t.GetChild(i), depth + 1, sb);
	}

	// a button whose handler takes an object (NGUI's EventDelegate parameter) is given the object at the path typed
	static object Argument(GameObject target, string method, string text)
	{
		if (text == null) return null;
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != method || m.GetParameters().Length != 1) continue;
				Type t = m.GetParameters()[0].ParameterType;
				if (t == typeof(GameObject)) return GameObject.Find(text);
				if (typeof(Component).IsAssignableFrom(t)) return GameObject.Find(text).GetComponent(t);
				if (t == typeof(int)) return int.Parse(text);
			}
		return text;
	}

	// a button whose EventDelegate passes several objects (e.g. a result row's name label and button sprite) is given the objects at the paths typed
	static bool Press(GameObject target, List<string> w)
	{
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != w[2] || ps.Length != w.Count - 3) continue;
				var d = new EventDelegate(mb, w[2]);
				for (int i = 0; i < ps.Length; i++) d.parameters[i].value = Need(new List<string> { "", w[3 + i] }, 2).GetComponent(ps[i].ParameterType);
				d.Execute();
				return true;
			}
		return false;
	}

	// the object at a path of names from a root (active ones first; name#n: the n-th so named, from 0); makes no placeholder, but
	// where one may (an input that the scripts look up only when OK is pressed) finds or makes it as GameObject.Find does
	static GameObject Need(List<string> w, int count, bool make = false)
	{
		if (w.Count < count) throw new ArgumentException("usage: " + w[0] + " <object path> ...");
		string[] parts = w[1].Trim('/').Split('/');
		List<Transform> level = new List<Transform>(Array.ConvertAll(Engine.Roots(), r => r.transform));
		Transform found = null;
		foreach (string part in parts)
		{
			string[] nk = part.Split('#');
			List<Transform> same = level.FindAll(t => t.name == nk[0]);
			found = nk.Length > 1 ? same[int.Parse(nk[1])] : same.Find(t => t.gameObject.activeSelf) ?? same.Find(t => true);
			if (found == null && make) return GameObject.Find(w[1]);
			if (found == null) throw new ArgumentException("no object " + w[1]);
			level.Clear();
			for (int i = 0; i < found.childCount; i++) level.Add(found.GetChild(i));
		}
		return found.gameObject;
	}

	// words split at spaces; "double quotes" keep a name with spaces together
	static List<string> Split(string line)
	{
		var words = new List<string>();
		var cur = new StringBuilder();
		bool quoted = false, any = false;
		foreach (char c in line.Trim())
		{
			if (c == '"') { quoted = !quoted; any = true; }
			else if (c == ' ' && !quoted) { if (any) words.Add(cur.ToString()); cur.Clear(); any = false; }
			else { cur.Append(c); any = true; }
		}
		if (any) words.Add(cur.ToString());
		return words;
	}
}
