/*
 * Holds the character catalog (m_kCharInfoMap, keyed by csv id), the list of owned characters, the
 * current character and a cache of loaded character resources. The Parse methods take server JSON
 * replies for mounting, buying, gacha and skill slots and update the owned list. They then push
 * gold, league points and quest progress to PlayerManager and QuestTable. New owned entries are
 * built from GetCharInfo, so the catalog must be filled first. Random computer picks use a seeded
 * System.Random set by SetRandomSeed.
 */
using UnityEngine;
using System.Collections.Generic;
using ChemiJson;

public class CharManager
{
    private static CharManager m_pInst;

    private List<CharacterOwn> m_kCharList;
    private CharacterOwn m_pCurChar;

    private bool m_bIsRandomChar;
    private int m_iCharPickCnt;
    private int m_iGachaCharId; 
    private bool m_isNewGacha;

    private List<int> m_kCharUnlockList;

    public Dictionary<string, Object> m_kCharResMap;
    public Dictionary<int, Character> m_kCharInfoMap;

    System.Random m_pRandom;

    public bool m_isImmediatelySoulGemCollection;

    /// <summary>
    /// character.csv type values (Character.GetCharacterType(), an int): 1 sold for cash, 2 hidden
    /// (unlocked by feats, drawn as a black silhouette), 3 bought with league points.
    /// </summary>
    public static class ENUM_CHAR_TYPE
    {
        public const int NORMAL = 1;
        public const int HIDDEN = 2;
        public const int LEAGUE = 3;
    }

    /// <summary>
    /// The gacha list's name for the type drawn black when not owned: the hidden type 2.
    /// </summary>
    public static class ECharacterType
    {
        public const int PLAYABLE = 2;
    }

    public class CharInfo : IReuseCellData
    {
        public int m_Index;
        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }

