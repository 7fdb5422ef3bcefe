/*
 * Builds the season picker list. Row 0 is always the current season, taken from SeasonManager's
 * now-season number and rank, followed by one row per entry of the past-season list, and the grid
 * is refreshed once after all rows are added.
 */
using UnityEngine;

public class slobby_seasonSelectScrollView: MonoBehaviour 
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
        // The loop runs one past the list count because row 0 holds the current season, so an
        // empty past list still yields one row.
        for (int i = 0; i < SeasonManager.GetInst().m_lPastSesonList.Count + 1; ++i)
        {
            SeasonManager.PastSeasonInfo pastInfo = new SeasonManager.PastSeasonInfo();

            pastInfo.m_Index = index++;

            if (i == 0)
            {
                pastInfo.m_iSeason = SeasonManager.GetInst().m_iNowSeasonNum;
                pastInfo.m_iRank = SeasonManager.GetInst().m_iNowSeasonRank;
            }
            else
            {
                // Past rows read entry i minus 1 to skip the slot taken by the current season.
                pastInfo.m_iSeason = SeasonManager.GetInst().m_lPastSesonList[i - 1].m_iSeason;
                pastInfo.m_iRank = SeasonManager.GetInst().m_lPastSesonList[i - 1].m_iRank;
            }

            grid.AddItem(pastInfo);
        }

        grid.UpdateAllCellData();
    }
}
