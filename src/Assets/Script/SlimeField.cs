/*
 * Each time the field is enabled it emits emitAmount particles, waits life seconds, then hands
 * itself back to CacheManager, so a reused field plays again.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SlimeField : MonoBehaviour
{
	public float life = 8f;

	public int emitAmount = 5;

	public ParticleSystem slimeParticles;

	public virtual void OnEnable()
	{
		StartCoroutine(Play());
	}

	public virtual IEnumerator Play()
	{
		slimeParticles.Emit(emitAmount);
		yield return new WaitForSeconds(life);
		CacheManager.Cache(gameObject);
	}

	public virtual void Main()
	{
	}
}
