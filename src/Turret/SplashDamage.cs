/*
 * The effect plays its particles when enabled and returns itself to CacheManager after life
 * seconds. SetData applies splash damage to monsters within the radius and destroys destructable
 * objects inside the hitMask sphere.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SplashDamage : MonoBehaviour {
	public LayerMask hitMask;
	
	public ParticleSystem particles;
	
	public float life = 2;
	
	public void SetData (BulletData data){
		// With zero or negative damage nothing is hit.
		if (data.damage > 0){
			// Damage Monsters inside radius
			for (int i=MonsterController.liveMonsters.Count-1;i>=0;i--){
				float d = Vector3.Distance(transform.position, MonsterController.liveMonsters[i].transform.position);
				if (d <= data.splashRadius){
					Monster m = MonsterController.liveMonsters[i].GetComponent<Monster>();
					if (m) m.Damage(data);
				}
			}
			
			// Destroy destructable objects in the splash
			Collider[] hitColliders = Physics.OverlapSphere(transform.position, data.splashRadius, hitMask);
			for (int i=0; i<hitColliders.Length;i++){
				DestructableObject o = hitColliders[i].GetComponent<DestructableObject>();
				if (o) o.Kill();
			}
		}
	}
		
	public void OnEnable () {
		particles.Play();
		StartCoroutine("YieldCache");
	}
	
	public IEnumerator YieldCache () {
		yield return new WaitForSeconds(life);
		CacheManager.Cache(gameObject);
	}
}
