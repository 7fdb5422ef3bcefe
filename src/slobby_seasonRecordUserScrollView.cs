/*
 * Fills the reusable grid with one row per user in SeasonManager's top-500 list, copying each
 * entry into a new LadderUserInfo and then pushing all cells to the grid at once. Each row's rank
 * is computed from scores rather than list position, so tied scores share a rank. Grid refresh
 * happens only after every item is added.
 */
using UnityEngine;

public class slobby_seasonRecordUserScrollView: MonoBehaviour 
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
        for(int i = 0; i < SeasonManager.GetInst().m_lSeasonUserTop500.Count; ++i)
        {
            SeasonManager.LadderUserInfo pUserInfo = new SeasonManager.LadderUserInfo();

            pUserInfo.Index = index++;
            pUserInfo.m_iSrl = SeasonManager.GetInst().m_lSeasonUserTop500[i].m_iSrl;
            pUserInfo.m_iScore = SeasonManager.GetInst().m_lSeasonUserTop500[i].m_iScore;
            pUserInfo.m_strName = SeasonManager.GetInst().m_lSeasonUserTop500[i].m_strName;
            pUserInfo.m_strNation = SeasonManager.GetInst().m_lSeasonUserTop500[i].m_strNation;

            int iRank = 0;
            for (int j = 0; j < SeasonManager.GetInst().m_lSeasonUserTop500.Count; ++j)
            {
                if (pUserInfo.m_iScore >= SeasonManager.GetInst().m_lSeasonUserTop500[j].m_iScore)
                    iRank++;
            }

            // The inner loop counts entries scoring at or below this one, itself included, and
            // rank is Count minus that count plus one. For example, with scores 100, 80, 80 and
            // 50, the 80s count three, giving rank 2 for both, 100 gets 1 and 50 gets 4.
            pUserInfo.m_iRank = SeasonManager.GetInst().m_lSeasonUserTop500.Count - iRank + 1;

            grid.AddItem(pUserInfo);
        }

        grid.UpdateAllCellData();
    }
}
