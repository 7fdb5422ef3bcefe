/*
 * Spawns, moves and resolves one unit's arrow volley. The constructor copies a type's stats from
 * ArrowManager. LaunchArrow, or ReflectionLaunchArrow for a bounced arrow, pops pooled objects
 * into m_pArrowObjList, styles them with SetArrow and starts an iTween move for the drawn flight.
 * UpdateArrow is then called repeatedly: it advances each arrow's separate net position and tests
 * it against map objects and other units. Hits go through UnitAttack or straight to DestroyArrow,
 * which returns the object to the pool and plays a hit effect. Each launch clears the list, so
 * only the latest volley is tracked.
 */
using UnityEngine;
using System.Collections.Generic;

public class Arrow : MonoBehaviour {

	/// <summary>
	/// One flying arrow: its pooled object, its normalized flight direction, the position used for
	/// hit tests, and whether it is still in flight.
	/// </summary>
	public class ArrowObj
	{
		public GameObject m_pArrowObj;
		public Vector3 m_kDir;
		/// <summary>
		/// Advanced by UpdateArrow at m_fArrowSpeed per unit of delta, apart from the tweened
		/// transform position, which sits here only briefly during hit tests.
		/// </summary>
		public Vector3 m_kNetPos;
		/// <summary>
		/// Cleared when the arrow leaves the arena box or DestroyArrow pools it; UpdateArrow reads
		/// it to skip unit hits after a map object took the arrow.
		/// </summary>
		public bool m_isActive;
	};
	/// <summary>
	/// Numbering starts at 1, so Power is 2 and Tagger is 11; the value is the key given to
	/// ArrowManager.GetArrowInfo.
	/// </summary>
	public enum ArrowType
	{
		Normal = 1,
		Power,
		Ghost,
		Stun,
		Big,
		Controll,
		Multi2,
		Multi3,
		Multi4,
		Four,
		Tagger
	};

	public string m_strArrowIconName;
	public string m_strArrowObjName;
	public ArrowType m_eArrowType;
	private float m_fArrowSpeed;
	private int m_iPower;
	private bool m_isObjPass;
	private int m_iCriticalRate;
	private float m_fCriticalValue;
	private int m_iArrowShotCount;
	private float m_fDelayTime;
	private int m_iLaunchCount;
	private Unit m_pUnit;
	
	public List<ArrowObj> m_pArrowObjList;

	public Arrow()
	{
	}

	public Arrow(Unit unit, ArrowType type)
	{
		m_pUnit = unit;
		m_eArrowType = type;
		// Every stat comes from the type's ArrowManager entry; m_iLaunchCount and
		// m_iArrowShotCount both take its m_iLaunchCount.
		m_fArrowSpeed = ArrowManager.GetInst ().GetArrowInfo(m_eArrowType).m_iSpeed;
		m_iPower = ArrowManager.GetInst ().GetArrowInfo(m_eArrowType).m_iAttack;
		m_isObjPass = ArrowManager.GetInst ().GetArrowInfo(m_eArrowType).m_isPass;
		m_iCriticalRate = ArrowManager.GetInst ().GetArrowInfo(m_eArrowType).m_iCriticalRate;
		// The integer critical value is stored as a float and used as a percentage bonus in
		// UnitAttack.
		m_fCriticalValue = ArrowManager.GetInst ().GetArrowInfo(m_eArrowType).m_iCriticalValue;
		m_iArrowShotCount = ArrowManager.GetInst ().GetArrowInfo(m_eArrowType).m_iLaunchCount;
		m_fDelayTime = ArrowManager.GetInst ().GetArrowInfo(m_eArrowType).m_fDelay;
		m_strArrowIconName = ArrowManager.GetInst().GetArrowInfo(m_eArrowType).m_strIconName;
		m_strArrowObjName = ArrowManager.GetInst().GetArrowInfo(m_eArrowType).m_strResourceName;
		m_iLaunchCount = ArrowManager.GetInst().GetArrowInfo(m_eArrowType).m_iLaunchCount;
		m_pArrowObjList = new List<ArrowObj>();
	}

