using UnityEngine;

public class RewardManager
{
    /// <summary>
    /// Reward types (the rewardType of gifts, packages, app_market.csv), read off their uses:
    /// currency, character, pet, emoticon, ad removal, package, the random box that unpacks (7),
    /// soul gem (9); 10 is the soul gem coupon. No caller pins LADDERTICKETSHORTAGE down: 11.
    /// </summary>
    public enum Type
    {
        EXCHANGE_ONLY = 1,
        CHARACTON = 2,
        PET = 3,
        EMOTICON = 4,
        BLOCKADMOB = 5,
        PACKAGEMARKETREWARD = 6,
        MULTIPACK = 7,
        SOULGEM = 9,
        LADDERTICKETSHORTAGE = 11,
    }

    /// <summary>
    /// The refId of an EXCHANGE_ONLY reward: which currency it adds (as the daily rewards draw them).
    /// </summary>
    public enum ChangeType
    {
        GOLD = 1,
        LEAGUEPOINT = 2,
        CHARACTER_TICKET = 3,
        PET_TICKET = 4,
        TICKET = 7,
    }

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
