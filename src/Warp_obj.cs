/*
 * A teleporter. When a unit first touches it and RemoveKey returns true, it searches the tile
 * map's prefab list for another Warp on the object layer and moves the unit there. m_kTriggerMap
 * blocks repeat triggers while the unit stays on the warp, and NotCollisionEvent clears the entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class Warp_obj : ObjBase
{
    Dictionary<Unit, bool> m_kTriggerMap;

	public Warp_obj()
    {
        m_kTriggerMap = new Dictionary<Unit, bool>();
	}
	
	public void Start()
	{
        base.Start();
	}
	
	public override ObjBase.ObjType GetObjType()
	{
		return ObjBase.ObjType.Warp;
	}
	
	public override void NotCollisionEvent(Unit pUnit)
	{
        m_kTriggerMap.Remove(pUnit);
	}
	
	// 플레이어가 텔레포트로 이동만 가능하고 텔레포트 위에 있는 객체의 이동은 제한
	public override Vector3 CollisionEvent(int iIndex, int iTileX, int iTileY, Unit pUnit, Vector3 kTargetPos)
	{
		if (m_kTriggerMap.ContainsKey(pUnit) == false)
		{
            m_kTriggerMap[pUnit] = true;
            // Without a successful RemoveKey the unit is only marked and stays where it is.
            if (pUnit.RemoveKey() == true)
			{
                tk2dTileMap pTileMap = MapManager.GetInst().m_pMapInst.GetComponent<tk2dTileMap>();
                for ( int i = 0 ; i < pTileMap.GetTilePrefabsListCount() ; ++i )
                {
                    int iTempX = 0, iTempY = 0, iTempZ = 0;
                    GameObject pTempObj = null;
                    pTileMap.GetTilePrefabsListItem(i, ref iTempX, ref iTempY, ref iTempZ, ref pTempObj);

                    // Entries on other layers, empty entries and this warp itself are skipped, so
                    // the destination is the first other Warp in list order.
                    if (iTempZ != MapManager.m_iObjLayerNum || pTempObj == null || pTempObj == gameObject)
                    { }
                    else
                    {
                        ObjBase objControll = pTempObj.GetComponent<ObjBase>();
                        if(objControll != null && objControll.GetObjType() == ObjType.Warp)
                        {
                            pUnit.SetPosition(pTempObj.transform.localPosition);
                            // The returned target is set to the destination too, so the caller's
                            // movement target matches the new position.
                            kTargetPos = pTempObj.transform.localPosition;
                            break;
                        }
                    }
                }
			}
		}
		return kTargetPos;
	}
}
