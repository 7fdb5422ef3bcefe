/*
 * Keeps one lazily created instance that owns four object pools: arrows, and the hit, hit-object
 * and launch effects of an arrow. LoadArrowObj replaces each pool with one whose factory
 * instantiates a resource fetched through ResourcesManager, then calls Allocate on it. UnLoadObj
 * disposes all four pools. Destory clears only the static reference and does not dispose the
 * pools.
 */
using UnityEngine;

public class ObjectPoolManager {
    static ObjectPoolManager m_pInst; 

    /// <summary>
    /// Each pool starts as a parameterless instance, so the fields are non-null before LoadArrowObj
    /// replaces them.
    /// </summary>
    public ObjectPool m_pArrowPool = new ObjectPool();
    public ObjectPool m_pHitEffectPool = new ObjectPool();
    public ObjectPool m_pHitObjEffectPool = new ObjectPool();
    public ObjectPool m_pArrowLaunchEffectPool = new ObjectPool();

    public ObjectPoolManager()
    {

    }

    /// <summary>
    /// Creates the instance on the first call, and later calls return that same object until
    /// Destory clears it.
    /// </summary>
    public static ObjectPoolManager GetInst()
    {
        if( m_pInst == null )
        {
            m_pInst = new ObjectPoolManager();
            
        }
        return m_pInst;

    }
   

    public void LoadArrowObj()
    {
        // Each factory instantiates the prefab and deactivates it, so pooled objects stay hidden
        // until they are used. Arrows pass 40 as the first argument and each effect pool passes
        // 30.
        m_pArrowPool = new ObjectPool(40, delegate {
            GameObject d = Object.Instantiate(ResourcesManager.GetInst().GetArrowResources("arrow_temp")) as GameObject;
		    d.SetActive(false);
		    return d;
		});
		
        m_pArrowPool.Allocate();

        m_pHitEffectPool = new ObjectPool(30, delegate{
                GameObject d = Object.Instantiate(ResourcesManager.GetInst().GetEffectResources("eft_arrow_hit")) as GameObject;
				d.SetActive(false);
				return d;
			});
		
        m_pHitEffectPool.Allocate();

        m_pHitObjEffectPool = new ObjectPool(30, delegate {
                    GameObject d = Object.Instantiate(ResourcesManager.GetInst().GetEffectResources("eft_arrow_hitobj")) as GameObject;
		            d.SetActive(false);
		            return d;
		            });
		
        m_pHitObjEffectPool.Allocate();

        m_pArrowLaunchEffectPool = new ObjectPool(30, delegate {
            GameObject d = Object.Instantiate(ResourcesManager.GetInst().GetEffectResources("eft_arrow_launch")) as GameObject;
	        d.SetActive(false);
	        return d;
	        });
		
        m_pArrowLaunchEffectPool.Allocate();
    }

     /// <summary>
     /// Disposes the pools currently assigned, whether those are the loaded pools or the initial
     /// parameterless ones.
     /// </summary>
     public void UnLoadObj()
    {
        m_pArrowPool.Dispose();

        m_pHitEffectPool.Dispose();
        
        m_pHitObjEffectPool.Dispose();

        m_pArrowLaunchEffectPool.Dispose();
    }
    public void Destory()
    {
        m_pInst = null;
    }
    
}
