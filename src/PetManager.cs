/*
 * Holds pet definition tables, the player's owned pets, the mounted pet and gacha results in a
 * lazily created single instance. The parse methods take server JSON responses and update owned
 * pets, the current pet and values on PlayerManager. Lookups are linear scans over lists and
 * return 0 or null when nothing matches. Nothing here adds to the definition tables; the getters
 * return the live lists by reference. Because AddPetOwn resolves pets through m_kPetInfoMap, the
 * definitions must be in place before any gacha data is parsed.
 */
using UnityEngine;
using System.Collections.Generic;
using ChemiJson;

public class PetManager {

    /// <summary>
    /// Holds one row for each grade and level pair. GetMaxLevel counts these rows per grade, so a
    /// grade's level count equals its number of rows.
    /// </summary>
    public class PetGradeInfo
    {
        public int iGrade;
        public int iLevel;
        public int iLevelUpGold;
        public int iSellGold;

        public PetGradeInfo(int grade, int level, int levelUpGold, int sellGold)
        {
            iGrade = grade;
            iLevel = level;
            iLevelUpGold = levelUpGold;
            iSellGold = sellGold;
        }
    }

    public class PetGradeReward
    {
        public int m_iGrade;
        public int m_iRewardPoint;

        public PetGradeReward(int grade, int reward)
        {
            m_iGrade = grade;
            m_iRewardPoint = reward;
        }
    }

    public class PetPointInfo
    {
        public int m_iId;
        public int m_iPetPoint;

        public PetPointInfo(int id, int point)
        {
            m_iId = id;
            m_iPetPoint = point;
        }
    }

    public class PetLevelInfo
    {
        public int iGroup;
        public int iLevel;
        public float fSkillRate;

        public PetLevelInfo(int group, int level, float skillRate)
        {
            iGroup = group;
            iLevel = level;
            fSkillRate = skillRate;
        }
    }

    static PetManager m_pInst;

    /// <summary>
    /// Caches loaded resources by name. GetPetObj fills it and ClearPetRes empties it.
    /// </summary>
    private Dictionary<string, Object> m_kPetResMap;
    private List<Pet> m_kPetInfoMap;
    private List<PetGradeInfo> m_kPetGradeInfo;
    private List<PetLevelInfo> m_kPetLevelInfo;
    private List<PetGradeReward> m_kPetGradeRewardPoint;
    private List<PetPointInfo> m_kPetPointInfo;
    /// <summary>
    /// Contains no two entries with the same pet id, because AddPetOwn checks IsExistPet before
    /// adding.
    /// </summary>
    private List<PetOwn> m_kPetList;
    /// <summary>
    /// The mounted pet. It is null when no pet is mounted or when the mounted id is not owned.
    /// </summary>
    private PetOwn m_pCurPet;
    private List<int> m_kPetUnlockList;
    /// <summary>
    /// The two gacha parsers set these fields: the id that was drawn, and whether that pet was not
    /// owned before the draw.
    /// </summary>
    public bool m_isNewGacha;
    public int m_iGachaPetId;
    public bool m_isDirectPetPoint;

    public PetManager() {

        m_kPetGradeInfo = new List<PetGradeInfo>();
        m_kPetLevelInfo = new List<PetLevelInfo>();
        m_kPetResMap = new Dictionary<string, Object>();
        m_kPetGradeRewardPoint = new List<PetGradeReward>();
        m_kPetPointInfo = new List<PetPointInfo>();
        m_kPetInfoMap = new List<Pet>();
        m_kPetList = new List<PetOwn>();
        m_kPetUnlockList = new List<int>();
    }

    public static PetManager GetInst()
    {
        if (m_pInst == null)
        {
            m_pInst = new PetManager();
        }
        return m_pInst;
    }

    /// <summary>
    /// The next GetInst call builds a fresh manager with all lists empty.
    /// </summary>
    public static void Destroy()
    {
        m_pInst = null;
    }

    public List<int> PetUnlockList
    {
        get { return m_kPetUnlockList; }
    }

