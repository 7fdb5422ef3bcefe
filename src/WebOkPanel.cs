/*
 * Shows a single-button dialog for server status codes, with per-language texts built in the
 * constructor and an optional extra line; on OK it hides itself and acts on the stored code. In
 * OkBtn, 80 resends the request through the WServer component on the stored scene object, 81, 82,
 * 94 and 95 quit, 92 and 96 reset the game, and 93 opens the market link. Codes 97, 98 and 99 only
 * close the panel. SetOkPanelState must run first, because it stores the code and scene object
 * OkBtn reads.
 */
using UnityEngine;
using System.Collections.Generic;
using ChemiJson;

public class WebOkPanel : MonoBehaviour {
	private GameObject m_pNowScene;
	private int m_iOkPanelState = 0;
	private Dictionary<int, string> m_dErrorKoreanMessageList, m_dErrorEnglishMessageList,m_dErrorJapaneseMessageList ;
	
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// All three maps hold the same eleven codes, so each code has text in every language. A code
	/// outside them throws KeyNotFoundException in SetOkPanelState.
	/// </summary>
	public WebOkPanel() {
		m_dErrorKoreanMessageList = new Dictionary<int, string>();
		m_dErrorEnglishMessageList = new Dictionary<int, string>();
		m_dErrorJapaneseMessageList = new Dictionary<int, string>();
		
		m_dErrorKoreanMessageList.Add(80, "서버 요청에 실패하였습니다.\n재요청합니다.");
		m_dErrorKoreanMessageList.Add(81, "서버 오류가 발생했습니다.\n게임을 종료합니다.");
		m_dErrorKoreanMessageList.Add(82, "서버 장애가 발생했습니다.\n게임을 종료합니다.");
		m_dErrorKoreanMessageList.Add(92, "업데이트가 진행되어\n게임을 재시작 합니다.");
		m_dErrorKoreanMessageList.Add(93, "클라이언트 업데이트가 필요합니다.\n마켓으로 이동합니다.");
		m_dErrorKoreanMessageList.Add(94, "서버 점검 중 입니다.");
		m_dErrorKoreanMessageList.Add(95, "자원이 부족합니다.");
		m_dErrorKoreanMessageList.Add(96, "잘못된 티켓입니다.");
		m_dErrorKoreanMessageList.Add(97, "잘못된 패킷입니다.");
		m_dErrorKoreanMessageList.Add(98, "서버 에러입니다.");
		m_dErrorKoreanMessageList.Add(99, "서버 메세지");
		
		m_dErrorEnglishMessageList.Add(80, "Server request failed.\nRe-request.");
		m_dErrorEnglishMessageList.Add(81, "Server Error.@Quit game.");
		m_dErrorEnglishMessageList.Add(82, "Disabled access server.@Quit game.");
		m_dErrorEnglishMessageList.Add(92, "Restart the game for updating now.");
		m_dErrorEnglishMessageList.Add(93, "Need to update client.");
		m_dErrorEnglishMessageList.Add(94, "Checking the server.");
		m_dErrorEnglishMessageList.Add(95, "Not enough resourses.");
		m_dErrorEnglishMessageList.Add(96, "Wrong ticket.");
		m_dErrorEnglishMessageList.Add(97, "Wrong packet.");
		m_dErrorEnglishMessageList.Add(98, "Server error.");
		m_dErrorEnglishMessageList.Add(99, "Server message.");
		
		m_dErrorJapaneseMessageList.Add(80, "サーバーの要求に失敗しました。@再要求します。");
		m_dErrorJapaneseMessageList.Add(81, "Server Error.@Quit game.");
		m_dErrorJapaneseMessageList.Add(82, "Disabled access server.@Quit game.");
		m_dErrorJapaneseMessageList.Add(92, "アップデートが進行されて、ゲームを再起動します。");
		m_dErrorJapaneseMessageList.Add(93, "クライアントの更新が必要になります。");
		m_dErrorJapaneseMessageList.Add(94, "サーバーメンテナンス中です。");
		m_dErrorJapaneseMessageList.Add(95, "Not enough resourses.");
		m_dErrorJapaneseMessageList.Add(96, "Wong ticket.");
		m_dErrorJapaneseMessageList.Add(97, "Wong packet.");
		m_dErrorJapaneseMessageList.Add(98, "Server error.");
		m_dErrorJapaneseMessageList.Add(99, "Server message.");
	}
	
