using UnityEngine;

/// <summary>
/// One quest of the activated event quest pack. The reward button shows only while the quest is
/// complete and unclaimed.
/// </summary>
public class slobby_eventQuestContent : MonoBehaviour {

	private int m_iIndex;

	public void InitContent(int index) {

		m_iIndex = index;

		EventQuestManager.EventQuestList quest = GetQuest();

		transform.Find("UserImage").Find("char_thum").GetComponent<UISprite>().spriteName = "char_" + CharManager.GetInst().GetCharInfo(quest.m_iCharacterId).GetName() + "_thumnail";
		transform.Find("UserImage").Find("char_thum").GetComponent<UISprite>().MakePixelPerfect();

		// Progress is shown capped at the target, e.g. "3/3" after 5 plays.
		int progress = Mathf.Min(quest.m_iConditionProgress, quest.m_iConditionCnt);
		transform.Find("ProgressBar").GetComponent<UIProgressBar>().value = (float)progress / quest.m_iConditionCnt;
		transform.Find("ProgressBar").Find("Label").GetComponent<UILabel>().text = progress + "/" + quest.m_iConditionCnt;

		// Type 1 is a currency amount as in the daily rewards: gold "G", league points "P", tickets "X n".
		if(quest.m_iRewardType == 1 && quest.m_iRewardRefId == 1)
			transform.Find("Reward").GetComponent<UILabel>().text = quest.m_iRewardRef + "G";
		else if(quest.m_iRewardType == 1 && quest.m_iRewardRefId == 2)
			transform.Find("Reward").GetComponent<UILabel>().text = quest.m_iRewardRef + "P";
		else if(quest.m_iRewardType == 2)
			transform.Find("Reward").GetComponent<UILabel>().text = CharManager.GetInst().GetCharInfo(quest.m_iRewardRefId).GetShowName();
		else if(quest.m_iRewardType == 3)
			transform.Find("Reward").GetComponent<UILabel>().text = PetManager.GetInst().GetPetInfo(quest.m_iRewardRefId).GetShowName();
		else
			transform.Find("Reward").GetComponent<UILabel>().text = "X " + quest.m_iRewardRef;

		transform.Find("RewardBtn").gameObject.SetActive(quest.m_iConditionProgress >= quest.m_iConditionCnt && !quest.m_isReward);
		transform.Find("Complete").gameObject.SetActive(quest.m_isReward);
	}

	public void RewardBtn() {
		EventQuestManager.EventQuestList quest = GetQuest();
		slobby_sceneMaker lobby = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();

		// EventQuestManager.ParseEventQuestReward grants the reward of the quest at this index.
		lobby.m_iQuestEventIndex = m_iIndex;
		lobby.WebRequestEventQuestReward(quest.m_iEventId, quest.m_iQuestId, m_iIndex);
	}

	EventQuestManager.EventQuestList GetQuest() {
		return EventQuestManager.GetInst().GetEventQuestList()[EventQuestManager.GetInst().GetActivatedEventQuestIndex()].m_lEventQuestList[m_iIndex];
	}
}
