/*
 * Plays the particle system, with the optional sound at its position, on each enable, then returns
 * the object to CacheManager once playback stops.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ParticleEffect : MonoBehaviour
{
	public ParticleSystem particle;
	public AudioClip audioClip;

	public virtual void Awake ()
	{
		if(!particle) particle = (ParticleSystem) GetComponent(typeof(ParticleSystem));
	}
	
	public virtual void OnEnable()
	{
		StartCoroutine(Fire ());
	}
	
	public virtual IEnumerator Fire()
	{
		if(audioClip)	AudioManager.Play(audioClip,transform.position);
		particle.Play();
		
		while(particle.isPlaying)
			yield return null;
			
		CacheManager.Cache(gameObject);
	}
}
