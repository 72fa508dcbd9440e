/*
 * Tracks a building's health, which hits lower and a per-frame repair loop raises back toward
 * maxHealth. Damage cancels any repair, then either shakes the sprite in proportion to the damage
 * or kills the building. Kill regenerates three grid maps, spawns the destroyed prefab if one is
 * set and hands the object to CacheManager. RepairLoop and UpdateHealthBar poll the shared health,
 * repairSpeed and showHealthBar fields each frame. Awake must record spriteStart before either
 * loop or Shake offsets the sprite from it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Building : MonoBehaviour
{
	public float health;
	public float maxHealth;
	public bool reflectDamage;
	
	public tk2dUIProgressBar healthBar;
	public Transform spriteTransform;
	public tk2dSprite buildingSprite;
	public GameObject destroyed;
	
	[System.NonSerialized]
	public bool showHealthBar;
	protected Vector3 spriteStart;
	[System.NonSerialized]
	public ParticleSystem repairEffect;
	[System.NonSerialized]
	public float repairSpeed;

	public Building() {
		health = 3;
		maxHealth = 3;
		reflectDamage = true;
	}

	/// <summary>
	/// Upgrade level 2 gives maxHealth 4 and any other stored value gives 3; repair smoke is
	/// created only when none is assigned and is parented so it follows the building.
	/// </summary>
	public virtual void Awake ()
	{
		if (MyPlayerPrefs.GetInt("buildinghealthupgrade") == 2) maxHealth = 4;
		else maxHealth = 3;
		
		spriteStart = spriteTransform.localPosition;
		
		if (!repairEffect)
		{
			var ins = Instantiate(Resources.Load("Particles/RepairSmoke", typeof(GameObject)) as GameObject, transform.position, Quaternion.identity) as GameObject;
			ins.transform.parent = transform;
			repairEffect = ins.GetComponent(typeof(ParticleSystem)) as ParticleSystem;
		}
		StartCoroutine("RepairLoop");

	}

	/// <summary>
	/// Every enable restarts at full health with no repair and snaps the building onto the y = 0
	/// plane.
	/// </summary>
	public virtual void OnEnable ()
	{
		repairSpeed = 0;
		health = maxHealth;
		
		if (spriteTransform) buildingSprite = spriteTransform.GetComponent(typeof(tk2dSprite)) as tk2dSprite;
		
		var pos = transform.position;
		pos.y = 0;
		transform.position = pos;
		
		if (healthBar) {
			healthBar.Value = 1;
			healthBar.gameObject.SetActive(false);
			StartCoroutine(UpdateHealthBar());
		}
		Init();
	}

	public virtual void Init ()
	{
	}

	public virtual void Damage ( float points )
	{
		CancelRepair();
		
		health -= points;
		
		if (health <= 0) Kill();
		else StartCoroutine(Shake(points));
	}

	public virtual void Damage ( Monster monster )
	{
		CancelRepair();
		// With reflectDamage on, the attacking monster takes its own damage back and the building
		// loses the same amount.
		if (reflectDamage) monster.Damage(monster.damage, false);
		health -= monster.damage;
		
		if (health <= 0) Kill();
		else StartCoroutine(Shake(monster.damage));
	}

	public virtual IEnumerator Shake ( float p )
	{
		Vector3 localPos;
		// Amplitude is 0.1 × p and p decays by 3 per second, so a 3-point hit wobbles up to 0.3
		// units for one second before the sprite returns to spriteStart.x.
		while (p > 0) {
			localPos = spriteTransform.localPosition;
			localPos.x = spriteStart.x + Mathf.Sin(Time.time * 60) * 0.1f * p;
			spriteTransform.localPosition = localPos;
			p -= Time.deltaTime * 3;
			yield return null;
		}
		localPos = spriteTransform.localPosition;
		localPos.x = spriteStart.x;
		spriteTransform.localPosition = localPos;
	}

	public virtual IEnumerator UpdateHealthBar ()
	{
		while (healthBar) {
			yield return null;
			
			var target = health / maxHealth;
			healthBar.Value = Mathf.Lerp(healthBar.Value, target, Time.deltaTime * 3);
			
			// The bar is hidden only once it is effectively full and no timer is forcing it
			// visible.
			if (healthBar.Value > 0.9999f && !showHealthBar) {
				if (healthBar.gameObject.activeInHierarchy) healthBar.gameObject.SetActive(false);
			}else{
				if (!healthBar.gameObject.activeInHierarchy) healthBar.gameObject.SetActive(true);
			}
		}
	}

	public virtual void ShowHealthBar ()
	{
		StopCoroutine("HealthBarTimer");
		StartCoroutine("HealthBarTimer");
	}

	public virtual IEnumerator HealthBarTimer ()
	{
		// Real time is used, so the one-second display ends even while the time scale is zero.
		float startTime = Time.realtimeSinceStartup;
		showHealthBar = true;
		while (Time.realtimeSinceStartup - startTime < 1) yield return null;
		showHealthBar = false;
	}

	public virtual void RepairBuilding ( float amount ) { repairSpeed = amount; }

	public virtual void CancelRepair () { repairSpeed = 0; }

	public virtual IEnumerator RepairLoop ()
	{
		while (true) {
			var localPos = spriteTransform.localPosition;
			if (repairSpeed > 0) {
				// Jitter is ±0.02 × repairSpeed clamped to ±0.2, and health rises 0.024 ×
				// repairSpeed per second; at repairSpeed 10 a building at 1 of 3 takes about 8.3
				// seconds and then repair stops.
				localPos.x = spriteStart.x + Mathf.Clamp(Random.Range(-repairSpeed*0.02f,repairSpeed*0.02f), -0.2f,0.2f);
				spriteTransform.localPosition = localPos;
				repairEffect.enableEmission = true;
				repairEffect.emissionRate = 1 + repairSpeed * 0.5f;
				health = Mathf.MoveTowards(health,maxHealth,Time.deltaTime * repairSpeed * 0.024f);
				if (health >= maxHealth) repairSpeed = 0;
			}else{
				localPos.x = spriteStart.x;
				spriteTransform.localPosition = localPos;
				repairEffect.enableEmission = false;
			
			}
			yield return null;
		}
	}

	public virtual void Kill ()
	{
		GridManager.RegenerateMap (3);
		GridManager.RegenerateMap (4);
		GridManager.RegenerateMap (2);
		
		StopCoroutine("RepairLoop");
		if (destroyed) CacheManager.Instantiate(destroyed, transform.position, Quaternion.identity);
		CacheManager.Cache( gameObject );
	}
}
