// Stand-in for UnityEngine.Audio.AudioMixer (Unity 5 engine, not available here): no sound is mixed; the mixer
// keeps the values of its parameters.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
    }
}
