/*
 * Runs the character shop scene. It builds shared popup panels and the top bar, and sends a gacha
 * request to the server when a pick button is pressed. After that it plays a timed reveal that
 * fills in the result panel and lays out the follow-up buttons. The picked id and whether it is
 * new are read from CharManager when the gacha request completes, and kept in fields for the
 * reveal coroutine and for mounting. Pressing OK sends a mount request for that id; its
 * completion, like the back key when no popup is open, ends in OnBack, which either shows an ad or
 * fades to the lobby.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;
using System.Collections.Generic;

public class shop_sceneMaker : MonoBehaviour
{

    public GameObject m_pOkPanel;
    public GameObject m_pOkCancelPanel;
    public GameObject m_pLoadingPanel;

    public BoneAnimation m_pPickEft;
    public GameObject m_pWhiteBg;
    public GameObject m_pResultBg;
    public GameObject m_pOkBtn;
    public GameObject m_pPickBtn;
    public GameObject m_pShareBtn;

    public GameObject m_pTopBar;
    /// <summary>
    /// Set once a result has been revealed; OnBack reads it to decide whether leaving goes through
    /// an ad.
    /// </summary>
    public bool isCharacterGet;

    /// <summary>
    /// Id from the last successful gacha, read by the reveal coroutine and sent by the mount
    /// request.
    /// </summary>
    int m_iPickedCharId;
    bool m_isNewGacha;

    #region adsValChecker
    public GameObject m_pAdConolyBtn;
    /// <summary>
    /// Gates the ad button after a repeat result; Start clears it.
    /// </summary>
    public bool m_isAdChance;
    /// <summary>
    /// Whether the last gacha request was sent as an ad chance; the completion handler uses it to
    /// skip the gold refresh.
    /// </summary>
    public bool m_isAdGacha;
	/// <summary>
	/// Set by ActivePickBtn when the player holds character gacha tickets, so a ticket pick also
	/// skips the gold refresh.
	/// </summary>
	public bool m_isFreeGacha;

    #endregion

    public GameObject m_pAdmobLoadinPanel;


    void Start()
    {
        // Popups are loaded from Resources, parented under UI Root and reset to unit scale,
        // because assigning transform.parent keeps world scale and would otherwise leave them
        // scaled by the root.
        m_pOkPanel = (GameObject)Instantiate(Resources.Load("UI/OkPanel") as GameObject);
        m_pOkCancelPanel = (GameObject)Instantiate(Resources.Load("UI/OkCancelPanel") as GameObject);

        m_pOkPanel.transform.parent = GameObject.Find("UI Root").transform;
        m_pOkCancelPanel.transform.parent = GameObject.Find("UI Root").transform;

        m_pOkPanel.transform.localScale = new Vector3(1f, 1f, 1f);
        m_pOkCancelPanel.transform.localScale = new Vector3(1f, 1f, 1f);

        m_pOkPanel.SetActive(false);
        m_pOkCancelPanel.SetActive(false);

        m_pLoadingPanel = (GameObject)Instantiate(Resources.Load("UI/LoadingPanel") as GameObject);
        m_pLoadingPanel.transform.parent = GameObject.Find("UI Root").transform;
        m_pLoadingPanel.transform.localScale = new Vector3(1f, 1f, 1f);
        m_pLoadingPanel.SetActive(false);

        // The top bar clone is later looked up by the name TopBar1(Clone) in Update and in the
        // gacha completion, so those lookups only match if the m_pTopBar prefab is named TopBar1.
        GameObject TopBar = (GameObject)Instantiate(m_pTopBar);
        TopBar.transform.parent = GameObject.Find("Panel1").transform;
        TopBar.transform.localScale = new Vector3(1f, 1f, 1f);
        TopBar.transform.localPosition = new Vector3(0f, 0f, 0f);

        isCharacterGet = false;

        AdvertisementManager.Instance.RequestAdMob();

        PlayerManager.GetInst().PushSceneStep("Shop");

        m_pOkBtn.SetActive(false);

        // The pick button's label and ticket count depend on the ticket count; see ActivePickBtn.
        ActivePickBtn();

        m_pShareBtn.SetActive(false);

        //check adsVal
        m_isAdChance = false;
    }

    public void ScreenShot()
    {

        StartCoroutine(SubUtil.TakeScreenShot());

    }

    public void ActivePickBtn()
    {
        m_pPickBtn.SetActive(true);

        // With tickets, e.g. 3, the button shows the ticket text with "X 3" and marks the next
        // pick as free. With none it shows the plain pick text and hides the count. The flag must
        // be current before a gacha completes, since the completion uses it to decide on the gold
        // refresh.
        if (PlayerManager.GetInst().m_iCharacterGachaTicketCnt != 0)
        {
            m_pPickBtn.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ADCOLONY_CHAR");
            m_pPickBtn.transform.Find("Count").gameObject.SetActive(true);
            m_pPickBtn.transform.Find("Count").GetComponent<UILabel>().text = "X " + PlayerManager.GetInst().m_iCharacterGachaTicketCnt;

            m_isFreeGacha = true;
        }
        else
        {
            m_pPickBtn.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PICK");
            m_pPickBtn.transform.Find("Count").gameObject.SetActive(false);

            m_isFreeGacha = false;
        }
    }


    /// <summary>
    ///	call free gacha char
    /// </summary>
    public void ShowAdColony()
    {

        AdvertisementManager.Instance.PlayAd(AdvertisementManager.State.FreeCharGacha);
    }


    void Update()
    {
        // Escape closes the topmost layer first: the OK panel, then the OK/Cancel panel, then the
        // message board inside the top bar; only when none is open does it leave the scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (m_pOkPanel.activeSelf)
            {
                m_pOkPanel.GetComponent<OkPanel>().OkBtn();
            }

            else if (m_pOkCancelPanel.activeSelf)
            {
                m_pOkCancelPanel.GetComponent<OkCancelPanel>().CancelBtn();
            }

            else if (GameObject.Find("TopBar1(Clone)").transform.Find("AllMessageBoardPanel").gameObject.activeSelf)
            {
                GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().AllMessageBoardCloseBtn();
            }

            else
            {
                OnBack();
            }
        }
    }

    public void OnBack()
    {
        // When m_isShowAd is false and a character has been revealed this visit, leaving goes
        // through an AdMob ad with the CharGet state instead of a direct load. In every other case
        // the lobby loads with a 0.3 second fade out and in through black.
        if (!PlayerManager.GetInst().m_isShowAd)
        {
            if (isCharacterGet)
            {
                AdvertisementManager.Instance.ShowAdMob(AdvertisementManager.State.CharGet);

            }
            else
            {
                AutoFade.LoadLevel("SLobby", 0.3f, 0.3f, Color.black);

            }
        }
        else
        {
            AutoFade.LoadLevel("SLobby", 0.3f, 0.3f, Color.black);

        }
    }

    public void OnPickedOkClick()
    {
        // Clears the random-character state before asking the server to mount the pick; the scene
        // is left only after the mount completes.
        CharManager.GetInst().UnsetRandomCharacter();

        WebRequestCharMount(m_iPickedCharId);
    }

    public void OnPickBtnClick()
    {
        // All result and action buttons are hidden and the back button's collider is disabled, so
        // nothing can be pressed while the request and reveal run. PickEffectShow or the error
        // handler restores them.
        m_pPickBtn.SetActive(false);
        m_pShareBtn.SetActive(false);
        m_pOkBtn.SetActive(false);
        m_pAdConolyBtn.SetActive(false);

        m_pResultBg.SetActive(false);
        m_pWhiteBg.SetActive(false);

        BackBtnEnable(false);
        SoundManager.Instance.PlayShot("snd_gacha");
        // Sent with isAdChance false; OnFreePichBtnClick takes the same path but sends true.
        WebRequestCharGacha(false);

    }

    public void OnFreePichBtnClick()
    {
        m_pPickBtn.SetActive(false);
        m_pShareBtn.SetActive(false);
        m_pOkBtn.SetActive(false);
        m_pAdConolyBtn.SetActive(false);

        m_pResultBg.SetActive(false);
        m_pWhiteBg.SetActive(false);

        BackBtnEnable(false);
        SoundManager.Instance.PlayShot("snd_gacha");
        WebRequestCharGacha(true);
    }

    /// <summary>
    /// Reveal timeline after a successful gacha: 2.5 s of pick effect, a white flash, 0.1 s then
    /// rewind, and 0.1 s then hide the effect and fill the result panel. After 1.5 s more the back
    /// and OK buttons return, about 4.2 s in all.
    /// </summary>
    IEnumerator PickEffectShow()
    {
        m_pPickEft.gameObject.SetActive(true);
        m_pPickEft.Play();

        yield return new WaitForSeconds(2.5f);

        m_pWhiteBg.SetActive(true);
        m_pWhiteBg.GetComponent<TweenAlpha>().ResetToBeginning();
        m_pWhiteBg.GetComponent<TweenAlpha>().PlayForward();

        yield return new WaitForSeconds(0.1f);

        m_pPickEft.Rewind();

        yield return new WaitForSeconds(0.1f);

        m_pPickEft.gameObject.SetActive(false);

        RefreshResultBg(m_iPickedCharId);

        yield return new WaitForSeconds(1.5f);

        BackBtnEnable(true);

        m_pOkBtn.SetActive(true);

        // int.Parse throws if this constant is not an integer, which ends the coroutine before the
        // pick button is laid out.
        int iPickPrice = int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_GACHA_GOLD"));

        // A new character adds the share button. The pick button is offered again if the player
        // has enough gold or any tickets, placed at y -90 with share above it at y -5; otherwise
        // share alone moves to y -90.
        if (m_isNewGacha)
        {
            //new card -> sns plus
            m_pShareBtn.SetActive(true);

            //First Pick Button Setting
            if (PlayerManager.GetInst().GetGold() >= iPickPrice)
            {
                ActivePickBtn();

                Vector3 vPickPos = m_pPickBtn.transform.localPosition;
                Vector3 vSharePos = m_pShareBtn.transform.localPosition;
                vPickPos.y = -90f;
                vSharePos.y = -5f;
                m_pPickBtn.transform.localPosition = vPickPos;
                m_pShareBtn.transform.localPosition = vSharePos;
            }
            else if (PlayerManager.GetInst().m_iCharacterGachaTicketCnt != 0)
            {
                ActivePickBtn();

                Vector3 vPickPos = m_pPickBtn.transform.localPosition;
                Vector3 vSharePos = m_pShareBtn.transform.localPosition;
                vPickPos.y = -90f;
                vSharePos.y = -5f;
                m_pPickBtn.transform.localPosition = vPickPos;
                m_pShareBtn.transform.localPosition = vSharePos;
            }
            else
            {
                m_pPickBtn.SetActive(false);

                Vector3 vTmpPos = m_pShareBtn.transform.localPosition;
                vTmpPos.y = -90f;
                m_pShareBtn.transform.localPosition = vTmpPos;
            }
        }
        else
        {
            //add ad type
            if (m_isAdChance)
            {
				if( AdvertisementManager.Instance.CheckAdsState() ){
                	m_pAdConolyBtn.SetActive(true);
				}else{
					m_pAdConolyBtn.SetActive(false);
				}
            }
            else
            {
                m_pAdConolyBtn.SetActive(false);
            }

            m_pShareBtn.SetActive(false);

            if (PlayerManager.GetInst().GetGold() >= iPickPrice)
            {
                ActivePickBtn();

                Vector3 vTmpPos = m_pPickBtn.transform.localPosition;
                vTmpPos.y = -90f;
                m_pPickBtn.transform.localPosition = vTmpPos;
            }
            else if (PlayerManager.GetInst().m_iCharacterGachaTicketCnt != 0)
            {
                ActivePickBtn();

                Vector3 vTmpPos = m_pPickBtn.transform.localPosition;
                vTmpPos.y = -90f;
                m_pPickBtn.transform.localPosition = vTmpPos;
            }
            else
            {
                m_pPickBtn.SetActive(false);
            }
        }
    }

    void BtnSetting()
    {
    }


    void RefreshResultBg(int iCharId)
    {
        m_pResultBg.SetActive(true);

        // Marks that a result was shown, which routes OnBack through an ad.
        isCharacterGet = true;

        // A model left from an earlier pick, named charInfo, is destroyed immediately so the new
        // model is the one shown.
        for (int i = 0; i < m_pResultBg.transform.childCount; ++i)
        {
            if (m_pResultBg.transform.GetChild(i).name.Equals("charInfo"))
            {
                DestroyImmediate(m_pResultBg.transform.GetChild(i).gameObject);
            }
        }

        Character tChar = CharManager.GetInst().GetCharInfo(iCharId);

        m_pResultBg.transform.Find("title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("CHARNAME_" + iCharId);
        m_pResultBg.transform.Find("explain").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("CHARVOICE_" + iCharId);

        // Characters with a zero soul gem maximum hide the label. Below the cap the text gets "+1"
        // and the count shows owned over max, e.g. 3/5; at the cap both read MAX.
        if (tChar.GetMaxSoulGemCnt() != 0)
        {
            m_pResultBg.transform.Find("SoulGemLabel").gameObject.SetActive(true);
            if (tChar.GetMaxSoulGemCnt() > CharManager.GetInst().GetCharacterOwn(iCharId).GetSoulGemCnt())
            {
                m_pResultBg.transform.Find("SoulGemLabel").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SHOP_GACHA_SOULGEM", tChar.GetShowName()) + "+1";
                m_pResultBg.transform.Find("SoulGemLabel").Find("SoulGemCount").GetComponent<UILabel>().text = CharManager.GetInst().GetCharacterOwn(iCharId).GetSoulGemCnt() + "/" + tChar.GetMaxSoulGemCnt();
            }
            else
            {
                m_pResultBg.transform.Find("SoulGemLabel").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SHOP_GACHA_SOULGEM", tChar.GetShowName()) + "MAX";
                m_pResultBg.transform.Find("SoulGemLabel").Find("SoulGemCount").GetComponent<UILabel>().text = "MAX";
            }
        }
        else
        {
            m_pResultBg.transform.Find("SoulGemLabel").gameObject.SetActive(false);
        }

        if (m_isNewGacha)
        {
            m_pResultBg.transform.Find("newBadge").gameObject.SetActive(true);
        }
        else
        {
            m_pResultBg.transform.Find("newBadge").gameObject.SetActive(false);
        }

        // The display model is cloned from the child of the character object that shares the
        // character's name. It is renamed charInfo so the next refresh can find and remove it.
        GameObject tCharObj = CharManager.GetInst().GetCharObj(tChar.GetName()) as GameObject;

        GameObject tPack = Instantiate(tCharObj.transform.Find(tChar.GetName()).gameObject) as GameObject;
        tPack.name = "charInfo";
        tPack.transform.parent = m_pResultBg.transform;

        // A scale of (-120, 120, 120) enlarges the model and mirrors it on x. Auto play is turned
        // off so only the walk animation runs.
        tPack.transform.localScale = new Vector3(-1f, 1f, 1f) * 120f;
        tPack.transform.localPosition = new Vector3(0f, -114f, 0f);
        tPack.GetComponent<BoneAnimation>().playAutomatically = false;

        tPack.GetComponent<BoneAnimation>().Play(tChar.GetName() + "_walk");

        SoundManager.Instance.PlayShot("snd_gacha_result");

        // Quest progress is rechecked with the updated ownership counts after each pick.
        QuestTable.GetInst().QuestCheckHiddenCharCnt(CharManager.GetInst().GetCharacterCountOwn(2));
        QuestTable.GetInst().QuestCheckCharCnt(CharManager.GetInst().GetCharacterList().Count);
    }

    void WebRequestCharMount(int iCharId)
    {
        Dictionary<string, object> tSend = new Dictionary<string, object>();

        tSend.Add("csvId", iCharId);

        string strAction = "character/mount";

        WServer.Instance.StartWebRequest(strAction, tSend, this.gameObject, true);
    }

    public void WebRequestCharMountComplete()
    {
        // Only after the mount completes is the pick made the current character locally; the scene
        // is then left the same way as with the back key.
        CharManager.GetInst().SetCurCharacter(m_iPickedCharId);

        OnBack();
    }

    public void WebRequestCharMountError(int failType)
    {
        // Only fail type 1 shows a message; other types leave the screen as it is, with the OK
        // button still visible for another try.
        if (failType == 1)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_CHARACTER_INFO"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    void WebRequestCharGacha(bool isAdChance)
    {
        Dictionary<string, object> tSend = new Dictionary<string, object>();

        string strAction = "character/gacha";

        // Stored so the completion handler knows this pick was not paid with gold.
        m_isAdGacha = isAdChance;

        tSend.Add("isAdChance", isAdChance);

        WServer.Instance.StartWebRequest(strAction, tSend, this.gameObject, true);
    }

    public void WebRequestCharGachaComplete()
    {
        // The picked id and the new flag must be read before starting the reveal, which uses both.
        m_iPickedCharId = CharManager.GetInst().GetCharGachaId();
        m_isNewGacha = CharManager.GetInst().GetIsNewGacha();

        StartCoroutine(PickEffectShow());

        // Gold and league labels in the top bar are refreshed only for a gold-paid pick; ad and
        // ticket picks skip this.
        if (!m_isAdGacha && !m_isFreeGacha)
        {
            GameObject.Find("/UI Root/Panel1/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChangeGold();
            GameObject.Find("/UI Root/Panel1/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().RefreshGoldLeaguePoint();
        }

        // Logs the gold remaining after the pick as a Unity Analytics custom event.
        UnityEngine.Analytics.Analytics.CustomEvent("PickCharacter",
           new Dictionary<string, object>
                  {
                    { "gold", PlayerManager.GetInst().GetGold() }
                  });

    }

    public void WebRequestCharGachaError(int failType)
    {
        // Restores back navigation and the pick button, while the result panel, OK and share
        // buttons stay hidden from the click handler. Fail types 1 and 2 get a message; any other
        // type gets none.
        BackBtnEnable(true);
        ActivePickBtn();

        if (failType == 1)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_GACHA_INFO"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 2)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("FREE_GACHA_ERROR"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    void BackBtnEnable(bool bEnable)
    {
        // Found by name on each call; disabling the collider stops the back button from taking
        // clicks without hiding it.
        GameObject.Find("BackBtn").GetComponent<BoxCollider>().enabled = bEnable;
    }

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

    public void OpenLoadinPanel(string msg, bool isImage, bool refresh = false)
    {
        // Unlike the OK panel methods above, this does not activate the loading panel object
        // itself.
        m_pLoadingPanel.GetComponent<LoadingPanel>().OpenLoadingPanel(msg, isImage, refresh);
    }



}
