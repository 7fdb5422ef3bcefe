// Stand-in for tk2d's tk2dTileMap. It reads its layers and object prefabs from the plain text
// file Resources/Maps/map/tiles/<map name>.txt (the game object's name without "(Clone)"):
//   # comment
//   obj <char> <name> <Component> [field=value ...] [tile=<char>]   an object prefab placed where
//                                                    <char> is (tile=: on that tile character's tiles)
//   map                                              the next lines are the tiles, top row first
// Tile characters: '.' ground, '#' wall, 'S' start, '1'..'9' / '0' checkpoints tile_c1..tile_c10,
// ' ' nothing; every other character is ground plus the object declared for it. Layers: 0 ground,
// 1 objects, 2 walls, 3 start. An object's instance is named "<name> <n>", is made from the
// prefab Maps/obj/<name> carrying <Component>, and sits on the tile as tk2d places it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using tk2dRuntime.TileMap;

public class tk2dTileMap : MonoBehaviour
{
	class ObjDef { public string m_strName, m_strComponent; public List<string> m_kFields = new List<string>(); public char m_cTile = '.'; }
	class PrefabItem { public int x, y, layer; public GameObject inst; }

	private int m_iWidth, m_iHeight;
	private int[][] m_kLayers;
	private List<KeyValuePair<Vector2, ObjDef>> m_kObjPlaces;
	private List<PrefabItem> m_kItems;
	private int m_iItemsOwner;
	private tk2dTileMapData m_kData;
	private static readonly TileSpriteCollection m_kSprites = new TileSpriteCollection();

	public int width { get { Load(); return m_iWidth; } }
	public int height { get { Load(); return m_iHeight; } }
	public tk2dTileMapData data { get { Load(); return m_kData; } }
	public TileSpriteCollection SpriteCollectionInst { get { return m_kSprites; } }

	public int GetTile(int x, int y, int layer)
	{
		Load();
		if (x < 0 || y < 0 || x >= m_iWidth || y >= m_iHeight || layer < 0 || layer >= m_kLayers.Length)
			return -1;
		return m_kLayers[layer][x + y * m_iWidth];
	}

	public TileInfo GetTileInfoForTileId(int tileId)
	{
		string name = tileId >= 0 && tileId < TileSpriteCollection.Names.Length ? TileSpriteCollection.Names[tileId] : "";
		TileInfo info = new TileInfo();
		if (name.StartsWith("tile_c"))
			info.intVal = int.Parse(name.Substring(6));
		return info;
	}

	public int GetTilePrefabsListCount()
	{
		BuildPrefabs();
		return m_kItems.Count;
	}

	public void GetTilePrefabsListItem(int index, ref int x, ref int y, ref int layer, ref GameObject instance)
	{
		BuildPrefabs();
		PrefabItem item = m_kItems[index];
		x = item.x;
		y = item.y;
		layer = item.layer;
		instance = item.inst;
	}

	private string MapName()
	{
		return gameObject.name.Replace("(Clone)", "").Trim();
	}

	private void Load()
	{
		if (m_kData != null)
			return;
		m_kLayers = new int[4][];
		m_kObjPlaces = new List<KeyValuePair<Vector2, ObjDef>>();
		m_kData = new tk2dTileMapData();
		m_kData.Layers = new LayerInfo[4];
		string[] names = { "ground", "objects", "walls", "start" };
		for (int i = 0; i < 4; i++)
			m_kData.Layers[i] = new LayerInfo { name = names[i] };

		TextAsset file = Resources.Load("Maps/map/tiles/" + MapName()) as TextAsset;
		var defs = new Dictionary<char, ObjDef>();
		var rows = new List<string>();
		if (file != null)
		{
			bool inMap = false;
			foreach (string raw in file.text.Replace("\r", "").Split('\n'))
			{
				if (inMap)
				{
					rows.Add(raw);
					continue;
				}
				string line = raw.Trim();
				if (line.StartsWith("#") || line.Length == 0)
					continue;
				string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts[0] == "map")
					inMap = true;
				else if (parts[0] == "obj")
				{
					ObjDef def = new ObjDef { m_strName = parts[2], m_strComponent = parts[3] };
					foreach (string field in parts[4..])
					{
						if (field.StartsWith("tile="))
							def.m_cTile = field[5];
						else
							def.m_kFields.Add(field);
					}
					defs[parts[1][0]] = def;
				}
			}
		}
		while (rows.Count > 0 && rows[rows.Count - 1].Trim().Length == 0)
			rows.RemoveAt(rows.Count - 1);

