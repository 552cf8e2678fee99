/*
 * Draws a movable piece with two hooks, each joined to the piece's centre by a stretched rod. The
 * hooks animate between their start positions and grid offsets scaled by a cell size. Start
 * records those start positions and routes mouse down and click on the piece and on each child
 * sprite to OnHookMouseDown and OnHookMouseClick, at most once per press. DoUpdate clears those
 * guards when the button is released. GoBeck flies the piece home and retracts the hooks; during
 * the flight input is ignored and the static blockedMove points at the piece. Selection sets
 * _Shininess on all five renderers.
 */
using UnityEngine;
using System;


public class mg27_elhook : GameElement
{

    #region Fields
    const float widthHook = 58f, heightHook = 63f;
    [SerializeField]
    private Vector2 m_hook_point1 = Vector2.zero, m_hook_point2 = Vector2.zero;

    [SerializeField]
    private Sprite m_hook1, m_hook2, m_rod1, m_rod2;

    [SerializeField]
    private Sprite m_selfSprite;

    private bool m_isMouseDown, m_isMouseClick, m_isFlying;

    private Vector3 m_startPos = Vector3.zero, m_startLocalPosHook1 = Vector3.zero, m_startLocalPosHook2 = Vector3.zero;

    public bool animated { get; private set; }

    /// <summary>
    /// Grid cell the piece occupies; (-1, -1) means it is not placed, and GoBeck resets it to that.
    /// </summary>
    public Point posOnMap = new Point(-1, -1);

    /// <summary>
    /// The cast truncates toward zero, so a serialized offset of (1.7, -0.5) gives Point(1, 0).
    /// </summary>
    public Point pointHook1 { get { return new Point((int)m_hook_point1.x, (int)m_hook_point1.y); } }
    public Point pointHook2 { get { return new Point((int)m_hook_point2.x, (int)m_hook_point2.y); } }

    public System.Action<MouseResponder> OnHookMouseDown;
    public System.Action<MouseResponder> OnHookMouseClick;

    private bool m_selected;
    public bool selected
    {
        get
        {
            return m_selected;
        }
        set
        {
            if (value)
            {
                renderer.material.SetFloat("_Shininess", 1);
                m_hook1.renderer.material.SetFloat("_Shininess", 1);
                m_hook2.renderer.material.SetFloat("_Shininess", 1);
                m_rod1.renderer.material.SetFloat("_Shininess", 1);
                m_rod2.renderer.material.SetFloat("_Shininess", 1);
            }
            else
            {
                renderer.material.SetFloat("_Shininess", 0);
                m_hook1.renderer.material.SetFloat("_Shininess", 0);
                m_hook2.renderer.material.SetFloat("_Shininess", 0);
                m_rod1.renderer.material.SetFloat("_Shininess", 0);
                m_rod2.renderer.material.SetFloat("_Shininess", 0);
            }
            m_selected = value;
        }
    }
    /// <summary>
    /// Set at the start of DeployAnim, not when its animation ends; animated tells whether that
    /// animation is still running.
    /// </summary>
    public bool deployed { get; private set; }


    public bool isFlying
    {
        get { return m_isFlying; }
    }

    public Vector3 pos_hook1
    {
        get
        {
            return m_hook1.transform.localPosition;
        }
        set
        {
            m_hook1.transform.localPosition = new Vector3(value.x, value.y, m_hook1.transform.localPosition.z);
            // The rod follows the hook. Its y scale becomes (hook distance − 10) / rod height, so
            // a hook at (0, 110) with a rod 50 high gives scale 2. Its centre comes from
            // CalculateContainedPoint at half the hook distance plus 10.
            Vector2 centerRod = MG_Tools.MG_Tool_Functions.CalculateContainedPoint(Vector2.zero, m_hook1.transform.localPosition, (Vector2.zero - (Vector2)m_hook1.transform.localPosition).magnitude / 2f + 10f);
            m_rod1.transform.localScale = new Vector3(m_rod1.transform.localScale.x, (((Vector2)m_hook1.transform.localPosition).magnitude - 10f) / m_rod1.height, m_rod1.transform.localScale.z);
            m_rod1.transform.localPosition = new Vector3(centerRod.x, centerRod.y, m_rod1.transform.localPosition.z);
        }
    }

