using UnityEngine;

public class slobby_seasonUserContent : UIReuseScrollViewCell 
{
    /// <summary>
    /// The league is the first one, from diamond down to bronze, whose last rank this rank does not
    /// exceed. Beyond the bronze bound it shows no league. The rank number is appended; rank 0, a
    /// season the user did not join, shows no league and the not-joined note instead.
    /// </summary>
    public override void UpdateData(IReuseCellData CellData)
    {
        SeasonManager.PastSeasonInfo pastSeason = CellData as SeasonManager.PastSeasonInfo;

        string text = string.Empty;

        text = text + LanguageManager.GetInst().GetText("SEASON", pastSeason.m_iSeason.ToString()) + " : ";

        if(pastSeason.m_iRank == 0)
        {
            text += LanguageManager.GetInst().GetText("NOT_LEAGUE");
        }
        else if(pastSeason.m_iRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.DIAMOND))
        {
            text += LanguageManager.GetInst().GetText("DIAMOND_LEAGUE");
        }
        else if(pastSeason.m_iRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.GOLD))
        {
            text += LanguageManager.GetInst().GetText("GOLD_LEAGUE");
        }
        else if(pastSeason.m_iRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.SILVER))
        {
            text += LanguageManager.GetInst().GetText("SILVER_LEAGUE");
        }
        else if(pastSeason.m_iRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.BRONZE))
        {
            text += LanguageManager.GetInst().GetText("BRONZE_LEAGUE");
        }
        else
        {
            text += LanguageManager.GetInst().GetText("NOT_LEAGUE");
        }

        transform.Find("Rank").GetComponent<UILabel>().text = text + " " + (pastSeason.m_iRank == 0 ? LanguageManager.GetInst().GetText("SEASON_NOT_JOIN") : LanguageManager.GetInst().GetText("RANK", pastSeason.m_iRank.ToString()));
    }
}
