/*
 * An item box on the map that shows up after a delay, lets one unit stand on it to fill a progress
 * bar, then gives that unit a random buff and hides until its respawn delay passes. TimeStamp
 * handles showing and respawning through m_isEnable, m_bFirstUsed and m_fRegenTime. CollisionEvent
 * claims the box for the first eligible unit, adds time to m_fOpenTime on each call, and calls
 * Open and then CloseBox once the bar is full. The owner and the unit's m_pMyItemBox point at each
 * other, and CloseBox clears both links.
 */
using UnityEngine;

public class ItemBox_obj : ObjBase
{
	public enum ItemBoxType
	{
		Buff,
		Active,
		Curse,
		Christmas,
	}
	
	/// <summary>
	/// Counts time until the first appearance; m_bFirstUsed records that it has happened, and from
	/// then on TimeStamp uses the respawn branch.
	/// </summary>
	float m_fFirstEnableTime = 0.0f;
	bool m_bFirstUsed = false;
	/// <summary>
	/// Time since the box was last opened; Open sets it back to zero, which starts both the 2
	/// second hide step and the respawn wait.
	/// </summary>
	float m_fRegenTime;
	public ItemBox_obj.ItemBoxType m_eBoxType;
	public SmoothMoves.BoneAnimation m_pAni;
	
	bool m_isEnable = false;
	string m_strAniName;
	string m_strEatAniName;

	Unit m_pOwner = null;
	/// <summary>
	/// m_fOpenTime grows while the owner stands on the box and is compared with m_fOpenTimeMax; the
	/// two delays below are rolled again on each InitBoxProperty call.
	/// </summary>
	float m_fOpenTime;
	float m_fOpenTimeMax;
	float m_fFisrtShowTime;
	float m_fRegeinTime;

	public Unit GetOwner() { return m_pOwner; }
	public tk2dUIProgressBar m_pProgress;
	float m_fOpenBoxReduce;

	/// <summary>
	/// While set, CollisionEvent adds zero time, so the bar stays frozen but the claim is kept.
	/// </summary>
	public bool m_isProgressLock;

	// Use this for initialization
	public new void Start ()
	{
		base.Start ();

		m_fRegenTime = 0.0f;
		m_fFirstEnableTime = 0.0f;
		m_isEnable = false;
		m_bFirstUsed = false;
		
		// Hidden at start; TimeStamp turns the renderer on when the first show time passes.
		GetComponent<Renderer>().enabled = false;

		CloseBox();
		InitBoxProperty();
	}

	void InitBoxProperty()
	{
		// Every row is scanned, so if several rows match the mode and type, the last one wins; if
		// none match, the previous values stay, which are zero on the first call.
		for(int i = 0; i < GameInfoManager.GetInst().m_pItemBoxSettingList.Count; ++i)
		{
			if( UserManager.GetInst().m_iGameMode == GameInfoManager.GetInst().m_pItemBoxSettingList[i].m_iMode &&
			   (int)m_eBoxType == GameInfoManager.GetInst().m_pItemBoxSettingList[i].m_iType)
			{
				m_fFisrtShowTime = Chemi.Random.Range(GameInfoManager.GetInst().m_pItemBoxSettingList[i].m_fFirstAppearMinTime, GameInfoManager.GetInst().m_pItemBoxSettingList[i].m_fFirstAppearMaxTime);
				m_fRegeinTime = Chemi.Random.Range(GameInfoManager.GetInst().m_pItemBoxSettingList[i].m_fReAppearMinTime, GameInfoManager.GetInst().m_pItemBoxSettingList[i].m_fReAppearMaxTime);
				m_fOpenTimeMax = GameInfoManager.GetInst().m_pItemBoxSettingList[i].m_fOpenTime;
			}
		}

		// Buff boxes override the table with fixed timing: first appearance after 8.5 s, respawn
		// at 10 s, and 1 s to open.
		if( m_eBoxType == ItemBoxType.Buff )
		{
			m_fFisrtShowTime = 8.5f;
			m_fRegeinTime = 10f;
			
			m_fOpenTimeMax = 1f;
			
			
			m_strAniName = "obj_goodbox";
		}
		else
		if( m_eBoxType == ItemBoxType.Active )
		{
			m_strAniName = "obj_nomalbox";
		}
		else
		if( m_eBoxType == ItemBoxType.Curse )
		{
			m_strAniName = "obj_debuffbox";
		}
		else
		if( m_eBoxType == ItemBoxType.Christmas )
		{
			m_strAniName = "obj_Christbox";
		}
		
		// For example, "obj_goodbox" gives "obj_goodbox_ani", which Open plays and TimeStamp
		// stops.
		m_strEatAniName = m_strAniName+"_ani";
	}

