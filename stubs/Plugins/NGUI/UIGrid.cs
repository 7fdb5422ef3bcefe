// Stands in for NGUI's layout: UIGrid, UITable, UIPanel, UIScrollView, UIDragScrollView and NGUITools.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public List<Transform> GetChildList()
	{
		return NGUITools.ActiveChildren(transform);
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	public void Reposition()
	{
		NGUITools.LayOut(transform);
	}
}

public class UITable : MonoBehaviour
{
	public void Reposition()
	{
		NGUITools.LayOut(transform);
	}
}

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset;

	// A panel that does not clip shows the whole screen.
	public Vector2 GetViewSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}
}

public class UIScrollView : MonoBehaviour
{
	Vector3 m_kStartPos;

	void Awake()
	{
		m_kStartPos = transform.localPosition;
	}

	// Moving the view moves its content one way and the panel's clip the other, as NGUI does.
	void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset -= new Vector2(relative.x, relative.y);
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		MoveRelative(absolute);
	}

	public void ResetPosition()
	{
		MoveRelative(m_kStartPos - transform.localPosition);
	}

	// Without content bounds the only amount that can be placed is the start (0, 0), where the view began.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		ResetPosition();
	}
}

public class UIDragScrollView : MonoBehaviour
{
}

public static class NGUITools
{
	const float RowStep = 100f;

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	internal static List<Transform> ActiveChildren(Transform parent)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
			if (parent.GetChild(i).gameObject.activeSelf) list.Add(parent.GetChild(i));
		return list;
	}

	// Grids and tables put their active children one below the other, in order.
	internal static void LayOut(Transform parent)
	{
		List<Transform> list = ActiveChildren(parent);
		for (int i = 0; i < list.Count; i++)
			list[i].localPosition = new Vector3(0f, -i * RowStep, list[i].localPosition.z);
	}
}
