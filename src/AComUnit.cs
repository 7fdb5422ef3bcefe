/*
컴 조종 유저 클래스
*/


using System;
using UnityEngine;
using System.Collections.Generic;
using Algorithms;

/// <summary>
/// Drives a computer-controlled unit by feeding synthetic joystick, shot and item input into the
/// same receive path that network players use. AIRecvNetPos runs once per tick. Every think
/// interval it calls ArrowAIThink to pick a target and state, then ArrowAIAct to turn that state
/// into a waypoint list, an aim or a flagged action. MovingCheck then steers m_kDir along the
/// waypoints, and the reserved action flags are released as one-shot inputs into RecvSingleData and
/// RecvNetPos. ThinkInFreedom keeps a longer-lived goal in m_eNextState and m_kStatePos across
/// thinks until that goal is reached or vanishes.
/// </summary>
public class AComUnit : AUnit
{
	/// <summary>
	/// Start and end of the joystick blend that FixedUpdate interpolates; AIRecvNetPos shifts end
	/// into start on every call.
	/// </summary>
	Vector3 m_kAniJoyStickStart = new Vector3(0, -1, 0);
	Vector3 m_kAniJoyStickEnd = new Vector3(0, -1, 0);
	/// <summary>
	/// Time accumulated toward the next think; AIRecvNetPos drains it in whole think intervals.
	/// </summary>
	float m_fAccTimer;
	float m_fThinkInterval;
	/// <summary>
	/// Remaining seconds of reversed controls; while it is above zero, AIRecvNetPos negates every
	/// direction it sends.
	/// </summary>
	float m_fControlReverse;
	public bool m_isEnableThink = true;
	/// <summary>
	/// Movement direction sent as joystick input; MovingCheck and an attack shot overwrite it.
	/// </summary>
	Vector2 m_kDir;
	/// <summary>
	/// Waypoint tiles in iso coordinates, head first; MovingCheck pops the head when the unit
	/// stands on it.
	/// </summary>
	List<Point> m_kMovePoint;
	/// <summary>
	/// Targets queued by MoveToReserv, started one at a time by MovingCheck once the current
	/// waypoints run out.
	/// </summary>
	List<Point> m_kTargetReservPoint;
	/// <summary>
	/// Path toward the tile chosen by the last think, which ArrowAIAct registers as waypoints for
	/// most states.
	/// </summary>
	List<PathFinderNode> m_pLastPathList;
	float m_fAniJoyStep;
	AUnit m_pTargetUnit;
	/// <summary>
	/// Engagement range compared against FindCloserUnit's weighted path count, not a plain tile
	/// distance.
	/// </summary>
	int m_iRunRange;
	int m_iDistance;
	/// <summary>
	/// Set when the target is within m_iRunRange; it shortens attack delays and allows item use
	/// while fleeing.
	/// </summary>
	bool m_isNear;
	/// <summary>
	/// Effectively 0..1 because Mathf.Lerp clamps its t; higher values aim tighter and shoot
	/// sooner.
	/// </summary>
	public float m_fDifficultLevel;
	public enum AIState
	{
		eNone,
		eAttack,
		eRunaway,
		eSnipe,
		eEatItem,
		eEatCurse,
		eEatSP,
		eEatHP,
		eEatArrow,
		eAvoid,
	}
	
	/// <summary>
	/// State that ArrowAIAct executes this think.
	/// </summary>
	public AIState m_eState;
	/// <summary>
	/// Committed free-roam goal kept across thinks; eNone means ThinkInFreedom picks a new one.
	/// </summary>
	AIState m_eNextState;
	/// <summary>
	/// Object and tile of the committed goal, rechecked each think to see whether it still exists.
	/// </summary>
	GameObject m_pTargetObj;
	Point m_kStatePos;
	/// <summary>
	/// Time since the last attack decision, compared with m_fAttackTime, which RandomAttackTime
	/// re-rolls.
	/// </summary>
	float m_fAttackTimer;
	float m_fAttackTime;
	
	void Start ()
	{
		// Sets AI timing defaults before base.Start: think every 0.2 s, the first attack check
		// after 2 s, and engage within a weighted path count of 5.
		m_eState = m_eNextState = AIState.eNone;
		m_kMovePoint = new List<Point>();
		m_kTargetReservPoint = new List<Point>();
		m_fThinkInterval = 0.2f;
		m_fAccTimer = 0;
		m_fAttackTime = 2.0f;
		m_iRunRange = 5;
		base.Start();
	}
	
	public void SetDifficultLevel(int iLevel)
	{
	}
	
	/// <summary>
	/// Re-rolls the delay before the next attack check, then scales it by Lerp(0.5, 2, 1 -
	/// difficulty). Example: near with a roll of 0.6 at difficulty 0.5 gives 0.6 × 1.25 = 0.75 s;
	/// difficulty 1 halves the roll and difficulty 0 doubles it.
	/// </summary>
	void RandomAttackTime()
	{
        if (m_isNear)
        {
            m_fAttackTime = Chemi.Random.Range(0.3f, 1.0f);
        }
        else
        {
            m_fAttackTime = Chemi.Random.Range(1.0f, 3.0f);
        }
        m_fAttackTime *= Mathf.Lerp(0.5f,2.0f,1.0f-m_fDifficultLevel);
	}
	
	/// <summary>
	/// Reserve flags are set during thinking and become the matching Use flag for exactly one
	/// AIRecvNetPos call, so each action is sent as a single press.
	/// </summary>
	bool m_bItemUse = false;
	bool m_bItemReserv = false;
	bool m_bArrowUse = false;
	bool m_bArrowReserv = false;
	bool m_bTaggerReserv = false;
	
