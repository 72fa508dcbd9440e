// Stand-in for UnityEngine.AudioRolloffMode (Unity 5 engine, not available here): how a 3D sound fades with distance.
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Linear,
    }
}
