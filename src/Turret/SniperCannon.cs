/*
 * On start, the turret loads its four saved upgrade levels, which default to -1 when unsaved. It
 * applies the turn-speed, build-time and health upgrades, sets up the repair smoke and starts its
 * repair loop.
 */
using UnityEngine;

[System.Serializable]
public class SniperCannon : Turret3D {
	public void Start () {
		upgrade1 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade1",-1);
		upgrade2 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade2",-1);
		upgrade3 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade3",-1);
		upgrade4 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade4",-1);
		
		if (upgrade2 == 1) turnSpeed *= 1.5f;
		// A construction upgrade at level 2 cuts buildMax by 10%.
		if (MyPlayerPrefs.GetInt("constructionspeedupgrade") == 2) buildMax *= 0.9f;
		// Health is 4 with the building health upgrade at level 2, otherwise 3.
		if (MyPlayerPrefs.GetInt("buildinghealthupgrade") == 2) maxHealth = 4;
		else maxHealth = 3;
		health = maxHealth;
		
		spriteStart = spriteTransform.localPosition;
		
		
		// The repair smoke is only spawned if none is assigned, and it is parented to the turret
		// so it moves with it.
		if (!repairEffect){
			GameObject rep = (GameObject)Instantiate(Resources.Load("Particles/RepairSmoke", typeof(GameObject)), transform.position, Quaternion.identity);
			rep.transform.parent = transform;
			repairEffect = rep.GetComponent<ParticleSystem>();
		}
		
		StartCoroutine("RepairLoop");
	}
}
