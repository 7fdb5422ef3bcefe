/*
 * Computes the current week's league schedule from configured constants and parses server league
 * responses into rank lists and the player's own entry. NowWeekEventLeague writes start, end and
 * reward times into one shared EventLeagueData, which EventLeagueCheck and GetEventLeagueData
 * expose, so each call overwrites the times earlier callers hold. ParseEventLeagueRanks fills both
 * rank lists and the own-rank entry. ParseEventLeagueReward turns server totals into deltas for
 * the player and an analytics event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ChemiJson;
using UnityEngine.Analytics;
using System.Security.Cryptography;

public class EventLeagueManager {
	private static EventLeagueManager m_pInst;

	public class EventLeagueRankData {
		public int m_iRank;
		public int m_iUserSrl;
		public int m_iScore;
		public string m_strShowName;
		public string m_strNationCode;
	};

	public class EventLeagueData {
		public int m_iStartTime;
		public int m_iAvailableTime;
		public int m_iRewardTime;
		public int m_iMaxGameCount;
		public int m_iFreeGameCount;
		public int m_iGoldGameCount;
		public int m_iGoldGameGoldValue;
		public List<EventLeagueRankReward> m_kRewardList;
	}

	public class EventLeagueRankReward {
		public int m_iRank;
		public List<EventLeagueReward> m_lRewardData;
	}

	public class EventLeagueReward {
		public int m_iRewardType;
		public int m_iRewardRefId;
		public int m_iRewardCount;
	}

	public EventLeagueData m_kEventLeagueData;
	public List<EventLeagueRankData> m_kUserScores;
	public List<EventLeagueRankData> m_kMyScores;

	/// <summary>
	/// Starts as an empty entry and is replaced only when a parsed myRankScores row matches the
	/// player's id; otherwise the previous entry stays.
	/// </summary>
	public EventLeagueRankData m_pMeRankData;
	private bool m_isAvailableEvent;
	private bool m_isEventLeagueRewarded;
	private int m_iEventLeagueMeEntryCount;
	
	public EventLeagueManager() {
		m_kEventLeagueData = new EventLeagueData();
		m_kMyScores = new List<EventLeagueRankData>();
		m_kUserScores = new List<EventLeagueRankData>();

		m_pMeRankData = new EventLeagueRankData();
	}

	public static EventLeagueManager GetInst() {
		if (m_pInst == null) {
			m_pInst = new EventLeagueManager();
		}
		
		return m_pInst;
	}	

	/// <summary>
	/// Chains three offsets. Start is the week base plus CHAMPION_LEAGUE_START_WEEK whole days plus
	/// the start time. End is start plus the duration, and reward is end plus the reward time, all
	/// as second timestamps. For example, duration parts 48, 0, 0 and reward parts 12, 0, 0 put the
	/// reward time 216000 seconds after start.
	/// </summary>
	public EventLeagueData NowWeekEventLeague(int time) {
		int startTime, endTime, rewardTime;
		
		DateTime time1 = SubUtil.GetFirstWeekTime(time).AddDays(int.Parse(ConstManager.GetInst().GetConstValue("CHAMPION_LEAGUE_START_WEEK")));
		// SubUtil.GetTime must return at least three parts, read as hours, minutes and seconds; a
		// non-numeric part makes double.Parse throw.
		string[] split = SubUtil.GetTime(ConstManager.GetInst().GetConstValue("CHAMPION_LEAGUE_START_TIME"));
		double hour = double.Parse(split[0]);
		double min = double.Parse(split[1]);
		double sec = double.Parse(split[2]);
		DateTime time2 = time1.AddHours(hour).AddMinutes(min).AddSeconds(sec);
		startTime = SubUtil.DateTimeToSecondTime(time2);
	
		split = SubUtil.GetTime(ConstManager.GetInst().GetConstValue("CHAMPION_LEAGUE_DURATION_TIME"));
		hour = double.Parse(split[0]);
		min = double.Parse(split[1]);
		sec = double.Parse(split[2]);
		DateTime time3 = time2.AddHours(hour).AddMinutes(min).AddSeconds(sec);
		endTime = SubUtil.DateTimeToSecondTime(time3);

		split = SubUtil.GetTime(ConstManager.GetInst().GetConstValue("CHAMPION_LEAGUE_REWARD_TIME"));
		hour = double.Parse(split[0]);
		min = double.Parse(split[1]);
		sec = double.Parse(split[2]);
		DateTime time4 = time3.AddHours(hour).AddMinutes(min).AddSeconds(sec);
		rewardTime = SubUtil.DateTimeToSecondTime(time4);

		m_kEventLeagueData.m_iStartTime = startTime;
		m_kEventLeagueData.m_iAvailableTime = endTime;
		m_kEventLeagueData.m_iRewardTime = rewardTime;

		return m_kEventLeagueData;
	}

	//set event league
	//return data when started or during rewarding, return null when not available
	public EventLeagueData EventLeagueCheck(int checkTime, int nowTime) {
		EventLeagueData data = NowWeekEventLeague(checkTime);
		// The window is half-open, from start up to but not including the reward time, so it
		// covers both the play period and the reward period. With start 1000 and reward 5000,
		// nowTime 5000 returns null. The shared data is updated even when null is returned.
		if(data.m_iRewardTime>nowTime && nowTime>=data.m_iStartTime) {
			return data;
		}
		return null;
	}

	public void ParseEventLeagueRanks(JsonObjectCollection data) {
		// Compares against the text True, which is how a boolean value prints through ToString.
		m_isEventLeagueRewarded = data["isRewarded"].GetValue().ToString()=="True"?true:false;
		m_iEventLeagueMeEntryCount = int.Parse(data["myEntryCnt"].GetValue().ToString());

		// Ranks densely in the received order. An entry whose score equals the previous one keeps
		// its rank; otherwise the rank goes up by one, so scores 90, 90, 80 get ranks 1, 1, 2.
		// Starting the pivot at -1 gives the first entry rank 1 unless its score is -1.
		int rankNum = 0;
		int pivotScore = -1;
		m_kUserScores.Clear();
		JsonArrayCollection rankData = (JsonArrayCollection)data["rankScores"];
		for(int i=0;i<rankData.Count;i++) {
			JsonObjectCollection rank = (JsonObjectCollection)rankData[i];
			EventLeagueRankData ranking = new EventLeagueRankData();
			ranking.m_iUserSrl = int.Parse(rank["userSrl"].GetValue().ToString());
			ranking.m_iScore = int.Parse(rank["score"].GetValue().ToString());
			if(pivotScore!=ranking.m_iScore)
				rankNum++;
			ranking.m_iRank = rankNum;
			ranking.m_strShowName = rank["name"].GetValue().ToString();
			ranking.m_strNationCode = rank["countryCode"].GetValue()==null?string.Empty:rank["countryCode"].GetValue().ToString();
			pivotScore = ranking.m_iScore;
			m_kUserScores.Add(ranking);
		}

		m_kMyScores.Clear();
		JsonArrayCollection scoreData = (JsonArrayCollection)data["myRankScores"];
		for(int i=0;i<scoreData.Count;i++) {
			JsonObjectCollection score = (JsonObjectCollection)scoreData[i];
			EventLeagueRankData myScore = new EventLeagueRankData();
			myScore.m_iUserSrl =  int.Parse(score["userSrl"].GetValue().ToString());
			myScore.m_iScore = int.Parse(score["score"].GetValue().ToString());
			// Here the rank comes from the server instead of being counted as in the list above.
			myScore.m_iRank = int.Parse(score["rank"].GetValue().ToString());
			myScore.m_strShowName = score["name"].GetValue().ToString();
			myScore.m_strNationCode = score["countryCode"].GetValue()==null?string.Empty:score["countryCode"].GetValue().ToString();

			// The player id is parsed as an int for the comparison, so a non-numeric id throws.
			if(int.Parse(PlayerManager.GetInst().GetId()) == myScore.m_iUserSrl) {
				m_pMeRankData = myScore;
			}

			m_kMyScores.Add(myScore);
		}
	}

	public void ParseEventLeagueReward(JsonObjectCollection data) {
		JsonObjectCollection user = (JsonObjectCollection)data["user"];
		int gold = int.Parse(user["gold"].GetValue().ToString());
		int leaguePoint = int.Parse(user["leaguePoint"].GetValue().ToString());

		// Rewards are derived as differences between server totals and local values. Server gold
		// 1500 with local gold 1200 gives a delta of 300, which is also what the analytics event
		// reports.
		int diffGold = gold-PlayerManager.GetInst().GetGold();
		int diffLeaguePoint = leaguePoint-PlayerManager.GetInst().GetLeaguePoint();

		PlayerManager.GetInst().SetGoldAdder(diffGold);
		PlayerManager.GetInst().SetLeaguePointAdder(diffLeaguePoint);

		string eventName = "ChampLeageReward";
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("rewardGold", diffGold);
		dic.Add("rewardLP", diffLeaguePoint);
		
		Analytics.CustomEvent(eventName, dic);

		PlayerManager.GetInst().LastRank = 0;
	}

	public EventLeagueData GetEventLeagueData() {
		return m_kEventLeagueData;
	}
	
	public EventLeagueRankData GetMyRankData() {
		return m_pMeRankData;
	}

	public List<EventLeagueRankData> GetMyScoreData() {
		return m_kMyScores;
	}

	public List<EventLeagueRankData> GetUserScoreData() {
		return m_kUserScores;
	}

	public int GetEventLeagueMeEntryCount() {
		return m_iEventLeagueMeEntryCount;
	}

	public bool GetIsAvailableEvent() {
		return m_isAvailableEvent;
	}

	public void SetIsAvailableEvent(bool available) {
		m_isAvailableEvent = available;
	}

	public bool GetIsEventLeagueRewarded() {
		return m_isEventLeagueRewarded;
	}
}
