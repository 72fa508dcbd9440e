/*
 * Holds one person's GameObject together with a PeopleStatBoost value.
 */
using UnityEngine;

[System.Serializable]
public class Slot {
	public GameObject person;
	public PeopleStatBoost statBoost;
}
