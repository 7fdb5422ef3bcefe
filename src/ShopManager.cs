/*
 * Loads every row of the Csv/shop text resource into a list of Shop_BaseItem records when the
 * lazily created instance is built, keeping file order, and hands that same list to callers.
 * Destroy drops the instance, so the next GetInst parses the file again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public class ShopManager  {
	/// <summary>
	/// One shop row. m_iSlot holds the row's id column, m_iRefId its goodRefId column and m_fPrice
	/// its buyResourceCnt column.
	/// </summary>
	public class Shop_BaseItem {
		public int m_iSlot;         
		public int m_iCategory;        	
		public string m_strName;         	
		public string m_strTitle;          	
		public string m_strExplain;        	
		public int m_iImgType;             	
		public int m_iGoodType;        	
		public int m_iGoodCount;        	
		public int m_iRefId;            	
		public int m_iResType;          	
		public float m_fPrice;                

		public Shop_BaseItem(int iId, int iCategory, string strName, string strTitle, string strExplain, 
		                     int iImgType, int iGoodType, int iGoodCnt, int  iRefId, int iResType, float fPrice) {
			m_iSlot = iId;
			m_iCategory = iCategory;
			m_strName = strName;
			m_strTitle = strTitle;
			m_strExplain = strExplain;
			m_iImgType = iImgType;
			m_iGoodType = iGoodType;
			m_iGoodCount = iGoodCnt;
			m_iRefId = iRefId;
			m_iResType = iResType;
			m_fPrice = fPrice;
		}
	}

	private static ShopManager m_pInst;
	private List<Shop_BaseItem> m_kItemList;
	
	//Bought Something Record Var
	public bool m_isNeedHeart;
	public bool m_isNeedGem;
	public bool m_isNeedGold;

	public ShopManager() {
		m_kItemList = new List<Shop_BaseItem>();
		LoadShopAllData();
	}

	public static ShopManager GetInst() {
		if (m_pInst == null) {
			m_pInst = new ShopManager();
		}
		return m_pInst;
	}
	
	public static void Destroy() {
		m_pInst = null;
	}


	private void LoadShopAllData() {
		TextAsset csv = (TextAsset)Resources.Load("Csv/shop"); 
		string text = csv.text; 
		string[] split = text.Split('\n');
		// Header names map to column indices, so each value below is read by column name rather
		// than by position.
		Dictionary<string, int> field = SubUtil.SplitField(split[0]);
		for (int i=1; i<split.Length; i++) {
			string[] splitChar2 = split[i].Split(';');
			if (splitChar2.Length == 0 || splitChar2[0].CompareTo(string.Empty) == 0)
				continue;

			// The length check keeps an empty last field from being indexed.
			if(splitChar2[splitChar2.Length-1].Length > 0 && splitChar2[splitChar2.Length-1][splitChar2[splitChar2.Length-1].Length-1] == '\n')
				splitChar2[splitChar2.Length-1] = splitChar2[splitChar2.Length-1].Substring(0,splitChar2[splitChar2.Length-1].Length-1);
			
			int iId             = int.Parse(splitChar2[field["id"]]);
			int iCategory       = int.Parse(splitChar2[field["category"]]);
			int iGoodType       = int.Parse(splitChar2[field["goodType"]]);
			int iGoodRefId      = int.Parse(splitChar2[field["goodRefId"]]);
			int iGoodCnt        = int.Parse(splitChar2[field["goodCnt"]]);
			int iResType        = int.Parse(splitChar2[field["buyResourceType"]]);	
			// Only the price is parsed with the invariant culture, so its decimal separator is a
			// dot whatever the device locale.
			float fResCnt       = float.Parse(splitChar2[field["buyResourceCnt"]], System.Globalization.CultureInfo.InvariantCulture); 
			string strName      = splitChar2[field["name"]];
			string strTitle     = splitChar2[field["title"]];
			string strExplain   = splitChar2[field["explain"]];
			int iImgType        = int.Parse(splitChar2[field["imgType"]]);
			Shop_BaseItem pData = new Shop_BaseItem(iId, iCategory, strName, strTitle, strExplain, iImgType, iGoodType, iGoodCnt, iGoodRefId, iResType, fResCnt);
			m_kItemList.Add(pData);
		}
	}

	/// <summary>
	/// Returns the internal list itself, so changes a caller makes are seen by every later caller.
	/// </summary>
	public List<Shop_BaseItem> GetShopItemData() {
		return m_kItemList;
	}
}
