using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the game units (AUnit, HSUnit, HTUnit and their computer players): movement on the
/// tile map, HP and SP, tagging, held items and buffs. The subclasses add the mode's rules.
/// Movement runs in fixed 0.1 s steps (TimeStamp and RecvNetPos); FixedUpdate only draws the unit
/// between m_kStartPos and m_kTargetPos.
/// </summary>
public abstract class Unit : MonoBehaviour
{
	public game_sceneMaker m_pGameScene;
	public User m_pUser;
	public CNJoystick m_pJoyStick;
	public tk2dTileMap m_pTileMap;
	public UIProgressBar m_pStatusHPBar;
	public UILabel m_pStatusNameLabel;
	public int m_iTeam;

	public MapManager m_pMapMgr;
	public Transform m_kTf;
	public SmoothMoves.BoneAnimation m_pAni;
	public GameObject m_pNetDirObj;
	public Transform m_pTaggerIconTf;
	public Bush_obj m_pBush;
	public ItemBox_obj m_pMyItemBox;

	public string m_strAniSideName = "run";
	public string m_strAniSideIdleName = "idle";
	public string m_strAniTagRunName = "tag_run";
	public string m_strAniTagIdleName = "tag_idle";
	public string m_strAniStunName = "stun";
	public string m_strAniTagStunName = "tag_stun";
	public string m_strAniChangeName = "change";
	public string m_strAniTagChangeName = "tag_change";
	public string m_strAniWinName = "win";
	public string m_strAniLoseName = "lose";

	// Movement: the unit is drawn from m_kStartPos to m_kTargetPos while m_fMovingStep runs 0 to 1
	// over m_fDeldu seconds. m_kStartNetPos is the simulated position that all hit tests use.
	public Vector3 m_kStartPos;
	public Vector3 m_kTargetPos;
	public float m_fMovingStep;
	public float m_fDeldu;
	public float m_fOldDeldu;
	public float m_fNetDeldu;
	public bool m_bCrashWall;
	public bool m_bLockMoving;
	public Vector3 m_kStartNetPos;
	public Vector3 m_kStartSinglePos;
	public Vector3 m_kJoyStickVec;
	public Vector3 m_kOldJoyStickVec;
	public Vector3 m_kNetJoyStickVec;
	public Vector3 m_kNetLastJoyStickVec;
	public Vector3 m_kNetOldJoyStickVec;
	public Vector3 m_kNetOldLastJoyStickVec;
	public Vector3 m_kCurArrow;

	public uint m_iPacketIndex;
	public bool m_bItemUsePress;
	public int m_iUseEmoticon;

	// Decreases are stored negative (the subclasses set them), so they can be offset directly.
	public float m_fHp;
	public float m_fHpMax = 100f;
	public float m_fSp;
	public float m_fSpMax = 100f;
	public float m_fSpIncrease;
	public float m_fSpDecrease;
	public float m_fHpIncrease = 20f;
	public float m_fHpDecrease;
	public float m_fBaseSpeed = 2.5f;
	public float m_fNormalSkillBonus;
	public float m_fTaggerSpeedBonus;
	public int m_iKillCount;

	public bool m_isTagger;
	public bool m_isDie;
	public bool m_isWin;
	public bool m_isGameOver;
	public bool m_isNetOutUser;
	public bool m_isOut;
	public bool m_isOnChangeNotMe;
	public bool m_isChangeAni;
	public bool m_isCtrlReverse;
	public bool m_isEatCurseBox;
	public bool m_isBushOn;
	// 0: the first tagger (FirstStun), 1: tagged by another unit (AfterStun).
	public int m_iTagType;
	// 0: not in a bush.
	public int m_iBushGroup;
	// The unit's own alpha (transparent or camouflaged); a bush sets 0.5 on top of it.
	public float m_fAlpha = 1f;
	public float m_fBushTimer;

	public Buff m_kOwnItem;
	public List<Buff> m_kBuffList = new List<Buff>();

	private bool m_isRun;
	private bool m_isLockItemUse;
	private bool m_isWarpKey = true;
	private float m_fAcquireSp;
	private float m_fSecondTimer;
	private Unit m_pTaggedBy;
	private GameObject m_pEmoticonObj;