		m_iHeight = rows.Count;
		m_iWidth = 0;
		foreach (string row in rows)
			m_iWidth = Math.Max(m_iWidth, row.Length);
		for (int i = 0; i < 4; i++)
		{
			m_kLayers[i] = new int[m_iWidth * m_iHeight];
			Array.Fill(m_kLayers[i], -1);
		}

		for (int r = 0; r < rows.Count; r++)
		{
			int y = m_iHeight - 1 - r;
			for (int x = 0; x < rows[r].Length; x++)
			{
				char c = rows[r][x];
				if (c == ' ')
					continue;
				int k = x + y * m_iWidth;
				if (defs.ContainsKey(c))
				{
					m_kLayers[1][k] = m_kSprites.GetSpriteIdByName("obj");
					m_kObjPlaces.Add(new KeyValuePair<Vector2, ObjDef>(new Vector2(x, y), defs[c]));
					c = defs[c].m_cTile;
				}
				m_kLayers[0][k] = m_kSprites.GetSpriteIdByName("ground");
				if (c == '#')
					m_kLayers[2][k] = m_kSprites.GetSpriteIdByName("wall");
				else if (c == 'S')
					m_kLayers[3][k] = m_kSprites.GetSpriteIdByName("tile_start");
				else if (c >= '0' && c <= '9')
					m_kLayers[3][k] = m_kSprites.GetSpriteIdByName("tile_c" + (c == '0' ? 10 : c - '0'));
			}
		}
	}

	/// <summary>
	/// The object instances belong to the map instance in the scene, so they are made the first
	/// time that instance (not the prefab it was copied from) is asked for them.
	/// </summary>
	private void BuildPrefabs()
	{
		Load();
		int id = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		if (m_kItems != null && m_iItemsOwner == id)
			return;
		m_iItemsOwner = id;
		m_kItems = new List<PrefabItem>();
		int n = 0;
		foreach (var place in m_kObjPlaces)
		{
			ObjDef def = place.Value;
			Type type = FindType(def.m_strComponent);
			GameObject prefab = Resources.Load("Maps/obj/" + def.m_strName) as GameObject;
			prefab.GetComponent(type);
			GameObject inst = (GameObject)Instantiate(prefab);
			inst.name = def.m_strName + " " + (++n);
			Component comp = inst.GetComponent(type);
			foreach (string field in def.m_kFields)
			{
				string[] kv = field.Split('=');
				FieldInfo fi = FindField(type, kv[0]);
				object value = fi.FieldType.IsEnum ? Enum.Parse(fi.FieldType, kv[1]) : Convert.ChangeType(kv[1], fi.FieldType, System.Globalization.CultureInfo.InvariantCulture);
				fi.SetValue(comp, value);
			}
			int x = (int)place.Key.x, y = (int)place.Key.y;
			inst.transform.parent = transform;
			inst.transform.localPosition = new Vector3(0.82f * x + (y % 2 != 0 ? 0.41f : 0f), 0.3f * y, 0f);
			m_kItems.Add(new PrefabItem { x = x, y = y, layer = 1, inst = inst });
		}
	}

	private static Type FindType(string name)
	{
		foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type t = asm.GetType(name);
			if (t != null)
				return t;
		}
		throw new ArgumentException("tk2dTileMap: no component type " + name);
	}

	private static FieldInfo FindField(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo fi = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (fi != null)
				return fi;
		}
		throw new ArgumentException("tk2dTileMap: no field " + name + " in " + type.Name);
	}
}
