/*
 * Builds the lobby's season (league) panels, the ladder-game reward result, and the event quest
 * list, mostly from SeasonManager, PlayerManager and EventQuestManager state. The season panel and
 * the rank info panel both turn the player's current rank into a league by comparing it, in order,
 * against each league's last rank from SeasonManager. Season data and ladder rewards are requested
 * through WServer, and the Complete handlers here then update shared manager state before
 * redrawing the season panel with OpenSeasonPanel. m_iSelectLadderId carries the chosen ladder
 * game from the reward request to its completion handler. The event quest panel is rebuilt from
 * scratch on every open, one content item per quest in the activated event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class slobby_sceneMaker : MonoBehaviour
{
    /// <summary>
    /// Fills every widget of the season panel from SeasonManager, activates it, then rebuilds the
    /// game mode scroll view; isSetPos true also resets the scroll grid to position 0, while false
    /// keeps the player's current scroll position.
    /// </summary>
    public void OpenSeasonPanel(bool isSetPos)
    {
        m_pSeasonPanel.transform.Find("SeasonTicketBack").Find("MySeasonTicketCount").GetComponent<UILabel>().text = SeasonManager.GetInst().m_iSeasonTicket.ToString();

        //civic-champiom leaguemedal
        for (int i = 0; i < m_pSeasonPanel.transform.Find("NowSeasonMedal").childCount; i++)
        {
            int id = SeasonManager.GetInst().m_lLadderMedalInfo[i].m_iId;
            int point = SeasonManager.GetInst().m_lLadderMedalInfo[i].m_iSeasonPoint;
            m_pSeasonPanel.transform.Find("NowSeasonMedal").GetChild(i).GetComponent<UILabel>().text = "x" + SeasonManager.GetInst().m_lNowSeasonMyMedalList[i];
            // The sprite name comes from the medal id, so medal 3 uses "ui_medal_3"; the label
            // under it shows that medal's season point value.
            m_pSeasonPanel.transform.Find("NowSeasonMedal").GetChild(i).Find("Sprite").GetComponent<UISprite>().spriteName = "ui_medal_" + id;
            m_pSeasonPanel.transform.Find("NowSeasonMedal").GetChild(i).Find("Label").GetComponent<UILabel>().text = point.ToString();
        }

        //civic-champion league
        string strRank = String.Empty;
        // Stays NONE unless a ranked league is found below; the season-ended block further down
        // reuses it to pick the result sprites.
        SeasonManager.SeasonLeague league = SeasonManager.SeasonLeague.NONE;
        // A rank of 0 is handled as not having joined this season: no league image, the NOT_LEAGUE
        // name and the SEASON_NOT_JOIN text.
        if (SeasonManager.GetInst().m_iNowSeasonRank != 0)
        {
            m_pSeasonPanel.transform.Find("NowSeasonImg").gameObject.SetActive(true);
            // Leagues are tested from the top down, so a rank lands in the first league whose last
            // rank is at or above it; if the diamond last rank were 10 and gold 50, rank 30 fails
            // the diamond test and becomes GOLD.
            if (SeasonManager.GetInst().m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.DIAMOND))
            {
                league = SeasonManager.SeasonLeague.DIAMOND;
                m_pSeasonPanel.transform.Find("NowSeasonImg").GetComponent<UISprite>().spriteName =
                    "ui_champlea_grade_4";
                m_pSeasonPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("DIAMOND_LEAGUE");
            }
            else if (SeasonManager.GetInst().m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.GOLD))
            {
                league = SeasonManager.SeasonLeague.GOLD;
                m_pSeasonPanel.transform.Find("NowSeasonImg").GetComponent<UISprite>().spriteName = 
                    "ui_champlea_grade_3";
                m_pSeasonPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GOLD_LEAGUE");
            }
            else if(SeasonManager.GetInst().m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.SILVER))
            {
                league = SeasonManager.SeasonLeague.SILVER;
                m_pSeasonPanel.transform.Find("NowSeasonImg").GetComponent<UISprite>().spriteName = "ui_champlea_grade_2";
                m_pSeasonPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SILVER_LEAGUE");
            }
            else if (SeasonManager.GetInst().m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.BRONZE))
            {
                league = SeasonManager.SeasonLeague.BRONZE;
                m_pSeasonPanel.transform.Find("NowSeasonImg").GetComponent<UISprite>().spriteName = "ui_champlea_grade_1";
                m_pSeasonPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("BRONZE_LEAGUE");
            }
            else
            {
                // A rank past the bronze last rank still counts as a rank, so the rank text is
                // shown but the league image is hidden.
                m_pSeasonPanel.transform.Find("NowSeasonImg").gameObject.SetActive(false);
                m_pSeasonPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NOT_LEAGUE");
            }
            strRank += LanguageManager.GetInst().GetText("RANK", SeasonManager.GetInst().m_iNowSeasonRank.ToString());
        }
        else
        {
            m_pSeasonPanel.transform.Find("NowSeasonImg").gameObject.SetActive(false);
            m_pSeasonPanel.transform.Find("NowSeasonName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NOT_LEAGUE");
            strRank += LanguageManager.GetInst().GetText("SEASON_NOT_JOIN");
        }
        m_pSeasonPanel.transform.Find("NowSeasonRank").GetComponent<UILabel>().text = strRank;
        m_pSeasonPanel.transform.Find("NowSeasonPoint").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SEASON_POINT", SeasonManager.GetInst().m_iNowSeasonNum.ToString()) + " : " + SeasonManager.GetInst().GetNowSeasonMyPoint();

        m_pSeasonPanel.transform.Find("SeasonRankShowBtn").Find("Label").GetComponent<UILabel>().text =
            LanguageManager.GetInst().GetText
            ("SEASON_RANK_SHOW", SeasonManager.GetInst().m_iNowSeasonNum.ToString());

        // The season counts as running while the reward limit time is still ahead of server time;
        // m_isSeasonDuring records the result for the rest of the scene.
        if (SeasonManager.GetInst().GetNowSeasonRewardLimitTime() > SubUtil.GetServerTime())
        {
            m_isSeasonDuring = true;
            // The remaining time is the reward limit minus the current server time, formatted by
            // SubUtil.GetTimeString.
            m_pSeasonPanel.transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " : " + SubUtil.GetTimeString(SeasonManager.GetInst().GetNowSeasonRewardLimitTime() - SubUtil.GetServerTime());

            m_pSeasonPanel.transform.Find("ModeScrollView").Find("Scroll View").Find("SeasonEnd").gameObject.SetActive(false);
        }
        else
        {
            m_isSeasonDuring = false;
            m_pSeasonPanel.transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SEASON_CLOSE");

            // Once the reward limit has passed, the SeasonEnd block inside the scroll view is
            // shown with the final result and a countdown to the close time.
            m_pSeasonPanel.transform.Find("ModeScrollView").Find("Scroll View").Find("SeasonEnd").gameObject.SetActive(true);

            m_pSeasonPanel.transform.Find("ModeScrollView").Find("Scroll View").Find("SeasonEnd").Find("SeasonEndLabel").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NEXT_SEASON_START", SubUtil.GetTimeString(SeasonManager.GetInst().GetNowSeasonCloseTime() - SubUtil.GetServerTime()));

            GameObject seasonResult = m_pSeasonPanel.transform.Find("ModeScrollView").Find("Scroll View").Find("SeasonEnd").Find("SeasonResult").gameObject;

            string rank;
            // Here rank 0 uses the NOT_JOIN key, not the SEASON_NOT_JOIN key used in the header
            // text above.
            if (SeasonManager.GetInst().m_iNowSeasonRank != 0)
            {
                rank = LanguageManager.GetInst().GetText("RANK", SeasonManager.GetInst().m_iNowSeasonRank.ToString());
            }
            else
            {
                rank = LanguageManager.GetInst().GetText("NOT_JOIN");
            }

            seasonResult.transform.Find("SeasonRank").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SEASON_RESULT", SeasonManager.GetInst().m_iNowSeasonNum.ToString()) + " : " + rank;
            seasonResult.transform.Find("SeasonPoint").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("POINT", SeasonManager.GetInst().GetNowSeasonMyPoint().ToString());

            // The league sprite is re-enabled first because a previous open with no league may
            // have hidden it; only the NONE branch hides it again.
            seasonResult.transform.Find("League").Find("Sprite").gameObject.SetActive(true);
            if (league == SeasonManager.SeasonLeague.DIAMOND)
            {
                seasonResult.transform.Find("League").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("DIAMOND_LEAGUE");
                seasonResult.transform.Find("League").Find("Sprite").GetComponent<UISprite>().spriteName = "ui_champlea_grade_4";
                seasonResult.transform.Find("NameBack").GetComponent<UISprite>().spriteName = "lobby_namechange_bg_dia";
            }
            else if (league == SeasonManager.SeasonLeague.GOLD)
            {
                seasonResult.transform.Find("League").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GOLD_LEAGUE");
                seasonResult.transform.Find("League").Find("Sprite").GetComponent<UISprite>().spriteName = "ui_champlea_grade_3";
                seasonResult.transform.Find("NameBack").GetComponent<UISprite>().spriteName = "lobby_namechange_bg_gold";
            }
            else if (league == SeasonManager.SeasonLeague.SILVER)
            {
                seasonResult.transform.Find("League").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SILVER_LEAGUE");
                seasonResult.transform.Find("League").Find("Sprite").GetComponent<UISprite>().spriteName = "ui_champlea_grade_2";
                seasonResult.transform.Find("NameBack").GetComponent<UISprite>().spriteName = "lobby_namechange_bg_silver";
            }
            else if (league == SeasonManager.SeasonLeague.BRONZE)
            {
                seasonResult.transform.Find("League").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("BRONZE_LEAGUE");
                seasonResult.transform.Find("League").Find("Sprite").GetComponent<UISprite>().spriteName = "ui_champlea_grade_1";
                seasonResult.transform.Find("NameBack").GetComponent<UISprite>().spriteName = "lobby_namechange_bg_bronze";
            }
            else
            {
                seasonResult.transform.Find("League").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NOT_LEAGUE");
                seasonResult.transform.Find("League").Find("Sprite").gameObject.SetActive(false);
                seasonResult.transform.Find("NameBack").GetComponent<UISprite>().spriteName = "lobby_namechange_bg";
            }
        }

        // The panel is activated after all labels are set and before the scroll view is rebuilt
        // below.
        m_pSeasonPanel.SetActive(true);

        // When the ladder end game flag is set and the season end time has passed, every ladder
        // game is flagged m_isReward before InitContent, so the rebuilt scroll view reads the
        // updated flags.
        if(m_isOpenLadderEndGame == true)
        {
            if (SeasonManager.GetInst().GetNowSeasonEndTime() <= SubUtil.GetServerTime())
            {
                for (int i = 0; i < SeasonManager.GetInst().m_lLadderGameInfo.Count; i++)
                {
                    SeasonManager.GetInst().m_lLadderGameInfo[i].m_isReward = true;
                }
            }
        }

        // InitContent runs on every open, so the mode list reflects the manager state at this
        // moment.
        m_pSeasonPanel.transform.Find("ModeScrollView").Find("Scroll View").GetComponent<slobby_seasonGameModeScrollView>().InitContent();

        if (isSetPos == true)
        {
            m_pSeasonPanel.transform.Find("ModeScrollView").Find("Scroll View").GetComponent<slobby_seasonGameModeScrollView>().grid.SetPostion(0);
        }
    }

    /// <summary>
    /// Activates the rank info panel, shows the player's current league and rank, then labels each
    /// grid row with the rank range that row covers.
    /// </summary>
    public void OpenSeasonRankInfoPanel()
    {
        m_pSeasonRankInfoPanel.SetActive(true);

        string strRank = String.Empty;
        if (SeasonManager.GetInst().m_iNowSeasonRank != 0)
        {
            // LeagueName sits at x 142 when the league image is visible and is moved to x 120 when
            // the image is hidden, so the name does not leave a gap.
            m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueImg").gameObject.SetActive(true);
            m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueName").localPosition = 
                new Vector3(142.0f, 0.0f, 0.0f);
            // Same top-down league test as in OpenSeasonPanel, written separately for this panel's
            // widgets.
            if (SeasonManager.GetInst().m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.DIAMOND))
            {
                m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueImg").GetComponent<UISprite>().spriteName = 
                    "ui_champlea_grade_4";
                m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("DIAMOND_LEAGUE");
            }
            else if (SeasonManager.GetInst().m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.GOLD))
            {
                m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueImg").GetComponent<UISprite>().spriteName = "ui_champlea_grade_3";
                m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GOLD_LEAGUE");
            }
            else if (SeasonManager.GetInst().m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.SILVER))
            {
                m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueImg").GetComponent<UISprite>().spriteName = "ui_champlea_grade_2";
                m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SILVER_LEAGUE");
            }
            else if (SeasonManager.GetInst().m_iNowSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.BRONZE))
            {
                m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueImg").GetComponent<UISprite>().spriteName = "ui_champlea_grade_1";
                m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("BRONZE_LEAGUE");
            }
            else
            {
                m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueImg").gameObject.SetActive(false);
                m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueName").localPosition = 
                    new Vector3(120.0f, 0.0f, 0.0f);
                m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NOT_LEAGUE");
            }
            strRank += LanguageManager.GetInst().GetText("RANK", SeasonManager.GetInst().m_iNowSeasonRank.ToString());
        }
        else
        {
            m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueImg").gameObject.SetActive(false);
            m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueName").localPosition = 
                new Vector3(120.0f, 0.0f, 0.0f);
            m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("LeagueName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NOT_LEAGUE");
            strRank += LanguageManager.GetInst().GetText("SEASON_NOT_JOIN");
        }
        m_pSeasonRankInfoPanel.transform.Find("NowLeague").Find("Rank").GetComponent<UILabel>().text = strRank;

        // Each entry's m_iRank is the last rank of a tier, with tiers in ascending order; a row's
        // range starts one past the previous tier's last rank. With ranks 1, 10, 100, row 2 shows
        // "11~100", row 1 shows "2~10" and row 0 shows "1". Grid child i must exist for every
        // entry.
        for(int i = SeasonManager.GetInst().m_lSeasonRankInfo.Count - 1; i >= 0; i--)
        {
            string rank = string.Empty;
            // The first tier starts at rank 1, so it is shown as a single number when its last
            // rank is also 1 and as "1~last" otherwise.
            if (i == 0)
            {
                if (1 - SeasonManager.GetInst().m_lSeasonRankInfo[i].m_iRank == 0)
                {
                    rank += SeasonManager.GetInst().m_lSeasonRankInfo[i].m_iRank;
                }
                else
                {
                    rank += 1 + "~" + SeasonManager.GetInst().m_lSeasonRankInfo[i].m_iRank;
                }
            }
            else if(SeasonManager.GetInst().m_lSeasonRankInfo[i - 1].m_iRank + 1 - SeasonManager.GetInst().m_lSeasonRankInfo[i].m_iRank == 0)
            {
                rank += SeasonManager.GetInst().m_lSeasonRankInfo[i].m_iRank;
            }
            else
            {
                rank += (SeasonManager.GetInst().m_lSeasonRankInfo[i - 1].m_iRank + 1) + "~" + SeasonManager.GetInst().m_lSeasonRankInfo[i].m_iRank;
            }

            m_pSeasonRankInfoPanel.transform.Find("Grid").GetChild(i).Find("Rank").GetComponent<UILabel>().text =
                LanguageManager.GetInst().GetText("RANK", rank);
        }
    }

    public void CloseSeasonRankInfoPanel()
    {
        m_pSeasonRankInfoPanel.SetActive(false);
    }

    /// <summary>
    /// Asks the server for season data only when a season number is set; a season number of 0 shows
    /// the SEASON_END notice and sends nothing.
    /// </summary>
    public void WebRequestGetSeason()
    {
        if (SeasonManager.GetInst().m_iNowSeasonNum != 0)
        {
            Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
            // isFeedbackSeason is sent as true once the season close time has passed and false
            // while it is still ahead of server time.
            if (SeasonManager.GetInst().GetNowSeasonCloseTime() > SubUtil.GetServerTime())
            {
                param.Add("isFeedbackSeason", false);
            }
            else
            {
                param.Add("isFeedbackSeason", true);
            }
            string url = "championLeague/get";
            // The request carries this component's gameObject; the last argument is passed as
            // true.
            WServer.Instance.StartWebRequest(url, param, gameObject, true);
        }
        else
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("SEASON_END"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    /// <summary>
    /// Refreshes the scene first, then shows the broken ladder game notice at most once by clearing
    /// the flag, and finally opens the season panel with the scroll position reset.
    /// </summary>
    public void WebRequestGetSeasonComplete()
    {
        RefreshScene();

        if(PlayerManager.GetInst().m_isBreakLadderGame == true)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("LADDER_GAME_UNUSUAL_END"), OkPanel.OKPANELSTATE.NORMAL);
            PlayerManager.GetInst().m_isBreakLadderGame = false;
        }

        OpenSeasonPanel(true);
    }

    public void WebRequestGetSeasonError(int failType)
    {
        // Only failType 1 gets a message, the SEASON_END notice; other fail types return with
        // nothing shown.
        if (failType == 1)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("SEASON_END"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    /// <summary>
    /// Stores the chosen ladder game id in m_iSelectLadderId before the request, because
    /// WebRequestGetLadderRewardComplete uses that field to find which game the reward belongs to.
    /// </summary>
    public void WebRequestGetLadderReward(int id)
    {
        Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
        string url = "championLeague/resultLadderGame";

        m_iSelectLadderId = id;

        param.Add("id", id);
        WServer.Instance.StartWebRequest(url, param, gameObject, true);
    }

    /// <summary>
    /// Applies the reward result held in SeasonManager to the selected ladder game, shows the
    /// result panel with either the reward or an explanation, and redraws the season panel without
    /// moving its scroll.
    /// </summary>
    public void WebRequestGetLadderRewardComplete()
    {
        m_pLadderGameResultPanel.SetActive(true);

        SeasonManager.LadderRewardInfo reward = null;

        for (int i = 0; i < SeasonManager.GetInst().m_lLadderGameInfo.Count; i++)
        {
            if(SeasonManager.GetInst().m_lLadderGameInfo[i].m_iId == m_iSelectLadderId)
            {
                // The matched game is reset: its reward flag is cleared, the top rank user from
                // the reply is copied in, its ad count goes to 0 and its end time is updated.
                SeasonManager.GetInst().m_lLadderGameInfo[i].m_isReward = false;
                SeasonManager.GetInst().m_lLadderGameInfo[i].m_pBestUserInfo = SeasonManager.GetInst().m_pLadderRewardTopRankUser;
                SeasonManager.GetInst().m_lLadderGameInfo[i].m_iAdCount = 0;
                SeasonManager.GetInst().UpdateLadderGameEndTime(SeasonManager.GetInst().m_lLadderGameInfo[i].m_iId);

                // Rank 0 skips the tier search, so reward stays null and the not-joined text is
                // shown below.
                if (SeasonManager.GetInst().m_iLadderRewardRank != 0)
                {
                    for (int j = 0; j < SeasonManager.GetInst().m_lLadderGameInfo[i].m_lRewardInfo.Count; j++)
                    {
                        // Takes the first tier whose m_iRank is at or above the player's rank,
                        // which relies on tiers in ascending order; with tiers 3, 10 and 50, rank
                        // 7 gets the tier for 10, and a rank past the last tier gets no reward.
                        if(SeasonManager.GetInst().m_iLadderRewardRank <= SeasonManager.GetInst().m_lLadderGameInfo[i].m_lRewardInfo[j].m_iRank)
                        {
                            reward = SeasonManager.GetInst().m_lLadderGameInfo[i].m_lRewardInfo[j];
                            break;
                        }
                    }
                }
                // Only the first game with the selected id is processed.
                break;
            }
        }

        if (reward != null)
        {
            m_pLadderGameResultPanel.transform.Find("Rank").GetComponent<UILabel>().text
                = LanguageManager.GetInst().GetText("LADDER_GAME_LAST_RANK", SeasonManager.GetInst().m_iLadderRewardRank.ToString());
            m_pLadderGameResultPanel.transform.Find("Info").gameObject.SetActive(false);
            m_pLadderGameResultPanel.transform.Find("RewardInfo").gameObject.SetActive(true);
            m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Medal").GetComponent<UISprite>().spriteName =
                "ui_medal_" + reward.m_iMedalId;
            m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("MedalInfo").GetComponent<UILabel>().text 
                = LanguageManager.GetInst().GetText("GET_SEASON_POINT", SeasonManager.GetInst().GetMedalPoint(reward.m_iMedalId).ToString());

            // Medal ids are 1-based while the list is 0-based, so medal id 3 increments slot 2 of
            // the player's medal counts.
            SeasonManager.GetInst().m_lNowSeasonMyMedalList[reward.m_iMedalId - 1]++;

            for (int i = 0; i < reward.m_lRewards.Count; i++)
            {
                m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Rewards").GetChild(i).gameObject.SetActive(true);
                // Only type 1 rewards are applied and drawn: ref id 2 adds m_iRef to the league
                // point and refreshes the top bar, and ref id 7 adds m_iRef season tickets. Other
                // kinds leave their slot active with no text set here.
                if (reward.m_lRewards[i].m_iType == 1)
                {
                    if (reward.m_lRewards[i].m_iRefId == 2)
                    {
                        PlayerManager.GetInst().SetLeaguePoint(PlayerManager.GetInst().GetLeaguePoint() + reward.m_lRewards[i].m_iRef);
                        // The top bar is found by its instantiated clone name, so it must already
                        // exist in the scene when a league point reward arrives.
                        GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().RefreshGoldLeaguePoint();
                        GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChagneLeaguePoint();
                        m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Rewards").GetChild(i).GetComponent<UILabel>().text
                            = reward.m_lRewards[i].m_iRef.ToString();
                        m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Rewards").GetChild(i).Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_point";
                        // MakePixelPerfect resets the sprite to its native size before localScale
                        // is set; the point icon is scaled to 0.8 and the ticket icon to 1.0.
                        m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Rewards").GetChild(i).Find("Sprite").GetComponent<UISprite>().MakePixelPerfect();
                        m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Rewards").GetChild(i).Find("Sprite").localScale = new Vector3(0.8f, 0.8f, 0.8f);
                    }
                    else if (reward.m_lRewards[i].m_iRefId == 7)
                    {
                        SeasonManager.GetInst().m_iSeasonTicket += reward.m_lRewards[i].m_iRef;
                        m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Rewards").GetChild(i).GetComponent<UILabel>().text
                            = "x" + reward.m_lRewards[i].m_iRef.ToString();
                        m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Rewards").GetChild(i).Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_rank_coupon";
                        m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Rewards").GetChild(i).Find("Sprite").GetComponent<UISprite>().MakePixelPerfect();
                        m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Rewards").GetChild(i).Find("Sprite").localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    }
                }
            }

            // Hides the unused slots up to the two the Rewards container holds, so one reward
            // hides slot 1.
            for (int i = reward.m_lRewards.Count; i < 2; i++)
            {
                m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Rewards").GetChild(i).gameObject.SetActive(false);
            }

            // One reward is moved to x 0; two rewards are placed at x -35 and x 72 on the same row
            // at y -28.
            if (reward.m_lRewards.Count == 1)
            {
                m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Rewards").GetChild(0).localPosition = new Vector3(0.0f, -28.0f, 0.0f);
            }
            else if (reward.m_lRewards.Count == 2)
            {
                m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Rewards").GetChild(0).localPosition = new Vector3(-35.0f, -28.0f, 0.0f);
                m_pLadderGameResultPanel.transform.Find("RewardInfo").Find("Rewards").GetChild(1).localPosition = new Vector3(72.0f, -28.0f, 0.0f);
            }
        }
        else
        {
            m_pLadderGameResultPanel.transform.Find("Info").gameObject.SetActive(true);
            m_pLadderGameResultPanel.transform.Find("RewardInfo").gameObject.SetActive(false);
            // Without a reward, rank 0 gets the not-joined text and any other rank is shown
            // together with the note that it is outside the reward tiers.
            if (SeasonManager.GetInst().m_iLadderRewardRank == 0)
            {
                m_pLadderGameResultPanel.transform.Find("Rank").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LADDER_GAME_LAST_RANK");
                m_pLadderGameResultPanel.transform.Find("Info").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LADDER_GAME_NOT_JOIN");
            }
            else
            {
                m_pLadderGameResultPanel.transform.Find("Rank").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LADDER_GAME_LAST_RANK") + " : " + LanguageManager.GetInst().GetText("RANK", SeasonManager.GetInst().m_iLadderRewardRank.ToString());
                m_pLadderGameResultPanel.transform.Find("Info").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LADDER_GAME_NOT_CONTAIN_RANK"); ;
            }
        }
        // Redraws the season panel with the updated ladder game flags and medal counts while
        // keeping the scroll position.
        OpenSeasonPanel(false);
    }

    public void WebRequestGetLadderRewardError(int failType)
    {
        if (failType == 1)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("SEASON_END"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    public void CloseSeasonPanel()
    {
        m_pSeasonPanel.SetActive(false);
    }

    /// <summary>
    /// Clears the player's event quest reward flag before showing the panel, then rebuilds its
    /// content list.
    /// </summary>
    public void OpenEventQuest()
    {
        PlayerManager.GetInst().m_isEventQuestRewardGet = false;
        m_pEventQuestPanel.SetActive(true);
        RefreshGridEventQuestContent();
    }

    public void CloseEventQuest()
    {
        m_pEventQuestPanel.SetActive(false);
    }

    /// <summary>
    /// Counts quests in the activated event whose progress has reached their condition count but
    /// whose reward is not yet taken, and writes that count on the event quest button.
    /// </summary>
    public void SetEventQuestCompleteCount()
    {
        // The button is looked up by its full scene path, so it has to exist under UI Root/Panel1
        // when this runs.
        GameObject btn = GameObject.Find("/UI Root/Panel1/EventQuestBtn").gameObject;

        EventQuestManager.EventQuest eventQuest =
            EventQuestManager.GetInst().GetEventQuestList()[EventQuestManager.GetInst().GetActivatedEventQuestIndex()];
        int completeCount = 0;
        for (int i = 0; i < eventQuest.m_lEventQuestList.Count; i++)
        {
            if (eventQuest.m_lEventQuestList[i].m_iConditionProgress >= eventQuest.m_lEventQuestList[i].m_iConditionCnt &&
                !eventQuest.m_lEventQuestList[i].m_isReward)
            {
                completeCount++;
            }
        }

        btn.transform.Find("CompleteQuestCount").Find("CompleteCount").GetComponent<UILabel>().text
            = completeCount.ToString();
    }

    /// <summary>
    /// Removes every existing quest item from the table, then adds one new item per quest in the
    /// activated event, each set up with its own index, and repositions the table.
    /// </summary>
    void RefreshGridEventQuestContent()
    {
        int gridC = m_pEventQuestTabel.transform.childCount;
        // DestroyImmediate takes the child out of the hierarchy at once, so child 0 is a different
        // item on each pass; deferred Destroy would return the same child every time.
        for (int i = 0; i < gridC; ++i)
        {
            Transform t = m_pEventQuestTabel.transform.GetChild(0);
            UnityEngine.Object.DestroyImmediate(t.gameObject);
        }

        // The tracking list is cleared together with the table children so it only holds the items
        // created below.
        m_pEventQuestContentList.Clear();

        for (int i = 0; i < EventQuestManager.GetInst().GetEventQuestList()[EventQuestManager.GetInst().GetActivatedEventQuestIndex()].m_lEventQuestList.Count; i++)
        {
            GameObject eventQuestContent = NGUITools.AddChild(m_pEventQuestTabel.gameObject, m_pEventQuestContent);
            eventQuestContent.GetComponent<slobby_eventQuestContent>().InitContent(i);
            m_pEventQuestContentList.Add(eventQuestContent);
        }

        // Reposition lays the newly added items out in the table.
        m_pEventQuestTabel.Reposition();        
    }

    public void StandbyStart()
    {
        // Opens the loading panel with the matching standby text; the two flags are passed as true
        // and false.
        OpenLoadinPanel(LanguageManager.GetInst().GetText("GAMEMATCHINGSTANDBY"), true, false);        
    }

    public void SetLobbySceneStep(int step)
    {
        m_iPageStep = step;
    }

    public int GetLobbySceneStep()
    {
        return m_iPageStep;
    }

    public void SetRequestStartMatchCount(int count)
    {
        m_iRequestStartMatchCount = count;
    }

    /// <summary>
    /// A nonzero storage count shows the count label and the New marker on the gift button; a count
    /// of 0 hides both.
    /// </summary>
    public void RefreshGiftBtn()
    {
        if(PlayerManager.GetInst().m_iStorageCount != 0)
        {
            m_pGiftBtn.transform.Find("Label").gameObject.SetActive(true);
            m_pGiftBtn.transform.Find("New").gameObject.SetActive(true);
            m_pGiftBtn.transform.Find("Label").GetComponent<UILabel>().text
                = PlayerManager.GetInst().m_iStorageCount.ToString();
        }
        else
        {
            m_pGiftBtn.transform.Find("Label").gameObject.SetActive(false);
            m_pGiftBtn.transform.Find("New").gameObject.SetActive(false);
        }
    }
}
