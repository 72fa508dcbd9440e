/*
 * Plays a build sequence each time the object is enabled. The crate starts 10 units along local z
 * and slides to the origin while particles emit. It is then hidden and the build animation plays;
 * when that finishes, isDone becomes true and the construction site appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DropCrate : MonoBehaviour
{
	public bool isDone = false;
	public GameObject constructionSite;
	public tk2dSpriteAnimator buildAnim;
	public GameObject dropCrate;
	public Renderer dropCrateRend;
	public ParticleSystem particles;
	public AudioClip constructionSound;
	public AudioClip dropSound;

	public virtual void OnEnable()
	{
		StartCoroutine(Play());
	}
	
	public virtual IEnumerator Play()
	{
		isDone = false; 
		AudioManager.Play(dropSound,transform.position);
		constructionSite.SetActive(false);
		buildAnim.GetComponent<Renderer>().enabled = false; 
		
		dropCrate.transform.localPosition = new Vector3(0, 0, 10);
		dropCrate.SetActive(true);
		dropCrateRend.enabled = true;
		
		// One frame passes before particles start.
		yield return null;
		
		particles.enableEmission = true;

		while (dropCrate.transform.localPosition != Vector3.zero)
		{
			// At 25 units per second the 10-unit drop takes 0.4 s, and MoveTowards lands exactly
			// on zero, so the loop ends.
			dropCrate.transform.localPosition = Vector3.MoveTowards (dropCrate.transform.localPosition, Vector3.zero, Time.deltaTime * 25);
			yield return null;
		}
		
		particles.enableEmission = false;

		yield return null;

		// Resetting the crate to z = 10 prepares it for the next enable.
		dropCrate.transform.localPosition = new Vector3(0, 0, 10);
		dropCrateRend.enabled = false;
		buildAnim.GetComponent<Renderer>().enabled = true; 
		buildAnim.Play();
		// The callback is assigned, replacing any earlier one rather than adding to it.
		buildAnim.AnimationCompleted  = AnimDone;
		AudioManager.Play(constructionSound,transform.position);
	}

	public virtual void AnimDone(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		isDone = true; 
		buildAnim.GetComponent<Renderer>().enabled = false;
		constructionSite.SetActive(true);
	} 
}
