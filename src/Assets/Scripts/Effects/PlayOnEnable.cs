/*
 * On each enable, plays the optional sound, every assigned particle system and the sprite
 * animation. The object goes back to CacheManager when the animation completes, or after life
 * seconds when life is positive.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayOnEnable : MonoBehaviour
{
	public ParticleSystem[] particles;
	public tk2dSpriteAnimator anim;
	/// <summary>
	/// Any value of zero or below skips the timed return.
	/// </summary>
	public float life = -1; // -1 means no timer
	public AudioClip audioClip;

	public virtual void OnEnable()
	{
		StartCoroutine(Play ());
	}
	
	public virtual IEnumerator Play()
	{
		if(audioClip)	AudioManager.Play(audioClip,transform.position);
		
		if(particles.Length > 0)
		{
			foreach(ParticleSystem p in particles)
				if(p) p.Play();
		}
		
		if(anim)
		{
			anim.Play();
			// Assigning replaces any earlier completion handler on this animator.
			anim.AnimationCompleted = AnimCompleteDelegate;
		}
		
		if(life > 0)
		{
			yield return new WaitForSeconds(life);
			CacheManager.Cache(gameObject);
		}
	}
	
	public virtual void AnimCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		CacheManager.Cache(gameObject);
	}
}
