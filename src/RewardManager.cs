using UnityEngine;

public class RewardManager
{
    /// <summary>
    /// A class, unlike RecommendReward, so assignments share one object.
    /// </summary>
    public class Reward
    {
        public int m_iType;
        public int m_iRefId;
        public int m_iRef;
    };
}
