/*
 * Fills the collection grid, most-complete collection first. Each collection gets a completion
 * ratio from its conditions. Items are fresh CollectionInfo objects that share the source
 * collection's reward and condition list.
 */
using UnityEngine;
using System.Collections.Generic;

public class slobby_gachaCharScrollView : MonoBehaviour {

	public UIReuseGrid grid = null;
	public UIReuseGrid Grid {
		get { return grid; }
	}
	
	public void InitContent() {
		grid.ClearItem(false);
		
		int index = 0;

		List<CollectionManager.SortCollection> lSortCollectionList = new List<CollectionManager.SortCollection>();
		for(int i=0; i<CollectionManager.GetInst().GetCollectionList().Count; i++) {
			CollectionManager.SortCollection sSortCollection = new CollectionManager.SortCollection();
			sSortCollection.m_pCollection = CollectionManager.GetInst().GetCollectionList()[i];

			float totalCondition = 0;
			float completeCondition = 0;
			
			// A character condition counts 1 and is met if owned. Soul-gem and ad conditions count
			// their required amount, with progress capped at that amount. Example: one owned
			// character (1/1), 12 of 10 gems (10/10) and 3 of 5 ads give 14/16 = 0.875.
			for(int j=0; j<CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList.Count; j++) {
				if(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iType == 1) {
					totalCondition++;
					if(CharManager.GetInst().IsExistCharacter(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRefId)) {
						completeCondition++;
					}
				}
				else if(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iType == 2) {
					totalCondition += CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRef;
					if(CharManager.GetInst().IsExistCharacter(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRefId)) {
						if(CharManager.GetInst().GetCharacterOwn(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRefId).GetSoulGemCnt() <= CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRef) {
							completeCondition += CharManager.GetInst().GetCharacterOwn(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRefId).GetSoulGemCnt();
						}
						else {
							completeCondition += CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRef;
						}
					}
				}
				else if(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iType == 3) {
					totalCondition += CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRef;
					if(PlayerManager.GetInst().m_iAdShowPoint <= CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRef) {
						completeCondition += PlayerManager.GetInst().m_iAdShowPoint;
					}
					else {
						completeCondition += CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRef;
					}
				}
			}

			// A collection with no type 1, 2 or 3 condition divides 0 by 0, which gives NaN in
			// float arithmetic, and NaN compares false in the sort below.
			sSortCollection.m_fComplete = completeCondition / totalCondition;

			lSortCollectionList.Add(sSortCollection);
		}

		
		// Bubble sort, descending by ratio. It swaps only on strictly less, so equal ratios keep
		// their original list order.
		for(int i=lSortCollectionList.Count-1; i>0; --i)
		{
			for(int j=0; j<i; ++j)
			{
				if(lSortCollectionList[j].m_fComplete < lSortCollectionList[(j+1)].m_fComplete)
				{
					CollectionManager.SortCollection temp = lSortCollectionList[j];
					lSortCollectionList[j] = lSortCollectionList[(j+1)];
					lSortCollectionList[(j+1)] = temp;
				}
			}
		}


		for(int i=0; i<lSortCollectionList.Count; i++) {
			CollectionManager.CollectionInfo tmpShopGoodsContent = new CollectionManager.CollectionInfo();
			tmpShopGoodsContent.Index = index;
			tmpShopGoodsContent.m_iId = lSortCollectionList[i].m_pCollection.m_iId;
			tmpShopGoodsContent.m_pReward = lSortCollectionList[i].m_pCollection.m_pReward;
			tmpShopGoodsContent.m_lConditionList = lSortCollectionList[i].m_pCollection.m_lConditionList;
			grid.AddItem(tmpShopGoodsContent, false);
			index++;
		}
		
		grid.UpdateAllCellData();
	}
}
