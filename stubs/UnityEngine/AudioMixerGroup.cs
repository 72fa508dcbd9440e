// Stand-in for UnityEngine.Audio.AudioMixerGroup (Unity 5 engine, not available here): a mixer channel that an
// audio source sends to; only a reference.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