    public bool IsExistPet(int iId)
    {
        foreach(PetOwn petOwn in m_kPetList)
        {
            if(petOwn.GetPet().GetId() == iId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Duplicate ids are ignored. The id must exist in m_kPetInfoMap, because GetSkill is called on
    /// the result of GetPetInfo, which returns null for unknown ids.
    /// </summary>
    public void AddPetOwn(int iPetId, int iPetLevel)
    {
        if (IsExistPet(iPetId) == false)
        {
            PetOwn petOwn = new PetOwn(GetPetInfo(iPetId), iPetLevel,GetPetInfo(iPetId).GetSkill());
            m_kPetList.Add(petOwn);
        }
    }

    /// <summary>
    /// An id that is not owned clears the current pet instead of keeping the previous one.
    /// </summary>
    public void SetCurPet(int iPetId)
    {
        if (IsExistPet(iPetId))
        {
            m_pCurPet = GetPetOwn(iPetId);
        }
        else
        {
            m_pCurPet = null;
        }
    }
    /// <summary>
    /// Updates the level of every matching entry. An unknown id changes nothing.
    /// </summary>
    void SetPetOwn (int iPetId, int iPetLevel)
    {
        for (int i = 0; i<m_kPetList.Count; i++)
        {
            if (m_kPetList[i].GetPet().GetId() == iPetId)
            {
                m_kPetList[i].SetLevel(iPetLevel);
            }
        }
    }

    public PetOwn GetPetOwn(int iPetId)
    {
        if (m_kPetList != null)
        {
            foreach (PetOwn petOwn in m_kPetList)
            {
                if (petOwn.GetPet().GetId() == iPetId)
                {
                    return petOwn;
                }

            }
            return null;
        }
        return  null;
    }

    public List<PetOwn> GetPetList()
    {
        return  m_kPetList;
    }

    /// <summary>
    /// Checks ownership before AddPetOwn, so m_isNewGacha reflects the state before the draw. A
    /// GameObject named SceneMaker must exist, because GameObject.Find returns null otherwise. This
    /// path always sets m_isAdChance to false.
    /// </summary>
    public void PrasePetPointGachaData(JsonObjectCollection data)
    {
        m_iGachaPetId = int.Parse(data["petCsvId"].GetValue().ToString());
        
        if (IsExistPet(m_iGachaPetId))
        {
            m_isNewGacha = false;
        }
        else
        {
            m_isNewGacha = true;
            AddPetOwn(m_iGachaPetId, 1);
        }

        JsonObjectCollection user = (JsonObjectCollection)data["user"];
        PlayerManager.GetInst().m_iPetPoint = int.Parse(user["petPoint"].GetValue().ToString());
        GameObject.Find("SceneMaker").GetComponent<pet_sceneMaker>().m_isAdChance = false;
    }

    /// <summary>
    /// Unlike the point gacha, this also reads the ticket count, gold and the ad-chance flag from
    /// the response.
    /// </summary>
    public void ParsePetGachaData(JsonObjectCollection data)
    {
        m_iGachaPetId = int.Parse(data["petCsvId"].GetValue().ToString());

        if (IsExistPet(m_iGachaPetId) == false)
        {
            m_isNewGacha = true;
            AddPetOwn(m_iGachaPetId, 1);
        }
        else
        {
            m_isNewGacha = false;
        }
        JsonObjectCollection player = (JsonObjectCollection)data["user"];
        PlayerManager.GetInst().m_iPetGachaTicketCnt = int.Parse(player["petGachaTicketCnt"].GetValue().ToString());
        PlayerManager.GetInst().m_iPetPoint = int.Parse(player["petPoint"].GetValue().ToString());
        GameObject.Find("SceneMaker").GetComponent<pet_sceneMaker>().m_isAdChance = bool.Parse(data["isAdChance"].GetValue().ToString());
        PlayerManager.GetInst().SetGold( int.Parse(player["gold"].GetValue().ToString()));
    }

    /// <summary>
    /// A null mountPetCsvId clears the mount. Any other id goes through SetCurPet, which also
    /// clears the mount when the pet is not owned.
    /// </summary>
    public void ParsePetMountData(JsonObjectCollection data)
    {
        if (data["mountPetCsvId"].GetValue() != null)
        {
            SetCurPet(int.Parse(data["mountPetCsvId"].GetValue().ToString()));
        }
        else
        {
            m_pCurPet = null;
        }
    }

    /// <summary>
    /// Applies the gold returned by the server, then sets the pet's new level. An unowned id
    /// updates only the gold.
    /// </summary>
    public void ParsePetUpData(JsonObjectCollection data)
    {
        JsonObjectCollection petData = (JsonObjectCollection)data["pet"];
        int petCsvId = int.Parse(petData["petCsvId"].GetValue().ToString());
        int petLevel = int.Parse(petData["level"].GetValue().ToString());
        int userGold = int.Parse(data["userGold"].GetValue().ToString());

        PlayerManager.GetInst().SetGold(userGold);
        SetPetOwn(petCsvId,petLevel);
    }

    /// <summary>
    /// Returns the cost from the first row that matches both grade and level. A missing pair yields
    /// 0, which cannot be told apart from a free level-up.
    /// </summary>
    public int GetPetLevelUpGold(int grade,int level)
    {
        for(int i = 0; i < m_kPetGradeInfo.Count; i++)
        {
            if(m_kPetGradeInfo[i].iGrade == grade && m_kPetGradeInfo[i].iLevel == level)
            {
                return m_kPetGradeInfo[i].iLevelUpGold;
            }
        }
        return 0;
    }

    /// <summary>
    /// Only the first row of the grade, in list order, supplies the sell price.
    /// </summary>
    public int GetPetSellGold(int grade)
    {
        for(int i = 0; i < m_kPetGradeInfo.Count; i++)
        {
            if(m_kPetGradeInfo[i].iGrade == grade)
            {
                return m_kPetGradeInfo[i].iSellGold;
            }
        }
        return 0;
    }

    /// <summary>
    /// For example, grade 2 listed with levels 1 to 5 gives 5. Duplicate or skipped levels would
    /// make the count differ from the highest level.
    /// </summary>
    public int GetMaxLevel(int grade)
    {
        int iMaxLevel = 0;

        for(int i =0; i < m_kPetGradeInfo.Count; i++)
        {
            if(m_kPetGradeInfo[i].iGrade == grade)
            {
                iMaxLevel++;
            }
        }

        return iMaxLevel;
    }

    public PetOwn GetCurPet()
    {
        return m_pCurPet;
    }

    public List<Pet> GetPetMap()
    {
        return  m_kPetInfoMap;
    }

    public List<PetGradeInfo> GetPetGradeMap()
    {
        return m_kPetGradeInfo;
    }

    public List<PetLevelInfo> GetPetLevelMap()
    {
        return m_kPetLevelInfo;
    }
    
    public List<PetGradeReward> GetPetGradeRewardList()
    {
        return m_kPetGradeRewardPoint;
    }

    /// <summary>
    /// Returns 0 when the grade has no reward row.
    /// </summary>
    public int GetPetGradeReward(int grade)
    {
        for(int i = 0; i < m_kPetGradeRewardPoint.Count; i++)
        {
            if(m_kPetGradeRewardPoint[i].m_iGrade == grade)
            {
                return m_kPetGradeRewardPoint[i].m_iRewardPoint;
            }
        }
        return 0;
    }

    public List<PetPointInfo> GetPetPointInfo()
    {
        return m_kPetPointInfo;
    }
    public void ClearPetRes()
    {
        m_kPetResMap.Clear();
    }

    /// <summary>
    /// For example, name "cat" loads "Maps/pet/cat/cat". The key is stored even when Resources.Load
    /// returns null, so a failed load is cached as null.
    /// </summary>
    public Object GetPetObj(string name)
    {
        if (m_kPetResMap.ContainsKey(name) == false )
        {
            m_kPetResMap[name] = Resources.Load("Maps/pet/" + name + "/" + name);
        }
        return m_kPetResMap[name];
    }

    public Pet GetPetInfo(int iId)
    {
        for (int i = 0; i < m_kPetInfoMap.Count; i++)
        {
            if (m_kPetInfoMap[i].GetId() == iId)
            {
                return m_kPetInfoMap[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on both group and level, and returns 0 when no row matches.
    /// </summary>
    public float GetPetSkillRate(int group, int level)
    {
        for(int i =0; i < m_kPetLevelInfo.Count; i++)
        {
            if(group == m_kPetLevelInfo[i].iGroup && level == m_kPetLevelInfo[i].iLevel)
            {
                return m_kPetLevelInfo[i].fSkillRate;
            }
        }
        return 0;
    }
}
