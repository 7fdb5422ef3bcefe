/*
 * Fills the character screen's reusable scroll cells from manager data. char_charContent shows one
 * character's thumbnail, ownership tint, in-use mark, soul gem flag and skill slots.
 * char_collectionContent shows one collection entry's condition slots, its reward and the reward
 * button state. char_collectionScrollView rebuilds the collection grid: it scores each
 * collection's completion, sorts the collections by that score from highest to lowest, and hands
 * them to the grid as cells. Button handlers on the cells forward the bound id to the
 * char_sceneMaker found on the "SceneMaker" object, so UpdateData must run on a cell before its
 * buttons work.
 */
using UnityEngine;
using System.Collections.Generic;

#region 캐릭터 아이템 컨텐츠

	/// <summary>
	/// Cell for one character. It keeps the bound CharInfo so that SelectChar can report which
	/// character was picked.
	/// </summary>
	public class char_charContent : UIReuseScrollViewCell
	{
	    public GameObject m_pCharImg;
		public GameObject m_pCharCheck;
		public GameObject m_pSoulGem;
		public GameObject m_pSkillSlot;
		
		/// <summary>
		/// Set only by UpdateData. It stays null until the first successful bind, and SelectChar
		/// reads it.
		/// </summary>
		private CharManager.CharInfo m_pCharInfo;

		public override void UpdateData(IReuseCellData CellData)
		{
			CharManager.CharInfo csi = CellData as CharManager.CharInfo; 
			// Data of any other type leaves the cell and m_pCharInfo as they were from the last
			// bind.
			if (csi == null)
			    return;

			m_pCharInfo = csi;

			// 캐릭터 이미지
			m_pCharImg.GetComponent<UISprite>().spriteName = "char_" + CharManager.GetInst().GetCharInfo(csi.m_iSrl).GetName() + "_thumnail";
			m_pCharImg.GetComponent<UISprite>().MakePixelPerfect();
			// The scale is set after MakePixelPerfect, which resizes the sprite to its native
			// size. The thumbnail is then shown at 60% of that size.
			m_pCharImg.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			// Owned characters are drawn at full colour. Unowned HIDDEN characters become a black
			// silhouette, and any other unowned character is dimmed to 0.2 grey.
			if(CharManager.GetInst().IsExistCharacter(csi.m_iSrl))
				m_pCharImg.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			else
			{
				if(csi.m_iCharType == CharManager.ENUM_CHAR_TYPE.HIDDEN) // 스토리캐릭터일 때만
					m_pCharImg.GetComponent<UISprite>().color = new Color(0.0f, 0.0f, 0.0f);
				else
					m_pCharImg.GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
			}

			// 사용중 여부
			if(CharManager.GetInst().GetCurCharacter().GetChar().GetId() == csi.m_iSrl)
				m_pCharCheck.SetActive(true);
			else
				m_pCharCheck.SetActive(false);

			// 영혼석
			if(csi.m_isSoulGem)
				m_pSoulGem.SetActive(true);
			else
				m_pSoulGem.SetActive(false);

			// 스킬슬롯
			for(int i = 0; i < csi.m_pSkillSlot.Count; i++)
			{
				// There are three cases. A locked slot shows the "character_lock" sprite. An open,
				// empty slot hides both parts. An open slot with a skill shows that skill's image
				// and comment sprite.
				if(csi.m_pSkillSlot[i].m_isOpne) // 오픈
				{
					if(csi.m_pSkillSlot[i].m_pSkill != null) // 장착
					{
						m_pSkillSlot.transform.GetChild(i).Find("State").gameObject.SetActive(true);
						m_pSkillSlot.transform.GetChild(i).Find("State").GetComponent<UISprite>().spriteName = csi.m_pSkillSlot[i].m_pSkill.GetSkill().GetResImgName();
						m_pSkillSlot.transform.GetChild(i).Find("State").GetComponent<UISprite>().MakePixelPerfect();

						m_pSkillSlot.transform.GetChild(i).Find("Comment").gameObject.SetActive(true);
						m_pSkillSlot.transform.GetChild(i).Find("Comment").GetComponent<UISprite>().spriteName = csi.m_pSkillSlot[i].m_pSkill.GetSkill().GetResCommentName();
						m_pSkillSlot.transform.GetChild(i).Find("Comment").GetComponent<UISprite>().MakePixelPerfect();
					}
					else // 미 장착
					{
						m_pSkillSlot.transform.GetChild(i).Find("State").gameObject.SetActive(false);
						m_pSkillSlot.transform.GetChild(i).Find("Comment").gameObject.SetActive(false);
					}
				}
				else // 미 오픈
				{
					m_pSkillSlot.transform.GetChild(i).Find("State").gameObject.SetActive(true);
					m_pSkillSlot.transform.GetChild(i).Find("State").GetComponent<UISprite>().spriteName = "character_lock";
					m_pSkillSlot.transform.GetChild(i).Find("State").GetComponent<UISprite>().MakePixelPerfect();

					m_pSkillSlot.transform.GetChild(i).Find("Comment").gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Button handler. It relies on UpdateData having set m_pCharInfo and on a "SceneMaker"
		/// object with char_sceneMaker existing in the scene.
		/// </summary>
		public void SelectChar()
		{
			GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>().RefreshCurCharInfo(m_pCharInfo.m_iSrl);
		}
	}

#endregion
#region 도감 컨텐츠

	/// <summary>
	/// Cell for one collection entry. It has three areas: the condition slots under
	/// m_pCollectionList, the reward panel under m_pReward, and the claim or equip buttons under
	/// m_pBtns.
	/// </summary>
	public class char_collectionContent : UIReuseScrollViewCell
	{
	    public GameObject m_pCollectionList;
	    public GameObject m_pReward;
		public GameObject m_pBtns;
		/// <summary>
		/// Character thumbnails come from m_pCharAtlas and the ad-view icon comes from m_pUiAtlas.
		/// Each slot image swaps atlas for its condition type.
		/// </summary>
		public UIAtlas m_pCharAtlas;
		public UIAtlas m_pUiAtlas;
		
		private CollectionManager.CollectionInfo m_pCollectionInfo;

		public override void UpdateData(IReuseCellData CellData)
		{
			CollectionManager.CollectionInfo cci = CellData as CollectionManager.CollectionInfo; 
			if (cci == null)
			    return;

			m_pCollectionInfo = cci;

			// 조건리스트
			for(int i = 0; i < int.Parse(ConstManager.GetInst().GetConstValue("MAX_COLLECTION_CNT")); i++)
			{
				if(i < cci.m_lConditionList.Count) // 해당 조건 슬롯
				{
					// 캐릭터, 캐릭터 강화
					if(cci.m_lConditionList[i].m_iType == 1 || cci.m_lConditionList[i].m_iType == 2)
					{
						if(CharManager.GetInst().IsExistCharacter(cci.m_lConditionList[i].m_iRefId))
							m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
						else
						{
							if(CharManager.GetInst().GetCharInfo(cci.m_lConditionList[i].m_iRefId).GetCharacterType() == CharManager.ENUM_CHAR_TYPE.HIDDEN) // 스토리캐릭터일 때만
								m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().color = new Color(0.0f, 0.0f, 0.0f);
							else
								m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
						}

						if(cci.m_lConditionList[i].m_iType == 1) // 캐릭터
						{
							m_pCollectionList.transform.GetChild(i).gameObject.SetActive(true);
							m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().atlas = m_pCharAtlas;
							m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().spriteName = "char_" + CharManager.GetInst().GetCharInfo(cci.m_lConditionList[i].m_iRefId).GetName() + "_thumnail";
							m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().MakePixelPerfect();
							m_pCollectionList.transform.GetChild(i).Find("Img").localScale = new Vector3(0.5f, 0.5f, 0.5f);

							m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").gameObject.SetActive(false);
							m_pCollectionList.transform.GetChild(i).Find("IsSoulGem").gameObject.SetActive(false);
							m_pCollectionList.transform.GetChild(i).Find("Name").GetComponent<UILabel>().text = CharManager.GetInst().GetCharInfo(cci.m_lConditionList[i].m_iRefId).GetShowName();
						}
						else if(cci.m_lConditionList[i].m_iType == 2) // 캐릭터 강화
						{
							m_pCollectionList.transform.GetChild(i).gameObject.SetActive(true);
							m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().atlas = m_pCharAtlas;
							m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().spriteName = "char_" + CharManager.GetInst().GetCharInfo(cci.m_lConditionList[i].m_iRefId).GetName() + "_thumnail";
							m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().MakePixelPerfect();
							m_pCollectionList.transform.GetChild(i).Find("Img").localScale = new Vector3(0.5f, 0.5f, 0.5f);
							m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").gameObject.SetActive(true);
							m_pCollectionList.transform.GetChild(i).Find("IsSoulGem").gameObject.SetActive(true);
							m_pCollectionList.transform.GetChild(i).Find("Name").GetComponent<UILabel>().text = CharManager.GetInst().GetCharInfo(cci.m_lConditionList[i].m_iRefId).GetShowName();

							// Progress shows "MAX" once the owned soul gems reach m_iRef, and
							// "cur/ref" otherwise. For example, with m_iRef 5: 3 gems gives a
							// green "3/5", 0 gives a white "0/5", and 7 gives "MAX". A character
							// that isn't owned counts as 0.
							int soulGemCount = 0;
							if(CharManager.GetInst().IsExistCharacter(cci.m_lConditionList[i].m_iRefId))
								soulGemCount = CharManager.GetInst().GetCharacterOwn(cci.m_lConditionList[i].m_iRefId).GetSoulGemCnt();
							else
								soulGemCount = 0;
							string soulGemCountText;
							if(soulGemCount >= cci.m_lConditionList[i].m_iRef)
								soulGemCountText = "MAX";
							else
								soulGemCountText = soulGemCount.ToString() + "/" + cci.m_lConditionList[i].m_iRef.ToString();
							if(soulGemCount > 0)
								m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").GetComponent<UILabel>().color = new Color(0.0f, 0.8f, 0.0f);
							else
								m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
							m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").GetComponent<UILabel>().text = soulGemCountText;
						}
					}
					else if(cci.m_lConditionList[i].m_iType == 3) // 광고 시청 횟수
					{
						m_pCollectionList.transform.GetChild(i).gameObject.SetActive(true);
						m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().atlas = m_pUiAtlas;
						m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().spriteName = "lobby_ads_btn";
						m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().MakePixelPerfect();
						m_pCollectionList.transform.GetChild(i).Find("Img").localScale = new Vector3(0.7f, 0.7f, 0.7f);
						m_pCollectionList.transform.GetChild(i).Find("Img").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
						
						m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").gameObject.SetActive(true);
						m_pCollectionList.transform.GetChild(i).Find("IsSoulGem").gameObject.SetActive(false);
						m_pCollectionList.transform.GetChild(i).Find("Name").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("AD_SHOW_POINT");

						// Type 3 uses the same MAX or "cur/ref" rule and green-when-above-zero
						// colouring. Here the count is the player's ad view points rather than
						// soul gems, and the soul gem icon stays hidden.
						int count = PlayerManager.GetInst().m_iAdShowPoint;
						string countText;
						if(count >= cci.m_lConditionList[i].m_iRef)
							countText = "MAX";
						else
							countText = count.ToString() + "/" + cci.m_lConditionList[i].m_iRef.ToString();

						if(count > 0)
							m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").GetComponent<UILabel>().color = new Color(0.0f, 0.8f, 0.0f);
						else
							m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
						m_pCollectionList.transform.GetChild(i).Find("SoulGemCount").GetComponent<UILabel>().text = countText;
					}
				}
				else // 빈 슬롯
				{
					m_pCollectionList.transform.GetChild(i).gameObject.SetActive(false);
				}
			}

			// 보상
			if(cci.m_pReward.m_iType == 8) // 스킬
			{
				m_pReward.transform.Find("Goods").gameObject.SetActive(false);
				m_pReward.transform.Find("Skill").gameObject.SetActive(true);

				m_pReward.transform.Find("Skill").Find("Img").GetComponent<UISprite>().spriteName = SkillManager.GetInst().GetSkill(cci.m_pReward.m_iRefId).GetResImgName();
				m_pReward.transform.Find("Skill").Find("Img").GetComponent<UISprite>().MakePixelPerfect();

				m_pReward.transform.Find("Skill").Find("Img").Find("Comment").GetComponent<UISprite>().spriteName = SkillManager.GetInst().GetSkill(cci.m_pReward.m_iRefId).GetResCommentName();
				m_pReward.transform.Find("Skill").Find("Img").Find("Comment").GetComponent<UISprite>().MakePixelPerfect();

				// The hide-and-seek modes are checked first, so a skill that also has the arrow mode
				// is labelled hide-and-seek only.
				if(SkillManager.GetInst().GetSkill(cci.m_pReward.m_iRefId).GetMode().Contains((int)E_GAME_MODE.MODE_FFA)
				|| SkillManager.GetInst().GetSkill(cci.m_pReward.m_iRefId).GetMode().Contains((int)E_GAME_MODE.MODE_TEAM))
				{
					m_pReward.transform.Find("Skill").Find("Mode").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GAMEMODE_1") + LanguageManager.GetInst().GetText("ONLY");
					m_pReward.transform.Find("Skill").Find("Mode").GetComponent<UILabel>().color = new Color(0.8f, 0.0f, 0.0f);
				}
				else if(SkillManager.GetInst().GetSkill(cci.m_pReward.m_iRefId).GetMode().Contains((int)E_GAME_MODE.MODE_ARROW))
				{
					m_pReward.transform.Find("Skill").Find("Mode").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ARROW_GAME") + LanguageManager.GetInst().GetText("ONLY");
					m_pReward.transform.Find("Skill").Find("Mode").GetComponent<UILabel>().color = new Color(0.0f, 0.0f, 0.8f);
				}

				{
					Skill skill = SkillManager.GetInst().GetSkill(cci.m_pReward.m_iRefId);
					string info = LanguageManager.GetInst().GetText("SKILL_" + skill.GetId() + "_EXPLAIN", skill.GetValue().ToString(), skill.GetConditionCheckCount().ToString(), skill.GetActionCount().ToString());

					m_pReward.transform.Find("Skill").Find("Info").GetComponent<UILabel>().text = info;
				}
			}
			else if(cci.m_pReward.m_iType == 1) // 재화
			{
				m_pReward.transform.Find("Skill").gameObject.SetActive(false);
				m_pReward.transform.Find("Goods").gameObject.SetActive(true);

				string path = "";
				string text = "";
				// Goods ref id 1 is shown as gold ("500 G" for m_iRef 500) and ref id 2 as points
				// ("500 P"). Any other id gets an empty sprite name and the bare number.
				if(cci.m_pReward.m_iRefId == 1)
				{
					path = "daily_icon_gold";
					text = cci.m_pReward.m_iRef.ToString() + " G";
				}
				else if(cci.m_pReward.m_iRefId == 2)
				{
					path = "lobby_point";
					text = cci.m_pReward.m_iRef.ToString() + " P";
				}
				else
				{
					path = "";
					text = "" + cci.m_pReward.m_iRef.ToString();
				}

				m_pReward.transform.Find("Goods").Find("Img").GetComponent<UISprite>().spriteName = path;
				m_pReward.transform.Find("Goods").Find("Img").GetComponent<UISprite>().MakePixelPerfect();
				m_pReward.transform.Find("Goods").Find("Info").GetComponent<UILabel>().text = text;
			}

			// 버튼
			if(cci.m_pReward.m_iType == 8) // 스킬보상
			{
				m_pBtns.transform.Find("RewardBtn").gameObject.SetActive(false);
				m_pBtns.transform.Find("SkillEquipBtn").gameObject.SetActive(true);

				if(CollectionManager.GetInst().CollectionCheck(cci.m_iId))
				{
					m_pBtns.transform.Find("SkillEquipBtn").Find("Background").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
					m_pBtns.transform.Find("SkillEquipBtn").Find("Label").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
					// defaultColor is set along with the sprite and label colours, so the button's
					// own colour transitions go back to this tint and not to a previous one.
					m_pBtns.transform.Find("SkillEquipBtn").GetComponent<UIButton>().defaultColor = new Color(1.0f, 1.0f, 1.0f);
				}
				else
				{
					m_pBtns.transform.Find("SkillEquipBtn").Find("Background").GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
					m_pBtns.transform.Find("SkillEquipBtn").Find("Label").GetComponent<UILabel>().color = new Color(0.2f, 0.2f, 0.2f);
					m_pBtns.transform.Find("SkillEquipBtn").GetComponent<UIButton>().defaultColor = new Color(0.2f, 0.2f, 0.2f);
				}
			}
			else // 재화보상
			{
				m_pBtns.transform.Find("SkillEquipBtn").gameObject.SetActive(false);
				m_pBtns.transform.Find("RewardBtn").gameObject.SetActive(true);

				if(CollectionManager.GetInst().CollectionCheck(cci.m_iId))
				{
					m_pBtns.transform.Find("RewardBtn").Find("Background").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
					m_pBtns.transform.Find("RewardBtn").Find("Label").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
					m_pBtns.transform.Find("RewardBtn").GetComponent<UIButton>().defaultColor = new Color(1.0f, 1.0f, 1.0f);
				}
				else
				{
					m_pBtns.transform.Find("RewardBtn").Find("Background").GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
					m_pBtns.transform.Find("RewardBtn").Find("Label").GetComponent<UILabel>().color = new Color(0.2f, 0.2f, 0.2f);
					m_pBtns.transform.Find("RewardBtn").GetComponent<UIButton>().defaultColor = new Color(0.2f, 0.2f, 0.2f);
				}
			}
		}

		/// <summary>
		/// Equip button handler. It passes the bound collection id to the scene maker, so it needs
		/// a prior UpdateData.
		/// </summary>
		public void SkillGet()
		{
			GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>().OpenSkillEquip(m_pCollectionInfo.m_iId);
		}

		/// <summary>
		/// Claim button handler for goods rewards. It has the same preconditions as SkillGet.
		/// </summary>
		public void RewardGet()
		{
			GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>().GetGoodsReward(m_pCollectionInfo.m_iId);
		}
	}

#endregion

#region 도감 전체 리스트

	/// <summary>
	/// Builds the collection grid, ordered from most to least complete.
	/// </summary>
	public class char_collectionScrollView : MonoBehaviour
	{
		public UIReuseGrid grid;

		public UIReuseGrid Grid
		{
			get
			{
				return grid;
			}
		}

		/// <summary>
		/// Clears the grid, then scores every collection, sorts the scores and adds one cell per
		/// collection. The cells are only refreshed once, at the end.
		/// </summary>
		public void InitContent()
		{
			int index = 0;
			grid.ClearItem(false);

			List<CollectionManager.SortCollection> scl = new List<CollectionManager.SortCollection>();
			for(int i = 0; i < CollectionManager.GetInst().GetCollectionList().Count; i++)
			{
				CollectionManager.SortCollection sc = new CollectionManager.SortCollection();
				sc.m_pCollection = CollectionManager.GetInst().GetCollectionList()[i];

				// The score is the sum of progress over the sum of targets. A type 1 condition
				// counts 1 toward the target and 1 toward progress if the character is owned. Type
				// 2 counts m_iRef, with owned soul gems capped at m_iRef. Type 3 counts m_iRef,
				// with ad view points capped at m_iRef.
				float fMaxCount = 0;
				float fCurCount = 0;

				for(int j = 0; j < CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList.Count; j++)
				{
					if(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iType == 1)
					{
						fMaxCount += 1;
						if(CharManager.GetInst().IsExistCharacter(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRefId))
						{
							fCurCount += 1;
						}
					}
					else if(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iType == 2)
					{
						fMaxCount += CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRef;
						if(CharManager.GetInst().IsExistCharacter(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRefId))
						{
							if(CharManager.GetInst().GetCharacterOwn(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRefId).GetSoulGemCnt()
							<= CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRef)
							{
								fCurCount += CharManager.GetInst().GetCharacterOwn(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRefId).GetSoulGemCnt();
							}
							else
							{
								fCurCount += CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRef;
							}
						}
					}
					else if(CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iType == 3)
					{
						fMaxCount += CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRef;
						if(PlayerManager.GetInst().m_iAdShowPoint <= CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRef)
						{
							fCurCount += PlayerManager.GetInst().m_iAdShowPoint;
						}
						else
						{
							fCurCount += CollectionManager.GetInst().GetCollectionList()[i].m_lConditionList[j].m_iRef;
						}
					}
				}

				// Example: one owned type 1 character plus a type 2 condition with m_iRef 5 and 3
				// gems gives 4 / 6 ≈ 0.667. If nothing adds to fMaxCount, the float result of 0/0
				// is NaN, and every < comparison with NaN is false.
				sc.m_fComplete = fCurCount / fMaxCount;
				scl.Add(sc);
			}

			// A bubble sort into descending order of m_fComplete. Because the test is a strict <,
			// entries with equal scores keep their order from GetCollectionList.
			for(int i = scl.Count-1; i > 0; i--)
			{
				for(int j = 0; j < i; j++)
				{
					if(scl[j].m_fComplete < scl[j+1].m_fComplete)
					{
						CollectionManager.SortCollection temp = scl[j];
						scl[j] = scl[j+1];
						scl[j+1] = temp;
					}
				}
			}

			// Index is the position after sorting, numbered from 0. Id, reward and condition list
			// are taken from the sorted collection.
			for(int i = 0; i < scl.Count; i++)
			{
				CollectionManager.CollectionInfo ci = new CollectionManager.CollectionInfo();
				ci.Index = index;
				ci.m_iId = scl[i].m_pCollection.m_iId;
				ci.m_pReward = scl[i].m_pCollection.m_pReward;
				ci.m_lConditionList = scl[i].m_pCollection.m_lConditionList;
				
				grid.AddItem(ci, false);
				
				index++;
			}

			// Called once after all AddItem calls, so every cell is bound through UpdateData in a
			// single pass.
			grid.UpdateAllCellData();
		}
	}

#endregion
