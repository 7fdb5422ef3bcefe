/*
 * Builds an id-to-ReadyItem map from the Csv/item text resource when the lazily created instance
 * is constructed, and serves lookups from it. Destroy discards the instance, so the next GetInst
 * reloads the file.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReadyItemManager  {
	private static ReadyItemManager m_pInst;
	private Dictionary<int, ReadyItem> m_kReadyItemMap;

	public ReadyItemManager() {
		m_kReadyItemMap = new Dictionary<int, ReadyItem>();
		LoadItemCsv();
	}

	public static ReadyItemManager GetInst() {
		if (m_pInst == null) {
			m_pInst = new ReadyItemManager();
		}
		return m_pInst;
	}
	
	public static void Destroy() {
		m_pInst = null;
	}
	
	private void LoadItemCsv() { 
		TextAsset csv = (TextAsset)Resources.Load("Csv/item"); 
		string text = csv.text; 
		string[] split = text.Split('\n');
		
		// The header row becomes a column-name-to-index lookup, so columns can come in any order
		// as long as the named headers exist.
		Dictionary<string, int> field = SubUtil.SplitField(split[0]);
		
		for (int i=1; i<split.Length; i++) {
			string[] splitChar2 = split[i].Split(';');
			// Rows whose first field is empty, such as a trailing blank line, are skipped.
			if (splitChar2.Length == 0 || splitChar2[0].CompareTo(string.Empty) == 0)
				continue;
			
			if(splitChar2[splitChar2.Length-1][splitChar2[splitChar2.Length-1].Length-1] == '\n')
				splitChar2[splitChar2.Length-1] = splitChar2[splitChar2.Length-1].Substring(0,splitChar2[splitChar2.Length-1].Length-1);
			
			int itemId = int.Parse(splitChar2[field["id"]]);
			int img = int.Parse(splitChar2[field["imgId"]]);
			string name = splitChar2[field["name"]];
			string explain = splitChar2[field["explain"]];
			int price = int.Parse(splitChar2[field["gold"]]);
			bool isSell = int.Parse(splitChar2[field["isSell"]])!=0?true:false;
			
			// The id is cast to ReadyItem.ItemType, and a repeated id overwrites the earlier row.
			m_kReadyItemMap[itemId] = new ReadyItem((ReadyItem.ItemType)itemId, img, name, explain, price);
		}
		
	}
	
	/// <summary>
	/// An id of 0 returns null, while any other id missing from the map throws
	/// KeyNotFoundException.
	/// </summary>
	public ReadyItem GetReadyItem(int iId) {
		if (iId == 0)
			return null;
		
		return m_kReadyItemMap[iId];
	}
}
