using System.Collections;
using System.Collections.Generic;
using InControl;
using UnityEngine;

/// <summary>
/// Beacon building
/// </summary>
[System.Serializable]
public class Beacon : SellableBuilding
{	
	public AudioClip fireSound;

	/// <summary>
	/// These fields are filled from TurretManager.turretData at runtime and are not serialized.
	/// </summary>
	[System.NonSerialized]
	public float range;
	[System.NonSerialized]
	public float sqrRange;
	[System.NonSerialized]
	public float damage = 1;
	[System.NonSerialized]
	public TurretData.DamageType damageType;
	[System.NonSerialized]
	public float reloadTime;

	protected Transform myTransform;

	public GameObject[] bolts;

	/// <summary>
	/// Start me
	/// </summary>
	public override void Start()
	{
		//Store upgrades
		upgrade1 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade1", -1);
		upgrade2 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade2", -1);
		upgrade3 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade3", -1);
		upgrade4 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade4", -1);
		
		//Construction speed update
		if (MyPlayerPrefs.GetInt("constructionspeedupgrade") == 2)
		{
			buildMax *= 0.9f;
		}
		
		//Health updates
		if (MyPlayerPrefs.GetInt("buildinghealthupgrade") == 2)
		{
			maxHealth = 4;
		}
		else
		{
			maxHealth = 3;
		}

		health = maxHealth;

		//Store the start position
		spriteStart = spriteTransform.localPosition;

		myTransform = transform;
		
		//Repair effect
		if (!repairEffect)
		{
			GameObject fx = (GameObject)Instantiate(Resources.Load("Particles/RepairSmoke", typeof(GameObject)), transform.position, Quaternion.identity);
			fx.transform.parent = transform;
			repairEffect = (ParticleSystem)fx.GetComponent(typeof(ParticleSystem));
		}
		
		// While underConstruction is set, all three sell menu methods refuse to act.
		underConstruction = true;
		
		CancelConstructionBoost();
	}
	
	/// <summary>
	/// Sets my local turret data
	/// </summary>
	public override void SetTurretData()
	{
		UpdateStatsNow();
		
		underConstruction = true;
		StartCoroutine(LaunchDropCrate());
		
		gameObject.tag = "Player";
	}
	
	/// <summary>
	/// Update my stats instantly
	/// </summary>
	public virtual void UpdateStatsNow()
	{
		damage = TurretManager.turretData[id].damage;
		reloadTime = TurretManager.turretData[id].reloadTime;
		range = TurretManager.turretData[id].range;
		health = TurretManager.turretData[id].health;
		damageType = TurretManager.turretData[id].damageType;
		
		// Squared range lets distance checks use sqrMagnitude; for example, range 5 gives 25.
		sqrRange = range * range;
		
		// This overrides the turretData health read above, so the beacon starts at maxHealth (3 or
		// 4).
		health = maxHealth;		
	}

	/// <summary>
	/// Called when my construction has finished
	/// </summary>
	public override void BuildingComplete()
	{
		underConstruction = false;
		// Stopping before starting keeps only one RepairLoop running if BuildingComplete is called
		// again.
		StopCoroutine("RepairLoop");
		StartCoroutine("RepairLoop");
		
		// The beacon attacks only if upgrade 3 or upgrade 4 was bought.
		if (upgrade3 == 1 || upgrade4 == 1) StartCoroutine("UpdateLoop");

		// The tag changes from Player, set while building, to Decoy before the path maps are
		// rebuilt.
		gameObject.tag = "Decoy";
			
		//Regen the map
		GridManager.RegenerateMap((int)AIPathType.QuickestPath);
		// All nine AIPathType maps are rebuilt here and in Sell and Kill; a new path type must be
		// added in all three places.
		GridManager.RegenerateMap((int)AIPathType.ShortestPath);
		GridManager.RegenerateMap((int)AIPathType.NearestTurret);
		GridManager.RegenerateMap((int)AIPathType.NearestBuilding);
		
		GridManager.RegenerateMap((int)AIPathType.NearestHarvester);
		GridManager.RegenerateMap((int)AIPathType.AvoidTurrets);
		GridManager.RegenerateMap((int)AIPathType.AvoidDeaths);
		GridManager.RegenerateMap((int)AIPathType.WaterPath);
		
		GridManager.RegenerateMap((int)AIPathType.NearestCrystal);
	}
	
