/*
 * Caches objects loaded from Resources under "Maps/obj/" by name, and the ObjBase, Renderer and
 * Collider2D of each GameObject passed in, so each is looked up only once.
 */
using UnityEngine;
using System.Collections.Generic;

internal class ObjManager
{
	static private ObjManager m_pInst;

    public class ObjCache
    {
        public Renderer m_pRenderer;
        public Collider2D m_pCollider;
        public ObjBase m_pBaseScript;
    }

	private Dictionary<string, Object> m_kObjMap;
    private Dictionary<GameObject, ObjCache> m_kObjCacheMap;

	public ObjManager()
	{
        m_kObjMap = new Dictionary<string, Object>();
        m_kObjCacheMap = new Dictionary<GameObject, ObjCache>();
	}

	public static ObjManager GetInst()
	{
		if(m_pInst == null)
		{
			m_pInst = new ObjManager();
		}
		return m_pInst;
	}

	public static void Destroy()
	{
		m_pInst = null;
	}

	public void ClearObjRes()
	{
		m_kObjMap.Clear();
	}

	public Object GetObj(string name)
	{
		if(m_kObjMap.ContainsKey(name) == false)
			m_kObjMap[name] = Resources.Load("Maps/obj/" + name);

		return m_kObjMap[name];
    }

    public ObjCache GetObjCache(GameObject pObj)
    {
        if (m_kObjCacheMap.ContainsKey(pObj) == false)
        {
            ObjCache kObjCache = new ObjCache();
            kObjCache.m_pBaseScript = pObj.GetComponent<ObjBase>();
            kObjCache.m_pRenderer = pObj.GetComponent<Renderer>();
            kObjCache.m_pCollider = pObj.GetComponent<Collider2D>();
            // Entries stay until Destroy drops the singleton; ClearObjRes does not clear them.
            m_kObjCacheMap[pObj] = kObjCache;
        }
        return m_kObjCacheMap[pObj];
    }
}
