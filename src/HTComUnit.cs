/*
 * Drives a computer-controlled unit: each call to AIRecvNetPos adds elapsed time, and once per
 * think interval HideAndSickAIThink picks an AIState and a path, then HideAndSickAIAct turns that
 * state into a queue of iso tile waypoints. MovingCheck runs on every call, removing waypoints
 * once the unit's tile matches them and pointing m_kDir at the next tile centre. The direction,
 * the run flag and a one-call item-use pulse are then fed to the base unit's RecvSingleData and
 * RecvNetPos. m_eState, m_eNextState, m_pLastPathList, m_kStatePos and m_kMovePoint carry the plan
 * between these steps. When no chase or flight is pressing, ThinkInFreedom makes a weighted random
 * choice of goal: item boxes, curse boxes, tiles named "sp ", or a far-away spot.
 */
using UnityEngine;
using System.Collections.Generic;
using Algorithms;

/// <summary>
/// Start must have run before AIRecvNetPos, because Start creates the two waypoint lists that
/// MovingCheck and MoveTo use.
/// </summary>
public class HTComUnit : HTUnit {
    /// <summary>
    /// m_eState selects the branch in HideAndSickAIAct, and m_eNextState holds a committed goal
    /// across thinks. eNone in m_eNextState makes ThinkInFreedom pick a new goal.
    /// </summary>
    public enum AIState {
        eNone,
        eChase,
        eRunaway,
        eAvoid,
        eHide,

        eEatItem,
        eEatCurse,
        eEatSP,
    }

	/// <summary>
	/// Holds seconds that are not yet spent on thinking. It is drained in whole multiples of
	/// m_fThinkInterval, so the leftover always stays below one interval.
	/// </summary>
	float m_fAccTimer;
	float m_fThinkInterval;
	/// <summary>
	/// Counts down by elapsed seconds. While it is positive, the direction sent to the base unit is
	/// negated.
	/// </summary>
	float m_fControlReverse;
	/// <summary>
	/// Unit-length direction toward the next waypoint, or zero when there is nothing to walk
	/// toward.
	/// </summary>
	Vector2 m_kDir;
	/// <summary>
	/// Iso tile waypoints. Element 0 is the tile the unit is currently heading into.
	/// </summary>
	List<Point> m_kMovePoint;
	/// <summary>
	/// Destinations queued by MoveToReserv. They are started one at a time when m_kMovePoint runs
	/// out.
	/// </summary>
	List<Point> m_kTargetReservPoint;

    public AIState m_eState;
    /// <summary>
    /// The goal ThinkInFreedom keeps following across thinks until that goal becomes invalid or is
    /// reached.
    /// </summary>
    AIState m_eNextState;
    /// <summary>
    /// The box or tile object behind the current eat goal. ThinkInFreedom checks it again on each
    /// think to drop goals that vanished.
    /// </summary>
    GameObject m_pTargetObj;
    /// <summary>
    /// Goal tile for eat and avoid goals. Reaching it ends eAvoid, and MovingCheck uses it for the
    /// final step onto an SP tile.
    /// </summary>
    Point m_kStatePos;
    bool m_bRun;
    /// <summary>
    /// m_bItemUse is true for exactly one AIRecvNetPos call: the call after m_bItemReserv was set.
    /// </summary>
    bool m_bItemUse;
    bool m_bItemReserv;

    /// <summary>
    /// Path chosen by the latest think. HideAndSickAIAct copies it into waypoints for every state
    /// except eRunaway.
    /// </summary>
    List<PathFinderNode> m_pLastPathList;
    /// <summary>
    /// Path-length threshold for "near". The think step sets it fresh for each role and buff before
    /// comparing distances.
    /// </summary>
    int m_iRunRange;
    /// <summary>
    /// Set during think when the opponent or tagger is within m_iRunRange. The act step then runs
    /// and reserves item use.
    /// </summary>
    bool m_isNear;
    bool m_isRunDone;
    /// <summary>
    /// Tagger path length from the previous think. Subtracting the current length tells whether the
    /// tagger has moved closer.
    /// </summary>
    int m_iLastTaggerDistance;


	
    int m_iEmoticonProb = -1;

    /// <summary>
    /// Scales sample counts and weights. Values below 2 disable running entirely in AIRecvNetPos.
    /// </summary>
    int m_iDifficultLevel = 3;
    
    public bool m_isSecretHide = false;
    /// <summary>
    /// Seconds left of the secret hide. AIRecvNetPos counts it down and clears m_isSecretHide at
    /// zero.
    /// </summary>
    public float m_fSecretRemainTime = 0f;
    
    /// <summary>
    /// When false, thinking and acting stop, but MovingCheck keeps following any existing
    /// waypoints.
    /// </summary>
    public bool  m_isEnableThink  = true;

	
	void Start () {
        m_eState = m_eNextState = AIState.eNone;
		m_kMovePoint = new List<Point>();
		m_kTargetReservPoint = new List<Point>();
		
		// A 0.2 s interval gives at most five thinks per second.
		m_fThinkInterval = 0.2f;
		m_iRunRange = 5;
		// The large starting value makes the first "tagger got closer" comparison (last minus
		// current > 0) come out true.
		m_iLastTaggerDistance = 100000;
		
		base.Start();
	}
	
	public void SetAccTimer(float fAccTimer) { m_fAccTimer = fAccTimer; }

    public void SetDifficultLevel(int iLevel)
    {
        m_iDifficultLevel = iLevel;
    }
	
