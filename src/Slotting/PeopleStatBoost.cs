/*
 * A component with no behaviour: a sprite name and thirteen public float fields, which the
 * inspector sets and Instantiate copies.
 */
using UnityEngine;

[System.Serializable]
public class PeopleStatBoost : MonoBehaviour {
	public string sprite;
	public float damage;
	public float reloadRate;
	public float range;
	public float health;
	public float regen;
	public float fireDPS;
	public float fireDuration;
	public float slowAmount;
	public float slowDuration;
	public float armourPiercing;
	public float armourReduction;
	public float buildSpeed;
	public float repairSpeed;
}
