/*
 * Ranking-list cell that shows one ladder user's score, name, flag and rank. It keeps the bound
 * data so that OpenUserInfo can ask the scene maker for that user's season info by serial number.
 */
using UnityEngine;

public class slobby_ladderUserContent : UIReuseScrollViewCell {

	SeasonManager.LadderUserInfo ladderUserInfo;

	public override void UpdateData(IReuseCellData CellData) {
		
		SeasonManager.LadderUserInfo seasonInfo = CellData as SeasonManager.LadderUserInfo;
		// Needed by OpenUserInfo; a press before any UpdateData finds it unset.
		ladderUserInfo = seasonInfo;

		transform.Find("Score").GetComponent<UILabel>().text = seasonInfo.m_iScore.ToString();
		transform.Find("Name").GetComponent<UILabel>().text = seasonInfo.m_strName;
		transform.Find("Nation").GetComponent<UISprite>().spriteName = "game_flag_" + seasonInfo.m_strNation;
		transform.Find("Rank").GetComponent<UILabel>().text = seasonInfo.m_iRank.ToString();
	}
	
	public void OpenUserInfo() {
		slobby_sceneMaker sSceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
		sSceneMaker.WebRequestGetSeasonUserInfo(ladderUserInfo.m_iSrl);
	}
}
