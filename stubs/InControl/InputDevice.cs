// Stand-in for InControl.InputDevice (InControl input library, not available here): a pad whose controls are
// pressed only when the host's code says so, and whose left stick the keyboard's walk keys feed too. The controls
// are named as the properties ("Action1", "LeftStickX", ...), plus "Menu" behind MenuWasPressed.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace InControl
{
    public class InputDevice
    {
        static readonly string[] ControlNames =
        {
            "Action1", "Action2", "Action3", "Action4", "DPadUp", "DPadDown", "DPadLeft", "DPadRight",
            "LeftBumper", "RightBumper", "LeftTrigger", "RightTrigger",
            "LeftStickX", "LeftStickY", "RightStickX", "RightStickY", "Menu",
        };

        readonly Dictionary<string, InputControl> controls = new Dictionary<string, InputControl>();

        internal InputDevice()
        {
            foreach (string name in ControlNames)
            {
                controls[name] = new InputControl();
            }
            LeftStick = new TwoAxisInputControl(LeftStickX, LeftStickY);
            // The keyboard profile: the arrow keys and W/A/S/D feed the left stick.
            LeftStickX.plusKeys = new[] { "d", "right" };
            LeftStickX.minusKeys = new[] { "a", "left" };
            LeftStickY.plusKeys = new[] { "w", "up" };
            LeftStickY.minusKeys = new[] { "s", "down" };
        }

        public bool MenuWasPressed => Control("Menu").WasPressed;
        public InputControl Action1 => Control();
        public InputControl Action2 => Control();
        public InputControl Action3 => Control();
        public InputControl Action4 => Control();
        public InputControl DPadUp => Control();
        public InputControl DPadDown => Control();
        public InputControl DPadLeft => Control();
        public InputControl DPadRight => Control();
        public InputControl LeftBumper => Control();
        public InputControl RightBumper => Control();
        public InputControl LeftTrigger => Control();
        public InputControl RightTrigger => Control();
        public TwoAxisInputControl LeftStick { get; }
        public OneAxisInputControl LeftStickX => Control();
        public OneAxisInputControl LeftStickY => Control();
        public OneAxisInputControl RightStickX => Control();
        public OneAxisInputControl RightStickY => Control();

        /// <summary>
        /// An unknown name throws here; InControl's own control lookup returns InputControl.Null
        /// instead.
        /// </summary>
        internal InputControl Control([CallerMemberName] string name = null)
        {
            InputControl control;
            if (!controls.TryGetValue(name, out control))
            {
                throw new ArgumentException("InputDevice has no control named '" + name + "'");
            }
            return control;
        }

        // One of the pad's buttons (not a stick, trigger or D-pad axis) went down this frame.
        internal bool ButtonWasPressed => Array.Exists(new[] { "Action1", "Action2", "Action3", "Action4", "LeftBumper",
            "RightBumper", "Menu" }, name => controls[name].WasPressed);

        internal void EndFrame()
        {
            foreach (InputControl control in controls.Values)
            {
                control.EndFrame();
            }
        }

        internal void Clear()
        {
            foreach (InputControl control in controls.Values)
            {
                control.Clear();
            }
        }
    }
}
