/*
 * Chooses and attacks targets for a turret. FindTargets scans the live monster list until it holds
 * a target. Attack is called separately: it turns the pivot toward the target and fires one
 * horizontal bullet once aimed, loaded and unobstructed. The shared target field links the two,
 * and Attack clears it after every shot.
 */
using System;

[System.Serializable]
public class Turret3D : Turret {
	public UnityEngine.Transform turretPivot;
	public float turnSpeed = 2F;
	public float minRange = 10F;
	private UnityEngine.Vector3 upDir = new UnityEngine.Vector3(0, 1, 2);
	protected float lastFireTime;
	protected UnityEngine.GameObject target;
	private UnityEngine.Vector3 currentDir = UnityEngine.Vector3.right;

	public override System.Collections.IEnumerator FindTargets() {
		// Set once, outside the loop, so a candidate must beat the closest distance found on any
		// earlier frame of this search.
		float shortestDist = 100000;
		while(target == null) {
			for (int i = 0; i < MonsterController.liveMonsters.Count; i++) {
				Monster monster = (Monster)MonsterController.liveMonsters[i].GetComponent(typeof(Monster));
				// if monster isn't burrowed and isAlive
				if(monster.burrowed) { continue; }
				if(!monster.isAlive) { continue; }
				float dist = (myTransform.position - MonsterController.liveMonsters[i].transform.position).sqrMagnitude;
				// All bounds are squared: a monster 3 units away with minRange 10 gives 9 <= 100,
				// so it is skipped as too close.
				if(dist >= sqrRange || shortestDist <= dist || dist <= minRange * minRange) { continue; }
				shortestDist = dist;
				target = MonsterController.liveMonsters[i];
			}
			yield return new UnityEngine.WaitForFixedUpdate();
		}
		yield return null;
	}
	public override System.Collections.IEnumerator Attack() {
		if(target == null) { yield break; }
		if(!target.activeInHierarchy) { target = null; yield break; }
		Monster mon = (Monster)target.GetComponent(typeof(Monster));
		if(mon.burrowed || !mon.isAlive) { target = null; yield break; }
		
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
        // up x forward points to the muzzle's right, so a target on that side gives a positive
        // angle and one on the left a negative one.
        float sign = (UnityEngine.Vector3.Dot(newDirection, referenceRight) <= 0 ? -1f : 1f);
        float finalAngle = sign * angle;
		// Turn speed is ten times the angle error, capped at turnSpeed: an error of 30 gives 300,
		// clamped to 2, so the pivot turns 2 x deltaTime degrees about its local forward axis.
		turretPivot.Rotate(UnityEngine.Vector3.forward * UnityEngine.Mathf.Clamp(finalAngle*10, -turnSpeed, turnSpeed) * UnityEngine.Time.deltaTime);
		
		// stop if we haven't finished reloading
		if(UnityEngine.Mathf.Abs(finalAngle) > 4) yield break;
		// A shot needs at least fireDelay seconds since the last one and a positive barrelAmmo.
		if(UnityEngine.Time.time - lastFireTime < fireDelay || barrelAmmo <= 0) { yield break; }
		// stop if we need line of sight and can't see target
		if(requiresLineOfSight)
			if(UnityEngine.Physics.Linecast(myTransform.position, centre, terrainLayer))
				yield break;
		
		// create a velocity vector to easily move our bullet in 3d space
		UnityEngine.Vector3 vel = centre - muzzlePoints[0].position;
		// With y dropped, a target straight above the muzzle normalizes to a zero vector, so the
		// bullet gets no speed.
		vel.y = 0;
        vel.Normalize();
        vel *= bulletSpeed;
		// instantiate and get a reference to bullet
		UnityEngine.GameObject obj = CacheManager.Instantiate(bullet, muzzlePoints[0].position, UnityEngine.Quaternion.identity);
		if(!homing)
			target = null;
		BulletData data = new BulletData(target, vel, damage, fireDPS, fireDuration, slowAmount, slowDuration, armourPiercing, armourReduction, targetsPunchThrough, damageType);
		target = null;
		obj.SendMessage("SetData", data);
		barrelAmmo -= 1;
		lastFireTime = UnityEngine.Time.time;
		yield return null;
	} // attack
}
