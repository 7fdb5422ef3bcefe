// Stands in for the reuse-grid list add-on: IReuseCellData, UIReuseScrollViewCell and UIReuseGrid.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IReuseCellData
{
	int Index { get; set; }
}

public abstract class UIReuseScrollViewCell : MonoBehaviour
{
	public abstract void UpdateData(IReuseCellData CellData);
}

// One row object ("Row<i>") per item below the grid, made from the cell prefab and handed its item.
public class UIReuseGrid : MonoBehaviour
{
	const float RowStep = 100f;

	public GameObject m_pCellPrefab;

	readonly List<IReuseCellData> m_lDataList = new List<IReuseCellData>();
	readonly List<UIReuseScrollViewCell> m_lCells = new List<UIReuseScrollViewCell>();
	int m_iTopIndex;

	public List<IReuseCellData> DataList
	{
		get { return m_lDataList; }
	}

	void Awake()
	{
		// The prefab is an asset, not a row of the list.
		if (m_pCellPrefab != null && m_pCellPrefab.transform.parent == transform) m_pCellPrefab.SetActive(false);
	}

	public void ClearItem(bool bUpdate = true)
	{
		m_lDataList.Clear();
		if (bUpdate) UpdateAllCellData();
	}

	public void AddItem(IReuseCellData data, bool bUpdate = true)
	{
		m_lDataList.Add(data);
		if (bUpdate) UpdateCell(m_lDataList.Count - 1);
	}

	public void UpdateAllCellData()
	{
		for (int i = 0; i < m_lDataList.Count; i++) UpdateCell(i);
		for (int i = m_lDataList.Count; i < m_lCells.Count; i++) m_lCells[i].gameObject.SetActive(false);
	}

	// Scrolls so that the item at index is at the top; the rows it brings into view (from there on) are bound again.
	public void SetPostion(int index)
	{
		m_iTopIndex = index;
		for (int i = 0; i < m_lCells.Count; i++) Place(i);
		for (int i = Math.Max(0, index); i < m_lDataList.Count && i < m_lCells.Count; i++) m_lCells[i].UpdateData(m_lDataList[i]);
	}

	void UpdateCell(int i)
	{
		while (m_lCells.Count <= i) m_lCells.Add(MakeCell(m_lCells.Count));
		m_lCells[i].gameObject.SetActive(true);
		Place(i);
		m_lCells[i].UpdateData(m_lDataList[i]);
	}

	void Place(int i)
	{
		m_lCells[i].transform.localPosition = new Vector3(0f, (m_iTopIndex - i) * RowStep, 0f);
	}

	// A placeholder prefab carries no row component: the start's Placeholder.Components table names it
	// under the type name of the list's script (the component on the grid or above it, e.g. slobby_ladderUserScrollView).
	UIReuseScrollViewCell MakeCell(int i)
	{
		GameObject row = (GameObject)Instantiate(m_pCellPrefab, transform);
		row.name = "Row" + i;
		for (Transform t = transform; t != null && row.GetComponents<UIReuseScrollViewCell>().Length == 0; t = t.parent)
			foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
				if (Placeholder.Components.TryGetValue(mb.GetType().Name, out Type[] types))
					foreach (Type type in types) row.GetComponent(type);
		return row.GetComponents<UIReuseScrollViewCell>()[0];
	}
}
