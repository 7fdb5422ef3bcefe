/*
 * Loads tile maps, keeps per-map data for pathfinding and checkpoints, and converts between world
 * positions and isometric tile coordinates. LoadMap caches the map prefab from Resources and scans
 * its tiles to record start tiles, checkpoint tiles grouped by tile info value, and walls. Each
 * tile is written into a 128 by 128 grid in orthogonal coordinates that backs the path engine.
 * FindPath, GetStartPos and GetCheckPointList depend on LoadMap having run. The geometry helpers
 * share tile sizes of 0.82 by 0.3 and the vertical offset m_fTileAdjY, and odd rows are shifted
 * half a tile right.
 */
using UnityEngine;
using System.Collections.Generic;
using Algorithms;

public class MapManager
{
	static private MapManager m_pInst;  

	/// <summary>
	/// Map prefabs cached by name; LoadMap fills an entry on first use of a name, and ClearMapRes
	/// empties the cache.
	/// </summary>
	private Dictionary<string, GameObject>	m_kMapList;
    /// <summary>
    /// Checkpoint tile positions grouped by the checkpoint tile's intVal.
    /// </summary>
    private Dictionary<int, List<Point>>	m_kCheckPointMap;
	/// <summary>
	/// Start tiles in LoadMap's scan order, row by row and then column by column.
	/// </summary>
	private List<Vector2>					m_kStartPosList = new List<Vector2>();
	private List<int>						m_kCheckPointIdList = new List<int>();
	
	public GameObject  						m_pMap;
	public GameObject  						m_pMapInst;
	public tk2dTileMap 						m_pTileMap;
	public int 								m_iWallTileId;

    private PathFinderFast                  m_pPathEngine;
    private byte[,]                         m_pPathGrid;

	public string							m_strNowMapName;

    public struct MapData
    {
        public string m_strName;
        public List<int> m_kModeList;
        public bool m_isActive;
        public int m_iArrowBoxMaxCount;
    }

    public List<MapData> m_pMapDataList { get; private set; }

	public static int m_iWallLayerNum = 2;
	public static int m_iObjLayerNum = 1;
	public static int m_iStartLayerNum = 3;

    public static float m_fTileAdjY = 0.185f;

	public MapManager()
	{
		m_kMapList		= new Dictionary<string, GameObject>();
		m_kCheckPointMap = new Dictionary<int, List<Point>>();
        m_pMapDataList = new List<MapData>();
	}

	public static MapManager GetInst()
	{
		if(m_pInst == null)
		{
			m_pInst = new MapManager();
		}
		return m_pInst;
	}

	public static void Destroy()
	{
		m_pInst = null;
	}

	/// <summary>
	/// iSeqId follows LoadMap's scan order: with start tiles at (3,1) and (1,2), index 0 is (3,1)
	/// because row 1 is scanned first. An out-of-range index throws.
	/// </summary>
	public Vector2 GetStartPos(int iSeqId)
	{
		return GetTileCenterPos( (int)m_kStartPosList[iSeqId].x, (int)m_kStartPosList[iSeqId].y );
	}

	public void SetRandomSeed(int iSeed)
	{
		Chemi.Random.InitRandom(iSeed);
	}

    /// <summary>
    /// Collects the active maps whose mode list contains the mode and picks one through
    /// Chemi.Random, which SetRandomSeed initialises. With no match it returns "map_debug".
    /// </summary>
    public string ChoiceMap(int mode)
    {
        List<MapData> filteredMaps = new List<MapData>();

        for (int i = 0; i < m_pMapDataList.Count; i++)
            if (m_pMapDataList[i].m_isActive)
            {
                bool isFound = false;
                for (int j = 0; j < m_pMapDataList[i].m_kModeList.Count; j++)
                    if (m_pMapDataList[i].m_kModeList[j] == mode)
                    {
                        isFound = true;
                        break;
                    }

                if (isFound)
                    filteredMaps.Add(m_pMapDataList[i]);
            }

        if( filteredMaps.Count <= 0 )
            return "map_debug";

        return filteredMaps[Chemi.Random.Range(0, filteredMaps.Count - 1)].m_strName;
    }

