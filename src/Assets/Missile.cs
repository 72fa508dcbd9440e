/*
 * Missile that flies straight for trackTime seconds, then steers toward its target on the ground
 * plane while accelerating to maxSpeed. It explodes when its random lifetime ends or it passes
 * close to a monster. Hits can deal extra damage to flying monsters and, with hasSwarm, launch
 * three smaller missiles in random directions. The explosion is a pooled splash object that
 * receives the same BulletData.
 */
using UnityEngine;

[System.Serializable] 
public class Missile : Bullet
{
	public float turnSpeed=0.2f;
	public float accel=0.1f;
	public float trackTime=0.5f;
	public float maxSpeed=100;
	public bool doubleAirDamage=false;
	public GameObject swarmMissile;
	[HideInInspector]
	public bool hasSwarm=false;
	
	public override void Move()
	{
		if (data == null) return;
		
		// Once rndLife seconds have passed since firing, the missile explodes where it is.
		if ((Time.time - fireTime) > rndLife)
		{
			Explode();
			return;
		}
		
		if (!data.target)
			GetNewTarget();
		
		// Steering starts only after trackTime; each frame dir turns at most turnSpeed*deltaTime
		// radians toward the target's collider centre, with height kept at 0.
		if (data.target && data.target.GetComponent<Monster>().isAlive && data.target && data.target && turnSpeed > 0 && (Time.time - fireTime) > trackTime)
		{
			Vector3 pos = myTransform.position;
			pos.y=0;
			myTransform.position = pos;
			
			Vector3 newDir = data.target.GetComponent<Collider>().bounds.center - myTransform.position;
			dir = Vector3.RotateTowards(dir, newDir, turnSpeed*Time.deltaTime, 0);
			dir.y=0;
		}
		
		// Speed grows by accel per second and is clamped to the range 0 to maxSpeed.
		speed = Mathf.Clamp(speed + (accel*Time.deltaTime), 0, maxSpeed);
		data.vel = dir*speed;
		
		Vector3 nextPosition = myTransform.position + data.vel*Time.deltaTime;
		myTransform.LookAt(nextPosition);
		myTransform.position=nextPosition;
	}
	
	public override void TestCollision()
	{
		if ((Time.time - fireTime) < trackTime)
			return;
			
		for (var i=0;i<MonsterController.liveMonsters.Count;i++)
		{
			// A hit counts when the squared distance is below 10, about 3.16 units.
			if ((transform.position - MonsterController.liveMonsters[i].transform.position).sqrMagnitude < 10)
			{
				Monster target = MonsterController.liveMonsters[i].GetComponent<Monster>();
				
				// A live monster without a Monster component ends the scan, so the missile keeps
				// flying this frame.
				if (!target) { Debug.Log("Error: Missing monster script - "+MonsterController.liveMonsters[i].name); break; }
				
				if (doubleAirDamage)
				{
					// Flying targets get a copy of the data with 2.5 times the damage and
					// Explosive type; the other fields are copied unchanged.
					if (MonsterController.liveMonsters[i].layer==LayerMask.NameToLayer("FlyingMonster"))
					{
						var airHitData = new BulletData();
						airHitData.damage=data.damage*2.5f;
						airHitData.splashRadius=data.splashRadius;
						airHitData.vel=data.vel;
						airHitData.speed=data.speed;
						airHitData.fireDPS=data.fireDPS;
						airHitData.fireDuration=data.fireDuration;
						airHitData.slowAmount=data.slowAmount;
						airHitData.slowDuration=data.slowDuration;
						airHitData.armourPiercing=data.armourPiercing;
						airHitData.armourReduction=data.armourReduction;
						airHitData.targetsPunchThrough=data.targetsPunchThrough;
						airHitData.damageType=TurretData.DamageType.Explosive;
						target.Damage(airHitData);
					}
					else
						target.Damage(data);
				}
				else
					target.Damage(data);
				
				// Damage is cut to a quarter only while the swarm launches, so each swarm missile
				// gets 0.25*0.8 = 0.2 of it (100 gives 20). It is then restored, so Explode's
				// splash uses full damage.
				float realDamage = data.damage;
				if (hasSwarm)
				{
					data.damage = data.damage * 0.25f;
					for (var a=0;a<3;a++) LaunchSwarmMissile();
				}
				data.damage = realDamage;
				
				Explode();
				break;
			}
		}
	}
	
	public virtual void LaunchSwarmMissile()
	{
		Vector3 randDir = Random.insideUnitSphere;
		randDir.y=0;
		randDir.Normalize();
		
		var rot = new Quaternion();
		rot.SetLookRotation(randDir);
		
		var obj = CacheManager.Instantiate(swarmMissile, transform.position, rot);
		BulletData swarmData = new BulletData();
		swarmData.damage=data.damage*0.8f;
		swarmData.splashRadius=data.splashRadius*0.5f;
		swarmData.vel=randDir*10;
		swarmData.speed=1;
		swarmData.fireDPS=data.fireDPS;
		swarmData.fireDuration=data.fireDuration;
		swarmData.slowAmount=data.slowAmount;
		swarmData.slowDuration=data.slowDuration;
		// Swarm missiles pierce no armour and punch through no targets, but they get the
		// flying-target damage bonus.
		swarmData.armourPiercing=0;
		swarmData.armourReduction=data.armourReduction;
		swarmData.targetsPunchThrough=0;
		swarmData.damageType=TurretData.DamageType.Explosive;
		
		Missile missile = obj.GetComponent<Missile>();
		if (missile)
		{
			StartCoroutine(missile.SetData(swarmData));
			missile.doubleAirDamage=true;
		}
		else
			Debug.Log("Error: not a missile");
	}
	
	public virtual void Explode()
	{
		// The splash object deals the damage; the missile itself only runs its CleanUp coroutine.
		GameObject splash = CacheManager.Instantiate(monsterHit, transform.position, myTransform.rotation);
		SplashDamage splashData = splash.GetComponent<SplashDamage>();
		if (splashData)
			splashData.SetData(data);
		
		StartCoroutine(CleanUp());
	}
}