	/// <summary>
	/// Per-frame driver. fDeldu is elapsed seconds, and it is sent on as truncated milliseconds:
	/// 0.016 becomes 16.
	/// </summary>
	public void AIRecvNetPos(float fDeldu) 
	{
        if (m_isSecretHide)
        {
            m_fSecretRemainTime -= fDeldu;
            // Clamped to zero so the remaining time never shows a negative value.
            if (m_fSecretRemainTime <= 0)
            {
                m_fSecretRemainTime = 0;
                m_isSecretHide = false;
            }
        }
		
		m_fAccTimer += fDeldu;
		m_fControlReverse -= fDeldu;
		if (m_fAccTimer >= m_fThinkInterval) {
			// At most one think runs per call, even after a long frame. With 0.45 s accumulated
			// and a 0.2 s interval, one think runs and 0.05 s carries over.
			while (m_fAccTimer >= m_fThinkInterval) {
				m_fAccTimer -= m_fThinkInterval;
			}

            if (m_isEnableThink && !m_pGameScene.m_isGameOver)
            {
                HideAndSickAIThink();
                HideAndSickAIAct();
            }
		}
		
		// Runs on every call, not only on think ticks, so waypoint arrival is detected frame by
		// frame.
		MovingCheck();

		// Turns the reservation into a single-call pulse: a reservation made during this call's
		// think is sent now, and the flag drops again on the next call.
		m_bItemUse = false;
		if (m_bItemReserv) {
			m_bItemUse = true;
			m_bItemReserv = false;
		}

        // The same factor flips both axes of the direction vector, which reverses it completely.
        float fVecReverse = m_fControlReverse > 0 ? -1 : 1;
        // Before any tagger exists, with no selector index chosen and the tutorial off, the unit
        // stands still. While the start count is below 7, each call has a 5% chance to pick a
        // selector index with Chemi.Random.Range(0, 3).
        if (GetTaggers().Count == 0 && m_iTaggerSelectorIndex == -1 && !Tutorial.GetInst().IsEnable())
        {
            m_kDir = Vector3.zero;
            if (m_pGameScene.m_iStartCount < 7 && Chemi.Random.Range(0, 100) < 5)
            {
                m_iTaggerSelectorIndex = Chemi.Random.Range(0, 3);
            }
        }

        // This override comes after the act step, so low difficulty never runs, even when near.
        if (m_iDifficultLevel < 2)
        {
            m_bRun = false;
        }

        RecvSingleData(m_kTargetPos, new Vector3(m_kDir.x * fVecReverse, m_kDir.y * fVecReverse, 0), new Vector3(m_kDir.x * fVecReverse, m_kDir.y * fVecReverse, 0), (int)(fDeldu * 1000));
		RecvNetPos(m_iPacketIndex, m_kStartSinglePos, new Vector3(m_kDir.x * fVecReverse, m_kDir.y * fVecReverse, 0), m_bRun, m_bItemUse, 0, m_iTaggerSelectorIndex, (int)(fDeldu * 1000));
    }

    /// <summary>
    /// Clearing the committed goal makes the next ThinkInFreedom re-plan for the new role instead
    /// of continuing the old one.
    /// </summary>
    public override void TagMe()
    {
        base.TagMe();
        m_eNextState = AIState.eNone;
    }

    /// <summary>
    /// The computer unit on the from side also drops its committed goal, so both sides of the
    /// change re-plan.
    /// </summary>
    public override void ChangeTagger(Unit pFrom, Unit pTarget)
    {
        base.ChangeTagger(pFrom, pTarget);
        HTComUnit pComFrom = pFrom as HTComUnit;
        if (pComFrom != null)
        {
            pComFrom.m_eNextState = AIState.eNone;
        }
    }

    /// <summary>
    /// Decides whether the item just eaten is used automatically on the next call. As a tagger,
    /// Scanner, Transparent and Camouflage are reserved. Otherwise Scanner, Transparent and
    /// NetAttack are reserved, and NetAttack also sets an aim vector.
    /// </summary>
    public override void EatItem(Buff pBuff)
    {
        base.EatItem(pBuff);
        m_bItemReserv = false;
        if (IsTagger())
        {
            if (pBuff.GetType()==Buff.BuffType.Scanner)
            {
                m_bItemReserv = true;
            }
            else if (pBuff.GetType()==Buff.BuffType.Transparent)
            {
                m_bItemReserv = true;
            }
            else if (pBuff.GetType() == Buff.BuffType.Camouflage)
            {
                m_bItemReserv = true;
            }
        }
        else
        {
            if (pBuff.GetType() == Buff.BuffType.Scanner)
            {
                m_bItemReserv = true;
            }
            else if (pBuff.GetType() == Buff.BuffType.Transparent)
            {
                m_bItemReserv = true;
            }
            else if (pBuff.GetType() == Buff.BuffType.NetAttack)
            {
                // The first unit in the list that is flagged as tagger becomes the NetAttack
                // target.
                Unit pTarget = null;
                for (int i = 0; i < m_pGameScene.m_kUnitList.Count; ++i)
                {
                    if (m_pGameScene.m_kUnitList[i].m_isTagger)
                    {
                        pTarget = m_pGameScene.m_kUnitList[i];
                        break;
                    }
                }
                if (pTarget != null)
                {
                    // When that tagger is a teammate, the aim goes to the closest opponent
                    // instead. If there is none, nothing is reserved.
                    if (IsMyTeam(pTarget))
                    {
                        List<PathFinderNode> pPathList = null;
                        Point pTPos;
                        int iDistance;
                        pTarget = FindCloserUnit(out pPathList, out pTPos, out iDistance);
                        if (pTarget == null)
                            return;
                    }
                    m_bItemReserv = true;
                    // Aims from this unit to the target. In 60% of cases each axis is scaled by a
                    // random 0.9 to 1.1 before normalising. For example, (3, 4) could become (3.3,
                    // 3.6), which normalises to about (0.68, 0.74).
                    m_kNetOldJoyStickVec = pTarget.m_kStartNetPos - m_kStartNetPos;
                    if (Chemi.Random.Range(0, 100) < 60)
                    {
                        m_kNetOldJoyStickVec.x *= Chemi.Random.Range(0.9f, 1.1f);
                        m_kNetOldJoyStickVec.y *= Chemi.Random.Range(0.9f, 1.1f);
                    }
                    m_kNetOldJoyStickVec.Normalize();
                }
            }
        }
    }

    /// <summary>
    /// Only acts when enabling, or when a reverse is currently active. Each accepted call restarts
    /// the flip countdown at a random 0.5 to 1 s.
    /// </summary>
    public override void ControllerReverse(bool bEnable)
    {
        if (bEnable || m_isCtrlReverse)
        {
            base.ControllerReverse(bEnable);
            m_fControlReverse = Chemi.Random.Range(0.5f, 1f);
        }
    }

