// The character, character-draw, pet-draw and market scenes, and the real-money purchases that answer unpaid.
using System;
using System.Linq;
using SUser = GameServer.User;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Each test logs a new named player in through Lobby, drives the scene with "send" commands
/// through Game.Run, waits with Game.Until, then checks the server's stored user against the
/// client's managers.
/// </summary>
public class ScenesTests
{
	/// <summary>
	/// Takes the last user with the name under the store's lock, so a name used again resolves to
	/// the newest account; Last throws when no user matches.
	/// </summary>
	static SUser Me(string name) { lock (Game.Server.Store.Lock) return Game.Server.Store.Users.Last(u => u.Name == name); }

	// a new player in the lobby; a setup changes the server's state, then the player logs in again on the same device
	static void Lobby(string name, Action<SUser> setup = null)
	{
		// The returned directory is the device's data, which Relogin reuses so the second login
		// happens on the same device.
		string dir = Game.Lobby(name);
		if (setup == null) return;
		// Me takes the store's lock again inside this lock; a C# lock is reentrant on the same
		// thread, so this does not block.
		lock (Game.Server.Store.Lock) setup(Me(name));
		Game.Relogin(dir);
	}

	// a lobby button that leads to a scene
	static void Go(string button, string scene)
	{
		Game.Run("send SceneMaker " + button);
		// The wait ends as soon as the loaded level's name matches; the extra frame gives the new
		// scene's objects a frame to start before the test sends commands to them.
		Game.Until(() => Application.loadedLevelName == scene, 10, scene);
		Game.Frames(1);
	}

	// the text of the open OK (or OK/Cancel) panel; null when it is closed
	static string Shown(string panel = "OkPanel")
	{
		GameObject p = GameObject.Find("UI Root/" + panel + "(Clone)");
		// The message is the label on the panel's m_pStr child.
		return p.activeSelf ? p.transform.Find("m_pStr").GetComponent<UILabel>().text : null;
	}

	/// <summary>
	/// Flattens the user into one space-separated string so a test compares a whole before/after
	/// snapshot in one assert; the last field lists id:soul pairs, e.g. "100:5,106:2" for two
	/// characters with 5 and 2 soul gems.
	/// </summary>
	static string Server(SUser u)
	{
		// Every field is read under one lock, so the counts and sums come from the same server
		// state.
		lock (Game.Server.Store.Lock)
			return string.Join(" ", u.Gold, u.LeaguePoint, u.PetPoint, u.Tickets, u.BlockAd, u.Emoticons.Count, u.Pets.Count, u.Gifts.Count,
				u.Chars.Sum(c => c.Value.MaxSkill),
				string.Join(",", u.Chars.Select(c => c.Key + ":" + c.Value.Soul)));
	}

	/// <summary>
	/// Only the last field, the id:soul list, matches Server's last field in form; the other fields
	/// differ in number and kind, so each string is only compared with its own earlier snapshot or
	/// with that last field.
	/// </summary>
	static string Client() => string.Join(" ", PlayerManager.GetInst().GetGold(), PlayerManager.GetInst().GetLeaguePoint(), PlayerManager.GetInst().m_isShowAd,
		string.Join(",", CharManager.GetInst().GetCharacterList().Select(c => c.GetChar().GetId() + ":" + c.GetSoulGemCnt())));

	static CharacterOwn Own(int id) => CharManager.GetInst().GetCharacterOwn(id);

	[Fact]
	public void CharSceneBuysALeagueCharacterMountsItAndOpensASkillSlot()
	{
		// The player starts with 300 league points and ends with 0, so the Wolf costs exactly 300
		// here.
		Lobby("Char1", u => u.LeaguePoint = 300);
		Go("GoToCharScene", "Char");
		Game.Run("send SceneMaker SpecialCharBtn", "send SceneMaker/m_pCharScrollView/grid/Row0 SelectChar");
		Assert.Equal("Wolf", GameObject.Find("SceneMaker/m_pCurCharInfo/CharName").GetComponent<UILabel>().text);
		// The league-point buy asks for confirmation in the OK/Cancel panel first; OKBtn confirms
		// it.
		Game.Run("send SceneMaker CharLeaguePointBuy", "send \"UI Root/OkCancelPanel(Clone)\" OKBtn");
		Game.Until(() => Shown() == "Purchase complete.", 10, "the character bought");
		SUser me = Me("Char1");
		Assert.Equal(0, PlayerManager.GetInst().GetLeaguePoint());
		Assert.Equal(0, me.LeaguePoint);
		// The client's soul gem count must equal the server's, whatever value the purchase set.
		Assert.Equal(me.Chars[106].Soul, Own(106).GetSoulGemCnt());

		Game.Run("send SceneMaker MountChar");
		// Mounting is waited for on the client; the server's MountChar is read after the wait.
		Game.Until(() => CharManager.GetInst().GetCurCharacter().GetChar().GetId() == 106, 10, "the wolf mounted");
		Assert.Equal(106, me.MountChar);

		Game.Run("send SceneMaker SkillSlot2Btn");
		// The slot costs 1000, and gold ends at 0 below, so the new player's starting gold pays
		// exactly for it.
		Assert.Equal("1000", GameObject.Find("SceneMaker/m_pCurCharInfo/SlotAdd/SlotOpenBtn/Label").GetComponent<UILabel>().text);
		Game.Run("send SceneMaker AddSlot");
		// Index 1 is the second slot; opening it raises the server's MaxSkill to 2.
		Game.Until(() => Own(106).GetSkillSlotList()[1].m_isOpne, 10, "the second slot open");
		Assert.Equal(2, me.Chars[106].MaxSkill);
		Assert.Equal(0, me.Gold);
		Assert.Equal(0, PlayerManager.GetInst().GetGold());
	}

