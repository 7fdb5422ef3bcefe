/*
 * Runs a room's map picker: the room master opens a list of buttons built from the map data, with
 * a RANDOM entry first and then the active maps that fit the current game mode. Picking a map
 * sends it through the scene maker found in Awake, closes the list and updates the shown name and
 * preview. FirstModeMap gives a default name in the same format as the buttons.
 */
using UnityEngine;


public class sready_mapSelect : MonoBehaviour {





	// VARIABLE ===========================================================================
	//====================================================================================



	//오브젝트 캐싱 변수
	sready_sceneMaker			m_pReadySceneMaker;

	public GameObject			m_pMapSelectList;	//mapSelectList UI 오브젝트
	/// <summary>
	/// Prefab added to the Table once per list entry.
	/// </summary>
	public GameObject			m_pMapContent;



	// FUNCTION ===========================================================================
	//====================================================================================
	
	//Awake
	void Awake()
	{
		//오브젝트 캐싱
		m_pReadySceneMaker = GameObject.Find( "SceneMaker" ).GetComponent<sready_sceneMaker>();
		
	}
		
	//맵 리스트 오픈
	public void OpenMapSelectList()
	{
		// Players who are not room master can neither open nor close the list.
		if( UserManager.GetInst().IsRoomMaster() )
		{
			if( !m_pMapSelectList.activeSelf )
			{
				m_pMapSelectList.transform.parent.Find( "Back" ).gameObject.SetActive(true);

				m_pMapSelectList.SetActive(true);

				//테이블 차일드 삭제
				int iChildCount = m_pMapSelectList.transform.Find( "Table" ).transform.childCount;
				// DestroyImmediate removes each child at once, so index 0 is always the next
				// child; the count is taken before the loop starts.
				for( int i = 0; i < iChildCount; ++i )
				{
					Transform tempTransform = m_pMapSelectList.transform.Find( "Table" ).transform.GetChild(0);
					Object.DestroyImmediate( tempTransform.gameObject );
				}

				//랜덤 버튼 추가
				GameObject tempObject = NGUITools.AddChild(m_pMapSelectList.transform.Find( "Table" ).gameObject, m_pMapContent);
				// RANDOM is added first in every rebuild, even when no map fits the mode.
				tempObject.GetComponent<sready_mapContent>().InitMapContent("RANDOM");

				//맵 버튼 추가
				foreach(MapManager.MapData eMapData in MapManager.GetInst().m_pMapDataList)
				{
					//비활성된 맵
					if(!eMapData.m_isActive) continue;

					//모드에 해당하지 않는 맵
					bool bActiveMap = false;
					// A map is shown only if its mode list contains the current game mode.
					for(int i=0; i<eMapData.m_kModeList.Count; ++i)
					{
						if( eMapData.m_kModeList[i] == UserManager.GetInst().m_iGameMode) bActiveMap = true;
					}
					if( bActiveMap == false ) continue;


					//프리팹 생성
					string mapName = eMapData.m_strName;
					tempObject = NGUITools.AddChild(m_pMapSelectList.transform.Find( "Table" ).gameObject, m_pMapContent);
					// The label is the stored name without its first four characters, uppercased.
					tempObject.GetComponent<sready_mapContent>().InitMapContent( mapName.Substring(4,mapName.Length-4).ToUpper() );


				}

				//테이블 Reposition
				m_pMapSelectList.transform.Find( "Table" ).GetComponent<UITable>().Reposition();

			}
			else
			{
				m_pMapSelectList.transform.parent.Find( "Back" ).gameObject.SetActive(false);

				m_pMapSelectList.SetActive(false);
			}
		}
		
	}

	/// <summary>
	/// Returns the first active map in list order that supports the mode, trimmed like the buttons,
	/// or "RANDOM" if none does. Maps with an empty mode list are skipped.
	/// </summary>
	public string FirstModeMap( int mode )
	{
		string firstMode = "RANDOM";
		bool isFound = false;
		for(int i = 0; i < MapManager.GetInst().m_pMapDataList.Count; ++i)
		{
			bool isFindMode = false;
			for(int j = 0; j < MapManager.GetInst().m_pMapDataList[i].m_kModeList.Count; ++j)
			{
				if(MapManager.GetInst().m_pMapDataList[i].m_isActive == true)
				{
					if(MapManager.GetInst().m_pMapDataList[i].m_kModeList.Contains(mode) == true)
					{
						firstMode = MapManager.GetInst().m_pMapDataList[i].m_strName;
						isFindMode = true;
						break;	
					}	
				}
			}
			
			if(isFindMode == true)
			{
				isFound = true;
				break;
			}
		}
		
		if(isFound == false)
			return firstMode;
		
		return firstMode.Substring(4,firstMode.Length-4).ToUpper();
	}

	//맵 변경
	public void MapChange( string mapName )
	{
		//맵 이름 세팅
		m_pReadySceneMaker.SendMapChangeInfo( mapName );

		//맵 셀렉트 리스트 Disable
		m_pMapSelectList.SetActive(false);
		m_pMapSelectList.transform.parent.Find( "Back" ).gameObject.SetActive(false);

		RefreshValue( mapName );

	}
	
	public void RefreshValue(string mapName)
	{
		UserManager.GetInst().m_strMapName = mapName;
		// Saved under "LastMap" so the choice outlasts the session.
		PlayerPrefs.SetString("LastMap", mapName);
		
		gameObject.transform.Find( "MapName" ).GetComponent<UILabel>().text = mapName;
		
		// The sprite name is built from the lowercased name, so "RANDOM" gives "map_random".
		gameObject.transform.Find( "MapPreview" ).GetComponent<UISprite>().spriteName = "map_" + mapName.ToLower();
	}

}
