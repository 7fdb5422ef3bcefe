/*
 * Runs a market screen: Start builds the message and loading panels and a top bar, picks the
 * opening tab, and fills a grid with the market items of that tab's category. Touching an item
 * stores it in m_pSelectedMarketItem and opens a confirmation or special-offer panel chosen by
 * item type and ref id. Confirming either starts a store purchase through InAppManager, when an
 * in-app id exists for the item, or posts "market/buy" to the server. The complete and error
 * handlers show a message and clear the selection. ConfirmInAppProduct counts confirmed products
 * against InAppManager's restore count and refreshes the screen once they match.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using ChemiJson;

public class market_sceneMaker : MonoBehaviour 
{ 
	/// <summary>
	/// Whatever is assigned here is replaced in Start by a freshly instantiated prefab.
	/// </summary>
	public GameObject m_pOkPanel;
	public GameObject m_pOkCancelPanel;
	public GameObject m_pLoadingPanel;

	/// <summary>
	/// Its children are destroyed and rebuilt on every RefreshGridContent, so nothing placed under
	/// it by hand survives a tab change.
	/// </summary>
	public UIGrid m_pGrid;
	/// <summary>
	/// Cloned once per listed item, and it must carry a market_marketContentScript for InitContent.
	/// </summary>
	public GameObject m_pMarketContent;
	public UILabel m_pGoldLabel;
	public UILabel m_pLeaguePointLabel;
	/// <summary>
	/// One panel is reused for packages 1 and 2, the daily gacha pass and the soulgem offer;
	/// OnTouchContent rewrites its labels and image each time it opens.
	/// </summary>
	public GameObject m_pSpecialItem;

	/// <summary>
	/// Shared by OnTouchContent, MarketBuyYes, Refresh and the complete handler; only MarketBuyYes
	/// checks it for null, so it must be set before the others run, and the complete and error
	/// handlers clear it.
	/// </summary>
	public MarketItem m_pSelectedMarketItem;

	public GameObject m_pSalesMan;

	public GameObject m_pPackageBuyImage;

	public GameObject m_pTopBar;

	// ios backup
	public GameObject m_pRestoreBtn;


	// verifyObject
	private JsonObjectCollection m_pVerifyObject;
	private List<long> m_kItemSequence;

	// GoogleIAB ProductId
	private List<string> m_kGoogleProductList;
	
	private long m_iTransactionId = 0;
	private string m_iReceipt;

	/**
	 * 각 마켓탭 표시 값
	 * db markettab_id
	 */
	public enum MarketTabState
	{
		ONE_TAB = 1,	// 이모티콘
		TWO_TAB = 2,	// 캐릭터
		TREE_TAB = 3,	// 골드,
		FOUR_TAB = 4    // 광고제거.
	}	
	
	/// <summary>
	/// Acts as the default; Start overwrites it only when the start tab is 1, 2 or 3.
	/// </summary>
	public MarketTabState m_eMarketTabState = MarketTabState.ONE_TAB;
	
	void Start()
	{
		// NGUI 오픈패널 프리팹 로딩
		m_pOkPanel = GameObject.Instantiate(Resources.Load("UI/OkPanel") as GameObject);
		m_pOkCancelPanel = GameObject.Instantiate(Resources.Load("UI/OkCancelPanel") as GameObject);
		// Setting transform.parent keeps the world transform, so the local scale is reset to 1
		// afterwards to show the prefab at its own size under UI Root.
		m_pOkPanel.transform.parent = GameObject.Find("UI Root").transform;
		m_pOkCancelPanel.transform.parent = GameObject.Find("UI Root").transform;
		m_pOkPanel.transform.localScale = new Vector3(1f, 1f, 1f);
		m_pOkCancelPanel.transform.localScale = new Vector3(1f, 1f, 1f);
		// Both panels stay hidden until OpenOkPanel or OpenOkCancelPanel activates them.
		m_pOkPanel.SetActive(false);
		m_pOkCancelPanel.SetActive(false);

        m_pLoadingPanel = GameObject.Instantiate(Resources.Load("UI/LoadingPanel") as GameObject);
        m_pLoadingPanel.transform.parent = GameObject.Find("UI Root").transform;
        m_pLoadingPanel.transform.localScale = new Vector3(1f, 1f, 1f);
        m_pLoadingPanel.SetActive(false);

		// Refresh and RefreshScene find this clone by the path "/UI Root/Panel1/TopBar1(Clone)",
		// so it must stay parented to Panel1.
		GameObject topBar = GameObject.Instantiate(m_pTopBar) as GameObject;
		topBar.transform.parent = GameObject.Find("Panel1").transform;
		topBar.transform.localScale = new Vector3(1f, 1f, 1f);
		topBar.transform.localPosition = new Vector3(0.0f, 4.0f, 0.0f);

		m_kItemSequence = new List<long>();
		m_kGoogleProductList = new List<string>();

        PlayerManager.GetInst().PushSceneStep("Market");		

		// reset
		m_pSelectedMarketItem = null;
		// market tab
		if(MarketManager.GetInst().m_iStartMarketTab == 1)
		{
			// A start tab of 4, or any value outside 1 to 3, keeps the ONE_TAB default, so the
			// no-ad tab is never the opening tab.
			this.m_eMarketTabState = MarketTabState.ONE_TAB;
		}
		else if(MarketManager.GetInst().m_iStartMarketTab == 2)
		{
			this.m_eMarketTabState = MarketTabState.TWO_TAB;
		}
		else if(MarketManager.GetInst().m_iStartMarketTab == 3)
		{
			this.m_eMarketTabState = MarketTabState.TREE_TAB;
		}

		m_pRestoreBtn.SetActive(false);

		// Runs last because it looks up the top bar clone created above.
		RefreshScene();
	}

	public void IosRestoreBtn()
	{
		InAppManager.m_pInst.RestorePurchases(this.gameObject);
	}

	/// <summary>
	/// Each tab button sets the state and rebuilds the whole scene, which also scrolls the list
	/// back to its start.
	/// </summary>
	public void SetMarketEmoticonTab()
	{
		this.m_eMarketTabState = MarketTabState.ONE_TAB;
		RefreshScene();
	}

	public void SetMarketCharacterTab()
	{
		this.m_eMarketTabState = MarketTabState.TWO_TAB;
		RefreshScene();
	}

	public void SetMarketGoldTab()
	{
		this.m_eMarketTabState = MarketTabState.TREE_TAB;
		RefreshScene();
	}

	public void SetMarketNoAdTab() 
	{ 
		// RefreshGridContent has no branch for FOUR_TAB, so this tab leaves the grid empty.
		this.m_eMarketTabState = MarketTabState.FOUR_TAB; 
		RefreshScene();
	}

	void Update()
	{
        // Escape only works while BackBtn's collider is enabled, and each press closes just the
        // topmost layer: ok panel, then ok-cancel panel, then message board, then special panel,
        // and only then leaves the scene.
        if(Input.GetKeyDown(KeyCode.Escape) && GameObject.Find("BackBtn").GetComponent<BoxCollider>().enabled == true )
        {
            if (m_pOkPanel.activeSelf)
				m_pOkPanel.GetComponent<OkPanel>().OkBtn();
			else if(m_pOkCancelPanel.activeSelf)
				m_pOkCancelPanel.GetComponent<OkCancelPanel>().CancelBtn();
			else if (GameObject.Find("TopBar1(Clone)").transform.Find("AllMessageBoardPanel").gameObject.activeSelf)
				GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().AllMessageBoardCloseBtn();
			else if(m_pSpecialItem.activeSelf)
				SpecailMarketClose();
            else
                OnBack();
        }
	}
	
	/// <summary>
	/// Hides the panel but keeps m_pSelectedMarketItem set.
	/// </summary>
	public void SpecailMarketClose()
	{
		m_pSpecialItem.SetActive(false);
	}
	public void OnBack()
	{
		// Fades out and in over 0.3 s each in black while loading the lobby scene.
		AutoFade.LoadLevel ("SLobby", 0.3f, 0.3f, Color.black );
	}
	
	public void OnTouchContent(MarketItem pMarketItem)
	{
		// Stored before any branching, so types 2 and 3, which open nothing, still leave the
		// selection set.
		m_pSelectedMarketItem = pMarketItem;
		
		if(pMarketItem.GetItemType() == 1)
		{
			if(pMarketItem.GetRefId() == 1)
			{
				// GetRef is placed into the localized text, for example as the gold amount shown
				// in the question.
				OpenOkCancelPanel(LanguageManager.GetInst().GetText("MARKET_GOLDBUY", pMarketItem.GetRef().ToString()), OkCancelPanel.OKCANCELPANELSTATE.MARKETBUY);
			}
			else if(pMarketItem.GetRefId() == 2)
			{
				// league point
			}
			else if(pMarketItem.GetRefId() == 7)
			{
				// 프리미엄 시즌티켓
				if (pMarketItem.GetSaleType() == 2)
				{
					// 이게 무료임.
					AdvertisementManager.Instance.PlayAd(AdvertisementManager.State.FreeSeasonTicket);
				}
				else
					OpenOkCancelPanel(LanguageManager.GetInst().GetText("SEASON_TICKET_BUY", pMarketItem.GetRef().ToString()), OkCancelPanel.OKCANCELPANELSTATE.MARKETBUY);
			}
		}
		else if(pMarketItem.GetItemType() == 2)
		{
			// character buy with gold
		}
		else if(pMarketItem.GetItemType() == 3)
		{
			// character buy with real cash
		}
		else if(pMarketItem.GetItemType() == 4)
		{
			// An emoticon the player already owns opens nothing.
			if(!PlayerManager.GetInst().HasEmoticon(pMarketItem.GetRefId()))
			{
				// The gold check happens before confirmation; with too little gold the LACKGOLD
				// panel opens and the item is never offered.
				if(pMarketItem.GetGoldPrice() > PlayerManager.GetInst().GetGold())
				{
					OpenOkCancelPanel(LanguageManager.GetInst().GetText("LACK_GOLDGOSHOP"), OkCancelPanel.OKCANCELPANELSTATE.LACKGOLD);
					return;
				}
				
				string zeroPadding;
				
				string nameStr;
				// Pads the ref id to three digits for the name key: ref id 5 gives
				// "EMOTICON_NAME_005" and ref id 12 gives "EMOTICON_NAME_012".
				if(pMarketItem.GetRefId() > 9)
					zeroPadding = "0";
				else
					zeroPadding = "00";
				
				string numString;
				numString = pMarketItem.GetRefId().ToString();
				
				nameStr = "EMOTICON_NAME_" + zeroPadding + numString;
				
				OpenOkCancelPanel(LanguageManager.GetInst().GetText("ITEM_BUY") + "\n" + LanguageManager.GetInst().GetText(nameStr) + " " +  LanguageManager.GetInst().GetText("EMOTICON_NAME"), OkCancelPanel.OKCANCELPANELSTATE.MARKETBUY);
				
			}
		}
		else if(pMarketItem.GetItemType() == 5)
		{
			// Offered only for ref id 1 and only while the player's m_isShowAd flag is false.
			if(pMarketItem.GetRefId() == 1 && PlayerManager.GetInst().m_isShowAd == false)
			{
				OpenOkCancelPanel(LanguageManager.GetInst().GetText("NOAD_ITEMBUY"), OkCancelPanel.OKCANCELPANELSTATE.MARKETBUY);
			}
		}
		else if(pMarketItem.GetItemType() == 6)
		{
			// package buy
			if(pMarketItem.GetRefId() == 1 || pMarketItem.GetRefId() == 2) // 스페셜 꾸러미 1,2
			{
				// Packages 1 and 2 open only while AllHasPackageItem reports some emoticon reward
				// still missing.
				if(!AllHasPackageItem(pMarketItem.GetRefId()))
				{	
					m_pSpecialItem.SetActive(true);
					// Packages hide the explain label; the gacha and soulgem offers below switch
					// it back on.
					m_pSpecialItem.transform.Find("explain").gameObject.SetActive(false);
					
					m_pSpecialItem.transform.Find("title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EMOTICON_NAME_SPECIAL");
					m_pSpecialItem.transform.Find("warning").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EMOTICON_SPECIAL_EXPLAIN");
					// The surtax warning is shown only when the base language equals "Korean".
					if(LanguageManager.GetInst().GetBaseLanguage().Equals("Korean")) // 국가검사
						m_pSpecialItem.transform.Find("surtaxWarning").gameObject.SetActive(true);
					else
						m_pSpecialItem.transform.Find("surtaxWarning").gameObject.SetActive(false);
					
					// The button label holds the localized text for the item's price key and not a
					// computed price.
					m_pSpecialItem.transform.Find("specialBuy").Find("Background").Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText(pMarketItem.GetPriceKey());
					
					m_pPackageBuyImage.GetComponent<UISprite>().spriteName = "market_specialbox_" + pMarketItem.GetRefId();
					// MakePixelPerfect resizes the sprite to its native size, and the 0.7 scale
					// then shrinks it, so the order matters.
					m_pPackageBuyImage.GetComponent<UISprite>().MakePixelPerfect();
					m_pPackageBuyImage.transform.localScale = new Vector3(0.7f, 0.7f, 0.0f);
				}
				else
				{
					OpenOkPanel(LanguageManager.GetInst().GetText("PACKAGE_ALL_HAVE"), OkPanel.OKPANELSTATE.NORMAL);
				}
			}
			else if(pMarketItem.GetRefId() == 3) // 일간 사용권
			{
				// The daily pass can be bought again only after server time passes the stored end
				// date.
				if(SubUtil.GetServerTime() > MarketManager.GetInst().m_iDailyCharGachaEndDate)
				{
					m_pSpecialItem.SetActive(true);
					m_pSpecialItem.transform.Find("explain").gameObject.SetActive(true);
					m_pSpecialItem.transform.Find("explain").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("DAILY_CHAR_GACHA_BUY_EXPLAIN");
					
					m_pSpecialItem.transform.Find("title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("CHAR_DAILY_GACHA_BUY");
					m_pSpecialItem.transform.Find("warning").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MARKET_BUY_STORAGE_WARNING");
					if(LanguageManager.GetInst().GetBaseLanguage().Equals("Korean")) // 국가검사
						m_pSpecialItem.transform.Find("surtaxWarning").gameObject.SetActive(true);
					else
						m_pSpecialItem.transform.Find("surtaxWarning").gameObject.SetActive(false);
					
					m_pSpecialItem.transform.Find("specialBuy").Find("Background").Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText(pMarketItem.GetPriceKey());
					
					m_pPackageBuyImage.GetComponent<UISprite>().spriteName = "market_gacha_package";
					m_pPackageBuyImage.GetComponent<UISprite>().MakePixelPerfect();
					m_pPackageBuyImage.transform.localScale = new Vector3(0.7f, 0.7f, 0.0f);
					
				}
				else
				{
					// End minus now gives the time left, for example an end of 1000 and a now of
					// 400 gives 600, which is formatted by GetRemainDayString.
					int iTime = MarketManager.GetInst().m_iDailyCharGachaEndDate - SubUtil.GetServerTime();
					OpenOkPanel(LanguageManager.GetInst().GetText("REBUY_REMAIN_TIME", SubUtil.GetRemainDayString(iTime)), OkPanel.OKPANELSTATE.NORMAL);
				}
			}
		}
        else if (pMarketItem.GetItemType() == 10)
        {
            // The soulgem offer has no ownership or time check and opens whenever ref id 1 is
            // touched.
            if ( pMarketItem.GetRefId() == 1 )
            {
                m_pSpecialItem.SetActive(true);
                m_pSpecialItem.transform.Find("explain").gameObject.SetActive(true);
                m_pSpecialItem.transform.Find("explain").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SOULGEM_COMPLETE_BUY_EXPLAIN");

                m_pSpecialItem.transform.Find("title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SOULGEM_COMPLETE_BUY");
                m_pSpecialItem.transform.Find("warning").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MARKET_BUY_STORAGE_WARNING");
                if (LanguageManager.GetInst().GetBaseLanguage().Equals("Korean")) // 국가검사
                    m_pSpecialItem.transform.Find("surtaxWarning").gameObject.SetActive(true);
                else
                    m_pSpecialItem.transform.Find("surtaxWarning").gameObject.SetActive(false);

                m_pSpecialItem.transform.Find("specialBuy").Find("Background").Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText(pMarketItem.GetPriceKey());
                m_pPackageBuyImage.GetComponent<UISprite>().spriteName = "market_soulgem_package";
                m_pPackageBuyImage.GetComponent<UISprite>().MakePixelPerfect();
                m_pPackageBuyImage.transform.localScale = new Vector3(0.7f, 0.7f, 0.0f);
            }
        }

	}
	
	public void MarketBuyYes()
	{
		// A null selection makes the confirmation do nothing.
		if(m_pSelectedMarketItem != null)
		{
			int iItemType = m_pSelectedMarketItem.GetItemType();
			int iRefId = m_pSelectedMarketItem.GetRefId();
			int iRef = m_pSelectedMarketItem.GetRef();
			
			string id = null;
			
			// A ref of 0 looks the product up by type and ref id alone; a nonzero ref becomes part
			// of the lookup key as well.
			if (iRef == 0)
				id = InAppManager.m_pInst.GetInAppId(iItemType, iRefId);
			else
				id = InAppManager.m_pInst.GetInAppId(iItemType, iRefId, iRef);
			
			// A null id means no store product backs the item, so the server handles the purchase
			// directly.
			if(id != null)
			{
				InAppManager.m_pInst.BuyProductID(id);
			}
			else
			{
				// item with gold or other
				WebRequestMarketBuy();
			}
		}
	}
	
	// check all package item player has 
	public bool AllHasPackageItem(int packageId)
	{
		// Scans every reward row of the package; only emoticon rewards (type 4) can return false,
		// and other reward types are ignored. A package with no rows, or with no emoticon rewards,
		// counts as fully owned, for example package 1 with emoticons 3 and 8 returns false until
		// both are owned.
		for(int i=0; i<MarketManager.GetInst().m_lPackageItemReward.Count; i++)
		{
			if(packageId == MarketManager.GetInst().m_lPackageItemReward[i].m_iId)
			{
				int rewardItemType = MarketManager.GetInst().m_lPackageItemReward[i].m_iRewardType;
				int rewardItemRefId = MarketManager.GetInst().m_lPackageItemReward[i].m_iRewardRefId;
				string rewardRef = MarketManager.GetInst().m_lPackageItemReward[i].m_iRewardRef;
				
				/* mapping 
             * 1 : 재화
             * 2 : 캐릭후보권
             * 3 : 캐릭
             * 4 : 이모티콘
             * 5 : 광고 제거권		
             * 6 : 아이템
             */
				if(rewardItemType == 1)
				{
					// gold and league point
					if(rewardItemRefId == 1)
					{
						// gold
					}
					
					if(rewardItemRefId == 2)
					{
						// league point
					}
				}
				else if(rewardItemType == 2)
				{
					// character candidate
				}
				else if(rewardItemType == 3)
				{
					// character
				}
				else if(rewardItemType == 4)
				{
					// emoticon
					if(!PlayerManager.GetInst().HasEmoticon(rewardItemRefId))
						return false;
				}
				else if(rewardItemType == 5)
				{
					// nead_pop
					if(rewardItemRefId == 1)
					{
					}
				}
				else if(rewardItemType == 6)
				{
					// item
				}
			}
		}
		// Reached when no emoticon reward of the package is missing.
		return true;
	}
	
	/// <summary>
	/// Among the item types, only gold (type 1, ref id 1) does anything here: it updates the top
	/// bar's gold display. It reads the selection without a null check.
	/// </summary>
	public void Refresh()
	{
		// client refive
		if(m_pSelectedMarketItem.GetItemType() == 1)
		{
			if(m_pSelectedMarketItem.GetRefId() == 1)
			{
				// gold
				GameObject.Find("/UI Root/Panel1/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChangeGold();
				GameObject.Find("/UI Root/Panel1/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().RefreshGoldLeaguePoint();
			}
			else if(m_pSelectedMarketItem.GetRefId() == 2)
			{
			}
			else if(m_pSelectedMarketItem.GetRefId() == 7)
			{
			}
		}
		else if(m_pSelectedMarketItem.GetItemType() == 2)
		{
			// character buy with gold
		}
		else if(m_pSelectedMarketItem.GetItemType() == 3)
		{
			// character buy with real cash
		}
		else if(m_pSelectedMarketItem.GetItemType() == 4)
		{
			// emoticon buy with gold
		}
		else if(m_pSelectedMarketItem.GetItemType() == 5)
		{
			// no ad buy with real cash
		}
		else if(m_pSelectedMarketItem.GetItemType() == 6)
		{
			//fixed package buy with real cash
		}
	}	
	
	// server complete
	public void WebRequestMarketBuy()
	{
		Dictionary<string, object> sendData = new Dictionary<string, object>();
		// Only the market item id is sent, and the result is routed back to this gameObject.
		sendData.Add("id", m_pSelectedMarketItem.GetId());
		
		string url = "market/buy";
		
		WServer.Instance.StartWebRequest(url, sendData, this.gameObject, true);
	}
	
	// server complete
	public void WebRequestMarketBuy(string verify)
	{
		// Same request as above, with the store verification string added under "inAppPaidObj".
		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Add("id", m_pSelectedMarketItem.GetId());
		sendData.Add("inAppPaidObj", verify);
		
		string url = "market/buy";
		
		WServer.Instance.StartWebRequest(url, sendData, this.gameObject, true);
	}
	
	/// <summary>
	/// Refresh reads the selection, so it runs first, and the selection is cleared only at the end,
	/// after the purchase confirmation and analytics have used it.
	/// </summary>
	public void WebRequestMarketBuyComplete()
	{
		// client refive
		Refresh();
		
		if(m_pSpecialItem.activeSelf)
			m_pSpecialItem.SetActive(false);
		
		int iItemType = m_pSelectedMarketItem.GetItemType();
		int iRefId = m_pSelectedMarketItem.GetRefId();
		int iRef = m_pSelectedMarketItem.GetRef();
		
		string id = null;
		
		// The id is looked up with the same rule as in MarketBuyYes, so the pending store purchase
		// is confirmed only for items that went through the store.
		if (iRef == 0)
			id = InAppManager.m_pInst.GetInAppId(iItemType, iRefId);
		else
			id = InAppManager.m_pInst.GetInAppId(iItemType, iRefId, iRef);
		
		if(id != null)
		{
			InAppManager.m_pInst.ConfirmPendingPurchase(id);
		}
		
		// Both spend fields come from GetGoldPrice; spendCash only adds a "cash:" prefix.
		Analytics.CustomEvent("MarketBuy", new Dictionary<string, object>
		                      {
			{ "itemName", m_pSelectedMarketItem.GetId() },
			{ "spendGold", m_pSelectedMarketItem.GetGoldPrice() },
			{ "spendCash", "cash:" + m_pSelectedMarketItem.GetGoldPrice() },
			{ "nation", PlayerManager.GetInst().m_strNationCode }
		});
		
		OpenOkPanel(LanguageManager.GetInst().GetText("ITEM_BUY_COMPLETE"), OkPanel.OKPANELSTATE.NORMAL);
		RefreshScene();
		
		m_pSelectedMarketItem = null;
	}
	
	// server complete failed
	public void WebRequestMarketBuyError(int failType)
	{
		// Clears the selection before showing the message; fail types 1 to 3 share one text, and
		// values outside 1 to 5 show nothing.
		m_pSelectedMarketItem = null;
		
		if(failType == 1)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_ITEM"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(failType == 2)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_ITEM"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(failType == 3)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_ITEM"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(failType == 4)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("ITEM_ANYMORE"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(failType == 5)
		{
			// in app receipt not verify
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_INAPP_PAY"), OkPanel.OKPANELSTATE.NORMAL);
		}		
	}
	
	//#################################################
	//## Refresh Scene
	//#################################################	
	private void RefreshScene()
	{
		// Gold and league point are refreshed first, then the salesman sprite switches to the
		// second image once packages 1 and 2 are both fully owned, then the grid is rebuilt.
		GameObject.Find("/UI Root/Panel1/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().RefreshGoldLeaguePoint();
		
		//salesman image
		string spriteName;
		if(AllHasPackageItem(1) && AllHasPackageItem(2))
		{
			spriteName = "market_chinese2";
		}
		else
		{
			spriteName = "market_chinese1";
		}
		m_pSalesMan.GetComponent<UISprite>().spriteName = spriteName;
		RefreshGridContent();
	}
	
	private void RefreshGridContent()
	{
		// clear
		int childCnt = this.m_pGrid.transform.childCount;
		// Removes child 0 childCnt times; DestroyImmediate takes each child out of the hierarchy
		// at once, so the next child moves to index 0, whereas a deferred Destroy would return the
		// same child every time.
		for(int i=0; i<childCnt; i++)
		{
			Transform tItem = this.m_pGrid.transform.GetChild(0);
			GameObject.DestroyImmediate(tItem.gameObject);
		}
		
		// make scroll view 
		foreach(KeyValuePair<int, MarketItem> item in MarketManager.GetInst().GetMarketItemInfoMap())
		{
			// Tabs 1, 2 and 3 show items of category 1, 2 and 3; the listing order follows the
			// enumeration order of the item map.
			if(m_eMarketTabState == MarketTabState.ONE_TAB)
			{
				if(item.Value.GetCategory() == 1)
				{
					GameObject newObject = NGUITools.AddChild(this.m_pGrid.gameObject, this.m_pMarketContent);
					newObject.GetComponent<market_marketContentScript>().InitContent(item.Value);
				}
			}
			else if(m_eMarketTabState == MarketTabState.TWO_TAB)
			{
				if(item.Value.GetCategory() == 2)
				{
					GameObject newObject = NGUITools.AddChild(this.m_pGrid.gameObject, this.m_pMarketContent);
					newObject.GetComponent<market_marketContentScript>().InitContent(item.Value);
				}
			}
			else if(m_eMarketTabState == MarketTabState.TREE_TAB)
			{
				if(item.Value.GetCategory() == 3)
				{
					GameObject newObject = NGUITools.AddChild(this.m_pGrid.gameObject, this.m_pMarketContent);
					newObject.GetComponent<market_marketContentScript>().InitContent(item.Value);
				}
			}
		}
		// Reposition lays out the new children, and a drag amount of 0,0 moves the scroll view,
		// which must be the grid's parent, back to the start.
		m_pGrid.Reposition();
		// scrollview drag postion reset
		m_pGrid.transform.parent.GetComponent<UIScrollView>().SetDragAmount(0.0f, 0.0f, false);
	}
	
	//#################################################
	//## Message Panel
	//#################################################
	
	public void OpenOkPanel(string strText, OkPanel.OKPANELSTATE state)
	{
		m_pOkPanel.SetActive(true);
		m_pOkPanel.GetComponent<OkPanel>().OpenOkPanel(strText, state);
	}
	public void OpenOkCancelPanel(string strText, OkCancelPanel.OKCANCELPANELSTATE state)
	{
		m_pOkCancelPanel.SetActive(true);
		m_pOkCancelPanel.GetComponent<OkCancelPanel>().OpenOkCancelPanel(strText, state);
	}

	/// <summary>
	/// Only forwards to the LoadingPanel component and does not activate the panel here;
	/// CloseLoadingPanel hides it.
	/// </summary>
	public void OpenLoadinPanel(string msg, bool isImage, bool refresh = false)
	{
		m_pLoadingPanel.GetComponent<LoadingPanel>().OpenLoadingPanel(msg, isImage, refresh);
	}
	public void CloseLoadingPanel()
	{
		m_pLoadingPanel.SetActive(false);
	}
	
	// PaidObj -> unlock
	// Hero Buy 요청 ---> to server
	public void WebRequestCharBuy(string productId, int csvId, string verify)
	{
		// Sends the character's csvId, the verification string and the store product id;
		// WebRequestCharBuyComplete later reads "productId" back out of the request data.
		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Add("csvId", csvId);
		sendData.Add("inAppPaidObj", verify);
		sendData.Add("productId", productId);
		
		string url = "character/buy";
		
		WServer.Instance.StartWebRequest(url, sendData, this.gameObject, true);
	}
	
	/// <summary>
	/// Unlike the market error handler, this one leaves the selection set; fail types outside 1 to
	/// 3 show nothing.
	/// </summary>
	public void WebRequestCharBuyError(int failType)
	{
		if(failType == 1)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_CHARACTER"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(failType == 2)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("NOT_SALE_CHARACTER"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(failType == 3)
		{
			// in app receipt not verify
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_INAPP_PAY"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}
	
	// hero buy complete
	public void WebRequestCharBuyComplete(JsonObjectCollection requestData)
	{
		// The product id comes from the echoed request data and not from the selection, so the
		// confirmation works without a selected item.
		string id = requestData["productId"].GetValue().ToString();
		ConfirmInAppProduct(id);
	}
	
	// PaidObj -> unlock
	// Market Buy 요청 ---> to server
	public void WebRequestMarketBuy(string productId, MarketItem item, string verify)
	{
		
		// Uses the given item rather than m_pSelectedMarketItem, so it does not depend on a
		// selection.
		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Add("id", item.GetId());
		sendData.Add("inAppPaidObj", verify);
		sendData.Add("productId", productId);
		
		string url = "market/buy";
		
		WServer.Instance.StartWebRequest(url, sendData, this.gameObject, true);
	}
	
	// market buy complete
	public void WebRequestMarketBuyComplete(JsonObjectCollection requestData)
	{
		string id = requestData["productId"].GetValue().ToString();
		ConfirmInAppProduct(id);
	}
	
	/// <summary>
	/// Each call confirms one pending store purchase and raises the restore counter. Only when the
	/// counter equals the expected restore count is the loading panel hidden and the scene
	/// refreshed: with a count of 3, only the third call does this. Calls after that no longer
	/// match and show nothing.
	/// </summary>
	public void ConfirmInAppProduct(string productId)
	{
		InAppManager.m_pInst.ConfirmPendingPurchase(productId);
		InAppManager.m_pInst.m_iRestoreCompteleCnt++;
		
		if(InAppManager.m_pInst.m_iRestoreProductCnt == InAppManager.m_pInst.m_iRestoreCompteleCnt)
		{
			if(m_pLoadingPanel.activeSelf)
				m_pLoadingPanel.SetActive(false);
			OpenOkPanel(LanguageManager.GetInst().GetFixText("RESTORE_PURCHASE_OK"), OkPanel.OKPANELSTATE.NORMAL);
			RefreshScene();
		}
	}
}