	public Point ConvertOrthToIsoCoord(int iX, int iY)
	{
        // Inverse of ConvertIsoToOrthCoord, so that method's +64 is removed first. Example:
        // (12,72) gives y 8, then iso (10,4).
        iY -= 64;

        int iIsoX = (iX + iY) / 2;
        int iIsoY = iX - iY;
        return new Point( iIsoX, iIsoY );
	}

	public Point ConvertIsoToOrthCoord(int iX, int iY)
	{
        // Example: iso (10,4) gives orthX -2+10+64 = 72 and orthY 2+0+10 = 12. Iso (10,5) gives
        // orthY 13, because the odd row adds iY % 2. The +64 offsets the negative -(iY/2) term.
        int iOrthX = -(iY / 2);
        int iOrthY = iY / 2 + iY % 2;
        iOrthX += iX + 64;
        iOrthY += iX;
        // The result comes back swapped: X holds orthY and Y holds orthX, so (10,4) returns
        // Point(12,72). Callers swap it again where they index the grid or call the path engine.
        return new Point(iOrthY, iOrthX);
	}
	
	public void GetIsoTilePos(Vector3 kPos, out int x, out int y)
	{
        float iTileSizeX = 0.82f;
        float iTileSizeY = 0.3f;
        float fTileAdjX = (iTileSizeX / 2); //0.41f;
        float fTileAdjY = (iTileSizeY * 2); //0.6f;

        // Adding half a tile width before dividing rounds to the nearest column. Rows come in
        // pairs 0.6 high, so y starts as an even row, and the casts truncate toward zero.
        float newX = (kPos.x + fTileAdjX) / iTileSizeX;
        float newY = (kPos.y + 0.08f) / fTileAdjY;
        float adj = 0.73170733f;

        x = (int)newX;
        y = (int)newY * 2;

        // f and i are offsets from the even-row candidate's centre. The tests below compare them
        // with four lines of slope adj and -adj and move to the neighbouring row; the last two
        // tests also lower x by one. The first test that holds wins. Example: (1.64, 0.785) gives
        // x 2, y 2 and f and i near 0, so no test holds and the tile stays (2,2).
        float f = kPos.y - y * iTileSizeY - m_fTileAdjY;
        float i = kPos.x - x * iTileSizeX;

        if (f < adj * i - iTileSizeY)
            y = y - 1;
        else if (f > -adj * i + iTileSizeY)
            y = y + 1;
        else if (f < -adj * i - iTileSizeY)
        {
            y = y - 1;
            x = x - 1;
        }
        else if (f > adj * i + iTileSizeY)
        {
            y = y + 1;
            x = x - 1;
        }
    }

    public float IsoLineFuncChar(int arrow, Vector3 kPos, float fRange, float x)
    {
        // 방향에 타일 방향으로 직사각형만큼 범위를 넓게 만드는 함수
        // x를 통해 y값이 정해짐
        // arrow는 넓어지는 방향
        float adj = 0.73170733f;        

        // Returns the y of a line with slope adj or -adj through kPos, shifted down or up by
        // fRange. Arrows other than 1, 3, 7 and 9 return 0.
        if (arrow == 3)
            return adj * (x - kPos.x) - fRange + kPos.y;
        else if (arrow == 9)
            return -adj * (x - kPos.x) + fRange + kPos.y;
        else if (arrow == 1)
            return -adj * (x - kPos.x) - fRange + kPos.y;
        else if (arrow == 7)
            return adj * (x - kPos.x) + fRange + kPos.y;
        return 0;
    }

    public Vector2 GetTileCenterPos(int iTileX, int iTileY)
    {
        float iTileSizeX = 0.82f;
        float iTileSizeY = 0.3f;

        float adjY = m_fTileAdjY;
        float adjX = 0;

        // Odd rows are offset half a tile right. Example: tile (2,3) gives x 1.64+0.41 = 2.05 and
        // y 0.9+0.185 = 1.085.
        if (iTileY % 2 != 0)
            adjX = iTileSizeX / 2;

        return new Vector2(iTileSizeX * iTileX + adjX, iTileSizeY * iTileY + adjY);
    }

