/*
 * Runs one player unit in an arrow-shooting tag mode on top of the shared Unit base: it holds
 * arrow ammo and fires arrows, switches the unit into and out of a tagger state driven by SP,
 * shows floating damage numbers, and counts down to a respawn after death. Start must run before
 * anything else because it creates the damage label, aim marker and tagger timer bar that almost
 * every other method dereferences. Arrow state lives in three lists: the held ammo, a snapshot of
 * that ammo kept while the unit is a tagger, and the arrows already in flight. RecvNetPos and
 * RecvSingleData feed network input into movement targets that FixedUpdate interpolates.
 * SendArrowShareData packs this unit's flags and positions into a fixed-layout packet for the
 * relay server.
 */
using System.Collections;
using System.Collections.Generic;
using Chemi;
using UnityEngine;

public class AUnit : Unit
{
    /// <summary>
    /// Held ammo, one entry per remaining shot. EatArrow fills it with count references to a single
    /// Arrow object, ArrowUse consumes from index 0, and element 0 alone decides which aim sprite
    /// is shown.
    /// </summary>
    protected List<Arrow> m_kArrowItem = new List<Arrow>();
    /// <summary>
    /// Arrows already fired. UpdateArrows advances them and removes each one once it has no arrow
    /// objects left; AddArrow refuses new entries while the unit is dead.
    /// </summary>
    protected List<Arrow> m_kArrowList = new List<Arrow>();
    /// <summary>
    /// Copy of the held ammo taken when a Tagger arrow is eaten, so that ChangeNormal can give the
    /// ammo back when the tagger state ends.
    /// </summary>
    protected List<Arrow> m_kTempArrowItem = new List<Arrow>();
    /// <summary>
    /// Created in Start and parented to the unit; OnAlphaUpdate, SetVisible, AnimationUpdate and
    /// ArrowHit all look up its "damage" and "critical" children by name.
    /// </summary>
    GameObject m_pDamageLabel;
    /// <summary>
    /// Aim marker, instantiated without a parent; UpdateArrowDirObj sets its localPosition from the
    /// unit's localPosition on every update.
    /// </summary>
    GameObject m_pArrowDirObj;
    /// <summary>
    /// Progress bar over the unit that shows SP / max SP (written in OffsetSp); it is only active
    /// while the unit is a tagger.
    /// </summary>
    GameObject m_pTaggerTimer;
    public int m_iDeathCount = 0;

    /// <summary>
    /// Written into the share packet; ArrowUse, Die and ChangeNormal clear it for the local player
    /// once the press has been handled.
    /// </summary>
    public bool m_bArrowUsePress;
    //대시 이동 상태
    public bool m_bMoveArrowPush;				// 사용자가 터치했는지 여부
    //정지 화살
    public bool m_bStopArrowPush;
    /// <summary>
    /// While true, ArrowUse keeps the held ammo but fires nothing; it is set only through ArrowBan.
    /// </summary>
    bool m_isArrowBan = false;                  // 일정 구간 선입장 막아서 방어구역 형성 구간
    /// <summary>
    /// Request flag sent in the share packet; ChangeTaggerUse clears it as soon as it runs.
    /// </summary>
    public bool m_bTaggerChangeUse;

    //화살 딜레이 타임 때문에 화살 모드 아이템 사용 버튼 비활성화 시킴
    public float m_fArrowDelayTime = 0f;
    /// <summary>
    /// Grows by fDeldu in every UpdateArrows call and is reset to zero on each shot. The delay bar
    /// shows (delay - timer) / delay, e.g. delay 2 and timer 0.5 give 0.75.
    /// </summary>
    public float m_fArrowDelayTimer = 0f;

    /// <summary>
    /// Read from the game settings at field initialisation, so the settings manager has to be
    /// loaded before this component is created. UpdateRespone compares the respawn timer against
    /// this value.
    /// </summary>
    public float m_fResponeTime = GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_iArrowModeResponeTime;
    public int m_iTotalDamage = 0;

    public bool m_isControllArrowMode = false;

    /// <summary>
    /// True while the post-death countdown in UpdateRespone is running; Die sets it only when the
    /// game is not over and the user has not left.
    /// </summary>
    public bool m_isResponeCheck = false;
    /// <summary>
    /// Set by ResponeUnit. AnimationUpdate consumes it to start the tag change animation with
    /// frameInt 1, and ChangeNormal reads it to pick the shorter 0.4 change delay.
    /// </summary>
    public bool m_isResponeAni = false;
    /// <summary>
    /// Set when the countdown ends. While it is true, SendArrowShareData sends m_vResponePos
    /// instead of the last movement position. ResponeUnit clears it again.
    /// </summary>
    public bool m_isResponeStart = false;
    public Vector2 m_vResponePos;
    public float m_fResponeTimer = 0f;

    /// <summary>
    /// Latch that makes the full-SP sound and effect play only once per fill. OffsetSp resets it
    /// whenever SP is below the maximum.
    /// </summary>
    public bool m_isSpFull;

    /// <summary>
    /// Copies movement and SP/HP rates from the arrow-mode settings, then creates the per-unit UI
    /// objects before base.Start runs.
    /// </summary>
    public override void Start()
    {

        m_fBaseSpeed = GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_fMoveSpeed;
        m_fSpIncrease = (float)GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_iIncreaseSP;
        m_fHpIncrease = (float)GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_iIncreaseHP;
        // Stored as a negative number so SecondUpdate can pass it straight to OffsetSp as a drain.
        m_fSpDecrease = -(float)GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_iDecreaseSP;
        m_pDamageLabel = Instantiate(ResourcesManager.GetInst().GetUiResources("ui_arrow_damage")) as GameObject;
        m_pDamageLabel.transform.parent = transform;
        m_pDamageLabel.SetActive(false);
        m_pTaggerTimer = Instantiate(ResourcesManager.GetInst().GetUiResources("ui_tagger_timer_bar")) as GameObject;
        m_pTaggerTimer.transform.parent = transform;
        m_pTaggerTimer.transform.localPosition = new Vector3(0, 1.143f, -4.0f);
        m_pTaggerTimer.SetActive(false);

        
        // The local player's timer bar gets z -42, the same depth that ArrowHit uses for this
        // player's damage label; other units keep -4.
        if (this == m_pGameScene.m_pMe)
        {
            Vector3 target = m_pTaggerTimer.transform.localPosition;
             
            target = new Vector3(target.x, target.y, -42.0f);
            m_pTaggerTimer.transform.localPosition = target;
       

        }
        m_pArrowDirObj = Instantiate(ResourcesManager.GetInst().GetItemResources("aitem_arrow_direction") as GameObject);
        m_pArrowDirObj.SetActive(false);

        base.Start();
    }
    /// <summary>
    /// Halves movement while a move arrow is held, e.g. a base speed of 4 becomes 2. The network
    /// code divides distance by this value, so a held move arrow also doubles the interpolation
    /// time.
    /// </summary>
    public override float GetSpeed()
    {
        if (m_bMoveArrowPush == true)
        {
            return base.GetSpeed() * 0.5f;
        }
        else
        {

            return base.GetSpeed();
        }
    }

