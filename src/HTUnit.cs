/*
 * A player unit for a tag game, where one player is the tagger and the others hide. It reads its
 * speed, SP and HP tuning from the game settings. It packs local input into a fixed byte packet
 * for the relay server, and it turns received or single-player positions into a start/target pair
 * that FixedUpdate interpolates along m_fMovingStep. m_iPacketIndex gates one-time actions (item,
 * emoticon, selector, skill) so each index fires them once. Being the tagger adds speed, drains HP
 * every SecondUpdate and picks tagger animations; TagMe adds a stun buff and shows a bobbing icon
 * that fades out.
 */
using UnityEngine;

public class HTUnit : Unit
{
	/// <summary>
	/// A value of -1 means no selector is chosen. It is sent in every share packet, set from
	/// received packets only when it is 0 or more, and while it is -1 with no taggers and no
	/// tutorial, _TempKeyController zeroes the joystick.
	/// </summary>
	public int					m_iTaggerSelectorIndex = -1;

	public HTUnit( )
	{
        
	}

	public override void Start( )
	{
		m_fBaseSpeed	= GameInfoManager.GetInst( ).m_pHideAndSickBasicGameSetting.m_fMoveSpeed;
		m_fSpIncrease	= GameInfoManager.GetInst().m_pHideAndSickBasicGameSetting.m_iIncreaseSP;
		// The decrease settings are negated so they can be passed straight to offset calls; for
		// example, m_iDecreaseHP of 2 becomes m_fHpDecrease of -2, which SecondUpdate passes to
		// OffsetHp.
		m_fSpDecrease	= -GameInfoManager.GetInst().m_pHideAndSickBasicGameSetting.m_iDecreaseSP;
		m_fHpDecrease	= -GameInfoManager.GetInst().m_pHideAndSickBasicGameSetting.m_iDecreaseHP;
		m_fNormalSkillBonus	= GameInfoManager.GetInst( ).m_pHideAndSickBasicGameSetting.m_fPlusMoveRate;
		m_fTaggerSpeedBonus = GameInfoManager.GetInst( ).m_pHideAndSickBasicGameSetting.m_fTaggerMoveSpeedRate;
		
		base.Start( );
	}
	
	//speed 를 가져온다 .
	public override float GetSpeed( )
	{
		float	fReturn = base.GetSpeed( );
		
		// The tagger bonus is added to the speed, not multiplied; a base of 5 with a bonus of 1
		// gives 6.
		if ( IsTagger() )
		{
			fReturn += m_fTaggerSpeedBonus; 
		}
		
		
        return fReturn;
    }
	
	public override void FixedUpdate( )
	{
		base.FixedUpdate();

		// Both branches compute the same blend, but Vector3.Lerp clamps m_fMovingStep to 0..1,
		// while the manual form does not. A remote unit that has not hit a wall can therefore move
		// past m_kTargetPos when the step goes over 1.
		if ( UserManager.GetInst().m_pMe == m_pUser || m_bCrashWall )
			m_kTf.localPosition = Vector3.Lerp( m_kStartPos , m_kTargetPos , m_fMovingStep );
		else
			m_kTf.localPosition = ( 1.0f - m_fMovingStep ) * m_kStartPos + m_fMovingStep * m_kTargetPos;
		
		// Sets depth: inside a bush the unit sits 1 in front of the bush's z; otherwise z follows
		// world y, so a unit at y = 3 gets z = -97.01 and units lower on screen draw nearer.
		if ( null != m_pBush )			m_kTf.localPosition = new Vector3( m_kTf.localPosition.x , m_kTf.localPosition.y , m_pBush.m_kTf.position.z - 1.0f );
		else							m_kTf.localPosition = new Vector3( m_kTf.localPosition.x , m_kTf.localPosition.y , m_kTf.position.y - 100.0f - 0.01f );

		if ( null != m_pNetDirObj )	UpdateNetDirObj();
	}
	
