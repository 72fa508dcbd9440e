using UnityEngine;
using InControl;

// Held by each scene: gamepadMode follows what the player used last (a pad button or stick, or the mouse and keys).
[System.Serializable]
public class InputUtility : MonoBehaviour
{
    public static bool gamepadMode;
    public static bool disableInput;

    private Vector3 lastMouse;

    public virtual void Awake()
    {
        // Seeded here so the first Update does not read as a mouse move.
        lastMouse = Input.mousePosition;
    }

    public virtual void Update()
    {
        InputDevice pad = InputManager.ActiveDevice;
        // Unity counts the pad's buttons as keys too: those are not the keyboard.
        bool padButton = pad.MenuWasPressed || pad.Action1.WasPressed || pad.Action2.WasPressed || pad.Action3.WasPressed
            || pad.Action4.WasPressed || pad.LeftBumper.WasPressed || pad.RightBumper.WasPressed;
        // Sticks and triggers count through WasPressed too, so moving a stick switches to gamepad
        // mode.
        foreach (OneAxisInputControl control in new OneAxisInputControl[] { pad.Action1, pad.Action2, pad.Action3, pad.Action4,
            pad.DPadUp, pad.DPadDown, pad.DPadLeft, pad.DPadRight, pad.LeftBumper, pad.RightBumper, pad.LeftTrigger,
            pad.RightTrigger, pad.LeftStickX, pad.LeftStickY, pad.RightStickX, pad.RightStickY })
        {
            if (control.WasPressed)
                gamepadMode = true;
        }
        if (pad.MenuWasPressed)
            gamepadMode = true;
        // Checked after the pad, so a key press or mouse move in the same frame wins.
        if ((Input.anyKeyDown && !padButton) || Input.mousePosition != lastMouse)
            gamepadMode = false;
        lastMouse = Input.mousePosition;
    }
}
