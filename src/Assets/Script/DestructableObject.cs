/*
 * Both Hit and Damage destroy the object at once and spawn the particles prefab at its position
 * through CacheManager.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DestructableObject : MonoBehaviour
{
	public GameObject particles;

	public virtual void Hit()
	{
		Kill();
	}

	public virtual void Damage()
	{
		Kill();
	}

	public virtual void OnTriggerEnter()
	{
	}

	public virtual void Kill()
	{
		CacheManager.Instantiate(particles, transform.position, Quaternion.identity);
		UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void Main()
	{
	}
}