	public int GetLaunchCount()
	{
		return m_iLaunchCount;
	}

	public ArrowType GetArrowType()
	{
		return m_eArrowType;
	}

	public List<ArrowObj> GetArrowObjList()
	{
		return m_pArrowObjList;
	}

	public float GetDelayTime()
	{
		return m_fDelayTime;
	}

	/// <summary>
	/// Pooled objects keep components from their last use, so any Obj_rotation is removed with
	/// DestroyImmediate rather than at frame end, leaving a Stun arrow with only the fresh one
	/// added below. The sprite is then switched to this type's resource; of all the types, only
	/// Stun changes anything further.
	/// </summary>
	public void SetArrow(ArrowObj arrowObj)
	{
		if (arrowObj.m_pArrowObj.transform.Find ("sprite").GetComponent<Obj_rotation> () != null)
		{
			Object.DestroyImmediate (arrowObj.m_pArrowObj.transform.Find ("sprite").GetComponent<Obj_rotation> ());
		}
		arrowObj.m_pArrowObj.transform.Find ("sprite").GetComponent<tk2dSprite> ().SetSprite (m_strArrowObjName);
		
		if(m_eArrowType == ArrowType.Normal)
		{
			// 처리할거 없음
		}
		else if(m_eArrowType == ArrowType.Power)
		{

		}
		else if(m_eArrowType == ArrowType.Ghost)
		{

		}
		else if(m_eArrowType == ArrowType.Stun)
		{
			arrowObj.m_pArrowObj.transform.Find ("sprite").gameObject.AddComponent<Obj_rotation>();
		}
		else if(m_eArrowType == ArrowType.Big)
		{

		}
		else if(m_eArrowType == ArrowType.Controll)
		{

		}
		else if(m_eArrowType == ArrowType.Multi2)
		{

		}
		else if(m_eArrowType == ArrowType.Multi3)
		{

		}
		else if(m_eArrowType == ArrowType.Multi4)
		{

		}
		else if(m_eArrowType == ArrowType.Four)
		{

		}
		else if(m_eArrowType == ArrowType.Tagger)
		{

		}
	}


