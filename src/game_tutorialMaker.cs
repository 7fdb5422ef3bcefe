/*
 * Places and removes tutorial marker sprites in the Game scene. Each marker is a new GameObject
 * carrying a tk2dSprite of the same name, parented to the map, to a tile-map object or to a unit,
 * so it moves with that parent. Ground and pickup arrows share one list and item box arrows use
 * another, and each Detach method destroys its whole list. Exclamation marks are not tracked and
 * destroy themselves after 1.5 s. Map objects are found by a name substring among the tile map's
 * tile prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The tutorial's markers in the Game scene (on "TutorialSceneMaker"): arrows on the ground, over
/// the energy pickups and over an item box, and the exclamation mark over a unit.
/// </summary>
public class game_tutorialMaker : MonoBehaviour
{
	private List<GameObject> m_kGroundArrows = new List<GameObject>();
	private List<GameObject> m_kObjArrows = new List<GameObject>();

	public void AttachGroundArrow(Vector2 kPos)
	{
		// The arrow is a child of the map instance, so kPos is in the map's local coordinates.
		m_kGroundArrows.Add(MakeMark("tuto_arrow_ground", MapManager.GetInst().m_pMapInst.transform, new Vector3(kPos.x, kPos.y, -50f)));
	}

	public void AttachSpArrow()
	{
		// These arrows go into the ground list, so DetachGroundArrows removes them as well.
		foreach (GameObject pObj in FindMapObjects("sp "))
			m_kGroundArrows.Add(MakeMark("tuto_arrow", pObj.transform, new Vector3(0, 0.6f, -1f)));
	}

	/// <summary>
	/// Marks the item box of the kind (curse or not) nearest to the local player.
	/// </summary>
	public void AttachItemBoxArrow(bool bCurse)
	{
		// Needs the scene maker's m_pMe to be set; distance is measured from that unit's
		// m_kStartNetPos, not from where it stands now.
		Unit pMe = GameObject.Find("SceneMaker").GetComponent<game_sceneMaker>().m_pMe;
		GameObject pNearest = null;
		float fNearest = float.MaxValue;
		foreach (GameObject pObj in FindMapObjects("Box"))
		{
			ItemBox_obj pBox = pObj.GetComponent<ItemBox_obj>();
			// For example, with bCurse true only boxes of type Curse are kept; objects without
			// ItemBox_obj are skipped.
			if (pBox == null || (pBox.m_eBoxType == ItemBox_obj.ItemBoxType.Curse) != bCurse)
				continue;

			float fDis = Vector2.Distance(AABB.V2(pObj.transform.position), AABB.V2(pMe.m_kStartNetPos));
			// Strict comparison, so on equal distances the first box found wins.
			if (fDis < fNearest)
			{
				fNearest = fDis;
				pNearest = pObj;
			}
		}

		// If no box of the requested kind exists, nothing is attached.
		if (pNearest != null)
			m_kObjArrows.Add(MakeMark("tuto_arrow", pNearest.transform, new Vector3(0, 0.8f, -1f)));
	}

	public void DetachGroundArrows()
	{
		Clear(m_kGroundArrows);
	}

	public void DetachObjArrows()
	{
		Clear(m_kObjArrows);
	}

	public void ShowExclamationMark(Unit pUnit)
	{
		Destroy(MakeMark("tuto_exclamation", pUnit.transform, new Vector3(0, 1.8f, -2f)), 1.5f);
	}

	private static List<GameObject> FindMapObjects(string strName)
	{
		List<GameObject> kList = new List<GameObject>();
		tk2dTileMap pMap = MapManager.GetInst().m_pTileMap;
		int x = 0, y = 0, layer = 0;
		GameObject pObj = null;
		for (int i = 0; i < pMap.GetTilePrefabsListCount(); i++)
		{
			pMap.GetTilePrefabsListItem(i, ref x, ref y, ref layer, ref pObj);
			// Case-sensitive substring match on the object name.
			if (pObj.name.Contains(strName))
				kList.Add(pObj);
		}
		return kList;
	}

	private static GameObject MakeMark(string strSprite, Transform pParent, Vector3 kPos)
	{
		GameObject pMark = new GameObject(strSprite);
		pMark.transform.parent = pParent;
		pMark.transform.localPosition = kPos;
		pMark.AddComponent<tk2dSprite>().SetSprite(strSprite);
		return pMark;
	}

	private static void Clear(List<GameObject> kList)
	{
		// Skips entries Unity already destroyed, such as markers whose parent was destroyed.
		foreach (GameObject pObj in kList)
			if (pObj != null)
				Destroy(pObj);
		kList.Clear();
	}
}
