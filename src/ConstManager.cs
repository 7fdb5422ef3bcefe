/*
 * Keeps one shared string-to-string table of constants, which callers fill through the live
 * dictionary returned by GetConstMap.
 */
using UnityEngine;
using System.Collections.Generic;
using ChemiJson;

public class ConstManager {
    private static ConstManager m_pInst;
    private Dictionary<string, string> m_kConstMap;
    public ConstManager()
    {
        m_kConstMap = new Dictionary<string, string>();
    }
    public static ConstManager GetInst()
    {
        if (m_pInst == null)
            m_pInst = new ConstManager();

        return m_pInst;
    }

    public static void Destroy()
    {
        m_pInst = null;
    }

    public string GetConstValue(string strKey)
    {
        // Throws KeyNotFoundException for a key that was never added.
        return m_kConstMap[strKey];
    }

    public Dictionary<string, string> GetConstMap()
    {
        return m_kConstMap;
    }
}
