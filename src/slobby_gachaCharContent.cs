/*
 * Draws one collection as a reusable scroll-list cell: up to MAX_COLLECTION_CNT condition slots
 * under m_pCollectionList and a reward panel under m_pReward. UpdateData caches the collection
 * and, for each condition, chooses the sprite, tint, add button and progress label by condition
 * type. AddSoulGem reads that cached collection, so UpdateData must have run first. It adds one
 * pending soul gem to the scene maker's m_kSelecSoulGem dictionary, then rebuilds both selection
 * scroll views so every cell is redrawn with the new counts.
 */
using UnityEngine;

public class slobby_gachaCharContent : UIReuseScrollViewCell {

	public GameObject m_pCollectionList;

	public GameObject m_pReward;

	public UIAtlas m_pCharAtlas;
	public UIAtlas m_pUiAtlas;

	/// <summary>
	/// Set by UpdateData and read by AddSoulGem through its condition list; it stays null until a
	/// CollectionInfo has been bound.
	/// </summary>
	private CollectionManager.CollectionInfo m_pCollectionInfo = null;

	public override void UpdateData(IReuseCellData CellData) {
		
		// Data of any other type leaves the cell exactly as it was, including the cached
		// collection.
		CollectionManager.CollectionInfo pCollection = CellData as CollectionManager.CollectionInfo;
		if(pCollection == null) return;

		m_pCollectionInfo = pCollection;

		// The limit is a config string parsed on every pass. m_pCollectionList needs at least that
		// many children. Conditions past the limit are never drawn, and slots past the condition
		// count are hidden in the else branch below.
		for(int i=0; i<int.Parse(ConstManager.GetInst().GetConstValue("MAX_COLLECTION_CNT")); i++) {
			if(i < pCollection.m_lConditionList.Count) {
				// Character (1) and soul-gem (2) conditions share this tint step. Owned characters
				// are drawn full colour with the add button shown. Unowned playable characters are
				// drawn black, other unowned ones dark grey (51), and the button is hidden. The
				// type 1 branch below hides the button again, so only type 2 slots keep it.
				if(pCollection.m_lConditionList[i].m_iType == 1 || pCollection.m_lConditionList[i].m_iType == 2) {
					if(CharManager.GetInst().IsExistCharacter(pCollection.m_lConditionList[i].m_iRefId)) {
						m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
						m_pCollectionList.transform.GetChild(i).Find("AddBtn").gameObject.SetActive(true);
					}
					else {
						if(CharManager.GetInst().GetCharInfo(pCollection.m_lConditionList[i].m_iRefId).GetCharacterType() == CharManager.ECharacterType.PLAYABLE) {
							m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().color = new Color32(0, 0, 0, 255);
						}
						else {
							m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().color = new Color32(51, 51, 51, 255);
						}
						m_pCollectionList.transform.GetChild(i).Find("AddBtn").gameObject.SetActive(false);
					}
				}

				// The tint chosen above is kept; this only sets the thumbnail, which is looked up
				// by the character's name.
				if(pCollection.m_lConditionList[i].m_iType == 1) {
					
					m_pCollectionList.transform.GetChild(i).gameObject.SetActive(true);
					m_pCollectionList.transform.GetChild(i).Find("AddBtn").gameObject.SetActive(false);
					m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().atlas = m_pCharAtlas;
					m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().spriteName = "char_" + CharManager.GetInst().GetCharInfo(pCollection.m_lConditionList[i].m_iRefId).GetName() + "_thumnail";
					m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().MakePixelPerfect();
					// MakePixelPerfect resets the sprite to its native size, so the half scale has
					// to be applied after it.
					m_pCollectionList.transform.GetChild(i).Find("Img").localScale = new Vector3(0.5f, 0.5f, 0.5f);

					m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").gameObject.SetActive(false);
				}
				else if(pCollection.m_lConditionList[i].m_iType == 2) {

					m_pCollectionList.transform.GetChild(i).gameObject.SetActive(true);
					m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().atlas = m_pCharAtlas;
					m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().spriteName = "char_" + CharManager.GetInst().GetCharInfo(pCollection.m_lConditionList[i].m_iRefId).GetName() + "_thumnail";
					m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().MakePixelPerfect();
					m_pCollectionList.transform.GetChild(i).Find("Img").localScale = new Vector3(0.5f, 0.5f, 0.5f);

					m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").gameObject.SetActive(true);

					// Pending, not yet spent gem picks live in the scene maker, which is found by
					// object name. A character with a pending entry gets its count label in green.
					slobby_sceneMaker sSceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
					int plusCount = 0;
					if(sSceneMaker.m_kSelecSoulGem.ContainsKey(pCollection.m_lConditionList[i].m_iRefId)) {
						plusCount = sSceneMaker.m_kSelecSoulGem[pCollection.m_lConditionList[i].m_iRefId];
						m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").GetComponent<UILabel>().color = new Color32(0, 204, 0, 255);
					}
					else {
						m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").GetComponent<UILabel>().color = new Color32(255, 255, 255, 255);
					}
				
					// The owned count is 0 for a character the player does not have. Example: 3
					// owned, 2 pending and 10 required gives the label "5/10". A total of 10 or
					// more shows "MAX" and hides the add button, so no more can be picked.
					int exitSoulGemCnt = 0;
					if(CharManager.GetInst().IsExistCharacter(pCollection.m_lConditionList[i].m_iRefId)) {
						exitSoulGemCnt = CharManager.GetInst().GetCharacterOwn(pCollection.m_lConditionList[i].m_iRefId).GetSoulGemCnt();
					}

					int totalSoulGemCnt = exitSoulGemCnt + plusCount;
					if(totalSoulGemCnt >= pCollection.m_lConditionList[i].m_iRef) {
						m_pCollectionList.transform.GetChild(i).Find("AddBtn").gameObject.SetActive(false);
						m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").GetComponent<UILabel>().text = "MAX";
					}
					else {
						m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").GetComponent<UILabel>().text = (exitSoulGemCnt + plusCount).ToString() + "/" + pCollection.m_lConditionList[i].m_iRef;
					}
				}
				else if(pCollection.m_lConditionList[i].m_iType == 3) {
					m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
					m_pCollectionList.transform.GetChild(i).Find("AddBtn").gameObject.SetActive(false);
					m_pCollectionList.transform.GetChild(i).gameObject.SetActive(true);
					m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().atlas = m_pUiAtlas;
					m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().spriteName = "lobby_ads_btn";
					m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().MakePixelPerfect();
					m_pCollectionList.transform.GetChild(i).Find("Img").localScale = new Vector3(0.7f, 0.7f, 0.7f);
					m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);

					m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").gameObject.SetActive(true);

					int point = PlayerManager.GetInst().m_iAdShowPoint;
					string countStr = string.Empty;
					if(point >= pCollection.m_lConditionList[i].m_iRef) {
						countStr = "MAX";
					}
					else {
						countStr = point + "/" + pCollection.m_lConditionList[i].m_iRef;
					}

					m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").GetComponent<UILabel>().color = new Color32(255, 255, 255, 255);
					m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").GetComponent<UILabel>().text = countStr;
				}
			}						 
			else {
				// Slot with no matching condition.
				m_pCollectionList.transform.GetChild(i).gameObject.SetActive(false);
			}
		}

