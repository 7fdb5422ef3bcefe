/*
 * Draws one ladder entry in the reusable season mode list and drives its buttons. UpdateData reads
 * the LadderGameInfo handed in by the grid and sets the ticket and ad buttons, the mode icon and
 * name, the best player, the rank reward rows and the end state. While the season is running,
 * Update calls SecondUpdate once a second to refresh the countdown. When the ladder's end time
 * passes, RewardLadderGame switches the cell to its reward state and writes the flag back to
 * SeasonManager's list. The button handlers act on the stored ladderGameInfo and route to
 * slobby_sceneMaker on the SceneMaker object or to the ad manager.
 */
using UnityEngine;

public class slobby_seasonGameModeContent : UIReuseScrollViewCell
{
    public UIAtlas m_pLobbyAtlas;
    public UIAtlas m_pUiAtlas;
    /// <summary>
    /// Seconds built up since the last SecondUpdate; set back to zero each time it reaches one.
    /// </summary>
    public float m_fTimer;
    /// <summary>
    /// Set in UpdateData only while the season end time is still ahead of server time; Update does
    /// nothing while it is false.
    /// </summary>
    bool m_isUpdate;
    /// <summary>
    /// The data last drawn by UpdateData; every button handler below reads its id, type and counts.
    /// </summary>
    public SeasonManager.LadderGameInfo ladderGameInfo;

