/*
 * Runs the headquarters building, whose destruction ends the game. Both Damage overloads start
 * BaseGotHit, which subtracts health at once and then either starts Shake and the low-health
 * siren, or calls Kill. Kill runs only once, because isAlive guards it. It sets the game-over
 * flag, disables the collider and starts PlayExplosions. PlayExplosions runs two endless explosion
 * loops for four seconds, fades the siren out, spawns the destroyed object, hides the sprite,
 * stops both loops, and two seconds later shows the results screen and deactivates the object.
 */
using System.Collections;

[System.Serializable]
public class HQ : Building
{
	public UnityEngine.GameObject smallExplosion;
	public UnityEngine.GameObject bigExplosion;
	
	/// <summary>
	/// Time.time of the last camera focus. It starts at 0, so a hit taken in the first 60 seconds
	/// of play never moves the camera.
	/// </summary>
	protected float lastCameraFocus;
	
	public UnityEngine.AudioClip warningMusic;
	
	protected UnityEngine.AudioSource warningSiren;
	
	protected float lastHit;
	
	/// <summary>
	/// Set to false on the first Kill, so hits that land after health reaches zero do not restart
	/// the explosions.
	/// </summary>
	protected bool isAlive;
	
	public HQ()
	{
		this.isAlive = true;
	}
	
	public virtual void Awake()
	{
		// Level 2 of the upgrade gives 15 maximum health. Any other stored value gives 10.
		if (MyPlayerPrefs.GetInt("buildinghealthupgrade") == 2)
		{
			this.maxHealth = 15;
		}
		else
		{
			this.maxHealth = 10;
		}
		this.spriteStart = this.spriteTransform.localPosition;
	}
	
	public override void Damage(float points)
	{
		StartCoroutine(this.BaseGotHit(points));
	}
	
	public override void Damage(Monster monster)
	{
		// The monster takes four times its own damage back, clamped to 10..50. Damage 2 gives 8,
		// raised to 10, and damage 20 gives 80, capped at 50. The HQ loses only the unscaled
		// monster.damage.
		monster.Damage(UnityEngine.Mathf.Clamp(monster.damage * 4, 10, 50), false);
		StartCoroutine(this.BaseGotHit(monster.damage));
	}
	
	public override void Kill()
	{
		if (!this.isAlive)
		{
			return;
		}
		this.isAlive = false;
		GameController.gameOver = true;
		GetComponent<UnityEngine.Collider>().enabled = false;
		StartCoroutine(this.PlayExplosions());
	}
	
	/// <summary>
	/// Nothing yields before the health change, so the damage, the warning and the kill all happen
	/// on the frame of the hit. Only the camera follow runs across later frames.
	/// </summary>
	public virtual IEnumerator BaseGotHit(float points)
	{
		this.health -= points;
		if (this.health > 0)
		{
			StartCoroutine(Shake(points));
			StartCoroutine(this.PlayWarningMusic());
		}
		else
		{
			this.Kill();
		}
		// With the last focus at 100 s, a hit at 130 s does nothing here, while a hit at 165 s
		// refocuses.
		if (!(UnityEngine.Time.time - this.lastCameraFocus >= 60))
		{
			yield break;
		}
		this.lastCameraFocus = UnityEngine.Time.time;
		float focusStart = UnityEngine.Time.time;
		// Sends FocusOnTarget once per frame for half a second, starting on the frame after the
		// hit.
		while (UnityEngine.Time.time - focusStart < 0.5f)
		{
			yield return null;
			UnityEngine.Camera.main.SendMessage("FocusOnTarget", transform);
		}
	}
	
	public virtual IEnumerator PlayWarningMusic()
	{
		// Health of 3 or more stops any running siren. For example, a hit that leaves 8 health
		// stops it.
		if (this.health >= 3)
		{
			if (this.warningSiren)
			{
				this.warningSiren.Stop();
			}
			yield break;
		}
		// Fades in at 1 volume per second, which takes about 1 s. It holds for 10 s, then fades
		// out at 0.25 per second, which takes about 4 s.
		if (!this.warningSiren)
		{
			this.warningSiren = AudioManager.PlayLoop(this.warningMusic, transform.position, 1, 1);
			this.warningSiren.volume = 0;
			while (this.warningSiren.volume < 1)
			{
				this.warningSiren.volume = this.warningSiren.volume + UnityEngine.Time.deltaTime;
				yield return null;
			}
			yield return new UnityEngine.WaitForSeconds(10);
			while (this.warningSiren.volume > 0)
			{
				this.warningSiren.volume = this.warningSiren.volume - UnityEngine.Time.deltaTime * 0.25f;
				yield return null;
			}
			this.warningSiren.Stop();
		}
	}
	
	public virtual IEnumerator PlayExplosions()
	{
		// These are started by name because StopCoroutine with a string, used below, only stops
		// coroutines that were started by name.
		this.StartCoroutine("PlayBigExplosions");
		this.StartCoroutine("PlaySmallExplosions");
		yield return new UnityEngine.WaitForSeconds(4);
		if (this.warningSiren)
		{
			while (this.warningSiren.volume > 0)
			{
				this.warningSiren.volume = this.warningSiren.volume - UnityEngine.Time.deltaTime;
				yield return null;
			}
			this.warningSiren.Stop();
		}
		CacheManager.Instantiate(this.destroyed, transform.position, UnityEngine.Quaternion.identity);
		((UnityEngine.Renderer)this.buildingSprite.GetComponent(typeof(UnityEngine.Renderer))).enabled = false;
		this.StopCoroutine("PlayBigExplosions");
		this.StopCoroutine("PlaySmallExplosions");
		yield return new UnityEngine.WaitForSeconds(2);
		UnityEngine.Camera.main.BroadcastMessage("ShowResultsScreen", false);
		GameController.gameOver = true;
		gameObject.SetActive(false);
	}
	
	public virtual IEnumerator PlayBigExplosions()
	{
		while (true)
		{
			// Neither loop ends by itself. Big blasts come every 0.02–0.3 s within radius 3 and
			// call Shake. Small ones come every 0.1–0.2 s within radius 2.
			yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(0.02f, 0.3f));
			this.StartCoroutine(Shake(0.9f));
			CacheManager.Instantiate(this.bigExplosion, transform.position + UnityEngine.Random.insideUnitSphere * 3, UnityEngine.Quaternion.identity);
		}
	}
	
	public virtual IEnumerator PlaySmallExplosions()
	{
		while (true)
		{
			yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.2f));
			CacheManager.Instantiate(this.smallExplosion, transform.position + UnityEngine.Random.insideUnitSphere * 2, UnityEngine.Quaternion.identity);
		}
	}
}
