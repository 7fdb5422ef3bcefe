/*
 * Holds one map entry in the map list; it shows its name and tells the MapSelect object to switch
 * to that map when selected.
 */
using UnityEngine;

public class sready_mapContent : MonoBehaviour {

    public string m_strMapName;   

    public void InitMapContent(string mapName)
    {
        gameObject.AddComponent<UIDragScrollView>();
        
        m_strMapName  = mapName;
        transform.Find("Label").GetComponent<UILabel>().text = m_strMapName;
    }

    public void SelectMap()
    {
        // MapSelect is found by name at click time, so that object must exist in the scene.
        GameObject.Find("MapSelect").GetComponent<sready_mapSelect>().MapChange( m_strMapName);
    }
}
