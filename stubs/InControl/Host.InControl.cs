// UnityEngine.Host (the stand-in engine's handle for the example and the tests, not a Unity API): the pad of
// InControl.InputManager.ActiveDevice. Controls are named as the InputDevice properties ("Action1", "DPadUp",
// "RightTrigger", "LeftStickX", ...) or "Menu" (MenuWasPressed); an unknown name throws ArgumentException.
using InControl;

namespace UnityEngine
{
    public static partial class Host
    {
        // Down for the next frame only (WasPressed in it), then released (WasReleased in the one after).
        public static void PressPad(string control)
        {
            InputManager.ActiveDevice.Control(control).tapped = true;
        }

        // Held down (value 1) until released with held = false.
        public static void HoldPad(string control, bool held)
        {
            InputManager.ActiveDevice.Control(control).held = held ? 1f : 0f;
        }

        // An axis (or analogue trigger) kept at value until changed; 0 releases it.
        public static void SetPadAxis(string control, float value)
        {
            InputManager.ActiveDevice.Control(control).held = value;
        }
    }
}
