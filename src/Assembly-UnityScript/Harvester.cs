/*
 * Runs a sellable building that, once constructed, repeatedly harvests the nearest crystal in
 * range and spawns crystal chunks carrying a value. Start reads this turret id's four upgrade
 * levels, scales build time and health, and ensures repair smoke and a single RepairLoop. Init
 * resets state when the building is placed, and BuildingComplete turns the effects on, picks a
 * crystal and starts UpdateLoop. The menu methods and Update share showMenuTime so that input on
 * the frame the menu changed is ignored. Sell refunds crystals, lowers the turret count and hands
 * the object to CacheManager.
 */
using System.Collections;

[System.Serializable]
public class Harvester : SellableBuilding
{
	/// <summary>
	/// Layer mask used for the crystal search in LookForNearestCrystal.
	/// </summary>
	public UnityEngine.LayerMask crystalLayer;
	
	/// <summary>
	/// Amount sent with each Harvest message and also the base chunk value. It defaults to 10.
	/// </summary>
	public float harvestSpeed;
	
	/// <summary>
	/// The current crystal. It is null until found and is cleared by Init.
	/// </summary>
	private UnityEngine.GameObject target;
	
	public tk2dSprite plusIcon;
	
	public UnityEngine.GameObject crystalChunk;
	
	public UnityEngine.ParticleSystem smoke;
	
	public UnityEngine.ParticleSystem smoke2;
	
	public UnityEngine.ParticleSystem sparks;
	
	public UnityEngine.ParticleSystem flashes;
	
	public tk2dSpriteAnimator anim;
	
	public Harvester()
	{
		this.harvestSpeed = 10;
	}
	
