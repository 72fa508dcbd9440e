// Stand-in for UnityEngine.Audio.AudioMixerSnapshot (Unity 5 engine, not available here): no sound is mixed; the
// snapshot last transitioned to is kept.
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        internal static AudioMixerSnapshot current;

        public void TransitionTo(float timeToReach)
        {
            current = this;
        }
    }
}
