/*
 * Builds one tile of a shop list from a MarketItem and keeps its ad cooldown display current.
 * InitContent must run first: it stores the item, sets the sprite, labels and price text by sale
 * type, item type and reference id, and applies the first ad-timer check. After that, Update calls
 * UpdateTimer about once a second for ad items, and SelectContent passes taps to the scene's
 * market_sceneMaker. Both the timer and tap handling read and reset the shared m_iLastShowCnt on
 * the item and on the MarketManager list entry.
 */
using UnityEngine;

public class market_marketContentScript : MonoBehaviour
{
	MarketItem m_pMarketItem;

	/// <summary>
	/// Seconds since the last timer refresh; Update sets it back to zero after each refresh.
	/// </summary>
	float m_fAdRefeshTimer;

	public void InitContent(MarketItem pMarketItem)
	{
		m_pMarketItem = pMarketItem;

		// Adding this component lets drags that start on the tile scroll the parent list.
		gameObject.AddComponent<UIDragScrollView> ();

		GameObject goLabel1 = transform.Find("BackGround/Label1").gameObject;
		GameObject goLabel2 = transform.Find("BackGround/Label2").gameObject;
		GameObject goPriceBtn = transform.Find("BackGround/PriceBtn").gameObject;

		if(pMarketItem.GetSaleType()== 2) //광고
		{
			// The cooldown applies only once the item has been shown GetMaxAdCnt times. Below that
			// count, the timer stays hidden.
			if(pMarketItem.m_iLastShowCnt >= pMarketItem.GetMaxAdCnt())
			{
				if(SubUtil.GetServerTime() - pMarketItem.m_iLastShowTime > pMarketItem.GetRefreshTime())
				{
					transform.Find("BackGround/AdTimer").gameObject.SetActive(false);

					foreach(System.Collections.Generic.KeyValuePair<int, MarketItem> d in MarketManager.GetInst().m_dMarketItemList)
					{
						if(d.Key == pMarketItem.GetId())
						{
							d.Value.m_iLastShowCnt = 0;
							m_pMarketItem.m_iLastShowCnt = 0;
							break;
						}
					}
				}
				else
				{
					transform.Find("BackGround/AdTimer").gameObject.SetActive(true);
					// The remaining time is lastShowTime + refreshTime - serverTime. For example,
					// 1000 + 600 - 1300 leaves 300 seconds.
					transform.Find("BackGround/AdTimer/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME")+"\n"+
						SubUtil.GetTimeString(pMarketItem.m_iLastShowTime + pMarketItem.GetRefreshTime() - SubUtil.GetServerTime());
				}
			}
			else
			{
				transform.Find("BackGround/AdTimer").gameObject.SetActive(false);
			}
		}
		else
		{
			transform.Find("BackGround/AdTimer").gameObject.SetActive(false);
		}

		// A nonzero gold price shows the gold icon, so the label moves right by 8. Otherwise a
		// localized price text is centered.
		if (pMarketItem.GetGoldPrice() != 0)
		{
			goPriceBtn.transform.Find("GoldIcon").gameObject.SetActive(true);
			goPriceBtn.transform.Find("Label").GetComponent<UILabel>().text = pMarketItem.GetGoldPrice().ToString();
			goPriceBtn.transform.Find("Label").localPosition = new Vector3(8f, -45.15f, 0f);
		} 
		else
		{
			goPriceBtn.transform.Find("GoldIcon").gameObject.SetActive(false);
			goPriceBtn.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText(pMarketItem.GetPriceKey());
			goPriceBtn.transform.Find("Label").localPosition = new Vector3(0f, -45.15f, 0f);
		}

		if(pMarketItem.GetItemType() == 1) //구슬&골드
		{
			if(pMarketItem.GetRefId() == 1) //골드
			{
				GetComponent<UISprite>().spriteName = "market_gold_" + pMarketItem.GetRef();
				GetComponent<UISprite>().MakePixelPerfect();
				goLabel1.SetActive(true);
				goLabel1.transform.localPosition = new Vector3(0f, -6f, 0f);
				goLabel2.SetActive(true);
				goLabel1.GetComponent<UILabel>().text = pMarketItem.GetRef().ToString() + " G";


				// This is the bonus over ten gold per price unit. A price of 1 and 12 gold gives
				// "+2G". int.Parse throws a FormatException if either value's text is not an
				// integer.
				int price = int.Parse(pMarketItem.GetGooglePrice().ToString());
				int gold = int.Parse(pMarketItem.GetRef().ToString());
				int myGold = gold - (price * 10);
				goLabel2.GetComponent<UILabel>().text = "+"+myGold+"G";
			}
			else if(pMarketItem.GetRefId() == 7)
			{
				// The sprite is chosen by item id 12 to 17. Any other id keeps the current sprite
				// but is still resized.
				if(pMarketItem.GetId() == 12)
				{
					GetComponent<UISprite>().spriteName = "market_tiket_200";
				}
				else if(pMarketItem.GetId() == 13)
				{
					GetComponent<UISprite>().spriteName = "market_tiket_300";
				}
				else if(pMarketItem.GetId() == 14)
				{
					GetComponent<UISprite>().spriteName = "market_tiket_500";
				}
				else if(pMarketItem.GetId() == 15)
				{
					GetComponent<UISprite>().spriteName = "market_tiket_1000";
				}
				else if(pMarketItem.GetId() == 16)
				{
					GetComponent<UISprite>().spriteName = "market_tiket_5000";
				}
				else if(pMarketItem.GetId() == 17)
				{
					GetComponent<UISprite>().spriteName = "market_tiket_free";
				}
			
				GetComponent<UISprite>().MakePixelPerfect();
				goLabel2.SetActive(false);
				goLabel1.SetActive(true);
				goLabel1.transform.localPosition = new Vector3(0f, -6f, 0f);
				goLabel1.GetComponent<UILabel>().text = "x"+ pMarketItem.GetRef().ToString();
			}
		}
		else if(pMarketItem.GetItemType() == 5)
		{
			if(pMarketItem.GetRefId() == 1) //광고 제거
			{
				GetComponent<UISprite>().spriteName = "market_noad";
				GetComponent<UISprite>().MakePixelPerfect();
				goLabel1.SetActive(true);
				goLabel1.transform.localPosition = new Vector3(0f, 30f, 0f);
				goLabel2.SetActive(false);
				goLabel1.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NOAD");
				// This runs after the price block, so it overwrites that label with "Sold Out!"
				// while the player flag is set.
				if(PlayerManager.GetInst().m_isShowAd)
				{
					goPriceBtn.transform.Find("Label").localPosition = new Vector3(0f, -45.15f, 0f);
					goPriceBtn.transform.Find("Label").GetComponent<UILabel>().text = "Sold Out!";
				}
				   
			}
		}
		else if(pMarketItem.GetItemType() == 6) // 판결 패키지
		{
			GetComponent<UISprite>().spriteName = "market_package_"+pMarketItem.GetRefId();
			GetComponent<UISprite>().MakePixelPerfect();
			if(pMarketItem.GetRefId() == 1 || pMarketItem.GetRefId() == 2)
			{
				goLabel1.SetActive(false);
				goLabel2.SetActive(false);
			}
			else if(pMarketItem.GetRefId() == 3)
			{
				goLabel1.SetActive(false);
				goLabel2.SetActive(false);
				// The daily package counts as sold out until the server time passes the manager's
				// end date, inclusive.
				if(SubUtil.GetServerTime() <= MarketManager.GetInst().m_iDailyCharGachaEndDate)
				{
					goPriceBtn.transform.Find("Label").localPosition = new Vector3(0f, -45.15f, 0f);
					goPriceBtn.transform.Find("Label").GetComponent<UILabel>().text = "Sold Out!";
				}
			}
		}
		else if(pMarketItem.GetItemType() == 10) // 원히트 킬 패키지
		{
			GetComponent<UISprite>().spriteName = "market_package_4";
			GetComponent<UISprite>().MakePixelPerfect();
			if(pMarketItem.GetRefId() == 1)
			{
				goLabel1.SetActive(false);
				goLabel2.SetActive(false);
			}
		}
	}

