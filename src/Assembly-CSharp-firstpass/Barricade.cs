using UnityEngine;

/// <summary>
/// Barricade building
/// </summary>
[System.Serializable]
public class Barricade : Building
{
	private float lastHit;
	private int upgrade1;
	private int upgrade2;
	private int upgrade3;
	private int upgrade4;

	public int id;

	/// <summary>
	/// Start me
	/// </summary>
	public virtual void Start()
	{
		//Store upgrades
		upgrade1 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade1", -1);
		// A missing key reads as -1, so an unbought upgrade never equals 1.
		upgrade2 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade2", -1);
		upgrade3 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade3", -1);
		upgrade4 = MyPlayerPrefs.GetInt("turret" + id + "Upgrade4", -1);
		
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
		
		// Update uses repairEffect every frame, so this object needs its own ParticleSystem.
		repairEffect = (ParticleSystem)GetComponent(typeof(ParticleSystem));
	}

	/// <summary>
	/// Update me
	/// </summary>
	public virtual void Update()
	{
		//Repair if it is not damaged
		if (Time.time - lastHit > 5 && health < maxHealth && upgrade4 == 1)
		{
			// Regeneration needs upgrade 4 and five seconds without a hit. It restores 1 health
			// per second, clamped to maxHealth.
			repairEffect.enableEmission = true;
			health = Mathf.Clamp(health + Time.deltaTime, 0, maxHealth);
		}
		else
		{
			repairEffect.enableEmission = false;
		}
	}

	/// <summary>
	/// Damage me with an effect
	/// </summary>
	public override void Damage(float points)
	{
		// With upgrade 2, 10% of hits are ignored entirely, and the regeneration timer is not
		// reset.
		if (upgrade2 == 1 && Random.value > 0.9f) return;

		health -= points;
		
		// Resets the five-second delay before regeneration.
		lastHit = Time.time;

		if (health <= 0)
		{
			Kill();
		}	
		else
		{
			//Shake me!
			StartCoroutine(Shake(points));
		}
	}

	/// <summary>
	/// Damage me with monster
	/// </summary>
	public override void Damage(Monster monster)
	{
		if (upgrade2 == 1 && Random.value > 0.9f) return;
		
		//Should we reflect damage?
		if (reflectDamage)
		{
			// The monster takes its full damage back before the barricade takes its own, even if
			// the barricade then dies.
			monster.Damage(monster.damage, false);
		}

		health -= monster.damage;
		
		lastHit = Time.time;

		if (health <= 0)
		{
			Kill();
		}
		else
		{
			//Shake me!
			StartCoroutine(Shake(monster.damage));
		}
	}
}
