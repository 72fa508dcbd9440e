/*
 * Runs a placed building that scans live monsters, fires projectiles at the nearest one in range
 * and reloads on a timer. Init prepares health, the repair effect, the people indicators and the
 * slotting menu, and SetTurretData then derives the combat stats from TurretManager's table plus
 * the slotting bonuses. BuildingComplete starts the reload, firing and range-button coroutines,
 * and UpdateLoop repeats FindTargets, then Attack, then Fire. The targets and targetDistances
 * lists, sqrRange and barrelAmmo are shared between these coroutines. Kill and Sell regenerate the
 * pathing maps, decrement the type's total and hand the object back to CacheManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Turret : PlayerMadeBuilding 
{
	// Prefab
	public GameObject slottingPrefab;
	public AudioClip fireSound;
	public GameObject bullet;
	
	public Transform[] muzzlePoints;
	[System.NonSerialized]
	public int barrelAmmo;
	/// <summary>
	/// Seconds gathered toward a reload, counted only while barrelAmmo is zero.
	/// </summary>
	protected float barrelReloadTime;
	
	[System.NonSerialized]
	public float range;
	[System.NonSerialized]
	public float damage = 1;
	[System.NonSerialized]
	public TurretData.DamageType damageType;
	[System.NonSerialized]
	public float fireDPS;
	[System.NonSerialized]
	public float fireDuration;
	[System.NonSerialized]
	public float splashRadius;
	
	[System.NonSerialized]
	public float slowAmount;
	[System.NonSerialized]
	public float slowDuration;
	[System.NonSerialized]
	public float armourPiercing;
	[System.NonSerialized]
	public float armourReduction;
	[System.NonSerialized]
	public int targetsPunchThrough;
	[System.NonSerialized]
	public float fireDelay;
	[System.NonSerialized]
	public float bulletSpeed;
	[System.NonSerialized]
	public int clipSize;
	[System.NonSerialized]
	public float reloadTime;
	[System.NonSerialized]
	public bool requiresLineOfSight;
	[System.NonSerialized]
	public bool homing;
	[System.NonSerialized]
	public float regen;
	[System.NonSerialized]
	public static int maxBonus = 4;
	
	public float bulletSpread;
	
	public LayerMask terrainLayer = 2;
	public LayerMask buildingLayer = 0x100;
	
	protected Transform myTransform;
	/// <summary>
	/// Parallel to targetDistances: the entry at each index holds the squared distance of the
	/// monster at the same index here.
	/// </summary>
	protected List<GameObject> targets;
	protected List<float> targetDistances;
	/// <summary>
	/// Squared range, compared with squared distances in FindTargets. It must be recomputed
	/// whenever range changes.
	/// </summary>
	protected float sqrRange;
	
	protected bool updateStats;
	
	protected int[] activeBonuses;
	protected SlottingMenu slottingMenu;
	public GameObject rangeIndicator;
	
	protected Transform peopleIndicatorRoot;
	/// <summary>
	/// The people root's resting local z, saved so that UpdateHealthBar can switch it between this
	/// value and half a unit below.
	/// </summary>
	protected float peopleIndicatorRootOffset;
	[System.NonSerialized]
	public int numberOfPeopleInside;
	public Renderer peopleIndicator1;
	public Renderer peopleIndicator2;
	public Renderer peopleIndicator3;
	public Renderer peopleIndicator4;
	
	override public void Init()
	{
		// Setting health
		if (MyPlayerPrefs.GetInt("buildinghealthupgrade") == 2)
			maxHealth = TurretManager.turretData[id].health + 1;
		else
			maxHealth = TurretManager.turretData[id].health;
		health = maxHealth;
		if (healthBar) 
		{
			// Increase scale one point for every 3 max health
			Vector3 scale;
			scale = healthBar.transform.localScale;
			// The bar's width tracks max health, so a max health of 6 gives a width of 2.
			scale.x = maxHealth/3;
			healthBar.transform.localScale = scale;
		}
		spriteStart = spriteTransform.localPosition;
		
		// Load repair effect
		if (!repairEffect) 
		{
			GameObject repairObj = (GameObject)Object.Instantiate(Resources.Load("Particles/RepairSmoke", typeof(GameObject)), transform.position, Quaternion.identity);
			repairObj.transform.parent = this.transform;
			repairEffect = (ParticleSystem)repairObj.GetComponent(typeof(ParticleSystem));
		}
		// RepairLoop is started here, so it runs while the turret is still under construction.
		StartCoroutine("RepairLoop");
		
		// Find people indicator root
		if (peopleIndicator1)
			peopleIndicatorRoot = peopleIndicator1.transform.parent;
		if (peopleIndicatorRoot) 
		{
			// Store the offset before lowering the root by 0.5, because the health bar starts
			// hidden and the hidden layout uses the lowered z.
			peopleIndicatorRootOffset = peopleIndicatorRoot.localPosition.z;
			Vector3 position;
			position = peopleIndicatorRoot.localPosition;
			position.z = peopleIndicatorRoot.localPosition.z-0.5f;
			peopleIndicatorRoot.localPosition = position;
		}
		SetPeopleIndicators(0);
		
		// Find slotting menu
		slottingMenu = (SlottingMenu)GetComponentInChildren(typeof(SlottingMenu));
		if (!slottingMenu) 
		{
			GameObject slottingObj = (GameObject)Instantiate(slottingPrefab, transform.position, Quaternion.identity);
			slottingObj.transform.parent = this.transform;
			slottingMenu = (SlottingMenu)slottingObj.GetComponent(typeof(SlottingMenu));
		}
		
		// FindTargets clears these lists, so they must exist before UpdateLoop starts.
		targets = new List<GameObject>();
		targetDistances = new List<float>(); 
		
		// Uses whatever range holds at this point. UpdateStatsNow recomputes sqrRange once the
		// real stats are known.
		sqrRange = range*range;
		myTransform = transform;
		
		// Firing and reloading only begin when BuildingComplete clears this flag and starts the
		// loops.
		underConstruction = true;
		CancelConstructionBoost();
		
		HideRangeIndicator();
	}
	/// <summary>
	/// Shows the first i indicator renderers. Counts outside 0 to 4 are still stored, but the
	/// renderers keep their previous state. Only the first renderer is null-checked.
	/// </summary>
	public virtual void SetPeopleIndicators(int i)
	{
		numberOfPeopleInside = i;
		if (!peopleIndicator1) return;
		switch (i) 
		{
		case 0:
			peopleIndicator1.enabled = false;
			peopleIndicator2.enabled = false;
			peopleIndicator3.enabled = false;
			peopleIndicator4.enabled = false;
			break;
		case 1:
			peopleIndicator1.enabled = true;
			peopleIndicator2.enabled = false;
			peopleIndicator3.enabled = false;
			peopleIndicator4.enabled = false;
			break;
		case 2:
			peopleIndicator1.enabled = true;
			peopleIndicator2.enabled = true;
			peopleIndicator3.enabled = false;
			peopleIndicator4.enabled = false;
			break;
		case 3:
			peopleIndicator1.enabled = true;
			peopleIndicator2.enabled = true;
			peopleIndicator3.enabled = true;
			peopleIndicator4.enabled = false;
			break;
		case 4:
			peopleIndicator1.enabled = true;
			peopleIndicator2.enabled = true;
			peopleIndicator3.enabled = true;
			peopleIndicator4.enabled = true;
			break;
		default:
			break;
		}
	}
	public override void SetTurretData()
	{
		UpdateStatsNow();
		StartCoroutine( LaunchDropCrate() );
	}
	override public void BuildingComplete()
	{
		underConstruction = false;
		StartCoroutine("ReloadLoop");
		StartCoroutine("UpdateLoop");
		StartCoroutine("CheckRangeButton");
		// The turret starts with a full clip, so its first Fire call can shoot immediately.
		barrelAmmo = clipSize;
		
		// Regenerate maps
		GridManager.RegenerateMap((int)AIPathType.NearestBuilding);
		GridManager.RegenerateMap((int)AIPathType.NearestHarvester);
		GridManager.RegenerateMap((int)AIPathType.AvoidTurrets);
		GridManager.RegenerateMap((int)AIPathType.NearestTurret); // AI map
	}

	// Firing loop
	virtual public IEnumerator UpdateLoop() 
	{  
		while (true) 
		{
			// Each cycle waits for at least one target, fires one burst at it, and then searches
			// again from an empty list.
			yield return StartCoroutine( FindTargets() );
			yield return StartCoroutine( Attack() );
		}
	}
	virtual public IEnumerator CheckRangeButton()
	{
		while (true) 
		{
			// Polled once per frame: pressing Action3 shows the range and releasing it hides it.
			InControl.InputDevice activeDevice;
			activeDevice = CurrentXboxUser.GetActiveDevice();
			
			if (activeDevice.Action3.WasPressed) 
				ShowRangeIndicator();
			
			if (activeDevice.Action3.WasReleased) 
				HideRangeIndicator();
			
			yield return null;
		}
	}
	override public IEnumerator UpdateHealthBar()
	{
		while (healthBar)
		{ 
			yield return null;
			// Increase scale one point for every 3 max health
			Vector3 scale;
			scale = healthBar.transform.localScale;
			scale.x = maxHealth/3;
			healthBar.transform.localScale = scale;
			
			float target = health/maxHealth;
			// Moves the bar a fraction of the gap each frame. At 60 fps that fraction is 3/60, or
			// 5% of the remaining difference.
			healthBar.Value = Mathf.Lerp(healthBar.Value, target, Time.deltaTime*3);
			
			// The bar hides only once it has almost reached full and showHealthBar is off. The
			// people root then drops 0.5 so it takes the bar's place.
			if (healthBar.Value > 0.9999f && !showHealthBar) 
			{
				if (healthBar.gameObject.activeInHierarchy == true) 
				{
					// hide healthbar
					healthBar.gameObject.SetActive(false);
					// Without a people root, continue skips straight to the next frame's update.
					if (!peopleIndicatorRoot) continue;
					Vector3 localPosition;
					localPosition = peopleIndicatorRoot.localPosition;
					localPosition.z = peopleIndicatorRootOffset-0.5f;
					peopleIndicatorRoot.localPosition = localPosition;
				}
			}
			else 
			{ 
				if (healthBar.gameObject.activeInHierarchy == false) 
				{
					// show healthbar
					healthBar.gameObject.SetActive(true);
					if (!peopleIndicatorRoot) continue;
					Vector3 localPosition2;
					localPosition2 = peopleIndicatorRoot.localPosition;
					localPosition2.z = peopleIndicatorRootOffset;
					peopleIndicatorRoot.localPosition = localPosition2;
				}
			}
		}
	}

	// Update stats
	virtual public void UpdateStatsNow()
	{	
		// Percentage bonuses scale the base values. For example, a base reload of 2 with a
		// reloadRate of 0.25 gives 2 - 0.5 = 1.5 seconds, and a base range of 10 with a range
		// bonus of 0.2 gives 12.
		damage = TurretManager.turretData[id].damage + TurretManager.turretData[id].damage*slottingMenu.damage;
		reloadTime = TurretManager.turretData[id].reloadTime-TurretManager.turretData[id].reloadTime*slottingMenu.reloadRate;
		range = TurretManager.turretData[id].range+TurretManager.turretData[id].range*slottingMenu.range;
		if (MyPlayerPrefs.GetInt("buildinghealthupgrade") == 2)
			maxHealth = TurretManager.turretData[id].health+slottingMenu.health*.5f+1;
		else
			maxHealth = TurretManager.turretData[id].health+slottingMenu.health*.5f;
		// Keeps current health within the new maximum if that maximum has dropped.
		health = Mathf.Clamp(health, 0, maxHealth);
		
		regen = TurretManager.turretData[id].regen + slottingMenu.regen;
		
		fireDPS = TurretManager.turretData[id].fireDPS+slottingMenu.fireDPS;
		fireDuration = TurretManager.turretData[id].fireDuration+slottingMenu.fireDuration;
		// Splash radius, clip size, fire delay, bullet speed, punch-through, line of sight and
		// homing come straight from the table with no slotting bonus.
		splashRadius = TurretManager.turretData[id].splashRadius;
		
		slowAmount = TurretManager.turretData[id].slowAmount+slottingMenu.slowAmount;
		slowDuration = TurretManager.turretData[id].slowDuration+slottingMenu.slowDuration;
		armourPiercing = TurretManager.turretData[id].armourPiercing+slottingMenu.armourPiercing;
		armourReduction = TurretManager.turretData[id].armourReduction+slottingMenu.armourReduction;
		damageType = TurretManager.turretData[id].damageType;
		clipSize = TurretManager.turretData[id].clipSize;
		
		fireDelay = TurretManager.turretData[id].fireDelay;
		bulletSpeed = TurretManager.turretData[id].bulletSpeed;
		
		targetsPunchThrough = TurretManager.turretData[id].targetsPunchThrough;
		requiresLineOfSight = TurretManager.turretData[id].requiresLineOfSight;
		homing = TurretManager.turretData[id].homing;
		
		sqrRange = range*range;
		// If the clip size shrinks, the rounds already loaded are cut down to fit.
		barrelAmmo = Mathf.Clamp(barrelAmmo, 0, clipSize);
	}
	
	virtual public void ShowRangeIndicator(float time) 
	{ 
		// Stopping by name first means repeated calls restart the timer instead of stacking hide
		// calls.
		StopCoroutine("ShowRangeCoroutine");
		StartCoroutine("ShowRangeCoroutine", time);
	}
	
	virtual public IEnumerator ShowRangeCoroutine(float time) 
	{ 
		ShowRangeIndicator();
		yield return new WaitForSeconds(time);
		HideRangeIndicator();
	}
	virtual public void ShowRangeIndicator() 
	{ 
		// The indicator is scaled by diameter, so a range of 5 gives a uniform scale of 10.
		float size = range*2;
		Renderer renderer;
		renderer = rangeIndicator.GetComponent<Renderer>();
		if (renderer) 
			renderer.enabled = true;
		rangeIndicator.SetActive(true);
		rangeIndicator.transform.localScale = new Vector3(size, size, size);
	}
	virtual public void HideRangeIndicator() 
	{ 
		Renderer renderer;
		renderer = rangeIndicator.GetComponent<Renderer>();
		if (renderer) 
			renderer.enabled = false;
		rangeIndicator.SetActive(false);
	}

	virtual public void FindNearSupports()
	{
	}
	override public void UpdateTurretStats() { updateStats = true; }
	virtual public IEnumerator FindTargets() 
	{
		// Starts empty each cycle and yields one frame per pass until at least one live,
		// unburrowed monster is inside range.
		targets.Clear();
		targetDistances.Clear();
		
		while (targets.Count == 0) 
		{
			for (int i=0; i<MonsterController.liveMonsters.Count; ++i)
			{
				GameObject monster = MonsterController.liveMonsters[i];

				if (!((Monster)monster.GetComponent(typeof(Monster))).isAlive) 
				{
					continue;
				}
				
				float dist = (myTransform.position-monster.transform.position).sqrMagnitude;
				float size = 0;
				SphereCollider col;
				col = (SphereCollider)monster.GetComponent(typeof(SphereCollider));
				if (col) 
				{
					size = col.radius;
					size *= size;
				}
				
				Monster mon;
				mon = (Monster)monster.GetComponent(typeof(Monster));
				if (mon && mon.burrowed) 
				{
					continue;
				}
				// The collider radius is squared and added to the squared range rather than to the
				// range. With a range of 5 and a radius of 1, the limit is 26, so targets are
				// accepted up to about 5.1 units away.
				if (dist < sqrRange+size) 
				{
					targets.Add(monster);
					targetDistances.Add(dist);
				}
			} 
			yield return null;
		}
		yield return null;
	}
	virtual public IEnumerator Attack() 
	{
		// Only reached with an empty list if FindTargets is skipped, because FindTargets does not
		// return until it has found a target.
		if (targets.Count == 0) yield break;
	
		float dist = float.PositiveInfinity;
		GameObject closestKaiju = null;
		
		for (int i=0; i<targets.Count; ++i) 
		{
			// Starting from infinity guarantees the first target is taken. On equal distances the
			// later entry wins.
			if (dist < targetDistances[i]) continue;
			
			dist = targetDistances[i];
			closestKaiju = targets[i];
		}
		
		float angle = 180;
		int closestBarrel = 0;
		// Chooses the muzzle whose forward direction points most nearly at the target. On equal
		// angles the later muzzle wins.
		for (int i=0; i<muzzlePoints.Length; ++i)
		{
			Vector3 dir = closestKaiju.transform.position-myTransform.position;
			float a = Vector3.Angle(dir, muzzlePoints[i].forward);
			if (angle < a) continue;
			
			angle = a;
			closestBarrel = i;
		}

		yield return StartCoroutine( Fire(closestKaiju, closestBarrel) );
		yield return null;
	}
	virtual public IEnumerator Fire(GameObject target, int muzzle) 
	{
		Vector3 targetPos;
		targetPos = default(Vector3);
		if (target.GetComponent<Collider>()) 
			targetPos = target.GetComponent<Collider>().bounds.center;
		else
			targetPos = target.transform.position;

		// Bullets spawn at the muzzle's x and z on the ground plane, with y set to 0.
		Vector3 flatPos = muzzlePoints[muzzle].position;
		flatPos.y = 0;
		
		Vector3 vel = targetPos-flatPos;
		
		if (requiresLineOfSight)
		{
			// The sight ray starts at the turret's own position and still carries the target's
			// height. A terrain hit cancels the whole burst without using any ammo.
			Ray ray = new Ray(myTransform.position, vel);
			if (Physics.Raycast(ray, vel.magnitude, terrainLayer)) yield break;
		}
		
		while (barrelAmmo > 0) 
		{
			// Flattens the aim to the horizontal each shot, so bullets travel only in x and z.
			vel.y = 0;
			GameObject obj;
			obj = CacheManager.Instantiate(this.bullet, flatPos, muzzlePoints[muzzle].rotation);
			
			if (bulletSpread > 0) 
			{
				obj.transform.forward = vel;
				// A spread of 10 turns each shot by a random yaw between -5 and 5 degrees.
				obj.transform.Rotate(Vector3.up*Random.Range(-bulletSpread/2, bulletSpread/2));
				vel = obj.transform.forward;
			}
			
			vel.Normalize();
			
			vel *= bulletSpeed;
			
			BulletData data = new BulletData(target, vel, damage, fireDPS, fireDuration, slowAmount, slowDuration, armourPiercing, armourReduction, targetsPunchThrough, damageType);
			data.splashRadius = splashRadius;
			// Non-homing bullets get a null target and fly along vel only.
			if (!homing)
				data.target = null;
			Bullet bullet;
			bullet = (Bullet)obj.GetComponent(typeof(Bullet));
			if (bullet)
				StartCoroutine(bullet.SetData(data));
			else
				obj.SendMessage("SetData", data);
				
			barrelAmmo--;
			
			if (fireSound)
				AudioManager.Play(fireSound, transform.position);
			
			// Leaving here skips the delay after the final round, so reloading can begin on the
			// next frame.
			if (barrelAmmo == 0)
				break;
		
			// The aim is refreshed only while the target stays active. Otherwise the remaining
			// rounds keep following the last direction.
			if (target && target.activeInHierarchy)
			{
				if (target.GetComponent<Collider>())
					targetPos = target.GetComponent<Collider>().bounds.center;
				else
					targetPos = target.transform.position;
				flatPos = muzzlePoints[muzzle].position;
				flatPos.y = 0;
				
				vel = targetPos-flatPos;
			}
			
			yield return new WaitForSeconds(fireDelay);
		}
		
		yield break;
	}

	// Reload
	virtual public IEnumerator ReloadLoop() 
	{  
		while (true) 
		{
			yield return null;
			// Reload time builds up only once the clip is completely empty. With a reloadTime of
			// 2, the clip refills on the first frame after more than 2 seconds of empty frames.
			if (barrelAmmo <= 0) 
			{
				barrelReloadTime += Time.deltaTime;
				if (barrelReloadTime > reloadTime) 
				{
					barrelAmmo = clipSize;
					barrelReloadTime = 0;
				}
			}
		}
	}

	virtual public bool ToggleSlottingMenu()
	{
		bool retVal;
		// Returns true whenever the menu exists and construction is finished, even when
		// allowConstruction forces the menu to be hidden instead of toggled.
		if (slottingMenu && !underConstruction) 
		{
			if (Sequence.allowConstruction)
				slottingMenu.ToggleSlottingMenu();
			else
				slottingMenu.HideSlottingMenu();
			retVal = true;
		}
		else retVal = false;
		return retVal;
	}
	virtual public bool ShowSlottingMenu()
	{
		bool retVal;
		// Opens the menu only if it is not already showing and construction is allowed. The return
		// value reports whether it was opened.
		if (slottingMenu && !underConstruction && (slottingMenu.showSlottingMenu != true) && Sequence.allowConstruction) 
		{
			// Show slotting menu
			slottingMenu.ShowSlottingMenu();
			retVal = true;
		}
		else retVal = false;
		return retVal;
	}
	virtual public bool HideSlottingMenu()
	{
		bool retVal;
		if (slottingMenu && !underConstruction && (slottingMenu.showSlottingMenu == true)) 
		{
			// Hide slotting menu
			slottingMenu.HideSlottingMenu();
			retVal = true;
		}
		else retVal = false;
		return retVal;
	}

	// Called by a monster, if sturctue health <= 0
	override public void Kill()
	{	
		// Spawns the destroyed effect through CacheManager before the turret itself is cached.
		if (destroyed) CacheManager.Instantiate(destroyed, transform.position, Quaternion.identity);
		
		GridManager.RegenerateMap((int)AIPathType.AvoidTurrets);
		GridManager.RegenerateMap((int)AIPathType.NearestTurret); // AI
		GridManager.RegenerateMap((int)AIPathType.NearestBuilding);
		GridManager.RegenerateMap((int)AIPathType.NearestHarvester);
		
		slottingMenu.HideSlottingMenu();
		slottingMenu.Destroyed();
		HideRangeIndicator();
		
		// The per-type count drops so that the totals for this turret id stay in step.
		TurretManager.turretTotals[id] -= 1;
		CacheManager.Cache( gameObject );
	}
	override public void Sell()
	{
		GridManager.RegenerateMap((int)AIPathType.AvoidTurrets);
		GridManager.RegenerateMap((int)AIPathType.NearestTurret); // AI
		GridManager.RegenerateMap((int)AIPathType.NearestBuilding);
		GridManager.RegenerateMap((int)AIPathType.NearestHarvester);
		
		Camera.main.BroadcastMessage("HideAutoFillPrompt");
		AudioManager.Play(sellSound);
		// Refunds 60% of the base cost, scaled by remaining health. A base cost of 500 at full
		// health gives 300, which is 12 crystals at 25 each. At half health it gives 150, or 6
		// crystals. Any remainder is truncated.
		float refund = TurretManager.turretData[id].baseCost*(health/maxHealth)*0.6f;
		PickupController.SpawnCrystals( (int)(refund/25), transform.position );
		HideRangeIndicator();
		TurretManager.turretTotals[id] -= 1;
		CacheManager.Cache( gameObject );
	}
}
