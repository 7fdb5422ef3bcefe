/*
 * Holds client-side season and ladder state in one lazily created shared instance. Parse methods
 * read server JSON objects into its lists and fields, and lookups answer from those lists. Ranking
 * lists are rebuilt from each response and then ordered by descending score with an in-place
 * bubble sort. Past-season data is also written to text files under the persistent data path. The
 * Read methods parse those files back through the same parse methods, so cached and live responses
 * share one path. Ladder end times are counted from the season start date that ParseSeasonDateData
 * stores.
 */
using UnityEngine;
using System.Collections.Generic;
using ChemiJson;
using System.IO;

/// <summary>
/// Not a MonoBehaviour; callers reach the single instance through GetInst, and all state lives in
/// its instance fields.
/// </summary>
public class SeasonManager {

	/// <summary>
	/// League and rank pair read by GetSeasonLastRank; m_iLeague holds a SeasonLeague value as an
	/// int.
	/// </summary>
	public class SeasonRankInfo {
		public int m_iLeague;
		public int m_iRank;
	}

	public class LadderTypeInfo
	{
		public int m_iGameMode;
	}

	/// <summary>
	/// Medal id with its season point value. GetMedalPoint looks one up by id, while
	/// GetNowSeasonMyPoint pairs entries by list position.
	/// </summary>
	public class LadderMedalInfo
	{
		public int m_iId;
		public int m_iSeasonPoint;
	}

	/// <summary>
	/// Per-ladder-game state. ParseSeasonData resets and refills m_isReward, m_iAdCount,
	/// m_pBestUserInfo and m_iEndTime for entries it finds by m_iId.
	/// </summary>
	public class LadderGameInfo : IReuseCellData
	{
		public int m_Index;
		public LadderType m_eType;
		public int m_iId;
		public int m_iSeasonTicket;
		public int m_iMaxAdCount;
		public int m_iAdCount;
		public int m_iMyRank;
		/// <summary>
		/// End time in the same units as the season dates and server time, computed by
		/// UpdateLadderGameEndTime.
		/// </summary>
		public int m_iEndTime;
		/// <summary>
		/// Length of one ladder cycle in hours. It may be fractional and is turned into seconds by
		/// multiplying by 3600.
		/// </summary>
		public float m_fUpdateHourCycle;
		public bool m_isReward;
		public LadderUserInfo m_pBestUserInfo;
		public List<LadderRewardInfo> m_lRewardInfo;
		public int Index {
			get { return m_Index; }
			set { m_Index = value; }
		}
	}

	public class LadderRewardInfo
	{
		public int m_iId;
		public int m_iRank;
		public int m_iMedalId;
		public List<RewardManager.Reward> m_lRewards;
	}

	/// <summary>
	/// One ranking row. m_strNation is set to the text none when the server sends a null country
	/// code.
	/// </summary>
	public class LadderUserInfo : IReuseCellData {
		public int m_Index;
		public string m_strNation;
		public string m_strName;
		public int m_iSrl;
		public int m_iScore;
		public int m_iRank;
		public int Index {
			get { return m_Index; }
			set { m_Index = value; }
		}
	}

	public class SeasonUserInfo {
		public int m_iSrl;
		public int m_iNowSeasonRank;
		public int m_iMountCharId;
		public string m_strName;
		public string m_strNation;
		/// <summary>
		/// Medal counts from seasonLadderMedals, replaced with a new list on every ParseUserInfo.
		/// </summary>
		public List<int> m_lNowMedalInfo;
		public List<PastSeasonInfo> m_lPastSeasonInfo;
	}

	/// <summary>
	/// m_iRank is 0 when the server sent a null rank.
	/// </summary>
	public class PastSeasonInfo : IReuseCellData {
		public int m_Index;
		public int m_iSeason;
		public int m_iRank;
		public int Index { 
			get { return m_Index;} 
			set { m_Index = value;} 
		}
	}
	public class CapabilityRankInfo
	{
		public int m_iRank;
		public int m_iPoint;
	}
	/// <summary>
	/// SetLadderEndScore chooses how to combine the last score with a new value from these members.
	/// </summary>
	public enum LadderType {
		HAS_S_TALENT_TYPE    = 1,
		HAS_S_HIGHSCORE_TYPE = 2,
		HAS_S_TOPSP_TYPE = 3,

		ARROW_TALENT_TYPE = 4,
		ARROW_HIGHSCORE_TYPE = 5,
		ARROW_DAMAGE_TYPE = 6,
		ARROW_KILL_TYPE = 7,
	}

