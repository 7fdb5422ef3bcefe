/*
 * Fills the grid with the selected user's past seasons, copying each season number and rank from
 * SeasonManager's selected user info into a new PastSeasonInfo cell, then refreshes every cell at
 * once.
 */
using UnityEngine;

public class slobby_seasonUserScrollView: MonoBehaviour 
{
    public UIReuseGrid grid;

    public UIReuseGrid Grid
    {
        get { return grid; }
    }

    public void InitContent()
    {
        grid.ClearItem();

        int index = 0;
        for(int i = 0; i < SeasonManager.GetInst().m_pNowSelectSeasonUserInfo.m_lPastSeasonInfo.Count; ++i)
        {
            SeasonManager.PastSeasonInfo pastInfo = new SeasonManager.PastSeasonInfo();

            // Index follows list order starting at 0, which gives each reusable cell its position
            // in the grid.
            pastInfo.Index = index++;
            pastInfo.m_iSeason = SeasonManager.GetInst().m_pNowSelectSeasonUserInfo.m_lPastSeasonInfo[i].m_iSeason;
            pastInfo.m_iRank = SeasonManager.GetInst().m_pNowSelectSeasonUserInfo.m_lPastSeasonInfo[i].m_iRank;

            grid.AddItem(pastInfo);
        }

        grid.UpdateAllCellData();
    }
}
