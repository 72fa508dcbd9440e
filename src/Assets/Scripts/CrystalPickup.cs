using UnityEngine;
using System.Collections;

// A crystal lying on the ground (PickupController.SpawnCrystals, a Harvester's crystalChunk, boss and objective drops):
// pops out a little way, and adds its value to the resources when the Commander walks into it (trigger collider).
[System.Serializable]
public class CrystalPickup : MonoBehaviour
{
	public float value = 25;
	
	public virtual void OnEnable()
	{
		PickupController.crystals.Add(this);
		StartCoroutine("PopOut");
	}
	
	public virtual void OnDisable()
	{
		PickupController.crystals.Remove(this);
	}
	
	public virtual void SetValue(float amount)
	{
		value = amount;
	}
	
	public virtual IEnumerator PopOut()
	{
		yield return null; // placed by now
		Vector2 offset = Random.insideUnitCircle * 2;
		Vector3 target = transform.position + new Vector3(offset.x, 0, offset.y);
		while(transform.position != target)
		{
			transform.position = Vector3.MoveTowards(transform.position, target, 8 * Time.deltaTime);
			yield return null;
		}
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