	/// <summary>
	/// Only DIAMOND is numbered; the rest follow as 2, 3, 4 and 5. GetSeasonLastRank compares these
	/// ints with SeasonRankInfo.m_iLeague.
	/// </summary>
	public enum SeasonLeague {
		DIAMOND = 1,
		GOLD,
		SILVER,
		BRONZE,
		NONE,
	}

	/// <summary>
	/// Backing field for GetInst; Destroy sets it back to null.
	/// </summary>
	private static SeasonManager m_pInst = null;
	public Dictionary<LadderType, LadderTypeInfo> m_dLadderTypeInfo;
	public List<SeasonRankInfo> m_lSeasonRankInfo;
	public List<LadderGameInfo> m_lLadderGameInfo;
	public List<LadderMedalInfo> m_lLadderMedalInfo;
	public List<CapabilityRankInfo> m_lCapabilityRankInfo;
	/// <summary>
	/// Ranking of the selected ladder game, replaced and re-sorted by ParseLadderGame.
	/// </summary>
	public List<LadderUserInfo> m_lLadderUserTop50;
	/// <summary>
	/// Season ranking built from paged responses. ParseSeasonInfo clears and fills it,
	/// ParseSeasonRank appends later pages, and both re-sort the whole list.
	/// </summary>
	public List<LadderUserInfo> m_lSeasonUserTop500;
	public List<PastSeasonInfo> m_lPastSesonList;
	public List<int> m_lSelectLadderTopScore;
	public SeasonUserInfo m_pNowSelectSeasonUserInfo;
	public int m_iSelectLadderBestRank;
	public int m_iSelectLadderBestScore;

	public int m_iSeasonTicket;

	public int m_iNowSeasonNum;
	public int m_iNowSeasonRank;
	/// <summary>
	/// Medal counts in the same order as m_lLadderMedalInfo; GetNowSeasonMyPoint multiplies the two
	/// lists pairwise.
	/// </summary>
	public List<int> m_lNowSeasonMyMedalList;

	/// <summary>
	/// Season dates from ParseSeasonDateData. The start date is the base from which every ladder
	/// end time is counted.
	/// </summary>
	private int m_iNowSeasonStartDate;
	private int m_iNowSeasonEndDate;
	private int m_iNowSeasonResultLimitDate;
	private int m_iNowSeasonCloseDate;

	public int m_iLadderRewardRank;
	public int m_iLastLadderScore;
	public int m_iLastLadderRank;
	public int m_iLadderGameEndScore;
	public bool m_isLadderGameProc;
	public LadderUserInfo m_pLadderRewardTopRankUser;

	public int m_iLastSeasonGameTicket;
	public bool m_isAdStart;
	public int m_iMyPastSeasonRank;
	/// <summary>
	/// Copy of the server's isNextRanks flag from the latest season ranking page.
	/// </summary>
	public bool m_isSeasonGetNext;

	public LadderGameInfo m_pAdStartLadderGame;

	/// <summary>
	/// Count of ranking pages received. ParseSeasonInfo resets it to 1 and each ParseSeasonRank
	/// adds one.
	/// </summary>
	public int m_iNowSeasonRecordTime;
	public bool m_isNowSeasonRecordRequesting;


	public int m_iLastLadderGameId;
	public LadderType m_eLastLadderGameType;	
	/// <summary>
	/// Creates every list empty and a blank selected-user record, so callers can read Count and
	/// fields before any parse. The season number starts at 0, the same value ParseSeasonDateData
	/// stores when no season is active.
	/// </summary>
	public SeasonManager() {
		m_iNowSeasonNum = 0;
		m_dLadderTypeInfo = new Dictionary<LadderType, LadderTypeInfo>();
		m_lSeasonRankInfo = new List<SeasonRankInfo>();
		m_lLadderGameInfo = new List<LadderGameInfo>();
		m_lLadderMedalInfo = new List<LadderMedalInfo>();
		m_lCapabilityRankInfo = new List<CapabilityRankInfo>();
		m_lLadderUserTop50 = new List<LadderUserInfo>();
		m_lSeasonUserTop500 = new List<LadderUserInfo>();
		m_lPastSesonList = new List<PastSeasonInfo>();
		m_lSelectLadderTopScore = new List<int>();
		m_lNowSeasonMyMedalList = new List<int>();
		m_pNowSelectSeasonUserInfo = new SeasonUserInfo();
		
	}

	public int GetActiveSeason( ) {
		return m_iNowSeasonNum;
	}

	/// <summary>
	/// Creates the instance on the first call. After Destroy, the next call builds a fresh one with
	/// empty state.
	/// </summary>
	public static SeasonManager GetInst() {
		if( m_pInst == null ) {
			m_pInst = new SeasonManager();
		}
		return m_pInst;
	}

	public static void Destroy() {
		m_pInst = null;
	}

	public int GetNowSeasonTicket() {
		return m_iSeasonTicket;
	}