	public virtual void Start()
	{
		m_kTf = transform;
		m_pAni = GetComponent<SmoothMoves.BoneAnimation>();
		m_pMapMgr = MapManager.GetInst();
		m_fHp = m_fHpMax;

		if (this == m_pGameScene.m_pMe)
		{
			m_pJoyStick.JoystickMovedEvent += MovedJoystick;
			m_pJoyStick.FingerLiftedEvent += LiftedJoystick;
			m_pGameScene.UpdateHpBar();
			m_pGameScene.UpdateSpBar();
		}
		UpdateStatusHpBar();

		m_pGameScene.UnitReadyed();
	}

	public virtual void FixedUpdate()
	{
		if (m_fDeldu > 0)
			m_fMovingStep += Time.deltaTime / m_fDeldu;
		else
			m_fMovingStep = 1f;

		AnimationUpdate(m_bLockMoving ? Vector3.zero : m_kCurArrow);
	}

	/// <summary>
	/// The joystick's direction of the local player.
	/// </summary>
	public virtual void MovedJoystick(Vector3 relativeVec)
	{
		m_kJoyStickVec = new Vector3(relativeVec.x, relativeVec.y, 0);
	}

	private void LiftedJoystick()
	{
		m_kJoyStickVec = Vector3.zero;
	}

	/// <summary>
	/// A hook for key input; the joystick events fill m_kJoyStickVec.
	/// </summary>
	public virtual void _TempKeyController()
	{
	}

	/// <summary>
	/// The simulation step (0.1 s): the local player predicts its move from the joystick (a locked
	/// unit doesn't move but still aims), once a second SecondUpdate runs, moving breaks
	/// camouflage, and HP at 0 ends the unit.
	/// </summary>
	public void TimeStamp(float fDeldu)
	{
		if (this == m_pGameScene.m_pMe)
		{
			_TempKeyController();
			Vector3 kDir = m_kJoyStickVec;
			if (m_isCtrlReverse)
				kDir = -kDir;
			RecvSingleData(m_kTargetPos, kDir, kDir != Vector3.zero ? kDir.normalized : m_kOldJoyStickVec, (int)(fDeldu * 1000));
		}

		if (IsOnCamouflage() && m_kCurArrow != Vector3.zero)
			RemoveCamouflage();

		if (m_isBushOn)
			m_fBushTimer += fDeldu;

		m_fSecondTimer += fDeldu;
		if (m_fSecondTimer >= 0.999f)
		{
			m_fSecondTimer -= 1f;
			SecondUpdate();
		}

		CheckHP();
	}

	public virtual void RecvSingleData(Vector3 pos, Vector3 dir, Vector3 lastDir, int ddt)
	{
	}

	/// <summary>
	/// Once a simulated second: a living unit that is not the tagger gains m_fSpIncrease SP.
	/// </summary>
	public virtual void SecondUpdate()
	{
		if (!m_isTagger && !m_isDie && !m_isGameOver)
			OffsetSp(m_fSpIncrease);
	}

	public virtual float GetSpeed()
	{
		float fSpeed = m_fBaseSpeed;
		if (m_isRun)
			fSpeed += m_fNormalSkillBonus;
		return fSpeed;
	}

	/// <summary>
	/// Faces the move direction: the sprites look left, so moving right mirrors the unit.
	/// </summary>
	public virtual void AnimationUpdate(Vector3 dir)
	{
		Vector3 kScale = m_kTf.localScale;
		if (dir.x > 0)
			m_kTf.localScale = new Vector3(-Mathf.Abs(kScale.x), kScale.y, kScale.z);
		else if (dir.x < 0)
			m_kTf.localScale = new Vector3(Mathf.Abs(kScale.x), kScale.y, kScale.z);

		if (m_pTaggerIconTf != null)
			m_pTaggerIconTf.localScale = m_kTf.localScale;
	}

