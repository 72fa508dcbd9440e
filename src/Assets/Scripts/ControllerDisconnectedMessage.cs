/*
 * Holds a reference to a message object assigned in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class ControllerDisconnectedMessage : MonoBehaviour {

    public GameObject message;
}
