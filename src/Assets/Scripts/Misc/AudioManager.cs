/*
 * Central audio service. Awake registers the instance as main, loads the saved volumes and creates
 * a looping music source, and Start pushes those volumes to the mixer. Static helpers play sound
 * effects on short-lived AudioSources routed to the sfx group, play or fade music on the single
 * music source, and switch mixer snapshots for pausing. The static entry points that use main
 * return early, or return null, when it is not set.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

[System.Serializable]
public class AudioManager : MonoBehaviour {
    [System.NonSerialized]
    public AudioSource musicSource;
	[System.NonSerialized]
	public static AudioClip currentMusicClip;

    /// <summary>
    /// Spatial blend used for positioned effects; the plain Play(clip) passes 0 instead, so that
    /// clip plays fully 2D.
    /// </summary>
    private float maxSpatialBlend = 0.7f;
    private AudioSource lastSfx;
    public AudioMixer masterMixer;
    public AudioMixerGroup masterGroup, musicGroup, sfxGroup;
    public AudioMixerSnapshot paused, unpaused;

	[System.NonSerialized]
    public static AudioManager main;
    [System.NonSerialized]
    public static float masterVolume = 1;
    [System.NonSerialized]
    public static float musicVolume = 1;
    [System.NonSerialized]
    public static float sfxVolume = 1;

    public static void Mute(bool mute)
    {
        AudioListener.volume = (mute) ? 0 : 1;
    }
		
	public virtual void Awake () {
        main = this;

        masterVolume = MyPlayerPrefs.GetFloat("masterVolume", 1);
        musicVolume = MyPlayerPrefs.GetFloat("musicVolume", 1);
        sfxVolume = MyPlayerPrefs.GetFloat("sfxVolume", 1);

        musicSource = new GameObject("MusicSource").AddComponent(typeof(AudioSource)) as AudioSource;
		musicSource.loop = true;
		musicSource.dopplerLevel = 0;
        musicSource.outputAudioMixerGroup = musicGroup;
	}

    public virtual void Start()
    {
        SetVolume(masterVolume, musicVolume, sfxVolume);
    }
	
	public virtual void OnDisable () {
	}

    public static void SetVolume(float master, float music, float sfx)
    {
        if (!main)
            return;
        // Volumes are clamped to 0..1, saved, and then converted to decibels as 20*log10 clamped
        // to -80..0. For example, 0.5 gives about -6 dB, 1 gives 0 dB, and 0 gives negative
        // infinity, which clamps to -80.
        masterVolume = Mathf.Clamp01(master);
        musicVolume = Mathf.Clamp01(music);
        sfxVolume = Mathf.Clamp01(sfx);

        MyPlayerPrefs.SetFloat("masterVolume", masterVolume);
        MyPlayerPrefs.SetFloat("musicVolume", musicVolume);
        MyPlayerPrefs.SetFloat("sfxVolume", sfxVolume);

        main.masterMixer.SetFloat("masterVol", Mathf.Clamp(Mathf.Log10(masterVolume) * 20, -80, 0));
        main.masterMixer.SetFloat("musicVol", Mathf.Clamp(Mathf.Log10(musicVolume) * 20, -80, 0));
        main.masterMixer.SetFloat("sfxVol", Mathf.Clamp(Mathf.Log10(sfxVolume) * 20, -80, 0));

    }

    public static void SetMasterVolume(float master)
    {
        SetVolume(master, musicVolume, sfxVolume);
    }

    public static void SetMusicVolume(float music)
    {
        SetVolume(masterVolume, music, sfxVolume);
    }

    public static void SetSFXVolume(float sfx)
    {
        SetVolume(masterVolume, musicVolume, sfx);
    }

    public static void SetPausedAudioMix(bool pause)
    {
        if (!main)
            return;

        // TransitionTo(0) switches snapshots at once rather than blending between them.
        if(pause)
            main.paused.TransitionTo(0);
        else
            main.unpaused.TransitionTo(0);
    }
	
	public static AudioSource PlayOneShot(AudioClip clip) {
		return Play(clip);
	}

	public static AudioSource Play(AudioClip clip) {
		if(!main) return null;
		return main.PlaySFX(clip, new Vector3(0, 0, 0), 1.0f, 1.0f, 0, false);
	}

	public static AudioSource Play(AudioClip clip, Vector3 pos) {
		if(!main) return null;
		return main.PlaySFX(clip, pos, 1.0f, 1.0f, main.maxSpatialBlend, false);
	}

	public static AudioSource Play(AudioClip clip, Vector3 pos, float volume) {
		if(!main) return null;
		return main.PlaySFX(clip, pos, volume, 1.0f, main.maxSpatialBlend, false);
	}

	public static AudioSource Play(AudioClip clip, Vector3 pos, float volume, float pitch) {
		if(!main) return null;
		return main.PlaySFX(clip, pos, volume, pitch, main.maxSpatialBlend, false);
    }
    
    public static AudioSource PlayLoop(AudioClip clip, Vector3 pos, float volume, float pitch)
    {
        if (!main) return null;
        return main.PlaySFX(clip, pos, volume, pitch, main.maxSpatialBlend, true);
    }

    public virtual AudioSource PlaySFX(AudioClip clip, Vector3 pos, float volume, float pitch, float spatialBlend, bool loop) {
        // Drops a repeat of the same clip while the previous one has played for less than 0.03
        // seconds, so several triggers at the same moment produce one sound and the extra calls
        // return null.
        if(lastSfx && lastSfx.clip == clip && lastSfx.time < 0.03f){ return null; }

        // Saves the current time scale, sets it to 1 while the source is created and started, and
        // restores it afterwards.
        float oldScale = Time.timeScale;
        Time.timeScale = 1;

        GameObject go = new GameObject("OneShotAudio");
        AudioSource source = go.AddComponent(typeof(AudioSource)) as AudioSource;
        go.transform.position = pos;
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.minDistance = 2;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.spatialBlend = spatialBlend;
        source.loop = loop;
        source.dopplerLevel = 0;
        source.outputAudioMixerGroup = sfxGroup;
        source.Play();
        lastSfx = source;

        Time.timeScale = oldScale;

        // Non-looping sources destroy themselves after the clip's playing time, which pitch
        // scales: a 2 s clip at pitch 2 is destroyed after 1 s. Looping sources are left alive and
        // returned.
        if (!loop)
            Destroy(go, clip.length / pitch);
        return source;
    }

    public static void PlayMusic(AudioClip clip) {
        if (!main) return;

        // Stops any running fade first; otherwise the fade would keep lowering the new track's
        // volume every frame.
        main.StopCoroutine("FadeOutMusicLoop");

		currentMusicClip = clip;
		
        main.musicSource.clip = clip;
        main.musicSource.loop = true;
        main.musicSource.volume = 1;
        main.musicSource.Play();
    }

    public static void MusicCrossFade(AudioClip clip, float time) {
        PlayMusic(clip);
    }

    public static void StopMusic() {
        if (!main) return;
        main.musicSource.Stop();
    }

    public static void FadeOutMusic() {
        if (!main) return;
        main.StopCoroutine("FadeOutMusicLoop");
        main.StartCoroutine("FadeOutMusicLoop"); 
    }

    /// <summary>
    /// Lowers the music from full volume by 0.05 per frame, scaled by musicVolume. With musicVolume
    /// at 0.8, the third frame sets 0.85*0.8 = 0.68. The loop runs until it is stopped by name,
    /// which PlayMusic, PlayMusicOneShot and FadeOutMusic do.
    /// </summary>
    public virtual IEnumerator FadeOutMusicLoop() {
        float vol = 1;
        while (true) {
            vol -= 0.05f;
            musicSource.volume = vol * musicVolume;
            yield return null;
        }
    }
    
    public static AudioSource PlayMusicOneShot(AudioClip clip) {
        if (!main) return null;

        main.StopCoroutine("FadeOutMusicLoop");

		currentMusicClip = clip;
		
        main.musicSource.clip = clip;
        main.musicSource.loop = false;
        main.musicSource.volume = 1;
        main.musicSource.Play();

        return main.musicSource;
    }
}
