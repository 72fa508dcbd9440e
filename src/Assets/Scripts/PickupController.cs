using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Drops the crystal pickups that sold and destroyed buildings pay back, and picks up the ones left at the end of a won level.
[System.Serializable]
public class PickupController : MonoBehaviour
{
	[System.NonSerialized]
	public static PickupController main;
	[System.NonSerialized]
	public static List<CrystalPickup> crystals = new List<CrystalPickup>(); // lying on the ground
	
	public virtual void Awake()
	{
		main = this;
		crystals.Clear();
	}
	
	// count pickups of 25 crystals each
	public static void SpawnCrystals(int count, Vector3 position)
	{
		GameObject crystal = (GameObject)Resources.Load("Pickups/Crystal", typeof(GameObject));
		for(int i = 0; i < count; i++)
			CacheManager.Instantiate(crystal, position, Quaternion.Euler(90, 0, 0)).SendMessage("SetValue", 25f);
	}
	
	public virtual void CollectAll()
	{
		for(int i = crystals.Count - 1; i >= 0; i--)
			crystals[i].Collect();
	}
}
