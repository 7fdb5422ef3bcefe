using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton holding each hidden-character feat's progress for the current run, keyed by the
/// constants below. Init builds a new dictionary, so GameStart resets every count. A
/// HiddenCondition reference taken before that call points at the old object and stops changing.
/// </summary>
public class HiddenConditionManager 
{
	/// <summary>
	/// Compares m_iValue against m_iCondition. LESS passes when the value is below it, GREATER only
	/// when the value is strictly above it, and EQUAL only on an exact match.
	/// </summary>
	public enum Condition
	{
		LESS = 0,
		EQUAL = 1,
		GREATER = 2,
	}	
	public class HiddenCondition
	{
		// 캐릭터
		public int m_iCharacter;
		// HiddenCondition에서 해금되는 보상 캐릭터의 Id(CharacterInfoTable참조)
		public int m_iRewardId;		
		// 조건 값
		public int m_iCondition;
		// 조건
		public Condition m_eCondition;
		// 해당 조건 달성 수치
		public int m_iValue;		
		// 랭크
		public int m_iRank;
		
		public HiddenCondition (int iCharacter, int iRewardId, int iCondition, Condition eCondition, int iValue, int rank = 1)
		{
			m_iCharacter = iCharacter;
			m_iRewardId = iRewardId;
			m_iCondition = iCondition;
			m_eCondition = eCondition;
			m_iValue = iValue;
			m_iRank = rank;
		}	
	}
	
	private static HiddenConditionManager m_pInst = null;
	
	// 조건 리스트
	public Dictionary<int, HiddenCondition> m_kConditions;
	
	// 히든 생성 보상 리스트
	public List<HiddenQuestReward> m_lHiddenQuestRewardList;
		
	/// <summary>
	/// These are keys into m_kConditions. Each must be unique, or Dictionary.Add in Init throws.
	/// </summary>
	public const int DRAGONWARRIOR = 1;
	public const int NEVERMONSTERED = 2;		// 보스전에서 몬스터 조우 0회
	public const int VIKINGRULES = 3;		// 보스에게 49발 이상의 피해를 가함	
	public const int TRAP4TIMES = 4;		// 트랩 발견 3회 이상
	public const int IRONBOY = 5;			// 철벽 발동 3회
	public const int CAMO3KILLS = 6;        // 카모플라쥬로 보스 2회이상 처치
	public const int LUMBERJACK = 7;		// 도끼살인 1회이상 며 일발 킬
	public const int DETECTIVE = 8;
	public const int HONG = 9;				// 잡히기 전 실드 폭발로 3킬
	public const int BLINDMAN = 10;			// 집중의 보스 한 판 클리어
	public const int SPIRIT = 11;			// 솔울의 보스 한 판 클리어
	public const int LIGHTASSASSIN = 12;	// 하트의 보스 한 판 클리어
	public const int DARKNESSMESSENGER = 13;// 다크 펄스 2회 이상 사용
	public const int PIERROT = 14;
	public const int FLYGIRL = 15;
	public const int EARTHGOLEM = 16;		// 야생판에서 우드골렘 사용

	/// <summary>
	/// Named keys. Which feat counts item boxes opened is not written anywhere; DETECTIVE (8), a
	/// feat nothing else raises, is this project's choice.
	/// </summary>
	public enum HiddenConditionID
	{
		ID_ITEMBOX_OPEN_CNT_LOOSE_GAME_OPEN = DETECTIVE,
	}
	
	
	private HiddenConditionManager()
	{		
		m_lHiddenQuestRewardList = new List<HiddenQuestReward>();
		
		Init();
	}
	
	public static HiddenConditionManager GetInst()
	{
		if(m_pInst == null)
		{
			m_pInst = new HiddenConditionManager();
		}
		return m_pInst;
	}
	
	public static void Destroy()
	{		
		m_pInst = null;
	}
	
