/*
 * Splits a dying ball into smaller monsters. Die spawns splitNumber copies of splitMonster around
 * the body, records the death on the AvoidDeaths grid map, then gives rewards and removes the
 * ball.
 */
using UnityEngine;
using System;

[Serializable]
public class BlackBall : Monster {
	public GameObject splitEffect;
	public GameObject splitMonster;
	public int splitNumber;
	
	// Constructor
	public BlackBall () {
	}
	
	public override void Die ()
	{		
		// The isAlive guard turns repeat calls into no-ops, so the split and the drops happen
		// once.
		if(!isAlive) return;
		
		isAlive = false;		
		
		if(splitEffect) CacheManager.Instantiate(splitEffect, transform.position, Quaternion.identity);
		if(splitMonster){
			// Each child lands within half a unit of the corpse on x and z. A splitNumber of 0
			// spawns none.
			for(int i = 0; i < splitNumber; i++) MonsterController.SpawnMonster(splitMonster, transform.position + new Vector3(UnityEngine.Random.Range(-0.5f,0.5f), 0, UnityEngine.Random.Range(-0.5f,0.5f)));
		}
		
		//Update deaths map in the node pathNumber 6
		GridManager.aiPaths[(int)AIPathType.AvoidDeaths].deathsMap[lastNodeX,lastNodeY]++;
		GridManager.RegenerateMap((int)AIPathType.AvoidDeaths);
		
		Achievements.ReportEnemyDefeated();
		// Raises the saved flag for this monster type to 1 without lowering larger values.
		if(MyPlayerPrefs.GetInt(monsterID) < 1) MyPlayerPrefs.SetInt(monsterID, 1);
		attackTarget = null;
		CacheManager.Instantiate(deathGib, transform.position, Quaternion.identity);
		if(UnityEngine.Random.value < dropRate) CacheManager.Instantiate(kaijuHeart, transform.position, Quaternion.Euler(90,0,0));
		MonsterController.RemoveMonster(gameObject);
	}	
}
