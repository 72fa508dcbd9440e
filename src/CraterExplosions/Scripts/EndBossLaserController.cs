using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;


#pragma warning disable 219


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
		chargeAmount = 0.01f;
	}

	public  virtual void Start ()
	{
		slideInPos = hudTransform.localPosition;
		var _0 = -5;
		var _1 = hudTransform.localPosition;
		float _2;
		_1.x = _2 = _0;
		Vector3 _3;
		hudTransform.localPosition = _3 = _1;
		StartCoroutine ( "UpdateLoop" );
	}

	public  virtual IEnumerator SlideIn ()
	{
		didSlideOut = true;
		chargeBar.Value = 0;

		while ( hudTransform.localPosition != slideInPos )
		{
			yield return null;
			hudTransform.localPosition = Vector3.Lerp ( hudTransform.localPosition , slideInPos , Time.deltaTime * 5 );
		}
	}

	public  virtual IEnumerator UpdateLoop ()
	{
		while ( !( didSlideOut ) ) yield return null;

		while ( hQ.health > ( int ) 0 )
		{
			yield return null;

			if ( !( ( bool ) ( ( UnityEngine.Object ) generator1 ) && ( ( Component )generator1 ).gameObject.activeInHierarchy ) && !( ( bool ) ( ( UnityEngine.Object ) generator2 ) && ( ( Component )generator2 ).gameObject.activeInHierarchy ) && !( ( bool ) ( ( UnityEngine.Object ) generator3 ) && ( ( Component )generator3 ).gameObject.activeInHierarchy ) && !( ( bool ) ( ( UnityEngine.Object ) generator4 ) && ( ( Component )generator4 ).gameObject.activeInHierarchy ) && !( ( bool ) ( ( UnityEngine.Object ) generator5 ) && ( ( Component )generator5 ).gameObject.activeInHierarchy ) )
			{
				hQ.health = 0;
				hQ.Kill ();
			}

			float chargingAmount;
			chargingAmount = 0f;

			if ( ( ( bool ) ( ( UnityEngine.Object ) generator1 ) ) )
			{
				generator1Bar.Value = ( float )( generator1.health / generator1.maxHealth );
				chargingAmount += generator1Bar.Value;
				if ( !( generator1.health > 0 ) ) destroyedBar1.SetActive ( true );
			}
			else
			{
				generator1Bar.Value = 0;
				destroyedBar1.SetActive ( true );
			}

			if ( ( ( bool ) ( ( UnityEngine.Object ) generator2 ) ) )
			{
				generator2Bar.Value = ( float )( generator2.health / generator2.maxHealth );
				chargingAmount += generator2Bar.Value;
				if ( !( generator2.health > 0 ) ) destroyedBar2.SetActive ( true );
			}
			else
			{
				generator2Bar.Value = 0;
				destroyedBar2.SetActive ( true );
			}

			if ( ( ( bool ) ( ( UnityEngine.Object ) generator3 ) ) )
			{
				generator3Bar.Value = ( float )( generator3.health / generator3.maxHealth );
				chargingAmount += generator3Bar.Value;
				if ( !( generator3.health > 0 ) ) destroyedBar3.SetActive ( true );
			}
			else
			{
				generator3Bar.Value = 0;
				destroyedBar3.SetActive ( true );
			}

			if ( ( ( bool ) ( ( UnityEngine.Object ) generator4 ) ) )
			{
				generator4Bar.Value = ( float )( generator4.health / generator4.maxHealth );
				chargingAmount += generator4Bar.Value;
				if ( !( generator4.health > 0 ) ) destroyedBar4.SetActive ( true );
			}
			else
			{
				generator4Bar.Value = 0;
				destroyedBar4.SetActive ( true );
			}

			if ( ( ( bool ) ( ( UnityEngine.Object ) generator5 ) ) )
			{
				generator5Bar.Value = ( float )( generator5.health / generator5.maxHealth );
				chargingAmount += generator5Bar.Value;
				if ( !( generator5.health > 0 ) ) destroyedBar5.SetActive ( true );
			}
			else
			{
				generator5Bar.Value = 0;
				destroyedBar5.SetActive ( true );
			}

			float _0;
			float _1 = _0 = Mathf.Abs ( Mathf.Sin ( Time.time * 2 ) ) * chargeBar.Value * 0.3f + chargeBar.Value * 0.7f;
			Color _2;
			Color _3 = _2 = turretGlow.color;
			float _4;
			_3.a = _4 = _1;
			Color _5;
			turretGlow.color = _5 = _3;
			if ( !( chargeBar.Value >= ( int ) 1 ) ) chargeBar.Value = chargeBar.Value + Time.deltaTime * chargeAmount * chargingAmount;
			chargePercent.text = RuntimeServices.op_Addition ( ( chargeBar.Value * 100 ).ToString ( "f0" ) , "%" );

			if ( !( chargeBar.Value < ( int ) 1 ) && buttonTrigger.on )
			{
				( ( Component )this ).GetComponent < AudioSource > ().Play ();
				int _6;
				int _7 = _6 = 1;
				Color _8;
				Color _9 = _8 = turretGlow.color;
				float _10;
				_9.a = _10 = _7;
				Color _11;
				turretGlow.color = _11 = _9;
				( ( Component )Camera.main ).SendMessage ( "FocusOnTarget" , bossObject.transform );
				laserObject.SetActive ( true );

				while ( chargeBar.Value > 0.5f )
				{
					chargeBar.Value = chargeBar.Value - Time.deltaTime * 0.6f;
					( ( Component )Camera.main ).SendMessage ( "FocusOnTarget" , bossObject.transform );
					yield return null;
				}

				if ( crystalShell.activeInHierarchy )
				{
					crystalShell.SetActive ( false );
					bossObject.SetActive ( true );
					( ( Component )this ).GetComponent < AudioSource > ().PlayOneShot ( crystalDomeShatterFX );
				}
				else
				{
					endBoss.Hit ();
					if ( endBoss.health <= ( int ) 0 ) break;
				}

				while ( chargeBar.Value > ( int ) 0 )
				{
					chargeBar.Value = chargeBar.Value - Time.deltaTime * 0.6f;
					( ( Component )Camera.main ).SendMessage ( "FocusOnTarget" , bossObject.transform );
					yield return null;
				}

				laserObject.SetActive ( false );
				if ( ( bool ) ( ( UnityEngine.Object ) generator1 ) && ( ( Component )generator1 ).gameObject.activeInHierarchy && !( generator1.health <= 0 ) ) generator1.health = generator1.maxHealth * 0.1f;
				if ( ( bool ) ( ( UnityEngine.Object ) generator2 ) && ( ( Component )generator2 ).gameObject.activeInHierarchy && !( generator2.health <= 0 ) ) generator2.health = generator2.maxHealth * 0.1f;
				if ( ( bool ) ( ( UnityEngine.Object ) generator3 ) && ( ( Component )generator3 ).gameObject.activeInHierarchy && !( generator3.health <= 0 ) ) generator3.health = generator3.maxHealth * 0.1f;
				if ( ( bool ) ( ( UnityEngine.Object ) generator4 ) && ( ( Component )generator4 ).gameObject.activeInHierarchy && !( generator4.health <= 0 ) ) generator4.health = generator4.maxHealth * 0.1f;
				if ( ( bool ) ( ( UnityEngine.Object ) generator5 ) && ( ( Component )generator5 ).gameObject.activeInHierarchy && !( generator5.health <= 0 ) ) generator5.health = generator5.maxHealth * 0.1f;
			}

		}

		laserObject.SetActive ( false );
		( ( Component )turretGlow ).gameObject.SetActive ( false );
	}

}
