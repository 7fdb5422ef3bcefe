/*
 * Holds one shared list of emoticon ids behind a lazily created instance. Destroy drops the
 * instance, so the next GetInst starts with an empty list.
 */
using UnityEngine;
using System.Collections.Generic;
using ChemiJson;

public class EmoticonManager {
    private static EmoticonManager m_pInst;
    public class Emoticon
    {
        public int m_iId;
    }
    public List<Emoticon> m_lEmoticonList;

    public EmoticonManager()
    {
        m_lEmoticonList = new List<Emoticon>();
    }

    public static EmoticonManager GetInst()
    {
        if (m_pInst == null)
            m_pInst = new EmoticonManager();
        return m_pInst;
    }

    public static void Destroy()
    {
        m_pInst = null;
    }
}