	public void SendHideAndSickShareData( )
	{
		// 4 + 4 + 1 + 1 + 4 + 4 + 16 = 34 bytes. The fields are written in this order: unique id,
		// packet index, skill pressed, item pressed, emoticon, selector, then start x and y, then
		// joystick x and y. The receiver must read them in the same order, and BitConverter uses
		// the machine's byte order.
		byte[] byTotalBytes = new byte[sizeof(int) + sizeof(int) + sizeof(bool) + sizeof(bool) + sizeof(int) + sizeof(int) + sizeof(float) * 4 ];
		
		byte[] byTempBytes;
		int iTempLength				= 0;
		
		//uniqueID 어쩔수없음.. 파라미터 바꾸기 귀찮...
		byTempBytes					= System.BitConverter.GetBytes( int.Parse(UserManager.GetInst().m_pMe.m_strUniqueId) );
		// int.Parse throws if the local unique id is not a plain integer, and then nothing is
		// sent.
		System.Array.Copy( byTempBytes , 0 , byTotalBytes , iTempLength , byTempBytes.Length );
		iTempLength					+= byTempBytes.Length;
		
		byTempBytes					= System.BitConverter.GetBytes( m_iPacketIndex );
		System.Array.Copy( byTempBytes , 0 , byTotalBytes , iTempLength, byTempBytes.Length );
		iTempLength					+= byTempBytes.Length;
		
		// The skill flag is true only while the normal skill button is in its Pressed state at
		// send time.
		byTempBytes					= System.BitConverter.GetBytes( m_pGameScene.m_pNormalSkillBtn.GetComponent<UIButton>().state == UIButtonColor.State.Pressed );
		System.Array.Copy( byTempBytes , 0 , byTotalBytes , iTempLength , byTempBytes.Length );
		iTempLength					+= byTempBytes.Length;

		byTempBytes = System.BitConverter.GetBytes(m_bItemUsePress);
		System.Array.Copy(byTempBytes, 0, byTotalBytes, iTempLength, byTempBytes.Length);
		iTempLength += byTempBytes.Length;

		byTempBytes					= System.BitConverter.GetBytes( m_iUseEmoticon );
		System.Array.Copy( byTempBytes , 0 , byTotalBytes, iTempLength, byTempBytes.Length );
		iTempLength					+= byTempBytes.Length;

		byTempBytes = System.BitConverter.GetBytes(m_iTaggerSelectorIndex);
		System.Array.Copy(byTempBytes, 0, byTotalBytes, iTempLength, byTempBytes.Length);
		iTempLength += byTempBytes.Length;

		//한번 보낼때 마다 먼저 보낸 조이스틱 위치 넣어준다.
		byTempBytes					= System.BitConverter.GetBytes( m_kStartSinglePos.x );
		System.Array.Copy( byTempBytes , 0 , byTotalBytes , iTempLength , byTempBytes.Length );
		iTempLength					+= byTempBytes.Length;
		
		byTempBytes					= System.BitConverter.GetBytes( m_kStartSinglePos.y );
		System.Array.Copy( byTempBytes, 0 , byTotalBytes , iTempLength, byTempBytes.Length );
		iTempLength					+= byTempBytes.Length;

		byTempBytes					= System.BitConverter.GetBytes( m_kNetJoyStickVec.x );
		System.Array.Copy( byTempBytes , 0 , byTotalBytes , iTempLength , byTempBytes.Length );
		iTempLength					+= byTempBytes.Length;
		
		byTempBytes					= System.BitConverter.GetBytes( m_kNetJoyStickVec.y );
		System.Array.Copy( byTempBytes, 0 , byTotalBytes , iTempLength, byTempBytes.Length );
		iTempLength					+= byTempBytes.Length;

		
		// The whole buffer is sent; iTempLength ends at the array length, with no spare bytes.
		RelayServer.GetInst().SendSharePacket( byTotalBytes );
	}
	
