/*
 * A turret that repeats the shared building setup in its own Start without calling the base
 * version: it reads the upgrade flags, applies the construction and health upgrades, and starts
 * RepairLoop. Its one addition is setting bulletSpread to 9 when upgrade3 is 1.
 */
using UnityEngine;

[System.Serializable]
public class QuadAcid : Turret
{
	public override void Start ()
	{

		upgrade1 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade1", -1);
		upgrade2 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade2", -1);
		upgrade3 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade3", -1);
		upgrade4 = MyPlayerPrefs.GetInt("turret"+id+"Upgrade4", -1);
		
		if(upgrade3 == 1)  //spray attack
			bulletSpread = 9;
		
		if(MyPlayerPrefs.GetInt("constructionspeedupgrade") == 2)
			buildMax = buildMax * .9f;
		
		if(MyPlayerPrefs.GetInt("buildinghealthupgrade") == 2)
			maxHealth = 4;
		else
			maxHealth = 3;
		
		health = maxHealth;
		spriteStart = spriteTransform.localPosition;
		
		if(!repairEffect)
		{
			GameObject newRepairEffect = (GameObject)Instantiate((GameObject)Resources.Load("Particles/RepairSmoke", typeof(GameObject)), transform.position, Quaternion.identity);
			newRepairEffect.transform.parent = transform;
			repairEffect = (ParticleSystem)newRepairEffect.GetComponent(typeof(ParticleSystem));
		}
		
		StartCoroutine("RepairLoop");
	}
}