    public float IsoLineFunc(int arrow, int iTileX, int iTileY, float x)
    {
        // 방향에 타일 방향으로 직사각형만큼 범위를 넓게 만드는 함수
        // x를 통해 y값이 정해짐
        // arrow는 넓어지는 방향
        float adj = 0.73170733f;

        float iTileSizeX = 0.82f;
        float iTileSizeY = 0.3f;
        float adjY = m_fTileAdjY;

        float adjX = 0;

        if (iTileY % 2 != 0)
            adjX = iTileSizeX / 2;
        else
            adjX = 0;

        // Same four lines as IsoLineFuncChar, but through the tile centre that GetTileCenterPos
        // would give and shifted by one tile height.
        if (arrow == 3)
            return adj * (x - iTileX * iTileSizeX - adjX) - iTileSizeY + iTileY * iTileSizeY + adjY;
        else if (arrow == 9)
            return -adj * (x - iTileX * iTileSizeX - adjX) + iTileSizeY + iTileY * iTileSizeY + adjY;
        else if (arrow == 1)
            return -adj * (x - iTileX * iTileSizeX - adjX) - iTileSizeY + iTileY * iTileSizeY + adjY;
        else if (arrow == 7)
            return adj * (x - iTileX * iTileSizeX - adjX) + iTileSizeY + iTileY * iTileSizeY + adjY;
        return 0;
    }

    public List<PathFinderNode> FindPath(Point kStart, Point kEnd)
    {
        kStart = ConvertIsoToOrthCoord(kStart.X, kStart.Y);
        kEnd = ConvertIsoToOrthCoord(kEnd.X, kEnd.Y);

        // For the same tile it returns one node without calling the engine, in the same unswapped
        // orthogonal order as the engine call below.
        if (kStart == kEnd)
        {
            List<PathFinderNode> path1 = new List<PathFinderNode>();
            PathFinderNode node2 = new PathFinderNode();
            node2.X = kStart.Y;
            node2.Y = kStart.X;
            path1.Add(node2);
            return path1;
        }

        float start = Time.realtimeSinceStartup;

        // The engine receives (orthX, orthY), undoing the swap from ConvertIsoToOrthCoord to match
        // how LoadMap indexed the grid. A null result means no route and is passed on.
        List<PathFinderNode> path =  m_pPathEngine.FindPath(new Point(kStart.Y, kStart.X), new Point(kEnd.Y, kEnd.X));
        if (path == null)
        {
            return null;
        }

        // Reversed in place, so the list runs in the opposite order to the engine's.
        path.Reverse();
        float time = Time.realtimeSinceStartup - start;
        return path;
    }

	public bool IsWay(int x, int y)
	{
		// Reads the public m_pTileMap rather than the prefab LoadMap scans; anything outside its
		// bounds is not walkable.
		if(x < 0 || x > m_pTileMap.width - 1 || y < 0 || y > m_pTileMap.height - 1)
			return false;

        int nTileId = m_pTileMap.GetTile(x, y, 0);
        int nWallTileId = m_pTileMap.GetTile(x, y, m_iWallLayerNum);

        // A wall tile, or tile id -1 on layer 0, blocks.
        if (nWallTileId == m_iWallTileId || nTileId == -1 )
			return false;

		return true;
	}

	public void CheckPointCheck(Unit pUnit)
	{
		//체크 포인트 체크 함수
		//pUnit의 시작 위치 타일이 m_kCheckPointIdList중 포함 여부
		//포함되는 경우 Tutorial->CheckPointIn함수 호출

        if (!Tutorial.GetInst().IsEnable())
            return;

        int x, y;
        GetIsoTilePos(pUnit.m_kStartNetPos, out x, out y);

        // Uses the fixed start layer number, not the layer LoadMap finds by name.
        int tileId = m_pTileMap.GetTile(x, y, MapManager.m_iStartLayerNum);

        bool findCheckpoint = false;
        foreach (var checkPoint in m_kCheckPointIdList)
            if (tileId == checkPoint)
            {
                tk2dRuntime.TileMap.TileInfo kTileInfo = m_pTileMap.GetTileInfoForTileId(checkPoint);
                if (Tutorial.GetInst().IsEnable())
                    Tutorial.GetInst().CheckPointIn(pUnit, kTileInfo.intVal);
                findCheckpoint = true;
                break;
            }

        // While the tutorial is on it is always told something: the checkpoint's intVal on a
        // match, otherwise 0.
        if (findCheckpoint == false && Tutorial.GetInst().IsEnable())
            Tutorial.GetInst().CheckPointIn(pUnit, 0);
	}

