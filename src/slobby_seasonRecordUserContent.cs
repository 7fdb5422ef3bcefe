/*
 * Draws one player row in the season record list and loads the next ranking page when the last
 * loaded row is shown. The request goes through slobby_sceneMaker.WebRequestGetSeasonRank, which
 * sets the SeasonManager in-flight flag that this cell checks, so only one page is asked for at a
 * time.
 */
using UnityEngine;

public class slobby_seasonRecordUserContent : UIReuseScrollViewCell
{
    SeasonManager.LadderUserInfo userInfo;
    
    public override void UpdateData(IReuseCellData CellData)
    {
        SeasonManager.LadderUserInfo info = CellData as SeasonManager.LadderUserInfo;
        slobby_sceneMaker sceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
        // Asks for more only when the current season is being viewed, this row is the last of
        // m_lSeasonUserTop500, the server reported a next page and no request is in flight.
        if(SeasonManager.GetInst().m_iNowSeasonNum == sceneMaker.m_iSelectSeason
           && info.m_Index == SeasonManager.GetInst().m_lSeasonUserTop500.Count - 1
           && SeasonManager.GetInst().m_isSeasonGetNext
           && !SeasonManager.GetInst().m_isNowSeasonRecordRequesting)
        {
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().WebRequestGetSeasonRank(SeasonManager.GetInst().m_iNowSeasonRecordTime);
        }
        userInfo = info;
        transform.Find("Rank").GetComponent<UILabel>().text = info.m_iRank.ToString();
        transform.Find("Score").GetComponent<UILabel>().text = info.m_iScore.ToString();
        transform.Find("Name").GetComponent<UILabel>().text = info.m_strName;
        transform.Find("Nation").GetComponent<UISprite>().spriteName = "game_flag_" + info.m_strNation;
        transform.Find("League").gameObject.SetActive(true);
        // Leagues are checked from diamond down, and the first whose last rank is at or above this
        // rank wins. If diamond ended at 10 and gold at 50, rank 30 gets grade 3. Ranks past
        // bronze hide the icon.
        if(info.m_iRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.DIAMOND))
        {
            transform.Find("League").GetComponent<UISprite>().spriteName = "ui_champlea_grade_4";
        }
        else if(info.m_iRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.GOLD))
        {
            transform.Find("League").GetComponent<UISprite>().spriteName = "ui_champlea_grade_3";
        }
        else if(info.m_iRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.SILVER))
        {
            transform.Find("League").GetComponent<UISprite>().spriteName = "ui_champlea_grade_2";
        }
        else if(info.m_iRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.BRONZE))
        {
            transform.Find("League").GetComponent<UISprite>().spriteName = "ui_champlea_grade_1";
        }
        else
        {
            transform.Find("League").gameObject.SetActive(false);
        }
    }
    
    public void OpenUserInfo ()
    {
        // Opens the profile of the player last drawn in this row.
        slobby_sceneMaker sceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
        sceneMaker.WebRequestGetSeasonUserInfo(userInfo.m_iSrl);
    }
}
