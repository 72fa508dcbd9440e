/*
 * Drives a boss monster that feeds on large crystals and, once killed, fades out and scatters
 * crystals and a heart. Each frame Update reads the crystals tagged in the scene, the boss's
 * health and the stuck flag, and sets isEating, isIdle and the AI path type. It then drives the
 * eat particles and the eat-in, idle and eat-out clips. Animation callbacks set eatOutComplete,
 * and AIUpdate runs attacking and moving only after eating has fully ended. StuckCheck sets the
 * flag that makes Update stop feeding and hunt turrets instead.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LatteGoat : BossZilla
{
	
	private bool isEating;
	/// <summary>
	/// Starts true (see the constructor) so that AIUpdate and PlayWalkAnim are not held back before
	/// the first meal. It goes false while any eat animation is in progress and becomes true again
	/// only in EatOutComplete.
	/// </summary>
	private bool eatOutComplete;
	public ParticleSystem eatingParticles;
	public Transform mouthPos;
	
	private float idleTimer;
	private bool isIdle;
	
	private bool stuckCheck;

	public LatteGoat() {
		eatOutComplete = true;
	}
	
	public virtual void Update()
	{
		if(!isAlive)
			return;
		
		GameObject[] crystals = GameObject.FindGameObjectsWithTag("LargeCrystal");
		
		// Once StuckCheck has started, this branch is taken every frame even if crystals exist.
		if(crystals.Length == 0 || stuckCheck)
		{
			// Below a quarter of health lost the boss keeps feeding. For example, with maxHealth
			// 400, health under 300 sends it after the nearest turret.
			if(health < maxHealth * 0.75f || stuckCheck) // low on health
			{
				isEating = false;
				isIdle = false;
				pathType = AIPathType.NearestTurret;
			}
			else // plenty of health
			{
				isIdle = true;
	
				// idleTimer holds the next switch time. At Time.time 10 it becomes somewhere in
				// 12–13, and isEating flips once that time passes, giving a fake eating loop while
				// the boss rests.
				if(Time.time - idleTimer > 0) // every few seconds it switches states
				{
					idleTimer = Time.time + Random.Range(2f, 3f);
					isEating = !isEating;
				}
			}

		}
		else // crystals are available
		{
			isEating = false;
			isIdle = false;
			
			// look for nearby crystals
			for(int i = 0; i < crystals.Length; i++)
			{
				// Squared distance avoids a square root. A value under 8 means the crystal is
				// within about 2.83 units, and every crystal in range is sent Harvest in the same
				// frame.
				float distance = (crystals[i].transform.position - transform.position).sqrMagnitude;
			
				if(distance < 8) // crystal is close, start eating it
				{
					isEating = true;
					
					crystals[i].SendMessage("Harvest", 0.5f);
				}
			}
		}
		
		if(isEating)
		{
			// These three writes copy the mouth's x and z onto the particle system and pin its y
			// to 0.
			eatingParticles.transform.position = new Vector3(mouthPos.position.x, eatingParticles.transform.position.y, eatingParticles.transform.position.z);
			eatingParticles.transform.position = new Vector3(eatingParticles.transform.position.x, eatingParticles.transform.position.y, mouthPos.position.z);
			eatingParticles.transform.position = new Vector3(eatingParticles.transform.position.x, 0, eatingParticles.transform.position.z);
			
			eatOutComplete = false;
			
			// While idling the eat animation plays without particles, so only real crystal eating
			// shows them.
			if(!eatingParticles.enableEmission && !isIdle)
				eatingParticles.enableEmission = true;
			
			// stop goat when over a food source
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			
			// A positive z direction selects the back-facing clips. The IsPlaying checks keep the
			// eat-in clip from restarting every frame.
			if(moveDirection.z > 0)
			{
				if(!anim.IsPlaying("eat in back") && !anim.IsPlaying("eat idle back"))
				{
					anim.Play("eat in back");
					anim.AnimationCompleted = (animator, clip) => EatInComplete();
				}
			}
			else
			{
				if(!anim.IsPlaying("eat in") && !anim.IsPlaying("eat idle"))
				{
					anim.Play("eat in");
					anim.AnimationCompleted = (animator, clip) => EatInComplete();
				}
			}
		}
		else
		{
			// The eat-out clip is only started from an eat-in or eat-idle clip. Once it is
			// playing, these checks fail, so it is not restarted before EatOutComplete runs.
			if(!eatOutComplete)
			{
				eatingParticles.enableEmission = false;
				
				if(anim.IsPlaying("eat idle back") || anim.IsPlaying("eat in back"))
				{
					anim.Play("eat out back");
					anim.AnimationCompleted = (animator, clip) => EatOutComplete();
				}
				else if(anim.IsPlaying("eat idle") || anim.IsPlaying("eat in"))
				{
					anim.Play("eat out");
					anim.AnimationCompleted = (animator, clip) => EatOutComplete();
				}
			}
			else
			{
				eatingParticles.enableEmission = false;
			}
		}
	}
	
	/// <summary>
	/// Moves from the one-shot eat-in clip to the looping idle clip facing the same way. It clears
	/// the callback so the loop does not call it again.
	/// </summary>
	public virtual void EatInComplete()
	{
		if(moveDirection.z > 0)
			anim.Play("eat idle back");
		else
			anim.Play("eat idle");
		
		anim.AnimationCompleted = null;
	}
	
	public virtual void EatOutComplete()
	{
		eatOutComplete = true;
		anim.AnimationCompleted = null;
	}
	
	public override IEnumerator AIUpdate()
	{
		// Polls every frame. Attack and then Move run only after the eat-out clip has finished,
		// and Move is skipped while the boss is resting at high health.
		while(true)
		{
			// wait until digestion complete
			if(!isEating && eatOutComplete)
			{
				yield return StartCoroutine(Attack());
				
				if(!isIdle)
					yield return StartCoroutine(Move());
			}
			
			yield return null;
		}
	}
	
	public override void PlayWalkAnim()
	{
		if(!isAlive)
			return;
		
		if(anim && !isEating && eatOutComplete && !isIdle)
		{
			if(moveDirection.z > 0)
			{
				if(!anim.IsPlaying("walk back"))
					anim.Play("walk back");
			}
			else
			{
				if(!anim.IsPlaying("walk"))
					anim.Play("walk");
			}
		}
	}
	
	/// <summary>
	/// Each frame subtracts deltaTime from red, green and blue until red reaches 0, which takes
	/// about one second from white. Alpha then falls the same way. After that it spawns sixteen
	/// crystals and one heart at the boss's position, restores the color and removes the monster.
	/// </summary>
	public override IEnumerator DeathAnim(tk2dBaseSprite s)
	{
		// flash loop
		while(s.color.r > 0)
		{
			yield return null;
			
			s.color = new Color(s.color.r - Time.deltaTime, s.color.g - Time.deltaTime, s.color.b - Time.deltaTime, s.color.a);
		}
		
		// fade loop
		while(s.color.a > 0)
		{
			yield return null;
			
			s.color = new Color(s.color.r, s.color.g, s.color.b, s.color.a - Time.deltaTime);
		}
		
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));
		CacheManager.Instantiate(crystal, transform.position, Quaternion.Euler(90, 0, 0));

		CacheManager.Instantiate(kaijuHeart, transform.position, Quaternion.Euler(90, 0, 0));
		s.color = Color.white;
		
		MonsterController.RemoveMonster(gameObject);
	}
	
	/// <summary>
	/// Once this runs, stuckCheck stays true. Being on a new grid node or having an attack target
	/// counts as progress. If ten seconds pass with neither, Die is called on every later frame.
	/// </summary>
	public override IEnumerator StuckCheck()
	{
		stuckCheck = true;
		
		float lastMovedTime = Time.time;
		int lastMovedNodeX = lastNodeX;
		int lastMovedNodeY = lastNodeY;
		
		while(true)
		{
			yield return null;
			
			if(lastMovedNodeX != lastNodeX || lastMovedNodeY != lastNodeY || attackTarget != null)
			{
				lastMovedTime = Time.time;
				lastMovedNodeX = lastNodeX;
				lastMovedNodeY = lastNodeY;
			}
				
			// hasn't moved for 10 seconds, kill it
			if(Time.time - lastMovedTime > 10)
				Die();
		}
	}
}
