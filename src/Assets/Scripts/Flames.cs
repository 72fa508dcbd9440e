/*
 * Emits flame particles for life seconds, stops emitting, waits 1.5 s for the particles to clear,
 * then returns itself to the cache. While it is active, every Monster inside the trigger takes
 * FlameDamage on each physics step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Flames : MonoBehaviour
{
	public ParticleSystem particle;
	public float life = 4.0f;
	public LayerMask hitLayer;
	public float damage = 1.0f; 
	
	public virtual void OnEnable()
	{
		StartCoroutine(Play());
	}
	
	public virtual void SetData(BulletData data)
	{

	}
	 
	public virtual IEnumerator Play()		
	{
		particle.enableEmission = true;
		
		yield return new WaitForSeconds(life);
		
		particle.enableEmission = false;

		yield return new WaitForSeconds(1.5f); 
		
		CacheManager.Cache(gameObject); 
	}
	
	public virtual void OnTriggerStay(Collider other)
	{
		Monster monster = (Monster)other.GetComponent(typeof(Monster));
		if (monster) monster.FlameDamage(damage, true); 
	}
}