	/// <summary>
	/// Moves from m_kStartPos along dir for dt seconds in sub-steps of step seconds. A sub-step
	/// into a wall or a hole slides along x or y when it can, else the move stops there
	/// (m_bCrashWall is set when crash is true).
	/// </summary>
	public Vector3 CollisionCheck(Vector3 dir, float speed, float dt, float step, bool crash)
	{
		Vector3 kPos = m_kStartPos;
		dir.z = 0;
		if (m_bLockMoving || dir == Vector3.zero || dt <= 0)
			return kPos;

		int iCount = Mathf.Max(1, Mathf.CeilToInt(dt / step - 0.001f));
		Vector3 kMove = dir.normalized * speed * dt / iCount;
		for (int i = 0; i < iCount; i++)
		{
			Vector3 kNext = kPos + kMove;
			if (!IsWayPos(kNext))
			{
				if (crash)
					m_bCrashWall = true;

				Vector3 kX = kPos + new Vector3(kMove.x, 0, 0);
				Vector3 kY = kPos + new Vector3(0, kMove.y, 0);
				if (kMove.x != 0 && IsWayPos(kX))
					kNext = kX;
				else if (kMove.y != 0 && IsWayPos(kY))
					kNext = kY;
				else
					break;
			}
			kPos = kNext;
		}
		return kPos;
	}

	private bool IsWayPos(Vector3 kPos)
	{
		int x, y;
		m_pMapMgr.GetIsoTilePos(kPos, out x, out y);
		return m_pMapMgr.IsWay(x, y);
	}

	/// <summary>
	/// A target tile holding an object with m_isTileCollision can't be entered.
	/// </summary>
	public Vector3 ObjCollisionWallCheck(Vector3 kTargetPos)
	{
		int iTx, iTy;
		m_pMapMgr.GetIsoTilePos(kTargetPos, out iTx, out iTy);

		int x = 0, y = 0, layer = 0;
		GameObject pObj = null;
		for (int i = 0; i < m_pTileMap.GetTilePrefabsListCount(); i++)
		{
			m_pTileMap.GetTilePrefabsListItem(i, ref x, ref y, ref layer, ref pObj);
			if (layer != MapManager.m_iObjLayerNum || x != iTx || y != iTy || !pObj.activeSelf)
				continue;

			ObjBase pBase = ObjManager.GetInst().GetObjCache(pObj).m_pBaseScript;
			if (pBase != null && pBase.m_isTileCollision)
				return m_kStartPos;
		}
		return kTargetPos;
	}

	/// <summary>
	/// The object-layer objects on the target's tile (or whose collider holds the target, for
	/// m_isUnitColliderCheck) get CollisionEvent, the others NotCollisionEvent. Units out of the
	/// game touch nothing. Standing on no warp gives the warp key back.
	/// </summary>
	public Vector3 ObjCollisionCheck(Vector3 kTargetPos)
	{
		if (m_isGameOver)
			return kTargetPos;

		int iTx, iTy;
		m_pMapMgr.GetIsoTilePos(kTargetPos, out iTx, out iTy);

		bool bOnWarp = false;
		int x = 0, y = 0, layer = 0;
		GameObject pObj = null;
		for (int i = 0; i < m_pTileMap.GetTilePrefabsListCount(); i++)
		{
			m_pTileMap.GetTilePrefabsListItem(i, ref x, ref y, ref layer, ref pObj);
			if (layer != MapManager.m_iObjLayerNum || pObj == null)
				continue;

			ObjManager.ObjCache kCache = ObjManager.GetInst().GetObjCache(pObj);
			ObjBase pBase = kCache.m_pBaseScript;
			if (pBase == null)
				continue;

			bool bHit;
			if (pBase.m_isUnitColliderCheck)
				bHit = kCache.m_pCollider != null && kCache.m_pCollider.OverlapPoint(kTargetPos);
			else
				bHit = x == iTx && y == iTy;

			if (bHit)
			{
				bOnWarp |= pBase.GetObjType() == ObjBase.ObjType.Warp;
				kTargetPos = pBase.CollisionEvent(i, x, y, this, kTargetPos);
			}
			else
			{
				pBase.NotCollisionEvent(this);
			}
		}

		if (!bOnWarp)
			m_isWarpKey = true;

		return kTargetPos;
	}

	/// <summary>
	/// A warp takes the unit's key; the key comes back once the unit stands on no warp, so the
	/// unit doesn't warp straight back from the warp it arrives on.
	/// </summary>
	public bool RemoveKey()
	{
		if (!m_isWarpKey)
			return false;

		m_isWarpKey = false;
		return true;
	}