	/// <summary>
	/// Per-tick driver: fDeldu is the elapsed time in seconds, and it is sent on as whole
	/// milliseconds, so 0.016 becomes 16.
	/// </summary>
	public void AIRecvNetPos(float fDeldu)
	{
		m_fAccTimer += fDeldu;
		m_fControlReverse -= fDeldu;
		
		m_fAttackTimer += fDeldu;
		
        // Only one think runs per call even if several intervals elapsed. Example: with 0.2 s
        // intervals, an accumulated 0.45 drains to 0.05.
        if (m_fAccTimer >= m_fThinkInterval)
        {
            while (m_fAccTimer >= m_fThinkInterval)
            {
                m_fAccTimer -= m_fThinkInterval;
            }
            if (m_isEnableThink && m_pGameScene.m_isGameOver == false && !m_isDie)
            {
                ArrowAIThink();
                ArrowAIAct();
            }
            else
            {
                // A unit that is dead, disabled or in a finished game stops moving but still sends
                // its packet below.
                m_kDir = Vector2.zero;
            }
        }
		
		// Steering runs every call, not only on think ticks, so waypoint arrival is checked at the
		// full tick rate.
		MovingCheck();
		
		m_bItemUse = false;
		if(m_bItemReserv)
		{
			m_bItemUse = true;
			m_bItemReserv = false;
		}
		
		m_bArrowUse = false;
		if(m_bArrowReserv)
		{
			m_bArrowUse = true;
			m_bArrowReserv = false;
		}
		
		m_bTaggerChangeUse = false;
		if(m_bTaggerReserv)
		{
			m_bTaggerChangeUse = true;
			m_bTaggerReserv = false;
		}
		
		// Negating direction and aim while the reversal window is open undoes the reversal the
		// base applies, so the AI keeps moving where it intends.
		float fSign = m_fControlReverse > 0 ? -1 : 1;
		RecvSingleData(m_kTargetPos
			, new Vector3(m_kDir.x * fSign, m_kDir.y * fSign, 0)
			, new Vector3(m_kNetOldLastJoyStickVec.x * fSign, m_kNetOldLastJoyStickVec.y * fSign, 0)
			, (int)(fDeldu * 1000));
		
		// The previous blend target becomes the new start, so FixedUpdate eases from the old
		// joystick direction toward the latest one.
		m_kAniJoyStickStart = m_kAniJoyStickEnd;
		m_kAniJoyStickEnd = m_kOldJoyStickVec;
		m_fAniJoyStep = 0f;
		
		Vector2 vJumpTarget;
		// The jump target is the respawn position while respawning, otherwise the start position
		// of the single data just received.
		if(m_isResponeStart)
		{
			vJumpTarget = m_vResponePos;
		}
		else
		{
			vJumpTarget.x = m_kStartSinglePos.x;
			vJumpTarget.y = m_kStartSinglePos.y;
		}
		
		RecvNetPos(m_iPacketIndex
			, new Vector3(vJumpTarget.x, vJumpTarget.y, 0)
			, new Vector3(m_kDir.x * fSign, m_kDir.y * fSign, 0)
			, new Vector3(m_kNetOldLastJoyStickVec.x * fSign, m_kNetOldLastJoyStickVec.y * fSign, 0)
			, m_isResponeStart
			, m_bTaggerChangeUse
			, m_bArrowUse
			, false
			, false
			, m_bItemUse
			, 0
			, (int)(fDeldu*1000)
			);
	}
	
	public override void FixedUpdate ()
	{
		// The blend step grows by 5 per second, so it completes in 0.2 s, one think interval;
		// inside FixedUpdate, Unity's Time.deltaTime is the fixed step.
		m_fAniJoyStep += 5 * Time.deltaTime;
		if (m_fAniJoyStep > 1.0f)
		m_fAniJoyStep = 1.0f;
		
		m_kOldJoyStickVec = Vector3.Lerp(m_kAniJoyStickStart, m_kAniJoyStickEnd, m_fAniJoyStep);
		// Normalizing a zero-length blend leaves it at zero in Unity, so a stopped unit sends no
		// facing.
		m_kOldJoyStickVec.Normalize();
		base.FixedUpdate();
	}
	
	public override void EatArrow(Arrow pArrow, int count)
	{
		base.EatArrow(pArrow, count);
	}
	
	/// <summary>
	/// Picking up a Scanner, Transparent or Camouflage buff reserves its immediate use on the next
	/// tick; any other buff clears a pending reservation.
	/// </summary>
	public override void EatItem(Buff pBuff)
	{
		base.EatItem(pBuff);
		m_bItemReserv = false;
		if (pBuff.GetType() == Buff.BuffType.Scanner)
		{
			m_bItemReserv = true;
		}
		else if (pBuff.GetType() == Buff.BuffType.Transparent)
		{
			m_bItemReserv = true;
		}
		else if (pBuff.GetType() == Buff.BuffType.Camouflage)
		{
			m_bItemReserv = true;
		}
	}
	
	/// <summary>
	/// Turning reversal off when it is not active is ignored. Otherwise the base handles it, and a
	/// random 0.5–1 s window is set during which AIRecvNetPos flips the sent directions.
	/// </summary>
	public override void ControllerReverse (bool bEnable)
	{
		if (bEnable || m_isCtrlReverse)
		{
			base.ControllerReverse (bEnable);
			m_fControlReverse = Chemi.Random.Range(0.5f, 1f);
		}
	}
	
