/*
 * A shop entry holding ids, category, type, reference values, prices for gold, Google and Apple, a
 * price key, and ad sale settings. All of these are set once in the constructor and read through
 * getters. The only fields that can change afterwards are the public m_iLastShowTime and
 * m_iLastShowCnt; they start at zero, and nothing in this class changes them.
 */
using UnityEngine;

public class MarketItem {

	protected int m_iId;
	protected int m_iCategory;
	protected int m_iType;
	protected int m_iRefId;
	protected int m_iRef;

	protected int m_iSaleType;
	protected int m_iMaxAdCnt;
	protected int m_iRefreshAdTime;

	protected int m_iGoldPrice;
	protected int m_iGooglePrice;
	protected int m_iApplePrice;
	protected string m_strPriceKey;

    public int m_iLastShowTime = 0;
    public int m_iLastShowCnt = 0;
	
	/// <summary>
	/// The parameter order does not match the field grouping: the price key comes before sale type,
	/// ad count and refresh time, so callers must pass arguments in this exact order.
	/// </summary>
	public MarketItem(int iId, int iCategory, int iType, int iRefId, int iRef, int iGoldPrice, int iGooglePrice, int iApplePrice, string strPrcieKey, int saleType, int adCnt, int refreshTime)
	{
		m_iId = iId;
		m_iCategory = iCategory;
		m_iType = iType;
		m_iRefId = iRefId;
		m_iRef = iRef;
		m_iGoldPrice = iGoldPrice;
		m_iGooglePrice = iGooglePrice;
        m_iApplePrice = iApplePrice;

        m_iSaleType = saleType;   
        m_iMaxAdCnt = adCnt;
        m_iRefreshAdTime = refreshTime; 
        m_strPriceKey = strPrcieKey;
	}

    public int GetSaleType() { return m_iSaleType; }
    public int GetMaxAdCnt() { return m_iMaxAdCnt; }
    public int GetRefreshTime() { return m_iRefreshAdTime; }

	public int GetId () { return m_iId; }
	public int GetCategory () { return m_iCategory; }
	public int GetItemType () { return m_iType; }
	public int GetRefId () { return m_iRefId; }
	public int GetRef () { return m_iRef; }
	public int GetGoldPrice () { return m_iGoldPrice; }
	public int GetGooglePrice () { return m_iGooglePrice; }
    public int GetApplePrice() { return m_iApplePrice; }
	public string GetPriceKey () { return m_strPriceKey; }

}