        public int m_iCharType;
        public int m_iSrl;
        public bool m_isSoulGem;
        public bool m_isGet;
        public List<CharacterOwn.SkillSlot> m_pSkillSlot;
    };    
    

    public CharManager()
    {
        m_kCharList = new List<CharacterOwn>();
        m_kCharUnlockList = new List<int>();


        // Any stored value other than 0 turns random-character mode on. SetRandomCharacter and
        // UnsetRandomCharacter write 1 and 0 back.
        m_bIsRandomChar = (PlayerPrefs.GetInt("RandomChar", 0) == 0) ? false : true;
        m_kCharResMap = new Dictionary<string, Object>();
        m_kCharInfoMap = new Dictionary<int, Character>();
        
    }
    public static CharManager GetInst()
    {
        if (m_pInst == null)
            m_pInst = new CharManager();
        return m_pInst;
    }

    public static void Destroy()
    {
        m_pInst = null;
    }

    public void ParseCharMountData(JsonObjectCollection data)
    {
        // The current character changes only when the mounted id is in the owned list. Otherwise
        // the previous current character stays.
        int iMountCharId = int.Parse(data["mountCharacterCsvId"].GetValue().ToString());

        SetCurCharacter(iMountCharId);

    }
    public void ParseCharBuyData(JsonObjectCollection data)
    {
        int iLeagueRank = int.Parse(data["userLeaguePoint"].GetValue().ToString());
        int iCsvId = int.Parse(data["characterCsvId"].GetValue().ToString());

        PlayerManager.GetInst().SetLeaguePoint(iLeagueRank);
        // Built only to read the catalog's maximum soul gem count; it is never added to the list.
        CharacterOwn newChar = new CharacterOwn(GetCharInfo(iCsvId));

        if (!IsExistCharacter(iCsvId))
        {  
            AddNewChar(iCsvId);
        }

        // A maximum of 0 means the character collects no soul gems. Otherwise the count rises by
        // one and stops at the maximum, e.g. with a maximum of 3, a count of 3 stays 3.
        if (newChar.GetChar().GetMaxSoulGemCnt() != 0 && GetCharacterOwn(iCsvId).GetSoulGemCnt() < newChar.GetChar().GetMaxSoulGemCnt())
            GetCharacterOwn(iCsvId).SetSoulGemCnt(GetCharacterOwn(iCsvId).GetSoulGemCnt() + 1);

        // Type 2 is the hidden type in ENUM_CHAR_TYPE.
        QuestTable.GetInst().QuestCheckHiddenCharCnt(GetCharacterCountOwn(2));
        QuestTable.GetInst().QuestCheckCharCnt(GetCharacterList().Count);
    }
    public void ParseCharGachaData(JsonObjectCollection data)
    {
        JsonObjectCollection characterData = (JsonObjectCollection)data["character"];
        // m_iGachaCharId and m_isNewGacha stay set after this call, so they can be read later
        // through GetCharGachaId and GetIsNewGacha.
        m_iGachaCharId = int.Parse(data["characterCsvId"].GetValue().ToString());

        if (!IsExistCharacter(m_iGachaCharId))
        {
            m_isNewGacha = true;
            AddNewChar(m_iGachaCharId);
        }
        else
        {
            m_isNewGacha = false;
        }

        CharacterOwn pCo = GetCharacterOwn(m_iGachaCharId);

        if (pCo.GetChar().GetMaxSoulGemCnt() != 0 && pCo.GetSoulGemCnt() < pCo.GetChar().GetMaxSoulGemCnt())
            pCo.SetSoulGemCnt(pCo.GetSoulGemCnt() + 1);

        JsonObjectCollection userData = (JsonObjectCollection)data["user"];
        PlayerManager.GetInst().SetGold(int.Parse( userData["gold"].GetValue().ToString()));
        PlayerManager.GetInst().m_iCharacterGachaTicketCnt = int.Parse(userData["characterGachaTicketCnt"].GetValue().ToString());
        // GameObject.Find returns null when no object named SceneMaker exists. This reply must
        // therefore arrive while that object, with a shop_sceneMaker component, is in the scene.
        GameObject.Find("SceneMaker").GetComponent<shop_sceneMaker>().m_isAdChance = bool.Parse(data["isAdChance"].GetValue().ToString());

        // Counts on from the value set by SetCharGachaCount, one step per gacha reply.
        m_iCharPickCnt++;

        QuestTable.GetInst().QuestCheckPickCnt(m_iCharPickCnt);
    }

    public void ParseCharSkillEquipData(JsonObjectCollection data)
    {
        PlayerManager.GetInst().ParseRewardData((JsonObjectCollection)data["reward"]);
    }

    public void ParseCharSkillSlotOpenData(JsonObjectCollection data)
    {
        int iCharId = int.Parse(data["characterCsvId"].GetValue().ToString());
        int iMaxSkillCnt = int.Parse(data["maxSkillCnt"].GetValue().ToString());
        int iGold = int.Parse(data["userGold"].GetValue().ToString());


        // Opens slots 0 up to maxSkillCnt - 1. The character must be owned, since GetCharacterOwn
        // returns null otherwise.
        for (int i = 0; i < iMaxSkillCnt; i++)
            GetCharacterOwn(iCharId).OpenSkillSlot(i);

        PlayerManager.GetInst().SetGold(iGold);
    }

    public List<int> CharUnlockList
    {
        get { return m_kCharUnlockList; }
    }

    public void InitCharacters(int iCsvId)
    {
        // Ids below 100 and ids missing from the catalog are skipped. Unlike AddNewChar, this adds
        // without an ownership check and opens no skill slots.
        if (iCsvId < 100)
            return;
        Character pc = GetCharInfo(iCsvId);
        if (pc == null)
        {
            return;
        }
        

        CharacterOwn pCo = new CharacterOwn(pc);


        m_kCharList.Add(pCo);

    }

    public void AddNewChar(int iCharId)
    {
        if (!IsExistCharacter(iCharId))
        {
            CharacterOwn pCo = new CharacterOwn(GetCharInfo(iCharId));
			// Opens the first GetFirstOpenSkillSlot slots, e.g. 2 opens slots 0 and 1. The id must
			// be in the catalog, or GetCharInfo returns null.
			for(int i = 0 ; i < GetCharInfo(iCharId).GetFirstOpenSkillSlot() ; i++)
				pCo.OpenSkillSlot(i);
            m_kCharList.Add(pCo);
        }
    }

    public bool IsExistCharacter(int iId)
    {
        // Id 99 counts as owned without being in the list.
        if (iId == 99)
            return true;
        foreach(CharacterOwn pCo in m_kCharList)
        {
            if (pCo.GetChar().GetId() == iId)
                return true;
        }

        return false;
    }

    public void SetRandomSeed(int iSeed)
    {
        m_pRandom = new System.Random(iSeed);
    }

    public void SetRandomCharacter()
    {
        SetIsRandomChar(true);
        PlayerPrefs.SetInt("RandomChar", 1);
    }

    public void UnsetRandomCharacter()
    {
        SetIsRandomChar(false);
        PlayerPrefs.SetInt("RandomChar", 0);
    }

    public void SetCurCharacter(int iCharId)
    {
        // Every match is applied, so with duplicate ids the last one wins. No match leaves
        // m_pCurChar unchanged.
        foreach (CharacterOwn pc in m_kCharList)
            if (pc.GetChar().GetId() == iCharId)
                SetCurCharacter(pc);
    }

    public CharacterOwn GetCharacterOwn(int iCharId)
    {
        foreach(CharacterOwn pc in m_kCharList)
            if (pc.GetChar().GetId() == iCharId)
                return pc;
        return null;
    }

    public List<CharacterOwn> GetCharacterList()
    {
        return m_kCharList;
    }

    public CharacterOwn GetRandomCharacter()
    {
        // UnityEngine.Random.Range with ints excludes the upper bound, so any owned index can come
        // out. The list must not be empty.
        return m_kCharList[Random.Range(0, m_kCharList.Count)];
    }

    public int PickRandomComCharId()
    {
        // SetRandomSeed must run first, because m_pRandom is null until then.
        System.Random rNum = m_pRandom;
        int iSeed;
        int iCountCom;
        while (true)
        {
            // Draws a position in the catalog and walks the dictionary to that position. It
            // returns that key only if the character is type 1; any other type leads to a fresh
            // draw. The catalog needs at least one type-1 entry for the loop to end.
            iSeed = rNum.Next(0, m_kCharInfoMap.Count);
            iCountCom = 0;
            foreach (var kKV in m_kCharInfoMap)
            {
                if (iCountCom == iSeed)
                {
                    if (kKV.Value.GetCharacterType() == 1)
                        return kKV.Key;
                    break;
                }
                iCountCom++;
            }
        }
    }

    public bool GetIsNewGacha()
    {
        return m_isNewGacha;
    }

    public int GetCharGachaId()
    {
        return m_iGachaCharId;
    }

    public void SetCharGachaCount(int count)
    {
        m_iCharPickCnt = count;
    }

    public bool GetIsRandomChar()
    {
        return m_bIsRandomChar;
    }

    public void SetIsRandomChar(bool isRandom)
    {
        m_bIsRandomChar = isRandom;
    }

    public void SetCurCharacter(CharacterOwn pCo)
    {
        m_pCurChar = pCo;
    }

    public CharacterOwn GetCurCharacter()
    {
        return m_pCurChar;
    }

    public Dictionary<int, Character> GetCharMap()
    {
        return m_kCharInfoMap;
    }

    public void ClearCharRes()
    {
        m_kCharResMap.Clear();
    }

    public void AllLoadCharObj()
    {
        // Ids 100 through 109 must all be in the catalog, or the dictionary indexer throws. Names
        // already cached are not loaded again.
        for (int i = 100; i < 110; i++)
        {
            if (m_kCharResMap.ContainsKey(m_kCharInfoMap[i].GetName()))
            {
                continue;
            }
            
            m_kCharResMap[m_kCharInfoMap[i].GetName()] = Resources.Load("Maps/char/" + m_kCharInfoMap[i].GetName() + "/" + m_kCharInfoMap[i].GetName());
        }
    }

    public Object GetCharObj(string name)
    {
        // Loads on first request and caches the result by name, including the null Resources.Load
        // returns when no such resource exists.
        if (!m_kCharResMap.ContainsKey(name))
            m_kCharResMap[name] = Resources.Load("Maps/char/" + name + "/" + name);
        return m_kCharResMap[name];
    }

    public Character GetCharInfo(int iId)
    {
        if (m_kCharInfoMap.ContainsKey(iId))
            return m_kCharInfoMap[iId];
        else
            return null;
    }

    public int GetCharacterCountOwn(int iType)
    {
        int iCount = 0;
        // Id 99 is left out, and only active characters of the given type are counted.
        // GetCharacterCountMax applies the same rule to the whole catalog.
        foreach (CharacterOwn pc in GetCharacterList())
        {
            if (pc.GetChar().GetId() == 99)
                continue;

            if (pc.GetChar().GetCharacterType() == iType && pc.GetChar().GetActive())
                iCount++;
        }
        return iCount;
    }

    public int GetCharacterCountMax(int iType)
    {
        int iCount = 0;
        foreach (var kKV in m_kCharInfoMap)
        {
            Character pChar = kKV.Value;
            if (pChar.GetId() == 99)
                continue;

            if (pChar.GetCharacterType() == iType && pChar.GetActive())
                iCount++;
        }
        return iCount;
    }
}