		// Only reward types 8 and 1 toggle the two panels. For any other type, a reused cell keeps
		// whichever panel it showed last.
		if(pCollection.m_pReward.m_iType == 8) { // Skill
			m_pReward.transform.Find("Goods").gameObject.SetActive(false);
			m_pReward.transform.Find("Skill").gameObject.SetActive(true);

			m_pReward.transform.Find("Skill").Find("Img").GetComponent<UISprite>().spriteName = SkillManager.GetInst().GetSkill(pCollection.m_pReward.m_iRefId).GetResImgName();
			m_pReward.transform.Find("Skill").Find("Img").GetComponent<UISprite>().MakePixelPerfect();

			m_pReward.transform.Find("Skill").Find("Img").Find("Comment").GetComponent<UISprite>().spriteName = SkillManager.GetInst().GetSkill(pCollection.m_pReward.m_iRefId).GetResCommentName();
			m_pReward.transform.Find("Skill").Find("Img").Find("Comment").GetComponent<UISprite>().MakePixelPerfect();

			// Modes 0 and 1 take precedence and give a red GAMEMODE_1-only label. Mode 2 alone
			// gives a blue ARROW_GAME-only label. Any other mode leaves the label text and colour
			// unchanged.
			if(SkillManager.GetInst().GetSkill(pCollection.m_pReward.m_iRefId).GetMode().Contains(0) || 
			   SkillManager.GetInst().GetSkill(pCollection.m_pReward.m_iRefId).GetMode().Contains(1)) {
				m_pReward.transform.Find("Skill").Find("Mode").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GAMEMODE_1") + LanguageManager.GetInst().GetText("ONLY");
				m_pReward.transform.Find("Skill").Find("Mode").GetComponent<UILabel>().color = new Color32(204, 0, 0, 255);
			}
			else if(SkillManager.GetInst().GetSkill(pCollection.m_pReward.m_iRefId).GetMode().Contains(2)) {
				m_pReward.transform.Find("Skill").Find("Mode").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ARROW_GAME") + LanguageManager.GetInst().GetText("ONLY");
				m_pReward.transform.Find("Skill").Find("Mode").GetComponent<UILabel>().color = new Color32(0, 0, 204, 255);
			}

			Skill sSkill = SkillManager.GetInst().GetSkill(pCollection.m_pReward.m_iRefId);

			// The explanation key is built from the skill id. Value, condition check count and
			// action count are passed as arguments to fill the localized text.
			string skillInfoString = LanguageManager.GetInst().GetText("SKILL_" + sSkill.GetId() + "_EXPLAIN", 
				sSkill.GetValue().ToString(), 
				sSkill.GetConditionCheckCount().ToString(), 
				sSkill.GetActionCount().ToString());

			m_pReward.transform.Find("Skill").Find("Info").GetComponent<UILabel>().text = skillInfoString;
		}
		else if(pCollection.m_pReward.m_iType == 1) { // Goods
			m_pReward.transform.Find("Skill").gameObject.SetActive(false);
			m_pReward.transform.Find("Goods").gameObject.SetActive(true);

			string imgName;
			// m_iRef is the amount and m_iRefId picks the currency. With 500: id 1 shows the gold
			// icon and "500 G", id 2 the point icon and "500 P". Any other id gets an empty sprite
			// name and the bare number.
			string strReward = pCollection.m_pReward.m_iRef.ToString();
			if(pCollection.m_pReward.m_iRefId == 1) {
				imgName = "daily_icon_gold";
				strReward += " G";
			}
			else if(pCollection.m_pReward.m_iRefId == 2) {
				imgName = "lobby_point";
				strReward += " P";
			}
			else {
				imgName = string.Empty;
				strReward += string.Empty;
			}

			m_pReward.transform.Find("Goods").Find("Img").GetComponent<UISprite>().spriteName = imgName;
			m_pReward.transform.Find("Goods").Find("Img").GetComponent<UISprite>().MakePixelPerfect();
			m_pReward.transform.Find("Goods").Find("Info").GetComponent<UILabel>().text = strReward;
		}
	}

	/// <summary>
	/// index is the slot's position in the condition list, and the slot must be a character-based
	/// condition. The method does nothing if the character is not owned or the total pending picks
	/// have already reached MAX_SOULGEM_SELECT_COUNT.
	/// </summary>
	public void AddSoulGem(int index) {
		slobby_sceneMaker sSceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();

		int charId = m_pCollectionInfo.m_lConditionList[index].m_iRefId;
		if(!CharManager.GetInst().IsExistCharacter(charId)) return;

		int totalGageCount = sSceneMaker.GetTotalSelectSoulGemCnt();
		if(totalGageCount >= int.Parse(ConstManager.GetInst().GetConstValue("MAX_SOULGEM_SELECT_COUNT"))) return;

		int plusGageCount = 0;
		if(sSceneMaker.m_kSelecSoulGem.ContainsKey(charId)) {
			plusGageCount = sSceneMaker.m_kSelecSoulGem[charId];
		}

		int exitGageCount = CharManager.GetInst().GetCharacterOwn(charId).GetSoulGemCnt();

		int allGageCount = exitGageCount + plusGageCount;
		// One gem is added only while owned plus pending is below the requirement. Example: 8
		// owned, 1 pending, 10 required, so pending becomes 2. On the next press 8 + 2 = 10 is not
		// below 10, and nothing changes.
		if(allGageCount < m_pCollectionInfo.m_lConditionList[index].m_iRef) {
			if(sSceneMaker.m_kSelecSoulGem.ContainsKey(charId)) {
				sSceneMaker.m_kSelecSoulGem[charId]++;
			}
			else {
				sSceneMaker.m_kSelecSoulGem.Add(charId, 1);
			}

			// Rewrites the "selected/max" counter. It then rebuilds the pending-selection list and
			// the collection list, which recreates this cell's data with the new counts.
			sSceneMaker.m_pSoulGemSelectPanel.transform.Find("SoulGemSelectScrollViewBack").Find("GachaBtn").Find("SelectCount").GetComponent<UILabel>().text
				= sSceneMaker.GetTotalSelectSoulGemCnt() + "/" + ConstManager.GetInst().GetConstValue("MAX_SOULGEM_SELECT_COUNT");
			
			sSceneMaker.m_pSoulGemSelectPanel.transform.Find("SoulGemSelectScrollViewBack").Find("Scroll View").GetComponent<slobby_gachaCharInfoScrollView>().InitContent();
			sSceneMaker.m_pSoulGemSelectPanel.transform.Find("SoulGemCharScrollViewBack").Find("Scroll View").GetComponent<slobby_gachaCharScrollView>().InitContent();
		}
	}

	/// <summary>
	/// Fixed-index entry points for slots 0, 1 and 2.
	/// </summary>
	public void AddSoulGem1() {
		AddSoulGem(0);
	}

	public void AddSoulGem2() {
		AddSoulGem(1);
	}

	public void AddSoulGem3() {
		AddSoulGem(2);
	}
}