	public List<Point> GetCheckPointList(int iIndex)
	{
		// Throws KeyNotFoundException when the last LoadMap found no checkpoint tile with that
		// value.
		return m_kCheckPointMap[iIndex];
    }

	public void ClearMapRes()
	{
		m_kMapList.Clear();
	}

	public void LoadMap(string mapName)
	{
		//컨테이너 클리어
		m_kCheckPointMap.Clear();
		// Cleared so a reload does not keep positions from the previous map.
		m_kStartPosList.Clear();

		if( m_kMapList.ContainsKey(mapName) == false )
			m_kMapList[mapName] = (GameObject)Resources.Load("Maps/map/" + mapName);

		m_pMap = m_kMapList[mapName];

		m_strNowMapName = mapName;

		tk2dTileMap tileMap = m_pMap.GetComponent<tk2dTileMap>();
		int iStartTileId = tileMap.SpriteCollectionInst.GetSpriteIdByName("tile_start");
		m_iWallTileId = tileMap.SpriteCollectionInst.GetSpriteIdByName("wall");

		m_kCheckPointIdList.Clear();
		// Sprite ids for "tile_c1" to "tile_cN", where N is Globals.MAP_CHECKPOINT_MAX.
		for(int i=0; i<Globals.MAP_CHECKPOINT_MAX; ++i)
		{
			int iCheckTileId = tileMap.SpriteCollectionInst.GetSpriteIdByName("tile_c"+(i+1));
			m_kCheckPointIdList.Add(iCheckTileId);
		}

		// Counts layers up to the one named "start"; if there is none, the count ends at the total
		// number of layers.
		int iLayerNum = 0;
		foreach(tk2dRuntime.TileMap.LayerInfo kLayerInfo in tileMap.data.Layers)
		{
			if(kLayerInfo.name == "start")
				break;

			iLayerNum++;
		}

		// Fixed size, so every converted tile position must fall within 0 to 127 on both axes or
		// the write below throws.
		byte[,] grid = new byte[128, 128];
		m_pPathGrid = grid;

		for(int y=0;y<tileMap.height;++y)
		{
			for(int x=0;x<tileMap.width;++x)
			{
				int nTileId = tileMap.GetTile(x, y, iLayerNum);
				int nWallTileId = tileMap.GetTile(x, y, m_iWallLayerNum);
                
                Point kRotPos = ConvertIsoToOrthCoord(x, y);

				// 0 marks a wall and 1 an open cell in the grid given to PathFinderFast.
				if(nWallTileId == m_iWallTileId)
                    grid[kRotPos.Y, kRotPos.X] = (byte)(0);
                else
                    grid[kRotPos.Y, kRotPos.X] = (byte)(1);

				// A start tile is never also recorded as a checkpoint.
				if(nTileId == iStartTileId)
				{
					m_kStartPosList.Add( new Vector2(x, y) );
				}
				else if( m_kCheckPointIdList.Contains(nTileId) )
				{
					tk2dRuntime.TileMap.TileInfo kTileInfo = tileMap.GetTileInfoForTileId(nTileId);
					if( !m_kCheckPointMap.ContainsKey(kTileInfo.intVal) )
						m_kCheckPointMap[kTileInfo.intVal] = new List<Point>();
					m_kCheckPointMap[kTileInfo.intVal].Add( new Point(x, y) );
				}
			}
		}

        // Rebuilt on each load so that paths use the current map's grid.
        m_pPathEngine = new PathFinderFast(grid);
	}
}
