/*
 * Turns server event data into two kinds of records: timed buffs with a type and rate, and daily
 * events with rewards for each day. ParseEventBuff builds the buff and daily lists, and dailies
 * the server reports as processed also go into m_lProcDailyList. ParseDaily then fills in the day
 * rewards for one of those two lists, chosen by m_isAutoShow. It leaves the indexes of the filled
 * entries in m_lRewardList, sorted by m_iType. The gold and rank point flags are plain switches
 * that callers set and read.
 */
using UnityEngine;
using System.Collections.Generic;
using ChemiJson;

public class EventManager {

    public class BuffInfo
    {
        /// <summary>
        /// Values start at 1 and follow in order, so GAMEENDGOLD is 2 and CHARGACHAUP is 5.
        /// ParseEventBuff casts the server's ref.type straight into this enum.
        /// </summary>
        public enum Type
        {
            GAMEENDRANKPOINT = 1,
            GAMEENDGOLD,
            ADREWARDGOLD,
            PETGACHAUP,
            CHARGACHAUP
        }

        public int m_iSrl;
        public string m_strName;
        public int m_iStartData;
        public int m_iEndDate;
        public Type m_iRefType;
        public int m_iRefRate;
        public int m_iRefTarget;
    }

    public class DailyInfo
    {
        public int m_iSrl;
        public int m_iType;
        public string m_strName;
        public int m_iStartDate;
        public int m_iEndDate;
        public int m_iProgress;
        public bool m_isShowDailyAnimation;
        public List<DailyContent> m_lRewardContent;

    }
    public class DailyContent
    {
        public int m_iDay;
        public int m_iRewardType;
        public int m_iRewardRefId;
        public int m_iRewardRef;
    }
    private List<BuffInfo> m_lBuffList;
    private List<DailyInfo> m_lDailyList;
    private List<DailyInfo> m_lProcDailyList;
    private static EventManager m_pInst;
    private bool m_isGameEndRankPointBuff;
    private bool m_isGameEndGoldBuff;
    public int m_iNowShowDailyIndex;
    /// <summary>
    /// Indexes into m_lDailyList or m_lProcDailyList, depending on the value of m_isAutoShow when
    /// ParseDaily last ran.
    /// </summary>
    public List<int> m_lRewardList;
    /// <summary>
    /// Set by callers before ParseDaily: false fills m_lDailyList, and true fills m_lProcDailyList.
    /// </summary>
    public bool m_isAutoShow;
    public EventManager()
    {
        m_lBuffList = new List<BuffInfo>();
        m_lDailyList = new List<DailyInfo>();
        m_lRewardList = new List<int>();
        m_lProcDailyList = new List<DailyInfo>();

    }
    public static EventManager GetInst()
    {
        if (m_pInst == null)
            m_pInst = new EventManager();
        return m_pInst;
    }

    public static void Destroy()
    {
        m_pInst = null;
    }

