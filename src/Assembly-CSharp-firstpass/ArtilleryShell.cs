using System.Collections;
using UnityEngine;

/// <summary>
/// Enhanced lobber turret bullet
/// </summary>
[System.Serializable]
public class ArtilleryShell : Bullet
{
	/// <summary>
	/// When true, the hit prefabs must carry a BlobGunGoo component, because its Play coroutine is
	/// started on impact without a null check.
	/// </summary>
	public bool gooSplat;

	/// <summary>
	/// Loop for updates
	/// </summary>
	public override IEnumerator UpdateLoop()
	{
		// This loop ends once CleanUp sets data to null.
		while (data != null)
		{
			// The yield comes before the first test, so the shell is first checked and moved one
			// frame after the loop starts.
			yield return null;

			// While paused the shell neither tests collisions nor moves, so it hangs in place.
			while (GameController.paused) //If the game is paused wait until its unpaused
			{
				yield return null;
			}

			//Test for collision using spheres due to fast speed
			TestCollision();

			//Move me
			Move();
		}
	}

	/// <summary>
	/// Move me forward
	/// </summary>
	public override void Move()
	{
		if (data == null) return;

		//Should I die?
		if ((myTransform.position - data.targetPosition).sqrMagnitude < 0.1f)
		{
			// A squared distance under 0.1 means within about 0.32 units of the target. CleanUp's
			// isAlive guard makes repeat calls harmless.
			StartCoroutine(CleanUp());
		}
		else //Keep going
		{
			// MoveTowards never overshoots, so the shell ends exactly on targetPosition and the
			// arrival test above fires.
			myTransform.position = Vector3.MoveTowards(myTransform.position, data.targetPosition, data.speed * Time.deltaTime);
		}
	}

	/// <summary>
	/// Deal damage when hit
	/// </summary>
	public override void Hit(Collider col)
	{
		Monster monster = (Monster)col.GetComponent(typeof(Monster));

		//Did I hit a monster?
		if (monster)
		{
			//Do we have a hit monster list?
			if (hitMonster != null)
			{
				//Is he already there?
				if (hitMonster.Contains(col.gameObject)) return;

				//Hasn't been hit yet so add him
				hitMonster.Add(col.gameObject);
			}

			//bounce
			if (canBounce)
			{
				int nearestIndex = -1;
				// Only unhit monsters closer than 500 units can be chosen as the bounce target.
				float shortestDist = 500;

				for (int e = 0; e < MonsterController.liveMonsters.Count; ++e)
				{
					//Check for already hit monsters
					if (hitMonster.Contains(MonsterController.liveMonsters[e])) continue;

					float dist = Vector3.Distance(myTransform.position, MonsterController.liveMonsters[e].transform.position);
					if (dist < shortestDist)
					{
						nearestIndex = e;
						shortestDist = dist;
					}
				}
				
				//Bounce into monster if we have one near
				if (nearestIndex > -1)
				{
					Vector3 direction = MonsterController.liveMonsters[nearestIndex].transform.position - myTransform.position;
					// Zeroing y keeps the bounce horizontal. Rescaling to the old magnitude keeps
					// the speed unchanged.
					direction.y = 0;
					direction = direction.normalized * data.vel.magnitude;
					data.vel = direction;
				
					monster.Damage(data);
				}
				else //Default bounce
				{
					// This reverses the horizontal velocity, adds jitter of up to the same
					// magnitude, then flattens and rescales. For example, vel (3,0,4) with
					// magnitude 5 reverses to (-3,0,-4) plus up to 5 of random offset, and the
					// result is rescaled to length 5.
					Vector3 direction = new Vector3();
					direction.x = -data.vel.x;
					direction.z = -data.vel.z;
					direction = direction + Random.insideUnitSphere * data.vel.magnitude;
					direction.y = 0;
					direction = direction.normalized * data.vel.magnitude;
					data.vel = direction;
				
					monster.Damage(data);
				}

				// The shell is removed only once targetsPunchThrough is below zero; otherwise it
				// keeps flying.
				if (data.targetsPunchThrough < 0)
				{
					StartCoroutine(CleanUp());
				}
			}
			else if (monster.armour - data.armourPiercing > data.damage && canDeflect) //Skip?
			{
				// The shell deflects when armour minus piercing exceeds damage. For example,
				// armour 10, piercing 3 and damage 5 give 7 > 5, so it skips off.
				Vector3 direction = new Vector3();
				direction.x = -data.vel.x;
				direction.z = -data.vel.z;
				direction = direction + Random.insideUnitSphere * data.vel.magnitude;
				direction.y = 0;
				direction = direction.normalized * data.vel.magnitude;
				data.vel = direction;
				
				monster.Damage(data);
			}
			else //Boom!
			{	
				monster.Damage(data);
			
				if (monsterHit)
				{
					GameObject hit = CacheManager.Instantiate(monsterHit, myTransform.position, myTransform.rotation);

					if (data.splashRadius > 0)
					{
						SplashDamage splashDamage = (SplashDamage)hit.GetComponent(typeof(SplashDamage));
					
						if (splashDamage) splashDamage.SetData(data);
					}
					
					//Goo effect
					if (gooSplat) StartCoroutine(((BlobGunGoo)hit.GetComponent(typeof(BlobGunGoo))).Play());
					
					// Set only when the monsterHit effect spawned, so CleanUp then skips the
					// bulletHit effect and its splash.
					didMonsterHit = true;
					
					if (canPushBack)
					{
						//Bosses are not pushed back
						if (!col.GetComponent(typeof(BossZilla)))
						{
							//Push the monster back
							monster.transform.position = monster.transform.position + (monster.accel * myTransform.forward * 0.1f);
						}
					}
				}

				if (data.targetsPunchThrough < 0)
				{
					StartCoroutine(CleanUp());
				}
			}
		}
		else if (!startOverMountains)
		{
			// Any other hit, unless the shell started over mountains, breaks a destructible and
			// ends the shell.
			DestructableObject destroyable = (DestructableObject)col.GetComponent(typeof(DestructableObject));
			if (destroyable) destroyable.Kill();
			
			StartCoroutine(CleanUp());
		}
	}

