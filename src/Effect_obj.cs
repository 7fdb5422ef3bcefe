/*
 * Pooled visual effect. StartEffect resets the timer, reads the length of the animation or
 * particle system matching m_eType and plays it; Update then returns the object to the matching
 * ObjectPoolManager pool once that time has passed. m_isEnalbe makes each start lead to exactly
 * one push back.
 */
using UnityEngine;
using UnityEngine;
using SmoothMoves;

public class Effect_obj : MonoBehaviour  {

    public enum Type
    {
        UnitHit     = 1,
        ObjHit      = 2,
        ArrowLaunch = 3,
    }

    [HideInInspector]
    public float m_fDurationTimer; //듀레이션 타임
    [HideInInspector]
    public float m_fDurationtime;
    [HideInInspector]
    public bool m_isEnalbe;

    public Type m_eType;    

    public Effect_obj()
    {
        
    }

    //이펙트 재생 - 풀 타입에 따라 애니메이션구동함
    public void StartEffect()
    {
        // Must run each time the effect is reused; until it does, m_isEnalbe stays false and
        // Update never pushes.
        m_fDurationTimer = 0.0f;
        m_isEnalbe = true;
        if (m_eType == Type.UnitHit)
        {
            m_fDurationtime = GetComponent<BoneAnimation>()["effect_damage"].length;
            GetComponent<BoneAnimation>().Play("effect_damage");
        }
        else if (m_eType == Type.ObjHit)
        {
            m_fDurationtime = GetComponent<BoneAnimation>()["effect_hit"].length;
            GetComponent<BoneAnimation>().Play("effect_hit");
        }
        else if (m_eType == Type.ArrowLaunch)
        {
            m_fDurationtime = GetComponent<ParticleSystem>().duration;
            GetComponent<ParticleSystem>().Play();
        }
    }

    void Update()
    {
        // The timer keeps growing even while disabled, which is why StartEffect resets it to zero.
        m_fDurationTimer += Time.deltaTime;
        if (m_fDurationTimer >= m_fDurationtime && m_isEnalbe)
        {
            if (m_eType == Type.UnitHit) 
            {
                ObjectPoolManager.GetInst().m_pHitEffectPool.PushObject(gameObject);
            }
            else if (m_eType == Type.ObjHit)
            {
                ObjectPoolManager.GetInst().m_pHitObjEffectPool.PushObject(gameObject);
            }
            else if (m_eType == Type.ArrowLaunch)
            {
                ObjectPoolManager.GetInst().m_pArrowLaunchEffectPool.PushObject(gameObject);
            }
            // Clearing the flag stops repeated pushes, since the timer stays past the duration on
            // later frames.
            m_isEnalbe = false;
        }
    }
}
