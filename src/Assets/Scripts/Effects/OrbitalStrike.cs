/*
 * Runs a delayed area-damage strike each time the object is enabled. OnEnable scatters the
 * sub-lasers, hides every laser, reports the achievement and starts DelayedEffect. DelayedEffect
 * switches on the main laser, then the first three sub-lasers one after another, and starts a
 * CheckHit at each laser's position. Each CheckHit plays the sound, waits two seconds and damages
 * the live monsters within range. Five seconds after the third sub-laser, the object is handed to
 * CacheManager.Cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class OrbitalStrike : MonoBehaviour
{
	public GameObject mainLaser;
	public GameObject[] subLasers;
	public float damage = 100;
	public float range = 10;
	public AudioClip sfx;
	
	public virtual void  OnEnable ()
	{
		for (int i = 0; i < subLasers.Length; i++)
		{
			//offset the local position ofeach sublaser within a square
			//laser location require slight offset to prevent clipping or destorting the cone
			Vector2 pos = Random.insideUnitCircle * 6;
			Vector3 newlocalPosition = subLasers[i].transform.localPosition;
			float offsetScale = 1.5f;
			newlocalPosition.x = pos.x * offsetScale;
			subLasers[i].transform.localPosition = newlocalPosition;
			newlocalPosition = subLasers[i].transform.localPosition;
			newlocalPosition.z = pos.y; //this is z on purpose, edge of circle will yield a isometric square
			subLasers[i].transform.localPosition = newlocalPosition;
			subLasers[i].SetActive(false);
		}
		mainLaser.SetActive(false);
		
		//Report achievement
		Achievements.ReportOrbitalStrike();
		
		StartCoroutine (DelayedEffect());
		
	}
	
	/// <summary>
	/// Indexes subLasers 0 to 2 directly, so the array needs at least three entries.
	/// </summary>
	public virtual IEnumerator  DelayedEffect ()
	{
		yield return new WaitForSeconds(0.5f);
		mainLaser.SetActive(true);
		StartCoroutine (CheckHit(mainLaser.transform.position));
		// The first sub-laser follows the main laser after 1.8 to 2.2 seconds, and each later one
		// after 0.1 to 0.5 seconds.
		yield return new WaitForSeconds(Random.Range(1.8f, 2.2f));
		subLasers[0].SetActive(true);
		StartCoroutine (CheckHit(subLasers[0].transform.position));
		yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
		subLasers[1].SetActive(true);
		StartCoroutine (CheckHit(subLasers[1].transform.position));
		yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
		subLasers[2].SetActive(true);
		StartCoroutine (CheckHit(subLasers[2].transform.position));
		yield return new WaitForSeconds(5.0f);
		CacheManager.Cache (this.gameObject);
	
	}
	
	public virtual IEnumerator CheckHit ( Vector3 pos  )
	{
		AudioManager.Play(sfx);
		yield return new WaitForSeconds(2.0f);
		// Backwards iteration keeps the remaining indices valid if an entry is removed from the
		// list while the loop runs.
		for(int i = MonsterController.liveMonsters.Count - 1; i >= 0; i-- )
		{
			float dist = Vector3.Distance(MonsterController.liveMonsters[i].transform.position,pos);
			// Flooring the distance at 1 keeps damage/dist from dividing by zero; e.g. damage 100
			// deals 25 at distance 4 and 100 at distance 0.5.
			if(dist < 1) dist = 1;
			if(dist < range)
			{
				
				float damageDealt = Mathf.Clamp(damage/dist, 0, damage); 
				//check achievements	killed a boss with orbital strike
				BossZilla boss = MonsterController.liveMonsters[i].GetComponent<BossZilla>();
				// The check runs before Damage, so the achievement is reported when this hit is
				// enough to take the boss's health to zero or below.
				if(boss && boss.health <= damageDealt) Achievements.ReportAchievement(10);
				
				MonsterController.liveMonsters[i].GetComponent<Monster>().Damage(damageDealt, true);
			} 
			
			
		}
	
	}
	
}