    public override void UpdateData(IReuseCellData CellData)
    {
        SeasonManager.LadderGameInfo info = CellData as SeasonManager.LadderGameInfo;
        ladderGameInfo = info;
        // Checked once per UpdateData, so the per-second countdown starts or stops only when the
        // grid redraws the cell.
        if(SeasonManager.GetInst().GetNowSeasonEndTime() > SubUtil.GetServerTime())
        {
            m_isUpdate = true;
        }
        else
        {
            m_isUpdate = false;
        }

        transform.Find("TicketStartBtn").Find("TicketCount").GetComponent<UILabel>().text = info.m_iSeasonTicket.ToString();
        // The animated label shows the cost as a negative, so a cost of 3 shows -3; it stays
        // hidden until TicketGameStart plays it.
        transform.Find("TicketStartBtn").Find("TicketAni").Find("TicketCount").GetComponent<UILabel>().text = ( - info.m_iSeasonTicket).ToString();
        transform.Find("TicketStartBtn").Find("TicketAni").gameObject.SetActive(false);
        // Shows plays left over the limit: a maximum of 5 with 2 used gives 3/5.
        transform.Find("AdStartBtn").Find("AdCount").GetComponent<UILabel>().text = (info.m_iMaxAdCount - info.m_iAdCount) + "/" + info.m_iMaxAdCount;
        // Each listed ladder type gets its own sprite and name text; any other type keeps the icon
        // and name set on this cell last time.
        if(info.m_eType == SeasonManager.LadderType.HAS_S_TALENT_TYPE)
        {
            transform.Find("ModeImg").GetComponent<UISprite>().spriteName = "lobby_tag_ability";
            transform.Find("ModeName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("HIDE_AND_SICK_SINGLE_TALENT_MATCH");
        }
        else if(info.m_eType == SeasonManager.LadderType.HAS_S_HIGHSCORE_TYPE)
        {
            transform.Find("ModeImg").GetComponent<UISprite>().spriteName = "lobby_tag_highscore";
            transform.Find("ModeName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("HIDE_AND_SICK_SINGLE_HIGH_SCORE_MATCH");
        }
        else if(info.m_eType == SeasonManager.LadderType.HAS_S_TOPSP_TYPE)
        {
            transform.Find("ModeImg").GetComponent<UISprite>().spriteName = "lobby_tag_spcollector";
            transform.Find("ModeName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("HIDE_AND_SICK_SINGLE_SP_GET_MATCH");
        }
        else if(info.m_eType == SeasonManager.LadderType.ARROW_TALENT_TYPE)
        {
            transform.Find("ModeImg").GetComponent<UISprite>().spriteName = "lobby_bow_ability";
            transform.Find("ModeName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ARROW_TALENT_MATCH");
        }
        else if(info.m_eType == SeasonManager.LadderType.ARROW_HIGHSCORE_TYPE)
        {
            transform.Find("ModeImg").GetComponent<UISprite>().spriteName = "lobby_bow_highscore";
            transform.Find("ModeName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ARROW_HIGH_SCORE_MATCH");
        }
        else if (info.m_eType == SeasonManager.LadderType.ARROW_DAMAGE_TYPE)
        {
            transform.Find("ModeImg").GetComponent<UISprite>().spriteName = "lobby_bow_damageking";
            transform.Find("ModeName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ARROW_DAMAGE_MATCH");
        }
        else if(info.m_eType == SeasonManager.LadderType.ARROW_KILL_TYPE)
        {
            transform.Find("ModeImg").GetComponent<UISprite>().spriteName = "lobby_bow_killer";
            transform.Find("ModeName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ARROW_KILL_MATCH");
        }

        // With no best player, the flag is hidden, the name moves from x 8 to x 0 to take its
        // place, and the name and score show dashes.
        if(info.m_pBestUserInfo != null)
        {
            transform.Find("BestUserBtn").Find("BestUserNationImg").gameObject.SetActive(true);
            transform.Find("BestUserBtn").Find("BestUserNationImg").GetComponent<UISprite>().spriteName = "game_flag_" + info.m_pBestUserInfo.m_strNation;
            transform.Find("BestUserBtn").Find("BestUserName").GetComponent<UILabel>().text = info.m_pBestUserInfo.m_strName;
            transform.Find("BestUserBtn").Find("BestUserName").localPosition = new Vector3(8, 8, 0);
            transform.Find("BestUserBtn").Find("BestUserScore").GetComponent<UILabel>().text = info.m_pBestUserInfo.m_iScore.ToString();
        }
        else
        {
            transform.Find("BestUserBtn").Find("BestUserNationImg").gameObject.SetActive(false);
            transform.Find("BestUserBtn").Find("BestUserName").GetComponent<UILabel>().text = "-";
            transform.Find("BestUserBtn").Find("BestUserName").localPosition = new Vector3(0, 8, 0);
            transform.Find("BestUserBtn").Find("BestUserScore").GetComponent<UILabel>().text = "-";
        }
        
        // One row per child of Rewards; m_lRewardInfo must hold at least as many entries, since
        // row cnt reads entry cnt and, after the first row, entry cnt - 1.
        for(int cnt = 0; cnt < transform.Find("Rewards").childCount; cnt++)
        {
            transform.Find("Rewards").GetChild(cnt).gameObject.SetActive(true);
            string rankString = string.Empty;
            // Each row covers the ranks after the previous row's m_iRank up to its own, and the
            // first row starts at 1. With ranks 1, 3 and 10 the labels are 1, 2~3 and 4~10; with a
            // first rank of 5 the first label is 1~5.
            if(cnt == 0)
            {
                if(1 - info.m_lRewardInfo[cnt].m_iRank == 0) 
                { 
                    rankString += info.m_lRewardInfo[cnt].m_iRank.ToString();
                }
                else
                {
                    rankString += "1~" + info.m_lRewardInfo[cnt].m_iRank;
                }
            }
            else
            {
                // Zero when this row's rank directly follows the previous one, so a one-rank row
                // shows a single number.
                if(info.m_lRewardInfo[cnt - 1].m_iRank + 1 - info.m_lRewardInfo[cnt].m_iRank == 0)
                { 
                    rankString += info.m_lRewardInfo[cnt].m_iRank.ToString();
                }
                else
                {
                    rankString += (info.m_lRewardInfo[cnt - 1].m_iRank + 1) + "~" + info.m_lRewardInfo[cnt].m_iRank;
                }
            }
            transform.Find("Rewards").GetChild(cnt).Find("Rank").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("RANK", rankString);
            transform.Find("Rewards").GetChild(cnt).Find("Rank").Find("Medal").GetComponent<UISprite>().spriteName = "ui_medal_" + info.m_lRewardInfo[cnt].m_iMedalId;
            
            // Shows one icon per reward and hides the slots past the reward count.
            for(int cnt2 = 0; cnt2 < transform.Find("Rewards").GetChild(cnt).Find("Rank").Find("Rewards").childCount; cnt2++)
            {
                if(cnt2 < info.m_lRewardInfo[cnt].m_lRewards.Count)
                {
                    transform.Find("Rewards").GetChild(cnt).Find("Rank").Find("Rewards").GetChild(cnt2).gameObject.SetActive(true);
                    // Only type 1 rewards get an icon and amount; refIds 2 and 7 choose the
                    // sprite, and other refIds keep the sprite already on the slot.
                    if(info.m_lRewardInfo[cnt].m_lRewards[cnt2].m_iType == 1)
                    {
                        if(info.m_lRewardInfo[cnt].m_lRewards[cnt2].m_iRefId == 2)
                        {
                            transform.Find("Rewards").GetChild(cnt).Find("Rank").Find("Rewards").GetChild(cnt2).GetComponent<UISprite>().spriteName = "lobby_point";
                        }
                        else if(info.m_lRewardInfo[cnt].m_lRewards[cnt2].m_iRefId == 7)
                        {
                            transform.Find("Rewards").GetChild(cnt).Find("Rank").Find("Rewards").GetChild(cnt2).GetComponent<UISprite>().spriteName = "lobby_rank_coupon";
                        }
                        transform.Find("Rewards").GetChild(cnt).Find("Rank").Find("Rewards").GetChild(cnt2).Find("Label").GetComponent<UILabel>().text = info.m_lRewardInfo[cnt].m_lRewards[cnt2].m_iRef.ToString();
                    }
                }
                else
                {
                    transform.Find("Rewards").GetChild(cnt).Find("Rank").Find("Rewards").GetChild(cnt2).gameObject.SetActive(false);
                }
            }
        }
            
        // The ladder has ended and waits for collection, so the start buttons give way to the
        // reward button.
        if(info.m_isReward)
        {
            transform.Find("TicketStartBtn").gameObject.SetActive(false);
            transform.Find("AdStartBtn").gameObject.SetActive(false);
            transform.Find("RewardBtn").gameObject.SetActive(true);
            transform.Find("LadderEnd").gameObject.SetActive(false);
            transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LADDER_GAME_END");
        }
        else
        {
            transform.Find("TicketStartBtn").gameObject.SetActive(true);
            transform.Find("AdStartBtn").gameObject.SetActive(true);
            transform.Find("RewardBtn").gameObject.SetActive(false);
            // While the season runs, all buttons take touches and the ladder's remaining time is
            // shown. If this ladder has already ended, the cell switches to the reward state at
            // once rather than waiting for SecondUpdate.
            if(SeasonManager.GetInst().GetNowSeasonEndTime() > SubUtil.GetServerTime())
            {
                transform.Find("ModeExplainBtn").GetComponent<BoxCollider>().enabled = true;
                transform.Find("BestUserBtn").GetComponent<BoxCollider>().enabled = true;
                transform.Find("RankBtn").GetComponent<BoxCollider>().enabled = true;
                transform.Find("TicketStartBtn").GetComponent<BoxCollider>().enabled = true;
                transform.Find("AdStartBtn").GetComponent<BoxCollider>().enabled = true;
                // For example, an end time of 1000 at server time 940 passes 60 seconds to
                // GetTimeString.
                int remainTime = info.m_iEndTime - SubUtil.GetServerTime();
                transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " - " + SubUtil.GetTimeString(remainTime);
                transform.Find("LadderEnd").gameObject.SetActive(false);
                if(ladderGameInfo.m_iEndTime < SubUtil.GetServerTime())
                {
                    RewardLadderGame();
                }
            }
            else
            {
                // Once the season is over, the buttons stop taking touches. The LadderEnd overlay
                // shows until the season reward limit time, and after that the remaining-time
                // label is hidden.
                transform.Find("ModeExplainBtn").GetComponent<BoxCollider>().enabled = false;
                transform.Find("BestUserBtn").GetComponent<BoxCollider>().enabled = false;
                transform.Find("RankBtn").GetComponent<BoxCollider>().enabled = false;
                transform.Find("TicketStartBtn").GetComponent<BoxCollider>().enabled = false;
                transform.Find("AdStartBtn").GetComponent<BoxCollider>().enabled = false;
                transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LADDER_GAME_END");
                if(SeasonManager.GetInst().GetNowSeasonRewardLimitTime() > SubUtil.GetServerTime())
                {
                    transform.Find("LadderEnd").gameObject.SetActive(true);
                    transform.Find("LadderEnd").Find("LadderEndLabel").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LADDER_GAME_CLOSE");
                }
                else
                {
                    transform.Find("RemainTime").gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Marks the ladder as ended on this cell's own object and on the SeasonManager entry with the
    /// same id. The grid builds a new LadderGameInfo for each cell, so without the second write a
    /// rebuild would bring the start buttons back. The buttons switch only when a matching id is
    /// found.
    /// </summary>
    public void RewardLadderGame()
    {
        ladderGameInfo.m_isReward = true;
        for(int cnt = 0; cnt < SeasonManager.GetInst().m_lLadderGameInfo.Count; cnt++)
        {
            if(SeasonManager.GetInst().m_lLadderGameInfo[cnt].m_iId == ladderGameInfo.m_iId)
            {
                SeasonManager.GetInst().m_lLadderGameInfo[cnt].m_isReward = true;
                transform.Find("TicketStartBtn").gameObject.SetActive(false);
                transform.Find("AdStartBtn").gameObject.SetActive(false);
                transform.Find("RewardBtn").gameObject.SetActive(true);
                transform.Find("LadderEnd").gameObject.SetActive(false);
                transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LADDER_GAME_END");
                break;
            }
        }
    }
    
    /// <summary>
    /// Runs once a second from Update. After m_isReward is set it does nothing; otherwise it
    /// refreshes the countdown or, once the end time has passed, calls RewardLadderGame, which sets
    /// m_isReward and so makes later calls return at once.
    /// </summary>
    void SecondUpdate()
    {
        if(!ladderGameInfo.m_isReward)
        {
            if(ladderGameInfo.m_iEndTime > SubUtil.GetServerTime())
            {
                transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " - " + SubUtil.GetTimeString(ladderGameInfo.m_iEndTime - SubUtil.GetServerTime());
            }
            else
            {
                RewardLadderGame();
            }
        }
    }

	void Update () 
    {
        if(m_isUpdate)
        {
            m_fTimer += Time.deltaTime;
            // Resetting to zero drops any time over one second, so ticks are at least a second
            // apart.
            if(m_fTimer >= 1.0f)
            {
                m_fTimer = 0f;
                SecondUpdate();
            }
        }
	}

    public void OpenRank()
    {
        // Loads this ladder's ranking through the scene controller by ladder id.
        slobby_sceneMaker sceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
        sceneMaker.WebRequestGetLadderGame(ladderGameInfo.m_iId, false);
    }

    public void ShowUserInfo()
    {
        slobby_sceneMaker sceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
        // Does nothing when the ladder has no best player yet.
        if(ladderGameInfo.m_pBestUserInfo != null)
        {
            sceneMaker.WebRequestGetSeasonUserInfo(ladderGameInfo.m_pBestUserInfo.m_iSrl);
        }
    }

    public void TicketGameStart()
    {
        slobby_sceneMaker sceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
        // Starts a ticket game only when SeasonManager holds at least the ticket cost; otherwise
        // it opens the lack-ticket dialog.
        if(SeasonManager.GetInst().m_iSeasonTicket >= ladderGameInfo.m_iSeasonTicket)
        {
            // The tweens are reset before the label is activated, so the minus animation replays
            // from the start on each press.
            transform.Find("TicketStartBtn").Find("TicketAni").GetComponent<TweenAlpha>().ResetToBeginning();
            transform.Find("TicketStartBtn").Find("TicketAni").GetComponent<TweenPosition>().ResetToBeginning();
            transform.Find("TicketStartBtn").Find("TicketAni").gameObject.SetActive(true);
            transform.Find("TicketStartBtn").Find("TicketAni").GetComponent<TweenAlpha>().PlayForward();
            transform.Find("TicketStartBtn").Find("TicketAni").GetComponent<TweenPosition>().PlayForward();
            
            // Stores the chosen ladder, its type, the ticket cost and the game settings in
            // SeasonManager and UserManager before the gate server lookup.
            SeasonManager.GetInst().m_isAdStart = false;
            SeasonManager.GetInst().m_iLastSeasonGameTicket = ladderGameInfo.m_iSeasonTicket;
            SeasonManager.GetInst().m_iLastLadderGameId = ladderGameInfo.m_iId;
            SeasonManager.GetInst().m_eLastLadderGameType = ladderGameInfo.m_eType;
            UserManager.GetInst().m_strRoomName = string.Empty;
            UserManager.GetInst().m_iGameTypeId = 1;
            UserManager.GetInst().m_iGameMode = SeasonManager.GetInst().m_dLadderTypeInfo[ladderGameInfo.m_eType].m_iGameMode;
            // Lowers only the count shown on the season panel, parsed from its own label: 10 shown
            // with a cost of 3 becomes 7. SeasonManager.m_iSeasonTicket is not changed here.
            int myTicket = int.Parse(sceneMaker.m_pSeasonPanel.transform.Find("SeasonTicketBack").Find("MySeasonTicketCount").GetComponent<UILabel>().text);
            sceneMaker.m_pSeasonPanel.transform.Find("SeasonTicketBack").Find("MySeasonTicketCount").GetComponent<UILabel>().text = (myTicket - ladderGameInfo.m_iSeasonTicket).ToString();
            sceneMaker.WebRequestFindGateServer();
        }
        else
        {
            sceneMaker.OpenOkCancelPanel(LanguageManager.GetInst().GetText("SEASON_TICKET_LACK"), OkCancelPanel.OKCANCELPANELSTATE.LACKTICKET);
        }
    }

    public void AdGameStart()
    {
        slobby_sceneMaker sceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
        // Starts an ad-funded game while plays remain; the ad manager then takes over with the
        // SeasonGameStart state.
        if(ladderGameInfo.m_iAdCount < ladderGameInfo.m_iMaxAdCount)
        {
            SeasonManager.GetInst().m_isAdStart = true;
            SeasonManager.GetInst().m_iLastLadderGameId = ladderGameInfo.m_iId;
            SeasonManager.GetInst().m_eLastLadderGameType = ladderGameInfo.m_eType;
            UserManager.GetInst().m_strRoomName = string.Empty;
            UserManager.GetInst().m_iGameTypeId = 1;
            UserManager.GetInst().m_iGameMode = SeasonManager.GetInst().m_dLadderTypeInfo[ladderGameInfo.m_eType].m_iGameMode;
            // Stores this cell's ladderGameInfo only if its id is also in SeasonManager's list;
            // otherwise m_pAdStartLadderGame keeps its earlier value.
            for(int cnt = 0; cnt < SeasonManager.GetInst().m_lLadderGameInfo.Count; cnt++)
            {
                if(SeasonManager.GetInst().m_lLadderGameInfo[cnt].m_iId == ladderGameInfo.m_iId)
                {
                    SeasonManager.GetInst().m_pAdStartLadderGame = ladderGameInfo;
                    break;
                }
            }
            // Redraws the count from the current values; m_iAdCount is not changed here.
            transform.Find("AdStartBtn").Find("AdCount").GetComponent<UILabel>().text = (ladderGameInfo.m_iMaxAdCount - ladderGameInfo.m_iAdCount) + "/" + ladderGameInfo.m_iMaxAdCount;
            AdvertisementManager.Instance.PlayAd(AdvertisementManager.State.SeasonGameStart);
        }
        else
        {
            sceneMaker.OpenOkPanel(LanguageManager.GetInst().GetText("AD_NOT_START"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    public void OpenModeTuto()
    {
        slobby_sceneMaker sceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
        // Shows the explanation text for this ladder type; a type not listed opens nothing.
        if(ladderGameInfo.m_eType == SeasonManager.LadderType.HAS_S_TALENT_TYPE)
        {
            sceneMaker.OpenOkPanel(LanguageManager.GetInst().GetText("EX_HAS_TALENT_MATCH"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if(ladderGameInfo.m_eType == SeasonManager.LadderType.HAS_S_HIGHSCORE_TYPE)
        {
            sceneMaker.OpenOkPanel(LanguageManager.GetInst().GetText("EX_HAS_HIGH_SCORE_MATCH"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if(ladderGameInfo.m_eType == SeasonManager.LadderType.HAS_S_TOPSP_TYPE)
        {
            sceneMaker.OpenOkPanel(LanguageManager.GetInst().GetText("EX_HAS_SP_GET_MATCH"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if(ladderGameInfo.m_eType == SeasonManager.LadderType.ARROW_TALENT_TYPE)
        {
            sceneMaker.OpenOkPanel(LanguageManager.GetInst().GetText("EX_ARROW_TALENT_MATCH"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if(ladderGameInfo.m_eType == SeasonManager.LadderType.ARROW_HIGHSCORE_TYPE)
        {
            sceneMaker.OpenOkPanel(LanguageManager.GetInst().GetText("EX_ARROW_HIGH_SCORE_MATCH"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if(ladderGameInfo.m_eType == SeasonManager.LadderType.ARROW_DAMAGE_TYPE)
        {
            sceneMaker.OpenOkPanel(LanguageManager.GetInst().GetText("EX_ARROW_DAMAGE_MATCH"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if(ladderGameInfo.m_eType == SeasonManager.LadderType.ARROW_KILL_TYPE)
        {
            sceneMaker.OpenOkPanel(LanguageManager.GetInst().GetText("EX_ARROW_KILL_MATCH"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    public void GetReward()
    {
        slobby_sceneMaker sceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
        // Claims the reward for this ladder id through the scene controller.
        sceneMaker.WebRequestGetLadderReward(ladderGameInfo.m_iId);
    }
}
