/*
 * Adds the lobby scene's season-rank paging and paid-purchase server calls to the scene
 * controller, plus two list-cell data classes and a random channel-name suggestion. Each
 * WebRequest method fills a dictionary and hands it to WServer with this GameObject, and the
 * matching Complete and Error methods handle the outcome. Both purchase paths end in
 * ConfirmInAppProduct, which confirms the pending store purchase and counts completions toward the
 * restore total kept in InAppManager. The season-rank request shares SeasonManager's in-flight
 * flag with the record cells that ask for more pages.
 */
using UnityEngine;
using ChemiJson;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class slobby_sceneMaker : MonoBehaviour
{
    /// <summary>
    /// Row data for a reusable grid cell; Index is backed by m_Index so the grid can set and read
    /// the cell's position.
    /// </summary>
    public class SelectCharContent : IReuseCellData
    {
        public int m_Index = 0;
        public int m_iSrl;
        public int m_iSoulGemCount;

        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }
    }

    /// <summary>
    /// Same shape as SelectCharContent but with m_iPlusSoulGemCount in place of m_iSoulGemCount.
    /// </summary>
    public class SelectCharInfoContent : IReuseCellData
    {
        public int m_Index = 0;
        public int m_iSrl;
        public int m_iPlusSoulGemCount;

        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }
    }

    /// <summary>
    /// Sets the in-flight flag before sending so record cells cannot ask for the same page twice.
    /// It is cleared in WebRequestGetSeasonRankComplete and in the error handler.
    /// </summary>
    public void WebRequestGetSeasonRank(int time)
    {
        SeasonManager.GetInst().m_isNowSeasonRecordRequesting = true;
        System.Collections.Generic.Dictionary<string,object> requestData = new System.Collections.Generic.Dictionary<string,object>();
        string command = "championLeague/getSeasonRanks";
        requestData.Add("p", time);
        WServer.Instance.StartWebRequest(command, requestData, gameObject, true);
    }

    public void WebRequestGetSeasonRankComplete()
    {
        // Rebuilds the record list first and clears the flag after it, so any cell refreshed
        // during the rebuild still sees a request in flight.
        m_pSeasonRecordPanel.transform.Find("SeasonScoreScrollView").Find("Scroll View").GetComponent<slobby_seasonRecordUserScrollView>().InitContent();
        SeasonManager.GetInst().m_isNowSeasonRecordRequesting = false;
    }

    public void WebRequestGetSeasonRankError(int failType)
    {
        // Only releases the flag, so the next time the last record cell is drawn it can ask for
        // the page again; no message is shown.
        SeasonManager.GetInst().m_isNowSeasonRecordRequesting = false;
    }

    public void WebRequestCharBuy(string productId, int csvId, string verify)
    {
        System.Collections.Generic.Dictionary<string, object> requestData = new System.Collections.Generic.Dictionary<string, object>();
        requestData.Add("csvId", csvId);
        requestData.Add("inAppPaidObj", verify);
        requestData.Add("productId", productId);
        string command = "character/buy";
        WServer.Instance.StartWebRequest(command, requestData, gameObject, true);
    }

    public void WebRequestCharBuyError(int failType)
    {
        // Maps the server's failure code to a message; codes other than 1 to 3 show nothing.
        if (failType == 1)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_CHARACTER"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 2)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("NOT_SALE_CHARACTER"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 3)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_INAPP_PAY"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    public void WebRequestCharBuyComplete(JsonObjectCollection requestData)
    {
        // Takes productId from the passed JSON and confirms that store purchase.
        string productId = requestData["productId"].GetValue().ToString();
        ConfirmInAppProduct(productId);
    }

    public void WebRequestMarketBuy(string productId, MarketItem item, string verify)
    {
        System.Collections.Generic.Dictionary<string, object> requestData = new System.Collections.Generic.Dictionary<string, object>();
        requestData.Add("id", item.GetId());
        requestData.Add("inAppPaidObj", verify);
        requestData.Add("productId", productId);
        string command = "market/buy";
        WServer.Instance.StartWebRequest(command, requestData, gameObject, true);
    }

    public void WebRequestMarketBuyError(int failType)
    {
        // Codes 1 to 3 share one message, 4 and 5 have their own, and any other code shows
        // nothing.
        if (failType == 1)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_ITEM"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 2)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_ITEM"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 3)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_ITEM"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 4)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("ITEM_ANYMORE"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 5)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_INAPP_PAY"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    public void WebRequestMarketBuyComplete(JsonObjectCollection requestData)
    {
        string productId = requestData["productId"].GetValue().ToString();
        ConfirmInAppProduct(productId);
    }

    /// <summary>
    /// Called after the server accepts a character or market purchase. Each call confirms the store
    /// purchase and adds one to the completed count. The OK message appears only on the call where
    /// the count equals m_iRestoreProductCnt exactly: with 3 products to restore, the third
    /// confirmation closes the loading panel and shows it, and the first two are silent.
    /// </summary>
    public void ConfirmInAppProduct(string productId )
    {
        InAppManager.m_pInst.ConfirmPendingPurchase(productId);
        InAppManager.m_pInst.m_iRestoreCompteleCnt++;
        if (InAppManager.m_pInst.m_iRestoreProductCnt == InAppManager.m_pInst.m_iRestoreCompteleCnt)
        {
            // Closes the loading panel only if it is showing.
            if (m_pLoadingPanel.activeSelf)
            {
                CloseLoadingPanel();
            }

            OpenOkPanel(LanguageManager.GetInst().GetFixText("RESTORE_PURCHASE_OK"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    public void RecommandChannel()
    {
        string word = string.Empty;
        // Integer Random.Range excludes the upper bound, so randNum is 1 to 10 and the key runs
        // from RECOM_CHANNEL_1 to RECOM_CHANNEL_10.
        int randNum = UnityEngine.Random.Range(1,11); 
        word = LanguageManager.GetInst().GetText("RECOM_CHANNEL_" + randNum);

        // Writes the suggestion straight into the room-id input label.
        m_pInputRoomIdPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().label.text = word;
    }
}
