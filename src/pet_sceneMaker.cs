/*
 * Runs the pet draw screen. Start builds the dialog panels and the top bar, and lays out a
 * gold-or-ticket draw button and a pet-point button. Every draw follows the same path:
 * PetBtnsEnable hides the buttons, a request goes to WServer, and the Complete or Error method
 * named after that request carries on from the answer. On success, PickEffectShow reveals the pet
 * over about four seconds, then hands off to ShowPetInfo for a new pet or ShowSamePetInfo for a
 * duplicate. Both end in ShowPetBuyBtn, which restores the buttons. Shared flags (m_isPetGacha,
 * m_isPetGet, m_isPetPointGacha, m_isAdGacha, m_isFreeGacha) pass the kind of draw and its
 * progress from the request to the reveal and to BackBtn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine.Analytics;

/// <summary>
/// Most GameObject and component fields are scene references set in the Inspector. The three dialog
/// panel fields are the exception: Start overwrites them with new instances loaded from Resources.
/// </summary>
public class pet_sceneMaker : MonoBehaviour {

	// Use this for initialization
	void Start () {

        // The panels come from Resources and are parented under the object named "UI Root". If
        // either is missing, Start fails at these lines before any button is set up.
        m_pOkPanel = Instantiate(Resources.Load("UI/OkPanel") as GameObject) as GameObject;
        m_pOkCancelPanel = Instantiate(Resources.Load("UI/OkCancelPanel") as GameObject) as GameObject;
        m_pOkPanel.transform.parent = GameObject.Find("UI Root").transform;
        m_pOkCancelPanel.transform.parent = GameObject.Find("UI Root").transform;
        // Assigning transform.parent keeps the world scale, so the local scale is reset to 1 after
        // reparenting. Without this, each panel would pick up the inverse of UI Root's scale.
        m_pOkPanel.transform.localScale = new Vector3(1, 1, 1);
        m_pOkCancelPanel.transform.localScale = new Vector3(1, 1, 1);
        // The panels start hidden. OpenOkPanel and OpenOkCancelPanel show them, and Update checks
        // activeSelf on them to decide what Escape closes.
        m_pOkPanel.SetActive(false);
        m_pOkCancelPanel.SetActive(false);

        m_pLoadingPanel = Instantiate(Resources.Load("UI/LoadingPanel") as GameObject) as GameObject;
        m_pLoadingPanel.transform.parent = GameObject.Find("UI Root").transform;
        m_pLoadingPanel.transform.localScale = new Vector3(1, 1, 1);
        m_pLoadingPanel.SetActive(false);

        // Unity names this instance after the prefab plus "(Clone)". Update and PickEffectShow
        // find the top bar by the name "TopBar1(Clone)", so those lookups depend on this prefab's
        // name.
        GameObject _TopBar = Instantiate(m_pTopBar) as GameObject;
        _TopBar.transform.parent = GameObject.Find("Panel1").transform;
        _TopBar.transform.localScale = new Vector3(1, 1, 1);
        _TopBar.transform.localPosition = new Vector3(0, 0, 0);

        // ActivePickBtn sets the button labels and the point bar first. The first layout then
        // places the point button at y -90, above the pick button at -170. After a draw,
        // ShowPetBuyBtn moves both up to -10 and -90.
        ActivePickBtn();
        Vector3 pickBtnPosi = m_pPickBtn.transform.localPosition;
        Vector3 pointBtnPosi = m_pPetPointBtn.transform.localPosition;
        pickBtnPosi.y = -170;
        pointBtnPosi.y = -90;
        m_pPickBtn.transform.localPosition = pickBtnPosi;
        m_pPetPointBtn.transform.localPosition = pointBtnPosi;

        // Share and ad buttons appear only after a result. ShowPetBuyBtn shows the ad button for a
        // duplicate only when m_isAdChance is true, which is cleared here.
        m_pShareBtn.SetActive(false);
        m_pAdColonyBtn.SetActive(false);
        m_isAdChance = false;
        m_isPetGacha = false;
        m_isPetGet = false;

        // An AdMob ad is requested on entry. BackBtn calls ShowAdMob with the PetGet state once a
        // pet has been received.
        AdvertisementManager.Instance.RequestAdMob();

        // The point draw panel opens straight away when PetManager asks for it. BackBtn clears
        // m_isDirectPetPoint, so the next visit starts on the normal view.
        if (PetManager.GetInst().m_isDirectPetPoint)
        {
            OpenPetPointGachaPanel();
        }
	}

    /// <summary>
    /// Child i of PetPointGachaBtns is paired with GetPetPointInfo()[i], so the info list must have
    /// at least as many entries as there are buttons, in the same order. A button whose cost the
    /// player can pay is drawn white and enabled; any other is drawn at 0.2 gray and disabled.
    /// Example: 250 points against costs 100, 200, 300, 500 enables the first two buttons and dims
    /// the last two.
    /// </summary>
    public void OpenPetPointGachaPanel()
    {
        for (int i = 0 ; i < m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").childCount ; i++)
        {
            if (PlayerManager.GetInst().m_iPetPoint >= PetManager.GetInst().GetPetPointInfo()[i].m_iPetPoint)
            {
                m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).Find("Background").GetComponent<UISprite>().color = new Color(1, 1, 1);
                m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).Find("Label1").GetComponent<UILabel>().color = new Color(1, 1, 1);
                m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).Find("Label2").GetComponent<UILabel>().color = new Color(1, 1, 1);
                m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).Find("PetPoint").GetComponent<UILabel>().color = new Color(1, 1, 1);
                for (int k = 0 ; k < m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).Find("Grades").childCount ; k++)
                {
                    m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).Find("Grades").GetChild(k).GetComponent<UISprite>().color = new Color(1, 1, 1);
                }
                // defaultColor is set as well as the sprite and label colors, so the button's own
                // state tint returns to this color and not to the one it had before.
                m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).GetComponent<UIButton>().defaultColor = new Color(1, 1, 1);
                m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).GetComponent<UIButton>().enabled = true;
            }
            else
            {
                m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).Find("Background").GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
                m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).Find("Label1").GetComponent<UILabel>().color = new Color(0.2f, 0.2f, 0.2f);
                m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).Find("Label2").GetComponent<UILabel>().color = new Color(0.2f, 0.2f, 0.2f);
                m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).Find("PetPoint").GetComponent<UILabel>().color = new Color(0.2f, 0.2f, 0.2f);
                for (int k = 0 ; k < m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).Find("Grades").childCount ; k++)
                {
                    m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).Find("Grades").GetChild(k).GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
                }
                m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).GetComponent<UIButton>().defaultColor = new Color(0.2f, 0.2f, 0.2f);
                m_pPetPointGachaPanel.transform.Find("PetPointGachaBtns").GetChild(i).GetComponent<UIButton>().enabled = false;
            }
        }

        // float.Parse makes the division a float division, so 150 points with a maximum of 300
        // gives a bar value of 0.5 instead of an integer 0.
        if (PlayerManager.GetInst().m_iPetPoint != 0)
        {
            m_pPetPointGachaPanel.transform.Find("PetPointBar").GetComponent<UIProgressBar>().value = PlayerManager.GetInst().m_iPetPoint / float.Parse(ConstManager.GetInst().GetConstValue("MAX_PET_POINT"));
        }
        else
        {
            m_pPetPointGachaPanel.transform.Find("PetPointBar").GetComponent<UIProgressBar>().value = 0;
        }

        // Below the maximum the label reads points over maximum, for example "150/300". At or
        // above the maximum it reads "MAX".
        if (PlayerManager.GetInst().m_iPetPoint < int.Parse(ConstManager.GetInst().GetConstValue("MAX_PET_POINT")))
        {
            m_pPetPointGachaPanel.transform.Find("PetPointBar").Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().m_iPetPoint + "/" + ConstManager.GetInst().GetConstValue("MAX_PET_POINT");
        }
        else
        {
            m_pPetPointGachaPanel.transform.Find("PetPointBar").Find("Label").GetComponent<UILabel>().text = "MAX";
        }

        // The panel is shown only after every button and the bar have been refreshed for the
        // current point total.
        m_pPetPointGachaPanel.SetActive(true);
    }

    public void ClosePetPointGachaPanel()
    {
        m_pPetPointGachaPanel.SetActive(false);
    }

    /// <summary>
    /// Hides the draw, point, share and ad buttons before a request. They come back through
    /// ShowPetBuyBtn, or the draw error handlers. Once a pet has been received, the previous result
    /// card, pet info, OK button and background effect are cleared as well.
    /// </summary>
    public void PetBtnsEnable()
    {
        if (m_pBlackBack.activeSelf)
        {
            m_pBlackBack.SetActive(false);
        }

        if (m_isPetGet)
        {
            if (m_pPickBackgroundEffect.gameObject.activeSelf)
            {
                m_pPickBackgroundEffect.Rewind();
                m_pPickBackgroundEffect.gameObject.SetActive(false);
            }
            m_pPetResult.SetActive(false);
            m_pPickBtn.SetActive(false);
            m_pPetPointBtn.SetActive(false);
            m_pShareBtn.SetActive(false);
            m_pOkBtn.SetActive(false);
            m_pPetInfo.SetActive(false);
            m_pAdColonyBtn.SetActive(false);
        }
        else
        {
            m_pPickBtn.SetActive(false);
            m_pPetPointBtn.SetActive(false);
            m_pShareBtn.SetActive(false);
            m_pAdColonyBtn.SetActive(false);
        }
    }

    /// <summary>
    /// The four grade handlers differ only in the info index (0 to 3) and the group id sent to the
    /// server, which is always that index plus one. Here the D grade uses index 0 and group 1. The
    /// panel closes and the buttons are hidden before the cost check.
    /// </summary>
    public void PetPointDGradeGachaBtn()
    {
        ClosePetPointGachaPanel();
        PetBtnsEnable();

        if (PlayerManager.GetInst().m_iPetPoint < PetManager.GetInst().GetPetPointInfo()[0].m_iPetPoint)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("LACK_PET_POINT"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else
        {
            WebRequestPetPointGacha(1);
        }
    }

    /// <summary>
    /// Same flow as the D grade handler, using point info index 1 and group 2.
    /// </summary>
    public void PetPointCGradeGachaBtn()
    {
        ClosePetPointGachaPanel();
        PetBtnsEnable();

        if (PlayerManager.GetInst().m_iPetPoint < PetManager.GetInst().GetPetPointInfo()[1].m_iPetPoint)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("LACK_PET_POINT"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else
        {
            WebRequestPetPointGacha(2);
        }
    }

    /// <summary>
    /// Same flow as the D grade handler, using point info index 2 and group 3.
    /// </summary>
    public void PetPointBGradeGachaBtn()
    {
        ClosePetPointGachaPanel();
        PetBtnsEnable();

        if (PlayerManager.GetInst().m_iPetPoint < PetManager.GetInst().GetPetPointInfo()[2].m_iPetPoint)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("LACK_PET_POINT"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else
        {
            WebRequestPetPointGacha(3);
        }
    }

    /// <summary>
    /// Same flow as the D grade handler, using point info index 3 and group 4.
    /// </summary>
    public void PetPointAGradeGachaBtn()
    {
        ClosePetPointGachaPanel();
        PetBtnsEnable();

        if (PlayerManager.GetInst().m_iPetPoint < PetManager.GetInst().GetPetPointInfo()[3].m_iPetPoint)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("LACK_PET_POINT"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else
        {
            WebRequestPetPointGacha(4);
        }
    }

    /// <summary>
    /// Shows both buttons and relabels the pick button. With any tickets left, it shows the ticket
    /// text and a count such as "X 3", and sets m_isFreeGacha. Later, PickEffectShow reads that
    /// flag and skips the gold refresh for a ticket draw.
    /// </summary>
    public void ActivePickBtn()
    {
        m_pPickBtn.SetActive(true);
        m_pPetPointBtn.SetActive(true);

        if (PlayerManager.GetInst().m_iPetGachaTicketCnt != 0)
        {
            m_pPickBtn.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ADCOLONY_PET");
            m_pPickBtn.transform.Find("Count").gameObject.SetActive(true);
            m_pPickBtn.transform.Find("Count").GetComponent<UILabel>().text = "X " + PlayerManager.GetInst().m_iPetGachaTicketCnt;
            m_isFreeGacha = true;
        }
        else
        {
            m_pPickBtn.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PET_SEARCH");
            m_pPickBtn.transform.Find("Count").gameObject.SetActive(false);
            m_isFreeGacha = false;
        }

        // Same bar and label rule as in OpenPetPointGachaPanel, here applied to the point button's
        // own bar.
        if (PlayerManager.GetInst().m_iPetPoint != 0)
        {
            m_pPetPointBtn.transform.Find("PetPointBar").GetComponent<UIProgressBar>().value = PlayerManager.GetInst().m_iPetPoint / float.Parse(ConstManager.GetInst().GetConstValue("MAX_PET_POINT"));
        }
        else
        {
            m_pPetPointBtn.transform.Find("PetPointBar").GetComponent<UIProgressBar>().value = 0;
        }

        if (PlayerManager.GetInst().m_iPetPoint < int.Parse(ConstManager.GetInst().GetConstValue("MAX_PET_POINT")))
        {
            m_pPetPointBtn.transform.Find("PetPointBar").Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().m_iPetPoint + "/" + ConstManager.GetInst().GetConstValue("MAX_PET_POINT");
        }
        else
        {
            m_pPetPointBtn.transform.Find("PetPointBar").Find("Label").GetComponent<UILabel>().text = "MAX";
        }
    }

	/// <summary>
	/// Each Escape press closes only the topmost layer, in this order: OK panel, OK/Cancel panel,
	/// point draw panel, the top bar's message board. If none is open, it calls BackBtn, which does
	/// nothing while a draw is in progress.
	/// </summary>
	void Update () {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (m_pOkPanel.activeSelf)
            {
                // On the OK panel, Escape acts as OK. On the OK/Cancel panel, it acts as Cancel.
                m_pOkPanel.GetComponent<OkPanel>().OkBtn();
            }
            else if (m_pOkCancelPanel.activeSelf)
            {
                m_pOkCancelPanel.GetComponent<OkCancelPanel>().CancelBtn();
            }
            else if (m_pPetPointGachaPanel.activeSelf)
            {
                ClosePetPointGachaPanel();
            }
            else if (GameObject.Find("TopBar1(Clone)").transform.Find("AllMessageBoardPanel").gameObject.activeSelf)
            {
                GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().AllMessageBoardCloseBtn();
            }
            else
            {
                BackBtn();
            }
        }
	}

    public void ScreenShot()
    {
        // The coroutine runs on this component, so Unity stops it if this object is destroyed, for
        // example by a scene change.
        StartCoroutine(SubUtil.TakeScreenShot());
    }

    public void ShowAdColony()
    {
        // Plays an ad with the FreePetGacha state. ShowPetBuyBtn decides when the button that
        // calls this is visible.
        AdvertisementManager.Instance.PlayAd(AdvertisementManager.State.FreePetGacha);
    }

    public void OkPanelOk()
    {
        // Hides the OK panel only if it is open, so a call with the panel already hidden changes
        // nothing.
        if (m_pOkPanel.activeSelf)
        {
            m_pOkPanel.SetActive(false);
        }
    }

    public void PetGoldGachaBtn()
    {
        // With no tickets, a gold draw needs at least PET_GACHA_GOLD gold. Otherwise it opens the
        // LACKGOLD OK/Cancel dialog; for example, 900 gold against a cost of 1000 opens the
        // dialog. With tickets, the draw goes ahead without a gold check. Both paths send
        // isAdChance as false.
        if (PlayerManager.GetInst().m_iPetGachaTicketCnt == 0)
        {
            if (PlayerManager.GetInst().GetGold() >= int.Parse(ConstManager.GetInst().GetConstValue("PET_GACHA_GOLD")))
            {
                PetGachaBtn(false);
            }
            else
            {
                OpenOkCancelPanel(LanguageManager.GetInst().GetText("LACK_GOLDGOSHOP"), OkCancelPanel.OKCANCELPANELSTATE.LACKGOLD);
            }
        }
        else
        {
            PetGachaBtn(false);
        }
    }

    public void PetFreeGachaBtn()
    {
        // Sends isAdChance as true. PickEffectShow then sees m_isAdGacha and leaves the top bar's
        // gold untouched.
        PetGachaBtn(true);
    }
    
    public void PetGachaBtn(bool isFree)
    {
        PetBtnsEnable();
        WebRequestPetGacha(isFree);
    }

    public void OkBtn()
    {
        // Goes through BackBtn, so the OK button has no effect until the reveal has finished.
        BackBtn();
    }

    // 펫 장착 웹리퀘 //

    private void WebRequestPetMount()
    {
        // Mounts the pet from the last draw, sending its id as csvId to "pet/mount".
        Dictionary<string, object> packet = new Dictionary<string, object>();
        packet.Add("csvId", PetManager.GetInst().m_iGachaPetId);

        string path = "pet/mount";

        WServer.Instance.StartWebRequest(path, packet, this.gameObject, true);
    }

    public void WebRequestPetMountComplete()
    {
        // A successful mount leaves the screen by the same path as the back button.
        BackBtn();
    }

    public void WebRequestPetMountError(int failType)
    {
        // Only failType 1 shows a message. Any other value leaves the screen as it is, with no
        // dialog.
        if (failType == 1)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_PETINFO"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    // 펫 뽑기 웹리퀘 //

    private void WebRequestPetGacha(bool isAdChance)
    {
        // Blocks BackBtn until ShowPetBuyBtn or an error handler runs. A false m_isPetPointGacha
        // lets a duplicate show its point reward and lets a gold draw refresh the top bar.
        m_isPetGacha = true;
        m_isPetPointGacha = false;

        Dictionary<string, object> packet = new Dictionary<string, object>();
        string path = "pet/gacha";
        // Records whether this draw was ad-backed, so PickEffectShow can skip the gold refresh
        // once the answer arrives.
        m_isAdGacha = isAdChance;
        packet.Add("isAdChance", isAdChance);

        WServer.Instance.StartWebRequest(path, packet, this.gameObject, true); 
    }

    // 펫 포인트 뽑기 웹리퀘 //

    private void WebRequestPetPointGacha(int groudId)
    {
        // m_isAdGacha is not touched here and keeps its value from the last gold or ad draw.
        // PickEffectShow still skips the gold refresh for a point draw, because it checks
        // m_isPetPointGacha.
        m_isPetGacha = true;
        m_isPetPointGacha = true;

        Dictionary<string, object> packet = new Dictionary<string, object>();
        string path = "pet/gachaGradeGachaGroup";
        // The group id is 1 to 4, one more than the point info index checked by the grade handler.
        packet.Add("id", groudId);

        WServer.Instance.StartWebRequest(path, packet, this.gameObject, true);
    }

    public void WebRequestPetGachaComplete()
    {
        // m_isPetGet makes the next PetBtnsEnable clear the previous result, and makes BackBtn
        // show the PetGet ad. m_isPetGacha stays true until the reveal reaches ShowPetBuyBtn.
        m_isPetGet = true;
        StartCoroutine(PickEffectShow());
    }

    public void WebRequestPetGachaError(int failType)
    {
        // Unblocks BackBtn and brings the buttons back before the message, so the screen is usable
        // once the dialog closes. failType 1 and 2 each have their own text; any other value shows
        // nothing.
        m_isPetGacha = false;
        ActivePickBtn();
        if (failType == 1)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_PETINFO"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 2)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("FREE_GACHA_ERROR"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    public void WebRequestPetPointGachaError(int failType)
    {
        // Same recovery as WebRequestPetGachaError, with point draw texts: failType 1 means the
        // draw failed, and 2 means the group does not exist.
        m_isPetGacha = false;
        ActivePickBtn();
        if (failType == 1)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("PET_GACHA_FAIL"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 2)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("PET_POTIN_GACHA_NOT_EXIST_GROUP"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }

    /// <summary>
    /// Timeline of the reveal. At 0 seconds, the pick sound and animation start. At 3 seconds, a
    /// white flash plays, the animation stops, and the backdrop and result card appear. At 4
    /// seconds, the flash is hidden and the detail view opens. BackBtn stays blocked for this whole
    /// time.
    /// </summary>
    IEnumerator PickEffectShow()
    {
        SoundManager.Instance.PlayShot("snd_petpick");   
        m_pBlackBack.SetActive(false);
        // These labels may still be on from an earlier duplicate, since ShowSamePetInfo turns them
        // on, so they are hidden before each reveal.
        m_pPetResult.transform.Find("SamePetLabel").gameObject.SetActive(false);
        m_pPetResult.transform.Find("SamePetPlusPoint").gameObject.SetActive(false);
        m_pPickEffect.gameObject.SetActive(true);
        m_pPickEffect.Play();

        yield return new WaitForSeconds(3f);

        SoundManager.Instance.PlayShot("snd_gacha_result");
        m_pWhiteBg.SetActive(true);
        // Rewinding the tween before playing it forward makes the flash start from its first frame
        // on every draw, not just the first one.
        m_pWhiteBg.GetComponent<TweenAlpha>().ResetToBeginning();
        m_pWhiteBg.GetComponent<TweenAlpha>().PlayForward();
        m_pPickEffect.Rewind();
        m_pPickEffect.gameObject.SetActive(false);
        m_pBlackBack.SetActive(true);
        PetGachaResult(PetManager.GetInst().m_iGachaPetId);

        // Logs the gold left after the draw and the pet id as a string such as "petId:12".
        Analytics.CustomEvent("PickPet", new Dictionary<string, object> { { "gold", PlayerManager.GetInst().GetGold() }, { "petId", "petId:" + PetManager.GetInst().m_iGachaPetId } });
        // Only a paid gold draw refreshes the top bar's gold and league point. A draw that is
        // ad-backed, uses a ticket, or spends points skips the refresh. m_isFreeGacha reflects the
        // ticket count from the last time ActivePickBtn ran.
        if (!m_isAdGacha)
        {
            if (!m_isFreeGacha && !m_isPetPointGacha)
            {
                GameObject.Find("/UI Root/Panel1/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().RefreshGoldLeaguePoint();
                GameObject.Find("/UI Root/Panel1/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChangeGold();
            }
        }

        yield return new WaitForSeconds(1f);
        m_pWhiteBg.SetActive(false);
        // PetManager's m_isNewGacha chooses between the full info card for a new pet and the
        // duplicate notice on the result card.
        if (PetManager.GetInst().m_isNewGacha)
        {
            ShowPetInfo();
        }
        else
        {
            ShowSamePetInfo();
        }
    }

    // 이펙트 보여주기 //

    public void PetGachaResult(int petId)
    {
        // The card is built from PetManager's m_iGachaPetId. The sprite name is "pet_", then the
        // pet's name, then "_thumbnail". The label joins the pet's name text with the PETSHOW
        // text. The background effect then starts and keeps playing until ShowPetInfo or
        // PetBtnsEnable rewinds it.
        m_pPetResult.SetActive(true);
        m_pPetResult.transform.Find("PetImage").GetComponent<UISprite>().spriteName = "pet_" + PetManager.GetInst().GetPetInfo(PetManager.GetInst().m_iGachaPetId).GetName() + "_thumbnail";
        m_pPetResult.transform.Find("PetLabel").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PETNAME_" + PetManager.GetInst().m_iGachaPetId) + LanguageManager.GetInst().GetText("PETSHOW");

        m_pPickBackgroundEffect.gameObject.SetActive(true);
        m_pPickBackgroundEffect.Play();
    }

    // 신규 펫 //

    public void ShowPetInfo()
    {
        // A new pet swaps the result card and its background effect for the info card.
        m_pPickBackgroundEffect.Rewind();
        m_pPickBackgroundEffect.gameObject.SetActive(false);
        if (m_pPetResult.activeSelf)
        {
            m_pPetResult.SetActive(false);
        }
        
        m_pPetInfo.SetActive(true);
        
        GameObject petImage = m_pPetInfo.transform.Find("PetImage").gameObject;
        GameObject petName = m_pPetInfo.transform.Find("PetName").gameObject;
        GameObject petInfo = m_pPetInfo.transform.Find("PetInfoLabelScrollView/Scroll View/PetInfo").gameObject;
        GameObject petLevel = m_pPetInfo.transform.Find("PetLevel").gameObject;
        GameObject petBestCharInfo = m_pPetInfo.transform.Find("PetBestCharacterInfo").gameObject;
        GameObject petSkillInfo = m_pPetInfo.transform.Find("PetSkillInfo").gameObject;
        GameObject petGrade = m_pPetInfo.transform.Find("PetGrade").gameObject;

        petImage.GetComponent<UISprite>().spriteName = "pet_" + PetManager.GetInst().GetPetInfo(PetManager.GetInst().m_iGachaPetId).GetName() + "_thumbnail";
        petName.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PETNAME_" + PetManager.GetInst().m_iGachaPetId);
        petInfo.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PETVOICE_" + PetManager.GetInst().m_iGachaPetId);
        // A new pet always starts at level 1, so the level is written as a fixed "1". The grade
        // sprite is "pet_grade_" followed by the grade.
        petLevel.GetComponent<UILabel>().text = "1";
        petGrade.GetComponent<UISprite>().spriteName = "pet_grade_" + PetManager.GetInst().GetPetInfo(PetManager.GetInst().m_iGachaPetId).GetGrade();
        // When the description label has a BoxCollider, its size is set to the label's current
        // width and height, so the collider matches the length of this pet's text.
        BoxCollider bc = petInfo.GetComponent<BoxCollider>();
        if(bc != null)
            bc.size = new Vector3(petInfo.GetComponent<UILabel>().width, petInfo.GetComponent<UILabel>().height, 1);

        // After a reset, a label taller than the visible panel is moved up by half the overflow.
        // Example: a label 300 high in a view 200 high moves by -50.
        m_pPetTextScroll.ResetPosition();
        if (petInfo.GetComponent<UILabel>().height > m_pPetTextScroll.GetComponent<UIPanel>().GetViewSize().y)
        {
            m_pPetTextScroll.MoveAbsolute(new Vector3(0, -(petInfo.GetComponent<UILabel>().height - m_pPetTextScroll.GetComponent<UIPanel>().GetViewSize().y) / 2, 0));
        }

        // A best character id of 0 means no bonus line. Otherwise the line joins the character's
        // name, the PETBESTCHAR text and a rate, for example " +10%".
        if (PetManager.GetInst().GetPetInfo(PetManager.GetInst().m_iGachaPetId).GetBestCharacterCsvId() == 0)
        {
            petBestCharInfo.GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            petBestCharInfo.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("CHARNAME_" + PetManager.GetInst().GetPetInfo(PetManager.GetInst().m_iGachaPetId).GetBestCharacterCsvId().ToString()) + LanguageManager.GetInst().GetText("PETBESTCHAR") + " +" + PetManager.GetInst().GetPetInfo(PetManager.GetInst().m_iGachaPetId).GetBestCharacterPlusSkillRate().ToString() + "%";
        }

        Pet pet = PetManager.GetInst().GetPetInfo(PetManager.GetInst().m_iGachaPetId);
        // The skill id picks the text key, and the skill's value, condition count and action count
        // fill its placeholders. A second line gives the skill rate that PetManager computes for
        // level 1.
        petSkillInfo.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_" + pet.GetSkill().GetId() + "_EXPLAIN", pet.GetSkill().GetValue().ToString(), pet.GetSkill().GetConditionCheckCount().ToString(), pet.GetSkill().GetActionCount().ToString()) + "\n" + LanguageManager.GetInst().GetText("SKILL_RATE", PetManager.GetInst().GetPetSkillRate(pet.GetSkillUpRateType(), 1).ToString());

        // ShowPetBuyBtn clears m_isPetGacha, so leaving the screen is allowed again only from this
        // point.
        ShowPetBuyBtn();
    }

    // 중복 펫 //

    public void ShowSamePetInfo() 
    {
        // A duplicate keeps the result card and its background effect on screen. Its two extra
        // labels are filled and shown on top of the card.
        GameObject samePetLabel = m_pPetResult.transform.Find("SamePetLabel").gameObject;
        GameObject samePetPlusPoint = m_pPetResult.transform.Find("SamePetPlusPoint").gameObject;
        samePetLabel.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PETALREADYHAVE");
        // The point total is read after the server answer. At or above MAX_PET_POINT the label
        // says the maximum is reached; below it, the label shows the reward for the pet's grade,
        // for example "+5".
        if (PlayerManager.GetInst().m_iPetPoint >= int.Parse(ConstManager.GetInst().GetConstValue("MAX_PET_POINT")))
        {
            samePetPlusPoint.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PET_POINT_MAX");
        }
        else
        {
            samePetPlusPoint.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PET_POINT") + " +" + PetManager.GetInst().GetPetGradeReward(PetManager.GetInst().GetPetInfo(PetManager.GetInst().m_iGachaPetId).GetGrade()).ToString();
        }


        // A duplicate from a point draw shows only the "already have" label. Any other draw also
        // shows the point reward.
        if (m_isPetPointGacha)
        {
            samePetLabel.SetActive(true);
            samePetPlusPoint.SetActive(false);
        }
        else
        {
            samePetLabel.SetActive(true);
            samePetPlusPoint.SetActive(true);
        }
        ShowPetBuyBtn();
    }

    public void ShowPetBuyBtn()
    {
        // Clearing the flag first unblocks BackBtn, Escape and the OK button for every branch that
        // follows.
        m_isPetGacha = false;
        if (PetManager.GetInst().m_isNewGacha)
        {
            m_pShareBtn.SetActive(true);
            m_pAdColonyBtn.SetActive(false);
            // With enough gold or with tickets, the layout is three rows: pick at -90, point at
            // -10, share at 70. Without either, the pick button is hidden and the point and share
            // buttons move down one row.
            if (PlayerManager.GetInst().GetGold() >= int.Parse(ConstManager.GetInst().GetConstValue("PET_GACHA_GOLD")))
            {
                ActivePickBtn();
                Vector3 pickBtnPosi = m_pPickBtn.transform.localPosition;
                Vector3 pointBtnPosi = m_pPetPointBtn.transform.localPosition;
                Vector3 shareBtnPosi = m_pShareBtn.transform.localPosition;
                pickBtnPosi.y = -90;
                pointBtnPosi.y = -10;
                shareBtnPosi.y = 70;
                m_pPickBtn.transform.localPosition = pickBtnPosi;
                m_pPetPointBtn.transform.localPosition = pointBtnPosi;
                m_pShareBtn.transform.localPosition = shareBtnPosi;
            }
            else if (PlayerManager.GetInst().m_iPetGachaTicketCnt != 0)
            {
                ActivePickBtn();
                Vector3 pickBtnPosi = m_pPickBtn.transform.localPosition;
                Vector3 petPointBtnPosi = m_pPetPointBtn.transform.localPosition;
                Vector3 shareBtnPosi = m_pShareBtn.transform.localPosition;
                pickBtnPosi.y = -90;
                petPointBtnPosi.y = -10;
                shareBtnPosi.y = 70;
                m_pPickBtn.transform.localPosition = pickBtnPosi;
                m_pPetPointBtn.transform.localPosition = petPointBtnPosi;
                m_pShareBtn.transform.localPosition = shareBtnPosi;
            }
            else
            {
                // ActivePickBtn is not called in this branch, so the point bar and label are
                // refreshed here using the same rule it applies.
                m_pPickBtn.SetActive(false);
                m_pPetPointBtn.SetActive(true);
                if (PlayerManager.GetInst().m_iPetPoint != 0)
                {
                    m_pPetPointBtn.transform.Find("PetPointBar").GetComponent<UIProgressBar>().value = PlayerManager.GetInst().m_iPetPoint / float.Parse(ConstManager.GetInst().GetConstValue("MAX_PET_POINT"));
                }
                else
                {
                    m_pPetPointBtn.transform.Find("PetPointBar").GetComponent<UIProgressBar>().value = 0;
                }

                if (PlayerManager.GetInst().m_iPetPoint < int.Parse(ConstManager.GetInst().GetConstValue("MAX_PET_POINT")))
                {
                    m_pPetPointBtn.transform.Find("PetPointBar").Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().m_iPetPoint + "/" + ConstManager.GetInst().GetConstValue("MAX_PET_POINT");
                }
                else
                {
                    m_pPetPointBtn.transform.Find("PetPointBar").Find("Label").GetComponent<UILabel>().text = "MAX";
                }

                Vector3 petPointBtnPosi = m_pPetPointBtn.transform.localPosition;
                Vector3 shareBtnPosi = m_pShareBtn.transform.localPosition;
                petPointBtnPosi.y = -90;
                shareBtnPosi.y = -10;
                m_pPetPointBtn.transform.localPosition = petPointBtnPosi;
                m_pShareBtn.transform.localPosition = shareBtnPosi;
            }
        }
        else
        {
            // 애드콜로니 버튼 관련짓기
            if (m_isAdChance)
            {
                if (AdvertisementManager.Instance.CheckAdsState())
                {
                    m_pAdColonyBtn.SetActive(true);
                }
                else
                {
                    m_pAdColonyBtn.SetActive(false);
                }
            }
            else
            {
                m_pAdColonyBtn.SetActive(false);
            }

           // A duplicate never offers sharing.
           m_pShareBtn.SetActive(false);

            // Same gold-or-ticket test as for a new pet, but only two rows: pick at -90, point at
            // -10.
            if (PlayerManager.GetInst().GetGold() >= int.Parse(ConstManager.GetInst().GetConstValue("PET_GACHA_GOLD")))
            {
                ActivePickBtn();
                Vector3 pickBtnPosi = m_pPickBtn.transform.localPosition;
                Vector3 petPointBtnPosi = m_pPetPointBtn.transform.localPosition;
                pickBtnPosi.y = -90;
                petPointBtnPosi.y = -10;
                m_pPickBtn.transform.localPosition = pickBtnPosi;
                m_pPetPointBtn.transform.localPosition = petPointBtnPosi;
            }
            else if (PlayerManager.GetInst().m_iPetGachaTicketCnt != 0)
            {
                ActivePickBtn();
                Vector3 pickBtnPosi = m_pPickBtn.transform.localPosition;
                Vector3 petPointBtnPosi = m_pPetPointBtn.transform.localPosition;
                pickBtnPosi.y = -90;
                petPointBtnPosi.y = -10;
                m_pPickBtn.transform.localPosition = pickBtnPosi;
                m_pPetPointBtn.transform.localPosition = petPointBtnPosi;
            }
            else
            {
                // With no gold or tickets, the point button is shown alone at -90, after its bar
                // is refreshed the same way as above.
                m_pPickBtn.SetActive(false);
                m_pPetPointBtn.SetActive(true);
                if (PlayerManager.GetInst().m_iPetPoint != 0)
                {
                    m_pPetPointBtn.transform.Find("PetPointBar").GetComponent<UIProgressBar>().value = PlayerManager.GetInst().m_iPetPoint / float.Parse(ConstManager.GetInst().GetConstValue("MAX_PET_POINT"));
                }
                else
                {
                    m_pPetPointBtn.transform.Find("PetPointBar").GetComponent<UIProgressBar>().value = 0;
                }

                if (PlayerManager.GetInst().m_iPetPoint < int.Parse(ConstManager.GetInst().GetConstValue("MAX_PET_POINT")))
                {
                    m_pPetPointBtn.transform.Find("PetPointBar").Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().m_iPetPoint + "/" + ConstManager.GetInst().GetConstValue("MAX_PET_POINT");
                }
                else
                {
                    m_pPetPointBtn.transform.Find("PetPointBar").Find("Label").GetComponent<UILabel>().text = "MAX";
                }

                Vector3 petPointBtnPosi = m_pPetPointBtn.transform.localPosition;
                petPointBtnPosi.y = -90;
                m_pPetPointBtn.transform.localPosition = petPointBtnPosi;
            }
        }

        // The OK button appears after every result, new or duplicate.
        m_pOkBtn.SetActive(true);

        // Passes the current size of the pet list to the quest check. For example, owning 5 pets
        // after this draw passes 5.
        QuestTable.GetInst().QuestCheckPetCnt(PetManager.GetInst().GetPetList().Count);
    }

    // 돌아가기 버튼 //

    public void BackBtn()
    {
        // Cleared even while a draw is in progress, so the point panel never opens by itself on a
        // later visit.
        PetManager.GetInst().m_isDirectPetPoint = false;

        // While m_isPetGacha is true this does nothing, which blocks leaving during a request and
        // the reveal.
        if (!m_isPetGacha)
        {
            // 광고 삭제
            if (!PlayerManager.GetInst().m_isShowAd)
            {
                if (m_isPetGet)
                {
                    AdvertisementManager.Instance.ShowAdMob(AdvertisementManager.State.PetGet);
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
    }

    // 펫 장착 버튼 //
    
    public void MountPet()
    {
        // Mounts whichever pet PetManager holds as the last draw result.
        WebRequestPetMount();
    }

    // 펫 리스트로 이동 버튼 //

    public void GoPetListScene()
    {
        // Unlike BackBtn, this does not check m_isPetGacha or clear m_isDirectPetPoint.
        AutoFade.LoadLevel("PetList", 0.3f, 0.3f, Color.black);
    }

    public void OpenOkPanel(string strText, OkPanel.OKPANELSTATE state)
    {
        // Activates the panel before passing the text and state to its OkPanel component.
        // OkPanelOk or Escape hide it again.
        m_pOkPanel.SetActive(true);
        m_pOkPanel.GetComponent<OkPanel>().OpenOkPanel(strText, state);
    }

    public void OpenOkCancelPanel(string strText, OkCancelPanel.OKCANCELPANELSTATE state)
    {
        // Same order as OpenOkPanel: activate first, then pass the text and state, here to the
        // OkCancelPanel component.
        m_pOkCancelPanel.SetActive(true);
        m_pOkCancelPanel.GetComponent<OkCancelPanel>().OpenOkCancelPanel(strText, state);
    }

    public void OpenLoadinPanel(string msg, bool isImage, bool refresh = false)
    {
        // Calls LoadingPanel without activating m_pLoadingPanel, which Start left inactive.
        m_pLoadingPanel.GetComponent<LoadingPanel>().OpenLoadingPanel(msg, isImage, refresh);
    }

	public GameObject m_pPetInfo;                    // 펫 정보 //
    public GameObject m_pBlackBack;
    /// <summary>
    /// SmoothMoves animation. PickEffectShow plays it for the first three seconds, then rewinds and
    /// hides it.
    /// </summary>
    public BoneAnimation m_pPickEffect;              // 애니매이션 //
    public GameObject m_pWhiteBg;
    public UILabel m_pGold;
    public UILabel m_pLeaguePoint;
    public GameObject m_pPetResult;                  // 뽑기 결과 //
    /// <summary>
    /// Holds the PetPointGachaBtns children, matched by index to PetManager's point info, and a
    /// PetPointBar with a Label child.
    /// </summary>
    public GameObject m_pPetPointGachaPanel;
    
    public GameObject m_pPickBtn;                    // 뽑기 버튼 // 
    public GameObject m_pOkBtn;                      // 확인 버튼 //
    public GameObject m_pPetPointBtn;
    /// <summary>
    /// Public, but Start replaces whatever was assigned with a new instance from Resources.
    /// </summary>
    public GameObject m_pOkPanel;
    public GameObject m_pOkCancelPanel;
    public GameObject m_pLoadingPanel;
    /// <summary>
    /// Prefab instantiated once in Start under Panel1. Its clone is later found by name.
    /// </summary>
    public GameObject m_pTopBar;
    /// <summary>
    /// Set true when a draw request goes out and cleared in ShowPetBuyBtn or when the request
    /// fails. While it is true BackBtn does nothing, so neither Escape nor the OK button can leave
    /// the screen mid-reveal.
    /// </summary>
    private bool m_isPetGacha;
    /// <summary>
    /// Plays behind the result card from PetGachaResult until ShowPetInfo or PetBtnsEnable rewinds
    /// and hides it.
    /// </summary>
    public BoneAnimation m_pPickBackgroundEffect;
    /// <summary>
    /// Scroll view holding the pet description. ShowPetInfo resets it and may shift it for long
    /// text.
    /// </summary>
    public UIScrollView m_pPetTextScroll;
    public GameObject m_pShareBtn;
    public GameObject m_pAdColonyBtn;
    /// <summary>
    /// Read only by ShowPetBuyBtn, for a duplicate result, to decide whether the ad button may
    /// appear.
    /// </summary>
    public bool m_isAdChance;
    /// <summary>
    /// Set from the isAdChance value of the last gold or ad draw. A point draw leaves it unchanged.
    /// </summary>
    public bool m_isAdGacha;
    /// <summary>
    /// Set by ActivePickBtn whenever the player has tickets. PickEffectShow reads it to skip the
    /// gold refresh.
    /// </summary>
    public bool m_isFreeGacha;
    public GameObject m_pAdmobLoadinPanel;
    /// <summary>
    /// False until a draw succeeds on this visit. Once set, it stays true until the scene is left.
    /// </summary>
    private bool m_isPetGet;
    /// <summary>
    /// Set by the point draw request and cleared by the gold or ad draw request. ShowSamePetInfo
    /// and PickEffectShow read it.
    /// </summary>
    private bool m_isPetPointGacha;
}
