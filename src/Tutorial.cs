/*
 * Runs a scripted single-player tutorial match as a numbered step machine. StartTutorial builds
 * room entries for the local player and an AI opponent, then loads the tutorial map. OpenGameScene
 * is called once the game scene exists; it captures the units and runs step 0. Each case in
 * StepProcess sets up UI, locks and opponent moves, and stores the step to run next in
 * m_iNextStep. NextStepTouch, the game-event hooks such as CheckPointIn, EatItemBox or TagEvent,
 * and the timer in Update move to that step. Clear ends the run and either requests a one-time
 * reward or returns to the lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ChemiJson;
 
internal class Tutorial
{
	/// <summary>
	/// Created lazily by GetInst and dropped by Destroy, so all step state lives as long as this
	/// reference does.
	/// </summary>
	private static Tutorial m_pInst = null;

	private bool		m_isEnable;				//튜토리얼 사용중.

	public bool		    m_isRecved;
	/// <summary>
	/// Start of the current 0.1 second broadcast slot used by Update; stays at 0 until the first
	/// Update catches it up.
	/// </summary>
	private float		m_fMsgTime;

	//튜토리얼 컨트롤 데이터
	private int			m_iStep;
	/// <summary>
	/// When true, Update stops sending the local moving data through SendSingleMovingData. Steps
	/// that show a notice set it, and steps that resume play clear it.
	/// </summary>
	private bool		m_isDelduLock;
	/// <summary>
	/// Counts SP pickups by the local unit. Only StartTutorial resets it, so it keeps rising after
	/// the threshold in EatSp is reached.
	/// </summary>
	private int         m_iSpEatCount;
    /// <summary>
    /// Countdown in seconds for a delayed change of m_isDelduLock started by SetDelayDelduLock; 0
    /// means no change is pending.
    /// </summary>
    private float       m_fLockCtrlTime;
    private bool        m_isNewLockValue;
    /// <summary>
    /// Countdown in seconds before Update calls NextStepTouch by itself; 0 or less means the step
    /// waits for an external call.
    /// </summary>
    private float       m_fNextStepTime;
    /// <summary>
    /// Set by ExceptionMsg so the next NextStepTouch only closes the message and unlocks, leaving
    /// m_iStep unchanged.
    /// </summary>
    private bool        m_isJustCloseNextStep;
    /// <summary>
    /// Step that NextStepTouch switches to. Every StepProcess case writes it, and NetAttacked
    /// overrides it.
    /// </summary>
    private int         m_iNextStep;
	/// <summary>
	/// Checkpoint the local unit last entered. While it is non-zero, further checkpoints are
	/// ignored until the unit enters point 0.
	/// </summary>
	private int         m_iLastPointId;
    /// <summary>
    /// Time.time at StartTutorial, used for the duration that Clear reports.
    /// </summary>
    private float       m_fTutoTime;

	private JsonObjectCollection m_pRecvCol;
	private game_sceneMaker m_pGameScene;
	private game_tutorialMaker m_pTutorialScene;
	private Unit			m_pMe;
	private User			m_pComUser;
	private HSComUnit		m_pCom;
	/// <summary>
	/// Transparency buff put on the com unit in step 300 and ended in step 350 by zeroing its
	/// duration.
	/// </summary>
	private Buff			m_pComTPBuff;
	/// <summary>
	/// Item box opened at step 460, kept so that step 480 can unlock its progress bar.
	/// </summary>
	private ItemBox_obj		m_pMyCurseBox;
	/// <summary>
	/// Text shown by ExceptionMsg. Steps 180, 300, 420 and 460 replace it with the warning for
	/// their stage.
	/// </summary>
	private string			m_strExceptionMsg;
    public bool             m_isFirstClear;
	/// <summary>
	/// Creates the instance on first call and returns the same one until Destroy clears it.
	/// </summary>
	static public Tutorial GetInst( )
	{
		if( m_pInst == null ) {
			m_pInst = new Tutorial( );
		}

		return m_pInst;
	}

	/// <summary>
	/// Later GetInst calls build a fresh instance with every field back at its default.
	/// </summary>
	static public void Destroy( )
	{
		m_pInst = null;
	}
	
	public bool IsEnable()
	{
		return m_isEnable;
	}

	/// <summary>
	/// Sets solo mode, resets the per-run counters, registers the local player and the AI as room
	/// users, then loads the game scene. OpenGameScene must come after this, since it needs the com
	/// user added here.
	/// </summary>
	public void StartTutorial()
	{
        UserManager.GetInst().ModeChange((int)enumMatchType.E_SOLO);

		m_isEnable = true;
        m_iLastPointId = 0;
        m_iSpEatCount = 0;
        m_fTutoTime = Time.time;
        m_isFirstClear = false;

		//방목록 데이터 생성
		JsonObjectCollection roomBase = new JsonObjectCollection(  );
		// int.Parse throws a FormatException if the player id is not a plain integer.
		roomBase.Add( new JsonNumericValue("srl"			, int.Parse( PlayerManager.GetInst(  ).GetId( )))	);

		JsonObjectCollection roomHash = new JsonObjectCollection( "hash" );
		{
            int iMode = UserManager.GetInst().m_iGameMode;
            // Games played in the current mode: wins plus losses.
            int iTlyWinLose = PlayerManager.GetInst().GetModeData(iMode).m_iLoseCount + PlayerManager.GetInst().GetModeData(iMode).m_iWinCount;
            int iTlyWin = PlayerManager.GetInst().GetModeData(iMode).m_iWinCount;
            float fWinRate;
            // With no games played, the rate is forced to 0 instead of dividing 0 by 0.
            if (iTlyWinLose == 0)
            {
                fWinRate = 0.0f;
            }
            else
            {
                fWinRate = (float)iTlyWin / (float)iTlyWinLose;
            }

            roomHash.Add(new JsonStringValue("userName", PlayerManager.GetInst().GetShowName()));
            // Stored as a truncated whole percent. For example, 3 wins of 4 games gives 0.75 and
            // then 75; 2 of 3 gives 66.
            roomHash.Add(new JsonNumericValue("winRate", (int)(fWinRate * 100f)));
            roomHash.Add(new JsonBooleanValue("isReady", true ));
			roomHash.Add(new JsonNumericValue("team"				, 0)						);
			roomHash.Add(new JsonNumericValue("prevSeasonRank"		, 0)						);

			JsonArrayCollection badgeList = new JsonArrayCollection( "badgeList" );
			{
				// One badge grade per match type, taken from that type's total score.
				for( int i = 0; i < (int)enumMatchType.COUNT; ++i )
				{
					badgeList.Add( new JsonNumericValue( ExpTable.GetInst(  ).GetGradeByRankPoint( PlayerManager.GetInst(  ).GetTotalScore( i ))));
				}
			}
			roomHash.Add( badgeList );

			roomHash.Add(new JsonStringValue("country", PlayerManager.GetInst().m_strNationCode));
			JsonObjectCollection charInfo = new JsonObjectCollection( "charInfo" );
			{
				// Fixed character and empty skill slots for the tutorial, whatever the player's
				// own loadout.
				charInfo.Add( new JsonNumericValue( "charSrl"			, 100						 ));
				charInfo.Add( new JsonNumericValue( "skill1Slot"		, 0							 ));
				charInfo.Add( new JsonNumericValue( "skill2Slot"		, 0							 ));
				charInfo.Add( new JsonNumericValue( "skill3Slot"		, 0							 ));
				charInfo.Add( new JsonNumericValue( "openSkillSlot"		, 1							 ));
				charInfo.Add( new JsonBooleanValue( "isRandomChar"		, false						 ));
			}
			roomHash.Add( charInfo );
		}
		roomBase.Add( roomHash );

        JsonArrayCollection pUserCol = new JsonArrayCollection();
        pUserCol.Add(roomBase);
        // Initialises the user list from the local player's entry alone; AddAIComUser adds the
        // opponent afterwards.
        UserManager.GetInst().InitUserList(pUserCol);

		AddAIComUser();
		GameStart();
	}

	public void GameStart()
	{
        PlayerManager.GetInst().SingleGame = true;
        UserManager.GetInst().GetUser(0).m_iSequence = 3;
        // Fixed seed, set before LoadMap, so the map's random parts come out the same on every
        // run.
        MapManager.GetInst().SetRandomSeed(7605621);

        MapManager.GetInst().LoadMap("tuto_map");
		AutoFade.LoadLevel( "Game", 0.3f, 0.3f, Color.black );
	}

	/// <summary>
	/// Binds the com unit from the user added by AddAIComUser and turns off its thinking, so only
	/// the scripted MoveTo calls move it. Then it starts the machine at step 0.
	/// </summary>
	public void OpenGameScene( game_sceneMaker pGameScene, Unit pMe )
	{
		m_pGameScene = pGameScene;
		m_pMe = pMe;
		// The cast yields null if the com unit is not an HSComUnit, and the next line would then
		// throw.
		m_pCom = m_pComUser.m_pUnit as HSComUnit;
		m_pCom.m_isEnableThink = false;
		m_pTutorialScene = GameObject.Find( "TutorialSceneMaker" ).GetComponent< game_tutorialMaker >( );

		m_iStep = 0; //첫 스텝.
		StepProcess( );
	}

	/// <summary>
	/// Shows the notice panel with the given text and drops the GUI camera depth to 0. HideNotice
	/// restores depth 3, so the two must stay paired.
	/// </summary>
	public void Notice( string strText )
	{
		GameObject.Find( "GUI Camera" ).GetComponent< Camera >( ).depth = 0;
		m_pGameScene.m_pTutorialPanel.transform.Find( "noticeBg" ).gameObject.SetActive( true );
		m_pGameScene.m_pTutorialPanel.transform.Find( "noticeBg/Label" ).GetComponent< UILabel >( ).text = strText;
	}

	private void SetJoysticGuiderVisible(bool bShow)
	{
		m_pGameScene.m_pTutorialPanel.transform.Find( "joysticGuider" ).gameObject.SetActive( bShow );
	}

	private void SetItemGuiderVisible(bool bShow)
	{
		m_pGameScene.m_pTutorialPanel.transform.Find( "itemGuider" ).gameObject.SetActive( bShow );
	}

	private void SetSkillGuiderVisible(bool bShow)
	{
		m_pGameScene.m_pTutorialPanel.transform.Find( "skillGuider" ).gameObject.SetActive( bShow );
	}

	private void HideNotice( )
	{
		GameObject.Find( "GUI Camera" ).GetComponent< Camera >( ).depth = 3;
		m_pGameScene.m_pTutorialPanel.transform.Find( "noticeBg" ).gameObject.SetActive( false );
	}

	/// <summary>
	/// Advances to m_iNextStep and runs its setup, unless an exception message is open. In that
	/// case the call only dismisses the message and restores movement and broadcasting. It is
	/// called externally, by Update when a delay ends, and by the event hooks below.
	/// </summary>
	public void NextStepTouch( )
	{
		if( !m_isJustCloseNextStep ) {
			m_iStep = m_iNextStep;
			StepProcess( );
		}
		else {
			HideNotice( );
			m_pMe.SetMovingLock( false );
			m_isDelduLock = false;
			SetVisibleTouchIcon(false);
			m_isJustCloseNextStep = false;
		}
	}

	public void SetVisibleTouchIcon(bool bShow)
	{
		m_pGameScene.m_pTutorialPanel.transform.Find("touchIcon").gameObject.SetActive(bShow);
	}

	/// <summary>
	/// Starts the auto-advance countdown checked in Update. A value of 0 leaves it idle, so the
	/// step waits for NextStepTouch.
	/// </summary>
	private void NextStepDelay( float fTime )
	{
		m_fNextStepTime = fTime;
	}

	/// <summary>
	/// Freezes movement and broadcasting and shows m_strExceptionMsg. It also arms
	/// m_isJustCloseNextStep, so the next NextStepTouch just closes this message instead of
	/// changing step.
	/// </summary>
	private void ExceptionMsg( )
	{
		m_pMe.SetMovingLock( true );
		m_isDelduLock = true;			
		SetVisibleTouchIcon( true );
		m_isJustCloseNextStep = true;
		Notice( m_strExceptionMsg );
	}

	/// <summary>
	/// Handles the local unit entering checkpoint tiles. Reaching the expected point at the right
	/// step advances; reaching a point too early or too late pushes the unit back with MoveBack and
	/// shows the exception message.
	/// </summary>
	public void CheckPointIn( Unit pUnit, int iPointId )
	{
        if( m_pMe != pUnit ) {
            return;
        }

        // Point 0 re-arms detection. Any other point is handled once, until the unit passes
        // through point 0 again.
        if( iPointId == 0 ) {
            m_iLastPointId = 0;
            return;
        }
        else if( m_iLastPointId != 0 ) {
            return;
        }

        m_iLastPointId = iPointId;

        if( iPointId == 1 ) {
            if( m_iStep == 120 ) {
                NextStepTouch( );
            }
        }
        else if( iPointId == 3 ) {
            if( m_iStep == 220 ) {
                NextStepTouch();
            }
            else if( m_iStep < 220 ) {
                MoveBack( pUnit, 1 );
                ExceptionMsg( );
            }
        }
        else if( iPointId == 5 ) {
            // Point 5 never advances the tutorial; before step 320 it only pushes the unit back.
            if( m_iStep < 320 ) {
                MoveBack( pUnit, 3 );
                ExceptionMsg( );
            }
        }
        else if( iPointId == 6 ) {
            if( m_iStep == 440 ) {
                NextStepTouch();
            }
            else if( m_iStep < 440 ) {
                MoveBack( pUnit, 1 );
                ExceptionMsg();
            }
            else if( m_iStep > 440 ) {
                // Past step 440 the unit is pushed in the other direction, with arrow 9.
                MoveBack( pUnit, 9 );
                ExceptionMsg();
            }

        }
	}

	/// <summary>
	/// At step 380, hitting the com unit with a net jumps straight to step 400 instead of the usual
	/// 390, leaving the 380/390 loop.
	/// </summary>
	public void NetAttacked( Unit pUnit, Unit pTarget )
	{
		if( m_pMe == pUnit ) {
			if( m_pCom == pTarget ) {
				if( m_iStep == 380 ) {
					m_iNextStep = 400;
					NextStepTouch( );
				}
			}
		}
	}

	/// <summary>
	/// At step 380, using an item schedules a one-second auto-advance to step 390. Step 400 clears
	/// that timer if the net hit arrives first.
	/// </summary>
	public void ItemUse( Unit pUnit, Buff pItem )
	{
		if( m_pMe == pUnit ) {
			if( m_iStep == 380 ) {
				NextStepDelay( 1.0f );
			}
		}
	}

	/// <summary>
	/// Grants the box's item, with its type chosen by the current step, then advances. Any step not
	/// listed, such as 180, gives HPPlus.
	/// </summary>
	public void EatItemBox( Unit pUnit )
	{
		Buff.BuffType iType = Buff.BuffType.HPPlus;

		if( m_iStep == 200 ) {
			iType = Buff.BuffType.HPPlus;
		}
		else if( m_iStep == 250 ) {
			iType = Buff.BuffType.SightDecreaseAll;
            // Points the follow camera back at the local unit, undoing the switch to the com unit
            // made in step 250.
            tk2dTileMapDemoFollowCam pCamFollow = GameObject.Find("/tk2dCamera").GetComponent<tk2dTileMapDemoFollowCam>();
			GameObject pTarget = m_pMe.gameObject;
            pCamFollow.target = pTarget.transform;

            Vector3 vecTargetPos = pCamFollow.transform.localPosition;
            vecTargetPos.x = pTarget.transform.localPosition.x;
            vecTargetPos.y = pTarget.transform.localPosition.y;
            pCamFollow.transform.TransformPoint(vecTargetPos.x, vecTargetPos.y, pCamFollow.transform.localPosition.z);
		}
		else if( m_iStep == 300 ) {
			iType = Buff.BuffType.NetAttack;
		}
		else if( m_iStep == 480 ) {
			iType = Buff.BuffType.HPMinusAll_M;
		}

		Buff pBuff = new Buff( pUnit, iType );
		// Buffs flagged m_isHave go through EatItem; the rest go through AddBuff.
		if( pBuff.m_isHave ) {
			pUnit.EatItem( pBuff ); 
		}
		else {
			pUnit.AddBuff( pBuff );
		}

		// Advances whichever unit picked the box up.
		NextStepTouch( );
	}

	/// <summary>
	/// Advances only when the local unit has picked up at least 6 SP and the step is 160. The count
	/// keeps rising, so later pickups still pass the threshold.
	/// </summary>
	public void EatSp( Unit pUnit )
	{
		if( pUnit == m_pMe ) {
			++m_iSpEatCount;
 			if( m_iSpEatCount >= 6 ) {
				if( m_iStep == 160 ) {
					NextStepTouch( );	
				}
			}
		}
	}

	/// <summary>
	/// Runs the setup for m_iStep. Each case sets the UI, the movement and broadcast locks, and
	/// m_iNextStep; advancing happens later through NextStepTouch. A step not listed does nothing.
	/// </summary>
	public void StepProcess( )
	{
		switch( m_iStep ) {
			// 게임시작-카운트다운
			case 0:
			{
				m_pGameScene.m_pStartCountSpr.gameObject.SetActive( false );
				m_pGameScene.m_pTutorialPanel.SetActive( true );

				m_pMe.SetMovingLock( true );
				Notice( LanguageManager.GetInst().GetText("TUTORIALTEXT_1") );
				SetVisibleTouchIcon( true );
				m_isDelduLock = true;
				m_iNextStep = 2;
				// A delay of 0 leaves the timer idle, so step 2 waits for NextStepTouch.
				NextStepDelay( 0f );
			}
			break;

			// 출발-기본설명(지형지물)-5.5초뒤 다음스텝
			case 2:
			{
				m_pGameScene.m_pStartCountSpr.gameObject.SetActive( true );
				m_pGameScene.m_pTutorialPanel.SetActive( true );

				HideNotice( );
				SetVisibleTouchIcon( false );
				m_isDelduLock = false;
				// 5.5 seconds later, Update advances to step 41.
				NextStepDelay( 5.5f );
                m_iNextStep = 41;
			}
			break;

			// 게임설명
			case 41:
			{
				Notice( LanguageManager.GetInst().GetText("TUTORIALTEXT_80") );
				SetVisibleTouchIcon( true );
				m_isDelduLock = true;
				m_iNextStep = 90;
			}
			break;

			// 상대 이동
			case 90:
			{
				m_isDelduLock = false;
				SetVisibleTouchIcon( false );
				HideNotice( );
				// Scripted move of the com unit, whose own thinking is off since OpenGameScene.
				m_pCom.MoveTo( new Algorithms.Point( 13, 16 ) );
				m_pTutorialScene.ShowExclamationMark( m_pMe );
				NextStepDelay( 4.0f );
				m_iNextStep = 120;
			}
			break;

			// 1번 체크포인트 표시
			case 120:
			{
                AttachCheckPointArrow(1);
				m_isDelduLock = false;
				m_pMe.SetMovingLock( false );
				SetVisibleTouchIcon( false );
				HideNotice( );
				m_iNextStep = 130;
			}
			break;
			// sp 설명
			case 130:
			{
				SetJoysticGuiderVisible( false );
				m_pTutorialScene.DetachGroundArrows( );

				Notice( LanguageManager.GetInst().GetText("TUTORIALTEXT_180") );
				m_isDelduLock = true;
				m_pMe.SetMovingLock( true );
				SetVisibleTouchIcon( true );
				m_pTutorialScene.AttachSpArrow( );
				m_iNextStep = 180;
			}
			break;

			// 아이템창 지형지물 설명
			case 180:
			{
				m_pTutorialScene.DetachGroundArrows( );
				m_pTutorialScene.AttachItemBoxArrow( false );
				m_isDelduLock = false;
				m_pMe.SetMovingLock( false );
				SetVisibleTouchIcon( false );
				HideNotice( );
				// Warning shown if the unit reaches checkpoint 3 before step 220.
				m_strExceptionMsg = LanguageManager.GetInst().GetText("TUTORIALTEXT_300");
				m_iNextStep = 220;
			}
			break;

			// 아이템 상자 먹기
			case 220:
			{
				m_pTutorialScene.DetachObjArrows( );
				AttachCheckPointArrow( 3 );
				m_iNextStep = 250;
			}
			break;

			// 상대편 추적
			case 250:
			{
                m_pTutorialScene.DetachGroundArrows();
                // The camera follows the com unit while the local unit is frozen; EatItemBox at
                // this step switches it back.
                tk2dTileMapDemoFollowCam pCamFollow = GameObject.Find("/tk2dCamera").GetComponent<tk2dTileMapDemoFollowCam>();
                GameObject pTarget = m_pCom.gameObject;
                pCamFollow.target = pTarget.transform;

                Vector3 vecTargetPos = pCamFollow.transform.localPosition;
                vecTargetPos.x = pTarget.transform.localPosition.x;
                vecTargetPos.y = pTarget.transform.localPosition.y;
                pCamFollow.transform.TransformPoint(vecTargetPos.x, vecTargetPos.y, pCamFollow.transform.localPosition.z);
				m_isDelduLock = false;
				m_pMe.SetMovingLock( true );
				SetVisibleTouchIcon( false );
				HideNotice( );
				m_pCom.MoveTo( new Algorithms.Point( 14, 18 ) );
				m_iNextStep = 260;
			}
			break;

			// 시야 축소
			case 260:
			{
				NextStepDelay( 2.0f );
				m_iNextStep = 300;
			}
			break;

			// 공격 아이템 상자, 시야 원복시키고, 상대는 다른 곳으로 이동
			case 300:
			{
				RemoveSightBuff( );
				m_pTutorialScene.AttachItemBoxArrow( false );
				m_isDelduLock = false;
				m_pMe.SetMovingLock( false );
				SetVisibleTouchIcon( false );
				HideNotice( );
				m_strExceptionMsg = LanguageManager.GetInst().GetText("TUTORIALTEXT_" + m_iStep );
				m_iNextStep = 330;

				// 상대는 얼른 숨는다!
				m_pCom.MoveTo( new Algorithms.Point( 16, 32 ) );
				m_pComTPBuff = new Buff( m_pCom, Buff.BuffType.Transparent );
				// A duration of 9999 keeps the com unit transparent until step 350 zeroes it.
				m_pComTPBuff.m_fDuringTime = 9999.0f;
                m_pCom.AddBuff(m_pComTPBuff);
			}
			break;

			// 아이템 사용 설명
			case 330:
			{
				Notice( LanguageManager.GetInst().GetText( "TUTORIALTEXT_" + m_iStep ) );
				m_pTutorialScene.DetachObjArrows( );
				m_isDelduLock = true;
				m_pMe.SetMovingLock( true );
				SetVisibleTouchIcon( true );
				m_iNextStep = 350;
			}
			break;

			// 상대는 온다!
			case 350:
			{
				m_pMe.SetLockItemUse( true );
				SetItemGuiderVisible( true );
				m_isDelduLock = false;
				HideNotice( );
				SetVisibleTouchIcon( false );

				m_pTutorialScene.ShowExclamationMark( m_pMe );
				// Zeroing the remaining time ends the transparency buff from step 300.
				m_pComTPBuff.m_fDuringTime = 0.0f; // 꺼져라!

				NextStepDelay( 2.0f );
				m_iNextStep = 380;
			}
			break;
			
			// Steps 380 and 390 alternate: using an item leads to 390, which hands over a net item
			// and returns to 380. A net hit on the com unit leaves for 400 through NetAttacked.
			case 380:
			{
				m_isDelduLock = false;
				m_pMe.SetLockItemUse( false );
				SetVisibleTouchIcon( false );
				HideNotice( );
				m_iNextStep = 390;
			}
			break;

			// 넷(제이) 획득
			case 390:
			{
				m_isDelduLock = true;
				SetVisibleTouchIcon(true);
				m_pMe.SetMovingLock(true);

				Notice(LanguageManager.GetInst().GetText("TUTORIALTEXT_" + m_iStep));
				m_pMe.EatItem(new Buff(m_pMe, Buff.BuffType.NetAttack));
				m_iNextStep = 380;
			}
			break;
			// 넷 스킬 사용 설명
			case 400:
			{
                // Cancels any pending timer from ItemUse so that it cannot skip this notice.
                m_fNextStepTime = 0.0f;
				Notice( LanguageManager.GetInst().GetText(  "TUTORIALTEXT_" + m_iStep ) );
				SetItemGuiderVisible( false );
				m_isDelduLock = true;
				SetVisibleTouchIcon( true );
				m_pMe.SetMovingLock( true );
				m_iNextStep = 420;
			}
			break;

			// 제이잡기
			case 420:
			{
				m_pMe.SetMovingLock( false );
				m_pCom.MoveTo( new Algorithms.Point( 12, 40 ) );
				m_isDelduLock = false;
				SetVisibleTouchIcon( false );
				HideNotice( );
				// Warning shown for reaching checkpoint 6 before step 440.
				m_strExceptionMsg = LanguageManager.GetInst().GetText( "TUTORIALTEXT_" + m_iStep );
				m_iNextStep = 430;
			}
			break;

			// 깃발 체크포인트 표지
			case 430:
			{
				AttachCheckPointArrow( 6 );
				Notice( LanguageManager.GetInst().GetText( "TUTORIALTEXT_" + m_iStep ) );
				// Broadcasting is locked only after 1 second, through the countdown in Update.
				SetDelayDelduLock( 1.0f, true );
				SetVisibleTouchIcon( true );
				m_pMe.SetMovingLock( true );
				m_iNextStep = 440;
			}
			break;

			// 커스 아이템 상자 오픈 설명
			case 440:
			{
				// Cancels the delayed lock from step 430 in case the player moved on within that
				// second, so it does not relock broadcasting afterwards.
				m_fLockCtrlTime = 0f;
				m_pMe.SetMovingLock( false );
				m_isDelduLock = false;
				SetVisibleTouchIcon( false );
				HideNotice( );
				m_iNextStep = 450;
			}
			break;

			// 커스아이템 오픈 위치 표지
			case 450:
			{
				m_pTutorialScene.DetachGroundArrows( );
				Notice( LanguageManager.GetInst().GetText( "TUTORIALTEXT_" + m_iStep ) );
				m_pTutorialScene.AttachItemBoxArrow( true );
				m_isDelduLock = true;
				SetVisibleTouchIcon( true );
				m_pMe.SetMovingLock( true );
				m_iNextStep = 460;
			}
			break;

			// 커스상자 오픈설명
			case 460:
			{
				m_pMe.SetMovingLock( false );
				m_isDelduLock = false;
				SetVisibleTouchIcon( false );
				m_pCom.OffsetHp( -30.0f );
				HideNotice( );
				m_strExceptionMsg = LanguageManager.GetInst().GetText( "TUTORIALTEXT_" + m_iStep );
				m_iNextStep = 470;
			}
			break;

			// 제이에게 커스 걸림
			case 470:
			{
				m_pMe.SetMovingLock( true );
				m_pTutorialScene.ShowExclamationMark( m_pMe );
				m_pTutorialScene.DetachObjArrows( );
				// Releases the stun and movement lock that TagEvent put on the com unit at step
				// 420.
				m_pCom.RemoveBuff( Buff.BuffType.TutorialStun );
				m_pCom.SetMovingLock( false );
				m_pCom.MoveTo( new Algorithms.Point( 13, 51 ) );
				NextStepDelay( 2.5f );
				m_iNextStep = 480;
			}
			break;

			// 오픈
			case 480:
			{
				m_pMyCurseBox.m_pProgress.GetComponent< Renderer >( ).enabled = true;
				m_pMyCurseBox.m_pProgress.clippedSpriteBar.enabled = true;
				m_pMyCurseBox.m_isProgressLock = false;
				// Moves the local unit onto the curse box unless that box is already the unit's
				// current one.
				if( m_pMe.m_pMyItemBox != m_pMyCurseBox) {
					m_pMe.SetPosition( m_pMyCurseBox.transform.position );
				}
				m_iNextStep = 490;
			}
			break;

			case 490:
			{
				SetDelayDelduLock( 1.0f, true );
				m_pCom.SetMovingLock( true );
				Notice( LanguageManager.GetInst().GetText( "TUTORIALTEXT_" + m_iStep ) );
				SetVisibleTouchIcon( true );
				m_iNextStep = 500;
			}
			break;

			// 튜토리얼 끝 -_-
			case 500:
			{
				SetVisibleTouchIcon(false);
				HideNotice();
				// Shows the result UI through the game scene's coroutine, passing the unit's HP
				// and acquired SP; the remaining arguments are constants.
				m_pMe.m_pGameScene.StartCoroutine( m_pMe.m_pGameScene.ShowGameOverUI( 0, true, 1, (int)m_pMe.GetHp(), m_pMe.GetAcquireSp(), 0, 0 ) );
			}
			break;
		}
	}

	private void AttachCheckPointArrow( int iPointId )
	{
		Vector2 vecTarget = GetCheckPointCenter( iPointId );
		m_pTutorialScene.AttachGroundArrow( vecTarget );
	}

	/// <summary>
	/// Averages the centres of the checkpoint's tiles. For example, centres at (0,0) and (2,4) give
	/// (1,2). An empty list divides 0 by 0 and yields NaN components.
	/// </summary>
	private Vector2 GetCheckPointCenter( int iPointId )
	{
		List< Algorithms.Point > kList = MapManager.GetInst().GetCheckPointList( iPointId );
		Vector2 vecRet = Vector2.zero;
		foreach( Algorithms.Point p in kList ) {
			vecRet += MapManager.GetInst( ).GetTileCenterPos( p.X, p.Y );
		}

		return vecRet / kList.Count;
	}

	public void GameResult( )
	{
		// Advances only at step 540.
		if( m_iStep == 540 ) {
			NextStepTouch( );
			return;
		}
	}

    /// <summary>
    /// Returns true for the local unit whatever its HP, and false for any other unit. At 0 HP,
    /// unless the game is over, the unit is marked dead and frozen, and ComeBackAlive revives it.
    /// </summary>
    public bool OnCheckHp(Unit pUnit)
	{
		if( m_pMe == pUnit ) {
			if( m_pMe.GetHp( ) <= 0.0f ) {
                if (!m_pMe.m_isGameOver)
                {
                    m_pMe.m_isDie = true;
                    m_pMe.SetMovingLock(true);
                    m_pMe.StartCoroutine(ComeBackAlive());
                }
			}
            return true;
		}
        return false;
	}

	/// <summary>
	/// After 2 seconds, clears the death flag and adds 25 HP. It then reuses ExceptionMsg for its
	/// locks and close-on-touch flag, and overwrites the text with the death message.
	/// </summary>
	private IEnumerator ComeBackAlive( )
	{
		yield return new WaitForSeconds( 2.0f );
		m_pMe.m_isDie = false;
		m_pMe.OffsetHp( 25.0f );
		ExceptionMsg( );
		Notice( LanguageManager.GetInst().GetText( "TUTORIAL_DIE" ) );
		yield break;
	}

	public void BushIn( Unit pUnit )
	{
		if( m_pMe == pUnit ) {
			// Advances only for the local unit at step 520.
			if( m_iStep == 520 ) {
				NextStepTouch( );
				return;
			}
		}
	}

	/// <summary>
	/// Places the unit on the tile next to its m_kStartNetPos, in the direction given by iArrow,
	/// which is one of 7, 1, 9 or 3.
	/// </summary>
	public void MoveBack( Unit pUnit, int iArrow )
	{
		int iTilePosX, iTilePosY;
		MapManager.GetInst( ).GetIsoTilePos( pUnit.m_kStartNetPos, out iTilePosX, out iTilePosY );

		// 배열순서는 7, 1,9,3순서로 있으니여
		Vector2[] vecMoveIndex =
		{
			new Vector2( -1, 1 ),
			new Vector2( -1, -1 ),
			new Vector2( 0, 1 ),
			new Vector2( 0, -1 )
		};

		Vector2[] vecMoveIndexReverse =
		{
			new Vector2( 0, 1 ),
			new Vector2( 0, -1 ),
			new Vector2( 1, 1 ),
			new Vector2( 1, -1 )
		};

		Vector2[] pArray;
		int[] piConvert = new int[ 4 ]{ 7, 1, 9, 3 };
		// Odd rows use shifted neighbour offsets, so the table depends on the row's parity. A
		// negative odd row gives -1 here and also takes the reverse table.
		if( iTilePosY % 2 == 0 ) {
			pArray = vecMoveIndex;
		}
		else {
			pArray = vecMoveIndexReverse;
		}

		// An iArrow not in piConvert stays at index 0 and moves as 7.
		int iConvertId = 0;
		for( int i = 0; i < piConvert.Length; ++i ) {
			if( piConvert[ i ] == iArrow ) {
				iConvertId = i;
				break;
			}
		}

		// Example: arrow 1 is index 1. From tile (10,4), an even row, the offset (-1,-1) gives
		// (9,3); from (10,5), the reverse offset (0,-1) gives (10,4).
		iTilePosX += (int)pArray[ iConvertId ].x;
		iTilePosY += (int)pArray[ iConvertId ].y;

		Vector2 pCenterPos = MapManager.GetInst( ).GetTileCenterPos( iTilePosX, iTilePosY );
		// Keeps the unit's current local z.
		pUnit.SetPosition( new Vector3( pCenterPos.x, pCenterPos.y, pUnit.transform.localPosition.z ) );
	}

	/// <summary>
	/// At step 460, the first box the local unit opens advances to step 470. That box is kept with
	/// its progress bar hidden and locked until step 480 releases it.
	/// </summary>
	public void OpenItemBoxFirst( Unit pUnit, ItemBox_obj pItemBox )
	{
		if( m_pMe == pUnit ) {
			if( m_iStep == 460 ) {
				NextStepTouch( );
                pItemBox.m_pProgress.GetComponent< Renderer >( ).enabled = false;
                pItemBox.m_pProgress.clippedSpriteBar.enabled = false;
				pItemBox.m_isProgressLock = true;
				m_pMyCurseBox = pItemBox;
				return;
			}
		}
	}

	/// <summary>
	/// At step 420, when the local unit tags the com unit, it hands over the tagger role and drops
	/// its own transparency. It then advances to step 430 and stuns and freezes the com unit until
	/// step 470.
	/// </summary>
	public void TagEvent( Unit pFrom, Unit pTo )
	{
		if( m_pMe == pFrom ) {
			if( m_pCom == pTo ) {
				if( m_iStep == 420 ) {
					pFrom.m_isTagger = false;
					pTo.TagMe( );
					pFrom.UpdateTaggerIconState( );

					// 숨어있으면
					if( pFrom.IsOnTransparent( ) ) {
						pFrom.RemoveTransparent( );
					}

					NextStepTouch( );
                    Buff pBuff = new Buff(pTo, Buff.BuffType.TutorialStun);
					pTo.AddBuff( pBuff );
					pTo.SetMovingLock( true );
					return;
				}
			}
			return;
		}

	}

	/// <summary>
	/// Ends only the first SightDecreaseAll buff found on the local unit, by zeroing its run and
	/// display times.
	/// </summary>
	private void RemoveSightBuff( )
	{
		foreach( Buff pSkill in m_pMe.GetBuffList( ) ) {
			if( pSkill.GetType( ) == Buff.BuffType.SightDecreaseAll ) {
				pSkill.m_fDuringTime = 0f;
				pSkill.m_fDisplayTime = 0f;
				break;
			}
		}
	}

    /// <summary>
    /// Sends the one-time reward request with id 1, passing the game scene's object along with it.
    /// </summary>
    private void WebRequestTutorialReward()
    {
        Dictionary<string, object> pStatusHash = new Dictionary<string, object>();
        pStatusHash.Add("id", 1);

        string strURL = "lobby/rewardOnce";
        WServer.Instance.StartWebRequest(strURL, pStatusHash, m_pGameScene.gameObject, true);
    }

    /// <summary>
    /// On success, marks the first clear and returns to the lobby.
    /// </summary>
    public void WebRequestTutorialRewardComplete()
    {
        m_isFirstClear = true;
        AutoFade.LoadLevel("SLobby", 0.3f, 0.3f, Color.black);
    }

    /// <summary>
    /// On failure, hides the result panel. Fail types 1 and 2 open an OK panel in the LOBBYGO
    /// state; any other type shows nothing more.
    /// </summary>
    public void WebRequestTutorialRewardError(int failType)
    {
        m_pGameScene.m_pResultPanel.gameObject.SetActive(false);
        m_isFirstClear = false;
        if (failType == 1) m_pGameScene.OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_REWARD_INFO"), OkPanel.OKPANELSTATE.LOBBYGO);
        else if (failType == 2) m_pGameScene.OpenOkPanel(LanguageManager.GetInst().GetText("ALLREADY_GET_REWARD"), OkPanel.OKPANELSTATE.LOBBYGO);

    }

	/// <summary>
	/// Ends the tutorial and reports its duration. The reward is requested only while the
	/// "tutorial" preference is still 0 and the total scores of modes 0 and 1 sum below 1;
	/// otherwise it goes straight to the lobby. The preference is set to 1 either way, so later
	/// clears skip the reward.
	/// </summary>
	public void Clear()
	{
		m_isEnable = false;
		m_isDelduLock = false;

        UnityEngine.Analytics.Analytics.CustomEvent("TutorialClear", new Dictionary<string, object>
        {
          { "duringTime", Time.time - m_fTutoTime}
        });

        //이전에 전투를 한전적이 있는지 확인해서 없으면 보냄 요청보냄
        if ((PlayerPrefs.GetInt("tutorial", 0) == 0 && (PlayerManager.GetInst().GetTotalScore(0) + PlayerManager.GetInst().GetTotalScore(1)) < 1))
        {
            WebRequestTutorialReward();
        }
        else
        {
            m_isFirstClear = false;
            AutoFade.LoadLevel("SLobby", 0.3f, 0.3f, Color.black);
        }

        PlayerPrefs.SetInt("tutorial", 1);

        string strAchiId = string.Empty;
        strAchiId = "YOUR_TUTORIAL_CLEAR_ACHIEVEMENT_ID";
        QuestTable.GetInst().CompleteQuest(strAchiId);
	}

	/// <summary>
	/// Sends moving data in 0.1 second slots unless broadcasting is locked, then runs the
	/// delayed-lock and auto-advance countdowns.
	/// </summary>
	public void Update( )
	{
		//0.1초에 한번 마다 게임진행정보 배포
		float fTime = Time.time;
		if( fTime - m_fMsgTime >= 0.1f ) {
			// Catches the slot up in 0.1 steps, so a long frame sends once rather than once per
			// missed slot. Example: a slot at 1.0 with the time at 1.35 moves the slot to 1.3 and
			// sends once.
			while( fTime - m_fMsgTime > 0.1f ) {
				m_fMsgTime += 0.1f;
			}

			if( !m_isDelduLock ) {
				SendSingleMovingData( );
			}
		}

        if (m_fLockCtrlTime > 0)
        {
            m_fLockCtrlTime -= Time.deltaTime;
            if (m_fLockCtrlTime <= 0)
            {
                m_fLockCtrlTime = 0;
                // Applies the lock value stored by SetDelayDelduLock once the countdown ends.
                m_isDelduLock = m_isNewLockValue;
            }
        }

        if (m_fNextStepTime > 0)
        {
            m_fNextStepTime -= Time.deltaTime;
            if (m_fNextStepTime <= 0)
            {
                m_fNextStepTime = 0;
                // NextStepTouch may start a new delay, which counts down from the next frame.
                NextStepTouch( );
            }
        }
	}
	private void SetDelayDelduLock(float fTime, bool bValue)
	{
		m_fLockCtrlTime = fTime;
		m_isNewLockValue = bValue;
	}

	/// <summary>
	/// Builds the opponent's room entry from fixed values, adds it as a com user and keeps it for
	/// OpenGameScene.
	/// </summary>
	public void AddAIComUser()
	{
		//방목록 데이터 생성
		JsonObjectCollection roomBase = new JsonObjectCollection(  );
		roomBase.Add( new JsonNumericValue("srl",0));

		JsonObjectCollection roomHash = new JsonObjectCollection( "hash" );
		{
			roomHash.Add( new JsonStringValue("userName"				, "[AI]Tutorial"			)	);
			roomHash.Add( new JsonNumericValue("winRate"				, 0)						);
			roomHash.Add( new JsonBooleanValue("isReady"				, true)						);
			roomHash.Add( new JsonNumericValue("team"					, (int)enumTeam.E_COM)		);

			JsonArrayCollection badgeList = new JsonArrayCollection( "badgeList" );
			{
				for( int i = 0; i < (int)enumMatchType.COUNT; ++i )
				{
					badgeList.Add( new JsonNumericValue(0));
				}
			}
			roomHash.Add( badgeList );

			roomHash.Add(new JsonStringValue("country", PlayerManager.GetInst().m_strNationCode));
			roomHash.Add( new JsonNumericValue("prevSeasonRank"	, 0));
			JsonObjectCollection charInfo = new JsonObjectCollection( "charInfo" );
			{
				charInfo.Add( new JsonNumericValue( "charSrl"			, 105) );
				charInfo.Add( new JsonNumericValue( "skill1Slot"		, 0						 ));
				charInfo.Add( new JsonNumericValue( "skill2Slot"		, 0						 ));
				charInfo.Add( new JsonNumericValue( "skill3Slot"		, 0						 ));
				charInfo.Add( new JsonNumericValue( "openSkillSlot"		, 1						 ));
				charInfo.Add( new JsonBooleanValue( "isRandomChar"		, false					 ));
			}
			roomHash.Add( charInfo );
		}
		roomBase.Add( roomHash );

		User pUser = UserManager.GetInst( ).AddUserJoin( roomBase );
		pUser.m_isCom = true;
		m_pComUser = pUser;
	}
	/// <summary>
	/// Calls SingleShare on the SceneMaker object's game_sceneMaker when that component is present,
	/// looking it up on every call.
	/// </summary>
	private void SendSingleMovingData( )
	{
		game_sceneMaker pScene = GameObject.Find( "SceneMaker" ).GetComponent< game_sceneMaker >( );
		if( pScene != null ) {
			pScene.SingleShare( );
		}
	}
}
