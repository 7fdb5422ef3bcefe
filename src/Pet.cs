/*
 * Pet holds catalogue data for a pet, resolves its Skill from SkillManager by skill id when
 * constructed, and reads its display name as localized text keyed by id. PetOwn pairs a Pet with a
 * user's level and a SkillOwn built from the skill passed in, and derives a sell price from the
 * upgrade gold of the levels already gained.
 */
using UnityEngine;

public class Pet
{
    private int m_iId;
    private int m_iGrade;
    private int m_iBestCharacterCsvId;
    private string m_strName;
    /// <summary>
    /// Holds a float rate even though the name carries an int prefix.
    /// </summary>
    private float m_iBestCharacterPlusSkillRate;
    private int m_skillUpRateType;
    private bool m_isActive;
    //추가 스킬 설명.
    private string m_strSubComentKey;
    /// 펫의 스킬
    private Skill m_cSkill;

    public Pet(int id, string name, int grade, int bestCharacterCsvId, int skillCsvId, float bestCharacterPlusSkillRate, int skillUpRateType, bool isActive, string strSubComentKey)
    {
        m_iId = id;
        m_iGrade = grade;
        m_iBestCharacterCsvId = bestCharacterCsvId;
        m_iBestCharacterPlusSkillRate = bestCharacterPlusSkillRate;
        m_strName = name;
        // The Skill is resolved once here from skillCsvId, not on each GetSkill call.
        m_cSkill = SkillManager.GetInst().GetSkill(skillCsvId);
        m_skillUpRateType = skillUpRateType;
        m_isActive = isActive;
        m_strSubComentKey = strSubComentKey;
    }

    //펫 아이디.
    public int GetId()
    {
        return m_iId;
    }

    //등급.
    public int GetGrade()
    {
        return m_iGrade;
    }

    // 베스트캐릭터 csv id
    public int GetBestCharacterCsvId()
    {
        return m_iBestCharacterCsvId;
    }

    // 최고 스킬 적용시 올리는 비율.
    public float GetBestCharacterPlusSkillRate()
    {
        return m_iBestCharacterPlusSkillRate;
    }

    //이름.
    public string GetName()
    {
        return m_strName;
    }
    public string GetShowName()
    {
        return LanguageManager.GetInst().GetText("PETNAME_" + m_iId);
    }
    //스킬.
    public Skill GetSkill()
    {
        return m_cSkill;
    }

    //펫 스킬 성장 타입.
    public int GetSkillUpRateType()
    {
        return m_skillUpRateType;
    }

    public bool GetActive()
    {
        return m_isActive;
    }

    public string GetSubComentKey()
    {
        return m_strSubComentKey;
    }
}

public class PetOwn
{
    /********************************
     * 유저가 보유한 펫 모델
     ********************************/
    public SkillOwn m_pSkill;

    /// 펫의 레벨
    private int m_iLevel;
    private Pet m_pPet;

    public PetOwn(Pet pPet, int iLevel, Skill pSkill)
    {
        m_iLevel = iLevel;
        m_pPet = pPet;
        // The SkillOwn is built from the pSkill argument, not from the Pet's own skill.
        m_pSkill = new SkillOwn(pSkill);
    }

    public Pet GetPet()
    {
        return m_pPet;
    }

    public int GetLevel()
    {
        return m_iLevel;
    }

    public void SetLevel(int iLevel)
    {
        m_iLevel = iLevel;
    }

    //펫의 스킬이 증가하는 수치를 돌려준다.
    public int GetSkillPlusRate()
    {
        // Passes through the Pet's skill-up-rate type unchanged; there is no per-level
        // calculation.
        return m_pPet.GetSkillUpRateType();
    }
   
    //펫의 판매가격을 돌려준다.(레벨업할 때 소모된 골드)
    public int GetSellPrice()
    {
        // Sums the upgrade gold for levels 1 through m_iLevel minus one; for example level 4 adds
        // the costs for 1, 2 and 3, while level 1 or lower sells for 0.
        int price = 0;

        for (int i = 1; i <= m_iLevel-1; i++)
            price += ExpTable.GetInst().GetPetUpgradeGold(GetPet().GetId(), i);
            
        return price;
    }
}
