// Stand-in for tk2d's tile-map data types (tk2dTileMapData, tk2dRuntime.TileMap.LayerInfo /
// TileInfo and the tile sprite collection the map is painted with).
using System.Collections.Generic;

public class tk2dTileMapData
{
	public tk2dRuntime.TileMap.LayerInfo[] Layers;
}

namespace tk2dRuntime.TileMap
{
	public class LayerInfo
	{
		public string name;
	}

	public class TileInfo
	{
		public int intVal;
	}

	/// <summary>
	/// The tile sprites every map is painted with: the id is the index in Names.
	/// </summary>
	public class TileSpriteCollection
	{
		public static readonly string[] Names = { "ground", "obj", "wall", "tile_start",
			"tile_c1", "tile_c2", "tile_c3", "tile_c4", "tile_c5", "tile_c6", "tile_c7", "tile_c8", "tile_c9", "tile_c10" };

		public int GetSpriteIdByName(string name)
		{
			return System.Array.IndexOf(Names, name);
		}
	}
}
