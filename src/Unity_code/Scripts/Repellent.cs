using UnityEngine;

// marks a player building that repels monsters' paths (PathMap)
[System.Serializable]
public class Repellent : MonoBehaviour {
}
