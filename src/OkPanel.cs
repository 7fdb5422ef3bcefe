/*
 * Single-button message box: OpenOkPanel sets the text and the state OkBtn acts on. OkBtn runs
 * that state's action and only then hides the panel; NORMAL and APPGAURD just close it.
 */
using UnityEngine;

public class OkPanel : MonoBehaviour {
	
	public enum OKPANELSTATE
	{
		RESET,
		NORMAL,
		LOBBYGO,
		GATESERVERCLOSE,
		FREINDREQUESTOPTION,
		FRIENDROOMJOINOPTION,
		EXIT,
		APPGAURD,
		REWEBREQUEST,
		CLIENTUPDATE,
		SEASONPANELCLOSE
	};
	public OKPANELSTATE m_eState;
	public GameObject m_pStr;

	public void OpenOkPanel(string str, OKPANELSTATE state)
	{
		m_eState = state;
		m_pStr.GetComponent<UILabel> ().text = str;
	}

	public void OkBtn()
	{
		switch(m_eState)
		{
		case OKPANELSTATE.RESET:
			SubUtil.ResetGame ();
			break;
		case OKPANELSTATE.NORMAL:
			break;
		case OKPANELSTATE.LOBBYGO:
			// Both server sockets close before the lobby scene loads.
			GateServer.GetInst().CloseSocket();
			RelayServer.GetInst().CloseSocket();
			AutoFade.LoadLevel ("SLobby", 0.3f, 0.3f, Color.black);
			break;
		case OKPANELSTATE.GATESERVERCLOSE:
			GateServer.GetInst().CloseSocket();
			// Closing the gate connection also hides the lobby's loading panel if it is showing.
			if(GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().m_pLoadingPanel.activeSelf)
			{
				GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().m_pLoadingPanel.SetActive(false);
			}
			break;
		case OKPANELSTATE.FREINDREQUESTOPTION:
			// Turns the option off: the local pref is set to 0 and the same key is sent with
			// false.
			PlayerPrefs.SetInt("isFriendRequested", 0);
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().WebRequestMyisFriendChange(false,"isFriendRequested");
			break;
		case OKPANELSTATE.FRIENDROOMJOINOPTION:
			PlayerPrefs.SetInt("isNoticeGateRoom", 0);
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().WebRequestMyisFriendChange(false,"isNoticeGateRoom");
			break;
		case OKPANELSTATE.EXIT:
			Application.Quit();
			break;
		case OKPANELSTATE.APPGAURD:
			break;
		case OKPANELSTATE.REWEBREQUEST:
			WServer.Instance.ReWebRequest();
			break;
		case OKPANELSTATE.CLIENTUPDATE:
			Application.OpenURL(LanguageManager.GetInst().GetMarketLink());
			break;
		case OKPANELSTATE.SEASONPANELCLOSE:
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().CloseSeasonPanel();
			break;
		}
		gameObject.SetActive (false);
	}
}
