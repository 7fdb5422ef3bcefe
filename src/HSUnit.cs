/*
 * Drives one player unit in the HideAndSick mode on top of Unit. Start loads movement, SP and HP
 * tuning from the mode settings, and GetSpeed adds a flat bonus for taggers. Input state is packed
 * into a share packet for the relay server. RecvNetPos and RecvSingleData turn incoming positions
 * into a start/target pair and a travel time, which FixedUpdate interpolates each physics step.
 * AnimationUpdate chooses clips by outcome, stun, motion and tagger role; SecondUpdate drains
 * tagger HP; TagMe stuns a newly tagged unit and shows a fading tagger icon above it.
 */
using UnityEngine;

public class HSUnit : Unit
{
	/// <summary>
	/// A value of -1 means no tagger selection yet: _TempKeyController holds the joystick still
	/// while it is -1, and RecvNetPos only overwrites it with values of 0 or more.
	/// </summary>
	public int m_iTaggerSelectorIndex = -1;



	public override void Start()
	{
		// These are assigned before base.Start so they are already set when it runs; the SP and HP
		// decrease settings are negated so they are stored as negative deltas.
		m_fBaseSpeed = GameInfoManager.GetInst().m_pHideAndSickBasicGameSetting.m_fMoveSpeed;
		m_fSpIncrease = GameInfoManager.GetInst().m_pHideAndSickBasicGameSetting.m_iIncreaseSP;
		m_fSpDecrease = -GameInfoManager.GetInst().m_pHideAndSickBasicGameSetting.m_iDecreaseSP;
		m_fHpDecrease = -GameInfoManager.GetInst().m_pHideAndSickBasicGameSetting.m_iDecreaseHP;
		m_fNormalSkillBonus = GameInfoManager.GetInst().m_pHideAndSickBasicGameSetting.m_fPlusMoveRate;
		m_fTaggerSpeedBonus = GameInfoManager.GetInst().m_pHideAndSickBasicGameSetting.m_fTaggerMoveSpeedRate;
		base.Start();
	}

	public override float GetSpeed()
	{
		// The tagger bonus is added, not multiplied: a base of 3 with a bonus of 0.5 gives 3.5.
		var result = base.GetSpeed();

		if (IsTagger())
		{
			result += m_fTaggerSpeedBonus;
		}

		return result;
	}

	public void SendHideAndSickShareData()
	{
		// The 34 bytes fit exactly if the ID, packet index, emoticon and selector fields take 4
		// bytes each, the two button flags 1 byte each, and the four floats 4 bytes each
		// (4+4+1+1+4+4+16). BitConverter writes in machine byte order.
		var data = new byte[34];
		var index = 0;

		// int.Parse throws if the unique ID is not a plain integer string.
		var tempInt = int.Parse(UserManager.GetInst().m_pMe.m_strUniqueId);
		var temp = System.BitConverter.GetBytes(tempInt);
		System.Array.Copy(temp, 0, data, index, temp.Length);
		index += temp.Length;

		temp = System.BitConverter.GetBytes(m_iPacketIndex);
		System.Array.Copy(temp, 0, data, index, temp.Length);
		index += temp.Length;

		temp = System.BitConverter.GetBytes(m_pGameScene.m_pNormalSkillBtn.GetComponent<UIButton>().state == UIButtonColor.State.Pressed);
		System.Array.Copy(temp, 0, data, index, temp.Length);
		index += temp.Length;

		temp = System.BitConverter.GetBytes(m_bItemUsePress);
		System.Array.Copy(temp, 0, data, index, temp.Length);
		index += temp.Length;

		temp = System.BitConverter.GetBytes(m_iUseEmoticon);
		System.Array.Copy(temp, 0, data, index, temp.Length);
		index += temp.Length;

		temp = System.BitConverter.GetBytes(m_iTaggerSelectorIndex);
		System.Array.Copy(temp, 0, data, index, temp.Length);
		index += temp.Length;

		temp = System.BitConverter.GetBytes(m_kStartSinglePos.x);
		System.Array.Copy(temp, 0, data, index, temp.Length);
		index += temp.Length;

		temp = System.BitConverter.GetBytes(m_kStartSinglePos.y);
		System.Array.Copy(temp, 0, data, index, temp.Length);
		index += temp.Length;

		temp = System.BitConverter.GetBytes(m_kNetJoyStickVec.x);
		System.Array.Copy(temp, 0, data, index, temp.Length);
		index += temp.Length;

		temp = System.BitConverter.GetBytes(m_kNetJoyStickVec.y);
		System.Array.Copy(temp, 0, data, index, temp.Length);
		index += temp.Length;

		RelayServer.GetInst().SendSharePacket(data);
	}

