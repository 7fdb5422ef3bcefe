/*
 * Shows one gift row in the storage box and claims it. InitContent picks the icon, atlas and item
 * text from the gift's storage type and reference id, Update keeps the remaining-time label
 * current each frame against server time, and GetStorage either drops an expired gift locally and
 * rebuilds the panel, opens the soul gem selection panel for type 10, or asks the scene maker to
 * request the reward.
 */
using UnityEngine;

public class slobby_storageContent : MonoBehaviour 
{
    /// <summary>
    /// Position of this gift in PlayerManager's storage list, used by GetStorage to remove it; it
    /// stays correct only while the list order matches the order the rows were built in.
    /// </summary>
    private int m_iIndex;
    private GameObject m_pStoragePanel;
    private PlayerManager.StorageData m_pStorageData;
    private float m_fGiftTimer;

    public UIAtlas m_pLobbyAtlas;
    public UIAtlas m_pMarketAtlas;

    /// <summary>
    /// Runs every frame once InitContent has set the storage data; an expiry equal to server time
    /// still shows a remaining time of zero, and only a negative difference switches to the expired
    /// text.
    /// </summary>
    void Update()
    {
        if (m_pStorageData.m_iExpireDate - SubUtil.GetServerTime() >= 0)
        {
            transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " : " +  SubUtil.GetTimeString((m_pStorageData.m_iExpireDate - SubUtil.GetServerTime()));
        }
        else
        {
            transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GIFT_REMAINOVER");
        }
    }