	public void SetPosition(Vector3 kPos)
	{
		transform.localPosition = kPos;
		m_kStartPos = kPos;
		m_kTargetPos = kPos;
		m_kStartNetPos = kPos;
		m_kStartSinglePos = kPos;
		m_fMovingStep = 1f;
		m_fDeldu = 0f;
	}

	public void SetMovingLock(bool bLock)
	{
		m_bLockMoving = bLock;
	}

	public void SetLockItemUse(bool bLock)
	{
		m_isLockItemUse = bLock;
	}

	// ---- HP / SP ----

	public void OffsetHp(float fValue)
	{
		m_fHp = Mathf.Clamp(m_fHp + fValue, 0f, m_fHpMax);
		UpdateStatusHpBar();
		if (this == m_pGameScene.m_pMe)
			m_pGameScene.UpdateHpBar();
	}

	public virtual void OffsetSp(float fValue)
	{
		float fOld = m_fSp;
		m_fSp = Mathf.Clamp(m_fSp + fValue, 0f, m_fSpMax);
		if (m_fSp > fOld)
			m_fAcquireSp += m_fSp - fOld;
		if (this == m_pGameScene.m_pMe)
			m_pGameScene.UpdateSpBar();
	}

	public void HpMaxFill()
	{
		OffsetHp(m_fHpMax - m_fHp);
	}

	public void SpMaxFill()
	{
		OffsetSp(m_fSpMax - m_fSp);
	}

	public float GetHp() { return m_fHp; }
	public float GetHpMax() { return m_fHpMax; }
	public float GetSp() { return m_fSp; }
	public float GetMaxSp() { return m_fSpMax; }
	public int GetAcquireSp() { return (int)m_fAcquireSp; }
	public float GetNetDeldu() { return m_fNetDeldu; }
	// What an HP / SP pickup gives.
	public float GetIncreaseHp() { return m_fHpIncrease; }
	public float GetIncreaseSP() { return m_fSpMax * 0.2f; }

	public virtual void UpdateStatusHpBar()
	{
		m_pStatusHPBar.value = m_fHp / m_fHpMax;
	}

	/// <summary>
	/// HP at 0 ends the unit (Die), except the tutorial player, whom the tutorial revives.
	/// </summary>
	public virtual void CheckHP()
	{
		if (Tutorial.GetInst().IsEnable() && Tutorial.GetInst().OnCheckHp(this))
			return;

		if (m_fHp <= 0 && !m_isDie)
			Die();
	}

	/// <summary>
	/// Hide-and-seek death: the unit is out of the game. A tagger that dies credits a kill to the
	/// unit that passed it the tag by touch.
	/// </summary>
	public virtual void Die()
	{
		if (m_isDie)
			return;

		m_isDie = true;
		m_bLockMoving = true;
		m_isGameOver = true;
		m_pStatusNameLabel.color = Color.gray;

		if (m_pMyItemBox != null)
			m_pMyItemBox.CloseBox();
		if (IsOnCamouflage())
			RemoveCamouflage();
		if (IsOnTransparent())
			RemoveTransparent();
		if (m_isTagger && m_pTaggedBy != null)
			m_pTaggedBy.m_iKillCount++;

		SetOwnItem(null);
		StartCoroutine(HideCharacter());
		m_pGameScene.GameOver(this);
	}

	public void Win()
	{
		m_isWin = true;
		m_bLockMoving = true;
		if (m_isTagger)
		{
			m_isTagger = false;
			UpdateTaggerIconState();
			m_isChangeAni = true;
			StartCoroutine(ChangeAniEnd(0.5f));
		}
	}

	public IEnumerator HideCharacter()
	{
		yield return new WaitForSeconds(2f);
		SetVisible(false);
	}

	// ---- tagging ----

	public bool IsTagger()
	{
		return m_isTagger;
	}

	public bool IsMyTeam(Unit pUnit)
	{
		return pUnit.m_iTeam == m_iTeam;
	}

	public List<Unit> GetTaggers()
	{
		List<Unit> kList = new List<Unit>();
		foreach (Unit pUnit in m_pGameScene.m_kUnitList)
			if (pUnit.m_isTagger)
				kList.Add(pUnit);
		return kList;
	}

