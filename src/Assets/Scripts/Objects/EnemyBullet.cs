/*
 * Moves a bullet along the ground plane each frame, raycasts over the distance moved to catch
 * hits, damages any People struck, and hands itself to CacheManager.Cache after a hit or when its
 * life runs out. OnEnable re-shows the sprite and restarts both loops, so the object can be
 * enabled again later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyBullet : MonoBehaviour
{
	public Vector3 			vel;
	public float 			life = 10;
	public LayerMask 		layerMask;
	public ParticleSystem 	particles;
	public ParticleSystem 	hitFX;
	public Renderer 		sprite;

	public void OnEnable ()
	{
		if (sprite) sprite.enabled = true;
		
		Vector3 			p 		= transform.position;
		p.y = 0;
		transform.position = p;
		
		StartCoroutine("UpdateLoop");
		StartCoroutine("LifeTimer");
	}
	
	public IEnumerator UpdateLoop ()
	{
		// movement is kept on the ground plane
		
		// spawn trail
		particles.enableEmission = true;
		
		while (true)
		{
			vel.y = 0;
			transform.position += vel * Time.deltaTime;
			
			RaycastHit hit = new RaycastHit();
			
			// dont raycast if the game is frozen
			if (Time.timeScale > 0 && Time.deltaTime > 0)
			{
				// at least one frame's worth of raycast
				Vector3 p1 = transform.position - vel * Time.deltaTime;
				
				// Casts from last frame's position over exactly this frame's travel, so a fast
				// bullet cannot skip a thin collider.
				if (Physics.Raycast(p1, vel, out hit, vel.magnitude * Time.deltaTime, layerMask))
				{
					// snap to the hit point
					transform.position = hit.point;
					
					// blam
					StartCoroutine("Hit", hit.collider);
				}
			}
			
			yield return null;
		}
	}
	
	public void Hit (Collider col)
	{
		People p = (People)col.GetComponent(typeof(People));
		if (p) p.Damage(gameObject);
		
		hitFX.Emit(5);
		StartCoroutine(Kill());
	}
	
	public IEnumerator LifeTimer ()
	{
		yield return new WaitForSeconds(life);
		
		// fade away
		particles.enableEmission = false;
		yield return new WaitForSeconds(0.2f);
		
		CacheManager.Cache(gameObject);
	}
	
	public IEnumerator Kill ()
	{
		if (sprite) sprite.enabled = false;
		
		// stop loop
		StopCoroutine("UpdateLoop");
		particles.enableEmission = false;
		yield return new WaitForSeconds(0.2f);
		
		CacheManager.Cache(gameObject);
	}
}
