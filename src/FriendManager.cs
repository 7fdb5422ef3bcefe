/*
 * Caches social data parsed from server JSON: accepted friends, the friendRequests and
 * friendRequesteds lists, room entries with their users, and recommended players. ParseFriendsList
 * rebuilds the three friend lists wholesale, and ParseFriendRequest adds or moves a single entry.
 * ParseJoinFriend rebuilds the room list and, when recommendations are sent, the recommendation
 * list along with its timestamp. The getters return the live lists, so changes callers make to
 * them alter the manager's state.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using ChemiJson;

public class FriendManager 
{
	private static FriendManager m_pInst;

	public class JoinFriendInfo
	{
		public int m_iSrl;
		public int m_iRankPoint;
		public string m_strRoomName;
		public string m_strName;
		public string m_strCountryCode;
	}

	/// <summary>
	/// This record is shared by accepted friends and both request lists. m_iSrl is filled only for
	/// accepted friends, and the fields read from "user" stay at their defaults when that object is
	/// absent.
	/// </summary>
	public class FriendsInfo : IReuseCellData
	{
		/// <summary>
		/// Index simply wraps the public m_Index field, so either one reads or writes the same
		/// value.
		/// </summary>
		public int Index
		{
			get { return m_Index; }
			set { m_Index = value; }
		}
		public int m_Index;

		public int m_iFriendType;
		public int m_iSrl;
		public int m_iMountCharacterId;
		public int m_iFriendUserSrl;
		public int m_iRegdate;
		public int m_iLastActionTime;
		public int m_iRankPoint;
		public string m_strName;
		public string m_strProfile;
		public string m_strContryCode;
		public bool m_isDelete;
	}

	public class RecommendFriendInfo
	{
		public int m_iSrl;
		public string m_strName;
		public string m_strNation;
		public int m_iMountChar;
		public int m_iRankPoint;
	}

	/// <summary>
	/// Accepted friends; m_kFriendsRequestList and m_kFriendsRequestedList are filled from the
	/// friendRequests and friendRequesteds arrays respectively.
	/// </summary>
	private List<FriendsInfo> m_kFriendsList;
	private List<FriendsInfo> m_kFriendsRequestList;
	private List<FriendsInfo> m_kFriendsRequestedList;
	private List<JoinFriendInfo> m_kJoinFriendList;
	private List<RecommendFriendInfo> m_kRecommenFriendList;
	
	/// <summary>
	/// Server time at which m_kRecommenFriendList was last rebuilt; it stays unchanged when a reply
	/// carries no referFriends.
	/// </summary>
	public int m_iRecommandFriendUpdateTime;
	public int m_iMaxFriendCount;
	
	public FriendManager()
	{
		m_kFriendsList = new List<FriendsInfo>();
		m_kFriendsRequestList = new List<FriendsInfo>();
		m_kFriendsRequestedList = new List<FriendsInfo>();
		m_kJoinFriendList = new List<JoinFriendInfo>();
		m_kRecommenFriendList = new List<RecommendFriendInfo>();
	}
	 
	public static FriendManager GetInst()
	{
		if (m_pInst == null)
			m_pInst = new FriendManager();
		
		return m_pInst;
	}
	
	/// <summary>
	/// Dropping the instance means the next GetInst returns a new manager with empty lists.
	/// </summary>
	public static void Destroy()
	{
		m_pInst = null;
	}

	public void ParseFriendsList(JsonObjectCollection data)
	{
		// Each of the three arrays is iterated below, so every key must be present as an array,
		// even if it is empty.
		JsonArrayCollection friends = (JsonArrayCollection)data["friends"];
		JsonArrayCollection friend_Requesteds = (JsonArrayCollection)data["friendRequesteds"];
		JsonArrayCollection friend_Requests = (JsonArrayCollection)data["friendRequests"];
		
		// The lists are cleared and refilled in place, so this reply replaces the whole friend
		// state rather than merging into it, and references returned earlier by the getters see
		// the new contents.
		m_kFriendsList.Clear();
		m_kFriendsRequestList.Clear();
		m_kFriendsRequestedList.Clear();

		for(int i = 0 ; i < friends.Count ; i++)
		{
			JsonObjectCollection _object = (JsonObjectCollection)friends[i];
			FriendsInfo _friend = new FriendsInfo();
			_friend.m_iSrl = int.Parse(_object["srl"].GetValue().ToString());
			_friend.m_iFriendUserSrl = int.Parse(_object["friendUserSrl"].GetValue().ToString());

			if(_object["user"] != null)
			{
				JsonObjectCollection _user = (JsonObjectCollection)_object["user"];
				_friend.m_strName = _user["name"].GetValue().ToString();
				_friend.m_iMountCharacterId = int.Parse(_user["mountCharacterCsvId"].GetValue().ToString());
				// Nullable user fields fall back to defaults: an empty profile, country "none",
				// and zero for rank points and last action time. name and mountCharacterCsvId have
				// no fallback.
				if(_user["profile"].GetValue() != null)
				{
					_friend.m_strProfile = _user["profile"].GetValue().ToString();
				}else
				{
					_friend.m_strProfile = string.Empty;
				}
				if(_user["countryCode"].GetValue() != null)
				{
					_friend.m_strContryCode = _user["countryCode"].GetValue().ToString();
				}else
				{
					_friend.m_strContryCode = "none";
				}
				if(_user["rankPoint"].GetValue() != null)
				{
					_friend.m_iRankPoint = int.Parse(_user["rankPoint"].GetValue().ToString());
				}else
				{
					_friend.m_iRankPoint = 0;
				}
				if(_user["lastActTime"].GetValue() != null)
				{
					_friend.m_iLastActionTime = int.Parse(_user["lastActTime"].GetValue().ToString());
				}else
				{
					_friend.m_iLastActionTime = 0;
				}
			}
			
			// isDelete is parsed with bool.Parse, so its text must be true or false in any letter
			// case.
			_friend.m_isDelete = bool.Parse(_object["isDelete"].GetValue().ToString());
			
			m_kFriendsList.Add(_friend);
		}
		
		for(int i = 0 ; i < friend_Requesteds.Count ; i ++)
		{
			JsonObjectCollection _object = (JsonObjectCollection)friend_Requesteds[i];
			FriendsInfo _friend = new FriendsInfo();
			// Requested and request entries read only friendUserSrl at the top level, so their
			// m_iSrl and m_isDelete keep their defaults.
			_friend.m_iFriendUserSrl = int.Parse(_object["friendUserSrl"].GetValue().ToString());

			if(_object["user"] != null)
			{
				JsonObjectCollection _user = (JsonObjectCollection)_object["user"];
				_friend.m_strName = _user["name"].GetValue().ToString();
				_friend.m_iMountCharacterId = int.Parse(_user["mountCharacterCsvId"].GetValue().ToString());
				if(_user["profile"].GetValue() != null)
				{
					_friend.m_strProfile = _user["profile"].GetValue().ToString();
				}else
				{
					_friend.m_strProfile = string.Empty;
				}
				if(_user["countryCode"].GetValue() != null)
				{
					_friend.m_strContryCode = _user["countryCode"].GetValue().ToString();
				}else
				{
					_friend.m_strContryCode = "none";
				}
				if(_user["rankPoint"].GetValue() != null)
				{
					_friend.m_iRankPoint = int.Parse(_user["rankPoint"].GetValue().ToString());
				}else
				{
					_friend.m_iRankPoint = 0;
				}
				if(_user["lastActTime"].GetValue() != null)
				{
					_friend.m_iLastActionTime = int.Parse(_user["lastActTime"].GetValue().ToString());
				}else
				{
					_friend.m_iLastActionTime = 0;
				}
			}
			
			m_kFriendsRequestedList.Add(_friend);
		}
		
		for(int i = 0 ; i < friend_Requests.Count ; i ++)
		{
			JsonObjectCollection _object = (JsonObjectCollection)friend_Requests[i];
			FriendsInfo _friend = new FriendsInfo();
			_friend.m_iFriendUserSrl = int.Parse(_object["friendUserSrl"].GetValue().ToString());
			
			if(_object["user"] != null)
			{
				JsonObjectCollection _user = (JsonObjectCollection)_object["user"];
				_friend.m_strName = _user["name"].GetValue().ToString();
				_friend.m_iMountCharacterId = int.Parse(_user["mountCharacterCsvId"].GetValue().ToString());
				if(_user["profile"].GetValue() != null)
				{
					_friend.m_strProfile = _user["profile"].GetValue().ToString();
				}else
				{
					_friend.m_strProfile = string.Empty;
				}
				if(_user["countryCode"].GetValue() != null)
				{
					_friend.m_strContryCode = _user["countryCode"].GetValue().ToString();
				}else
				{
					_friend.m_strContryCode = "none";
				}
				if(_user["rankPoint"].GetValue() != null)
				{
					_friend.m_iRankPoint = int.Parse(_user["rankPoint"].GetValue().ToString());
				}else
				{
					_friend.m_iRankPoint = 0;
				}
				if(_user["lastActTime"].GetValue() != null)
				{
					_friend.m_iLastActionTime = int.Parse(_user["lastActTime"].GetValue().ToString());
				}else
				{
					_friend.m_iLastActionTime = 0;
				}
			}
			
			m_kFriendsRequestList.Add(_friend);
		}
	}
	
	public void ParseFriendRequest(JsonObjectCollection data)
	{
		// Builds one FriendsInfo from friendUser; its srl goes to m_iFriendUserSrl, with 0 when
		// the value is null.
		JsonObjectCollection UserData = (JsonObjectCollection)data["friendUser"];
		FriendsInfo _friend = new FriendsInfo();
		
		_friend.m_strName = UserData["name"].GetValue().ToString();
		_friend.m_iMountCharacterId = int.Parse(UserData["mountCharacterCsvId"].GetValue().ToString());
		if(UserData["profile"].GetValue() != null)
		{
			_friend.m_strProfile = UserData["profile"].GetValue().ToString();
		}else
		{
			_friend.m_strProfile = string.Empty;
		}
		if(UserData["countryCode"].GetValue() != null)
		{
			_friend.m_strContryCode = UserData["countryCode"].GetValue().ToString();
		}else
		{
			_friend.m_strContryCode = "none";
		}
		if(UserData["lastActTime"].GetValue() != null)
		{
			_friend.m_iLastActionTime = int.Parse(UserData["lastActTime"].GetValue().ToString());
		}else
		{
			_friend.m_iLastActionTime = 0;
		}
		if(UserData["rankPoint"].GetValue() != null)
		{
			_friend.m_iRankPoint = int.Parse(UserData["rankPoint"].GetValue().ToString());
		}else
		{
			_friend.m_iRankPoint = 0;
		}
		if(UserData["srl"].GetValue() != null)
		{
			_friend.m_iFriendUserSrl = int.Parse(UserData["srl"].GetValue().ToString());
		}else
		{
			_friend.m_iFriendUserSrl = 0;
		}

		// Without a directAddFriendSrl key, the user is appended to m_kFriendsRequestList. With
		// it, the first request whose m_strName equals the new name is removed, if one exists. The
		// user then joins m_kFriendsList with that value as m_iSrl, or 0 when the value is null.
		if(data["directAddFriendSrl"] == null)
		{
			m_kFriendsRequestList.Add(_friend);
		}else{
			for(int i = 0 ; i < m_kFriendsRequestList.Count ; i ++)
			{
				// Matching is by display name with an ordinal comparison, and string.Equals also
				// treats two null names as equal.
				if(string.Equals(m_kFriendsRequestList[i].m_strName, _friend.m_strName))
				{
					m_kFriendsRequestList.RemoveAt(i);
					break;
				}
			}
			if(data["directAddFriendSrl"].GetValue() != null)
			{
				_friend.m_iSrl = int.Parse(data["directAddFriendSrl"].GetValue().ToString());
			}else
			{
				_friend.m_iSrl = 0;
			}
			m_kFriendsList.Add(_friend);
		}
		// The FriendAdd analytics event is sent on both paths, each time with success set to 1.
		Analytics.CustomEvent ("FriendAdd", new Dictionary<string, object> {
			{ "success", 1 }
		});
	}
	
	public void ParseJoinFriend(JsonObjectCollection data)
	{
		JsonArrayCollection gateRooms = (JsonArrayCollection)data["gateRooms"];
		JsonArrayCollection referFriends = (JsonArrayCollection)data["referFriends"];
		
		// The room list is always rebuilt, while the recommendation list below is touched only
		// when referFriends is present.
		m_kJoinFriendList.Clear();

		for(int i = 0 ; i < gateRooms.Count ; i++)
		{
			JsonObjectCollection _jsonObject = (JsonObjectCollection)gateRooms[i];
			JoinFriendInfo _joinFriend = new JoinFriendInfo();
			// Each gateRooms entry must carry a name and a user object with srl, name and
			// bestBadge; only countryCode falls back to "none".
			_joinFriend.m_strRoomName = _jsonObject["name"].GetValue().ToString();
			
			JsonObjectCollection _user = (JsonObjectCollection)_jsonObject["user"];
			_joinFriend.m_iSrl = int.Parse(_user["srl"].GetValue().ToString());
			_joinFriend.m_strName = _user["name"].GetValue().ToString();
			// m_iRankPoint here comes from the user's bestBadge value, not from a rankPoint field.
			_joinFriend.m_iRankPoint = int.Parse(_user["bestBadge"].GetValue().ToString());
			if(_user["countryCode"].GetValue() != null)
			{
				_joinFriend.m_strCountryCode = _user["countryCode"].GetValue().ToString();
			}else{
				_joinFriend.m_strCountryCode = "none";
			}

			m_kJoinFriendList.Add(_joinFriend);
		}

		// When referFriends is null, the previous recommendations and m_iRecommandFriendUpdateTime
		// are kept as they were.
		if(referFriends != null)
		{
			// The timestamp is taken before the entries are parsed, so it is set even if a later
			// entry fails to parse.
			m_iRecommandFriendUpdateTime = SubUtil.GetServerTime();
			m_kRecommenFriendList.Clear();
			
			for(int i = 0 ; i<referFriends.Count ; i++)
			{
				JsonObjectCollection _jsonObject = (JsonObjectCollection)referFriends[i];
				
				RecommendFriendInfo _RecommendFriendInfo = new RecommendFriendInfo();
				// srl, name, mountCharacterCsvId and rankPoint are required here; only countryCode
				// falls back to "none".
				_RecommendFriendInfo.m_iSrl = int.Parse(_jsonObject["srl"].GetValue().ToString());
				_RecommendFriendInfo.m_strName = _jsonObject["name"].GetValue().ToString();
				if(_jsonObject["countryCode"].GetValue() != null)
				{
					_RecommendFriendInfo.m_strNation = _jsonObject["countryCode"].GetValue().ToString();
				}else{
					_RecommendFriendInfo.m_strNation = "none";
				}
				_RecommendFriendInfo.m_iMountChar = int.Parse(_jsonObject["mountCharacterCsvId"].GetValue().ToString());
				_RecommendFriendInfo.m_iRankPoint = int.Parse(_jsonObject["rankPoint"].GetValue().ToString());
				
				m_kRecommenFriendList.Add(_RecommendFriendInfo);
			}
		}
	}
	
	public void ParseFriendDel(JsonObjectCollection data)
	{
	}
	
	public void ParseFriendOk(JsonObjectCollection data)
	{
	}
	
	public void ParseFriendCancel(JsonObjectCollection data)
	{
	}
	
	public List<FriendsInfo> GetFriendsList() {return m_kFriendsList;}
	public List<FriendsInfo> GetFriendsRequestList() {return m_kFriendsRequestList;}
	public List<FriendsInfo> GetFriendsRequestedList() {return m_kFriendsRequestedList;}
	public List<JoinFriendInfo> GetJoinFriendList() {return m_kJoinFriendList;}
	public List<RecommendFriendInfo> GetRecommendFriendList() {return m_kRecommenFriendList;}
}
