/*
 * Emits five goo particles and enables the collider for seven seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlobGunGoo : MonoBehaviour
{
	public ParticleSystem particle;
	public Collider coll;

	public virtual IEnumerator Play ()
	{
		particle.Emit(5);
		coll.enabled = true;
		yield return new WaitForSeconds(7);
		coll.enabled = false;
	}
}
