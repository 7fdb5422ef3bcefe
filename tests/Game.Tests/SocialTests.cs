/*
 * Runs the lobby's social features end to end: each test logs a fresh player into the lobby with
 * Game.Lobby, seeds the server's Store with other users, requests, friendships, posts or quest
 * progress, then drives the client by sending UI messages to named scene objects through Game.Run.
 * Game.Until waits for the client's reply before the test compares the client's labels and
 * managers with the Store's records. When a test changes server data the client has already
 * loaded, it calls Game.Relogin so the client fetches it again. Writes to the Store are made
 * inside lock (S.Lock). The helpers L and F only work while the lobby scene is loaded.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using GameServer;
using SUser = GameServer.User;
using UnityEngine;
using Xunit;

// The lobby's social panels: friends, referral, message board, gift box and soul gems, attendance, event quests, joining a friend's room
public class SocialTests
{
	/// <summary>
	/// This is re-read on each access, so it always points at the current server's store.
	/// </summary>
	static Store S => Game.Server.Store;
	/// <summary>
	/// The lobby scene maker is looked up on each access, so it is valid only while the lobby scene
	/// is loaded.
	/// </summary>
	static slobby_sceneMaker L => Game.Scene<slobby_sceneMaker>();
	static slobby_friendsPanel F => L.m_pFriendsPanel.GetComponent<slobby_friendsPanel>();
	/// <summary>
	/// Single throws if no user, or more than one user, has the name, so every test uses its own
	/// player names.
	/// </summary>
	static SUser U(string name) { lock (S.Lock) return S.Users.Single(u => u.Name == name); }
	/// <summary>
	/// Creates a user on the server only, with no client of its own, to act as the other party in a
	/// test.
	/// </summary>
	static SUser NewUser(string name) { lock (S.Lock) return S.NewUser(name, 0, null, null); }
	static string Text(string key, string arg = null) => arg == null ? LanguageManager.GetInst().GetText(key) : LanguageManager.GetInst().GetText(key, arg);
	/// <summary>
	/// Returns null while the OK panel is hidden, so Game.Until(() =&gt; Ok() != null) waits for
	/// any answer, and Assert.Equal on the result fails if no popup appeared.
	/// </summary>
	static string Ok() => L.m_pOkPanel.activeSelf ? L.m_pOkPanel.GetComponent<OkPanel>().m_pStr.GetComponent<UILabel>().text : null;
	static string OkCancel() => L.m_pOkCancelPanel.activeSelf ? L.m_pOkCancelPanel.GetComponent<OkCancelPanel>().m_pStr.GetComponent<UILabel>().text : null;
	static string Label(string path) => GameObject.Find(path).GetComponent<UILabel>().text;
	static int Count(GameObject list) => list.transform.childCount;
	/// <summary>
	/// Sets UIInput.value directly instead of typing; the path is relative to the given panel's
	/// transform.
	/// </summary>
	static void Type(GameObject panel, string path, string text) => panel.transform.Find(path).GetComponent<UIInput>().value = text;
	/// <summary>
	/// Append a row index and child, e.g. Rows + "0/Name" for the first row's name label.
	/// </summary>
	const string Rows = "SceneMaker/FriendsPanel/m_pFriendScrollView/grid/Row";
	const string Bar = "UI Root/TopPanel/TopBar1(Clone)";
	/// <summary>
	/// Quoting the path lets names with spaces or parentheses, such as "UI
	/// Root/OkCancelPanel(Clone)", reach the command as one argument; paths without spaces are sent
	/// unquoted elsewhere.
	/// </summary>
	static void Send(string path, string method) => Game.Run("send \"" + path + "\" " + method);

	/// <summary>
	/// A tab's handler name, if given, is sent only after the panel is active, and the switch to
	/// that tab is not awaited.
	/// </summary>
	static void OpenFriends(string tab = null)
	{
		Game.Run("send SceneMaker FriendsPanelOpen");
		Game.Until(() => L.m_pFriendsPanel.activeSelf, 20, "the friends list");
		if (tab != null) Game.Run("send SceneMaker/FriendsPanel " + tab);
	}

	/// <summary>
	/// Returns once the OK popup shows, so the caller can read the answer through Ok().
	/// </summary>
	static void RequestByName(string name)
	{
		Game.Run("send SceneMaker/FriendsPanel InputFriendNickOpen");
		Type(F.m_pInputFriendNickPanel, "inputBg/idInput", name);
		Game.Run("send SceneMaker/FriendsPanel InputFriendNickOk");
		Game.Until(() => Ok() != null, 20, "the answer");
	}

	// a request by nickname, a received request accepted, the new friend deleted
	[Fact]
	public void FriendRequestAcceptAndDelete()
	{
		Game.Lobby("SoAnn");
		SUser ann = U("SoAnn"), bob = NewUser("SoBob"), cid = NewUser("SoCid");
		// Request pairs are [from, to]: this one is SoCid asking SoAnn, so SoAnn receives it.
		lock (S.Lock) S.Requests.Add(new[] { cid.Srl, ann.Srl });
		OpenFriends();
		// The lower-case name still reaches SoBob, as the request check below confirms.
		RequestByName("sobob");
		Assert.Equal(Text("FRIEND_REQUESTCOMPLETE"), Ok());
		Assert.Contains(S.Requests, q => q[0] == ann.Srl && q[1] == bob.Srl);
		Game.Run("send SceneMaker/FriendsPanel FriendsRequestTab");
		// The received request from SoCid is listed before the sent request to SoBob.
		Assert.Equal(new[] { "SoCid", "SoBob" }, new[] { Label(Rows + "0/Name"), Label(Rows + "1/Name") });
		// Only a received row has an accept button; a sent row has just the refuse button.
		Assert.True(Game.Active(Rows + "0/AcceptBtn") && !Game.Active(Rows + "1/AcceptBtn") && Game.Active(Rows + "1/RefuseBtn"));
		Game.Run("send " + Rows + "0 AcceptFriend");
		Game.Until(() => FriendManager.GetInst().GetFriendsList().Count == 1, 20, "the friend");
		// FriendsOf yields the friends' srls, so after the accept it holds only SoCid.
		Assert.Equal(new[] { cid.Srl }, S.FriendsOf(ann));
		Game.Run("send SceneMaker/FriendsPanel FriendsListTab");
		Assert.Equal("SoCid", Label(Rows + "0/Name"));
		// A new player's friend limit reads as 20.
		Assert.Equal(Text("FRIENDSLIST") + " 1 / 20", F.m_pFriendsCount.GetComponent<UILabel>().text);
		// the accepted friend's srl comes with the next list
		Game.Run("send SceneMaker FriendsPanelOpen");
		// The row's srl is 0 until the list is fetched again, so the delete waits for a nonzero
		// one.
		Game.Until(() => FriendManager.GetInst().GetFriendsList()[0].m_iSrl != 0, 20, "the list again");
		Game.Run("send " + Rows + "0 DeleteFriend");
		Assert.Equal(Text("FRIEND_DELETE"), OkCancel());
		// Confirms the delete prompt shown by the row's DeleteFriend.
		Send("UI Root/OkCancelPanel(Clone)", "OKBtn");
		Game.Until(() => !Game.Active(Rows + "0"), 20, "the row gone");
		Assert.Empty(S.FriendsOf(ann));
	}

	// a request for oneself is refused (exactly, in the client; in other case, by the server)
	[Theory]
	[InlineData("SoSelf1", "SoSelf1", "FRIEND_NOT_ME")]
	[InlineData("SoSelf2", "soself2", "FRIEND_NOT_ME")]
	public void FriendRequestRefused(string me, string target, string message)
	{
		Game.Lobby(me);
		SUser u = U(me);
		OpenFriends();
		// Both the exact name and the other-case name end in FRIEND_NOT_ME.
		RequestByName(target);
		Assert.Equal(Text(message), Ok());
		// In neither case is a request from the player recorded.
		Assert.DoesNotContain(S.Requests, q => q[0] == u.Srl);
	}

	// the request tab's refuse button refuses a received request and cancels a sent one
	[Fact]
	public void RefuseAndCancelRequests()
	{
		Game.Lobby("SoDee");
		SUser dee = U("SoDee"), from = NewUser("SoFrom"), to = NewUser("SoTo");
		// One received request (SoFrom to SoDee) and one sent (SoDee to SoTo); the received one is
		// listed first, so row 0 is SoFrom.
		lock (S.Lock) { S.Requests.Add(new[] { from.Srl, dee.Srl }); S.Requests.Add(new[] { dee.Srl, to.Srl }); }
		OpenFriends("FriendsRequestTab");
		// Refusing row 0 removes SoFrom, which moves SoTo up to row 0 for the second RefuseFriend
		// to cancel.
		Game.Run("send " + Rows + "0 RefuseFriend");
		Game.Until(() => Label(Rows + "0/Name") == "SoTo", 20, "the refused row gone");
		Game.Run("send " + Rows + "0 RefuseFriend");
		Game.Until(() => !Game.Active(Rows + "0"), 20, "the cancelled row gone");
		Assert.DoesNotContain(S.Requests, q => q.Contains(dee.Srl));
		// With no request left, the pending-request count badge is hidden.
		Assert.False(Game.Active("SceneMaker/FriendsPanel/m_pFriendsRequestListBtn/RemainRequestCount"));
	}

	// the profile message is saved on the server and shows in a friend's row
	[Fact]
	public void ProfileMessage()
	{
		Game.Lobby("SoEve");
		SUser eve = U("SoEve");
		// A friendship entry is [its own srl from NextSrl, one user's srl, the other's srl].
		lock (S.Lock) { SUser pal = S.NewUser("SoPal", 0, null, null); pal.Profile = "hello there"; S.Friendships.Add(new[] { S.NextSrl++, pal.Srl, eve.Srl }); }
		OpenFriends();
		// SoPal is SoEve's only friend, so its profile is in row 0.
		Assert.Equal("hello there", Label(Rows + "0/Message"));
		Game.Run("send SceneMaker/FriendsPanel InputMyMessageOpen");
		Type(F.m_pInputMyMessagePanel, "FriendsContent/MessageInput", "catch me");
		Game.Run("send SceneMaker/FriendsPanel InputMyMessageOk");
		// The input panel closes once the reply arrives, after which the server's copy of the
		// profile can be checked.
		Game.Until(() => !F.m_pInputMyMessagePanel.activeSelf, 20, "the reply");
		Assert.Equal("catch me", eve.Profile);
	}

	// more friend slots for gold (the next tier of max_friend_cnt.csv); without the gold the OK goes to the Market
	[Fact]
	public void MoreFriendSlotsForGold()
	{
		Game.Lobby("SoFay");
		OpenFriends();
		Game.Run("send SceneMaker/FriendsPanel UpgradeMaxFriendCount");
		// The upgrade dialog's OK button shows the price of the next tier, 500.
		Assert.Equal("500", F.m_pUpgradeMaxFriend.transform.Find("Dialog/okBtn/Background/Label").GetComponent<UILabel>().text);
		Game.Run("send SceneMaker/FriendsPanel MaxUpgradeOk");
		Game.Until(() => FriendManager.GetInst().m_iMaxFriendCount == 30, 20, "the upgrade");
		// From the starting 1000 gold, 500 pays for the tier raising the limit from 20 to 30.
		Assert.Equal((500, 30), (U("SoFay").Gold, U("SoFay").MaxFriendCnt));
		Assert.Equal(Text("FRIENDSLIST") + " 0 / 30", F.m_pFriendsCount.GetComponent<UILabel>().text);
		Assert.Equal("500", Label(Bar + "/m_pGold/Label"));
		// With 500 gold left the next upgrade is refused, and the unchanged MaxFriendCnt
		// afterwards shows the server was not changed.
		Game.Run("send SceneMaker/FriendsPanel UpgradeMaxFriendCount", "send SceneMaker/FriendsPanel MaxUpgradeOk");
		Assert.Equal(Text("LACK_GOLDGOSHOP"), OkCancel());
		Send("UI Root/OkCancelPanel(Clone)", "OKBtn");
		Game.Until(() => Application.loadedLevelName == "Market", 20, "the market");
		Assert.Equal(30, U("SoFay").MaxFriendCnt);
	}

	// a referral code pays the new player and the code's owner; a second code from the same player is refused
	[Fact]
	public void ReferralCodePaysBothPlayers()
	{
		Game.Lobby("SoGus");
		SUser owner = NewUser("SoOwner"), gus = U("SoGus");
		Game.Run("send SceneMaker OpenRecommendCodeInput");
		// The owner's code is typed in lower case and is still accepted.
		Type(L.m_pRecommendInputPanel, "inputBg/idInput", owner.Code.ToLower());
		Game.Run("send SceneMaker OkRecommendCode");
		Game.Until(() => !L.m_pRecommendInputPanel.activeSelf, 20, "the reply");
		// Each side receives a gift of type 1, ref id 1 and value 500, naming the other player as
		// its sender.
		Assert.Contains(gus.Gifts, g => (g.Type, g.RefId, g.Ref, g.SendUserSrl) == (1, 1, 500, owner.Srl));
		Assert.Equal(1, owner.RecommendedCnt);
		Assert.Contains(owner.Gifts, g => (g.Type, g.RefId, g.Ref, g.SendUserSrl) == (1, 1, 500, gus.Srl));
		// The second submission is not retyped; it is refused with RECOMMEND_EXIST_DEVICE_CODE and
		// the owner's count stays at 1.
		Game.Run("send SceneMaker OpenRecommendCodeInput", "send SceneMaker OkRecommendCode");
		Game.Until(() => Ok() != null, 20, "the answer");
		Assert.Equal(Text("RECOMMEND_EXIST_DEVICE_CODE"), Ok());
		Assert.Equal(1, owner.RecommendedCnt);
	}

	// a code of the wrong length is refused in the client, one's own code by the server
	[Theory]
	[InlineData("ABC")]
	[InlineData(null)]
	public void WrongReferralCodes(string code)
	{
		// Each case gets its own player; the null case types the player's own code, while "ABC"
		// has the wrong length.
		Game.Lobby("SoCode" + (code == null ? 1 : 2));
		Game.Run("send SceneMaker OpenRecommendCodeInput");
		Type(L.m_pRecommendInputPanel, "inputBg/idInput", code ?? PlayerManager.GetInst().m_strRecommendCode);
		Game.Run("send SceneMaker OkRecommendCode");
		Game.Until(() => Ok() != null, 20, "the answer");
		Assert.Equal(Text("RECOMMEND_WRONG_CODE"), Ok());
		// On a refusal the input panel stays open.
		Assert.True(L.m_pRecommendInputPanel.activeSelf);
	}

	// the referral tab marks the reward tiers reached by the count of players who entered the code
	[Fact]
	public void ReferralTabMarksReachedTiers()
	{
		string dir = Game.Lobby("SoHal");
		// The count is changed on the server, so the relogin is needed before the client shows it.
		lock (S.Lock) U("SoHal").RecommendedCnt = 3;
		Game.Relogin(dir);
		OpenFriends("FriendRecommendTab");
		Transform tab = F.m_pFriendRecommendTab.transform;
		Assert.Equal(PlayerManager.GetInst().m_strRecommendCode, tab.Find("Back1/Code").GetComponent<UILabel>().text);
		Assert.Equal(Text("FRIEND_RECOMMEND_COUNT1", "3"), tab.Find("Back2/RecommendCount2").GetComponent<UILabel>().text);
		// With 3 referrals the Gold and League tiers show the reached check sprite, while Char and
		// Pet show the other one.
		Assert.Equal(new[] { "game_scrollcheck", "game_scrollcheck", "game_scrollcheck_b", "game_scrollcheck_b" },
			new[] { "Gold", "League", "Char", "Pet" }.Select(t => tab.Find("Back3/" + t + "RewardContent/Check").GetComponent<UISprite>().spriteName));
		// The referral tab hides the friend list's scroll view.
		Assert.False(Game.Active("SceneMaker/FriendsPanel/m_pFriendScrollView"));
	}

	/// <summary>
	/// Opens the board, types the text with the input command and sends it without waiting; callers
	/// wait for the outcome they expect.
	/// </summary>
	static void Post(string text)
	{
		Send(Bar, "OpenAllMessageBoard");
		Game.Until(() => Game.Active(Bar + "/AllMessageBoardPanel"), 20, "the board");
		Game.Run("input \"" + Bar + "/m_pMessageInput\" " + text);
		Send(Bar, "OnSendMessageBtnOK");
	}

	// a post costs gold, shows masked in the preview and the list
	[Fact]
	public void PostOnTheBoard()
	{
		Game.Lobby("SoIda");
		Post("hi BadWord there");
		// The gold falling from 1000 to 900 shows that the post cost 100.
		Game.Until(() => Label(Bar + "/m_pGold/Label") == "900", 20, "the post");
		// The server keeps the raw text; the client masks the word, seven asterisks for the seven
		// letters of BadWord.
		Assert.Equal("hi BadWord there", S.Board.Last().Memo);
		Assert.Equal("SoIda : hi ******* there", Label(Bar + "/m_pOneMessageBoardList/Background/Label"));
		Assert.Equal("SoIda : hi ******* there", Label(Bar + "/AllMessageBoardPanel/MessageBoardReuseList/Row0/Message"));
		Assert.Equal(900, U("SoIda").Gold);
	}

	// posting is refused without the gold (offered the Market) and while the player is barred from the board
	[Theory]
	[InlineData(50, 0, "LACK_GOLDGOSHOP")]
	[InlineData(1000, 3600, "IMPOSE_BOARD")]
	public void PostRefused(int gold, int barred, string message)
	{
		// Each case gets its own player, named after its bar length.
		string dir = Game.Lobby("SoJo" + barred);
		// BoardDenyExpire is a time on the Store.Now scale: 0 means not barred, and Now() + 3600
		// bars the player for an hour.
		lock (S.Lock) { U("SoJo" + barred).Gold = gold; U("SoJo" + barred).BoardDenyExpire = barred == 0 ? 0 : Store.Now() + barred; }
		Game.Relogin(dir);
		int posts = S.Board.Count;
		Post("anything");
		// A lack of gold asks with an OK/Cancel popup offering the Market, while a bar uses a
		// plain OK popup.
		Assert.Equal(Text(message), barred == 0 ? OkCancel() : Ok());
		// One more frame lets any late post reach the server before the count is compared.
		Game.Frames(1);
		Assert.Equal(posts, S.Board.Count);
	}

	// the full board pages on from the oldest post held; another's post is blocked, one's own deleted
	[Fact]
	public void BoardPagesBlocksAndDeletes()
	{
		string dir = Game.Lobby("SoKim");
		SUser kim = U("SoKim"), other = NewUser("SoLee");
		lock (S.Lock)
		{
			// The board is cleared so that it holds exactly 25 posts: 24 from SoLee with rising
			// times, then SoKim's newest.
			S.Board.Clear();
			for (int i = 0; i < 24; i++) S.Board.Add(new Post { Srl = S.NextSrl++, UserSrl = other.Srl, Memo = "old " + i, RegDate = Store.Now() - 100 + i });
			S.Board.Add(new Post { Srl = S.NextSrl++, UserSrl = kim.Srl, Memo = "mine", RegDate = Store.Now() });
		}
		Game.Relogin(dir);
		Send(Bar, "OpenAllMessageBoard");
		// All 25 posts loaded with no next page flagged means the client fetched a second page.
		Game.Until(() => PlayerManager.GetInst().GetMessageBoardList().Count == 25 && !PlayerManager.GetInst().m_isNextMessage, 20, "the second page");
		string list = Bar + "/AllMessageBoardPanel/MessageBoardReuseList/Row";
		// The newest post comes first: SoKim's own post, then SoLee's "old 23".
		Assert.Equal(new[] { "SoKim : mine", "SoLee : old 23" }, new[] { Label(list + "0/Message"), Label(list + "1/Message") });
		// One's own row offers delete; another player's row offers report.
		Assert.True(Game.Active(list + "0/DeleteBtn") && Game.Active(list + "1/ReportBtn"));
		Send(list + "1", "DenyBtn");
		Send("UI Root/OkCancelPanel(Clone)", "OKBtn");
		// The client replaces a blocked post's text with the deny message, while the server marks
		// the post IsDeny.
		Game.Until(() => Label(list + "1/Message") == "SoLee : " + Text("MESSAGEBOARD_DENY_MESSAGE"), 20, "the block");
		Assert.True(S.Board.Single(p => p.Memo == "old 23").IsDeny);
		Send(list + "0", "DeleteBtn");
		Send("UI Root/OkCancelPanel(Clone)", "OKBtn");
		// After the delete, SoLee's newest post moves up to row 0.
		Game.Until(() => !S.Board.Any(p => p.UserSrl == kim.Srl) && Label(list + "0/Message").StartsWith("SoLee"), 20, "the delete");
	}

	// the preview asks for the newest post every LAST_BOARD_REFRESH_SECS (30)
	[Fact]
	public void BoardPreviewFollowsTheNewestPost()
	{
		Game.Lobby("SoSam");
		SUser tom = NewUser("SoTom");
		lock (S.Lock) S.Board.Add(new Post { Srl = S.NextSrl++, UserSrl = tom.Srl, Memo = "news", RegDate = Store.Now() });
		// Twenty frames are too few for the preview's refresh period to pass, so the new post is
		// not shown yet.
		Game.Frames(20);
		Assert.NotEqual("SoTom : news", Label(Bar + "/m_pOneMessageBoardList/Background/Label"));
		Game.Until(() => Label(Bar + "/m_pOneMessageBoardList/Background/Label") == "SoTom : news", 20, "the newest post");
	}

	// the gift box lists the gifts (the day's attendance reward) and a claim pays it
	[Fact]
	public void ClaimAGift()
	{
		Game.Lobby("SoMia");
		SUser mia = U("SoMia");
		Game.Run("send SceneMaker GiftPanelOpen");
		Game.Until(() => L.m_pGiftPanel.activeSelf, 20, "the gift list");
		// The day's attendance reward is the only gift in the box.
		Assert.Equal("Daily 1 [(300G)]", Label("SceneMaker/GiftPanel/m_pGrid/m_pGiftContent(Clone)/StorageExplain"));
		Game.Run("send SceneMaker/GiftPanel/m_pGrid/m_pGiftContent(Clone) GetStorage");
		Game.Until(() => PlayerManager.GetInst().GetStorageDataList().Count == 0, 20, "the claim");
		// 1000 plus the 300 gift gives 1300, and the box on the server is empty.
		Assert.Equal((1300, 0), (mia.Gold, mia.Gifts.Count));
		Assert.Equal(300, PlayerManager.GetInst().GetGoldAdder());
		// Claiming the last gift closes the panel and hides the gift button's count label.
		Assert.False(L.m_pGiftPanel.activeSelf);
		Assert.False(Game.Active("SceneMaker/m_pGiftBtn/Label"));
	}

	// the SOULGEM coupon puts a soul gem coupon in the gift box, which opens the pick; MAX_SOULGEM_SELECT_COUNT gems spread over
	// owned characters, each up to its collection's need
	[Fact]
	public void SoulGemCouponPicks()
	{
		Game.Lobby("SoNed");
		SUser ned = U("SoNed");
		// Opens the options and the coupon panel, types the SOULGEM code and submits it, all in
		// one run.
		Game.Run("send SceneMaker OnOpenOption", "send SceneMaker OnCouponOpen", "input SceneMaker/m_pCouponPanel/inputBg/idInput SOULGEM", "send SceneMaker OkCoupon");
		Game.Until(() => !L.m_pCouponPanel.activeSelf, 20, "the coupon");
		Game.Run("send SceneMaker GiftPanelOpen");
		// The box then holds two gifts: the attendance reward and the soul gem coupon.
		Game.Until(() => L.m_pGiftPanel.activeSelf && Count(L.m_pGiftPanel.GetComponent<slobby_storagePanel>().m_pGrid.gameObject) == 2, 20, "the gift list");
		Game.Run("send SceneMaker/GiftPanel/m_pGrid/m_pGiftContent(Clone)#1 GetStorage");
		Assert.True(L.m_pSoulGemSelectPanel.activeSelf);
		string row = "send \"SceneMaker/m_pSoulGemSelectPanel/SoulGemCharScrollViewBack/Scroll View/grid/Row1\" AddSoulGem1";
		// Four gems are added to Row1 before submitting.
		Game.Run(row, row, row, row, "send SceneMaker WebRequestSoulStorageReward");
		// That submission leaves the pick open with 4 selected; two more adds bring the total to 5
		// (the sixth add is not counted), and that submission is accepted.
		Assert.Equal(4, L.GetTotalSelectSoulGemCnt());
		Game.Run(row, row, "send SceneMaker WebRequestSoulStorageReward");
		Game.Until(() => !L.m_pSoulGemSelectPanel.activeSelf, 20, "the claim");
		Assert.Equal(5, ned.Chars[100].Soul);
		Assert.Equal(5, CharManager.GetInst().GetCharacterOwn(100).GetSoulGemCnt());
		// The coupon's gift entry, of type 10, is gone from the box.
		Assert.DoesNotContain(ned.Gifts, g => g.Type == 10);
	}

	// the first lobby of the day shows the attendance with the day checked; the button shows it again
	[Fact]
	public void DailyAttendance()
	{
		Game.Lobby("SoOla");
		Game.Until(() => L.m_pAttendacneCheckPanel.activeSelf, 20, "the attendance");
		Transform grid = L.m_pAttendacneCheckPanel.transform.Find("DailyGrid");
		// The attendance grid has seven day slots.
		Assert.Equal(7, grid.childCount);
		Assert.Equal("1", L.m_pAttendacneCheckPanel.transform.Find("Date").GetComponent<UILabel>().text);
		// On day 1 the first slot shows 300G and is checked, and the second is not.
		Assert.Equal(("300G", true, false), (grid.GetChild(0).Find("Label").GetComponent<UILabel>().text, grid.GetChild(0).Find("Check").gameObject.activeSelf, grid.GetChild(1).Find("Check").gameObject.activeSelf));
		// Close and reopen are sent together; the panel is shut right after and reopens
		// asynchronously.
		Game.Run("send SceneMaker CloseDailyPanel", "send SceneMaker OpenDailyPanel");
		Assert.False(L.m_pAttendacneCheckPanel.activeSelf);
		Game.Until(() => L.m_pAttendacneCheckPanel.activeSelf, 20, "the attendance again");
		Assert.Equal(7, grid.childCount);
	}

	// a complete quest of the event pack shows its reward button; the reward is paid once
	[Fact]
	public void EventQuestReward()
	{
		string dir = Game.Lobby("SoPia");
		// Quest 1 of the pack gets the progress [5, 0]; its second value, 0, means not yet
		// rewarded and becomes 1 once claimed.
		lock (S.Lock) U("SoPia").QuestProgress[Store.QuestPack + ".1"] = new[] { 5, 0 };
		Game.Relogin(dir);
		Game.Run("send SceneMaker OpenEventQuest");
		string row = "SceneMaker/m_pEventQuestTabel/m_pEventQuestContent(Clone)";
		Transform second = L.m_pEventQuestTabel.transform.GetChild(1);
		// A progress of 5 is shown as 3/3, and the quest is complete, so its reward button shows.
		Assert.Equal(("3/3", "500G", true), (Label(row + "/ProgressBar/Label"), Label(row + "/Reward"), Game.Active(row + "/RewardBtn")));
		// The second quest, at 0/1, has no reward button.
		Assert.Equal(("0/1", false), (second.Find("ProgressBar/Label").GetComponent<UILabel>().text, second.Find("RewardBtn").gameObject.activeSelf));
		Game.Run("send " + row + " RewardBtn");
		Game.Until(() => PlayerManager.GetInst().m_isEventQuestRewardGet, 20, "the reward");
		// The server pays at once: 1000 plus 500 gives 1500.
		Assert.Equal((1500, 1), (U("SoPia").Gold, U("SoPia").QuestProgress[Store.QuestPack + ".1"][1]));
		Assert.False(L.m_pEventQuestPanel.activeSelf);
		// the lobby's steps go on: the gold box pays the 500 gold, then the pack is asked again and shown claimed
		Game.Until(() => L.m_pGoldBoxOkBtn.activeInHierarchy, 20, "the gold box");
		// The box takes two OK presses, one as it appears and one once it is open.
		Game.Run("send SceneMaker GoldBoxCheckOK");
		Game.Until(() => L.m_pGoldBoxOkBtn.activeInHierarchy, 20, "the gold box open");
		Game.Run("send SceneMaker GoldBoxCheckOK");
		Game.Until(() => L.m_pEventQuestPanel.activeSelf, 20, "the quests again");
		// The client's gold now matches the server's, and the quest shows as complete without a
		// reward button.
		Assert.Equal((1500, true, false), (PlayerManager.GetInst().GetGold(), Game.Active(row + "/Complete"), Game.Active(row + "/RewardBtn")));
	}

	// a friend's room (the friend on the gate server) is listed with the friend's badge; joining it reaches the ready room
	[Fact]
	public void JoinAFriendsRoom()
	{
		Game.Lobby("SoQuin");
		SUser quin = U("SoQuin"), host = NewUser("SoHost");
		// SoHost becomes SoQuin's friend; the host's first history value is set to 9000, and the
		// row's grade sprite is checked below.
		lock (S.Lock) { S.Friendships.Add(new[] { S.NextSrl++, host.Srl, quin.Srl }); host.Hist[0][0] = 9000; }
		using TcpClient gate = new TcpClient("127.0.0.1", S.GatePort);
		// the host's ROOM_JOIN as its client sends it
		string hash = "{'userName':'SoHost','winRate':0,'isReady':false,'team':0,'isNoticeGateRoom':true,'prevSeasonRank':0,'badgeList':[0,0,0],'country':'none',"
			+ "'charInfo':{'charSrl':100,'skill1Slot':0,'skill2Slot':0,'skill3Slot':0,'openSkillSlot':1,'isRandomChar':false}}";
		// The message is written with single quotes, which are then turned into double quotes to
		// form JSON; its version includes the client's csv pack version.
		byte[] body = Encoding.UTF8.GetBytes(("{'userSrl':" + host.Srl + ",'ver':'32." + UpdateManager.GetInst().GetCsvFilePackVer() + "','roomName':'hostroom',"
			+ "'hopeRoomHash':{'roomMap':'RANDOM','userSequence':[0,1,2,3],'mode':0,'seed':1},'userHash':" + hash + "}").Replace('\'', '"'));
		// Frame: a 2-byte length equal to the body length plus 2, a 2-byte message id of 9, then
		// the body, both numbers in BitConverter's machine byte order.
		gate.GetStream().Write(BitConverter.GetBytes((ushort)(body.Length + 2)).Concat(BitConverter.GetBytes((ushort)9)).Concat(body).ToArray());
		// The panel is opened only once the gate lists the room, so the room is there for the list
		// to show.
		Game.Until(() => S.Gate.RoomList().Any(r => r.Value == "hostroom"), 20, "the room");
		Game.Run("send SceneMaker OpenInputRoomId");
		string row = "SceneMaker/m_pInputRoomIdPanel/m_PJoinFriendGrid/m_pJoinFriendContent(Clone)";
		Game.Until(() => L.m_pInputRoomIdPanel.activeSelf, 20, "the room list");
		Assert.Equal(("SoHost", "ui_grade_2"), (Label(row + "/m_pName"), GameObject.Find(row + "/m_pGrade").GetComponent<UISprite>().spriteName));
		Game.Run("send " + row + " Join");
		Game.Until(() => Application.loadedLevelName == "SReady", 20, "the ready room");
		// RoomList pairs each user's srl with the room name; after the join the room holds the
		// host and then SoQuin.
		Assert.Equal(new[] { host.Srl, quin.Srl }, S.Gate.RoomList().Where(r => r.Value == "hostroom").Select(r => r.Key));
	}

	// the join panel offers recommended players; a request to one is sent and drops it from the list
	[Fact]
	public void RecommendedPlayerRequest()
	{
		Game.Lobby("SoRay");
		SUser ray = U("SoRay"), rec = NewUser("SoRec");
		// SoRec's LastAct is set a minute past now; SoRec is then the player offered in the first
		// slot.
		lock (S.Lock) rec.LastAct = Store.Now() + 60;
		Game.Run("send SceneMaker OpenInputRoomId");
		string slot = "SceneMaker/m_pInputRoomIdPanel/RecommendFriendGrid/Child0";
		Game.Until(() => L.m_pInputRoomIdPanel.activeSelf, 20, "the recommended players");
		Assert.Equal("SoRec", Label(slot + "/m_pName"));
		Game.Run("send " + slot + " RequestFriend");
		Game.Until(() => Ok() != null, 20, "the answer");
		Assert.Equal(Text("ADD_FRIEND"), Ok());
		Assert.Contains(S.Requests, q => q[0] == ray.Srl && q[1] == rec.Srl);
		// After the request, SoRec is dropped from the client's recommended list.
		Assert.DoesNotContain(FriendManager.GetInst().GetRecommendFriendList(), f => f.m_iSrl == rec.Srl);
	}
}
