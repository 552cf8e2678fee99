using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base of every screen and scene: a level loaded additively whose root pushes itself on the
/// App's screen stack when it starts and is destroyed when it leaves the stack.
/// </summary>
public class Screen : GameContainer
{
    protected ScreenStack m_screenStack;
    protected ColorPlane m_inputBlocker;
    public Action onBecameTop;
    public Action onResignTop;
    private Dictionary<string, AudioItem> m_voices = new Dictionary<string, AudioItem>();

    public ScreenStack screenStack { get { return m_screenStack; } internal set { m_screenStack = value; } }

    /// <summary>
    /// Whether the screens under this one stop updating while it is on top.
    /// </summary>
    public virtual bool freezesStackOnPush { get { return true; } }

    public override void Awake()
    {
        base.Awake();
        // A transparent plane over the whole view that catches the pointer while the screen is busy.
        m_inputBlocker = ColorPlane.Create("__input_blocker", new Vector2(UI.viewSize.x, UI.viewSize.y));
        m_inputBlocker.HotSpotToCenter();
        m_inputBlocker.opacity = 0f;
        m_inputBlocker.transform.parent = transform;
        m_inputBlocker.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -900f) - transform.localPosition;
        m_inputBlocker.Hide();
    }

    /// <summary>
    /// Pushes the screen and tells the observers of "ScreenStarted" (a scene hooks the close of the
    /// zoom it asked for).
    /// </summary>
    public virtual void Start()
    {
        App.screenStack.Push(this);
        NotificationCenter.Post("ScreenStarted", this);
    }

    public override void FadeIn(float to)
    {
        FadeIn(to, c_fadeTime);
    }

    public override void FadeOut()
    {
        FadeOut(c_fadeTime);
    }

    public virtual void OnBecameTop()
    {
        UnFreeze();
        if (onBecameTop != null) onBecameTop();
    }

    public virtual void OnResignTop()
    {
        if (onResignTop != null) onResignTop();
    }

    /// <summary>
    /// Called when the screen leaves the stack: it stops updating and is destroyed once its fade out
    /// is over. It keeps its stack, so that what still runs on it (its zoom) sees it is no longer on top.
    /// </summary>
    public virtual void OnLeave()
    {
        WillDestroy();
        foreach (AudioItem voice in m_voices.Values)
            if (voice != null) voice.Stop();
        Destroy(gameObject, c_fadeTime);
    }

    public Movie PlayMovie(string name, float duration, System.Action onStart)
    {
        return PlayMovie(name, duration, null, onStart);
    }

    public Movie PlayMovie(string name, float duration, string subtitles, System.Action onStart)
    {
        return Movie.Play(name, duration, subtitles, onStart);
    }

    public AudioItem PlaySound(string name, bool loop = false)
    {
        return AudioSystem.PlaySound(name, loop);
    }

    /// <summary>
    /// Plays the sound once the delay has passed, unless the screen is gone by then.
    /// </summary>
    public void PlaySoundAt(string name, float delay)
    {
        AddTimer(delay, t => PlaySound(name));
    }

    public void StopSound(string name)
    {
        AudioSystem.StopSound(name);
    }

    /// <summary>
    /// Where the screen's voices live: they stop and go with the screen.
    /// </summary>
    public AudioHost audioHost
    {
        get
        {
            AudioHost host = GetComponent<AudioHost>();
            return host != null ? host : gameObject.AddComponent<AudioHost>();
        }
    }

    public AudioItem PlayVoice(string name)
    {
        StopVoice(name);
        AudioItem voice = audioHost.GetVoiceItem(name);
        m_voices[name] = voice;
        voice.Play();
        return voice;
    }

    public void StopVoice(string name)
    {
        AudioItem voice;
        if (m_voices.TryGetValue(name, out voice) && voice != null)
            voice.Stop();
        m_voices.Remove(name);
    }
}