    public void InitContent(PlayerManager.StorageData StorageData, int index)
    {
        // Lets drags that start on this row scroll the enclosing scroll view.
        gameObject.AddComponent<UIDragScrollView>();

        m_iIndex = index;
        m_pStorageData = StorageData;

        transform.Find("WhoSend").GetComponent<UILabel>().text = m_pStorageData.m_strSendUserName;

        string itemName = string.Empty;
        bool isSpecial = false;

        // The lobby atlas is set first because only type 1 with reference id 7 switches to the
        // market atlas; a reused row would otherwise keep that atlas.
        transform.Find("StorageTypeImg").GetComponent<UISprite>().atlas = m_pLobbyAtlas;

        // Type 1 is a currency or gacha gift whose reference id picks the kind and whose value is
        // shown as an amount, so id 1 with value 500 shows "(500G)". Reference ids not matched
        // here leave the sprite unchanged and the item name empty.
        if (m_pStorageData.m_iStorageType == 1)
        {
            if (m_pStorageData.m_iStorageRefId == 1)
            {
                transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "mailbox_gift_gold";
                itemName = "(" + m_pStorageData.m_iStorageValue + "G)";
            }
            else if (m_pStorageData.m_iStorageRefId == 2)
            {
                transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "mailbox_gift_point";
                itemName = "(" + m_pStorageData.m_iStorageValue + "P)";
            }
            else if (m_pStorageData.m_iStorageRefId == 3)
            {
                transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "mailbox_gift_ch";
                itemName = LanguageManager.GetInst().GetText("CHARACTER_RANDOM_GACHA") + " (x" + m_pStorageData.m_iStorageValue + ")";
            }
            else if (m_pStorageData.m_iStorageRefId == 4)
            {
                transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "mailbox_gift_pet";
                itemName = LanguageManager.GetInst().GetText("PET_RANDOM_GACHA") + " (x" + m_pStorageData.m_iStorageValue + ")";
            }
            else if (m_pStorageData.m_iStorageRefId == 7)
            {
                transform.Find("StorageTypeImg").GetComponent<UISprite>().atlas = m_pMarketAtlas;
                transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "market_tiket_200";
                itemName = LanguageManager.GetInst().GetText("SEASON_TICKET") + " (x" + m_pStorageData.m_iStorageValue + ")";
            }
        }
        else if (m_pStorageData.m_iStorageType == 2)
        {
            // Type 2 is a fixed character looked up by reference id; a character that is not on
            // sale marks the row as special.
            transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "mailbox_gift_ch_fix";
            Character character = CharManager.GetInst().GetCharInfo(m_pStorageData.m_iStorageRefId);
            itemName = character.GetShowName();

            if (!character.IsSale())
            {
                isSpecial = true;
            }
        }
        else if (m_pStorageData.m_iStorageType == 3)
        {
            transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "mailbox_gift_pet_fix";
            // Type 3 is a fixed pet looked up by reference id, shown by its display name.
            itemName = PetManager.GetInst().GetPetInfo(m_pStorageData.m_iStorageRefId).GetShowName();
        }
        else if (m_pStorageData.m_iStorageType == 5)
        {
            // Types 5, 6 and 7 only fill a name for the reference ids matched here; any other id
            // leaves the item name empty.
            if (m_pStorageData.m_iStorageRefId == 1)
            {
                transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "mailbox_gift_mission";
                itemName = LanguageManager.GetInst().GetText("NOAD");
            }
        }
        else if (m_pStorageData.m_iStorageType == 6)
        {
            if (m_pStorageData.m_iStorageRefId == 1)
            {
                transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "mailbox_gift_mission";
                itemName = LanguageManager.GetInst().GetText("MARKET_SPECAIL_1");
            }
            else if (m_pStorageData.m_iStorageRefId == 2)
            {
                transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "mailbox_gift_mission";
                itemName = LanguageManager.GetInst().GetText("MARKET_SPECAIL_2");
            }
        }
        else if (m_pStorageData.m_iStorageType == 7)
        {
            if (m_pStorageData.m_iStorageRefId == 1)
            {
                transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "mailbox_gift_goldgha";
                itemName = LanguageManager.GetInst().GetText("GOLD_RANDOM_BOX");
            }
            else if (m_pStorageData.m_iStorageRefId == 2)
            {
                transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "mailbox_gift_pointgha";
                itemName = LanguageManager.GetInst().GetText("LEAGUE_RANDOM_BOX");
            }
        }
        else if (m_pStorageData.m_iStorageType == 9)
        {
            // Type 9 names a specific character's soul gem, while type 10 is a selection coupon
            // whose text does not name the character.
            transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "mailbox_gift_soulgem";
            Character character = CharManager.GetInst().GetCharInfo(m_pStorageData.m_iStorageRefId);
            itemName = character.GetShowName() + " " + LanguageManager.GetInst().GetText("SOULGEM");
        }
        else if (m_pStorageData.m_iStorageType == 10)
        {
            transform.Find("StorageTypeImg").GetComponent<UISprite>().spriteName = "mailbox_gift_soulgem";
            Character character = CharManager.GetInst().GetCharInfo(m_pStorageData.m_iStorageRefId);
            itemName = LanguageManager.GetInst().GetText("SOULGEM_SELECT_COUPON");
        }

        // Resizes the icon to the chosen sprite's native size, since the sprites picked above can
        // differ in size.
        transform.Find("StorageTypeImg").GetComponent<UISprite>().MakePixelPerfect();

        if (isSpecial)
            transform.Find("Special").gameObject.SetActive(true);
        else
            transform.Find("Special").gameObject.SetActive(false);

        // The explanation is the memo followed by the item name in brackets, so memo "Event" with
        // "(500G)" reads "Event [(500G)]", and an unmatched type shows empty brackets.
        transform.Find("StorageExplain").GetComponent<UILabel>().text = m_pStorageData.m_strMemo + " [" + itemName + "]";
    }

    public void GetStorage()
    {
        // 시간이 오버됐다면
        if(m_pStorageData.m_iExpireDate - SubUtil.GetServerTime() < 0)
        {
            // 이런 기프트는 서버에 요청할 필요도 없이 바로 없애고 메세지를 띄우자
            PlayerManager.GetInst().GetStorageDataList().RemoveAt(m_iIndex);
            // Rebuilding without a web request recreates every row from the local list, which
            // reassigns the indices shifted by the removal.
            GameObject.Find("GiftPanel").GetComponent<slobby_storagePanel>().InitStorageList(false);
            GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenOkPanel(LanguageManager.GetInst().GetText("GIFT_REMAINOVER"), OkPanel.OKPANELSTATE.NORMAL);
            return;
        }

        // A type 10 coupon needs the user to pick a soul gem first, so it opens the selection
        // panel instead of claiming at once.
        if (m_pStorageData.m_iStorageType == 10)
        {
			GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().OpenSoulGemSelectPanel(m_pStorageData);
		} 
        else
        {
			GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().WebRequestStorageReward(m_pStorageData);
		}
    }
}
