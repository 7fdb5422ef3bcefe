using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Skill definitions from skill.csv and the character skill rates from skill_rate.csv.
/// </summary>
public class SkillManager
{
	static private SkillManager m_pInst;
	public List<Skill> m_kSkillList;
	public Dictionary<int, int> m_kCharSkillRateMap;

	public SkillManager()
	{
		m_kSkillList = new List<Skill>();
		m_kCharSkillRateMap = new Dictionary<int, int>();
	}

	static public SkillManager GetInst()
	{
		if( m_pInst == null )
			m_pInst = new SkillManager();
		return m_pInst;
	}

	static public void Destroy()
	{
		m_pInst = null;
	}

	// 없는 아이디는 null
	public Skill GetSkill( int iId )
	{
		for( int i = 0; i < m_kSkillList.Count; i++ ){
			if( m_kSkillList[i].GetId() == iId ) return m_kSkillList[i];
		}
		return null;
	}

	// 유닛의 캐릭터 스킬과 펫 스킬 중 이 종류, 이 모드의 스킬이 조건 횟수를 채우면 발동 (동작 횟수만큼)
	public bool SkillCheck( Unit pUnit, Skill.SkillType eType, out int iSkillId )
	{
		iSkillId = 0;
		User pUser = pUnit.m_pUser;
		List<SkillOwn> kOwnList = new List<SkillOwn>();
		foreach( CharacterOwn.SkillSlot kSlot in pUser.m_pCharInfo.GetSkillSlotList() ){
			if( kSlot.m_pSkill != null ) kOwnList.Add( kSlot.m_pSkill );
		}
		if( pUser.m_pPetInfo != null && pUser.m_pPetInfo.m_pSkill != null ) kOwnList.Add( pUser.m_pPetInfo.m_pSkill );

		foreach( SkillOwn pOwn in kOwnList ){
			Skill pSkill = pOwn.GetSkill();
			if( pSkill.GetSkillType() != eType || !pSkill.GetMode().Contains( UserManager.GetInst().m_iGameMode ) || pOwn.m_iNowActionCount <= 0 ) continue;
			pOwn.m_iNowConditionCheckCount++;
			if( pOwn.m_iNowConditionCheckCount < pSkill.GetConditionCheckCount() ) continue;
			pOwn.m_iNowConditionCheckCount = 0;
			pOwn.m_iNowActionCount--;
			iSkillId = pSkill.GetId();
			return true;
		}
		return false;
	}
}
