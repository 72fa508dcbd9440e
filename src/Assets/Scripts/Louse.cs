/*
 * Controls a burrowing monster that stays hidden underground until it attacks or is hit. It then
 * surfaces and takes damage from shields first and then from armour-reduced health. Init burrows
 * it, and Attack or either Damage overload calls Unborrow. Die records the death on the
 * avoid-deaths path map, drops loot and removes the monster.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Louse : Monster
{
	
	public ParticleSystem diggerParticles;
	public ParticleSystem emergeParticles;
	
	public Louse() {}
	
	public override void Init()
	{
		Burrow();
		
		GetComponent<Collider>().enabled = true;
	}
	
	/// <summary>
	/// Hides the sprite and shows digging particles. The collider is left untouched.
	/// </summary>
	public virtual void Burrow()
	{
		burrowed = true;
		sprite.GetComponent<Renderer>().enabled = false;
		diggerParticles.enableEmission = true;
	}
	
	public virtual void Unborrow()
	{
		burrowed = false;
		sprite.GetComponent<Renderer>().enabled = true;
		diggerParticles.enableEmission = false;
		// Surfacing gives a one-off burst of 30 particles, unlike the continuous digging emission.
		emergeParticles.Emit(30);
	}
	
	public override IEnumerator Attack()
	{
		// Runs once per frame until the target is gone, deactivated, or this monster dies.
		// Velocity is zeroed on each pass so it stays still while attacking.
		while(attackTarget && health > 0 && isAlive)
		{
			if(!attackTarget.activeInHierarchy)
			{
				attackTarget = null;
				yield break;
			}
			
			if(burrowed)
				Unborrow();
			
			// play attack anim
			if(anim)
			{
				if(moveDirection.z > 0)
					anim.Play("attack back");
				else
					anim.Play("attack");
				
				anim.AnimationCompleted = AttackAnimCompleteDelegate;
			}

			// stop moving during attack anim
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			
			yield return null;
		}
		
		yield break;
	}
	
	public override void Damage(float points, bool showDamageNumbers)
	{
		if(burrowed)
			Unborrow();
		
		// Shields take the whole hit and any overflow is not carried to health. With shields 5 and
		// points 8, shields drop to -3 and health is unchanged.
		if(shields > 0)
		{
			shields -= points;
			
			if(shields <= 0)
			{
				StopCoroutine("ShieldFlash");
				StartCoroutine("ShieldBreak");
			}
			else
			{
				StopCoroutine("ShieldFlash");
				StartCoroutine("ShieldFlash");
			}
		}
		else
		{
			health -= points;
		}
		
		if(showDamageNumbers)
			GameController.ShowDamageNumbers(points, new Color(1, 1, 1), transform.position);
		
		if(health <= 0)
			Die();
		
		lastHitTime = Time.time;
	}
	
	public override void Damage(BulletData bulletData)
	{
		if(burrowed)
			Unborrow();
		
		if(shields > 0)
		{
			// lasers do double damage to shields
			if(bulletData.damageType == TurretData.DamageType.Laser)
				shields -= bulletData.damage * 2;
			else
				shields -= bulletData.damage;
			
			if(shields <= 0)
			{
				StopCoroutine("ShieldFlash");
				StartCoroutine("ShieldBreak");
			}
			else
			{
				StopCoroutine("ShieldFlash");
				StartCoroutine("ShieldFlash");
			}
		}
		else
		{
			// armour - armour piercing
			if(armour < 0)
				armour = 0;
			
			if(bulletData.armourPiercing < 0)
				bulletData.armourPiercing = 0;
				
			// Armour reduces damage only by the part the bullet's piercing does not cancel. With
			// armour 10, piercing 4 and damage 15, diff is 6 and 9 damage lands. With piercing 12,
			// diff is clamped to 0 and all 15 land.
			float diff = armour - bulletData.armourPiercing;
			
			if(diff < 0)
				diff = 0;
			
			// bullet damage - diff
			float finalDamage = bulletData.damage - diff;
			
			if(finalDamage < 0)
				finalDamage = 0;
			
			health -= finalDamage;
			
			// Hits within five frames of the last one add to the number already shown instead of
			// spawning a new one.
			if(damageNumber && Time.frameCount <= lastDamageFrame + 5)
				damageNumber.SetDamage(finalDamage + damageNumber.damage, new Color(1, 1, 1), transform.position);
			else
				damageNumber = GameController.ShowDamageNumbers(finalDamage, new Color(1, 1, 1), transform.position);
			
			lastDamageFrame = Time.frameCount;
			
			if(!fireImmune && bulletData.fireDPS > 0 && bulletData.fireDuration > 0)
				Burn(bulletData.fireDPS, bulletData.fireDuration);
			
			if(bulletData.slowAmount > 0 && bulletData.slowDuration > 0)
				Slow(bulletData.slowAmount, bulletData.slowDuration);
			
			// The armour break effect plays only on the hit that takes positive armour to zero or
			// below.
			if(!acidImmune && bulletData.armourReduction > 0)
			{
				if(armour > 0)
				{
					armour -= bulletData.armourReduction;
					
					if(armour <= 0)
					{
						myshieldBreakEffect.SetActive(true);
						myshieldBreakEffect.SendMessage("Play");
					}
				}

				// this will take care of the duration of armour reduction
				Acid(bulletData.armourReduction, 3);
			}
		}
		
		// This decrement happens on shield hits too, and it changes the bulletData object passed
		// in.
		bulletData.targetsPunchThrough--;
		
		if(health <= 0)
			Die();
		
		lastHitTime = Time.time;
	}
	
	public override void Die()
	{
		// Makes repeated calls harmless, so deaths are counted and loot dropped only once.
		if(!isAlive)
			return;
		
		isAlive = false;
		attackTarget = null;
		health = 0;
		
		if(anim)
			anim.Stop();
		
		// Adds one death to the last grid node and rebuilds the AvoidDeaths path map, so that map
		// reflects where monsters die.
		GridManager.aiPaths[(int)AIPathType.AvoidDeaths].deathsMap[lastNodeX, lastNodeY]++;
		GridManager.RegenerateMap((int)AIPathType.AvoidDeaths);
		
		Achievements.ReportEnemyDefeated();
		
		// Stores 1 under this monster's ID the first time it is defeated and leaves higher stored
		// values alone.
		if(MyPlayerPrefs.GetInt(monsterID) < 1)
			MyPlayerPrefs.SetInt(monsterID, 1);
		
		CacheManager.Instantiate(deathGib, transform.position, Quaternion.identity);

		// drop loot
		if(Random.value < dropRate)
			CacheManager.Instantiate(kaijuHeart, transform.position, Quaternion.Euler(90, 0, 0));

		sprite.GetComponent<Renderer>().enabled = false;
		diggerParticles.enableEmission = false;
		GetComponent<Collider>().enabled = false;
		
		MonsterController.RemoveMonster(gameObject, 1);
		// Coroutines are stopped last, which also ends a running Attack or shield effect.
		StopAllCoroutines();
	}
}
