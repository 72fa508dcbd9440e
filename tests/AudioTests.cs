/*
 * Drives the AudioManager through its static calls and checks its music source, the mixer's
 * exposed values, the saved volume preferences and the active snapshot. Each test resets the host
 * and builds the manager with Manager. Time is then moved on with Host.Run or Host.Step, so that
 * clips end and fades progress between the asserts.
 */
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class AudioTests
{
    // The scene's AudioManager with the mixer, its groups and snapshots set in the inspector.
    static AudioManager Manager()
    {
        var go = new GameObject("AudioManager");
        // The object stays inactive while the fields are filled in. Activating it at the end lets
        // the manager start up with every reference already in place.
        go.SetActive(false);
        var am = (AudioManager)go.AddComponent(typeof(AudioManager));
        am.masterMixer = new AudioMixer();
        am.masterGroup = new AudioMixerGroup();
        am.musicGroup = new AudioMixerGroup();
        am.sfxGroup = new AudioMixerGroup();
        am.paused = new AudioMixerSnapshot();
        am.unpaused = new AudioMixerSnapshot();
        go.SetActive(true);
        return am;
    }

    [Fact]
    public void TheLevelsMusicAndSoundsPlayAtTheSavedVolumes()
    {
        Host.Reset();
        // The volume is saved before the manager exists, so it has to be read at start-up. A level
        // of 0.5 must land below full (0 dB) and above silence (-80 dB).
        MyPlayerPrefs.SetFloat("musicVolume", 0.5f);
        AudioManager am = Manager();
        AudioClip theme = Host.Clip("Theme", 60);
        ((Music)new GameObject("Music").AddComponent(typeof(Music))).music = theme;
        // A fifth of a second lets the Music object hand its clip to the manager, which loops it
        // on the music source routed to the music group.
        Host.Run(0.2f);

        Assert.Same(theme, am.musicSource.clip);
        Assert.True(am.musicSource.isPlaying && am.musicSource.loop);
        Assert.Same(am.musicGroup, am.musicSource.outputAudioMixerGroup);
        Assert.Equal(0f, Host.MixerValue(am.masterMixer, "masterVol"));
        Assert.InRange(Host.MixerValue(am.masterMixer, "musicVol"), -80f, -0.5f);

        // The clip lasts one second, so after 1.1 s its source is destroyed and tests false, while
        // the music plays on.
        AudioSource boom = AudioManager.Play(Host.Clip("Boom", 1), new Vector3(5, 0, 5));
        Assert.Equal(new Vector3(5, 0, 5), boom.transform.position);
        Assert.True(boom.isPlaying);
        Assert.Same(am.sfxGroup, boom.outputAudioMixerGroup);
        Host.Run(1.1f);
        Assert.False(boom);
        Assert.True(am.musicSource.isPlaying);
    }

    [Fact]
    public void VolumesAreClampedSavedAndSetOnTheMixerFromSilentToFull()
    {
        Host.Reset();
        AudioManager am = Manager();
        // The value 3 is clamped to 1, saved as 1 and set as 0 dB. The value 0 gives -80 dB, and
        // 0.25 falls strictly between the two.
        AudioManager.SetMusicVolume(3);
        AudioManager.SetSFXVolume(0.25f);
        AudioManager.SetMasterVolume(0);

        Assert.Equal(1f, MyPlayerPrefs.GetFloat("musicVolume", -1));
        Assert.Equal(0.25f, MyPlayerPrefs.GetFloat("sfxVolume", -1));
        Assert.Equal(0f, MyPlayerPrefs.GetFloat("masterVolume", -1));
        Assert.Equal(0f, Host.MixerValue(am.masterMixer, "musicVol"));
        Assert.Equal(-80f, Host.MixerValue(am.masterMixer, "masterVol"));
        Assert.InRange(Host.MixerValue(am.masterMixer, "sfxVol"), -79f, -1f);
    }

    [Fact]
    public void TheSameSoundTwiceAtOnceIsPlayedOnceAndLoopsPlayUntilStopped()
    {
        Host.Reset();
        Manager();
        AudioClip shot = Host.Clip("Shot", 0.5f);
        // A second Play of the same clip in the same frame returns null. Two steps later the same
        // clip plays again.
        Assert.NotNull(AudioManager.Play(shot, Vector3.zero));
        Assert.Null(AudioManager.Play(shot, Vector3.zero));
        Host.Step();
        Host.Step();
        Assert.NotNull(AudioManager.Play(shot, Vector3.zero));

        // PlayLoop keeps the given volume of 0.8 and pitch of 1.2. The half-second clip still
        // plays after two seconds because it loops.
        AudioSource hum = AudioManager.PlayLoop(Host.Clip("Hum", 0.5f), Vector3.zero, 0.8f, 1.2f);
        Host.Run(2);
        Assert.True(hum && hum.isPlaying);
        Assert.Equal(0.8f, hum.volume);
        Assert.Equal(1.2f, hum.pitch);
    }

    [Fact]
    public void MusicFadesOutAndTheResultsStingStopsTheFade()
    {
        Host.Reset();
        AudioManager am = Manager();
        AudioManager.PlayMusic(Host.Clip("Theme", 60));
        AudioManager.FadeOutMusic();
        Host.Run(0.2f);
        // The fade starts from volume 1: after 0.2 s the volume is between 0.3 and 0.5, and 0.5 s
        // later it is 0.
        Assert.InRange(am.musicSource.volume, 0.3f, 0.5f);
        Host.Run(0.5f);
        Assert.Equal(0f, am.musicSource.volume);

        AudioManager.PlayMusic(Host.Clip("Theme", 60));
        // PlayMusic sets the volume back to 1 after the earlier fade down to 0.
        Assert.Equal(1f, am.musicSource.volume);
        AudioManager.FadeOutMusic();
        Host.Run(0.2f);
        // The sting starts in the middle of a fade, and the fade must leave it alone. A second
        // later its volume is still 1 and it does not loop. By 2.1 s the two-second clip has
        // stopped.
        AudioSource sting = AudioManager.PlayMusicOneShot(Host.Clip("Win", 2));
        Host.Run(1);
        Assert.Equal(1f, sting.volume);
        Assert.True(sting.isPlaying && !sting.loop);
        Host.Run(1.1f);
        Assert.False(sting.isPlaying);
    }

    [Fact]
    public void PausingTheGameSwitchesToThePausedMix()
    {
        Host.Reset();
        AudioManager am = Manager();
        GameController gc = EffectsTests.Level();
        // Pause toggles: the first call switches to the paused snapshot and the second switches
        // back to unpaused.
        gc.Pause();
        Assert.Same(am.paused, Host.AudioSnapshot);
        gc.Pause();
        Assert.Same(am.unpaused, Host.AudioSnapshot);
    }
}
