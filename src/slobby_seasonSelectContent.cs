/*
 * Renders one row of the season picker and handles its click. UpdateData turns a PastSeasonInfo
 * into a label: the current season shows a fixed text, while other seasons show season number,
 * league and rank. SelectSeason then opens the record panel from locally held top-500 data when it
 * exists, or asks the scene maker to fetch the season over the web.
 */
using UnityEngine;

public class slobby_seasonSelectContent : UIReuseScrollViewCell 
{
    /// <summary>
    /// Kept from the last UpdateData call so SelectSeason knows which season this reused cell
    /// currently shows; clicking before any UpdateData would find it null.
    /// </summary>
    SeasonManager.PastSeasonInfo pastSeason;

    public override void UpdateData(IReuseCellData CellData)
    {   
        SeasonManager.PastSeasonInfo pastSeason = CellData as SeasonManager.PastSeasonInfo;

        this.pastSeason = pastSeason;

        string text = string.Empty;

        // A row for the running season shows only the now-season text, with no league or rank,
        // whatever its m_iRank holds.
        if (pastSeason.m_iSeason == SeasonManager.GetInst().m_iNowSeasonNum)
        {
            text = LanguageManager.GetInst().GetText("NOW_SEASON");
        }
        else
        {
            if (pastSeason.m_iRank != 0)
            {
                // Leagues are tested from diamond down, so a rank lands in the first league whose
                // last rank it does not exceed; this assumes the last ranks grow from diamond to
                // bronze. Ranks past the bronze bound fall into the no-league text.
                if(pastSeason.m_iRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.DIAMOND))
                {
                    text = text + LanguageManager.GetInst().GetText("SEASON", pastSeason.m_iSeason.ToString()) + " : " + LanguageManager.GetInst().GetText("DIAMOND_LEAGUE");
                }
                else if(pastSeason.m_iRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.GOLD))
                {
                    text = text + LanguageManager.GetInst().GetText("SEASON", pastSeason.m_iSeason.ToString()) + " : " + LanguageManager.GetInst().GetText("GOLD_LEAGUE");
                }
                else if(pastSeason.m_iRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.SILVER))
                {
                    text = text + LanguageManager.GetInst().GetText("SEASON", pastSeason.m_iSeason.ToString()) + " : " + LanguageManager.GetInst().GetText("SILVER_LEAGUE");
                }
                else if(pastSeason.m_iRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.BRONZE))
                {
                    text = text + LanguageManager.GetInst().GetText("SEASON", pastSeason.m_iSeason.ToString()) + " : " + LanguageManager.GetInst().GetText("BRONZE_LEAGUE");
                }
                else
                {
                    text = text + LanguageManager.GetInst().GetText("SEASON", pastSeason.m_iSeason.ToString()) + " : " + LanguageManager.GetInst().GetText("NOT_LEAGUE");
                }
                // Every nonzero rank gets its rank number appended in parentheses after the league
                // name.
                text = text + " (" + LanguageManager.GetInst().GetText("RANK", pastSeason.m_iRank.ToString()) + ")";
            }
            else
            {
                // A rank of 0 is read as not having joined that season, so it shows no league and
                // the not-joined note instead of a rank.
                text = text + LanguageManager.GetInst().GetText("SEASON", pastSeason.m_iSeason.ToString()) + " : " + LanguageManager.GetInst().GetText("NOT_LEAGUE");
                text = text + " (" + LanguageManager.GetInst().GetText("SEASON_NOT_JOIN") + ")";
            }
        }

        transform.Find("Name").GetComponent<UILabel>().text = text;
    }


    public void SelectSeason()
    {
        slobby_sceneMaker sceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();

        // The current season is passed on as 0 rather than its real number, so the lookup, the
        // scene maker's selected season and the web request all receive 0 for it.
        int selectSeason = 0;

        if (pastSeason.m_iSeason != SeasonManager.GetInst().m_iNowSeasonNum)
        {
            selectSeason = pastSeason.m_iSeason;
        }

        // When top-500 data for the season is already held, it is loaded and the panel opened
        // directly. Otherwise the scene maker issues a web request and the panel is not opened
        // here.
        if (SeasonManager.GetInst().IsExistPastSeasonTop500(selectSeason))
        {
            SeasonManager.GetInst().ReadPastSeasonTop500(selectSeason);
            sceneMaker.m_iSelectSeason = selectSeason;
            sceneMaker.OpenSeasonRecordPanel();
        }
        else
        {
            sceneMaker.WebRequestGetSeasonInfo(selectSeason);
        }
    }
}
