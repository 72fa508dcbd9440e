/*
 * Animation and attack logic for a monster whose behaviour changes with the terrain under it.
 * PlayWalkAnim switches between submerged and walking clips by facing direction, toggles wake and
 * shallow-water particles, and plays a splash when the monster enters or leaves water. Attack
 * panics nearby people once, then loops each frame while a target exists and health remains: on
 * land it plays the attack clip and stops the rigidbody; in water it panics people again and hits
 * the target directly at most once per second. BurnUpdate only hides the burn effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaterMonster : Monster{

	public ParticleSystem splashParticles;

	[HideInInspector]
	public bool wasInWater; //Set to true the next frame he is underwater
	
	//walking particles
	public ParticleSystem wakeParicles;
	public ParticleSystem splashingParticles;

	private float lastAttack;

	//---------------------------- Monster methods --------------------------------
	public override void PlayWalkAnim()
	{
		if(anim){
			if(currentTerrainType == TerrainType.Water){
				// wasInWater keeps the previous call's state, so the splash plays only on the call
				// where terrain switches to or from Water.
				if(!wasInWater) PlaySplash();
				wasInWater = true;
				wakeParicles.enableEmission = true;
				// Non-positive z movement selects the back-facing clip; a clip is started only if
				// not already playing so it does not restart every frame.
				if(moveDirection.z <= 0){
					if(!anim.IsPlaying("submerged back"))
					{
						anim.Play("submerged back");
						anim.AnimationCompleted = null;
					}
				}else{
					if(!anim.IsPlaying("submerged"))
					{
						anim.Play("submerged");
						anim.AnimationCompleted = null;
					}
				}
				splashingParticles.enableEmission = false;
			}
			else{
				// Shallow water shows splashing but no wake; deep water shows the wake instead.
				if(currentTerrainType == TerrainType.ShallowWater) splashingParticles.enableEmission = true;
				else splashingParticles.enableEmission = false;
				if(wasInWater) PlaySplash();
				wasInWater = false;
				wakeParicles.enableEmission = false;
				if(moveDirection.z <= 0){
					if(!anim.IsPlaying("walk back"))
					{
						anim.Play("walk back");
						anim.AnimationCompleted = null;
					}
				}else{
					if(!anim.IsPlaying("walk"))
					{
						anim.Play("walk");
						anim.AnimationCompleted = null;
					}
				}			
			}
		}
	}

	public override IEnumerator BurnUpdate()
	{
		// Ends at once after hiding the burn effect, overriding the base BurnUpdate.
		burnEffect.enableEmission = false;
		yield break;
	}
	public virtual void PlaySplash()
	{
		splashParticles.Play();
	}
	public override IEnumerator Attack()
	{
		List<People> panickedGuys = new List<People>();
		GameObject p;
		foreach(GameObject pAdd in PeopleController.livePeopleNotInGroup)
		{
			p = pAdd;
			if((p.transform.position - transform.position).sqrMagnitude < panicRange)
			{
				panickedGuys.Add((People)p.GetComponent(typeof(People)));
			}
		}
		foreach(GameObject gAdd in PeopleController.livePeopleInGroup)
		{
			p = gAdd;
			if((p.transform.position - transform.position).sqrMagnitude < panicRange)panickedGuys.Add((People)p.GetComponent(typeof(People)));
		}
		
		foreach(People g in panickedGuys)
		{
			g.Panic();
		}

		while(attackTarget && health > 0)
		{
			// On land this loop only replays the attack clip each frame and zeroes velocity,
			// holding the monster in place while the target stays active.
			if(currentTerrainType != TerrainType.Water) //land zilla
			{
				if(!attackTarget.activeInHierarchy)
				{
					attackTarget = null;
					yield break;
				}
				else
				{
					if(anim)
					{
						if(moveDirection.z <= 0) anim.Play("attack back");
						else anim.Play("attack");
						anim.AnimationCompleted = AttackAnimCompleteDelegate;
					}
					GetComponent<Rigidbody>().velocity = Vector3.zero;
				}
			}
			else if(Time.time - lastAttack > 1) //water zilla
			{
				lastAttack = Time.time;
				// These exits end the coroutine without clearing attackTarget, unlike the land
				// branch.
				if(!attackTarget)				yield break;
				if(!attackTarget.activeInHierarchy)	yield break;
				
				List<People> panickedGuys2 = new List<People>();
				GameObject p2;
				foreach(GameObject pAdd in PeopleController.livePeopleNotInGroup)
				{
					p2 = pAdd;
					if((p2.transform.position - transform.position).sqrMagnitude < panicRange)
					{
						panickedGuys2.Add((People)p2.GetComponent(typeof(People)));
					}
				}
				foreach(GameObject gAdd in PeopleController.livePeopleInGroup)
				{
					p2 = gAdd;
					if((p2.transform.position - transform.position).sqrMagnitude < panicRange)panickedGuys2.Add((People)p2.GetComponent(typeof(People)));
				}
				
				foreach(People g in panickedGuys2)
				{
					g.Panic();
				}

				// A target with a Building component takes damage; otherwise a DestructableObject
				// target is killed outright.
				Building b = (Building)attackTarget.GetComponent(typeof(Building));
				if(b) b.Damage(this);
				else
				{
					DestructableObject d = (DestructableObject)attackTarget.GetComponent(typeof(DestructableObject));
					if(d) d.Kill();
				}
			}
			yield return 0;
		}
		yield break;
	}
	//---------------------------- End Monster methods------------------------------
}
