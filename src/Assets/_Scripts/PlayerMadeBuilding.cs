/*
 * A placed building builds itself and is then sold or destroyed. Start reads the saved upgrade
 * flags for its id, sets health and starts repair. LaunchDropCrate waits for a drop crate to land,
 * then fills a build bar to buildMax at a rate that BoostConstruction can raise, and finally calls
 * BuildingComplete for subclasses. Sell refunds crystals scaled by remaining health, and Kill
 * spawns wreckage. Both regenerate AI path maps, decrement TurretManager.turretTotals[id] and
 * return the object to CacheManager, so id must be valid before either runs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerMadeBuilding : Building
{
	[System.NonSerialized]
	public int id = 0;
	[System.NonSerialized]
	public bool underConstruction = false;
	[System.NonSerialized]
	public bool dropPodDone = false;
	
	DropCrate dropCrate;
	
	
	
	public GameObject dropCratePrefab;
	public ParticleSystem constructionEffect;
	public GameObject buildCompleteSmoke;
	
	public tk2dUIProgressBar buildBar;
	public float buildSpeed = 2;
	[System.NonSerialized]
	public float buildSpeedBoost = 0 ;
	float currentBuild = 0;
	public float buildMax = 10 ;
	
	public AudioClip sellSound;
	
	protected float upgrade1;
	protected float upgrade2;
	protected float upgrade3;
	protected float upgrade4;
	
	public virtual void Start ()
	{

		// Keys are built from whatever id holds when Start runs. A missing key reads as -1, and
		// subclasses test these values against 1.
		upgrade1 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade1", -1);
		upgrade2 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade2", -1);
		upgrade3 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade3", -1);
		upgrade4 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade4", -1);
		
		// Level 2 cuts the build target by 10 percent. For example, the default 10 becomes 9,
		// which at base speed 2 means 4.5 seconds instead of 5.
		if(MyPlayerPrefs.GetInt("constructionspeedupgrade") == 2)
			buildMax = buildMax * .9f;
		
		
		
		if(MyPlayerPrefs.GetInt("buildinghealthupgrade") == 2)
			maxHealth = 4;
		else
			maxHealth = 3;
		
		health = maxHealth;
		spriteStart = spriteTransform.localPosition;
		
		if(!repairEffect)
		{
			GameObject newRepairEffect = (GameObject)Instantiate((GameObject)Resources.Load("Particles/RepairSmoke", typeof(GameObject)), transform.position, Quaternion.identity);
			newRepairEffect.transform.parent = transform;
			repairEffect = (ParticleSystem)newRepairEffect.GetComponent(typeof(ParticleSystem));
		}
		
		// Stopping by name before starting keeps this behaviour down to one RepairLoop if Start is
		// invoked again.
		StopCoroutine("RepairLoop");
		StartCoroutine("RepairLoop");
	}
	
	public virtual void SetBuildingID(int id)
	{
		this.id = id;
		SetTurretData();
		// The nearest-building path map is rebuilt so AI pathing accounts for this building at its
		// new id.
		GridManager.RegenerateMap((int)AIPathType.NearestBuilding);
	}
	
	public virtual void SetTurretData ()
	{
	}
	
	public virtual void UpdateTurretStats ()
	{
	}
	
	public virtual void BoostConstruction(float boost)
	{
		buildSpeedBoost = boost;
	}
	
	public virtual void CancelConstructionBoost()
	{
		buildSpeedBoost = 0;
	}
	
	public virtual IEnumerator LaunchDropCrate()
	{
		buildBar.gameObject.SetActive(false);
		
		dropPodDone = false;
		if (!dropCrate)
		{
			GameObject newDrop = (GameObject)Instantiate(dropCratePrefab, transform.position, Quaternion.identity);
			dropCrate = (DropCrate)newDrop.GetComponent(typeof(DropCrate));
			newDrop.transform.parent = transform;
		}
		if (!dropCrate.gameObject.activeInHierarchy)
			dropCrate.gameObject.SetActive(true);
		
		if (buildingSprite)
			buildingSprite.gameObject.SetActive(false);
		
		// Polls once per frame until the crate reports it has finished its drop.
		while(!dropCrate.isDone)
			yield return null;
		
		dropPodDone = true;
		
		buildBar.gameObject.SetActive(true);
		buildBar.Value = 0;
		// Resets buildSpeed to 2 for every build, whatever value the inspector set.
		buildSpeed = 2;
		currentBuild = 0;
		while( currentBuild < buildMax )
		{
			// The effective rate is clamped between buildSpeed and double it. With speed 2, a
			// boost of 5 gives Clamp(7, 2, 4) = 4, so buildMax 10 takes 2.5 seconds instead of 5.
			// A negative boost can never drop the rate below 2.
			currentBuild += Mathf.Clamp(buildSpeed+buildSpeedBoost, buildSpeed, buildSpeed*2) * Time.deltaTime;
			buildBar.Value = currentBuild/buildMax;
			if(buildSpeedBoost > 0)
			{
				// The crate shakes sideways by up to 8 percent of the boost, capped at ±0.2. Boost
				// 1 gives ±0.08, and boost 3 (0.24) already hits the cap. Particle emission is 10
				// per unit of boost.
				float offset = Mathf.Clamp(Random.Range(-buildSpeedBoost * .08f, buildSpeedBoost * .08f), -.2f, .2f);
				dropCrate.transform.localPosition = new Vector3(offset, dropCrate.transform.localPosition.y, dropCrate.transform.localPosition.z);
				constructionEffect.enableEmission = true;
				constructionEffect.emissionRate = buildSpeedBoost * 10;
			}
			else
			{
				float offset = 0;
				dropCrate.transform.localPosition = new Vector3(offset, dropCrate.transform.localPosition.y, dropCrate.transform.localPosition.z);
				constructionEffect.enableEmission = false;
			}
			
				
			yield return null;
		}
		constructionEffect.enableEmission = false;
		
		dropCrate.gameObject.SetActive(false);
		
		buildBar.gameObject.SetActive(false);
		if (buildingSprite)
			buildingSprite.gameObject.SetActive(true);
		
		CacheManager.Instantiate(buildCompleteSmoke, transform.position, Quaternion.identity);
		
		BuildingComplete();
	}
	
	public virtual void BuildingComplete()
	{
	}
	
	public virtual void Sell()
	{
		GridManager.RegenerateMap((int)AIPathType.NearestBuilding);
		GridManager.RegenerateMap((int)AIPathType.NearestHarvester);
		Camera.main.BroadcastMessage("HideAutoFillPrompt");
		AudioManager.Play(sellSound);
		// The refund is baseCost × health fraction × 0.6, paid as one crystal per 25. A building
		// with baseCost 250 at full health yields 150, so 6 crystals, and the int cast drops any
		// remainder.
		float totalCost = TurretManager.turretData[id].baseCost * (health/maxHealth) * 0.6f;
		PickupController.SpawnCrystals((int)(totalCost/25), transform.position);
		TurretManager.turretTotals[id] --;
		CacheManager.Cache(gameObject);
	}
	
	public override void Kill()
	{
		// Destruction rebuilds four path maps, while selling rebuilds only the two nearest-target
		// maps.
		GridManager.RegenerateMap((int)AIPathType.AvoidTurrets);
		GridManager.RegenerateMap((int)AIPathType.NearestTurret);
		GridManager.RegenerateMap((int)AIPathType.NearestBuilding);
		GridManager.RegenerateMap((int)AIPathType.NearestHarvester);
		
		StopCoroutine("RepairLoop");
		
		if(destroyed)
			CacheManager.Instantiate(destroyed, transform.position, Quaternion.identity);
		TurretManager.turretTotals[id] --;
		CacheManager.Cache(gameObject);
	}
}