	public int GetNowSeasonEndTime() {
		return m_iNowSeasonEndDate;
	}

	public int GetNowSeasonRewardLimitTime() {
		return m_iNowSeasonResultLimitDate;
	}

	public int GetNowSeasonCloseTime() {
		return m_iNowSeasonCloseDate;
	}

	/// <summary>
	/// Rebuilds m_lPastSesonList from pastSeasons, storing a null rank as 0. It then writes the
	/// whole input object to myPastSeason.txt, overwriting any earlier copy. ReadMyPastSeason feeds
	/// that file back into this method, so reading the cache also rewrites it with the
	/// re-serialized object.
	/// </summary>
	public void ParsePastSeasonInfo( JsonObjectCollection data ) {
		JsonArrayCollection list = (JsonArrayCollection) data["pastSeasons"]; 
		m_lPastSesonList.Clear();
		for (int i = 0; i < list.Count; i++) {
			JsonObjectCollection info = (JsonObjectCollection)list[i];
			
			PastSeasonInfo pastInfo = new PastSeasonInfo();
			
			pastInfo.m_iSeason = int.Parse( info["season"].GetValue().ToString() );

			if( info["rank"].GetValue() != null ) {
				pastInfo.m_iRank = int.Parse( info["rank"].GetValue().ToString() );
			}
			else {
				pastInfo.m_iRank = 0;
			}
			
			m_lPastSesonList.Add(pastInfo);
		}

		using (StreamWriter outputFile = new StreamWriter(Path.Combine(Application.persistentDataPath, "myPastSeason.txt")))
		{
			outputFile.Write(data.ToString());
		}
	}

	/// <summary>
	/// Appends a further page of season ranks to m_lSeasonUserTop500 without clearing it, so it has
	/// to follow ParseSeasonInfo, which starts the list. The whole list, old rows and new, is then
	/// sorted again and the page counter goes up by one.
	/// </summary>
	public void ParseSeasonRank(JsonObjectCollection data) {
		JsonArrayCollection list = (JsonArrayCollection) data["ranks"]; 
	
		for (int i = 0; i < list.Count; i++) {
			JsonObjectCollection info = (JsonObjectCollection)list[i];
			LadderUserInfo userInfo = new LadderUserInfo();
			userInfo.m_iSrl = int.Parse( info["userSrl"].GetValue().ToString() );
			userInfo.m_iScore = int.Parse( info["ladderPoint"].GetValue().ToString() );
			userInfo.m_strName = info["name"].GetValue().ToString();
			if( info["countryCode"].GetValue() != null ) {
				userInfo.m_strNation = info["countryCode"].GetValue().ToString();
			}
			else {
				userInfo.m_strNation = "none";
			}
			m_lSeasonUserTop500.Add(userInfo);
		}

		// Bubble sort by descending ladder points: each pass moves the lowest remaining score to
		// the end. Only a strict less-than swaps, so equal scores keep their arrival order.
		// Example: scores 5, 9, 7 become 9, 7, 5 after the first pass, and the second pass swaps
		// nothing.
		for( int i=0; i<m_lSeasonUserTop500.Count-1; i++ ) {
			for(int j=1; j<m_lSeasonUserTop500.Count-i; j++) {
				if( m_lSeasonUserTop500[j-1].m_iScore < m_lSeasonUserTop500[j].m_iScore ) {
					LadderUserInfo tmpInfo = m_lSeasonUserTop500[j-1];
					m_lSeasonUserTop500[j-1] = m_lSeasonUserTop500[j];
					m_lSeasonUserTop500[j] = tmpInfo;
				}
			}
		}


		// bool.Parse accepts only true or false text and throws on anything else, so isNextRanks
		// must be present and boolean.
		m_isSeasonGetNext = bool.Parse( data["isNextRanks"].GetValue().ToString() );
		m_iNowSeasonRecordTime++;
	}

