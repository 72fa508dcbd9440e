/*
 * Gives access to InControl's active input device and a static joystick id that starts at 1.
 */
using UnityEngine;
using InControl;

[System.Serializable]
public class CurrentXboxUser : MonoBehaviour {

    [System.NonSerialized]
    public static uint joystickId = 1;

	public static InputDevice  GetActiveDevice() {
	        return InputManager.ActiveDevice;
	}
}
