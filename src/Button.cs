using System;
using UnityEngine;

/// <summary>
/// A sprite that clicks: released over it after being pressed on it, it plays MouseClickSound and
/// calls onMouseClick, or onDisabledClick while disabled. Its sheet has four rows: normal, mouse
/// over, pressed and disabled.
/// </summary>
public class Button : Sprite
{
    public Action<MouseResponder> onDisabledClick;
    public string MouseClickSound = null;
    public string MouseEnterSound = null;

    [SerializeField] protected bool m_enabled = true;

    public static new Button Create(string name, Shader shader, Texture texture, Vector2 size)
    {
        Button button = new GameObject(name).AddComponent<Button>();
        button.Init(shader, texture);
        button.rowsCount = 4;
        button.hotSpot = size / 2;
        button.width = size.x;
        button.height = size.y;
        button.Resize();
        return button;
    }

    /// <summary>
    /// Whether it clicks; not the behaviour's own enabled, which stays on.
    /// </summary>
    public new bool enabled
    {
        get { return m_enabled; }
        set { m_enabled = value; }
    }

    public void Enable() { m_enabled = true; }

    public void Disable() { m_enabled = false; }

    public override void MouseEntered(Vector2 mp)
    {
        base.MouseEntered(mp);
        if (m_enabled && !string.IsNullOrEmpty(MouseEnterSound))
            AudioSystem.PlaySound(MouseEnterSound);
    }

    /// <summary>
    /// The click itself comes from DoUpdate, which sees the release.
    /// </summary>
    public override void LeftMouseUp(Vector2 mp)
    {
        if (onMouseUp != null) onMouseUp(this);
    }

    public virtual void ClickAction(Vector2 mp)
    {
        if (m_enabled)
        {
            if (!string.IsNullOrEmpty(MouseClickSound))
                AudioSystem.PlaySound(MouseClickSound);
            if (onMouseClick != null) onMouseClick(this);
        }
        else if (onDisabledClick != null)
        {
            onDisabledClick(this);
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (Input.GetMouseButtonUp(0))
        {
            if (m_isPressed && m_mouseOver)
                ClickAction(App.mousePosition);
            m_isPressed = false;
        }
        UpdateFrame();
    }

    protected virtual void UpdateFrame()
    {
        if (!m_enabled)
            frame = 3;
        else if (m_mouseOver && m_isPressed)
            frame = 2;
        else if (m_mouseOver)
            frame = 1;
        else
            frame = 0;
    }
}
