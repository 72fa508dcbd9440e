/*
 * Lets the player pick a turret type, move a placement marker around the commander, check whether
 * that spot can be built on, and spend resources to build there. Start reads the stats text,
 * applies saved unlocks and upgrades, loads the prefabs, then waits a frame before reading the map
 * bounds. Each frame, Update handles shortcuts and clicks and moves the marker through
 * SetPlacementPosition, and LateUpdate runs CheckPlacement to clamp the marker, test it and set
 * its tint and range display. Static currentTurret, turretData and turretTotals hold the
 * selection, the stats and the built counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class TurretManager : MonoBehaviour
{
	public		TextAsset				turretStats;
	[NonSerialized]
	public static	List<TurretData>	turretData;
	public		TerrainType[]			validPlacementTileTypes;
	/// <summary>
	/// List copy of validPlacementTileTypes, built in Start, which CheckPlacement searches with
	/// Contains.
	/// </summary>
	private		List<TerrainType>		validTiles;
	public		GameObject				placementIcon;
	public		tk2dSprite				placementSprite;
	/// <summary>
	/// Starts false, matching the red tint set in Awake, so the first legal spot switches the tint
	/// to white.
	/// </summary>
	private		bool					legalPlacement;
	[NonSerialized]
	public static	int					currentTurret;
	public		LayerMask				uiLayer;
	public		LayerMask				buildingLayer;
	public		LayerMask				crystalLayer;
	private		GameController			gameController;
	private		Transform				commander;
	public		float					commanderBuildRange;
	/// <summary>
	/// Cleared by SetTurret and set only on a frame without a place press, so the click that picks
	/// a turret cannot also build it.
	/// </summary>
	private		bool					mouseUp;
	private		bool					unlockAll;
	[NonSerialized]
	public static	bool				unlockAllTurrets;
	/// <summary>
	/// Marker offset from the commander, kept across frames so the gamepad stick can nudge it step
	/// by step.
	/// </summary>
	private		Vector3					buildOffset;
	/// <summary>
	/// Map edges for the marker, set one frame after Start.
	/// </summary>
	private		float					leftBound;
	private		float					rightBound;
	private		float					topBound;
	private		float					bottomBound;
	private		GameObject[]			turretPrefabs;
	[NonSerialized]
	public static	int[]				turretTotals;

	public TurretManager()
	{
		buildOffset = new Vector3(4, 0, 0);
	}

	public virtual void Awake()
	{
		unlockAllTurrets = unlockAll;
		gameController = (GameController)GetComponent(typeof(GameController));
		commander = GameObject.Find("Commander").transform;
		placementSprite.color = new Color(1, 0, 0, 0.6f);
		
		//upgraded build range
		if (MyPlayerPrefs.GetInt("buildrangeupgrade") == 2) commanderBuildRange *= 2;
	}

	public virtual void OnDisable()
	{
		// The field is static and would otherwise keep a selection after this component is
		// disabled.
		currentTurret = -1;
	}

	public virtual IEnumerator Start()
	{
		LoadData();
		
		validTiles = new List<TerrainType>();
		foreach (TerrainType tileType in validPlacementTileTypes)
		{
			validTiles.Add(tileType);
		}
		
		// Passing -1 hides the marker sprite and the range indicator from the start.
		SetTurret(-1);
		
		//wait a frame for the grid to be set up
		yield return null;
		
		// Leaves one cell at the left and bottom and two at the right and top, e.g. gridWidth 2
		// and mapSizeX 20 give x from 2 to 36.
		rightBound	= GridManager.gridWidth * (GridManager.mapSizeX - 2);
		topBound	= GridManager.gridHeight * (GridManager.mapSizeY - 2);
		leftBound	= GridManager.gridWidth;
		bottomBound	= GridManager.gridHeight;
	}

	public virtual void Update()
	{
		// Ignores all input while the game is paused.
		if (Time.timeScale == 0) return;
		if (InputUtility.disableInput) return;
		
		InControl.InputDevice device = CurrentXboxUser.GetActiveDevice();
		
		//keyboard shortcuts
		if (Input.anyKeyDown && !InputUtility.gamepadMode)
		{
			// The first row whose shortcut key went down this frame wins, and rows with no
			// shortcut are skipped.
			for (int i = 0; i < turretData.Count; i++)
			{
				if (turretData[i].keyboardShortcut == string.Empty) continue;
				
				if (Input.GetKeyDown(turretData[i].keyboardShortcut))
				{
					SetTurret(i);
					break;
				}
			}
		}
		
		if (currentTurret >= 0)
		{
			SetPlacementPosition();
			
			// PlaceTurret also checks mouseUp, so the press only builds after at least one frame
			// with no press.
			if (device.Action1.WasPressed || Input.GetMouseButtonDown(0)) PlaceTurret();
			else mouseUp = true;
			
			//cancel
			if (InputUtility.gamepadMode && device.Action2.WasPressed) SetTurret(-1);
			
			// Drops the selection as soon as building is not allowed.
			if (!Sequence.allowConstruction) SetTurret(-1);
		}
		
		// Right click picks up the type of the building under the cursor, or clears the choice.
		if (Input.GetMouseButtonDown(1) && !InputUtility.gamepadMode) TurretDropperCheck();
	}

	public virtual void SetPlacementPosition()
	{
		InControl.InputDevice device = CurrentXboxUser.GetActiveDevice();
		
		if (InputUtility.gamepadMode)
		{
			// On a gamepad the right stick moves the offset at 30 units per second at full tilt.
			buildOffset.x += device.RightStickX.Value * Time.deltaTime * 30;
			buildOffset.z += device.RightStickY.Value * Time.deltaTime * 30;
		}
		else
		{
			Vector3 mouseWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			mouseWorld.y = 0;
			// With a mouse the offset is the cursor's ground point relative to the commander, so
			// it jumps straight to the cursor.
			buildOffset = mouseWorld - commander.position;
		}
		
		//keep within the commander's build range
		float overshoot = buildOffset.magnitude - commanderBuildRange;
		// Shrinks the offset back onto the range circle, e.g. range 10 and length 15 scale it by
		// 10/15 to length 10.
		if (overshoot > 0) buildOffset *= Mathf.Clamp01(commanderBuildRange / buildOffset.magnitude);
		
		placementIcon.transform.position = commander.position + buildOffset;
	}

	public virtual void LateUpdate()
	{
		if (currentTurret >= 0) CheckPlacement();
	}

	/// <summary>
	/// Parses one TurretData per line after the header, marks which types are unlocked, applies
	/// bought upgrades to the stats, then loads each prefab and clears the built counts.
	/// </summary>
	public virtual void LoadData()
	{
		turretData = new List<TurretData>();
		string[] lines = turretStats.text.Split('\n');
		
		//first line is the header
		for (int i = 1; i < lines.Length; i++)
		{
			// Trim removes the carriage return that a CRLF file leaves on each line after
			// splitting on '\n'.
			turretData.Add(new TurretData(lines[i].Trim()));
		}
		
		//unlocks
		for (int i = 0; i < turretData.Count; i++)
		{
			// A value of 1 unlocks a type; SetTurret treats 0 or a missing key as locked.
			if (turretData[i].unlockLevel == "Unlocked" || turretData[i].name == "Harvester")
			{
				MyPlayerPrefs.SetInt("turretUnlock" + i, 1);
			}
			else if (i == 19)
			{
				// Index 19 is unlocked only while the orbitalstrikeupgrade value is 2 and is
				// relocked otherwise.
				if (MyPlayerPrefs.GetInt("orbitalstrikeupgrade") == 2) MyPlayerPrefs.SetInt("turretUnlock" + i, 1);
				else MyPlayerPrefs.SetInt("turretUnlock" + i, 0);
			}
			else if (MyPlayerPrefs.GetInt("turretUnlock" + i, -1) == -1 && MyPlayerPrefs.GetInt(turretData[i].unlockLevel, -1) > -1)
			{
				// Writes 0 once, only if the type has no unlock key yet and the key named by its
				// unlockLevel exists.
				MyPlayerPrefs.SetInt("turretUnlock" + i, 0);
			}
		}
		
		//upgrades
		if (MyPlayerPrefs.GetInt("turret0Upgrade1") == 1) turretData[0].splashRadius = 3;
		// Upgrade keys are indexed by row, so every multiplier below changes the stats of whatever
		// turret sits at that position.
		if (MyPlayerPrefs.GetInt("turret0Upgrade2") == 1) turretData[0].armourPiercing *= 2;
		
		if (MyPlayerPrefs.GetInt("turret1Upgrade1") == 1)
		{
			turretData[1].bulletSpeed *= 1.2f;
			turretData[1].damage *= 1.1f;
		}
		if (MyPlayerPrefs.GetInt("turret1Upgrade2") == 1) turretData[1].range *= 1.2f;
		if (MyPlayerPrefs.GetInt("turret1Upgrade3") == 1) turretData[1].clipSize += 1;
		if (MyPlayerPrefs.GetInt("turret1Upgrade4") == 1)
		{
			turretData[1].fireDelay = 0.03f;
			turretData[1].clipSize += 1;
		}
		
		if (MyPlayerPrefs.GetInt("turret2Upgrade1") == 1) turretData[2].damage *= 1.2f;
		if (MyPlayerPrefs.GetInt("turret2Upgrade3") == 1)
		{
			turretData[2].armourPiercing *= 1.5f;
			turretData[2].targetsPunchThrough += 1;
		}
		if (MyPlayerPrefs.GetInt("turret2Upgrade4") == 1) turretData[2].range *= 1.2f;
		
		if (MyPlayerPrefs.GetInt("turret3Upgrade2") == 1) turretData[3].reloadTime *= 0.9f;
		if (MyPlayerPrefs.GetInt("turret3Upgrade3") == 1) turretData[3].clipSize = 25;
		if (MyPlayerPrefs.GetInt("turret3Upgrade4") == 1) turretData[3].splashRadius = 4;
		else turretData[3].splashRadius = 0;
		
		if (MyPlayerPrefs.GetInt("turret4Upgrade1") == 1) turretData[4].fireDPS += 1;
		if (MyPlayerPrefs.GetInt("turret4Upgrade2") == 1) turretData[4].reloadTime *= 0.9f;
		if (MyPlayerPrefs.GetInt("turret4Upgrade3") == 1) turretData[4].targetsPunchThrough += 1;
		if (MyPlayerPrefs.GetInt("turret4Upgrade4") == 1) turretData[4].clipSize = (int)(turretData[4].clipSize * 1.5f);
		
		if (MyPlayerPrefs.GetInt("turret5Upgrade1") == 1) turretData[5].reloadTime *= 0.9f;
		if (MyPlayerPrefs.GetInt("turret5Upgrade2") == 1) turretData[5].targetsPunchThrough = 3;
		if (MyPlayerPrefs.GetInt("turret5Upgrade3") == 1) turretData[5].fireDPS += 1;
		if (MyPlayerPrefs.GetInt("turret5Upgrade4") == 1) turretData[5].clipSize += 2;
		
		if (MyPlayerPrefs.GetInt("turret6Upgrade1") == 1) turretData[6].reloadTime *= 0.9f;
		if (MyPlayerPrefs.GetInt("turret6Upgrade2") == 1) turretData[6].range *= 1.2f;
		if (MyPlayerPrefs.GetInt("turret6Upgrade3") == 1) turretData[6].damage *= 1.2f;
		if (MyPlayerPrefs.GetInt("turret6Upgrade4") == 1) turretData[6].fireDPS += 1;
		
		if (MyPlayerPrefs.GetInt("turret7Upgrade1") == 1) turretData[7].reloadTime *= 0.9f;
		if (MyPlayerPrefs.GetInt("turret7Upgrade2") == 1) turretData[7].damage *= 1.1f;
		if (MyPlayerPrefs.GetInt("turret7Upgrade4") == 1) turretData[7].splashRadius = 2.5f;
		
		if (MyPlayerPrefs.GetInt("turret8Upgrade1") == 1) turretData[8].range *= 1.2f;
		if (MyPlayerPrefs.GetInt("turret8Upgrade2") == 1) turretData[8].armourReduction *= 1.1f;
		if (MyPlayerPrefs.GetInt("turret8Upgrade3") == 1)
		{
			turretData[8].fireDelay *= 0.7f;
			turretData[8].clipSize += 2;
		}
		if (MyPlayerPrefs.GetInt("turret8Upgrade4") == 1) turretData[8].armourReduction *= 1.1f;
		
		if (MyPlayerPrefs.GetInt("turret9Upgrade1") == 1) turretData[9].range *= 1.2f;
		if (MyPlayerPrefs.GetInt("turret9Upgrade2") == 1) turretData[9].reloadTime *= 0.9f;
		if (MyPlayerPrefs.GetInt("turret9Upgrade3") == 1) turretData[9].armourReduction *= 1.5f;
		if (MyPlayerPrefs.GetInt("turret9Upgrade4") == 1)
		{
			turretData[9].slowAmount = 0.5f;
			turretData[9].slowDuration = 10;
		}
		
		if (MyPlayerPrefs.GetInt("turret10Upgrade1") == 1) turretData[10].range *= 1.2f;
		if (MyPlayerPrefs.GetInt("turret10Upgrade2") == 1) turretData[10].splashRadius *= 1.5f;
		if (MyPlayerPrefs.GetInt("turret10Upgrade4") == 1)
		{
			turretData[10].slowAmount = 0.5f;
			turretData[10].slowDuration = 10;
		}
		
		if (MyPlayerPrefs.GetInt("turret11Upgrade1") == 1) turretData[11].range *= 1.2f;
		if (MyPlayerPrefs.GetInt("turret11Upgrade2") == 1) turretData[11].armourReduction *= 1.5f;
		
		if (MyPlayerPrefs.GetInt("turret12Upgrade1") == 1) turretData[12].range *= 1.1f;
		
		if (MyPlayerPrefs.GetInt("turret13Upgrade1") == 1) turretData[13].damage *= 1.2f;
		if (MyPlayerPrefs.GetInt("turret13Upgrade2") == 1) turretData[13].reloadTime *= 0.9f;
		if (MyPlayerPrefs.GetInt("turret13Upgrade4") == 1) turretData[13].splashRadius *= 1.5f;
		
		if (MyPlayerPrefs.GetInt("turret15Upgrade1") == 1) turretData[15].range *= 1.5f;
		if (MyPlayerPrefs.GetInt("turret15Upgrade2") == 1)
		{
			// A cost upgrade lowers baseCost and copies it to cost; SetTurret and PlaceTurret
			// later recompute cost from baseCost.
			turretData[15].baseCost -= 100;
			turretData[15].cost = turretData[15].baseCost;
		}
		
		if (MyPlayerPrefs.GetInt("turret16Upgrade2") == 1)
		{
			turretData[16].baseCost -= 25;
			turretData[16].cost = turretData[16].baseCost;
		}
		
		if (MyPlayerPrefs.GetInt("turret17Upgrade1") == 1)
		{
			turretData[17].baseCost -= 8;
			turretData[17].cost = turretData[17].baseCost;
		}
		if (MyPlayerPrefs.GetInt("turret17Upgrade3") == 1) turretData[17].health += 1;
		
		if (MyPlayerPrefs.GetInt("turret18Upgrade1") == 1) turretData[18].damage *= 1.2f;
		if (MyPlayerPrefs.GetInt("turret18Upgrade2") == 1) turretData[18].splashRadius *= 1.5f;
		
		if (MyPlayerPrefs.GetInt("turret20Upgrade1") == 1)
		{
			turretData[20].baseCost -= 100;
			turretData[20].cost = turretData[20].baseCost;
		}
		
		//prefabs
		turretPrefabs = new GameObject[turretData.Count];
		for (int i = 0; i < turretPrefabs.Length; i++)
		{
			// Each prefab path comes from the row's prefab column and is looked up under
			// Resources.
			turretPrefabs[i] = (GameObject)Resources.Load(turretData[i].prefab, typeof(GameObject));
		}
		Resources.UnloadUnusedAssets();
		
		turretTotals = new int[turretData.Count];
	}

	public virtual void SetTurret(int index)
	{
		mouseUp = false;
		
		//locked?
		if (!(Application.isEditor && unlockAll) && MyPlayerPrefs.GetInt("turretUnlock" + index, -1) < 1) index = -1;
		
		currentTurret = index;
		
		if (currentTurret >= 0)
		{
			// Sizes the marker's box collider to the turret's footprint so the sweep in
			// CheckPlacement tests that footprint.
			BoxCollider box = (BoxCollider)placementIcon.GetComponent(typeof(BoxCollider));
			box.size = turretData[currentTurret].@base;
			box.center = turretData[currentTurret].center;
			placementSprite.SetSprite(turretData[currentTurret].sprite);
			
			if (turretTotals[currentTurret] < 0) turretTotals[currentTurret] = 0;
			// Cost grows 5% of baseCost per turret of that type built, e.g. baseCost 100 gives
			// 100*(20+0)/100*5 = 100, and after one build 100*21/100*5 = 105.
			turretData[currentTurret].cost = turretData[currentTurret].baseCost * (20 + turretTotals[currentTurret]) / 100 * 5;
		}
		else
		{
			placementSprite.GetComponent<Renderer>().enabled = false;
			gameController.HideRangeIndicator();
		}
	}

	/// <summary>
	/// Runs in LateUpdate after Update has moved the marker: it clamps the marker to the map,
	/// checks the tile and any overlap, updates the tint on a change, then shows or hides the range
	/// indicator.
	/// </summary>
	public virtual void CheckPlacement()
	{
		RaycastHit hit;
		// The ray's origin is taken here, before the clamping below, and the grid cell lookup
		// later uses that origin.
		Ray ray = new Ray(placementIcon.transform.position, new Vector3(0, -1, 0));
		
		placementIcon.transform.position = commander.position + buildOffset;
		
		//keep inside the map
		Vector3 position = placementIcon.transform.position;
		position.x = Mathf.Clamp(position.x, leftBound, rightBound);
		placementIcon.transform.position = position;
		
		position = placementIcon.transform.position;
		position.z = Mathf.Clamp(position.z, bottomBound, topBound);
		placementIcon.transform.position = position;
		
		// Writes the clamped position back into the offset so the next frame starts inside the
		// map.
		buildOffset = placementIcon.transform.position - commander.position;
		
		placementSprite.GetComponent<Renderer>().enabled = true;
		
		bool wasLegal = legalPlacement;
		
		position = placementIcon.transform.position;
		// Raises the marker to y 10 so the downward sweep of 20 reaches below ground level.
		position.y = 10;
		placementIcon.transform.position = position;
		
		float gridX = Mathf.Round(ray.origin.x / GridManager.gridWidth);
		float gridY = Mathf.Round(ray.origin.z / GridManager.gridHeight);
		// Keeps the cell index two cells inside each edge so the terrain lookup stays within the
		// grid.
		gridX = Mathf.Clamp(gridX, 2, GridManager.mapSizeX - 3);
		gridY = Mathf.Clamp(gridY, 2, GridManager.mapSizeY - 3);
		
		if (validTiles.Contains(GridManager.terrain[(int)gridX, (int)gridY].terrainType))
		{
			//blocked by another building?
			legalPlacement = !placementIcon.GetComponent<Rigidbody>().SweepTest(Vector3.down, out hit, 20);
		}
		else
		{
			legalPlacement = false;
		}
		
		//harvesters need crystals nearby
		if (legalPlacement && string.Compare(turretData[currentTurret].name, "Harvester") == 0 && !IsNearCrystals()) legalPlacement = false;
		
		if (legalPlacement != wasLegal)
		{
			if (legalPlacement) placementSprite.color = new Color(1, 1, 1, 0.6f);
			else placementSprite.color = new Color(1, 0, 0, 0.6f);
		}
		
		position = placementIcon.transform.position;
		// After the tests the marker is lifted to y 1000 and stays there until CheckPlacement
		// lowers it again next frame.
		position.y = 1000;
		placementIcon.transform.position = position;
		
		// Index 19 skips the tile, overlap and crystal results and can always be placed.
		if (currentTurret == 19) legalPlacement = true;
		
		if (legalPlacement)
		{
			// Rows with rangeStyle "circle" pass false to SetRangeIndicator and all other styles
			// pass true.
			if (string.Compare(turretData[currentTurret].rangeStyle, "circle") == 0) gameController.SetRangeIndicator(turretData[currentTurret].range, placementIcon.transform.position, false);
			else gameController.SetRangeIndicator(turretData[currentTurret].range, placementIcon.transform.position, true);
		}
		else
		{
			gameController.HideRangeIndicator();
		}
	}

	public virtual bool IsNearCrystals()
	{
		Vector3 position = placementIcon.transform.position;
		position.y = 0;
		// True if any crystal-layer collider lies within Harvester.range of the marker at ground
		// level.
		return Physics.CheckSphere(position, Harvester.range, crystalLayer);
	}

	public virtual void PlaceTurret()
	{
		// Refuses to build with no selection, before the press has been released since selecting,
		// on an illegal spot, or without enough resources.
		if (!mouseUp) return;
		if (currentTurret < 0) return;
		
		if (legalPlacement)
		{
			if (gameController.resources >= turretData[currentTurret].cost)
			{
				Vector3 position = placementIcon.transform.position;
				position.y = 0;
				
				GameObject turret = CacheManager.Instantiate(turretPrefabs[currentTurret], position, Quaternion.identity);
				// Passes the type index to any SetBuildingID receiver on the new turret, and it is
				// fine if none exists.
				turret.SendMessage("SetBuildingID", currentTurret, SendMessageOptions.DontRequireReceiver);
				
				GameController.AddResources(-turretData[currentTurret].cost);
				GameController.ShowSpendingNumbers(-turretData[currentTurret].cost, Color.magenta, position);
				
				//each new turret of a type costs more
				turretTotals[currentTurret] += 1;
				// Same formula as SetTurret, so the next turret of this type already shows the
				// higher price.
				turretData[currentTurret].cost = turretData[currentTurret].baseCost * (20 + turretTotals[currentTurret]) / 100 * 5;
			}
			else
			{
				gameController.NotEnoughMoney();
			}
		}
	}

	public virtual void TurretDropperCheck()
	{
		RaycastHit hit;
		Ray ray;
		
		// On a gamepad the ray goes straight down from the marker, otherwise it follows the mouse
		// into the scene.
		if (InputUtility.gamepadMode) ray = new Ray(placementIcon.transform.position, new Vector3(0, -1, 0));
		else ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		// Hits only the building layer, up to 2100 units away.
		if (Physics.Raycast(ray, out hit, 2100, buildingLayer))
		{
			PlayerMadeBuilding building = (PlayerMadeBuilding)hit.collider.GetComponent(typeof(PlayerMadeBuilding));
			
			// Buildings with a negative id, or hits without a PlayerMadeBuilding, clear the
			// selection instead.
			if (building && building.id >= 0)
			{
				SetTurret(building.id);
				SetPlacementPosition();
			}
			else
			{
				SetTurret(-1);
			}
		}
		else
		{
			SetTurret(-1);
		}
	}

	public virtual void Main()
	{
	}
}