	/// <summary>
	/// Loads the first page of a season ranking together with the caller's rank and medal counts. A
	/// null myRank becomes 0, the medal list and the ranking list are replaced, and the page
	/// counter restarts at 1. The same method parses cached past-season files, so the season field
	/// in the data decides whether the response is cached.
	/// </summary>
	public void ParseSeasonInfo(JsonObjectCollection data) {
		
		if(data["myRank"].GetValue() != null) {
			m_iNowSeasonRank = int.Parse( data["myRank"].GetValue().ToString() );
		}
		else {
			m_iNowSeasonRank = 0;
		}

		JsonArrayCollection medalList = (JsonArrayCollection) data["myLadderMedals"];
		m_lNowSeasonMyMedalList.Clear();
		for (int i = 0; i < medalList.Count; i++) {
			m_lNowSeasonMyMedalList.Add( int.Parse( medalList[i].GetValue().ToString() ) );
		}

		m_isSeasonGetNext = bool.Parse( data["isNextRanks"].GetValue().ToString() );

		
		m_iNowSeasonRecordTime = 1;

		JsonArrayCollection list = (JsonArrayCollection) data["ranks"]; 
		m_lSeasonUserTop500.Clear();
		for (int i = 0; i < list.Count; i++) {
			JsonObjectCollection info = (JsonObjectCollection)list[i];
			LadderUserInfo userInfo = new LadderUserInfo();
			userInfo.m_iSrl = int.Parse( info["userSrl"].GetValue().ToString() );
			userInfo.m_iScore = int.Parse( info["ladderPoint"].GetValue().ToString() );
			userInfo.m_strName = info["name"].GetValue().ToString();
			if( info["countryCode"].GetValue() != null ) {
				userInfo.m_strNation = info["countryCode"].GetValue().ToString();
			}
			else {
				userInfo.m_strNation = "none";
			}
			m_lSeasonUserTop500.Add(userInfo);
		}

		for( int i=0; i<m_lSeasonUserTop500.Count-1; i++ ) {
			for(int j=1; j<m_lSeasonUserTop500.Count-i; j++) {
				if( m_lSeasonUserTop500[j-1].m_iScore < m_lSeasonUserTop500[j].m_iScore ) {
					LadderUserInfo tmpInfo = m_lSeasonUserTop500[j-1];
					m_lSeasonUserTop500[j-1] = m_lSeasonUserTop500[j];
					m_lSeasonUserTop500[j] = tmpInfo;
				}
			}
		}

		// A season other than m_iNowSeasonNum is cached to pastSeason_top_rank_ plus the season
		// number; the current season's ranking is not cached here. ReadPastSeasonTop500 reads that
		// file back through this method, which writes it again.
		int iSeason = int.Parse( data["season"].GetValue().ToString() );

		if( iSeason != m_iNowSeasonNum ) {
			using (StreamWriter outputFile = new StreamWriter(Path.Combine(Application.persistentDataPath, "pastSeason_top_rank_" + iSeason + ".txt")))
			{
				outputFile.Write(data.ToString());
			}
		}
	}

	/// <summary>
	/// A null championLeague value sets the season number to 0 and leaves the earlier dates as they
	/// were. Otherwise the season and all four dates come from it, parsed as ints.
	/// </summary>
	public void ParseSeasonDateData( JsonObjectCollection data ) {
		if (data["championLeague"].GetValue() != null) {
			JsonObjectCollection info = (JsonObjectCollection)data["championLeague"];
			m_iNowSeasonNum = int.Parse(info["season"].GetValue().ToString());
			m_iNowSeasonStartDate = int.Parse(info["startDate"].GetValue().ToString());
			m_iNowSeasonEndDate = int.Parse(info["endDate"].GetValue().ToString());
			m_iNowSeasonCloseDate = int.Parse(info["closeDate"].GetValue().ToString());
			m_iNowSeasonResultLimitDate = int.Parse(info["resultLimitDate"].GetValue().ToString());
		
		} else {
			m_iNowSeasonNum = 0;
		}

	}

	/// <summary>
	/// Sets the first matching game's end to the next cycle boundary after now, counting whole
	/// cycles from the season start. Example: a cycle of 1.5 h gives 5400 s; with start 1000 and
	/// server time 12000, 11000 / 5400 is 2, plus 1 is 3, so the end is 3 * 5400 + 1000 = 17200. A
	/// time exactly on a boundary still moves to the following one. The cycle must come to at least
	/// one second, since a zero iCycle makes the integer division throw.
	/// </summary>
	public void UpdateLadderGameEndTime(int id) {
		for( int i=0; i<m_lLadderGameInfo.Count; i++ ) {
			if( m_lLadderGameInfo[i].m_iId == id ) {
				int iCycle = (int)(m_lLadderGameInfo[i].m_fUpdateHourCycle * 3600);
				int iEndTimeCnt = (SubUtil.GetServerTime() - m_iNowSeasonStartDate) / iCycle;
				iEndTimeCnt += 1;
				m_lLadderGameInfo[i].m_iEndTime = (iCycle * iEndTimeCnt) + m_iNowSeasonStartDate;

				break;
			}
		}
	}

