/*
 * Shows one pending soul-gem pick as the character's display name followed by "+count".
 * MinusSoulGem takes one gem off that character in the scene maker's m_kSelecSoulGem and drops the
 * entry once it reaches zero. It then refreshes the selection counter and rebuilds both selection
 * scroll views, which recreates this cell from the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class slobby_gachaCharInfoContent : UIReuseScrollViewCell {

	public GameObject m_pCharLabel;
	
	private slobby_sceneMaker.SelectCharInfoContent m_pCharInfo;

	public override void UpdateData(IReuseCellData CellData) {
		slobby_sceneMaker.SelectCharInfoContent pCharInfoContent = CellData as slobby_sceneMaker.SelectCharInfoContent;
		
		m_pCharInfo = pCharInfoContent;

		int charSrl = pCharInfoContent.m_iSrl;

		m_pCharLabel.GetComponent<UILabel>().text = CharManager.GetInst().GetCharInfo(charSrl).GetShowName() + " +" + pCharInfoContent.m_iPlusSoulGemCount;
	}

	public void MinusSoulGem() {
		slobby_sceneMaker sSceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();

		// The key must still exist, because the dictionary indexer throws for a missing key.
		// Removing the entry at zero takes the character out of the rebuilt list.
		sSceneMaker.m_kSelecSoulGem[m_pCharInfo.m_iSrl]--;
		if(sSceneMaker.m_kSelecSoulGem[m_pCharInfo.m_iSrl] <= 0) {
			sSceneMaker.m_kSelecSoulGem.Remove(m_pCharInfo.m_iSrl);
		}
		
		sSceneMaker.m_pSoulGemSelectPanel.transform.Find("SoulGemSelectScrollViewBack").Find("GachaBtn").Find("SelectCount").GetComponent<UILabel>().text
			= sSceneMaker.GetTotalSelectSoulGemCnt() + "/" + ConstManager.GetInst().GetConstValue("MAX_SOULGEM_SELECT_COUNT");
		
		sSceneMaker.m_pSoulGemSelectPanel.transform.Find("SoulGemSelectScrollViewBack").Find("Scroll View").GetComponent<slobby_gachaCharInfoScrollView>().InitContent();
		sSceneMaker.m_pSoulGemSelectPanel.transform.Find("SoulGemCharScrollViewBack").Find("Scroll View").GetComponent<slobby_gachaCharScrollView>().InitContent();
	}
}
