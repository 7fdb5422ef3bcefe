/*
 * Fills the season mode grid from SeasonManager's ladder list, building one fresh LadderGameInfo
 * per ladder, and then has the grid redraw every cell.
 */
using UnityEngine;

public class slobby_seasonGameModeScrollView : MonoBehaviour
{
    public UIReuseGrid grid;
    
    /// <summary>
    /// Returns the table view associated with this scroll view.
    /// </summary>
    public UIReuseGrid Grid { get { return grid; } }
    
    /// <summary>
    /// Clears the grid, then copies each ladder's fields into a new object whose m_Index is its
    /// list position, so the third ladder gets 2. Each cell therefore holds its own object, and
    /// slobby_seasonGameModeContent writes the reward flag back to SeasonManager's list. All items
    /// are added before a single UpdateAllCellData call.
    /// </summary>
    public void InitContent()
    {
        grid.ClearItem(false);
        
        int idx = 0;
        
        for (int i = 0; i < SeasonManager.GetInst().m_lLadderGameInfo.Count; i++)
        {
            SeasonManager.LadderGameInfo obj = new SeasonManager.LadderGameInfo();
            obj.m_Index = idx++;
            obj.m_iId = SeasonManager.GetInst().m_lLadderGameInfo[i].m_iId;
            obj.m_eType = SeasonManager.GetInst().m_lLadderGameInfo[i].m_eType;
            obj.m_fUpdateHourCycle = SeasonManager.GetInst().m_lLadderGameInfo[i].m_fUpdateHourCycle;
            obj.m_iSeasonTicket = SeasonManager.GetInst().m_lLadderGameInfo[i].m_iSeasonTicket;
            obj.m_iMaxAdCount = SeasonManager.GetInst().m_lLadderGameInfo[i].m_iMaxAdCount;
            obj.m_iAdCount = SeasonManager.GetInst().m_lLadderGameInfo[i].m_iAdCount;
            if(SeasonManager.GetInst().m_lLadderGameInfo[i].m_pBestUserInfo != null)
            {
                obj.m_pBestUserInfo = SeasonManager.GetInst().m_lLadderGameInfo[i].m_pBestUserInfo;
            }
            else
            {
                obj.m_pBestUserInfo = null;
            }
            obj.m_isReward = SeasonManager.GetInst().m_lLadderGameInfo[i].m_isReward;
            obj.m_iEndTime = SeasonManager.GetInst().m_lLadderGameInfo[i].m_iEndTime;
            obj.m_lRewardInfo = SeasonManager.GetInst().m_lLadderGameInfo[i].m_lRewardInfo;
            grid.AddItem(obj, false);
        }
        grid.UpdateAllCellData();
    }
}
