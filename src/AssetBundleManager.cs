/*
 * Holds a lazily created shared instance with a string-to-int map that starts empty; Destroy drops
 * the instance, so the next GetInst call builds a fresh, empty one.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetBundleManager {
    public static AssetBundleManager m_pInst;
    public Dictionary<string, int> m_dAssetBundleInfo;

    public AssetBundleManager() {
        m_dAssetBundleInfo = new Dictionary<string, int>();
    }

    public static AssetBundleManager GetInst() {
        
        if (m_pInst == null) {
            m_pInst = new AssetBundleManager();
        }
        
        return m_pInst;
    }

    public static void Destroy() {
        m_pInst = null;
    }

    public void AssetbundleSetting(string fileName, int version) {
    }
}