	/// <summary>
	/// Becoming the tagger. The subclasses add the stun, the icon and the notice.
	/// </summary>
	public virtual void TagMe()
	{
		m_isTagger = true;
		m_isChangeAni = true;
		StartCoroutine(ChangeAniEnd(0.5f));
		if (IsOnCamouflage())
			RemoveCamouflage();
		UpdateTaggerIconState();

		float fValue;
		if (UseSkill(Skill.SkillType.TAGGER_GIVE_SP_UP, out fValue))
			OffsetSp(fValue);

		if (this == m_pGameScene.m_pMe && PlayerPrefs.GetInt("isVibrate", 0) == 0)
			m_pGameScene.StartVibrate(1);
	}

	/// <summary>
	/// Passes the tag from pFrom (null when there is none) to pTarget. A tag handed on this way
	/// credits no one; TaggerCheck records the unit that tagged by touch.
	/// </summary>
	public virtual void ChangeTagger(Unit pFrom, Unit pTarget)
	{
		if (pFrom != null)
		{
			pFrom.m_isTagger = false;
			pFrom.UpdateTaggerIconState();
		}
		pTarget.m_pTaggedBy = null;
		pTarget.TagMe();
	}

	/// <summary>
	/// Run for the tagger every step: touching (within 0.5) a living unit of another team passes
	/// the tag, unless the tagger is stunned. In the tutorial, the tutorial decides.
	/// </summary>
	public void TaggerCheck()
	{
		if (!m_isTagger || m_isGameOver || m_pGameScene.m_isGameOver || IsStun() || IsOnBuff(Buff.BuffType.TutorialStun))
			return;

		foreach (Unit pUnit in m_pGameScene.m_kUnitList)
		{
			if (pUnit == this || pUnit.m_isTagger || pUnit.m_isGameOver || pUnit.m_isDie || IsMyTeam(pUnit))
				continue;
			if (Vector2.Distance(AABB.V2(m_kStartNetPos), AABB.V2(pUnit.m_kStartNetPos)) >= 0.5f)
				continue;

			if (Tutorial.GetInst().IsEnable())
			{
				Tutorial.GetInst().TagEvent(this, pUnit);
				return;
			}

			if (IsOnTransparent())
				RemoveTransparent();

			float fValue;
			if (UseSkill(Skill.SkillType.TAGGER_SP_UP, out fValue))
				OffsetSp(fValue);

			pUnit.m_iTagType = 1;
			ChangeTagger(this, pUnit);
			pUnit.m_pTaggedBy = this;
			return;
		}
	}

	/// <summary>
	/// The tagger mark of the status bar, and the icon over the unit while it is the tagger.
	/// </summary>
	public void UpdateTaggerIconState()
	{
		m_pStatusHPBar.transform.parent.Find("tagger").gameObject.SetActive(m_isTagger);
		if (!m_isTagger && m_pTaggerIconTf != null)
		{
			Destroy(m_pTaggerIconTf.gameObject);
			m_pTaggerIconTf = null;
		}
	}

	public IEnumerator ChangeAniEnd(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		m_isChangeAni = false;
	}

	// ---- skills (character and pet) ----

	/// <summary>
	/// True when the unit has a skill of this type; shows its message (the pet's for a pet skill).
	/// </summary>
	private bool UseSkill(Skill.SkillType eType, out float fValue)
	{
		int iSkillId;
		fValue = 0f;
		if (!SkillManager.GetInst().SkillCheck(this, eType, out iSkillId))
			return false;

		fValue = SkillManager.GetInst().GetSkill(iSkillId).GetValue();
		if (m_pUser.m_pPetInfo != null && m_pUser.m_pPetInfo.GetPet().GetSkill().GetId() == iSkillId)
		{
			if (this == m_pGameScene.m_pMe)
				m_pGameScene.PetSkillOn(m_pUser.m_pPetInfo.GetPet());
		}
		else
		{
			m_pGameScene.ShowCharacterSkillMessage(this, iSkillId);
		}
		return true;
	}

	// ---- items and buffs ----

	public Buff GetOwnItem()
	{
		return m_kOwnItem;
	}

	public List<Buff> GetBuffList()
	{
		return m_kBuffList;
	}

