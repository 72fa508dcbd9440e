// Stand-in for UnityEngine.ParticleSystem (Unity 5 engine, not available here): nothing is drawn; the system keeps
// its emission settings and counts the particles emitted. There is no art, so a played system has nothing to
// show after the frame it was played in: isPlaying is true in that frame only.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        int playedFrame = -1;
        internal int emitted;

        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public bool isPlaying => playedFrame == Time.frameCount;

        public void Play()
        {
            playedFrame = Time.frameCount;
        }

        public void Emit(int count)
        {
            emitted += count;
        }
    }
}
