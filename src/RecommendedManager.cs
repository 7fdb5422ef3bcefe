/*
 * A lazily created singleton that holds a list of recommend reward entries. Callers fill and read
 * the list through the reference it returns, and the top count is read off the list's last entry.
 */
using System.Collections.Generic;

public class RecommendedManager
{
    public struct RecommendReward
    {
        public int m_iCnt;
        public int m_iRewardType;
        public int m_iRewardRefId;
        public int m_iRewardRef;
    };

    private static RecommendedManager m_pInst;
    private List<RecommendReward> m_lRecommendRewardList;

    public RecommendedManager()
    {
        m_lRecommendRewardList = new List<RecommendReward>();
    }

    public static RecommendedManager GetInst()
    {
        if(m_pInst == null)
        {
            m_pInst = new RecommendedManager();
        }
        return m_pInst;
    }

    public static void Destroy()
    {
        m_pInst = null;
    }

    public List<RecommendReward> GetRecommendRewardList()
    {
        return m_lRecommendRewardList;
    }

    public int GetRecommendRewardMaxCount()
    {
        // This is the largest count only if entries were added in ascending m_iCnt order. An empty
        // list throws ArgumentOutOfRangeException.
        return m_lRecommendRewardList[m_lRecommendRewardList.Count - 1].m_iCnt;
    }
}
