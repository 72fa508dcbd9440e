// Stand-in for UnityEngine.Input, KeyCode and Screen (Unity 5 engine, not available here): nothing is pressed
// unless the host says so (Host.PressKey / HoldKey / PressMouse / HoldMouse / SetMouse). Keys go by Unity's key
// names ("space", "q", "1", "tab", "f1"; mouse buttons "mouse 0"...). A press is down for the next frame only;
// a hold lasts until released. The mouse rests at the centre of the screen; its wheel turns only when the host
// scrolls it, for the next frame (the one axis: "Mouse ScrollWheel"). As in Unity, a button pressed on the pad
// (its joystick buttons: face buttons, bumpers, Menu) is a key down too.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Tab,
        F1,
        F2,
        F3
    }

    public class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, unlike Unity, which gives the window's size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
        internal static Vector3 mouse = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        internal static float wheel;

        public static Vector3 mousePosition => mouse;
        public static bool anyKeyDown => pressed.Count > 0 || InControl.InputManager.ActiveDevice.ButtonWasPressed;

        public static float GetAxis(string axisName)
        {
            // An unknown axis name gives 0 here, unlike Unity, which throws.
            return axisName == "Mouse ScrollWheel" ? wheel : 0f;
        }

        public static bool GetKey(KeyCode key)
        {
            return IsHeld(Name(key));
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(Name(key));
        }

        public static bool GetKeyDown(string name)
        {
            return pressed.Contains(name.ToLowerInvariant());
        }

        public static bool GetMouseButton(int button)
        {
            return IsHeld("mouse " + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return pressed.Contains("mouse " + button);
        }

        internal static string Name(KeyCode key)
        {
            return key.ToString().ToLowerInvariant();
        }

        internal static bool IsHeld(string name)
        {
            return held.Contains(name) || pressed.Contains(name);
        }

        internal static void Press(string name)
        {
            pressed.Add(name.ToLowerInvariant());
        }

        internal static void Hold(string name, bool down)
        {
            name = name.ToLowerInvariant();
            if (!down)
            {
                held.Remove(name);
            }
            else if (held.Add(name))
            {
                pressed.Add(name);
            }
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            wheel = 0f;
        }

        internal static void Reset()
        {
            wheel = 0f;
            held.Clear();
            pressed.Clear();
            mouse = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }
}