	/// <summary>
	/// Holds the item (replacing any held one) and shows it on the local player's item button.
	/// </summary>
	public virtual void EatItem(Buff pBuff)
	{
		SetOwnItem(pBuff);
		if (this == m_pGameScene.m_pMe)
			StartCoroutine(m_pGameScene.PlayItemEatAni());
	}

	private void SetOwnItem(Buff pBuff)
	{
		m_kOwnItem = pBuff;
		if (m_pNetDirObj != null)
		{
			Destroy(m_pNetDirObj);
			m_pNetDirObj = null;
		}

		if (this != m_pGameScene.m_pMe)
			return;

		UISprite pSprite = GameObject.Find("/UI Root/Panel1/itemUseBtn/itemImg").GetComponent<UISprite>();
		pSprite.enabled = pBuff != null;
		if (pBuff == null)
			return;

		pSprite.spriteName = pBuff.m_kInfo.m_strIconName;
		if (pBuff.GetType() == Buff.BuffType.NetAttack)
		{
			m_pNetDirObj = Instantiate(ResourcesManager.GetInst().GetItemResources("aitem_net_direction")) as GameObject;
			UpdateNetDirObj();
		}
	}

	/// <summary>
	/// Uses the held item: the net is thrown, an "All" curse strikes every living enemy, any other
	/// item becomes a buff on the unit.
	/// </summary>
	public void ItemUse()
	{
		m_bItemUsePress = false;
		if (m_kOwnItem == null || m_isLockItemUse || m_isDie)
			return;

		Buff pItem = m_kOwnItem;
		SetOwnItem(null);

		if (Tutorial.GetInst().IsEnable())
			Tutorial.GetInst().ItemUse(this, pItem);

		Buff.BuffType eType = pItem.GetType();
		if (eType == Buff.BuffType.NetAttack)
		{
			NetAttack(pItem);
		}
		else if (eType == Buff.BuffType.SightDecreaseAll || eType == Buff.BuffType.HPMinusAll_M)
		{
			foreach (Unit pUnit in m_pGameScene.m_kUnitList)
				if (!IsMyTeam(pUnit) && !pUnit.m_isGameOver && !pUnit.m_isDie)
					pUnit.AddBuff(new Buff(pUnit, eType));
		}
		else
		{
			AddBuff(pItem);
		}
	}

	/// <summary>
	/// The net flies m_fValue along the last move direction; the nearest enemy within 0.6 of its
	/// line is caught (TrapStun).
	/// </summary>
	private void NetAttack(Buff pItem)
	{
		Vector2 kDir = AABB.V2(m_kNetOldJoyStickVec).normalized;
		Unit pHit = null;
		float fBest = pItem.m_fValue;
		foreach (Unit pUnit in m_pGameScene.m_kUnitList)
		{
			if (pUnit == this || IsMyTeam(pUnit) || pUnit.m_isGameOver || pUnit.m_isDie)
				continue;

			Vector2 kTo = AABB.V2(pUnit.m_kStartNetPos - m_kStartNetPos);
			float fAlong = Vector2.Dot(kTo, kDir);
			if (fAlong <= 0 || fAlong > fBest || (kTo - kDir * fAlong).magnitude > 0.6f)
				continue;

			fBest = fAlong;
			pHit = pUnit;
		}

		float fValue;
		if (pHit == null || pHit.UseSkill(Skill.SkillType.NET_IGNORE, out fValue))
			return;

		pHit.AddBuff(new Buff(pHit, Buff.BuffType.TrapStun));
		if (Tutorial.GetInst().IsEnable())
			Tutorial.GetInst().NetAttacked(this, pHit);
	}

