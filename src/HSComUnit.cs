/*
 * Steers a computer-controlled player by producing the same direction, run and item-use inputs a
 * human would send. AIRecvNetPos runs every frame: on each think tick it calls HideAndSickAIThink
 * to pick an AIState and a path, then HideAndSickAIAct to turn that state into m_kMovePoint, a
 * queue of iso tiles. MovingCheck then aims m_kDir at the head of that queue and pops tiles as
 * they are reached, and the result goes to RecvSingleData and RecvNetPos. m_eNextState holds a
 * goal chosen by ThinkInFreedom that lasts across ticks until it is reached or becomes invalid.
 * Paths from MapManager.FindPath are converted to iso tiles by flipping Y against 128.
 */
using UnityEngine;
using System.Collections.Generic;
using Algorithms;

public class HSComUnit : HSUnit
{
	/// <summary>
	/// Time carried toward the next think tick; AIRecvNetPos subtracts whole intervals from it.
	/// </summary>
	private float		m_fAccTimer;
	private float		m_fThinkInterval;
	/// <summary>
	/// Seconds of reversed steering left; while positive, AIRecvNetPos negates the direction it
	/// sends.
	/// </summary>
	private float		m_fControlReverse;
	private Vector2		m_kDir;
	/// <summary>
	/// Waypoint queue with the next tile first; MovingCheck removes the head once the unit stands
	/// on it.
	/// </summary>
	private List<Point>		m_kMovePoint;
	/// <summary>
	/// Targets queued by MoveToReserv; one is started with MoveTo each time m_kMovePoint runs out.
	/// </summary>
	private List<Point>		m_kTargetReservPoint;
	/// <summary>
	/// Path chosen by HideAndSickAIThink, in path-finder coordinates; HideAndSickAIAct copies it
	/// into m_kMovePoint.
	/// </summary>
	private List<PathFinderNode>	m_pLastPathList;
	/// <summary>
	/// Path length in tiles that counts as near: a tagger chases within it and a non-tagger flees
	/// within it. It is recomputed on every think.
	/// </summary>
	private int		m_iRunRange;
	/// <summary>
	/// Path length to the tagger at the previous think, compared with the current one to tell
	/// whether the tagger is closing in; 100000 means no earlier reading.
	/// </summary>
	private int		m_iLastTaggerDistance;

	public enum AIState {eNone, eChase, eRunaway, eAvoid, eHide, eEatItem, eEatCurse, eEatSP}
	public AIState	m_eState;
	/// <summary>
	/// Goal that lasts across thinks, set by ThinkInFreedom; eNone makes the next ThinkInFreedom
	/// pick a new goal.
	/// </summary>
	private AIState	m_eNextState;
	private GameObject	m_pTargetObj;
	/// <summary>
	/// Goal tile for eEatItem, eEatCurse, eEatSP and eAvoid, checked on later thinks.
	/// </summary>
	private Point	m_kStatePos;
	private bool	m_bRun;
	/// <summary>
	/// m_bItemUse is the flag actually sent and is true for one frame only; m_bItemReserv asks for
	/// that pulse on the next send.
	/// </summary>
	private bool	m_bItemUse;
	private bool	m_bItemReserv;
	/// <summary>
	/// Set by a think when the target or the tagger is within m_iRunRange; the act step then runs
	/// and uses items.
	/// </summary>
	private bool	m_isNear;
	/// <summary>
	/// Set once a fleeing non-tagger switches to wandering, so it keeps wandering even while the
	/// tagger is closer than 10 tiles.
	/// </summary>
	private bool	m_isRunDone;
	public bool		m_isSecretHide;
	/// <summary>
	/// Counted down in AIRecvNetPos; when it reaches zero m_isSecretHide is cleared.
	/// </summary>
	public float	m_fSecretRemainTime;
	public bool		m_isEnableThink = true;
	private int		m_iEmoticonProb = -1;
	/// <summary>
	/// Below 2 disables running; it also scales sample counts, and level 3 turns on the curse-box
	/// bonuses.
	/// </summary>
	private int		m_iDifficultLevel = 3;

	// Use this for initialization
	void Start ()
	{
		m_eNextState = m_eState = AIState.eNone;
		m_kMovePoint = new List<Point>();
		m_kTargetReservPoint = new List<Point>();
		m_fThinkInterval = 0.2f;
		m_iRunRange = 5;
		// Uses the same 100000 sentinel that the tagger branch of HideAndSickAIThink restores.
		m_iLastTaggerDistance = 100000;

		base.Start();
	}

	public void SetAccTimer(float fAccTimer)
	{
		m_fAccTimer = fAccTimer;
	}

	public void SetDifficultLevel(int iLevel)
	{
		m_iDifficultLevel = iLevel;
	}

