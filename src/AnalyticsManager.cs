/*
 * Sends Unity Analytics custom events, adding the player's display name, id and network
 * reachability to each event's data. It uses one lazily created shared instance, which Destroy
 * clears.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{
	private static AnalyticsManager m_pInst = null;


	public static AnalyticsManager GetInst()
	{
		if((object)m_pInst == null)
		{
			m_pInst = new AnalyticsManager();
		}
		return m_pInst;
	}
	
	public static void Destroy()
	{
		m_pInst = null;
	}

    public void CustomEvent(string name, Dictionary<string, object> data)
    {          
        Dictionary<string, object> tempdata = new Dictionary<string, object>();

        tempdata.Add("userName", PlayerManager.GetInst().GetShowName());
        tempdata.Add("userSrl", PlayerManager.GetInst().GetId());
        tempdata.Add("NetworkReachability", Application.internetReachability.ToString());

        foreach (KeyValuePair<string, object> val in data)
        {
            // The caller's data must not be null and must not reuse one of the three added keys,
            // because Dictionary.Add throws on a duplicate key.
            tempdata.Add(val.Key, val.Value);
        }
        Analytics.CustomEvent(name, tempdata);
    }
}
