/*
 * A trap that affects a unit once per entry. CollisionEvent acts only for units not yet in
 * m_kTriggerMap, and NotCollisionEvent removes the unit, so stepping off and back on triggers it
 * again. The effect is either -20 HP, or -5 SP with a sound and a shake of the first child sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Trap_obj : ObjBase
{
    Dictionary<Unit, bool> m_kTriggerMap;
	
	public bool m_isHpReducer = true;
	GameObject m_pSpriteObject = null;
	
	public Trap_obj()
	{
        // The map is created in the constructor, so it exists before any collision call.
        m_kTriggerMap = new Dictionary<Unit, bool>();
	}
	
	public void Start()
	{
        base.Start();
		
		// The first child is the sprite that gets shaken; without a child there is no shake.
		if (transform.childCount > 0)
		{
			m_pSpriteObject = transform.GetChild(0).gameObject;
		}
	}
	
	public override ObjBase.ObjType GetObjType()
	{
		return ObjBase.ObjType.Trap;
	}
	
	public override void NotCollisionEvent(Unit pUnit)
	{
        m_kTriggerMap.Remove(pUnit);
	}
	
	public override Vector3 CollisionEvent(int iIndex, int iTileX, int iTileY, Unit pUnit, Vector3 kTargetPos)
	{
		if (m_kTriggerMap.ContainsKey(pUnit) == false)
		{
            m_kTriggerMap[pUnit] = true;
            if (m_isHpReducer)
			{
				pUnit.OffsetHp(-20);
			}
			else
			{
				pUnit.OffsetSp(-5f);

				SoundManager.Instance.PlayShot("snd_sp_lose");
				
				if (m_pSpriteObject != null)
				{
					StartCoroutine(ShakeAni());
				}
				
			}
		}

		return kTargetPos;
	}
	
	IEnumerator ShakeAni()
	{
		// Stops any running "trapShake" tween so a repeat trigger restarts the effect: the sprite
		// drops to 0.8 scale and then springs back to 1 with an elastic ease over 1 s.
		iTween.StopByName(m_pSpriteObject, "trapShake");
		m_pSpriteObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		
		yield return new WaitForSeconds(0.01f);
		
		iTween.ScaleTo(m_pSpriteObject, iTween.Hash("name", "trapShake", "scale", Vector3.one, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
	}

}
