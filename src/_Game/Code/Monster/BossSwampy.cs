/*
 * Changes the boss walk clips by terrain. In deep water it swaps to submerged clips and splashes
 * once on entry, while shallow water and land share the walk clips. Front or back clips follow the
 * sign of moveDirection.z. Burning is reduced to switching off its particles.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class BossSwampy : BossZilla {
	public ParticleSystem splashParticles;
	
	bool wasInWater;
	
	// Constructor
	public BossSwampy () {
	}
	
	public override void PlayWalkAnim () {
		if(anim){
			// Leaving deep water clears the flag, so the next entry splashes again. The splash
			// fires only on the change into Water, not every frame.
			if(currentTerrainType != TerrainType.Water) wasInWater = false;
			if(moveDirection.z <= 0){
				if(currentTerrainType == TerrainType.Water){
					if(!wasInWater) PlaySplash();
					wasInWater = true;
					if(!anim.IsPlaying("submerged")){
						anim.Play("submerged");
						// Clearing the callback stops a handler set by an earlier clip, such as
						// the attack one, from firing when this clip ends.
						anim.AnimationCompleted = null;
					}
				}else if(currentTerrainType == TerrainType.ShallowWater){
					if(!anim.IsPlaying("walk")){
						anim.Play("walk");
						anim.AnimationCompleted = null;
					}
				}else{
					if(!anim.IsPlaying("walk")){
						anim.Play("walk");
						anim.AnimationCompleted = null;
					}
				}
			}else{
				if(currentTerrainType == TerrainType.Water){
					if(!wasInWater) PlaySplash();
					wasInWater = true;
					if(!anim.IsPlaying("submerged back")){
						anim.Play("submerged back");
						anim.AnimationCompleted = null;
					}
				}else if(currentTerrainType == TerrainType.ShallowWater){
					if(!anim.IsPlaying("walk back")){
						anim.Play("walk back");
						anim.AnimationCompleted = null;
					}
				}else{
					if(!anim.IsPlaying("walk back")){
						anim.Play("walk back");
						anim.AnimationCompleted = null;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Switches off the burn particles and ends at once, so this boss never shows the fire effect.
	/// </summary>
	public override IEnumerator BurnUpdate () {
		burnEffect.enableEmission = false;
		yield break;
	}
	
	public virtual void PlaySplash () {
		splashParticles.Play();
	}
}
