/*
 * A rocket that accelerates toward a fixed targetPos rather than along its velocity, exploding on
 * arrival or when a live monster comes near. SetData resets pooled state, takes its starting speed
 * from the given velocity and restarts UpdateLoop. UpdateLoop then calls TestCollision and Move on
 * each unpaused frame while the rocket is alive. Explode spawns the monsterHit effect, passes the
 * bullet data to its SplashDamage, and cleans up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class ArtilleryRocket : Bullet {
	public Vector3 targetPos;
	public float accel = 0.1f;
	public float maxSpeed = 300;
	public LayerMask hitMask;
	
	public override IEnumerator SetData(BulletData data){
		hasCluster = false;
		canPushBack = false;
		isAlive = true;
		myTransform.position = new Vector3(myTransform.position.x,0,myTransform.position.z);
		didMonsterHit = false;
		this.data = data;
		speed = data.vel.magnitude;
		dir = data.vel.normalized;
		rndLife = life * UnityEngine.Random.Range(0.9f,  1.1f);
		fireTime = Time.time;
		if(model)model.enabled = true;
		hitMonster.Clear();

		Vector3 newPos = myTransform.position + data.vel * Time.deltaTime;
		myTransform.LookAt(newPos);

		if(shootEffect) CacheManager.Instantiate(shootEffect, myTransform.position, myTransform.rotation);

		// A line cast through the launch point marks rockets that start over blocking terrain.
		if(Physics.Linecast(myTransform.position + Vector3.up, myTransform.position - Vector3.up, layerMask)) startOverMountains = true;
		StopCoroutine("UpdateLoop");
		StartCoroutine("UpdateLoop");
		StartCoroutine("Init");
		yield return null;
		if(trail)trail.enableEmission = true;
	}
	public virtual void  Start (){
		StopCoroutine("UpdateLoop");
		StartCoroutine("UpdateLoop");
	}
	public override IEnumerator UpdateLoop (){
		while(isAlive){
			while(GameController.paused) yield return null;
				TestCollision();
				Move();
			yield return null;
		}
	}
	public override void Move (){
		// Speed grows by accel each second, so with an accel of 0.1 it gains only 0.1 units per
		// second.
		speed += Time.deltaTime * accel;
		transform.position = Vector3.MoveTowards(transform.position, targetPos, speed*Time.deltaTime);
		// A squared distance under 0.1 means the rocket is within about 0.32 units of targetPos.
		if( (myTransform.position - targetPos).sqrMagnitude < 0.1f) Explode();
	}
	public override void TestCollision (){
		for (int i = 0; i < MonsterController.liveMonsters.Count; i++) {
			// A squared distance under 10 is about 3.16 units. Only the first such monster is
			// damaged before the rocket explodes.
			if( (transform.position - MonsterController.liveMonsters[i].transform.position).sqrMagnitude < 10){
				Monster monster = MonsterController.liveMonsters[i].GetComponent(typeof(Monster)) as Monster;			

				if(!monster){
					Debug.Log("Error: Missing monster script - " + MonsterController.liveMonsters[i].name);
					break;
				}
				monster.Damage(data);
				Explode();

				break;
			}
		}
	}

	public virtual void  Explode (){
		if(!isAlive) return;
		GameObject effect = CacheManager.Instantiate(monsterHit, transform.position, myTransform.rotation);

  		SplashDamage script = effect.GetComponent(typeof(SplashDamage)) as SplashDamage;
  		if(script) script.SetData(data);
		StartCoroutine(CleanUp());
	}
}
