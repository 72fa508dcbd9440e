/*
 * Turret that fires bursts of laser bullets. Attack keeps only targets with no terrain between
 * turret and target. Fire then shoots at the nearest of them from the barrel pointing most closely
 * at it, until barrelAmmo runs out or the target is lost. Shots travel level with the ground at
 * bulletSpeed, with optional random spread, and upgrade flags switch on target cycling and
 * bouncing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable] 
public class MultiLaser : Turret
{
	public override IEnumerator Attack()
	{
		if (targets.Count==0)
			yield break;
		
		var targetsInRange=new List<GameObject>();
		for (var i = 0; i < targets.Count; i++)
		{
			Vector3 dir = targets[i].transform.position - myTransform.position;
			var ray = new Ray(myTransform.position, dir );
			// Any terrain hit closer than the target blocks the line of sight and drops that
			// target.
			if (!Physics.Raycast (ray, dir.magnitude, terrainLayer))
				targetsInRange.Add(targets[i]);
		}
		
		if ((targetsInRange.Count) > 0)
		{
			yield return StartCoroutine (Fire (targetsInRange));
		}
		yield return null;
	}	
	
	public virtual IEnumerator Fire(List<GameObject> targetsInRange)
	{
		int targetIndex = 0;
		// Distances are squared, so only targets within 100 units can replace index 0; if none
		// does, the first target is used.
		float shortestDist=10000;
		GameObject target;
		
		// find closest target
		for (var i=0;i<targetsInRange.Count; i++)
		{
			var dist=(targetsInRange[i].transform.position - myTransform.position).sqrMagnitude;
			if (dist < shortestDist)
			{
				shortestDist=dist;
				targetIndex=i;
			}
		}
		target=targetsInRange[targetIndex];
		
		while (barrelAmmo >0)
		{
			// With upgrade4 the index advances before every shot, the first included, so with 3
			// targets and closest index 2 the first shot goes to index 0.
			if (upgrade4==1)
			{
				targetIndex++;
				if (targetIndex>=targetsInRange.Count) targetIndex=0;
				target=targetsInRange[targetIndex];
			}
			if (!target || !target.activeInHierarchy || !((Monster)target.GetComponent(typeof(Monster))).isAlive)
				break;
			
			Vector3 targetPos;
			if (target.GetComponent<Collider>())
				targetPos = target.GetComponent<Collider>().bounds.center;
			else
				targetPos = target.transform.position;
			
			float angle = 180;
			int closestBarrel = 0;
			for (int i=0;i<muzzlePoints.Length; i++)
			{
				Vector3 dir = target.transform.position - myTransform.position;
				float a = Vector3.Angle(dir, muzzlePoints[i].forward);
				// Because of >=, the later barrel wins when two angles are equal.
				if (angle>=a)
				{
					angle=a;
					closestBarrel=i;
				}
			}
			
			Vector3 flatPos = muzzlePoints[closestBarrel].position;
			flatPos.y=0;
			
			Vector3 vel = targetPos - flatPos;
			vel.y=0;
			
			GameObject shot = CacheManager.Instantiate(bullet, flatPos, muzzlePoints[closestBarrel].rotation);
			
			// Spread rotates the shot by a random yaw of up to half of bulletSpread degrees either
			// way.
			if (bulletSpread>0)
			{
				shot.transform.forward=vel;
				shot.transform.Rotate ( Vector3.up * Random.Range ( - bulletSpread / 2,  bulletSpread / 2 ) );
				vel=shot.transform.forward;
			}
			
			vel.Normalize();
			vel *= bulletSpeed;
			
			BulletData data = new BulletData(target, vel, damage, fireDPS, fireDuration, slowAmount, slowDuration, armourPiercing, armourReduction, targetsPunchThrough, damageType);
			data.splashRadius=splashRadius;
			data.damageType=TurretData.DamageType.Laser;
			
			if (!homing)
				data.target=null;
			
			Bullet bulletScript = shot.GetComponent<Bullet>();
			if(bulletScript)
			{
				StartCoroutine(bulletScript.SetData(data));
				if (upgrade2>=1)
					bulletScript.canBounce=true;
				else
					bulletScript.canBounce=false;
			}
			else
				shot.SendMessage("SetData", data);
			
			barrelAmmo-=1;
			
			if (fireSound) AudioManager.Play(fireSound, transform.position);
			
			// Breaking here skips the fireDelay wait after the last round.
			if (barrelAmmo == 0)
			{
				break;
			}
			yield return new WaitForSeconds(fireDelay);

		}
	}
}