	[Fact]
	public void SoulGemCollectionEquipsASkillAndPaysGold()
	{
		// The setup gives the 5 soul gems and 5 ad points that the final assert expects to be back
		// at 0 once the gold reward is paid.
		Lobby("Coll1", u => { Game.Server.Store.AddChar(u, 102); Game.Server.Store.AddChar(u, 103); u.Chars[100].Soul = 5; u.AdPoint = 5; });
		Go("GoToSoulGemScene", "Char");
		// sorted by completion: collection 2 (gold, met), 3 (skill 43, met), 1 (not met)
		Game.Run("send SceneMaker/m_pCollectionScrollView/grid/Row1 SkillGet", "send SceneMaker MyCharSkill1SlotBtn");
		Game.Until(() => Own(100).GetSkillSlotList()[0].m_pSkill != null, 10, "the skill equipped");
		Assert.Equal(43, Own(100).GetSkillSlotList()[0].m_pSkill.GetSkill().GetId());
		Assert.Equal(43, Me("Coll1").Chars[100].Skills[0]);

		// Row0 is collection 2, the gold reward; the gold only arrives after the gold box panel is
		// confirmed.
		Game.Run("send SceneMaker/m_pCollectionScrollView/grid/Row0 RewardGet");
		Game.Until(() => Game.Active("SceneMaker/m_pGoldBoxPanel"), 10, "the gold box");
		Game.Run("send SceneMaker GoldBoxCheckOK");
		Game.Until(() => PlayerManager.GetInst().GetGold() == 2000, 10, "the gold paid");
		SUser me = Me("Coll1");
		Assert.Equal("2000 0 0", me.Gold + " " + me.AdPoint + " " + me.Chars[100].Soul);
		Assert.Equal("0 0", PlayerManager.GetInst().m_iAdShowPoint + " " + Own(100).GetSoulGemCnt());
	}

	[Fact]
	public void ShopDrawsWithTheTicketThenGoldAndMountsTheDrawnCharacter()
	{
		Lobby("Shop1");
		Go("GoToShop", "Shop");
		Game.Run("send SceneMaker OnPickBtnClick");
		Game.Until(() => Game.Active("SceneMaker/m_pOkBtn"), 15, "the first result");
		SUser me = Me("Shop1");
		// The first draw uses the ticket, so the 1000 gold is untouched and the ticket count drops
		// to 0.
		Assert.Equal("1000 0", me.Gold + " " + me.CharTickets);
		Game.Run("send SceneMaker OnPickBtnClick");
		// The second draw costs the whole 1000 gold, so the wait is for gold 0 together with the
		// result's OK button.
		Game.Until(() => PlayerManager.GetInst().GetGold() == 0 && Game.Active("SceneMaker/m_pOkBtn"), 15, "the gold draw");
		Assert.Equal(0, me.Gold);
		// Comparing only the id:soul lists checks that the drawn character reached both sides,
		// whichever one was drawn.
		Assert.Equal(Server(me).Split(' ').Last(), Client().Split(' ').Last());

		// The drawn id is random, so it is read before OK leaves the scene and then checked
		// against both mounts.
		int picked = CharManager.GetInst().GetCharGachaId();
		Game.Run("send SceneMaker OnPickedOkClick");
		Game.Until(() => Application.loadedLevelName == "SLobby", 15, "back in the lobby after the ad");
		Assert.Equal(picked, me.MountChar);
		Assert.Equal(picked, CharManager.GetInst().GetCurCharacter().GetChar().GetId());
	}