	public override void TimeStamp (float fDeldu)
	{
		// An enabled box does nothing here and waits for collisions.
		if(m_isEnable == false )
		{
			m_fFirstEnableTime += fDeldu;
			
			// The first appearance happens once, when the accumulated time goes past the rolled
			// first show time.
			if( m_fFirstEnableTime > m_fFisrtShowTime && m_bFirstUsed == false )
			{
				m_isEnable = true;
				GetComponent<Renderer>().enabled = true;
				m_bFirstUsed = true;
				
				m_pAni.Play(m_strAniName);
				m_pAni.Rewind(m_strAniName);
			}
			else
			if( m_bFirstUsed)
			{
				// After an open, the box stays visible for 2 s while the eat animation plays. It
				// is then hidden and given a new respawn delay. The renderer check makes that step
				// run once per cycle. After that, it waits until m_fRegenTime passes
				// m_fRegeinTime. Example for a Buff box: hidden at 2 s, shown again at 10 s.
				m_fRegenTime += fDeldu;
				
				// 제거는 2초
				if( m_fRegenTime > 2f &&
				   GetComponent<Renderer>().enabled)
				{
					m_pAni.Stop(m_strEatAniName);
					m_pAni.Rewind(m_strEatAniName);
					
					InitBoxProperty();
					GetComponent<Renderer>().enabled = false;
				}
				else
				if( m_fRegenTime > m_fRegeinTime )
				{
					// During the tutorial the respawn is held back, but the timer keeps counting,
					// so the box appears on the first tick after the tutorial ends.
					if( Tutorial.GetInst().IsEnable() == true )
					{
						return;
					}

					m_isEnable = true;
					GetComponent<Renderer>().enabled = true;
					m_pProgress.Value = 0f;

					m_pAni.Play(m_strAniName);
					m_pAni.Rewind(m_strAniName);
					
				}
			}
		}
	}
	
	public bool IsEnable () { return m_isEnable; }

	void Open(Unit pUnit)
	{
		// The flag is cleared first, so a box can be opened only once per appearance.
		if( m_isEnable )
		{
			m_isEnable = false;

			m_pAni.Play(m_strEatAniName);

			m_fRegenTime = 0;
			
			// The buff is rolled here; the team check below may roll it again.
			Buff.BuffType eBuffType = ItemManager.GetInst().RandomGetItem(m_eBoxType);

            if (m_eBoxType == ItemBoxType.Curse)
            {
                if (pUnit.m_isEatCurseBox == false)
                {
                    pUnit.m_isEatCurseBox = true;
                }

                int iSkillSeq;
                if (SkillManager.GetInst().SkillCheck(pUnit, Skill.SkillType.CURSE_BOX_OPEN_SP_UP, out iSkillSeq ) == true)
                {
                    float fnetValue = SkillManager.GetInst().GetSkill(iSkillSeq).GetValue();
                    pUnit.OffsetSp(fnetValue);
                }

				if (pUnit.m_pUser != UserManager.GetInst().m_pMe)
				{
					SoundManager.Instance.PlayShot("snd_curse");
				}
				else
				{
					SoundManager.Instance.PlayShot("snd_box2");
				}
				
			}
            else if (m_eBoxType == ItemBoxType.Active || m_eBoxType == ItemBoxType.Christmas)
            {
				if(UserManager.GetInst().m_pMe == pUnit.m_pUser)
				{
					HiddenConditionManager.GetInst().IncreaseValue((int)HiddenConditionManager.HiddenConditionID.ID_ITEMBOX_OPEN_CNT_LOOSE_GAME_OPEN, 1);
				}

				if(UserManager.GetInst().m_iGameMode == 1)
				{
					
					int iTeamUserCount = 0;
					for( int i = 0; i < UserManager.GetInst().GetUserCount(); ++i)
					{
						if( pUnit.IsMyTeam(UserManager.GetInst().GetUser(i).m_pUnit) &&
							UserManager.GetInst().GetUser(i).m_pUnit.m_isDie == false)
						{
							++iTeamUserCount;
						}
					}
					
					// When the count of living units on the opener's team is exactly one,
					// team-wide SP and HP buffs are rolled again until RandomGetItem returns some
					// other type.
					if( iTeamUserCount == 1)
					{
						// 자신이 1명인 경우에 주는것만 안준다.
						while (eBuffType == Buff.BuffType.SPTeamPlus || eBuffType == Buff.BuffType.HPTeamPlus)
						{
							eBuffType = ItemManager.GetInst().RandomGetItem(m_eBoxType);
						}

					}
				}
				
				int iSkillSeq;
				if( SkillManager.GetInst().SkillCheck(pUnit, Skill.SkillType.NORMAL_BOX_OPEN_SP_UP, out iSkillSeq ) == true)
				{
					float fnetValue = SkillManager.GetInst().GetSkill(iSkillSeq).GetValue();
					pUnit.OffsetSp(fnetValue);
				}

                SoundManager.Instance.PlayShot("snd_box1");
				
			}
			
			// During the tutorial, the tutorial handles the box and no buff is applied.
			if( Tutorial.GetInst().IsEnable() == true)
			{
				Tutorial.GetInst().EatItemBox(pUnit);
			}
			else
			{
				Buff pBuff = new Buff (pUnit, eBuffType);
				// Buffs with m_isHave set go through EatItem; all others are applied directly with
				// AddBuff.
				if (pBuff.m_isHave == true)
				{
					pUnit.EatItem(pBuff);
				}
				else
				{
					pUnit.AddBuff(pBuff);
				}

			}
		}
	}

