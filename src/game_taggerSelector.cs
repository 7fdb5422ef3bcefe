using UnityEngine;

/// <summary>
/// One of the four tagger-selection scrolls of the Game scene. Before the start each unit picks a
/// free scroll; the scroll game_sceneMaker.m_iWillBeTagger is opened and its unit is the first
/// tagger. Children: CheckSprite (the local player's pick), ScrollClose, ScrollOpen, SelectedName.
/// </summary>
public class game_taggerSelector : MonoBehaviour
{
	public enum SelectState
	{
		NONE,
		SELECTED_ME,
		SELECTED_OTHER,
	}

	private SelectState m_eState = SelectState.NONE;
	public SelectState State { get { return m_eState; } }

	[HideInInspector]
	public Unit m_pSelectedUnit;

	public void SelectStart()
	{
		m_eState = SelectState.NONE;
		m_pSelectedUnit = null;
		GetComponent<UIButton>().enabled = true;
		transform.Find("CheckSprite").GetComponent<UISprite>().enabled = false;
		transform.Find("ScrollClose").GetComponent<UISprite>().enabled = true;
		transform.Find("ScrollOpen").GetComponent<UISprite>().enabled = false;
		transform.Find("SelectedName").GetComponent<UILabel>().text = "";
	}

	public void SelectedByMe(Unit pUnit)
	{
		Select(pUnit, SelectState.SELECTED_ME);
		transform.Find("CheckSprite").GetComponent<UISprite>().enabled = true;
	}

	public void SelectedByOther(Unit pUnit)
	{
		Select(pUnit, SelectState.SELECTED_OTHER);
	}

	private void Select(Unit pUnit, SelectState eState)
	{
		m_eState = eState;
		m_pSelectedUnit = pUnit;
		transform.Find("SelectedName").GetComponent<UILabel>().text = pUnit.m_pUser.m_strName;
	}

	/// <summary>
	/// Opens the scroll that names the first tagger.
	/// </summary>
	public void YOUARETAGGER()
	{
		transform.Find("ScrollClose").GetComponent<UISprite>().enabled = false;
		transform.Find("ScrollOpen").GetComponent<UISprite>().enabled = true;
	}

	public void FadeOut()
	{
		transform.Find("ScrollOpen").GetComponent<UISprite>().FadeOutWidget(0.5f, true);
		transform.Find("SelectedName").GetComponent<UILabel>().FadeOutWidget(0.5f, true);
	}
}
