// Stand-in for InControl.InputManager (InControl input library, not available here): one pad is attached, and
// it is the active device. UnityEngine.Host calls HostEndFrame at the end of every frame and HostReset on reset.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
    public class InputManager
    {
        /// <summary>
        /// There is always one pad here, where InControl gives InputDevice.Null with none attached.
        /// </summary>
        static readonly InputDevice device = new InputDevice();

        public static InputDevice ActiveDevice => device;
        public static IList<InputDevice> Devices { get; } = new ReadOnlyCollection<InputDevice>(new[] { device });

        internal static void HostReset()
        {
            device.Clear();
        }

        internal static void HostEndFrame()
        {
            device.EndFrame();
        }
    }
}