	/// <summary>
	/// Position comes from pUnit's start net position, while the aim for non-Four types is
	/// m_pUnit's stored joystick vector.
	/// </summary>
	public void LaunchArrow(Unit pUnit)
	{
		float fTotalDis = 50.0f; 

		// Taggers fire with the arrow sound, everyone else with the rope sound.
		if (pUnit.m_isTagger)
		{
			SoundManager.Instance.PlayShot("snd_arrow_fire");
		}
		else
		{
			SoundManager.Instance.PlayShot("snd_rope");
		}

		// Only this volley's entries are kept for UpdateArrow.
		m_pArrowObjList.Clear ();

		for(int i = 0; i < m_iLaunchCount; i++)
		{
			ArrowObj arrowInfo = new ArrowObj();
			arrowInfo.m_pArrowObj = ObjectPoolManager.GetInst ().m_pArrowPool.PopObject();
			arrowInfo.m_pArrowObj.transform.localScale = Vector3.one;
			SetArrow(arrowInfo);
			Vector3 dir;
			Quaternion rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
			// Fan around the aim: 2 arrows at +10/-10 degrees, 3 at +20/0/-20, 4 at +15/+5/-5/-15;
			// any other count sends every arrow straight along the aim.
			if(m_eArrowType != ArrowType.Four)
			{
				dir = m_pUnit.m_kNetOldLastJoyStickVec;
				if(m_iLaunchCount == 2)
				{
					if(i == 0)
					{
						rotation = Quaternion.Euler(0.0f, 0.0f, 10.0f);
					}
					else if(i == 1)
					{
						rotation = Quaternion.Euler(0.0f, 0.0f, -10.0f);
					}
				}
				else if(m_iLaunchCount == 3)
				{
					if(i == 0)
					{
						rotation = Quaternion.Euler(0.0f, 0.0f, 20.0f);
					}
					else if(i == 1)
					{
						rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
					}
					else
					{
						rotation = Quaternion.Euler(0.0f, 0.0f, -20.0f);
					}
				}
				else if(m_iLaunchCount == 4)
				{
					if(i == 0)
					{
						rotation = Quaternion.Euler(0.0f, 0.0f, 15.0f);
					}
					else if(i == 1)
					{
						rotation = Quaternion.Euler(0.0f, 0.0f, 5.0f);
					}
					else if(i == 2)
					{
						rotation = Quaternion.Euler(0.0f, 0.0f, -5.0f);
					}
					else
					{
						rotation = Quaternion.Euler(0.0f, 0.0f, -15.0f);
					}
				}
			}
			else 
			{
				// Four ignores the aim and rotates straight up by 45, 135, 225 and 315 degrees,
				// giving the four diagonals; index 3 and above all take 315.
				dir = Vector3.up;
				if(i == 0)
				{
					rotation = Quaternion.Euler(0.0f, 0.0f, 45f);
				}
				else if(i == 1)
				{
					rotation = Quaternion.Euler(0.0f, 0.0f, 135f);
				}
				else if(i == 2)
				{
					rotation = Quaternion.Euler(0.0f, 0.0f, 225f);
				}
				else
				{
					rotation = Quaternion.Euler(0.0f, 0.0f, 315f);
				}
			}
			
			// Spawn point: the unit's start net position plus 0.5 in y and -100 in z, then 0.8 out
			// along the rotated, normalized aim.
			arrowInfo.m_pArrowObj.transform.localPosition = pUnit.m_kStartNetPos + new Vector3(0.0f, 0.5f, -100f) + rotation * dir.normalized * 0.8f;
			
			// The tween target lies 50 units of the unnormalized rotated aim away, and the tween
			// time is 50 / speed (speed 10 gives 5 seconds), which matches that trip when the aim
			// has length 1.
			Vector3 kTargetPos = arrowInfo.m_pArrowObj.transform.localPosition + rotation * dir * fTotalDis;
			arrowInfo.m_kDir = kTargetPos - arrowInfo.m_pArrowObj.transform.localPosition;
			arrowInfo.m_kDir.Normalize ();
			
			// The net position starts one step behind the spawn point, so an UpdateArrow call with
			// the same delta as GetNetDeldu puts it back on the spawn point.
			arrowInfo.m_kNetPos = arrowInfo.m_pArrowObj.transform.localPosition - arrowInfo.m_kDir * m_fArrowSpeed * pUnit.GetNetDeldu ();
			// Vector2.Angle is unsigned (0 to 180 from straight up); negating it when x is
			// negative gives a signed angle.
			float angle = Vector2.Angle (new Vector2(arrowInfo.m_kDir.x, arrowInfo.m_kDir.y) , new Vector2(0.0f, 1.0f));
			if(arrowInfo.m_kDir.x < 0.0f)
			{
				angle *= -1;
			}
			
			// The child ends up at -angle + 90 degrees: direction (1,0) gives 0, (0,1) gives 90,
			// (-1,0) gives 180 and (0,-1) gives -90.
			arrowInfo.m_pArrowObj.transform.GetChild(0).localRotation = Quaternion.AngleAxis(-angle + 90.0f, Vector3.forward);
			// A pooled launch effect starts at the arrow's spawn point, parented to the firing
			// unit.
			GameObject launchEffect = ObjectPoolManager.GetInst ().m_pArrowLaunchEffectPool.PopObject();
			launchEffect.transform.position = arrowInfo.m_pArrowObj.transform.localPosition;
			launchEffect.transform.parent = pUnit.transform;
			launchEffect.transform.localScale = Vector3.one;
			launchEffect.GetComponent<Effect_obj>().StartEffect();
			
			// Only x and y are tweened, linearly, so the arrow's z stays at its spawn value.
			iTween.MoveTo(arrowInfo.m_pArrowObj, iTween.Hash("x", kTargetPos.x, "y", kTargetPos.y, "islocal", true, "time", fTotalDis / m_fArrowSpeed, "easetype", iTween.EaseType.linear));
			arrowInfo.m_isActive = true;
			m_pArrowObjList.Add(arrowInfo);
		}
	}

