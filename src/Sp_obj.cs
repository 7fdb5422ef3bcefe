/*
 * An SP pickup that starts inactive, first appears after 8.5 s of accumulated time, and reappears
 * 30 s after being eaten. Its active state is gameObject.activeSelf; EatSp deactivates it and
 * zeroes the respawn timer.
 */
using UnityEngine;

public class Sp_obj : ObjBase {
	
	bool m_bFirstUsed = false;
	float m_fFirstEnableTime = 0.0f;
	float m_fRegenTime;
	
	public new void Start ()
	{
		base.Start ();

        // The sprite depends on the mode: RUN_TAG uses "obj_mon_sp", all other modes use "obj_sp".
        if (UserManager.GetInst().m_iGameMode != (int)GameMode.RUN_TAG)
        {
            gameObject.GetComponent<tk2dSprite>().SetSprite("obj_sp");
        }
        else
        {
            gameObject.GetComponent<tk2dSprite>().SetSprite("obj_mon_sp");
        }

        // Hidden at start; TimeStamp turns it on later.
        gameObject.SetActive(false);
		m_fRegenTime = 0.0f;
		m_fFirstEnableTime = 0.0f;
	}
	
	public override ObjType GetObjType()
	{
		return ObjType.Sp;
	}
	
	public override void TimeStamp( float fDeldu)
	{
		float fFirstAppearTime = 8.5f;
		float fReAppearTime = 30.0f;
		
		if( gameObject.activeSelf == false )
		{
			if( m_bFirstUsed == false )
			{
				m_fFirstEnableTime += fDeldu;
				if( m_fFirstEnableTime > fFirstAppearTime)
				{
					gameObject.SetActive(true);
					m_bFirstUsed = true;
				}
			}
			else
			{
				
				m_fRegenTime += fDeldu;
				
				
				// Example: once eaten, it becomes active again after more than 30 s of accumulated
				// delta. During the tutorial it stays hidden, but the timer keeps growing.
				if( m_fRegenTime > fReAppearTime)
				{
					if( Tutorial.GetInst().IsEnable() == true )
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
		if (gameObject.activeSelf == true)
		{
            // In RUN_TAG, taggers and dead units cannot eat it; in other modes any touching unit
            // eats it. The tutorial is told about every touch while the pickup is active, even
            // when nothing was eaten.
            if (UserManager.GetInst().m_iGameMode != (int)GameMode.RUN_TAG)
            {
                EatSp(pUnit);
            }
            else
            {
                if (pUnit.m_isTagger == true || pUnit.m_isDie == true)
                { }
                else
                {
                    EatSp(pUnit);
                }
            }

            if (Tutorial.GetInst().IsEnable() == true)
            {
                Tutorial.GetInst().EatSp(pUnit);
            }
        }
		
		return kTargetPos;
	}

    public void EatSp (Unit pUnit)
    {
        gameObject.SetActive(false);
        m_fRegenTime = 0.0f;
		SoundManager.Instance.PlayShot("snd_sp_eat");

        // The amount gained is the unit's own GetIncreaseSP value.
        pUnit.OffsetSp(pUnit.GetIncreaseSP());
    }
}
