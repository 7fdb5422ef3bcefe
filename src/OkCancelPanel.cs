/*
 * Two-button confirm dialog. OpenOkCancelPanel stores a state and label text, and OKBtn or
 * CancelBtn hides the panel and then acts on that state. Most actions reach the current scene's
 * controller through GameObject.Find by name, so each state is only valid in the scene that owns
 * that object; Find returns null otherwise. ENJOY chains into a second question on the same panel:
 * OK leads to REVIEW, Cancel to FEEDBACK.
 */
using UnityEngine;

public class OkCancelPanel : MonoBehaviour 
{
	public enum OKCANCELPANELSTATE
	{
		MARKETBUY,
		LACKGOLD,
		LACKTICKET,
		KICK,
		FRIEND_DELETE,
		EXIT,
		MAPPING,
		WITHDRAWAL,
		MESSAGEDELETE,
		MESSAGEDENY,
		ENJOY,
		FEEDBACK,
		REVIEW,
		PERMISSION,
		CHARBUY,
		RECOMMENDCODECLOSE,
		WEBREQUESTERROR83,
		MASTERKICK
	};
	public GameObject m_pOkBtn;
	public OKCANCELPANELSTATE m_eState;
	public GameObject m_pStr;

	/// <summary>
	/// Sets which action the buttons perform and the text; it does not show the panel, so the
	/// caller activates it.
	/// </summary>
	public void OpenOkCancelPanel(string str, OKCANCELPANELSTATE state)
	{
		m_eState = state;
		m_pStr.GetComponent<UILabel> ().text = str;
	}

