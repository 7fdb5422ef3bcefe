/*
 * A lazily created singleton that loads Unity assets from Resources by name and caches them. Four
 * fixed name lists feed four dictionaries keyed by asset name, and each list has its own folder
 * prefix. LoadResources must run before any getter. ClearResourcesMap empties the caches so the
 * next load reads every asset again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcesManager
{
    private static ResourcesManager m_pInst;
    private Dictionary<string, Object> m_dArrowMap;
    private Dictionary<string, Object> m_dEffectMap;
    private Dictionary<string, Object> m_dItemMap;
    private Dictionary<string, Object> m_dUiMap;

    /// <summary>
    /// Each name is also the dictionary key, and it is appended to the folder prefix that
    /// LoadResources uses for its category.
    /// </summary>
    private string[] m_kArrowMapList = new string[]
    {
        "arrow_temp"
    };

    private string[] m_kEffectMapList = new string[]
    {
        "eft_arrow_hit",
        "eft_arrow_hitobj",
        "eft_arrow_launch",
        "eft_steam",
        "eft_sp_full",
        "eft_sp_get",
        "eft_dust",
        "eft_Heal",
        "eft_Star",
        "eft_debuff",
        "eft_stun",
        "eft_tagger",
        "eft_camouflage_dust"
    };

    private string[] m_kItemMapList = new string[]
    {
        "aitem_camouflage",
        "aitem_arrow_direction",
        "aitem_arrow_reflection",
        "aitem_arrow_shield",
        "aitem_net_direction",
        "aitem_net_effect",
        "aitem_net_projectile",
        "aitem_trap",
        "aitem_web"
    };

    private string[] m_kUiMapList = new string[]
    {
        "ui_buff",
        "ui_arrow_damage",
        "ui_emoticon",
        "ui_shadow",
        "ui_tagger",
        "ui_tagger_timer_bar",
        "ui_tagger_icon",
        "ui_skill_slots"
    };

    public ResourcesManager()
    {
        m_dArrowMap = new Dictionary<string, Object>();
        m_dEffectMap = new Dictionary<string, Object>();
        m_dItemMap = new Dictionary<string, Object>();
        m_dUiMap = new Dictionary<string, Object>();
    }

    public static ResourcesManager GetInst()
    {
        if(m_pInst == null)
        {
            m_pInst = new ResourcesManager();
        }
        return m_pInst;
    }

    public static void Destroy()
    {
        // Dropping the reference leaves cached assets only where other code still holds them. The
        // next GetInst builds an empty instance that needs LoadResources again.
        m_pInst = null;
    }

    public void LoadResources()
    {
        // Names already in a dictionary are skipped, so repeated calls neither reload nor throw on
        // duplicate keys. For example, "eft_dust" is loaded from "Effects/prefab/eft_dust". If
        // Resources.Load finds no asset, the null it returns is stored under the name and later
        // returned by the getter.
        for(int i = 0; i < m_kArrowMapList.Length; ++i)
        {
            if(!m_dArrowMap.ContainsKey(m_kArrowMapList[i]))
            {
                m_dArrowMap.Add(m_kArrowMapList[i], Resources.Load("Maps/arrow/" + m_kArrowMapList[i]));
            }
        }

        for(int i = 0; i < m_kEffectMapList.Length; ++i)
        {
            if(!m_dEffectMap.ContainsKey(m_kEffectMapList[i]))
            {
                m_dEffectMap.Add(m_kEffectMapList[i], Resources.Load("Effects/prefab/" + m_kEffectMapList[i]));
            }
        }

        for(int i = 0; i < m_kItemMapList.Length; ++i)
        {
            if(!m_dItemMap.ContainsKey(m_kItemMapList[i]))
            {
                m_dItemMap.Add(m_kItemMapList[i], Resources.Load("Maps/item/" + m_kItemMapList[i]));
            }
        }

        for(int i = 0; i < m_kUiMapList.Length; ++i)
        {
            if(!m_dUiMap.ContainsKey(m_kUiMapList[i]))
            {
                m_dUiMap.Add(m_kUiMapList[i], Resources.Load("Maps/UI/" + m_kUiMapList[i]));
            }
        }
    }

    public void ClearResourcesMap()
    {
        // Only the caches are emptied; the singleton and the name lists stay, so LoadResources can
        // repopulate them.
        m_dArrowMap.Clear();
        m_dEffectMap.Clear();
        m_dItemMap.Clear();
        m_dUiMap.Clear();
    }

    public Object GetArrowResources(string key)
    {
        // The dictionary indexer throws KeyNotFoundException for a name outside the list, and for
        // any name before LoadResources or after ClearResourcesMap. The same holds for the other
        // three getters.
        return m_dArrowMap[key];
    }

    public Object GetEffectResources(string key)
    {
        return m_dEffectMap[key];
    }

    public Object GetItemResources(string key)
    {
        return m_dItemMap[key];
    }

    public Object GetUiResources(string key)
    {
        return m_dUiMap[key];
    }
}
