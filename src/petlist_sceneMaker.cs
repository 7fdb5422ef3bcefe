using UnityEngine;
using System.Collections;

/// <summary>
/// Pet list screen, reached from the lobby and from the pet draw. The top bar's back button and
/// dialogs reach it through BackBtn, OpenOkPanel and OpenOkCancelPanel.
/// </summary>
public class petlist_sceneMaker : MonoBehaviour {

	// Use this for initialization
	void Start () {

        m_pOkPanel = Instantiate(Resources.Load("UI/OkPanel") as GameObject) as GameObject;
        m_pOkCancelPanel = Instantiate(Resources.Load("UI/OkCancelPanel") as GameObject) as GameObject;
        m_pOkPanel.transform.parent = GameObject.Find("UI Root").transform;
        m_pOkCancelPanel.transform.parent = GameObject.Find("UI Root").transform;
        m_pOkPanel.transform.localScale = new Vector3(1, 1, 1);
        m_pOkCancelPanel.transform.localScale = new Vector3(1, 1, 1);
        m_pOkPanel.SetActive(false);
        m_pOkCancelPanel.SetActive(false);

        GameObject _TopBar = Instantiate(m_pTopBar) as GameObject;
        _TopBar.transform.parent = GameObject.Find("Panel1").transform;
        _TopBar.transform.localScale = new Vector3(1, 1, 1);
        _TopBar.transform.localPosition = new Vector3(0, 0, 0);
	}

    // 돌아가기 버튼 //

    public void BackBtn()
    {
        AutoFade.LoadLevel("SLobby", 0.3f, 0.3f, Color.black);
    }

    public void OpenOkPanel(string strText, OkPanel.OKPANELSTATE state)
    {
        m_pOkPanel.SetActive(true);
        m_pOkPanel.GetComponent<OkPanel>().OpenOkPanel(strText, state);
    }

    public void OpenOkCancelPanel(string strText, OkCancelPanel.OKCANCELPANELSTATE state)
    {
        m_pOkCancelPanel.SetActive(true);
        m_pOkCancelPanel.GetComponent<OkCancelPanel>().OpenOkCancelPanel(strText, state);
    }

    public GameObject m_pOkPanel;
    public GameObject m_pOkCancelPanel;
    public GameObject m_pTopBar;
}
