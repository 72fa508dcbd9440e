/*
 * Artillery version of Turret3D.Attack. It turns and fires under the same aim, reload, ammo and
 * line-of-sight rules. It turns a third as fast per degree of error. It hands the bullet a fixed
 * ground point and a splash radius instead of a GameObject.
 */
using System;

[System.Serializable]
public class Turret3DArtillery : Turret3D {
	public override System.Collections.IEnumerator Attack() {
		if(target == null) { yield break; }
		if(!target.activeInHierarchy) { target = null; yield break; }
		// Only burrowed targets are dropped here, and isAlive is not checked, so a dead but active
		// target stays a target.
		if(((Monster)target.GetComponent(typeof(Monster))).burrowed) { target = null; yield break; }
		UnityEngine.Vector3 flatMuzzlePos = muzzlePoints[0].position;
		flatMuzzlePos.y = 0;
		UnityEngine.Vector3 flatMuzzleDir = muzzlePoints[0].forward;
		flatMuzzleDir.y = 0;
		UnityEngine.Vector3 targetPos;
		targetPos = new UnityEngine.Vector3();
		if( target.GetComponent<UnityEngine.Collider>() ) targetPos = target.GetComponent<UnityEngine.Collider>().bounds.center; else targetPos = target.transform.position;
		UnityEngine.Vector3 centre = targetPos;
		targetPos.y = 0;
		
		UnityEngine.Vector3 referenceForward = flatMuzzleDir;
		UnityEngine.Vector3 referenceRight = UnityEngine.Vector3.Cross(UnityEngine.Vector3.up, referenceForward);
		UnityEngine.Vector3 newDirection = targetPos - flatMuzzlePos;
		float angle = UnityEngine.Vector3.Angle(newDirection, referenceForward);
        float sign = (UnityEngine.Vector3.Dot(newDirection, referenceRight) <= 0 ? -1f : 1f);
        float finalAngle = sign * angle;
		// At a 0.5 degree error, 0.5 x 3 = 1.5 stays under a turnSpeed of 2, giving 1.5 x
		// deltaTime degrees.
		turretPivot.Rotate(UnityEngine.Vector3.forward * UnityEngine.Mathf.Clamp(finalAngle*3, -turnSpeed, turnSpeed) * UnityEngine.Time.deltaTime);
		
		// stop if we haven't finished reloading
		if(UnityEngine.Mathf.Abs(finalAngle) > 4) yield break;
		if(UnityEngine.Time.time - lastFireTime < fireDelay || barrelAmmo <= 0) { yield break; }
		// stop if we need line of sight and can't see target
		if(requiresLineOfSight)
			if(UnityEngine.Physics.Linecast(myTransform.position, centre, terrainLayer))
				yield break;
		
		// create a velocity vector to easily move our bullet in 3d space
		UnityEngine.Vector3 vel = centre - muzzlePoints[0].position;
		vel.y = 0;
        vel.Normalize();
        vel *= bulletSpeed;
		// instantiate and get a reference to bullet
		UnityEngine.GameObject obj = CacheManager.Instantiate(bullet, muzzlePoints[0].position, UnityEngine.Quaternion.identity);
		if(!homing)
			target = null;
		// targetPos has y set to 0, so the shell aims at the target's ground position at firing
		// time rather than following it.
		BulletData data = new BulletData(targetPos, vel, damage, fireDPS, fireDuration, slowAmount, slowDuration, armourPiercing, armourReduction, targetsPunchThrough, damageType);
		// The splash radius is the only extra field set on BulletData after construction.
		data.splashRadius = splashRadius;
		target = null;
		obj.SendMessage("SetData", data);
		barrelAmmo -= 1;
		lastFireTime = UnityEngine.Time.time;
		yield return null;
	} // attack
}
