/*
 * Lets the player drag a Screen with the mouse or a single touch and lets it coast after release.
 * Update must run each frame. A press records the grab offset, and holding moves the target and
 * records its per-frame speed and direction. Once the drag ends, the remaining speed decays by the
 * friction factor each frame. When bounds are limited, CorrectByBound clamps the scaled target so
 * it keeps covering the width by height area, and hitting an edge stops the coasting.
 */
using UnityEngine;

public class DragScreen
{
    Screen m_target;
    Vector2 m_startDragPosition;
    float m_width;
    float m_height;

    Vector2 m_prevPosition = Vector2.zero;
    Vector2 m_direction = Vector2.zero;
    /// <summary>
    /// Fraction of speed lost per frame while coasting; the setter clamps it to 0..1, so 0.3 turns
    /// a speed of 10 into 7, then 4.9.
    /// </summary>
    private float m_inertiaFriction = 0.3f;
    private bool m_limitedDragByBound = true;

    bool m_startDrag = false;
    float m_dragSpeed = 0;

    public float inertiaFriction
    {
        get
        {
            return m_inertiaFriction;
        }

        set
        {
            m_inertiaFriction = Mathf.Clamp01(value);
        }
    }

    public DragScreen(Screen target)
    {
        m_target = target;
        m_width = App.ScreenWidth;
        m_height = App.ScreenHeight;
    }
    public DragScreen(Screen target, float width, float height)
    {
        m_target = target;
        m_width = width;
        m_height = height;
    }

    public DragScreen(Screen target, float width, float height, bool limitedDragByBound, float inertiaFriction):this(target, width, height)
    {
        m_limitedDragByBound = limitedDragByBound;
        this.inertiaFriction = inertiaFriction;
    }

    public void Update()
    {
        if (App.trackingMouse)
            return;

        int number = 1;
        number = UnityEngine.Input.touchCount;

        if (Input.GetMouseButtonDown(0) && number == 1)
        {
            m_startDrag = true;
            // Offset from the target's origin to the pointer, so the grab point stays under the
            // finger instead of the target jumping to it.
            m_startDragPosition = new Vector2(App.mousePosition.x - m_target.pos.x, App.mousePosition.y - m_target.pos.y);
            m_prevPosition = m_target.pos;
        }
        if (Input.GetMouseButton(0) && m_startDrag && number == 1)
        {
            m_target.pos = new Vector2(App.mousePosition.x - m_startDragPosition.x, App.mousePosition.y - m_startDragPosition.y);
            CorrectByBound();
            m_dragSpeed = (m_prevPosition - m_target.pos).magnitude;
            m_direction = (m_target.pos - m_prevPosition).normalized;
            m_prevPosition = m_target.pos;
        }
        // A second touch ends the drag as well, and dragging does not resume until a new press
        // with a single touch.
        if (Input.GetMouseButtonUp(0) || number > 1)
        {
            m_startDrag = false;
        }
        if (!m_startDrag)
        {
            UseInertia();
        }
    }

    private bool CorrectByBound()
    {
        bool res = false;
        if (m_limitedDragByBound)
        {
            // Scaled size of the target; x is kept in [m_width - width, 0] so no gap shows, e.g.
            // m_width 800 at scale 1.5 gives width 1200 and x in [-400, 0].
            float width = m_width * m_target.scale.x;
            float height = m_height * m_target.scale.y;
            if (m_target.pos.x > 0)
            {
                m_target.x = 0;
                res = true;
            }
            else if (m_target.pos.x + width < m_width)
            {
                m_target.x = m_width - width;
                res = true;
            }
            if (m_target.pos.y > 0)
            {
                m_target.y = 0;
                res = true;
            }
            else if (m_target.pos.y + height < m_height)
            {
                m_target.y = m_height - height;
                res = true;
            }
            return res;
        }
        return res;
    }

    private void UseInertia()
    {
        if (m_dragSpeed > 0)
        {
            m_dragSpeed -= m_dragSpeed * inertiaFriction;
            m_target.pos += m_direction * m_dragSpeed;
            if (m_dragSpeed < 0 || CorrectByBound())
            {                
                m_dragSpeed = 0;
            }
        }
    }
}