	[Fact]
	public void PetSceneDrawsByTicketAdAndPointsThenMountsThePet()
	{
		Lobby("Pet1", u => u.PetPoint = 100);
		Go("PetBuyBtn", "Pet");
		// the draw hides the buttons; the result shows them again
		Game.Run("send SceneMaker PetGoldGachaBtn");
		Game.Until(() => Game.Active("SceneMaker/m_pPetPointBtn"), 15, "the ticket draw");
		SUser me = Me("Pet1");
		Assert.Equal("0 1", me.PetTickets + " " + me.Pets.Count);
		// the paid draw gave the free draw after an ad
		Game.Run("send SceneMaker ShowAdColony");
		// Before the free draw the player has 1 pet and 100 pet points, a sum of 101; either a new
		// pet or more points pushes the sum past it.
		Game.Until(() => me.Pets.Count + me.PetPoint > 101, 15, "the free draw");
		Game.Until(() => Game.Active("SceneMaker/m_pPetPointBtn"), 15, "its result");
		Assert.Equal(me.PetPoint, PlayerManager.GetInst().m_iPetPoint);

		Game.Run("send SceneMaker OpenPetPointGachaPanel", "send SceneMaker PetPointDGradeGachaBtn");
		Game.Until(() => Game.Active("SceneMaker/m_pPetPointBtn"), 15, "the point draw");
		Assert.Equal(me.PetPoint, PlayerManager.GetInst().m_iPetPoint);
		// The point draw must give a pet whose grade is 1.
		Assert.Equal(1, PetManager.GetInst().GetPetInfo(PetManager.GetInst().m_iGachaPetId).GetGrade());

		Game.Run("send SceneMaker MountPet");
		Game.Until(() => Application.loadedLevelName == "SLobby", 15, "back in the lobby after the ad");
		Assert.Equal(PetManager.GetInst().m_iGachaPetId, me.MountPet);
		Assert.Equal(me.MountPet, PetManager.GetInst().GetCurPet().GetPet().GetId());
	}

	[Fact]
	public void MarketSellsForGoldAndForAnAd()
	{
		// Gold 500 pays for the 300 emoticon, leaving 200, then for the 200 season ticket, leaving
		// 0.
		Lobby("Mkt1", u => u.Gold = 500);
		Go("OpenMarket", "Market");
		SUser me = Me("Mkt1");
		int tickets = me.Tickets;
		Game.Run("send SceneMaker SetMarketEmoticonTab", "send \"SceneMaker/m_pGrid/m_pMarketContent(Clone)#0\" SelectContent", "send \"UI Root/OkCancelPanel(Clone)\" OKBtn");
		Game.Until(() => Shown() == "Item bought.", 10, "the emoticon bought");
		Assert.Equal(200, me.Gold);
		Assert.Contains(3, me.Emoticons);

		// The previous "Item bought." panel is closed first; left open, Shown would still return
		// that text and the next wait would pass at once.
		Game.Run("send \"UI Root/OkPanel(Clone)\" OkBtn", "send SceneMaker SetMarketCharacterTab", "send \"SceneMaker/m_pGrid/m_pMarketContent(Clone)#0\" SelectContent", "send \"UI Root/OkCancelPanel(Clone)\" OKBtn");
		Game.Until(() => Shown() == "Item bought.", 10, "the season ticket bought");
		Assert.Equal("0 " + (tickets + 1), me.Gold + " " + me.Tickets);

		// The second entry needs no confirmation; its ticket comes after an ad, bringing the count
		// to two more than at the start.
		Game.Run("send \"UI Root/OkPanel(Clone)\" OkBtn", "send \"SceneMaker/m_pGrid/m_pMarketContent(Clone)#1\" SelectContent");
		Game.Until(() => Shown() == "Item bought.", 10, "the free ticket after the ad");
		Assert.Equal(tickets + 2, me.Tickets);
		Assert.Equal(tickets + 2, SeasonManager.GetInst().m_iSeasonTicket);
	}

