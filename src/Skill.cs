using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Static skill definition. SkillOwn keeps the mutable per-owner counters.
/// </summary>
public class Skill 
{
    //스킬 분류.
    public enum SkillType
    {
        HP_CURSE_DECREASE_DOWN = 1,			// 술래의 체력 감소 증가 시간 감소
        CURSE_BOX_IMMEDIATELY_OPEN = 2,		// 저주 박스 즉시 오픈
        NORMAL_BOX_IMMEDIATELY_OPEN = 3,	// 아이템 박스 즉시 오픈
        TRAP_IGNORE = 4,					// 덫 무시
        VIEW_CURSE_IGNORE = 5,         		// 시야 저주 무시
        WEB_TRAP_IGNORE = 6,               	// 거미줄 무시
        SPEED_CURSE_IGNORE = 7,              	// 속도 저주 무시
        SIGHT_CURSE_IGNORE = 8,         	// 시야 저주 무시
        NET_IGNORE = 9,                		// 그물 무시
        TRANSPARENT_USE_SPEED_UP = 10,   	// 투명 사용시 이동 속도 증가
        CONTROLL_CURSE_IGNORE = 11,       	// 조작 저주 무시
        NET_HIT_SPEED_UP_USE = 12,         	// 그물에서 데미지 대신 스피드 업        
        NET_SP_UP = 13,                   	// 그물에 걸린 상태가 되의 걸린 효과 1/2감소
        SPEED_CURSE_SP_UP = 14,            	// 속도 저주 SP증가        
        VIEW_CURSE_SP_UP = 15,            	// 시야 저주 SP증가
        SIGHT_CURSE_SP_UP = 16,           	// 시야 저주 SP증가
        CONTROLL_CURSE_SP_UP = 17,        	// 조작 저주 SP증가
        TAGGER_SP_UP = 18,                	// 술래가 줄때 SP증가
        TRAP_SP_UP = 19,                  	// 덫에 걸릴때 SP감소
        WEB_TRAP_SP_UP = 20,              	// 거미줄에 걸릴때 SP감소
        TRAP_IGNORE_SP_UP = 21,             // 덪 무시시 sp 증가
        START_SP_MAX_UP = 22,             	// 게임 시작시 Sp최대치 증가
        START_SP_INCREASE_UP = 23,        	// 게임 시작시 Sp증가 시간 감소
        BUSH_IN_SP_UP = 24,         		// 수풀 들어갈시 Sp증가        
        TAGGER_GIVE_SP_UP = 25,           	// 술래가 걸릴때 SP증가
        TRANSPARENT_USE_DURING_TIME_UP = 26, // 투명사용시간 증가
        CAMOUFLAGE_USE_DURING_TIME_UP = 27, // 위장사용시간
        ANOTHER_SCAN_USE_IGNORE = 28,       // 다른 플레이어가 스캔을 사용해도 사라지지 않음
        TRAP_HP_UP = 29,            		// 덫에 걸릴때 체력 증가
        WEB_TRAP_HP_UP = 30,              	// 거미줄에 걸릴때 체력 증가
        BUSH_IN_HP_UP = 31,             	// 수풀 들어갈 때 체력 증가
        SP_MAX_HP_UP = 32,              	// sp max사용시 체력 증가
        NET_HIT_HP_UP = 33,               	// 그물에 데미지 업
        START_RANDOM_ITEM_GET = 34,    		// 시작시 아이템 하나 획득        
        BUSH_IN_TRAP_IGNORE = 35,           // 수풀 진입시 일정시간덪,거미줄 무시
        BUSH_IN_WEB_TRAP_IGNORE = 36,         // 수풀 진입시 일정시간덪,거미줄 무시
        START_HP_MAX_UP = 37,               // 시작시 HP MAX증가
        TAGGER_HP_UP = 38,                  // 술래 게임 시작시 hp 증가
        ANOTHER_TRAP_HP_UP = 39,            // 다른 유닛이 덫에 걸렸을때 hp증가
        ANOTHER_WEB_TRAP_HP_UP = 40,          // 다른 유닛이 거미줄에 걸렸을떄 hp증가
        TRANSPARENT_USE_HP_UP = 41,          // 투명스킬 사용시 hp증가
        CAMOUFLAGE_USE_HP_UP = 42,          // 위장스킬 사용시 hp증가
        NORMAL_BOX_OPEN_SP_UP = 43,          // 아이템박스 오픈시 sp증가
        CURSE_BOX_OPEN_SP_UP = 44,          // 저주박스 오픈시 sp증가
        NET_HIT_SP_UP = 45,                   // 그물에 데미지 업
        ANOTHER_TRAP_SP_UP = 46,            // 다른 유닛이 덫에 걸렸을때 sp증가
        ANOTHER_WEB_TRAP_SP_UP = 47,          // 다른 유닛이 거미줄에 걸렸을떄 sp증가
        TRANSPARENT_USE_SP_UP = 48,          // 투명스킬 사용시 sp증가
        CAMOUFLAGE_USE_SP_UP = 49,          // 위장스킬 사용시 sp증가
        NET_HP_UP = 50,                   // 그물에 데미지 업        
    }

    //스킬 그룹.
    public enum SkillGroup
    {
        HP,
        SP,
        ITEM,
    }

    private int m_iId;                  // 스킬 아이디
    private int m_iValue;               // 스킬 값
    private List<int> m_lMode;          // 동작하는 모드
    private SkillType m_eSkillType;     // 스킬 종류
    private SkillGroup m_eSkillGroup;   // 그룹
    private int m_iConditionCheckCount; // 조건 충족 횟수
    private int m_iActionCount;         // 동작 횟수

    private string m_strImgIconName;    // 리소스 아이콘 이름

    private string m_strCommentIconName;// 리소스 문구 이름

    /// <summary>
    /// The mode list is stored by reference. Later changes by the caller show through GetMode.
    /// </summary>
    public Skill(int id, SkillType skillType, SkillGroup skillGroup, int value, int conditionCheckCount, int actionCount, List<int> mode, string resImgName, string resCommentName)
    {
        m_iId = id;
        m_eSkillType = skillType;
        m_iValue = value;
        m_iConditionCheckCount = conditionCheckCount;
        m_iActionCount = actionCount;
        m_lMode = mode;
        m_eSkillGroup = skillGroup;

        m_strImgIconName = resImgName;
        m_strCommentIconName = resCommentName;
    }

	public int GetId() { return m_iId; }
    public SkillType GetSkillType() { return m_eSkillType; }
	public SkillGroup GetSkillGroup() { return m_eSkillGroup; }
    public int GetValue() { return m_iValue; }
    public int GetConditionCheckCount() { return m_iConditionCheckCount; }
    public int GetActionCount() { return m_iActionCount; }
    public List<int> GetMode() { return m_lMode; }

    public string GetResImgName() { return m_strImgIconName; }
    public string GetResCommentName() { return m_strCommentIconName; }
}
/// <summary>
/// Per-owner skill. The two public counters are changed directly by callers.
/// </summary>
public class SkillOwn
{
    /********************************
     * 유저가 보유하고있는 스킬 모델
     ********************************/
    private Skill m_pSkill;

    public int m_iNowConditionCheckCount;
    public int m_iNowActionCount;

    /// <summary>
    /// A null pSkill throws here. The action count starts at the skill's full count, and the
    /// condition count starts at zero.
    /// </summary>
    public SkillOwn(Skill pSkill)
    {
        m_pSkill = pSkill;

        m_iNowActionCount = pSkill.GetActionCount();
        m_iNowConditionCheckCount = 0;
    }

    public Skill GetSkill() { return m_pSkill; }
}
