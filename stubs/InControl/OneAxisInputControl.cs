// Stand-in for InControl.OneAxisInputControl (InControl input library, not available here): one button or axis
// of the pad, driven by the host's code (UnityEngine.Host.PressPad / HoldPad / SetPadAxis). It is pressed while
// its value is not 0; WasPressed / WasReleased compare with the state at the end of the previous frame.
// An axis that the keyboard profile feeds (the left stick) adds 1 while one of its plus keys is held, takes 1
// while one of its minus keys is, and stays within -1..1.
using System;

namespace InControl
{
    public class OneAxisInputControl
    {
        internal float held;
        internal bool tapped;
        internal bool wasDown;
        internal string[] plusKeys = { }, minusKeys = { };

        public float Value => UnityEngine.Mathf.Clamp((held == 0f && tapped ? 1f : held) + Keys(plusKeys) - Keys(minusKeys), -1f, 1f);
        public bool IsPressed => Value != 0f;
        public bool WasPressed => IsPressed && !wasDown;
        public bool WasReleased => !IsPressed && wasDown;

        static float Keys(string[] keys)
        {
            return Array.Exists(keys, UnityEngine.Input.IsHeld) ? 1f : 0f;
        }

        // End of a frame: remember the state; a tap lasts one frame.
        internal void EndFrame()
        {
            wasDown = IsPressed;
            tapped = false;
        }

        internal void Clear()
        {
            held = 0f;
            tapped = false;
            wasDown = false;
        }
    }
}
