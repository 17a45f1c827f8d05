// Stand-in for 2D Toolkit's sprite animation (tk2dSpriteAnimator, tk2dSpriteAnimation,
// tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame). No frames are drawn: a clip plays for its
// length (frames / fps) in engine time; a non-looping clip then stops and raises AnimationCompleted.
// A clip name missing from the library plays as a one-frame placeholder clip.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomLoop }

    public string name = "";
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Once;
    public tk2dSpriteAnimationFrame[] frames = { new tk2dSpriteAnimationFrame() };

    /// <summary>Seconds of one pass through the frames.</summary>
    public float Length { get { return fps > 0f ? frames.Length / fps : 0f; } }

    public bool IsLooping
    {
        get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.LoopSection || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.RandomLoop; }
    }
}

/// <summary>Stand-in for tk2dSpriteAnimation: the clip library.</summary>
[Serializable]
public class tk2dSpriteAnimation
{
    public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        return clips.Find(c => c.name == name);
    }
}

/// <summary>Stand-in for tk2dSpriteAnimator: plays clips over engine time.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] tk2dSpriteAnimation library;
    [SerializeField] int defaultClipId;
    public bool playAutomatically;

    /// <summary>Raised when a non-looping clip reaches its end.</summary>
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    tk2dSpriteAnimationClip _currentClip;
    float _clipTime;
    bool _playing;

    public tk2dSpriteAnimationClip DefaultClip
    {
        get { return library != null && defaultClipId >= 0 && defaultClipId < library.clips.Count ? library.clips[defaultClipId] : null; }
    }

    void Start()
    {
        if (playAutomatically && DefaultClip != null) Play(DefaultClip);
    }

    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip = library != null ? library.GetClipByName(name) : null;
        Play(clip ?? new tk2dSpriteAnimationClip { name = name });
    }

    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip == null) return;
        _currentClip = clip;
        _clipTime = 0f;
        _playing = true;
    }

    public void StopAndResetFrame()
    {
        _playing = false;
        _clipTime = 0f;
    }

    void Update()
    {
        if (!_playing || _currentClip == null) return;
        _clipTime += Time.deltaTime;
        if (_currentClip.IsLooping || _clipTime < _currentClip.Length) return;
        _clipTime = _currentClip.Length;
        _playing = false;
        if (AnimationCompleted != null) AnimationCompleted(this, _currentClip);
    }
}