	// a price the player can't pay is refused on the device with its message, and nothing reaches the server
	[Theory]
	[InlineData("Poor1", 1000, 0, "GoToCharScene", "Char", "OkPanel", "Not enough league points.", "send SceneMaker SpecialCharBtn|send SceneMaker/m_pCharScrollView/grid/Row0 SelectChar|send SceneMaker CharLeaguePointBuy")]
	[InlineData("Poor2", 999, 0, "GoToCharScene", "Char", "OkCancelPanel", "Not enough gold. Go to the shop?", "send SceneMaker AddSlot")]
	[InlineData("Poor3", 299, 0, "OpenMarket", "Market", "OkCancelPanel", "Not enough gold. Go to the shop?", "send SceneMaker SetMarketEmoticonTab|send \"SceneMaker/m_pGrid/m_pMarketContent(Clone)\" SelectContent")]
	[InlineData("Poor4", 1000, 99, "PetBuyBtn", "Pet", "OkPanel", "Not enough pet points.", "send SceneMaker OpenPetPointGachaPanel|send SceneMaker PetPointDGradeGachaBtn")]
	public void PriceShortIsRefused(string name, int gold, int petPoint, string button, string scene, string panel, string message, string commands)
	{
		// Each row sets one price just short: 999 gold for the 1000 slot, 299 for the 300
		// emoticon, 99 pet points, and a new player's 0 league points for the 300 Wolf.
		Lobby(name, u => { u.Gold = gold; u.PetPoint = petPoint; });
		Go(button, scene);
		SUser me = Me(name);
		string before = Server(me), client = Client();
		Game.Run(commands.Split('|'));
		// The refusal is shown on the device, so one frame is enough for the panel, with no wait
		// on the server.
		Game.Frames(1);
		Assert.Equal(message, Shown(panel));
		Assert.Equal(before, Server(me));
		Assert.Equal(client, Client());
	}

	// a real-money product goes to the billing stand-in, which answers unpaid: the message, no grant, the loading panel closed
	[Theory]
	[InlineData("Cash1", "GoToCharScene", "Char", "send SceneMaker/m_pCharScrollView/grid/Row1 SelectChar|send SceneMaker CharInAppBuy")]
	[InlineData("Cash3", "OpenMarket", "Market", "send SceneMaker SetMarketGoldTab|send \"SceneMaker/m_pGrid/m_pMarketContent(Clone)\" SelectContent|send \"UI Root/OkCancelPanel(Clone)\" OKBtn")]
	public void RealMoneyPurchaseAnswersUnpaid(string name, string button, string scene, string commands)
	{
		Lobby(name);
		Go(button, scene);
		SUser me = Me(name);
		string before = Server(me), client = Client();
		Game.Run(commands.Split('|'));
		// A fixed four frames are given for the unpaid answer to arrive and close the loading
		// panel.
		Game.Frames(4);
		Assert.Equal("The purchase failed.", Shown());
		Assert.False(Game.Active("UI Root/LoadingPanel(Clone)"));
		Assert.Equal(before, Server(me));
		Assert.Equal(client, Client());
	}

	// only a paid purchase (the test's own call) reaches the server, and grants one soul gem
	[Fact]
	public void PaidSoulGemIsGrantedOnce()
	{
		Lobby("Paid1");
		Go("GoToCharScene", "Char");
		// The first attempt answers unpaid, as in the theory above; its panel is closed so the
		// later wait sees only the new message.
		Game.Run("send SceneMaker/m_pCharScrollView/grid/Row0 SelectChar", "send SceneMaker CharInAppBuy", "send \"UI Root/OkPanel(Clone)\" OkBtn");
		// The flag is set only around the paid call, and the finally block clears it even if the
		// wait fails, so later tests still refuse receipts.
		GameServer.WebApi.TestOnlyAcceptReceipts = true;
		try
		{
			// The receipt carries a store name, a transaction id and a payload holding a json and
			// a signature.
			UnityPurchasing.TestOnlyPurchasePaid("char_soulgem_100", "{\"Store\":\"GooglePlay\",\"TransactionID\":\"t1\",\"Payload\":\"{\\\"json\\\":\\\"{}\\\",\\\"signature\\\":\\\"s\\\"}\"}");
			Game.Until(() => Shown() == "Purchase complete.", 10, "the soul gem bought");
		}
		finally { GameServer.WebApi.TestOnlyAcceptReceipts = false; }
		// Exactly one gem on both sides shows the purchase was granted once.
		Assert.Equal(1, Me("Paid1").Chars[100].Soul);
		Assert.Equal(1, Own(100).GetSoulGemCnt());
	}

	// the server stand-in can't check a receipt: a made-up one is refused with the client's message, nothing granted
	[Fact]
	public void ForgedReceiptIsRefused()
	{
		Lobby("Forger");
		Go("GoToCharScene", "Char");
		SUser me = Me("Forger");
		string before = Server(me);
		// The buy request is sent straight to the server with a made-up receipt, bypassing the
		// billing step, and any shown message ends the wait.
		Game.Run("send SceneMaker WebRequestCharBuy forged-receipt");
		Game.Until(() => Shown() != null, 10, "the answer");
		Assert.Equal("The payment could not be checked.", Shown());
		Assert.Equal(before, Server(me));
	}
}
