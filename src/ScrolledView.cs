using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scrolls a scene without a camera: dragging with the pointer moves the objects given to it
/// together, up to the frontiers, the distances they may go from where they started (left and up
/// frontiers as the view goes left and up).
/// </summary>
public class ScrolledView : MonoBehaviourEx
{
    public float leftFrontier;
    public float rightFrontier;
    public float upFrontier;
    public float downFrontier;

    /// <summary>
    /// The element scrolled; passed to onPositionDidChange, and no drag scrolls while it is frozen.
    /// </summary>
    public GameElement scrolledZone;
    public Action<GameElement> onPositionDidChange;

    readonly List<GameElement> m_objects = new List<GameElement>();
    Vector2 m_offset;
    Vector2? m_dragFrom;
    bool m_sleeping;

    public void AddObjectForScroll(GameElement element)
    {
        if (!m_objects.Contains(element))
            m_objects.Add(element);
    }

    /// <summary>
    /// Drags do nothing until WakeUp.
    /// </summary>
    public void Sleep()
    {
        m_sleeping = true;
        m_dragFrom = null;
    }

    public void WakeUp()
    {
        m_sleeping = false;
    }

    /// <summary>
    /// Brings the objects back within the frontiers.
    /// </summary>
    public void CorrectPos()
    {
        ScrollBy(Vector2.zero);
    }

    /// <summary>
    /// As the camera controller does, a drag does not scroll while a tool is held or App tracks
    /// the pointer.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        InventoryPanel inventory = GenericPanel<InventoryPanel>.instance;
        bool toolHeld = inventory != null && (inventory.activeTool != null || inventory.activeToolIcon != null || inventory.tool_picked);
        if (m_sleeping || toolHeld || App.trackingMouse || (scrolledZone != null && scrolledZone.frozen) || !Input.GetMouseButton(0))
        {
            m_dragFrom = null;
            return;
        }
        Vector2 pointer = App.mousePosition;
        if (m_dragFrom.HasValue)
            ScrollBy(pointer - m_dragFrom.Value);
        m_dragFrom = pointer;
    }

    void ScrollBy(Vector2 delta)
    {
        Vector2 offset = new Vector2(Mathf.Clamp(m_offset.x + delta.x, -rightFrontier, leftFrontier),
                                     Mathf.Clamp(m_offset.y + delta.y, -upFrontier, downFrontier));
        Vector2 move = offset - m_offset;
        m_offset = offset;
        if (move == Vector2.zero)
            return;
        m_objects.RemoveAll(o => o == null);
        foreach (GameElement element in m_objects)
            element.pos += move;
        if (onPositionDidChange != null)
            onPositionDidChange(scrolledZone);
    }
}