	/// <summary>
	/// Applies a buff to this unit. HP/SP buffs act at once (the team ones on the whole team);
	/// the others last m_fDuringTime, and a new buff replaces one of the same type.
	/// </summary>
	public void AddBuff(Buff pBuff)
	{
		Buff.BuffType eType = pBuff.GetType();
		float fValue;
		switch (eType)
		{
		case Buff.BuffType.HPPlus:
			OffsetHp(pBuff.m_fValue);
			return;
		case Buff.BuffType.HPMinusAll_M:
			OffsetHp(-pBuff.m_fValue);
			return;
		case Buff.BuffType.SPTeamPlus:
		case Buff.BuffType.HPTeamPlus:
			foreach (Unit pUnit in m_pGameScene.m_kUnitList)
			{
				if (!IsMyTeam(pUnit) || pUnit.m_isGameOver)
					continue;
				if (eType == Buff.BuffType.SPTeamPlus)
					pUnit.OffsetSp(pBuff.m_fValue);
				else
					pUnit.OffsetHp(pBuff.m_fValue);
			}
			return;
		case Buff.BuffType.SightDecreaseAll:
			if (UseSkill(Skill.SkillType.SIGHT_CURSE_IGNORE, out fValue))
				return;
			break;
		}

		RemoveBuff(eType);
		m_kBuffList.Add(pBuff);
		pBuff.Start();

		if (IsHideBuff(eType))
			RefreshHide();
	}

	public void RemoveBuff(Buff.BuffType eType)
	{
		bool bRemoved = false;
		for (int i = m_kBuffList.Count - 1; i >= 0; i--)
		{
			if (m_kBuffList[i].GetType() != eType)
				continue;
			m_kBuffList[i].End();
			m_kBuffList.RemoveAt(i);
			bRemoved = true;
		}

		if (bRemoved && IsHideBuff(eType))
			RefreshHide();
	}

	/// <summary>
	/// The buffs' time runs down; UpdateAllBuffEvent ends them after every unit was updated.
	/// </summary>
	public void UpdateBuffs(float fDeldu)
	{
		foreach (Buff pBuff in m_kBuffList)
		{
			pBuff.m_fDuringTime -= fDeldu;
			pBuff.m_fDisplayTime -= fDeldu;
		}
	}

	public void UpdateAllBuffEvent(float fDeldu)
	{
		for (int i = m_kBuffList.Count - 1; i >= 0; i--)
			if (i < m_kBuffList.Count && m_kBuffList[i].m_fDuringTime <= 0)
				RemoveBuff(m_kBuffList[i].GetType());
	}

	public bool IsOnBuff(Buff.BuffType eType)
	{
		foreach (Buff pBuff in m_kBuffList)
			if (pBuff.GetType() == eType && pBuff.m_fDuringTime > 0)
				return true;
		return false;
	}

	public bool IsOnCamouflage()
	{
		return IsOnBuff(Buff.BuffType.Camouflage);
	}

	public bool IsOnTransparent()
	{
		return IsOnBuff(Buff.BuffType.Transparent);
	}

	public bool IsStun()
	{
		return IsOnBuff(Buff.BuffType.FirstStun) || IsOnBuff(Buff.BuffType.AfterStun) || IsOnBuff(Buff.BuffType.TrapStun) || IsOnBuff(Buff.BuffType.ArrowStun);
	}

	public virtual void RemoveCamouflage()
	{
		RemoveBuff(Buff.BuffType.Camouflage);
	}

	public void RemoveTransparent()
	{
		RemoveBuff(Buff.BuffType.Transparent);
	}

	public virtual void ControllerReverse(bool bEnable)
	{
		m_isCtrlReverse = bEnable;
	}

	private static bool IsHideBuff(Buff.BuffType eType)
	{
		return eType == Buff.BuffType.Scanner || eType == Buff.BuffType.Transparent || eType == Buff.BuffType.Camouflage;
	}

	/// <summary>
	/// Transparent or camouflaged units are invisible to the local player's enemies and at half
	/// alpha to its team; the local player's scanner shows everything, bushes included.
	/// </summary>
	private void RefreshHide()
	{
		Unit pMe = m_pGameScene.m_pMe;
		bool bScan = pMe.IsOnBuff(Buff.BuffType.Scanner);
		foreach (Unit pUnit in m_pGameScene.m_kUnitList)
		{
			pUnit.m_fAlpha = 1f;
			if (pUnit.IsOnTransparent() || pUnit.IsOnCamouflage())
				pUnit.m_fAlpha = (pMe.IsMyTeam(pUnit) || bScan) ? 0.5f : 0f;
			pUnit.OnAlphaUpdate(pUnit.m_fAlpha);

			if (!pMe.IsMyTeam(pUnit) && !pUnit.m_isGameOver && pUnit.m_pBush != null && pUnit.m_iBushGroup != pMe.m_iBushGroup)
				pUnit.SetVisible(bScan);
		}
	}

