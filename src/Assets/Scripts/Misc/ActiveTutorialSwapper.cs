/*
 * Each frame, shows either the gamepad tutorial or the keyboard one to match
 * InputUtility.gamepadMode; either reference may be left unset.
 */
using UnityEngine;
using InControl;

[System.Serializable]
public class ActiveTutorialSwapper : MonoBehaviour {
    public GameObject gamepad;
    public GameObject keyboard;

	public virtual void Update () {
        if (gamepad)
            gamepad.SetActive(InputUtility.gamepadMode);
        if (keyboard)
            keyboard.SetActive(!InputUtility.gamepadMode);
	}
}
