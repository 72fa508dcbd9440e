/*
 * Runs a directional turret that fires bursts of artillery rockets at its nearest target,
 * scattering each aim point. Start reads this turret id's upgrade levels, where upgrade3 halves
 * the spread, then sets build time and health, repair smoke and RepairLoop. Attack picks the entry
 * with the smallest targetDistances value and waits for Fire. Fire spends barrelAmmo one rocket
 * per fireDelay, and each rocket gets a random aim point and its BulletData.
 */
using System.Collections;

[System.Serializable]
public class LRM : DirectionalTurret
{
	/// <summary>
	/// Largest scatter radius around the aim point. It is 10 by default and 5 with upgrade3.
	/// </summary>
	public float targetSpread;
	
	public LRM()
	{
		this.targetSpread = 10;
	}
	
	public override void Start()
	{
		this.upgrade1 = MyPlayerPrefs.GetInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("turret", this.id), "Upgrade1"), -1);
		this.upgrade2 = MyPlayerPrefs.GetInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("turret", this.id), "Upgrade2"), -1);
		this.upgrade3 = MyPlayerPrefs.GetInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("turret", this.id), "Upgrade3"), -1);
		this.upgrade4 = MyPlayerPrefs.GetInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("turret", this.id), "Upgrade4"), -1);
		if (this.upgrade3 == 1)
		{
			this.targetSpread = this.targetSpread * 0.5f;
		}
		if (MyPlayerPrefs.GetInt("constructionspeedupgrade") == 2)
		{
			this.buildMax = this.buildMax * 0.9f;
		}
		if (MyPlayerPrefs.GetInt("buildinghealthupgrade") == 2)
		{
			this.maxHealth = 4;
		}
		else
		{
			this.maxHealth = 3;
		}
		this.health = this.maxHealth;
		this.spriteStart = this.spriteTransform.localPosition;
		if (!this.repairEffect)
		{
			UnityEngine.GameObject obj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Particles/RepairSmoke", typeof(UnityEngine.GameObject)), transform.position, UnityEngine.Quaternion.identity);
			obj.transform.parent = transform;
			this.repairEffect = (UnityEngine.ParticleSystem)obj.GetComponent(typeof(UnityEngine.ParticleSystem));
		}
		this.StartCoroutine("RepairLoop");
	}
	
	public override IEnumerator Attack()
	{
		if (this.targets.Count == 0)
		{
			yield break;
		}
		float dist = float.PositiveInfinity;
		UnityEngine.GameObject closestKaiju = null;
		// targets and targetDistances are indexed together. A value equal to the current best
		// replaces it, so ties go to the later entry.
		for (int i = 0; i < this.targets.Count; i++)
		{
			if (!(dist < this.targetDistances[i]))
			{
				dist = this.targetDistances[i];
				closestKaiju = this.targets[i];
			}
		}
		// Yielding the started coroutine makes Attack wait until the whole burst has been fired.
		yield return StartCoroutine(this.Fire(closestKaiju.transform.position));
		yield return null;
	}
	
	public virtual IEnumerator Fire(UnityEngine.Vector3 pos)
	{
		UnityEngine.Vector3 targetPos = pos;
		// Rockets spawn at muzzle 0 dropped to y = 0. The velocity computed here is overwritten
		// inside the loop.
		UnityEngine.Vector3 flatPos = this.muzzlePoints[0].position;
		flatPos.y = 0;
		UnityEngine.Vector3 vel = targetPos - flatPos;
		vel.y = 0;
		while (this.barrelAmmo > 0)
		{
			UnityEngine.GameObject obj = CacheManager.Instantiate(this.bullet, flatPos, this.muzzlePoints[0].rotation);
			if (!(this.targetSpread <= 0))
			{
				float dist = UnityEngine.Vector3.Distance(transform.position, targetPos);
				// The spread is capped at 90% of the distance to the previous aim point, which is
				// pos for the first rocket. For a target 4 units away, a spread of 10 becomes 3.6.
				targetPos = pos + UnityEngine.Random.insideUnitSphere * UnityEngine.Mathf.Clamp(this.targetSpread, 0, dist * 0.9f);
				targetPos.y = 0;
			}
			obj.transform.LookAt(targetPos);
			// The direction comes from LookAt, then is normalised and scaled to bulletSpeed.
			vel = obj.transform.forward;
			vel.Normalize();
			vel *= this.bulletSpeed;
			BulletData data = new BulletData(null, vel, this.damage, this.fireDPS, this.fireDuration, this.slowAmount, this.slowDuration, this.armourPiercing, this.armourReduction, this.targetsPunchThrough, this.damageType);
			data.splashRadius = this.splashRadius;
			ArtilleryRocket rocket = (ArtilleryRocket)obj.GetComponent(typeof(ArtilleryRocket));
			// Only objects with an ArtilleryRocket receive the aim point and the bullet data.
			if (rocket)
			{
				rocket.targetPos = targetPos;
				StartCoroutine(rocket.SetData(data));
			}
			this.barrelAmmo = this.barrelAmmo - 1;
			if (this.fireSound)
			{
				AudioManager.Play(this.fireSound, transform.position);
			}
			// Breaking after the last rocket skips a trailing delay. With barrelAmmo 3, three
			// rockets fire with two waits between them. With no ammo, nothing fires.
			if (this.barrelAmmo == 0)
			{
				break;
			}
			yield return new UnityEngine.WaitForSeconds(this.fireDelay);
		}
		yield break;
	}
}
