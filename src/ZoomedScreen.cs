/*
 * Pinch-zooms the object it is attached to around the midpoint of two touches, keeping the scale
 * between a minimum and a maximum. It acts only while its Screen, if it has one, is on top of the
 * screen stack and no mouse tracking or inventory tool is active. A two-finger tap records the
 * start scale, position and zoom centre, and the gesture factor then scales relative to them.
 * Direction locks block zooming in or out, and ZoomTo animates to a given scale under a lock that
 * returns to the user's lock state afterwards.
 */
using UnityEngine;

public class ZoomedScreen: MonoBehaviourEx
{
    float m_startScale;
    Vector2 m_startPos;
    Vector2 m_zoomCenter;
    private System.Action<Vector2> m_scaleDidChange;
    public System.Action<Vector2> scaleDidChange { get { return m_scaleDidChange; } set { m_scaleDidChange = value; } }

    float m_minZoomScale = 1.0f;
    float m_maxZoomScale = 1.5f;
    /// <summary>
    /// Seconds per unit of scale change, so going from 1.5 to 1.0 takes 0.25 s.
    /// </summary>
    const float ZOOM_REVERT_SPEED = 0.5f; // sec

    public float minZoomScale { get { return m_minZoomScale; } set { m_minZoomScale = value; } }
    public float maxZoomScale { get { return m_maxZoomScale; } set { m_maxZoomScale = value; } }

    bool m_isLock;
    public bool IsLock { get { return m_isLock; } set { m_isLock = value; } }
    bool m_lockZoomIn;
    bool m_lockZoomOut;
    /// <summary>
    /// Holds the lock set by Lock and Unlock, so ZoomTo can restore it once its animation ends.
    /// </summary>
    bool m_userLock;

    /// <summary>
    /// Last gesture factor, compared with the current one to tell zooming in from zooming out; it
    /// resets to 1 while no gesture is active.
    /// </summary>
    float m_prevFactor = 1.0f;

    void Start()
    {
        m_startScale = transform.localScale.x;
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        Screen screen = gameObject.GetComponent<Screen>();
        if (null != screen && screen.screenStack.Top() != screen)
        {
            return;
        }

        if (App.trackingMouse || (GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.instance.activeTool != null))
            return;
        if (Input.MultiTap(2, 1))
        {
            m_startScale = transform.localScale.x;
            m_startPos = transform.localPosition;
            Vector2 firstFingerPosition = Input.touchPositions[0];
            Vector2 secondFingerPosition = Input.touchPositions[1];
            // This is min plus half the span, which equals the midpoint of the two touches.
            m_zoomCenter = new Vector2(Mathf.Min(firstFingerPosition.x, secondFingerPosition.x) + (Mathf.Max(firstFingerPosition.x, secondFingerPosition.x) - Mathf.Min(firstFingerPosition.x, secondFingerPosition.x)) * 0.5f,
            Mathf.Min(firstFingerPosition.y, secondFingerPosition.y) + (Mathf.Max(firstFingerPosition.y, secondFingerPosition.y) - Mathf.Min(firstFingerPosition.y, secondFingerPosition.y)) * 0.5f);
        }

        float factor, velocity;
        if (App.ZoomGestur(out factor, out velocity))
        {
            // A falling factor means zooming out and a rising one zooming in; a blocked direction
            // returns before m_prevFactor is updated, so later comparisons keep using the last
            // allowed factor.
            if (m_prevFactor > factor && m_lockZoomOut || m_prevFactor < factor && m_lockZoomIn)
                return;
            if (!m_isLock)
            {
                // Scale is relative to the scale at the two-finger tap, e.g. start 1.2 with factor
                // 1.5 gives 1.8, clamped to 1.5 by default.
                float newScale = Mathf.Clamp(m_startScale * (float)factor, m_minZoomScale, m_maxZoomScale);
                transform.localScale = new Vector3(newScale, newScale, transform.localScale.z);
                CorrectScreenPosition();
                if (scaleDidChange != null)
                {
                    scaleDidChange(transform.localScale);
                }
            }
            m_prevFactor = factor;
        }
        else
        {
            m_prevFactor = 1.0f;
        }
    }

    void CorrectScreenPosition()
    {
        float newX, newY;
        if (m_startScale <= transform.localScale.x)
        {
            // When growing, the position moves back by how far the zoom centre moved under the
            // scale change, keeping that point fixed: centre x 400 going from 1.0 to 1.5 shifts x
            // by -200.
            newX = m_startPos.x - (m_zoomCenter.x * transform.localScale.x - m_zoomCenter.x * m_startScale);
            newY = m_startPos.y - (m_zoomCenter.y * transform.localScale.y - m_zoomCenter.y * m_startScale);
        }
        else
        {
            // When shrinking below the start scale, the position is eased toward zero instead.
            Vector2 correctedPos = GetCorrectedPosition(m_startScale, transform.localScale.x, m_startPos);
            newX = correctedPos.x;
            newY = correctedPos.y;
        }
        transform.localPosition = new Vector3(newX, newY, transform.localPosition.z);
    }

    Vector2 GetCorrectedPosition(float scaleFrom, float scaleTo, Vector2 positionFrom)
    {
        if (scaleFrom == scaleTo) return positionFrom;
        float minX = 0.0f;
        // Shrinking moves the position linearly toward zero: at scaleFrom 1.5, going to 1.0 gives
        // skX = 0.5 / 0.5 = 1, position 0. With scaleFrom equal to 1 the position is kept.
        float maxX = scaleFrom - 1;
        if (maxX == minX) return positionFrom;
        float X = scaleFrom - scaleTo;

        float skX = 1.0f / (maxX - minX) * (X - minX);

        return new Vector2(positionFrom.x - positionFrom.x * skX, positionFrom.y - positionFrom.y * skX);
    }

    public void Lock()
    {
        m_isLock = true;
        m_userLock = true;
    }

    public void Unlock()
    {
        m_isLock = false;
        m_userLock = false;
    }

    public void LockZoomIn()
    {
        m_lockZoomIn = true;
    }

    public void UnlockZoomIn()
    {
        m_lockZoomIn = false;
    }

    public void LockZoomOut()
    {
        m_lockZoomOut = true;
    }

    public void UnlockZoomOut()
    {
        m_lockZoomOut = false;
    }

    public float ZoomToMinScale(float waitToUnlock)
    {
        return ZoomTo(m_minZoomScale, waitToUnlock);
    }

    public float ZoomToMinScale()
    {
        return ZoomTo(m_minZoomScale);
    }

    public float ZoomTo(float scale, float waitToUnlock = 0f)
    {
        // Locks manual zoom for the animation; the final callback restores the user lock, so an
        // earlier Lock call stays in effect.
        m_isLock = true;
        float time = ZOOM_REVERT_SPEED * Mathf.Abs(transform.localScale.x - scale);

        Actions.ScaleTo scaleTo =
            Actions.ScaleTo.Create(time, scale);
        Actions.MoveTo moveTo =
            Actions.LocalMoveTo.Create(time,
                                       GetCorrectedPosition(transform.localScale.x, scale, transform.localPosition));
        // Scale and move run together, then the optional wait, then the unlock; the returned time
        // leaves out the wait.
        Actions.SingleAction seq = Actions.Sequence.Create(Actions.Spawn.Create(scaleTo, moveTo),
                                                   Actions.Nop.Create(waitToUnlock),
                                                   Actions.CallFunc.Create(() => { m_isLock = m_userLock; }));
        RunAction(seq);

        return time;
    }
}