	/// <summary>
	/// Single-arrow launch for a reflected arrow: it starts at the hit position with no offset and
	/// heads along reflectionDir, with no sound, spread or launch effect.
	/// </summary>
	public void ReflectionLaunchArrow (Unit pUnit, Vector3 reflectionPos, Vector3 reflectionDir)
	{
		float fTotalDis = 50.0f; 

		m_pArrowObjList.Clear ();

		ArrowObj arrowInfo = new ArrowObj ();
		arrowInfo.m_pArrowObj = ObjectPoolManager.GetInst ().m_pArrowPool.PopObject ();
		arrowInfo.m_pArrowObj.transform.localPosition = reflectionPos;
		arrowInfo.m_pArrowObj.transform.localScale = Vector3.one;
		SetArrow (arrowInfo);
		
		// The shown caller passes the negated m_kDir, which is already unit length, so the 50-unit
		// trip matches the 50 / speed tween time.
		Vector3 kTargetPos = arrowInfo.m_pArrowObj.transform.localPosition + reflectionDir * fTotalDis;
		arrowInfo.m_kDir = kTargetPos - arrowInfo.m_pArrowObj.transform.localPosition;
		arrowInfo.m_kDir.Normalize ();
		
		arrowInfo.m_kNetPos = arrowInfo.m_pArrowObj.transform.localPosition - arrowInfo.m_kDir * m_fArrowSpeed * pUnit.GetNetDeldu ();
		float angle = Vector2.Angle (new Vector2 (arrowInfo.m_kDir.x, arrowInfo.m_kDir.y), new Vector2 (0.0f, 1.0f));
		if (arrowInfo.m_kDir.x < 0.0f) 
		{
			angle *= -1;
		}
		arrowInfo.m_pArrowObj.transform.GetChild (0).localRotation = Quaternion.AngleAxis (-angle + 90.0f, Vector3.forward);

		iTween.MoveTo (arrowInfo.m_pArrowObj, iTween.Hash ("x", kTargetPos.x, "y", kTargetPos.y, "islocal", true, "time", fTotalDis / m_fArrowSpeed, "easetype", iTween.EaseType.linear));
		arrowInfo.m_isActive = true;
		m_pArrowObjList.Add (arrowInfo);
	}