    /// <summary>
    /// Places the unit between m_kStartPos and m_kTargetPos by m_fMovingStep. Vector3.Lerp clamps
    /// the step to 0..1, but the hand-written formula used for remote units does not, so a step
    /// above 1 carries those units past their target until the next packet arrives.
    /// </summary>
    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (this == m_pGameScene.m_pMe || m_bCrashWall == true)
        {
            m_kTf.localPosition = Vector3.Lerp(m_kStartPos, m_kTargetPos, m_fMovingStep);
        }
        else
        {

            m_kTf.localPosition = (1.0f - m_fMovingStep) * m_kStartPos + m_fMovingStep * m_kTargetPos;
        }

        // Sets depth: inside a bush the unit sits one unit in front of the bush, otherwise z
        // follows world y. For example, y = 2 gives z = -98.01, so depth order tracks vertical
        // position.
        if (m_pBush != null)
		{
            m_kTf.localPosition = new Vector3(m_kTf.localPosition.x, m_kTf.localPosition.y, m_pBush.m_kTf.position.z - 1);
		}
		else
		{
			m_kTf.localPosition = new Vector3(m_kTf.localPosition.x, m_kTf.localPosition.y, m_kTf.position.y - 100 - 0.01f);
		}

        if (m_pNetDirObj != null)
        {
            UpdateNetDirObj();
        }

