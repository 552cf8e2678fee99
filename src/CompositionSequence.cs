using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A timed composition of the elements below it. Its time runs with its frames while it plays,
/// forwards or backwards, and each element is put at that time (see CompositionElement.Follow).
/// At the end it stops and raises onFinish, once a play, and is destroyed if destroysOnEnd; a
/// cyclic one starts over instead. One of duration 0 ends on its first frame of playing. The
/// elements are placed in the composition's own space, from its lower left corner, wherever its
/// hot spot is put.
/// </summary>
public class CompositionSequence : CompositionElement
{
    [SerializeField] float m_duration = 0f;
    [SerializeField] bool m_cyclic = false;
    [SerializeField] bool m_destroysOnEnd = false;

    public Action<CompositionSequence> onFinish;

    float m_time;
    float m_delay;
    bool m_playing;
    bool m_paused;
    bool m_backwards;
    // The hot spot that the elements' positions already allow for.
    [SerializeField] Vector2 m_childHotSpot;

    /// <summary>
    /// An empty sequence for a composition built in code, run by its parent sequence (manual
    /// updates) until manualUpdate is cleared.
    /// </summary>
    public static CompositionSequence Create()
    {
        GameObject go = new GameObject("composition");
        go.AddComponent<Animator>().manualUpdate = true;
        CompositionSequence sequence = go.AddComponent<CompositionSequence>();
        sequence.Prepare();
        return sequence;
    }

    public float duration
    {
        get { return m_duration; }
        set { m_duration = value; }
    }

    public bool cyclic
    {
        get { return m_cyclic; }
        set { m_cyclic = value; }
    }

    public bool destroysOnEnd
    {
        get { return m_destroysOnEnd; }
        set { m_destroysOnEnd = value; }
    }

    /// <summary>
    /// A paused sequence keeps its place until unpaused or played again.
    /// </summary>
    public bool paused
    {
        get { return m_paused; }
        set { m_paused = value; }
    }

    public void Pause()
    {
        m_paused = true;
    }

    /// <summary>
    /// Goes on from where it stands, or from the start when it stands at the end.
    /// </summary>
    public void Play()
    {
        Run(false, m_time >= m_duration ? 0f : m_time, 0f);
    }

    /// <summary>
    /// Plays from the start once delay seconds have passed.
    /// </summary>
    public void PlayAt(float delay)
    {
        Run(false, 0f, delay);
    }

    public void PlayFrom(float time)
    {
        Run(false, time, 0f);
    }

    /// <summary>
    /// Plays towards the start from where it stands, or from the end when it stands at the start.
    /// </summary>
    public void PlayBackwards()
    {
        Run(true, m_time <= 0f ? m_duration : m_time, 0f);
    }

    /// <summary>
    /// Shows it and plays it; finish joins onFinish, sound is played with it.
    /// </summary>
    public void ShowAndPlay(Action<CompositionSequence> finish = null, bool backwards = false, string sound = null)
    {
        Show();
        if (finish != null)
            onFinish += finish;
        if (backwards)
            PlayBackwards();
        else
            Play();
        if (sound != null)
            AudioSystem.PlaySound(sound);
    }

    /// <summary>
    /// Stops where it stands, without onFinish.
    /// </summary>
    public void Stop()
    {
        m_playing = false;
        m_delay = 0f;
    }

    public void StopAndHide()
    {
        Stop();
        Hide();
    }

    /// <summary>
    /// Puts it at its end (forward) or start without playing; disableComposition also stops it.
    /// </summary>
    public void Rewind(bool forward = true, bool disableComposition = false)
    {
        SetTime(forward ? m_duration : 0f);
        if (disableComposition)
            Stop();
    }

    /// <summary>
    /// Puts it at that time (seconds) without playing.
    /// </summary>
    public void Rewind(float time)
    {
        SetTime(time);
    }

    void Run(bool backwards, float from, float delay)
    {
        m_backwards = backwards;
        m_delay = delay;
        m_paused = false;
        m_playing = true;
        SetTime(from);
    }

    public override void DoUpdate(float timeDelta)
    {
        if (!m_playing || m_paused)
            return;
        if (m_delay > 0f)
        {
            m_delay -= timeDelta;
            if (m_delay > 0f)
                return;
            timeDelta = -m_delay;
            m_delay = 0f;
        }
        float time = m_time + (m_backwards ? -timeDelta : timeDelta);
        bool ended = m_backwards ? time <= 0f : time >= m_duration;
        if (ended && !(m_cyclic && m_duration > 0f))
        {
            SetTime(m_backwards ? 0f : m_duration);
            m_playing = false;
            if (onFinish != null)
                onFinish(this);
            if (m_destroysOnEnd)
                Destroy(gameObject);
            return;
        }
        SetTime(time);
    }

    /// <summary>
    /// Takes the time into its length (round it when cyclic) and puts the elements there. A
    /// sequence of no length only holds elements, and passes its parent's time on.
    /// </summary>
    protected override void SetTime(float time)
    {
        if (m_duration > 0f)
            time = m_cyclic && (time < 0f || time > m_duration) ? Mathf.Repeat(time, m_duration) : Mathf.Clamp(time, 0f, m_duration);
        m_time = time;
        CorrectChildPosForHotSpot();
        foreach (CompositionElement element in GetObjects<CompositionElement>())
            element.Follow(time);
    }

    /// <summary>
    /// Moves the elements (and their position keys) by the change of the hot spot, so that they
    /// keep their place on the composition.
    /// </summary>
    public void CorrectChildPosForHotSpot()
    {
        Vector2 shift = m_childHotSpot - hotSpot;
        if (shift == Vector2.zero)
            return;
        m_childHotSpot = hotSpot;
        foreach (CompositionElement element in GetObjects<CompositionElement>())
        {
            element.pos += shift;
            if (element.animator != null)
                element.animator.OffsetPositionKeys(shift);
        }
    }

    /// <summary>
    /// Hangs each element named as a key below the element named as its value (found anywhere in
    /// the composition), where it stands, so that it moves with it.
    /// </summary>
    public void ResolveParentInfo(Dictionary<string, string> parentsInfo)
    {
        foreach (KeyValuePair<string, string> link in parentsInfo)
        {
            GameObject child = GetChild(link.Key, true), parent = GetChild(link.Value, true);
            if (child == null || parent == null)
                continue;
            CompositionSequence holder = parent.GetComponent<CompositionSequence>();
            if (holder != null)
                holder.CorrectChildPosForHotSpot();
            Transform from = child.transform.parent;
            child.transform.parent = parent.transform;
            Animator a = child.GetComponent<Animator>();
            if (a != null)
                a.ChangeSpace(from, parent.transform);
        }
    }
}
