/*
 * Plays a wrecked-building effect on enable: smoke over a white sprite, plus a flash that grows to
 * scale 40 and shrinks back to 0. Unless dontFade is set, the smoke stops after three seconds, the
 * sprite fades out and the object returns to CacheManager.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DestroyedBuilding : MonoBehaviour
{
	public tk2dSprite sprite;
	public ParticleSystem smoke;
	public ParticleSystem bigSmoke;
	public bool dontFade;
	public Transform flash;
	
	public virtual void OnEnable ()
	{
		StartCoroutine(Play());
		StartCoroutine(PlayFlash());
	}

	public virtual IEnumerator Play ()
	{
		Color c = Color.white;
		sprite.color = c;
		smoke.enableEmission = true;
		if (bigSmoke) bigSmoke.Play();
		if (dontFade) yield break;
		yield return new WaitForSeconds(3);
		sprite.color = Color.white;
		smoke.enableEmission = false;
		while (c.a > 0) {
			// Alpha drops by one per second, so the fade takes about a second.
			c.a -= Time.deltaTime;
			sprite.color = c;
			yield return null;
		}
		CacheManager.Cache( gameObject );
	}

	public virtual IEnumerator PlayFlash ()
	{
		if (flash) {
			while	(flash.localScale.x < 40) {
				yield return null;
				// Steps are per frame, not per second: 6 units while growing, 4 while shrinking.
				flash.localScale = Vector3.MoveTowards(flash.localScale, new Vector3(40,40,40), 6);
			}
			while	(flash.localScale.x > 0) {
				yield return null;
				flash.localScale = Vector3.MoveTowards(flash.localScale, new Vector3(0,0,0), 4);
			}
		}
	}
}
