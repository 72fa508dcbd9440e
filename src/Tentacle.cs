/*
 * Drives a boss that starts burrowed, emerges after five seconds, then trades left and right
 * strikes until it dies or randomly escapes. OnEnable resets health and status effects and starts
 * EmergeAnim; the emerge clip's completion callback starts AIUpdate, which launches Attack
 * coroutines that call AttackEffect after a short delay. AttackEffect panics nearby people and
 * hurts the commander, buildings, player-tagged objects and props near the strike point. Escape
 * and Die both clear isAlive and play the escape clip; their completion callbacks remove the
 * monster, with rewards only after Die.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tentacle : BossZilla
{
	public ParticleSystem rockParticles;

	public Transform attackLeft;
	public Transform attackRight;
	public AudioClip emergeSound;
	public AudioClip diggingSound;
	public AudioClip attackSound;

	public float attackRange = 100;

	//---------------------------- Monster methods --------------------------------
	public override void OnEnable()
	{
		isAlive = true;

		health = maxHealth;
		armour = maxArmour;

		myAcidEffect.enableEmission = false;
		myshieldBreakEffect.SetActive(false);

		burnDPS = 0;
		burnTimer = 0;
		acidDPS = 0;
		acidTimer = 0;
		StartCoroutine("BurnUpdate");

		burrowed = true;
		StartCoroutine(EmergeAnim());
	}
	public virtual IEnumerator EmergeAnim()
	{
		AudioManager.Play(diggingSound, transform.position);
		rockParticles.enableEmission = true;
		yield return new WaitForSeconds(5);
		// Checked after the wait, so a tentacle whose health reached zero while burrowed never
		// emerges or starts AIUpdate.
		if(health > 0)
		{
			AudioManager.Play(emergeSound, transform.position);
			anim.Play("emerge");
			// The completion callback is the only trigger for EmergeComplete, so the AI loop
			// starts only once the emerge clip has finished.
			anim.AnimationCompleted = EmergeComplete;
		}
	}
	public virtual void EmergeComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		StartCoroutine("AIUpdate");
		rockParticles.enableEmission = false;
		burrowed = false;
	}
	public override IEnumerator AIUpdate()
	{
		while(isAlive)
		{
			anim.Play("idle");
			// Idle pause of 3 or 2.4 seconds with even odds.
			yield return new WaitForSeconds(Random.value <= 0.5f ? 3 : 2.4f);

			// Even odds pick which side strikes first; the other side follows 0.6 s later, so one
			// cycle lasts the idle pause plus 1.2 s.
			if(Random.value <= 0.5f)
			{
				StartCoroutine(Attack(true));
				yield return new WaitForSeconds(0.6f);
				StartCoroutine(Attack(false));
			}
			else
			{
				StartCoroutine(Attack(false));
				yield return new WaitForSeconds(0.6f);
				StartCoroutine(Attack(true));
			}

			yield return new WaitForSeconds(0.6f);
			// Only once damaged, each cycle has a 5% chance to escape; escaping ends the loop and
			// removes the monster without dropping rewards.
			if(health < maxHealth && Random.value > 0.95f)
			{
				Escape();
				break;
			}
		}
	}
	public virtual IEnumerator Attack(bool right)
	{
		if(isAlive)
		{
			AudioManager.Play(attackSound, transform.position);
			if(right) anim.Play("hit right");
				else anim.Play("hit left");
			anim.AnimationCompleted = AttackAnimCompleteDelegate;

			// Damage lands 0.3 s after the swing starts; AttackEffect rechecks isAlive because the
			// tentacle may die or escape during this wait.
			yield return new WaitForSeconds(0.3f);
			AttackEffect(right);
		}
	}

	public override void AttackAnimCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		// Returns to idle only while alive and not escaping, so a finishing strike never cuts off
		// the escape clip.
		if(!anim.IsPlaying("escape") && isAlive)
		{
			anim.AnimationCompleted = null;
			anim.Play("idle");
		}
	}
	public virtual void AttackEffect(bool right)
	{
		if(!isAlive) return;
		Vector3 attackPos = new Vector3();
		if(right)attackPos = attackRight.position;
		else attackPos = attackLeft.position;

		List<People> panickedGuys = new List<People>();
		GameObject p;
		foreach(GameObject pAdd in PeopleController.livePeopleNotInGroup)
		{
			p = pAdd;
			// Ranges are compared with squared distance, so panicRange and attackRange are squared
			// units; attackRange 100 means a radius of 10.
			if((p.transform.position - attackPos).sqrMagnitude < panicRange)
			{
				panickedGuys.Add((People)p.GetComponent(typeof(People)));
			}
		}
		foreach(GameObject gAdd in PeopleController.livePeopleInGroup)
		{
			p = gAdd;
			if((p.transform.position - attackPos).sqrMagnitude < panicRange)panickedGuys.Add((People)p.GetComponent(typeof(People)));
		}
		
		foreach(People g in panickedGuys)
		{
			g.Panic();
		}
		
		float dist = 0;
		GameObject comm = GameObject.FindGameObjectWithTag("Commander");
		if(comm)
		{
			dist = (attackPos - comm.transform.position).sqrMagnitude;
			if(dist < attackRange && comm.activeInHierarchy) ((Commander)comm.GetComponent(typeof(Commander))).Damage(this.gameObject);
		}

		GameObject[] possibleTargets = GameObject.FindGameObjectsWithTag("Building");

		DestructableObject destObject;
		foreach(GameObject t in possibleTargets)
		{
			if(!t.activeInHierarchy) continue;

			dist = (attackPos - t.transform.position).sqrMagnitude;
			if(dist < attackRange)
			{
				((Building)t.GetComponent(typeof(Building))).Damage(this);
			}
		}

		// Player-tagged objects are damaged through their Building component, like buildings.
		possibleTargets = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject t in possibleTargets)
		{
			if(!t.activeInHierarchy) continue;

			dist = (attackPos - t.transform.position).sqrMagnitude;
			if(dist < attackRange)
			{
				((Building)t.GetComponent(typeof(Building))).Damage(this);
			}
		}

		possibleTargets = GameObject.FindGameObjectsWithTag("Props");
		foreach(GameObject t in possibleTargets)
		{
			if(!t.activeInHierarchy) continue;

			dist = (attackPos - t.transform.position).sqrMagnitude;
			if(dist < attackRange)
			{
				destObject = (DestructableObject)t.GetComponent(typeof(DestructableObject));
				// Props without a DestructableObject component are skipped.
				if(destObject) destObject.Kill();
			}
		}
		
		CacheManager.Instantiate(attackEffect, attackPos, Quaternion.identity);
	}
	public override void PlayWalkAnim(){}
	public virtual void Escape()
	{
		if(!isAlive) return;
		isAlive = false;
		anim.Play("escape");
		anim.AnimationCompleted = NoKillEscape;
	}
	public override void Die()
	{
		if(!isAlive) return;
		isAlive = false;

		Achievements.ReportEnemyDefeated();
		// Marks this monster type as defeated in saved prefs; the stored value is raised to 1 only
		// when below 1.
		if(MyPlayerPrefs.GetInt(monsterID) < 1) MyPlayerPrefs.SetInt(monsterID, 1);

		attackTarget = null;

		anim.Play("escape");
		anim.AnimationCompleted = DeathAnimComplete;
	}
	public override void DeathAnimComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		// Drops six crystals and one heart at the death spot, rotated 90 degrees about x.
		for(int i = 0; i < 6; i++)
			CacheManager.Instantiate(crystal, this.transform.position, Quaternion.Euler(90.0f, 0.0f, 0.0f));
		
		CacheManager.Instantiate(kaijuHeart, this.transform.position, Quaternion.Euler(90.0f, 0.0f, 0.0f));
		
		// Stops the AI and burn coroutines before handing the object back to MonsterController.
		StopAllCoroutines();
		anim.AnimationCompleted = null;
		MonsterController.RemoveMonster(gameObject);
	}
	public virtual void NoKillEscape(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		StopAllCoroutines();
		anim.AnimationCompleted = null;
		MonsterController.RemoveMonster(gameObject);
	}
	//---------------------------- End Monster methods------------------------------
}
