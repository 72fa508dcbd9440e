/*
 * Builds a static grid of terrain cells from the tile map's terrain layer at startup, records the
 * HQ's tile position and starts one path-map generation coroutine per AI path type. Grid, sizes,
 * cell dimensions, HQ tile and path maps are static and are read through the class. Awake must run
 * first so tileMap and main are set; RegenerateMap does nothing until main exists.
 */
using UnityEngine;
using System.Collections;

public class GridManager : MonoBehaviour
{
	public static MapGrid[,] terrain;
	public static int mapSizeX = 128;
	public static int mapSizeY = 128;
	public static float gridWidth = 3.2f;
	public static float gridHeight = 3.2f;

	public static int hqTileX;
	public static int hqTileY;

	public static PathMap[] aiPaths;

	public tk2dTileMap tileMap;
	public TerrainType[] terrainTileTypes;
	public int terrainLayer = 0;

	public static GridManager main;

	public virtual void Awake()
	{
		main = this;
		tileMap = (tk2dTileMap)GameObject.Find("TileMap").GetComponent(typeof(tk2dTileMap));
	}

	public virtual void Start()
	{
		gridWidth = 3.2f;
		gridHeight = 3.2f;

		mapSizeX = tileMap.width;
		mapSizeY = tileMap.height;
		
		terrain = new MapGrid[mapSizeX, mapSizeY];
		for(int i = 0; i < mapSizeX; i++)
		{
			for(int j = 0; j < mapSizeY; j++)
			{
				Vector3 pos = new Vector3(i * gridWidth, 0, j * gridHeight);
				int tile = tileMap.GetTileIdAtPosition(pos, terrainLayer);
				
				// A negative tile id is clamped to 0, so the cell takes terrainTileTypes[0]
				// instead of indexing out of range.
				if(tile < 0) tile = 0;
				terrain[i,j] = new MapGrid(terrainTileTypes[tile]);
			}
		}

		//Find HQ location
		GameObject hq = GameObject.Find("HQ");
		if(hq)
		{
			// World x and z are divided by cell size and rounded, e.g. x 16.1 / 3.2 = 5.03 gives
			// tile 5.
			hqTileX = (int)Mathf.Round(hq.transform.position.x/gridWidth);
			hqTileY = (int)Mathf.Round(hq.transform.position.z/gridHeight);
		}

		//Generate 
		aiPaths = new PathMap[9];
		for(int i = 0; i < aiPaths.Length; i++)
		{
			aiPaths[i] = (PathMap)gameObject.AddComponent(typeof(PathMap));
			StartCoroutine(aiPaths[i].GenerateNewPathMap((AIPathType)i));
		}

	}

	public static void RegenerateMap(int i)
	{
		if(main)
		{
			main.StartCoroutine("RegenMapCoroutine", i);
		}
	}

	public IEnumerator RegenMapCoroutine(int i)
	{
		// Waits one frame before regenerating the path map of type i.
		yield return null;
		StartCoroutine( aiPaths[i].GenerateNewPathMap((AIPathType)i));
	}

}
