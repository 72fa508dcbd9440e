using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Digger : BossZilla
{
	
	public ParticleSystem   diggerParticles; // particles shown when burrowed
	public ParticleSystem   emergeParticles; // particles shown when emerging
	private bool            isEmerging = false;
	public AudioSource      burrowingSound;  // looped sound for when burrowed
	
	/// <summary>
	/// Init always starts the digger burrowed, so it spends its first approach hidden under the
	/// sprite particles.
	/// </summary>
	public override void Init ()
	{
		isAlive = true;
		
		Burrow();
		
		// enable collider
		GetComponent<Collider>().enabled = true;
	}
	
	public override IEnumerator AIUpdate ()
	{
		while (!GameController.gameOver)
		{
			// While the emerge clip runs, the digger neither attacks nor moves. It waits a frame
			// and checks again.
			if (isEmerging) { yield return null; continue; }
			
			yield return StartCoroutine(Attack());
			
			// Attack can call Unborrow, which sets isEmerging. Skipping Move sends the next pass
			// into the wait above.
			if (isEmerging) continue;
			
			yield return StartCoroutine(Move());
		}
	}
	
	/// <summary>
	/// While emerging, the emerge clip is replayed and its callback put back. This gives
	/// EmergeAnimCompleteDelegate another chance to clear isEmerging.
	/// </summary>
	public virtual void Update ()
	{
		// if emerging and the emerge anim has stopped, play it again
		if (isEmerging && !anim.IsPlaying("emerge back") && !anim.IsPlaying("emerge"))
		{
			if (moveDirection.z > 0)
				anim.Play("emerge back");
			else
				anim.Play("emerge");
			
			// callback
			anim.AnimationCompleted = EmergeAnimCompleteDelegate;
		}
	}
	
	public override void PlayWalkAnim ()
	{
		if (!isEmerging)
		{
			if (moveDirection.z > 0)
			{
				if (!anim.IsPlaying("walk back"))
					anim.Play("walk back");
			}
			else
			{
				if (!anim.IsPlaying("walk"))
					anim.Play("walk");
			}
			
			// no need for callback
			anim.AnimationCompleted = null;
		}
	}
	
	/// <summary>
	/// Burrowed accel is 1.7, against 0.75 once surfaced, so a hidden digger accelerates over twice
	/// as fast.
	/// </summary>
	public virtual void Burrow ()
	{
		accel = 1.7f;
		
		burrowingSound.Play();
		
		burrowed = true;
		sprite.GetComponent<Renderer>().enabled = false;
		diggerParticles.enableEmission = true;
		
		isEmerging = false;
	}
	
	public virtual void Unborrow ()
	{
		// Attack calls this every frame while burrowed. The guard means only the first call shows
		// the sprite, emits and plays the emerge clip.
		if (!burrowed) return;
		
		burrowed = false;
		accel = 0.75f;
		
		burrowingSound.Stop();
		
		sprite.GetComponent<Renderer>().enabled = true;
		diggerParticles.enableEmission = false;
		
		emergeParticles.Emit(30);
		isEmerging = true;
		
		if (moveDirection.z > 0)
		{
			anim.Play("emerge back");
		}
		else
		{
			anim.Play("emerge");
		}
		
		// callback
		anim.AnimationCompleted = EmergeAnimCompleteDelegate;
	}
	
	public virtual void EmergeAnimCompleteDelegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		isEmerging = false;
	}
	
	public override IEnumerator Attack ()
	{
		while (isEmerging) yield return null;
		
		while (attackTarget && health > 0)
		{
			if (!attackTarget.activeInHierarchy)
			{
				attackTarget = null;
				break;
			}
			
			// The attack clip starts only after emerging finishes. Until then the loop just holds
			// the digger still.
			if (burrowed) Unborrow();
			
			if (!isEmerging)
			{
				// play attack anim
				if (moveDirection.z > 0)
					anim.Play("attack back");
				else
					anim.Play("attack");
				
				// set callback
				anim.AnimationCompleted = AttackAnimCompleteDelegate;
			}
			
			// remove physics/momentum
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			
			// The loop runs once per frame, so velocity is zeroed every frame the target stays
			// valid.
			yield return null;
		}
	}
	
	public override void AttackAnimCompleteDelegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		// The target may have been destroyed or deactivated while the clip played.
		if (!attackTarget) return;
		if (!attackTarget.activeInHierarchy) return;
		
		// panic nearby people
		List<People> panicked = new List<People>();
		foreach (GameObject person in PeopleController.livePeopleNotInGroup)
		{
			// panicRange is compared with a squared distance, so a panicRange of 25 panics people
			// within 5 units.
			if ((person.transform.position - transform.position).sqrMagnitude < panicRange)
				panicked.Add((People)person.GetComponent(typeof(People)));
		}
		foreach (GameObject person in PeopleController.livePeopleInGroup)
		{
			if ((person.transform.position - transform.position).sqrMagnitude < panicRange)
				panicked.Add((People)person.GetComponent(typeof(People)));
		}
		// Panic is called only after both live lists have been walked. Changes to those lists
		// during Panic then can't disturb the enumeration.
		foreach (People p in panicked)
			p.Panic();
		
		// play attack effect
		CacheManager.Instantiate(attackEffect, transform.position, Quaternion.identity);
		
		// damage building/object
		Building 				building 	= (Building)attackTarget.GetComponent(typeof(Building));
		DestructableObject 	obj 		= (DestructableObject)attackTarget.GetComponent(typeof(DestructableObject));
		
		// Building takes precedence. An object with both components only gets building damage.
		if (building)
			building.Damage(this);
		else
		if (obj)
			obj.Kill();
		
		isEmerging = false;
	}
	
	public override void Damage (float points, bool showDamageNumbers)
	{
		health -= points;
		if (showDamageNumbers) GameController.ShowDamageNumbers(points, new Color(1, 1, 1), transform.position);
		if (health <= 0) Die();
	}
	
	public override void Damage (BulletData bulletData)
	{
		// no negative armour
		if (armour < 0) armour = 0;
		
		// no negative armour piercing
		if (bulletData.armourPiercing < 0) bulletData.armourPiercing = 0;
		
		// calculate the damage from the bullet's ap stat
		float 	armourBlock 	= armour - bulletData.armourPiercing;
		// Armour 5 and piercing 2 give a block of 3, so a 10-damage bullet deals 7. Piercing 8
		// gives a block of 0, so the full 10 lands.
		if (armourBlock < 0) armourBlock = 0;	
		
		// damage left after armour
		float 	totalDamage 	= bulletData.damage - armourBlock;
		if (totalDamage < 0) totalDamage = 0;
		
		// take damage
		health -= totalDamage;
		
		// damage numbers
		if (damageNumber && (Time.frameCount <= lastDamageFrame + 5))
			damageNumber.SetDamage(totalDamage + damageNumber.damage, new Color(1, 1, 1), transform.position);
		else
			damageNumber = GameController.ShowDamageNumbers(totalDamage, new Color(1, 1, 1), transform.position);
		
		lastDamageFrame = Time.frameCount;

		// check for fire damage
		if (!fireImmune && bulletData.fireDPS > 0 && bulletData.fireDuration > 0)
			Burn(bulletData.fireDPS, bulletData.fireDuration);
		
		// check for slow
		if (bulletData.slowAmount > 0 && bulletData.slowDuration > 0)
			Slow(bulletData.slowAmount, bulletData.slowDuration);
		
		// check for acid
		if (!acidImmune && bulletData.armourReduction > 0)
		{
			// take away armour from this zilla here to prevent rapid fire acid damage reducing to 0 faster than it should (e.g. immediately on hit)
			if (armour > 0)
			{
				armour -= bulletData.armourReduction;
				
				// The shield break plays only on the hit that takes armour from positive to zero
				// or below.
				if (armour <= 0)
				{
					myshieldBreakEffect.SetActive(true);
					myshieldBreakEffect.SendMessage("Play");
				}
			}
			
			// Acid is applied even when armour is already used up.
			Acid(bulletData.armourReduction, 3);
		}
		
		// decrement bullet's remaining punch-through count
		bulletData.targetsPunchThrough--;
		
		if (health <= 0) Die();
	}
	
	public override void Die () // what happens when the monster dies
	{
		// Damage calls Die on every hit at or below zero health. This guard makes the death run
		// only once.
		if (!isAlive) return;
		isAlive = false;
		
		// Each death adds one to the count at the last node, and the avoid-deaths paths are
		// rebuilt from it.
		GridManager.aiPaths[(int)AIPathType.AvoidDeaths].deathsMap[lastNodeX, lastNodeY] = GridManager.aiPaths[(int)AIPathType.AvoidDeaths].deathsMap[lastNodeX, lastNodeY] + 1;
		GridManager.RegenerateMap((int)AIPathType.AvoidDeaths);
		
		// report enemy for zilla
		Achievements.ReportEnemyDefeated();
		
		// report murder for zilla
		if (MyPlayerPrefs.GetInt(monsterID) < 1)
			MyPlayerPrefs.SetInt(monsterID, 1);
		
		// clear attack target
		attackTarget = null;
		
		// death gib
		CacheManager.Instantiate(deathGib, transform.position, Quaternion.identity);
		
		// drop heart
		if (Random.value < dropRate)
			CacheManager.Instantiate(kaijuHeart, transform.position, Quaternion.Euler(90, 0, 0));
		
		// hide sprite and stop particles
		sprite.GetComponent<Renderer>().enabled = false;
		diggerParticles.enableEmission = false;
		
		// remove collider
		GetComponent<Collider>().enabled = false;
		
		// remove from monster controller and cache
		MonsterController.RemoveMonster(gameObject, 1.0f);
		
		// stop coroutines
		StopAllCoroutines();
	}
}
