using System;
using UnityEngine;

/// <summary>
/// Calls back once timeToFire seconds of its frames have passed, then goes away; a cyclic one
/// starts over instead. It stands still while frozen.
/// </summary>
public class Timer : MonoBehaviourEx
{
    private float m_time;
    private float m_timeToFire;
    private bool m_cyclic;
    private Action<Timer> m_callback;

    public void Init(float time, Action<Timer> callback, bool cyclic = false)
    {
        m_time = time;
        m_timeToFire = time;
        m_callback = callback;
        m_cyclic = cyclic;
    }

    /// <summary>
    /// Seconds left; setting it starts the count again from that.
    /// </summary>
    public float timeToFire
    {
        get { return m_timeToFire; }
        set { m_timeToFire = value; }
    }

    public override void DoUpdate(float timeDelta)
    {
        m_timeToFire -= timeDelta;
        if (m_timeToFire > 0f)
            return;
        if (m_cyclic)
            m_timeToFire += Mathf.Max(m_time, timeDelta);
        else
            Destroy(this);
        if (m_callback != null)
            m_callback(this);
    }
}
