/*
 * Tracks the bushes in the scene and, for each bush group, the objects hidden inside them, and
 * switches those objects' renderers on or off. GenerateGroupNum hands out group numbers.
 * AddBushHideObject records an object both in its group and in one flat list, which
 * SetVisibleAllHideObj walks.
 */
using System.Collections.Generic;
using UnityEngine;


public class BushManager
{
    private static BushManager m_pInst;
    List<Bush_obj> m_kBushList;
    Dictionary<int, List<ObjBase>> m_kBushHideMap;
    List<ObjBase> m_kHideObjList;
    int m_iGroupNumTop;

    public BushManager()
    {
        m_kBushList = new List<Bush_obj>();
        m_kBushHideMap = new Dictionary<int, List<ObjBase>>();
        m_kHideObjList = new List<ObjBase>();
        m_iGroupNumTop = 1;
    }

    public static void Destroy()
    {
        m_pInst = null;
    }

    public static BushManager GetInst()
    {
        if (m_pInst == null)
            m_pInst = new BushManager();

        return m_pInst;
    }

    public int GenerateGroupNum()
    {
        // Post-increment, so the first call returns 1, then 2, 3 and so on.
        return m_iGroupNumTop++;
    }

    public void AddBush(Bush_obj pBush)
    {
        m_kBushList.Add(pBush);
    }

    public List<Bush_obj> GetBushList()
    {
        return m_kBushList;
    }

    public void AddBushHideObject(int iGroupNum, ObjBase pObj)
    {
        if (!m_kBushHideMap.ContainsKey(iGroupNum))
            m_kBushHideMap[iGroupNum] = new List<ObjBase>();
        m_kBushHideMap[iGroupNum].Add(pObj);
        m_kHideObjList.Add(pObj);
    }

    public void RemoveBushHideObject(int iGroupNum, ObjBase pObj)
    {
        // The group must already be in the map, because the dictionary indexer throws on a missing
        // key. List.Remove drops only the first occurrence.
        m_kBushHideMap[iGroupNum].Remove(pObj);
        m_kHideObjList.Remove(pObj);
    }

    public List<ObjBase> GetBushHideObjectList(int iGroupNum)
    {
        if (m_kBushHideMap.ContainsKey(iGroupNum))
            return m_kBushHideMap[iGroupNum];
        else
            return null;
    }

    public void SetVisibleAllHideObj(Unit pUnit, bool bVisible)
    {
        foreach (ObjBase pObj in m_kHideObjList)
        {
            // When hiding, objects in the unit's own bush group are skipped and left as they were,
            // but only while the unit is in a bush. Showing enables every renderer.
            if (!bVisible && pUnit.m_pBush != null && m_kBushHideMap.ContainsKey(pUnit.m_iBushGroup) && m_kBushHideMap[pUnit.m_iBushGroup].Contains(pObj))
                continue;

            pObj.GetComponent<Renderer>().enabled = bVisible;
        }
    }
}