	public void OKBtn()
	{
		// Hiding first lets the ENJOY case reshow this same panel with SetActive(true) further
		// down.
		gameObject.SetActive (false);
		switch(m_eState)
		{
		case OKCANCELPANELSTATE.MARKETBUY:
			GameObject.Find ("SceneMaker").GetComponent<market_sceneMaker> ().MarketBuyYes ();
			break;
		case OKCANCELPANELSTATE.LACKGOLD:
			// The gate server socket is closed only when the ready scene is loaded; both shortage
			// cases open the Market scene on a preset tab, 3 for gold and 2 for tickets.
			if(GameObject.Find ("SceneMaker").GetComponent<sready_sceneMaker>() != null)
			{
				GateServer.GetInst().CloseSocket();
			}
			MarketManager.GetInst().m_iStartMarketTab = 3;
			AutoFade.LoadLevel ("Market", 0.3f, 0.3f, Color.black);
			break;
		case OKCANCELPANELSTATE.LACKTICKET:
			MarketManager.GetInst().m_iStartMarketTab = 2;
			AutoFade.LoadLevel ("Market", 0.3f, 0.3f, Color.black);
			break;
		case OKCANCELPANELSTATE.KICK:
			GameObject.Find ("SceneMaker").GetComponent<sready_sceneMaker> ().KickYes ();
			break;
		case OKCANCELPANELSTATE.FRIEND_DELETE:
			GameObject.Find ("FriendsPanel").GetComponent<slobby_friendsPanel> ().WebRequestFriendsDelete ();
			break;
		case OKCANCELPANELSTATE.EXIT:
			Application.Quit();
			break;
		case OKCANCELPANELSTATE.MAPPING:
			// Mapping either overwrites through WebRequestChangeUser or runs the withdrawal
			// request with m_isDropOut false; WITHDRAWAL runs the same request with it true.
			if(GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().m_isMappingOverwrite)
			{
				GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().WebRequestChangeUser();
			}
			else
			{
				GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().m_isDropOut = false;
				GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().WebRequestWithdrawal();
			}
			break;
		case OKCANCELPANELSTATE.WITHDRAWAL:
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().m_isDropOut = true;
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().WebRequestWithdrawal();
			break;
		case OKCANCELPANELSTATE.MESSAGEDELETE:
			// The serial comes from the message board entry at the panel's m_iMessageIndex, which
			// must be a valid index into that list.
			GameObject.Find ("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().WebRequestDeleteMessage(
				PlayerManager.GetInst().GetMessageBoardList()[GameObject.Find ("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().m_iMessageIndex].m_iMessageSrl);
			break;
		case OKCANCELPANELSTATE.MESSAGEDENY:
			GameObject.Find ("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().WebRequestDenyMessage(
				PlayerManager.GetInst().GetMessageBoardList()[GameObject.Find ("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().m_iMessageIndex].m_iMessageSrl);
			break;
		case OKCANCELPANELSTATE.ENJOY:
			// Swaps the state and text in place, then reshows the panel for the REVIEW question.
			OpenOkCancelPanel(LanguageManager.GetInst().GetText("REVIEW_MSG"), OKCANCELPANELSTATE.REVIEW);
			gameObject.SetActive (true);
			break;
		case OKCANCELPANELSTATE.REVIEW:
			// reviewStep becomes 2 when review or feedback is accepted and 3 when declined; both
			// paths call NextPageStep, and acceptance also clears m_isGoogleAdmobShow before the
			// external page opens.
			PlayerPrefs.SetInt("reviewStep", 2);
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().m_isGoogleAdmobShow = false;
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().NextPageStep();
			Application.OpenURL(LanguageManager.GetInst().GetMarketLink());
			break;
		case OKCANCELPANELSTATE.FEEDBACK:
			PlayerPrefs.SetInt("reviewStep", 2);
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().m_isGoogleAdmobShow = false;
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().NextPageStep();
			Application.OpenURL("http://forms.example/feedback");
			break;
		case OKCANCELPANELSTATE.PERMISSION:
			GameObject.Find ("SceneMaker").GetComponent<login_sceneMaker>().PermissionRequest();
			break;
		case OKCANCELPANELSTATE.CHARBUY:
			GameObject.Find ("SceneMaker").GetComponent<char_sceneMaker>().WebRequestCharBuy();
			break;
		case OKCANCELPANELSTATE.RECOMMENDCODECLOSE:
			// Closing the recommend-code input clears the tutorial's first-clear flag before the
			// next lobby step.
			GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().m_pRecommendInputPanel.SetActive(false);
			Tutorial.GetInst().m_isFirstClear = false;
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().NextPageStep();
			break;
		case OKCANCELPANELSTATE.WEBREQUESTERROR83:
			// Error 83 offers a retry: OK repeats via ReWebRequest, Cancel drops all queued
			// requests and resets the game.
			WServer.Instance.ReWebRequest();
			break;
		case OKCANCELPANELSTATE.MASTERKICK:
			GameObject.Find ("SceneMaker").GetComponent<sready_sceneMaker>().SendMasterKickInfo();
			break;
		}
	}
	
	/// <summary>
	/// Cancel acts only for KICK, ENJOY, REVIEW, FEEDBACK, PERMISSION and WEBREQUESTERROR83; every
	/// other state just closes.
	/// </summary>
	public void CancelBtn()
	{
		gameObject.SetActive (false);
		switch(m_eState)
		{
		case OKCANCELPANELSTATE.MARKETBUY:
			break;
		case OKCANCELPANELSTATE.LACKGOLD:
			break;
		case OKCANCELPANELSTATE.LACKTICKET:
			break;
		case OKCANCELPANELSTATE.KICK:
			GameObject.Find ("SceneMaker").GetComponent<sready_sceneMaker> ().KickCancel ();
			break;
		case OKCANCELPANELSTATE.FRIEND_DELETE:
			break;
		case OKCANCELPANELSTATE.EXIT:
			break;
		case OKCANCELPANELSTATE.MAPPING:
			break;
		case OKCANCELPANELSTATE.WITHDRAWAL:
			break;
		case OKCANCELPANELSTATE.MESSAGEDELETE:
			break;
		case OKCANCELPANELSTATE.MESSAGEDENY:
			break;
		case OKCANCELPANELSTATE.ENJOY:
			OpenOkCancelPanel(LanguageManager.GetInst().GetText("FEEDBACK_MSG"), OKCANCELPANELSTATE.FEEDBACK);
			gameObject.SetActive (true);
			break;
		case OKCANCELPANELSTATE.REVIEW:
			PlayerPrefs.SetInt("reviewStep", 3);
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().NextPageStep();
			break;
		case OKCANCELPANELSTATE.FEEDBACK:
			PlayerPrefs.SetInt("reviewStep", 3);
			GameObject.Find ("SceneMaker").GetComponent<slobby_sceneMaker>().NextPageStep();
			break;
		case OKCANCELPANELSTATE.PERMISSION:
			// Refusing the permission prompt quits the application.
			Application.Quit();
			break;
		case OKCANCELPANELSTATE.CHARBUY:
			break;
		case OKCANCELPANELSTATE.WEBREQUESTERROR83:
			WServer.Instance.AllRemoveWebRequest();
			SubUtil.ResetGame();
			break;
		case OKCANCELPANELSTATE.MASTERKICK:
			break;
		}
	}
}
