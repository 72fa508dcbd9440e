/*
 * Turns the turret pivot toward the target's flattened position and fires one bullet per call when
 * aimed, off cooldown and loaded. A target that is inactive or burrowed is dropped instead. Shots
 * travel flat at bulletSpeed toward the target collider's centre and carry BulletData built from
 * the turret's stats. With upgrade3 at 1 the spawned ArtilleryShell gets gooSplat.
 */
using System;
using System.Collections;
using UnityEngine;


[Serializable]
public class BlobGun : Turret3D
{
	public override IEnumerator Attack()
	{
		if (target == null) yield break;
		
		if (!target.activeInHierarchy){
			target = null;
			yield break;
		}
		
		var monster  = target.GetComponent(typeof(Monster)) as Monster;
		if (monster && monster.burrowed) {
			target = null;
			yield break;
		}
		
		
		var flatMuzzlePos = muzzlePoints[0].position;
		flatMuzzlePos.y = 0;
		var flatMuzzleDir = muzzlePoints[0].forward;
		flatMuzzleDir.y = 0;
		
		var targetPos = Vector3.zero;
		if (target.GetComponent<Collider>()) targetPos = target.GetComponent<Collider>().bounds.center;
		else targetPos = target.transform.position;
		targetPos.y = 0;
		
		var referenceForward = flatMuzzleDir;
		var referenceRight = Vector3.Cross(Vector3.up, referenceForward);
		var newDirection = targetPos - flatMuzzlePos;
		var angle = Vector3.Angle(newDirection, referenceForward);
		// The sign of the dot product with the right axis turns the unsigned angle into a signed
		// one, so the pivot turns the shorter way.
		float sign = (Vector3.Dot(newDirection, referenceRight) <= 0)?  -1f : 1f;
		float finalAngle = sign * angle;
		
		// Turn rate is three times the angle error per second, capped at turnSpeed; a 10° error
		// turns at 30°/s when turnSpeed allows.
		turretPivot.Rotate(Vector3.forward * Mathf.Clamp(finalAngle * 3, -turnSpeed, turnSpeed) * Time.deltaTime);
		
		// Fires only once within 4° of the target.
		if (Mathf.Abs(finalAngle) > 4) yield break;
		
		if (Time.time-lastFireTime < fireDelay || barrelAmmo <= 0) yield break;
		if (requiresLineOfSight)
			if (Physics.Linecast(myTransform.position, target.GetComponent<Collider>().bounds.center, terrainLayer)) yield break;
		
		var vel = target.GetComponent<Collider>().bounds.center - muzzlePoints[0].position;
		vel.y = 0;
		vel.Normalize();
		vel *= bulletSpeed;
		var obj = CacheManager.Instantiate(bullet, muzzlePoints[0].position, Quaternion.identity);
		
		if (!homing) target = null;
		
		var data = new BulletData(targetPos, vel, damage, fireDPS, fireDuration, slowAmount, slowDuration, armourPiercing, armourReduction, targetsPunchThrough, damageType);
		data.splashRadius = splashRadius;
		target = null;
		
		obj.SendMessage("SetData", data);
		
		if (upgrade3==1) (obj.GetComponent(typeof(ArtilleryShell)) as ArtilleryShell).gooSplat = true;
			
		barrelAmmo--;
		lastFireTime = Time.time;
		yield return null;
	}
}
