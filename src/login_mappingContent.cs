using UnityEngine;

/// <summary>
/// One row of the account list of the same device. Row 0 (type 1) is the new account; the others
/// show an account. Touching a row marks it selected, and SelectMappingUser acts on it.
/// </summary>
public class login_mappingContent : MonoBehaviour {

	public GameObject m_pNewAccount;
	public GameObject m_pAccountInfo;
	public GameObject m_pSelect;

	public GameObject m_pName;
	public GameObject m_pGrade;
	public GameObject m_pGold;
	public GameObject m_pLeaguePoint;
	public GameObject m_pCharCnt;

	private int m_iIndex;

	public void InitContent(int index, PlayerManager.MappingData mappingData) {

		m_iIndex = index;

		m_pNewAccount.SetActive(mappingData.m_iType == 1);
		m_pAccountInfo.SetActive(mappingData.m_iType != 1);
		m_pSelect.SetActive(mappingData.m_isSelect);

		if (mappingData.m_iType != 1) {
			m_pName.GetComponent<UILabel>().text = mappingData.m_strName;
			m_pGrade.GetComponent<UISprite>().spriteName = "ui_grade_" + mappingData.m_iGrade;
			m_pGold.GetComponent<UILabel>().text = mappingData.m_iGold.ToString();
			m_pLeaguePoint.GetComponent<UILabel>().text = mappingData.m_iLeaguePoint.ToString();
			m_pCharCnt.GetComponent<UILabel>().text = mappingData.m_iCharCnt.ToString();
		}
	}

	public void SelectBtn() {
		login_sceneMaker sceneMaker = GameObject.Find("SceneMaker").GetComponent<login_sceneMaker>();

		for (int i = 0; i < sceneMaker.m_lMappingData.Count; i++) {
			sceneMaker.m_lMappingData[i].m_isSelect = (i == m_iIndex);
		}

		sceneMaker.RefreshMappingContent();
	}
}
