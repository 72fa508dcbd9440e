// Stand-in for UnityEngine.AudioListener (Unity 5 engine, not available here): no sound is heard; the master
// volume is kept.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