    public void ParseEventBuff(JsonObjectCollection data) {
        m_lBuffList.Clear();
        m_lDailyList.Clear();
        JsonArrayCollection evenArray = (JsonArrayCollection)data["events"];
        for (int i = 0; i < evenArray.Count; i++) {
            JsonObjectCollection evenData = (JsonObjectCollection)evenArray[i];
            // Event type 1 becomes a BuffInfo and type 2 a DailyInfo; any other type is ignored.
            if (int.Parse(evenData["type"].GetValue().ToString()) == 1) {
                BuffInfo info = new BuffInfo();
                info.m_iSrl = int.Parse(evenData["srl"].GetValue().ToString());
                info.m_strName = evenData["name"].GetValue().ToString();
                info.m_iStartData = int.Parse(evenData["startDate"].GetValue().ToString());
                info.m_iEndDate = int.Parse(evenData["endDate"].GetValue().ToString());
                JsonObjectCollection refData = (JsonObjectCollection)evenData["ref"];
                info.m_iRefType = (BuffInfo.Type)int.Parse(refData["type"].GetValue().ToString());
                info.m_iRefRate = int.Parse(refData["rate"].GetValue().ToString());
                // ref.target is optional, and without it m_iRefTarget keeps its default of 0.
                if(refData["target"] != null)
                    info.m_iRefTarget = int.Parse(refData["target"].GetValue().ToString());
                m_lBuffList.Add(info);
            }else if (int.Parse(evenData["type"].GetValue().ToString()) == 2) {
                DailyInfo info = new DailyInfo();
                info.m_iSrl = int.Parse(evenData["srl"].GetValue().ToString());
                info.m_iType = int.Parse(evenData["happenType"].GetValue().ToString());
                info.m_strName = evenData["name"].GetValue().ToString();
                info.m_iStartDate = int.Parse(evenData["startDate"].GetValue().ToString());
                info.m_iEndDate = int.Parse(evenData["endDate"].GetValue().ToString());
                JsonObjectCollection refData = (JsonObjectCollection)evenData["ref"];
                info.m_iProgress = int.Parse(refData["progressDay"].GetValue().ToString());
                // An event the server reports as processed gets no animation flag and also joins
                // m_lProcDailyList. Both lists then refer to the same DailyInfo object, so rewards
                // filled in through one list show in the other.
                info.m_isShowDailyAnimation = !bool.Parse(refData["isProc"].GetValue().ToString());
                if(!info.m_isShowDailyAnimation)
                m_lProcDailyList.Add(info);
                // Created after the object joined m_lProcDailyList, which works because the list
                // holds the reference, not a copy.
                info.m_lRewardContent = new List<DailyContent>();
                m_lDailyList.Add(info);
            }
        }
        // GameObject.Find returns null when no object named SceneMaker exists, so one must be in
        // the scene. Only the slobby_sceneMaker component may be missing.
        slobby_sceneMaker pSceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
        if (pSceneMaker != null)
        {
            pSceneMaker.RefreshDailyCount();
        }
    }