	public override void Start()
	{
		// For id 5, the key built here is "turret5Upgrade1". A missing key reads as -1.
		this.upgrade1 = MyPlayerPrefs.GetInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("turret", this.id), "Upgrade1"), -1);
		this.upgrade2 = MyPlayerPrefs.GetInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("turret", this.id), "Upgrade2"), -1);
		this.upgrade3 = MyPlayerPrefs.GetInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("turret", this.id), "Upgrade3"), -1);
		this.upgrade4 = MyPlayerPrefs.GetInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("turret", this.id), "Upgrade4"), -1);
		if (this.upgrade1 == 1)
		{
			// This stacks with the construction upgrade below: 0.8 × 0.9 = 0.72, so a buildMax of
			// 10 becomes 7.2.
			this.buildMax = this.buildMax * 0.8f;
		}
		if (MyPlayerPrefs.GetInt("constructionspeedupgrade") == 2)
		{
			this.buildMax = this.buildMax * 0.9f;
		}
		if (MyPlayerPrefs.GetInt("buildinghealthupgrade") == 2)
		{
			this.maxHealth = 4;
		}
		else
		{
			this.maxHealth = 3;
		}
		this.health = this.maxHealth;
		this.spriteStart = this.spriteTransform.localPosition;
		// The repair smoke is created only once and parented to the building so it stays attached.
		if (!this.repairEffect)
		{
			UnityEngine.GameObject obj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Particles/RepairSmoke", typeof(UnityEngine.GameObject)), transform.position, UnityEngine.Quaternion.identity);
			obj.transform.parent = transform;
			this.repairEffect = (UnityEngine.ParticleSystem)obj.GetComponent(typeof(UnityEngine.ParticleSystem));
		}
		// Stopping by name first keeps a single RepairLoop running if Start runs again.
		this.StopCoroutine("RepairLoop");
		this.StartCoroutine("RepairLoop");
	}
	
	public override void Init()
	{
		GridManager.RegenerateMap((int)AIPathType.NearestHarvester);
		this.target = null;
		// Hides the plus icon and resets the sprite to white, undoing the grey tint
		// LookForNearestCrystal applies when no crystal is found.
		this.plusIcon.color = new UnityEngine.Color(0, 0, 0, 0);
		this.buildingSprite.color = new UnityEngine.Color(1, 1, 1, 1);
		this.constructionEffect = (UnityEngine.ParticleSystem)transform.Find("Construction Smoke").GetComponent(typeof(UnityEngine.ParticleSystem));
		this.underConstruction = true;
		this.sellMenu.SetActive(false);
		CancelConstructionBoost();
		this.StartCoroutine("RepairLoop");
		StartCoroutine(LaunchDropCrate());
	}
	
	[System.NonSerialized]
	public static float range = 4;
	
	public override void Update()
	{
		InControl.InputDevice device = CurrentXboxUser.GetActiveDevice();
		// This runs before the pause and game-over checks, so the menu also closes while paused.
		if (!Sequence.allowConstruction || device.Action2.WasPressed)
		{
			this.HideSellMenu();
		}
		if (UnityEngine.Time.timeScale == 0)
		{
			return;
		}
		if (InputUtility.disableInput)
		{
			return;
		}
		if (GameController.gameOver)
		{
			return;
		}
		if (this.sellMenu.activeInHierarchy)
		{
			// Skips the frame on which the menu was shown or toggled, so the click that opened it
			// does not close it straight away.
			if (UnityEngine.Time.frameCount != this.showMenuTime)
			{
				if (InputUtility.gamepadMode)
				{
					// Action4 sells only in gamepad mode. A mouse click that is not over UI hides
					// the menu.
					if (device.Action4.WasPressed)
					{
						this.Sell();
					}
				}
				if (!GameController.isOverUI)
				{
					if (UnityEngine.Input.GetMouseButtonDown(0))
					{
						this.HideSellMenu();
					}
				}
			}
		}
	}
	
	public virtual void LookForNearestCrystal()
	{
		// Compares squared distances against a starting value of 20000, so no square root is
		// needed. The strict comparison keeps the first collider on ties.
		UnityEngine.Collider[] colliders = UnityEngine.Physics.OverlapSphere(transform.position, Harvester.range + 1, this.crystalLayer);
		if (colliders.Length > 0)
		{
			float dist = 20000;
			for (int i = 0; i < colliders.Length; i++)
			{
				float sqrDistance = (transform.position - colliders[i].transform.position).sqrMagnitude;
				if (!(dist <= sqrDistance))
				{
					dist = sqrDistance;
					this.target = colliders[i].gameObject;
				}
			}
			this.anim.Play();
		}
		else
		{
			// When no crystal is found, the building turns grey, its effects and animation stop,
			// and target is left as it was.
			this.buildingSprite.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1);
			this.smoke.enableEmission = false;
			this.smoke2.enableEmission = false;
			this.sparks.enableEmission = false;
			this.flashes.enableEmission = false;
			this.anim.Stop();
		}
	}
	
	public override void BuildingComplete()
	{
		this.underConstruction = false;
		this.smoke.Play();
		this.smoke.enableEmission = true;
		this.smoke2.enableEmission = true;
		this.sparks.enableEmission = true;
		this.flashes.enableEmission = true;
		// Searching before the loop starts means the first harvest, one interval later, already
		// has a target.
		this.LookForNearestCrystal();
		this.StartCoroutine("UpdateLoop");
	}
	
	public override IEnumerator UpdateLoop()
	{
		float harvestTimer = default(float);
		// The interval between harvests is 2.9 s with upgrade3 and 2.7 s without it. If gameOver
		// is set during a wait, one more harvest still runs before the loop ends.
		if (this.upgrade3 == 1)
		{
			harvestTimer = 2.9f;
		}
		else
		{
			harvestTimer = 2.7f;
		}
		while (!GameController.gameOver)
		{
			yield return new UnityEngine.WaitForSeconds(harvestTimer);
			// A missing or inactive target triggers a new search instead of a harvest, so that
			// cycle produces no chunk.
			if (this.target)
			{
				if (this.target.activeInHierarchy)
				{
					this.target.SendMessage("Harvest", this.harvestSpeed);
					UnityEngine.GameObject chunk = CacheManager.Instantiate(this.crystalChunk, transform.position, UnityEngine.Quaternion.Euler(90, 0, 0));
					if (this.upgrade4 == 1)
					{
						// With upgrade4 the chunk is worth harvestSpeed + 5, which is 15 instead
						// of 10 at the default speed.
						chunk.SendMessage("SetValue", this.harvestSpeed + 5);
					}
					else
					{
						chunk.SendMessage("SetValue", this.harvestSpeed);
					}
				}
				else
				{
					this.LookForNearestCrystal();
				}
			}
			else
			{
				this.LookForNearestCrystal();
			}
		}
		yield break;
	}
	
	public virtual void SlideUpPlusIcon()
	{
	}
	
	/// <summary>
	/// Returns true whenever a menu exists and the building is finished, even when it forced the
	/// menu closed.
	/// </summary>
	public override bool ToggleSellMenu()
	{
		if (!this.sellMenu || this.underConstruction)
		{
			return false;
		}
		if (Sequence.allowConstruction)
		{
			this.sellMenu.SetActive(!this.sellMenu.activeInHierarchy);
			this.showMenuTime = UnityEngine.Time.frameCount;
		}
		else
		{
			this.sellMenu.SetActive(false);
		}
		return true;
	}
	
	/// <summary>
	/// Returns false, changing nothing, if the menu is already open or construction is not allowed.
	/// </summary>
	public override bool ShowSellMenu()
	{
		if (!this.sellMenu || this.underConstruction)
		{
			return false;
		}
		if (this.sellMenu.activeInHierarchy)
		{
			return false;
		}
		if (!Sequence.allowConstruction)
		{
			return false;
		}
		this.sellMenu.SetActive(true);
		this.showMenuTime = UnityEngine.Time.frameCount;
		return true;
	}
	
	/// <summary>
	/// Also records the frame, so Update ignores input on the frame the menu closed.
	/// </summary>
	public override bool HideSellMenu()
	{
		if (!this.sellMenu || this.underConstruction)
		{
			return false;
		}
		if (!this.sellMenu.activeInHierarchy)
		{
			return false;
		}
		this.sellMenu.SetActive(false);
		this.showMenuTime = UnityEngine.Time.frameCount;
		return true;
	}
	
	public override void Sell()
	{
		GridManager.RegenerateMap((int)AIPathType.NearestBuilding);
		GridManager.RegenerateMap((int)AIPathType.NearestHarvester);
		UnityEngine.Camera.main.BroadcastMessage("HideAutoFillPrompt");
		AudioManager.Play(this.sellSound);
		float returnedCost = default(float);
		// On "Level1.1" the full cost is refunded. Elsewhere the refund is 60% of baseCost scaled
		// by remaining health.
		if (UnityEngine.Application.loadedLevelName == "Level1.1")
		{
			returnedCost = TurretManager.turretData[this.id].cost;
		}
		else
		{
			returnedCost = TurretManager.turretData[this.id].baseCost * (this.health / this.maxHealth) * 0.6f;
		}
		// Example: a baseCost of 100 at 2 of 3 health gives 40. Divided by 25 that is 1.6, which
		// truncates to 1 crystal.
		PickupController.SpawnCrystals((int)(returnedCost / 25f), transform.position);
		TurretManager.turretTotals[this.id] = TurretManager.turretTotals[this.id] - 1;
		CacheManager.Cache(gameObject);
	}
}
