/*
 * Runs a scripted boss fight chained by sprite-animation completion callbacks. A rising
 * camera-shake intro ends in an emerge, and each emerge starts ShootLoop with the current health
 * as its pattern. Hit stops the loop and live bullets, sends tentacles away and lowers health,
 * then leads either to death and the results screen or to escape and a fresh emerge. Each step
 * assigns AnimationCompleted rather than adding to it, so only the newest callback fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EndBoss : MonoBehaviour
{
	public GameObject 				bullet;					// bullet bill prefab
	public Transform 				shootPoint1; 			// pivot gun GameObject's Transform
	public Transform 				shootPoint2; 			// pivot gun GameObject's Transform
	public tk2dSpriteAnimator 		anim; 					// sprite animator
	/// <summary>
	/// Also selects the ShootLoop pattern; a value outside 1 to 3 matches no pattern and goes
	/// straight to tentacles.
	/// </summary>
	public int 						health = 3;				// how many times can we hit it?
	
	public AudioClip 				roar;
	public AudioClip 				bossRumble;
	
	public GameObject 			 	tentacle;
	public List<Tentacle>			tentacles = new List<Tentacle>();
	public Transform 				player;
	
	public IEnumerator Start ()
	{
		// Reset so entries set in the inspector never join the fight's list.
		tentacles = new List<Tentacle>();
		
		yield return new WaitForSeconds(3);
		
		// earthquake
		GetComponent<AudioSource>().PlayOneShot(bossRumble);
		// Shake strength rises 0.5, 0.7, 0.9 then 1.2, one second apart.
		Camera.main.SendMessage("CameraShake", 0.5f);
		yield return new WaitForSeconds(1);
		
		// earthquake
		Camera.main.SendMessage("CameraShake", 0.7f);
		yield return new WaitForSeconds(1);
		
		// earthquake
		Camera.main.SendMessage("CameraShake", 0.9f);
		yield return new WaitForSeconds(1);
		
		// emerge
		Camera.main.SendMessage("CameraShake", 1.2f);
		anim.Play("emerge");
		anim.AnimationCompleted = (animator, clip) => EmergeComplete();
		
		GetComponent<AudioSource>().PlayOneShot(roar);
	}
	
	public void EmergeComplete ()
	{
		// Started by name so StopBullets can end it with StopCoroutine("ShootLoop"); health is
		// copied into pattern, so a later Hit never changes a running loop.
		StartCoroutine("ShootLoop", health);
	}

	public IEnumerator ShootLoop (int pattern)
	{
		// Each cycle is 3 s idle, about 20 s of the pattern, tentacle summoning, then a 25 s wait.
		while (true)
		{
			// idle
			anim.Play("idle");
			
			yield return new WaitForSeconds(3);
			
			float 			startTime 	= Time.time;
			EnemyBullet 	bul 		= null;
			GameObject 		commander 	= GameObject.FindGameObjectWithTag("Commander");
			
			if (pattern == 1)
			{
				// 20 seconds of spinning shots
				while (Time.time - startTime < 20)
				{
					// Points turn 10 degrees a frame in opposite directions, each firing one
					// speed-10 bullet per frame, giving two counter-rotating spirals.
					shootPoint1.Rotate(Vector3.up * 10);
					bul = (EnemyBullet)CacheManager.Instantiate(bullet, shootPoint1.position, Quaternion.identity).GetComponent(typeof(EnemyBullet));
					bul.vel = shootPoint1.forward * 10;
					
					shootPoint2.Rotate(Vector3.up * -10);
					bul = (EnemyBullet)CacheManager.Instantiate(bullet, shootPoint2.position, Quaternion.identity).GetComponent(typeof(EnemyBullet));
					bul.vel = shootPoint2.forward * 10;
					
					yield return null;
				}
			}
			else
			if (pattern == 2)
			{
				shootPoint1.eulerAngles = new Vector3(0, 0, -1);
				shootPoint2.eulerAngles = new Vector3(0, 0, -1);
				
				// 20 seconds of aimed shotgun spreads at the commander
				while (Time.time - startTime < 20)
				{
					// Looked up again each volley in case the commander was missing or gone.
					if (!commander) commander = GameObject.FindGameObjectWithTag("Commander");
					if (commander)
					{
						shootPoint1.LookAt(commander.transform);
						shootPoint2.LookAt(commander.transform);
					}
					
					// Five bullets per point each second at speed 30, jittered up to 2 units and
					// flattened onto the ground plane.
					for (int i = 0; i < 5; i++)
					{
						bul = (EnemyBullet)CacheManager.Instantiate(bullet, shootPoint1.position, Quaternion.identity).GetComponent(typeof(EnemyBullet));
						bul.vel = shootPoint1.forward * 30 + Random.insideUnitSphere * 2;
						bul.vel.y = 0;
						
						bul = (EnemyBullet)CacheManager.Instantiate(bullet, shootPoint2.position, Quaternion.identity).GetComponent(typeof(EnemyBullet));
						bul.vel = shootPoint2.forward * 30 + Random.insideUnitSphere * 2;
						bul.vel.y = 0;
					}
					
					yield return new WaitForSeconds(1);
				}
			}
			else
			if (pattern == 3)
			{
				shootPoint1.eulerAngles = new Vector3(0, 180, 0);
				shootPoint2.eulerAngles = new Vector3(0, 180, 0);
				
				// 20 seconds of spraying bullets in a random spread
				while (Time.time - startTime < 20)
				{
					// Integer overload, so the yaw is a whole degree from 135 to 224, shared by
					// both points for each 5-shot burst.
					float rand = Random.Range(135, 225);
					shootPoint1.eulerAngles = new Vector3(0, rand, 0);
					shootPoint2.eulerAngles = new Vector3(0, rand, 0);
					
					for (int i = 0; i < 5; i++)
					{
						bul = (EnemyBullet)CacheManager.Instantiate(bullet, shootPoint1.position, Quaternion.identity).GetComponent(typeof(EnemyBullet));
						bul.vel = shootPoint1.forward * 19;
						bul.vel.y = 0;
						bul = (EnemyBullet)CacheManager.Instantiate(bullet, shootPoint2.position, Quaternion.identity).GetComponent(typeof(EnemyBullet));
						bul.vel = shootPoint2.forward * 19;
						bul.vel.y = 0;
						yield return new WaitForSeconds(0.13f);
					}
					
					yield return new WaitForSeconds(0.25f);
				}
			}
			
			// summon tentacles
			for (int i = 0; i < 6 - health; i++)
			{
				// Fewer hits left means more, faster spawns: health 3 gives 3 tentacles 3 s apart,
				// health 1 gives 5 tentacles 1 s apart.
				yield return new WaitForSeconds(health);
				
				// summon
				StartCoroutine(SpawnTentacle());
			}
			
			yield return new WaitForSeconds(25);
		}
	}
	
	public IEnumerator SpawnTentacle ()
	{
		Vector3 pos;
		while (true)
		{
			// Tries a ground-plane point within 25 units of the player, retrying each frame until
			// no collider lies within 0.68.
			pos = player.position + Random.insideUnitSphere * 25;
			pos.y = 0;
			
			// check if there is a monster spawned in this place
			Collider[] hitColliders = Physics.OverlapSphere(pos, 0.68f);
			if (hitColliders.Length == 0) break;
			
			yield return null;
		}
		
		tentacles.Add((Tentacle) MonsterController.SpawnMonster(tentacle, pos).GetComponent(typeof(Tentacle)));
	}
	
	public void Hit ()
	{
		StopBullets();
		
		// make tentacles run off
		foreach (Tentacle ts in tentacles)
			ts.Escape();
		
		tentacles.Clear();
		
		// reduce health
		health--;
		
		// roar
		GetComponent<AudioSource>().PlayOneShot(roar);
		
		// camera shake
		Camera.main.SendMessage("CameraShake", 0.5f);
		
		// play hit anim
		anim.Play("hit");
		
		// new callback
		anim.AnimationCompleted = (animator, clip) => HitComplete();
	}

	public void HitComplete ()
	{
		// Hit has already lowered health, so with the default 3 the third hit ends in Kill.
		if (health <= 0)
		{
			Kill();
		}
		else
		{
			// begin escape
			anim.Play("escape");
			anim.AnimationCompleted = (animator, clip) => EscapeComplete();
		}
	}
	
	public void EscapeComplete ()
	{
		anim.Play("emerge");
		anim.AnimationCompleted = (animator, clip) => EmergeComplete();
	}
	
	public void Kill ()
	{
		// kill endboss
		anim.Play("death");
		anim.AnimationCompleted = (animator, clip) => DeathComplete();
	}
	
	public void DeathComplete ()
	{
		Camera.main.BroadcastMessage("ShowResultsScreen", true);
	}
	
	public void StopBullets ()
	{
		StopCoroutine("ShootLoop");
		
		// cancel bullets
		GameObject[] 	bullets = GameObject.FindGameObjectsWithTag("EnemyBullet");
		EnemyBullet 	b;
		foreach (var bul in bullets)
		{
			b = (EnemyBullet)bul.GetComponent(typeof(EnemyBullet));
			if (b) StartCoroutine(b.Kill());
		}
	}
}
