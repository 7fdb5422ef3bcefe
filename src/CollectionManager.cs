/*
 * Stores collection definitions, each a reward plus a list of conditions, and tests whether all
 * conditions of one collection are met. CollectionCheck reads owned characters and their soul gem
 * counts from CharManager, and the ad point total from PlayerManager. Both must be filled before
 * checking.
 */
using UnityEngine;
using System.Collections.Generic;
using ChemiJson;

public class CollectionManager {
    private static CollectionManager m_pInst;

    /// <summary>
    /// 콜렉션 랜더정보
    /// </summary>
    public class CollectionInfo : IReuseCellData
    {
        public int m_Index;
        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }
        public int m_iId;
        public Data m_pReward;
        public List<Data> m_lConditionList;
    };
    /// <summary>
    /// 콜렉션 데이타
    /// </summary>
    public class Collection {
        public int m_iId;
        public Data m_pReward;
        public List<Data> m_lConditionList;
    }
    /// <summary>
    /// 정렬 데이타
    /// </summary>
    public class SortCollection {
        public float m_fComplete;
        public Collection m_pCollection;
    }

    /// <summary>
    /// One condition or reward entry. In CollectionCheck, m_iType selects the rule, m_iRefId names
    /// a character id for types 1 and 2, and m_iRef holds the threshold for types 2 and 3.
    /// </summary>
    public class Data {
        public int m_iType;
        public int m_iRefId;
        public int m_iRef;
    }

    public List<Collection> m_lCollectionList;
    public CollectionManager()
    {
        m_lCollectionList = new List<Collection>();
       
    }

    public static CollectionManager GetInst()
    {
        if (m_pInst == null)
            m_pInst = new CollectionManager();
        return m_pInst;
    }

    public static void Destroy()
    {
        m_pInst = null;
    }

    public bool CollectionCheck(int id) {
        for (int i = 0; i < m_lCollectionList.Count; i++) {
            if (m_lCollectionList[i].m_iId == id) {
                // One flag per condition, all false at first. A condition type other than 1, 2 or
                // 3 stays false, so its collection never completes.
                List<bool> checkList = new List<bool>();
                for (int j = 0; j < m_lCollectionList[i].m_lConditionList.Count; j++) {
                    checkList.Add(false);
                }
                for (int j = 0; j < m_lCollectionList[i].m_lConditionList.Count; j++) {
                    if (m_lCollectionList[i].m_lConditionList[j].m_iType == 1) {
                        for (int k = 0; k < CharManager.GetInst().GetCharacterList().Count; k++) {
                            if (CharManager.GetInst().GetCharacterList()[k].GetChar().GetId() == m_lCollectionList[i].m_lConditionList[j].m_iRefId) {
                                checkList[j] = true;
                                break;
                            }
                        }
                    }
                    else if (m_lCollectionList[i].m_lConditionList[j].m_iType == 2){
                        for (int k = 0; k < CharManager.GetInst().GetCharacterList().Count; k++) {
                            // Type 2 needs the character owned with at least m_iRef soul gems,
                            // e.g. m_iRef 3 passes with 3 gems and fails with 2.
                            if (CharManager.GetInst().GetCharacterList()[k].GetChar().GetId() == m_lCollectionList[i].m_lConditionList[j].m_iRefId && CharManager.GetInst().GetCharacterList()[k].GetSoulGemCnt() >= m_lCollectionList[i].m_lConditionList[j].m_iRef) {
                                checkList[j] = true;
                                break;
                            }
                        }
                    }
                    else if (m_lCollectionList[i].m_lConditionList[j].m_iType == 3) {
                        // Type 3 compares the player's m_iAdShowPoint against m_iRef.
                        if (PlayerManager.GetInst().m_iAdShowPoint >= m_lCollectionList[i].m_lConditionList[j].m_iRef) {
                            checkList[j] = true;
                        }
                    }
                }
                int compCount = 0;
                for (int j = 0; j < checkList.Count; j++) {
                    if (checkList[j])
                        compCount++;
                }
                // True only when every flag is set, so a collection with no conditions (0 of 0
                // met) counts as complete. Take a type 1 condition that is met and a type 3
                // threshold of 5 with ad points at 3: 1 of 2 is met, and the result is false.
                if (checkList.Count == compCount)
                    return true;
                return false;
            }
        }
        // An id with no collection counts as not complete.
        return false;
    }

    public Collection GetCollection(int id) {
        for (int i = 0; i < m_lCollectionList.Count; i++) {
            if (m_lCollectionList[i].m_iId == id) {
                return m_lCollectionList[i];
            }
        }
        return null;
    }

    public List<Collection> GetCollectionList() {
        return m_lCollectionList;
    }

}