	/// <summary>
	/// Refreshes the caller's season standing and the per-game flags. The prevSeasonRank key is
	/// checked before its value, so when the indexer yields null the earlier m_iMyPastSeasonRank
	/// stays. Every game's reward flag is cleared and its end time recomputed before the server
	/// lists are applied, so only ids in resultLadderGameIds end up with m_isReward true.
	/// </summary>
	public void ParseSeasonData(JsonObjectCollection data) {
		if (data["prevSeasonRank"] != null) {
			if(data["prevSeasonRank"].GetValue() != null) {
				m_iMyPastSeasonRank = int.Parse( data["prevSeasonRank"].GetValue().ToString() );
			}
			else {
				m_iMyPastSeasonRank = 0;
			}
		}

		JsonArrayCollection medalList = (JsonArrayCollection) data["mySeasonLadderMedals"];
		m_lNowSeasonMyMedalList.Clear();
		for (int i = 0; i < medalList.Count; i++) {
			m_lNowSeasonMyMedalList.Add( int.Parse( medalList[i].GetValue().ToString() ) );
		}

		if(data["mySeasonRank"].GetValue() != null) {
			m_iNowSeasonRank = int.Parse( data["mySeasonRank"].GetValue().ToString() );
		}
		else {
			m_iNowSeasonRank = 0;
		}

		for(int i=0; i<m_lLadderGameInfo.Count; i++) {
			m_lLadderGameInfo[i].m_isReward = false;
			UpdateLadderGameEndTime( m_lLadderGameInfo[i].m_iId );
		}

		// Ad counts arrive as an object keyed by the game id as text; games without a key keep
		// their previous count.
		if( data["readableLadderGameAdCnts"] != null ) {
			JsonObjectCollection readInfo = (JsonObjectCollection) data["readableLadderGameAdCnts"];
			SetLadderGameAdCnt( readInfo );
		}

		if( data["resultLadderGameIds"] != null ) {
			JsonArrayCollection rewardInfo = (JsonArrayCollection) data["resultLadderGameIds"];
			for( int i=0; i<rewardInfo.Count; i++ ) {
				SetLadderGameIsReward( int.Parse( rewardInfo[i].GetValue().ToString() ) );
			}
		}

		// Each entry names its ladderGameId; entries for ids not in m_lLadderGameInfo change
		// nothing.
		if( data["readableLadderGameTopRankUsers"] != null ) {
			JsonArrayCollection readInfo = (JsonArrayCollection) data["readableLadderGameTopRankUsers"];
			for( int i=0; i<readInfo.Count; i++ ) {
				JsonObjectCollection two = (JsonObjectCollection) readInfo[i];
				SetLadderGameBestUser( two );
			}
		}
	}

	/// <summary>
	/// Reads the result of a finished ladder game. The season rank and the game rank default to 0
	/// when null. The top-ranked user is rebuilt or set to null, so callers must check
	/// m_pLadderRewardTopRankUser before use.
	/// </summary>
	public void ParseLadderReward( JsonObjectCollection data ) {
		if(data["mySeasonRank"].GetValue() != null) {
			m_iNowSeasonRank = int.Parse( data["mySeasonRank"].GetValue().ToString() );
		}
		else {
			m_iNowSeasonRank = 0;
		}

		if( data["myLadderGameRank"].GetValue() != null ) {
			m_iLadderRewardRank = int.Parse( data["myLadderGameRank"].GetValue().ToString() );
		}
		else {
			m_iLadderRewardRank = 0;
		}

		if(data["ladderGameTopRankUser"].GetValue() != null) {
			JsonObjectCollection rankInfo = (JsonObjectCollection) data["ladderGameTopRankUser"];
			LadderUserInfo pUserInfo = new LadderUserInfo();
			pUserInfo.m_iSrl = int.Parse( rankInfo["srl"].GetValue().ToString() );
			pUserInfo.m_strName = rankInfo["name"].GetValue().ToString();
			if( rankInfo["countryCode"].GetValue() != null ) {
				pUserInfo.m_strNation = rankInfo["countryCode"].GetValue().ToString();
			}
			else {
				pUserInfo.m_strNation = "none";
			}
			pUserInfo.m_iScore = int.Parse( rankInfo["score"].GetValue().ToString() );
			m_pLadderRewardTopRankUser   = pUserInfo;
		}
		else {
			m_pLadderRewardTopRankUser = null;
		}

	}

