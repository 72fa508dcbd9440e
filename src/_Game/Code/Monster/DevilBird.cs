/*
 * Adds egg laying to the boss. Init starts SpawnLoop, which tries to lay every spawnTime seconds
 * when there is no target. It sets isLaying and plays the lay clip, and when the clip ends
 * LayCompleted spawns and flings a baby. While isLaying is set, AIUpdate skips Move and
 * PlayWalkAnim leaves the clip alone. A target clears isLaying.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class DevilBird : BossZilla {
	public float spawnTime = 8f;
	public GameObject devilBirdBaby;
	
	bool isLaying;
	
	// Constructor
	public DevilBird () {
	}
	
	public override void Init () {
		//put the particle effects behind the monster
		Vector3 acidPosition = myAcidEffect.transform.position;
		acidPosition.z = acidPosition.z + 1;
		myAcidEffect.transform.position = acidPosition;
		
		Vector3 shieldBreakPosition = myshieldBreakEffect.transform.position;
		shieldBreakPosition.z = shieldBreakPosition.z + 1;
		myshieldBreakEffect.transform.position = shieldBreakPosition;
		
		isAlive = true;
		Rigidbody r = (Rigidbody)GetComponent(typeof(Rigidbody));
		if(r) r.isKinematic = false;
		// Stopping by name first keeps a repeated Init from running two spawn loops. The string
		// form lets StopCoroutine match the StartCoroutine call.
		StopCoroutine("SpawnLoop");
		StartCoroutine("SpawnLoop");
	}
	
	public override IEnumerator AIUpdate(){
		while(isAlive)
		{
			yield return StartCoroutine(Attack());
			// A target cancels laying, so the bird moves again after attacking.
			if(attackTarget) isLaying = false;
			if(!isLaying) yield return StartCoroutine(Move());
			yield return null;
		}
	}
	
	public virtual IEnumerator SpawnLoop() {
		while(isAlive){
			yield return new WaitForSeconds(spawnTime);
			// While attacking, this interval passes without laying, and the next try comes
			// spawnTime seconds later.
			if(attackTarget) continue;
						
			isLaying = true;
			if(moveDirection.z <= 0){
				anim.Play("lay");
			}else{
				anim.Play("lay back");
			}
			anim.AnimationCompleted = (x,y) => LayCompleted();
		}
	}
	
	public virtual void LayCompleted () {
		if(!isAlive) return;
		
		isLaying = false;
		GameObject instance = MonsterController.SpawnMonster(devilBirdBaby, transform.position);
		// insideUnitSphere times 10 with y zeroed gives a launch in a random horizontal direction
		// at under 10 units per second.
		Vector3 p = UnityEngine.Random.insideUnitSphere * 10f;
		p.y = 0;
		((Rigidbody)instance.GetComponent(typeof(Rigidbody))).velocity = p;
	}
	
	public override void PlayWalkAnim () {
		// Skipping while laying keeps the walk clip from replacing the lay clip and its
		// LayCompleted callback.
		if(anim && isAlive && !isLaying){
			if(moveDirection.z <= 0){
				if(!anim.IsPlaying("walk")) anim.Play("walk");				
			}else{
				if(!anim.IsPlaying("walk back")) anim.Play("walk back");				
			}
			anim.AnimationCompleted = null;
		}
	}
}
