/*
 * Fires a horizontal volley: Attack runs Fire once when targets exist, and Fire spawns one bullet
 * per muzzle point, fireDelay apart, then zeroes barrelAmmo.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Sprinkler : Turret
{
	
	public override IEnumerator Attack()
	{
		if (targets.Count == 0) yield break;
		
		float dist = float.PositiveInfinity;
		GameObject closestKaiju = null;
		for (int i = 0; i < targets.Count; i++)
			if (!(dist < targetDistances[i]))
			{
				dist = targetDistances[i];
				closestKaiju = targets[i];
			}
			
			// Runs once, after the loop ends, and waits for the whole volley to finish.
			yield return StartCoroutine(Fire());
			
			yield return null;
	}
	
	public virtual IEnumerator Fire()
	{
		if (barrelAmmo == 0) yield break;
		
		for (int i = 0; i < muzzlePoints.Length; i++)
		{
			// Spawn point and direction are flattened to y = 0; a forward of (0.6, 0.8, 0)
			// normalizes to (1, 0, 0), so speed is bulletSpeed.
			Vector3 flatPos = muzzlePoints[i].transform.position;
			flatPos.y = 0;
			Vector3 vel = muzzlePoints[i].transform.forward;
			vel.y = 0;
			GameObject obj = CacheManager.Instantiate(this.bullet, flatPos, Quaternion.identity);
			
			// setup its data
			vel.Normalize();
			vel *= bulletSpeed;
			BulletData data = new BulletData(null, vel, damage, fireDPS, fireDuration, slowAmount, slowDuration,
			                                 armourPiercing, armourReduction, targetsPunchThrough, damageType);
			data.splashRadius = splashRadius;
			data.turretRange = range;
			
			Bullet bullet = (Bullet)obj.GetComponent(typeof(Bullet));
			if (bullet)
			{ StartCoroutine(bullet.SetData(data)); }
			else
			{ obj.SendMessage("SetData", data); }
			
			if (fireSound) AudioManager.Play(fireSound, transform.position);
			
			yield return new WaitForSeconds(fireDelay);
		}
		
		// Later calls return at once until barrelAmmo is nonzero again.
		barrelAmmo = 0;
	}
}