	public void		RecvNetPos( uint index , Vector3 pos , Vector3 dir , bool skill1 , bool itemUse , int emoticonUse, int taggerselector, int ddt )
	{
		m_kStartNetPos		= pos;
		m_bCrashWall		= false;
		// ddt arrives in milliseconds; 50 becomes 0.05 seconds.
		float				fDdt = ddt * 0.001f;
		
		m_fNetDeldu = fDdt;

		// A zero direction leaves the last non-zero direction in place.
		if ( dir != Vector3.zero )
			m_kNetOldJoyStickVec = dir;

		m_kCurArrow = dir;
	
		// One-time actions run only when the packet's index matches the expected one, and the
		// counter then moves on. A repeat of an already handled index still updates movement but
		// does not repeat the item, emoticon, selector or skill.
		if ( index == m_iPacketIndex )
		{
			//아이템 쓰기.
			if ( itemUse )
			{
				ItemUse();
			}

			if (emoticonUse > 0)
				StartEmoticon(emoticonUse);

			if (taggerselector >= 0)
			{
				m_iTaggerSelectorIndex = taggerselector;
				m_pGameScene.SelectorData(m_pUser.m_strUniqueId, taggerselector);
			}
			//스킬.
			NormalSkill( dir, skill1 , fDdt );
			
			//다음 스킬이 들어왔을때.		
			m_iPacketIndex ++;
		}
				
		//이전 이동벡터 된다고 꼭 이전 위치로 가는게 아니다.  충돌이 생길지모르니  충돌체크를 해준다.
		//이동 하지 말아야 할곳인지도 체크한다.	
		float				fSpeed = GetSpeed();
		Vector3 kCoordinate = Vector3.zero;

		// m_kStartPos is set to the received position so that the checkpoint and collision checks
		// start from there, then restored from this copy.
		Vector3 kPrevPos	= Vector3.zero + m_kStartPos;
		bool		bIsNet = false;
		if ( UserManager.GetInst().m_pMe != m_pUser )
		{
			bIsNet = true;
			m_kTargetPos = pos;
		}
		
		m_kStartPos = pos;
		m_pMapMgr.CheckPointCheck( this );
		kCoordinate = CollisionCheck( dir , fSpeed , fDdt , 0.1f , bIsNet );
		kCoordinate = ObjCollisionCheck( kCoordinate );

		m_kStartPos = kPrevPos;

		if ( UserManager.GetInst().m_pMe != m_pUser )
		{
			// While any of these stuns is on, a remote unit keeps the raw received position set
			// above instead of the collision result.
			if ( !IsOnBuff( Buff.BuffType.TutorialStun ) && !IsOnBuff( Buff.BuffType.TrapStun ) && 
				!IsOnBuff( Buff.BuffType.FirstStun ) && !IsOnBuff( Buff.BuffType.AfterStun ) )
				m_kTargetPos		= kCoordinate;
			
			float			dist;
			dist = Vector2.Distance( new Vector2( m_kTf.localPosition.x , m_kTf.localPosition.y ) , new Vector2( m_kTargetPos.x , m_kTargetPos.y ) );
			
			// m_fDeldu becomes the time needed to cover the gap at the current speed; a distance
			// of 2 at speed 4 gives 0.5.
			m_fDeldu = dist / fSpeed;
			m_fMovingStep = 0;
			
			// Interpolation restarts from where the unit is drawn now, so FixedUpdate moves it
			// smoothly toward the new target.
			m_kStartPos = m_kTf.localPosition;
		}
	}
	
	public override void AnimationUpdate( Vector3 dir)
	{
		base.AnimationUpdate( dir );
		
		// Priority order: lose, then win (change or win clip), then standing or stunned or
		// changing, then running. The IsPlaying checks stop a clip from being restarted every
		// call.
		if ( m_isDie == true &&  m_bLockMoving )
		{
			if ( m_pAni.IsPlaying( m_strAniLoseName ) == false )		m_pAni.Play( m_strAniLoseName );
		}
		
		else if ( m_isWin == true )
		{
			if ( m_isChangeAni == true )
			{
				if ( m_pAni.IsPlaying( m_strAniChangeName ) == false )		m_pAni.Play( m_strAniChangeName );
			}
			
			else if ( m_pAni.IsPlaying( m_strAniWinName ) == false )
				m_pAni.Play( m_strAniWinName );
		}
		
		else if ( dir == Vector3.zero || IsOnBuff( Buff.BuffType.TutorialStun ) || IsStun() || m_isChangeAni )
		{
			if ( m_isChangeAni == true )
			{
				if ( m_pAni.IsPlaying( m_strAniChangeName ) == false &&
					 m_pAni.IsPlaying( m_strAniTagChangeName ) == false)
				{
					// While changing, a tagger plays m_strAniChangeName and a non-tagger plays
					// m_strAniTagChangeName, and neither restarts while either one is playing.
					if ( IsTagger() )	m_pAni.Play( m_strAniChangeName );
					else				m_pAni.Play( m_strAniTagChangeName );
				}
			}
			
			else if ( IsOnBuff( Buff.BuffType.TutorialStun ) || IsStun() )
			{
				if ( IsTagger() )
				{
					if ( m_pAni.IsPlaying( m_strAniTagStunName ) == false )		m_pAni.Play( m_strAniTagStunName );
				}
				
				else
				{
					if ( m_pAni.IsPlaying( m_strAniStunName ) == false )		m_pAni.Play( m_strAniStunName );
				}
			}			
			
			else if ( IsTagger() )
			{
				if ( m_pAni.IsPlaying( m_strAniTagIdleName ) == false )		m_pAni.Play( m_strAniTagIdleName );
			}
			
			else
			{
				if ( m_pAni.IsPlaying( m_strAniSideIdleName ) == false )	m_pAni.Play( m_strAniSideIdleName );
			}
		}
		
		else if ( IsTagger() )
		{
			if ( m_pAni.IsPlaying( m_strAniTagRunName ) == false )			m_pAni.Play( m_strAniTagRunName );
		}
		
		else
		{
			if ( m_pAni.IsPlaying( m_strAniSideName ) == false )			m_pAni.Play( m_strAniSideName );
		}
	}
	
