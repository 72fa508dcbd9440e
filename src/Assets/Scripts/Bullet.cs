/*
 * Moves a fired projectile along its BulletData velocity each unpaused frame and resolves what it
 * hits. Hits are found by a downward ray at its position and by a ray swept back over the last
 * frame's step. A monster hit either bounces the shot toward the nearest other live monster,
 * deflects it off armour, or deals damage with an optional effect, splash and pushback. A
 * non-monster hit destroys a DestructableObject and ends the bullet, unless the bullet started
 * over terrain. SetData arms the bullet. CleanUp runs once per shot, spawns impact or cluster
 * effects, hides the bullet and caches it after two seconds; clearing data also ends UpdateLoop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Bullet : MonoBehaviour
{
	[System.NonSerialized]
	public BulletData data;
	
	protected Transform myTransform;
	
	public LayerMask layerMask;
	protected float fireTime;
	public float life;
	protected float rndLife;
	protected float speed;
	protected Vector3 dir;
	
	public ParticleSystem trail;
	public Renderer model;
	public GameObject bulletHit;
	public GameObject monsterHit;
	public GameObject shootEffect;
	
	public bool canDeflect;
	
	/// <summary>
	/// Monsters already hit by this shot, so a piercing bullet damages each one at most once;
	/// cleared on every SetData.
	/// </summary>
	protected List<GameObject> hitMonster;
	/// <summary>
	/// Set when something on the layer mask lies beneath the spawn point, so non-monster hits are
	/// ignored until a frame's downward ray finds nothing.
	/// </summary>
	protected bool startOverMountains;
	public AudioClip audioClip;
	protected bool didMonsterHit;
	protected bool isAlive;
	public bool hasCluster;
	public GameObject cluster;
	public bool canPushBack;
	public bool canBounce;
	public Bullet() {
		life = 2;
		canDeflect = true;
	}
	
	public virtual void Awake ()
	{
		myTransform = transform;	
		hitMonster = new List<GameObject>();
	}

	/// <summary>
	/// Resets all per-shot state so a reused bullet starts fresh. Lifetime varies by ±10%, so life
	/// 2 gives 1.8 to 2.2 seconds. The trail is enabled only after a frame has passed.
	/// </summary>
	public virtual IEnumerator SetData ( BulletData data )
	{
		hasCluster = false;
		canPushBack = false;
		isAlive = true;
		var pos = myTransform.position;
		pos.y = 0;
		myTransform.position = pos;
		didMonsterHit = false;
		this.data = data;
		speed = data.vel.magnitude;
		dir = data.vel.normalized;
		rndLife = life * Random.Range(0.9f, 1.1f);
		fireTime = Time.time;
		if (model) model.enabled = true;
		hitMonster.Clear();
		// Faces along the velocity by looking at where the bullet will be one frame later.
		var newPos = myTransform.position + data.vel * Time.deltaTime;
		myTransform.LookAt(newPos);
		if (shootEffect) CacheManager.Instantiate(shootEffect, myTransform.position, myTransform.rotation);
		
		if (Physics.Linecast(myTransform.position + Vector3.up, myTransform.position - Vector3.up, layerMask)) startOverMountains = true;
		StartCoroutine("UpdateLoop");
		StartCoroutine("Init");
		yield return null;
		if (trail) trail.enableEmission = true;
		
	}

	public virtual void Init () {}

	public virtual IEnumerator UpdateLoop ()
	{
		while (data != null)
		{
			yield return null;
			while(GameController.paused) yield return null;
			
			// Collision is tested before moving, so the swept ray covers the segment travelled in
			// the previous frame.
			TestCollision();
			Move();
		}
		
	}

	public virtual void Move ()
	{
		if (data == null ) return;
		
		// Once past its randomized lifetime the bullet stops moving and cleans up instead.
		if (Time.time - fireTime > rndLife ) StartCoroutine(CleanUp());
		else
		{
			var newPos = myTransform.position + data.vel * Time.deltaTime;
			myTransform.position = newPos;
		}
	}

	/// <summary>
	/// Picks the live monster closest by squared distance, and leaves target null when none are
	/// alive.
	/// </summary>
	public virtual void GetNewTarget()
	{
		data.target=null;
		float closestDist = Mathf.Infinity;
		for ( int i = 0; i < MonsterController.liveMonsters.Count; i ++ )
		{
			float sqrDist = (myTransform.position - MonsterController.liveMonsters[i].transform.position).sqrMagnitude;
			if (sqrDist < closestDist)
			{
				data.target = MonsterController.liveMonsters[i];
				closestDist = sqrDist;
			}
		}
	}

	public virtual void TestCollision ()
	{
		RaycastHit hitWorld;
		if (Physics.Raycast (myTransform.position + Vector3.up * 100, Vector3.down * 100, out hitWorld, 100, layerMask)) Hit(hitWorld.collider);
		else{
			startOverMountains = false;
			// With no time passing the swept segment has zero length, so the cast is skipped.
			if (Time.timeScale <= 0) return;
			if (Time.deltaTime <= 0) return;
			
			var startPos = myTransform.position - (data.vel * Time.deltaTime) ;

			RaycastHit hit;
			if (Physics.Raycast (startPos, data.vel, out hit, data.vel.magnitude * Time.deltaTime, layerMask))
			{
				// Snaps the bullet to the hit point so any effect spawns on the surface.
				myTransform.position = hit.point;
				Hit(hit.collider);
				
			}
		}
	}

	public virtual void Hit(Collider col)
	{
			var monster  = col.GetComponent(typeof(Monster)) as Monster;
			
			if (monster)
			{
				if(hitMonster!=null){
					if (hitMonster.Contains(col.gameObject)) return;
					hitMonster.Add(col.gameObject);
				}
				// Bounce is used only once. The bullet is aimed at the nearest other live monster
				// within squared distance 20 (about 4.47 units) at unchanged speed, or sent
				// roughly backwards with random spread if none qualifies. Damage is applied either
				// way.
				if (canBounce) {
					canBounce = false;
					int closestMonster = -1;
					float closestDist = 20;
					for ( int i = 0; i < MonsterController.liveMonsters.Count; i ++ )
					{
						if (MonsterController.liveMonsters[i] == col.gameObject) continue;
						float sqrDist = (myTransform.position - MonsterController.liveMonsters[i].transform.position).sqrMagnitude;
						if (sqrDist < closestDist) {
							closestMonster = i;
							closestDist = sqrDist;
						}
					}
					if (closestMonster > -1) {
						var newVel = MonsterController.liveMonsters[closestMonster].transform.position - myTransform.position;
						newVel.y = 0;
						newVel = newVel.normalized * data.vel.magnitude;
						data.vel = newVel;
						monster.Damage(this.data);
					}else{
						var bounceVel = new Vector3();
						bounceVel.x = -data.vel.x;
						bounceVel.z = -data.vel.z;
						bounceVel+= Random.insideUnitSphere * data.vel.magnitude;
						bounceVel.y = 0;
						bounceVel = bounceVel.normalized * data.vel.magnitude;
						data.vel = bounceVel;
						monster.Damage(this.data);
					}

					// A bounced bullet ends only when targetsPunchThrough is negative.
					if (data.targetsPunchThrough < 0) StartCoroutine(CleanUp());
				}else if (monster.armour - this.data.armourPiercing > this.data.damage  && canDeflect)
				{
					// Reached when armour minus armour piercing exceeds damage, e.g. armour 10,
					// piercing 2 and damage 5 gives 8 > 5. The bullet reverses in x and z with
					// random spread at the same speed and keeps flying.
					var deflectVel = new Vector3();
					deflectVel.x = -data.vel.x;
					deflectVel.z = -data.vel.z;
					deflectVel+= Random.insideUnitSphere * data.vel.magnitude;
					deflectVel.y = 0;
					deflectVel = deflectVel.normalized * data.vel.magnitude;
					data.vel = deflectVel;
					monster.Damage(this.data);
				}else
				{
					monster.Damage(this.data);
						if (monsterHit) {
						var effect = CacheManager.Instantiate(monsterHit, myTransform.position, myTransform.rotation);
						// Splash data is passed only for a positive splash radius and only when
						// the effect carries a SplashDamage.
						if ( data.splashRadius > 0  )
						{
							var splash = effect.GetComponent(typeof(SplashDamage)) as SplashDamage;
							
							if ( splash ) splash.SetData( data );
						}
						// Stops CleanUp from also spawning the bulletHit effect.
						didMonsterHit = true;
						
						// Pushback moves the monster along the bullet's facing by 0.1 × its accel,
						// except for BossZilla.
						if (canPushBack && !(col.GetComponent(typeof(BossZilla)) as BossZilla)) monster.transform.position += monster.accel * myTransform.forward * 0.1f;
					}
					if (this.data.targetsPunchThrough < 0) StartCoroutine(CleanUp());
				}
				
			}else if (!startOverMountains)
			{
				var destructable = col.GetComponent(typeof(DestructableObject)) as DestructableObject;
				if (destructable) destructable.Kill();
				StartCoroutine(CleanUp());
			}
	}

	public virtual IEnumerator CleanUp () { 
		
		// isAlive makes cleanup run once, even if lifetime expiry and a hit both start it.
		if (!isAlive) yield break;
		
		isAlive = false;
		
		if (bulletHit && !didMonsterHit) {
			var hitEffect = CacheManager.Instantiate(bulletHit, myTransform.position, myTransform.rotation);
			if ( data.splashRadius > 0  )
			{
				var splash = hitEffect.GetComponent(typeof(SplashDamage)) as SplashDamage;
				
				if ( splash ) splash.SetData( data );
			}				
		}
		if (hasCluster && cluster) {
			var clusterBullet = CacheManager.Instantiate(cluster, myTransform.position, Quaternion.identity).GetComponent(typeof(QuadCannonCluster)) as QuadCannonCluster;
			// The cluster gets a quarter of the damage and half the splash radius, so 40 damage
			// and radius 4 become 10 and 2; the data object itself is scaled.
			data.damage *= 0.25f;
			data.splashRadius *= 0.5f;
			clusterBullet.SetData(data);
		}
		
		StopCoroutine("UpdateLoop");
		if (model) model.enabled = false;
		if (trail) trail.enableEmission = false;

		// The bullet stays hidden for two seconds before data is cleared and it is cached.
		yield return new WaitForSeconds(2);
		data=null;
		CacheManager.Cache( gameObject );
	}
}

/// <summary>
/// Per-shot parameters that a turret hands to its bullet and that are passed on to splash and
/// cluster effects.
/// </summary>
[System.Serializable]
public class BulletData
{
	public GameObject target;
	public Vector3 targetPosition;
	public float damage;
	public float splashRadius;
	public Vector3 vel;
	public float speed;
	public float fireDPS;
	public float fireDuration;
	public float slowAmount;
	public float slowDuration;
	public float armourPiercing;
	public float armourReduction;
	public int targetsPunchThrough;
	public TurretData.DamageType damageType;
	public float turretRange;
	

	public BulletData ( GameObject target, Vector3 vel, float damage, float fireDPS, float fireDuration, float slowAmount, float slowDuration, float armourPiercing, float armourReduction, int targetsPunchThrough, TurretData.DamageType damageType ) {
		this.target = target;
		this.damage = damage;
		this.vel = vel;
		this.fireDPS = fireDPS;
		this.fireDuration = fireDuration;
		this.slowAmount = slowAmount;
		this.slowDuration = slowDuration;
		this.armourPiercing = armourPiercing;
		this.armourReduction = armourReduction;
		this.targetsPunchThrough = targetsPunchThrough;
		this.damageType = damageType;
	}

	/// <summary>
	/// Only this constructor fills speed; the target constructor leaves it at 0.
	/// </summary>
	public BulletData ( Vector3 targetPos, Vector3 vel, float damage, float fireDPS, float fireDuration, float slowAmount, float slowDuration, float armourPiercing, float armourReduction, int targetsPunchThrough, TurretData.DamageType damageType ) {
		targetPosition = targetPos;
		this.damage = damage;
		this.vel = vel;
		this.fireDPS = fireDPS;
		this.fireDuration = fireDuration;
		this.slowAmount = slowAmount;
		this.slowDuration = slowDuration;
		this.armourPiercing = armourPiercing;
		this.armourReduction = armourReduction;
		this.targetsPunchThrough = targetsPunchThrough;
		this.damageType = damageType;
		speed = vel.magnitude;
	}

	public BulletData () {
	}
}