	/// <summary>
	/// Update loop
	/// </summary>
	public override IEnumerator UpdateLoop()
	{
        List<GameObject> monstersHit = new List<GameObject>();
        while (true)
        {	
        	// The wait comes first, so the first strike lands one reloadTime after the loop
        	// starts.
        	yield return new WaitForSeconds(reloadTime);
        	
        	int i;
    		GameObject monster;
	        List<GameObject> liveMonsters;

    		//Clear hit list
    		monstersHit.Clear();

	        //Default stuff if no upgrades
	        float dist;
	        // The +100 lets targets slightly beyond range be picked. For example, range 5 accepts
	        // squared distances up to 125, about 11.2 units.
	        float shortestDist = sqrRange + 100;
	        int nearestIndex = -1;
	        float size;
	        SphereCollider col;
	        liveMonsters = MonsterController.liveMonsters;
			for (i = 0; i < liveMonsters.Count; ++i)
			{
				monster = liveMonsters[i];
				dist = (myTransform.position - monster.transform.position).sqrMagnitude;
					
				size = 0;
				col = (SphereCollider)monster.GetComponent(typeof(SphereCollider));
				if (col)
				{
					size = col.radius;
					size *= size;
				}
				
				if (dist < shortestDist)
				{
					shortestDist = dist;
					nearestIndex = i;
				}
			}
					
			//Get him!
			if (nearestIndex > -1)
			{
				AudioManager.Play(fireSound, myTransform.position);
				
				monster = liveMonsters[nearestIndex];
				monstersHit.Add(monster);
				((Monster)monster.GetComponent(typeof(Monster))).Damage(damage, true);
				
    			bolts[0].SetActive(true);
    			bolts[0].transform.localPosition = Vector3.zero;
	         	bolts[0].transform.LookAt(monster.transform.position);
	        	float distHit = Vector3.Distance(bolts[0].transform.position, monster.transform.position);
	         	Vector3 boltScale = bolts[0].transform.localScale;
	         	boltScale.z = distHit;
	         	bolts[0].transform.localScale = boltScale;

	        	// Upgrade 4 chains to further monsters, one per remaining bolt, so four bolts
	        	// allow up to three extra hits.
	        	if (upgrade4 == 1)
	        	{
	        		int chainIndex = 1;
	        		// Every chain hop measures distance from, and draws its bolt out of, the first
	        		// target's position.
	        		Vector3 previousHit = monster.transform.position;
	        		
	        		while (chainIndex < bolts.Length)
	        		{
						//Default stuff if no upgrades
				        shortestDist = sqrRange + 100;
				        nearestIndex = -1;
				        for (i = 0; i < liveMonsters.Count; ++i)
						{
							//Check for active
							if (!liveMonsters[i].activeInHierarchy) continue;

							//Check for already hit monsters
							if (monstersHit.Contains(liveMonsters[i])) continue;
							
							monster = liveMonsters[i];
							dist = (previousHit - monster.transform.position).sqrMagnitude;
							
							size = 0;
							col = (SphereCollider)monster.GetComponent(typeof(SphereCollider));
							if (col)
							{
								size = col.radius;
								size *= size;
							}
				
							if (dist < shortestDist)
							{
								shortestDist = dist;
								nearestIndex = i;
							}
						}
						
						//Chain!
						if (nearestIndex > -1)
						{
							monster = liveMonsters[nearestIndex];
							monstersHit.Add(monster);
							((Monster)monster.GetComponent(typeof(Monster))).Damage(damage, true);
							
			    			bolts[chainIndex].SetActive(true);
			    			bolts[chainIndex].transform.position = previousHit;
				         	bolts[chainIndex].transform.LookAt(monster.transform.position);
				        	distHit = Vector3.Distance(previousHit, monster.transform.position);
				         	boltScale = bolts[chainIndex].transform.localScale;
				         	boltScale.z = distHit;
				         	bolts[chainIndex].transform.localScale = boltScale;

				         	chainIndex += 1;
						}
						else
						{
							// Chaining stops as soon as no unhit active monster is in reach.
							break;
						}
					}
	        	}
	        	
    			// Bolts show for 0.1 seconds, so a strike with a target repeats every reloadTime
    			// plus 0.1 seconds.
    			yield return new WaitForSeconds(0.1f);
    		
    			for (i = 0; i < bolts.Length; ++i) bolts[i].SetActive(false);
			}
        }
	}