	/// <summary>
	/// Steps each listed arrow once by fDeldu. The net position is written into the transform for
	/// the object and unit tests and undone at the end, so iTween keeps driving what is drawn.
	/// </summary>
	public void UpdateArrow(Unit pUnit, float fDeldu)
	{
		for(int i = 0; i < m_pArrowObjList.Count; i++)
		{
			// Arena box on the tweened position: x from -4 to 31 and y from 0 to 26; an arrow at x
			// 31.5 is pooled and marked inactive but stays in the list.
			if(31.0f < m_pArrowObjList[i].m_pArrowObj.transform.localPosition.x ||
			   -4.0f > m_pArrowObjList[i].m_pArrowObj.transform.localPosition.x ||
			   26.0f < m_pArrowObjList[i].m_pArrowObj.transform.localPosition.y ||
			   0.0f > m_pArrowObjList[i].m_pArrowObj.transform.localPosition.y)
			{
				iTween.Stop(m_pArrowObjList[i].m_pArrowObj);
				ObjectPoolManager.GetInst ().m_pArrowPool.PushObject(m_pArrowObjList[i].m_pArrowObj);
				m_pArrowObjList[i].m_isActive = false;
				continue;
			}
			Vector3 kPrevLocalPos = m_pArrowObjList[i].m_pArrowObj.transform.localPosition;
			
			// Example: speed 10 and fDeldu 0.05 move m_kNetPos 0.5 along m_kDir.
			m_pArrowObjList[i].m_kNetPos = m_pArrowObjList[i].m_kNetPos + m_pArrowObjList[i].m_kDir * m_fArrowSpeed * fDeldu;
			m_pArrowObjList[i].m_pArrowObj.transform.localPosition = m_pArrowObjList[i].m_kNetPos;
			
			int iTileX = 0;
			int iTileY = 0;
			int iLayer = 0;
			GameObject kInstObject = null;
			tk2dTileMap kTilemap = MapManager.GetInst ().m_pTileMap;
			// Object hits: each tile-map prefab on the object layer within 1 unit of the arrow in
			// x/y has ArrowCollisionEvent called with this Arrow and the ArrowObj.
			for(int iCount = 0; iCount < kTilemap.GetTilePrefabsListCount(); iCount++)
			{
				kTilemap.GetTilePrefabsListItem(iCount, ref iTileX, ref iTileY, ref iLayer, ref kInstObject);
				if(iLayer == MapManager.m_iObjLayerNum)
				{
					if(Vector2.Distance(m_pArrowObjList[i].m_pArrowObj.transform.position, kInstObject.transform.position) < 1.0f)
					{
						if (kInstObject != null && kInstObject.GetComponent<ObjBase>() != null)
						{
							ObjBase kObj = ObjManager.GetInst().GetObjCache(kInstObject).m_pBaseScript;
							// A true result stops the tile scan.
							if (kObj.ArrowCollisionEvent(this , m_pArrowObjList[i]))
							{
								break;
							}
						}
					}
				}
			}
			// An arrow that an object stopped is back in the pool and hits no unit.
			if (!m_pArrowObjList[i].m_isActive)
			{
				continue;
			}
			
			// Unit hits: take the first living unit other than pUnit whose start net position
			// falls inside child 1's 2D collider, which is now at the net position.
			for(int j = 0; j < pUnit.m_pGameScene.m_kUnitList.Count; j++)
			{
				Unit pTarget = pUnit.m_pGameScene.m_kUnitList[j];
				if(pUnit != pTarget)
				{
					if(m_pArrowObjList[i].m_pArrowObj.transform.GetChild(1).
					   GetComponent<Collider2D>().OverlapPoint(pTarget.m_kStartNetPos) &&
					   !pTarget.m_isDie)
					{
						if(pUnit.m_pUser.m_isCom)
						{
							int[] emoticon = {7, 4, 8, 9};
							pUnit.ComUseEmoticon(emoticon);
						}
						
						// Taggers and units with an arrow or revival shield absorb the arrow,
						// which is pooled with the object-hit effect and deals no damage.
						if(pTarget.m_isTagger)
						{
							DestroyArrow(m_pArrowObjList[i], pTarget.gameObject, pTarget.transform.localPosition + new Vector3(0.0f, 0.25f, -10.0f), Effect_obj.Type.ObjHit);
						}
						else if(pTarget.IsOnBuff (Buff.BuffType.ArrowShield)
						        || pTarget.IsOnBuff (Buff.BuffType.RevivalShield))
						{
							DestroyArrow(m_pArrowObjList[i], pTarget.gameObject, pTarget.transform.localPosition + new Vector3(0.0f, 0.25f, -10.0f), Effect_obj.Type.ObjHit);
						}
						else if(pTarget.IsOnBuff (Buff.BuffType.ArrowReflection))
						{
							// Other types bounce: a new Arrow of the same type, owned by the
							// target, flies back from the hit point along the reversed direction.
							// Power and Ghost arrows ignore reflection and deal damage.
							if (m_eArrowType != ArrowType.Power && m_eArrowType != ArrowType.Ghost) {
								Arrow reflectionArrow = new Arrow (pTarget, m_eArrowType);
								((AUnit)pTarget).AddArrow (reflectionArrow);
								reflectionArrow.ReflectionLaunchArrow (pTarget, m_pArrowObjList [i].m_pArrowObj.transform.localPosition, -m_pArrowObjList [i].m_kDir);
								DestroyArrow (m_pArrowObjList [i], pTarget.gameObject, pTarget.transform.localPosition + new Vector3 (0.0f, 0.25f, -10.0f), Effect_obj.Type.ObjHit);
							} else {
								UnitAttack (m_pArrowObjList [i], (AUnit)pTarget);
							}
						}
						else
						{
							// The stun buff is applied before the damage.
							if(m_eArrowType == ArrowType.Stun)
							{
								pTarget.AddBuff(new Buff (pTarget, Buff.BuffType.ArrowStun));
							}
							UnitAttack(m_pArrowObjList[i], (AUnit)pTarget);
						}
						// Runs after every branch; the kill and the death are credited to m_pUnit,
						// the arrow's owner, and the target.
						if (pTarget.GetHp () <= 0) {
							m_pUnit.m_pGameScene.ShowArrowKillMessage (m_pUnit.m_pUser.m_strName, pTarget.m_pUser.m_strName);
							m_pUnit.m_iKillCount++;
							((AUnit)pTarget).m_iDeathCount++;
							m_pUnit.m_pGameScene.UpdateKillDeathCount ();
						}
						// Returning ends the whole call, so arrows later in the list are not moved
						// or tested until the next call.
						return;
					}
				}
			}

			// Restores the tweened position; m_kNetPos keeps the simulated path for the next step.
			m_pArrowObjList[i].m_pArrowObj.transform.localPosition = kPrevLocalPos;
		}
	}
	