	/// <summary>
	/// Clean up
	/// </summary>
	public override IEnumerator CleanUp()
	{
		// This guard makes CleanUp run once even if Move and Hit both trigger it.
		if (!isAlive) yield break;

		isAlive = false;

		if (bulletHit)
		{
			if (!didMonsterHit)
			{
				GameObject obj = CacheManager.Instantiate(bulletHit, myTransform.position, myTransform.rotation);

				if (data.splashRadius > 0)
				{
					SplashDamage splash = (SplashDamage)obj.GetComponent(typeof(SplashDamage));
	
					if (splash) splash.SetData(data);
				}
				
				//Goo effect
				if (gooSplat) StartCoroutine(((BlobGunGoo)obj.GetComponent(typeof(BlobGunGoo))).Play());
			}
		}

		//Cluster!
		if (hasCluster)
		{
			if (cluster)
			{
				QuadCannonCluster clust = (QuadCannonCluster)CacheManager.Instantiate(cluster, myTransform.position, Quaternion.identity).GetComponent(typeof(QuadCannonCluster));

				// The cluster gets a quarter of the damage and half the splash radius. For
				// example, damage 40 becomes 10 and radius 4 becomes 2. data is changed in place
				// and discarded after the wait below.
				data.damage = data.damage * 0.25f;
				data.splashRadius = data.splashRadius * 0.5f;
				
				clust.SetData(data);
			}
		}
		
		StopCoroutine("UpdateLoop");

		// The model is hidden but the object is kept for two seconds so the trail can fade before
		// pooling.
		if (model) model.enabled = false;
		if (trail) trail.enableEmission = false;

		//Wait for trail to finish
		yield return new WaitForSeconds(2);

		// Clearing data ends UpdateLoop's while loop and makes Move return early.
		data = null;

		CacheManager.Cache(gameObject);
	}
}
