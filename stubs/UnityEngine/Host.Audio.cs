// UnityEngine.Host (the stand-in engine's handle for the example and the tests, not a Unity API): sound and the
// player's system language.
using UnityEngine.Audio;

namespace UnityEngine
{
    public static partial class Host
    {
        // A sound asset that lasts that many seconds.
        public static AudioClip Clip(string name, float seconds)
        {
            return new AudioClip { name = name, length = seconds };
        }

        // What the game last set the mixer's exposed parameter to (NaN if never).
        public static float MixerValue(AudioMixer mixer, string name)
        {
            return mixer.values.TryGetValue(name, out float value) ? value : float.NaN;
        }

        // The snapshot the mixer last transitioned to.
        public static AudioMixerSnapshot AudioSnapshot => AudioMixerSnapshot.current;

        // Application.systemLanguage until the next Reset (English).
        public static void SetSystemLanguage(SystemLanguage language)
        {
            Application.systemLanguage = language;
        }
    }
}
