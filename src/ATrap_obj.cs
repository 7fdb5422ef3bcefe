/*
 * Trap object that, when BushAreaCheck is called, looks for a bush on the same isometric tile. On
 * a match it registers itself with that bush's group in BushManager, draws one z step off the bush
 * at half alpha, and hides its renderer unless the local player's unit is in the same bush group.
 * Destroy removes that registration, using m_isOnBush and m_iBushGroupNum as recorded by the
 * check.
 */
using System.Collections.Generic;
using UnityEngine;

public class ATrap_obj : ObjBase
{
    /// <summary>
    /// Set only when a bush on the trap's tile was found; without it Destroy has no registration to
    /// remove.
    /// </summary>
    bool m_isOnBush;
    int m_iBushGroupNum;

    public ATrap_obj()
    {
    }
    public new void Start()
    {
        base.Start();        
    }
    public void Destroy()
    {        
        if(m_isOnBush)
        {
            BushManager.GetInst().RemoveBushHideObject(m_iBushGroupNum, this);
        }
    }
    public void BushAreaCheck(Unit pUnit)
    {
        Transform kTrf = transform;
        List<Bush_obj> pBushList = BushManager.GetInst().GetBushList();

        foreach (Bush_obj pBush in pBushList)
        {
            if (pBush)
            {
                int iTempTx, iTempTy;
                // The trap's own tile is recomputed on each pass of the loop even though it does
                // not change inside it.
                MapManager.GetInst().GetIsoTilePos(kTrf.position, out iTempTx, out iTempTy);

                int iTempTx2, iTempTy2;
                MapManager.GetInst().GetIsoTilePos(pBush.transform.position, out iTempTx2, out iTempTy2);

                if (iTempTx == iTempTx2 && iTempTy == iTempTy2)
                {
                    BushManager.GetInst().AddBushHideObject(pBush.GetGroupNum(), this);

                    // Only z changes, set to one less than the bush's local z, so x and y stay
                    // where they were.
                    kTrf.localPosition = new Vector3(kTrf.localPosition.x, kTrf.localPosition.y, pBush.transform.localPosition.z - 1);
                    tk2dSprite pSprite = GetComponent<tk2dSprite>();

                    Color pColor = pSprite.color;
                    pColor.a = 0.5f;
                    pSprite.color = pColor;

                    m_isOnBush = true;
                    m_iBushGroupNum = pBush.GetGroupNum();

                    // The compared group is that of the local player's unit (m_pMe), not of pUnit;
                    // pUnit only supplies the scene.
                    if(pUnit.m_pGameScene.m_pMe.m_iBushGroup != pBush.GetGroupNum())
                    {
                        GetComponent<Renderer>().enabled = false;
                    }
                }
            }
        }   
    }

    public override ObjType GetObjType()
    {
        return ObjType.ATrap;
    }
}
