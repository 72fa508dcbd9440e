/*
 * A directional turret that fires volleys of acid blobs at a target. Start loads four upgrade
 * levels from player prefs, applies the coolant and global construction and health upgrades,
 * creates repair smoke if none exists, and starts RepairLoop. Fire aims from the muzzle flattened
 * to y = 0 and gives up if terrain blocks line of sight. It then spawns one pooled bullet per
 * barrelAmmo, re-aiming at the target between shots and waiting fireDelay each time.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class AcidJet : DirectionalTurret {
	public new virtual void  Start (){
		// A missing upgrade key reads as -1, so none of the checks against 1 or 2 below match it.
		upgrade1 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade1", -1);
		upgrade2 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade2", -1);
		upgrade3 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade3", -1);
		upgrade4 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade4", -1);
		if(upgrade3 == 1){ //rapid coolant
			fireArc *= 1.2f;
			bulletSpread *= 2;
		}
		if(MyPlayerPrefs.GetInt("constructionspeedupgrade") == 2){
			//turret power up - faster construction
			buildMax *= 0.9f;
		}
		if(MyPlayerPrefs.GetInt("buildinghealthupgrade") == 2){
			maxHealth = 4;
		}else{
			maxHealth = 3;
		}
		health = maxHealth;
		
		spriteStart =spriteTransform.localPosition;
		if(!repairEffect){
			GameObject newObj = (GameObject)Instantiate(Resources.Load("Particles/RepairSmoke", typeof(GameObject)), transform.position, Quaternion.identity);
			newObj.transform.parent =  transform;
			repairEffect = newObj.GetComponent<ParticleSystem>();
		}
		StartCoroutine("RepairLoop");
	}
	public override IEnumerator Fire(GameObject target, int muzzle){
		Vector3 targetPos = new Vector3();
		if(target.GetComponent<Collider>())
			targetPos = target.GetComponent<Collider>().bounds.center;
		else
			targetPos = target.transform.position;
		
		Vector3 flatPos = muzzlePoints[muzzle].position;
		flatPos.y = 0;
		Vector3 vel = targetPos - flatPos;
		
		if(requiresLineOfSight){
			Ray ray = new Ray(myTransform.position, vel);
			if(Physics.Raycast(ray, vel.magnitude, terrainLayer)){
				yield break;
			}
		}
		while(barrelAmmo > 0){
				// Velocity is flattened on every shot so the spread rotation about the up axis
				// stays horizontal.
				vel.y = 0;
				GameObject thisBullet = CacheManager.Instantiate(bullet, flatPos, muzzlePoints[muzzle].rotation);
				if(bulletSpread > 0){

					//rotate bullet (rounds should never fire in clumps
					thisBullet.transform.forward = vel;
					// This adds a random yaw within plus or minus bulletSpread/2 degrees, so a
					// spread of 10 gives a yaw from -5 to 5.
					thisBullet.transform.Rotate(Vector3.up * Random.Range(-bulletSpread/2, bulletSpread/2));
					vel = thisBullet.transform.forward;
				}
				vel.Normalize();
				vel *= bulletSpeed;
				
				BulletData data = new BulletData(target, vel,  damage, fireDPS, fireDuration, slowAmount, slowDuration, armourPiercing, armourReduction, targetsPunchThrough, damageType);
				data.splashRadius = splashRadius;

				// Without homing, the bullet data carries no target.
				if(!homing) data.target = null;
			
				Bullet newBullet = thisBullet.GetComponent(typeof(Bullet)) as Bullet;
				if(newBullet){
					if(upgrade4 == 1) newBullet.canPushBack = true;
					StartCoroutine(newBullet.SetData(data));
				}else{
					// Objects without a Bullet component receive their data through SendMessage
					// instead.
					thisBullet.SendMessage("SetData", data);
				}
				barrelAmmo--;
				if(fireSound) AudioManager.Play(fireSound, transform.position);
				// The loop breaks after the last round so no fireDelay wait follows it.
				if(barrelAmmo == 0) break;
				if(target && target.activeInHierarchy){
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
		yield break;
	}
}
