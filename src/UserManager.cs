/*
 * Keeps the room's player list and game settings as one shared instance. Users are built from
 * server JSON and kept in join order, with index 0 treated as room master; they are looked up by
 * index, by m_strName or by numeric srl. Team numbers on each User come from a team table, are
 * rebalanced when the mode switches to team play, and are given to computer players that AddCom
 * generates to fill the room. Units of players who leave mid-game are queued and handed out
 * first-in first-out through GetOutedUser.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ChemiJson;

public class UserManager 
{
	// The mode numbers of m_iGameMode.
	public enum GameMode
	{
		SEEK = 0,
		TEAM_SEEK = 1,
		ARROW = 2,
	}

	public static UserManager m_pInst = null;
	public User					m_pMe = null;
	/// <summary>
	/// ModeChange and AddCom compare this against EN_GameMode.eTeam to choose team rules.
	/// </summary>
	public int					m_iGameMode;
	// The mode a char_charSlot shows (0 free-for-all, 1 team); only slobby_eventPanel sets it.
	public int					m_iGameSubMode;
	public string				m_strGameSrl;
	public string				m_strRoomName;
	public string				m_strMapName;
	public bool					m_isRoomCreate;
	public JsonArrayCollection	m_pTeams;
	public JsonArrayCollection	m_pUserSequence;
	public int					m_iSeed;
	public int					m_iGameTypeId;



	/// <summary>
	/// Index 0 is the room master for IsRoomMaster, GetMasterUser and SetMasterUser, which index it
	/// directly and so need a non-empty list.
	/// </summary>
	List<User> m_kUserList = new List<User>();
	List<Unit> m_kNetOutUserList = new List<Unit>();


	public UserManager()
	{
		this.m_pMe = null;
	}
	
	public static UserManager GetInst()
	{
		if( m_pInst == null )
		{
			m_pInst = new UserManager();
		}
		return m_pInst;
	}
	 
	public static void Destroy()
	{
		m_pInst = null;
	}

	public int GetUserCount()
	{
		return m_kUserList.Count;
	}

	public void UserReadyUpdate(string jsonData)
	{
		JsonTextParser par = new JsonTextParser();
		JsonObjectCollection message = (JsonObjectCollection)par.Parse(jsonData);
		JsonObjectCollection data = message["ref"] as JsonObjectCollection;
		
		string userId = data["userId"].GetValue().ToString();
	}

	public void InitUserList(JsonArrayCollection usersInfo)
	{
		// Starts from an empty list and also drops queued out units. m_pMe must already be set,
		// since each entry's srl is compared with it; the matching entry then replaces m_pMe so it
		// refers to the object in the list.
		this.Clear();

		for( int i = 0; i < usersInfo.Count; ++i )
		{
			JsonObjectCollection user = new JsonObjectCollection();
			user = (JsonObjectCollection)usersInfo[i];

			User newUser = new User();
			newUser.m_strUniqueId = user["srl"].GetValue().ToString();
			newUser.SetUserInfo(user);
			
			if( newUser.m_strUniqueId == this.m_pMe.m_strUniqueId )
			{
				m_pMe = newUser;
			}
			this.AddUser(newUser);
		}
	}

	/// <summary>
	/// Each row of teamInfo is a team and its entries are user srls; every listed user gets the row
	/// index as m_iTeam. Unique ids are parsed as ints, and srls with no matching user are ignored.
	/// </summary>
	public void TeamSetting(int[,] teamInfo)
	{
		for( int i = 0; i < teamInfo.GetLength(0); ++i )
		{
			for( int j = 0; j < teamInfo.GetLength(1); ++j )
			{
				for( int k = 0; k < m_kUserList.Count; ++k )
				{
					if( int.Parse(m_kUserList[k].m_strUniqueId) == teamInfo[i, j] )
					{
						m_kUserList[k].m_iTeam = i;
						break;
					}
				}
			}
		}
	}

	public User AddUserJoin( JsonObjectCollection userInfo)
	{
		User newUser = new User();
		newUser.m_strUniqueId = userInfo["srl"].GetValue().ToString();
		newUser.SetUserInfo(userInfo);

		this.AddUser(newUser);
		return newUser;
	}

	public void RemoveUserOut(JsonObjectCollection roomInfo)
	{
		int userSrl = int.Parse(roomInfo["userSrl"].GetValue().ToString());
		User user = this.GetUserBySrl(userSrl);
	
		// If no user has that srl, nothing is removed. When masterUserSrl is present, that user is
		// moved to the front as master.
		m_kUserList.Remove(user);
		if( roomInfo["masterUserSrl"] != null )
		{
			int masterUserSrl = int.Parse(roomInfo["masterUserSrl"].GetValue().ToString());
			SetMasterUser(masterUserSrl);
		}
	}

	public void InGameOutUser( int outUserSrl)
	{
		User outUser = UserManager.GetInst().GetUserBySrl(outUserSrl);

		// 실제 유닛을 뺴버림
		if(!outUser.m_pUnit.m_pGameScene.m_isGameOver)
		{
			// Reached only while the game is not over; the unit is flagged out and queued for
			// GetOutedUser.
			m_kNetOutUserList.Add(outUser.m_pUnit);
			outUser.m_pUnit.m_isOut = true;
		}
	}

	public User GetUser( int iIndex )
	{
		if( m_kUserList.Count > iIndex )
		{
			return m_kUserList[iIndex];
		}
		return null;
	}

	public User GetUserById( string strName )
	{
		for( int i = 0; i < m_kUserList.Count; ++i )
		{
			if( m_kUserList[i].m_strName.Equals(strName) )
			{
				return m_kUserList[i];
			}
		}
		return null;
	}

	public User GetUserBySrl( int srl )
	{
		for( int i = 0; i < m_kUserList.Count; ++i )
		{
			if( m_kUserList[i].m_strUniqueId.Equals( srl.ToString()) )
			{
				return m_kUserList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Removes and returns the oldest queued unit, or null when the queue is empty.
	/// </summary>
	public Unit GetOutedUser( )
	{
		Unit outedUnit = null;

		if( m_kNetOutUserList.Count > 0 )
		{
			outedUnit = m_kNetOutUserList[0];
			m_kNetOutUserList.RemoveAt(0);
		}

		return outedUnit;
	}

	public int GetNetOutUserCount()
	{
		return m_kNetOutUserList.Count;
	}

	public void ModeChange(int iMode)
	{
		this.m_iGameMode = iMode;
		// In team mode, counts members per team; if any team has more than two, every user is
		// reassigned by list position, so users 0 and 2 go to team 0 and users 1 and 3 to team 1.
		// Team numbers must lie from 0 to 3 to index the counter.
		if( iMode == (int)EN_GameMode.eTeam )
		{
			bool is_suit = true;
			int[] ingame_team_count = {0,0,0,0};
			for( int i = 0;i < Globals.MAX_ROOM_USER ; i++ )
			{
				User user = UserManager.GetInst().GetUser(i);

				if( i < UserManager.GetInst().GetUserCount() )
				{
					if( (++ingame_team_count[user.m_iTeam]) > 2 )
					{
						is_suit = false;
					}
				}
			}
			if( !is_suit )
			{
				for( int i = 0;i < this.GetUserCount() ; i++ )
				{
					this.m_kUserList[i].m_iTeam = i % 2;
				}
			}
		}
	}

	public void AddUser( User pUser)
	{
		this.m_kUserList.Add(pUser);
	}

	public void Clear()
	{
		this.m_kNetOutUserList.Clear();
		this.m_kUserList.Clear();
	}

	public bool IsRoomMaster()
	{
		return this.m_kUserList[0] == this.m_pMe;
	}

	public User GetMasterUser()
	{
		return this.m_kUserList[0];
	}

	public void SetMasterUser(int userSrl )
	{
		// Nothing changes if the user is already master. Otherwise the matching user swaps places
		// with the old master and their m_iAccrueKickCount is reset; an unknown srl leaves the
		// list as is.
		if( this.m_kUserList[0].m_strUniqueId.Equals(userSrl.ToString()) )
		{
			return;
		}
		
		for( int i = 0; i < m_kUserList.Count; ++i )
		{
			if( this.m_kUserList[i].m_strUniqueId.Equals(userSrl.ToString()) )
			{
				m_kUserList[i].m_iAccrueKickCount = 0;
				User user = this.m_kUserList[0];
				this.m_kUserList[0] = this.m_kUserList[i];
				this.m_kUserList[i] = user;
				break;
			}
		}
	}

	public void AddCom(int seed)
	{
		// Seeds the SubUtil and CharManager random sources with the given value; each bot's srl is
		// also the seed plus the bot's index.
		SubUtil.SetRandomSeed(seed);
		CharManager.GetInst().SetRandomSeed(seed);

		// Bots fill every slot the present users leave open, and the per-team counts start from
		// those users' teams.
		int com_user_count = Globals.MAX_ROOM_USER - this.GetUserCount();
		int[] ingame_team_count = {0,0,0,0};
		for( int i = 0;i < this.GetUserCount() ; i++ )
		{
			ingame_team_count[this.GetUser(i).m_iTeam]++;
		}
		for( int i = 0;i < com_user_count ; i++ )
		{
			JsonObjectCollection temp_user = new JsonObjectCollection();
			temp_user.Add(new JsonNumericValue("srl",seed + i));

			JsonObjectCollection hash = new JsonObjectCollection("hash");
			hash.Add(new JsonStringValue("userName",SubUtil.GenerateRandomNick()));
			hash.Add(new JsonNumericValue("winRate",0));
			JsonArrayCollection badgeList = new JsonArrayCollection("badgeList");
			int cnt = SubUtil.m_pRandom.Next(0,10);
			for( int j = 0;j < Globals.GAME_MODE_COUNT ; j++ )
			{
				badgeList.Add(new JsonNumericValue(cnt));
			}
			hash.Add(badgeList);
			hash.Add(new JsonStringValue("country",SubUtil.GetRandomCountry()));

			int team = 0;
			int team_count = 0;
			int MAX_TEAM = 0;
			if( this.m_iGameMode == (int)EN_GameMode.eTeam )
			{
				team_count = 2;
				MAX_TEAM = 2;
			}
			else
			{
				team_count = 4;
				MAX_TEAM = 1;
			}
			// Takes the first team below its cap: two teams of two in team mode, otherwise four
			// teams of one. For example, humans on teams 0, 0 and 1 in team mode give the first
			// bot team 1; once all teams are full, team stays 0.
			for( int j = 0; j < team_count;j++ )
			{
				if( ingame_team_count[j] < MAX_TEAM )
				{
					team = j;
					ingame_team_count[j]++;
					break;
				}
			}

			hash.Add(new JsonBooleanValue("isReady",false));
			hash.Add(new JsonNumericValue("team",team));
			hash.Add(new JsonNumericValue("prevSeasonRank", Chemi.Random.Range(1,5000)));

			JsonObjectCollection charInfo = new JsonObjectCollection("charInfo");
			charInfo.Add(new JsonNumericValue("charSrl",CharManager.GetInst().PickRandomComCharId()));
			int charSkillCount = Chemi.Random.Range(0,int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT")));

			List<int> skillLst = new List<int>();
			// Draws skill ids until charSkillCount have been chosen, rejecting a draw that repeats
			// an id or shares a skill group with one already taken.
			while( skillLst.Count < charSkillCount )
			{
				int rnd = Chemi.Random.Range(29,SkillManager.GetInst().m_kSkillList.Count);
				bool isHas = false;
				for( int j = 0; j < skillLst.Count; j++ )
				{
					if( skillLst[j] == rnd )
					{
						isHas = true;
						break;
					}
				}
				if( !isHas )
				{
					bool isGroupHas = false;
					for( int j = 0; j < skillLst.Count; j++ )
					{
						if( SkillManager.GetInst().GetSkill(skillLst[j]).GetSkillGroup() == SkillManager.GetInst().GetSkill(rnd).GetSkillGroup() )
						{
							isGroupHas = true;
							break;
						}
					}

					if( !isHas && !isGroupHas )
						skillLst.Add(rnd);
				}
			}
			// Pads with 0 up to CHARACTER_MAX_SKILL_CNT; the three slot fields below read indexes
			// 0 to 2, so that constant must be at least three.
			for( int j = skillLst.Count; j < int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT"));j++  )
			{
				skillLst.Add(0);
			}

			charInfo.Add(new JsonNumericValue("openSkillSlot",charSkillCount));
			charInfo.Add(new JsonNumericValue("skill1Slot",skillLst[0]));
			charInfo.Add(new JsonNumericValue("skill2Slot",skillLst[1]));
			charInfo.Add(new JsonNumericValue("skill3Slot",skillLst[2]));
			charInfo.Add(new JsonBooleanValue("isRandomChar",false));
			hash.Add(charInfo);

			JsonObjectCollection petInfo = new JsonObjectCollection("petInfo");
			int petSrl = Chemi.Random.Range(1,PetManager.GetInst().GetPetMap().Count);
			if( petSrl == 50 )
			{
				petSrl = 1;
			}

			Pet pet = PetManager.GetInst().GetPetInfo(petSrl);
			petInfo.Add(new JsonNumericValue("petSrl",pet.GetId()));
			petInfo.Add(new JsonNumericValue("petLevel",Chemi.Random.Range(1,PetManager.GetInst().GetMaxLevel(pet.GetGrade())-1)));
			hash.Add(petInfo);

			temp_user.Add(hash);
			// The bot goes through AddUserJoin like a real join and is then marked m_isCom.
			User user = this.AddUserJoin(temp_user);
			user.m_isCom = true;
		}
	}
}
