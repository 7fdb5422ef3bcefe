/*
 * Bush tile that joins neighbouring bushes into groups and controls who can see units hiding
 * inside. On Start each bush finds its isometric tile, takes the group of the first registered
 * bush found at one of eight neighbouring offsets or a fresh number from BushManager, and then
 * registers itself, so grouping depends on registration order. CollisionEvent runs while a unit
 * touches the bush: it records bush and group on the unit, shakes, and updates visibility of
 * enemies and bush-hidden objects relative to the local player (m_pMe). NotCollisionEvent reverses
 * this when the unit leaves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bush_obj : ObjBase
{
    private int m_iGroupNum;
    private int m_iTx;
    private int m_iTy;
    
    public Bush_obj()
    { 
    }
    public new void Start()
    {
        base.Start();
        m_kTf = transform;
        // -1 means no group yet; if no tile map exists it stays -1 and the bush is never
        // registered.
        m_iGroupNum = -1;
        if (MapManager.GetInst().m_pTileMap != null)
        {
            int iTempTx, iTempTy;
            MapManager.GetInst().GetIsoTilePos(transform.position, out iTempTx, out iTempTy);
            m_iTx = iTempTx;
            m_iTy = iTempTy;

            int iType = MapManager.GetInst().m_pTileMap.GetTile(iTempTx, iTempTy, MapManager.m_iObjLayerNum);
            
            List<Bush_obj> pBushList = BushManager.GetInst().GetBushList();
            // Offsets depend on row parity; for example with m_iTy = 4 (even) a bush at (m_iTx -
            // 1, m_iTy + 1) matches the first entry, while with m_iTy = 5 (odd) that relative tile
            // is not in the table.
            Vector2[] vArrRangeEvenY = new Vector2[]
						{
                            new Vector2(-1,1),
                            new Vector2(-1,-1),
                            new Vector2(0,1),
                            new Vector2(0,-1),
                            new Vector2(-1,0),
                            new Vector2(1,0),	

                            new Vector2(0,2),
                            new Vector2(0,-2),
                        };
            Vector2[] vArrRagneOddY = new Vector2[]
						{
                            new Vector2(0,1),
                            new Vector2(0,-1),
                            new Vector2(1,1),
                            new Vector2(1,-1),
                            new Vector2(-1,0),

                            new Vector2(1,0),
                            new Vector2(0,2),
                            new Vector2(0,-2),
						};

            Vector2[] vArrRange;

            // A negative odd row gives a remainder of -1, which also selects the odd table.
            if ((m_iTy % 2) == 0)
            {
                vArrRange = vArrRangeEvenY;
            }
            else
            {
                vArrRange = vArrRagneOddY;
            }   

            foreach(Bush_obj bush in pBushList)
            {
                for(int i=0; i<8; i++)
                {
                    if (bush.m_iTx == (m_iTx + vArrRange[i].x) && bush.m_iTy == (m_iTy + vArrRange[i].y))
                    {
                        m_iGroupNum = bush.m_iGroupNum;
                        break;
                    }
                }
                // The inner break only leaves the offset loop, so this stops the bush scan once
                // any neighbour supplied a group.
                if (m_iGroupNum != -1)
                    break;                
            }

            if (m_iGroupNum == -1)
            {
                m_iGroupNum = BushManager.GetInst().GenerateGroupNum();
            }
            
            // Registering after grouping keeps the bush from matching itself, and lets bushes
            // started later join this group.
            BushManager.GetInst().AddBush(this);
        }
    }

    public int GetGroupNum()
    {
        return m_iGroupNum;
    }
    public override ObjType GetObjType()
    {
        return ObjType.Bush;
    }

    /// <summary>
    /// Squashes the bush vertically, then the coroutine springs it back to full scale.
    /// </summary>
    public void Shake()
    {
        transform.localScale = new Vector3(1.0f, 0.7f, 1.0f);
        StartCoroutine(ShakeAni());
    }

    private IEnumerator ShakeAni()
    {
        // Stopping the named tween first lets a new shake restart instead of running alongside one
        // already in progress.
        iTween.StopByName(gameObject, "bushShake");
        yield return new WaitForSeconds(0.01f);
        iTween.ScaleTo(gameObject,iTween.Hash("name", "bushShake", "scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic));
    }

    /// <summary>
    /// Group 0 means the unit is in no bush, and only the bush the unit last recorded reacts; after
    /// a move into another bush, this one's exit handler does nothing.
    /// </summary>
    public override void NotCollisionEvent(Unit pUnit)	//충돌npc or player
    {
        if (pUnit.m_iBushGroup == 0)
        {            
            return;
        }           

        // Saved before the unit's group is cleared, because the hidden-object lookup below needs
        // the group just left.
        int iPerMyGroupNum = pUnit.m_iBushGroup;

        if (pUnit.m_pBush != this)
            return;

        Shake();

        pUnit.m_iBushGroup = 0;
        pUnit.m_pBush = null;

        // Computer units drop secret-hide; the concrete class depends on game mode 0 or 1, and
        // other modes skip this.
        if (pUnit.m_pUser.m_isCom)
        {
            if (UserManager.GetInst().m_iGameMode == 0)
                ((HSComUnit)pUnit).m_isSecretHide = false;
            else if (UserManager.GetInst().m_iGameMode == 1)
                ((HTComUnit)pUnit).m_isSecretHide = false;
        }

        // Any unit other than the local player becomes visible again and its named alpha tween is
        // stopped.
        if (pUnit != pUnit.m_pGameScene.m_pMe)
        {
            pUnit.SetVisible(true);
            iTween.StopByName(pUnit.gameObject, "RemoveTransparentAlphaUpdate");           
        }
        else
        {
            // When the local player leaves without Scanner, every non-team unit still inside some
            // bush (its group differs from the player's new group 0) is hidden, as are objects
            // registered with the group just left.
            if (!pUnit.IsOnBuff(Buff.BuffType.Scanner))
            {
                for (int i = 0; i < pUnit.m_pGameScene.m_kUnitList.Count; i++)
                {
                    Unit pOhterUnit = pUnit.m_pGameScene.m_kUnitList[i];
                    if (pUnit != pOhterUnit && pUnit.m_iBushGroup != pOhterUnit.m_iBushGroup && !pUnit.IsMyTeam(pOhterUnit))
                    {                        
                        pOhterUnit.SetVisible(false);
                    }
                }                

                List<ObjBase> pBushHideObjectList = BushManager.GetInst().GetBushHideObjectList(iPerMyGroupNum);
                if (pBushHideObjectList != null)
                {
                    foreach (ObjBase pHideObjectUnit in pBushHideObjectList)
                    {
                        pHideObjectUnit.GetComponent<Renderer>().enabled = false;
                    }
                }
            }
        }
        // Reapplies the unit's stored alpha, replacing the 0.5 alpha set while inside.
        pUnit.OnAlphaUpdate(pUnit.m_fAlpha);

        pUnit.m_isBushOn = false;
        pUnit.m_fBushTimer = 0.0f;
    }

    /// <summary>
    /// Returns kTargetPos unchanged, so bushes never block movement; only visibility and state
    /// change.
    /// </summary>
    public override Vector3 CollisionEvent(int iIndex, int iTileX, int iTileY, Unit pUnit, Vector3 kTargetPos)
    {        
        //자신이 속한 그룹이면 그냥 패스
        if (pUnit.m_pBush == this)
        {
            // While staying in the same bush only alpha is refreshed: 0.5 unless the unit is
            // transparent or camouflaged, with the local player's Scanner forcing it; && binds
            // tighter than ||.
            if (!pUnit.IsOnTransparent() && !pUnit.IsOnCamouflage() || pUnit.m_pGameScene.m_pMe.IsOnBuff(Buff.BuffType.Scanner)) //투명 or 위장
            {
                pUnit.OnAlphaUpdate(0.5f);
            }
            return kTargetPos;
        }

        //이전 덤불에서 나간 경우
        if(pUnit.m_pBush != null)
        {
            // Moving directly from another bush shakes the old one; its exit handler will then see
            // m_pBush pointing here and do nothing.
            pUnit.m_pBush.Shake();
        }

        //덤불안에 들어갔을 경우
        pUnit.m_iBushGroup = m_iGroupNum;
        pUnit.m_pBush = this;

        // A computer hider entering a bush more than 6 units from the tagger (squared distance
        // above 36) gets secret-hide for 15 seconds; distance uses m_kStartNetPos, not the unit's
        // transform.
        if (pUnit.IsTagger() == false && pUnit.m_pUser.m_isCom == true)
        {
            Unit tagger = null;

            // If several units are taggers, the last one in the list is used.
            for (int i = 0; i < pUnit.m_pGameScene.m_kUnitList.Count; i++)
            {
                if (pUnit.m_pGameScene.m_kUnitList[i].m_isTagger == true)
                    tagger = pUnit.m_pGameScene.m_kUnitList[i];
            }

            if (tagger != null)
            {
                float distance = (AABB.V2(pUnit.m_kStartNetPos) - AABB.V2(tagger.transform.position)).sqrMagnitude;

                if (distance > 36.0f)
                {
                    if (UserManager.GetInst().m_iGameMode == 0)
                    {
                        ((HSComUnit)pUnit).m_isSecretHide = true;
                        ((HSComUnit)pUnit).m_fSecretRemainTime = 15.0f;
                    }
                    else if (UserManager.GetInst().m_iGameMode == 1)
                    {
                        ((HTComUnit)pUnit).m_isSecretHide = true;
                        ((HTComUnit)pUnit).m_fSecretRemainTime = 15.0f;
                    }
                }
            }
        }

        if (Tutorial.GetInst().IsEnable())
        {
            Tutorial.GetInst().BushIn(pUnit);
        }

        Shake();
        SoundManager.Instance.PlayShot("snd_bush");	//유닛의 역할군하고 상과없이 재생됨		

        // Entering a bush closes the unit's item box if it has one.
        if (pUnit.m_pMyItemBox != null)
        {
            pUnit.m_pMyItemBox.CloseBox();
        }
     
        // An enemy of the local player is hidden unless the player shares its bush group or has
        // Scanner.
        if (pUnit.IsMyTeam(pUnit.m_pGameScene.m_pMe) == false)
        {
            //타인
            if (pUnit.m_iBushGroup != pUnit.m_pGameScene.m_pMe.m_iBushGroup && !pUnit.m_pGameScene.m_pMe.IsOnBuff(Buff.BuffType.Scanner))
            {
                pUnit.SetVisible(false);
            }
        }
        else
        {
            //자신        
            for (int i = 0; i < pUnit.m_pGameScene.m_kUnitList.Count; i++)
            {
                Unit pOhterUnit = pUnit.m_pGameScene.m_kUnitList[i];

                // Only when the entering unit is the local player are enemies in the same group
                // shown; transparent or camouflaged enemies stay hidden without Scanner, and
                // game-over units always stay hidden.
                if (pOhterUnit.IsMyTeam(pUnit.m_pGameScene.m_pMe) == false && pUnit == pUnit.m_pGameScene.m_pMe && pUnit.m_iBushGroup == pOhterUnit.m_iBushGroup)
                {
                    bool isVisible = true;

                    if (pOhterUnit.IsOnTransparent() || pOhterUnit.IsOnCamouflage())
                    {
                        if (!pUnit.IsOnBuff(Buff.BuffType.Scanner))
                        {
                            isVisible = false;
                        }
                    }

                    if (pOhterUnit.m_isGameOver)
                    {
                        isVisible = false;
                    }

                    pOhterUnit.SetVisible(isVisible);
                }
            }

            // Objects registered with this group, such as traps from ATrap_obj, are shown whenever
            // a unit on the player's team enters.
            List<ObjBase> pBushHideObjectList = BushManager.GetInst().GetBushHideObjectList(pUnit.m_iBushGroup);
            if (pBushHideObjectList != null)
            {
                foreach (ObjBase pHideObjectUnit in pBushHideObjectList)
                {
                    pHideObjectUnit.GetComponent<Renderer>().enabled = true;
                }
            }
        }

        // Half alpha unless transparent or camouflaged, but Scanner on the local player or the
        // unit being on the player's team still applies it.
        if (!pUnit.IsOnTransparent() && !pUnit.IsOnCamouflage() || pUnit.m_pGameScene.m_pMe.IsOnBuff(Buff.BuffType.Scanner) || pUnit.m_pGameScene.m_pMe.IsMyTeam(pUnit)) //투명 or 위장
        {
            pUnit.OnAlphaUpdate(0.5f);
        }
        // Cleared again, together with m_fBushTimer, in NotCollisionEvent.
        pUnit.m_isBushOn = true;
        return kTargetPos;
    }
}