	/// <summary>
	/// Fills the shared m_pNowSelectSeasonUserInfo in place rather than making a new record, so any
	/// holder of that object sees the new user. Its medal and past-season lists are replaced with
	/// new lists, so references to the previous lists keep the old data.
	/// </summary>
	public void ParseUserInfo( JsonObjectCollection data ) {
		JsonObjectCollection userInfo = (JsonObjectCollection) data["user"];

		SeasonUserInfo pInfo = m_pNowSelectSeasonUserInfo;
		pInfo.m_iSrl = int.Parse( userInfo["srl"].GetValue().ToString() );
		pInfo.m_strName = userInfo["name"].GetValue().ToString();
		if( userInfo["countryCode"].GetValue() != null ) {
			pInfo.m_strNation = userInfo["countryCode"].GetValue().ToString();
		}
		else {
			pInfo.m_strNation = "none";
		}
		pInfo.m_iMountCharId = int.Parse( userInfo["mountCharacterCsvId"].GetValue().ToString() );

		if(data["seasonRank"].GetValue() != null) {
			pInfo.m_iNowSeasonRank = int.Parse( data["seasonRank"].GetValue().ToString() );
		}
		else {
			pInfo.m_iNowSeasonRank = 0;
		}
		
		JsonArrayCollection medal = (JsonArrayCollection) data["seasonLadderMedals"];
		pInfo.m_lNowMedalInfo = new List<int>();
		for( int i=0 ;i <medal.Count; i++ ) {
			pInfo.m_lNowMedalInfo.Add(int.Parse(medal[i].GetValue().ToString()));
		}
		
		JsonArrayCollection past = (JsonArrayCollection) data["pastSeasonRanks"];
		pInfo.m_lPastSeasonInfo = new List<PastSeasonInfo>();
		for( int i=0 ;i <past.Count; i++ ) {
			JsonObjectCollection info = (JsonObjectCollection) past[i];
			PastSeasonInfo pastInfo = new PastSeasonInfo();
			pastInfo.m_iSeason = int.Parse( info["season"].GetValue().ToString() );
			if( info["rank"].GetValue() != null ) {
				pastInfo.m_iRank = int.Parse( info["rank"].GetValue().ToString() );
			}
			else {
				pastInfo.m_iRank = 0;
			}

			pInfo.m_lPastSeasonInfo.Add(pastInfo);
		}
		
	}

	/// <summary>
	/// Replaces the selected game's ranking and sorts it by descending score with the same bubble
	/// sort as the season lists. A null myLadderGameRank sets both best rank and best score to 0.
	/// myBestScores is copied in server order.
	/// </summary>
	public void ParseLadderGame( JsonObjectCollection data ) {
		m_lLadderUserTop50.Clear ();
		JsonArrayCollection rankInfo = (JsonArrayCollection) data["ranks"];
		for( int i = 0; i < rankInfo.Count; i ++ ) {
			JsonObjectCollection userInfo = (JsonObjectCollection) rankInfo[i];
			LadderUserInfo ladderUserInfo = new LadderUserInfo();
			ladderUserInfo.m_iSrl = int.Parse( userInfo["srl"].GetValue().ToString() );
			ladderUserInfo.m_strName = userInfo["name"].GetValue().ToString();
			if( userInfo["countryCode"].GetValue() != null ) {
				ladderUserInfo.m_strNation = userInfo["countryCode"].GetValue().ToString();
			}
			else {
				ladderUserInfo.m_strNation = "none";
			}

			ladderUserInfo.m_iScore = int.Parse( userInfo["score"].GetValue().ToString() );
			m_lLadderUserTop50.Add(ladderUserInfo);
		}

		for(int i=0;i<m_lLadderUserTop50.Count-1;i++)
		{
			for(int j=1;j<m_lLadderUserTop50.Count-i;j++) 
			{
				if( m_lLadderUserTop50[j-1].m_iScore < m_lLadderUserTop50[j].m_iScore ) 
				{
					LadderUserInfo temp = m_lLadderUserTop50[j-1];
					m_lLadderUserTop50[j-1] = m_lLadderUserTop50[j];
					m_lLadderUserTop50[j] = temp;
				}
			}
		}

		if(data["myLadderGameRank"].GetValue() != null) {
			JsonObjectCollection selfInfo = (JsonObjectCollection) data["myLadderGameRank"];
			m_iSelectLadderBestRank = int.Parse( selfInfo["rank"].GetValue().ToString() );
			m_iSelectLadderBestScore = int.Parse( selfInfo["score"].GetValue().ToString() );
		}
		else {
			m_iSelectLadderBestRank = 0;
			m_iSelectLadderBestScore = 0;
		}

		m_lSelectLadderTopScore.Clear();
		JsonArrayCollection scoreList = (JsonArrayCollection) data["myBestScores"];
		for( int i=0; i<scoreList.Count; i++ ) {
			m_lSelectLadderTopScore.Add( int.Parse( scoreList[i].GetValue().ToString() ) );
		}
	}

	/// <summary>
	/// Returns the point of the first entry with this rank, or 0 when none matches.
	/// SetLadderEndScore adds the result to the last score for talent ladders.
	/// </summary>
	public int GetCapabilityRankPoint(int rank) {
		int iPoint = 0;
		for( int i=0; i<m_lCapabilityRankInfo.Count; i++ ) {
			if( m_lCapabilityRankInfo[i].m_iRank == rank ) {
				iPoint = m_lCapabilityRankInfo[i].m_iPoint;
				break;
			}
		}
		return iPoint;
	}

