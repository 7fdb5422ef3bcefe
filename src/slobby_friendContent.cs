/*
 * Shows one friend or friend request in a reusable scroll-view cell. UpdateData fills the labels
 * and sprites from a FriendsInfo and keeps it, so each button handler acts on the row currently
 * bound to this reused cell. The handlers pass that info's serials to slobby_friendsPanel or open
 * the scene's confirm dialog.
 */
using UnityEngine;

public class slobby_friendContent : UIReuseScrollViewCell {

	/// <summary>
	/// m_iFriendType: 1 a friend (delete), 2 a received request (accept, refuse), 3 a sent request
	/// (refuse cancels it).
	/// </summary>
	FriendManager.FriendsInfo friendsInfo;

	public override void UpdateData(IReuseCellData CellData) {

		// CellData must be a FriendsInfo, or the next line fails.
		friendsInfo = CellData as FriendManager.FriendsInfo;

		transform.Find("Name").GetComponent<UILabel>().text = friendsInfo.m_strName;
		transform.Find("Message").GetComponent<UILabel>().text = friendsInfo.m_strProfile;
		transform.Find("Grade").GetComponent<UISprite>().spriteName = "ui_grade_" + ExpTable.GetInst().GetGradeByRankPoint(friendsInfo.m_iRankPoint);
		transform.Find("Nation").GetComponent<UISprite>().spriteName = "game_flag_" + friendsInfo.m_strContryCode;
		transform.Find("UserImage").Find("char_thum").GetComponent<UISprite>().spriteName = "char_" + CharManager.GetInst().GetCharInfo(friendsInfo.m_iMountCharacterId).GetName() + "_thumnail";
		transform.Find("UserImage").Find("char_thum").GetComponent<UISprite>().MakePixelPerfect();

		// Type 1 shows only Delete, type 2 shows Accept and Refuse, and type 3 shows only Refuse.
		transform.Find("DeleteBtn").gameObject.SetActive(friendsInfo.m_iFriendType == 1);
		transform.Find("AcceptBtn").gameObject.SetActive(friendsInfo.m_iFriendType == 2);
		transform.Find("RefuseBtn").gameObject.SetActive(friendsInfo.m_iFriendType != 1);
	}

	public void DeleteFriend() {
		// The OkCancelPanel's FRIEND_DELETE state sends friend/del with this srl.
		GameObject.Find("FriendsPanel").GetComponent<slobby_friendsPanel>().m_iDelFriendSrl = friendsInfo.m_iSrl;
		// Deletion uses m_iSrl and waits for the dialog's confirmation, while accept and refuse
		// use m_iFriendUserSrl and send at once.
		GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkCancelPanel(LanguageManager.GetInst().GetText("FRIEND_DELETE"), OkCancelPanel.OKCANCELPANELSTATE.FRIEND_DELETE);
	}

	public void AcceptFriend() {
		GameObject.Find("FriendsPanel").GetComponent<slobby_friendsPanel>().WebRequestFriendsRequestedOk(friendsInfo.m_iFriendUserSrl);
	}

	public void RefuseFriend() {
		// One handler serves types 2 and 3, so the type is passed along for the panel to tell the
		// two apart.
		GameObject.Find("FriendsPanel").GetComponent<slobby_friendsPanel>().WebRequestFriendsRequestedDeni(friendsInfo.m_iFriendUserSrl, friendsInfo.m_iFriendType);
	}
}
