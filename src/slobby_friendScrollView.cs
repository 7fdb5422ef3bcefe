using UnityEngine;

public class slobby_friendScrollView : MonoBehaviour {

	public UIReuseGrid grid = null;

	/// <summary>
	/// Tab 1 lists the friends. Tab 2 lists the received requests (type 2) and then the sent ones
	/// (type 3). The row reads m_iFriendType to pick its buttons.
	/// </summary>
	public void InitContent(int tab) {
		grid.ClearItem(false);

		int index = 0;
		if(tab == 1) {
			for(int i=0; i<FriendManager.GetInst().GetFriendsList().Count; i++) {
				FriendManager.FriendsInfo friend = FriendManager.GetInst().GetFriendsList()[i];
				friend.Index = index++;
				friend.m_iFriendType = 1;
				grid.AddItem(friend, false);
			}
		}
		else {
			for(int i=0; i<FriendManager.GetInst().GetFriendsRequestedList().Count; i++) {
				FriendManager.FriendsInfo friend = FriendManager.GetInst().GetFriendsRequestedList()[i];
				friend.Index = index++;
				friend.m_iFriendType = 2;
				grid.AddItem(friend, false);
			}
			for(int i=0; i<FriendManager.GetInst().GetFriendsRequestList().Count; i++) {
				FriendManager.FriendsInfo friend = FriendManager.GetInst().GetFriendsRequestList()[i];
				friend.Index = index++;
				friend.m_iFriendType = 3;
				grid.AddItem(friend, false);
			}
		}

		grid.UpdateAllCellData();
	}
}
