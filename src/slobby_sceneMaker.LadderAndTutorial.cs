/*
 * Drives several lobby panels of the scene-maker class: the ladder panel, the season user info
 * panel, gift storage rewards, the paged quick-match tutorial, local push scheduling, Android
 * screen recording and the OK / OK-cancel dialogs. The ladder and season panels read their data
 * from SeasonManager and write it into UI labels and sprites found by child name. Claiming a
 * reward takes two steps: a request method stores m_iSelectStorageId and posts to "giift/reward",
 * and WebRequestStorageRewardComplete uses that same id to remove the storage entry. The tutorial
 * methods share m_iNowTutorialMode, m_iNowTutorialIndex and m_isSelectTutorial, which
 * ShowTutorialPanel and CloseTutorial read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class slobby_sceneMaker : MonoBehaviour {

	///////////////////////////////////////
	///래더게임
	///////////////////////////////////////
	///

	public void OpenLadderPanel(int id, bool isEndGame)
	{
		// Fills the ladder panel for the ladder entry whose m_iId equals id. isEndGame chooses
		// what the record and rank area shows: the stored best values, or the score of the run
		// that just ended.
		m_pLadderPanel.SetActive(true);
		m_pLadderPanel.transform.Find("RankListScrollView").Find("Scroll View").GetComponent<slobby_ladderUserScrollView>().InitContent();
		// The rank list is rebuilt by InitContent first, so this count is the fresh row count.
		// With 8 or more rows the grid is reset to position 0; with fewer rows it is left as it
		// is.
		if(m_pLadderPanel.transform.Find("RankListScrollView").Find("Scroll View").GetComponent<slobby_ladderUserScrollView>().grid.DataList.Count >= 8)
		{
			m_pLadderPanel.transform.Find("RankListScrollView").Find("Scroll View").GetComponent<slobby_ladderUserScrollView>().grid.SetPostion(0);	
		}

		// ladderInfo stays null if no entry matches id. The reward loop below reads it without a
		// check, so id is expected to be one of m_lLadderGameInfo.
		SeasonManager.LadderGameInfo ladderInfo = null;
		for(int i = 0; i < SeasonManager.GetInst().m_lLadderGameInfo.Count; i++)
		{
			if (SeasonManager.GetInst().m_lLadderGameInfo[i].m_iId == id)
			{
				ladderInfo = SeasonManager.GetInst().m_lLadderGameInfo[i];
				// When m_isReward is set, the ended text replaces the countdown. Otherwise the
				// remaining time is m_iEndTime minus the server time: end 5000 and now 4400 pass
				// 600 to GetTimeString.
				if(ladderInfo.m_isReward)
				{
					m_pLadderPanel.transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LADDER_GAME_END");
				}
				else
				{
					m_pLadderPanel.transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME")+" : "+SubUtil.GetTimeString(ladderInfo.m_iEndTime-SubUtil.GetServerTime());
				}

				m_pLadderPanel.transform.Find("TicketStartBtn").Find("TicketCount").GetComponent<UILabel>().text = ladderInfo.m_iSeasonTicket.ToString();
				 
				// The animated ticket label shows the cost negated, so a cost of 3 reads "-3". It
				// starts hidden.
				m_pLadderPanel.transform.Find("TicketStartBtn").Find("TicketAni").Find("TicketCount").GetComponent<UILabel>().text = (-ladderInfo.m_iSeasonTicket).ToString();
				m_pLadderPanel.transform.Find("TicketStartBtn").Find("TicketAni").gameObject.SetActive(false);
				

				// Shows the ads left over the maximum. With a maximum of 5 and 2 used, it reads
				// "3/5".
				m_pLadderPanel.transform.Find("AdStartBtn").Find("AdCount").GetComponent<UILabel>().text = (ladderInfo.m_iMaxAdCount-ladderInfo.m_iAdCount)+"/"+ladderInfo.m_iMaxAdCount;

				m_pLadderPanel.transform.Find("SeasonTicketBack").Find("MySeasonTicketCount").GetComponent<UILabel>().text = SeasonManager.GetInst().m_iSeasonTicket.ToString();

				// A ladder type not listed here leaves the title text as it was before.
				switch(ladderInfo.m_eType)
				{
				case SeasonManager.LadderType.HAS_S_TALENT_TYPE:
					m_pLadderPanel.transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("HIDE_AND_SICK_SINGLE_TALENT_MATCH");
					break;
				case SeasonManager.LadderType.HAS_S_HIGHSCORE_TYPE:
					m_pLadderPanel.transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("HIDE_AND_SICK_SINGLE_HIGH_SCORE_MATCH");
					break;
				case SeasonManager.LadderType.HAS_S_TOPSP_TYPE:
					m_pLadderPanel.transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("HIDE_AND_SICK_SINGLE_SP_GET_MATCH");
					break;
				case SeasonManager.LadderType.ARROW_TALENT_TYPE:
					m_pLadderPanel.transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ARROW_TALENT_MATCH");
					break;
				case SeasonManager.LadderType.ARROW_HIGHSCORE_TYPE:
					m_pLadderPanel.transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ARROW_HIGH_SCORE_MATCH");
					break;
				case SeasonManager.LadderType.ARROW_DAMAGE_TYPE:
					m_pLadderPanel.transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ARROW_DAMAGE_MATCH");
					break;				
				case SeasonManager.LadderType.ARROW_KILL_TYPE:
					m_pLadderPanel.transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ARROW_KILL_MATCH");
					break;
				}

				// The best user is the first entry of m_lLadderUserTop50. When that list is empty,
				// m_pBestUserInfo keeps its previous value.
				if( SeasonManager.GetInst().m_lLadderUserTop50.Count > 0)
				{
					ladderInfo.m_pBestUserInfo = SeasonManager.GetInst().m_lLadderUserTop50[0];
				}
				// Only the first matching entry is used.
				break;
			}
		}

		/////////////////////////////////////////////////////////////////////////////////////
		for(int i = 0; i < m_pLadderPanel.transform.Find("Rewards").childCount; i++)
		{

			// Each Rewards row i shows the rank band of m_lRewardInfo[i]. The band starts at 1 for
			// the first tier and one past the previous tier's m_iRank for the others, and it ends
			// at this tier's m_iRank. Tiers are expected in ascending rank order, with at least as
			// many tiers as rows.
			string strRank = "";

			if(i == 0)
			{
				// A first tier with rank 1 shows "1", and one with rank 3 shows "1~3".
				if(1 - ladderInfo.m_lRewardInfo[i].m_iRank == 0)
				{
					strRank += ladderInfo.m_lRewardInfo[i].m_iRank.ToString();
				}
				else
				{
					strRank = strRank + "1~" + ladderInfo.m_lRewardInfo[i].m_iRank;
				}
			}
			else
			{
				// If the previous tier ends at 3 and this one at 4, the row shows "4"; if this one
				// ends at 10, it shows "4~10".
				if(ladderInfo.m_lRewardInfo[i - 1].m_iRank + 1 - ladderInfo.m_lRewardInfo[i].m_iRank == 0)
				{
					strRank += ladderInfo.m_lRewardInfo[i].m_iRank.ToString();
				}
				else
				{
					strRank += (ladderInfo.m_lRewardInfo[i - 1].m_iRank + 1) + "~" + ladderInfo.m_lRewardInfo[i].m_iRank;
				}
			}

			m_pLadderPanel.transform.Find("Rewards").GetChild(i).Find("Rank").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("RANK", strRank);

			m_pLadderPanel.transform.Find("Rewards").GetChild(i).Find("Rank").Find("Medal").GetComponent<UISprite>().spriteName = "ui_medal_"+ladderInfo.m_lRewardInfo[i].m_iMedalId;

			// Reward slots past m_lRewards.Count are hidden. With 3 slots and 2 rewards, slot 2 is
			// hidden.
			for(int j = 0; j < m_pLadderPanel.transform.Find("Rewards").GetChild(i).Find("Rank").Find("Rewards").childCount; j++)
			{
				if(j < ladderInfo.m_lRewardInfo[i].m_lRewards.Count)
				{
					m_pLadderPanel.transform.Find("Rewards").GetChild(i).Find("Rank").Find("Rewards").GetChild(j).gameObject.SetActive(true);

					// Only type 1 rewards get a sprite and an amount. RefId 2 and 7 pick the
					// sprite, any other refId keeps the previous sprite, and the label still shows
					// m_iRef. A slot with any other type is shown but not updated.
					if(ladderInfo.m_lRewardInfo[i].m_lRewards[j].m_iType == 1)
					{
						if(ladderInfo.m_lRewardInfo[i].m_lRewards[j].m_iRefId == 2)
						{	
							m_pLadderPanel.transform.Find("Rewards").GetChild(i).Find("Rank").Find("Rewards").GetChild(j).GetComponent<UISprite>().spriteName = "lobby_point";	
						}
						else if(ladderInfo.m_lRewardInfo[i].m_lRewards[j].m_iRefId == 7)
						{	
							m_pLadderPanel.transform.Find("Rewards").GetChild(i).Find("Rank").Find("Rewards").GetChild(j).GetComponent<UISprite>().spriteName = "lobby_rank_coupon";	
						}

						m_pLadderPanel.transform.Find("Rewards").GetChild(i).Find("Rank").Find("Rewards").GetChild(j).Find("Label").GetComponent<UILabel>().text = ladderInfo.m_lRewardInfo[i].m_lRewards[j].m_iRef.ToString();						
					}
				}
				else
				{

					m_pLadderPanel.transform.Find("Rewards").GetChild(i).Find("Rank").Find("Rewards").GetChild(j).gameObject.SetActive(false);
				}
			}		
			
			
		}
		////////////////////////////////////////////////////////////////////////////////////


		for(int i = 0; i < m_pLadderPanel.transform.Find("BestScores").childCount; i++)
		{
			// BestScores rows show m_lSelectLadderTopScore in order, and rows beyond the list are
			// hidden.
			if(i < SeasonManager.GetInst().m_lSelectLadderTopScore.Count)
			{
				m_pLadderPanel.transform.Find("BestScores").GetChild(i).gameObject.SetActive(true);
				
				m_pLadderPanel.transform.Find("BestScores").GetChild(i).Find("Score").GetComponent<UILabel>().text = SeasonManager.GetInst().m_lSelectLadderTopScore[i].ToString();
			}
			else
			{
				m_pLadderPanel.transform.Find("BestScores").GetChild(i).gameObject.SetActive(false);
			}
		}

		// Outside an end-game open, the record shows the stored best score in yellow (1, 1, 0.25).
		// A rank of 0 shows "-", and the rank-change arrow is hidden.
		if(!isEndGame)
		{
			m_pLadderPanel.transform.Find("Record").Find("Label").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 0.25f);
			m_pLadderPanel.transform.Find("Record").Find("Label").GetComponent<UILabel>().text = SeasonManager.GetInst().m_iSelectLadderBestScore.ToString();
			if(SeasonManager.GetInst().m_iSelectLadderBestRank != 0)
			{
				m_pLadderPanel.transform.Find("NowRank").Find("Label").GetComponent<UILabel>().text = SeasonManager.GetInst().m_iSelectLadderBestRank.ToString();
			}
			else
			{
				m_pLadderPanel.transform.Find("NowRank").Find("Label").GetComponent<UILabel>().text = "-";
			}
			m_pLadderPanel.transform.Find("NowRank").Find("Sprite").gameObject.SetActive(false);
		}
		else//게임을 종료하고 있다 게임을 끝내고 있다.
		{
			// The end-game open arrived with no ladder run in progress. The record then shows the
			// ended text in white and the arrow stays hidden.
			if(!SeasonManager.GetInst().m_isLadderGameProc)
			{
				m_pLadderPanel.transform.Find("Record").Find("Label").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
				m_pLadderPanel.transform.Find("Record").Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ALLREADY_END_LADDER");
				if(SeasonManager.GetInst().m_iSelectLadderBestRank != 0)
				{
					m_pLadderPanel.transform.Find("NowRank").Find("Label").GetComponent<UILabel>().text = SeasonManager.GetInst().m_iSelectLadderBestRank.ToString();
				}
				else
				{
					m_pLadderPanel.transform.Find("NowRank").Find("Label").GetComponent<UILabel>().text = "-";
				}

				m_pLadderPanel.transform.Find("NowRank").Find("Sprite").gameObject.SetActive(false);
			}
			else
			{

				// The ended score is yellow only when it beats the stored best. A best of 1200 and
				// an end score of 1500 give yellow; equal scores give white.
				if(SeasonManager.GetInst().m_iSelectLadderBestScore < SeasonManager.GetInst().m_iLadderGameEndScore)
				{
					m_pLadderPanel.transform.Find("Record").Find("Label").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 0.25f);
				}
				else
				{
					m_pLadderPanel.transform.Find("Record").Find("Label").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
				}

				m_pLadderPanel.transform.Find("Record").Find("Label").GetComponent<UILabel>().text = SeasonManager.GetInst().m_iLadderGameEndScore.ToString();
				

				//순위는 업데이트후 처리한다.
				m_pLadderPanel.transform.Find("NowRank").Find("Label").GetComponent<UILabel>().text = SeasonManager.GetInst().m_iSelectLadderBestRank.ToString();

				m_pLadderPanel.transform.Find("NowRank").Find("Sprite").gameObject.SetActive(true);

				// A lower number is a better rank. Now 4 against last 7 shows rank-up, 9 against 7
				// shows rank-down, and equal ranks show keep.
				if(SeasonManager.GetInst().m_iSelectLadderBestRank < SeasonManager.GetInst().m_iLastLadderRank)
				{
					m_pLadderPanel.transform.Find("NowRank").Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_chamlea_rankup";
				}
				else if(SeasonManager.GetInst().m_iSelectLadderBestRank > SeasonManager.GetInst().m_iLastLadderRank)
				{
					m_pLadderPanel.transform.Find("NowRank").Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_chamlea_rankdown";
				}
				else
				{
					m_pLadderPanel.transform.Find("NowRank").Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_chamlea_rankkeep";
				}

				// Clearing m_isLadderGameProc sends the next end-game open to the branch above.
				SeasonManager.GetInst().m_isLadderGameProc = false;
			}


			// Reached from both end-game branches, so the end-game flag is always cleared after an
			// end-game open.
			m_isOpenLadderEndGame = false;
		}


	}


	public void OpenSeasonUserInfoPanel()
	{
		// Shows m_pNowSelectSeasonUserInfo, so that field must be set before this call.
		m_pSeasonUserInfoPanel.SetActive(true);

		m_pSeasonUserInfoPanel.transform.Find("SeasonScoreScrollView").Find("Scroll View").GetComponent<slobby_seasonUserScrollView>().InitContent();

		// Same reset rule as the ladder list, with a threshold of 4 rows.
		if(m_pSeasonUserInfoPanel.transform.Find("SeasonScoreScrollView").Find("Scroll View").GetComponent<slobby_seasonUserScrollView>().grid.DataList.Count >= 4)
		{
			m_pSeasonUserInfoPanel.transform.Find("SeasonScoreScrollView").Find("Scroll View").GetComponent<slobby_seasonUserScrollView>().grid.SetPostion(0); //넣는값이 0이라면 제일 처음 칸 아니면 제일 마지막칸!
		}

		// The thumbnail sprite name comes from the mounted character's name. MakePixelPerfect then
		// resizes the widget to that sprite.
		m_pSeasonUserInfoPanel.transform.Find("UserImage").Find("char_thum").GetComponent<UISprite>().spriteName = "char_"+CharManager.GetInst().GetCharInfo(SeasonManager.GetInst().m_pNowSelectSeasonUserInfo.m_iMountCharId).GetName()+"_thumnail";
		m_pSeasonUserInfoPanel.transform.Find("UserImage").Find("char_thum").GetComponent<UISprite>().MakePixelPerfect();
		m_pSeasonUserInfoPanel.transform.Find("UserName").GetComponent<UILabel>().text = SeasonManager.GetInst().m_pNowSelectSeasonUserInfo.m_strName;

		// Re-enabled on each open, because the branches below may hide it.
		m_pSeasonUserInfoPanel.transform.Find("NowSeasonImg").gameObject.SetActive(true);

		if(SeasonManager.GetInst().m_pNowSelectSeasonUserInfo.m_iNowSeasonRank != 0)
		{
			m_pSeasonUserInfoPanel.transform.Find("NowSeasonRank").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("RANK", SeasonManager.GetInst().m_pNowSelectSeasonUserInfo.m_iNowSeasonRank.ToString());

			// Leagues are checked from the highest to the lowest last rank, and the first bound
			// the rank does not exceed wins. With a diamond last rank of 10 and a gold last rank
			// of 50, rank 30 gives gold. A rank of 0 means the user did not join the season.
			if(SeasonManager.GetInst().m_pNowSelectSeasonUserInfo.m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.DIAMOND))
			{	
				m_pSeasonUserInfoPanel.transform.Find("NowSeasonImg").GetComponent<UISprite>().spriteName = "ui_champlea_grade_4";
				m_pSeasonUserInfoPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("DIAMOND_LEAGUE");
			}	
			else if(SeasonManager.GetInst().m_pNowSelectSeasonUserInfo.m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.GOLD))
			{	
				m_pSeasonUserInfoPanel.transform.Find("NowSeasonImg").GetComponent<UISprite>().spriteName = "ui_champlea_grade_3";
				m_pSeasonUserInfoPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GOLD_LEAGUE");
			}
			else if(SeasonManager.GetInst().m_pNowSelectSeasonUserInfo.m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.SILVER))
			{	
				m_pSeasonUserInfoPanel.transform.Find("NowSeasonImg").GetComponent<UISprite>().spriteName = "ui_champlea_grade_2";
				m_pSeasonUserInfoPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SILVER_LEAGUE");
			}
			else if(SeasonManager.GetInst().m_pNowSelectSeasonUserInfo.m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.BRONZE))
			{	
				m_pSeasonUserInfoPanel.transform.Find("NowSeasonImg").GetComponent<UISprite>().spriteName = "ui_champlea_grade_1";
				m_pSeasonUserInfoPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("BRONZE_LEAGUE");
			}
			else
			{	
				m_pSeasonUserInfoPanel.transform.Find("NowSeasonImg").gameObject.SetActive(false);
				m_pSeasonUserInfoPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NOT_LEAGUE");
			}

			
		}
		else
		{
			m_pSeasonUserInfoPanel.transform.Find("NowSeasonImg").gameObject.SetActive(false);
			m_pSeasonUserInfoPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NOT_LEAGUE");
			m_pSeasonUserInfoPanel.transform.Find("NowSeasonRank").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SEASON_NOT_JOIN");
		}

		// The season point total is the sum of medal count i times GetMedalPoint(i+1). Counts
		// [2,1,0] with points [3,2,1] give 8. m_lNowMedalInfo needs an entry for each medal label.
		int sum = 0;
		for(int i = 0; i < m_pSeasonUserInfoPanel.transform.Find("NowSeasonMedal").childCount; i++)
		{
			m_pSeasonUserInfoPanel.transform.Find("NowSeasonMedal").GetChild(i).GetComponent<UILabel>().text = "x"+SeasonManager.GetInst().m_pNowSelectSeasonUserInfo.m_lNowMedalInfo[i].ToString();
			m_pSeasonUserInfoPanel.transform.Find("NowSeasonMedal").GetChild(i).Find("Label").GetComponent<UILabel>().text = SeasonManager.GetInst().GetMedalPoint(i+1).ToString();
			sum += SeasonManager.GetInst().GetMedalPoint(i+1)*SeasonManager.GetInst().m_pNowSelectSeasonUserInfo.m_lNowMedalInfo[i];
		}

		m_pSeasonUserInfoPanel.transform.Find("NowSeasonPoint").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NOW_SEASON_POINT", sum.ToString());
			
	}

	public void CloseSeasonUserInfoPanel()
	{
		m_pSeasonUserInfoPanel.SetActive(false);	
	}
	
	////////////////////////////////////////////////////////////
	///기프트 선택 계열
	//////////////////////////////////////////////////////////
	///
	public void WebRequestStorageReward(PlayerManager.StorageData storageData)
	{
		// Stored so that WebRequestStorageRewardComplete can find and remove this entry.
		m_iSelectStorageId = storageData.m_iSrl;

		Dictionary<string, object> args = new Dictionary<string, object> ();
		args.Add ("srl", m_iSelectStorageId);

		string url = "giift/reward";
		WServer.Instance.StartWebRequest (url, args, gameObject,true);
	}

	public void WebRequestSoulStorageReward()
	{
		Dictionary<string, object> args = new Dictionary<string, object> ();
		string url = "giift/reward";

		// The request is sent only once the selected soul gem total reaches
		// MAX_SOULGEM_SELECT_COUNT; below that the method does nothing. int.Parse throws if that
		// constant is not an integer.
		if(GetTotalSelectSoulGemCnt() >= int.Parse(ConstManager.GetInst().GetConstValue("MAX_SOULGEM_SELECT_COUNT")))
		{
			args.Add ("srl", m_iSelectStorageId);

			// rewardArgs maps each character id, as a string key, to its selected count, for
			// example {"12": 3}.
			Dictionary<string, object> jItemDic = new Dictionary<string, object> ();
			foreach(KeyValuePair<int, int> pair in m_kSelecSoulGem)
			{
				jItemDic.Add(pair.Key.ToString(), pair.Value);
			}
			args.Add("rewardArgs",jItemDic);

			WServer.Instance.StartWebRequest (url, args, gameObject,true);
		}
	}

	public void WebRequestStorageRewardComplete()
	{
		// storageType stays 0 when no stored entry has the selected id, which leads to the
		// gift-panel branch below.
		int storageType = 0;
		//받은 해당 스토리지를 지운다.
		for(int i = 0; i < PlayerManager.GetInst().GetStorageDataList().Count; i++)
		{
			if(PlayerManager.GetInst().GetStorageDataList()[i].m_iSrl == m_iSelectStorageId)
			{
				storageType = PlayerManager.GetInst().GetStorageDataList()[i].m_iStorageType;
				// The break right after RemoveAt ends the loop before it goes on over the shifted
				// list.
				PlayerManager.GetInst().GetStorageDataList().RemoveAt(i);
				break;
			}
		}

		// The flag tracks whether any storage entries remain after the removal.
		if(PlayerManager.GetInst().GetStorageDataList().Count != 0)
		{
			PlayerManager.GetInst().m_isStorageRewardGet = true;
		}
		else
		{
			PlayerManager.GetInst().m_isStorageRewardGet = false;
		}




		// Storage type 10 is the soul gem flow. It adds the selected counts to each owned
		// character locally, and each GetCharacterOwn result is used without a null check.
		if(storageType == 10)
		{
			m_pSoulGemSelectPanel.SetActive(false);

			foreach(KeyValuePair<int, int> pair in m_kSelecSoulGem)
			{
				CharacterOwn ownInfo = CharManager.GetInst().GetCharacterOwn(pair.Key);
				ownInfo.SetSoulGemCnt(ownInfo.GetSoulGemCnt()+pair.Value);
			}
		}
		else
		{
			m_pGiftPanel.SetActive(false);
		}
		// The scene is refreshed, then the lobby step is reset to 0, then the next page step is
		// taken, in that order.
		m_pSelectModePanel.SetActive(false);
		RefreshScene();

		SetLobbySceneStep(0);

		NextPageStep();
	}

	public void WebRequestStorageRewardError(int failType)
	{
	}

	public int GetTotalSelectSoulGemCnt()
	{
		// Sums the selected counts over all characters; an empty selection gives 0.
		int cnt = 0;
		foreach(KeyValuePair<int, int> pair in m_kSelecSoulGem)
		{
			cnt += pair.Value;
		}
		return cnt;
	}

	public void OpenSoulGemSelectPanel(PlayerManager.StorageData storageData)
	{
		// Clearing the previous selection makes the total start at 0, which matches the "0 /max"
		// label set below.
		m_iSelectStorageId = storageData.m_iSrl;
		m_kSelecSoulGem.Clear();
		m_pGiftPanel.SetActive(false);
		m_pSoulGemSelectPanel.SetActive(true);

		m_pSoulGemSelectPanel.transform.Find("SoulGemSelectScrollViewBack").Find("GachaBtn").Find("SelectCount").GetComponent<UILabel>().text = "0 /"+ConstManager.GetInst().GetConstValue("MAX_SOULGEM_SELECT_COUNT");
		m_pSoulGemSelectPanel.transform.Find("SoulGemSelectScrollViewBack").Find("Scroll View").GetComponent<slobby_gachaCharInfoScrollView>().InitContent();

		m_pSoulGemSelectPanel.transform.Find("SoulGemCharScrollViewBack").Find("Scroll View").GetComponent<slobby_gachaCharScrollView>().InitContent();
	}

	public void CloseSoulGemSelectPanel()
	{
		// Returns to the gift list by rebuilding the storage panel with false.
		m_pSoulGemSelectPanel.SetActive(false);
		m_pGiftPanel.GetComponent<slobby_storagePanel>().InitStorageList(false);
	}

	//////////////////////////////////
	///퀵매칭 튜토리얼 파트
	///////////////////////////////
	///
	public void FFAOpenTutorial()
	{
		// m_isSelectTutorial marks a tutorial opened from mode selection, so CloseTutorial returns
		// there. The Show variants leave this flag unchanged.
		m_isSelectTutorial = true;

		FFAShowTutorial();
	}

	public void FFAShowTutorial()
	{
		// Mode 0 selects child 0 of TutorialList, and each opening starts on page 0.
		m_iNowTutorialIndex = 0;
		m_iNowTutorialMode = 0;
		CloseSelectMode();

		ShowTutorialPanel();
	}

	public void TeamOpenTutorial()
	{
		m_isSelectTutorial = true;

		TeamShowTutorial();
	}

	public void TeamShowTutorial()
	{
		m_iNowTutorialIndex = 0;
		m_iNowTutorialMode = 1;
		CloseSelectMode();

		ShowTutorialPanel();
	}

	public void ArrowOpenTutorial()
	{
		m_isSelectTutorial = true;

		ArrowShowTutorial();
	}

	public void ArrowShowTutorial()
	{
		m_iNowTutorialIndex = 0;
		m_iNowTutorialMode = 2;
		CloseSelectMode();

		ShowTutorialPanel();
	}

	public void ShowTutorialPanel()
	{
		// Only the TutorialList child whose index equals m_iNowTutorialMode stays active.
		for(int i = 0; i < m_pTutorialPanel.transform.Find("TutorialList").childCount; i++)
		{
			if(m_iNowTutorialMode == i)
			{
				m_pTutorialPanel.transform.Find("TutorialList").GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				m_pTutorialPanel.transform.Find("TutorialList").GetChild(i).gameObject.SetActive(false);
			}
		}

	

		// Inside that mode, only the page at m_iNowTutorialIndex stays active.
		for(int i = 0; i < m_pTutorialPanel.transform.Find("TutorialList").GetChild(m_iNowTutorialMode).childCount; i++)
		{
			if(m_iNowTutorialIndex == i)
			{
				m_pTutorialPanel.transform.Find("TutorialList").GetChild(m_iNowTutorialMode).GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				m_pTutorialPanel.transform.Find("TutorialList").GetChild(m_iNowTutorialMode).GetChild(i).gameObject.SetActive(false);
			}
		}
		

		// Both buttons are enabled first and then hidden at the ends. With 4 pages, page 0 hides
		// Prev and page 3 hides Next; with one page, both are hidden.
		m_pTutorialPanel.transform.Find("PrevBtn").gameObject.SetActive(true);
		m_pTutorialPanel.transform.Find("NextBtn").gameObject.SetActive(true);

		if(m_iNowTutorialIndex == 0)
		{
			m_pTutorialPanel.transform.Find("PrevBtn").gameObject.SetActive(false);
		}

		if(m_iNowTutorialIndex == m_pTutorialPanel.transform.Find("TutorialList").GetChild(m_iNowTutorialMode).childCount - 1)
		{
			m_pTutorialPanel.transform.Find("NextBtn").gameObject.SetActive(false);
		}

		m_pTutorialPanel.SetActive(true);
	}

	public void NextTutorial()
	{
		// Stays in range only because NextBtn is hidden on the last page.
		m_iNowTutorialIndex++;
		ShowTutorialPanel();
	}

	public void PrevTutorial()
	{
		// Stays in range only because PrevBtn is hidden on page 0.
		m_iNowTutorialIndex--;
		ShowTutorialPanel();
	}

	public void CloseTutorial()
	{
		m_pTutorialPanel.SetActive(false);

		// A tutorial picked from mode selection returns to it; otherwise the quick match starts.
		if(m_isSelectTutorial)
		{
			OpenSelectMode();
		}
		else
		{
			QuickMatchStart();
		}
	}

	private void SetDatePush()
	{
		// The push option is stored as a string in PlayerPrefs with "true" as the default, and
		// bool.Parse throws on any other text.
		if(bool.Parse(PlayerPrefs.GetString("IsPushOption", "true")))
		{
			// dayTime is 86,400,000, the milliseconds in a day. The five delays are 43,200,000,
			// 86,400,000, 172,800,000, 259,200,000 and 345,600,000, and each fits in an int.
			long dayTime = 1000*60*60*24;
			long[] times = {(int)(dayTime*0.5f), (int)(dayTime*1), (int)(dayTime*2), (int)(dayTime*3), (int)(dayTime*4)};

			LocalPushManager.Instance.SetNotification(LocalPushManager.NotificationType.LastConnect1, LanguageManager.GetInst().GetFixText("LOCAL_PUSH_TITLE"), LanguageManager.GetInst().GetFixText("LOCAL_PUSH_LASTCONNECT"), times[0]);
			LocalPushManager.Instance.SetNotification(LocalPushManager.NotificationType.LastConnect2, LanguageManager.GetInst().GetFixText("LOCAL_PUSH_TITLE"), LanguageManager.GetInst().GetFixText("LOCAL_PUSH_LASTCONNECT"), times[1]);
			LocalPushManager.Instance.SetNotification(LocalPushManager.NotificationType.LastConnect3, LanguageManager.GetInst().GetFixText("LOCAL_PUSH_TITLE"), LanguageManager.GetInst().GetFixText("LOCAL_PUSH_LASTCONNECT"), times[2]);
			LocalPushManager.Instance.SetNotification(LocalPushManager.NotificationType.LastConnect4, LanguageManager.GetInst().GetFixText("LOCAL_PUSH_TITLE"), LanguageManager.GetInst().GetFixText("LOCAL_PUSH_LASTCONNECT"), times[3]);
			LocalPushManager.Instance.SetNotification(LocalPushManager.NotificationType.LastConnect5, LanguageManager.GetInst().GetFixText("LOCAL_PUSH_TITLE"),LanguageManager.GetInst().GetFixText("LOCAL_PUSH_LASTCONNECT"), times[4]);
		}
		else
		{
			// With the option off, all five last-connect notifications are removed.
			LocalPushManager.Instance.DeleteNotification(LocalPushManager.NotificationType.LastConnect1);
			LocalPushManager.Instance.DeleteNotification(LocalPushManager.NotificationType.LastConnect2);
			LocalPushManager.Instance.DeleteNotification(LocalPushManager.NotificationType.LastConnect3);
			LocalPushManager.Instance.DeleteNotification(LocalPushManager.NotificationType.LastConnect4);
			LocalPushManager.Instance.DeleteNotification(LocalPushManager.NotificationType.LastConnect5);
		}
	}

	public void RecordMovie()
	{
		// An unauthenticated user is signed in first. Recording starts from the callback on
		// success, and a not-ready message is shown on failure.
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate((bool success) => {
				if(success)
				{
					RecordingScreenStart();
				}
				else
				{
					OpenOkPanel(LanguageManager.GetInst().GetText("RECORDING_NOT_READY"), OkPanel.OKPANELSTATE.NORMAL);
				}
				return;
			});
		}else {
			RecordingScreenStart();
		}

	}

	void RecordingScreenStart() {
		// An unsupported device gets a message, but only the availability check below ends the
		// method early.
		if (!IsRecordingSupportDevice ()) {
			OpenOkPanel (LanguageManager.GetInst().GetText("RECORDING_NOT_SUPPORT"), OkPanel.OKPANELSTATE.NORMAL);
		}
		if (!IsRecordingAvailable ()) {
			return;
		}
		// Wraps the Play Games API client and calls the plugin's static ShowRecordUI. Its JNI
		// signature takes a GoogleApiClient and returns void.
		Com.Google.Android.Gms.Common.Api.GoogleApiClient _apiClient = new Com.Google.Android.Gms.Common.Api.GoogleApiClient (GooglePlayGames.PlayGamesPlatform.Instance.GetApiClient ());
		Google.Developers.JavaObjWrapper.StaticInvokeCallVoid ("com.th.threcordplugin.MainActivity", "ShowRecordUI", 
			"(Lcom/google/android/gms/common/api/GoogleApiClient;)V", _apiClient);
	}
	bool IsRecordingSupportDevice() {
		Com.Google.Android.Gms.Common.Api.GoogleApiClient _apiClient = new Com.Google.Android.Gms.Common.Api.GoogleApiClient (GooglePlayGames.PlayGamesPlatform.Instance.GetApiClient ());
		// The trailing Z in the JNI signature marks a boolean return.
		return Google.Developers.JavaObjWrapper.StaticInvokeCall<bool>("com.th.threcordplugin.MainActivity", "IsRecordingPossibleDevice",
			"(Lcom/google/android/gms/common/api/GoogleApiClient;)Z", _apiClient);
	}
	bool IsRecordingAvailable() {
		Com.Google.Android.Gms.Common.Api.GoogleApiClient _apiClient = new Com.Google.Android.Gms.Common.Api.GoogleApiClient (GooglePlayGames.PlayGamesPlatform.Instance.GetApiClient ());
		return Google.Developers.JavaObjWrapper.StaticInvokeCall<bool>("com.th.threcordplugin.MainActivity", "IsRecordingAvailable",
			"(Lcom/google/android/gms/common/api/GoogleApiClient;)Z", _apiClient);
	}

	public void ScreenShot()
	{
		// The coroutine runs on this MonoBehaviour, so it stops if this object is disabled or
		// destroyed.
		StartCoroutine(SubUtil.TakeScreenShot());
	}

	public void OpenOkPanel(string strText, OkPanel.OKPANELSTATE state)
	{
		// Only OK dialogs hide the loading panel; OpenOkCancelPanel leaves it as it is.
		if(m_pLoadingPanel.activeSelf)
		{
			m_pLoadingPanel.SetActive (false);
		}
			
		m_pOkPanel.SetActive(true);
		// The panel is activated before its component's OpenOkPanel runs, so that method works on
		// an active object.
		m_pOkPanel.GetComponent<OkPanel>().OpenOkPanel(strText, state);
	}

	public void OpenOkCancelPanel(string strText, OkCancelPanel.OKCANCELPANELSTATE state)
	{
		m_pOkCancelPanel.SetActive(true);
		m_pOkCancelPanel.GetComponent<OkCancelPanel>().OpenOkCancelPanel(strText, state);
	}

}