	/// <summary>
	/// Per-frame driver, where fDeldu is the frame time in seconds. It thinks at most once per
	/// call, then always steers and sends input.
	/// </summary>
	public void AIRecvNetPos(float fDeldu)
	{
		if (m_isSecretHide)
		{
			m_fSecretRemainTime -= fDeldu;
			if (0 >= m_fSecretRemainTime)
			{
				m_fSecretRemainTime = 0;
				m_isSecretHide = false;
			}
		}

		m_fAccTimer += fDeldu;
		m_fControlReverse -= fDeldu;
		if(m_fAccTimer >= m_fThinkInterval)
		{
			// Drops every whole interval, so a long frame causes one think instead of several.
			// With 0.15 carried and fDeldu 0.5, the total 0.65 triggers one think and 0.05 is
			// kept.
			while(m_fAccTimer >= m_fThinkInterval)
				m_fAccTimer -= m_fThinkInterval;

			if( m_isEnableThink && !m_pGameScene.m_isGameOver)
			{
				HideAndSickAIThink();
				HideAndSickAIAct();
			}
		}
		// Runs every frame, not only on think ticks, so the direction changes as soon as a
		// waypoint tile is reached.
		MovingCheck();

		// Turns a reservation made by this frame's think, or by an earlier EatItem, into a single
		// frame of item use.
		m_bItemUse = false;
		if(m_bItemReserv)
		{
			m_bItemUse = true;
			m_bItemReserv = false;
		}

		// -1 while the reverse timer is still positive, which flips both axes of the sent
		// direction.
		int move_reset = m_fControlReverse > 0 ? -1 : 1;

		// With no taggers, no selector chosen and no tutorial running, the unit stands still.
		// While the start count is below 7 it has a 5% chance each frame to pick a selector index
		// from Chemi.Random.Range(0, 3).
		if(0 == GetTaggers().Count && -1 == m_iTaggerSelectorIndex && !Tutorial.GetInst().IsEnable())
		{
			m_kDir = Vector2.zero;
			if(m_pGameScene.m_iStartCount < 7 && Chemi.Random.Range(0, 100) < 5)
			{
				m_iTaggerSelectorIndex = Chemi.Random.Range(0, 3);
			}
		}

		// Overrides whatever HideAndSickAIAct chose, so low difficulties never run.
		if(m_iDifficultLevel < 2)
			m_bRun = false;

		Vector3 dir = new Vector3(m_kDir.x * move_reset, m_kDir.y * move_reset, 0);
		// Frame time is passed in whole milliseconds; 0.016 s becomes 16.
		RecvSingleData(m_kTargetPos, dir, dir, (int)(fDeldu*1000));

		RecvNetPos (m_iPacketIndex, m_kStartSinglePos, dir, m_bRun, m_bItemUse, 0, m_iTaggerSelectorIndex, (int)(fDeldu*1000));
	}

	
	/// <summary>
	/// Clears the lasting goal so that the next think plans again for the new role.
	/// </summary>
	public override void TagMe()
	{
		base.TagMe();
		m_eNextState = AIState.eNone;
	}
	
	
	/// <summary>
	/// Only the computer unit that handed over the tag has its goal cleared.
	/// </summary>
	public override void ChangeTagger(Unit pFrom, Unit pTarget)
	{
		base.ChangeTagger(pFrom, pTarget);

		if(pFrom as HSComUnit != null)
			((HSComUnit)pFrom).m_eNextState = AIState.eNone;
	}
	
	
	/// <summary>
	/// Decides whether a picked-up buff is used at once by setting m_bItemReserv. Taggers use
	/// Scanner, Transparent and Camouflage. Non-taggers use Scanner, Transparent, and NetAttack
	/// aimed at a target.
	/// </summary>
	public override void EatItem (Buff pBuff)
	{
		base.EatItem(pBuff);

		// Cleared first so that any buff type not listed below is kept and not used.
		m_bItemReserv = false;
		if(IsTagger())
		{
			if(Buff.BuffType.Scanner == pBuff.GetType())
				m_bItemReserv = true;
			else if(Buff.BuffType.Transparent == pBuff.GetType())
				m_bItemReserv = true;
			else if(Buff.BuffType.Camouflage == pBuff.GetType())
				m_bItemReserv = true;
		}
		else
		{
			if(Buff.BuffType.Scanner == pBuff.GetType())
				m_bItemReserv = true;
			else if(Buff.BuffType.Transparent == pBuff.GetType())
				m_bItemReserv = true;
			else if(Buff.BuffType.NetAttack == pBuff.GetType())
			{
				// Takes the first tagger in the unit list.
				Unit pTarget = null;
				for(int i = 0 ; i < m_pGameScene.m_kUnitList.Count ; i++)
				{
					if(m_pGameScene.m_kUnitList[i].m_isTagger)
					{
						pTarget = m_pGameScene.m_kUnitList[i];
						break;
					}
				}
	
				if(pTarget != null)
				{				
					// If that tagger is a teammate, the closest enemy is aimed at instead; with no
					// enemy the method returns with nothing reserved.
					if(IsMyTeam(pTarget))
					{
						List<PathFinderNode> pPathList = null;
						Point kTPos;
						int iDistance;
						pTarget = FindCloserUnit(out pPathList, out kTPos, out iDistance);
						if(pTarget == null)
							return;
					}
						
					m_bItemReserv = true;
					// Aims from this unit toward the target. In 60% of cases each axis is scaled
					// by a random factor from 0.9 to 1.1 before normalizing, so throws are not
					// exact.
					m_kNetOldJoyStickVec = pTarget.m_kStartNetPos - m_kStartNetPos;
					if(Chemi.Random.Range(0, 100) < 60)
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
	/// Enabling always passes through, while disabling passes only when reversal is active. Each
	/// pass restarts the reverse timer with a random 0.5 to 1.0 seconds.
	/// </summary>
	public override void ControllerReverse (bool bEnable)
	{
		if(bEnable == true || m_isCtrlReverse == true)
		{
			base.ControllerReverse(bEnable);
			m_fControlReverse = Chemi.Random.Range(0.5f, 1.0f);
		}
	}

	
	/// <summary>
	/// After the base removal, any Camouflage buff still in the list re-checks m_isSecretHide. The
	/// flag is cleared when the unit is not in a bush. It is also cleared when there is no tagger
	/// or the tagger's bush group differs, and both team branches apply that same test.
	/// </summary>
	public override void RemoveCamouflage()
	{
		base.RemoveCamouflage ();
		for(int i = 0 ; i < m_kBuffList.Count ; i++)
		{
			Buff pBuff = m_kBuffList[i];
			if(pBuff.GetType() == Buff.BuffType.Camouflage)
			{
				Unit pTaggerUnit = null;
				for(int j = 0 ; j < m_pGameScene.m_kUnitList.Count ; j++)
				{
					if(m_pGameScene.m_kUnitList[j].m_isTagger)
					{
						pTaggerUnit = m_pGameScene.m_kUnitList[j];
						break;
					}
				}
				
				if(m_pBush == null)
				{
					m_isSecretHide = false;
				}
				else if(m_pGameScene.m_pMe.IsMyTeam(this) || m_iBushGroup == m_pGameScene.m_pMe.m_iBushGroup)
				{
					if(m_isSecretHide == true && (pTaggerUnit == null || pTaggerUnit.m_iBushGroup != m_iBushGroup))
						m_isSecretHide = false;
				}
				else
				{
					if(m_isSecretHide == true && (pTaggerUnit == null || pTaggerUnit.m_iBushGroup != m_iBushGroup))
						m_isSecretHide = false;
				}
			}
		}
	}


	/// <summary>
	/// Waypoint follower. On reaching the queue head it pops that tile and aims at the centre of
	/// the next one. When the queue empties it stops, starts the next reserved target, or, if it is
	/// chasing as tagger, heads straight at the closest enemy.
	/// </summary>
	private void MovingCheck()
	{
		int iX, iY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iX, out iY);

		if(m_kMovePoint.Count > 0)
		{
			if(  iX == m_kMovePoint[0].X && iY == m_kMovePoint[0].Y )
			{
				m_kMovePoint.RemoveAt(0);
				if(m_kMovePoint.Count > 0)
				{
					Vector3 kTPos = MapManager.GetInst().GetTileCenterPos(m_kMovePoint[0].X, m_kMovePoint[0].Y);
					Vector2 kDir = AABB.V2(kTPos - m_kStartNetPos);
					kDir.Normalize();
					m_kDir = kDir;
				}
				else
				{
					m_kDir = Vector2.zero;
					Vector3 kTPos = MapManager.GetInst().GetTileCenterPos(iX, iY);
					if(m_kTargetReservPoint.Count > 0)
					{
						MoveTo(m_kTargetReservPoint[0]);
						m_kTargetReservPoint.RemoveAt(0);
					}
					else
					{
						if(IsTagger() && m_eState == AIState.eChase)
						{
							List<PathFinderNode> pList = null;
							Point kTPos2;
							int iDistance;
							Unit pUnit = FindCloserUnit(out pList, out kTPos2, out iDistance);
							// With no enemy found, m_kDir stays zero.
							if(pUnit == null)
								return;

							Vector2 kDir = AABB.V2(pUnit.m_kStartNetPos - m_kStartNetPos);
							kDir.Normalize();
							m_kDir = kDir;
						}
					}
				}
			}
		}
		else
		{
			// With nothing queued the unit stops. The one exception is an eEatSP goal already on
			// the unit's tile: it aims at the tile centre so that it finishes stepping onto the
			// pickup.
			m_kDir = Vector2.zero;
			if(m_eNextState == AIState.eEatSP && m_kStatePos == new Point(iX, iY))
			{
				Vector3 kTPos = MapManager.GetInst().GetTileCenterPos(iX, iY);
				Vector2 kDir = AABB.V2(kTPos - m_kStartNetPos);
				kDir.Normalize();
				m_kDir = kDir;
			}
		}
	}

	/// <summary>
	/// Queued targets start only when the current waypoint queue runs empty (see MovingCheck).
	/// </summary>
	public void MoveToReserv(Point kTargetPos)
	{
		m_kTargetReservPoint.Add(kTargetPos);
	}

	/// <summary>
	/// Replaces the queue with a path from the current tile. A null path leaves the queue empty, so
	/// the unit stops.
	/// </summary>
	public void MoveTo(Point kTargetPos)
	{
		int iX, iY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iX, out iY);

		m_kMovePoint.Clear();
		List<PathFinderNode> pList = null;
		pList = MapManager.GetInst().FindPath(new Point(iX, iY), kTargetPos);

		if(pList != null)
		{
			foreach(PathFinderNode pFinderNode in pList)
			{
				Point kTPos = MapManager.GetInst().ConvertOrthToIsoCoord(pFinderNode.X, pFinderNode.Y);
				// Flips Y into iso space; a converted Y of 30 becomes 98. ConvertPathTileToIsoTile
				// uses the same rule.
				kTPos.Y = 128 - kTPos.Y;
				m_kMovePoint.Add( kTPos );
			}
		}
	}

	/// <summary>
	/// Path length in tiles from the object's tile to the unit. It returns int.MaxValue when the
	/// unit is null or no path exists, so callers' "within range" tests fail.
	/// </summary>
	private int DistanceObjFromUnit(GameObject pObj, Unit pTargetUnit)
	{
		if(pTargetUnit == null)
			return int.MaxValue;

		int iX, iY;
		MapManager.GetInst().GetIsoTilePos(pObj.transform.position, out iX, out iY);

		int iX2, iY2;
		MapManager.GetInst().GetIsoTilePos(pTargetUnit.m_kStartNetPos, out iX2, out iY2);

		List<PathFinderNode> pList = MapManager.GetInst().FindPath(new Point(iX, iY), new Point(iX2, iY2));

		if(pList != null)
			return pList.Count;

		return int.MaxValue;
	}

	private List<PathFinderNode> FindPath(Unit pTargetUnit)
	{
		int iX, iY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iX, out iY);
		
		int iX2, iY2;
		MapManager.GetInst().GetIsoTilePos(pTargetUnit.m_kStartNetPos, out iX2, out iY2);

		List<PathFinderNode> pList = MapManager.GetInst().FindPath(new Point(iX, iY), new Point(iX2, iY2));;

		return pList;
	}
	
	/// <summary>
	/// Returns the living enemy with the smallest weighted path length, together with that path,
	/// its tile and the weighted length. With no candidate it returns null, a null path, (-1,-1)
	/// and int.MaxValue.
	/// </summary>
	private Unit FindCloserUnit(out List<PathFinderNode> pPathList, out Point pTPos, out int iDistance)
	{
		List<PathFinderNode> pList = null;
		Unit pTargetUnit = null;

		int iX, iY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iX, out iY);
		
		iDistance = int.MaxValue;
		pPathList = null;
		pTPos = new Point(-1, -1);
		
		Unit pMaxHpUnit = null;
		float fMaxHp = 0;
		// Finds the enemy with the highest HP. The strict comparison keeps the first one on a tie
		// and never picks an enemy whose HP is 0 or below.
		for(int j = 0 ; j < m_pGameScene.m_kUnitList.Count ; j++)
		{
			Unit pUnit = m_pGameScene.m_kUnitList[j];

			if(!IsMyTeam(pUnit) && !pUnit.m_isGameOver && fMaxHp < pUnit.GetHp())
			{
				fMaxHp = pUnit.GetHp();
				pMaxHpUnit = pUnit;
			}
		}

		for(int i = 0 ; i < m_pGameScene.m_kUnitList.Count ; i++)
		{
			Unit pUnit = m_pGameScene.m_kUnitList[i];

			if(!IsMyTeam(pUnit) && !pUnit.m_isGameOver)
			{
				int iX2, iY2;
				MapManager.GetInst().GetIsoTilePos(pUnit.m_kStartNetPos, out iX2, out iY2);
				// Enemies whose position maps to tile (0,0) are skipped.
				if(iX2 == 0 && iY2 == 0)
					continue;

				pList = MapManager.GetInst().FindPath(new Point(iX, iY), new Point(iX2, iY2));
				
				if(pList != null)
				{
					int iDistance2 = pList.Count;

					// Adds 15 for a transparent target outside a bush when this unit has no
					// scanner. Otherwise it adds 15 when this unit is secretly hiding without a
					// scanner and the target is in a different bush group.
					if(pUnit.IsOnTransparent() && pUnit.m_pBush == null && !IsOnBuff(Buff.BuffType.Scanner))
						iDistance2 += 15;
					else if(m_isSecretHide == true && IsOnBuff(Buff.BuffType.Scanner) == false && pUnit.m_iBushGroup != m_iBushGroup)
						iDistance2 += 15;

					// Favours the strongest enemy. If it is 8 tiles away it scores 6, which beats
					// a weaker enemy 7 tiles away.
					if(pMaxHpUnit == pUnit)
						iDistance2 -= 2;
					
					// The strict less-than keeps the earlier unit when two scores are equal.
					if(iDistance2 < iDistance)
					{
						iDistance = iDistance2;
						pPathList = pList;
						pTargetUnit = pUnit;
						pTPos = new Point(iX2, iY2);
					}
				}
			}
		}
		return pTargetUnit;
	}