	public void UnitAttack(ArrowObj arrowObj, AUnit pUnit)
	{
		bool _isCritical = false;
		int iPower = m_iPower;
		// Crit when the roll is below m_iCriticalRate.
		if (Chemi.Random.Range (1, 99) < m_iCriticalRate) {
			_isCritical = true;
			// Bonus is truncated: power 20 with value 50 gives 30, and power 7 with value 50 gives
			// 7 + 3 = 10.
			iPower = m_iPower + (int)((float)m_iPower * (m_fCriticalValue / 100));
		}

		// A missing isVibrate pref reads as 0, so vibration is on by default; the local player
		// vibrates 300 when hit and 100 when its own arrow hits.
		if (PlayerPrefs.GetInt ("isVibrate", 0) == 0)
		{
			if(pUnit == pUnit.m_pGameScene.m_pMe)
			{
				VibrationManager.Vibrate (300);
			}

			if(m_pUnit == pUnit.m_pGameScene.m_pMe)
			{
				VibrationManager.Vibrate (100);
			}
		}

		pUnit.ArrowHit(iPower, _isCritical);
		// The camera shakes when the local player is the victim or the shooter.
		if(pUnit == pUnit.m_pGameScene.m_pMe)
		{
			m_pUnit.m_pGameScene.ShackCamera();
		}
		if(m_pUnit == pUnit.m_pGameScene.m_pMe)
		{
			m_pUnit.m_pGameScene.ShackCamera();
		}
		((AUnit)m_pUnit).m_iTotalDamage += iPower;
		DestroyArrow(arrowObj, pUnit.gameObject, pUnit.transform.localPosition + new Vector3(0.0f, 0.25f, -10.0f), Effect_obj.Type.UnitHit);
	}

	public bool GetIsArrowPass()
	{
		return m_isObjPass;
	}

	/// <summary>
	/// Any arrow removal comes through here: sound, tween stop, pool return and deactivation, then
	/// a hit effect.
	/// </summary>
	public void DestroyArrow(ArrowObj arrowObj, GameObject parentObj, Vector3 position, Effect_obj.Type type)
	{
		SoundManager.Instance.PlayShot("snd_arrow_hit");
		iTween.Stop(arrowObj.m_pArrowObj);
		ObjectPoolManager.GetInst ().m_pArrowPool.PushObject(arrowObj.m_pArrowObj);
		arrowObj.m_isActive = false;
		GameObject hitEffect;
		// UnitHit uses the unit hit-effect pool; every other type uses the object hit-effect pool.
		if(type == Effect_obj.Type.UnitHit)
		{
			hitEffect = ObjectPoolManager.GetInst ().m_pHitEffectPool.PopObject();
		}
		else
		{
			hitEffect = ObjectPoolManager.GetInst ().m_pHitObjEffectPool.PopObject();
		}

		hitEffect.transform.position = position;
		// With no parent the effect stays at the world position, detached.
		if(parentObj != null)
		{
			hitEffect.transform.parent = parentObj.transform;
		}
		else
		{
			hitEffect.transform.parent = null;
		}
		// Scale is set after parenting, so it is one relative to the new parent.
		hitEffect.transform.localScale = Vector3.one;
		hitEffect.GetComponent<Effect_obj>().StartEffect();
	}
}
