/*
 * Holds the gift storage panel. InitStorageList clears the reward-get flag, then either fetches
 * gifts from the server or rebuilds rows from the local list. RefreshStorageContent destroys all
 * existing rows, creates one slobby_storageContent per stored gift with its list index, updates
 * the count label and scrolls back to the top.
 */
using UnityEngine;
using System.Collections.Generic;

public class slobby_storagePanel : MonoBehaviour 
{
    public GameObject m_pGiftContent;
    public UIGrid m_pGrid;
    public int    m_iSelectStorageId;

    public void InitStorageList(bool isWebRequest)
    {
        // The reward-get flag is cleared on every init, whether or not a web request follows.
        PlayerManager.GetInst().m_isStorageRewardGet = false;

        if (isWebRequest == true)
        {
            WebRequestStorageGet();
        }
        else
        { 
            RefreshStorageContent();
        }
    }

    public void RefreshStorageContent()
    {
        // The child count is read once, and child 0 is taken each pass because DestroyImmediate
        // removes it at once, shifting the rest down.
        int childCount = m_pGrid.transform.childCount;

        for (int i = 0; i < childCount; ++i )
        {
            Transform child = m_pGrid.transform.GetChild(0);
            DestroyImmediate(child.gameObject);
        }

        for (int i = 0; i < PlayerManager.GetInst().GetStorageDataList().Count; ++i)
        {
            GameObject obj = NGUITools.AddChild(m_pGrid.gameObject, m_pGiftContent);
            obj.transform.localPosition = new Vector3(0, 0, 0);
            // Each row receives its list index so a claim can remove the matching entry.
            obj.GetComponent<slobby_storageContent>().InitContent(PlayerManager.GetInst().GetStorageDataList()[i], i);
        }

        m_pGrid.Reposition();
        transform.Find("RemainGiftLabel").gameObject.SetActive(true);
        transform.Find("RemainGiftLabel").GetComponent<UILabel>().text = PlayerManager.GetInst().GetStorageDataList().Count.ToString();
        gameObject.SetActive(true);

        // Resets the scroll position to the start after the rows are rebuilt.
        transform.Find("Scroll View").GetComponent<UIScrollView>().SetDragAmount(0f, 0f, false);
    }

    public void WebRequestStorageGet()
    {
        Dictionary<string, object> Params = new Dictionary<string, object>();

        string path = "giift/gets";
        WServer.Instance.StartWebRequest(path, Params, gameObject, true);
    }

    /// <summary>
    /// On success the rows are rebuilt from the storage list; on error nothing changes, so the old
    /// rows stay.
    /// </summary>
    public void WebRequestStorageGetComplete()
    {
        RefreshStorageContent();
    }

    public void WebRequestStorageGetError(int failType)
    {

    }
}