	/// <summary>
	/// Matches the league through its int value and returns the first entry's rank, or 0 when the
	/// league has no entry.
	/// </summary>
	public int GetSeasonLastRank(SeasonLeague league) {
		int iRank = 0;
		for( int i=0; i<m_lSeasonRankInfo.Count; i++ ) {
			if( m_lSeasonRankInfo[i].m_iLeague == (int)league ) {
				iRank = m_lSeasonRankInfo[i].m_iRank;
				break;
			}
		}
		return iRank;
	}

	/// <summary>
	/// Returns the season point of the first match by medal id, or 0 when the id is unknown.
	/// </summary>
	public int GetMedalPoint( int medalId ) {
		int iPoint = 0;
		for( int i=0; i<m_lLadderMedalInfo.Count; i++ ) {
			if( m_lLadderMedalInfo[i].m_iId == medalId ) {
				iPoint = m_lLadderMedalInfo[i].m_iSeasonPoint;
				break;
			}
		}
		return iPoint;
	}



	/// <summary>
	/// Only games already in m_lLadderGameInfo are updated; extra keys in data are ignored.
	/// </summary>
	private void SetLadderGameAdCnt( JsonObjectCollection data ) {
		for(int i=0; i<m_lLadderGameInfo.Count; i++) {
			if( data[m_lLadderGameInfo[i].m_iId.ToString()] != null ) { 
				m_lLadderGameInfo[i].m_iAdCount = int.Parse( data[m_lLadderGameInfo[i].m_iId.ToString()].GetValue().ToString() );
			}
		}
	}

	/// <summary>
	/// Marks only the first game with this id; an unknown id changes nothing.
	/// </summary>
	private void SetLadderGameIsReward(int id) {
		for( int i=0; i<m_lLadderGameInfo.Count; i++ ) {
			if( m_lLadderGameInfo[i].m_iId == id ) {
				m_lLadderGameInfo[i].m_isReward = true;
				break;
			}
		}
	}

	/// <summary>
	/// ladderGameId is parsed again for each game compared. The first match gets a new best-user
	/// record, replacing any earlier one.
	/// </summary>
	private void SetLadderGameBestUser(JsonObjectCollection data) {
		for( int i=0; i<m_lLadderGameInfo.Count; i++ ) {
			if( m_lLadderGameInfo[i].m_iId == int.Parse( data["ladderGameId"].GetValue().ToString() ) ) {
				m_lLadderGameInfo[i].m_pBestUserInfo = new LadderUserInfo();
				m_lLadderGameInfo[i].m_pBestUserInfo.m_iSrl = int.Parse( data["srl"].GetValue().ToString() );
				m_lLadderGameInfo[i].m_pBestUserInfo.m_strName = data["name"].GetValue().ToString();
				if( data["countryCode"].GetValue() != null ) {
					m_lLadderGameInfo[i].m_pBestUserInfo.m_strNation = data["countryCode"].GetValue().ToString();
				}
				else {
					m_lLadderGameInfo[i].m_pBestUserInfo.m_strNation = "none";
				}
				m_lLadderGameInfo[i].m_pBestUserInfo.m_iScore = int.Parse( data["score"].GetValue().ToString() );
				break;
			}
		}
	}

	/// <summary>
	/// Stores the rank on the first game with this id.
	/// </summary>
	private void SetLadderGameMyRank(int id, int rank) {
		for( int i=0; i<m_lLadderGameInfo.Count; i++ ) {
			if( m_lLadderGameInfo[i].m_iId == id ) {
				m_lLadderGameInfo[i].m_iMyRank = rank;
				break;
			}
		}
	}

	/// <summary>
	/// Sums medal count times season point, pairing both lists by position rather than by medal id.
	/// Example: points 10 and 30 with counts 2 and 1 give 2 * 10 + 1 * 30 = 50. m_lLadderMedalInfo
	/// must be at least as long as the count list, or the indexer throws.
	/// </summary>
	public int GetNowSeasonMyPoint() {
		int iPoint = 0;
		for(int i=0; i<m_lNowSeasonMyMedalList.Count; i++) {
			iPoint += m_lLadderMedalInfo[i].m_iSeasonPoint * m_lNowSeasonMyMedalList[i];
		}
		return iPoint;
	}

