/*
 * Fires a burst from one muzzle. It aims on the ground plane and optionally checks terrain line of
 * sight. It then spawns pooled shells until barrelAmmo runs out, re-aiming at the target between
 * shots and waiting fireDelay after each. Upgrade flags 3 and 4 give the shells cluster and
 * pushback behaviour.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class QuadCannon : Turret
{
	public override IEnumerator Fire (GameObject target, int muzzle)
	{
		Vector3 targetPos = new Vector3();
		if(target.GetComponent<Collider>())
			targetPos = target.GetComponent<Collider>().bounds.center;
		else
			targetPos = target.transform.position;
		// The muzzle height is zeroed so shells spawn at ground level, and vel.y is cleared before
		// each shot to keep flight horizontal.
		Vector3 flatPos = muzzlePoints[muzzle].position;
		flatPos.y = 0;
		Vector3 vel = targetPos - flatPos;
		
		if(requiresLineOfSight)
		{
			Ray ray = new Ray(myTransform.position, vel);
			// Any terrain hit between turret and target abandons the whole burst without spending
			// ammo.
			if(Physics.Raycast(ray, vel.magnitude, terrainLayer))
				yield break;
		}
		
		while(barrelAmmo > 0)
		{
			vel.y = 0;
			GameObject shell = CacheManager.Instantiate(this.bullet, flatPos, muzzlePoints[muzzle].rotation);
			if(bulletSpread>0)
			{
				shell.transform.forward = vel;
				// A random yaw within half the spread on either side is applied, and the new aim
				// is read back from the shell's rotated forward.
				shell.transform.Rotate(Vector3.up * Random.Range(-bulletSpread/2, bulletSpread/2));
				vel = shell.transform.forward;
			}
			// Normalizing before scaling makes shell speed independent of the distance to the
			// target.
			vel.Normalize();
			vel = vel * bulletSpeed;
			
			BulletData data = new BulletData(target, vel, damage, fireDPS, fireDuration, slowAmount, slowDuration, armourPiercing, armourReduction, targetsPunchThrough, damageType);
			data.splashRadius = splashRadius;
			// Non-homing shells drop their target reference.
			if(!homing)
				data.target = null;
			
			Bullet bullet = (Bullet)shell.GetComponent(typeof(Bullet));
			if(bullet)
			{
				StartCoroutine(bullet.SetData(data));
				if(upgrade3==1)
					bullet.hasCluster = true;
				if(upgrade4==1)
					bullet.canPushBack = true;
			}	
			else
				Debug.Log("Error: not a missile");
				
			barrelAmmo--;
			if(fireSound)
				AudioManager.Play(fireSound, transform.position);
			
			// Breaking here skips the fireDelay wait after the final shell.
			if(barrelAmmo == 0)
				break;
				
			// The code re-aims only while the target is still active. Otherwise the previous
			// direction is reused, and it is normalized again on the next shot.
			if(target && target.activeInHierarchy)
			{
				if(target.GetComponent<Collider>())
					targetPos = target.GetComponent<Collider>().bounds.center;
				else
					targetPos = target.transform.position;
				flatPos = muzzlePoints[muzzle].position;
				flatPos.y = 0;
				vel = targetPos - flatPos;	
			}
			
			yield return new WaitForSeconds(fireDelay);
		}
	}
}