	/// <summary>
	/// m_pMarketItem is used without a null check, so InitContent must run before the first frame.
	/// </summary>
	void Update()
	{
		if(m_pMarketItem.GetSaleType()== 2) //광고
		{
			m_fAdRefeshTimer += Time.deltaTime;
			if(m_fAdRefeshTimer >= 1.0f)
			{
				m_fAdRefeshTimer = 0f;				
				UpdateTimer();
			}
		}
	}

	/// <summary>
	/// This repeats the ad check from InitContent. When the count is below the maximum, it changes
	/// nothing. After a reset to zero, later calls leave the timer hidden.
	/// </summary>
	public void UpdateTimer()
	{
		if(m_pMarketItem.m_iLastShowCnt >= m_pMarketItem.GetMaxAdCnt())
		{
			if(SubUtil.GetServerTime() - m_pMarketItem.m_iLastShowTime > m_pMarketItem.GetRefreshTime())
			{
				transform.Find("BackGround/AdTimer").gameObject.SetActive(false);
				
				foreach(System.Collections.Generic.KeyValuePair<int, MarketItem> d in MarketManager.GetInst().m_dMarketItemList)
				{
					if(d.Key == m_pMarketItem.GetId())
					{
						d.Value.m_iLastShowCnt = 0;
						m_pMarketItem.m_iLastShowCnt = 0;
						break;
					}
				}
			}
			else
			{
				transform.Find("BackGround/AdTimer").gameObject.SetActive(true);
				transform.Find("BackGround/AdTimer/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME")+"\n"+
					SubUtil.GetTimeString(m_pMarketItem.m_iLastShowTime + m_pMarketItem.GetRefreshTime() - SubUtil.GetServerTime());
			}
		}
	}

	public void SelectContent()
	{
		if(m_pMarketItem != null)
		{
			// Taps on an ad item that has hit its show limit are ignored until the cooldown reset
			// clears the count.
			if(m_pMarketItem.GetSaleType()== 2 ) //광고
				if(m_pMarketItem.m_iLastShowCnt >= m_pMarketItem.GetMaxAdCnt())
					return;

			// A scene object named "SceneMaker" with a market_sceneMaker component must exist.
			// Otherwise Find or GetComponent returns null and this line throws.
			GameObject.Find( "SceneMaker" ).GetComponent<market_sceneMaker>().OnTouchContent(m_pMarketItem);
		}
	}
}
