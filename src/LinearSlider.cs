/*
 * A horizontal slider whose Value, clamped to 0 to 1, moves a knob sprite across range units
 * centred on the object and stretches an optional progress bar. Value can change through a knob
 * drag tracked by App, the optional arrow buttons stepping 0.1, or code. Every real change updates
 * the knob and the bar, then raises onChange.
 */
using System;
using UnityEngine;

public class LinearSlider : MonoBehaviourEx
{
    private const float m_offset = 20;

    public Sprite slider = null;
    public Sprite progressScale = null;
    public Sprite leftButton = null;
    public Sprite rightButton = null;
    public Action<LinearSlider> onChange = null;
    public float range = 200;

    private bool m_isEnabled = true;
    /// <summary>
    /// Starts at -1, which is outside the clamped range, so the first assignment always counts as a
    /// change and lays out the knob and the bar.
    /// </summary>
    private float m_value = -1f;
    private float m_prevValue;

    public float Value
    {
        get
        {
            return m_value;
        }
        set
        {
            float v = Mathf.Clamp01(value);
            // Equal values return early, so onChange fires only on real changes, counted after
            // clamping: setting 1.3 when the slider is already at 1 does nothing.
            if( m_value != v )
            {
                m_value = v;
                UpdateKnobPosition();
                RecalcProgressScale();
                if (onChange != null)
                {
                    onChange(this);
                }
            }
        }
    }

    public void Start()
    {
        if (leftButton != null && rightButton != null)
        {
            leftButton.onMouseClick += ((Action<MouseResponder>)((MouseResponder click) => { Value -= 0.1f; }));
            rightButton.onMouseClick += ((Action<MouseResponder>)((MouseResponder click) => { Value += 0.1f; }));
        }

        // Disable blocks only the start of a drag here; the arrow buttons and the Value setter
        // keep working.
        slider.onMouseDown += (Action<MouseResponder>)((MouseResponder responder) =>
        {
            if (!m_isEnabled)
            {
                return;
            }
            App.OverrideCursor(Cursor.Type.Hand);
            App.TrackMouse(UpdateTracking, FinishTracking);
        });
    }

    private void UpdateTracking(Vector2 mp)
    {
        // Maps mouse x relative to the object's centre: with range 200, a pointer 50 units to the
        // right gives 50 / 200 + 0.5 = 0.75.
        Value = Mathf.Clamp01((mp.x - this.transform.position.x) / range + 0.5f);
    }

    private void FinishTracking(Vector2 mp)
    {
        App.OverrideCursor(null);
    }

    protected virtual void UpdateKnobPosition()
    {
        // Value 0 puts the knob at -range/2 and Value 1 puts it at +range/2.
        slider.x = (m_value - 0.5f) * range;
    }

    protected virtual void RecalcProgressScale()
    {
        if (progressScale == null)
        {
            return;
        }

        // The scale factor is Value * range / width; with range 200, width 50 and Value 0.5 it is
        // 2.
        float ps = range / progressScale.width * Value;
        progressScale.transform.localScale = new Vector3(ps, 1, 1);

        Vector3 p = progressScale.transform.localPosition;
        progressScale.transform.localPosition = new Vector3(- progressScale.width - m_offset, p.y, p.z);
    }

    public void Enable()
    {
        m_isEnabled = true;
    }

    public void Disable()
    {
        m_isEnabled = false;
    }
}
