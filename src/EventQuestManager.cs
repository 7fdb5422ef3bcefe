/*
 * Holds the event quest definitions and tracks which one is active. It merges server progress into
 * the active event and turns a chosen quest's reward into a reward message. The event list and the
 * active index are set from outside. Both parse methods read m_kEventQuestList at
 * m_iActivatedEventQuestIndex, so SetActivatedEventQuestIndex must be given a valid position in
 * that list before either is called.
 */
using UnityEngine;
using System.Collections.Generic;
using ChemiJson;


/// <summary>
/// 이벤트퀘스트 매니저
/// </summary>
public class EventQuestManager
{
	/// <summary>
	/// Created lazily by GetInst; Destroy clears it, so the next GetInst builds a fresh manager
	/// with an empty event list.
	/// </summary>
	private static EventQuestManager m_pInst;
	public class EventQuest
	{
		public int m_iEventId;
		public int m_iStartDate;
		public int m_iEndDate;
		public List<EventQuestList> m_lEventQuestList; 
	}

	public class EventQuestList
	{
		public int m_iEventId;
		public int m_iQuestId;
		public int m_iCharacterId;
		public int m_iConditionType;
		public int m_iConditionRef;
		public int m_iConditionCnt;
		public int m_iConditionProgress;
		public int m_iRewardType;
		public int m_iRewardRefId;
		public int m_iRewardRef;
		public bool m_isReward;
	}

	private int m_iActivatedEventQuestId;		// 활성화 되어있는 이벤트퀘스트 아이디
	private int m_iActivatedEventQuestIndex;	// 활성화 되어있는 이벤트퀘스트 인덱스
	private List<EventQuest> m_kEventQuestList; // 전체 이벤트퀘스트 리스트

	public EventQuestManager()
	{
		m_kEventQuestList = new List<EventQuest>();
		// -1 marks that no event is active yet. The parse methods index the list with this value,
		// so it must be replaced before they run.
		m_iActivatedEventQuestId = -1;
		m_iActivatedEventQuestIndex = -1;
	}

	public static EventQuestManager GetInst()
	{
		if (m_pInst == null)
			m_pInst = new EventQuestManager();

		return m_pInst;
	}

	public static void Destroy()
	{
		m_pInst = null;
	}

	public void ParseEventQuestData(JsonObjectCollection data)
	{
		JsonArrayCollection datalist = (JsonArrayCollection)data["quests"];

		for (int i = 0; i < datalist.Count; i++)
		{
			JsonObjectCollection UserEventQuest = (JsonObjectCollection) datalist[i];

			// Each server entry is matched against m_iQuestId by its subId. Entries with no match
			// are ignored, and every matching quest is overwritten, not just the first.
			int quest_Id = int.Parse (UserEventQuest["subId"].GetValue().ToString());

			for (int j = 0; j < m_kEventQuestList[m_iActivatedEventQuestIndex].m_lEventQuestList.Count; j++)
			{
				// Id 일치시 데이터 입력
				if(m_kEventQuestList[m_iActivatedEventQuestIndex].m_lEventQuestList[j].m_iQuestId == quest_Id)
				{
					m_kEventQuestList[m_iActivatedEventQuestIndex].m_lEventQuestList[j].m_iConditionProgress = int.Parse(UserEventQuest["progress"].GetValue().ToString());
					m_kEventQuestList[m_iActivatedEventQuestIndex].m_lEventQuestList[j].m_isReward = bool.Parse(UserEventQuest["isReward"].GetValue().ToString());
				}
			}
		}
	}
	
	public void ParseEventQuestReward(JsonObjectCollection data)
	{
		int index = GetInst ().GetActivatedEventQuestIndex ();

		slobby_sceneMaker lobby = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();


		JsonObjectCollection RewardData = new JsonObjectCollection ();

		// The quest is picked by the lobby's m_iQuestEventIndex within the active event, using the
		// index read through the singleton rather than this instance.
		EventQuestList quest = GetEventQuestList () [index].m_lEventQuestList[lobby.m_iQuestEventIndex];

		RewardData.Add (new JsonNumericValue ("type", quest.m_iRewardType));
		RewardData.Add (new JsonNumericValue ("refId", quest.m_iRewardRefId));
		RewardData.Add (new JsonNumericValue ("ref", quest.m_iRewardRef));
		PlayerManager.GetInst().ParseRewardData(RewardData);
	}

	public List<EventQuest> GetEventQuestList() { return m_kEventQuestList; }
	public int GetActivatedEventQuestId() { return m_iActivatedEventQuestId; }
	public int GetActivatedEventQuestIndex(){ return m_iActivatedEventQuestIndex; }

	// 활성화 이벤트퀘스트 아이디 설정
	public void SetActivatedEventQuestId(int id) { m_iActivatedEventQuestId = id; }
	public void SetActivatedEventQuestIndex(int index) { m_iActivatedEventQuestIndex = index; }
}
