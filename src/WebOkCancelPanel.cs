/*
 * Shows a two-button dialog whose text comes from per-language maps keyed by state code. When a
 * button is pressed, it hides itself and, for state 83, asks the WServer component on the stored
 * scene object to resend or cancel the web request. SetOkCanelPanelState must run before either
 * button handler, because it stores the scene object and the state those handlers read.
 */
using UnityEngine;
using System.Collections.Generic;

public class WebOkCancelPanel : MonoBehaviour {
	public GameObject m_pNowScene;
	private int m_iOkCancelPanelState = 0;
	private Dictionary<int, string> m_dErrorKoreanMessageList, m_dErrorEnglishMessageList,m_dErrorJapaneseMessageList ;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Only state 83 has text in the three maps, so any other state passed to SetOkCanelPanelState
	/// throws KeyNotFoundException once the language matches.
	/// </summary>
	public WebOkCancelPanel() {
		m_dErrorKoreanMessageList = new Dictionary<int, string>();
		m_dErrorEnglishMessageList = new Dictionary<int, string>();
		m_dErrorJapaneseMessageList = new Dictionary<int, string>();

		m_dErrorKoreanMessageList.Add(83, "네트워크 상태가 원활하지 않습니다.\n재요청하시겠습니까?");
		
		m_dErrorEnglishMessageList.Add(83, "Network status is bad.\nWant Re-request?");

		m_dErrorJapaneseMessageList.Add(83, "ネットワークの状態が悪い。\n再び要求をしますか？");
	}

	public void SetOkCanelPanelState(int state, string message, GameObject nowScene) {
		m_pNowScene = nowScene;
		m_iOkCancelPanelState = state;
		string messageExtraString = null;
		// A non-empty message goes on its own line after the base text. A null message also passes
		// this test and adds only a newline.
		if(message!=string.Empty)
			messageExtraString = "\n"+message;
		else
			messageExtraString = string.Empty;

		if(LanguageManager.GetInst().GetBaseLanguage().Equals("Korean")) {
			transform.FindChild("Dialog").FindChild("ok").FindChild("Background").FindChild("Label").GetComponent<UILabel>().text = "확인";
			transform.FindChild("Dialog").FindChild("canel").FindChild("Background").FindChild("Label").GetComponent<UILabel>().text = "취소";
			transform.FindChild("Dialog").FindChild("Label").GetComponent<UILabel>().text = m_dErrorKoreanMessageList[state]+messageExtraString;
		} else if(LanguageManager.GetInst().GetBaseLanguage().Equals("English")) {
			transform.FindChild("Dialog").FindChild("ok").FindChild("Background").FindChild("Label").GetComponent<UILabel>().text = "OK";
			transform.FindChild("Dialog").FindChild("canel").FindChild("Background").FindChild("Label").GetComponent<UILabel>().text = "Cancel";
			transform.FindChild("Dialog").FindChild("Label").GetComponent<UILabel>().text = m_dErrorEnglishMessageList[state]+messageExtraString;
		} else if(LanguageManager.GetInst().GetBaseLanguage().Equals("Japanese")) {
			transform.FindChild("Dialog").FindChild("ok").FindChild("Background").FindChild("Label").GetComponent<UILabel>().text = "確認";
			transform.FindChild("Dialog").FindChild("canel").FindChild("Background").FindChild("Label").GetComponent<UILabel>().text = "キャンセル";
			transform.FindChild("Dialog").FindChild("Label").GetComponent<UILabel>().text = m_dErrorJapaneseMessageList[state]+messageExtraString;
		}

		// The panel is activated even when the language is none of the three; in that case the
		// labels keep their previous text.
		gameObject.SetActive(true);
	}

	public void OkBtn() {
		gameObject.SetActive(false);

		if(m_iOkCancelPanelState==83) {
			m_pNowScene.GetComponent<WServer>().ReWebRequest();
		}
	}

	public void CancelBtn() {
		gameObject.SetActive(false);

		if(m_iOkCancelPanelState==83) {
			m_pNowScene.GetComponent<WServer>().CancelWebRequest();
		}
	}
}
