// Stands in for the draggable-panel list add-on: cUIScrollListBase, UIListItem and UIDraggablePanel2.
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUIScrollListBase : MonoBehaviour
{
}

public class UIListItem
{
	public GameObject Target;
}

// One row object ("Row<i>") per item below the panel, made from the item prefab and handed to the caller's Init action.
public class UIDraggablePanel2 : MonoBehaviour
{
	const float RowStep = 100f;

	public GameObject m_pItemPrefab;

	readonly List<UIListItem> m_lItems = new List<UIListItem>();

	void Awake()
	{
		if (m_pItemPrefab != null && m_pItemPrefab.transform.parent == transform) m_pItemPrefab.SetActive(false);
	}

	public void RemoveAll()
	{
		foreach (UIListItem item in m_lItems) Destroy(item.Target);
		m_lItems.Clear();
	}

	public void Init(int count, Action<UIListItem, int> onUpdateItem)
	{
		for (int i = 0; i < count; i++)
		{
			if (m_lItems.Count <= i)
			{
				GameObject row = (GameObject)Instantiate(m_pItemPrefab, transform);
				row.name = "Row" + i;
				row.transform.localPosition = new Vector3(0f, -i * RowStep, 0f);
				m_lItems.Add(new UIListItem { Target = row });
			}
			m_lItems[i].Target.SetActive(true);
			onUpdateItem(m_lItems[i], i);
		}
		for (int i = count; i < m_lItems.Count; i++) m_lItems[i].Target.SetActive(false);
	}
}
