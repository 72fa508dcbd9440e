/*
 * A short-lived acid spray particle. Init gives it a random colour between two colours, zero scale
 * and a random horizontal jitter to its velocity. Move grows the sprite toward targetScale, fades
 * it during its last quarter second, and damps its velocity every frame until rndLife has passed.
 * Hitting a monster damages it and spawns a hit effect. Cleanup then hides the particle and
 * returns it to the pool two seconds later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AcidSpray : Bullet {
	public tk2dSprite sprite;
	public Color colourA;
	public Color colourB;
	public Vector3 targetScale = new Vector3(0.3f, 0.3f,1);
	public float xGrowth = 0.1f;
	public float yGrowth = 0.2f;
	public float spread = 2;
	public float armourReduction;
	public override void  Init (){
		sprite.color = new Color(Random.Range(colourA.r, colourB.r), Random.Range(colourA.g, colourB.g), Random.Range(colourA.b, colourB.b));
		sprite.scale = new Vector3(0,0,1);
		// This adds jitter of up to spread units in any direction, then zeroes y to keep motion on
		// the ground plane.
		data.vel += Random.insideUnitSphere * spread;
		data.vel.y = 0;
		if(audioClip)AudioManager.Play(audioClip, transform.position);
	}
	
	public override void  Hit ( Collider col  ){
		Monster monster = col.GetComponent(typeof(Monster)) as Monster;
		if(monster){
			if(hitMonster != null){
					if(hitMonster.Contains(col.gameObject)) return;
					hitMonster.Add(col.gameObject);
			}
			//this is a monster, apply damage
			monster.Damage(data);
			if(monsterHit){
				GameObject effect = CacheManager.Instantiate(monsterHit, transform.position, Quaternion.identity);
			    effect.SendMessage("SetData", data, SendMessageOptions.DontRequireReceiver);
			}
			StartCoroutine(CleanUp());
		}else if(!startOverMountains){
			//collided with something else
			col.SendMessage("Hit", SendMessageOptions.DontRequireReceiver);
			StartCoroutine(CleanUp());
		}
	}
	
	public override void  Move (){
	if(data == null) return;
		float age = Time.time - fireTime;
		Vector3 scale = sprite.scale;
		if(age > rndLife){
			StartCoroutine(CleanUp());
		}else{
			if(age < rndLife - 0.25f){
				scale.x = Mathf.Clamp(scale.x + xGrowth*Time.deltaTime, 0, targetScale.x);
				scale.y = Mathf.Clamp(scale.y + yGrowth*Time.deltaTime, 0, targetScale.y);
			}else{
				Color colour = sprite.color;
				colour.a = colour.a - Time.deltaTime*4;
				sprite.color = colour;
			}
			sprite.scale = scale;
			// Velocity is damped at 1.5 per second, so at 60 fps it is scaled by 0.975 each frame.
			data.vel *= 1 - Time.deltaTime*1.5f;
			Vector3 newPos = myTransform.position + data.vel * Time.deltaTime;
			myTransform.position = newPos;
		}
	}
	
	public override IEnumerator CleanUp (){
			sprite.scale = Vector3.zero;
			if(bulletHit)CacheManager.Instantiate(bulletHit, transform.position, Quaternion.identity);
			// Clearing data makes Move return early during the two-second wait.
			data = null;
			StopCoroutine("UpdateLoop");
	        if(model) model.enabled = false;
	        if(trail) trail.enableEmission = false;
			yield return new WaitForSeconds(2);
			CacheManager.Cache(gameObject);
	}
}