	public override void NotCollisionEvent (Unit pUnit)
	{
		// Only the owner leaving the box releases the claim; other units passing off the box
		// change nothing.
		if (m_pOwner == null)
		{
			return;
		}
		
		if ((m_pOwner == pUnit))
		{
			m_pProgress.Value = 0f;
			CloseBox();
		}
	}

	public void SetEnable (bool bValue) { m_isEnable = bValue; }
	
	public void CloseBox()
	{
		m_fOpenTime = 0.0f;
		// Clears the unit's link back to this box before the owner is dropped.
		if (m_pOwner)
		{
			m_pOwner.m_pMyItemBox = null;
		}
		
		m_pOwner = null;
		
		m_pProgress.GetComponent<Renderer>().enabled = false;
		m_pProgress.clippedSpriteBar.GetComponent<Renderer>().enabled = false;
	}

	public override Vector3 CollisionEvent(int iIndex, int iTileX, int iTileY, Unit pUnit, Vector3 kTargetPos)
	{
		// A unit claims the box only when the box is enabled, has no owner, and the unit is not
		// stunned, tutorial-stunned or dead. The immediate-open skills set m_fOpenTime to the
		// maximum, so the box opens later in this same call.
		if (m_isEnable && m_pOwner == null && pUnit.IsOnBuff(Buff.BuffType.TutorialStun) == false && pUnit.IsStun() == false && pUnit.m_isDie == false)
		{
			m_pOwner = pUnit;
			m_pOwner.m_pMyItemBox = this;

			m_pProgress.GetComponent<Renderer>().enabled = true;
			m_pProgress.clippedSpriteBar.GetComponent<Renderer>().enabled = true;

			if( Tutorial.GetInst().IsEnable() == true )
			{
				Tutorial.GetInst().OpenItemBoxFirst(pUnit, this);
			}

			// 박스 즉시 열기
			int iSkillSeq;
			if (m_eBoxType == ItemBoxType.Curse)
			{
				if (SkillManager.GetInst().SkillCheck(pUnit, Skill.SkillType.CURSE_BOX_IMMEDIATELY_OPEN, out iSkillSeq) == true)
				{
					m_fOpenTime = m_fOpenTimeMax;
				}
			}
			else
			if (SkillManager.GetInst().SkillCheck(pUnit, Skill.SkillType.NORMAL_BOX_IMMEDIATELY_OPEN, out iSkillSeq) == true)
			{
				m_fOpenTime = m_fOpenTimeMax;
			}
		}

		if (m_isEnable && m_pOwner == pUnit)
		{
			// If the owner becomes stunned or dies, the claim is released; CloseBox zeroes
			// m_fOpenTime, so the progress is lost.
			if (pUnit.IsOnBuff(Buff.BuffType.TutorialStun) == true || pUnit.IsStun() == true || pUnit.m_isDie == true)
			{
				CloseBox();
				return kTargetPos;
			}
			
			float fDeldu = m_pOwner.GetNetDeldu();

            if (m_isProgressLock)
            {
                fDeldu = 0.0f;
            }
			
			m_fOpenTime+= fDeldu;

			// Example: m_fOpenTimeMax 1 and m_fOpenTime 0.25 give a bar at 0.25. The clamp keeps
			// the value within 0 to 1 when an immediate open or a large delta overshoots.
			float fPercent = Mathf.Clamp01(m_fOpenTime / m_fOpenTimeMax);
			
			m_pProgress.Value = (float)fPercent;
			
			if (m_fOpenTime >= m_fOpenTimeMax)
			{
				// Open gives the buff and disables the box, then CloseBox releases the owner and
				// hides the bar.
				Open(m_pOwner);
				CloseBox();				
			}
		}

		return kTargetPos;
	}

}