	/// <summary>
	/// m_kDir is recomputed only when the head waypoint is reached, so between tiles the unit keeps
	/// its last heading.
	/// </summary>
	void MovingCheck()
	{
		int iXIndex, iYIndex;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iXIndex, out iYIndex);
		if(m_kMovePoint.Count > 0)
		{
			if(iXIndex == m_kMovePoint[0].X && iYIndex == m_kMovePoint[0].Y)
			{
				m_kMovePoint.RemoveAt(0);
				
				if(m_kMovePoint.Count > 0)
				{
					// Aims from the current position to the centre of the next waypoint tile.
					Vector3 kTarget = (Vector3)MapManager.GetInst().GetTileCenterPos(m_kMovePoint[0].X,m_kMovePoint[0].Y);
					Vector2 kDirVec = AABB.V2(kTarget - m_kStartNetPos);
					kDirVec.Normalize ();
					m_kDir = kDirVec;
				}
				else
				{
					m_kDir = Vector3.zero;
					Vector3 kCenterPos = (Vector3)MapManager.GetInst().GetTileCenterPos(iXIndex, iYIndex);
					// Reaching the final waypoint starts the next queued target, if any.
					if(m_kTargetReservPoint.Count > 0)
					{
						MoveTo(m_kTargetReservPoint[0]);
						m_kTargetReservPoint.RemoveAt(0);
					}
				}
			}
		}
		else
		{
			m_kDir = Vector3.zero;
			
			// With no path left, an SP or HP goal whose tile the unit already stands on is
			// approached toward the tile centre.
			if(m_eNextState == AIState.eEatSP || m_eNextState == AIState.eEatHP)
			{
				if(m_kStatePos == new Point(iXIndex, iYIndex))
				{
					Vector3 kCenterPos = (Vector3)MapManager.GetInst().GetTileCenterPos(iXIndex, iYIndex);
					
					Vector2 kDirVec = AABB.V2(kCenterPos - m_kStartNetPos);
					kDirVec.Normalize ();
					m_kDir = kDirVec;
				}
			}
		}
	}
	
	public void MoveToReserv(Point kTargetPos)
	{
		m_kTargetReservPoint.Add(kTargetPos);
	}
	
	/// <summary>
	/// Replaces the waypoints with a fresh path from the current tile; if no path is found, the
	/// list stays empty and the unit stops.
	/// </summary>
	public void MoveTo (Point kTargetPos)
	{
		int iStartX, iStartY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iStartX, out iStartY);
		
		m_kMovePoint.Clear();
		
		List<PathFinderNode> pPathList = null;
		pPathList = MapManager.GetInst().FindPath(new Point(iStartX,iStartY), kTargetPos);
		if(pPathList != null)
		{
			foreach(PathFinderNode pNode in pPathList)
			{
				Point pTile = MapManager.GetInst().ConvertOrthToIsoCoord(pNode.X, pNode.Y);
				// Path nodes come back in orthogonal coordinates; the row is mirrored as 128 minus
				// Y to match the iso tile indices used elsewhere.
				pTile.Y = 128-pTile.Y;
				m_kMovePoint.Add(pTile);
			}
		}
	}
	
	/// <summary>
	/// Distance measured as the number of path nodes from the object's tile to the unit's tile, or
	/// Int32.MaxValue when there is no unit or no path.
	/// </summary>
	int DistanceObjFromUnit(GameObject pObj, Unit pTargetUnit)
	{
		if(pTargetUnit == null)
		{
			return Int32.MaxValue;
		}
		
		int iObjIndexX, iObjIndexY;
		MapManager.GetInst().GetIsoTilePos(pObj.transform.position, out iObjIndexX, out iObjIndexY);
		
		int iIndexX, iIndexY;
		MapManager.GetInst().GetIsoTilePos(pTargetUnit.m_kStartNetPos, out iIndexX, out iIndexY);
		
		List<PathFinderNode> pPathList = MapManager.GetInst().FindPath(new Point(iObjIndexX, iObjIndexY), new Point(iIndexX, iIndexY));
		
		if(pPathList != null)
		{
			return pPathList.Count;
		}

		return Int32.MaxValue;
	}
	
	/// <summary>
	/// Path from this unit's tile to the target's tile; the target must not be null.
	/// </summary>
	List<PathFinderNode> FindPath(Unit pTargetUnit)
	{
		int iStartX, iStartY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iStartX, out iStartY);
		
		int iIndexX, iIndexY;
		MapManager.GetInst().GetIsoTilePos(pTargetUnit.m_kStartNetPos, out iIndexX, out iIndexY);
		
		return MapManager.GetInst().FindPath(new Point(iStartX,iStartY), new Point(iIndexX, iIndexY));
	}
	

	
	/// <summary>
	/// Picks the enemy with the lowest weighted path count. It returns that unit, its path, its
	/// tile and the count; when none qualifies it returns null, (-1,-1) and Int32.MaxValue.
	/// </summary>
	Unit FindCloserUnit(out List<PathFinderNode> pPathList, out Point pTPos, out int iDistance)
	{
		int iStartX, iStartY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iStartX, out iStartY);
		
		iDistance = Int32.MaxValue;
		List<PathFinderNode> pPath = null;
		Unit pCloser = null;
		pPathList = null;
		pTPos = new Point(-1,-1);
		
		Unit pHpMin = null;
		float fHpMin = float.MaxValue;
		// First pass finds the enemy with the lowest HP among those whose game is not over; that
		// enemy gets a bonus below.
		foreach (Unit pUnit in m_pGameScene.m_kUnitList)
		{
			if (IsMyTeam (pUnit))
			{
				continue;
			}
			if (pUnit.m_isGameOver)
			{
				continue;
			}
			
			if (fHpMin > pUnit.GetHp ())
			{
				fHpMin = pUnit.GetHp ();
				pHpMin = pUnit;
			}
		}
		
		foreach(Unit pUnit in m_pGameScene.m_kUnitList)
		{
			AUnit pAUnit = (AUnit) pUnit;
			if (IsMyTeam (pUnit))
			{
				continue;
			}
			if (pUnit.m_isGameOver)
			{
				continue;
			}
        	// Dead enemies, enemies with a reflection, shield, transparency or revival-shield
        	// buff, and enemies standing on tile (0,0) are not considered as targets.
        	if (pUnit.m_isDie)
        	{
				continue;
			}
			if (pAUnit.IsOnBuff (Buff.BuffType.ArrowReflection))
			{
				continue;
			}
			if (pAUnit.IsOnBuff (Buff.BuffType.ArrowShield))
			{
				continue;
			}
			if (pAUnit.IsOnBuff (Buff.BuffType.Transparent))
			{
				continue;
			}
			if (pAUnit.IsOnBuff (Buff.BuffType.RevivalShield))
			{
				continue;
			}
			
			int iIndexX, iIndexY;
			MapManager.GetInst().GetIsoTilePos(pUnit.m_kStartNetPos, out iIndexX, out iIndexY);
			if (iIndexX == 0 && iIndexY == 0)
			{
				continue;
			}
			
			pPath = MapManager.GetInst().FindPath(new Point(iStartX,iStartY), new Point(iIndexX, iIndexY));
			
			if(pPath != null)
			{
				int iCount = pPath.Count;
				// An enemy that is hidden while outside a bush counts as 15 nodes farther unless
				// this unit has Scanner; the weakest enemy counts as 5 nodes nearer.
				if (pUnit.IsOnTransparent() && pUnit.m_pBush == null && !IsOnBuff (Buff.BuffType.Scanner))
				{
					iCount += 15;
				}
								
				if (pHpMin == pUnit)
				{
					iCount -= 5;
				}
				
				// Example: the weakest enemy with an 8-node path scores 3 and beats an enemy with
				// a 5-node path. On a tie, the earlier unit in the list is kept.
				if(iCount < iDistance)
				{
					iDistance = iCount;
					pPathList = pPath;
					pCloser = pUnit;
					pTPos = new Point(iIndexX, iIndexY);
				}
			}
		}
		
		return pCloser;
	}
	
	/// <summary>
	/// Converts a path node to iso tile indices with the same row mirroring as MoveTo.
	/// </summary>
	Point ConvertPathTileToIsoTile(PathFinderNode pPathPos)
	{
		Point pObjPos = MapManager.GetInst().ConvertOrthToIsoCoord(pPathPos.X, pPathPos.Y);
		return new Point(pObjPos.X, 128 - pObjPos.Y);
	}
	
	/// <summary>
	/// Unlike MoveTo, a null path leaves the existing waypoints untouched, so the unit keeps
	/// following its previous route.
	/// </summary>
	void RegistPathPoint(List<PathFinderNode> pPathList)
	{
		if(pPathList != null)
		{
			m_kMovePoint.Clear();
			
			foreach(PathFinderNode pNode in pPathList)
			{
				Point pTile = MapManager.GetInst().ConvertOrthToIsoCoord(pNode.X, pNode.Y);
				pTile.Y = 128-pTile.Y;
				m_kMovePoint.Add(pTile);
			}
		}
	}
	
	/// <summary>
	/// Nearest active arrow pickup by straight-line distance. It returns its tile, distance and
	/// object, or (-1,-1) with float.MaxValue when there is none.
	/// </summary>
	Point FindArrow(out float fDistance, out GameObject pArrowObj)
	{
		int iIndexX, iIndexY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iIndexX, out iIndexY);
		
		pArrowObj = null;
		fDistance = float.MaxValue;
		
		int iXIndex = 0, iYIndex = 0, iZIndex = 0;
		GameObject pPrefab = null;
		
		Point pTargetPos = new Point(-1, -1);
		for(int iPrefabs = 0; iPrefabs < m_pTileMap.GetTilePrefabsListCount(); ++iPrefabs)
		{
			m_pTileMap.GetTilePrefabsListItem(iPrefabs, ref iXIndex, ref iYIndex, ref iZIndex, ref pPrefab);
			
			if(pPrefab.activeSelf == false || pPrefab.name.Contains("arrowBox") == false)
			{
				continue;
			}
			
			float fDistToArrow = Vector2.Distance(AABB.V2(m_kStartNetPos), AABB.V2(pPrefab.transform.position));
			if(m_pTargetUnit != null)
			{
				float fDistTargetToArrow = Vector2.Distance(AABB.V2(m_pTargetUnit.m_kStartNetPos), AABB.V2(pPrefab.transform.position));
				// A pickup the target is closer to counts double. Example: 4 units from this unit
				// and 3 from the target gives 8, so uncontested pickups win.
				if (fDistTargetToArrow < fDistToArrow)
				{
					fDistToArrow *= 2;
				}
			}
			if(fDistToArrow < fDistance)
			{
				fDistance = fDistToArrow;
				pArrowObj = pPrefab;
				int iPrefabIndexX, iPrefabIndexY;
				MapManager.GetInst().GetIsoTilePos(pPrefab.transform.position, out iPrefabIndexX, out iPrefabIndexY);
				pTargetPos = new Point(iPrefabIndexX, iPrefabIndexY);
			}
		}
		
		return pTargetPos;
	}
	
	/// <summary>
	/// Same search as FindArrow for active objects whose name contains the HP marker, without the
	/// contest weighting.
	/// </summary>
	Point FindHp(out float fDistance, out GameObject pHpObj)
	{
		int iIndexX, iIndexY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iIndexX, out iIndexY);
		
		pHpObj = null;
		fDistance = float.MaxValue;
		
		int iXIndex = 0, iYIndex = 0, iZIndex = 0;
		GameObject pPrefab = null;
		
		Point pTargetPos = new Point(-1, -1);
		for(int iPrefabs = 0; iPrefabs < m_pTileMap.GetTilePrefabsListCount(); ++iPrefabs)
		{
			m_pTileMap.GetTilePrefabsListItem(iPrefabs, ref iXIndex, ref iYIndex, ref iZIndex, ref pPrefab);
			
			if(pPrefab.activeSelf == false || pPrefab.name.Contains("hp ") == false)
			{
				continue;
			}
			
			float fDistToHp = Vector2.Distance(AABB.V2(m_kStartNetPos), AABB.V2(pPrefab.transform.position));
			if(fDistToHp < fDistance)
			{
				fDistance = fDistToHp;
				pHpObj = pPrefab;
				int iPrefabIndexX, iPrefabIndexY;
				MapManager.GetInst().GetIsoTilePos(pPrefab.transform.position, out iPrefabIndexX, out iPrefabIndexY);
				pTargetPos = new Point(iPrefabIndexX, iPrefabIndexY);
			}
		}
		
		return pTargetPos;
	}
	
	/// <summary>
	/// Same search as FindHp for objects whose name contains the SP marker.
	/// </summary>
	Point FindSp(out float fDistance, out GameObject pSpObj)
	{
		int iIndexX, iIndexY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iIndexX, out iIndexY);
		
		pSpObj = null;
		fDistance = float.MaxValue;
		
		int iXIndex = 0, iYIndex = 0, iZIndex = 0;
		GameObject pPrefab = null;
		
		Point pTargetPos = new Point(-1, -1);
		for(int iPrefabs = 0; iPrefabs < m_pTileMap.GetTilePrefabsListCount(); ++iPrefabs)
		{
			m_pTileMap.GetTilePrefabsListItem(iPrefabs, ref iXIndex, ref iYIndex, ref iZIndex, ref pPrefab);
			
			if(pPrefab.activeSelf == false || pPrefab.name.Contains("sp ") == false)
			{
				continue;
			}
			
			float fDistToSp = Vector2.Distance(AABB.V2(m_kStartNetPos), AABB.V2(pPrefab.transform.position));
			if(fDistToSp < fDistance)
			{
				fDistance = fDistToSp;
				pSpObj = pPrefab;
				int iPrefabIndexX, iPrefabIndexY;
				MapManager.GetInst().GetIsoTilePos(pPrefab.transform.position, out iPrefabIndexX, out iPrefabIndexY);
				pTargetPos = new Point(iPrefabIndexX, iPrefabIndexY);
			}
		}
		
		return pTargetPos;
	}
	
	/// <summary>
	/// Nearest bush tile by straight-line distance; inactive objects are included.
	/// </summary>
	Point FindBush()
	{
		int iIndexX, iIndexY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iIndexX, out iIndexY);
		
		float fDistance = float.MaxValue;
		
		int iXIndex = 0, iYIndex = 0, iZIndex = 0;
		GameObject pPrefab = null;
		
		Point pTargetPos = new Point(-1, -1);
		for(int iPrefabs = 0; iPrefabs < m_pTileMap.GetTilePrefabsListCount(); ++iPrefabs)
		{
			m_pTileMap.GetTilePrefabsListItem(iPrefabs, ref iXIndex, ref iYIndex, ref iZIndex, ref pPrefab);
			
			if(pPrefab.name.Contains("bush") == false)
			{
				continue;
			}
			
			float fDistToBush = Vector2.Distance(AABB.V2(m_kStartNetPos), AABB.V2(pPrefab.transform.position));
			if(fDistToBush < fDistance)
			{
				fDistance = fDistToBush;
				int iPrefabIndexX, iPrefabIndexY;
				MapManager.GetInst().GetIsoTilePos(pPrefab.transform.position, out iPrefabIndexX, out iPrefabIndexY);
				pTargetPos = new Point(iPrefabIndexX, iPrefabIndexY);
			}
		}
		
		return pTargetPos;
	}

	/// <summary>
	/// Nearest enabled item box of the given type that is unowned or owned by this unit, found
	/// through the MapManager's tile map.
	/// </summary>
	Point FindItemBox(ItemBox_obj.ItemBoxType kBoxType, out float fDistance, out GameObject pBoxObj)
	{
		int iIndexX, iIndexY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iIndexX, out iIndexY);
		
		pBoxObj = null;
		fDistance = float.MaxValue;
		
		int iXIndex = 0, iYIndex = 0, iZIndex = 0;
		GameObject pPrefab = null;
		
		Point pTargetPos = new Point(-1, -1);
		for(int iPrefabs = 0; iPrefabs < MapManager.GetInst().m_pTileMap.GetTilePrefabsListCount(); ++iPrefabs)
		{
			MapManager.GetInst().m_pTileMap.GetTilePrefabsListItem(iPrefabs, ref iXIndex, ref iYIndex, ref iZIndex, ref pPrefab);
			
			if(pPrefab.name.Contains("Box") == false)
			{
				continue;
			}
			
			ItemBox_obj pItemBox = pPrefab.GetComponent<ItemBox_obj>();
			if(pItemBox == null || pItemBox.m_eBoxType != kBoxType || pItemBox.IsEnable() == false)
			{
				continue;
			}
			
			if(pItemBox.GetOwner() != null && pItemBox.GetOwner() != this)
			{
				continue;
			}
			
			float fDistToItemBox = Vector2.Distance(AABB.V2(m_kStartNetPos), AABB.V2(pPrefab.transform.position));
			if(fDistToItemBox < fDistance)
			{
				fDistance = fDistToItemBox;
				pBoxObj = pPrefab;
				int iPrefabIndexX, iPrefabIndexY;
				MapManager.GetInst().GetIsoTilePos(pPrefab.transform.position, out iPrefabIndexX, out iPrefabIndexY);
				pTargetPos = new Point(iPrefabIndexX, iPrefabIndexY);
			}
		}
		
		return pTargetPos;
	}
	
	/// <summary>
	/// Chooses the target and m_eState for this think, then stores a path to the chosen tile in
	/// m_pLastPathList. pTPos starts as the target's tile, so attack states path toward the enemy.
	/// </summary>
	void ArrowAIThink()
	{
		int iIndexX, iIndexY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iIndexX, out iIndexY);
		List<PathFinderNode> pTPathList = null;
		Point pTPos = new Point(-1, -1);
		
		m_isNear = false;
		
		if (m_isGameOver)
		{
			return;
		}
        
		int iDistance;
		AUnit pT = (AUnit)FindCloserUnit(out pTPathList, out pTPos, out iDistance);
		m_pTargetUnit = pT;
		
		m_iDistance = iDistance;
		// A full SP bar with a reachable enemy nearby reserves the tagger switch and attacks.
		if (m_fSp >= m_fSpMax && !m_isTagger && pT != null && pTPathList != null && iDistance <= m_iRunRange)
		{
			m_bTaggerReserv = true;
			m_eState = AIState.eAttack;
		}
		else if (m_isTagger)
		{
			m_eState = AIState.eAttack;
		}
		else if (m_kArrowItem.Count == 0)
		{
			if (pT != null)
			{
				if (pTPathList != null)
				{
					if (iDistance <= m_iRunRange)
					{
						if (pT.GetOwnArrow().Count > 0)
						{
							m_isNear = true;
							m_bItemReserv = true;
							GameObject pObj;
							float fDisatance;
							pTPos = FindArrow(out fDisatance, out pObj);
							// eEatArrow here is set only for this think; m_eNextState keeps its
							// committed goal.
							m_eState = AIState.eEatArrow;
						}
						else
						{
							ThinkInFreedom (out pTPos);
						}
					}
					else
					{
						ThinkInFreedom (out pTPos);
					}
				}
				else
				{
					ThinkInFreedom (out pTPos);
				}
			}
			else
			{
				ThinkInFreedom (out pTPos);
			}
		}
		else
		{
			if (pT != null)
			{
				if (pTPathList != null)
				{
					if (iDistance <= m_iRunRange)
					{
						m_isNear = true;
						if (pT.GetOwnArrow().Count > 0)
						{
							m_bItemReserv = true;
						}
					}
				}
			}
			
			if (pTPathList != null)
			{
				// Holding arrows, the unit attacks within twice the run range, weighted count 10,
				// but flees instead if the target is the tagger.
				if (iDistance <= m_iRunRange * 2)
				{
					m_eState = AIState.eAttack;
					if (pT != null)
					{
						if (pT.IsTagger())
						{
							m_eState = AIState.eRunaway;
						}
					}
				}
				else
				{
					ThinkInFreedom (out pTPos);
				}
			}
			else
			{
				ThinkInFreedom (out pTPos);
			}
		}
			
		// A tile of (-1,-1) means no goal, and clears the stored path.
		if(pTPos != new Point(-1, -1))
		{
			m_pLastPathList = MapManager.GetInst().FindPath(new Point(iIndexX,iIndexY), pTPos);
		}
		else
		{
			m_pLastPathList = null;
		}
	}
	
	/// <summary>
	/// Carries out m_eState: it shoots, flees or registers the path stored by ArrowAIThink as
	/// waypoints.
	/// </summary>
	void ArrowAIAct()
	{
		int iX;
		int iY;
		int iCount;
		bool isAttack = false;
		
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iX, out iY);
		
		if(m_eState == AIState.eAttack)
		{
			// The attack timer resets and re-rolls whenever it expires, even when the shot cannot
			// be fired because of cooldown, stun or no target.
			if(m_fAttackTimer >= m_fAttackTime)
			{
				m_fAttackTimer = 0;
				RandomAttackTime();
				if(m_fArrowDelayTimer >= m_fArrowDelayTime && IsStun() == false && m_pTargetUnit != null)
				{
					m_bArrowReserv = true;
					m_kNetOldJoyStickVec = m_pTargetUnit.m_kStartNetPos - m_kStartNetPos;
					// Aim spread narrows with difficulty: 100° wide at difficulty 0 (±50°) and 10°
					// at 1 (±5°), centred on the direction to the target.
					float fRange = Mathf.Lerp(100.0f, 10.0f, m_fDifficultLevel);
					m_kNetOldJoyStickVec = Quaternion.Euler(0,0,Chemi.Random.Range(0,fRange) - fRange/2.0f) * m_kNetOldJoyStickVec;
					m_kNetOldJoyStickVec.Normalize();
					// Setting m_kDir to the aim also moves the unit toward the target on the tick
					// it fires.
					m_kDir = (Vector2)m_kNetOldJoyStickVec;
					m_kNetOldLastJoyStickVec = m_kNetOldJoyStickVec;
					isAttack = true;
				}
			}
			
			if (!isAttack)
			{
				// A target with more HP within run range sends a non-tagger unit to fetch an arrow
				// instead; if no arrow exists, the previous path is kept.
				if(m_pTargetUnit != null && !m_isTagger
					&& m_pTargetUnit.GetHp() > m_fHp && m_iDistance <= m_iRunRange)
				{
					Point kTPos;
					float fDist;
					GameObject pObj;
					kTPos = FindArrow (out fDist, out pObj);
					if (kTPos != new Point(-1, -1))
					{
						m_pLastPathList = MapManager.GetInst().FindPath(new Point(iX,iY), kTPos);
					}
					m_eState = AIState.eEatArrow;
				}
				
				RegistPathPoint(m_pLastPathList);
			}
		}
		else if(m_eState == AIState.eRunaway)
		{
			float fBegin = Time.realtimeSinceStartup;
			
			if(m_isNear && m_kOwnItem != null)
            {
                if (m_kOwnItem.GetType() != Buff.BuffType.Camouflage)
                {
				    m_bItemReserv = true;
                }
            }
			
			// Samples 20 random walkable tiles within ±3 columns and ±6 rows of the unit.
			int iRange = 3;
			int iTestCount = 20;
			int iTargetX = 0;
			int iTargetY = 0;
			List<PathFinderNode> pTPath;
			
			Unit pT;
			Point kC;
			pT = FindCloserUnit(out pTPath, out kC, out iCount);
			if (pT == null)
			{
				return;
			}
			int iTX = iX;
			int iTY = iY;
			int iXIndex, iYIndex;
			Vector3 kDirBetweenTarget = m_kStartNetPos - pT.m_kStartNetPos;
			kDirBetweenTarget.Normalize();
			Vector2 vDirBetweenTargetV2 = AABB.V2(kDirBetweenTarget);
			MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iTX, out iTY);
			MapManager.GetInst().GetIsoTilePos(pT.m_kStartNetPos, out iXIndex, out iYIndex);
			
			List<float> kDistances = new List<float>();
			Dictionary<float, Point> kPoints = new Dictionary<float, Point>();
			
			for(int iCountIndex = 0; iCountIndex < iTestCount; ++iCountIndex)
			{
				Point kTarget = FindRandomPlace(
					new Point(iTX-iRange, iTY-(iRange*2)),
					new Point(iTX+iRange, iTY+(iRange*2))
					);
				if (kPoints.ContainsValue(kTarget))
				{
					continue;
				}
				Vector3 kEV3 = (Vector3)MapManager.GetInst().GetTileCenterPos(kTarget.X, kTarget.Y);

				float fDist = Vector2.Distance(AABB.V2(pT.m_kStartNetPos), AABB.V2(kEV3));
				// Score is ten times the straight distance from the chaser to the tile. Example: a
				// tile 4 units away scores 40, or 60 with the direction bonus below.
				float fResultDist = fDist * 10;
				
				pTPath = MapManager.GetInst().FindPath(new Point(iX, iY), kTarget);
				// A tile counts only if its path, of more than one node, avoids the chaser's tile,
				// or if the chaser is stunned.
				bool isRunable = pT.IsStun();
				if(pTPath != null)
				{
					if(pTPath.Count > 1)
					{
						if(!IsContainsPoint(pTPath, new Point(iXIndex, iYIndex)))
						{
							isRunable = true;
						}
						
						Point point = ConvertPathTileToIsoTile(pTPath[1]);
						Vector2 vNPV = MapManager.GetInst().GetTileCenterPos(point.X, point.Y) - AABB.V2(m_kStartNetPos);
						vNPV.Normalize();
						
						Vector2 vLeftDir = (Vector2)(Quaternion.AngleAxis(45,Vector3.forward) * (Vector3)vDirBetweenTargetV2);
						Vector2 vRightDir = (Vector2)(Quaternion.AngleAxis(-45,Vector3.forward) * (Vector3)vDirBetweenTargetV2);
						// An arc cosine below π/2 means a positive dot product. The bonus applies
						// when the first step lies within 90° of either direction 45° off straight
						// away from the chaser.
						if(Mathf.Acos(Vector2.Dot(vNPV, vLeftDir)) < Mathf.PI/2 ||
							Mathf.Acos(Vector2.Dot(vNPV, vRightDir)) < Mathf.PI/2)
						{
							fResultDist += 20;
						}
					}
				}
				
				// Scores key the dictionary, so a tile with a score already taken is dropped.
				if(!kDistances.Contains(fResultDist) && isRunable)
				{
					kDistances.Add(fResultDist);
					kPoints.Add(fResultDist, kTarget);
				}
			}
			
			// Sorted descending, so the tile with the highest score becomes the flight target.
			kDistances.Sort();
			kDistances.Reverse();
			
			if (kDistances.Count > 0)
			{
				iTargetX = kPoints[kDistances[0]].X;
				iTargetY = kPoints[kDistances[0]].Y;
				RegistPathPoint(MapManager.GetInst().FindPath(new Point(iX,iY), new Point(iTargetX, iTargetY)));
			}
			
			float fEnd = Time.realtimeSinceStartup - fBegin;
		}
		else if(m_eState == AIState.eEatCurse)
		{
			RegistPathPoint(m_pLastPathList);
		}
		else if(m_eState == AIState.eEatItem)
		{
			RegistPathPoint(m_pLastPathList);
		}
		else if(m_eState == AIState.eEatSP)
		{
			RegistPathPoint(m_pLastPathList);
		}
		else if(m_eState == AIState.eEatHP)
		{
			RegistPathPoint(m_pLastPathList);
		}
		else if(m_eState == AIState.eEatArrow)
		{
			RegistPathPoint(m_pLastPathList);
		}
		else if(m_eState == AIState.eAvoid)
		{
			RegistPathPoint(m_pLastPathList);
		}
	}
	
	/// <summary>
	/// True when any node of the path, converted to iso tiles, equals the given tile.
	/// </summary>
	bool IsContainsPoint(List<PathFinderNode> pList, Point pPos)
	{
		foreach(PathFinderNode pNode in pList)
		{
			Point points2 = ConvertPathTileToIsoTile(pNode);
			if(points2 == pPos)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Tries up to 1000 random tiles in the box and returns the first one IsWay accepts, or (0,0)
	/// if none is found.
	/// </summary>
	Point FindRandomPlace(Point kMinTilePos, Point kMaxTilePos)
	{
		for(int i = 0; i < 1000; ++i)
		{
			int iXIndex = Chemi.Random.Range(kMinTilePos.X, kMaxTilePos.X);
			int iYIndex = Chemi.Random.Range(kMinTilePos.Y, kMaxTilePos.Y);
			
			if(MapManager.GetInst().IsWay(iXIndex, iYIndex))
			{
				return new Point(iXIndex, iYIndex);
			}
		}
		
		return new Point(0, 0);
	}

	/// <summary>
	/// Chooses or continues a free-roam goal, writes its tile to pTPos ((-1,-1) for none) and
	/// copies m_eNextState into m_eState.
	/// </summary>
	void ThinkInFreedom(out Point pTPos)
	{
		Dictionary<AIState, int> kThinkList = new Dictionary<AIState, int>();
		
		// Weights by distance rank after sorting: the nearest candidate gets 50, then 25, 13, 6
		// and 3.
		int[] iPercent = new int[]{ 50, 25, 13, 6, 3 };

		pTPos = new Point(-1, -1);

		if(m_eNextState == AIState.eNone)
		{
			GameObject pObjItemBox;
			float fDistActive;
			Point pActive = FindItemBox(ItemBox_obj.ItemBoxType.Active, out fDistActive, out pObjItemBox);
			List<float> kNearFind = new List<float>();
			if (pActive != new Point (-1, -1))
			{
				// Item boxes are candidates only when no item is held and HP is at least half; HP
				// pickups are candidates only below a third of max HP.
				if (m_kOwnItem == null)
				{
					if (m_fHp >= m_fHpMax/2)
					{
						kNearFind.Add (fDistActive);
					}
				}
			}
			
			GameObject pObjCrismas;
			float fDistCrismas;
			Point pCrismas = FindItemBox(ItemBox_obj.ItemBoxType.Christmas, out fDistCrismas, out pObjCrismas);
			if (pCrismas != new Point (-1, -1))
			{
				if (m_kOwnItem == null)
				{
					if (m_fHp >= m_fHpMax/2)
					{
						kNearFind.Add (fDistCrismas);
					}
				}
			}
			
			GameObject pObjCurse;
			float fDistCurse;
			Point pCurse = FindItemBox(ItemBox_obj.ItemBoxType.Curse, out fDistCurse, out pObjCurse);
			if (pCurse != new Point (-1, -1))
			{
				kNearFind.Add (fDistCurse);
			}
			
			GameObject pObjSp;
			float fDistSp;
			Point kSp = FindSp(out fDistSp, out pObjSp);
			if (kSp != new Point (-1, -1))
			{
				kNearFind.Add (fDistSp);
			}
			
			GameObject pObjHp;
			float fDistHp;
			Point kHp = FindHp(out fDistHp, out pObjHp);
			if (kHp != new Point (-1, -1))
			{
				if (m_fHp < (m_fHpMax/3))
				{
					kNearFind.Add (fDistHp);
				}
			}
			
			GameObject pObjArrow;
			float fDistArrow;
			Point kArrow = FindArrow(out fDistArrow, out pObjArrow);
			if (kArrow != new Point (-1, -1))
			{
				kNearFind.Add (fDistArrow);
			}
			
			kNearFind.Sort();
			if (kNearFind.IndexOf(fDistActive) != -1)
			{
				int iPercent2 = iPercent[kNearFind.IndexOf(fDistActive)];
	            iPercent2 = Mathf.Max(0, iPercent2);
				if (iPercent2 > 0)
				kThinkList.Add(AIState.eEatItem, iPercent2);
			}
			if (kNearFind.IndexOf(fDistCurse) != -1)
			{
				int iPercent2 = iPercent[kNearFind.IndexOf(fDistCurse)];
	            iPercent2 = Mathf.Max(0, iPercent2);
				if (iPercent2 > 0)
				kThinkList.Add(AIState.eEatCurse, iPercent2);
			}
			if (kNearFind.IndexOf(fDistSp) != -1)
			{
				int iPercent2 = iPercent[kNearFind.IndexOf(fDistSp)];
	            iPercent2 = Mathf.Max(0, iPercent2);
				if (iPercent2 > 0)
				kThinkList.Add(AIState.eEatSP, iPercent2);
			}
			if (kNearFind.IndexOf(fDistHp) != -1)
			{
				int iPercent2 = iPercent[kNearFind.IndexOf(fDistHp)];
				// HP goals get 10 extra weight, and arrows get 50 extra when none are held.
				// Example: SP nearest (50), arrow second with none held (25 + 50 = 75) and HP
				// third (13 + 10 = 23) sum to 148.
				iPercent2 += 10;
	            iPercent2 = Mathf.Max(0, iPercent2);
				if (iPercent2 > 0)
				kThinkList.Add(AIState.eEatHP, iPercent2);
			}
			if (kNearFind.IndexOf(fDistArrow) != -1)
			{
				int iPercent2 = iPercent[kNearFind.IndexOf(fDistArrow)];
	            if (m_kArrowItem.Count == 0)
				{
					iPercent2 += 50;
				}
	            iPercent2 = Mathf.Max(0, iPercent2);
				if (iPercent2 > 0)
				kThinkList.Add(AIState.eEatArrow, iPercent2);
			}
				
			int iValue = 0;
			foreach(KeyValuePair<AIState, int> pList in kThinkList)
			{
				iValue += pList.Value;
			}
			
			// Draws from 1 to the weight total and subtracts each weight until the draw reaches
			// zero or below, so each state's chance follows its weight.
			int iSeleceted = Chemi.Random.Range(1, iValue);
			AIState eSelectedState = AIState.eNone;
			
			foreach(KeyValuePair<AIState, int> pList in kThinkList)
			{
				eSelectedState = pList.Key;
				iSeleceted -= (pList.Value);
				if(iSeleceted <= 0)
				{
					break;
				}
			}
			
			if(eSelectedState == AIState.eEatItem)
			{
				pTPos = pActive;
				m_kStatePos = pTPos;
				m_pTargetObj = pObjItemBox;
			}
			else if(eSelectedState == AIState.eEatCurse)
			{
				pTPos = pCurse;
				m_kStatePos = pTPos;
				m_pTargetObj = pObjCurse;
			}
			else if(eSelectedState == AIState.eEatSP)
			{
				pTPos = kSp;
				m_kStatePos = pTPos;
				m_pTargetObj = pObjSp;
			}
			else if(eSelectedState == AIState.eEatHP)
			{
				pTPos = kHp;
				m_kStatePos = pTPos;
				m_pTargetObj = pObjHp;
			}
			else if(eSelectedState == AIState.eEatArrow)
			{
				pTPos = kArrow;
				m_kStatePos = pTPos;
				m_pTargetObj = pObjArrow;
			}
			else if(eSelectedState == AIState.eNone)
			{
				Point kRandomPos;
					
				int iTestCount = 1;
				List<int> kPathCountList = new List<int>();

				Dictionary<int, Point> kPoints = new Dictionary<int, Point>();
				int iXIndex, iYIndex;
				MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iXIndex, out iYIndex);
				int iIndexRange = 10;
				for(int iCountIndex = 0; iCountIndex < iTestCount; ++iCountIndex)
				{
					kRandomPos = FindRandomPlace(
						new Point(iXIndex-iIndexRange, iYIndex-(iIndexRange*2)),
						new Point(iXIndex+iIndexRange, iYIndex+(iIndexRange*2))
						);
					if (kPoints.ContainsValue(kRandomPos))
					{
						continue;
					}
					int kTempX = kRandomPos.X;
					int kTempY = kRandomPos.Y;
					while (true)
					{
						List<PathFinderNode> pTPath = MapManager.GetInst().FindPath(new Point(kTempX, kTempY), kRandomPos);
						if(pTPath != null)
						{
							int iCount = pTPath.Count;
							kPathCountList.Add(iCount);
							if (!kPoints.ContainsKey(iCount))
							{
								kPoints.Add (iCount, kRandomPos);
							}
							break;
						}
						break;
					}
				}
				
				kPathCountList.Sort();
				kPathCountList.Reverse();
				if (kPathCountList.Count > 0)
				{
					pTPos = kPoints[kPathCountList[0]];
					m_kStatePos = pTPos;
					
					eSelectedState = AIState.eAvoid;
				}
			}

			m_eNextState = eSelectedState;
		}
		else
		{
		
			int iXIndex;
			int iYIndex;
			MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iXIndex, out iYIndex);
			// A committed goal is dropped when its box is disabled or taken by another unit, or
			// when its pickup object is inactive; otherwise its stored tile is reused.
			if(m_eNextState == AIState.eEatItem || m_eNextState == AIState.eEatCurse)
			{
				if(m_pTargetObj.GetComponent<ItemBox_obj>().IsEnable() == false
					|| (m_pTargetObj.GetComponent<ItemBox_obj>().GetOwner() != null
					&& m_pTargetObj.GetComponent<ItemBox_obj>().GetOwner() != this))
				{
					m_eNextState = AIState.eNone;
				}
				else
				{
					pTPos = m_kStatePos;
				}
			}
			else if(m_eNextState == AIState.eEatSP)
			{
				if(m_pTargetObj.activeSelf == false)
				{
					m_eNextState = AIState.eNone;
				}
				else
				{
					pTPos = m_kStatePos;
				}
			}
			else if(m_eNextState == AIState.eEatHP)
			{
				if(m_pTargetObj.activeSelf == false)
				{
					m_eNextState = AIState.eNone;
				}
				else
				{
					pTPos = m_kStatePos;
				}
			}
			else if(m_eNextState == AIState.eAvoid)
			{
				pTPos = m_kStatePos;
				// An eAvoid goal ends once the unit stands on its tile.
				if(new Point(iXIndex, iYIndex) == m_kStatePos)
				{
					m_eNextState = AIState.eNone;
				}
			}
			else if(m_eNextState == AIState.eEatArrow)
			{
				if(m_pTargetObj.activeSelf == false)
				{
					m_eNextState = AIState.eNone;
				}
				else
				{
					pTPos = m_kStatePos;
				}
			}
			if(m_eNextState == AIState.eNone)
			{
				// A dropped or finished goal is re-planned at once; m_eNextState is now eNone, so
				// the recursive call takes the selection branch.
				ThinkInFreedom(out pTPos);
			}
		}
		
		m_eState = m_eNextState;
	}
}
