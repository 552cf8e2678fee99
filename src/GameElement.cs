using System;
using UnityEngine;

/// <summary>
/// A thing on screen. World units are the reference pixels of App (1920 by 1080), so pos, x and y
/// are pixels in the parent's space. Visibility and opacity reach down the hierarchy: an element
/// draws only while it and every element above it are visible, and its alpha is its opacity times
/// its parent element's, unless ignoreParentOpacity.
/// </summary>
public class GameElement : MouseResponder
{
    public const float c_fadeTime = 0.25f;

    public Action<GameElement> onToggleVisible;

    [SerializeField] protected float m_opacity = 1f;
    [SerializeField] protected bool m_ignoreParentOpacity = false;
    [SerializeField] bool m_visible = true;

    private Actions.Action m_fadeAction;
    private Actions.Action m_moveAction;
    private Vector2? m_destination;

    public virtual void Awake()
    {
        if (!m_visible)
            ApplyVisibility();
    }

    // -- Position

    public Vector2 pos
    {
        get { return transform.localPosition; }
        set { transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z); }
    }

    public float x
    {
        get { return transform.localPosition.x; }
        set { pos = new Vector2(value, y); }
    }

    public float y
    {
        get { return transform.localPosition.y; }
        set { pos = new Vector2(x, value); }
    }

    /// <summary>
    /// Depth: the smaller, the nearer the camera and the earlier in the mouse hit order.
    /// </summary>
    public float z
    {
        get { return transform.localPosition.z; }
        set { Vector3 p = transform.localPosition; transform.localPosition = new Vector3(p.x, p.y, value); }
    }

    public Vector2 globalPos
    {
        get { return transform.position; }
        set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    public float globalZ
    {
        get { return transform.position.z; }
        set { Vector3 p = transform.position; transform.position = new Vector3(p.x, p.y, value); }
    }

    public Vector2 scale
    {
        get { return transform.localScale; }
        set { transform.localScale = new Vector3(value.x, value.y, transform.localScale.z); }
    }

    /// <summary>
    /// Turn about the z axis in degrees.
    /// </summary>
    public float angle
    {
        get { return transform.localEulerAngles.z; }
        set { Vector3 e = transform.localEulerAngles; transform.localEulerAngles = new Vector3(e.x, e.y, value); }
    }

    /// <summary>
    /// Where the running MoveTo ends, null when none runs.
    /// </summary>
    public Vector2? destination { get { return m_destination; } }

    /// <summary>
    /// The nearest element above this one.
    /// </summary>
    public GameElement parentElement
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                GameElement e = t.GetComponent<GameElement>();
                if (e != null) return e;
            }
            return null;
        }
    }

    public void AttachTo(GameObject parent)
    {
        transform.parent = parent == null ? null : parent.transform;
        ApplyVisibility();
        ApplyOpacityBelow();
    }

    // -- Visibility

    public virtual bool visible
    {
        get { return m_visible; }
        set
        {
            // Only a real change toggles the renderers, mouse input and onToggleVisible.
            if (m_visible != value)
            {
                m_visible = value;
                ignoreMouse = !value;
                ApplyVisibility();
                if (onToggleVisible != null) onToggleVisible(this);
            }
        }
    }

    /// <summary>
    /// Visible, and so is every element above it.
    /// </summary>
    public bool visibleInHierarchy
    {
        get { return m_visible && VisibleUpTo(transform.parent, null); }
    }

    public void Show() { visible = true; }

    public void Hide() { visible = false; }

    // Every element from t up to (not including) top is visible by its own account.
    static bool VisibleUpTo(Transform t, Transform top)
    {
        for (; t != null && t != top; t = t.parent)
        {
            GameElement e = t.GetComponent<GameElement>();
            if (e != null && !e.visible) return false;
        }
        return true;
    }

    /// <summary>
    /// Enables each renderer at or below this element that is visible up to the root. An element
    /// below that keeps its visibility its own way (it overrides visible: a text button's is its
    /// renderer) keeps its renderer as it set it.
    /// </summary>
    protected void ApplyVisibility()
    {
        bool shown = visibleInHierarchy;
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            GameElement own = r.GetComponent<GameElement>();
            if (own != null && own != this && own.GetType().GetProperty("visible").DeclaringType != typeof(GameElement))
                continue;
            r.enabled = shown && VisibleUpTo(r.transform, transform);
        }
    }

    // -- Opacity

    public float opacity
    {
        get { return m_opacity; }
        set { m_opacity = value; ApplyOpacityBelow(); }
    }

    public bool ignoreParentOpacity
    {
        get { return m_ignoreParentOpacity; }
        set { m_ignoreParentOpacity = value; ApplyOpacityBelow(); }
    }

    /// <summary>
    /// The alpha it draws with: its opacity times that of the elements above it.
    /// </summary>
    public float globalOpacity
    {
        get
        {
            GameElement parent = m_ignoreParentOpacity ? null : parentElement;
            return parent == null ? m_opacity : m_opacity * parent.globalOpacity;
        }
    }

    void ApplyOpacityBelow()
    {
        foreach (GameElement e in GetComponentsInChildren<GameElement>(true))
            e.ApplyOpacity();
    }

    protected void ApplyOpacity()
    {
        Renderer r = renderer;
        if (r != null && r.sharedMaterial != null)
        {
            Color c = r.sharedMaterial.color;
            c.a = globalOpacity;
            r.sharedMaterial.color = c;
        }
    }

    /// <summary>
    /// Sets the alpha before drawing; the frame loop calls it, since the stand-in draws nothing.
    /// </summary>
    public virtual void OnWillRenderObject()
    {
        ApplyOpacity();
    }

    void LateUpdate()
    {
        Renderer r = renderer;
        if (r != null && r.enabled)
            OnWillRenderObject();
    }

    // -- Fades and moves, run as actions on this object

    public void FadeIn()
    {
        FadeIn(1f);
    }

    public virtual void FadeIn(float to)
    {
        FadeIn(to, c_fadeTime);
    }

    /// <summary>
    /// From transparent to the opacity to, over time seconds.
    /// </summary>
    public void FadeIn(float to, float time)
    {
        opacity = 0f;
        Fade(Actions.FadeTo.Create(time, to));
    }

    public virtual void FadeOut()
    {
        FadeOut(c_fadeTime);
    }

    public void FadeOut(float time)
    {
        Fade(Actions.FadeTo.Create(time, 0f));
    }

    /// <summary>
    /// Once hidden it gets its opacity back, for the next Show.
    /// </summary>
    public void FadeOutAndHide(float time = c_fadeTime)
    {
        float before = m_opacity;
        Fade(Actions.Sequence.Create(Actions.FadeTo.Create(time, 0f), Actions.CallFunc.Create(() => { Hide(); opacity = before; })));
    }

    public void ShowAndFadeIn()
    {
        Show();
        FadeIn();
    }

    // A new fade replaces the one running.
    void Fade(Actions.Action action)
    {
        if (m_fadeAction != null)
            actionManager.RemoveAction(m_fadeAction);
        m_fadeAction = RunAction(action);
    }

    public void MoveTo(Vector2 position, float time = 0f)
    {
        MoveTo(position, 0f, time);
    }

    /// <summary>
    /// Moves to a local position after wait seconds over time seconds; with neither, at once.
    /// </summary>
    public void MoveTo(Vector2 position, float wait, float time)
    {
        if (m_moveAction != null)
            actionManager.RemoveAction(m_moveAction);
        m_moveAction = null;
        if (wait <= 0f && time <= 0f)
        {
            m_destination = null;
            pos = position;
            return;
        }
        m_destination = position;
        m_moveAction = RunAction(Actions.Sequence.Create(
            Actions.Nop.Create(wait),
            Actions.LocalMoveTo.Create(time, new Vector3(position.x, position.y, z)),
            Actions.CallFunc.Create(() => { m_destination = null; })));
    }

    /// <summary>
    /// Turns to angle degrees over time seconds, from the angle it has: 360 more is a whole turn more.
    /// </summary>
    public void Rotate(float angle, float time)
    {
        if (time <= 0f)
            this.angle = angle;
        else
            RunAction(Actions.RotateBy.Create(time, angle - transform.eulerAngles.z));
    }

    // -- Mouse

    /// <summary>
    /// One under a hidden element is not hit. Its own hiding is its ignoreMouse (Hide sets it), so
    /// that a hidden element the game lets take the mouse is hit.
    /// </summary>
    public override bool HitTest(RaycastHit hit)
    {
        return VisibleUpTo(transform.parent, null);
    }

    /// <summary>
    /// A copy beside this one, with its own copies of everything below it.
    /// </summary>
    public virtual GameElement CloneElement()
    {
        GameElement copy = (GameElement)Instantiate(this);
        copy.name = name + "(clone)";
        return copy;
    }
}
