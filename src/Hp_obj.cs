/*
 * Health pickup that starts hidden and first appears after 8.5 seconds of accumulated TimeStamp
 * time. After each pickup it reappears once 30 more seconds have passed, except during the
 * tutorial. Touching it while visible heals the unit by GetIncreaseHp; in game mode 2 only living
 * non-taggers can take it.
 */
using UnityEngine;

public class Hp_obj : ObjBase
{
    private bool m_bFirstUsed; //처음 시간 체크 필요
    private float m_fFirstEnableTime;

    private float m_fRegenTime; // 재생성 시간 필요
    
    public Hp_obj()
    {
    }
    public new void Start()
    {
        base.Start();
        gameObject.SetActive(false);        
        m_fRegenTime = 0;
        m_fFirstEnableTime = 0;
    }
    public override ObjType GetObjType()
    {
        return ObjType.Hp;
    }
    public override void TimeStamp(float fDeldu)
    {
        // These fixed times decide when the pickup appears; m_fFirstEnableTime and m_fRegenTime
        // only accumulate elapsed time.
        float fTempFirstHpTime = 8.5f;
        float fTempRegenTime = 30.0f;

        // Time is counted only while the object is inactive.
        if (!gameObject.activeSelf)
        {
            if (!m_bFirstUsed)	//처음 나타날때 시간체크 필요, 처음 나타난후부터는 완전히 사라졌다가 다시 생김			
            {
                m_fFirstEnableTime += fDeldu;
                if (m_fFirstEnableTime > fTempFirstHpTime)
                {
                    gameObject.SetActive(true);
                    m_bFirstUsed = true;
                }

            }
            else
            {
                // 소멸 후 총 몇초 뒤 생성됨
                m_fRegenTime += fDeldu;
                if (m_fRegenTime > fTempRegenTime)
                {
                    // During the tutorial the pickup does not reappear after first use, while the
                    // timer keeps counting.
                    if (Tutorial.GetInst().IsEnable())	//튜토리얼
                    {
                        return;
                    }
                    gameObject.SetActive(true);
                }
            }
        }
    }
    public override Vector3 CollisionEvent(int iIndex, int iTileX, int iTileY, Unit pUnit, Vector3 kTargetPos)
    {
        if (gameObject.activeSelf)
        {
            if (UserManager.GetInst().m_iGameMode != 2)
            {
                EatHp(pUnit);
            }
            else if (!pUnit.m_isTagger && !pUnit.m_isDie)
            {
                EatHp(pUnit);
            }
        }
        return kTargetPos;
    }
    public void EatHp(Unit pUnit)
    {
        // Hiding it and zeroing the regen timer restarts the 30 second wait before it shows again.
        gameObject.SetActive(false);
        m_fRegenTime = 0;	
        SoundManager.Instance.PlayShot("snd_sp_eat");

        pUnit.OffsetHp(pUnit.GetIncreaseHp());
    }
}
