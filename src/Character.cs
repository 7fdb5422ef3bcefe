/*
 * Character holds fixed catalogue data given to its constructor (id, type, resource name,
 * per-store prices, sale and active flags, mode, league point, soul gem cap, first open slot
 * count) and exposes it through getters, with display name and explanation read as localized text
 * keyed by id. CharacterOwn wraps one Character for a user, adding a soul gem count and a fixed
 * number of skill slots that start closed and empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class Character
{
    public const int BASIC = 0;
    public const int NORMAL = 1;
    public const int HIDDEN = 2;
    public const int LIMITED = 3;
    private int m_iId;
    /********************************
     * 인게임에서 사용되는 캐릭터 스킬 모델
     ********************************/
    private int m_iType;
    private string m_strResName;
    private bool m_isSale;

    private int m_iModeType;
    private bool m_isActive;
    private string m_strSubComent;
    private int m_iMaxSoulGemCnt;
    private int m_iFirstSlotOpenCount;
    private float m_fPriceByGoogle;
    private float m_fPriceByApple;

    private int m_iLeaguePoint;

    /// <summary>
    /// The isSell argument becomes the sale flag; prices and counts are stored as given, without
    /// checks or conversion.
    /// </summary>
    public Character(int iId, int iType, string strResName, float fPriceByGoogle, float fPriceByApple, bool isSell, int iModeType, int iLeaguePoint, bool isActive, string strSubComent, int iMaxSoulGemCnt, int iFirstSlotOpenCount)
    {
        m_iId = iId;
        m_iType = iType;
        m_strResName = strResName;
        m_iModeType = iModeType;
        m_iLeaguePoint = iLeaguePoint;
        m_strSubComent = strSubComent;
        m_iMaxSoulGemCnt = iMaxSoulGemCnt;
        m_fPriceByApple = fPriceByApple;
        m_fPriceByGoogle = fPriceByGoogle;
        m_isSale = isSell;
        m_isActive = isActive;
        m_iFirstSlotOpenCount = iFirstSlotOpenCount;
    }

    public int GetFirstOpenSkillSlot()
    {
        return m_iFirstSlotOpenCount;
    }

    public string GetSubComent()
    {
        return m_strSubComent;
    }

    public int GetId()
    {
        return m_iId;
    }

    public float GetPriceByApple()
    {
        return m_fPriceByApple;
    }

    public float GetPriceByGoogle()
    {
        return m_fPriceByGoogle;
    }

    public string GetName()
    {
        return m_strResName;
    }

    public string GetShowName()
    {
        // Localized text key is "CHARNAME_" plus the id, for example id 7 gives "CHARNAME_7".
        return LanguageManager.GetInst().GetText("CHARNAME_" + m_iId);
    }

    public int GetModeType()
    {
        return m_iModeType;
    }

    public int GetCharacterType()
    {
        return m_iType;
    }

    public string GetExplain()
    {
        // Same lookup pattern as GetShowName but with the "CHARVOICE_" prefix.
        return LanguageManager.GetInst().GetText("CHARVOICE_" + m_iId);
    }
	
    public bool IsSale()
    {
        return m_isSale;
    }
    public int GetLeaguePoint()
    {
        return m_iLeaguePoint;
    }
	
    public bool GetActive()
    {
        return m_isActive;
    }
	
    public int GetMaxSoulGemCnt()
    {
        return m_iMaxSoulGemCnt;
    }
}

public class CharacterOwn
{
    /*********************************
     * 유저가 보유하고있는 캐릭터 모델
     *********************************/
    public class SkillSlot
    {
        /// <summary>
        /// Open flag; EquipSkill places a skill only into a slot where this is true.
        /// </summary>
        public bool m_isOpne;
        public SkillOwn m_pSkill;
    }

    private Character m_pChar;
    private List<SkillSlot> m_lSkillList;

    /// 캐릭터의 소울젬 갯수
    private int m_iSoulGemCnt;

    public CharacterOwn(Character pChar)
    {
        m_pChar = pChar;
        
        m_lSkillList = new List<SkillSlot>();
        // Slot count comes from the CHARACTER_MAX_SKILL_CNT constant, parsed again on every loop
        // test; a non-numeric value makes int.Parse throw.
        for (int i = 0; i < int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT")); i++)
        {
            SkillSlot slot = new SkillSlot();
            slot.m_isOpne = false;
            slot.m_pSkill = null;
            m_lSkillList.Add(slot);
        }
    }

    /// <summary>
    /// slotId indexes the list directly; a value outside 0 to count minus one throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void OpenSkillSlot(int slotId)
    {
        m_lSkillList[slotId].m_isOpne = true;
    }
    /// <summary>
    /// Equipping into a closed slot is silently ignored; an open slot gets a new SkillOwn,
    /// replacing any skill already there.
    /// </summary>
    public void EquipSkill(int slotId, Skill skill)
    {
        if (m_lSkillList[slotId].m_isOpne)
        {
            m_lSkillList[slotId].m_pSkill = new SkillOwn(skill);
        }
    }
    public void SetSoulGemCnt(int count)
    {
        m_iSoulGemCnt = count;
    }
    public int GetSoulGemCnt()
    {
        return m_iSoulGemCnt;
    }
	
    public Character GetChar() { return m_pChar; }
    /// <summary>
    /// Returns the live list, so changes made by callers affect this character's slots.
    /// </summary>
    public List<SkillSlot> GetSkillSlotList() { return m_lSkillList; }
}
