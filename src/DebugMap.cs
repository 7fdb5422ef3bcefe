/*
 * Preselects the debug map entry in the attached popup list during debug mode.
 */
using UnityEngine;

public class DebugMap : MonoBehaviour {

    void Awake()
    {
        if( AutoClick.autoClick.isDebugMode )
            gameObject.GetComponent<UIPopupList>().value = "debug_map";
    }
}
