/*
 * Models a chick that starts inside an egg and hatches after taking damage. While shelled it uses
 * the egg clips, full armour and the low accel and damage values set by Init. Either Damage
 * overload starts the smash clip once health falls below half; the bullet overload also starts it
 * once armour is gone. While the smash plays, isShellBreaking blocks Attack and PlayWalkAnim. When
 * the clip ends, ShellBreakComplete hatches the chick with no armour and higher speed and damage.
 * Hits landing within 5 frames of each other add into one damage number.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class DevilChick : Monster {
	/// <summary>
	/// True until ShellBreakComplete. It picks the egg clip set.
	/// </summary>
	public bool inShell = true;
	/// <summary>
	/// Set while the smash clip plays, so other clips don't replace it or its callback.
	/// </summary>
	public bool isShellBreaking = false;

	// Constructor
	public DevilChick () {
	}
	
	public override void Init () {
		inShell = true;
		
		armour = maxArmour;
		accel = 0.5f;
		damage = 0.4f;	
		
		isShellBreaking = false;
	}	
	
	public override IEnumerator Attack(){
		// isShellBreaking ends the loop, so the smash clip runs to the end and the chick hatches.
		while(attackTarget && health > 0 && !isShellBreaking){
			if(!attackTarget.activeInHierarchy){
				attackTarget = null;
				break;
			}
			
			if(anim){
				if(inShell){
					if(moveDirection.z <= 0){
						if(!anim.IsPlaying("attack egg")) anim.Play("attack egg");
					}else{
						if(!anim.IsPlaying("attack egg back")) anim.Play("attack egg back");
					}
				}else{
					if(moveDirection.z <= 0){
						if(!anim.IsPlaying("attack")) anim.Play("attack");
					}else{
						if(!anim.IsPlaying("attack back")) anim.Play("attack back");
					}
				}
				anim.AnimationCompleted = AttackAnimCompleteDelegate;
			}
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			
			yield return null;			
		}
	}
	
	public override void PlayWalkAnim () {
		if(anim && !isShellBreaking){
			if(inShell){
				if(moveDirection.z <= 0){
					if(!anim.IsPlaying("walk egg")) anim.Play("walk egg");				
				}else{
					if(!anim.IsPlaying("walk egg back")) anim.Play("walk egg back");				
				}
			}else{
				if(moveDirection.z <= 0){
					if(!anim.IsPlaying("walk")) anim.Play("walk");				
				}else{
					if(!anim.IsPlaying("walk back")) anim.Play("walk back");				
				}
			}
			anim.AnimationCompleted = null;
		}
	}
	
    public override void Damage (float points, bool showDamageNumbers) {
        health -= points;
		// A hit within 5 frames of the last one adds into the shown number rather than making a
		// new one. For example, 3 and then 2 two frames later shows 5.
		if(damageNumber && Time.frameCount <= lastDamageFrame+5){
			damageNumber.SetDamage(points + damageNumber.damage, new Color(1, 1, 1), transform.position);
		}else{
			damageNumber = GameController.ShowDamageNumbers(points, new Color(1, 1, 1), transform.position);
		}
        lastDamageFrame = Time.frameCount;
		
		// With maxHealth 100, the shell breaks once health drops below 50. The IsPlaying check
		// keeps the smash clip from restarting on every hit.
		if(health < maxHealth / 2 && inShell){
			if(moveDirection.z <= 0){
				if(!anim.IsPlaying("smash")){
					anim.Play("smash");
					isShellBreaking = true;
					anim.AnimationCompleted = (x,y) => ShellBreakComplete();
				}
			}else{
				if(!anim.IsPlaying("smash back")){
					anim.Play("smash back");
					isShellBreaking = true;
					anim.AnimationCompleted = (x,y) => ShellBreakComplete();
				}
			}
		}
        if (health <= 0) Die();
    }
    public override void Damage (BulletData bulletData) {
        // Negative armour and piercing are set to 0 first. Reduction is armour minus piercing,
        // floored at 0, and true damage is damage minus reduction, floored at 0. For example,
        // armour 3, piercing 1 and damage 5 give 3 true damage.
        armour = (armour < 0) ? 0 : armour;
        bulletData.armourPiercing = (bulletData.armourPiercing < 0) ? 0 : bulletData.armourPiercing;
        float damageReduction = armour - bulletData.armourPiercing;
        damageReduction = (damageReduction < 0) ? 0 : damageReduction;
        float trueDamage = bulletData.damage - damageReduction;
        trueDamage = (trueDamage < 0) ? 0 : trueDamage;
        health -= trueDamage;
		
		if(damageNumber && Time.frameCount <= lastDamageFrame+5){
			damageNumber.SetDamage(trueDamage + damageNumber.damage, new Color(1, 1, 1), transform.position);
		}else{
			damageNumber = GameController.ShowDamageNumbers(trueDamage, new Color(1, 1, 1), transform.position);
		}
        lastDamageFrame = Time.frameCount;

        // Fire and slow apply only when both strength and duration are above zero.
        if (!fireImmune && bulletData.fireDPS > 0 && bulletData.fireDuration > 0)	Burn(bulletData.fireDPS, bulletData.fireDuration);

        if (bulletData.slowAmount > 0 && bulletData.slowDuration > 0) Slow(bulletData.slowAmount, bulletData.slowDuration);

        if (!acidImmune && bulletData.armourReduction > 0) {
			// Acid only lowers armour that is still above 0. Crossing to 0 or below plays the
			// shield-break effect, and later hits don't replay it because armour is no longer
			// above 0.
			if(armour > 0){
				armour -= bulletData.armourReduction;
				if(armour <= 0){
					myshieldBreakEffect.SetActive(true);
					myshieldBreakEffect.SendMessage("Play");
				}
			}
            Acid(bulletData.armourReduction, 3.0f);
		}
				
		// Each hit uses up one of the bullet's punch-through targets.
		bulletData.targetsPunchThrough--;
        if (health <= 0) Die();	
			
		// Unlike the other overload, this one also breaks the shell when armour is gone, even at
		// full health.
		if(health < maxHealth / 2 || armour <= 0){
			if(inShell){
				if(moveDirection.z <= 0){
					if(!anim.IsPlaying("smash")){
						anim.Play("smash");
						isShellBreaking = true;
						anim.AnimationCompleted = (x,y) => ShellBreakComplete();
					}
				}else{
					if(!anim.IsPlaying("smash back")){
						anim.Play("smash back");
						isShellBreaking = true;
						anim.AnimationCompleted = (x,y) => ShellBreakComplete();
					}
				}
			}
		}		
    }
	
	/// <summary>
	/// Hatching removes armour and raises accel from 0.5 to 3 and damage from 0.4 to 1. Init puts
	/// back the shell values.
	/// </summary>
	public virtual void ShellBreakComplete () {
		isShellBreaking = false;
		inShell = false;
		armour = 0;
		accel = 3f;
		damage = 1f;
	}
}
