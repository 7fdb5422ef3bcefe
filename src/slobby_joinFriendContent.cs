/*
 * One row in the list of friends' joinable rooms. InitJoinFriend keeps the room name and fills in
 * the name, flag sprite and grade sprite. Join hands that room name to UserManager and then asks
 * the scene maker to start room matching.
 */
using UnityEngine;

public class slobby_joinFriendContent : MonoBehaviour {

	public string m_strRoomName;

	public GameObject m_pName;
	public GameObject m_pNation;
	public GameObject m_pGrade;

	public void InitJoinFriend(FriendManager.JoinFriendInfo joinFriend) {

		// Lets a drag that starts on this row scroll the parent list.
		gameObject.AddComponent<UIDragScrollView>();
		
		m_strRoomName = joinFriend.m_strRoomName;
		m_pName.GetComponent<UILabel>().text = joinFriend.m_strName;
		m_pNation.GetComponent<UISprite>().spriteName = "game_flag_" + joinFriend.m_strCountryCode;
		m_pGrade.GetComponent<UISprite>().spriteName = "ui_grade_" + joinFriend.m_iRankPoint;
	}

	public void Join() {
		// The room name has to be stored before RoomMatchStart is called.
		UserManager.GetInst().m_strRoomName = m_strRoomName;

		slobby_sceneMaker sSceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
		sSceneMaker.RoomMatchStart();
	}
}
