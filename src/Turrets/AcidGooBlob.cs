/*
 * A lobbed acid projectile that flies for a time set by its turret's range and then splats. The
 * splat damages each live monster inside the splash radius and kills destructable objects in that
 * sphere. It skips the base coroutine loop and runs collision and movement each frame in Update
 * while data is set and the game is unpaused. Once stopped, it hides its model and enables its
 * collider. After splatlife seconds from launch, it returns itself to the CacheManager pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class AcidGooBlob : Bullet
{
	public ParticleSystem fireEffect;
	public ParticleSystem splatEffect;
	public AudioClip splatSound;
	/// <summary>
	/// This is measured in seconds from launch, not from the splat, and sets when the object is
	/// cached.
	/// </summary>
	protected float splatlife = 11;
	protected bool stopped;
	protected float startTime;
	
	/// <summary>
	/// Per-use state is reset here because pooled objects are re-enabled rather than created. The
	/// collider stays off until Splat.
	/// </summary>
	public virtual void  OnEnable (){
		stopped = false;
		GetComponent<Collider>().enabled = false;
		fireEffect.Play();
		model.enabled = true;
		startTime = Time.time;
	}

	public override IEnumerator UpdateLoop (){
		yield break;
	}
	public virtual void  Update (){
		if(data != null && !GameController.paused){
			TestCollision();
			Move();
		}
	}
	public override void  Move (){
	if(data == null) return;
		if(!stopped){
			model.enabled = true;
			model.transform.localPosition = new Vector3(0,1000 - myTransform.position.z,0);
			// Flight lasts turretRange/30 seconds, so a range of 60 gives 2 seconds before the
			// splat. While flying, velocity z drops by one unit per second.
			if( (Time.time - startTime) < data.turretRange/30){
				Vector3 newPos = myTransform.position + data.vel * Time.deltaTime;
				data.vel.z -= Time.deltaTime;
				myTransform.position = newPos;
			}else{
				Splat();
			}
		}else{
			model.enabled = false;
			if( (Time.time - startTime) > splatlife) CacheManager.Cache(gameObject);
		}

	}
	public override void  TestCollision (){
		if(stopped) return;
		RaycastHit hit = new RaycastHit();
		// The first ray casts straight down from 100 units above the blob. If nothing is under it,
		// a second ray along the last frame's path catches targets that were passed between
		// frames.
		if(Physics.Raycast(myTransform.position + Vector3.up * 100, Vector3.down*100, out hit, 100, layerMask.value)){
			Hit(hit.collider);
		}else{
			startOverMountains = false;
		//raycast along path to check for possible hit
			if(Time.timeScale > 0 && Time.deltaTime > 0){
			Vector3 prevPos = myTransform.position - data.vel * Time.deltaTime;
				if(Physics.Raycast(prevPos, data.vel, out hit, data.vel.magnitude*Time.deltaTime, layerMask.value)){
					myTransform.position = hit.point;
					Hit(hit.collider);
	
				}
			}
		}
	}
	public override void  Hit ( Collider col  ){
		if(stopped) return;
		Monster monster = col.GetComponent(typeof(Monster)) as Monster;
		if(monster){
			if(hitMonster != null){
					if(hitMonster.Contains(col.gameObject)) return;
					hitMonster.Add(col.gameObject);
			}
			//this is a monster, apply damage
			if(data.splashRadius <= 0 && data.damage > 0)monster.Damage(data);//direct hit
			if(monsterHit){
				GameObject effect = CacheManager.Instantiate(monsterHit, transform.position, myTransform.rotation);
				if(data.splashRadius > 0){
					SplashDamage script = effect.GetComponent(typeof(SplashDamage)) as SplashDamage;
					if(script)script.SetData(data);
				}
			}
			// A negative punch-through count splats on the first monster hit. Otherwise the blob
			// keeps flying, and hitMonster stops it from hitting the same monster twice.
			if(data.targetsPunchThrough < 0) Splat();
		}else if(!startOverMountains){
			//collided with something else
			DestructableObject destructable = col.GetComponent(typeof(DestructableObject)) as DestructableObject;
			if(destructable) destructable.Kill();
			Splat();
		}	
	}
	public virtual void  Splat (){
		if(stopped) return;
		stopped = true;
		if(data != null){
			// Splash damage is based on distance to each live monster and is separate from the
			// direct-hit rule in Hit. With a radius of zero, only monsters at the exact position
			// take damage.
			for (int i = MonsterController.liveMonsters.Count - 1; i >= 0; i--){
				float dist = Vector3.Distance(transform.position, MonsterController.liveMonsters[i].transform.position);
				if(dist <= data.splashRadius){
					Monster monster = MonsterController.liveMonsters[i].GetComponent(typeof(Monster)) as Monster;
					if(monster) monster.Damage(data);
				}
			}
			LayerMask destructableMask = 1048576; //Destructable
			Collider[] colliders = Physics.OverlapSphere(transform.position, data.splashRadius, destructableMask.value);
			for (int i = 0; i < colliders.Length; i++)
			{
				DestructableObject destructable = colliders[i].GetComponent(typeof(DestructableObject)) as DestructableObject;
				if(destructable) destructable.Kill();
			}
		}
		model.enabled = false;
		GetComponent<Collider>().enabled = true;
		splatEffect.Play();
		AudioManager.Play(splatSound, transform.position);
	}
	public override IEnumerator CleanUp (){
		yield break;
	}
}
