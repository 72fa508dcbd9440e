// Stand-in for UnityEngine.AudioSource (Unity 5 engine, not available here): no sound is played; a source keeps its
// settings, and after Play it is playing for its clip's length in seconds of Time.time (for ever when it loops).
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool played;
        float startedAt;
        internal AudioClip lastOneShot;
        float vol = 1f;

        public AudioClip clip { get; set; }
        // As in the engine, 0..1.
        public float volume
        {
            get { return vol; }
            set { vol = Mathf.Clamp01(value); }
        }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying => played && !(clip is null) && (loop || Time.time - startedAt < clip.length);

        // Seconds into the clip while playing, else 0.
        public float time
        {
            get
            {
                if (!isPlaying)
                {
                    return 0f;
                }
                float t = Time.time - startedAt;
                return clip.length > 0f ? t % clip.length : 0f;
            }
            set
            {
                startedAt = Time.time - value;
            }
        }

        public void Play()
        {
            played = true;
            startedAt = Time.time;
        }

        public void Stop()
        {
            played = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            lastOneShot = clip;
        }
    }
}
