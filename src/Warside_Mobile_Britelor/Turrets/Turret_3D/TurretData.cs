using System;

[System.Serializable]
public class TurretData {
	
	public int id;
	// name as in the name of every turret
	public string name = string.Empty;
	// amount it costs to construct
	public int cost = 250;
	public int baseCost = 250;
	// range it searches and attacks within
	public float range = 6;
	// amount of damage
	public float damage = 1;
	// type of damage (defaults to physical)
	[System.Serializable]
	public enum DamageType {Physical, Laser, Acid, Explosive, Repair, Harvester, Barricade};
	public DamageType damageType = DamageType.Physical;
	// number of health before destruction
	public int health = 3;
	// fire damage per second
	public float fireDPS;
	// duration of the fire damage
	public float fireDuration;
	
	//trap specific
	public float splashRadius = 0;
	public float slowAmount = 0;
	public float slowDuration = 0;
	
	public float armourPiercing = 0;
	public float armourReduction = 0;
	
	public int targetsPunchThrough = 0;
	
	public bool requiresLineOfSight = true;
	public float bulletSpeed = 30;
	public int clipSize = 1;
	public float fireDelay = 0.1F;
	public float reloadTime = 2;
	public bool fixedDirection;
	public bool homing;
	public string sprite = string.Empty;
	public string prefab = string.Empty;
	public UnityEngine.Vector3 @base = UnityEngine.Vector3.zero;
	public UnityEngine.Vector3 center = UnityEngine.Vector3.zero;
	public string keyboardShortcut = string.Empty;
	
	// upgrade specific info
	public string unlockLevel = string.Empty;
	public string upgrade1Unlock = string.Empty;
	public string upgrade2Unlock = string.Empty;
	public string upgrade3Unlock = string.Empty;
	
	// display specific info
	public string rangeStyle = string.Empty;
	
	public float regen;
	
	public TurretData(string data) {
		string[] split0 = data.Split("\t"[0]);
		if(split0.Length <= 0) return;
		id = UnityScript.Lang.UnityBuiltins.parseInt(split0[0]);
		name = split0[1];
		cost = UnityScript.Lang.UnityBuiltins.parseInt(split0[2]);
		if(MyPlayerPrefs.GetInt("cheaperbuildingsupgrade") == 2) cost = (int)(UnityEngine.Mathf.Ceil(cost*0.9F));
		baseCost = cost;
		range = UnityScript.Lang.UnityBuiltins.parseFloat(split0[3]);
		damage = UnityScript.Lang.UnityBuiltins.parseFloat(split0[4]);
		string str = split0[5];
		if(str == "Physical") damageType = DamageType.Physical;
		else if(str == "Laser") damageType = DamageType.Laser;
		else if(str == "Acid") damageType = DamageType.Acid;
		else if(str == "Explosive") damageType = DamageType.Explosive;
		else if(str == "Harvester") damageType = DamageType.Harvester;
		else if(str == "Repair") damageType = DamageType.Repair;
		else if(str == "Barricade") damageType = DamageType.Barricade;
		else damageType = DamageType.Physical;
		health = UnityScript.Lang.UnityBuiltins.parseInt(split0[6]);
		fireDPS = UnityScript.Lang.UnityBuiltins.parseFloat(split0[7]);
		fireDuration = UnityScript.Lang.UnityBuiltins.parseFloat(split0[8]);
		splashRadius = UnityScript.Lang.UnityBuiltins.parseFloat(split0[9]);
		slowAmount = UnityScript.Lang.UnityBuiltins.parseFloat(split0[10]);
		slowDuration = UnityScript.Lang.UnityBuiltins.parseFloat(split0[11]);
		armourPiercing = UnityScript.Lang.UnityBuiltins.parseFloat(split0[12]);
		armourReduction = UnityScript.Lang.UnityBuiltins.parseFloat(split0[13]);
		targetsPunchThrough = UnityScript.Lang.UnityBuiltins.parseInt(split0[14]);
		requiresLineOfSight = split0[15] == "TRUE";
		bulletSpeed = UnityScript.Lang.UnityBuiltins.parseFloat(split0[16]);
		clipSize = UnityScript.Lang.UnityBuiltins.parseInt(split0[17]);
		fireDelay = UnityScript.Lang.UnityBuiltins.parseFloat(split0[18]);
		reloadTime = UnityScript.Lang.UnityBuiltins.parseFloat(split0[19]);
		fixedDirection = split0[20] == "TRUE";
		homing = split0[21] == "TRUE";
		sprite = split0[22];
		prefab = split0[23];
		string[] baseData = split0[24].Split(":"[0]);
		@base.x = UnityScript.Lang.UnityBuiltins.parseFloat(baseData[0]);
		@base.y = UnityScript.Lang.UnityBuiltins.parseFloat(baseData[1]);
		@base.z = UnityScript.Lang.UnityBuiltins.parseFloat(baseData[2]);
		string[] centerData = split0[25].Split(":"[0]);
		center.x = UnityScript.Lang.UnityBuiltins.parseFloat(centerData[0]);
		center.y = UnityScript.Lang.UnityBuiltins.parseFloat(centerData[1]);
		center.z = UnityScript.Lang.UnityBuiltins.parseFloat(centerData[2]);
		keyboardShortcut = split0[26];
		unlockLevel = split0[27];
		upgrade1Unlock = split0[28];
		upgrade2Unlock = split0[29];
		upgrade3Unlock = split0[30];
		rangeStyle = split0[31];
	} // constructor
}