	public override void AnimationUpdate(Vector3 dir)
	{
		base.AnimationUpdate(dir);

		// Clip priority is: lose animation when dead and locked, then win or change when won, then
		// idle/stun when not moving, and run otherwise. Each clip is started only if it is not
		// already playing, so it is not restarted every frame.
		if (m_isDie && m_bLockMoving)
		{
			if (!m_pAni.IsPlaying(m_strAniLoseName))
			{
				m_pAni.Play(m_strAniLoseName);
			}
		}
		else
		{
			if (m_isWin)
			{
				if (m_isChangeAni)
				{
					if (!m_pAni.IsPlaying(m_strAniChangeName))
						m_pAni.Play(m_strAniChangeName);
				}
				else
				{
					if (!m_pAni.IsPlaying(m_strAniWinName))
						m_pAni.Play(m_strAniWinName);
				}
			}			
			else
			{
				if (dir == Vector3.zero || IsOnBuff(Buff.BuffType.TutorialStun) || IsStun())
				{
					if (m_isChangeAni)
					{
						// While changing, a tagger plays m_strAniChangeName and a non-tagger plays
						// m_strAniTagChangeName; stun clips are not reached in this state.
						if (!m_pAni.IsPlaying(m_strAniChangeName) && !m_pAni.IsPlaying(m_strAniTagChangeName))
						{
							if (IsTagger())
							{
								m_pAni.Play(m_strAniChangeName);
							}
							else
							{
								m_pAni.Play(m_strAniTagChangeName);
							}
						}
					}
					else
					{
						if (IsOnBuff(Buff.BuffType.TutorialStun) || IsStun())
						{
							if (IsTagger())
							{
								if (!m_pAni.IsPlaying(m_strAniTagStunName))
									m_pAni.Play(m_strAniTagStunName);
							}
							else
							{
								if (!m_pAni.IsPlaying(m_strAniStunName))
									m_pAni.Play(m_strAniStunName);
							}
						}
						else
						{
							if (IsTagger())
							{
								if (!m_pAni.IsPlaying(m_strAniTagIdleName))
								{
									m_pAni.Play(m_strAniTagIdleName);
								}
							}
							else
							{
								if (!m_pAni.IsPlaying(m_strAniSideIdleName))
								{
									m_pAni.Play(m_strAniSideIdleName);
								}
							}

						}
					}
				}
				else
				{
					if (IsTagger())
					{
						if (!m_pAni.IsPlaying(m_strAniTagRunName))
						{
							m_pAni.Play(m_strAniTagRunName);
						}
					}
					else
					{
						if (!m_pAni.IsPlaying(m_strAniSideName))
						{
							m_pAni.Play(m_strAniSideName);
						}
					}
				}
			}			
		}		
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();

		if (UserManager.GetInst().m_pMe == m_pUser || m_bCrashWall)
		{
			// Vector3.Lerp clamps the step to 0..1, so the local unit or a wall-blocked unit stops
			// at the target.
			m_kTf.localPosition = Vector3.Lerp(m_kStartPos, m_kTargetPos, m_fMovingStep);
		}
		else
		{
			// This formula does not clamp, so a remote unit keeps moving past the target along the
			// same line once m_fMovingStep exceeds 1.
			m_kTf.localPosition = (1f - m_fMovingStep) * m_kStartPos + m_fMovingStep * m_kTargetPos;
		}

		if (m_pBush)
		{
			// Inside a bush the unit takes a z one unit below the bush's z; elsewhere z is world y
			// minus 100.01, so depth follows vertical position.
			m_kTf.localPosition = new Vector3(m_kTf.localPosition.x, m_kTf.localPosition.y, m_pBush.m_kTf.position.z - 1f);
		}
		else
		{
			m_kTf.localPosition = new Vector3(m_kTf.localPosition.x, m_kTf.localPosition.y, m_kTf.position.y - 100f - 0.01f);
		}

		if (m_pNetDirObj != null)
		{
			UpdateNetDirObj();
		}
	}

