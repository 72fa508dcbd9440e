// Stand-in for tk2dSpriteAnimator (2D Toolkit, not available here): a played clip runs frames / fps seconds of
// scaled time, counted by this component's Update (a clip with no frames, i.e. any clip when there is no art,
// ends on the next frame); then it stops and AnimationCompleted is called once. A looping clip (its wrap mode is
// art data: the host names them, Host.LoopClips) plays on and never completes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    internal static readonly HashSet<string> looping = new HashSet<string>();

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    tk2dSpriteAnimationClip clip;
    bool playing;
    int playedFrame;
    float framesDone;

    public float ClipFps { get; set; }
    public tk2dSpriteAnimationClip CurrentClip => clip;
    public tk2dBaseSprite Sprite => GetComponent<tk2dBaseSprite>();

    public bool IsPlaying(string name)
    {
        return playing && clip.name == name;
    }

    // The default clip: the current one, else a nameless clip.
    public void Play()
    {
        Play(clip ?? new tk2dSpriteAnimationClip(null, 0));
    }

    public void Play(string name)
    {
        Play(new tk2dSpriteAnimationClip(name, 0));
    }

    public void Play(tk2dSpriteAnimationClip clip)
    {
        this.clip = clip;
        ClipFps = clip.fps;
        framesDone = 0f;
        playedFrame = Time.frameCount;
        playing = true;
    }

    public void Stop()
    {
        playing = false;
    }

    void Update()
    {
        if (!playing || Time.frameCount == playedFrame)
        {
            return;
        }
        framesDone += Time.deltaTime * ClipFps;
        if (framesDone < clip.frames || looping.Contains(clip.name))
        {
            return;
        }
        playing = false;
        if (AnimationCompleted != null)
        {
            AnimationCompleted(this, clip);
        }
    }
}