	public override void RecvSingleData( Vector3 pos , Vector3 dir, Vector3 lastDir, int ddt )
	{
		base.RecvSingleData( pos , dir, lastDir, ddt );
		m_kStartPos = pos;
		// m_kStartSinglePos is the position later written into the share packet.
		m_kStartSinglePos = pos;

		dir.Normalize();
		
		m_kNetJoyStickVec = dir;
		m_kNetLastJoyStickVec = lastDir;
		
		float fDdt = ddt / 1000.0f;

		if ( dir != Vector3.zero )
			m_kOldJoyStickVec = dir;
            
		float fSpeed = GetSpeed();

		// This first m_fDeldu is replaced by the distance-based time below; the collision result
		// is then checked against walls with ObjCollisionWallCheck.
		m_fDeldu = fDdt;
        Vector3 kCoordinate = Vector3.zero;
		
		
		kCoordinate = CollisionCheck( m_kNetJoyStickVec , fSpeed , fDdt , fDdt , true );
		
		kCoordinate = ObjCollisionWallCheck( kCoordinate );
		
		// A stunned unit keeps its previous target, so it does not move toward the new coordinate.
		if ( !IsOnBuff( Buff.BuffType.TutorialStun ) && false == IsStun() )
		{
			m_kTargetPos		= kCoordinate;
		}
		
		
		
		float			dist;
		
		dist = Vector2.Distance( new Vector2( m_kTf.localPosition.x , m_kTf.localPosition.y ) , 
								 new Vector2( m_kTargetPos.x , m_kTargetPos.y ) );
		
		// m_fOldDeldu keeps the previous duration before it is recomputed.
		m_fOldDeldu = m_fDeldu;
		
		m_fDeldu = dist / fSpeed;
		m_fMovingStep = 0;
		
		m_kStartPos = m_kTf.localPosition;
	}
	
	public override void SecondUpdate()
	{
		base.SecondUpdate();
		
		if ( IsTagger() )
		{
			if ( false == m_pGameScene.m_isGameOver )
			{
				// HP is spared only when movement is locked and the tutorial is enabled at the
				// same time.
				if ( !m_bLockMoving || Tutorial.GetInst().IsEnable() == false ) 
				{
					if ( IsOnBuff( Buff.BuffType.FirstStun ) == false && 
						 IsOnBuff( Buff.BuffType.AfterStun ) == false )
						{
							// This runs once per SecondUpdate call, adding the negated
							// m_iDecreaseHP to HP.
							OffsetHp( m_fHpDecrease ); // 체력감소
						}
				}
			}
		}
	}

    public override void _TempKeyController()
    {
        base._TempKeyController();

        if (GetTaggers().Count == 0 && m_iTaggerSelectorIndex == -1 && !Tutorial.GetInst().IsEnable())
            m_kJoyStickVec = Vector3.zero;
    }

