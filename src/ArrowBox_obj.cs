/*
 * Arrow pickup box that stays inactive while locked. Once unlocked with SetLock(false), TimeStamp
 * accumulates time and shows and animates the box, first after m_fFirstEnableTime and later after
 * m_fRegenTime. A living non-tagger that touches the visible box relocks and hides it, resets the
 * regen timer and receives a random arrow type and count from ArrowManager.
 */
using UnityEngine;

public class ArrowBox_obj : ObjBase
{   
    public bool m_bFirstUsed;
    public float m_fFirstEnableTime;
    public float m_fRegenTime;
    
    private float m_fFirstEnableTimer;
    private float m_fRegenTimer;
    public SmoothMoves.BoneAnimation m_pAni;

    /// <summary>
    /// Starts locked, so TimeStamp does nothing until SetLock(false) is called; each pickup locks
    /// it again.
    /// </summary>
    private bool m_isLock = true;

    public ArrowBox_obj()
    {
    }

    public new void Start()
    {
        base.Start();
        gameObject.SetActive(false);
        m_fRegenTimer = 0;
        m_fFirstEnableTimer = 0;
    }

    /// <summary>
    /// fDeldu is the elapsed time added to whichever timer is active on this call.
    /// </summary>
    public override void TimeStamp(float fDeldu)
    {
        if (!m_isLock)
        {

            if (!m_bFirstUsed)
            {
                m_fFirstEnableTimer += fDeldu;
                if (m_fFirstEnableTimer > m_fFirstEnableTime)
                {
                    
                    gameObject.SetActive(true);
                    m_pAni.Play("obj_abox");
                    m_bFirstUsed = true;
                }
                    
            }
            else
            {   
                m_fRegenTimer += fDeldu;
                if (m_fRegenTimer > m_fRegenTime)
                {
                    gameObject.SetActive(true);
                    m_pAni.Play("obj_abox");
                }   
            }
        }
    }
    public override Vector3 CollisionEvent(int iIndex, int iTileX, int iTileY, Unit pUnit, Vector3 kTargetPos)
    {
        // Hidden boxes, taggers and dead units pass through with no effect; the unit must be an
        // AUnit for the cast below.
        if (gameObject.activeSelf && !pUnit.m_isTagger && !pUnit.m_isDie)
        {
            // Relocking stops the regen timer from counting until SetLock(false) is called again.
            m_isLock = true;
            gameObject.SetActive(false);
            m_fRegenTimer = 0;	

            SoundManager.Instance.PlayShot("snd_sp_eat");

            // The random entry supplies both the arrow type for the new Arrow and the count passed
            // to EatArrow.
            ArrowManager.ArrowItem eatArrow = ArrowManager.GetInst().GetRandomArrow();
            Arrow arrow = new Arrow(pUnit, eatArrow.m_eType);
            ((AUnit)pUnit).EatArrow(arrow, eatArrow.m_iCount);
        }
        return kTargetPos;
    }
    public void SetLock(bool isLock)
    {
        m_isLock = isLock;
    }
    public bool GetIsLock()
    {
        return m_isLock;
    }	
}
