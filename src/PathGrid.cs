/*
 * Plain data holders: MapGrid keeps a cell's terrain type; PathGrid keeps a distance and
 * coordinates, extended by death count or fire power.
 */
using UnityEngine;

public class MapGrid
{
	public TerrainType terrainType;

	public MapGrid(TerrainType terrainType)
	{
		this.terrainType = terrainType;
	}

	public MapGrid()
	{
	}
}

public class PathGrid
{
	public float distance;
	public int x;
	public int y;
}

public class DeathsGrid : PathGrid
{
	public int recentDeaths;
}

public class FirePowerGrid : PathGrid
{
	public float firePower;
}