	// ---- seek sprint ----

	/// <summary>
	/// While the skill button is held and the unit moves, it runs faster (m_fNormalSkillBonus) and
	/// spends SP (m_fSpDecrease a second).
	/// </summary>
	public void NormalSkill(Vector3 dir, bool bPressed, float fDeldu)
	{
		m_isRun = bPressed && dir != Vector3.zero && m_fSp > 0 && !IsStun() && !m_bLockMoving;
		if (m_isRun)
			OffsetSp(m_fSpDecrease * fDeldu);
	}

	// ---- look ----

	public virtual void OnAlphaUpdate(float fValue)
	{
		Color kColor = m_pAni.mMeshColor;
		m_pAni.SetMeshColor(new Color(kColor.r, kColor.g, kColor.b, fValue));
	}

	public virtual void SetVisible(bool bShow)
	{
		GetComponent<Renderer>().enabled = bShow;
		if (m_pTaggerIconTf != null)
			m_pTaggerIconTf.gameObject.SetActive(bShow);
	}

	/// <summary>
	/// The local player's net aim: 0.7 from the unit along the last move direction.
	/// </summary>
	public void UpdateNetDirObj()
	{
		Vector3 kDir = m_kOldJoyStickVec.normalized;
		float fAngle = Vector2.Angle(new Vector2(kDir.x, kDir.y), new Vector2(0, -1));
		if (kDir.x < 0)
			fAngle = -fAngle;

		m_pNetDirObj.transform.localRotation = Quaternion.AngleAxis(fAngle, Vector3.forward);
		m_pNetDirObj.transform.localPosition = m_kTf.localPosition + new Vector3(0.0f, 0.5f, -43f) + kDir * 0.7f;
	}

	public void TweenAlphaTk2D(float fFrom, float fTo, float fDelay, float fDuration, tk2dTextMesh pText)
	{
		StartCoroutine(TweenAlpha(fFrom, fTo, fDelay, fDuration, (float a) =>
		{
			pText.color = new Color(pText.color.r, pText.color.g, pText.color.b, a);
			pText.color2 = new Color(pText.color2.r, pText.color2.g, pText.color2.b, a);
		}));
	}

	public void TweenAlphaTk2D(float fFrom, float fTo, float fDelay, float fDuration, tk2dSprite pSprite)
	{
		StartCoroutine(TweenAlpha(fFrom, fTo, fDelay, fDuration, (float a) =>
		{
			pSprite.color = new Color(pSprite.color.r, pSprite.color.g, pSprite.color.b, a);
		}));
	}

	private IEnumerator TweenAlpha(float fFrom, float fTo, float fDelay, float fDuration, System.Action<float> kSet)
	{
		kSet(fFrom);
		yield return new WaitForSeconds(fDelay);
		for (float t = 0; t < fDuration; t += Time.deltaTime)
		{
			kSet(Mathf.Lerp(fFrom, fTo, t / fDuration));
			yield return null;
		}
		kSet(fTo);
	}

	// ---- emoticons ----

	/// <summary>
	/// The local player's choice; it goes out with the next share record.
	/// </summary>
	public void UseEmoticon(int iId)
	{
		m_iUseEmoticon = iId;
	}

	/// <summary>
	/// Shows the emoticon over the unit for 2 s.
	/// </summary>
	public void StartEmoticon(int iId)
	{
		m_iUseEmoticon = 0;
		if (m_pEmoticonObj != null)
			Destroy(m_pEmoticonObj);

		m_pEmoticonObj = Instantiate(ResourcesManager.GetInst().GetUiResources("ui_emoticon")) as GameObject;
		m_pEmoticonObj.transform.parent = m_kTf;
		m_pEmoticonObj.transform.localPosition = new Vector3(0, 1.6f, -3f);
		m_pEmoticonObj.GetComponent<tk2dSprite>().SetSprite("emoticon_" + iId);
		Destroy(m_pEmoticonObj, 2f);
	}

	/// <summary>
	/// A computer player now and then (3 in 10) shows one of the given emoticons.
	/// </summary>
	public void ComUseEmoticon(int[] kIds)
	{
		if (Random.Range(0, 10) < 3)
			StartEmoticon(kIds[Random.Range(0, kIds.Length)]);
	}
}
