/*
 * Drives the boss turret's charge HUD and laser. Start parks the HUD at x = -5, and UpdateLoop
 * waits until SlideIn has set didSlideOut. Each frame it sums the generators' health fractions
 * into a charge rate, fills chargeBar and pulses the turret glow. When the bar is full and
 * buttonTrigger is on, the laser fires: the first shot breaks the crystal shell and later shots
 * hit the boss. Every surviving generator then drops to 10% health. The loop ends when HQ health
 * reaches 0 or the boss dies, and afterwards the laser and glow are turned off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;


[System.Serializable]
public class EndBossLaserController : MonoBehaviour
{

	public Transform hudTransform;
	public tk2dTextMesh chargePercent;
	public tk2dUIProgressBar chargeBar;
	public tk2dUIProgressBar generator1Bar;
	public tk2dUIProgressBar generator2Bar;
	public tk2dUIProgressBar generator3Bar;
	public tk2dUIProgressBar generator4Bar;
	public tk2dUIProgressBar generator5Bar;
	public HQ hQ;
	public Generator generator1;
	public Generator generator2;
	public Generator generator3;
	public Generator generator4;
	public Generator generator5;
	public GameObject destroyedBar1;
	public GameObject destroyedBar2;
	public GameObject destroyedBar3;
	public GameObject destroyedBar4;
	public GameObject destroyedBar5;
	public ButtonTrigger buttonTrigger;
	public GameObject laserObject;
	public Transform laserGlow;
	public ParticleSystem chargeParticles;
	public Transform laserBeam;
	public ParticleSystem laserHit;
	public float chargeAmount;
	private Vector3 slideInPos;
	private bool didSlideOut;
	public EndBoss endBoss;
	public GameObject crystalShell;
	public GameObject bossObject;
	public AudioClip crystalDomeShatterFX;
	public tk2dSprite turretGlow;

	public EndBossLaserController ()
	{
		// Charge gained per second for each full generator. Five full generators give 5 * 0.01 =
		// 0.05 per second, so an empty bar fills in 20 seconds.
		chargeAmount = 0.01f;
	}

	public  virtual void Start ()
	{
		// The position set in the scene becomes the slide target before the HUD is moved off to x
		// = -5.
		slideInPos = hudTransform.localPosition;
		Vector3 hudPosition = hudTransform.localPosition;
		hudPosition.x = -5;
		hudTransform.localPosition = hudPosition;
		StartCoroutine ( "UpdateLoop" );
	}

	public  virtual IEnumerator SlideIn ()
	{
		// Setting this flag lets UpdateLoop get past its wait, and the bar is reset so charging
		// starts from empty.
		didSlideOut = true;
		chargeBar.Value = 0;

		// Lerp only approaches the target, so the loop relies on Unity's Vector3 inequality, which
		// uses a small tolerance, to end once the HUD is close enough.
		while ( hudTransform.localPosition != slideInPos )
		{
			yield return null;
			hudTransform.localPosition = Vector3.Lerp ( hudTransform.localPosition , slideInPos , Time.deltaTime * 5 );
		}
	}

	public  virtual IEnumerator UpdateLoop ()
	{
		while ( !( didSlideOut ) ) yield return null;

		while ( hQ.health > 0 )
		{
			yield return null;

			// If every generator is missing or inactive, the HQ is killed, and zeroing its health
			// ends the outer loop at its next check.
			if ( !( generator1 && generator1.gameObject.activeInHierarchy ) && !( generator2 && generator2.gameObject.activeInHierarchy ) && !( generator3 && generator3.gameObject.activeInHierarchy ) && !( generator4 && generator4.gameObject.activeInHierarchy ) && !( generator5 && generator5.gameObject.activeInHierarchy ) )
			{
				hQ.health = 0;
				hQ.Kill ();
			}

			// The charge rate multiplier is the sum of five fractions, from 0 to 5.
			float chargingAmount = 0f;

			// A destroyed generator, or one at zero health, adds nothing and shows its destroyed
			// marker. Nothing here hides a marker again.
			if ( generator1 )
			{
				generator1Bar.Value = generator1.health / generator1.maxHealth;
				chargingAmount += generator1Bar.Value;
				if ( !( generator1.health > 0 ) ) destroyedBar1.SetActive ( true );
			}
			else
			{
				generator1Bar.Value = 0;
				destroyedBar1.SetActive ( true );
			}

			if ( generator2 )
			{
				generator2Bar.Value = generator2.health / generator2.maxHealth;
				chargingAmount += generator2Bar.Value;
				if ( !( generator2.health > 0 ) ) destroyedBar2.SetActive ( true );
			}
			else
			{
				generator2Bar.Value = 0;
				destroyedBar2.SetActive ( true );
			}

			if ( generator3 )
			{
				generator3Bar.Value = generator3.health / generator3.maxHealth;
				chargingAmount += generator3Bar.Value;
				if ( !( generator3.health > 0 ) ) destroyedBar3.SetActive ( true );
			}
			else
			{
				generator3Bar.Value = 0;
				destroyedBar3.SetActive ( true );
			}

			if ( generator4 )
			{
				generator4Bar.Value = generator4.health / generator4.maxHealth;
				chargingAmount += generator4Bar.Value;
				if ( !( generator4.health > 0 ) ) destroyedBar4.SetActive ( true );
			}
			else
			{
				generator4Bar.Value = 0;
				destroyedBar4.SetActive ( true );
			}

			if ( generator5 )
			{
				generator5Bar.Value = generator5.health / generator5.maxHealth;
				chargingAmount += generator5Bar.Value;
				if ( !( generator5.health > 0 ) ) destroyedBar5.SetActive ( true );
			}
			else
			{
				generator5Bar.Value = 0;
				destroyedBar5.SetActive ( true );
			}

			Color glow = turretGlow.color;
			// Alpha is 70% steady charge plus 30% pulse at |sin(2t)|. At charge 0.5 it swings
			// between 0.35 and 0.5.
			glow.a = Mathf.Abs ( Mathf.Sin ( Time.time * 2 ) ) * chargeBar.Value * 0.3f + chargeBar.Value * 0.7f;
			turretGlow.color = glow;
			if ( !( chargeBar.Value >= 1 ) ) chargeBar.Value = chargeBar.Value + Time.deltaTime * chargeAmount * chargingAmount;
			// The "f0" format rounds to a whole percent, so 0.456 shows as "46%".
			chargePercent.text = RuntimeServices.op_Addition ( ( chargeBar.Value * 100 ).ToString ( "f0" ) , "%" );

			// The shot runs inside this coroutine, so generator bars and the HQ check are frozen
			// until it finishes.
			if ( !( chargeBar.Value < 1 ) && buttonTrigger.on )
			{
				GetComponent < AudioSource > ().Play ();
				glow = turretGlow.color;
				glow.a = 1;
				turretGlow.color = glow;
				Camera.main.SendMessage ( "FocusOnTarget" , bossObject.transform );
				laserObject.SetActive ( true );

				// Draining at 0.6 per second takes about 0.83 seconds from 1 down to 0.5, and the
				// camera is refocused on the boss every frame.
				while ( chargeBar.Value > 0.5f )
				{
					chargeBar.Value = chargeBar.Value - Time.deltaTime * 0.6f;
					Camera.main.SendMessage ( "FocusOnTarget" , bossObject.transform );
					yield return null;
				}

				// An active shell absorbs the shot: it is removed, the boss is revealed and no
				// damage is dealt.
				if ( crystalShell.activeInHierarchy )
				{
					crystalShell.SetActive ( false );
					bossObject.SetActive ( true );
					GetComponent < AudioSource > ().PlayOneShot ( crystalDomeShatterFX );
				}
				else
				{
					endBoss.Hit ();
					// Breaking here skips the second drain and goes straight to the cleanup after
					// the loop.
					if ( endBoss.health <= 0 ) break;
				}

				while ( chargeBar.Value > 0 )
				{
					chargeBar.Value = chargeBar.Value - Time.deltaTime * 0.6f;
					Camera.main.SendMessage ( "FocusOnTarget" , bossObject.transform );
					yield return null;
				}

				laserObject.SetActive ( false );
				// Only generators that are alive and active are cut to 10%. With maxHealth 100 a
				// generator becomes 10 and adds just 0.1 to the next charge rate.
				if ( generator1 && generator1.gameObject.activeInHierarchy && !( generator1.health <= 0 ) ) generator1.health = generator1.maxHealth * 0.1f;
				if ( generator2 && generator2.gameObject.activeInHierarchy && !( generator2.health <= 0 ) ) generator2.health = generator2.maxHealth * 0.1f;
				if ( generator3 && generator3.gameObject.activeInHierarchy && !( generator3.health <= 0 ) ) generator3.health = generator3.maxHealth * 0.1f;
				if ( generator4 && generator4.gameObject.activeInHierarchy && !( generator4.health <= 0 ) ) generator4.health = generator4.maxHealth * 0.1f;
				if ( generator5 && generator5.gameObject.activeInHierarchy && !( generator5.health <= 0 ) ) generator5.health = generator5.maxHealth * 0.1f;
			}

		}

		// This is reached when HQ health is 0 or the boss has died.
		laserObject.SetActive ( false );
		turretGlow.gameObject.SetActive ( false );
	}

}