    public void ParseDaily(JsonObjectCollection data) {
        JsonArrayCollection evenArray = (JsonArrayCollection)data["eventDailies"];
        // Rebuilt on every call, so it holds only the entries matched by this reply.
        m_lRewardList.Clear();
        if (!m_isAutoShow)
        {
            for (int i = 0; i < evenArray.Count; i++)
            {
                JsonObjectCollection dailyData = (JsonObjectCollection)evenArray[i];
                for (int j = 0; j < m_lDailyList.Count; j++)
                {
                    // Entries are matched by eventSrl, and a server entry with no matching srl is
                    // ignored. For a match, the old reward days are replaced.
                    if (m_lDailyList[j].m_iSrl == int.Parse(dailyData["eventSrl"].GetValue().ToString()))
                    {
                        m_lDailyList[j].m_lRewardContent.Clear();
                        JsonArrayCollection days = (JsonArrayCollection)dailyData["days"];
                        for (int k = 0; k < days.Count; k++)
                        {
                            DailyContent content = new DailyContent();
                            JsonObjectCollection dayData = (JsonObjectCollection)days[k];
                            content.m_iDay = int.Parse(dayData["day"].GetValue().ToString());
                            content.m_iRewardType = int.Parse(dayData["rewardType"].GetValue().ToString());
                            content.m_iRewardRefId = int.Parse(dayData["rewardRefId"].GetValue().ToString());
                            // A null rewardRef becomes 0.
                            if (dayData["rewardRef"].GetValue() != null)
                                content.m_iRewardRef = int.Parse(dayData["rewardRef"].GetValue().ToString());
                            else
                                content.m_iRewardRef = 0;
                            m_lDailyList[j].m_lRewardContent.Add(content);
                        }
                        // Stores the list index j, not the srl.
                        m_lRewardList.Add(j);
                        break;
                    }
                }
            }

            // Bubble sort of the stored indexes by m_iType, highest first. It swaps only on a
            // strict less-than, so equal types keep their order. For types 1, 3 and 2 at indexes
            // 0, 1 and 2, the first pass gives 1, 2, 0 and the second pass changes nothing.
            for (int i = m_lRewardList.Count - 1; i > 0; i--) {
                for (int j = 0; j < i; j++) {
                    if (m_lDailyList[m_lRewardList[j]].m_iType < m_lDailyList[m_lRewardList[j + 1]].m_iType) {
                        int temp = m_lRewardList[j];
                        m_lRewardList[j] = m_lRewardList[j + 1];
                        m_lRewardList[j + 1] = temp;
                    }
                }
            }
        }
        else
        {
            // Same steps as above, but matched against m_lProcDailyList, so the indexes in
            // m_lRewardList point into that list.
            for (int i = 0; i < evenArray.Count ; i++)
            {
                JsonObjectCollection dailyData = (JsonObjectCollection)evenArray[i];
                for (int j = 0; j < m_lProcDailyList.Count; j++)
                {
                    if (m_lProcDailyList[j].m_iSrl == int.Parse(dailyData["eventSrl"].GetValue().ToString()))
                    {
                        m_lProcDailyList[j].m_lRewardContent.Clear();
                        JsonArrayCollection days = (JsonArrayCollection)dailyData["days"];
                       
                        for (int k = 0; k < days.Count; k++)
                        {
                            DailyContent content = new DailyContent();
                            JsonObjectCollection dayData = (JsonObjectCollection)days[k];
                            content.m_iDay = int.Parse(dayData["day"].GetValue().ToString());
                            content.m_iRewardType = int.Parse(dayData["rewardType"].GetValue().ToString());
                            content.m_iRewardRefId = int.Parse(dayData["rewardRefId"].GetValue().ToString());
                            if (dayData["rewardRef"].GetValue() != null)
                                content.m_iRewardRef = int.Parse(dayData["rewardRef"].GetValue().ToString());
                            else
                                content.m_iRewardRef = 0;
                            m_lProcDailyList[j].m_lRewardContent.Add(content);
                        }
                        m_lRewardList.Add(j);
                        break;
                    }
                }
            }
            for (int i = m_lRewardList.Count - 1; i > 0; i--)
            {
                for (int j = 0; j < i; j++)
                {
                    if (m_lProcDailyList[m_lRewardList[j]].m_iType < m_lProcDailyList[m_lRewardList[j + 1]].m_iType)
                    {
                        int temp = m_lRewardList[j];
                        m_lRewardList[j] = m_lRewardList[j + 1];
                        m_lRewardList[j + 1] = temp;
                    }
                }
            }
        }
    }

    public List<BuffInfo> GetBuffList() {
        return m_lBuffList;
    }

    /// <summary>
    /// Returns the first buff of this type in server order, or null when none was parsed.
    /// </summary>
    public BuffInfo GetBuffInfo(BuffInfo.Type type) {
        for (int i = 0; i < m_lBuffList.Count; i++) {
            if (m_lBuffList[i].m_iRefType == type) {
                return m_lBuffList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// These two flags are not tied to the buff list; they change only through these setters.
    /// </summary>
    public void SetEventGoldBuff(bool isBuff) {
        m_isGameEndGoldBuff = isBuff;
    }

    public void SetEventRankPointBuff(bool isBuff) {
        m_isGameEndRankPointBuff = isBuff;
    }

    public bool GetEventGoldBuff() {
        return m_isGameEndGoldBuff;
    }

    public bool GetEventRankPointBuff() {
        return m_isGameEndRankPointBuff;
    }

    /// <summary>
    /// Returns the live list, which ParseEventBuff clears and refills in place.
    /// </summary>
    public List<DailyInfo> GetDailyList() {
        return m_lDailyList;
    }

    public List<DailyInfo> GetProcDailyList()
    {
        return m_lProcDailyList;
    }
}
