/*
 * Runs the lobby friends panel, which has three tabs: the friend list, the friend requests and the
 * recommendation-code rewards. Tab buttons set m_iNowTap and call RefreshFriendsList, which
 * redraws from data held by the FriendManager, PlayerManager and RecommendedManager singletons.
 * Each user action sends a request through WServer.Instance.StartWebRequest and stores the target
 * serial in a field first. The methods with Complete or Error suffixes are not called from inside
 * this class. They read that field back, edit the shared FriendManager lists and then redraw the
 * tab held in m_iNowTap. Before any handler runs, the matching request method must have stored its
 * serial.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ChemiJson;
using Facebook.Unity;

public class slobby_friendsPanel : MonoBehaviour {

	public GameObject m_pFriendContent;
	public GameObject m_pFriendScrollView;
	public GameObject m_pInputFriendNickPanel;
    public GameObject m_pInputMyMessagePanel;
    public GameObject m_pFriendsListBtn;
    public GameObject m_pFriendsRequestListBtn;
    public GameObject m_pFriendsRecommendBtn;
    public GameObject m_pFriendsCount;
	public GameObject m_pUpgradeMaxFriend;
	public GameObject m_pUpgradeMaxFriendBtn;
	public GameObject m_pFriendRecommendTab;
	/// <summary>
	/// Selected tab: 1 is the friend list, 2 is the request list, and any other value is treated as
	/// the recommend tab. Completion handlers pass it back to RefreshFriendsList so the user stays
	/// on the same tab.
	/// </summary>
	public int m_iNowTap;
	/// <summary>
	/// Serial of the friend to delete. WebRequestFriendsDelete takes no argument and sends this
	/// value, so it must be set first. The delete handler then matches it against m_iSrl.
	/// </summary>
	public int m_iDelFriendSrl;
	/// <summary>
	/// User serial whose incoming request is being accepted. It is stored by
	/// WebRequestFriendsRequestedOk and read back by its Complete and Error handlers, so only one
	/// accept can be tracked at a time.
	/// </summary>
	public int m_iOkFriendSrl;
	/// <summary>
	/// User serial of the request being cancelled or denied. WebRequestFriendsRequestedDeniComplete
	/// searches both request lists for it.
	/// </summary>
	public int m_iCancelFriendSrl;
	/// <summary>
	/// Index into PlayerManager's max-friend-count tier list, chosen by UpgradeMaxFriendCount.
	/// OpenUpgradeMaxFriend and MaxUpgradeOk read it to show and check the price of the next tier.
	/// </summary>
	public int m_iMaxFriendsCountIndex;

	public void RequestFriendsList()
	{
		WebRequestGetFriendsList ();
	}
	
	/// <summary>
	/// Comparison for List.Sort that puts the most recently active friend first. For example, a
	/// friend with time 200 against one with 100 returns -1, so the 200 entry sorts ahead. Equal
	/// times return 0, and List.Sort does not keep their earlier order.
	/// </summary>
	public int FriendSort(FriendManager.FriendsInfo f1 , FriendManager.FriendsInfo f2)
	{
		if(f1.m_iLastActionTime > f2.m_iLastActionTime)
			return -1;
		else if(f1.m_iLastActionTime < f2.m_iLastActionTime)
			return 1;
		
		return 0;
	}

	/// <summary>
	/// Activates the panel and redraws it for the given tab. It reads the singleton managers
	/// directly, so callers must update those lists before calling. Values 1 and 2 show the scroll
	/// view, and any other value builds the recommend tab.
	/// </summary>
	public void RefreshFriendsList(int TabType)
    {

		this.gameObject.SetActive(true);

		m_pFriendsRecommendBtn.SetActive(true);

		// Shows the pending-request badge on the request tab button only when the count is
		// non-zero, whichever tab is drawn.
		if (PlayerManager.GetInst().m_iFriendRequestedCount != 0) {
			m_pFriendsRequestListBtn.transform.Find ("RemainRequestCount").gameObject.SetActive (true);
			m_pFriendsRequestListBtn.transform.Find ("RemainRequestCount").GetComponent<UILabel> ().text = PlayerManager.GetInst ().m_iFriendRequestedCount.ToString ();
		} else {
			m_pFriendsRequestListBtn.transform.Find ("RemainRequestCount").gameObject.SetActive (false);
		}

		// Tabs 1 and 2 share the scroll view, so the recommend tab is hidden here. The scroll
		// view's InitContent chooses which list to fill from TabType.
		if (TabType == 1 || TabType == 2) {
			m_pFriendRecommendTab.SetActive (false);

			// All three lists are sorted in place on every refresh, even the ones the chosen tab
			// does not show. This changes the order seen by anyone else reading FriendManager's
			// lists.
			FriendManager.GetInst ().GetFriendsList ().Sort (FriendSort);
			FriendManager.GetInst ().GetFriendsRequestList ().Sort (FriendSort);
			FriendManager.GetInst ().GetFriendsRequestedList ().Sort (FriendSort);

			if (TabType == 1) {

				m_pUpgradeMaxFriendBtn.SetActive (true);

				// The active tab's button and label are drawn white (1,1,1), and the other two are
				// dimmed to 0.3 grey. Each branch repeats this for its own button.
				m_pFriendsListBtn.GetComponent<UIButton> ().defaultColor = new Color (1f, 1f, 1f);
				m_pFriendsListBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (1f, 1f, 1f);

				m_pFriendsRequestListBtn.GetComponent<UIButton> ().defaultColor = new Color (0.3f, 0.3f, 0.3f);
				m_pFriendsRequestListBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (0.3f, 0.3f, 0.3f);

				m_pFriendsRecommendBtn.GetComponent<UIButton> ().defaultColor = new Color (0.3f, 0.3f, 0.3f);
				m_pFriendsRecommendBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (0.3f, 0.3f, 0.3f);

				m_pFriendsCount.SetActive (true);
				// Shows a count such as "FRIENDSLIST 12 / 20", built from the current list size
				// and FriendManager.m_iMaxFriendCount.
				m_pFriendsCount.GetComponent<UILabel> ().text = LanguageManager.GetInst ().GetText ("FRIENDSLIST") + " " + FriendManager.GetInst ().GetFriendsList ().Count + " / " + FriendManager.GetInst ().m_iMaxFriendCount;
			} else if (TabType == 2) {
				m_pUpgradeMaxFriendBtn.SetActive (false);

				m_pFriendsListBtn.GetComponent<UIButton> ().defaultColor = new Color (0.3f, 0.3f, 0.3f);
				m_pFriendsListBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (0.3f, 0.3f, 0.3f);

				m_pFriendsRequestListBtn.GetComponent<UIButton> ().defaultColor = new Color (1f, 1f, 1f);
				m_pFriendsRequestListBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (1f, 1f, 1f);

				m_pFriendsRecommendBtn.GetComponent<UIButton> ().defaultColor = new Color (0.3f, 0.3f, 0.3f);
				m_pFriendsRecommendBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (0.3f, 0.3f, 0.3f);

				m_pFriendsCount.SetActive (false);
			}



			m_pFriendScrollView.GetComponent<slobby_friendScrollView> ().InitContent (TabType);
			m_pFriendScrollView.SetActive (true);

            
        } else {

			// Without a recommendation code the recommend tab is not built. An OK panel is shown
			// and the method returns, leaving the panel active with the previous tab's controls
			// still showing.
			if (PlayerManager.GetInst ().m_strRecommendCode.Equals (string.Empty)) {
				GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker> ().OpenOkPanel ("RECOMMEND_CODE_NOT_EXIST", OkPanel.OKPANELSTATE.RESET);
				return;
			}

			m_pUpgradeMaxFriendBtn.SetActive(false);
			m_pFriendsCount.SetActive (false);
			m_pFriendScrollView.SetActive (false);

			m_pFriendsListBtn.GetComponent<UIButton> ().defaultColor = new Color (0.3f, 0.3f, 0.3f);
			m_pFriendsListBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (0.3f, 0.3f, 0.3f);

			m_pFriendsRequestListBtn.GetComponent<UIButton> ().defaultColor = new Color (0.3f, 0.3f, 0.3f);
			m_pFriendsRequestListBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (0.3f, 0.3f, 0.3f);

			m_pFriendsRecommendBtn.GetComponent<UIButton> ().defaultColor = new Color (1f, 1f, 1f);
			m_pFriendsRecommendBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (1f, 1f, 1f);

			m_pFriendRecommendTab.transform.Find ("Back1").Find ("Code").GetComponent<UILabel> ().text = PlayerManager.GetInst ().m_strRecommendCode.ToString ();
			m_pFriendRecommendTab.transform.Find ("Back2").Find ("RecommendCount2").GetComponent<UILabel> ().text = LanguageManager.GetInst ().GetText ("FRIEND_RECOMMEND_COUNT1", PlayerManager.GetInst ().m_iRecommendCount.ToString ());

			// Progress is the recommend count divided by the reward maximum as floats. For
			// example, 3 recommendations against a maximum of 10 gives 0.3. Counts above the
			// maximum give a value above 1.
			m_pFriendRecommendTab.transform.Find ("Back2").Find ("ProgressBar").GetComponent<UIProgressBar> ().value = (float)PlayerManager.GetInst ().m_iRecommendCount / (float)RecommendedManager.GetInst ().GetRecommendRewardMaxCount ();

			// The reward list is read by fixed index: 0 is the gold reward, 1 league, 2 character
			// and 3 pet. It must therefore hold at least four entries.
			m_pFriendRecommendTab.transform.Find ("Back3").Find ("GoldRewardContent").Find ("Count").GetComponent<UILabel> ().text = LanguageManager.GetInst ().GetText ("FRIEND_RECOMMEND_COUNT1", RecommendedManager.GetInst ().GetRecommendRewardList() [0].m_iCnt.ToString());
			m_pFriendRecommendTab.transform.Find ("Back3").Find ("GoldRewardContent").Find ("Gold").GetComponent<UILabel> ().text = RecommendedManager.GetInst ().GetRecommendRewardList() [0].m_iRewardRef.ToString();

			m_pFriendRecommendTab.transform.Find ("Back3").Find ("LeagueRewardContent").Find ("Count").GetComponent<UILabel> ().text = LanguageManager.GetInst ().GetText ("FRIEND_RECOMMEND_COUNT1", RecommendedManager.GetInst ().GetRecommendRewardList() [1].m_iCnt.ToString());
			m_pFriendRecommendTab.transform.Find ("Back3").Find ("LeagueRewardContent").Find ("League").GetComponent<UILabel> ().text = RecommendedManager.GetInst ().GetRecommendRewardList() [1].m_iRewardRef.ToString();

			m_pFriendRecommendTab.transform.Find ("Back3").Find ("CharRewardContent").Find ("Count").GetComponent<UILabel> ().text = LanguageManager.GetInst ().GetText ("FRIEND_RECOMMEND_COUNT1", RecommendedManager.GetInst ().GetRecommendRewardList() [2].m_iCnt.ToString());
			// For index 2, m_iRewardRefId is the character id. Its info supplies both the display
			// name and the sprite name "char_<name>_thumnail".
			m_pFriendRecommendTab.transform.Find ("Back3").Find ("CharRewardContent").Find ("Name").GetComponent<UILabel> ().text = CharManager.GetInst ().GetCharInfo (RecommendedManager.GetInst ().GetRecommendRewardList () [2].m_iRewardRefId).GetShowName ();
			m_pFriendRecommendTab.transform.Find ("Back3").Find ("CharRewardContent").Find ("Sprite").GetComponent<UISprite> ().spriteName = "char_" + CharManager.GetInst ().GetCharInfo (RecommendedManager.GetInst ().GetRecommendRewardList () [2].m_iRewardRefId).GetName () + "_thumnail";
			// MakePixelPerfect resets the sprite to its native size. The scale is set after it so
			// the 0.7 shrink is not undone, and the pet sprite below uses 1.4 the same way.
			m_pFriendRecommendTab.transform.Find ("Back3").Find ("CharRewardContent").Find ("Sprite").GetComponent<UISprite> ().MakePixelPerfect ();
			m_pFriendRecommendTab.transform.Find ("Back3").Find ("CharRewardContent").Find ("Sprite").localScale = new Vector3 (0.7f, 0.7f, 1f);


			m_pFriendRecommendTab.transform.Find ("Back3").Find ("PetRewardContent").Find ("Count").GetComponent<UILabel> ().text = LanguageManager.GetInst ().GetText ("FRIEND_RECOMMEND_COUNT1", RecommendedManager.GetInst ().GetRecommendRewardList() [3].m_iCnt.ToString());
			m_pFriendRecommendTab.transform.Find ("Back3").Find ("PetRewardContent").Find ("Name").GetComponent<UILabel> ().text = PetManager.GetInst ().GetPetInfo (RecommendedManager.GetInst ().GetRecommendRewardList () [3].m_iRewardRefId).GetShowName();
			m_pFriendRecommendTab.transform.Find ("Back3").Find ("PetRewardContent").Find ("Sprite").GetComponent<UISprite> ().spriteName = "pet_" + PetManager.GetInst ().GetPetInfo (RecommendedManager.GetInst ().GetRecommendRewardList () [3].m_iRewardRefId).GetName () + "_thumbnail";
			m_pFriendRecommendTab.transform.Find ("Back3").Find ("PetRewardContent").Find ("Sprite").GetComponent<UISprite> ().MakePixelPerfect ();
			m_pFriendRecommendTab.transform.Find ("Back3").Find ("PetRewardContent").Find ("Sprite").localScale = new Vector3 (1.4f, 1.4f, 1f);
			m_pFriendRecommendTab.transform.Find ("Back3").Find ("PetRewardContent").Find ("Explain").GetComponent<UILabel> ().text = LanguageManager.GetInst ().GetText ("FRIEND_RECOMMEND_PET");

			// The check marks are filled in by thresholds, which must run in ascending order for
			// this cascade to work. A reward shows "game_scrollcheck" once the count reaches its
			// m_iCnt, and "game_scrollcheck_b" until then. For example, with thresholds 1, 3, 5
			// and 10 and a count of 4, the third branch runs: gold and league are checked,
			// character and pet are not.
			if (PlayerManager.GetInst ().m_iRecommendCount < RecommendedManager.GetInst().GetRecommendRewardList()[0].m_iCnt) {
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("GoldRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck_b";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("LeagueRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck_b";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("CharRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck_b";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("PetRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck_b";

			} else if (PlayerManager.GetInst ().m_iRecommendCount < RecommendedManager.GetInst().GetRecommendRewardList()[1].m_iCnt) {
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("GoldRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("LeagueRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck_b";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("CharRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck_b";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("PetRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck_b";
			}  else if (PlayerManager.GetInst ().m_iRecommendCount < RecommendedManager.GetInst().GetRecommendRewardList()[2].m_iCnt) {
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("GoldRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("LeagueRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("CharRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck_b";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("PetRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck_b";
			}  else if (PlayerManager.GetInst ().m_iRecommendCount < RecommendedManager.GetInst().GetRecommendRewardList()[3].m_iCnt) {
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("GoldRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("LeagueRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("CharRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("PetRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck_b";
			}  else if (PlayerManager.GetInst ().m_iRecommendCount >= RecommendedManager.GetInst().GetRecommendRewardList()[3].m_iCnt) {
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("GoldRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("LeagueRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("CharRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck";
				m_pFriendRecommendTab.transform.Find ("Back3").Find ("PetRewardContent").Find ("Check").GetComponent<UISprite> ().spriteName = "game_scrollcheck";
			}


			// The recommend tab is activated only after all its labels are filled.
			m_pFriendRecommendTab.SetActive (true);
		}
    }

    /// <summary>
    /// Tab-button handlers. Each stores its tab number in m_iNowTap and then redraws.
    /// FriendRecommendTab below uses 3, which RefreshFriendsList treats as "not 1 or 2".
    /// </summary>
    public void FriendsListTab()
    {
		m_iNowTap = 1;
		RefreshFriendsList (m_iNowTap);
    }

    public void FriendsRequestTab()
    {
		m_iNowTap = 2;
		RefreshFriendsList (m_iNowTap);
    }

	public void FriendRecommendTab()
	{
		m_iNowTap = 3;
		RefreshFriendsList (m_iNowTap);
	}

    public void InputFriendNickOpen()
    {
        m_pInputFriendNickPanel.SetActive(true);
    }

    public void InputFriendNickClose()
    {
        m_pInputFriendNickPanel.SetActive(false);
    }

    /// <summary>
    /// Refuses a request to oneself by exact, case-sensitive string comparison with the player's
    /// show name. Any other text, including an empty field, is sent to the server as a user name.
    /// </summary>
    public void InputFriendNickOk()
    {
        if (m_pInputFriendNickPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().value.Equals(PlayerManager.GetInst().GetShowName()))
        {
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_NOT_ME"), OkPanel.OKPANELSTATE.NORMAL);
            return;
        }

        WebRequestFriendRequest(m_pInputFriendNickPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().value);
    }

    /// <summary>
    /// Opens the profile-message editor, filled with the current character's thumbnail, the
    /// player's name and the stored profile text.
    /// </summary>
    public void InputMyMessageOpen()
    {
        m_pInputMyMessagePanel.SetActive(true);

        m_pInputMyMessagePanel.transform.Find("FriendsContent").Find("UserImage").Find("char_thum").GetComponent<UISprite>().spriteName = "char_" + CharManager.GetInst().GetCharInfo(CharManager.GetInst().GetCurCharacter().GetChar().GetId()).GetName() + "_thumnail";
        m_pInputMyMessagePanel.transform.Find("FriendsContent").Find("UserImage").Find("char_thum").GetComponent<UISprite>().MakePixelPerfect();
        m_pInputMyMessagePanel.transform.Find("FriendsContent").Find("Name").GetComponent<UILabel>().text = PlayerManager.GetInst().GetShowName();
        m_pInputMyMessagePanel.transform.Find("FriendsContent").Find("MessageInput").GetComponent<UIInput>().value = PlayerManager.GetInst().m_strProfile;

    }

    public void InputMyMessageClose()
    {
        m_pInputMyMessagePanel.SetActive(false);
    }

    /// <summary>
    /// The local profile is overwritten before the request is sent. WebRequestMyMessageChangeError
    /// does nothing, so after a failed request the local value still holds the new text.
    /// </summary>
    public void InputMyMessageOk()
    {
        string outStr = m_pInputMyMessagePanel.transform.Find("FriendsContent").Find("MessageInput").GetComponent<UIInput>().value;

        PlayerManager.GetInst().m_strProfile = outStr;

        WebRequestMyMessageChange(outStr);
    }

    /// <summary>
    /// Requests the friend data with no parameters. This class does not fill FriendManager itself;
    /// the Complete handler only redraws, so the lists must already be updated when it runs.
    /// </summary>
    public void WebRequestGetFriendsList()
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        string strUrl = "friend/gets";
        WServer.Instance.StartWebRequest(strUrl, param, gameObject, true);
    }
    /// <summary>
    /// Always switches to the friend-list tab after loading, whichever tab was selected before.
    /// </summary>
    public void WebRequestGetFriendsListComplete()
    {
        m_iNowTap = 1;
        RefreshFriendsList(m_iNowTap);
    }
    public void WebRequestGetFriendsListError(int failType)
    {

    }

    public void WebRequestMyMessageChange(string profile)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("profile", profile);

        string strUrl = "user/update";
        WServer.Instance.StartWebRequest(strUrl, param, gameObject, true);
    }

    public void WebRequestMyMessageChangeComplete()
    {
        InputMyMessageClose();
        RefreshFriendsList(1);
    }

    public void WebRequestMyMessageChangeError(int failType)
    {

    }


    /// <summary>
    /// Sends a friend request by user name, which is the nickname-input path. The int overload
    /// below hits the same "friend/req" endpoint but sends "userSrl" instead of "userName".
    /// </summary>
    public void WebRequestFriendRequest(string name)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("userName", name);

        string strUrl = "friend/req";
        WServer.Instance.StartWebRequest(strUrl, param, gameObject, true);
    }

    public void WebRequestFriendRequest(int srl)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("userSrl", srl);

        string strUrl = "friend/req";
        WServer.Instance.StartWebRequest(strUrl, param, gameObject, true);
    }

    /// <summary>
    /// On success the nickname input is closed, the current tab is redrawn and a confirmation is
    /// shown. No local list is changed here.
    /// </summary>
    public void WebRequestFriendRequestComplete()
    {
		m_pInputFriendNickPanel.SetActive (false);
		RefreshFriendsList (m_iNowTap);
        GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_REQUESTCOMPLETE"), OkPanel.OKPANELSTATE.NORMAL);
    }
    /// <summary>
    /// Closes the input panel and maps the server's failType codes 1 to 7 to localized messages.
    /// Any other code only closes the panel, with no message.
    /// </summary>
    public void WebRequestFriendRequestError(int failType)
    {
		m_pInputFriendNickPanel.SetActive (false);
        if (failType == 1)
        {
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_NOT_EXIST"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 2)
        {
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_DENY"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 3)
        {
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_MAX_FRIEND"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 4)
		{
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_TARGET_MAX_FRIEND"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 5)
		{
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_EXIST"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 6)
		{
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_EXIST_REQUEST"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 7)
        {
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_NOT_ME"), OkPanel.OKPANELSTATE.NORMAL);
        }

    }

    public void WebRequestFriendsDelete()
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("srl", m_iDelFriendSrl);

        string strUrl = "friend/del";
        WServer.Instance.StartWebRequest(strUrl, param, gameObject, true);
    }

    /// <summary>
    /// Removes the first friend whose m_iSrl equals m_iDelFriendSrl. The break matters because
    /// RemoveAt shifts later entries down, and it also means only the first match is removed. If
    /// nothing matches, the list is left unchanged but the tab is still redrawn.
    /// </summary>
    public void WebRequestFriendsDeleteComplete()
    {
        for (int iCnt = 0; iCnt < FriendManager.GetInst().GetFriendsList().Count; iCnt++)
        {
            if (FriendManager.GetInst().GetFriendsList()[iCnt].m_iSrl == m_iDelFriendSrl)
            {
                FriendManager.GetInst().GetFriendsList().RemoveAt(iCnt);
                break;
            }
        }

		RefreshFriendsList (m_iNowTap);
    }
    public void WebRequestFriendsDeleteError(int failType)
    {

    }

    public void WebRequestFriendsRequestedOk(int userSrl)
    {
        m_iOkFriendSrl = userSrl;

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("userSrl", userSrl);

        string strUrl = "friend/reqAccept";
        WServer.Instance.StartWebRequest(strUrl, param, gameObject, true);
    }

    /// <summary>
    /// Moves the accepted user from the requested list to the friend list. It copies the listed
    /// fields into a new FriendsInfo, and any field not copied here keeps the value the constructor
    /// gives it. The entry is added before it is removed so the data is read while the index is
    /// still valid, then the loop breaks because the list has shifted.
    /// </summary>
    public void WebRequestFriendsRequestedOkComplete()
    {
        for (int iCnt = 0; iCnt < FriendManager.GetInst().GetFriendsRequestedList().Count; iCnt++)
        {
            if (FriendManager.GetInst().GetFriendsRequestedList()[iCnt].m_iFriendUserSrl == m_iOkFriendSrl)
            {
                FriendManager.FriendsInfo friendData = new FriendManager.FriendsInfo();

                friendData.m_iFriendUserSrl = FriendManager.GetInst().GetFriendsRequestedList()[iCnt].m_iFriendUserSrl;
                friendData.m_iRegdate = FriendManager.GetInst().GetFriendsRequestedList()[iCnt].m_iRegdate;
                friendData.m_strName = FriendManager.GetInst().GetFriendsRequestedList()[iCnt].m_strName;
                friendData.m_iRankPoint = FriendManager.GetInst().GetFriendsRequestedList()[iCnt].m_iRankPoint;
                friendData.m_strContryCode = FriendManager.GetInst().GetFriendsRequestedList()[iCnt].m_strContryCode;
                friendData.m_iMountCharacterId = FriendManager.GetInst().GetFriendsRequestedList()[iCnt].m_iMountCharacterId;
                friendData.m_strProfile = FriendManager.GetInst().GetFriendsRequestedList()[iCnt].m_strProfile;

                FriendManager.GetInst().GetFriendsList().Add(friendData);
                FriendManager.GetInst().GetFriendsRequestedList().RemoveAt(iCnt);

                break;
            }
        }

        RefreshFriendsList(m_iNowTap);
    }
    /// <summary>
    /// failType 2 means the requesting user no longer exists. The stale entry is removed from the
    /// requested list and the tab is redrawn before the message appears. Other codes only show a
    /// message, and codes outside 1 to 5 do nothing.
    /// </summary>
    public void WebRequestFriendsRequestedOkError(int failType)
    {
        if (failType == 1)
        {
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_WRONG"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 2)
        {
            for (int iCnt = 0; iCnt < FriendManager.GetInst().GetFriendsRequestedList().Count; iCnt++)
            {
                if (FriendManager.GetInst().GetFriendsRequestedList()[iCnt].m_iFriendUserSrl == m_iOkFriendSrl)
                {
                    FriendManager.GetInst().GetFriendsRequestedList().RemoveAt(iCnt);
                    break;
                }
            }
            RefreshFriendsList(m_iNowTap);
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_NOT_EXIST"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 3)
        {
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_MAX_FRIEND"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 4)
        {
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_TARGET_MAX_FRIEND"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 5)
        {
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_EXIST"), OkPanel.OKPANELSTATE.NORMAL);
        }

    }

    /// <summary>
    /// Cancels a friend request. The type argument is passed to the server unchanged. The serial is
    /// saved for the Complete handler, which cannot tell which list it came from.
    /// </summary>
    public void WebRequestFriendsRequestedDeni(int userSrl , int type)
    {
        m_iCancelFriendSrl = userSrl;
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("userSrl", userSrl);
        param.Add("type" , type);

        string strUrl = "friend/reqCancel";
        WServer.Instance.StartWebRequest(strUrl, param, gameObject, true);
    }

    public void WebRequestFriendsRequestedDeniComplete()
    {

        // The same serial is searched in both the incoming and outgoing request lists, removing at
        // most one entry from each. Either list may contain the user.
        for (int iCnt = 0; iCnt < FriendManager.GetInst().GetFriendsRequestedList().Count; iCnt++)
        {
            if (FriendManager.GetInst().GetFriendsRequestedList()[iCnt].m_iFriendUserSrl == m_iCancelFriendSrl)
            {
                FriendManager.GetInst().GetFriendsRequestedList().RemoveAt(iCnt);
                break;
            }
        }

        for (int iCnt = 0; iCnt < FriendManager.GetInst().GetFriendsRequestList().Count; iCnt++)
        {
            if (FriendManager.GetInst().GetFriendsRequestList()[iCnt].m_iFriendUserSrl == m_iCancelFriendSrl)
            {
                FriendManager.GetInst().GetFriendsRequestList().RemoveAt(iCnt);
                break;
            }
        }

        RefreshFriendsList(m_iNowTap);
    }
    public void WebRequestFriendsRequestedDeniError(int failType)
    {

    }
	

	/// <summary>
	/// Finds the first tier whose m_iMaxFriendCount is above the player's current maximum, so the
	/// tier list is expected in ascending order. For example, with a current maximum of 20 and
	/// tiers 20, 30 and 40, the index becomes 1 and the offer is 30. An empty list, or no larger
	/// tier, shows the "cannot upgrade" message instead.
	/// </summary>
	public void UpgradeMaxFriendCount()
	{
		m_iMaxFriendsCountIndex = 0;

		bool bMax = true;


		for(int i=0; i<PlayerManager.GetInst().GetMaxFriendCountList().Count; i++)
		{
			if (FriendManager.GetInst ().m_iMaxFriendCount < PlayerManager.GetInst ().GetMaxFriendCountList () [i].m_iMaxFriendCount) 
			{
				bMax = false;
				m_iMaxFriendsCountIndex = i;
				break;
			}
		}

		if (bMax) 
		{
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("NOT_UPGRADE_MAXFRIENDCOUNT"), OkPanel.OKPANELSTATE.NORMAL);
            return;
		}
		else
		{
			OpenUpgradeMaxFriend ();
		}
	}

    public void WebRequestUpgradeMaxFriendCount()
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        string strUrl = "user/upgradeMaxFriendCnt";
        WServer.Instance.StartWebRequest(strUrl, param, this.gameObject, true);
    }

    /// <summary>
    /// Redraws only the count label and the top bar's gold display. It does not call
    /// RefreshFriendsList, and it reads m_iMaxFriendCount as it stands when this runs, because this
    /// class never changes that value.
    /// </summary>
    public void WebRequestUpgradeMaxFriendCountComplete()
    {
		m_pFriendsCount.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("FRIENDSLIST") + " " + FriendManager.GetInst().GetFriendsList().Count + " / " + FriendManager.GetInst().m_iMaxFriendCount;
		// The top bar is found by its instantiated object name "TopBar1(Clone)", so this lookup
		// depends on that prefab being spawned under that name.
		GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().RefreshGoldLeaguePoint();
    }

	/// <summary>
	/// Only failType 1 shows a message; any other failure is ignored.
	/// </summary>
	public void WebRequestUpgradeMaxFriendCountFail(int failType)
	{
		if (failType == 1)
		{
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker> ().OpenOkPanel (LanguageManager.GetInst ().GetText ("NOT_UPGRADE_MAXFRIENDCOUNT"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

	/// <summary>
	/// Fills the dialog with the current and next maximum and shows the tier's gold price on the OK
	/// button. It depends on m_iMaxFriendsCountIndex, so it must follow UpgradeMaxFriendCount.
	/// </summary>
	public void OpenUpgradeMaxFriend()
	{
		m_pUpgradeMaxFriend.SetActive (true);

		m_pUpgradeMaxFriend.transform.Find ("Dialog").Find("body").GetComponent<UILabel> ().text = LanguageManager.GetInst().GetText("UPGRADE_MAXFRIENDCOUNT", FriendManager.GetInst().m_iMaxFriendCount.ToString(), PlayerManager.GetInst().GetMaxFriendCountList()[m_iMaxFriendsCountIndex].m_iMaxFriendCount.ToString());
		m_pUpgradeMaxFriend.transform.Find ("Dialog").Find ("okBtn").Find ("Background").Find ("Label").GetComponent<UILabel> ().text = PlayerManager.GetInst().GetMaxFriendCountList()[m_iMaxFriendsCountIndex].m_iGold.ToString();
	}

	/// <summary>
	/// The dialog is closed first. The player's gold is checked against the chosen tier's price
	/// before any request is sent; if it is short, the shop prompt opens instead. The request
	/// itself carries no tier.
	/// </summary>
	public void MaxUpgradeOk()
	{
		m_pUpgradeMaxFriend.SetActive (false);

		if (PlayerManager.GetInst ().GetGold () < PlayerManager.GetInst ().GetMaxFriendCountList () [m_iMaxFriendsCountIndex].m_iGold) {
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker> ().OpenOkCancelPanel (LanguageManager.GetInst ().GetText ("LACK_GOLDGOSHOP"), OkCancelPanel.OKCANCELPANELSTATE.LACKGOLD);
			return;
		}

		WebRequestUpgradeMaxFriendCount ();
	}

	public void MaxUpradeCancel()
	{
		m_pUpgradeMaxFriend.SetActive (false);
	}

    /// <summary>
    /// Opens the Facebook mobile app-invite dialog with an app link and a preview image. The
    /// outcome only reaches FBFriendsInviteCallback, which logs it.
    /// </summary>
    public void FBFriendsInvite()
    {
        FB.Mobile.AppInvite(new Uri("https://fb.me/YOUR_APP_LINK_ID"), 
                            new Uri("http://cdn.example/title.png"),
                            FBFriendsInviteCallback);
    }

    /// <summary>
    /// Writes the cancel flag, the error, the raw response and each key and value of the result
    /// dictionary to the log. The panel state is not changed.
    /// </summary>
    void FBFriendsInviteCallback(IResult result)
    {
        SubUtil.ShowLog("Facebook app invite result");
        SubUtil.ShowLog(result.Cancelled);
        SubUtil.ShowLog(result.Error);
        SubUtil.ShowLog(result.RawResult);
        foreach (var entry in result.ResultDictionary)
        {
            SubUtil.ShowLog(entry.Key + entry.Value);
        }
    }

    public void ShareGameLink()
    {
        // Shares a localized message that has the player's recommendation code filled into the
        // SHARE_GAME_LINK text.
        SubUtil.ShareGameLink(LanguageManager.GetInst().GetText("SHARE_GAME_LINK", PlayerManager.GetInst().m_strRecommendCode));
    }
}
