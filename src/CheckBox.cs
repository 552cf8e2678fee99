using System;
using UnityEngine;

/// <summary>
/// A button that turns its Value over on each click; frame 0 shows it off, frame 1 on. onChange
/// follows a click; a Value set by code raises nothing (the mode boxes set each other).
/// </summary>
public class CheckBox : Button
{
    public Action<CheckBox> onChange;

    [SerializeField] bool m_value = false;

    public bool Value
    {
        get { return m_value; }
        set
        {
            if (m_value != value)
            {
                m_value = value;
                UpdateFrame();
            }
        }
    }

    public override void ClickAction(Vector2 mp)
    {
        if (m_enabled)
        {
            Value = !m_value;
            if (onChange != null) onChange(this);
        }
        base.ClickAction(mp);
    }

    protected override void UpdateFrame()
    {
        frame = m_value ? 1 : 0;
    }
}