        UpdateArrowDirObj();

    }
    /// <summary>
    /// Refreshes the aim marker right after joystick input instead of waiting for the next
    /// FixedUpdate.
    /// </summary>
    public override void MovedJoystick(Vector3 relativeVec)
    {
        base.MovedJoystick(relativeVec);

        UpdateArrowDirObj();
    }

    /// <summary>
    /// Pushes one alpha value onto every sprite attached to the unit: the damage text and critical
    /// icon, the timer bar, the aim marker and the shield or reflection buff objects. A camouflaged
    /// unit seen by a teammate gets 0.5 for these objects, but only after the base class has
    /// already received the original value.
    /// </summary>
    public override void OnAlphaUpdate(float fValue)
    {
        base.OnAlphaUpdate(fValue);

        if (IsOnCamouflage() == true && m_pGameScene.m_pMe.IsMyTeam(this) == true)
		{
			fValue = 0.5f;
		}
        Color color = m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>().color;
        Color color2 = m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>().color2;
        Color color3 = m_pDamageLabel.transform.Find("critical").GetComponent<tk2dSprite>().color;
        Color color4 = m_pTaggerTimer.GetComponent<tk2dSprite>().color;
        Color color5 = m_pTaggerTimer.GetComponent<tk2dUIProgressBar>().clippedSpriteBar.color;
        Color color6 = m_pArrowDirObj.GetComponent<tk2dSprite>().color;


        m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>().color = new Color(color.r, color.g, color.b, fValue);
        m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>().color2 = new Color(color2.r, color2.g, color2.b, fValue);
        m_pDamageLabel.transform.Find("critical").GetComponent<tk2dSprite>().color = new Color(color3.r, color3.g, color3.b, fValue);

        m_pArrowDirObj.GetComponent<tk2dSprite>().color = new Color(color6.r, color6.g, color6.b, fValue);
        m_pTaggerTimer.GetComponent<tk2dSprite>().color = new Color(color4.r, color4.g, color4.b, fValue);
        m_pTaggerTimer.GetComponent<tk2dUIProgressBar>().clippedSpriteBar.color = new Color(color5.r, color5.g, color5.b, fValue);

        // Only ArrowShield, ArrowReflection and RevivalShield buffs are touched, and only when
        // they have a spawned object.
        for (int i = 0; i < m_kBuffList.Count; i++)
        {
            if (m_kBuffList[i].m_eType == Buff.BuffType.ArrowShield ||
                m_kBuffList[i].m_eType == Buff.BuffType.ArrowReflection ||
                m_kBuffList[i].m_eType == Buff.BuffType.RevivalShield)
            {
                if (m_kBuffList[i].GetObjInst() != null)
                {
                    Color col = m_kBuffList[i].GetObjInst().GetComponent<tk2dSprite>().color;
                    m_kBuffList[i].GetObjInst().GetComponent<tk2dSprite>().color = new Color(col.r, col.g, col.b, fValue);
                }
            }
        }

    }

    /// <summary>
    /// Once per second a tagger loses m_fSpDecrease SP. The call that finds SP at or below zero
    /// calls ChangeNormal, so the revert happens one tick after the last drain.
    /// </summary>
    public override void SecondUpdate()
    {
        base.SecondUpdate();
        if (m_isTagger == true)
        {
            if (GetSp() > 0)
            {
                OffsetSp(m_fSpDecrease);
            }
            else
            {

                ChangeNormal();
            }
        }
    }

    /// <summary>
    /// Only the Renderer components are switched, so the objects stay active and their tweens keep
    /// running while hidden.
    /// </summary>
    public override void SetVisible(bool bShow)
    {
        base.SetVisible(bShow);

        m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>().GetComponent<Renderer>().enabled = bShow;
        m_pDamageLabel.transform.Find("critical").GetComponent<tk2dSprite>().GetComponent<Renderer>().enabled = bShow;

        m_pArrowDirObj.GetComponent<tk2dSprite>().GetComponent<Renderer>().enabled = bShow;
        m_pTaggerTimer.GetComponent<tk2dSprite>().GetComponent<Renderer>().enabled = bShow;
        m_pTaggerTimer.GetComponent<tk2dUIProgressBar>().clippedSpriteBar.GetComponent<Renderer>().enabled = bShow;

        for (int i = 0; i < m_kBuffList.Count; i++)
        {
            if (m_kBuffList[i].m_eType == Buff.BuffType.ArrowShield ||
                m_kBuffList[i].m_eType == Buff.BuffType.ArrowReflection ||
                m_kBuffList[i].m_eType == Buff.BuffType.RevivalShield)
            {
                if (m_kBuffList[i].GetObjInst() != null)
                    m_kBuffList[i].GetObjInst().GetComponent<tk2dSprite>().GetComponent<Renderer>().enabled = bShow;
            }
        }

    }


    /// <summary>
    /// Picks one looping animation by priority: the lose pose for a dead, locked unit; the win or
    /// change pose; an idle group (no input, stunned, or mid-transformation); and otherwise
    /// running. Every Play call is guarded by IsPlaying so a clip is not restarted each frame.
    /// Afterwards the damage label and timer bar are flipped to face the direction of travel.
    /// </summary>
    public override void AnimationUpdate(Vector3 dir)
	{
		base.AnimationUpdate(dir);

		if (m_isDie == true && m_bLockMoving == true)
		{
			if ( m_pAni.IsPlaying(m_strAniLoseName) == false)
			{
				m_pAni.Play(m_strAniLoseName);
			}
		}
		else if (m_isWin == true)
		{
			if (m_isChangeAni == true)
			{
				//변신 애니
				if (m_pAni.IsPlaying(m_strAniChangeName) == false)
				{
					m_pAni.Play(m_strAniChangeName);
				}
			}
			else if ( m_pAni.IsPlaying(m_strAniWinName) == false)
			{
				m_pAni.Play(m_strAniWinName);
			}
		}
		else if (dir == Vector3.zero ||
			IsOnBuff(Buff.BuffType.TutorialStun) == true || IsStun() == true || m_isChangeAni == true)
		{
			if (m_isChangeAni == true)
			{
                // Only starts a change clip when neither change clip is playing. A tagger plays
                // the change clip; a unit changing back plays the tag change clip, starting at
                // frameInt 1 once after a respawn and at 0 otherwise.
                if (!m_pAni.IsPlaying(m_strAniChangeName) && !m_pAni.IsPlaying(m_strAniTagChangeName))
				{
					if(IsTagger()==true)
                        m_pAni.Play(m_strAniChangeName);
                    else
                    {
                        if (m_isResponeAni)
                        {
                            m_pAni[m_strAniTagChangeName].frameInt = 1;
                            m_isResponeAni = false;
                        }
                        else
                            m_pAni[m_strAniTagChangeName].frameInt = 0;
                        
                        m_pAni.Play(m_strAniTagChangeName);

                    }
				}
			}
			else if (IsOnBuff(Buff.BuffType.TutorialStun) == true || IsStun() == true)
			{
				if (IsTagger() == true)
				{
					if (m_pAni.IsPlaying(m_strAniTagStunName) == false)
					{
						m_pAni.Play(m_strAniTagStunName);
					}
				}
				else
				{
					if (m_pAni.IsPlaying(m_strAniStunName) == false)
					{
						m_pAni.Play(m_strAniStunName);
					}
				}
			}
			else if (IsTagger() == true)
			{
				if (m_pAni.IsPlaying(m_strAniTagIdleName) == false)
				{
					m_pAni.Play(m_strAniTagIdleName);
				}
			}
			else if (m_pAni.IsPlaying(m_strAniSideIdleName) == false)
			{
				m_pAni.Play(m_strAniSideIdleName);
			}
		}
		else
		{
			if (IsTagger() == true)
			{
                if (!m_pAni.IsPlaying(m_strAniTagRunName))
				{   
                    // While a stop arrow is held, the idle clip is played instead of the run clip
                    // even though a direction is given.
                    if (m_bStopArrowPush == true)// 정지 화살 사용시
                    {
                        m_pAni.Play(m_strAniTagIdleName);
                    }
                    else
                    {
                        m_pAni.Play(m_strAniTagRunName);
                    }
                         
                }
                else
                {
                    // A held move arrow slows the run clip to half speed, matching the halved
                    // value from GetSpeed.
                    if (m_bMoveArrowPush == true)// 대쉬화살 사용시
                    {
                        m_pAni[m_strAniTagRunName].speed = 0.5f;
                    }
                    else
                    {
                        m_pAni[m_strAniTagRunName].speed = 1f;
                    }
                }

			}

			else if (m_pAni .IsPlaying(m_strAniSideName) == false)
			{
                if (m_bStopArrowPush == true)// 정지 화살 사용시
                {
                    m_pAni.Play(m_strAniSideIdleName);
                }
                else
                {
                    m_pAni.Play(m_strAniSideName); 
                }
			}
            else 
            {
                if (m_bMoveArrowPush == true)// 대쉬화살 사용시
                {
                    m_pAni[m_strAniSideName].speed = 0.5f;
                }
                else
                {
                    m_pAni[m_strAniSideName].speed = 1f;
                }
            }
		}

		// Mathf.Abs keeps the scale size, so repeated frames with the same direction do not toggle
		// the flip. Moving right sets a negative x scale and moving left a positive one; dir.x ==
		// 0 leaves the last facing unchanged.
		if (dir.x > 0)
		{
            float damageScale = Mathf.Abs(m_pDamageLabel.transform.Find("damage").localScale.x);
            m_pDamageLabel.transform.Find("damage").localScale = new Vector3(-damageScale, damageScale, damageScale);
            float criticalScale = Mathf.Abs(m_pDamageLabel.transform.Find("critical").localScale.x);
            m_pDamageLabel.transform.Find("critical").localScale = new Vector3(-criticalScale, criticalScale, criticalScale);
            m_pTaggerTimer.transform.localScale = new Vector3(-1,1,1);
		}
		else if (dir.x < 0)
		{
            float damageScale = Mathf.Abs(m_pDamageLabel.transform.Find("damage").localScale.x);
            m_pDamageLabel.transform.Find("damage").localScale = new Vector3(damageScale, damageScale, damageScale);
            float criticalScale = Mathf.Abs(m_pDamageLabel.transform.Find("critical").localScale.x);
            m_pDamageLabel.transform.Find("critical").localScale = new Vector3(criticalScale, criticalScale, criticalScale);
            m_pTaggerTimer.transform.localScale = new Vector3(1, 1, 1);
		}
	}

	/// <summary>
	/// Turns one input sample into a new interpolation leg. The input direction is normalised, the
	/// position after ddt milliseconds is found with CollisionCheck and ObjCollisionWallCheck, and
	/// that becomes the target unless the unit is stunned or holds a stop arrow. Example: ddt 50
	/// gives deldt 0.05.
	/// </summary>
	public override void RecvSingleData(Vector3 pos, Vector3 dir, Vector3 lastDir, int ddt)
	{
		base.RecvSingleData(pos, dir, lastDir, ddt);
		// m_kStartSinglePos is the position that SendArrowShareData reports when no respawn is
		// pending.
		m_kStartPos = pos;
        m_kStartSinglePos = pos;
		dir.Normalize();
		m_kNetJoyStickVec = dir;
        m_kNetLastJoyStickVec = lastDir;

		float deldt = ddt * 0.001f;

        if (dir != Vector3.zero)
		{
			m_kOldJoyStickVec = dir;
		}

		float speed = GetSpeed();

        m_fDeldu = deldt;
        Vector3 collisionPos = Vector3.zero;
		collisionPos = CollisionCheck(m_kNetJoyStickVec, speed, deldt, deldt, true);
		collisionPos = ObjCollisionWallCheck(collisionPos);
		if (IsOnBuff(Buff.BuffType.TutorialStun) == false && IsStun() == false && m_bStopArrowPush == false)
        {
            m_kTargetPos = collisionPos;
        }


		//offset을 계산해서 delu를 보정
		float distance = 0.0f;
		// Recomputes the leg duration from the drawn position so the remaining gap is covered at
		// the current speed, e.g. a distance of 1.5 at speed 3 gives 0.5. The start point is then
		// reset to the drawn position and the step to zero.
		distance = Vector2.Distance(new Vector2(m_kTf.localPosition.x, m_kTf.localPosition.y), new Vector2(m_kTargetPos.x, m_kTargetPos.y));
		m_fOldDeldu = m_fDeldu;
		m_fDeldu = distance / speed;
		m_fMovingStep = 0.0f;
		m_kStartPos = m_kTf.localPosition;
	}

	/// <summary>
	/// Guarded by m_isDie, so repeated calls do nothing. A dead unit has its name plate greyed,
	/// gets a steam effect, loses its held ammo and its invisibility, and has its arrow button
	/// state reset if it is the local player. A user who has left goes straight to GameOver; anyone
	/// else starts the respawn countdown unless the match is already over.
	/// </summary>
	public override void Die()
	{
		if (m_isDie == false)
		{
			m_isDie = true;
			m_bLockMoving = true;

            m_pStatusNameLabel.color = Color.gray;
            m_pStatusNameLabel.transform.parent.GetChild(2).GetComponent<UISprite>().color = Color.gray;
            m_pStatusNameLabel.transform.parent.GetChild(3).GetComponent<UISprite>().color = Color.gray;
            Object particle = ResourcesManager.GetInst().GetEffectResources("eft_steam");
			GameObject boob = Instantiate(particle) as GameObject;
			// ResponeUnit finds this effect by the name "DieBoom" and destroys it.
			boob.name = "DieBoom";
			boob.transform.parent = m_kTf;
			boob.transform.localPosition = new Vector3(0, 0.5f, -1);
			boob.transform.localScale = Vector3.one;

			if (m_pMyItemBox != null)
			{
				m_pMyItemBox.CloseBox();
			}

			if (IsOnCamouflage() == true)
			{
				RemoveCamouflage();
			}

			if (IsOnTransparent() == true)
			{
				RemoveTransparent();
			}


            m_pArrowDirObj.SetActive(false);
            m_kArrowItem.Clear();

            if (this == m_pGameScene.m_pMe)
            {
                GameObject tBtn = GameObject.Find("/UI Root/Panel1/arrowUseBtn");
                tBtn.transform.Find("itemImg").GetComponent<UISprite>().enabled = false;
                tBtn.transform.Find("itemCount").GetComponent<UILabel>().enabled = false;
            }
            m_kOwnItem = null;

            if (this == m_pGameScene.m_pMe)
            {
                UISprite sprite = GameObject.Find("/UI Root/Panel1/itemUseBtn/itemImg").GetComponent<UISprite>();
                sprite.enabled = false;
            }
            if (this == m_pGameScene.m_pMe)
            {
                m_pGameScene.m_pArrowUseBtn.GetComponent<game_arrowUseBtn>().m_isMoveArrow = false;
                m_pGameScene.m_pArrowUseBtn.GetComponent<game_arrowUseBtn>().m_isStopArrow = false;
                m_pGameScene.m_pArrowUseBtn.GetComponent<game_arrowUseBtn>().m_isPush = false;

                m_bArrowUsePress = false;

                m_bItemUsePress = false;

                
            }

            if (m_isNetOutUser)
            {
                GameOver();
            }
            //재부활 기능
            else if (m_pGameScene.m_isGameOver == false)
            {
                if(this == m_pGameScene.m_pMe)
                {
                    m_pGameScene.m_pResponePanel.SetActive(true);
                }
                
                m_isResponeCheck = true;
                m_fResponeTimer = 0;
            }

            //체크 후 전체 인원이 게임 종료 상태면 시간초과 조건으로 게임 종료
            int tGameOverCnt = 0;
            // With 4 units, TimeOverGameOver fires only when exactly 3 of them are flagged game
            // over; the test is equality, so 4 flagged units do not trigger it here.
            for (int i = 0; i < m_pGameScene.m_kUnitList.Count; i++)
            {
                if (m_pGameScene.m_kUnitList[i].m_isGameOver == true)
                {
                    tGameOverCnt++;
                }
            }

            //게임오버 사람수 - 1(자기 자신 이니까 제외) 하고 현재 유닛 카운트로 비교 해서 같으면 시간초과 사인 보냄
             if (tGameOverCnt == m_pGameScene.m_kUnitList.Count - 1)
            {
                m_pGameScene.TimeOverGameOver();
            }

        }
	}

    /// <summary>
    /// Brings the unit back at pos. It clears bush membership, restores the name plate colours,
    /// removes the death effect and resets alpha and visibility. m_isResponeAni is set before
    /// ChangeNormal so that ChangeNormal uses the 0.4 delay; the unit then gets a RevivalShield
    /// buff and an HP offset equal to its maximum.
    /// </summary>
    public void ResponeUnit(Vector2 pos)
    {
        
        SetPosition(pos);
        m_iBushGroup = 0;
        m_pBush = null;
        m_pStatusNameLabel.color = Color.white;
        m_pStatusNameLabel.transform.parent.GetChild(2).GetComponent<UISprite>().color = Color.white;
        m_pStatusNameLabel.transform.parent.GetChild(3).GetComponent<UISprite>().color = Color.white;

        if (m_kTf.Find("DieBoom") != null)
            Destroy(m_kTf.Find("DieBoom").gameObject);

        OnAlphaUpdate(1.0f);
        SetVisible(true);
        m_isResponeAni = true;
        ChangeNormal();
        m_isResponeStart = false;
        m_isDie = false;
        m_bLockMoving = false;
        Buff Shiled = new Buff(this, Buff.BuffType.RevivalShield);
        AddBuff(Shiled);
        OffsetHp(GetHpMax());
    }

    /// <summary>
    /// Runs the death countdown and updates the local player's panel with whole seconds left; both
    /// values are truncated, so time 5 and timer 2.7 show 3. Once the timer passes the time, it
    /// only marks the respawn and picks a start position. The unit itself moves when RecvNetPos
    /// sees the respawn flag and calls ResponeUnit.
    /// </summary>
    public void UpdateRespone(float fDeldu)
    {
        if (m_isResponeCheck == true)
        {
            m_fResponeTimer += fDeldu;
            if (m_pGameScene.m_pMe == this)
            {
                m_pGameScene.m_pResponePanel.transform.Find("ResponeTime").GetComponent<UILabel>().text = ((int)m_fResponeTime - (int)m_fResponeTimer).ToString();
                
            }
            if (m_fResponeTimer > m_fResponeTime)
            {   
                m_isResponeCheck = false;
                if (m_pGameScene.m_pMe == this)
                {
                    m_pGameScene.m_pResponePanel.SetActive(false);
                }
                //재부활
                if(m_pGameScene.m_isGameOver == false)
                {
                    m_isResponeStart = true;
                    // The start position is taken from a randomly chosen user's map sequence slot.
                    var rndX = Chemi.Random.Range(0, 3);
                    var user = UserManager.GetInst().GetUser(rndX);
                    m_vResponePos = MapManager.GetInst().GetStartPos(user.m_iSequence);
                }


            }
        }
    }

    /// <summary>
    /// Greys the name plate and starts the HideCharacter coroutine. Die counts the m_isGameOver
    /// flag set here to decide whether the match has timed out.
    /// </summary>
    public void GameOver()
    {
        m_pStatusNameLabel.color = Color.gray;
        m_pStatusNameLabel.transform.parent.GetChild(2).GetComponent<UISprite>().color = Color.gray;
        m_pStatusNameLabel.transform.parent.GetChild(3).GetComponent<UISprite>().color = Color.gray;
        StartCoroutine(HideCharacter());

        m_isGameOver = true;
    }

    public override void UpdateStatusHpBar()
    {
        base.UpdateStatusHpBar();
    }

    /// <summary>
    /// Calls Die only on the first time HP drops to zero or below.
    /// </summary>
    public override void CheckHP()
    {
        if (m_fHp <= 0 && m_isDie == false)
        {
            Die();
        }
    }

    /// <summary>
    /// After the base SP change, the local player's UI tracks the full state. Reaching exactly
    /// GetMaxSp as a non-tagger plays the full-SP sound, particle and gauge tween once, and
    /// switches the tag button sprite. Any lower value clears the latch and the gauge effect. The
    /// timer bar of every unit is set to the ratio, e.g. 30 / 60 gives 0.5.
    /// </summary>
    public override void OffsetSp(float fValue)
    {
        base.OffsetSp(fValue);

        if (this == m_pGameScene.m_pMe)
        {
            if (GetSp() == GetMaxSp())
            {
                if (m_isTagger == false && m_isSpFull == false)
                {
                    m_isSpFull = true;
                    SoundManager.Instance.PlayShot("snd_arrow_spfull");

                    
                    GameObject particle = Instantiate(ResourcesManager.GetInst().GetEffectResources("eft_sp_full")) as GameObject;
                    particle.transform.parent = m_pGameScene.m_pSpBar.gameObject.transform;
                    particle.transform.localPosition = new Vector3(63f, 0, 0);
                    particle.transform.localScale = Vector3.one;

                    m_pGameScene.m_pSpBar.gameObject.transform.Find("eft_sp_gage").gameObject.SetActive(true);
                    StartCoroutine(FullSp());
                }
                m_pGameScene.m_pArrowTaggerChangeBtn.transform.Find("Fore").GetComponent<UISprite>().spriteName = "game_monskill_btn";
                m_pGameScene.m_pArrowTaggerChangeBtn.transform.Find("Fore").GetComponent<UISprite>().MakePixelPerfect();
            }
            else
            {
                m_isSpFull = false;
                m_pGameScene.m_pSpBar.gameObject.transform.Find("eft_sp_gage").gameObject.SetActive(false);
                m_pGameScene.m_pArrowTaggerChangeBtn.transform.Find("Fore").GetComponent<UISprite>().spriteName = "game_monskill_btn_bar";
                m_pGameScene.m_pArrowTaggerChangeBtn.transform.Find("Fore").GetComponent<UISprite>().MakePixelPerfect();
                
            }
        }
        m_pTaggerTimer.GetComponent<tk2dUIProgressBar>().Value = GetSp() / GetMaxSp();
        m_pGameScene.UpdateArrowTaggerChangeBar();
    }

    /// <summary>
    /// Scales the SP bar up over the tween duration, reverses it for the same duration, then
    /// disables the tween component.
    /// </summary>
    public IEnumerator FullSp()
    {
        m_pGameScene.m_pSpBar.gameObject.transform.Find("sp_bar").GetComponent<TweenScale>().enabled = true;
        m_pGameScene.m_pSpBar.gameObject.transform.Find("sp_bar").GetComponent<TweenScale>().PlayForward();
        yield return new WaitForSeconds(m_pGameScene.m_pSpBar.gameObject.transform.Find("sp_bar").GetComponent<TweenScale>().duration);
        m_pGameScene.m_pSpBar.gameObject.transform.Find("sp_bar").GetComponent<TweenScale>().PlayReverse();
        yield return new WaitForSeconds(m_pGameScene.m_pSpBar.gameObject.transform.Find("sp_bar").GetComponent<TweenScale>().duration);
        m_pGameScene.m_pSpBar.gameObject.transform.Find("sp_bar").GetComponent<TweenScale>().enabled = false;

    }

    /// <summary>
    /// Chooses the aim sprite and places the marker, and does nothing while the unit is locked. The
    /// local player and computer-controlled units aim with m_kOldJoyStickVec; remote humans aim
    /// with the last direction received from the network. The sprite depends on whether a move or
    /// stop arrow is held (aim variant) or not (idle variant), and on the launch count 2, 3 or 4 of
    /// the first held arrow, falling back to the single sprite.
    /// </summary>
    public void UpdateArrowDirObj()
    {
        if (m_bLockMoving == true)
            return;

        Vector3 joystickVec;
        if (this == m_pGameScene.m_pMe)
        {
            joystickVec = m_kOldJoyStickVec;
        }
        else
        {
            if (m_pUser.m_isCom)
                joystickVec = m_kOldJoyStickVec;
            else
                joystickVec = m_kNetOldLastJoyStickVec;
        }
        if (m_bMoveArrowPush || m_bStopArrowPush)
        {
            if (m_kArrowItem.Count != 0)
            {
                if (m_kArrowItem[0].GetArrowType() != Arrow.ArrowType.Four)//화살 방향 변경
                {
                    if (m_kArrowItem[0].GetLaunchCount() == 2)
                    {
                        m_pArrowDirObj.GetComponent<tk2dSprite>().SetSprite("aitem_arrow_aim_direction_two");
                    }
                    else if(m_kArrowItem[0].GetLaunchCount() == 3)
                    {
                        m_pArrowDirObj.GetComponent<tk2dSprite>().SetSprite("aitem_arrow_aim_direction_three");
                    }
                    else if (m_kArrowItem[0].GetLaunchCount() == 4)
                    {
                        m_pArrowDirObj.GetComponent<tk2dSprite>().SetSprite("aitem_arrow_aim_direction_four");
                    }
                    else
                    {
                        m_pArrowDirObj.GetComponent<tk2dSprite>().SetSprite("aitem_arrow_aim_direction");
                    }
                }
                else
                {
                    m_pArrowDirObj.GetComponent<tk2dSprite>().SetSprite("aitem_arrow_aim_direction_fourcourse");

                }
            }
        }
        else
        {
            if (m_kArrowItem.Count != 0)
            {
                if (m_kArrowItem[0].GetArrowType() != Arrow.ArrowType.Four)//화살 방향 변경
                {
                    if (m_kArrowItem[0].GetLaunchCount() == 2)
                    {
                        m_pArrowDirObj.GetComponent<tk2dSprite>().SetSprite("aitem_arrow_idle_direction_two");
                    }
                    else if (m_kArrowItem[0].GetLaunchCount() == 3)
                    {
                        m_pArrowDirObj.GetComponent<tk2dSprite>().SetSprite("aitem_arrow_idle_direction_three");
                    }
                    else if (m_kArrowItem[0].GetLaunchCount() == 4)
                    {
                        m_pArrowDirObj.GetComponent<tk2dSprite>().SetSprite("aitem_arrow_idle_direction_four");
                    }
                    else
                    {
                        m_pArrowDirObj.GetComponent<tk2dSprite>().SetSprite("aitem_arrow_idle_direction");
                    }
                }
                else
                {
                    m_pArrowDirObj.GetComponent<tk2dSprite>().SetSprite("aitem_arrow_idle_direction_fourcourse");
                }
            }
        }
        if (m_kArrowItem.Count != 0)
        {
            if (m_kArrowItem[0].GetArrowType() != Arrow.ArrowType.Four)
            {
                // Vector2.Angle is unsigned (0 to 180) from straight down, so the sign comes from
                // x: (1,0) gives 90, (-1,0) gives -90, and (0,-1) gives 0.
                float angle = Vector2.Angle(new Vector2(joystickVec.x, joystickVec.y), new Vector2(0, -1));
                if (joystickVec.x < 0)
                    angle = angle * (-1);

                m_pArrowDirObj.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);

                if (this == m_pGameScene.m_pMe)
                {
                    // The marker sits 0.5 above the unit and 0.7 along the aim direction, at z -43
                    // for the local player and -5 for others. A zero direction leaves it at the
                    // base offset.
                    m_pArrowDirObj.transform.localPosition = m_kTf.localPosition + new Vector3(0.0f, 0.5f, -43f) + joystickVec.normalized * 0.7f;
                }
                else
                {

                    m_pArrowDirObj.transform.localPosition = m_kTf.localPosition + new Vector3(0.0f, 0.5f, -5f) + joystickVec.normalized * 0.7f;
                }
            }
            else
            {
                // Four-type arrows keep the fixed 45 degree rotation set in EatArrow and are only
                // moved, never re-aimed.
                if (this == m_pGameScene.m_pMe)
                {
                    m_pArrowDirObj.transform.localPosition = m_kTf.localPosition + new Vector3(0.0f, 0.5f, -43f);
                }
                else
                {

                    m_pArrowDirObj.transform.localPosition = m_kTf.localPosition + new Vector3(0.0f, 0.5f, -5f);
                }
            }
        }
    }

    /// <summary>
    /// Updates the local player's delay bar, then advances every fired arrow and removes dead
    /// pieces. When the delay is zero the bar is set to 0, which avoids dividing by zero.
    /// </summary>
    public void UpdateArrows(float fDeldu)
    {

        m_fArrowDelayTimer += fDeldu;
        if (this == m_pGameScene.m_pMe)
        {
            float value;
            if (m_fArrowDelayTime == 0.0f)
            {
                value = 0;
            }
            else
            {
                value = (m_fArrowDelayTime - m_fArrowDelayTimer) / m_fArrowDelayTime;
            }
            m_pGameScene.m_pArrowUseBtn.transform.Find("DelayBar").GetComponent<UIProgressBar>().value = value;
        }
        for (int i = 0; i < m_kArrowList.Count; i++)
        {
            
            m_kArrowList[i].UpdateArrow(this, fDeldu);

            // Removing at j and stepping back keeps the next element from being skipped. With
            // objects [a, b] and a inactive, b moves to index 0 and is checked next.
            for (int j = 0; j < m_kArrowList[i].m_pArrowObjList.Count; j++)
            {
                if (m_kArrowList[i].m_pArrowObjList[j].m_isActive == false)
                {
                    m_kArrowList[i].m_pArrowObjList.RemoveAt(j);
                    j--;
                }
            }

            // An arrow with no objects left is dropped from the list, and i steps back the same
            // way.
            if (m_kArrowList[i].m_pArrowObjList.Count == 0)
            {
                m_kArrowList.RemoveAt(i);//화살 오브젝트가 없으면 화살은 삭제
                i--;

            }
        }
    }

    /// <summary>
    /// Handles a tag request and clears the flag first, whether or not the unit is alive. A living
    /// unit shows its timer bar and is given the Tagger arrow through EatArrow, which snapshots the
    /// current ammo into m_kTempArrowItem before replacing it. TagMe is then called.
    /// </summary>
    public virtual void ChangeTaggerUse()
    {
        m_bTaggerChangeUse = false;
        if (m_isDie == false)
        {
            m_pTaggerTimer.SetActive(true);
            ArrowManager.ArrowItem tArrowItem = ArrowManager.GetInst().GetArrow(Arrow.ArrowType.Tagger);
            Arrow tArrow = new Arrow(this, tArrowItem.m_eType);
            EatArrow(tArrow, tArrowItem.m_iCount);
            SoundManager.Instance.PlayShot("snd_arrow_monster");

            TagMe();
        }
    }
    /// <summary>
    /// Ends the tagger state. It hides the timer, removes transparency and camouflage, and either
    /// restores the saved ammo or clears all arrow state and resets the local player's arrow
    /// button. It then starts the change animation, ending it after 0.4 seconds right after a
    /// respawn and 0.5 seconds otherwise.
    /// </summary>
    public void ChangeNormal()
    {
        m_pTaggerTimer.SetActive(false);
        m_isTagger = false;

        if (IsOnTransparent() == true)
        {
            RemoveTransparent();
        }

        if (IsOnCamouflage() == true)
        {
            RemoveCamouflage();
        }



        GameObject tBtn = GameObject.Find("/UI Root/Panel1/arrowUseBtn");
	
        // The restore recreates the ammo as count copies of the first saved entry's type, e.g.
        // three saved arrows come back as three arrows of the first one's type. A non-Tagger
        // EatArrow does not touch the snapshot, so clearing it afterwards is safe.
        if (m_kTempArrowItem.Count != 0)
        {
            Arrow tArrow = new Arrow(this, m_kTempArrowItem[0].m_eArrowType);
            EatArrow(tArrow, m_kTempArrowItem.Count);
            m_kTempArrowItem.Clear();
        }
        else
        {
            m_kArrowItem.Clear();
            m_fArrowDelayTime = 0;
            m_pArrowDirObj.SetActive(false);

            if (this == m_pGameScene.m_pMe)
            {
                tBtn.transform.Find("itemImg").GetComponent<UISprite>().enabled = false;
                tBtn.transform.Find("itemCount").GetComponent<UILabel>().enabled = false;

                m_pGameScene.m_pArrowUseBtn.GetComponent<game_arrowUseBtn>().m_isMoveArrow = false;
                m_pGameScene.m_pArrowUseBtn.GetComponent<game_arrowUseBtn>().m_isStopArrow = false;
                m_pGameScene.m_pArrowUseBtn.GetComponent<game_arrowUseBtn>().m_isPush = false;

                m_bArrowUsePress = false;

                m_bItemUsePress = false;
            }
        }

        if (this.m_pUser == UserManager.GetInst().m_pMe)
		{
			m_pGameScene.SetTentColor(Color.black);
		}
		m_isChangeAni = true;
        float changetime;
        if (m_isResponeAni == true)
            changetime = 0.4f;
        else
            changetime = 0.5f;
        StartCoroutine(ChangeAniEnd(changetime));
		UpdateTaggerIconState();
	}

    /// <summary>
    /// Returns the live list rather than a copy, so changes made by the caller affect the arrows
    /// this unit updates.
    /// </summary>
    public List<Arrow> GetShotArrowList()
    {
        return m_kArrowList;
    }
    /// <summary>
    /// Live held-ammo list; index 0 is the next arrow that ArrowUse will fire.
    /// </summary>
    public List<Arrow> GetOwnArrow()
    {
        return m_kArrowItem;
    }
    public void AddArrow(Arrow arrow)
    {
        if (m_isDie == true)
            return;

        m_kArrowList.Add(arrow);
    }
    /// <summary>
    /// Replaces the held ammo rather than adding to it: the list becomes count references to
    /// pArrow. Eating a Tagger arrow first copies the old ammo into m_kTempArrowItem so
    /// ChangeNormal can restore it. For the local player, picking up resets the delay (the bar then
    /// reads 0) and updates the button icon; Tagger ammo hides the count label.
    /// </summary>
    public virtual void EatArrow(Arrow pArrow, int count)
    {
        if (pArrow.m_eArrowType == Arrow.ArrowType.Tagger)
        {
            //아이템 화살 저장
            m_kTempArrowItem.Clear();
            for (int i = 0; i < m_kArrowItem.Count; i++)
            {
                m_kTempArrowItem.Add(m_kArrowItem[i]);
            }
        }
        m_kArrowItem.Clear();

        for (int i = 0; i < count; i++)
        {
            m_kArrowItem.Add(pArrow);
        }
        
        if (this == m_pGameScene.m_pMe)
        {
            GameObject tBtn = GameObject.Find("/UI Root/Panel1/arrowUseBtn");
            SoundManager.Instance.PlayShot("snd_arrow_pick");
            if (tBtn != null)
            {
                if (m_fArrowDelayTime != 0.0f)
                {
                    m_fArrowDelayTime = 0;

                }
                if (pArrow.m_eArrowType == Arrow.ArrowType.Tagger)
                {
                    tBtn.transform.Find("itemCount").GetComponent<UILabel>().enabled = false;
                    
                }
                else
                {
                    tBtn.transform.Find("itemCount").GetComponent<UILabel>().text = m_kArrowItem.Count.ToString();
                    tBtn.transform.Find("itemCount").GetComponent<UILabel>().enabled = true;

                }
                tBtn.transform.Find("itemImg").GetComponent<UISprite>().spriteName = pArrow.m_strArrowIconName;
                tBtn.transform.Find("itemImg").GetComponent<UISprite>().enabled = true;
            }

            StartCoroutine(m_pGameScene.ArrowItemEatAni());
        }

        m_pArrowDirObj.SetActive(true);

        // Four-type arrows get their 45 degree marker rotation once here, because
        // UpdateArrowDirObj never rotates them.
        if (pArrow.m_eArrowType == Arrow.ArrowType.Four)
        {
            m_pArrowDirObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
            Quaternion shootRot = Quaternion.Euler(0, 0, 45);
            m_pArrowDirObj.transform.localRotation = m_pArrowDirObj.transform.localRotation * shootRot;
        }

        UpdateArrowDirObj();
    }
    /// <summary>
    /// Fires one arrow of the first held type unless arrows are banned or the unit is locked.
    /// Firing sets the delay from the new arrow, registers it with AddArrow, launches it, and
    /// removes one ammo entry. The local player's arrow button flags are cleared whenever there was
    /// ammo, even if the shot was blocked. Running out of ammo hides the aim marker and the button
    /// icon and count.
    /// </summary>
    public void ArrowUse()
    {
        GameObject tBtn = GameObject.Find("/UI Root/Panel1/arrowUseBtn");
        if (m_kArrowItem.Count != 0)
        {
            if (m_isArrowBan == false && m_bLockMoving == false)
            {
                SoundManager.Instance.PlayShot("snd_arrow_shoot");
                Arrow tArrow = new Arrow(this, m_kArrowItem[0].GetArrowType());
                m_fArrowDelayTime = tArrow.GetDelayTime();
                m_fArrowDelayTimer = 0.0f;
                AddArrow(tArrow);
                tArrow.LaunchArrow(this);

                m_kArrowItem.RemoveAt(0);
            }
            if (this == m_pGameScene.m_pMe)
            {
          
                m_pGameScene.m_pArrowUseBtn.GetComponent<game_arrowUseBtn>().m_isMoveArrow = false;
                m_pGameScene.m_pArrowUseBtn.GetComponent<game_arrowUseBtn>().m_isStopArrow = false;
                m_pGameScene.m_pArrowUseBtn.GetComponent<game_arrowUseBtn>().m_isPush = false;

                m_bArrowUsePress = false;
            }
        }

        if (m_kArrowItem.Count != 0)
        {
            if (this == m_pGameScene.m_pMe)
            {
                tBtn.transform.Find("itemCount").GetComponent<UILabel>().text = m_kArrowItem.Count.ToString();
            }

        }
        else
        {
            m_fArrowDelayTime = 0;
            m_pArrowDirObj.SetActive(false);

            if (this == m_pGameScene.m_pMe)
            {
                tBtn.transform.Find("itemImg").GetComponent<UISprite>().enabled = false;
                tBtn.transform.Find("itemCount").GetComponent<UILabel>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Applies the damage and checks for death before any visuals, so a lethal hit calls Die from
    /// here. The damage label tween then starts from a z that depends on whether the unit is the
    /// local player. A critical hit shows red text at scale 0.8 with the critical icon, a normal
    /// hit white text at 0.6; both fade from 1 to 0 after a 0.5 second delay over 0.2 seconds.
    /// </summary>
    public void ArrowHit(int damage, bool isCritical)
    {
        OffsetHp(-damage);
        CheckHP();
        StartCoroutine(ArrowHitAni());

        m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>().text = damage.ToString();

        if (this == m_pGameScene.m_pMe)
        {
            m_pDamageLabel.GetComponent<TweenPosition>().from = new Vector3(0, 1.145f, -42.0f);
            m_pDamageLabel.GetComponent<TweenPosition>().to = new Vector3(0, 1.69f, -42.0f);
        }
        else
        {
            m_pDamageLabel.GetComponent<TweenPosition>().from = new Vector3(0, 1.145f, -4.0f);
            m_pDamageLabel.GetComponent<TweenPosition>().to = new Vector3(0, 1.69f, -4.0f);

        }
        m_pDamageLabel.GetComponent<TweenPosition>().ResetToBeginning();
        m_pDamageLabel.SetActive(true);
        m_pDamageLabel.GetComponent<TweenPosition>().PlayForward();
        float delay = 0.5f;
        float duration = 0.2f;
        if (isCritical == true)
        {
            SoundManager.Instance.PlayShot("snd_arrow_critical");
            m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>().color = new Color(1, 0, 0);
            m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>().color2 = new Color(1, 1, 1);
            m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>().scale = new Vector3(0.8f, 0.8f, 0.8f);
            m_pDamageLabel.transform.Find("damage").gameObject.SetActive(true);
            m_pDamageLabel.transform.Find("critical").gameObject.SetActive(true);


            TweenAlphaTk2D(1.0f, 0, delay, duration, m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>());
            TweenAlphaTk2D(1.0f, 0, delay, duration, m_pDamageLabel.transform.Find("critical").GetComponent<tk2dSprite>());


        }
        else
        {
            m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>().color = new Color(1, 1, 1);
            m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>().color2 = new Color(1, 1, 1);
            m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>().scale = new Vector3(0.6f, 0.6f, 0.6f);
            m_pDamageLabel.transform.Find("damage").gameObject.SetActive(true);
            m_pDamageLabel.transform.Find("critical").gameObject.SetActive(false);

            TweenAlphaTk2D(1.0f, 0, delay, duration, m_pDamageLabel.transform.Find("damage").GetComponent<tk2dTextMesh>());
        }
    }
    /// <summary>
    /// Being hit reveals the unit by removing transparency and camouflage. The mesh is tinted red
    /// for 0.5 seconds and then set back to white, with the current alpha kept in both colours.
    /// </summary>
    public IEnumerator ArrowHitAni()
    {
        if (IsOnTransparent() == true)
        {
            RemoveTransparent();
        }

        if (IsOnCamouflage() == true)
        {
            RemoveCamouflage();
        }

        m_pAni.SetMeshColor(new Color(1, 0.2f, 0.2f, m_pAni.mMeshColor.a));
        yield return new WaitForSeconds(0.5f);
        m_pAni.SetMeshColor(new Color(1, 1, 1, m_pAni.mMeshColor.a));
    }

    public void ArrowBan(bool isBan)
    {
        m_isArrowBan = isBan;
    }

    /// <summary>
    /// Applies one relay packet. Position, directions and the move and stop arrow flags are taken
    /// from every packet. The one-shot actions (item, emoticon, arrow, tag, respawn, in that order)
    /// run only when index equals m_iPacketIndex, and the counter advances only then, so a repeated
    /// index does not run them twice.
    /// </summary>
    public void RecvNetPos(uint index, Vector3 pos, Vector3 dir, Vector3 lastDir
        , bool respone, bool tagger, bool arrowUse, bool moveArrow, bool stopArrow, bool itemUse, int emoticonUse, int ddt)
    {
        m_kStartNetPos = pos;
        // Cleared on every packet, so FixedUpdate uses the unclamped interpolation for this unit
        // until something sets the flag again.
        m_bCrashWall = false;

        float deldt = ddt * 0.001f;
        m_fNetDeldu = deldt;
        if (dir != Vector3.zero)
            m_kNetOldJoyStickVec = dir;

        m_kNetOldLastJoyStickVec = lastDir;
        m_kCurArrow = dir;
        m_bMoveArrowPush = moveArrow;
        m_bStopArrowPush = stopArrow; 


        if (index == m_iPacketIndex)
        {
            if (itemUse)
            {
                ItemUse();
            }

            if (emoticonUse > 0)
            {
                StartEmoticon(emoticonUse);
            }

            if (arrowUse)
            {
                ArrowUse();
            }

            if (tagger)
            {
                ChangeTaggerUse();
            }

            if (respone)
            {
                ResponeUnit(pos);
            }

            m_iPacketIndex++;
        }


        float speed = GetSpeed();
        Vector3 collisionPos = Vector3.zero;
        // The current start point is saved so it can be put back after m_kStartPos is set to the
        // packet position for the checkpoint and collision checks.
        Vector3 tempPos = Vector3.zero + m_kStartPos;

        bool lerpFlag = false;
        // Only units that are not the local user take their movement target from the packet; for
        // the local user this method just runs the checkpoint and collision checks.
        if (UserManager.GetInst().m_pMe != m_pUser)
        {
            lerpFlag = true;
            m_kTargetPos = pos;
        }

        m_kStartPos = pos;

        m_pMapMgr.CheckPointCheck(this);
        collisionPos = CollisionCheck(dir, speed, deldt, 0.1f, lerpFlag);
        collisionPos = ObjCollisionCheck(collisionPos);

        m_kStartPos = tempPos;

        // Like RecvSingleData, the leg duration is rebuilt from the drawn position: drawn at
        // (0,0), target (3,4) and speed 5 give 1.
        if (UserManager.GetInst().m_pMe != m_pUser)
        {
            if (IsOnBuff(Buff.BuffType.TutorialStun) == false && IsStun() == false && m_bStopArrowPush == false)
            {
                m_kTargetPos = collisionPos;
            }
            //offset을 계산해서 delu를 보정

            float distance = Vector2.Distance(new Vector2(m_kTf.localPosition.x, m_kTf.localPosition.y), new Vector2(m_kTargetPos.x, m_kTargetPos.y));
            m_fDeldu = distance / speed;
            m_fMovingStep = 0.0f;

            m_kStartPos = m_kTf.localPosition;
        }
    }

    /// <summary>
    /// Builds a fixed 42-byte buffer. The fields are written in this order: user id, packet index,
    /// the tag, item and arrow press flags, the move and stop arrow flags read from the arrow
    /// button component, the emoticon id, the respawn flag, the start position x and y, and the
    /// current and last joystick x and y. The layout must match what the receiving side expects.
    /// BitConverter writes in the platform's byte order, and int.Parse throws if the unique id
    /// string is not an integer.
    /// </summary>
    public void SendArrowShareData()
    {
        var shareData = new byte[42];
        var offset = 0;

        var userId = System.BitConverter.GetBytes(int.Parse(UserManager.GetInst().m_pMe.m_strUniqueId));
        System.Array.Copy(userId, 0, shareData, offset, userId.Length);
        offset += userId.Length;

        var packetIndex = System.BitConverter.GetBytes(m_iPacketIndex);
        System.Array.Copy(packetIndex, 0, shareData, offset, packetIndex.Length);
        offset += packetIndex.Length;

        var taggeUseBytes = System.BitConverter.GetBytes(m_bTaggerChangeUse);
        System.Array.Copy(taggeUseBytes, 0, shareData, offset, taggeUseBytes.Length);
        offset += taggeUseBytes.Length;

        var itemUseBytes = System.BitConverter.GetBytes(m_bItemUsePress);
        System.Array.Copy(itemUseBytes, 0, shareData, offset, itemUseBytes.Length);
        offset += itemUseBytes.Length;

        var arrowUseBytes = System.BitConverter.GetBytes(m_bArrowUsePress);
        System.Array.Copy(arrowUseBytes, 0, shareData, offset, arrowUseBytes.Length);
        offset += arrowUseBytes.Length;

        var moveArrowBytes = System.BitConverter.GetBytes(m_pGameScene.m_pArrowUseBtn.GetComponent<game_arrowUseBtn>().m_isMoveArrow);
        System.Array.Copy(moveArrowBytes, 0, shareData, offset, moveArrowBytes.Length);
        offset += moveArrowBytes.Length;

        var stopArrowBytes = System.BitConverter.GetBytes(m_pGameScene.m_pArrowUseBtn.GetComponent<game_arrowUseBtn>().m_isStopArrow);
        System.Array.Copy(stopArrowBytes, 0, shareData, offset, stopArrowBytes.Length);
        offset += stopArrowBytes.Length;

        var emoticonBytes = System.BitConverter.GetBytes(m_iUseEmoticon);
        System.Array.Copy(emoticonBytes, 0, shareData, offset, emoticonBytes.Length);
        offset += emoticonBytes.Length;

        var isResponeStart = System.BitConverter.GetBytes(m_isResponeStart);
        System.Array.Copy(isResponeStart, 0, shareData, offset, isResponeStart.Length);
        offset += isResponeStart.Length;

        Vector2 startPos;
        // While a respawn is pending, the chosen respawn point is sent in place of the last
        // position from RecvSingleData.
        if (m_isResponeStart)
        {
           startPos  = m_vResponePos;
        }
        else
        {
            startPos.x = m_kStartSinglePos.x;
            startPos.y = m_kStartSinglePos.y;
        }

        var responeXBytes = System.BitConverter.GetBytes(startPos.x);
        System.Array.Copy(responeXBytes, 0, shareData, offset, responeXBytes.Length);
        offset += responeXBytes.Length;

        var responeYBytes = System.BitConverter.GetBytes(startPos.y);
        System.Array.Copy(responeYBytes, 0, shareData, offset, responeYBytes.Length);
        offset += responeYBytes.Length;

        var x = System.BitConverter.GetBytes(m_kNetJoyStickVec.x);
        System.Array.Copy(x, 0, shareData, offset, x.Length);
        offset += x.Length;

        var y = System.BitConverter.GetBytes(m_kNetJoyStickVec.y);
        System.Array.Copy(y, 0, shareData, offset, y.Length);
        offset += y.Length;

        var lastX = System.BitConverter.GetBytes(m_kNetLastJoyStickVec.x);
        System.Array.Copy(lastX, 0, shareData, offset, lastX.Length);
        offset += lastX.Length;

        var lastY = System.BitConverter.GetBytes(m_kNetLastJoyStickVec.y);
        System.Array.Copy(lastY, 0, shareData, offset, lastY.Length);
        offset += lastY.Length;

        RelayServer.GetInst().SendSharePacket(shareData);
    }
}
