/*
 * Drives a boss with front and back sprite clips, picked by the sign of moveDirection.z. Init
 * moves the acid and shield-break effects behind it and turns physics back on. Attack holds the
 * boss still while a target stays active. Death takes three steps: Die freezes the body and plays
 * the death clip, the clip's completion callback starts DeathAnim, and DeathAnim fades the sprite,
 * drops crystals and the heart, then removes the monster.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class BossZilla : Monster {
	public GameObject crystal;
	
	// Constructor
	public BossZilla () {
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
		// Undoes the kinematic freeze that Die applies, so a boss that is initialised again can
		// move.
		if(r) r.isKinematic = false;
	}	
	
	public override IEnumerator Attack(){
		// Runs one pass per frame until the target is lost, health runs out or Die clears isAlive.
		// A deactivated target is dropped.
		while(attackTarget && health > 0 && isAlive){
			if(!attackTarget.activeInHierarchy){
				attackTarget = null;
				break;
			}
		
			if(anim){
				if(moveDirection.z <= 0){
					anim.Play("attack");
				}else{
					anim.Play("attack back");
				}
				anim.AnimationCompleted = AttackAnimCompleteDelegate;
			}
			// Zeroing velocity every frame holds the boss in place while it attacks.
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			
			yield return null;			
		}
	}
	
	public override void PlayWalkAnim () {
		if(anim && isAlive){
			if(moveDirection.z <= 0){
				if(!anim.IsPlaying("walk")) anim.Play("walk");				
			}else{
				if(!anim.IsPlaying("walk back")) anim.Play("walk back");				
			}
			anim.AnimationCompleted = null;
		}
	}	
	
	public override void Die (){
		if(!isAlive) return;

		isAlive = false;
		// Ends any running AI or attack coroutine on this component before the death clip starts.
		StopAllCoroutines();		
		
		Rigidbody r = (Rigidbody)GetComponent(typeof(Rigidbody));
		if(r){
			r.velocity = Vector3.zero;
			r.isKinematic = true;
		}
		
		Achievements.ReportEnemyDefeated();
		if(MyPlayerPrefs.GetInt(monsterID) < 1) MyPlayerPrefs.SetInt(monsterID, 1);
		attackTarget = null;
		if(moveDirection.z <= 0){
			anim.Play("death");
		}else{
			anim.Play("death back");
		}
		// Removal waits for this callback. DeathAnimComplete starts the fade, and the fade removes
		// the monster.
		anim.AnimationCompleted = DeathAnimComplete;		
	}
	
	public virtual void DeathAnimComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		isAlive = false;
		StopAllCoroutines();
		anim.AnimationCompleted = null;
		
		tk2dBaseSprite s = sprite.Sprite;
		StartCoroutine(DeathAnim(s));
	}
	
	public virtual IEnumerator DeathAnim(tk2dBaseSprite s) {
		yield return new WaitForSeconds(2f);		
		
		while (s.color.a > 0){
			yield return null;
			Color c = s.color;
			// Alpha drops by one per second, so a fully opaque sprite fades in about one second
			// after the two-second wait.
			c.a -= Time.deltaTime;
			s.color = c;
		}
		for(int i = 0; i < 20; i++)
			if(crystal) CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90,0,0));
			
		if(kaijuHeart) CacheManager.Instantiate(kaijuHeart, transform.position, Quaternion.Euler(90,0,0));
		
		// Full opacity is restored before removal, so the object is not left transparent.
		s.color = Color.white;
		MonsterController.RemoveMonster(gameObject);
	}
}