	// Update is called once per frame
	void Update () {
		if(m_iOkPanelState==94) {
		}
	}
	
	public void SetOkPanelState(int state, string message, GameObject nowScene, JsonObjectCollection data) {
		m_pNowScene = nowScene;
		m_iOkPanelState = state;
		string messageExtraString = null;
		// A null message passes this test too and adds only a newline.
		if(message!=string.Empty)
			messageExtraString = "\n"+message;
		else
			messageExtraString = string.Empty;
		
		string messageExtraString2 = string.Empty;
		// Only code 94 with non-null data adds a remaining-time line. It reads the remainDate
		// field, formats it with SubUtil.GetTimeString and adds a suffix in the current language.
		if(data!=null) {
			if(m_iOkPanelState==94) {
				// remainDate must parse as an int, or int.Parse throws before any text is set.
				int remainTime = int.Parse(data["remainDate"].GetValue().ToString());
				if(LanguageManager.GetInst().GetBaseLanguage().Equals("Korean")) {
					messageExtraString2 = messageExtraString2+"\n"+SubUtil.GetTimeString(remainTime)+" 남았습니다.";
				} else if(LanguageManager.GetInst().GetBaseLanguage().Equals("English")) {
					messageExtraString2 = messageExtraString2+"\n"+SubUtil.GetTimeString(remainTime)+" Remained.";
				} else if(LanguageManager.GetInst().GetBaseLanguage().Equals("Japanese")) {
					messageExtraString2 = messageExtraString2+"\n"+SubUtil.GetTimeString(remainTime)+" 残りました。";
				}
			}
		}
		
		
		// Text is set only for the three listed languages, but the panel is shown regardless of
		// language.
		if(LanguageManager.GetInst().GetBaseLanguage().Equals("Korean")) {
			transform.FindChild("Dialog").FindChild("okBtn").FindChild("Background").FindChild("Label").GetComponent<UILabel>().text = "확인";
			transform.FindChild("Dialog").FindChild("body").GetComponent<UILabel>().text = m_dErrorKoreanMessageList[state]+messageExtraString+messageExtraString2;
		} else if(LanguageManager.GetInst().GetBaseLanguage().Equals("English")) {
			transform.FindChild("Dialog").FindChild("okBtn").FindChild("Background").FindChild("Label").GetComponent<UILabel>().text = "OK";
			transform.FindChild("Dialog").FindChild("body").GetComponent<UILabel>().text = m_dErrorEnglishMessageList[state]+messageExtraString+messageExtraString2;
		} else if(LanguageManager.GetInst().GetBaseLanguage().Equals("Japanese")) {
			transform.FindChild("Dialog").FindChild("okBtn").FindChild("Background").FindChild("Label").GetComponent<UILabel>().text = "確認";
			transform.FindChild("Dialog").FindChild("body").GetComponent<UILabel>().text = m_dErrorJapaneseMessageList[state]+messageExtraString+messageExtraString2;
		}
		
		gameObject.SetActive(true);
	}
	
	public void OkBtn() {
		gameObject.SetActive(false);
		
		// m_pNowScene is dereferenced only for code 80, so the other codes work without a scene
		// object.
		if(m_iOkPanelState==80) {
			m_pNowScene.GetComponent<WServer>().ReWebRequest();
		} else if(m_iOkPanelState==81) {
			Application.Quit();
		} else if(m_iOkPanelState==82) {
			Application.Quit();
		} else if(m_iOkPanelState==92) {
			SubUtil.ResetGame();
		} else if(m_iOkPanelState==93) {
			Application.OpenURL(LanguageManager.GetInst().GetMarketLink());
		} else if(m_iOkPanelState==94) {
			Application.Quit();
		} else if(m_iOkPanelState==95) {
			Application.Quit();
		} else if(m_iOkPanelState==96) {
			SubUtil.ResetGame();
		}
	}
}
