// Stand-in for InControl.OneAxisInputControl (InControl input library, not available here): one button or axis
// of the pad, driven by the host's code (UnityEngine.Host.PressPad / HoldPad / SetPadAxis). It is pressed while
// its value is not 0; WasPressed / WasReleased compare with the state at the end of the previous frame.
namespace InControl
{
    public class OneAxisInputControl
    {
        internal float held;
        internal bool tapped;
        internal bool wasDown;

        public float Value => held == 0f && tapped ? 1f : held;
        public bool IsPressed => Value != 0f;
        public bool WasPressed => IsPressed && !wasDown;
        public bool WasReleased => !IsPressed && wasDown;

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
