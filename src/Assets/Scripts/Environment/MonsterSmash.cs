/*
 * On enable, starts the dust and shockwave, shows the ground crack at full opacity and plays the
 * sound with two randomised arguments. It then fades the crack out and caches the object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MonsterSmash : MonoBehaviour
{
	public ParticleSystem dust;
	public tk2dSprite groundCrack;
	public tk2dSpriteAnimator shockWave;
	public AudioClip audioClip;

	public virtual void OnEnable()
	{
		StartCoroutine(Play ());
	}
	
	public virtual IEnumerator Play()
	{
		
		dust.Play();
		shockWave.Play();

		Color colour = Color.white;
		
		groundCrack.color = colour;
		
		AudioManager.Play(audioClip,transform.position, Random.Range(0.9f,1), Random.Range(0.9f,1.1f));
		
		// Alpha drops by 2 per second, so the crack is gone after about half a second.
		while(colour.a > 0)
		{	
			colour.a = colour.a - (Time.deltaTime * 2);
			groundCrack.color = colour;
			yield return null;
		}
		
		CacheManager.Cache(gameObject);
	}
}
