using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grade, rank point and reward timer tables from the csv pack (user_grade, rank, team_rank,
/// time_reward_cnt, time_ladder_game_ticket_reward_cnt).
/// </summary>
public class ExpTable
{
	public class PlayerGradeTable
	{
		public int m_iGrade;			// 0부터 시작
		public int m_iNextGradePoint;	// 이 등급의 최대 랭크 포인트
		public int m_iHardMatchRate;	// 상위 매치 레벨 확률(%)
	}

	static private ExpTable m_pInst;
	public List<PlayerGradeTable> m_kGradeInfoList;
	public Dictionary<int, int> m_kSingleGameExpMap;		// 순위 -> 랭크 포인트
	public Dictionary<int, int> m_kTeamGameExpMap;			// 1 승리, 2 패배 -> 랭크 포인트
	public Dictionary<int, int> m_kTimeRewardTimeMap;		// 보상 횟수 -> 분
	public Dictionary<int, int> m_kTicketRewardTimeMap;		// 보상 횟수 -> 분

	public ExpTable()
	{
		m_kGradeInfoList = new List<PlayerGradeTable>();
		m_kSingleGameExpMap = new Dictionary<int, int>();
		m_kTeamGameExpMap = new Dictionary<int, int>();
		m_kTimeRewardTimeMap = new Dictionary<int, int>();
		m_kTicketRewardTimeMap = new Dictionary<int, int>();
	}

	static public ExpTable GetInst()
	{
		if( m_pInst == null )
			m_pInst = new ExpTable();
		return m_pInst;
	}

	static public void Destroy()
	{
		m_pInst = null;
	}

	// 랭크 포인트가 속한 등급 정보 (마지막 등급을 넘으면 마지막 등급)
	private PlayerGradeTable GetGradeInfo( int iRankPoint )
	{
		for( int i = 0; i < m_kGradeInfoList.Count; i++ ){
			if( iRankPoint < m_kGradeInfoList[i].m_iNextGradePoint ) return m_kGradeInfoList[i];
		}
		return m_kGradeInfoList[m_kGradeInfoList.Count-1];
	}

	public int GetGradeByRankPoint( int iRankPoint )
	{
		return GetGradeInfo( iRankPoint ).m_iGrade;
	}

	// 현재 등급의 최대 랭크 포인트
	public int GetGradeNextExp( int iRankPoint )
	{
		return GetGradeInfo( iRankPoint ).m_iNextGradePoint;
	}

	public int GetGradeRemainExp( int iRankPoint )
	{
		return GetGradeNextExp( iRankPoint ) - iRankPoint;
	}

	// 이전 등급의 최대 랭크 포인트 (0등급이면 0)
	public int GetPrevGradeRankPoint( int iGrade )
	{
		for( int i = 0; i < m_kGradeInfoList.Count; i++ ){
			if( m_kGradeInfoList[i].m_iGrade == iGrade - 1 ) return m_kGradeInfoList[i].m_iNextGradePoint;
		}
		return 0;
	}

	public bool IsMaxGrade( int iRankPoint )
	{
		return GetGradeInfo( iRankPoint ) == m_kGradeInfoList[m_kGradeInfoList.Count-1];
	}

	// 등급별 확률로 상위 레벨 매치 여부 결정
	public bool GetIsHardMatch( int iGrade )
	{
		for( int i = 0; i < m_kGradeInfoList.Count; i++ ){
			if( m_kGradeInfoList[i].m_iGrade == iGrade ) return Random.Range( 0, 100 ) < m_kGradeInfoList[i].m_iHardMatchRate;
		}
		return false;
	}

	public int GetRankRankPoint( int iRank )
	{
		int iPoint;
		m_kSingleGameExpMap.TryGetValue( iRank, out iPoint );
		return iPoint;
	}

	public int GetTeamGameRankPoint( int iRank )
	{
		int iPoint;
		m_kTeamGameExpMap.TryGetValue( iRank, out iPoint );
		return iPoint;
	}

	// 보상 횟수에 해당하는 대기 시간(초), 표보다 많으면 마지막 값
	public int GetTimeRewardTime( int iCnt )
	{
		return GetRewardTime( m_kTimeRewardTimeMap, iCnt );
	}

	public int GetTicketRewardTime( int iCnt )
	{
		return GetRewardTime( m_kTicketRewardTimeMap, iCnt );
	}

	private int GetRewardTime( Dictionary<int, int> kMap, int iCnt )
	{
		int iMinute = 0;
		foreach( KeyValuePair<int, int> kKV in kMap ){
			if( kKV.Key <= iCnt ) iMinute = kKV.Value;
		}
		return iMinute * 60;
	}

	// 펫 레벨업 비용 (펫 등급 기준)
	public int GetPetUpgradeGold( int iPetId, int iLevel )
	{
		return PetManager.GetInst().GetPetLevelUpGold( PetManager.GetInst().GetPetInfo( iPetId ).GetGrade(), iLevel );
	}
}
