/*
 * Fills the ladder grid from SeasonManager's top-50 list in stored order, copying each user's
 * fields and computing a rank that lets tied scores share a place.
 */
using UnityEngine;

public class slobby_ladderUserScrollView : MonoBehaviour {

	public UIReuseGrid grid = null;
	public UIReuseGrid Grid {
		get { return grid; }
	}
	
	public void InitContent() {
		grid.ClearItem(false);
		
		int index = 0;
		for(int i=0; i<SeasonManager.GetInst().m_lLadderUserTop50.Count; i++) {
			SeasonManager.LadderUserInfo tmpSeaonContent = new SeasonManager.LadderUserInfo();
			tmpSeaonContent.Index = index++;
			tmpSeaonContent.m_iSrl = SeasonManager.GetInst().m_lLadderUserTop50[i].m_iSrl;
			tmpSeaonContent.m_strName = SeasonManager.GetInst().m_lLadderUserTop50[i].m_strName;
			tmpSeaonContent.m_strNation = SeasonManager.GetInst().m_lLadderUserTop50[i].m_strNation;
			tmpSeaonContent.m_iScore = SeasonManager.GetInst().m_lLadderUserTop50[i].m_iScore;

			// sameRank counts users scoring at or below this one, so rank is one plus the number
			// scoring strictly higher. Example: scores 100, 90, 90, 80 give ranks 1, 2, 2, 4.
			int sameRank = 0;
			for(int j=0; j<SeasonManager.GetInst().m_lLadderUserTop50.Count; j++) {
				if(tmpSeaonContent.m_iScore >= SeasonManager.GetInst().m_lLadderUserTop50[j].m_iScore) {
					sameRank++;
				}
			}
			tmpSeaonContent.m_iRank = SeasonManager.GetInst().m_lLadderUserTop50.Count - sameRank + 1;
			grid.AddItem(tmpSeaonContent, false);
		}
		
		grid.UpdateAllCellData();
	}
}
