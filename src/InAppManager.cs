/*
 * Wraps Unity IAP as a persistent singleton component that builds the store catalogue from
 * m_lInAppList, initializes purchasing, and starts buys and restores. m_PurchaseCallBackType
 * records whether the latest request was initialization, a buy or a restore, and the purchase path
 * depends on it. ProcessPurchase packs the receipt into a Base64 string and returns Pending.
 * WebRequestBuyProduct then either confirms the pending purchase (Init mode) or hands the string
 * to the current scene's web request (Buy or Restore mode). Loading and OK panels are reached
 * through the object named "SceneMaker" and whichever scene component it carries. m_lInAppList
 * must be filled before InitializePurchasing, because only its keys are registered as products.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


#region IAP
using UnityEngine.Purchasing;
using System.Text;

using UnityEngine.Purchasing.Security;

#endregion


/// <summary>
/// Implementing IStoreListener lets Unity IAP report initialization, purchases and failures back to
/// this instance.
/// </summary>
public class InAppManager : MonoBehaviour ,IStoreListener
{

	private static InAppManager  m_Instance = null;	

	/// <summary>
	/// Reward description for one store product. m_iRewardType 2 or 9 routes delivery to the
	/// character scene and any other value to the market scene. m_isConsumable chooses Consumable
	/// or NonConsumable when the product is registered.
	/// </summary>
	public class InAppList
	{
		public int m_iRewardType;
		public int m_iRewardRefId;
		public int m_iRewardRef;
		public bool m_isConsumable;
	}

	/// <summary>
	/// Keyed by store product id, and the same key serves as catalogue id, purchase id and lookup
	/// key in every routing loop below.
	/// </summary>
	public Dictionary<string, InAppList> m_lInAppList = new Dictionary<string, InAppList>();

	IStoreController m_Controller;
	IAppleExtensions m_AppleExtensions;
	private GameObject m_pResotreScene;
	/// <summary>
	/// Creates a host GameObject on first access. Awake runs during AddComponent and assigns
	/// m_Instance to the same component, so an instance placed in a scene also registers itself.
	/// </summary>
	public static InAppManager m_pInst
	{
		get 
		{
			if(m_Instance == null)
			{
				m_Instance = new GameObject("InAppManager").AddComponent<InAppManager>();
			}
			return m_Instance;
			
		}
	}	

	enum PurchaseCallBackType
	{
		Init,
		Buy,
		Restore
	}
	/// <summary>
	/// Set by InitializePurchasing, BuyProductID and RestorePurchases. It is read only after the
	/// delay in WebRequestBuyProduct, so a request started within that delay changes how an earlier
	/// receipt is routed.
	/// </summary>
	private PurchaseCallBackType m_PurchaseCallBackType;

	void Awake()
	{
		// Keeps the listener and its purchase state alive across scene loads.
		DontDestroyOnLoad(this);
		m_Instance = this;

	}
	/// <summary>
	/// Clears only the static reference, so the next m_pInst access creates a new host object.
	/// </summary>
	void Destroy()
	{
		m_Instance = null;
	}
	
	#region BILLING AND SKU

	
	CrossPlatformValidator validator;
	
	int m_SelectedItemIndex = -1;
	/// <summary>
	/// Holds a product id only while ConfirmPendingPurchase runs.
	/// </summary>
	HashSet<string> m_PendingProducts = new HashSet<string>();

	/// <summary>
	/// True only on Android with Google Play as the selected store. ProcessPurchase uses it to
	/// decide whether to parse and repack the receipt.
	/// </summary>
	bool m_IsGooglePlayStoreSelected;

	string m_LastTransationID;
	string m_LastReceipt;
	/// <summary>
	/// Blocks a second BuyProductID until ProcessPurchase or OnPurchaseFailed clears it.
	/// </summary>
	bool m_PurchaseInProgress;

	public Dictionary<string, InAppList> GetInAppList()
	{
		return m_lInAppList;
	}

	/// <summary>
	/// Linear scan that returns the first key whose type, ref id and ref all match, or null. For
	/// example, type 2, refId 5, reff 1 matches only an entry holding exactly those three values.
	/// Dictionary enumeration order is unspecified, so duplicates give no fixed winner.
	/// </summary>
	public string GetInAppId(int type, int refId, int reff)
	{
		bool isFind = false;
		string id = string.Empty;

		foreach (KeyValuePair<string, InAppList> _kValue in m_lInAppList ) {
			
			if(_kValue.Value.m_iRewardType == type && _kValue.Value.m_iRewardRefId == refId && _kValue.Value.m_iRewardRef == reff)
			{
				isFind = true;
				id = _kValue.Key;
				break;
			}
		}

		if(isFind == true)		
		{
			return id;
		}

		return null;
	}

	/// <summary>
	/// Same scan, but m_iRewardRef is ignored, so any entry with matching type and ref id
	/// qualifies.
	/// </summary>
	public string GetInAppId(int type, int refId)
	{
		bool isFind = false;
		string id = string.Empty;
		
		foreach (KeyValuePair<string, InAppList> _kValue in m_lInAppList ) {
			
			if(_kValue.Value.m_iRewardType == type && _kValue.Value.m_iRewardRefId == refId)
			{
				isFind = true;
				id = _kValue.Key;
				break;
			}
		}
		
		if(isFind == true)		
		{
			return id;
		}
		
		return null;
	}
	
	

	
	private bool IsInitialized ()
	{
		// Both references are assigned together in OnInitialized, so this stays false until the
		// store reports success.
		return m_Controller != null && m_AppleExtensions != null;
	}

	/// <summary>
	/// Both counters reset at each restore; m_iRestoreProductCnt grows by one for each receipt
	/// delivered while in Restore mode.
	/// </summary>
	public int m_iRestoreProductCnt;
	public int m_iRestoreCompteleCnt;
	/// <summary>
	/// Stores the scene that will receive restored items, switches to Restore mode and opens the
	/// loading panel on the lobby or market scene, whichever is present.
	/// </summary>
	public void RestorePurchases (GameObject nowScene)
	{
		if(IsInitialized() == false)
			return;

		m_pResotreScene = nowScene;
		m_PurchaseCallBackType = PurchaseCallBackType.Restore;

		m_iRestoreProductCnt = 0;
		m_iRestoreCompteleCnt = 0;

		//Show loading
		if(nowScene.GetComponent<slobby_sceneMaker>() != null)
		{
			nowScene.GetComponent<slobby_sceneMaker>().OpenLoadinPanel(string.Empty, false, false);
		}	
		else if(nowScene.GetComponent<market_sceneMaker>() != null)
		{
			nowScene.GetComponent<market_sceneMaker>().OpenLoadinPanel(string.Empty, false, false);
		}
				
		// No restore request is made on other platforms.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform==RuntimePlatform.OSXPlayer)
		{
			
			// The callback only reports success; restored items themselves arrive through
			// ProcessPurchase and reach m_pResotreScene after the coroutine delay.
			m_AppleExtensions.RestoreTransactions((result) => {				
				// Hide loading
				if(nowScene.GetComponent<slobby_sceneMaker>() != null)
				{
					nowScene.GetComponent<slobby_sceneMaker>().CloseLoadingPanel();
				}	
				else if(nowScene.GetComponent<market_sceneMaker>() != null)
				{
					nowScene.GetComponent<market_sceneMaker>().CloseLoadingPanel();
				}
				
				if(result == false)
				{
					OpenOkPanel(LanguageManager.GetInst().GetFixText("RESTORE_PURCHASE_FAIL"));
				}
			});
		}
	}
	
	#region Init
	
	public void InitializePurchasing() 
	{
		if (IsInitialized())
			return;

		m_PurchaseCallBackType = PurchaseCallBackType.Init;
		



		var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance(module);
		
		
		// Computed once here and read by ProcessPurchase for every later receipt.
		m_IsGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android &&  module.androidStore == AndroidStore.GooglePlay;


		foreach (KeyValuePair<string, InAppList> _kValue in m_lInAppList ) {
			

			// Each product uses its key as its own id and also as its store-specific id for the
			// Mac App Store.
			builder.AddProduct(_kValue.Key, _kValue.Value.m_isConsumable? ProductType.Consumable: ProductType.NonConsumable,
			                   new IDs{{_kValue.Key, "MacAppStore"}});
		}
		
		string appIdentifier = Application.identifier;
		// The validator is built from generated tangle data and the application identifier.
		validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), appIdentifier);
		
		// Initialization is asynchronous, and its result arrives in OnInitialized or
		// OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}
	
	//
	// --- IAppleExtensions
	//
	private void OnDeferred(Product item) {
		// A deferred purchase is only logged, and m_PurchaseInProgress stays set until
		// ProcessPurchase or OnPurchaseFailed runs.
		SubUtil.ShowLog("Purchase deferred : " + item.definition.id);
	}
	
	//
	// --- IStoreListener
	//
	// 어플의 각종 유니티 제품 데이터가 준비되었을 때 호출됩니다.
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) 
	{
		// Overall Purchasing system, configured with products for this application.
		m_Controller = controller;
		// IsInitialized requires both this extension and the controller.
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

		// Make sure platform supports deferred purchases.
		m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
		
		if (m_Controller.products.all.Length > 0) {
			m_SelectedItemIndex = 0;
		}
		for (int i = 0; i < m_Controller.products.all.Length; ++i) {
			var item = m_Controller.products.all[i];
			
			var data = string.Format("{0} | {1} => {2}",
			                         item.metadata.localizedTitle,
			                         item.metadata.localizedPriceString,
			                         item.metadata.localizedPrice);
		}
	}
	
	// 제품 데이터 준비가 실패된 경우 호출됩니다.
	public void OnInitializeFailed(InitializationFailureReason error) 
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		SubUtil.ShowLog("Billing failed to initialize!");
		// Each known reason is only logged. The localized failure text below is shown for every
		// reason.
		switch (error) 
		{
		case InitializationFailureReason.AppNotKnown:
			SubUtil.ShowLog("Is your App correctly uploaded on the relevant publisher console?");
			break;
		case InitializationFailureReason.PurchasingUnavailable:
			// Ask the user if billing is disabled in device settings.
			SubUtil.ShowLog("Billing disabled!");
			break;
		case InitializationFailureReason.NoProductsAvailable:
			// Developer configuration error; check product metadata.
			SubUtil.ShowLog("No products available for purchase!");
			break;
		}

		OpenOkPanel(LanguageManager.GetInst().GetText("INAPP_INIT_FAIL"));
	}
	
	private void LogProductDefinitions()
	{
		var products = m_Controller.products.all;
		foreach (var item in products) {
			SubUtil.ShowLog(string.Format("id: {0}\nstore-specific id: {1}\ntype: {2}\nenabled: {3}\n",
			                             item.definition.id,
			                             item.definition.storeSpecificId,
			                             item.definition.type.ToString(),
			                             item.definition.enabled ? "enabled" : "disabled"));
		}
	}

	/// <summary>
	/// Sets Buy mode before the in-progress check, so even a rejected repeat call leaves the mode
	/// as Buy. An unknown or unavailable product closes the loading panel and shows the failure
	/// text. Otherwise the store result comes back through ProcessPurchase or OnPurchaseFailed.
	/// </summary>
	public void BuyProductID(string productId) 
	{
		if (IsInitialized()) 
		{			
			m_PurchaseCallBackType = PurchaseCallBackType.Buy;
			SubUtil.ShowLog("Buy Product : " + productId);

			if (m_PurchaseInProgress) 
			{
				SubUtil.ShowLog("Please wait, purchasing ...");
				return;
			}
			
			Product product = m_Controller.products.WithID(productId);
			if (product != null && product.availableToPurchase) 
			{
			
				m_PurchaseInProgress = true;

				OpenLoadingPanel(productId);
				
				m_Controller.InitiatePurchase(product);
			}
			else
			{
				CloseLoadingPanel();
				SubUtil.ShowLog("Purchase failed 1");
				OpenOkPanel(LanguageManager.GetInst().GetText("ITEM_PURCHASE_FAIL"));	
			}
		}
		else
		{
			CloseLoadingPanel();
			SubUtil.ShowLog("Purchase failed 2");
			OpenOkPanel(LanguageManager.GetInst().GetText("ITEM_PURCHASE_FAIL"));
		}
	}

	/// <summary>
	/// Finds the entry for productId and opens the request panel: on the character scene for reward
	/// types 2 and 9, on the market scene otherwise. Nothing happens for an unknown id or a scene
	/// without that component. An object named "SceneMaker" must exist.
	/// </summary>
	public void OpenLoadingPanel(string productId)
	{
		
		foreach (KeyValuePair<string, InAppList> _kValue in m_lInAppList ) {

			if(_kValue.Key.Equals(productId))
			{
				if(_kValue.Value.m_iRewardType == 2)
				{
					if(GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>() != null)
					{
						GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>().OpenLoadinPanel(LanguageManager.GetInst().GetText("INAPP_PRODUCT_REQUEST"), false, false);
					}	
				}
				else if(_kValue.Value.m_iRewardType == 9)
				{
					if(GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>() != null)
					{
						GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>().OpenLoadinPanel(LanguageManager.GetInst().GetText("INAPP_PRODUCT_REQUEST"), false, false);
					}	
				}
				else
				{
					if(GameObject.Find("SceneMaker").GetComponent<market_sceneMaker>() != null)
					{
						GameObject.Find("SceneMaker").GetComponent<market_sceneMaker>().OpenLoadinPanel(LanguageManager.GetInst().GetText("INAPP_PRODUCT_REQUEST"), false, false);
					}	
				}

				
				break;
				
			}
		}
	}

	/// <summary>
	/// Tells the store that the transaction left Pending by ProcessPurchase is finished.
	/// </summary>
	public void ConfirmPendingPurchase(string productId)
	{
		Product product = m_Controller.products.WithID(productId);
		m_PendingProducts.Add(product.definition.id);		
		
		SubUtil.ShowLog("Confirming purchase of " + product.definition.id);
		
		m_Controller.ConfirmPendingPurchase(product);
		m_PendingProducts.Remove(product.definition.id);
	}

	/// <summary>
	/// Counts restored receipts and waits three seconds, then branches on the mode current at that
	/// moment. Init mode confirms the purchase directly. Restore mode sends reward type 2 to the
	/// stored scene's character request by ref id; other types go to its market request with the
	/// matching MarketItem. Any other mode closes loading and passes only the encoded receipt to
	/// the character or market scene.
	/// </summary>
	IEnumerator WebRequestBuyProduct(string productId, string encodedText)
	{
		if(m_PurchaseCallBackType == PurchaseCallBackType.Restore)
		{
			m_iRestoreProductCnt++;
		}

		yield return new WaitForSeconds(3);

		if(m_PurchaseCallBackType == PurchaseCallBackType.Init)
		{
			ConfirmPendingPurchase(productId);		
		}
		else if(m_PurchaseCallBackType == PurchaseCallBackType.Restore)
		{
			foreach (KeyValuePair<string, InAppList> _kValue in m_lInAppList ) {

				if(_kValue.Key.Equals(productId))
				{
					if(_kValue.Value.m_iRewardType == 2)
					{
						if(m_pResotreScene.GetComponent<slobby_sceneMaker>() != null)
						{
							m_pResotreScene.GetComponent<slobby_sceneMaker>().WebRequestCharBuy(productId, _kValue.Value.m_iRewardRefId, encodedText);
						}	
						else if(m_pResotreScene.GetComponent<market_sceneMaker>() != null)
						{
							m_pResotreScene.GetComponent<market_sceneMaker>().WebRequestCharBuy(productId, _kValue.Value.m_iRewardRefId, encodedText);
						}
					}
					else
					{
						// Takes the first MarketItem whose type, ref id and ref all equal the
						// entry's. For example, an entry with 3, 10, 1 matches an item returning
						// GetItemType() 3, GetRefId() 10 and GetRef() 1.
						foreach(KeyValuePair<int, MarketItem> _kValue2 in MarketManager.GetInst().GetMarketItemInfoMap())
						{
							if(_kValue.Value.m_iRewardType == _kValue2.Value.GetItemType() 
							&& _kValue.Value.m_iRewardRefId == _kValue2.Value.GetRefId() 
							&& _kValue.Value.m_iRewardRef == _kValue2.Value.GetRef())
							{
								if(m_pResotreScene.GetComponent<slobby_sceneMaker>() != null)
								{
									m_pResotreScene.GetComponent<slobby_sceneMaker>().WebRequestMarketBuy(productId, _kValue2.Value, encodedText);
								}	
								else if(m_pResotreScene.GetComponent<market_sceneMaker>() != null)
								{
									m_pResotreScene.GetComponent<market_sceneMaker>().WebRequestMarketBuy(productId, _kValue2.Value, encodedText);
								}
								
								break;
							}
						}
					}

					break;
				}
			}
		}
		else
		{
			// Unlike Restore, this branch uses the scene found by name at this moment, not a
			// stored scene.
			foreach (KeyValuePair<string, InAppList> _kValue in m_lInAppList ) {
				
				if(_kValue.Key.Equals(productId))
				{
					if(_kValue.Value.m_iRewardType == 2)
					{
						if(GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>() != null)
						{
							CloseLoadingPanel();
							GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>().WebRequestCharBuy(encodedText);
						}	
					}
					else if(_kValue.Value.m_iRewardType == 9)
					{
						if(GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>() != null)
						{
							CloseLoadingPanel();
							GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>().WebRequestCharBuy(encodedText);
						}	
					}
					else
					{
						if(GameObject.Find("SceneMaker").GetComponent<market_sceneMaker>() != null)
						{
							CloseLoadingPanel();
							GameObject.Find("SceneMaker").GetComponent<market_sceneMaker>().WebRequestMarketBuy(encodedText);			
						}								
					}
	
					break;
				}
			}
		}
	}
	#endregion	
	
	/// <summary>
	/// Clears the in-progress flag and stores the purchased product's data. On Google Play, iPhone,
	/// macOS or tvOS it builds the receipt in three steps: it reads Store, Payload and
	/// TransactionID from the receipt JSON, then reads json and signature from the Payload JSON,
	/// then passes them through SubUtil.inAppVerifyObject and Base64-encodes the UTF-8 result. On
	/// other platforms the receipt string stays empty.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) 
	{
		// Despite its name, this holds the product definition id, and the coroutine uses it as the
		// product id.
		m_LastTransationID = args.purchasedProduct.definition.id;
		m_LastReceipt = args.purchasedProduct.receipt;
		
		m_PurchaseInProgress = false;
		
		SubUtil.ShowLog(args.purchasedProduct.availableToPurchase);
		SubUtil.ShowLog(args.purchasedProduct.definition.id);
		SubUtil.ShowLog(args.purchasedProduct.receipt);


		string receipt = string.Empty;
		if (m_IsGooglePlayStoreSelected || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform==RuntimePlatform.OSXPlayer || Application.platform==RuntimePlatform.tvOS)
		{
			try
			{
				Dictionary<string, object> receiptVO = (Dictionary<string, object>) MiniJSON.Json.Deserialize(m_LastReceipt);

				string transactionId = string.Empty;
				string json = string.Empty;
				string signature = string.Empty;
				
				// When the receipt does not deserialize to a dictionary, all three strings stay
				// empty and are still passed on.
				if(receiptVO != null)
				{
					string store = (string)receiptVO["Store"];
					string payload = (string)receiptVO["Payload"];
					
					transactionId = (string)receiptVO["TransactionID"];
					
					Dictionary<string, object> payloadVO = (Dictionary<string, object>) MiniJSON.Json.Deserialize(payload);
					
					json = (string)payloadVO["json"];
					signature = (string)payloadVO["signature"];
				}


				ChemiJson.JsonObjectCollection jsoninfo = SubUtil.inAppVerifyObject(transactionId, json, signature);
				
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(jsoninfo.ToString());
				receipt =  System.Convert.ToBase64String(bytes);					
			}
			catch (IAPSecurityException ex)
			{
				SubUtil.ShowLog("Invalid receipt, not unlocking content : " + ex.ToString());
				return PurchaseProcessingResult.Complete;				
			}
		}

		StartCoroutine(WebRequestBuyProduct(m_LastTransationID, receipt));
		
		// Pending keeps the transaction open until ConfirmPendingPurchase is called.
		return PurchaseProcessingResult.Pending;
	}
	
	
	//구매실패
	public void OnPurchaseFailed(Product item, PurchaseFailureReason r) 
	{	
		// Lets the next BuyProductID go ahead.
		m_PurchaseInProgress = false;

		CloseLoadingPanel();

		SubUtil.ShowLog("Purchase failed 3 : " +  item.definition.id + " [" + r.ToString() + "]");

		OpenOkPanel(LanguageManager.GetInst().GetText("ITEM_PURCHASE_FAIL"));
	}
	
	/// <summary>
	/// Both checks run independently, so the panel is hidden on whichever of the two components is
	/// present.
	/// </summary>
	public void CloseLoadingPanel()
	{
		if(GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>() != null)
		{
			GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>().m_pLoadingPanel.SetActive(false);
		}	
		if(GameObject.Find("SceneMaker").GetComponent<market_sceneMaker>() != null)
		{
			GameObject.Find("SceneMaker").GetComponent<market_sceneMaker>().m_pLoadingPanel.SetActive(false);
		}
	}

	/// <summary>
	/// The message goes to the first component found in this order: character, market, login,
	/// lobby. If none is present, it is dropped.
	/// </summary>
	private void OpenOkPanel(string str)
	{
		if(GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>() != null)
		{
			GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>().OpenOkPanel(str, OkPanel.OKPANELSTATE.NORMAL);
		}	
		else if(GameObject.Find("SceneMaker").GetComponent<market_sceneMaker>() != null)
		{
			GameObject.Find("SceneMaker").GetComponent<market_sceneMaker>().OpenOkPanel(str, OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(GameObject.Find("SceneMaker").GetComponent<login_sceneMaker>() != null)
		{
			GameObject.Find("SceneMaker").GetComponent<login_sceneMaker>().OpenOkPanel(str, OkPanel.OKPANELSTATE.NORMAL);
		}
		else if(GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>() != null)
		{
			GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(str, OkPanel.OKPANELSTATE.NORMAL);
		}
	}
	
	#endregion
}
