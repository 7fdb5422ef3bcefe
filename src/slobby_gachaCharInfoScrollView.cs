/*
 * Rebuilds the pending-selection grid from the scene maker's m_kSelecSoulGem. It creates one item
 * per character with its pending gem count, numbered from 0 in the dictionary's enumeration order.
 */
using UnityEngine;
using System.Collections.Generic;

public class slobby_gachaCharInfoScrollView : MonoBehaviour {

	public UIReuseGrid grid = null;
	public UIReuseGrid Grid {
		get { return grid; }
	}
	
	public void InitContent() {
		// Cleared first so the grid mirrors the dictionary exactly after each change.
		grid.ClearItem(false);
		
		int index = 0;

		Dictionary<int, int> selectCharInfo = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().m_kSelecSoulGem;
		foreach(KeyValuePair<int, int> item in selectCharInfo) {
			slobby_sceneMaker.SelectCharInfoContent tmpShopGoodsContent = new slobby_sceneMaker.SelectCharInfoContent();
			tmpShopGoodsContent.m_Index = index;
			tmpShopGoodsContent.m_iSrl = item.Key;
			tmpShopGoodsContent.m_iPlusSoulGemCount = item.Value;
			grid.AddItem(tmpShopGoodsContent, false);
			index++;
		}
		
		grid.UpdateAllCellData();
	}
}