	public void RecvNetPos(uint index, Vector3 pos, Vector3 dir, bool skill1, bool itemUse, int emoticonUse, int taggerselector, int ddt)
	{
		m_kStartNetPos = pos;
		m_bCrashWall = false;

		// ddt is in milliseconds: 50 becomes 0.05 seconds.
		var dt = ddt * 0.001f;
		m_fNetDeldu = dt;

		if (dir != Vector3.zero)
		{
			m_kNetOldJoyStickVec = dir;
		}

		m_kCurArrow = dir;

		// Item use, emoticon, selector choice and the skill run only for the packet whose index
		// matches the expected one, which is then advanced. A repeated or skipped index still
		// moves the unit but does not repeat those actions.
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

			if (taggerselector >= 0)
			{
				m_iTaggerSelectorIndex = taggerselector;
                m_pGameScene.SelectorData(m_pUser.m_strUniqueId, taggerselector);
			}

			NormalSkill(dir, skill1, dt);
			m_iPacketIndex++;
		}

		var speed = GetSpeed();

		var dstVec = Vector3.zero;
		// Adding to Vector3.zero takes a copy of m_kStartPos, because m_kStartPos is set to the
		// packet position for the checkpoint and collision checks and must be restored afterwards.
		var pos1 = Vector3.zero + m_kStartPos;
		var crashWall = false;

		// For a remote unit the target is first set to the received position and wall collision is
		// requested.
		if (UserManager.GetInst().m_pMe != m_pUser)
		{
			crashWall = true;
			m_kTargetPos = pos;
		}

		m_kStartPos = pos;
		m_pMapMgr.CheckPointCheck(this);

		dstVec = CollisionCheck(dir, speed, dt, 0.1f, crashWall);
		dstVec = ObjCollisionCheck(dstVec);

		m_kStartPos = pos1;

