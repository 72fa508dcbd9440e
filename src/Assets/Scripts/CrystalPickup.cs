using UnityEngine;
using System.Collections;

// A crystal lying on the ground (PickupController.SpawnCrystals, a Harvester's crystalChunk, boss and objective drops):
// adds its value to the resources when the Commander walks into it (trigger collider).
[System.Serializable]
public class CrystalPickup : MonoBehaviour
{
	public float value = 25;
	
	public virtual void OnEnable()
	{
		PickupController.crystals.Add(this);
	}
	
	public virtual void OnDisable()
	{
		PickupController.crystals.Remove(this);
	}
	
	public virtual void SetValue(float amount)
	{
		value = amount;
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Commander"))
			Collect();
	}
	
	public virtual void Collect()
	{
		GameController.AddResources((int)value);
		CacheManager.Cache(gameObject);
	}
}