	/// <summary>
	/// Update me
	/// </summary>
	public override void Update()
	{
		InputDevice xboxDevice = CurrentXboxUser.GetActiveDevice();
		
		//Construction started OR press back button hide sell menu
		if (Sequence.allowConstruction == false || xboxDevice.Action2.WasPressed)
		{
			// This runs before the pause checks, so the menu closes even while paused.
			HideSellMenu();
		}

		//Don't do stuff if paused
		if (Time.timeScale == 0) return;
		if (InputUtility.disableInput) return;

		//Don't hide if we just opned it
		if (sellMenu.activeInHierarchy && Time.frameCount != showMenuTime)
		{
			//Sell it if the button was pushed
			if (InputUtility.gamepadMode && xboxDevice.Action4.WasPressed)
			{
				Sell();
			}
			
			// A left click off the UI closes the menu, except on the frame it was opened
			// (showMenuTime), so the opening click does not also close it.
			if (!GameController.isOverUI && Input.GetMouseButtonDown(0))
			{
				sellMenu.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Toggle the sell menu
	/// </summary>
	/// <returns>True if the menu is available, false if the tile has a turret, is powered up, or the sell menu isn't available</returns>
	public override bool ToggleSellMenu()
	{
		if (sellMenu && !underConstruction)
		{
			//construction not in progress
			if (Sequence.allowConstruction)
			{
				sellMenu.SetActive(!sellMenu.activeInHierarchy);
				// Records the frame so that Update ignores clicks on this same frame.
				showMenuTime = Time.frameCount;
			}
			else
			{
				sellMenu.SetActive(false);
			}
			
			// Returns true whenever the built beacon has a menu, even if it only forced the menu
			// closed.
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Shows the sell menu
	/// </summary>
	/// <returns>True if the menu is available, false if the tile has a turret, is powered up, or the sell menu isn't available</returns>
	public override bool ShowSellMenu()
	{
		if (sellMenu && !underConstruction && !sellMenu.activeInHierarchy && Sequence.allowConstruction)
		{
			sellMenu.SetActive(true);
			showMenuTime = Time.frameCount;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Hides the sell menu
	/// </summary>
	/// <returns>True if the menu was hidden, false if it wasn't shown or isn't available</returns>
	public override bool HideSellMenu()
	{
		if (sellMenu && !underConstruction && sellMenu.activeInHierarchy)
		{
			sellMenu.SetActive(false);
			showMenuTime = Time.frameCount;
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Sell me back to the pool and cache
	/// </summary>
	public override void Sell()
	{
		//Regen the map
		GridManager.RegenerateMap((int)AIPathType.QuickestPath);
		GridManager.RegenerateMap((int)AIPathType.ShortestPath);
		GridManager.RegenerateMap((int)AIPathType.NearestTurret);
		GridManager.RegenerateMap((int)AIPathType.NearestBuilding);
		
		GridManager.RegenerateMap((int)AIPathType.NearestHarvester);
		GridManager.RegenerateMap((int)AIPathType.AvoidTurrets);
		GridManager.RegenerateMap((int)AIPathType.AvoidDeaths);
		GridManager.RegenerateMap((int)AIPathType.WaterPath);
		
		GridManager.RegenerateMap((int)AIPathType.NearestCrystal);

		Camera.main.BroadcastMessage("HideAutoFillPrompt");

		AudioManager.Play(sellSound);
		
		//Sale value
		float value;
		// An object named Harvester refunds its full cost scaled by health fraction; everything
		// else refunds 75% of that.
		if (gameObject.name == "Harvester")
		{
			value = TurretManager.turretData[id].cost * (health / maxHealth);
		}
		else
		{
			// For example, cost 100 at health 2 of 4 gives 37.5, which spawns one crystal (37.5 /
			// 25 truncated).
			value = TurretManager.turretData[id].cost * (health / maxHealth) * 0.75f;
		}
		
		//Picked up crystals
		PickupController.SpawnCrystals((int)(value / 25f), transform.position);
		
		//Update total
		TurretManager.turretTotals[id] -= 1;
		
		CacheManager.Cache(gameObject);
	}

	/// <summary>
	/// Kill me silently
	/// </summary>
	public override void Kill()
	{
		//Regen the map
		GridManager.RegenerateMap((int)AIPathType.QuickestPath);
		GridManager.RegenerateMap((int)AIPathType.ShortestPath);
		GridManager.RegenerateMap((int)AIPathType.NearestTurret);
		GridManager.RegenerateMap((int)AIPathType.NearestBuilding);
		
		GridManager.RegenerateMap((int)AIPathType.NearestHarvester);
		GridManager.RegenerateMap((int)AIPathType.AvoidTurrets);
		GridManager.RegenerateMap((int)AIPathType.AvoidDeaths);
		GridManager.RegenerateMap((int)AIPathType.WaterPath);
		
		GridManager.RegenerateMap((int)AIPathType.NearestCrystal);
		
		StopCoroutine("RepairLoop");

		if (destroyed)
		{
			CacheManager.Instantiate(destroyed, transform.position, Quaternion.identity);
		}

		// turretTotals is decremented in both Sell and Kill, so only one of them may run per
		// beacon or the count drifts.
		TurretManager.turretTotals[id] -= 1;

		CacheManager.Cache(gameObject);
	}
}
