/*
 * Rebuilds the joinable-room list from FriendManager, honouring a player preference, and fills the
 * fixed recommended-friend slots.
 */
using UnityEngine;

public class slobby_joinFriendPanel : MonoBehaviour {

	public UIGrid m_PJoinFriendGrid;
	public GameObject m_pJoinFriendContent;
	public GameObject m_pNotExistFriendLabel;
	
	public void RefreshJoinFriend() {

		// The count is taken up front, and child 0 is destroyed each pass, because
		// DestroyImmediate removes it at once and shifts the next child down to index 0.
		int childCount = m_PJoinFriendGrid.transform.childCount;
		for(int i=0; i<childCount; i++) {
			Transform child = m_PJoinFriendGrid.transform.GetChild(0);
			DestroyImmediate(child.gameObject);
		}

		// The preference defaults to 1 (on). When it is off, no rows are added and the label shows
		// the option text. When it is on, an empty list shows the "not exist" text and a non-empty
		// list hides the label.
		if(PlayerPrefs.GetInt("isNoticeGateRoom", 1) == 1) {
			if(FriendManager.GetInst().GetJoinFriendList().Count != 0) {
				m_pNotExistFriendLabel.SetActive(false);
				for(int i=0; i<FriendManager.GetInst().GetJoinFriendList().Count; i++) {
					GameObject pcontent = NGUITools.AddChild(m_PJoinFriendGrid.gameObject, m_pJoinFriendContent);
					pcontent.transform.localPosition = new Vector3(0, 0, 0);
					pcontent.GetComponent<slobby_joinFriendContent>().InitJoinFriend(FriendManager.GetInst().GetJoinFriendList()[i]);
				}
			}
			else {
				m_pNotExistFriendLabel.SetActive(true);
				m_pNotExistFriendLabel.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ROOM_JOIN_NOTEXIST");
			}
		}
		else {
			m_pNotExistFriendLabel.SetActive(true);
			m_pNotExistFriendLabel.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ROOM_JOIN_OPTION");
		}

		// Lays out the new rows, then scrolls the view back to its start.
		m_PJoinFriendGrid.Reposition();

		transform.Find("JoinScrollView").GetComponent<UIScrollView>().SetDragAmount(0f, 0f, false);
	}

	public void RefreshRecommendFriend() {
		GameObject go = transform.Find("RecommendFriendGrid").gameObject;

		// The number of slots is fixed by the grid's existing children. Spare slots are
		// initialised with null, and friends beyond the slot count are not shown.
		for(int i=0; i<go.transform.childCount; i++) {
			if(i < FriendManager.GetInst().GetRecommendFriendList().Count) {
				go.transform.GetChild(i).GetComponent<slobby_recommendFriendContent>().InitRecommendFriend(FriendManager.GetInst().GetRecommendFriendList()[i]);
			}
			else {
				go.transform.GetChild(i).GetComponent<slobby_recommendFriendContent>().InitRecommendFriend(null);
			}
		}
	}
}