	/// <summary>
	/// Talent ladders treat value as a rank: they add that rank's capability point to
	/// m_iLastLadderScore and clamp the sum at 0. Kill ladders add value to the last score with no
	/// clamp. The other types take value as the final score. Example: a last score of 120 and a
	/// rank worth -150 give -30, clamped to 0. A type outside these branches leaves
	/// m_iLadderGameEndScore unchanged.
	/// </summary>
	public void SetLadderEndScore(LadderType type, int value) {

		if( type == LadderType.HAS_S_TALENT_TYPE ) {
			m_iLadderGameEndScore = m_iLastLadderScore + GetCapabilityRankPoint( value );
			if( m_iLadderGameEndScore < 0) {
				m_iLadderGameEndScore = 0;
			}

		}
		else if( type == LadderType.HAS_S_HIGHSCORE_TYPE ) {
			m_iLadderGameEndScore = value;
			
		}
		else if( type == LadderType.HAS_S_TOPSP_TYPE ) {
			m_iLadderGameEndScore = value;
			
		}
		else if( type == LadderType.ARROW_TALENT_TYPE ) {
			m_iLadderGameEndScore = m_iLastLadderScore + GetCapabilityRankPoint( value );
			if( m_iLadderGameEndScore < 0 ) {
				m_iLadderGameEndScore = 0;
			}
		}
		else if( type == LadderType.ARROW_HIGHSCORE_TYPE ) {
			m_iLadderGameEndScore = value;
			
		}
		else if( type == LadderType.ARROW_DAMAGE_TYPE ) {
			m_iLadderGameEndScore = value;
		}
		else if( type == LadderType.ARROW_KILL_TYPE ) {
			m_iLadderGameEndScore = m_iLastLadderScore + value;
		}		

	}

	/// <summary>
	/// Returns true only when myPastSeason.txt exists and lists exactly one entry per season before
	/// the current one. With season 4 active, it needs 3 entries. The file is parsed in full here,
	/// so it must hold valid JSON with a pastSeasons array.
	/// </summary>
	public bool IsExistMyPastSeason() {
		if( File.Exists( Path.Combine(Application.persistentDataPath, "myPastSeason.txt") ) ) {
			byte[] buf;
			using( FileStream fs = new FileStream( Path.Combine(Application.persistentDataPath, "myPastSeason.txt"), FileMode.Open ) )
			{
				buf = new byte[fs.Length];
				fs.Read(buf, 0, buf.Length);
			}

			string json = System.Text.Encoding.UTF8.GetString(buf);
			JsonTextParser parser = new JsonTextParser();
			JsonObjectCollection collection =  (JsonObjectCollection) parser.Parse(json);
			
			JsonArrayCollection pastSeasons = (JsonArrayCollection) collection["pastSeasons"];

			// The loop leaves seasonCnt equal to pastSeasons.Count.
			int seasonCnt = 0;
			for( int i=0; i<pastSeasons.Count; i++ ) {
				seasonCnt ++;
			}
						
			if(seasonCnt == m_iNowSeasonNum - 1) {
				return true;
			}
			else {
				return false;
			}
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Expects the file to exist, as IsExistMyPastSeason checks; FileMode.Open throws otherwise.
	/// The parsed object goes through ParsePastSeasonInfo, which rebuilds the list.
	/// </summary>
	public void ReadMyPastSeason() {
		byte[] buf;
		using( FileStream fs = new FileStream( Path.Combine(Application.persistentDataPath, "myPastSeason.txt"), FileMode.Open ) )
		{
			buf = new byte[fs.Length];
			fs.Read(buf, 0, buf.Length);
		}
		
		string json = System.Text.Encoding.UTF8.GetString(buf);
		JsonTextParser parser = new JsonTextParser();
		JsonObjectCollection collection =  (JsonObjectCollection) parser.Parse(json);

		ParsePastSeasonInfo(collection);
	}

	/// <summary>
	/// Checks only that the file exists, not what it holds.
	/// </summary>
	public bool IsExistPastSeasonTop500( int season ) {
		if( File.Exists( Path.Combine(Application.persistentDataPath, "pastSeason_top_rank_" + season + ".txt") ) ) {
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Parses the cached ranking file through ParseSeasonInfo. Besides the ranking, this also
	/// overwrites m_iNowSeasonRank and m_lNowSeasonMyMedalList with the values saved in that file.
	/// </summary>
	public void ReadPastSeasonTop500( int season ) {
		byte[] buf;
		using( FileStream fs = new FileStream( Path.Combine(Application.persistentDataPath, "pastSeason_top_rank_" + season + ".txt"), FileMode.Open ) )
		{
			buf = new byte[fs.Length];
			fs.Read(buf, 0, buf.Length);
		}
		
		string json = System.Text.Encoding.UTF8.GetString(buf);
		JsonTextParser parser = new JsonTextParser();
		JsonObjectCollection collection =  (JsonObjectCollection) parser.Parse(json);

		
		ParseSeasonInfo(collection);
	}
}
