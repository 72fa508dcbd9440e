/*
 * Fires a volley of charged beam objects at a target. The aim point is the target's collider
 * bounds centre, or its transform position if it has no collider, taken relative to the muzzle
 * flattened to ground level. When requiresLineOfSight is set, a terrain hit between turret and
 * target cancels the whole volley. Each remaining ammo spawns one MegaLaserBeam with fireDelay
 * between shots.
 */
using System.Collections;
using UnityEngine;

public class MegaLaser : DirectionalTurret
{
    public override IEnumerator Fire (GameObject target, int muzzle)
    {
        Vector3 targetPos = new Vector3();
        if(target.GetComponent<Collider>())
            targetPos = target.GetComponent<Collider>().bounds.center;
        else
            targetPos = target.transform.position;

        Vector3 flatPos = muzzlePoints[muzzle].position;
        flatPos.y = 0;

        Vector3 vel = targetPos - flatPos;

        if(requiresLineOfSight)
        {
            // The ray starts at the turret's own position and runs the length of vel toward the
            // target.
            Ray ray = new Ray(myTransform.position, vel);
            if(Physics.Raycast(ray, vel.magnitude, terrainLayer))
                yield break;
        }

        while(barrelAmmo > 0)
        {
            vel.y = 0;
            GameObject obj = CacheManager.Instantiate(this.bullet, flatPos, muzzlePoints[muzzle].rotation);
			
            // apply the spread
            if(bulletSpread > 0)
            {
                obj.transform.forward = vel;
                // Spread is a random turn about the vertical axis within ±bulletSpread/2: a spread
                // of 10 gives up to 5° either way.
                obj.transform.Rotate( Vector3.up * UnityEngine.Random.Range(-bulletSpread / 2, bulletSpread / 2));
                vel = obj.transform.forward;
            }
			
            vel.Normalize();
            vel *= bulletSpeed;

            BulletData data = new BulletData (target, vel, damage, fireDPS, fireDuration, slowAmount, slowDuration, armourPiercing, armourReduction, targetsPunchThrough, damageType);
            data.splashRadius = splashRadius;
            // The type is forced to Laser whatever damageType the constructor received.
            data.damageType = TurretData.DamageType.Laser;

            // perform the bullet's setup
            MegaLaserBeam bullet = (MegaLaserBeam)obj.GetComponent(typeof(MegaLaserBeam));
            if(bullet)
            {
                StartCoroutine(bullet.SetData(data));
                if(upgrade3 == 1)
                    bullet.doFlames = true;
                if(upgrade4 == 1)
                    bullet.doExplosions = true;
            }
            
            if(fireSound)
                AudioManager.Play(fireSound, transform.position);
            
            barrelAmmo--;
            
            // Breaking after the last shot avoids a trailing fireDelay wait.
            if(barrelAmmo == 0)
                break;
            yield return new WaitForSeconds(fireDelay);
        }
    }
}