    public Vector3 pos_hook2
    {
        get
        {
            return m_hook2.transform.localPosition;
        }
        set
        {
            m_hook2.transform.localPosition = new Vector3(value.x, value.y, m_hook2.transform.localPosition.z);
            Vector2 centerRod = MG_Tools.MG_Tool_Functions.CalculateContainedPoint(Vector2.zero, m_hook2.transform.localPosition, (Vector2.zero - (Vector2)m_hook2.transform.localPosition).magnitude / 2f + 10f);
            m_rod2.transform.localScale = new Vector3(m_rod2.transform.localScale.x, (((Vector2)m_hook2.transform.localPosition).magnitude - 10f) / m_rod2.height, m_rod2.transform.localScale.z);
            m_rod2.transform.localPosition = new Vector3(centerRod.x, centerRod.y, m_rod2.transform.localPosition.z);
        }
    }


    public static mg27_elhook slectedHook = null;
    #endregion

    #region functions
    public override void Awake()
    {
        base.Awake();
    }
    public void Start()
    {
        // Captured before any DeployAnim call; these are the positions GoBeck flies back to and
        // the retract animation restores.
        m_startPos = transform.position;
        deployed = false;
        animated = false;
        m_startLocalPosHook1 = m_hook1.transform.localPosition;
        m_startLocalPosHook2 = m_hook2.transform.localPosition;
        foreach (Sprite sprite in GetObjects<Sprite>(false))
        {
            // Child sprites get the same guarded handlers as the piece, so pressing a hook or rod
            // reports the whole piece.
            sprite.onMouseDown = delegate(MouseResponder a)
            {
                // m_isMouseDown stays true until the button is released, so one press fires once
                // even when several sprites receive it. Nothing fires during a flight, and the
                // guard is not set when no listener exists.
                if (!m_isMouseDown && !m_isFlying)
                {
                    if (OnHookMouseDown != null)
                    {
                        m_isMouseDown = true;
                        OnHookMouseDown(this);
                    }
                }
            };
            sprite.onMouseClick = delegate(MouseResponder a)
            {
                if (!m_isMouseClick && !m_isFlying)
                {
                    if (OnHookMouseClick != null)
                    {
                        m_isMouseClick = true;
                        OnHookMouseClick(this);
                    }
                }
            };
        }
        onMouseDown = delegate(MouseResponder a)
        {
            Debug.Log("MouseDown");
            if (!m_isMouseDown && !m_isFlying)
            {
                if (OnHookMouseDown != null)
                {
                    m_isMouseDown = true;
                    OnHookMouseDown(this);
                }
            }
        };
        onMouseClick = delegate(MouseResponder a)
        {
            if (!m_isMouseClick && !m_isFlying)
            {
                if (OnHookMouseClick != null)
                {
                    m_isMouseClick = true;
                    OnHookMouseClick(this);
                }
            }
        };
    }
    public bool m_isDrag = false;
    public static mg27_elhook blockedMove = null;
    /// <summary>
    /// Claims blockedMove and ignores the mouse during the 0.3 second flight. At the end the hooks
    /// retract, input returns and the position is pinned exactly to the start.
    /// </summary>
    public void GoBeck()
    {
        blockedMove = this;
        ignoreMouse = true;
        m_isFlying = true;
        posOnMap = new Point(-1, -1);
        RunAction(Actions.Sequence.Create(
            Actions.MoveTo.Create(0.3f, m_startPos),
            Actions.CallFunc.Create(delegate()
                {
                    m_isFlying = false;
                    DeployAnim(104f, 103f, false);
                    ignoreMouse = false;
                    transform.position = m_startPos;
                })));
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // Release clears both guards so the next press fires again. Any piece that is not flying
        // clears the shared blockedMove, and a press during a flight sets it back to the flying
        // piece.
        if (Input.GetMouseButtonUp(0))
        {
            m_isMouseDown = false;
            m_isMouseClick = false;
            if (!m_isFlying)
            {
                blockedMove = null;
            }

        }
        if (Input.GetMouseButtonDown(0) && m_isFlying)
        {
            blockedMove = this;
        }
    }


