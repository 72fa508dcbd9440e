using UnityEngine;

/// <summary>
/// Auto Cannon Turret to utilize remodel
/// </summary>
[System.Serializable]
public class AutoCannon : DirectionalTurret
{
	/// <summary>
	/// Start me
	/// </summary>
	public override void Start()
	{
		//Store upgrades
		upgrade1 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade1", -1);
		// A missing key reads as -1, so an unbought upgrade never equals 1.
		upgrade2 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade2", -1);
		upgrade3 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade3", -1);
		upgrade4 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade4", -1);
		
		//ARC adjustments
		if (upgrade1 == 1)
		{
			// Upgrade 1 widens the arc by 20%; for example, 90 becomes 108.
			fireArc *= 1.2f;
		}
		
		//Construction speed update
		if (MyPlayerPrefs.GetInt("constructionspeedupgrade") == 2)
		{
			// Construction upgrade level 2 cuts build time by 10%.
			buildMax *= 0.9f;
		}
		
		//Health updates
		if (MyPlayerPrefs.GetInt("buildinghealthupgrade") == 2)
		{
			maxHealth = 4;
		}
		else
		{
			maxHealth = 3;
		}

		health = maxHealth;

		//Store the start position
		spriteStart = spriteTransform.localPosition;

		//Repair effect
		if (!repairEffect)
		{
			// The repair smoke is created only once and parented so it follows the turret.
			GameObject fx = (GameObject)Instantiate(Resources.Load("Particles/RepairSmoke", typeof(GameObject)), transform.position, Quaternion.identity);
			fx.transform.parent = transform;
			repairEffect = (ParticleSystem)fx.GetComponent(typeof(ParticleSystem));
		}

		//Start repair loop
		StartCoroutine("RepairLoop");
	}
}