    /// <summary>
    /// Runs once for each Camouflage buff still in the list. Outside a bush, m_isSecretHide is
    /// cleared. Inside a bush, it is cleared when there is no tagger or the tagger is in a
    /// different bush group. Both team branches apply this same test.
    /// </summary>
    public override void RemoveCamouflage()
    {
        base.RemoveCamouflage();
        for (int i = 0; i < m_kBuffList.Count; ++i)
        {
            Buff pBuff = m_kBuffList[i];
            if (pBuff.GetType() == Buff.BuffType.Camouflage)
            {
                Unit pTaggerUnit = null;
                for (int j = 0; j < m_pGameScene.m_kUnitList.Count; ++j)
                {
                    if (m_pGameScene.m_kUnitList[j].m_isTagger)
                    {
                        pTaggerUnit = m_pGameScene.m_kUnitList[j];
                        break;
                    }
                }

                if (m_pBush == null)
                {
                    m_isSecretHide = false;
                }
                else
                {
                    if (m_pGameScene.m_pMe.IsMyTeam(this) || m_iBushGroup == m_pGameScene.m_pMe.m_iBushGroup)
                    {
                        if (m_isSecretHide && (pTaggerUnit == null || pTaggerUnit.m_iBushGroup != m_iBushGroup))
                        {
                            m_isSecretHide = false;
                        }
                    }
                    else
                    {
                        if (m_isSecretHide && (pTaggerUnit == null || pTaggerUnit.m_iBushGroup != m_iBushGroup))
                        {
                            m_isSecretHide = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Advances along m_kMovePoint. When the path ends, the next reserved destination starts; if
    /// none is reserved and this unit is a chasing tagger, it aims straight at the closest
    /// opponent. With no waypoints at all, the unit only moves when its eEatSP goal is its own
    /// tile.
    /// </summary>
    void MovingCheck()
	{
		int iStartX, iStartY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iStartX, out iStartY);
		if (m_kMovePoint.Count > 0) {
			// Arrival is judged by tile coordinates, so a waypoint counts as reached as soon as
			// the unit enters that tile, before it reaches the tile centre.
			if (iStartX == m_kMovePoint[0].X && iStartY == m_kMovePoint[0].Y) {
				m_kMovePoint.RemoveAt(0);
				if (m_kMovePoint.Count > 0) {
					Vector3 tilePos = MapManager.GetInst().GetTileCenterPos(m_kMovePoint[0].X, m_kMovePoint[0].Y);
					Vector2 dir = AABB.V2(tilePos - m_kStartNetPos);
					dir.Normalize();
					m_kDir = dir;
				} else {
					m_kDir = Vector3.zero;
					Vector3 tilePos = MapManager.GetInst().GetTileCenterPos(iStartX, iStartY);
					if (m_kTargetReservPoint.Count > 0) {
						// MoveTo replaces the waypoint list, and the used reservation is then
						// removed from the front.
						MoveTo(m_kTargetReservPoint[0]);
						m_kTargetReservPoint.RemoveAt(0);
					} else 
                    {
                        if (IsTagger() && m_eState == AIState.eChase)
                        {
                            List<PathFinderNode> pPathList = null;
                            Point kPos;
                            int iDistance;
                            Unit targetUnit = FindCloserUnit(out pPathList, out kPos, out iDistance);
                            if (targetUnit == null)
                                return;
                            Vector2 dir = AABB.V2(targetUnit.m_kStartNetPos - m_kStartNetPos);
                            dir.Normalize();
                            m_kDir = dir;
                        }
					}
				}
			}
		} else {
			m_kDir = Vector3.zero;
            // Already standing on the SP goal tile: the unit steers toward the tile centre so it
            // finishes the step onto it.
            if (m_eNextState == AIState.eEatSP && m_kStatePos == new Point(iStartX, iStartY))
            {
                Vector3 tilePos = MapManager.GetInst().GetTileCenterPos(iStartX, iStartY);
                Vector2 dir = AABB.V2(tilePos - m_kStartNetPos);
                dir.Normalize();
                m_kDir = dir;
            }
		}
	}
	
	/// <summary>
	/// Queues a destination without disturbing the current path. MovingCheck starts it after the
	/// current path ends.
	/// </summary>
	public void MoveToReserv(Point kTargetPos)
	{
		m_kTargetReservPoint.Add(kTargetPos);
	}

	/// <summary>
	/// Clears the waypoints before pathfinding. If FindPath returns null, the unit is left with no
	/// waypoints and stops.
	/// </summary>
	public void MoveTo(Point kTargetPos)
	{
		int iStartX, iStartY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iStartX, out iStartY);
		
		m_kMovePoint.Clear();
		List<PathFinderNode> Path = null;
		Path = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), kTargetPos);
		if (Path != null) {
		    foreach(PathFinderNode pNode in Path) {
		        Point kIsoCoord = MapManager.GetInst().ConvertOrthToIsoCoord(pNode.X, pNode.Y);
		        // Path nodes are converted to iso coordinates and their Y is mirrored as 128 - Y;
		        // iso Y 30 becomes 98. ConvertPathTileToIsoTile and RegistPathPoint use the same
		        // mapping, and all three must match.
		        kIsoCoord.Y = 128-kIsoCoord.Y;
		        m_kMovePoint.Add(kIsoCoord);
			}
		}
	}


    /// <summary>
    /// Path length in nodes from the object's tile to the unit's tile. A null unit or no path gives
    /// int.MaxValue, so every "&lt;= range" test fails.
    /// </summary>
    int DistanceObjFromUnit(GameObject pObj, Unit pTargetUnit)
    {
        if (pTargetUnit == null)
        {
            return int.MaxValue;
        }

        int iStartX, iStartY;
        MapManager.GetInst().GetIsoTilePos(pObj.transform.position, out iStartX, out iStartY);

        int iTargetX, iTargetY;
        MapManager.GetInst().GetIsoTilePos(pTargetUnit.m_kStartNetPos, out iTargetX, out iTargetY);

        List<PathFinderNode> pPathList = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), new Point(iTargetX, iTargetY));
        if (pPathList != null)
        {
            return pPathList.Count;
        }

        return int.MaxValue;
    }

    /// <summary>
    /// Path from this unit's tile to the target's tile. pTarget must not be null, because its
    /// position is read directly.
    /// </summary>
    List<PathFinderNode> FindPath(Unit pTargetUnit)
    {
        int iStartX, iStartY;
        MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iStartX, out iStartY);

        int iTargetX, iTargetY;
        MapManager.GetInst().GetIsoTilePos(pTargetUnit.m_kStartNetPos, out iTargetX, out iTargetY);