	private Point ConvertPathTileToIsoTile(PathFinderNode pPathPos)
	{
		Point kTPos = MapManager.GetInst().ConvertOrthToIsoCoord(pPathPos.X, pPathPos.Y);
		return new Point(kTPos.X, 128 - kTPos.Y);
	}

	/// <summary>
	/// A null path leaves the current queue untouched, unlike MoveTo, which clears it first.
	/// </summary>
	private void RegistPathPoint(List<PathFinderNode> pPathList)
	{
		if(pPathList != null)
		{
			m_kMovePoint.Clear();
			foreach(PathFinderNode pFinderNode in pPathList)
			{
				Point kTPos = MapManager.GetInst().ConvertOrthToIsoCoord(pFinderNode.X, pFinderNode.Y);
				kTPos.Y = 128 - kTPos.Y;
				m_kMovePoint.Add( kTPos );
			}
		}
	}
	
	private Point FindSp(out float fDistance, out GameObject pSpObj)
	{
		int iX, iY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iX, out iY);

		int j = 0, k = 0, l = 0;
		GameObject pTile = null;
		pSpObj = null;
		fDistance = float.MaxValue;
		Point kTPos = new Point(-1, -1);

		for(int i = 0 ; i < m_pTileMap.GetTilePrefabsListCount() ; i++)
		{
			m_pTileMap.GetTilePrefabsListItem(i, ref j, ref k, ref l, ref pTile);
			if(pTile.activeSelf && pTile.name.Contains("sp ") == true)
			{
				float fDis = Vector2.Distance(AABB.V2(m_kStartNetPos), AABB.V2(pTile.transform.position));
				if(fDis < fDistance)
				{
					fDistance = fDis;
					pSpObj = pTile;
					int iSX, iSY;
					MapManager.GetInst().GetIsoTilePos(pTile.transform.position, out iSX, out iSY);
					kTPos = new Point(iSX, iSY);
				}
			}
		}
		return kTPos;
	}
	
	/// <summary>
	/// Nearest tile with "bush" in its name by straight-line distance, active or not; (-1,-1) when
	/// there is none.
	/// </summary>
	private Point FindBush()
	{
		int iX, iY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iX, out iY);
		
		float fDistance = float.MaxValue;
		Point kTPos = new Point(-1, -1);
		int j = 0, k = 0, l = 0;
		GameObject pTile = null;
		for(int i = 0 ; i < m_pTileMap.GetTilePrefabsListCount() ; i++)
		{
			m_pTileMap.GetTilePrefabsListItem(i, ref j, ref k, ref l, ref pTile);

			if(pTile.name.Contains("bush") == true)
			{
				float fDis = Vector2.Distance(AABB.V2(m_kStartNetPos), AABB.V2(pTile.transform.position));
				if(fDis < fDistance)
				{
					fDistance = fDis;
					int iSX, iSY;
					MapManager.GetInst().GetIsoTilePos(pTile.transform.position, out iSX, out iSY);
					kTPos = new Point(iSX, iSY);
				}
			}
		}
		return kTPos;
	}
	
	/// <summary>
	/// Nearest enabled box of the requested type that is unowned or owned by this unit; (-1,-1),
	/// null and float.MaxValue when there is none.
	/// </summary>
	private Point FindItemBox(ItemBox_obj.ItemBoxType kBoxType, out float fDistance, out GameObject pBoxObj)
	{
		int iX, iY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iX, out iY);

		pBoxObj = null;
		fDistance = float.MaxValue;
		Point kTPos = new Point(-1, -1);

		int j = 0, k = 0, l = 0;
		GameObject pTile = null;

		for(int i = 0 ; i < MapManager.GetInst().m_pTileMap.GetTilePrefabsListCount() ; i++)
		{
			MapManager.GetInst().m_pTileMap.GetTilePrefabsListItem(i, ref j, ref k, ref l, ref pTile);
			if(pTile.name.Contains("Box") == true)
			{
				ItemBox_obj pItemBox_obj = pTile.GetComponent<ItemBox_obj>();
				if(pItemBox_obj != null && pItemBox_obj.m_eBoxType == kBoxType)
				{
					if(pItemBox_obj.IsEnable() &&
					   (pItemBox_obj.GetOwner() == null || pItemBox_obj.GetOwner() == this)
					)
					{
						float fDis = Vector2.Distance(AABB.V2(m_kStartNetPos), AABB.V2(pTile.transform.position));
						if(fDis < fDistance)
						{
							fDistance = fDis;
							pBoxObj = pTile;
							int iSX, iSY;
							MapManager.GetInst().GetIsoTilePos(pTile.transform.position, out iSX, out iSY);
							kTPos = new Point(iSX, iSY);
						}
					}
				}
			}
		}
		return kTPos;
	}
	
	/// <summary>
	/// Chooses m_eState and m_pLastPathList. A unit whose game is over chases the closest enemy. A
	/// tagger chases within m_iRunRange and otherwise roams. A non-tagger weighs fleeing, hiding
	/// and roaming by its path distance to the tagger.
	/// </summary>
	private void HideAndSickAIThink()
	{
		int iX, iY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iX, out iY);

		List<PathFinderNode> pList = null;
		Point kTPos = new Point(-1, -1);

		m_isNear = false;
		int iDistance;
		if(m_isGameOver)
		{
			FindCloserUnit(out pList, out kTPos, out iDistance);
			if(pList != null)
			{
				m_pLastPathList = MapManager.GetInst().FindPath(new Point(iX, iY), kTPos);
				m_eState = AIState.eChase;
				m_eNextState = AIState.eNone;
			}
		}
		else if(IsTagger() == true)
		{
			// The tagger's range is 5, 3 under SightDecreaseAll, and 2 while going for a curse
			// box.
			m_iLastTaggerDistance = 100000;
			m_iRunRange = 5;
			if(IsOnBuff(Buff.BuffType.SightDecreaseAll) == true)
				m_iRunRange = 3;

			if(m_eState == AIState.eEatCurse)
				m_iRunRange = 2;

			FindCloserUnit(out pList, out kTPos, out iDistance);

			// The compared distance is the weighted score from FindCloserUnit, so a hidden target
			// must be much closer before the tagger chases it.
			if(pList != null && iDistance <= m_iRunRange)
			{
				m_isNear = true;
				m_pLastPathList = MapManager.GetInst().FindPath(new Point(iX, iY), kTPos);
				m_eState = AIState.eChase;
				m_eNextState = AIState.eNone;
			}
			else
			{
				// While transparent, the tagger heads for the closest enemy even when it is beyond
				// range.
				if(IsOnTransparent() == true)
				{
					m_pLastPathList = MapManager.GetInst().FindPath(new Point(iX, iY), kTPos);
					m_eState = AIState.eChase;
				}
				else
				{
					float dwFirstTime = Time.realtimeSinceStartup;  
					ThinkInFreedom(out kTPos);
					float elapsedTime = Time.realtimeSinceStartup - dwFirstTime;  
				}

				// A (-1,-1) target means no target was found, so the unit drops its path and goes
				// idle.
				if(kTPos != new Point(-1, -1))
				{
					m_pLastPathList = MapManager.GetInst().FindPath(new Point(iX, iY), kTPos);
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
			// A non-tagger's range is 5, 2 under SightDecreaseAll, and 3 while going for a curse
			// box.
			m_iRunRange = 5;
			if(IsOnBuff(Buff.BuffType.SightDecreaseAll) == true)
				m_iRunRange = 2;
			if(m_eState == AIState.eEatCurse)
				m_iRunRange = 3;
		
			Unit pTargetUnit = null;

			for(int i = 0 ; i < m_pGameScene.m_kUnitList.Count ; i++)
			{
				if(m_pGameScene.m_kUnitList[i].m_isTagger)
				{
					pTargetUnit = m_pGameScene.m_kUnitList[i];
					break;
				}
			}

			// With no tagger, or a tagger on this unit's own team, there is nothing to flee from,
			// so the unit roams.
			if(pTargetUnit == null || IsMyTeam(pTargetUnit))
			{
				ThinkInFreedom(out kTPos);
				if(kTPos != new Point(-1, -1))
					m_pLastPathList = MapManager.GetInst().FindPath(new Point(iX, iY), kTPos);
				else
					m_pLastPathList = null;
			}
			else
			{
				pList = FindPath(pTargetUnit);
			
				// The tagger is within range: flee, unless the unit is hiding and one of the
				// checks below lets it stay hidden.
				if(pList != null && pList.Count <= m_iRunRange)
				{
					if(m_eState != AIState.eHide)
					{
						m_eState = AIState.eRunaway;
						m_isRunDone = false;
					}
					else
					{
						if(m_pBush != null)
						{
							// A hiding unit in a bush breaks cover in three cases: the tagger
							// shares its bush group, or the tagger is within 3 tiles and closer
							// than at the last think, or a 5% random chance hits.
							if(m_iBushGroup == pTargetUnit.m_iBushGroup || 
							   ((pList.Count <= 3 
							    && m_iLastTaggerDistance - pList.Count > 0) 
							   || Chemi.Random.Range(0, 100) < 5)
							  )
							{
								m_eState = AIState.eRunaway;
								m_isRunDone = false;
							}
						}
						
						// When out of a bush, a camouflaged unit flees only if the tagger is
						// within 2 tiles and closing, and an uncamouflaged one always flees.
						if(m_pBush == null && IsOnCamouflage() == true && pList.Count <= 2  && m_iLastTaggerDistance - pList.Count > 0)
						{
							m_eState = AIState.eRunaway;
							m_isRunDone = false;
						}
						else if(m_pBush == null && IsOnCamouflage() == false)
						{
							m_eState = AIState.eRunaway;
							m_isRunDone = false;
						}
					}

					m_isNear = true;
					m_eNextState = AIState.eNone;
				}
				else if(pList != null)
				{
					// Squared world distance, so 16 means 4 units and 36 means 6 units.
					float fDis = (AABB.V2(m_kStartNetPos) - AABB.V2(pTargetUnit.m_kStartNetPos)).sqrMagnitude;
					if(IsOnTransparent() && 16 < fDis)
					{
						// While transparent and more than 4 units away, the unit heads for the
						// nearest bush.
						kTPos = FindBush();
						if(kTPos != new Point(-1, -1))
						{
							m_eState = AIState.eHide;
							m_pLastPathList = MapManager.GetInst().FindPath(new Point(iX, iY), kTPos);
						}
					}
					else if(IsOnCamouflage() == true && 36 < fDis)
					{
						m_eState = AIState.eHide;
						// A path to the unit's own tile means hiding in place.
						m_pLastPathList = MapManager.GetInst().FindPath(new Point(iX, iY), new Point(iX, iY));
					}
					else if(m_kOwnItem != null && m_kOwnItem.GetType() == Buff.BuffType.Camouflage && 36 < fDis)
					{
						// Holding camouflage reserves its use and hides the unit in place.
						m_eState = AIState.eHide;
						m_bItemReserv = true;
						m_pLastPathList = MapManager.GetInst().FindPath(new Point(iX, iY), new Point(iX, iY));
					}
					else if(36 < fDis && Chemi.Random.Range(0, 100) < 3)
					{
						kTPos = FindBush();
						if(kTPos != new Point(-1, -1))
						{
							m_eState = AIState.eHide;
							m_pLastPathList = MapManager.GetInst().FindPath(new Point(iX, iY), kTPos);
						}
					}
					else
					{
						// The unit wanders only after it has already fled once or when the tagger
						// is at least 10 tiles away, and never while hiding. Otherwise it holds
						// position, and if it is exposed it flees again.
						if((m_isRunDone || 10 <= pList.Count) && m_eState != AIState.eHide)
						{
							float dwFirstTime = Time.realtimeSinceStartup;  
							m_isRunDone = true;

							ThinkInFreedom(out kTPos);
							float elapsedTime = Time.realtimeSinceStartup - dwFirstTime;  

							if(kTPos != new Point(-1, -1))
								m_pLastPathList = MapManager.GetInst().FindPath(new Point(iX, iY), kTPos);
							else
								m_pLastPathList = null;
						}
						else
						{
							m_pLastPathList = null;
							if(m_pBush == null && IsOnCamouflage() == false)
								m_eState = AIState.eRunaway;
						}
						
					}
					
					// Stored for the "closing in" test at the next think.
					m_iLastTaggerDistance = pList.Count;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Turns m_eState into a waypoint queue. Every state except eRunaway simply copies the think's
	/// path; eRunaway samples escape tiles itself.
	/// </summary>
	private void HideAndSickAIAct()
	{		
		int iX, iY;
		MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iX, out iY);

		// Reset on every think, so the unit runs only on ticks that ask for it.
		m_bRun = false;
		if(m_eState == AIState.eChase)
		{
			if(m_isNear)
			{
				m_bItemReserv = true;
				m_bRun = true;
			}
		
			RegistPathPoint(m_pLastPathList);
		}
		else if(m_eState == AIState.eRunaway)
		{
			float dwFirstTime = Time.realtimeSinceStartup;  

			if(m_isNear)
			{
				if(m_kOwnItem != null && m_kOwnItem.GetType() != Buff.BuffType.Camouflage)
					m_bItemReserv = true;
				m_bRun = true;
			}
		
			
			int iRandomRange = 3;
			// Number of escape tiles sampled: 20 at difficulty 3.
			int iLoop = 5 + 5*(m_iDifficultLevel);
			int iX2 = 0, iY2 = 0;
			List<PathFinderNode> pList = null;
			
			Unit pTargetUnit = null;
			for(int i = 0 ; i < m_pGameScene.m_kUnitList.Count ; i++)
			{
				if(m_pGameScene.m_kUnitList[i].m_isTagger)
				{
					pTargetUnit = m_pGameScene.m_kUnitList[i];
					break;
				}
			}
			
			if(pTargetUnit == null)
			{
				Point kTPos = new Point(-1, -1);
				int iDistance;
				pTargetUnit = FindCloserUnit(out pList, out kTPos, out iDistance);
				if(pTargetUnit == null)
					return;
			}
			
			// A stunned or idle tagger, where m_kCurArrow is zero, widens the box to 8 and uses
			// 5+2×difficulty samples. A transparent tagger cuts the count to 3 and a camouflaged
			// one to 5.
			if(pTargetUnit.IsStun() || pTargetUnit.m_kCurArrow == Vector3.zero)
			{
				iRandomRange = 8;
				iLoop = 5 + 2*(m_iDifficultLevel);
			}
			else if(pTargetUnit.IsOnTransparent())
				iLoop = 3;
			else if(pTargetUnit.IsOnCamouflage())
				iLoop = 5;

			int iOriginX, iOriginY;
			int iTagX, iTagY;
			Vector3 direction = m_kStartNetPos - pTargetUnit.m_kStartNetPos;
			direction.Normalize();
			Vector2 vDir = AABB.V2(direction);
			MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iOriginX, out iOriginY);
			MapManager.GetInst().GetIsoTilePos(pTargetUnit.m_kStartNetPos, out iTagX, out iTagY);
			
			List<float> kDisList = new List<float>();
			Dictionary<float, Point> kPointMap = new Dictionary<float, Point>();
			for(int i = 0 ; i < iLoop ; i++)
			{
				// The box spans ±iRandomRange in X and twice that in Y around the unit.
				Point kPos = FindRandomPlace(new Point(iOriginX-iRandomRange, iOriginY-iRandomRange*2), 
				                             new Point(iOriginX+iRandomRange, iOriginY+iRandomRange*2));
				
				if(kPointMap.ContainsValue(kPos) == true)
					continue;
				
				Vector3 vPos = MapManager.GetInst().GetTileCenterPos(kPos.X, kPos.Y);
				float fDis = Vector2.Distance(AABB.V2(pTargetUnit.m_kStartNetPos), AABB.V2(vPos));
				// A candidate scores 10 times its straight-line distance from the tagger; a tile 7
				// units away scores 70.
				float fWeight = fDis*10;

				pList = MapManager.GetInst().FindPath(new Point(iX, iY), kPos);

				// A candidate counts only if its path avoids the tagger's tile or the tagger is
				// stunned. Paths shorter than 2 nodes count only when the tagger is stunned.
				bool isHit = pTargetUnit.IsStun();
				if(pList != null && 2 <= pList.Count)
				{
					if(IsContainsPoint(pList, new Point(iTagX, iTagY)) == false)
						isHit = true;

					Point kPathPoint = ConvertPathTileToIsoTile(pList[1]);
					Vector2 dir = (MapManager.GetInst().GetTileCenterPos(kPathPoint.X, kPathPoint.Y) - AABB.V2(m_kStartNetPos)).normalized;

					// Both axes sit 45 degrees either side of the away-from-tagger direction.
					// Being under 90 degrees from either means the first step lies within 135
					// degrees of straight away, so 20 is added unless that step points within 45
					// degrees of the tagger.
					Vector2 v1 = (Vector2)(Quaternion.AngleAxis(45.0f,  Vector3.forward) * vDir);
					Vector2 v2 = (Vector2)(Quaternion.AngleAxis(-45.0f, Vector3.forward) * vDir);

					float angle1 = Mathf.Acos(Vector2.Dot(dir, v1));
					float angle2 = Mathf.Acos(Vector2.Dot(dir, v2));
					if(angle1 < Mathf.PI/2.0f || angle2 < Mathf.PI/2.0f)
						fWeight+=20;
				}

				// Weights are map keys, so a candidate whose score equals an earlier one is
				// dropped.
				if(!kDisList.Contains(fWeight))
				{
					if(isHit == true)
					{
						kDisList.Add(fWeight);
						kPointMap.Add(fWeight, kPos);
					}
				}
			}
			
			// After sorting in descending order the highest score wins; a 70 plus the 20 bonus,
			// 90, beats a plain 85.
			kDisList.Sort();
			kDisList.Reverse();
			
			if(0 < kDisList.Count)
			{
				iX2 = kPointMap[kDisList[0]].X;
				iY2 = kPointMap[kDisList[0]].Y;

				RegistPathPoint(MapManager.GetInst().FindPath(new Point(iX, iY), new Point(iX2, iY2)));
			}
			float elapsedTime = Time.realtimeSinceStartup - dwFirstTime;  
		}
		else if(m_eState == AIState.eEatCurse)
		{
			RegistPathPoint(m_pLastPathList);
		}
		else if(m_eState ==AIState.eEatItem)
		{
			RegistPathPoint(m_pLastPathList);
		}
		else if(m_eState == AIState.eEatSP)
		{
			RegistPathPoint(m_pLastPathList);
		}
		else if(m_eState == AIState.eHide)
		{
			RegistPathPoint(m_pLastPathList);
		}
		else if(m_eState == AIState.eAvoid)
		{
			RegistPathPoint(m_pLastPathList);
		}
	}

	private bool IsContainsPoint(List<PathFinderNode> pList, Point pPos)
	{
		foreach(PathFinderNode pFinderNode in pList)
		{
			if(ConvertPathTileToIsoTile(pFinderNode) == pPos)
				return true;
		}
		
		return false;
	}

	/// <summary>
	/// Tries up to 1000 random tiles in the box and returns the first walkable one, or (0,0) if
	/// none is found.
	/// </summary>
	private Point FindRandomPlace(Point kMinTilePos, Point kMaxTilePos)
	{
		for(int i = 0 ; i < 1000 ; i++)
		{
			int iX = Chemi.Random.Range(kMinTilePos.X, kMaxTilePos.X);
			int iY = Chemi.Random.Range(kMinTilePos.Y, kMaxTilePos.Y);

			if(MapManager.GetInst().IsWay(iX, iY))
				return new Point(iX, iY);
		}
		return new Point(0, 0);
	}

	/// <summary>
	/// Picks the lasting goal by weighted roulette. Nearby pickups are ranked by straight-line
	/// distance, and the nearest gets 50, then 25, 13 and 6. Each weight is adjusted by role and
	/// danger, and the result sets kTPos, m_kStatePos and m_pTargetObj.
	/// </summary>
	private void ThinkInFreedom(out Point kTPos)
	{
		Dictionary<AIState, int> kWeightDic = new Dictionary<AIState, int>();
		int[] iWeight = new int[]{50, 25, 13, 6};
		kTPos = new Point(-1, -1);
		Unit pTaggerUnit = null;
		for(int i = 0 ; i < m_pGameScene.m_kUnitList.Count ; i++)
		{
			if(m_pGameScene.m_kUnitList[i].m_isTagger)
			{
				pTaggerUnit = m_pGameScene.m_kUnitList[i];
				break;
			}
		}

		// A tagger on this unit's own team is ignored as a threat.
		if(pTaggerUnit != null && pTaggerUnit != this && pTaggerUnit.IsMyTeam(this))
		{
			pTaggerUnit = null;
		}
		GameObject pItemBoxObj, pCurseObj, pSpObj, pAddItemBoxObj;
		
		if(m_eNextState == AIState.eNone)
		{
			List<float> iDisList = new List<float>();
			
			float fActive;
			Point kActive = FindItemBox(ItemBox_obj.ItemBoxType.Active, out fActive, out pItemBoxObj);
			// Item boxes are considered only while the unit holds no item and has at least half
			// its HP.
			if(kActive != new Point(-1, -1) && m_kOwnItem == null && m_fHp >= m_fHpMax/2)
				iDisList.Add(fActive);

			float fAdd;
			Point kAdd = FindItemBox(ItemBox_obj.ItemBoxType.Christmas, out fAdd, out pAddItemBoxObj);
			if(kAdd != new Point(-1, -1) && m_kOwnItem == null && m_fHp >= m_fHpMax/2)
				iDisList.Add(fAdd);
			
			float fCurse;
			Point kCurse = FindItemBox(ItemBox_obj.ItemBoxType.Curse, out fCurse, out pCurseObj);
			if(kCurse != new Point(-1, -1))
				iDisList.Add(fCurse);
			
			float fSp;
			Point kSp = FindSp(out fSp, out pSpObj);
			// SP is considered only below half SP.
			if(kSp != new Point(-1, -1) && m_fSp < m_fSpMax/2)
				iDisList.Add(fSp);

			iDisList.Sort();
			
			if(iDisList.IndexOf(fActive) != -1)
			{
				int iWeight2 = iWeight[iDisList.IndexOf(fActive)];
				
				if(IsTagger() == true)
				{
					// Taggers lose 22, so only the nearest box (50 to 28) or the second (25 to 3)
					// stays positive.
					iWeight2 -= 22;
				}
				else
				{
					// A box within twice the run range of the tagger, by path, costs 30. A stunned
					// tagger while this unit is free adds 50.
					if(DistanceObjFromUnit(pItemBoxObj, pTaggerUnit) <= m_iRunRange*2)
						iWeight2 -= 30;

					if(pTaggerUnit != null && pTaggerUnit.IsStun() == true && IsStun() == false)
						iWeight2 += 50;

					iWeight2 = Mathf.Max(0, iWeight2);
				}

				if(0 < iWeight2)
					kWeightDic.Add(AIState.eEatItem, iWeight2);
			}
			
			if(iDisList.IndexOf(fCurse) != -1)
			{
				int iWeight2 = iWeight[iDisList.IndexOf(fCurse)];
				
				if(IsTagger() == true)
				{
					// At difficulty 3 a tagger adds 70 to curse boxes; a free non-tagger adds 100
					// when the tagger is stunned.
					if(m_iDifficultLevel == 3)
						iWeight2 += 70;
				}
				else
				{
					if(pTaggerUnit != null && pTaggerUnit.IsStun() == true && IsStun() == false)
					{
						if(m_iDifficultLevel == 3)
							iWeight2 += 100;
					}
					else if(DistanceObjFromUnit(pCurseObj, pTaggerUnit) <= m_iRunRange*2)
						iWeight2 -= 30;
					
					iWeight2 = Mathf.Max(0, iWeight2);
				}

				if(0 < iWeight2)
					kWeightDic.Add(AIState.eEatCurse, iWeight2);
			}
			
			if(iDisList.IndexOf(fSp) != -1)
			{
				int iWeight2 = iWeight[iDisList.IndexOf(fSp)];
				
				if(IsTagger() == true)
				{
					// Subtracting 100 from at most 50 means a tagger never goes for SP.
					iWeight2 -= 100;
				}
				else
				{
					if(!IsTagger() && DistanceObjFromUnit(pSpObj, pTaggerUnit) <= m_iRunRange*2)
						iWeight2 -= 50;

					iWeight2 = Mathf.Max(0, iWeight2);
				}

				if(0 < iWeight2)
					kWeightDic.Add(AIState.eEatSP, iWeight[iDisList.IndexOf(fSp)]);
			}

			if(IsTagger() == true)
			{
				// The tagger's weight to simply chase is 50 at difficulty 3, 25 at 2, 13 at 1 and
				// 6 at 0 or below.
				int iIndex = 3 - m_iDifficultLevel;
				if(iIndex < 0)
					iIndex = 0;
				else if(iIndex >= iWeight.Length)
					iIndex = iWeight.Length-1;
				
				kWeightDic.Add(AIState.eNone, iWeight[iIndex]);
			}
			int iSum = 0;
			foreach(var item in kWeightDic)
			{
				iSum += item.Value;
			}
			
			// The roulette subtracts each weight until the draw reaches zero. With weights 28, 95
			// and 50 and a draw of 40, 40-28 leaves 12, then 12-95 falls below zero, so eEatCurse
			// is picked. An empty table leaves eNone.
			int iRandom = Chemi.Random.Range(1, iSum);
			
			AIState eState = AIState.eNone;
			foreach(var item in kWeightDic)
			{
				eState = item.Key;
				iRandom -= item.Value;
				
				if(iRandom <= 0)
					break;
			}
			if(eState == AIState.eEatItem)
			{
				kTPos = kActive;
				m_kStatePos = kTPos;
				m_pTargetObj = pItemBoxObj;
			}
			else if(eState == AIState.eEatCurse)
			{
				kTPos = kCurse;
				m_kStatePos = kTPos;
				m_pTargetObj = pCurseObj;
			}
			else if(eState == AIState.eEatSP)
			{
				kTPos = kSp;
				m_kStatePos = kTPos;
				m_pTargetObj = pSpObj;
			}
			else if(eState == AIState.eNone)
			{
				if(IsTagger() == true)
				{
					int iTaggerDistance;
					List<PathFinderNode> pList = null;
					pTaggerUnit = FindCloserUnit(out pList, out kTPos, out iTaggerDistance);

					eState = AIState.eChase;
				}
				else
				{
					Point kRandom;
					// A non-tagger samples 3+difficulty tiles within ±10 X and ±20 Y. It takes the
					// one whose path from the tagger is longest, which becomes an eAvoid goal.
					// Without a tagger it takes one sample.
					int iLoop = 3 + m_iDifficultLevel;

					if(pTaggerUnit == null)
						iLoop = 1;

					List<int> kDisList = new List<int>();
					Dictionary<int, Point> kPointMap = new Dictionary<int, Point>();
					int iOriginX, iOriginY;
					MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iOriginX, out iOriginY);
					for(int i = 0 ; i < iLoop ; i++)
					{
						int iRandomRange = 10;
						kRandom = FindRandomPlace(new Point(iOriginX-iRandomRange, iOriginY-iRandomRange*2), new Point(iOriginX+iRandomRange, iOriginY+iRandomRange*2));

						if(kPointMap.ContainsValue(kRandom) == true)
							continue;

						int iX2, iY2;
						if(pTaggerUnit != null)
							MapManager.GetInst().GetIsoTilePos(pTaggerUnit.m_kStartNetPos, out iX2, out iY2);
						else
						{
							iX2 = kRandom.X;
							iY2 = kRandom.Y;
						}

						List<PathFinderNode> pList = MapManager.GetInst().FindPath(new Point(iX2, iY2), kRandom);
						if(pList != null)
						{
							int iDistance = pList.Count;
							kDisList.Add(iDistance);
							// For equal path lengths the first sampled tile is kept.
							if(!kPointMap.ContainsKey(iDistance))
								kPointMap.Add(iDistance, kRandom);
						}
					}
					kDisList.Sort();
					kDisList.Reverse();
					if(0 < kDisList.Count)
					{
						kTPos = kPointMap[kDisList[0]];
						m_kStatePos = kTPos;

						eState = AIState.eAvoid;
					}
				}
			}
			m_eNextState = eState;
		}
		else
		{
			// Checks the lasting goal. A box that is disabled or taken by another unit, an SP tile
			// that is gone, or an avoid tile already reached clears it. A cleared goal makes the
			// one-level recursive call below pick a new one.
			int iX, iY;
			MapManager.GetInst().GetIsoTilePos(m_kStartNetPos, out iX, out iY);
			if(m_eNextState == AIState.eEatItem || m_eNextState == AIState.eEatCurse)
			{
				if(m_pTargetObj.GetComponent<ItemBox_obj>().IsEnable() == false || 
					(m_pTargetObj.GetComponent<ItemBox_obj>().GetOwner() != null && m_pTargetObj.GetComponent<ItemBox_obj>().GetOwner() != this)
				)
				{
					m_eNextState = AIState.eNone;
				}
				else
				{
					kTPos = m_kStatePos;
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
					kTPos = m_kStatePos;
				}
			}
			else if(m_eNextState == AIState.eAvoid)
			{
				kTPos = m_kStatePos;
				if(new Point(iX, iY) == m_kStatePos)
				{
					m_eNextState = AIState.eNone;
				}
			}
			
			if(m_eNextState == AIState.eNone)
				ThinkInFreedom(out kTPos);
		}
		
		// Chase is one-shot: it is cleared so that the next think plans again instead of reusing
		// it.
		m_eState = m_eNextState;

		if(m_eNextState == AIState.eChase)
			m_eNextState = AIState.eNone;
	}
}