		// The local unit's target is not changed here; only a remote unit is retargeted.
		if (UserManager.GetInst().m_pMe != m_pUser)
		{
			if (!IsOnBuff(Buff.BuffType.TutorialStun) && !IsStun())
			{
				m_kTargetPos = dstVec;
			}

			var realDistance = Vector2.Distance(new Vector2(m_kTf.localPosition.x, m_kTf.localPosition.y), new Vector2(m_kTargetPos.x, m_kTargetPos.y));
			// Travel time is distance over speed: 2 units at speed 4 gives 0.5 seconds.
			m_fDeldu = realDistance / speed; //네트상 이동시간 게산

			m_fMovingStep = 0f;
			m_kStartPos = m_kTf.localPosition; //시작점 변경(너무 순간이동하는걸 방지하기 위해서)
		}
	}
	public override void RecvSingleData(Vector3 pos, Vector3 dir, Vector3 lastDir, int ddt)
	{
		base.RecvSingleData(pos, dir, lastDir, ddt);

		m_kStartPos = pos;
        m_kStartSinglePos = pos;

		dir.Normalize();
		// The normalized direction and m_kStartSinglePos are what SendHideAndSickShareData later
		// writes into the packet.
		m_kNetJoyStickVec = dir;
		m_kNetLastJoyStickVec = lastDir;

		var dt = ddt / 1000f;		
		if (dir != Vector3.zero)
		{
			m_kOldJoyStickVec = dir;
		}

		var speed = GetSpeed();
		m_fDeldu = dt;

		var dstVec = Vector3.zero;

		// The fourth argument receives dt here, where RecvNetPos passes a fixed 0.1.
		dstVec = CollisionCheck(m_kNetJoyStickVec, speed, dt, dt, true);
		dstVec = ObjCollisionWallCheck(dstVec);//타겟 위치 설정

		if (!IsOnBuff(Buff.BuffType.TutorialStun) && !IsStun())
		{
			m_kTargetPos = dstVec;
		}		

		var realDistance = Vector2.Distance(new Vector2(m_kTf.localPosition.x, m_kTf.localPosition.y), new Vector2(m_kTargetPos.x, m_kTargetPos.y));

		// m_fOldDeldu keeps the value m_fDeldu has just before it is replaced by the travel time;
		// it was set to dt above.
		m_fOldDeldu = m_fDeldu;
		m_fDeldu = realDistance / speed;//타겟포지션 설정

		// Restarting the step from the drawn position makes FixedUpdate interpolate from where the
		// unit appears toward the new target.
		m_fMovingStep = 0;
		m_kStartPos = m_kTf.localPosition;	

		
	}

	public override void SecondUpdate()
	{
		base.SecondUpdate();

		//hp 감소 홀
		if (IsTagger() && !m_pGameScene.m_isGameOver)
		{
			// A tagger loses HP on each call unless the game is over, it is under FirstStun or
			// AfterStun, or it is locked while the tutorial is on.
			if (!m_bLockMoving || !Tutorial.GetInst().IsEnable())
			{
				if (!IsOnBuff(Buff.BuffType.FirstStun) && !IsOnBuff(Buff.BuffType.AfterStun))
				{
					OffsetHp(m_fHpDecrease);
				}
			}
		}
    }

    public override void _TempKeyController()
    {
        base._TempKeyController();
        //타거 결정 될때 까지 가만히 있는다!!
        if (GetTaggers().Count == 0 && m_iTaggerSelectorIndex == -1 && !Tutorial.GetInst().IsEnable())
        {
            // Until any tagger exists or a selector index has been received, joystick input is
            // zeroed, except in the tutorial.
            m_kJoyStickVec = Vector2.zero;
        }
    }

	public override void TagMe()
	{
		base.TagMe();

		if(m_pGameScene.m_pMe == this)
		{
            HiddenConditionManager.GetInst().IncreaseValue((int)Enums.HiddenConditionID.AlwaysBeenIt, 1);
		}

		// Tag type 0 applies FirstStun and 1 applies AfterStun; any other value applies no stun.
		if (m_iTagType == 0)
		{
			var Hit = new Buff(this, Buff.BuffType.FirstStun);
			AddBuff(Hit);
		}
		else if (m_iTagType == 1)
		{
			var HitWeak = new Buff(this, Buff.BuffType.AfterStun);
			AddBuff(HitWeak);
		}

		var pTaggerIconEft = Object.Instantiate(ResourcesManager.GetInst().GetUiResources("ui_tagger_icon")) as GameObject;
		pTaggerIconEft.transform.parent = gameObject.transform;

		//주인공은 별도로 계층이 다름
		if (m_pUser == UserManager.GetInst().m_pMe)
		{
			pTaggerIconEft.transform.localPosition = new Vector3(0, 1.5f, -41f);
		}
		else
		{
			pTaggerIconEft.transform.localPosition = new Vector3(0, 1.5f, -1f);
		}
		// This scale is replaced two lines below by the unit's own local scale.
		pTaggerIconEft.transform.localScale = Vector3.one;
		m_pTaggerIconTf = pTaggerIconEft.transform;

		m_pTaggerIconTf.localScale = transform.localScale;
		m_pTaggerIconTf.GetChild(0).GetComponent<TextMesh>().text = LanguageManager.GetInst().GetText("TAGGER");
		// The label and every child text mesh under it get the same localized text.
		for (int i = 0; i < m_pTaggerIconTf.GetChild(0).childCount; i++)
		{
			m_pTaggerIconTf.GetChild(0).GetChild(i).GetComponent<TextMesh>().text = LanguageManager.GetInst().GetText("TAGGER");
		}

		if (m_pUser == UserManager.GetInst().m_pMe)
		{
			// The icon bobs between y 1.5 and 1.65 every 0.2 seconds, keeping the z chosen above.
			iTween.MoveTo(pTaggerIconEft, iTween.Hash("position", new Vector3(0, 1.65f, -41f), "time", 0.2f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine, "islocal", true));
		}
		else
		{
			iTween.MoveTo(pTaggerIconEft, iTween.Hash("position", new Vector3(0, 1.65f, -1f), "time", 0.2f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine, "islocal", true));
		}

        // After 3 seconds the icon's sprite and text alpha fade from 1 to 0 over 0.5 seconds, and
        // then the icon is destroyed. The null checks use Unity's overloaded comparison, which
        // also treats an already destroyed object as null.
        iTween.ValueTo(pTaggerIconEft,
            iTween.Hash("from", 1,
            "to", 0,
            "delay", 3f,
            "time", 0.5f,
            "onupdate", (System.Action<float>)((float newVal) =>
            {
                if (pTaggerIconEft != null)
                {
                    var effectSprite = pTaggerIconEft.GetComponent<tk2dSprite>();
                    var effectColor = effectSprite.color;
                    effectColor.a = newVal;
                    effectSprite.color = effectColor;

                    var textMesh = pTaggerIconEft.transform.GetChild(0).GetComponent<TextMesh>();
                    var textMeshColor = textMesh.color;
                    textMeshColor.a = newVal;
                    textMesh.color = textMeshColor;

                    for (int i = 0; i < pTaggerIconEft.transform.GetChild(0).childCount; i++)
                    {
                        var child = pTaggerIconEft.transform.GetChild(0).GetChild(i).GetComponent<TextMesh>();
                        var color = child.color;
                        color.a = newVal;
                        child.color = color;
                    }
                }
            }),
            "oncomplete", (System.Action<object>)(x =>
            {
                if (pTaggerIconEft != null)
                {
                    Object.Destroy(pTaggerIconEft);
                    m_pTaggerIconTf = null;
                }
            })));

		m_pGameScene.NoticeText(this);
	}
}