        return MapManager.GetInst().FindPath(new Point(iStartX, iStartY), new Point(iTargetX, iTargetY));
    }

    /// <summary>
    /// Two passes. The first finds the living opponent with the highest HP: only a strictly higher
    /// value replaces the current pick, so the first one wins ties, and a unit with HP of 0 or less
    /// is never picked. The second pass scores each reachable opponent by path length plus
    /// penalties and returns the lowest score. iDistance is that adjusted score, not the raw
    /// length. For example, a transparent unit outside a bush with path 8 scores 23, while the
    /// max-HP unit with path 10 scores 8 and is chosen.
    /// </summary>
    Unit FindCloserUnit(out List<PathFinderNode> pPathList, out Point pTPos, out int iDistance)
    {
        int iStartX, iStartY;
        MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iStartX, out iStartY);

        iDistance = int.MaxValue;
        List<PathFinderNode> pList = null;
        Unit pTargetUnit = null;
        pPathList = null;
        pTPos = new Point(-1,-1);
        Unit pMaxHpUnit = null;
        float fMaxHp = 0;
        for(int i =0; i < m_pGameScene.m_kUnitList.Count; ++i)
        {
            Unit pUnit = m_pGameScene.m_kUnitList[i];
            if (!IsMyTeam(pUnit) && !pUnit.m_isGameOver && fMaxHp < pUnit.GetHp())
            {
                fMaxHp = pUnit.GetHp();
                pMaxHpUnit = pUnit;
            }
        }

        for(int i =0; i < m_pGameScene.m_kUnitList.Count; ++i)
        {
            Unit pUnit = m_pGameScene.m_kUnitList[i];
            if (!IsMyTeam(pUnit) && !pUnit.m_isGameOver)
            {
                int iTargetX, iTargetY;
                MapManager.GetInst().GetIsoTilePos(pUnit.m_kStartNetPos, out iTargetX, out iTargetY);
                // Opponents whose tile resolves to (0, 0) are skipped.
                if (iTargetX == 0 && iTargetY == 0)
                    continue;

                pList = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), new Point(iTargetX, iTargetY));
                if (pList != null)
                {
                    int iTilePathCount = pList.Count;
		            // A transparent unit outside a bush is treated as 15 tiles farther unless this
		            // unit has a Scanner.
		            if (pUnit.IsOnTransparent() && pUnit.m_pBush==null && !IsOnBuff(Buff.BuffType.Scanner))
		            {
			            iTilePathCount+=15;
		            }
                    else if (m_isSecretHide && !IsOnBuff(Buff.BuffType.Scanner) && pUnit.m_iBushGroup!=m_iBushGroup)
                    {
                        iTilePathCount += 15;
                    }

                    // The max-HP opponent gets a 2-tile bonus. Ties on the final score keep the
                    // earlier unit, because the comparison is strict.
                    if (pMaxHpUnit == pUnit)
                    {
                        iTilePathCount -= 2;
                    }
                    
                    if (iTilePathCount < iDistance)
                    {
                        iDistance = iTilePathCount;
                        pPathList = pList;
                        pTargetUnit = pUnit;
                        pTPos = new Point(iTargetX, iTargetY);
                    }
                }
            }
        }
        
        return pTargetUnit;
    }

    /// <summary>
    /// Same ortho-to-iso mapping with the 128 - Y mirror as MoveTo, applied to a single node.
    /// </summary>
    Point ConvertPathTileToIsoTile(PathFinderNode pPathPos)
    {
        Point kIsoPos = MapManager.GetInst().ConvertOrthToIsoCoord(pPathPos.X, pPathPos.Y);
        return new Point(kIsoPos.X, 128 - kIsoPos.Y);
    }

    /// <summary>
    /// Replaces the waypoints with the converted path. A null path leaves the existing waypoints
    /// untouched, unlike MoveTo.
    /// </summary>
    void RegistPathPoint(List<PathFinderNode> pPathList)
    {
        if (pPathList != null)
        {
            m_kMovePoint.Clear();
            foreach (PathFinderNode pNode in pPathList)
            {
                Point kIsoCoord = MapManager.GetInst().ConvertOrthToIsoCoord(pNode.X, pNode.Y);
                kIsoCoord.Y = 128 - kIsoCoord.Y;
                m_kMovePoint.Add(kIsoCoord);
            }
        }
    }

    /// <summary>
    /// Nearest active tile object whose name contains "sp ", measured by straight-line distance.
    /// Returns (-1, -1), float.MaxValue and a null object when none exists.
    /// </summary>
    Point FindSp(out float fDistance, out GameObject pSpObj)
    {
        int iStartX, iStartY;
        MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iStartX, out iStartY);

        pSpObj = null;
        fDistance = float.MaxValue;
        int x = 0;
        int y = 0;
        int iMeshMaxY = 0;
        GameObject tileGameObj = null;
        Point kPos = new Point(-1, -1);
        for (int i = 0; i < m_pTileMap.GetTilePrefabsListCount(); i++)
        {
            m_pTileMap.GetTilePrefabsListItem(i, ref x, ref y, ref iMeshMaxY, ref tileGameObj);
            if (tileGameObj.activeSelf && tileGameObj.name.Contains("sp "))
            {
                float fCalcDistance = Vector2.Distance(AABB.V2(m_kStartNetPos), AABB.V2(tileGameObj.transform.position));
                if (fCalcDistance < fDistance)
                {
                    fDistance = fCalcDistance;
                    pSpObj = tileGameObj;

                    int iGx, iGy;
                    MapManager.GetInst().GetIsoTilePos(tileGameObj.transform.position, out iGx, out iGy);
                    kPos = new Point(iGx, iGy);
                }
            }
        }

        return kPos;
    }

    /// <summary>
    /// Nearest tile object whose name contains "bush", by straight-line distance. Unlike FindSp,
    /// inactive objects are not excluded. Returns (-1, -1) when none is found.
    /// </summary>
    Point FindBush()
    {
        int iStartX, iStartY;
        MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iStartX, out iStartY);

        float fDistance = float.MaxValue;
        int x = 0; 
        int y = 0;
        int iMeshMaxY = 0;
        GameObject tileGameObj = null;
        Point kPos = new Point(-1,-1);
        for (int i = 0; i < m_pTileMap.GetTilePrefabsListCount(); i++)
        {
            m_pTileMap.GetTilePrefabsListItem(i, ref x, ref y, ref iMeshMaxY, ref tileGameObj);
            if (tileGameObj.name.Contains("bush"))
            {
                float fCalcDistance = Vector2.Distance(AABB.V2(m_kStartNetPos), AABB.V2(tileGameObj.transform.position));
                if (fCalcDistance < fDistance)
                {
                    fDistance = fCalcDistance;

                    int iGx, iGy;
                    MapManager.GetInst().GetIsoTilePos(tileGameObj.transform.position, out iGx, out iGy);
                    kPos = new Point(iGx, iGy);
                }
            }
        }

        return kPos;
    }

    /// <summary>
    /// Nearest box of the given type that is enabled and either unowned or owned by this unit. A
    /// box taken by another unit is ignored.
    /// </summary>
    Point FindItemBox(ItemBox_obj.ItemBoxType kBoxType, out float fDistance, out GameObject pBoxObj)
    {
        int iStartX, iStartY;
        MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iStartX, out iStartY);

        pBoxObj = null;
        fDistance = float.MaxValue;
        int x = 0; int y = 0;
        int iMeshMaxY = 0;
        GameObject tileGameObj = null;
        Point kPos = new Point(-1, -1);
        for (int i = 0; i < MapManager.GetInst().m_pTileMap.GetTilePrefabsListCount(); i++)
        {
            MapManager.GetInst().m_pTileMap.GetTilePrefabsListItem(i, ref x, ref y, ref iMeshMaxY, ref tileGameObj);
            if (tileGameObj.name.Contains("Box"))
            {
                ItemBox_obj pBoxObj2 = tileGameObj.GetComponent<ItemBox_obj>();
                if (pBoxObj2 != null && pBoxObj2.m_eBoxType == kBoxType && pBoxObj2.IsEnable())
                {
                    if (pBoxObj2.GetOwner() == null || pBoxObj2.GetOwner() == this)
                    {
                        float fCalcDistance = Vector2.Distance(AABB.V2(m_kStartNetPos), AABB.V2(tileGameObj.transform.position));
                        if (fCalcDistance < fDistance)
                        {
                            fDistance = fCalcDistance;
                            pBoxObj = tileGameObj;

                            int iGx, iGy;
                            MapManager.GetInst().GetIsoTilePos(tileGameObj.transform.position, out iGx, out iGy);
                            kPos = new Point(iGx, iGy);
                        }
                    }
                }
            }
        }

        return kPos;
    }

    /// <summary>
    /// Sets m_eState and m_pLastPathList for HideAndSickAIAct. A game-over unit chases, a tagger
    /// chases near opponents or plans freely, and a non-tagger flees, hides or plans freely,
    /// depending on the tagger's distance and its own buffs.
    /// </summary>
    void HideAndSickAIThink()
	{
        int iStartX, iStartY;
        MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iStartX, out iStartY);

        List<PathFinderNode> pPathList = null;
        Point pTPos = new Point(-1,-1);
        m_isNear = false;

        int iDistance;

        // Once this unit is out of the game, it simply chases the closest opponent.
        if (m_isGameOver)
        {
            FindCloserUnit(out pPathList, out pTPos, out iDistance);
            if (pPathList != null)
            {
                m_pLastPathList = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), pTPos);
                m_eState = AIState.eChase;
                m_eNextState = AIState.eNone;
            }

            return;
        }

        if (IsTagger())
        {
            // As tagger the flee memory is reset. The range is 5, dropping to 3 under
            // SightDecreaseAll; the eEatCurse check comes last, so 2 applies even under that buff.
            m_iLastTaggerDistance = 100000;
            m_iRunRange = 5;

            if (IsOnBuff(Buff.BuffType.SightDecreaseAll))
                m_iRunRange = 3;
            if (m_eState == AIState.eEatCurse)
                m_iRunRange = 2;

            FindCloserUnit(out pPathList, out pTPos, out iDistance);
            // iDistance includes the transparency and HP adjustments, so a hidden opponent 5 real
            // tiles away (scored 20) does not count as near.
            if (pPathList != null && iDistance <= m_iRunRange)
            {
                m_isNear = true;
                m_pLastPathList = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), pTPos);
                m_eState = AIState.eChase;
                m_eNextState = AIState.eNone;
            }
            else
            {
                // While transparent, the tagger chases the closest opponent by the adjusted score,
                // even when it is not near.
                if (IsOnTransparent())
                {
                    m_pLastPathList = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), pTPos);
                    m_eState = AIState.eChase;
                }
                else
                {
                    float fThinkTime = Time.realtimeSinceStartup;
					ThinkInFreedom(out pTPos);
                    float fDT = Time.realtimeSinceStartup - fThinkTime;
                }

                // A (-1, -1) target means no goal, so the path is dropped and the state is reset.
                if (pTPos != new Point(-1, -1))
                {
                    m_pLastPathList = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), pTPos);
                }
                else
                {
                    m_pLastPathList = null;
                    m_eState = AIState.eNone;
                }
            }
        }
        else
        {
			// Non-tagger range: 5, then 2 under SightDecreaseAll, then 3 while in eEatCurse, which
			// overrides the buff.
			m_iRunRange = 5;
            if (IsOnBuff(Buff.BuffType.SightDecreaseAll))
			    m_iRunRange = 2;
            if (m_eState == AIState.eEatCurse)
                m_iRunRange = 3;

            Unit pTarget = null;
            for (int i = 0; i < m_pGameScene.m_kUnitList.Count; ++i)
            {
                if (m_pGameScene.m_kUnitList[i].m_isTagger)
                {
                    pTarget = m_pGameScene.m_kUnitList[i];
                    break;
                }
            }

			// With no tagger, or a tagger on this unit's team, there is nothing to flee, so free
			// planning decides the goal.
			if (pTarget == null || IsMyTeam(pTarget)) {
                ThinkInFreedom(out pTPos);
                if (pTPos != new Point(-1, -1))
                {
                    m_pLastPathList = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), pTPos);
                }
                else
                {
                    m_pLastPathList = null;
                }
            }
            else
            {
                pPathList = FindPath(pTarget);
				// The tagger is within range. A unit that is not hiding flees at once, while a
				// hiding unit only leaves under the conditions below.
				if (pPathList!=null && pPathList.Count <= m_iRunRange) {
                    if (m_eState != AIState.eHide)
                    {
                        m_eState = AIState.eRunaway;			
                        m_isRunDone = false;
                    }
                    else
                    {
                        // A unit in a bush leaves when the tagger shares its bush group, or when
                        // the tagger is within 3 and got closer, or on a 5% roll. && binds tighter
                        // than ||, so the roll alone is enough. For example, last distance 5 and
                        // now 3 gives 2 > 0, so it flees.
                        if (m_pBush!=null && (m_iBushGroup==pTarget.m_iBushGroup || (pPathList.Count <= 3 && m_iLastTaggerDistance-pPathList.Count>0 || Chemi.Random.Range(0, 100) < 5)))
                        {
                            m_eState = AIState.eRunaway;
                            m_isRunDone = false;
                        }

                        // Outside a bush with camouflage, the unit flees only if the tagger is
                        // within 2 and closing. Outside a bush without camouflage, it always
                        // flees.
                        if (m_pBush==null && IsOnCamouflage() && pPathList.Count <= 2 && m_iLastTaggerDistance - pPathList.Count > 0 )
                        {
                            m_eState = AIState.eRunaway;
                            m_isRunDone = false;
                        }
                        else if (m_pBush == null && !IsOnCamouflage())
                        {
                            m_eState = AIState.eRunaway;
                            m_isRunDone = false;
                        }
                    }
					m_isNear = true;
					m_eNextState = AIState.eNone;
				}
				else if (pPathList!=null)
                {
                    // Squared distance, so the thresholds 16 and 36 mean 4 and 6 world units.
                    float fDistanceFromTagger = (AABB.V2(m_kStartNetPos) - AABB.V2(pTarget.m_kStartNetPos)).sqrMagnitude;
                    if (IsOnTransparent() && fDistanceFromTagger > 16)
				    {
					    pTPos = FindBush();
                        if (pTPos!=new Point(-1, -1))
                        {
                            m_eState = AIState.eHide;
                            m_pLastPathList = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), pTPos);
                        }						
				    }
                    else if (IsOnCamouflage() && fDistanceFromTagger > 36)
                    {
                        m_eState = AIState.eHide;
                        // A path from the current tile to itself keeps the unit hiding where it
                        // stands.
                        m_pLastPathList = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), new Point(iStartX, iStartY));
                    }
                    else if (m_kOwnItem!=null && m_kOwnItem.GetType() == Buff.BuffType.Camouflage && fDistanceFromTagger > 36)
                    {
                        // Holding an unused Camouflage item, the reservation makes the next
                        // AIRecvNetPos call use it, and the unit hides in place.
                        m_eState = AIState.eHide;
                        m_bItemReserv = true;
                        m_pLastPathList = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), new Point(iStartX, iStartY));
                    }
				    else if (fDistanceFromTagger > 36 && Chemi.Random.Range(0,100)<3)
				    {
					    pTPos = FindBush();
                        if (pTPos != new Point(-1, -1))
                        {
                            m_eState = AIState.eHide;
                            m_pLastPathList = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), pTPos);
                        }
				    }
                    else
				    {
                        // The unit goes back to free planning once flight has ended or the tagger
                        // is 10 or more path nodes away. A hiding unit stays put.
                        if ((m_isRunDone || pPathList.Count  >= 10) && m_eState != AIState.eHide)
                        {
                            m_isRunDone = true;
                            float fThinkTime = Time.realtimeSinceStartup;
                            ThinkInFreedom(out pTPos);
                            float fDT = Time.realtimeSinceStartup - fThinkTime;
                            if (pTPos != new Point(-1, -1))
                            {
                                m_pLastPathList = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), pTPos);
                            }
                            else
                            {
                                m_pLastPathList = null;
                            }
                        }
                        else
                        {
                            // Still close enough to worry: there is no planned path, and a unit
                            // without cover flees, letting the act step pick a spot.
                            m_pLastPathList = null;
                            if (m_pBush == null && !IsOnCamouflage())
                            {
                                m_eState = AIState.eRunaway;
                            }
                        }
                    }
                    
                    // Recorded for the "got closer" tests on the next think.
                    m_iLastTaggerDistance = pPathList.Count;
                }
            }
        }
	}

    /// <summary>
    /// Turns the think result into waypoints. Most states just copy m_pLastPathList, while eRunaway
    /// samples random walkable tiles and picks the best escape spot.
    /// </summary>
    void HideAndSickAIAct()
    {
        int iStartX, iStartY;
        MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iStartX, out iStartY);

        m_bRun = false;
        if (m_eState == AIState.eChase)
        {
            if (m_isNear)
            {
                // Near an opponent as tagger: run and use any held item on the next call.
                m_bItemReserv = true;
                m_bRun = true;
            }
            RegistPathPoint(m_pLastPathList);
        }
        else if (m_eState == AIState.eRunaway)
        {
			float fThinkTime1 = Time.realtimeSinceStartup;
            int distance;

            if (m_isNear)
            {
                // When fleeing near the tagger, any held item except Camouflage is used.
                if (m_kOwnItem!=null && m_kOwnItem.GetType() != Buff.BuffType.Camouflage)
                {
                    m_bItemReserv = true;
                }
                m_bRun = true;
            }

            // Samples within ±3 tiles in X and ±6 in Y, taking 5 + 5 × difficulty samples (20 at
            // level 3). Against a stunned or motionless tagger the range is ±8/±16 with 5 + 2 ×
            // difficulty samples (11 at level 3). Against a transparent tagger 3 samples are
            // taken, and against a camouflaged one 5.
            int iSelectRange = 3;
            int iCalcCount = (5 + (5 * m_iDifficultLevel));
            int iTx = 0;
            int iTy = 0;
            List<PathFinderNode> pPathList = null;
            Unit pTarget = null;
            for (int i = 0; i < m_pGameScene.m_kUnitList.Count; ++i)
            {
                if (m_pGameScene.m_kUnitList[i].m_isTagger)
                {
                    pTarget = m_pGameScene.m_kUnitList[i];
                    break;
                }
            }

            // Without a tagger, the closest opponent is used as the threat. With neither, the
            // current waypoints stay as they are.
            if (pTarget == null)
            {
                Point pLastPos = new Point(-1, -1);
                pTarget = FindCloserUnit(out pPathList, out pLastPos, out distance);
                if (pTarget == null)
                {
                    return;
                }
            }

            if (pTarget.IsStun() || pTarget.m_kCurArrow==Vector3.zero)
            {
                iSelectRange = 8;
                iCalcCount = (5 + (2 * m_iDifficultLevel));
            }
            else if (pTarget.IsOnTransparent())
            {
                iCalcCount = 3;
            }
            else if (pTarget.IsOnCamouflage())
            {
                iCalcCount = 5;
            }
			
            int iStartX1 = iStartX;
            int iStartY1 = iStartY;
            int iTargetX;
            int iTargetY;

            // Unit vector pointing from the threat toward this unit, i.e. the flee direction.
            Vector3 kDir = m_kStartNetPos - pTarget.m_kStartNetPos;
            kDir.Normalize();
            Vector2 kDirV2 = AABB.V2(kDir);

            MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iStartX1, out iStartY1);
            MapManager.GetInst().GetIsoTilePos(pTarget.m_kStartNetPos, out iTargetX, out iTargetY);

            List<float> FilterList = new List<float>();
            Dictionary<float, Point> FilterPoint = new Dictionary<float, Point>();
            for (int i = 0; i < iCalcCount; ++i)
            {
                Point kPos = FindRandomPlace(new Point(iStartX1 - iSelectRange, iStartY1 - iSelectRange * 2), new Point(iStartX1 + iSelectRange, iStartY1 + iSelectRange * 2));
                // Repeated samples are skipped, so the number of useful candidates can fall below
                // iCalcCount.
                if (FilterPoint.ContainsValue(kPos))
                {
                    continue;
                }
                else
                {
                    Vector3 tilePos = MapManager.GetInst().GetTileCenterPos(kPos.X, kPos.Y);
                    float fCalcDistance = Vector2.Distance(AABB.V2(pTarget.m_kStartNetPos), AABB.V2(tilePos));
                    // The base score is 10 × the straight-line distance from the threat to the
                    // candidate tile centre.
                    float fValue = fCalcDistance*10;
					
                    pPathList = MapManager.GetInst().FindPath(new Point(iStartX, iStartY), kPos);
					bool isChaseNot = pTarget.IsStun();

                    if (pPathList != null && pPathList.Count > 1)
                    {
						// Unless the threat is stunned, a candidate is kept only when its path
						// avoids the threat's tile.
						if (!isChaseNot && !IsContainsPoint(pPathList, new Point(iTargetX, iTargetY))) {
							isChaseNot = true;
						}
						
                        // The second path node is treated as the first step, and its direction is
                        // compared with the flee direction.
                        Point kFirstStepPos = ConvertPathTileToIsoTile(pPathList[1]);
                        Vector2 kFirstStepCenter = MapManager.GetInst().GetTileCenterPos(kFirstStepPos.X, kFirstStepPos.Y);
                        Vector2 kDiff = kFirstStepCenter - AABB.V2(m_kStartNetPos);
                        kDiff.Normalize();

                        Vector2 kLeftDir = Quaternion.AngleAxis(45, Vector3.forward) * kDirV2;
                        Vector2 kRightDir = Quaternion.AngleAxis(-45, Vector3.forward) * kDirV2;
                        // A dot product above zero with either flee direction rotated by ±45° adds
                        // 20. Together these cover first steps within 135° of straight away. A
                        // candidate 3 units away with such a step scores 30 + 20 = 50.
                        if (Mathf.Acos(Vector2.Dot(kDiff, kLeftDir)) < Mathf.PI / 2.0f || Mathf.Acos(Vector2.Dot(kDiff, kRightDir)) < Mathf.PI / 2.0f)
                        {
                            fValue += 20;
                        }
                    }

                    // Scores key the dictionary, so a candidate whose score equals an earlier one
                    // is dropped.
                    if (!FilterList.Contains(fValue) && isChaseNot)
                    {
                        FilterList.Add(fValue);
                        FilterPoint.Add(fValue, kPos);
                    }
                }
            }

            FilterList.Sort();
            FilterList.Reverse();      //거리가 가장 먼 곳 찾기.
            // The highest score wins. With no candidates, the waypoints are not replaced.
            if (FilterList.Count > 0)
            {
                iTx = FilterPoint[FilterList[0]].X;
                iTy = FilterPoint[FilterList[0]].Y;
                RegistPathPoint(MapManager.GetInst().FindPath(new Point(iStartX, iStartY), new Point(iTx, iTy)));
            }
            float fThinkTime2 = Time.realtimeSinceStartup - fThinkTime1;
        }
        else if (m_eState == AIState.eEatCurse)
        {
            RegistPathPoint(m_pLastPathList);
        }
        else if (m_eState == AIState.eEatItem)
        {
            RegistPathPoint(m_pLastPathList);
        }
        else if (m_eState == AIState.eEatSP)
        {
            RegistPathPoint(m_pLastPathList);
        }
        else if (m_eState == AIState.eHide)
        {
            RegistPathPoint(m_pLastPathList);
        }
        else if (m_eState == AIState.eAvoid)
        {
            RegistPathPoint(m_pLastPathList);
        }
    }

    /// <summary>
    /// True when any path node, mapped to iso coordinates, equals pPos.
    /// </summary>
    bool IsContainsPoint(List<PathFinderNode> pList, Point pPos)
    {
        foreach (PathFinderNode pNode in pList)
        {
            if (ConvertPathTileToIsoTile(pNode)==pPos)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Up to 1000 random tries for a walkable tile between the corners. On failure it returns (0,
    /// 0).
    /// </summary>
    Point FindRandomPlace(Point kMinTilePos, Point kMaxTilePos)
    {
        for (int i = 0; i < 1000; i++)
        {
            int tx = Chemi.Random.Range(kMinTilePos.X, kMaxTilePos.X);
            int ty = Chemi.Random.Range(kMinTilePos.Y, kMaxTilePos.Y);

            if (MapManager.GetInst().IsWay(tx, ty))
            {
                return new Point(tx, ty);
            }
        }

        return new Point(0,0);
    }

    /// <summary>
    /// With no committed goal, it weights the reachable goals and rolls for one; otherwise it
    /// checks that the committed goal is still valid. pTPos stays (-1, -1) when nothing is chosen.
    /// The result is written to both m_eState and m_eNextState.
    /// </summary>
    void ThinkInFreedom(out Point pTPos)
    {
        Dictionary<AIState, int> EventProb = new Dictionary<AIState, int>();
        // Weight by rank among the sorted candidate distances: nearest 50, then 25, 13, 6.
        int[] DifficultCost = new int[] {50, 25, 13, 6};
        pTPos = new Point(-1, -1);

        Point eatItemBoxPos, eatCursePos, eatChristmasPos, eatSpPos;
        GameObject pEatItemBoxObj, pEatCurseObj, pEatChristmasObj, pEatSpObj;

        Unit pTarget=null;
        for (int i = 0; i < m_pGameScene.m_kUnitList.Count; ++i)
        {
            if (m_pGameScene.m_kUnitList[i].m_isTagger)
            {
                pTarget = m_pGameScene.m_kUnitList[i];
                break;
            }
        }
		
		// A tagger on this unit's team is treated as absent, so distance-to-tagger checks return
		// int.MaxValue and never trigger.
		if (pTarget!=null && pTarget!=this && pTarget.IsMyTeam(this)) {
			pTarget=null;
		}

        if (m_eNextState == AIState.eNone)
        {
            //list setting.
            List<float> pEatDistance = new List<float>();
            float pDistance2;
            // Active and Christmas boxes count only when the unit holds no item and has at least
            // half its HP.
            if ((eatItemBoxPos = FindItemBox(ItemBox_obj.ItemBoxType.Active, out pDistance2, out pEatItemBoxObj)) != new Point(-1, -1))
            {
                if (m_kOwnItem == null && m_fHp >= m_fHpMax / 2)
                {
                    pEatDistance.Add(pDistance2);
                }
            }

            float pDistance4;
            if ((eatChristmasPos = FindItemBox(ItemBox_obj.ItemBoxType.Christmas, out pDistance4, out pEatChristmasObj)) != new Point(-1, -1))
            {
                if (m_kOwnItem == null && m_fHp >= m_fHpMax / 2)
                {
                    pEatDistance.Add(pDistance4);
                }
            }

            float pDistance3;
            if ((eatCursePos = FindItemBox(ItemBox_obj.ItemBoxType.Curse, out pDistance3, out pEatCurseObj)) != new Point(-1, -1))
            {
                pEatDistance.Add(pDistance3);
            }

            float pDistance5;
            if ((eatSpPos = FindSp(out pDistance5, out pEatSpObj)) != new Point(-1, -1))
            {
                if (m_fSp < m_fSpMax/2)
                {
                    pEatDistance.Add(pDistance5);
                }
            }

            // Sorting turns distances into ranks. With box 4.0, curse 2.5 and SP 7.1, the order is
            // [2.5, 4.0, 7.1], giving curse 50, box 25 and SP 13.
            pEatDistance.Sort();

            if (pEatDistance.IndexOf(pDistance2) != -1)
            {
                // A tagger loses 22. A non-tagger loses 30 if the box is within 2 × m_iRunRange
                // path nodes of the tagger, and gains 50 if the tagger is stunned and it is not.
                // The result is then clamped at 0.
                int iProb = DifficultCost[pEatDistance.IndexOf(pDistance2)];
				if (IsTagger())
				{
					iProb-=22;
				}
                else
				{
					if (DistanceObjFromUnit(pEatItemBoxObj, pTarget) <= m_iRunRange*2)
					{
                        iProb -= 30;
					}
                    if (pTarget!=null && pTarget.IsStun() && !IsStun())
					{
						iProb += 50;
					}
                    iProb = Mathf.Max(0, iProb);
				}
                if (iProb > 0)
                {
                    EventProb.Add(AIState.eEatItem, iProb);
                }
            }

            if (pEatDistance.IndexOf(pDistance3) != -1)
            {
                int iProb = DifficultCost[pEatDistance.IndexOf(pDistance3)];
                // At difficulty 3, a tagger gets +70 toward curse boxes, and a non-tagger gets
                // +100 while the tagger is stunned and it is not.
                if (IsTagger())
                {
                    if (m_iDifficultLevel == 3)
                    {
                        iProb += 70;
                    }
                }
                else
                {
                    if (pTarget != null && pTarget.IsStun() && !IsStun())
                    {
                        if (m_iDifficultLevel == 3)
                        {
                            iProb += 100;
                        }
                    }
                    else if (DistanceObjFromUnit(pEatCurseObj, pTarget) <= m_iRunRange * 2)
                    {
                        iProb -= 30;
                    }
					
                    iProb = Mathf.Max(0, iProb);
                }
                if (iProb > 0)
                {
                    EventProb.Add(AIState.eEatCurse, iProb);
                }
            }

            if (pEatDistance.IndexOf(pDistance5) != -1)
            {
                int iProb = DifficultCost[pEatDistance.IndexOf(pDistance5)];
                if (IsTagger())
                {
                    // As tagger the SP weight drops to at most -50, so SP is never added.
                    iProb -= 100;
                }
                else if (!IsTagger())
                {
                    if (DistanceObjFromUnit(pEatSpObj, pTarget) <= m_iRunRange*2)
                    {
                        iProb -= 50;
                    }
                    iProb = Mathf.Max(0, iProb);
                }

                if (iProb > 0)
                {
                    // When SP qualifies, it is added with its unadjusted rank weight, not with
                    // iProb.
                    EventProb.Add(AIState.eEatSP, DifficultCost[pEatDistance.IndexOf(pDistance5)]);
                }
            }

            if (IsTagger())
            {
                // The tagger's weight for "just chase" grows with difficulty: level 3 uses index 0
                // (weight 50), level 0 uses index 3 (weight 6).
                int iIndex = 3 - m_iDifficultLevel;
                if (iIndex < 0)
                    iIndex = 0;
                else if (iIndex >= DifficultCost.Length)
                    iIndex = DifficultCost.Length - 1;

                EventProb.Add(AIState.eNone, DifficultCost[iIndex]);
            }

            //casting.
            int iMaxValue = 0;

            foreach (KeyValuePair<AIState, int> e in EventProb)
            {
                iMaxValue += e.Value;
            }

            // Roulette pick: weights are subtracted in dictionary order until rnd reaches 0 or
            // below. With eEatItem 25 and eNone 50, rnd 30 passes eEatItem (30 - 25 = 5) and lands
            // on eNone. An empty table leaves eNone.
            int rnd = Chemi.Random.Range(1, iMaxValue);

            AIState eState = AIState.eNone;
            foreach (KeyValuePair<AIState, int> e in EventProb)
            {
                eState = e.Key;

                rnd = rnd - e.Value;
                if (rnd <= 0)
                {
                    break;
                }
            }

            //handling.
            if (eState == AIState.eEatItem)
            {
                pTPos = eatItemBoxPos;
                m_kStatePos = pTPos;
                m_pTargetObj = pEatItemBoxObj;
            }
            else if (eState == AIState.eEatCurse)
            {
                pTPos = eatCursePos;
                m_kStatePos = pTPos;
                m_pTargetObj = pEatCurseObj;
            }
            else if (eState == AIState.eEatSP)
            {
                pTPos = eatSpPos;
                m_kStatePos = pTPos;
                m_pTargetObj = pEatSpObj;
            }
            else if (eState == AIState.eNone)
            {
                if (IsTagger())
                {
                    int iDistance;
                    List<PathFinderNode> pPathList = null;
                    // The tagger's default is to chase the closest opponent. eChase is not kept as
                    // a committed goal.
                    FindCloserUnit(out pPathList, out pTPos, out iDistance);
                    eState = AIState.eChase;
                }
                else
                {
                    Point spherePos;
                    // A non-tagger samples 3 + difficulty walkable spots within ±10/±20 tiles and
                    // keeps the one with the longest path from the tagger. Without a tagger, it
                    // samples once and measures the path from the spot to itself.
                    int iCalcCount = ((3 + m_iDifficultLevel));
                    if (pTarget == null)
                        iCalcCount = 1;
                    
                    List<int> FilterList = new List<int>();
                    Dictionary<int, Point> FilterPoint = new Dictionary<int, Point>();
                    int mx, my;
                    MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out mx, out my);
                    int dRange = 10;
                    for (int i = 0; i < iCalcCount; ++i)
                    {
                        spherePos = FindRandomPlace(new Point(mx - dRange, my - dRange*2), new Point(mx + dRange, my + dRange*2));
                        if (FilterPoint.ContainsValue(spherePos))
                        {
                            continue;
                        }
                        else
                        {
                            int x, y;
                            if (pTarget != null)
                                MapManager.GetInst().GetIsoTilePos(pTarget.m_kStartNetPos, out x, out y);
                            else
                            {
                                x = spherePos.X;
                                y = spherePos.Y;
                            }

                            List<PathFinderNode> pList = MapManager.GetInst().FindPath(new Point(x, y), spherePos);
                            if (pList != null)
                            {
                                int iCalcDistance = pList.Count;
                                FilterList.Add(iCalcDistance);
                                // Only the first spot found for each path length is kept.
                                if (!FilterPoint.ContainsKey(iCalcDistance))
                                {
                                    FilterPoint.Add(iCalcDistance, spherePos);
                                }
                            }
                        }
                    }

                    FilterList.Sort();
                    FilterList.Reverse();
                    // With no reachable spot, pTPos stays (-1, -1) and the goal remains eNone.
                    if (FilterList.Count > 0)
                    {
                        pTPos = FilterPoint[FilterList[0]];
                        m_kStatePos = pTPos;
                        eState = AIState.eAvoid;
                    }
                }
            }

            m_eNextState = eState;
        }
        else
        {
            int ix, iy;
            MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out ix, out iy);
            if (m_eNextState == AIState.eEatItem || m_eNextState == AIState.eEatCurse)
            {
                // Drops the box goal when the box is disabled or now owned by another unit.
                if (!m_pTargetObj.GetComponent<ItemBox_obj>().IsEnable() ||
                    (m_pTargetObj.GetComponent<ItemBox_obj>().GetOwner() != null && m_pTargetObj.GetComponent<ItemBox_obj>().GetOwner() != this))
                {
                    m_eNextState = AIState.eNone;
                }
                else
                {
                    pTPos = m_kStatePos;
                }
            }
            else if (m_eNextState == AIState.eEatSP)
            {
                if (!m_pTargetObj.activeSelf)
                {
                    m_eNextState = AIState.eNone;
                }
                else
                {
                    pTPos = m_kStatePos;
                }
            }
            else if (m_eNextState == AIState.eAvoid)
            {
                pTPos = m_kStatePos;
                // The avoid goal ends once the unit stands on its target tile.
                if (new Point(ix, iy) == m_kStatePos)
                {

                    m_eNextState = AIState.eNone;
                }
            }

            if (m_eNextState == AIState.eNone)
            {
                // Re-plans from scratch. m_eNextState is now eNone, so this inner call takes the
                // planning branch.
                ThinkInFreedom(out pTPos);
            }
        }

        // The committed goal also becomes the current state that HideAndSickAIAct uses.
        m_eState = m_eNextState;

        // Chase is re-evaluated on every think rather than kept as a committed goal.
        if (m_eNextState == AIState.eChase)
        {
            m_eNextState = AIState.eNone;
        }
    }
}