    public override void TagMe()
    {
        base.TagMe();

        //술래가되는 횟수.
        if ( m_pGameScene.m_pMe == this )	HiddenConditionManager.GetInst().IncreaseValue( 2 , 1 );
       
		// Tag type 0 adds FirstStun and 1 adds AfterStun; any other value adds no stun.
		if ( m_iTagType == 0 )
		{
			Buff	pBuff = new Buff( this , Buff.BuffType.FirstStun );
			AddBuff( pBuff );
		}
		
		else if ( m_iTagType == 1 )
		{
			Buff	pBuff	= new Buff( this , Buff.BuffType.AfterStun );
			AddBuff( pBuff );
		}

        GameObject			pTaggerIconEft = GameObject.Instantiate( ResourcesManager.GetInst().GetUiResources( "ui_tagger_icon" ) ) as GameObject;
        pTaggerIconEft.transform.parent = gameObject.transform;

        // The local player's icon uses z -41 and other players' icons use -1, matching the bob
        // target below.
        if (m_pUser == UserManager.GetInst().m_pMe)
            pTaggerIconEft.transform.localPosition = new Vector3(0.0f, 1.5f, -41.0f);
        else
            pTaggerIconEft.transform.localPosition = new Vector3(0.0f, 1.5f, -1.0f);

        pTaggerIconEft.transform.localScale = Vector3.one;
        
		m_pTaggerIconTf						= pTaggerIconEft.transform;
		// This overwrites the Vector3.one scale set just before with the unit's own scale.
		m_pTaggerIconTf.localScale			= transform.localScale;
        m_pTaggerIconTf.GetChild(0).GetComponent<TextMesh>().text = LanguageManager.GetInst( ).GetText( "TAGGER" );
		
		// The label text is set on child 0 and on each of its children, so every text layer shows
		// the same word.
		for ( int i = 0; i < m_pTaggerIconTf.GetChild( 0 ).childCount; i++ )
			m_pTaggerIconTf.GetChild( 0 ).GetChild( i ).GetComponent<TextMesh>().text = LanguageManager.GetInst( ).GetText( "TAGGER" );


        // The icon bobs 0.15 up and down every 0.2 seconds, in local space.
        if (m_pUser == UserManager.GetInst().m_pMe)
            iTween.MoveTo(pTaggerIconEft, iTween.Hash("position", new Vector3(0.0f, 1.65f, -41.0f), "time", 0.2f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine, "islocal", true));
        else
            iTween.MoveTo(pTaggerIconEft, iTween.Hash("position", new Vector3(0.0f, 1.65f, -1.0f), "time", 0.2f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine, "islocal", true));
        


        // After 3 seconds, the icon's alpha on the sprite and on every text layer fades from 1 to
        // 0 over 0.5 seconds. On completion the icon is destroyed and m_pTaggerIconTf is cleared.
        iTween.ValueTo(pTaggerIconEft, iTween.Hash("from", 1, "to", 0, "delay", 3.0f, "time", 0.5f, "onupdate", (System.Action<float>)((float newVal) =>
        {
            if (null != pTaggerIconEft)
            {

                tk2dSprite kIconSprite = pTaggerIconEft.GetComponent<tk2dSprite>();
                Color kSpriteColor = kIconSprite.color;
                kSpriteColor.a = newVal;
                kIconSprite.color = kSpriteColor;

                TextMesh kTextMesh = pTaggerIconEft.transform.GetChild(0).GetComponent<TextMesh>();
                Color kTextMeshColor = kTextMesh.color;
                kTextMeshColor.a = newVal;
                kTextMesh.color = kTextMeshColor;

                for (int i = 0; i < pTaggerIconEft.transform.GetChild(0).childCount; i++)
                {
                    TextMesh kTextMeshDu = pTaggerIconEft.transform.GetChild(0).GetChild(i).GetComponent<TextMesh>();
                    Color kTextMeshColorDu = kTextMeshDu.color;
                    kTextMeshColorDu.a = newVal;
                    kTextMeshDu.color = kTextMeshColorDu;
                }
            }
        }), "oncomplete", (System.Action<object>)((object x) =>
        {
            if (null != pTaggerIconEft)
            {
                GameObject.Destroy( pTaggerIconEft );
                m_pTaggerIconTf = null;
            }
        })));


        

		
		// The scene is told about the tag after the buff and icon are set up.
		m_pGameScene.NoticeText( this );
	}	
}