    /// <summary>
    /// Hook 1 moves in 0.1 s and hook 2 in 0.2 s, and animated clears only when hook 2's sequence
    /// ends. Deployed targets are the cell size times the hook offset: a 104 by 103 cell with
    /// offset (1, -1) gives (104, -103, 0). If m_isDrag is set, the piece then snaps to the mouse.
    /// </summary>
    public void DeployAnim(float cellWidth, float cellHeight, bool tDeploy)
    {
        animated = true;
        deployed = tDeploy;
        if (tDeploy)
        {
            Vector3 toHookPos1 = new Vector3(cellWidth * m_hook_point1.x, cellHeight * m_hook_point1.y, 0);
            Vector3 toHookPos2 = new Vector3(cellWidth * m_hook_point2.x, cellHeight * m_hook_point2.y, 0);
            Vector3 posHook1 = m_hook1.transform.localPosition;
            Vector3 posHook2 = m_hook2.transform.localPosition;
            m_hook1.RunAction(Actions.Vector3Action.Create("pos_hook1", this, 0.1f, posHook1, toHookPos1));
            m_hook2.RunAction(Actions.Sequence.Create(
                Actions.Vector3Action.Create("pos_hook2", this, 0.2f, posHook2, toHookPos2),
                Actions.CallFunc.Create(delegate()
                    {
                        if (m_isDrag)
                        {
                            transform.position = new Vector3(App.mousePosition2D.x, App.mousePosition2D.y, transform.position.z);
                        }
                        animated = false;
                    })));
        }
        else
        {
            Vector3 posHook1 = m_hook1.transform.localPosition;
            Vector3 posHook2 = m_hook2.transform.localPosition;
            m_hook1.RunAction(Actions.Vector3Action.Create("pos_hook1", this, 0.1f, posHook1, m_startLocalPosHook1));
            m_hook2.RunAction(Actions.Sequence.Create(
                Actions.Vector3Action.Create("pos_hook2", this, 0.2f, posHook2, m_startLocalPosHook2),
                Actions.CallFunc.Create(delegate()
                    {
                        if (m_isDrag)
                        {
                            transform.position = new Vector3(App.mousePosition2D.x, App.mousePosition2D.y, transform.position.z);
                        }
                        animated = false;
                    })));
        }
    }

    public void Show()
    {
        m_selfSprite.Show();
        m_hook1.Show();
        m_hook2.Show();
        m_rod1.Show();
        m_rod2.Show();
    }
    public void Hide()
    {
        m_selfSprite.Hide();
        m_hook1.Hide();
        m_hook2.Hide();
        m_rod1.Hide();
        m_rod2.Hide();
    }
    #endregion


    /// <summary>
    /// Hit-tests only the hooks and rods, not m_selfSprite; the first hit short-circuits the
    /// remaining tests.
    /// </summary>
    public bool IsCasted(Vector2 mousePose)
    {
        
        if (MG_Tools.MG_Tool_Functions.MeshCast(m_hook1.gameObject, mousePose) ||
           MG_Tools.MG_Tool_Functions.MeshCast(m_hook2.gameObject, mousePose) ||
           MG_Tools.MG_Tool_Functions.MeshCast(m_rod1.gameObject, mousePose)||
           MG_Tools.MG_Tool_Functions.MeshCast(m_rod2.gameObject, mousePose))
        {
            return true;
        }

        return false;
    }
}
