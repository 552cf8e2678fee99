using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keyframe animation of its object's GameElement: position, scale, rotation and opacity tracks,
/// each interpolated linearly between its keys. Played on its own it runs once through its keys;
/// in a composition (manualUpdate) the owning sequence drives it with the sequence's time, and its
/// lifetime says when in that time the element exists, the keys counting from the lifetime start.
/// </summary>
public class Animator : MonoBehaviourEx
{
    public enum Trace { Position, Scale, Rotation, Opacity }

    struct Key
    {
        public float time;
        public Vector2 value;
    }

    readonly List<Key>[] m_tracks = { new List<Key>(), new List<Key>(), new List<Key>(), new List<Key>() };

    /// <summary>
    /// When false the element lives for the whole time of its sequence.
    /// </summary>
    public bool m_lifeTimeDefined;
    float m_lifeStart;
    float m_lifeEnd;
    float m_time;
    bool m_playing;

    public void SetLifeTime(float start, float end)
    {
        m_lifeTimeDefined = true;
        m_lifeStart = start;
        m_lifeEnd = end;
    }

    public float lifeStart { get { return m_lifeTimeDefined ? m_lifeStart : 0f; } }

    public bool IsAlive(float time)
    {
        return !m_lifeTimeDefined || (time >= m_lifeStart && time <= m_lifeEnd);
    }

    /// <summary>
    /// Room for count keys on the track, for the keys that follow.
    /// </summary>
    public void Reserve(Trace trace, int count)
    {
        List<Key> keys = m_tracks[(int)trace];
        keys.Capacity = Mathf.Max(keys.Capacity, count);
    }

    /// <summary>
    /// Rotation in degrees, opacity from 0 to 1.
    /// </summary>
    public void SetKey(Trace trace, float time, float value)
    {
        SetKey(trace, time, new Vector2(value, value));
    }

    /// <summary>
    /// Keys stay sorted by time; a key at the time of another replaces it.
    /// </summary>
    public void SetKey(Trace trace, float time, Vector2 value)
    {
        List<Key> keys = m_tracks[(int)trace];
        int i = keys.Count;
        while (i > 0 && keys[i - 1].time > time)
            i--;
        Key key = new Key { time = time, value = value };
        if (i > 0 && keys[i - 1].time == time)
            keys[i - 1] = key;
        else
            keys.Insert(i, key);
    }

    /// <summary>
    /// The track's value at the time: linear between the keys around it, the first or last key's
    /// value before or after them. A track without keys gives null.
    /// </summary>
    public Vector2? Evaluate(Trace trace, float time)
    {
        List<Key> keys = m_tracks[(int)trace];
        if (keys.Count == 0)
            return null;
        int i = 0;
        while (i < keys.Count && keys[i].time <= time)
            i++;
        if (i == 0)
            return keys[0].value;
        if (i == keys.Count)
            return keys[i - 1].value;
        Key a = keys[i - 1], b = keys[i];
        return Vector2.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
    }

    /// <summary>
    /// The time of the last key, or the end of the lifetime when it is set.
    /// </summary>
    public float length
    {
        get
        {
            float end = m_lifeTimeDefined ? m_lifeEnd - m_lifeStart : 0f;
            foreach (List<Key> keys in m_tracks)
                if (keys.Count > 0)
                    end = Mathf.Max(end, keys[keys.Count - 1].time);
            return end;
        }
    }

    public void Play()
    {
        m_time = 0f;
        m_playing = true;
        Sample(0f);
    }

    public override void DoUpdate(float timeDelta)
    {
        if (!m_playing)
            return;
        m_time = Mathf.Min(m_time + timeDelta, length);
        Sample(m_time);
        if (m_time >= length)
            m_playing = false;
    }

    /// <summary>
    /// Puts every track that has keys on the element at that time (counted from the lifetime
    /// start).
    /// </summary>
    public void Sample(float time)
    {
        GameElement element = GetComponent<GameElement>();
        if (element == null)
            return;
        Vector2? v = Evaluate(Trace.Position, time);
        if (v.HasValue)
            element.pos = v.Value;
        v = Evaluate(Trace.Scale, time);
        if (v.HasValue)
            element.scale = v.Value;
        v = Evaluate(Trace.Opacity, time);
        if (v.HasValue)
            element.opacity = v.Value.x;
        v = Evaluate(Trace.Rotation, time);
        if (v.HasValue)
            element.angle = v.Value.x;
    }

    /// <summary>
    /// Moves the position keys by offset, as the element is moved in its parent.
    /// </summary>
    public void OffsetPositionKeys(Vector2 offset)
    {
        Convert(Trace.Position, v => v + offset);
    }

    /// <summary>
    /// Turns the keys from the space of the old parent to that of the new one, as the element
    /// changes parent where it is (position, scale and turn as they are now).
    /// </summary>
    public void ChangeSpace(Transform from, Transform to)
    {
        Convert(Trace.Position, v => (Vector2)to.InverseTransformPoint(from.TransformPoint(new Vector3(v.x, v.y, 0f))));
        Vector3 a = from.lossyScale, b = to.lossyScale;
        Convert(Trace.Scale, v => new Vector2(v.x * a.x / b.x, v.y * a.y / b.y));
        float turn = from.eulerAngles.z - to.eulerAngles.z;
        Convert(Trace.Rotation, v => v + new Vector2(turn, turn));
    }

    void Convert(Trace trace, System.Func<Vector2, Vector2> change)
    {
        List<Key> keys = m_tracks[(int)trace];
        for (int i = 0; i < keys.Count; i++)
            keys[i] = new Key { time = keys[i].time, value = change(keys[i].value) };
    }
}
