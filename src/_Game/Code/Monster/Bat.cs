/*
 * Keeps a flying bat panicking nearby people and damaging buildings until the game ends. Each AI
 * pass runs BulletHell, then waits for Attack and then Move. BulletHell and Attack each play the
 * same sound and sonar clip, but each runs on its own timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class Bat : FlyingMonster {
	public tk2dSpriteAnimator sonar;
	
	public float fireDelay = 3f;
	public AudioClip shootSound;
	
	GameObject commander;
	float lastShoot;
	
	// Constructor
	public Bat () {
	}
	
	public override IEnumerator AIUpdate(){
		while(!GameController.gameOver)
		{
			BulletHell();
		
			yield return StartCoroutine(Attack());
			yield return StartCoroutine(Move());
		}
	}
	
	public virtual void BulletHell () {
		// lastShoot only moves forward when at least one person was in range, so an empty scan
		// uses up no cooldown.
		if(Time.time - lastShoot < fireDelay) return;

		List<People> inRange = new List<People>();

		foreach (GameObject p in PeopleController.livePeopleNotInGroup){
			// panicRange is compared with the squared distance, so a value of 9 panics people
			// within 3 units.
			if((p.transform.position - transform.position).sqrMagnitude < panicRange){
				inRange.Add((People)p.GetComponent(typeof(People)));
			}
		}
		
		foreach (GameObject p in PeopleController.livePeopleInGroup){
			if((p.transform.position - transform.position).sqrMagnitude < panicRange){
				inRange.Add((People)p.GetComponent(typeof(People)));
			}
		}
		
		if(inRange.Count > 0){
			lastShoot = Time.time;
			AudioManager.Play(shootSound, transform.position);
			sonar.Play("Sonar");
		}
		
		foreach(People p in inRange){
			p.Panic();
		}
	}
	
	public override IEnumerator Attack(){
		// Building hits are limited to one per second through lastHit, apart from the sonar
		// cooldown. The method yields once and returns.
		if(attackTarget && Time.time - lastHit > 1){
			lastHit = Time.time;
			((Building)attackTarget.GetComponent(typeof(Building))).Damage(this);
			AudioManager.Play(shootSound, transform.position);
			sonar.Play("Sonar");
		}
		yield return null;
	}
}
