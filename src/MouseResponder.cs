using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the pointer talks to: App._UpdateMouse finds the responder under the pointer and sends it
/// the enter, move, leave, press and release events, which this passes on to its onMouse...
/// callbacks. A click is a left release over the responder that the left press also hit.
/// </summary>
public class MouseResponder : MonoBehaviourEx
{
    public Action<MouseResponder> onMouseClick;
    public Action<MouseResponder> onMouseDown;
    public Action<MouseResponder> onMouseUp;
    public Action<MouseResponder> onMouseEnter;
    public Action<MouseResponder> onMouseLeave;
    public System.Action<MouseResponder, Vector2> onMouseMoved;
    public Action<MouseResponder> onRightMouseClick;
    public Action<MouseResponder> onRightMouseDown;
    public Action<MouseResponder> onRightMouseUp;

    public bool m_ignoreMouse = false;
    [SerializeField] protected Cursor.Type m_cursor = Cursor.Type.Default;
    protected bool m_mouseOver = false;
    protected bool m_isPressed = false;
    private bool m_isRightPressed = false;
    private Dictionary<string, object> m_userInfo;

    /// <summary>
    /// A responder that ignores the mouse is skipped by the hit test, so what lies behind it gets
    /// the events.
    /// </summary>
    public virtual bool ignoreMouse
    {
        get { return m_ignoreMouse; }
        set { m_ignoreMouse = value; }
    }

    public Cursor.Type cursor
    {
        get { return m_cursor; }
        set { m_cursor = value; }
    }

    public bool mouseOver { get { return m_mouseOver; } }

    public Dictionary<string, object> userInfo
    {
        get
        {
            if (m_userInfo == null)
                m_userInfo = new Dictionary<string, object>();
            return m_userInfo;
        }
    }

    public virtual void MouseEntered(Vector2 mp)
    {
        m_mouseOver = true;
        // A press that began elsewhere and is still held does not make a click here.
        m_isPressed = false;
        m_isRightPressed = false;
        if (m_cursor != Cursor.Type.None)
            App.PushCursor(m_cursor);
        if (onMouseEnter != null) onMouseEnter(this);
    }

    public virtual void MouseMoved(Vector2 mp)
    {
        if (onMouseMoved != null) onMouseMoved(this, mp);
    }

    public virtual void MouseLeft(Vector2 mp)
    {
        m_mouseOver = false;
        if (m_cursor != Cursor.Type.None)
            App.PopCursor();
        if (onMouseLeave != null) onMouseLeave(this);
    }

    public virtual void LeftMouseDown(Vector2 mp)
    {
        m_isPressed = true;
        if (onMouseDown != null) onMouseDown(this);
    }

    public virtual void LeftMouseUp(Vector2 mp)
    {
        bool pressed = m_isPressed;
        m_isPressed = false;
        if (onMouseUp != null) onMouseUp(this);
        if (pressed && onMouseClick != null) onMouseClick(this);
    }

    public virtual void RightMouseDown(Vector2 mp)
    {
        m_isRightPressed = true;
        if (onRightMouseDown != null) onRightMouseDown(this);
    }

    public virtual void RightMouseUp(Vector2 mp)
    {
        bool pressed = m_isRightPressed;
        m_isRightPressed = false;
        if (onRightMouseUp != null) onRightMouseUp(this);
        if (pressed && onRightMouseClick != null) onRightMouseClick(this);
    }

    /// <summary>
    /// Hooks for the two finger pinch that App starts on the responder under the fingers.
    /// </summary>
    public virtual void BegamZoom() { }

    public virtual void Zoom(float factor) { }

    /// <summary>
    /// Asked by App for each ray hit on this responder's collider; false lets the ray through.
    /// </summary>
    public virtual bool HitTest(RaycastHit hit)
    {
        return true;
    }
}
