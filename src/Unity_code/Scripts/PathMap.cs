/*
 * Builds a per-tile distance field over the GridManager grid that enemy movement can follow toward
 * goal tiles such as the HQ, decoys, buildings, harvesters or crystals. GenerateNewPathMap runs on
 * the main thread: it snapshots decoy positions, builds a cost overlay (pathModifier) from
 * repeller buildings, waits until GridManager.terrain exists, then starts one of the Generate
 * methods on a background thread. Each Generate method seeds goal tiles at distance 0 and expands
 * outward breadth-first through GetNeighbors, giving every reachable tile its lowest
 * already-processed neighbour's value plus a step cost. The finished grid is published to pathGrid
 * only if the running thread is still the one stored in the thread field, so a newer request or
 * OnDisable makes older work stop early and be discarded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;

/// <summary>
/// MonoBehaviour that owns the current distance grid and the worker thread producing it;
/// repellerMap and previousRepellerCount are static, so every PathMap instance shares one cached
/// repeller overlay.
/// </summary>
[System.Serializable]
public class PathMap : MonoBehaviour {
	/// <summary>
	/// Output grid, replaced as a whole only when a background run completes, so a reader sees
	/// either the previous finished grid or the new one, never a half-filled one.
	/// </summary>
	public PathGrid[,] pathGrid;
	/// <summary>
	/// Extra cost added to each tile's step, indexed [x, y]; rebuilt by every GenerateNewPathMap
	/// call before the worker starts, and the AvoidTurrets run adds to it in place.
	/// </summary>
	public float[,] pathModifier;
	/// <summary>
	/// Per-tile penalty added only by the AvoidDeaths run; this class allocates it zero-filled in
	/// Awake and never writes values into it.
	/// </summary>
	public float[,] deathsMap;
	/// <summary>
	/// Compared with a squared world distance, so turrets affect tiles within about sqrt(120) ≈ 11
	/// units in the AvoidTurrets run.
	/// </summary>
	private float maxDist = 120;
	/// <summary>
	/// Numerator of the AvoidTurrets penalty and also its cap, e.g. a tile 4 units away (squared
	/// distance 16) gains 80 / 16 = 5.
	/// </summary>
	private float repelForce = 80;
	/// <summary>
	/// Identifies the one worker whose result counts; generators and GetNeighbors compare it with
	/// Thread.CurrentThread, so reassigning or nulling it cancels the previous worker.
	/// </summary>
	private Thread thread;
	/// <summary>
	/// World positions of "Decoy" objects captured on the main thread, because the worker must not
	/// query GameObjects itself.
	/// </summary>
	private Vector3[] decoys;
	[System.NonSerialized]
	public static float[,] repellerMap;
	[System.NonSerialized]
	public static int previousRepellerCount;
	/// <summary>
	/// Copy of decoys.Length used by the workers to decide how to seed the search.
	/// </summary>
	private int decoyCount;
	/// <summary>
	/// Read once in Awake; when set, decoys replace the HQ (or harvesters) as seeds instead of
	/// being added alongside them.
	/// </summary>
	private bool decoyUpgrade;

	/// <summary>
	/// Prepares the shared repeller cache and a zeroed deaths penalty grid sized from GridManager's
	/// current map size.
	/// </summary>
	void Awake (){
		// Only the first instance, or the first after an OnDisable reset, allocates the static
		// cache; later instances reuse whatever it holds.
		if (repellerMap == null)
		repellerMap = new float[GridManager.mapSizeX, GridManager.mapSizeY];
		deathsMap = new float[GridManager.mapSizeX, GridManager.mapSizeY];
		// Any stored value other than 1 leaves the decoy upgrade off.
		decoyUpgrade = MyPlayerPrefs.GetInt("turret15Upgrade1") == 1 ? true : false;
	}

	/// <summary>
	/// Stops the worker and drops every grid so the next enable starts clean.
	/// </summary>
	void OnDisable (){
		// The field is cleared before Join so the running worker sees it no longer matches
		// Thread.CurrentThread; GetNeighbors then returns nothing, its open list drains quickly,
		// and Join does not wait for a full search.
		Thread t = thread;
		thread = null;
		if (t != null)
			t.Join ();
		// Resetting the count together with the cache forces the next GenerateNewPathMap to treat
		// the repeller set as changed whenever at least one repeller exists.
		previousRepellerCount = 0;
		repellerMap = null;
		decoys = null;
		pathGrid = null;
		pathModifier = null;
		deathsMap = null;
	}

	/// <summary>
	/// Coroutine that gathers everything the worker needs from the scene, then starts the worker
	/// for the requested path type and returns; the result appears in pathGrid later, once the
	/// thread finishes.
	/// </summary>
	public IEnumerator GenerateNewPathMap (AIPathType type)
	{
		// Decoy positions are collected for every path type, even those whose generator ignores
		// them.
		GameObject[] tempDecoy = GameObject.FindGameObjectsWithTag("Decoy");
		decoyCount = tempDecoy.Length;
		decoys = new Vector3[tempDecoy.Length];
		
		for (int i = 0; i < tempDecoy.Length; i++){
			decoys[i] = tempDecoy[i].transform.position;
		}
		// Repeller influence applies only when this preference is 1; otherwise pathModifier
		// becomes an all-zero grid.
		if (MyPlayerPrefs.GetInt("turretUnlock20") == 1)
		{
			// The radius and strength both scale with the upgrade level: 80 by default, 100 with
			// upgrade 3, and 120 only when upgrades 3 and 4 are both set.
			float repellerForce = 80;
			if (MyPlayerPrefs.GetInt("turret20Upgrade3") == 1){
				repellerForce = 100;
				if (MyPlayerPrefs.GetInt("turret20Upgrade4") == 1){
					repellerForce = 120;
				}
			}
			
			GameObject[] playerBuildings = GameObject.FindGameObjectsWithTag("Player");
			List<Vector3> repellers = new List<Vector3>();
			
			for (int b = 0; b < playerBuildings.Length; b++){
				if (playerBuildings[b].GetComponent(typeof(Repellent)))
					repellers.Add(playerBuildings[b].transform.position);
			}
			
			// Skipping the rebuild when the count is unchanged avoids a full map-times-repellers
			// scan on every request.
			if (repellers.Count != previousRepellerCount){
				
				previousRepellerCount = repellers.Count;
				repellerMap = new float[GridManager.mapSizeX, GridManager.mapSizeY];
				for (int x = 0; x < GridManager.mapSizeX; x++){
					for (int y = 0; y < GridManager.mapSizeY; y++){
						for (int i = 0; i < repellers.Count; i++){
							// Tile centres are taken as (x * gridWidth, 0, y * gridHeight), so a
							// repeller's height is part of the squared distance.
							float sqrDist = (repellers[i] - new Vector3(x * GridManager.gridWidth, 0, y * GridManager.gridHeight)).sqrMagnitude;
							// The threshold is compared with a squared distance, e.g. force 80
							// affects tiles closer than about 8.9 units.
							if (sqrDist < repellerForce){
								// Penalties from several repellers add up; a tile exactly on a
								// repeller has squared distance 0, 80 / 0 becomes +Infinity, and
								// the clamp caps it at 80, while squared distance 16 gives 5.
								repellerMap[x,y] = repellerMap[x,y] + Mathf.Clamp(repellerForce / sqrDist, 0, repellerForce);
							}
						}
					}
				}
			}
			
			// A copy is used because the AvoidTurrets worker adds to pathModifier in place and
			// must not change the cached repeller overlay.
			pathModifier = (float[,])repellerMap.Clone();
		}else
			pathModifier = new float[GridManager.mapSizeX, GridManager.mapSizeY];
		List<Vector3> buildings = null;
		GameObject[] temp = null;

		// Terrain is read by every worker, so the thread is not started until GridManager has
		// built it, checking once per frame.
		while (GridManager.terrain == null)
			yield return null;

		// Each case builds its goal list on the main thread and hands it to the worker through a
		// lambda; the previous worker is not joined, only replaced in the thread field.
		switch (type) {

		case AIPathType.QuickestPath:
				
				thread = new Thread (new ThreadStart (GenerateQuickestPath));
				thread.Start ();
			break;

		case AIPathType.ShortestPath:
				thread = new Thread(new ThreadStart(GenerateShortestPath));
				thread.Start ();
			break;

		// Goals are every "Player" and every "Building" object; both lists go to the same
		// generator used for buildings.
		case AIPathType.NearestTurret:
				buildings = new List<Vector3>();
				temp = GameObject.FindGameObjectsWithTag ("Player");
				for (int i = 0; i < temp.Length; i++)
					buildings.Add (temp[i].transform.position);
				temp = GameObject.FindGameObjectsWithTag ("Building");
				for (int i = 0; i < temp.Length; i++)
					buildings.Add (temp[i].transform.position);
				// If both tag searches return nothing, the generator falls back to the HQ tile.
				thread = new Thread(() =>GenerateNearestBuildingPath(buildings));
				thread.Start ();
			break;
		
		// Only "Building"-tagged objects are goals; decoys play no part in this mode.
		case AIPathType.NearestBuilding:
				buildings = new List<Vector3>();
				temp = GameObject.FindGameObjectsWithTag ("Building");
				for (int i = 0; i < temp.Length; i++)
					buildings.Add (temp[i].transform.position);
				
				thread = new Thread(() =>GenerateNearestBuildingPath(buildings));
				thread.Start ();
			break;

		// Only "Player" objects whose name is exactly "Harvester" count, so a renamed or suffixed
		// instance name is not matched.
		case AIPathType.NearestHarvester:
				buildings = new List<Vector3>();
				temp = GameObject.FindGameObjectsWithTag ("Player");
				for (int i = 0; i < temp.Length; i++)
					if (string.Compare("Harvester", temp[i].name) == 0)
					buildings.Add (temp[i].transform.position);
				thread = new Thread(() =>GenerateNearestHarvesterPath(buildings));
				thread.Start ();
			break;

		// Collects "Player" objects other than those named Harvester, Mine or Barricade; these add
		// cost instead of being goals.
		case AIPathType.AvoidTurrets:
				buildings = new List<Vector3>();
				temp = GameObject.FindGameObjectsWithTag ("Player");
				for (int i = 0; i < temp.Length; i++)
				if(string.Compare(temp[i].name, "Harvester") != 0 && string.Compare(temp[i].name, "Mine") != 0 && string.Compare(temp[i].name, "Barricade") != 0)
					buildings.Add (temp[i].transform.position);
				thread = new Thread(() =>GenerateAvoidTurretsPath(buildings));
				thread.Start ();
			break;

		// Uses deathsMap as an extra cost on interior tiles.
		case AIPathType.AvoidDeaths:
				thread = new Thread(GenerateAvoidDeathsPath);
				thread.Start ();
			break;

		case AIPathType.WaterPath:
				thread = new Thread(() =>GenerateWaterPath());
				thread.Start ();
			break;
		// Crystal objects are treated as goals exactly like buildings.
		case AIPathType.NearestCrystal:
				
				buildings = new List<Vector3>();
				temp = GameObject.FindGameObjectsWithTag ("LargeCrystal");
				for (int i = 0; i < temp.Length; i++)
					buildings.Add (temp[i].transform.position);
				thread = new Thread (() => GenerateNearestBuildingPath(buildings));
				thread.Start ();
			break;
		// An unknown type logs an error and leaves pathGrid and the thread field unchanged.
		default:
				Debug.LogError("Incorrect Path Type");
				yield break;
		}
	}

		
	/// <summary>
	/// Worker that floods distances outward from the decoys and/or HQ, with road tiles costing half
	/// a normal step.
	/// </summary>
	private void GenerateQuickestPath() {
		
		int mapSizeX = GridManager.mapSizeX;
		int mapSizeY = GridManager.mapSizeY;
		
		// Tiles are initialised with -3 for impassable and -1 for not yet visited; GetNeighbors
		// skips -3 tiles, and every tile that gets processed is given a non-negative value.
		PathGrid[,] newPathGrid = new PathGrid[mapSizeX, mapSizeY];
		for (int x = 0; x < mapSizeX; x++){
			for (int y = 0; y < mapSizeY; y++){
				newPathGrid[x,y] = new PathGrid();
				newPathGrid[x,y].x = x;
				newPathGrid[x,y].y = y;
				//if tile is mountain or water set -3
				if (GridManager.terrain[x,y].terrainType == TerrainType.Mountain || GridManager.terrain[x,y].terrainType == TerrainType.Water || GridManager.terrain[x,y].terrainType == TerrainType.ShallowWater)
					newPathGrid[x,y].distance = -3;
				else
					newPathGrid[x,y].distance = -1;
			}
		}
		
		
		
		// openList is worked as a FIFO queue, giving breadth-first order; closedList records
		// processed tiles and is scanned linearly by GetNeighbors, so work grows with the number
		// of tiles already processed.
		List<PathGrid> openList = new List<PathGrid>();
		List<PathGrid> closedList = new List<PathGrid>();
		
		
		// With the upgrade, decoys are the only seeds, so the HQ tile receives a normal distance
		// like any other tile.
		if (decoyCount > 0 && decoyUpgrade){
			for (int i = 0; i < decoyCount; i++){
				// World position is divided by tile size and rounded, then clamped onto the map,
				// e.g. x 13.4 with gridWidth 2 gives 6.7, rounded to tile 7; a decoy off the map
				// edge snaps to the border tile.
				int decoyX = (int)Mathf.Clamp(Mathf.Round(decoys[i].x / GridManager.gridWidth), 0, GridManager.mapSizeX - 1);
				int decoyY = (int)Mathf.Clamp(Mathf.Round(decoys[i].z / GridManager.gridHeight), 0, GridManager.mapSizeY -1);
			
				openList.Add(newPathGrid[decoyX,decoyY]);
				newPathGrid[decoyX,decoyY].distance = 0;
			}
		}else if (decoyCount > 0){
			for (int i = 0; i < decoyCount; i++){
				int decoyX = (int)Mathf.Clamp(Mathf.Round(decoys[i].x / GridManager.gridWidth), 0, GridManager.mapSizeX - 1);
				int decoyY = (int)Mathf.Clamp(Mathf.Round(decoys[i].z / GridManager.gridHeight), 0, GridManager.mapSizeY -1);
			
				openList.Add(newPathGrid[decoyX,decoyY]);
				newPathGrid[decoyX,decoyY].distance = 0;
			}
			// All seeds sit ahead of any expanded tile in the queue, because neighbours are
			// appended behind them.
			openList.Add(newPathGrid[GridManager.hqTileX, GridManager.hqTileY]);
		}else
			openList.Add(newPathGrid[GridManager.hqTileX, GridManager.hqTileY]);
		
		// Each tile is dequeued once (a duplicate seed can appear twice) and its value is fixed at
		// that moment from neighbours that are already closed; later tiles never update it.
		while (openList.Count > 0){
			PathGrid currentNode = openList[0];
			openList.RemoveAt(0);
			closedList.Add(currentNode);
			
			// Queues passable neighbours not yet closed or queued, so each is expanded after
			// everything already waiting.
			openList.AddRange(GetNeighbors(true, currentNode.y, currentNode.x, closedList, openList, newPathGrid));
			
			// Closed neighbours already have their final value and are the only ones used to
			// derive this tile's value.
			List<PathGrid> lowestDistanceNeighbors = GetNeighbors(false, currentNode.y, currentNode.x, closedList, openList, newPathGrid);
			
			// Only a seed can have no closed neighbour, because any other tile was queued by a
			// tile that was closed first; such a tile becomes a zero-distance goal.
			if (lowestDistanceNeighbors.Count == 0){
				newPathGrid[currentNode.x, currentNode.y].distance = 0;
				continue;
			}
			
			// -2 marks "no value yet"; real values are never negative here, so the first neighbour
			// always replaces it.
			float smallestDistance = -2;
			for (int i = 0; i < lowestDistanceNeighbors.Count; i++){
				PathGrid neighbor = lowestDistanceNeighbors[i];
				if (smallestDistance == -2 || newPathGrid[neighbor.x, neighbor.y].distance < smallestDistance){
					smallestDistance = newPathGrid[neighbor.x, neighbor.y].distance;
				}
			}
			
			// Costs are checked in order: the outer ring adds 400, the next ring 200, roads 0.5,
			// other tiles 1, plus pathModifier; e.g. an interior road tile whose best closed
			// neighbour holds 5 and whose modifier is 2 gets 7.5.
			if ((currentNode.x == 0 || currentNode.y == 0 || currentNode.x == mapSizeX - 1 || currentNode.y == mapSizeY - 1)){
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 400 + this.pathModifier[currentNode.x, currentNode.y];
			}else if (currentNode.x == 1 || currentNode.y == 1 || currentNode.x == mapSizeX - 2 || currentNode.y == mapSizeY -2)
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 200 + this.pathModifier[currentNode.x, currentNode.y];
			else if (GridManager.terrain[currentNode.x, currentNode.y].terrainType == TerrainType.Road	)
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 0.5f + this.pathModifier[currentNode.x, currentNode.y];
			else
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 1 + this.pathModifier[currentNode.x, currentNode.y];
		}
		
		// Publishing only when still current stops a superseded or cancelled worker from
		// overwriting a newer grid.
		if (thread == Thread.CurrentThread)
			this.pathGrid = newPathGrid;
	}
	
	/// <summary>
	/// Same flood as the quickest-path worker, except that roads get no discount, so every interior
	/// tile costs 1 plus its modifier.
	/// </summary>
	private void GenerateShortestPath() {
		
		int mapSizeX = GridManager.mapSizeX;
		int mapSizeY = GridManager.mapSizeY;
		
		PathGrid[,] newPathGrid = new PathGrid[mapSizeX, mapSizeY];
		for (int x = 0; x < mapSizeX; x++){
			for (int y = 0; y < mapSizeY; y++){
				newPathGrid[x,y] = new PathGrid();
				newPathGrid[x,y].x = x;
				newPathGrid[x,y].y = y;
				//if tile is mountain or water set -3
				if (GridManager.terrain[x,y].terrainType == TerrainType.Mountain || GridManager.terrain[x,y].terrainType == TerrainType.Water || GridManager.terrain[x,y].terrainType == TerrainType.ShallowWater)
					newPathGrid[x,y].distance = -3;
				else
					newPathGrid[x,y].distance = -1;
			}
		}
		
		
		
		List<PathGrid> openList = new List<PathGrid>();
		List<PathGrid> closedList = new List<PathGrid>();
		
		
		if (decoyCount > 0 && decoyUpgrade){
			for (int i = 0; i < decoyCount; i++){
				int decoyX = (int)Mathf.Clamp(Mathf.Round(decoys[i].x / GridManager.gridWidth), 0, GridManager.mapSizeX - 1);
				int decoyY = (int)Mathf.Clamp(Mathf.Round(decoys[i].z / GridManager.gridHeight), 0, GridManager.mapSizeY -1);
			
				openList.Add(newPathGrid[decoyX,decoyY]);
				newPathGrid[decoyX,decoyY].distance = 0;
			}
		}else if (decoyCount > 0){
			for (int i = 0; i < decoyCount; i++){
				int decoyX = (int)Mathf.Clamp(Mathf.Round(decoys[i].x / GridManager.gridWidth), 0, GridManager.mapSizeX - 1);
				int decoyY = (int)Mathf.Clamp(Mathf.Round(decoys[i].z / GridManager.gridHeight), 0, GridManager.mapSizeY -1);
			
				openList.Add(newPathGrid[decoyX,decoyY]);
				newPathGrid[decoyX,decoyY].distance = 0;
			}
			openList.Add(newPathGrid[GridManager.hqTileX, GridManager.hqTileY]);
		}else
			openList.Add(newPathGrid[GridManager.hqTileX, GridManager.hqTileY]);
		
		while (openList.Count > 0){
			PathGrid currentNode = openList[0];
			openList.RemoveAt(0);
			closedList.Add(currentNode);
			
			openList.AddRange(GetNeighbors(true, currentNode.y, currentNode.x, closedList, openList, newPathGrid));
			
			List<PathGrid> lowestDistanceNeighbors = GetNeighbors(false, currentNode.y, currentNode.x, closedList, openList, newPathGrid);
			
			if (lowestDistanceNeighbors.Count == 0){
				newPathGrid[currentNode.x, currentNode.y].distance = 0;
				continue;
			}
			
			float smallestDistance = -2;
			for (int i = 0; i < lowestDistanceNeighbors.Count; i++){
				PathGrid neighbor = lowestDistanceNeighbors[i];
				if (smallestDistance == -2 || newPathGrid[neighbor.x, neighbor.y].distance < smallestDistance){
					smallestDistance = newPathGrid[neighbor.x, neighbor.y].distance;
				}
			}
			
			if ((currentNode.x == 0 || currentNode.y == 0 || currentNode.x == mapSizeX - 1 || currentNode.y == mapSizeY - 1)){
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 400 + this.pathModifier[currentNode.x, currentNode.y];
			}else if (currentNode.x == 1 || currentNode.y == 1 || currentNode.x == mapSizeX - 2 || currentNode.y == mapSizeY -2)
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 200 + this.pathModifier[currentNode.x, currentNode.y];
			else
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 1 + this.pathModifier[currentNode.x, currentNode.y];
		}
		
		
		
		if (thread == Thread.CurrentThread)
			this.pathGrid = newPathGrid;
	}
	/// <summary>
	/// Floods from building-like positions; decoys are ignored, and the HQ is used only when the
	/// list is empty.
	/// </summary>
	private void GenerateNearestBuildingPath(List<Vector3> buildings) {
		
		int mapSizeX = GridManager.mapSizeX;
		int mapSizeY = GridManager.mapSizeY;
		
		PathGrid[,] newPathGrid = new PathGrid[mapSizeX, mapSizeY];
		for (int x = 0; x < mapSizeX; x++){
			for (int y = 0; y < mapSizeY; y++){
				newPathGrid[x,y] = new PathGrid();
				newPathGrid[x,y].x = x;
				newPathGrid[x,y].y = y;
				//if tile is mountain or water set -3
				if (GridManager.terrain[x,y].terrainType == TerrainType.Mountain || GridManager.terrain[x,y].terrainType == TerrainType.Water || GridManager.terrain[x,y].terrainType == TerrainType.ShallowWater)
					newPathGrid[x,y].distance = -3;
				else
					newPathGrid[x,y].distance = -1;
			}
		}
		
		
		
		List<PathGrid> openList = new List<PathGrid>();
		List<PathGrid> closedList = new List<PathGrid>();
		
		//loop through building objects and add them to openlist
		for (int i = 0; i < buildings.Count; i++){
			// Unlike decoys these positions are not clamped, so each must round to a tile inside
			// the map.
			float xPos = Mathf.Round((buildings[i].x) / GridManager.gridWidth);
			float yPos = Mathf.Round((buildings[i].z) / GridManager.gridHeight);

			openList.Add(newPathGrid[(int)xPos, (int)yPos]);
			newPathGrid[(int)xPos, (int)yPos].distance = 0;
		}
		// An empty goal list falls back to the HQ, so the flood always has a seed.
		if (buildings.Count == 0)
			openList.Add(newPathGrid[GridManager.hqTileX, GridManager.hqTileY]);
		
		while (openList.Count > 0){
			PathGrid currentNode = openList[0];
			openList.RemoveAt(0);
			closedList.Add(currentNode);
			
			openList.AddRange(GetNeighbors(true, currentNode.y, currentNode.x, closedList, openList, newPathGrid));
			
			List<PathGrid> lowestDistanceNeighbors = GetNeighbors(false, currentNode.y, currentNode.x, closedList, openList, newPathGrid);
			
			// The extra zero check keeps every seed at 0 even when it is processed after an
			// adjacent seed; without it the later seed would take its neighbour's value plus a
			// step cost.
			if (lowestDistanceNeighbors.Count == 0 || newPathGrid[currentNode.x, currentNode.y].distance == 0){
				newPathGrid[currentNode.x, currentNode.y].distance = 0;
				continue;
			}
			
			float smallestDistance = -2;
			for (int i = 0; i < lowestDistanceNeighbors.Count; i++){
				PathGrid neighbor = lowestDistanceNeighbors[i];
				if (smallestDistance == -2 || newPathGrid[neighbor.x, neighbor.y].distance < smallestDistance){
					smallestDistance = newPathGrid[neighbor.x, neighbor.y].distance;
				}
			}
			
			if ((currentNode.x == 0 || currentNode.y == 0 || currentNode.x == mapSizeX - 1 || currentNode.y == mapSizeY - 1)){
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 400 + this.pathModifier[currentNode.x, currentNode.y];
			}else if (currentNode.x == 1 || currentNode.y == 1 || currentNode.x == mapSizeX - 2 || currentNode.y == mapSizeY -2)
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 200 + this.pathModifier[currentNode.x, currentNode.y];
			else if (GridManager.terrain[currentNode.x, currentNode.y].terrainType == TerrainType.Road	)
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 0.5f + this.pathModifier[currentNode.x, currentNode.y];
			else
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 1 + this.pathModifier[currentNode.x, currentNode.y];
		}
		
		
		
		if (thread == Thread.CurrentThread)
			this.pathGrid = newPathGrid;
	}
	
	/// <summary>
	/// Floods from harvester positions, with decoys handled by the same upgrade rule as the other
	/// generators.
	/// </summary>
	private void GenerateNearestHarvesterPath(List<Vector3> buildings) {
		
		int mapSizeX = GridManager.mapSizeX;
		int mapSizeY = GridManager.mapSizeY;
		
		PathGrid[,] newPathGrid = new PathGrid[mapSizeX, mapSizeY];
		for (int x = 0; x < mapSizeX; x++){
			for (int y = 0; y < mapSizeY; y++){
				newPathGrid[x,y] = new PathGrid();
				newPathGrid[x,y].x = x;
				newPathGrid[x,y].y = y;
				//if tile is mountain or water set -3
				if (GridManager.terrain[x,y].terrainType == TerrainType.Mountain || GridManager.terrain[x,y].terrainType == TerrainType.Water || GridManager.terrain[x,y].terrainType == TerrainType.ShallowWater)
					newPathGrid[x,y].distance = -3;
				else
					newPathGrid[x,y].distance = -1;
			}
		}
		
		List<PathGrid> openList = new List<PathGrid>();
		List<PathGrid> closedList = new List<PathGrid>();
		
		// With the upgrade, only decoys seed the flood, and harvesters are ignored.
		if (decoyCount > 0 && decoyUpgrade){
			for (int i = 0; i < decoyCount; i++){
				int decoyX = (int)Mathf.Clamp(Mathf.Round(decoys[i].x / GridManager.gridWidth), 0, GridManager.mapSizeX - 1);
				int decoyY = (int)Mathf.Clamp(Mathf.Round(decoys[i].z / GridManager.gridHeight), 0, GridManager.mapSizeY -1);
			
				openList.Add(newPathGrid[decoyX,decoyY]);
				newPathGrid[decoyX,decoyY].distance = 0;
			}
		}else if (decoyCount > 0){
			for (int i = 0; i < decoyCount; i++){
				int decoyX = (int)Mathf.Clamp(Mathf.Round(decoys[i].x / GridManager.gridWidth), 0, GridManager.mapSizeX - 1);
				int decoyY = (int)Mathf.Clamp(Mathf.Round(decoys[i].z / GridManager.gridHeight), 0, GridManager.mapSizeY -1);
			
				openList.Add(newPathGrid[decoyX,decoyY]);
				newPathGrid[decoyX,decoyY].distance = 0;
			}
			//loop through building objects and add them to openlist
			if (buildings.Count > 0){
				// Without the upgrade, harvesters join the decoys as seeds, with the HQ used only
				// when there are no harvesters.
				for (int i = 0; i < buildings.Count; i++){
					float xPos = Mathf.Round((buildings[i].x) / GridManager.gridWidth);
					float yPos = Mathf.Round((buildings[i].z) / GridManager.gridHeight);

					openList.Add(newPathGrid[(int)xPos, (int)yPos]);
					newPathGrid[(int)xPos, (int)yPos].distance = 0;
				}
			}else
				openList.Add(newPathGrid[GridManager.hqTileX, GridManager.hqTileY]);
		}else{
			if (buildings.Count > 0){
				for (int i = 0; i < buildings.Count; i++){
					float xPos = Mathf.Round((buildings[i].x) / GridManager.gridWidth);
					float yPos = Mathf.Round((buildings[i].z) / GridManager.gridHeight);

					openList.Add(newPathGrid[(int)xPos, (int)yPos]);
					newPathGrid[(int)xPos, (int)yPos].distance = 0;
				}
			}else
				openList.Add(newPathGrid[GridManager.hqTileX, GridManager.hqTileY]);
		}
		while (openList.Count > 0){
			PathGrid currentNode = openList[0];
			openList.RemoveAt(0);
			closedList.Add(currentNode);
			
			openList.AddRange(GetNeighbors(true, currentNode.y, currentNode.x, closedList, openList, newPathGrid));
			
			List<PathGrid> lowestDistanceNeighbors = GetNeighbors(false, currentNode.y, currentNode.x, closedList, openList, newPathGrid);
			
			// As in the building worker, a seed keeps 0 even if a neighbouring seed was closed
			// before it.
			if (lowestDistanceNeighbors.Count == 0 || newPathGrid[currentNode.x, currentNode.y].distance == 0){
				newPathGrid[currentNode.x, currentNode.y].distance = 0;
				continue;
			}
			
			float smallestDistance = -2;
			for (int i = 0; i < lowestDistanceNeighbors.Count; i++){
				PathGrid neighbor = lowestDistanceNeighbors[i];
				if (smallestDistance == -2 || newPathGrid[neighbor.x, neighbor.y].distance < smallestDistance){
					smallestDistance = newPathGrid[neighbor.x, neighbor.y].distance;
				}
			}
			
			if ((currentNode.x == 0 || currentNode.y == 0 || currentNode.x == mapSizeX - 1 || currentNode.y == mapSizeY - 1)){
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 400 + this.pathModifier[currentNode.x, currentNode.y];
			}else if (currentNode.x == 1 || currentNode.y == 1 || currentNode.x == mapSizeX - 2 || currentNode.y == mapSizeY -2)
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 200 + this.pathModifier[currentNode.x, currentNode.y];
			else if (GridManager.terrain[currentNode.x, currentNode.y].terrainType == TerrainType.Road	)
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 0.5f + this.pathModifier[currentNode.x, currentNode.y];
			else
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 1 + this.pathModifier[currentNode.x, currentNode.y];
		}
		
		
		
		if (thread == Thread.CurrentThread)
			this.pathGrid = newPathGrid;
	}
	
	
	
	
	
	
	/// <summary>
	/// Adds a turret-proximity penalty to pathModifier, then floods from the decoys and/or HQ
	/// without a road discount.
	/// </summary>
	private void GenerateAvoidTurretsPath(List<Vector3> buildings) {
		
		int mapSizeX = GridManager.mapSizeX;
		int mapSizeY = GridManager.mapSizeY;
		
		PathGrid[,] newPathGrid = new PathGrid[mapSizeX, mapSizeY];

		// Penalties from nearby turrets accumulate per tile into the modifier copy made for this
		// request; this must finish before the flood reads pathModifier.
		for (int x = 0; x < mapSizeX; x++){
			for (int y = 0; y < mapSizeY; y++){
				for (int i = 0; i < buildings.Count; i++){
					float sqrDist = (buildings[i] - new Vector3(x * GridManager.gridWidth, 0, y * GridManager.gridHeight)).sqrMagnitude;
					// Squared distance is compared with maxDist, e.g. squared distance 40 is below
					// 120 and adds 80 / 40 = 2, and a turret exactly on a tile centre is capped at
					// 80.
					if (sqrDist < this.maxDist)
						pathModifier[x,y] = pathModifier[x,y] + Mathf.Clamp(this.repelForce / sqrDist, 0, repelForce);
				}
			}
		}

		for (int x = 0; x < mapSizeX; x++){
			for (int y = 0; y < mapSizeY; y++){
				newPathGrid[x,y] = new PathGrid();
				newPathGrid[x,y].x = x;
				newPathGrid[x,y].y = y;
				//if tile is mountain or water set -3
				if (GridManager.terrain[x,y].terrainType == TerrainType.Mountain || GridManager.terrain[x,y].terrainType == TerrainType.Water || GridManager.terrain[x,y].terrainType == TerrainType.ShallowWater)
					newPathGrid[x,y].distance = -3;
				else
					newPathGrid[x,y].distance = -1;
			}
		}
		
		List<PathGrid> openList = new List<PathGrid>();
		List<PathGrid> closedList = new List<PathGrid>();
		
		// Same seeding as the quickest-path worker: decoys only with the upgrade, decoys plus HQ
		// without it, HQ alone when there are no decoys.
		if (decoyCount > 0 && decoyUpgrade){
			for (int i = 0; i < decoyCount; i++){
				int decoyX = (int)Mathf.Clamp(Mathf.Round(decoys[i].x / GridManager.gridWidth), 0, GridManager.mapSizeX - 1);
				int decoyY = (int)Mathf.Clamp(Mathf.Round(decoys[i].z / GridManager.gridHeight), 0, GridManager.mapSizeY -1);
			
				openList.Add(newPathGrid[decoyX,decoyY]);
				newPathGrid[decoyX,decoyY].distance = 0;
			}
		}else if (decoyCount > 0){
			for (int i = 0; i < decoyCount; i++){
				int decoyX = (int)Mathf.Clamp(Mathf.Round(decoys[i].x / GridManager.gridWidth), 0, GridManager.mapSizeX - 1);
				int decoyY = (int)Mathf.Clamp(Mathf.Round(decoys[i].z / GridManager.gridHeight), 0, GridManager.mapSizeY -1);
			
				openList.Add(newPathGrid[decoyX,decoyY]);
				newPathGrid[decoyX,decoyY].distance = 0;
			}
			openList.Add(newPathGrid[GridManager.hqTileX, GridManager.hqTileY]);
		}else
			openList.Add(newPathGrid[GridManager.hqTileX, GridManager.hqTileY]);
	
		while (openList.Count > 0){
			PathGrid currentNode = openList[0];
			openList.RemoveAt(0);
			closedList.Add(currentNode);
			
			openList.AddRange(GetNeighbors(true, currentNode.y, currentNode.x, closedList, openList, newPathGrid));
			
			List<PathGrid> lowestDistanceNeighbors = GetNeighbors(false, currentNode.y, currentNode.x, closedList, openList, newPathGrid);
			
			if (lowestDistanceNeighbors.Count == 0){
				newPathGrid[currentNode.x, currentNode.y].distance = 0;
				continue;
			}
			
			float smallestDistance = -2;
			for (int i = 0; i < lowestDistanceNeighbors.Count; i++){
				PathGrid neighbor = lowestDistanceNeighbors[i];
				if (smallestDistance == -2 || newPathGrid[neighbor.x, neighbor.y].distance < smallestDistance){
					smallestDistance = newPathGrid[neighbor.x, neighbor.y].distance;
				}
			}
			
			if ((currentNode.x == 0 || currentNode.y == 0 || currentNode.x == mapSizeX - 1 || currentNode.y == mapSizeY - 1)){
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 400 + this.pathModifier[currentNode.x, currentNode.y];
			}else if (currentNode.x == 1 || currentNode.y == 1 || currentNode.x == mapSizeX - 2 || currentNode.y == mapSizeY -2)
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 200 + this.pathModifier[currentNode.x, currentNode.y];
			else
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 1 + this.pathModifier[currentNode.x, currentNode.y];
		}
		
		if (thread == Thread.CurrentThread)
			this.pathGrid = newPathGrid;
	}

	
	
	/// <summary>
	/// Floods from the decoys and/or HQ with no road discount, adding deathsMap to the step cost.
	/// </summary>
	private void GenerateAvoidDeathsPath() {
		
		int mapSizeX = GridManager.mapSizeX;
		int mapSizeY = GridManager.mapSizeY;
		
		PathGrid[,] newPathGrid = new PathGrid[mapSizeX, mapSizeY];
		for (int x = 0; x < mapSizeX; x++){
			for (int y = 0; y < mapSizeY; y++){
				newPathGrid[x,y] = new PathGrid();
				newPathGrid[x,y].x = x;
				newPathGrid[x,y].y = y;
				//if tile is mountain or water set -3
				if (GridManager.terrain[x,y].terrainType == TerrainType.Mountain || GridManager.terrain[x,y].terrainType == TerrainType.Water || GridManager.terrain[x,y].terrainType == TerrainType.ShallowWater)
					newPathGrid[x,y].distance = -3;
				else
					newPathGrid[x,y].distance = -1;
			}
		}
		
		
		
		List<PathGrid> openList = new List<PathGrid>();
		List<PathGrid> closedList = new List<PathGrid>();
		
		if (decoyCount > 0 && decoyUpgrade){
			for (int i = 0; i < decoyCount; i++){
				int decoyX = (int)Mathf.Clamp(Mathf.Round(decoys[i].x / GridManager.gridWidth), 0, GridManager.mapSizeX - 1);
				int decoyY = (int)Mathf.Clamp(Mathf.Round(decoys[i].z / GridManager.gridHeight), 0, GridManager.mapSizeY -1);
			
				openList.Add(newPathGrid[decoyX,decoyY]);
				newPathGrid[decoyX,decoyY].distance = 0;
			}
		}else if (decoyCount > 0){
			for (int i = 0; i < decoyCount; i++){
				int decoyX = (int)Mathf.Clamp(Mathf.Round(decoys[i].x / GridManager.gridWidth), 0, GridManager.mapSizeX - 1);
				int decoyY = (int)Mathf.Clamp(Mathf.Round(decoys[i].z / GridManager.gridHeight), 0, GridManager.mapSizeY -1);
			
				openList.Add(newPathGrid[decoyX,decoyY]);
				newPathGrid[decoyX,decoyY].distance = 0;
			}
			openList.Add(newPathGrid[GridManager.hqTileX, GridManager.hqTileY]);
		}else
			openList.Add(newPathGrid[GridManager.hqTileX, GridManager.hqTileY]);

		while (openList.Count > 0){
			PathGrid currentNode = openList[0];
			openList.RemoveAt(0);
			closedList.Add(currentNode);
			
			openList.AddRange(GetNeighbors(true, currentNode.y, currentNode.x, closedList, openList, newPathGrid));
			
			List<PathGrid> lowestDistanceNeighbors = GetNeighbors(false, currentNode.y, currentNode.x, closedList, openList, newPathGrid);
			
			if (lowestDistanceNeighbors.Count == 0){
				newPathGrid[currentNode.x, currentNode.y].distance = 0;
				continue;
			}
			
			float smallestDistance = -2;
			for (int i = 0; i < lowestDistanceNeighbors.Count; i++){
				PathGrid neighbor = lowestDistanceNeighbors[i];
				if (smallestDistance == -2 || newPathGrid[neighbor.x, neighbor.y].distance < smallestDistance){
					smallestDistance = newPathGrid[neighbor.x, neighbor.y].distance;
				}
			}
			
			// The deaths penalty is added only in the final branch, so tiles in the two outer
			// rings ignore deathsMap and pay only their fixed 400 or 200 plus the modifier.
			if ((currentNode.x == 0 || currentNode.y == 0 || currentNode.x == mapSizeX - 1 || currentNode.y == mapSizeY - 1)){
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 400 + this.pathModifier[currentNode.x, currentNode.y];
			}else if (currentNode.x == 1 || currentNode.y == 1 || currentNode.x == mapSizeX - 2 || currentNode.y == mapSizeY -2)
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 200 + this.pathModifier[currentNode.x, currentNode.y];
			else
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 1 + this.pathModifier[currentNode.x, currentNode.y] + this.deathsMap[currentNode.x, currentNode.y];
		}
		
		if (thread == Thread.CurrentThread)
			this.pathGrid = newPathGrid;
	}
	
	/// <summary>
	/// Flood in which only mountains are impassable, so water and shallow water tiles can be
	/// crossed.
	/// </summary>
	private void GenerateWaterPath() {
		
		int mapSizeX = GridManager.mapSizeX;
		int mapSizeY = GridManager.mapSizeY;
		
		PathGrid[,] newPathGrid = new PathGrid[mapSizeX, mapSizeY];
		// This differs from the other generators only in which terrain becomes -3 here.
		for (int x = 0; x < mapSizeX; x++){
			for (int y = 0; y < mapSizeY; y++){
				newPathGrid[x,y] = new PathGrid();
				newPathGrid[x,y].x = x;
				newPathGrid[x,y].y = y;
				//if tile is mountain set -3
				if (GridManager.terrain[x,y].terrainType == TerrainType.Mountain)
					newPathGrid[x,y].distance = -3;
				else
					newPathGrid[x,y].distance = -1;
			}
		}
		
		
		
		List<PathGrid> openList = new List<PathGrid>();
		List<PathGrid> closedList = new List<PathGrid>();
		
		if (decoyCount > 0 && decoyUpgrade){
			for (int i = 0; i < decoyCount; i++){
				int decoyX = (int)Mathf.Clamp(Mathf.Round(decoys[i].x / GridManager.gridWidth), 0, GridManager.mapSizeX - 1);				
				int decoyY = (int)Mathf.Clamp(Mathf.Round(decoys[i].z / GridManager.gridHeight), 0, GridManager.mapSizeY -1);
			
				openList.Add(newPathGrid[decoyX,decoyY]);
				newPathGrid[decoyX,decoyY].distance = 0;
			}
		}else if (decoyCount > 0){
			for (int i = 0; i < decoyCount; i++){
				int decoyX = (int)Mathf.Clamp(Mathf.Round(decoys[i].x / GridManager.gridWidth), 0, GridManager.mapSizeX - 1);				
				int decoyY = (int)Mathf.Clamp(Mathf.Round(decoys[i].z / GridManager.gridHeight), 0, GridManager.mapSizeY -1);
			
				openList.Add(newPathGrid[decoyX,decoyY]);
				newPathGrid[decoyX,decoyY].distance = 0;
			}
			
			openList.Add(newPathGrid[GridManager.hqTileX, GridManager.hqTileY]);
		}else
			openList.Add(newPathGrid[GridManager.hqTileX, GridManager.hqTileY]);
		
		while (openList.Count > 0){
			PathGrid currentNode = openList[0];
			openList.RemoveAt(0);
			closedList.Add(currentNode);
			
			openList.AddRange(GetNeighbors(true, currentNode.y, currentNode.x, closedList, openList, newPathGrid));
			
			List<PathGrid> lowestDistanceNeighbors = GetNeighbors(false, currentNode.y, currentNode.x, closedList, openList, newPathGrid);
			
			if (lowestDistanceNeighbors.Count == 0){
				newPathGrid[currentNode.x, currentNode.y].distance = 0;
				continue;
			}
			
			float smallestDistance = -2;
			for (int i = 0; i < lowestDistanceNeighbors.Count; i++){
				PathGrid neighbor = lowestDistanceNeighbors[i];
				if (smallestDistance == -2 || newPathGrid[neighbor.x, neighbor.y].distance < smallestDistance){
					smallestDistance = newPathGrid[neighbor.x, neighbor.y].distance;
				}
			}
			
			// Water and shallow water cost 1 like ordinary ground, while roads still cost 0.5.
			if ((currentNode.x == 0 || currentNode.y == 0 || currentNode.x == mapSizeX - 1 || currentNode.y == mapSizeY - 1)){
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 400 + this.pathModifier[currentNode.x, currentNode.y];
			}else if (currentNode.x == 1 || currentNode.y == 1 || currentNode.x == mapSizeX - 2 || currentNode.y == mapSizeY -2)
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 200 + this.pathModifier[currentNode.x, currentNode.y];
			else if (GridManager.terrain[currentNode.x, currentNode.y].terrainType == TerrainType.Road	)
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 0.5f + this.pathModifier[currentNode.x, currentNode.y];
			else if (GridManager.terrain[currentNode.x, currentNode.y].terrainType == TerrainType.Water || GridManager.terrain[currentNode.x, currentNode.y].terrainType == TerrainType.ShallowWater)
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 1 + this.pathModifier[currentNode.x, currentNode.y];
			else
				newPathGrid[currentNode.x, currentNode.y].distance = smallestDistance + 1 + this.pathModifier[currentNode.x, currentNode.y];
		}
		
		if (thread == Thread.CurrentThread)
			this.pathGrid = newPathGrid;
	}
	
	
	
	
	/// <summary>
	/// With open true, returns passable neighbours that are neither closed nor queued, to be
	/// enqueued; with open false, returns passable neighbours that are already closed, whose values
	/// are final. Coordinates arrive as (y, x), and callers pass them in that order.
	/// </summary>
	private List<PathGrid> GetNeighbors(bool open, int y, int x, List<PathGrid> closedList, List<PathGrid> openList, PathGrid[,] newPathGrid) {
		// A cancelled or superseded worker gets no neighbours, so its queue empties and its loop
		// ends without further expansion.
		if (thread != Thread.CurrentThread)
			return new List<PathGrid>();
		PathGrid upTile = null;
		// Neighbours are four-way only; off-map and impassable (-3) tiles stay null and are
		// dropped below.
		if (y > 0 && newPathGrid[x, y-1].distance != -3)
			upTile = newPathGrid[x, y-1];

		PathGrid downTile = null;
		if (y < GridManager.mapSizeY - 1 && newPathGrid[x, y+1].distance != -3)
			downTile = newPathGrid[x, y+1];
		
		PathGrid leftTile = null;
		if (x > 0 && newPathGrid[x-1, y].distance != -3)
			leftTile = newPathGrid[x-1, y];
		
		PathGrid rightTile = null;
		if (x < GridManager.mapSizeX - 1 && newPathGrid[x+1, y].distance != -3)
			rightTile = newPathGrid[x+1, y];
		
		List<PathGrid> neighborTiles = new List<PathGrid>();
		
		// The closed test compares coordinates, while the queued test relies on openList.Contains.
		if (open){
			bool upInClosedList = false;
			bool downInClosedList = false;
			bool leftInClosedList = false;
			bool rightInClosedList = false;
			
			// One pass over the whole closed list marks each of the four neighbours that has
			// already been processed.
			for (int i = 0; i < closedList.Count; i++){
				PathGrid node = closedList[i];
				if (upTile != null && node.x == upTile.x && node.y == upTile.y)
					upInClosedList = true;
				if (downTile != null && node.x == downTile.x && node.y == downTile.y)
					downInClosedList = true;
				if (leftTile != null && node.x == leftTile.x && node.y == leftTile.y)
					leftInClosedList = true;
				if (rightTile != null && node.x == rightTile.x && node.y == rightTile.y)
					rightInClosedList = true;
			}
			
			// A null tile fails IsInMap, so missing neighbours are never added.
			if (!upInClosedList && IsInMap (upTile) && !openList.Contains(upTile))
				neighborTiles.Add(upTile);
			if (!downInClosedList && IsInMap (downTile) && !openList.Contains(downTile))
				neighborTiles.Add(downTile);
			if (!leftInClosedList && IsInMap (leftTile) && !openList.Contains(leftTile))
				neighborTiles.Add(leftTile);
			if (!rightInClosedList && IsInMap (rightTile) && !openList.Contains(rightTile))
				neighborTiles.Add(rightTile);
		}else{
			// A neighbour is added once for each matching closed entry, so a duplicate seed can
			// list it twice; that does not change the minimum taken by the caller.
			for (int i = 0; i < closedList.Count; i++){
				PathGrid node = closedList[i];
				if (upTile != null && node.x == upTile.x && node.y == upTile.y && IsInMap (upTile))
					neighborTiles.Add(upTile);
				if (downTile != null && node.x == downTile.x && node.y == downTile.y && IsInMap (downTile))
					neighborTiles.Add(downTile);
				if (leftTile != null && node.x == leftTile.x && node.y == leftTile.y && IsInMap (leftTile))
					neighborTiles.Add(leftTile);
				if (rightTile != null && node.x == rightTile.x && node.y == rightTile.y && IsInMap (rightTile))
					neighborTiles.Add(rightTile);
			}
		}
		return neighborTiles;
	}
	
	/// <summary>
	/// Rejects null; tiles that pass the bounds checks in GetNeighbors always satisfy the
	/// coordinate test, so there it mainly filters out absent neighbours.
	/// </summary>
	private bool IsInMap (PathGrid tile){
		if (tile == null)
			return false;
		return tile.x < GridManager.mapSizeX && tile.x >= 0 && tile.y < GridManager.mapSizeY && tile.y >= 0;
	}
}
