/*
 * Box obstacle: it reports ObjType.Box and its collision handler returns the target position
 * unchanged.
 */
using UnityEngine;

public class Block_obj : ObjBase
{
    public Block_obj()
    {
    }
    public new void Start()
    {
        base.Start();
    }
    public override ObjType GetObjType()
    {
        return ObjType.Box;
    }
    public override Vector3 CollisionEvent(int iIndex, int iTileX, int iTileY, Unit pUnit, Vector3 kTargetPos)
    {
        return kTargetPos;
    }
}
