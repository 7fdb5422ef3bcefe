/*
 * Message board row bound to an index in PlayerManager's message list. SetMessageContent shows the
 * author and filtered text, a relative age, and either a delete button (own message) or a report
 * button. The deny and delete buttons open a confirm dialog on the panel found by name and store
 * this row's index there for the confirmed action.
 */
using UnityEngine;

public class slobby_messageBoardContent : cUIScrollListBase {
	
	public int m_iMessageIndex;
	
	public void SetMessageIndex(int index) {
		m_iMessageIndex = index;
	}
	
	public int GetMessageIndex() {
		return m_iMessageIndex;
	}
	
	public void SetMessageContent(int index) {
		SetMessageIndex(index);
		
		string strMessage;
		// Denied messages are replaced by localized text. Either text then passes through the
		// prohibited-word filter.
		if(PlayerManager.GetInst().GetMessageBoardList()[index].m_isDeny) {
			strMessage = LanguageManager.GetInst().GetText("MESSAGEBOARD_DENY_MESSAGE");
		}
		else {
			strMessage = PlayerManager.GetInst().GetMessageBoardList()[index].m_strMessage;
		}
		
		transform.Find("Message").GetComponent<UILabel>().text = PlayerManager.GetInst().GetMessageBoardList()[index].m_strUserName + " : " + SubUtil.ReplaceProhibitLanguage(strMessage);
		
		// Age in seconds: server time minus the message time, truncated to int.
		int timeGap = SubUtil.GetServerTime() - (int)PlayerManager.GetInst().GetMessageBoardList()[index].m_dMessageTime;
		transform.Find("Date").GetComponent<UILabel>().text = TimeGapToString(timeGap);
		
		// Ownership is checked by parsing the player id as an int. Own messages show only delete.
		// Other users' messages show report unless they are denied.
		if(PlayerManager.GetInst().GetMessageBoardList()[index].m_iUserSrl == int.Parse(PlayerManager.GetInst().GetId())) {
			transform.Find("ReportBtn").gameObject.SetActive(false);
			transform.Find("DeleteBtn").gameObject.SetActive(true);
		}
		else {
			if(PlayerManager.GetInst().GetMessageBoardList()[index].m_isDeny) {
				transform.Find("ReportBtn").gameObject.SetActive(false);
			}
			else {
				transform.Find("ReportBtn").gameObject.SetActive(true);
			}
			transform.Find("DeleteBtn").gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Picks one of four localized texts. Under 60 s is a fixed text. Then whole minutes (150 gives
	/// 2), whole hours (7300 gives 2), then days (90000 gives 1). Integer division truncates each
	/// value.
	/// </summary>
	public string TimeGapToString(int time) {
		string strReturn;
		if(time < 60) {
			strReturn = LanguageManager.GetInst().GetText("MESSAGEBOARD_TIMEGAP_01");
		}
		else if(time < 3600) {
			int minute = time / 60;
			strReturn = LanguageManager.GetInst().GetText("MESSAGEBOARD_TIMEGAP_02", minute.ToString());
		}
		else if(time < 86400) {
			int hour = time / 3600;
			strReturn = LanguageManager.GetInst().GetText("MESSAGEBOARD_TIMEGAP_03", hour.ToString());
		}
		else {
			int day = time / 86400;
			strReturn = LanguageManager.GetInst().GetText("MESSAGEBOARD_TIMEGAP_04", day.ToString());
		}
		
		return strReturn;
	}
	
	public void DenyBtn() {
		// Dialog state MESSAGEDENY tells the panel which action to run. The index is stored so
		// that action targets this row's message.
		GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().OpenOkCancelBtn(LanguageManager.GetInst().GetText("MESSAGEBOARD_DENY"), OkCancelPanel.OKCANCELPANELSTATE.MESSAGEDENY);
		GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().m_iMessageIndex = m_iMessageIndex;
	}
	
	public void DeleteBtn() {
		GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().OpenOkCancelBtn(LanguageManager.GetInst().GetText("MESSAGEBOARD_DELTETE"), OkCancelPanel.OKCANCELPANELSTATE.MESSAGEDELETE);
		GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().m_iMessageIndex = m_iMessageIndex;
	}
}
