/*
 * Holds one turret type's stats, costs, visuals and unlock strings, built from a single
 * tab-separated text row. The constructor reads fixed column positions 0 to 31 in order,
 * converting each column to its field's type. It also applies a 10% cost discount when the
 * cheaper-buildings upgrade pref equals 2. Defaults in the field initializers are replaced by
 * every parsed value.
 */
using System;

[System.Serializable]
public class TurretData {
	
	/// <summary>
	/// Column 0 of the row.
	/// </summary>
	public int id;
	// name as in the name of every turret
	public string name = string.Empty;
	// amount it costs to construct
	public int cost = 250;
	/// <summary>
	/// Holds the cost as parsed, including any upgrade discount.
	/// </summary>
	public int baseCost = 250;
	// range it searches and attacks within
	public float range = 6;
	// amount of damage
	public float damage = 1;
	// type of damage (defaults to physical)
	[System.Serializable]
	public enum DamageType {Physical, Laser, Acid, Explosive, Repair, Harvester, Barricade};
	/// <summary>
	/// Unrecognised names in column 5 fall back to Physical.
	/// </summary>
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
		// A row with fewer than 32 columns throws IndexOutOfRangeException partway through,
		// leaving the object part-filled.
		string[] columns = data.Split("\t"[0]);
		if(columns.Length <= 0) return;
		id = UnityScript.Lang.UnityBuiltins.parseInt(columns[0]);
		name = columns[1];
		cost = UnityScript.Lang.UnityBuiltins.parseInt(columns[2]);
		// Rounds up after the discount: 250 gives 225, and 105 gives 94.5, which becomes 95.
		if(MyPlayerPrefs.GetInt("cheaperbuildingsupgrade") == 2) cost = (int)(UnityEngine.Mathf.Ceil(cost*0.9F));
		baseCost = cost;
		range = UnityScript.Lang.UnityBuiltins.parseFloat(columns[3]);
		damage = UnityScript.Lang.UnityBuiltins.parseFloat(columns[4]);
		string damageTypeName = columns[5];
		// Matching is exact and case-sensitive, so "laser" becomes Physical.
		if(damageTypeName == "Physical") damageType = DamageType.Physical;
		else if(damageTypeName == "Laser") damageType = DamageType.Laser;
		else if(damageTypeName == "Acid") damageType = DamageType.Acid;
		else if(damageTypeName == "Explosive") damageType = DamageType.Explosive;
		else if(damageTypeName == "Harvester") damageType = DamageType.Harvester;
		else if(damageTypeName == "Repair") damageType = DamageType.Repair;
		else if(damageTypeName == "Barricade") damageType = DamageType.Barricade;
		else damageType = DamageType.Physical;
		health = UnityScript.Lang.UnityBuiltins.parseInt(columns[6]);
		fireDPS = UnityScript.Lang.UnityBuiltins.parseFloat(columns[7]);
		fireDuration = UnityScript.Lang.UnityBuiltins.parseFloat(columns[8]);
		splashRadius = UnityScript.Lang.UnityBuiltins.parseFloat(columns[9]);
		slowAmount = UnityScript.Lang.UnityBuiltins.parseFloat(columns[10]);
		slowDuration = UnityScript.Lang.UnityBuiltins.parseFloat(columns[11]);
		armourPiercing = UnityScript.Lang.UnityBuiltins.parseFloat(columns[12]);
		armourReduction = UnityScript.Lang.UnityBuiltins.parseFloat(columns[13]);
		targetsPunchThrough = UnityScript.Lang.UnityBuiltins.parseInt(columns[14]);
		// Only the exact text "TRUE" counts as true; "true" or "1" give false.
		requiresLineOfSight = columns[15] == "TRUE";
		bulletSpeed = UnityScript.Lang.UnityBuiltins.parseFloat(columns[16]);
		clipSize = UnityScript.Lang.UnityBuiltins.parseInt(columns[17]);
		fireDelay = UnityScript.Lang.UnityBuiltins.parseFloat(columns[18]);
		reloadTime = UnityScript.Lang.UnityBuiltins.parseFloat(columns[19]);
		fixedDirection = columns[20] == "TRUE";
		homing = columns[21] == "TRUE";
		sprite = columns[22];
		prefab = columns[23];
		// Expects "x:y:z"; fewer than three colon-separated parts throws on the missing index.
		string[] baseData = columns[24].Split(":"[0]);
		@base.x = UnityScript.Lang.UnityBuiltins.parseFloat(baseData[0]);
		@base.y = UnityScript.Lang.UnityBuiltins.parseFloat(baseData[1]);
		@base.z = UnityScript.Lang.UnityBuiltins.parseFloat(baseData[2]);
		string[] centerData = columns[25].Split(":"[0]);
		center.x = UnityScript.Lang.UnityBuiltins.parseFloat(centerData[0]);
		center.y = UnityScript.Lang.UnityBuiltins.parseFloat(centerData[1]);
		center.z = UnityScript.Lang.UnityBuiltins.parseFloat(centerData[2]);
		keyboardShortcut = columns[26];
		unlockLevel = columns[27];
		upgrade1Unlock = columns[28];
		upgrade2Unlock = columns[29];
		upgrade3Unlock = columns[30];
		rangeStyle = columns[31];
	} // constructor
}