	public void Init()
	{
		m_kConditions = new Dictionary<int, HiddenCondition> ();
		
		// m_iCharacter -1 lets any character earn the feat. Every entry takes the default rank 1
		// and starts at value 0, so the EQUAL 0 and LESS entries count as met until their value
		// moves. VIKINGRULES (GREATER 49) needs a value of 50 or more.
		m_kConditions.Add (DRAGONWARRIOR, new HiddenCondition (137, 208, 3, Condition.EQUAL, 0)); //008_19
		m_kConditions.Add (NEVERMONSTERED, new HiddenCondition (-1, 206, 0, Condition.EQUAL, 0));//008_15
		m_kConditions.Add (VIKINGRULES, new HiddenCondition (202, 207, 49, Condition.GREATER, 0));//008_18
		m_kConditions.Add (TRAP4TIMES, new HiddenCondition (-1, 205, 3, Condition.GREATER, 0));//008_14
		m_kConditions.Add (IRONBOY, new HiddenCondition (100, 209, 3, Condition.EQUAL, 0));//008_23
		m_kConditions.Add (CAMO3KILLS, new HiddenCondition (145, 210, 2, Condition.GREATER, 0));//008_24
		m_kConditions.Add (LUMBERJACK, new HiddenCondition (-1, 211, 1, Condition.GREATER, 0));//008_28
		m_kConditions.Add (DETECTIVE, new HiddenCondition (152, 212, 1, Condition.GREATER, 0));//008_29
		m_kConditions.Add (HONG, new HiddenCondition (161, 213, 2, Condition.GREATER, 0));//008_32
		m_kConditions.Add (BLINDMAN, new HiddenCondition (164, 215, 3, Condition.EQUAL, 0));//008_42
		m_kConditions.Add (SPIRIT, new HiddenCondition (106, 217, 3, Condition.EQUAL, 0));//008_45
		m_kConditions.Add (LIGHTASSASSIN, new HiddenCondition (130, 216, 3, Condition.EQUAL, 0));//008_46
		m_kConditions.Add (DARKNESSMESSENGER, new HiddenCondition (137, 218, 1, Condition.GREATER, 0));//008_49
		m_kConditions.Add (PIERROT, new HiddenCondition (100, 219, 2, Condition.LESS, 0));//008_50
		m_kConditions.Add (FLYGIRL, new HiddenCondition (180, 220, 2, Condition.GREATER, 0));//008_51
		// The threshold here is the key constant itself, 16.
		m_kConditions.Add (EARTHGOLEM, new HiddenCondition (-1, 225, EARTHGOLEM, Condition.EQUAL, 0));//008_53
	}
		
	public void GameStart()
	{
		Init();	
	}
	
	/// <summary>
	/// An unknown key throws KeyNotFoundException. No bounds are applied, so values can go below
	/// zero.
	/// </summary>
	public void IncreaseValue(int key, int value = 1)
	{
		m_kConditions[key].m_iValue += value;
	}
	
	public void SetValue(int key, int value)
	{
		m_kConditions[key].m_iValue = value;
	}
	
	public void DecreaseValue(int key, int value = 1)
	{
		m_kConditions[key].m_iValue -= value;
	}	
			
	public class HiddenQuestReward
	{
		public int m_iId;
		public int m_iRewardType;
		public int m_iRewardRefId;
		public int m_iRewardRef;
		
		public HiddenQuestReward ()
		{
		}
	}

	/// <summary>
	/// Returns condition keys, not reward ids. A feat is listed only if it is met for this
	/// character and rank, its reward character is not owned yet, and that character belongs to the
	/// current game mode.
	/// </summary>
	public int[] GetCompleteList(int iCharacterId, int rank)
	{
		List<int> lCompleteList = new List<int>();
		
		foreach(KeyValuePair<int, HiddenCondition> conditionInfo in m_kConditions)
		{
			
			HiddenCondition _kResult = conditionInfo.Value;
			
			// 지정된 캐릭터의 조건이 아니면 넘어감
			if((conditionInfo.Value.m_iCharacter != -1) && (conditionInfo.Value.m_iCharacter != iCharacterId))
			{				
				continue;
			}
			
			// 랭크가 조건에 맞지 않으면 넘어감
			if(_kResult.m_iRank != rank)
			{
				continue;
			}
			
			// 이미 획득중인 캐릭터이면 넘어감
			if(CharManager.GetInst().GetCharacterOwn(conditionInfo.Value.m_iRewardId) != null)
			{
				continue;
			}
			
			// 해당 게임모드가 아니면 제외
			Character _kCharInfo = CharManager.GetInst().GetCharInfo(_kResult.m_iRewardId);
			
			if(_kCharInfo.GetModeType() != UserManager.GetInst().m_iGameMode)
			{
				continue;
			}

			if(_kResult.m_eCondition == Condition.LESS && _kResult.m_iCondition > _kResult.m_iValue
				|| _kResult.m_eCondition == Condition.GREATER && _kResult.m_iCondition < _kResult.m_iValue
				|| _kResult.m_eCondition == Condition.EQUAL && _kResult.m_iCondition == _kResult.m_iValue)
			{
				lCompleteList.Add(conditionInfo.Key);				
			}
		}
		
		return lCompleteList.ToArray();
	}
}
