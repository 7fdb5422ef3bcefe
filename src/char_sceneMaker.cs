/*
 * Runs the character screen: Start creates the popup panels and top bar, then opens one of three
 * tabs (ordinary characters, league characters, or the collection/skill tab). The tabs share the
 * widgets under m_pCurCharInfo, m_pCharacterPanel and m_pCollectionPanel, and draw them from
 * CharManager, SkillManager, CollectionManager and PlayerManager state. Button handlers store the
 * chosen character, collection and slot in fields, then either redraw or send a WServer request.
 * The public *Complete and *Error methods re-read manager state, redraw the affected widgets and
 * turn numeric failure codes into localized OK messages. Skill equipping is a small state machine:
 * m_isSkillEquipState decides whether a slot button equips a skill or only shows that slot's info.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;

public class char_sceneMaker : MonoBehaviour {
    /// <summary>
    /// Public, but Start overwrites it with a fresh instance of the "UI/OkPanel" resource, so any
    /// value set in the inspector is replaced.
    /// </summary>
    public GameObject m_pOkPanel;
    /// <summary>
    /// Also replaced in Start. Update cancels it on Escape, and the lack-of-gold and character-buy
    /// prompts open it.
    /// </summary>
    public GameObject m_pOkCancelPanel;
    /// <summary>
    /// Created in Start from "UI/LoadingPanel" and left inactive; OpenLoadinPanel forwards to its
    /// LoadingPanel component.
    /// </summary>
    public GameObject m_pLoadingPanel;

    /// <summary>
    /// Holds the char_scrollView list. InitContent(1) fills it with the normal/hidden list and
    /// InitContent(2) with the league list.
    /// </summary>
    public GameObject m_pCharScrollView;
    /// <summary>
    /// Holds the char_collectionScrollView list for the collection tab. It is rebuilt after a
    /// collection reward is claimed.
    /// </summary>
    public GameObject m_pCollectionScrollView;
    /// <summary>
    /// Root of the selected-character detail widget. Its children (CharImg, CharName, CharVoice,
    /// CharMountBtn, SkillInfo, EmptySlot, SlotAdd, SkillSlot) are looked up by name on every
    /// refresh.
    /// </summary>
    public GameObject m_pCurCharInfo;

    /// <summary>
    /// Character tab root. SoulGemBtn and the tab buttons toggle it against m_pCollectionPanel so
    /// that only one is active at a time.
    /// </summary>
    public GameObject m_pCharacterPanel;
    /// <summary>
    /// Collection tab root. Its CurCharInfo child shows the mounted character's slots and hosts the
    /// SkillEquip popup.
    /// </summary>
    public GameObject m_pCollectionPanel;
    /// <summary>
    /// Reward popup that OpenGoldBox fills and GoldBoxCheckOK animates and then closes.
    /// </summary>
    public GameObject m_pGoldBoxPanel;
    /// <summary>
    /// Written only by RefreshCurCharInfo. MountChar, the buy methods and the buy-complete handler
    /// read it, so a character must be shown before it can be bought or mounted.
    /// </summary>
    private int m_iSelectCharId;

    /// <summary>
    /// While true, the three MyCharSkill slot buttons go to SkillEquip instead of MySkillSlotCheck.
    /// OpenSkillEquip and the filled-slot path of SkillEquip set it; CloseSkillEquip and
    /// SkillEquipCancel clear it.
    /// </summary>
    private bool m_isSkillEquipState = false;               //현재 스킬이 장착 상태인가?
    /// <summary>
    /// Read back by WebRequestCollectionGetComplete to decide what the claimed reward was. Every
    /// request path therefore sets it before calling WebRequestCollectionGet.
    /// </summary>
    private int m_iSelectCollectionId = 0;                  //스킬 장착에서 사용하는 업적아이디
    /// <summary>
    /// Zero-based slot index. It is sent to the server as index + 1, and EquipSkill uses it
    /// unchanged when the claim succeeds.
    /// </summary>
    public int m_iSelectSkillSlotNum = 0;                   //스킬 장찹에서 사용하는 슬롯번호


    /// <summary>
    /// Prefab for the top bar. Unity names the instance "&lt;prefab name&gt;(Clone)", and later
    /// lookups search for "TopBar1(Clone)", so this prefab has to be named TopBar1.
    /// </summary>
    public GameObject m_pTopBar;
    private long m_iTransactionId = 0;
    private string m_iReceipt = null;
    /// <summary>
    /// Two-press toggle for the gold box: false means the next OK press plays the opening
    /// animation, true means it resets and hides the panel.
    /// </summary>
    private bool m_isRewardGoldAniEnd;
    /// <summary>
    /// Set after a buy completes: true when the selected character is owned once the refresh is
    /// done. It picks which in-app product id gets its pending purchase confirmed.
    /// </summary>
    public bool m_isCharBuy = false;

    private List<long> m_kItemSequence = new List<long>();
    private List<string> m_kGoogleProductList = new List<string>();
    // Use this for initialization
    void Start() {
        // Resources.Load returns an Object; the "as GameObject" cast gives null if the asset is
        // missing, and the parenting below would then throw.
        m_pOkPanel = Instantiate(Resources.Load("UI/OkPanel")) as GameObject;
        m_pOkCancelPanel = Instantiate(Resources.Load("UI/OkCancelPanel")) as GameObject;

        // Assigning transform.parent keeps the world transform, which can change localScale. The
        // scale is therefore reset to 1 afterwards so the panels render at UI Root scale.
        m_pOkPanel.transform.parent = GameObject.Find("UI Root").transform;
        m_pOkCancelPanel.transform.parent = GameObject.Find("UI Root").transform;

        m_pOkPanel.transform.localScale = new Vector3(1, 1, 1);
        m_pOkCancelPanel.transform.localScale = new Vector3(1, 1, 1);
        // Both popups start hidden; OpenOkPanel and OpenOkCancelPanel activate them on demand.
        m_pOkPanel.SetActive(false);
        m_pOkCancelPanel.SetActive(false);

        m_pLoadingPanel = Instantiate(Resources.Load("UI/LoadingPanel")) as GameObject;
        m_pLoadingPanel.transform.parent = GameObject.Find("UI Root").transform;
        m_pLoadingPanel.transform.localScale = new Vector3(1, 1, 1);
        m_pLoadingPanel.SetActive(false);

        // The top bar instance goes under MainPanel at the local origin. RefreshMyGoods, Update
        // and RewardGoldAni later find it by its clone name.
        GameObject topbar = Instantiate(m_pTopBar) as GameObject;
        topbar.transform.parent = GameObject.Find("MainPanel").transform;
        topbar.transform.localScale = new Vector3(1, 1, 1);
        topbar.transform.localPosition = new Vector3(0, 0, 0);
        // Start needs a current character, because both branches dereference
        // GetCurCharacter().GetChar(). The flag opens the collection tab directly; otherwise a
        // NORMAL or HIDDEN mounted character opens the normal tab, and any other type opens the
        // league tab.
        if (CharManager.GetInst().m_isImmediatelySoulGemCollection) {
            SoulGemBtn();
        }
        else {
            if (CharManager.GetInst().GetCurCharacter().GetChar().GetCharacterType() == CharManager.ENUM_CHAR_TYPE.NORMAL
                || CharManager.GetInst().GetCurCharacter().GetChar().GetCharacterType() == CharManager.ENUM_CHAR_TYPE.HIDDEN) {
                NormalCharBtn();
            }
            else {
                SpecialCharBtn();
            }
        }
    }
    /// <summary>
    /// 현재 캐릭터 정보 갱신
    /// </summary>
    public void RefreshNowCurCharInfo() {
        //현재 캐릭터
        GameObject curCharInfo = m_pCollectionPanel.transform.Find("CurCharInfo").gameObject;
        // Redraws the collection tab's CurCharInfo for the mounted character. The thumbnail sprite
        // name is built as "char_" + name + "_thumnail", and MakePixelPerfect resizes the sprite
        // to its native size after the swap.
        curCharInfo.transform.Find("UserImage").Find("char_thum").GetComponent<UISprite>().spriteName = "char_"+CharManager.GetInst().GetCurCharacter().GetChar().GetName() + "_thumnail";
        curCharInfo.transform.Find("UserImage").Find("char_thum").GetComponent<UISprite>().MakePixelPerfect();

        // Slot i of the data list is drawn into SkillSlot child i, so the SkillSlot node needs at
        // least as many children as the list has entries or GetChild throws. Open and filled shows
        // the skill's image and comment sprites, open and empty hides both, and a locked slot
        // shows the "character_lock" sprite with no comment.
        for (int i = 0; i < CharManager.GetInst().GetCurCharacter().GetSkillSlotList().Count;i++ ) {
            if (CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_isOpne) {
                if (CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_pSkill != null) {
                    curCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").gameObject.SetActive(true);
                    curCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").GetComponent<UISprite>().spriteName =
                    CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_pSkill.GetSkill().GetResImgName();
                    curCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").GetComponent<UISprite>().MakePixelPerfect();

                    curCharInfo.transform.Find("SkillSlot").GetChild(i).Find("Comment").gameObject.SetActive(true);
                    curCharInfo.transform.Find("SkillSlot").GetChild(i).Find("Comment").GetComponent<UISprite>().spriteName =
                    CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_pSkill.GetSkill().GetResCommentName();
                    curCharInfo.transform.Find("SkillSlot").GetChild(i).Find("Comment").GetComponent<UISprite>().MakePixelPerfect();
                }
                else {
                    curCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").gameObject.SetActive(false);
                    curCharInfo.transform.Find("SkillSlot").GetChild(i).Find("Comment").gameObject.SetActive(false);
                }
            }

            else {
                curCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").gameObject.SetActive(true);
                curCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").GetComponent<UISprite>().spriteName = "character_lock";
                curCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").GetComponent<UISprite>().MakePixelPerfect();
                curCharInfo.transform.Find("SkillSlot").GetChild(i).Find("Comment").gameObject.SetActive(false);
            }
        }

    }
    /// <summary>
    /// 현재 선택된 캐릭터 정보 갱신
    /// </summary>
    /// <param name="charId"></param>
    public void RefreshCurCharInfo(int charId) {
        // Stored first, because later code in this method reads the field rather than the
        // parameter: the slot-dimming loop compares against it and the league price label looks it
        // up.
        m_iSelectCharId = charId;
        // Image, name and voice text are set from static character data before ownership is
        // checked. The hidden-unowned branch below overwrites them with "???" and dots.
        m_pCurCharInfo.transform.Find("CharImg").GetComponent<UISprite>().spriteName = "char_" + CharManager.GetInst().GetCharInfo(charId).GetName() + "_thumnail";
        m_pCurCharInfo.transform.Find("CharImg").GetComponent<UISprite>().MakePixelPerfect();

        m_pCurCharInfo.transform.Find("CharName").GetComponent<UILabel>().text = CharManager.GetInst().GetCharInfo(charId).GetShowName();

        m_pCurCharInfo.transform.Find("CharVoice").GetComponent<UILabel>().text = CharManager.GetInst().GetCharInfo(charId).GetExplain();

        // Owned branch. The image color is reset to white here because the same widget is darkened
        // when an unowned character was shown before.
        if (CharManager.GetInst().IsExistCharacter(charId)) {
            //                                              캐릭터 존재.
            m_pCurCharInfo.transform.Find("CharImg").GetComponent<UISprite>().color = new Color(1, 1, 1);
            // The viewed character is the mounted one, so there is nothing to mount and the mount
            // button is hidden.
            if (charId == CharManager.GetInst().GetCurCharacter().GetChar().GetId()) {
                //                                              캐릭터 장착중.
                m_pCurCharInfo.transform.Find("CharMountBtn").gameObject.SetActive(false);

                //스킬 세팅.
                int skillCnt = 0;
                // Scans the slots in order: skillId keeps the lowest-index filled slot's skill and
                // skillCnt counts filled slots. For slots [empty, skill 12, skill 7], the summary
                // shows skill 12 and skillCnt is 2.
                int skillId = 0;
                bool skillFind=false;
                for (int i = 0; i < CharManager.GetInst().GetCurCharacter().GetSkillSlotList().Count; ++i) {
                    if (CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_pSkill != null) {
                        if (!skillFind) {
                            skillId = CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_pSkill.GetSkill().GetId();
                            skillFind = true;
                        }
                        skillCnt++;
                    }

                }
                if (skillCnt >= 1) {
                    m_pCurCharInfo.transform.Find("SkillInfo").gameObject.SetActive(true);
                    Skill skillinfo = SkillManager.GetInst().GetSkill(skillId);
                    // Text keys are "SKILL_<id>_NAME" and "SKILL_<id>_EXPLAIN". The explain text
                    // gets three format arguments: value, condition check count and action count.
                    // The same pattern recurs wherever skill text is shown.
                    m_pCurCharInfo.transform.Find("SkillInfo").Find("SkillName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_" + skillinfo.GetId() + "_NAME");
                    m_pCurCharInfo.transform.Find("SkillInfo").Find("SkillExplain").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_" + skillinfo.GetId() + "_EXPLAIN", skillinfo.GetValue().ToString(),
                        skillinfo.GetConditionCheckCount().ToString(), skillinfo.GetActionCount().ToString());
                    m_pCurCharInfo.transform.Find("EmptySlot").gameObject.SetActive(false);
                    m_pCurCharInfo.transform.Find("SlotAdd").gameObject.SetActive(false);
                }
                else {
                    // No skill equipped on the mounted character, so the EmptySlot hint replaces
                    // the skill summary.
                    m_pCurCharInfo.transform.Find("EmptySlot").gameObject.SetActive(true);
                    m_pCurCharInfo.transform.Find("SkillInfo").gameObject.SetActive(false);
                    m_pCurCharInfo.transform.Find("SlotAdd").gameObject.SetActive(false);
                }

            }
            else {
                //                                              캐릭터 마운트 가능.
                m_pCurCharInfo.transform.Find("CharMountBtn").gameObject.SetActive(true);
                // Owned but not mounted. The mount button's background, label and the UIButton
                // defaultColor go back to white, undoing the 0.2 gray used for unowned characters;
                // without the defaultColor reset the button would settle back to gray.
                m_pCurCharInfo.transform.Find("CharMountBtn").Find("CharMount").Find("Background").GetComponent<UISprite>().color = new Color(1, 1, 1);
                m_pCurCharInfo.transform.Find("CharMountBtn").Find("CharMount").Find("Label").GetComponent<UILabel>().color = new Color(1, 1, 1);
                m_pCurCharInfo.transform.Find("CharMountBtn").Find("CharMount").GetComponent<UIButton>().defaultColor = new Color(1, 1, 1);
                
                m_pCurCharInfo.transform.Find("EmptySlot").gameObject.SetActive(false);
                m_pCurCharInfo.transform.Find("SkillInfo").gameObject.SetActive(false);
                m_pCurCharInfo.transform.Find("SlotAdd").gameObject.SetActive(false);

                m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").gameObject.SetActive(false);
                m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices2").gameObject.SetActive(false);
                // With both notices hidden, the mount button sits at y = -125. The other layouts
                // move it lower (-140 to -150) to make room for notice lines.
                m_pCurCharInfo.transform.Find("CharMountBtn").Find("CharMount").localPosition = new Vector3(0, -125, 0);

            }

            //                                                  스킬 장착 처리.
            for (int i = 0; i < CharManager.GetInst().GetCharacterOwn(charId).GetSkillSlotList().Count; i++) {
                // Slot icons for an owned character come from that character's own slot list
                // (GetCharacterOwn), not from the mounted character's list.
                if (CharManager.GetInst().GetCharacterOwn(charId).GetSkillSlotList()[i].m_isOpne) {
                    if (CharManager.GetInst().GetCharacterOwn(charId).GetSkillSlotList()[i].m_pSkill != null) {
                        m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").gameObject.SetActive(true);
                        m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").GetComponent<UISprite>().spriteName =
                    CharManager.GetInst().GetCharacterOwn(charId).GetSkillSlotList()[i].m_pSkill.GetSkill().GetResImgName();
                        m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").GetComponent<UISprite>().MakePixelPerfect();

                        m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("Comment").gameObject.SetActive(true);
                        m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("Comment").GetComponent<UISprite>().spriteName =
                        CharManager.GetInst().GetCharacterOwn(charId).GetSkillSlotList()[i].m_pSkill.GetSkill().GetResCommentName();
                        m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("Comment").GetComponent<UISprite>().MakePixelPerfect();
                    }
                    else {
                        m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").gameObject.SetActive(false);
                        m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("Comment").gameObject.SetActive(false);
                    }
                }

                else {
                    m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").gameObject.SetActive(true);
                    m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").GetComponent<UISprite>().spriteName = "character_lock";
                    m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").GetComponent<UISprite>().MakePixelPerfect();
                    m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("Comment").gameObject.SetActive(false);
                }

                // Non-mounted characters get their slot icons dimmed to 0.2 gray. Because the
                // field was set from charId at the top, this is true exactly when charId is not
                // the mounted character.
                if (CharManager.GetInst().GetCurCharacter().GetChar().GetId() != m_iSelectCharId) {
                    m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
                    m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("Comment").GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
                }
                else {
                    m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").GetComponent<UISprite>().color = new Color(1, 1, 1);
                    m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("Comment").GetComponent<UISprite>().color = new Color(1, 1, 1);
                }
            }

            //                                              영혼석정보.
            m_pCharacterPanel.transform.Find("LeagueBuyBtn").gameObject.SetActive(false);
            // A maximum of 0 hides both the soul gem counter and the in-app button. Otherwise the
            // counter reads "count/max", for example "3/10", and the button shows the localized
            // "CHAR_SOULGEM_PRICE_<id>" price, or "MAX" once the count reaches the maximum, as
            // with 10/10.
            if (CharManager.GetInst().GetCharacterOwn(charId).GetChar().GetMaxSoulGemCnt() == 0) {
                m_pCharacterPanel.transform.Find("SoulGemCount").gameObject.SetActive(false);
                m_pCharacterPanel.transform.Find("InAppBuyBtn").gameObject.SetActive(false);
            }
            else {
                m_pCharacterPanel.transform.Find("SoulGemCount").gameObject.SetActive(true);
                m_pCharacterPanel.transform.Find("SoulGemCount").Find("Label").GetComponent<UILabel>().text = CharManager.GetInst().GetCharacterOwn(charId).GetSoulGemCnt() + "/" + CharManager.GetInst().GetCharacterOwn(charId).GetChar().GetMaxSoulGemCnt();
                m_pCharacterPanel.transform.Find("InAppBuyBtn").gameObject.SetActive(true);
                if (CharManager.GetInst().GetCharacterOwn(charId).GetSoulGemCnt() >= CharManager.GetInst().GetCharacterOwn(charId).GetChar().GetMaxSoulGemCnt()) {
                    m_pCharacterPanel.transform.Find("InAppBuyBtn").Find("Label").GetComponent<UILabel>().text = "MAX";
                }
                else {
                    m_pCharacterPanel.transform.Find("InAppBuyBtn").Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("CHAR_SOULGEM_PRICE_" + charId);
                }
            }
        }
        else {
            //                                              캐릭터 존재 하지 않음.
            m_pCurCharInfo.transform.Find("CharMountBtn").gameObject.SetActive(true);

            // Unowned: the mount button is still shown but grayed to 0.2, matching the colors that
            // the owned branch resets to white.
            m_pCurCharInfo.transform.Find("CharMountBtn").Find("CharMount").Find("Background").GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
            m_pCurCharInfo.transform.Find("CharMountBtn").Find("CharMount").Find("Label").GetComponent<UILabel>().color = new Color(0.2f, 0.2f, 0.2f);
            m_pCurCharInfo.transform.Find("CharMountBtn").Find("CharMount").GetComponent<UIButton>().defaultColor = new Color(0.2f, 0.2f, 0.2f);

            // Type 2 unowned characters are drawn as a black silhouette named "???". Notices1
            // names the game mode plus "HIDDEN_CHAR", and Notices2 shows "ONLY_HIDDEN_MODE", with
            // the button pushed down to -150.
            if (CharManager.GetInst().GetCharInfo(charId).GetCharacterType() == 2) {
                m_pCurCharInfo.transform.Find("CharImg").GetComponent<UISprite>().color = new Color(0, 0, 0);

                m_pCurCharInfo.transform.Find("CharName").GetComponent<UILabel>().text = "???";

                m_pCurCharInfo.transform.Find("CharVoice").GetComponent<UILabel>().text = "..................";

                m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").gameObject.SetActive(true);
                m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").localPosition = new Vector3(0, -90, 0);
                m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices2").gameObject.SetActive(true);
                m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices2").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ONLY_HIDDEN_MODE");

                m_pCurCharInfo.transform.Find("CharMountBtn").Find("CharMount").localPosition = new Vector3(0, -150, 0);

                // FFA, VERSUS and ARROW each prefix the notice with their own mode text. Any other
                // mode falls to the last branch, which shows a single notice line.
                if (CharManager.GetInst().GetCharInfo(charId).GetModeType() == GameManager.ENUM_GAMEMODE_TYPE.FFA) {
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("FFA_GAME") + " " + LanguageManager.GetInst().GetText("HIDDEN_CHAR");
                }
                else if (CharManager.GetInst().GetCharInfo(charId).GetModeType() == GameManager.ENUM_GAMEMODE_TYPE.VERSUS) {
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("VSTEAM_GAME") + " " + LanguageManager.GetInst().GetText("HIDDEN_CHAR");
                }
                else if (CharManager.GetInst().GetCharInfo(charId).GetModeType() == GameManager.ENUM_GAMEMODE_TYPE.ARROW)
                {
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ARROW_GAME") + " " + LanguageManager.GetInst().GetText("HIDDEN_CHAR");
                }
                else {
                    // Single-line layout: Notices2 is hidden, so Notices1 moves to -95 and the
                    // mount button to -145 to close the gap.
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices2").gameObject.SetActive(false);
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("HIDDEN_CHAR");
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").localPosition = new Vector3(0, -95, 0);
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("CharMount").localPosition = new Vector3(0, -145, 0);
                }
                // Type 2 characters cannot be bought here, so both purchase buttons are hidden.
                m_pCharacterPanel.transform.Find("InAppBuyBtn").gameObject.SetActive(false);

                m_pCharacterPanel.transform.Find("LeagueBuyBtn").gameObject.SetActive(false);
            }
            else {
                // Type 1 offers an in-app purchase labelled with the localized "CHARACTER_PRICE".
                // Type 3 offers a league-point purchase only while IsSale is true, labelled with
                // the character's league point cost.
                if (CharManager.GetInst().GetCharInfo(charId).GetCharacterType() == 1) {                    
                    m_pCharacterPanel.transform.Find("InAppBuyBtn").gameObject.SetActive(true);
                    m_pCharacterPanel.transform.Find("InAppBuyBtn").Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("CHARACTER_PRICE");
                    m_pCharacterPanel.transform.Find("LeagueBuyBtn").gameObject.SetActive(false);
                }
                else if (CharManager.GetInst().GetCharInfo(charId).GetCharacterType() == 3) {
                    m_pCharacterPanel.transform.Find("InAppBuyBtn").gameObject.SetActive(false);
                    if (CharManager.GetInst().GetCharInfo(charId).IsSale()) {
                        m_pCharacterPanel.transform.Find("LeagueBuyBtn").gameObject.SetActive(true);
                        m_pCharacterPanel.transform.Find("LeagueBuyBtn").Find("Label").GetComponent<UILabel>().text = CharManager.GetInst().GetCharInfo(m_iSelectCharId).GetLeaguePoint().ToString();
                    }
                    else {
                        m_pCharacterPanel.transform.Find("LeagueBuyBtn").gameObject.SetActive(false);
                    }
                }
                
                // Notice layout for purchasable unowned characters. An empty sub-comment shows no
                // notices and puts the button at -125. On sale shows one localized notice at -100
                // with the button at -140. Not on sale adds "ONLY_EVENT_CHARACTER" as a second
                // line and puts the button at -150.
                if (CharManager.GetInst().GetCharInfo(charId).GetSubComent().Equals(string.Empty)) {
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").gameObject.SetActive(false);
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices2").gameObject.SetActive(false);
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("CharMount").localPosition = new Vector3(0, -125, 0);
                }
                else if (CharManager.GetInst().GetCharInfo(charId).IsSale()) {
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").gameObject.SetActive(true);
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText(CharManager.GetInst().GetCharInfo(charId).GetSubComent());
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").localPosition = new Vector3(0, -100, 0);
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices2").gameObject.SetActive(false);
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("CharMount").localPosition = new Vector3(0, -140, 0);
                }
                else {
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").gameObject.SetActive(true);
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText(CharManager.GetInst().GetCharInfo(charId).GetSubComent());
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices1").localPosition = new Vector3(0, -90, 0);
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices2").gameObject.SetActive(true);
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices2").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ONLY_EVENT_CHARACTER");
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("Notices2").localPosition = new Vector3(0, -110, 0);
                    m_pCurCharInfo.transform.Find("CharMountBtn").Find("CharMount").localPosition = new Vector3(0, -150, 0);
                }

                
                
                // Non-hidden unowned characters keep their real name but get a 0.2 gray image and
                // placeholder voice text.
                m_pCurCharInfo.transform.Find("CharImg").GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
                m_pCurCharInfo.transform.Find("CharVoice").GetComponent<UILabel>().text = "..................";
            }


            // Unowned characters have no skill summary, so all three skill detail widgets are
            // hidden.
            m_pCurCharInfo.transform.Find("EmptySlot").gameObject.SetActive(false);
            m_pCurCharInfo.transform.Find("SkillInfo").gameObject.SetActive(false);
            m_pCurCharInfo.transform.Find("SlotAdd").gameObject.SetActive(false);

            // Every slot is drawn locked and dimmed. The slot count is the CHARACTER_MAX_SKILL_CNT
            // constant, re-parsed on each iteration; int.Parse throws if the constant is not an
            // integer.
            for (int i = 0; i < int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT")); i++) {
                m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").gameObject.SetActive(true);
                m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").GetComponent<UISprite>().spriteName = "character_lock";
                m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").GetComponent<UISprite>().MakePixelPerfect();
                m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("State").GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
                m_pCurCharInfo.transform.Find("SkillSlot").GetChild(i).Find("Comment").gameObject.SetActive(false);
            }
            // Unowned characters have no soul gem counter.
            m_pCharacterPanel.transform.Find("SoulGemCount").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Runs only when CollectionManager.CollectionCheck returns true for the collection; otherwise
    /// nothing happens. The reward's m_iRefId is treated as a skill id, and that skill is shown in
    /// the SkillEquip popup.
    /// </summary>
    public void OpenSkillEquip(int collectionId) {
        //                    해금된 컬렉션이라면 처리.
        if (CollectionManager.GetInst().CollectionCheck(collectionId)) {
            // Info boxes left open from earlier slot taps are cleared first so that they do not
            // overlap the popup.
            MySkillSlotAllClose();
            //                                          열린 슬롯이 하나라도 있을 경우.
            int openSlot = 0;
            // Counts the mounted character's open slots. With zero open slots the popup is not
            // opened and a "CHAR_SKILL_SLOT_NOT_OPEN" message appears instead.
            for (int i = 0; i < CharManager.GetInst().GetCurCharacter().GetSkillSlotList().Count;i++) {
                if (CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_isOpne) {
                    openSlot++;
                }
            }
            // Entering equip mode. From here on, the slot buttons call SkillEquip with the stored
            // collection id until CloseSkillEquip or SkillEquipCancel clears the flag.
            if (openSlot != 0) {
                m_isSkillEquipState = true;
                m_iSelectCollectionId = collectionId;
                //                                              스킬 장착 UI 띄우기.
                GameObject curCharInfo = m_pCollectionPanel.transform.Find("CurCharInfo").Find("SkillEquip").gameObject;
                curCharInfo.SetActive(true);

                GameObject skillInfo = curCharInfo.transform.Find("SkillInfo").gameObject;
                Skill skill = SkillManager.GetInst().GetSkill(CollectionManager.GetInst().GetCollection(collectionId).m_pReward.m_iRefId);
                skillInfo.transform.Find("SkillImg").GetComponent<UISprite>().spriteName = skill.GetResImgName();
                skillInfo.transform.Find("SkillImg").GetComponent<UISprite>().MakePixelPerfect();

                skillInfo.transform.Find("SkillComment").GetComponent<UISprite>().spriteName = skill.GetResCommentName();
                skillInfo.transform.Find("SkillComment").GetComponent<UISprite>().MakePixelPerfect();

                skillInfo.transform.Find("SkillName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_" + skill.GetId()+"_NAME");
                skillInfo.transform.Find("SkillExplain").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_" + skill.GetId() + "_EXPLAIN", skill.GetValue().ToString(),
                    skill.GetConditionCheckCount().ToString(), skill.GetActionCount().ToString());
            }
            else {
                OpenOkPanel(LanguageManager.GetInst().GetText("CHAR_SKILL_SLOT_NOT_OPEN"), OkPanel.OKPANELSTATE.NORMAL);
                //스킬 슬롯 없다.
            }
        }
    }
    /// <summary>
    /// Leaves equip mode and hides the SkillEquip popup. The slot info boxes are not touched, so
    /// warnings shown by the same-skill checks stay visible.
    /// </summary>
    public void CloseSkillEquip() {
        m_isSkillEquipState = false;
        GameObject curCharInfo = m_pCollectionPanel.transform.Find("CurCharInfo").Find("SkillEquip").gameObject;
        curCharInfo.SetActive(false);
    }

    /// <summary>
    /// Deactivates every child of each slot's InfoBox while leaving the InfoBox objects active.
    /// MySkillSlotCheck, by contrast, deactivates the InfoBox objects themselves.
    /// </summary>
    public void MySkillSlotAllClose() {
        GameObject mySkillSlot = m_pCollectionPanel.transform.Find("CurCharInfo").Find("SkillSlot").gameObject;
        for (int i = 0; i < mySkillSlot.transform.childCount;i++) {
            for (int j = 0; j < mySkillSlot.transform.GetChild(i).Find("InfoBox").childCount;j++ ) {
                mySkillSlot.transform.GetChild(i).Find("InfoBox").GetChild(j).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Equip-mode slot tap. A locked slot is ignored. A filled slot asks whether to replace its
    /// skill. An empty slot is checked for a duplicate skill or skill group before the claim
    /// request goes out.
    /// </summary>
    public void SkillEquip() {
        if (!CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[m_iSelectSkillSlotNum].m_isOpne) {
            return;
        }

        //슬롯에 스킬 존재 했을때.
        if (CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[m_iSelectSkillSlotNum].m_pSkill != null) {
            // CloseSkillEquip clears the equip flag, so the flag is set again right after. With
            // the order reversed, the next slot tap would fall through to MySkillSlotCheck instead
            // of equipping. The slot's InfoBox then shows only SameSkillSelect, and SkillEquipOk
            // confirms from there.
            CloseSkillEquip();
            m_isSkillEquipState = true;
            GameObject mySkillSlot = m_pCollectionPanel.transform.Find("CurCharInfo").Find("SkillSlot").gameObject;
            mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").gameObject.SetActive(true);
            mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SlotUpgrade").gameObject.SetActive(false);
            mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SkillInfo").gameObject.SetActive(false);
            mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SameSkillSelect").gameObject.SetActive(true);
            mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SameSkillWarning").gameObject.SetActive(false);
            return;
        }


        // 슬롯 비었을때.
        if (IsSameSkillId(SkillManager.GetInst().GetSkill(CollectionManager.GetInst().GetCollection(m_iSelectCollectionId).m_pReward.m_iRefId).GetId())) {
            CloseSkillEquip();
            return;
        }
        // 스킬 그룹 같은지.
        if (IsSameSkillGroup(SkillManager.GetInst().GetSkill(CollectionManager.GetInst().GetCollection(m_iSelectCollectionId).m_pReward.m_iRefId).GetId())) {
            // Either check, when it matches, leaves its warning in the conflicting slot's InfoBox
            // and closes the popup without sending anything.
            CloseSkillEquip();
            return;
        }

        // The slot index is sent 1-based. For index 0 the request carries slot 1, while the
        // success handler equips index 0 locally.
        WebRequestCollectionGet(m_iSelectCollectionId, CharManager.GetInst().GetCurCharacter().GetChar().GetId(), m_iSelectSkillSlotNum + 1);

    }

    /// <summary>
    /// The skill compared is re-read from the selected collection's reward. Each filled slot of the
    /// mounted character is checked, and the first one with the same skill id gets the
    /// "SKILL_EQUIP_ALLREADY_EQUIP" warning before the method returns true. Empty slots and no
    /// match give false.
    /// </summary>
    public bool IsSameSkillId(int skillId) {  

        Skill newSkill = SkillManager.GetInst().GetSkill(CollectionManager.GetInst().GetCollection(m_iSelectCollectionId).m_pReward.m_iRefId);
        //같은 스킬 존재.
        for (int i = 0; i < CharManager.GetInst().GetCurCharacter().GetSkillSlotList().Count; i++) {
            // Slots with a null m_pSkill are skipped, so an all-empty slot list always yields
            // false.
            SkillOwn checkOwn = CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_pSkill;
            if (checkOwn != null) {
                if (checkOwn.GetSkill().GetId() == newSkill.GetId()) {
                    GameObject mySkillSlot = m_pCollectionPanel.transform.Find("CurCharInfo").Find("SkillSlot").gameObject;
                    mySkillSlot.transform.GetChild(i).Find("InfoBox").Find("SlotUpgrade").gameObject.SetActive(false);
                    mySkillSlot.transform.GetChild(i).Find("InfoBox").Find("SkillInfo").gameObject.SetActive(false);
                    mySkillSlot.transform.GetChild(i).Find("InfoBox").Find("SameSkillSelect").gameObject.SetActive(false);
                    mySkillSlot.transform.GetChild(i).Find("InfoBox").Find("SameSkillWarning").gameObject.SetActive(true);
                    mySkillSlot.transform.GetChild(i).Find("InfoBox").Find("SameSkillWarning").Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_EQUIP_ALLREADY_EQUIP");

                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same scan as IsSameSkillId, but matching on GetSkillGroup. Any filled slot in the reward
    /// skill's group blocks the equip and shows "SKILL_EQUIP_SAME_GROUP" in that slot.
    /// </summary>
    public bool IsSameSkillGroup(int skillId) {
        Skill newSkill = SkillManager.GetInst().GetSkill(CollectionManager.GetInst().GetCollection(m_iSelectCollectionId).m_pReward.m_iRefId);
        //같은 그룹 스킬 존재.
        for (int i = 0; i < CharManager.GetInst().GetCurCharacter().GetSkillSlotList().Count; i++) {
            SkillOwn checkOwn = CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_pSkill;
            if (checkOwn != null) {
                if (checkOwn.GetSkill().GetSkillGroup() == newSkill.GetSkillGroup()) {
                    GameObject mySkillSlot = m_pCollectionPanel.transform.Find("CurCharInfo").Find("SkillSlot").gameObject;
                    mySkillSlot.transform.GetChild(i).Find("InfoBox").Find("SlotUpgrade").gameObject.SetActive(false);
                    mySkillSlot.transform.GetChild(i).Find("InfoBox").Find("SkillInfo").gameObject.SetActive(false);
                    mySkillSlot.transform.GetChild(i).Find("InfoBox").Find("SameSkillSelect").gameObject.SetActive(false);
                    mySkillSlot.transform.GetChild(i).Find("InfoBox").Find("SameSkillWarning").gameObject.SetActive(true);
                    mySkillSlot.transform.GetChild(i).Find("InfoBox").Find("SameSkillWarning").Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_EQUIP_SAME_GROUP");

                    return true;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// Confirms replacing the skill in the selected filled slot. Only the same-id check runs again
    /// here, not the group check, before the info boxes are cleared and the claim is sent for
    /// m_iSelectSkillSlotNum + 1.
    /// </summary>
    public void SkillEquipOk() {
        if (IsSameSkillId(SkillManager.GetInst().GetSkill(CollectionManager.GetInst().GetCollection(m_iSelectCollectionId).m_pReward.m_iRefId).GetId())) {
            CloseSkillEquip();
            return;
        }
        MySkillSlotAllClose();
        WebRequestCollectionGet(m_iSelectCollectionId, CharManager.GetInst().GetCurCharacter().GetChar().GetId(), m_iSelectSkillSlotNum + 1);
    }
    /// <summary>
    /// Drops out of equip mode and clears the slot info boxes, without sending a request.
    /// </summary>
    public void SkillEquipCancel() {
        MySkillSlotAllClose();
        m_isSkillEquipState = false;
    }
  
    /// <summary>
    /// The three slot buttons only set the zero-based index (0, 1, 2) and branch on equip mode.
    /// Routing to SkillEquip or MySkillSlotCheck depends on m_isSkillEquipState at the moment of
    /// the tap.
    /// </summary>
    public void MyCharSkill1SlotBtn() {

        m_iSelectSkillSlotNum = 0;
        if (m_isSkillEquipState) {
            SkillEquip();
        }
        else {
            MySkillSlotCheck();
        }
    }
    public void MyCharSkill2SlotBtn() {
        m_iSelectSkillSlotNum = 1;
        if (m_isSkillEquipState) {
            SkillEquip();
        }
        else {
            MySkillSlotCheck();
        }

    }
    public void MyCharSkill3SlotBtn() {
        m_iSelectSkillSlotNum = 2;
        if (m_isSkillEquipState) {
            SkillEquip();
        }
        else {
            MySkillSlotCheck();
        }
    }
    /// <summary>
    /// Info view for one slot of the mounted character. Every InfoBox is hidden first, so at most
    /// the tapped slot's box stays visible.
    /// </summary>
    public void MySkillSlotCheck() {
        GameObject mySkillSlot = m_pCollectionPanel.transform.Find("CurCharInfo").Find("SkillSlot").gameObject;
        for (int i = 0; i < mySkillSlot.transform.childCount; i++) {
            mySkillSlot.transform.GetChild(i).Find("InfoBox").gameObject.SetActive(false);
        }
        mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").gameObject.SetActive(true);
        // An open filled slot shows its skill name and explanation. An open empty slot reuses the
        // SameSkillWarning box with the "SKILL_SLOT_EMPTY" text.
        if (CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[m_iSelectSkillSlotNum].m_isOpne) {
            if (CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[m_iSelectSkillSlotNum].m_pSkill != null) {
                mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SlotUpgrade").gameObject.SetActive(false);
                mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SkillInfo").gameObject.SetActive(true);
                mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SameSkillSelect").gameObject.SetActive(false);
                mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SameSkillWarning").gameObject.SetActive(false);

                GameObject skillInfo = mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SkillInfo").gameObject;
                Skill skill = CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[m_iSelectSkillSlotNum].m_pSkill.GetSkill();
                skillInfo.transform.Find("SkillName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_" + skill.GetId()+"_NAME");
                skillInfo.transform.Find("SkillExplain").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_" + skill.GetId() + "_EXPLAIN", skill.GetValue().ToString(), 
                    skill.GetConditionCheckCount().ToString(), skill.GetActionCount().ToString());
            }
            else {
                mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SlotUpgrade").gameObject.SetActive(false);
                mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SkillInfo").gameObject.SetActive(false);
                mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SameSkillSelect").gameObject.SetActive(false);
                mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SameSkillWarning").gameObject.SetActive(true);
                mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SameSkillWarning").Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_SLOT_EMPTY");
            }
        }
        else {
            // A locked slot shows the upgrade cost, chosen by how many slots are already open.
            int slotCnt = 0;
            for (int i = 0; i < CharManager.GetInst().GetCurCharacter().GetSkillSlotList().Count; i++) {
                if (CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_isOpne) {
                    slotCnt++;
                }
            }

            mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SlotUpgrade").gameObject.SetActive(true);
            mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SkillInfo").gameObject.SetActive(false);
            mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SameSkillSelect").gameObject.SetActive(false);
            mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SameSkillWarning").gameObject.SetActive(false);

            GameObject skillOpenBtn = mySkillSlot.transform.GetChild(m_iSelectSkillSlotNum).Find("InfoBox").Find("SlotUpgrade").Find("SlotOpenBtn").gameObject;

            // 0 open reads CHARACTER_MAX_SKILL_CNT1_UPGRADE_GOLD, 1 reads CNT2 and 2 reads CNT3.
            // With three or more open, the label keeps whatever text it had. For example, one open
            // slot and a tap on slot 2 shows the CNT2 cost.
            if (slotCnt == 0) {
                skillOpenBtn.transform.Find("Label").GetComponent<UILabel>().text = ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT1_UPGRADE_GOLD");
            }
            else if (slotCnt == 1) {
                skillOpenBtn.transform.Find("Label").GetComponent<UILabel>().text = ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT2_UPGRADE_GOLD");
            }
            else if (slotCnt == 2) {
                skillOpenBtn.transform.Find("Label").GetComponent<UILabel>().text = ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT3_UPGRADE_GOLD");
            }
        }
    }

    /// <summary>
    /// Acts only when the character tab is showing the mounted character; for any other character,
    /// slot taps do nothing.
    /// </summary>
    public void SelectCharSkillSlotInfo(int slotNum) {

        if (m_iSelectCharId == CharManager.GetInst().GetCurCharacter().GetChar().GetId()) {
            if (CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[slotNum].m_isOpne) {
                if (CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[slotNum].m_pSkill != null) {
                    Skill skill = CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[slotNum].m_pSkill.GetSkill();
                    m_pCurCharInfo.transform.Find("EmptySlot").gameObject.SetActive(false);
                    m_pCurCharInfo.transform.Find("SkillInfo").gameObject.SetActive(true);
                    m_pCurCharInfo.transform.Find("SkillInfo").Find("SkillName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_" + skill.GetId()+"_NAME");
                    m_pCurCharInfo.transform.Find("SkillInfo").Find("SkillExplain").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_" + skill.GetId() + "_EXPLAIN", skill.GetValue().ToString(),
                        skill.GetConditionCheckCount().ToString(), skill.GetActionCount().ToString());
                    m_pCurCharInfo.transform.Find("SlotAdd").gameObject.SetActive(false);
                }
                else {
                    // An open but empty slot switches to the collection tab, where the player can
                    // pick a skill to equip.
                    SoulGemBtn();
                }

            }

            else {
                m_pCurCharInfo.transform.Find("EmptySlot").gameObject.SetActive(false);
                m_pCurCharInfo.transform.Find("SkillInfo").gameObject.SetActive(false);
                m_pCurCharInfo.transform.Find("SlotAdd").gameObject.SetActive(true);
                // Same cost lookup as MySkillSlotCheck, but drawn into the SlotAdd widget. Because
                // this branch only runs for the mounted character,
                // GetCharacterOwn(m_iSelectCharId) here has the same slots as GetCurCharacter.
                int slotCnt = 0;
                for (int i = 0; i < CharManager.GetInst().GetCharacterOwn(m_iSelectCharId).GetSkillSlotList().Count; i++) {
                    if (CharManager.GetInst().GetCharacterOwn(m_iSelectCharId).GetSkillSlotList()[i].m_isOpne) {
                        slotCnt++;
                    }
                }

                if (slotCnt == 0) {
                    m_pCurCharInfo.transform.Find("SlotAdd").Find("SlotOpenBtn").Find("Label").GetComponent<UILabel>().text = ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT1_UPGRADE_GOLD");
                }
                else if (slotCnt == 1) {
                    m_pCurCharInfo.transform.Find("SlotAdd").Find("SlotOpenBtn").Find("Label").GetComponent<UILabel>().text = ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT2_UPGRADE_GOLD");
                }
                else if (slotCnt == 2) {
                    m_pCurCharInfo.transform.Find("SlotAdd").Find("SlotOpenBtn").Find("Label").GetComponent<UILabel>().text = ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT3_UPGRADE_GOLD");
                }
            }
        }

    }

    public void SkillSlot1Btn() {
        SelectCharSkillSlotInfo(0);
    }
    public void SkillSlot2Btn() {
        SelectCharSkillSlotInfo(1);
    }
    public void SkillSlot3Btn() {
        SelectCharSkillSlotInfo(2);
    }

    /// <summary>
    /// Goes to the Shop scene when gold covers CHARACTER_GACHA_GOLD or when at least one gacha
    /// ticket remains. Otherwise a lack-of-gold prompt opens.
    /// </summary>
    public void CharGahaGo() {

        if (PlayerManager.GetInst().GetGold() >= int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_GACHA_GOLD"))) {
            AutoFade.LoadLevel("Shop", 0.3F, 0.3F, Color.black);
        }
        else {
            if (PlayerManager.GetInst().m_iCharacterGachaTicketCnt != 0) {
                AutoFade.LoadLevel("Shop", 0.3F, 0.3F, Color.black);
            }
            else {
                OpenOkCancelPanel(LanguageManager.GetInst().GetText("LACK_GOLDGOSHOP"), OkCancelPanel.OKCANCELPANELSTATE.LACKGOLD);
            }
        }
    }


    /// <summary>
    /// Opens the normal character tab with the gacha button visible. The detail view is reset to
    /// the mounted character, which also resets m_iSelectCharId.
    /// </summary>
    public void NormalCharBtn() {

        MySkillSlotAllClose();
        m_pCharacterPanel.SetActive(true);
        m_pCollectionPanel.SetActive(false);

        //뽑기 버튼 세팅.
        m_pCharacterPanel.transform.Find("GachaBtn").gameObject.SetActive(true);
        RefreshCurCharInfo(CharManager.GetInst().GetCurCharacter().GetChar().GetId());

        // The counter merges NORMAL and HIDDEN characters. For example, owning 5 normal and 1
        // hidden out of 10 and 3 shows "6 / 13".
        int own = CharManager.GetInst().GetCharacterCountOwn(CharManager.ENUM_CHAR_TYPE.NORMAL) + CharManager.GetInst().GetCharacterCountOwn(CharManager.ENUM_CHAR_TYPE.HIDDEN);
        int count = CharManager.GetInst().GetCharacterCountMax(CharManager.ENUM_CHAR_TYPE.NORMAL) + CharManager.GetInst().GetCharacterCountMax(CharManager.ENUM_CHAR_TYPE.HIDDEN);
        m_pCharacterPanel.transform.Find("CharCnt").GetComponent<UILabel>().text = own+" / "+count;

        // The list is rebuilt with kind 1 and scrolled back to position 0.
        m_pCharScrollView.GetComponent<char_scrollView>().InitContent(1);
        m_pCharScrollView.GetComponent<char_scrollView>().grid.SetPostion(0);
    }

    /// <summary>
    /// League tab: no gacha button, the counter covers LEAGUE only, and the list is rebuilt with
    /// kind 2.
    /// </summary>
    public void SpecialCharBtn() {

        MySkillSlotAllClose();
        m_pCharacterPanel.SetActive(true);
        m_pCollectionPanel.SetActive(false);

        //뽑기 버튼 세팅.
        m_pCharacterPanel.transform.Find("GachaBtn").gameObject.SetActive(false);
        RefreshCurCharInfo(CharManager.GetInst().GetCurCharacter().GetChar().GetId());

        int own = CharManager.GetInst().GetCharacterCountOwn(CharManager.ENUM_CHAR_TYPE.LEAGUE);
        int count = CharManager.GetInst().GetCharacterCountMax(CharManager.ENUM_CHAR_TYPE.LEAGUE);
        m_pCharacterPanel.transform.Find("CharCnt").GetComponent<UILabel>().text = own + " / " + count;

        m_pCharScrollView.GetComponent<char_scrollView>().InitContent(2);
        m_pCharScrollView.GetComponent<char_scrollView>().grid.SetPostion(0);
    }

    /// <summary>
    /// Switches to the collection tab, redraws the mounted character's slots and rebuilds the
    /// collection list from position 0.
    /// </summary>
    public void SoulGemBtn() {
        m_pCharacterPanel.SetActive(false);
        m_pCollectionPanel.SetActive(true);

        RefreshNowCurCharInfo();

        m_pCollectionScrollView.GetComponent<char_collectionScrollView>().InitContent();
        m_pCollectionScrollView.GetComponent<char_collectionScrollView>().grid.SetPostion(0);
    }

    /// <summary>
    /// Only owned characters can be mounted. Selecting an unowned one and tapping mount sends no
    /// request.
    /// </summary>
    public void MountChar(){
        if (CharManager.GetInst().IsExistCharacter(m_iSelectCharId)) {
            WebRequestCharMount(m_iSelectCharId);
        }
    }

    /// <summary>
    /// Buys the next skill slot for the mounted character, priced by the number of open slots (0, 1
    /// or 2 map to the CNT1, CNT2 or CNT3 constant).
    /// </summary>
    public void AddSlot() {

        int slotCnt = 0;
        for (int i = 0; i < CharManager.GetInst().GetCurCharacter().GetSkillSlotList().Count; i++) {
            if (CharManager.GetInst().GetCurCharacter().GetSkillSlotList()[i].m_isOpne) {
                slotCnt++;
            }
        }

        // With three or more open slots, none of the branches runs, so useGold stays 0 and the
        // request is sent without a gold check.
        int useGold = 0;
        if (slotCnt == 0) {
            useGold = int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT1_UPGRADE_GOLD"));
        }
        else if (slotCnt == 1) {
            useGold = int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT2_UPGRADE_GOLD"));
        }
        else if (slotCnt == 2) {
            useGold = int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT3_UPGRADE_GOLD"));
        }


        if (useGold <= PlayerManager.GetInst().GetGold()) {
            WebRequestSkillSlotOpen(CharManager.GetInst().GetCurCharacter().GetChar().GetId());        
        }
        else {
            OpenOkCancelPanel(LanguageManager.GetInst().GetText("LACK_GOLDGOSHOP"), OkCancelPanel.OKCANCELPANELSTATE.LACKGOLD);
        }
    }

    /// <summary>
    /// Compares the player's league points with the selected character's price. A shortfall shows
    /// "LACK_LEAGUEPOINT"; otherwise a CHARBUY confirmation with the character's name opens. No
    /// request is sent from here.
    /// </summary>
    public void CharLeaguePointBuy() {
        if (PlayerManager.GetInst().GetLeaguePoint() < CharManager.GetInst().GetCharInfo(m_iSelectCharId).GetLeaguePoint()) {
            OpenOkPanel(LanguageManager.GetInst().GetText("LACK_LEAGUEPOINT"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else {
            OpenOkCancelPanel(LanguageManager.GetInst().GetText("CHAR_BUY", CharManager.GetInst().GetCharInfo(m_iSelectCharId).GetShowName()), OkCancelPanel.OKCANCELPANELSTATE.CHARBUY);
        }
    }
    /// <summary>
    /// 인앱 아이템을 구매함.
    /// </summary>
    public void CharInAppBuy() {
        // Only characters with IsSale true can be bought through the store. Owned characters buy
        // soul gems, and unowned characters buy the character itself.
        if (CharManager.GetInst().GetCharInfo(m_iSelectCharId).IsSale()) {
            string inAppProdId = null;
            // An owned character at or above its soul gem maximum returns silently, with no
            // message.
            if (CharManager.GetInst().IsExistCharacter(m_iSelectCharId)) {
                if (CharManager.GetInst().GetCharacterOwn(m_iSelectCharId).GetSoulGemCnt() < CharManager.GetInst().GetCharInfo(m_iSelectCharId).GetMaxSoulGemCnt()) {
                    inAppProdId = InAppManager.m_pInst.GetInAppId(ShopGoodsEnums.GoodsType.SOULGEM, m_iSelectCharId);
                }
                    // 영혼석 살 필요 없음.
                else {
                    return;
                }
            }
            else {
                inAppProdId = InAppManager.m_pInst.GetInAppId(ShopGoodsEnums.GoodsType.CHARACTER, m_iSelectCharId);
            }
            // A null product id from InAppManager means no store product is mapped, and a message
            // is shown instead of starting a purchase.
            if (null != inAppProdId) {
                InAppManager.m_pInst.BuyProductID(inAppProdId);
            }
            else {
                OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_PRODUCT_INAPP_PURCAHSE"), OkPanel.OKPANELSTATE.NORMAL);
            }
        }
    }

    /// <summary>
    /// Refreshes the top bar's gold and league point display; it finds the bar by its instance name
    /// on every call.
    /// </summary>
    public void RefreshMyGoods() {
        GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().RefreshGoldLeaguePoint();
    }

    // Update is called once per frame
    void Update() {
            // Escape (on Android the back key maps to Escape) triggers one action per press, in
            // priority order: accept the OK popup, cancel the OK/Cancel popup, close the top bar's
            // message board, else leave for SLobby.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                if (m_pOkPanel.activeSelf) {
                    m_pOkPanel.GetComponent<OkPanel>().OkBtn();
                }
                else if (m_pOkCancelPanel.activeSelf) {
                    m_pOkCancelPanel.GetComponent<OkCancelPanel>().CancelBtn();
                }
                else if (GameObject.Find("TopBar1(Clone)").transform.Find("AllMessageBoardPanel").gameObject.activeSelf) {
                    GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().AllMessageBoardCloseBtn();
                }
                else {
                    OnBack();
                }
            }

    }

    /// <summary>
    /// Fades out over 0.3 s and loads the SLobby scene.
    /// </summary>
    public void OnBack() {
        AutoFade.LoadLevel("SLobby", 0.3f, 0.3f, Color.black);
    }

    /// <summary>
    /// The panel is activated before OpenOkPanel is called on it. The OK/Cancel variant below
    /// follows the same order.
    /// </summary>
    public void OpenOkPanel(string strText, OkPanel.OKPANELSTATE state) {
        m_pOkPanel.SetActive(true);
        m_pOkPanel.GetComponent<OkPanel>().OpenOkPanel(strText, state);
    }

    public void OpenOkCancelPanel(string strText, OkCancelPanel.OKCANCELPANELSTATE state) {
        m_pOkCancelPanel.SetActive(true);
        m_pOkCancelPanel.GetComponent<OkCancelPanel>().OpenOkCancelPanel(strText, state);
    }

    /// <summary>
    /// Buy request body: { csvId: selected character }. It goes to the "character/buy" endpoint
    /// with this gameObject passed along.
    /// </summary>
    public void WebRequestCharBuy() {
        Dictionary<string, object> body = new Dictionary<string, object>();
        body.Add("csvId", m_iSelectCharId);
        string serverName = "character/buy";

        WServer.Instance.StartWebRequest(serverName, body, gameObject, true);
    }

    /// <summary>
    /// Same request plus "inAppPaidObj", the purchase verification string passed in by the caller.
    /// </summary>
    public void WebRequestCharBuy(string verify) {
        Dictionary<string, object> body = new Dictionary<string, object>();
        body.Add("csvId", m_iSelectCharId);
        body.Add("inAppPaidObj", verify);
        string serverName = "character/buy";

        WServer.Instance.StartWebRequest(serverName, body, gameObject, true);
    }

    /// <summary>
    /// Mount request for the given character id on "character/mount".
    /// </summary>
    private void WebRequestCharMount(int charId) {
        Dictionary<string, object> body = new Dictionary<string, object>();
        body.Add("csvId", charId);
        string serverName = "character/mount";

        WServer.Instance.StartWebRequest(serverName, body, gameObject, true);
    }

    /// <summary>
    /// Redraws the detail view and the owned/total counter for the bought character's list, using
    /// the NORMAL+HIDDEN totals or the LEAGUE totals.
    /// </summary>
    public void WebRequestCharBuyComplete() {
        RefreshCurCharInfo(m_iSelectCharId);

        int own = 0;
        int count = 0;
        if (CharManager.GetInst().GetCharInfo(m_iSelectCharId).GetCharacterType() == CharManager.ENUM_CHAR_TYPE.NORMAL
            || CharManager.GetInst().GetCharInfo(m_iSelectCharId).GetCharacterType() == CharManager.ENUM_CHAR_TYPE.HIDDEN) {
            own = CharManager.GetInst().GetCharacterCountOwn(CharManager.ENUM_CHAR_TYPE.NORMAL) + CharManager.GetInst().GetCharacterCountOwn(CharManager.ENUM_CHAR_TYPE.HIDDEN);
            count = CharManager.GetInst().GetCharacterCountMax(CharManager.ENUM_CHAR_TYPE.NORMAL) + CharManager.GetInst().GetCharacterCountMax(CharManager.ENUM_CHAR_TYPE.HIDDEN);
        }
        else if (CharManager.GetInst().GetCharInfo(m_iSelectCharId).GetCharacterType() == CharManager.ENUM_CHAR_TYPE.LEAGUE) {
            own = CharManager.GetInst().GetCharacterCountOwn(CharManager.ENUM_CHAR_TYPE.LEAGUE);
            count = CharManager.GetInst().GetCharacterCountMax(CharManager.ENUM_CHAR_TYPE.LEAGUE);
        }
        m_pCharacterPanel.transform.Find("CharCnt").GetComponent<UILabel>().text = own + " / " + count;

        RefreshMyGoods();
        // Ownership is read after the redraw. m_isCharBuy then picks the product confirmed below:
        // CHARACTER when owned, SOULGEM otherwise.
        if (CharManager.GetInst().IsExistCharacter(m_iSelectCharId)) {
            m_isCharBuy = true;
        }
        else {
            m_isCharBuy = false;
        }

        if (CharManager.GetInst().GetCharInfo(m_iSelectCharId).GetCharacterType() == CharManager.ENUM_CHAR_TYPE.LEAGUE) {
            //리그 포인트 인경우
            GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChagneLeaguePoint();
        }

        // The list kind follows the bought character's type: 1 for NORMAL or HIDDEN, 2 for the
        // rest.
        if (CharManager.GetInst().GetCharInfo(m_iSelectCharId).GetCharacterType()
            == CharManager.ENUM_CHAR_TYPE.NORMAL || CharManager.GetInst().GetCharInfo(m_iSelectCharId).GetCharacterType()
            == CharManager.ENUM_CHAR_TYPE.HIDDEN) {
            m_pCharScrollView.GetComponent<char_scrollView>().InitContent(1);
        }
        else {
            m_pCharScrollView.GetComponent<char_scrollView>().InitContent(2);
        }
        OpenOkPanel(LanguageManager.GetInst().GetText("BUY_COMPLELTE"), OkPanel.OKPANELSTATE.NORMAL);

        // Only characters with IsSale true have a pending store purchase confirmed. A null product
        // id skips the confirmation.
        if (CharManager.GetInst().GetCharInfo(m_iSelectCharId).IsSale()) {
            string inAppProdId = null;
            if (m_isCharBuy) {
                inAppProdId = InAppManager.m_pInst.GetInAppId(ShopGoodsEnums.GoodsType.CHARACTER, m_iSelectCharId);
            }
            else {
                inAppProdId = InAppManager.m_pInst.GetInAppId(ShopGoodsEnums.GoodsType.SOULGEM, m_iSelectCharId);
            }
            if (null != inAppProdId) {
                InAppManager.m_pInst.ConfirmPendingPurchase(inAppProdId);
            }
        }

        // Both analytics values are prefixed strings. For character 7 that is not a league
        // character, the event sends "charId:7" and "isLeagueChar:False".
        Analytics.CustomEvent("CharacterBuy", new Dictionary<string, object>
        {
            { "charId",        "charId:" + m_iSelectCharId },
            { "isLeagueChar" ,  "isLeagueChar:" + (CharManager.GetInst().GetCharInfo(m_iSelectCharId).GetCharacterType() == CharManager.ENUM_CHAR_TYPE.LEAGUE)}
        });
    }

    /// <summary>
    /// Redraws from the mounted character after the server accepts the mount, then rebuilds the
    /// list for that character's type.
    /// </summary>
    public void WebRequestCharMountComplete() {
        CharacterOwn character = CharManager.GetInst().GetCurCharacter();
        RefreshCurCharInfo(character.GetChar().GetId());

        if (character.GetChar().GetCharacterType() == CharManager.ENUM_CHAR_TYPE.NORMAL
            || character.GetChar().GetCharacterType() == CharManager.ENUM_CHAR_TYPE.HIDDEN) {
                m_pCharScrollView.GetComponent<char_scrollView>().InitContent(1);
        }
        else {
            m_pCharScrollView.GetComponent<char_scrollView>().InitContent(2);
        }
    }

    /// <summary>
    /// Buy failure codes: 1 invalid character, 2 not on sale, 3 in-app payment problem. Any other
    /// code shows nothing.
    /// </summary>
    public void WebRequestCharBuyError(int failType) {

        switch (failType) {
            //	1 : 유효하지 않은 캐릭터.
            case 1:
                OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_CHARACTER"), OkPanel.OKPANELSTATE.NORMAL);
                break;
                //2 : 판매중이지 않은 캐릭터.
            case 2:
                OpenOkPanel(LanguageManager.GetInst().GetText("NOT_SALE_CHARACTER"), OkPanel.OKPANELSTATE.NORMAL);
                break;
                //3 : 인앱 결제 관련 처리 이슈
            case 3:
                OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_INAPP_PAY"), OkPanel.OKPANELSTATE.NORMAL);
                break;
        }
    }

    /// <summary>
    /// Mount failure code 1 shows a missing-character message. Other codes are ignored.
    /// </summary>
    public void WebRequestCharMountError(int failType) {
        switch (failType) {
            case 1:
                OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_CHARACTER_INFO"), OkPanel.OKPANELSTATE.NORMAL);
                break;
        }
    }


    /// <summary>
    /// Opens a fixed external video page in the system browser.
    /// </summary>
    public void DottyYoutubeLinkGo() {
        Application.OpenURL("https://www.youtube.com/watch?v=XXXXXXXXXXX");
    }

    /// <summary>
    /// Forwards to the LoadingPanel component; refresh defaults to false.
    /// </summary>
    public void OpenLoadinPanel(string msg, bool isImage, bool refresh = false) {
        m_pLoadingPanel.GetComponent<LoadingPanel>().OpenLoadingPanel(msg, isImage, refresh);
    }
    /// <summary>
    /// 업적 보상 달성 요청.
    /// </summary>
    /// <param name="collectionId"></param>
    private void WebRequestCollectionGet(int collectionId, int charId, int slotNum) {
        // Body is { id: collectionId }, plus "args": [charId, slotNum] only when that collection's
        // reward type is 8. For example, collection 40 with type 8, character 3 and slot index 1
        // sends { id: 40, args: [3, 2] }.
        Dictionary<string, object> body = new Dictionary<string, object>();
        List<int> args = new List<int>();
        body.Add("id", collectionId);
        for (int i = 0; i < CollectionManager.GetInst().m_lCollectionList.Count;i++ ) {
            // The list scan stops at the first matching id. Non-skill rewards, such as those from
            // GetGoodsReward with 0, 0, send no args.
            if (CollectionManager.GetInst().m_lCollectionList[i].m_iId == collectionId && CollectionManager.GetInst().m_lCollectionList[i].m_pReward.m_iType == 8) {
                args.Add(charId);
                args.Add(slotNum);
                body.Add("args", args);
                break;
            }
        }
        WServer.Instance.StartWebRequest("lobby/rewardCollection", body, gameObject, true);
    }

    /// <summary>
    /// Applies the claimed reward locally, using m_iSelectCollectionId as set by whoever started
    /// the request.
    /// </summary>
    public void WebRequestCollectionGetComplete() {
        //보상 업적 결과에 따른 처리 부분.
        CollectionManager.Collection collection = CollectionManager.GetInst().GetCollection(m_iSelectCollectionId);

        // Reward type 8 equips the skill at the zero-based selected slot. Type 1 opens the reward
        // box: refId 1 shows the pending gold amount, refId 2 the pending league points.
        if (collection.m_pReward.m_iType == 8) {
            CharManager.GetInst().GetCurCharacter().EquipSkill(m_iSelectSkillSlotNum, SkillManager.GetInst().GetSkill(collection.m_pReward.m_iRefId));
        }
        else if (collection.m_pReward.m_iType == 1) {
            if (collection.m_pReward.m_iRefId == 1) {
                OpenGoldBox(PlayerManager.GetInst().GetGoldAdder(), 0);
            }
            else if (collection.m_pReward.m_iRefId == 2) {
                OpenGoldBox(0, PlayerManager.GetInst().GetLeaguePointAdder());
            }
        }

        //달성한 결과에 따른 처리.
        for (int i = 0; i < collection.m_lConditionList.Count;i++ ) {
            // Mirrors the claim's cost in local state. A type 2 condition subtracts m_iRef soul
            // gems from character m_iRefId, for example 12 − 5 leaves 7, and type 3 subtracts
            // m_iRef from the ad-show points. GetCharacterOwn is called for every condition,
            // whatever its type.
            CollectionManager.Data condition = collection.m_lConditionList[i];

            CharacterOwn character = CharManager.GetInst().GetCharacterOwn(condition.m_iRefId);
            if (condition.m_iType == 2) {
                character.SetSoulGemCnt(character.GetSoulGemCnt() - condition.m_iRef);
            }
            else if (condition.m_iType == 3) {
                PlayerManager.GetInst().m_iAdShowPoint -= condition.m_iRef;
            }
        }
        // The list, the mounted character's slots and the equip popup are all refreshed so that
        // the new skill or reduced costs show at once.
        m_pCollectionScrollView.GetComponent<char_collectionScrollView>().InitContent();
        RefreshNowCurCharInfo();
        CloseSkillEquip();
    }

    /// <summary>
    /// The equip popup is always closed first, then the code is mapped: 1 invalid collection, 2
    /// conditions unmet, 3 character not owned, 4 already equipped, 5 locked slot, 6 same group.
    /// Other codes show nothing.
    /// </summary>
    public void WebRequestCollectionGetError(int failType) {

        CloseSkillEquip();

        switch (failType) {
            //	1 : 유효하지 않은 업적.
            case 1:
                OpenOkPanel(LanguageManager.GetInst().GetText("SKILL_EQUIP_NOT_EXIST_COLLECTION"), OkPanel.OKPANELSTATE.NORMAL);
                break;
                //2 : 아직 업적의 조건을 충족하지 못했습니다.
            case 2:
                OpenOkPanel(LanguageManager.GetInst().GetText("SKILL_EQUIP_CONDITION_WRONG"), OkPanel.OKPANELSTATE.NORMAL);
                break;
                //3 : 해당 캐릭터를 소유하지 않음.
            case 3:
                OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_CHARACTER"), OkPanel.OKPANELSTATE.NORMAL);
                break;
                //4 : 이미 스킬 장착 중.
            case 4:
                OpenOkPanel(LanguageManager.GetInst().GetText("SKILL_EQUIP_ALLREADY_EQUIP"), OkPanel.OKPANELSTATE.NORMAL);
                break;
                //	5 : 오픈하지 않은 슬롯.
            case 5:
                OpenOkPanel(LanguageManager.GetInst().GetText("SKILL_EQUIP_LOCK_SLOT"), OkPanel.OKPANELSTATE.NORMAL);
                break;
                //	6 : 같은 그룹 장착 중.
            case 6:
                OpenOkPanel(LanguageManager.GetInst().GetText("SKILL_EQUIP_SAME_GROUP"), OkPanel.OKPANELSTATE.NORMAL);
                break;
        }
    }

    /// <summary>
    /// Slot-open request for the given character on "character/upgradeSkillCnt".
    /// </summary>
    private void WebRequestSkillSlotOpen(int charId) {
        Dictionary<string, object> body = new Dictionary<string, object>();
        body.Add("id", charId);
        WServer.Instance.StartWebRequest("character/upgradeSkillCnt", body, gameObject, true);
    }


    /// <summary>
    /// Redraws both tabs' views of the mounted character, the currency display and the list, and
    /// closes the slot info boxes so that the old upgrade price is not left showing.
    /// </summary>
    public void WebRequestSkillSlotOpenComplete() {
        RefreshCurCharInfo(CharManager.GetInst().GetCurCharacter().GetChar().GetId());
        RefreshNowCurCharInfo();
        RefreshMyGoods();
        MySkillSlotAllClose();

        GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChangeGold();

        if (CharManager.GetInst().GetCurCharacter().GetChar().GetCharacterType()
            == CharManager.ENUM_CHAR_TYPE.NORMAL || CharManager.GetInst().GetCurCharacter().GetChar().GetCharacterType()
            == CharManager.ENUM_CHAR_TYPE.HIDDEN) {
            m_pCharScrollView.GetComponent<char_scrollView>().InitContent(1);
        }
        else {
            m_pCharScrollView.GetComponent<char_scrollView>().InitContent(2);
        }
    }

    /// <summary>
    /// Slot-open failure codes: 1 invalid character, 2 not owned, 3 already at the maximum slot
    /// count.
    /// </summary>
    public void WebRequestSkillSlotOpenError(int failType) {
        switch (failType) {
            //	1 : 유효하지 않은 캐릭터 정보.
            case 1:
                OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_CHARACTER"), OkPanel.OKPANELSTATE.NORMAL);
                break;
            //	2 : 캐릭터를 소유하지 않음.
            case 2:
                OpenOkPanel(LanguageManager.GetInst().GetText("NOT_HVAE_CHARACTER"), OkPanel.OKPANELSTATE.NORMAL);
                break;
            //	3 : 스킬 슬롯 최대.
            case 3:
                OpenOkPanel(LanguageManager.GetInst().GetText("SKILL_SLOT_MAX"), OkPanel.OKPANELSTATE.NORMAL);
                break;
        }

    }


    /// <summary>
    /// Claims a non-skill collection reward. The id is stored first so that
    /// WebRequestCollectionGetComplete reads the right collection; 0, 0 are passed as character and
    /// slot, and the request does not send them unless the reward is type 8.
    /// </summary>
    public void GetGoodsReward(int collectionId) {
        if (CollectionManager.GetInst().CollectionCheck(collectionId)) {
            m_iSelectCollectionId = collectionId;
            WebRequestCollectionGet(collectionId, 0, 0);
        }
    }

    /// <summary>
    /// 보상 골드를 박스로 보여줌.
    /// </summary>
    public void OpenGoldBox(int gold, int leaguePoint) {

        // Fills the reward labels only. Activation and placement of rewardGold and
        // rewardLeaguePoint happen later in RewardGoldAni, once the box animation plays.
        m_pGoldBoxPanel.SetActive(true);

        // Both amounts nonzero fills both labels. Otherwise only the nonzero one is filled, and a
        // label left untouched keeps its previous text.
        if (gold != 0 && leaguePoint != 0) {
            m_pGoldBoxPanel.transform.Find("rewardGold").Find("Label").GetComponent<UILabel>().text = gold.ToString();
            m_pGoldBoxPanel.transform.Find("rewardGold").Find("Label").Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_gold";

            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").Find("Label").GetComponent<UILabel>().text = leaguePoint.ToString();
            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").Find("Label").Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_point";
        }
        else if (gold != 0) {
            m_pGoldBoxPanel.transform.Find("rewardGold").Find("Label").GetComponent<UILabel>().text = gold.ToString();
            m_pGoldBoxPanel.transform.Find("rewardGold").Find("Label").Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_gold";
        }
        else if (leaguePoint != 0) {
            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").Find("Label").GetComponent<UILabel>().text = leaguePoint.ToString();
            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").Find("Label").Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_point";
        }
    }
    /// <summary>
    /// First press hides the OK button, plays the box animation and sound, and starts
    /// RewardGoldAni, which shows the button again about 2.6 s later (1.3 + 0.3 + 1.0). Second
    /// press resets the tweens and hides the panel.
    /// </summary>
    public void GoldBoxCheckOK() {
        if (!m_isRewardGoldAniEnd) {
            m_isRewardGoldAniEnd = true;
            m_pGoldBoxPanel.transform.Find("OkBtn").gameObject.SetActive(false);
            m_pGoldBoxPanel.transform.Find("goldBox").GetComponent<SmoothMoves.BoneAnimation>().Play("pick_freegold_ani");
            SoundManager.Instance.PlayShot("snd_gold_open");
            StartCoroutine(RewardGoldAni());
        }
        else {
            m_isRewardGoldAniEnd = false;
            StartCoroutine(ResetRewardGoldAni());
        }
    }

    /// <summary>
    /// Puts the reward popup back to its starting state for the next reward: tweens to their start
    /// and the box animation rewound.
    /// </summary>
    public IEnumerator ResetRewardGoldAni() {
        m_pGoldBoxPanel.transform.Find("rewardGold").Find("Label").GetComponent<TweenAlpha>().PlayForward();
        m_pGoldBoxPanel.transform.Find("rewardGold").Find("Label").GetComponent<TweenAlpha>().ResetToBeginning();
        m_pGoldBoxPanel.transform.Find("rewardGold").GetComponent<TweenScale>().ResetToBeginning();
        m_pGoldBoxPanel.transform.Find("rewardGold").GetComponent<TweenPosition>().ResetToBeginning();

        m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").Find("Label").GetComponent<TweenAlpha>().PlayForward();
        m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").Find("Label").GetComponent<TweenAlpha>().ResetToBeginning();
        m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").GetComponent<TweenScale>().ResetToBeginning();
        m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").GetComponent<TweenPosition>().ResetToBeginning();
        m_pGoldBoxPanel.transform.Find("goldBox").GetComponent<SmoothMoves.BoneAnimation>().Rewind("pick_freegold_ani");

        // Waits until the end of the frame before moving and hiding the reward objects, so the
        // position set afterwards is not overwritten by the tweens that were just reset.
        yield return new WaitForEndOfFrame();

        // Both reward objects return to (0, 90) and are hidden, then the whole panel closes.
        m_pGoldBoxPanel.transform.Find("rewardGold").localPosition = new Vector3(0, 90, 0);
        m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").localPosition = new Vector3(0, 90, 0);
        m_pGoldBoxPanel.transform.Find("rewardGold").gameObject.SetActive(false);
        m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").gameObject.SetActive(false);


        // Closing the panel last makes this coroutine the end of the two-press OK cycle started in
        // GoldBoxCheckOK.
        m_pGoldBoxPanel.SetActive(false);
    }

    /// <summary>
    /// Reveals the reward after the box animation, then folds the pending amounts into the currency
    /// display.
    /// </summary>
    public IEnumerator RewardGoldAni() {
        // 1.3 s wait before the reward labels appear on top of the box animation.
        yield return new WaitForSeconds(1.3f);


        // Layout comes from PlayerManager's pending adders, not from OpenGoldBox's arguments. When
        // both are nonzero, gold sits at x = 100 and league points at x = -100, each rising from y
        // 70 to 90; a single reward is centered at x = 0.
        if (PlayerManager.GetInst().GetGoldAdder() != 0 && PlayerManager.GetInst().GetLeaguePointAdder() != 0) {

            m_pGoldBoxPanel.transform.Find("rewardGold").GetComponent<TweenPosition>().to = new Vector3(100, 90, 0);
            m_pGoldBoxPanel.transform.Find("rewardGold").GetComponent<TweenPosition>().from = new Vector3(100, 70, 0);

            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").GetComponent<TweenPosition>().to = new Vector3(-100, 90, 0);
            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").GetComponent<TweenPosition>().from = new Vector3(-100, 70, 0);

            m_pGoldBoxPanel.transform.Find("rewardGold").gameObject.SetActive(true);
            m_pGoldBoxPanel.transform.Find("rewardGold").Find("Label").GetComponent<TweenAlpha>().PlayForward();
            m_pGoldBoxPanel.transform.Find("rewardGold").GetComponent<TweenScale>().PlayForward();
            m_pGoldBoxPanel.transform.Find("rewardGold").GetComponent<TweenPosition>().PlayForward();

            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").gameObject.SetActive(true);
            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").Find("Label").GetComponent<TweenAlpha>().PlayForward();
            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").GetComponent<TweenScale>().PlayForward();
            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").GetComponent<TweenPosition>().PlayForward();
        }
        else if (PlayerManager.GetInst().GetGoldAdder() != 0) {
            m_pGoldBoxPanel.transform.Find("rewardGold").GetComponent<TweenPosition>().to = new Vector3(0, 90, 0);
            m_pGoldBoxPanel.transform.Find("rewardGold").GetComponent<TweenPosition>().from = new Vector3(0, 70, 0);

            m_pGoldBoxPanel.transform.Find("rewardGold").gameObject.SetActive(true);
            m_pGoldBoxPanel.transform.Find("rewardGold").Find("Label").GetComponent<TweenAlpha>().PlayForward();
            m_pGoldBoxPanel.transform.Find("rewardGold").GetComponent<TweenScale>().PlayForward();
            m_pGoldBoxPanel.transform.Find("rewardGold").GetComponent<TweenPosition>().PlayForward();
        }
        else if (PlayerManager.GetInst().GetLeaguePointAdder() != 0) {
            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").GetComponent<TweenPosition>().to = new Vector3(0, 90, 0);
            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").GetComponent<TweenPosition>().from = new Vector3(0, 70, 0);

            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").gameObject.SetActive(true);
            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").Find("Label").GetComponent<TweenAlpha>().PlayForward();
            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").GetComponent<TweenScale>().PlayForward();
            m_pGoldBoxPanel.transform.Find("rewardLeaguePoint").GetComponent<TweenPosition>().PlayForward();
        }

        // After a further 0.3 s, the top bar is told to change whichever currencies have a nonzero
        // pending amount.
        yield return new WaitForSeconds(0.3f);

        if (PlayerManager.GetInst().GetGoldAdder() != 0 && PlayerManager.GetInst().GetLeaguePointAdder() != 0) {
            GameObject.Find("/UI Root/MainPanel/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChangeGold();
            GameObject.Find("/UI Root/MainPanel/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChagneLeaguePoint();
        }
        else if (PlayerManager.GetInst().GetGoldAdder() != 0) {
            GameObject.Find("/UI Root/MainPanel/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChangeGold();
        }
        else if (PlayerManager.GetInst().GetLeaguePointAdder() != 0) {
            GameObject.Find("/UI Root/MainPanel/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChagneLeaguePoint();
        }

        // The adder calculations run around the top bar refresh, followed by the pickup sound.
        PlayerManager.GetInst().GoldAdderCalc();
        PlayerManager.GetInst().LeaguePointAdderCalc();
        GameObject.Find("/UI Root/MainPanel/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().RefreshGoldLeaguePoint();
        PlayerManager.GetInst().GoldAdderCalc();
        PlayerManager.GetInst().LeaguePointAdderCalc();
        SoundManager.Instance.PlayShot("snd_gold_get");
        // One more second, then the OK button comes back so the second press can close the box.
        yield return new WaitForSeconds(1f);
        m_pGoldBoxPanel.transform.Find("OkBtn").gameObject.SetActive(true);
    }
}
