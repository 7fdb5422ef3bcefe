/*
 * Keeps the market catalogue by item id and the package reward table, and applies the effects of a
 * purchase response. ParseMarketBuyData reads the gacha ticket expiry from the response's user
 * object and finds the catalogue entry whose id was requested. It then acts on that entry's item
 * type and ref id, passing package purchases to AddPackageItem.
 */
using UnityEngine;
using System.Collections.Generic;
using ChemiJson;

public class MarketManager
{
	private static MarketManager			m_pInst = null;
	public Dictionary<int, MarketItem>		m_dMarketItemList;

    public int                              m_iPaymentSrl;

	public List<PackageItemReward>          m_lPackageItemReward;
	public bool								m_isVerify;

	public int			m_iStartMarketTab;
	public int			m_iDailyCharGachaEndDate;

	public MarketManager()
	{
		m_dMarketItemList	= new Dictionary<int, MarketItem>();
        m_lPackageItemReward = new List<PackageItemReward>();
     }

	public static MarketManager GetInst()
	{
		if(m_pInst == null)
		{
			m_pInst = new MarketManager();
		}
		return m_pInst;
	}

	public static void Destroy()
	{
		m_pInst = null;	
	}

    /// <summary>
    /// Linear scan for the first item of type 4 whose ref id equals use, in dictionary enumeration
    /// order; returns null when none matches.
    /// </summary>
    public MarketItem GetItemInfo(int use)
    {
        foreach (var item in m_dMarketItemList)
            if (item.Value.GetItemType() == 4 && item.Value.GetRefId() == use)
                return item.Value;
        return null;
    }
	
	public Dictionary<int, MarketItem> GetMarketItemInfoMap()
	{
		return m_dMarketItemList;
    }

    public void ParseMarketBuyData(JsonObjectCollection recvData, JsonObjectCollection requestData)
	{
		JsonObjectCollection jsonUser = (JsonObjectCollection)recvData["user"];
        // A null expiry resets the date to 0; otherwise its text must parse as an int or int.Parse
        // throws.
        if (jsonUser["dailyCharacterGachaTicketExpireDate"].GetValue() != null)
            m_iDailyCharGachaEndDate = int.Parse(jsonUser["dailyCharacterGachaTicketExpireDate"].GetValue().ToString());
        else
            m_iDailyCharGachaEndDate = 0;

        foreach (var item in m_dMarketItemList)
        {
            // The requested id is parsed again on each pass; only the first matching key is acted
            // on, and then the loop breaks.
            if (item.Key == int.Parse(requestData["id"].GetValue().ToString()))
            {
                if (item.Value.GetItemType() == 1)
                {
                    if (item.Value.GetRefId() == 1)
                        PlayerManager.GetInst().OffsetGold(item.Value.GetRef());
                    else if (item.Value.GetRefId() == 2)
                    { }
                    else if (item.Value.GetRefId() == 7)
                    {
                        // For sale type 2 the show count and time go up on the first entry with
                        // the same GetId, which can be this item itself.
                        if (item.Value.GetSaleType() == 2)
                            foreach (var itemSeason in m_dMarketItemList)
                                if (itemSeason.Value.GetId() == item.Value.GetId())
                                {
                                    itemSeason.Value.m_iLastShowCnt++;
                                    itemSeason.Value.m_iLastShowTime = SubUtil.GetServerTime();
                                    break;
                                }

                        // Season tickets grow by GetRef whatever the sale type.
                        SeasonManager.GetInst().m_iSeasonTicket += item.Value.GetRef();
                    }
                }
                else if (item.Value.GetItemType() == 2)
                { }
                else if (item.Value.GetItemType() == 3)
                { }
                else if (item.Value.GetItemType() == 4)
                { }
                else if (item.Value.GetItemType() == 5)
                {
                    if (item.Value.GetRefId() == 1)
                    {
                        PlayerManager.GetInst().m_isShowAd = true;
                    }
                }
                else if (item.Value.GetItemType() == 6)
                {
                    // Type 6 is a package, and its ref id selects rows in the reward table.
                    AddPackageItem(item.Value.GetRefId());
                }
                break;
            }
        }
	}

	public void AddPackageItem(int packageId)
	{
        // Every row with that package id is visited, since a package can list several rewards;
        // only emoticon rewards change any state here.
        for (int i = 0; i < m_lPackageItemReward.Count; i++)
        {
            if (packageId == m_lPackageItemReward[i].m_iId)
            {
                int iRewardType     = m_lPackageItemReward[i].m_iRewardType;
                int iRewardRefId    = m_lPackageItemReward[i].m_iRewardRefId;
                string iRewardRef   = m_lPackageItemReward[i].m_iRewardRef;

                if (iRewardType == 1) // gold
                { }
                else if (iRewardType == 2) // event ticket 
                { }
                else if (iRewardType == 3) // game
                { }
                else if (iRewardType == 4) // emoticon
                    PlayerManager.GetInst().AddEmoticon(iRewardRefId);
                else if (iRewardType == 5) // remove ad
                { }
            }
        }
	}

	/// <summary>
	/// One reward row of a package: package id, reward type (1 to 5 per the comments above), target
	/// id and a text value.
	/// </summary>
	public class PackageItemReward
	{
		public int m_iId;
		public int m_iRewardType;
		public int m_iRewardRefId;
        public string m_iRewardRef;
	}
    
}
