/*
 * When Start runs, collects every object tagged Building into a shared static array.
 */
using UnityEngine;

[System.Serializable]
public class BuildingController : MonoBehaviour {
    [System.NonSerialized]
    public static GameObject[] buildings;

    public virtual void Start() {
        buildings = GameObject.FindGameObjectsWithTag("Building");
    }
}
