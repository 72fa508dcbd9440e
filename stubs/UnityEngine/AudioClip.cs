// Stand-in for UnityEngine.AudioClip (Unity 5 engine, not available here): no sound data; a clip has a length in
// seconds (0 for the blank placeholder that stands for missing sound).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }
}
