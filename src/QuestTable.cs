/*
 * Reports achievements and leaderboard scores through Unity's Social API, using a lazily created
 * singleton. Each QuestCheck* method passes a count plus parallel threshold and id arrays to
 * QuestCheck, which reports full progress (100) for every achievement whose threshold the count
 * has reached. LeaderBoarding posts PlayerManager's scores by mode number. The report callbacks
 * ignore whether the report succeeded.
 */
using UnityEngine;
using com.th;

/// <summary>
/// Achievements and leaderboards: each QuestCheck* reports the achievements whose threshold the
/// count has reached.
/// </summary>
public class QuestTable
{
	static private QuestTable m_pInst;

	static public QuestTable GetInst()
	{
		// Created on first use; after Destroy, the next call builds a fresh instance.
		if( m_pInst == null )
			m_pInst = new QuestTable();
		return m_pInst;
	}

	static public void Destroy()
	{
		m_pInst = null;
	}

	public void CompleteQuest( string strId )
	{
		Social.ReportProgress( strId, 100.0, ( bool success ) => {} );
	}

	// 기준 횟수(iThresholds[i])를 넘은 업적(strIds[i]) 달성
	private void QuestCheck( int iCnt, int[] iThresholds, string[] strIds )
	{
		// The loop runs over iThresholds, so strIds needs at least as many entries or indexing
		// throws.
		for( int i = 0; i < iThresholds.Length; i++ ){
			// Every reached achievement is reported on every call, not only newly reached ones.
			if( iCnt >= iThresholds[i] ) CompleteQuest( strIds[i] );
		}
	}

	public void QuestCheckGrade( int iGrade )
	{
		// Example: grade 3 passes thresholds 1, 2 and 3, reporting the first three ids.
		QuestCheck( iGrade, new int[]{ 1, 2, 3, 4, 5, 6, 7, 8, 9 }, new string[]{ chemi.achievement_first_promotion, chemi.achievement_the_beginning_of_survival, chemi.achievement_beginner_of_survival,
			chemi.achievement_intermediate_survivor, chemi.achievement_survival_method, chemi.achievement_survival_expert, chemi.achievement_survival_hero, chemi.achievement_master_of_survival, chemi.achievement_god_of_survival } );
	}

	public void QuestCheckCharCnt( int iCnt )
	{
		// Example: a count of 7 reports the first two ids (3 and 5) but not the third (10).
		QuestCheck( iCnt, new int[]{ 3, 5, 10 }, new string[]{ chemi.achievement_bronze_diamond, chemi.achievement_silver_diamond, chemi.achievement_gold_diamond } );
	}

	public void QuestCheckHiddenCharCnt( int iCnt )
	{
		QuestCheck( iCnt, new int[]{ 1, 3 }, new string[]{ chemi.achievement_collector, chemi.achievement_best_of_survival } );
	}

	public void QuestCheckPetCnt( int iCnt )
	{
		QuestCheck( iCnt, new int[]{ 1, 3, 5 }, new string[]{ chemi.achievement__, chemi.achievement_silver_medal, chemi.achievement_gold_medal } );
	}

	public void QuestCheckPickCnt( int iCnt )
	{
		QuestCheck( iCnt, new int[]{ 10, 50 }, new string[]{ chemi.achievement_gacha_addict, chemi.achievement_maniac } );
	}

	// 모드별 랭크 포인트를 리더보드에 등록
	public void LeaderBoarding()
	{
		// Scores are posted only for a signed-in user, unlike CompleteQuest, which doesn't check.
		if( !Social.localUser.authenticated ) return;
		PlayerManager pPm = PlayerManager.GetInst();
		Social.ReportScore( pPm.GetTotalScore( 0 ), chemi.leaderboard_free_for_all_total_rankpoint, ( bool success ) => {} );
		Social.ReportScore( pPm.GetTotalScore( 1 ), chemi.leaderboard_team_total_rankpoint, ( bool success ) => {} );
		Social.ReportScore( pPm.GetTotalScore( 2 ), chemi.leaderboard__, ( bool success ) => {} );
		Social.ReportScore( pPm.GetBestScore( 0 ), chemi.leaderboard_vs_world_free_for_all_best_point, ( bool success ) => {} );
		Social.ReportScore( pPm.GetBestScore( 1 ), chemi.leaderboard_vs_world_team_best_point, ( bool success ) => {} );
	}
}
