/*
 * Runs one playable location on top of the screen stack, and its state follows a fixed order of
 * calls. Awake builds the fade plane and, when a camera is serialized, a render-to-texture view.
 * Start and OnStart make the scene current and wire up the panel, and DoUpdate handles Escape,
 * edge scrolling while a tool is dragged, and the debug overlay. Portals and tasks go into
 * m_portals, the zoom, hidden-object and mini-game lists, m_globalTask and m_activeTasks, which is
 * keyed by trigger name. HintCandidate, GlobalHintCandidate and TaskDestination later search these
 * same collections. Scrolling and zooming go through the camera's controllers when m_camera is
 * set, and through a ScrolledView otherwise. A zoom opened with OpenZoom waits in m_requestedZooms
 * until the ScreenStarted notification links its onClose back to OnZoomClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene : Screen
{
    /// <summary>
    /// Global position of the panel's hint circle. OnStart reads it once, and HintScrollSeek
    /// refreshes it each time the panel raises showHint.
    /// </summary>
    private Vector2 m_hintPos;

    /// <summary>
    /// The scene's x, taken at the same moments as m_hintPos so the two values describe the same
    /// instant.
    /// </summary>
    private float m_sceneSeek;
    /// <summary>
    /// Full-screen black plane at 0.5 opacity that OnStart builds and leaves hidden. It is
    /// protected so subclasses can show it.
    /// </summary>
    protected ColorPlane m_movieFade;

    /// <summary>
    /// The four arrow sprites are made by CreataScrollArrow and kept in step with their parent zone
    /// by ValidateScrollArrowVisible. ShowPostCard hides and restores only the left and right ones.
    /// </summary>
    private Sprite m_arrowScrollLeft;
    private Sprite m_arrowScrollRight;
    private Sprite m_arrowScrollTop;
    private Sprite m_arrowScrollBottom;
    /// <summary>
    /// The width comes from c_zoneScrolledWidth (150) and the height is 70. The same vector sizes
    /// both the arrow sprite and the zone collider. GET_REAL_ZONE_SCROLLED_WIDTH reads its y, so
    /// ZONE_SCROLLED_WIDTH ends up as 70 rather than 150.
    /// </summary>
    private Vector2 ARROW_SIZE = new Vector2(c_zoneScrolledWidth, 70f);
    /// <summary>
    /// Divisor in SetupInertia. With 0.3 the factor 1/m_scrollRate is about 3.33, so a smaller rate
    /// gives a larger starting inertia.
    /// </summary>
    private float m_scrollRate = 0.3f;
    /// <summary>
    /// Only the sign matters to InertiaScroll. Positive moves x down toward -m_scrollRightDistance,
    /// negative moves it up toward m_scrollLeftDistance, and zero stops inertia entirely.
    /// </summary>
    private int m_scrollDirection;
    /// <summary>
    /// Current inertia speed in units per second. SetupInertia seeds it and InertiaScroll shrinks
    /// it by the friction factor on every call.
    /// </summary>
    private float m_inertiaScrollDistance;
    private bool m_inertiaSetuped;
    /// <summary>
    /// Base positions for the top and bottom scroll zones, zero by default. MoveArrowScroll adds
    /// its offset to them, and ValidateZoneScrolledTopPos shifts the top one by the inventory
    /// offset.
    /// </summary>
    private Vector3 m_topZoneStartPos = Vector3.zero;
    private Vector3 m_bottomZoneStartPos = Vector3.zero;
    /// <summary>
    /// Non-null only between ShowPostCard and ClosePostCard. ClosePostCard does nothing while it is
    /// null, so a second close click after the first has no effect.
    /// </summary>
    private PostCard m_currentPostCard;
    /// <summary>
    /// Dust choice saved by MakeDaShake(bool, bool) so that each timed repeat in RestartDaShake
    /// uses the same setting.
    /// </summary>
    private bool m_sholdMakeDustOnNextDaShake;

    /// <summary>
    /// When set, OnAwakeScrollable renders the whole scene through this camera into a render
    /// texture, and the scroll, zoom and position methods work through its controller components.
    /// When null, those methods fall back to a ScrolledView on the scene object.
    /// </summary>
    [SerializeField]
    protected Camera m_camera;
    /// <summary>
    /// Sprite that shows the camera's render texture in the scene. It is created only when m_camera
    /// is set.
    /// </summary>
    protected Sprite m_rootSprite;
    /// <summary>
    /// Read once in OnAwakeScrollable. While true, every child material gets a render queue derived
    /// from its z position.
    /// </summary>
    protected bool m_recalculateRenderQueue = true;
    /// <summary>
    /// Backing field of scrolled. SetScrollActive writes it, and ScrollSceneIfNeeded, ShowPostCard
    /// and the scroll distance setters test it.
    /// </summary>
    protected bool m_scrolled;
    /// <summary>
    /// Edge zones whose mouseOver drives ScrollSceneIfNeeded. The matching end action hides each
    /// one when its edge of the scroll range is reached.
    /// </summary>
    protected ActiveZone m_zoneScrolledLeft;
    protected ActiveZone m_zoneScrolledRight;
    protected ActiveZone m_zoneScrolledTop;
    protected ActiveZone m_zoneScrolledBottom;
    /// <summary>
    /// Set by the matching ScrollXEndAction and cleared by CheckScrollX. The zone and its indicator
    /// are therefore shown again only once after the view leaves that end, not on every frame.
    /// </summary>
    private bool m_scrolledLeftEnd;
    private bool m_scrolledRightEnd;
    private bool m_scrolledTopEnd;
    private bool m_scrolledBottomEnd;
    /// <summary>
    /// Fallback scroll limits. The scrollLeftDistance and scrollRightDistance getters return these
    /// only when there is no PanZoomCameraController, and the indicator checks always compare x
    /// against these fields.
    /// </summary>
    protected float m_scrollLeftDistance;
    protected float m_scrollRightDistance;
    /// <summary>
    /// Indicator sprites built by CreateScrollIndicators and removed, then nulled, by
    /// DestroyScrollIndicators.
    /// </summary>
    private Sprite m_layerIndicatorLeft;
    private Sprite m_layerIndicatorRight;
    /// <summary>
    /// Latched to true in ScrollByActiveTool once the dragged tool moves down by more than 2 units
    /// between frames. Only then may the bottom edge scroll the view.
    /// </summary>
    private bool m_doScrollByTool;
    /// <summary>
    /// (-1, -1) means no previous frame has been recorded. It is reset whenever tool dragging
    /// stops.
    /// </summary>
    private Vector2 m_lastMousePos = new Vector2(-1, -1);

    // classes
    public class PostCard
    {
        /// <summary>
        /// Records the post card now on screen and the callback to run when it closes.
        /// ClosePostCard reads both fields from m_currentPostCard.
        /// </summary>
        public GameElement card;
        public Action onFinish;

        public PostCard() { }

        public void Close() { }

        /// <summary>
        /// Has the MouseResponder callback signature so it can be assigned as a click handler, and
        /// forwards to the parameterless Close.
        /// </summary>
        public void Close(MouseResponder mrsp)
        {
            Close();
        }
    }

    // constants
    private const string ROBOT_PORTAL_KEY = "robot_portal";
    /// <summary>
    /// Inertia multiplier in SetupInertia. Example: 10 × (1 / 0.3) × 1.5 = 50.
    /// </summary>
    private const float SCROLL_INERTIA_ACCELERATION = 1.5f;
    /// <summary>
    /// Fraction of inertia removed per InertiaScroll call. The robot coroutines also subtract this
    /// 0.1 from animation durations, so their waits end 0.1 s before the animation does.
    /// </summary>
    private const float SCROLL_INERTIA_FRICTION = 0.1f;
    /// <summary>
    /// Width of the edge band in ScrollByActiveTool and the base value handed to
    /// GET_REAL_ZONE_SCROLLED_WIDTH.
    /// </summary>
    private const float c_zoneScrolledWidth = 150;
    /// <summary>
    /// Scales every edge-scroll step: step = timeDelta × 10 × depth into the band.
    /// </summary>
    private const float SCROLL_SPEED = 10;
    
    /// <summary>
    /// Zoom id waiting to be reopened. The next scene whose OnStart runs and that is not a
    /// ZoomSceneTool opens it and clears the field.
    /// </summary>
    public static string m_tempZoom = null;
    public static string m_tempScene = null;
    public static Sprite m_sceneShot = null;
    /// <summary>
    /// Invoked by OnAnimatedToolFound after the tool-found screen closes, following
    /// OnToolFoundFinish.
    /// </summary>
    public Action onToolFoundScreenFinish { get; set; }
    
    private void OnAwake()
    {
    }
    
    /// <summary>
    /// Called from Start after base.Start has run and CurrentScene has been updated, so the checks
    /// below see this scene as current.
    /// </summary>
    private void OnStart()
    {
        // Clears the flag that the 5-second timer in SetScrollActive sets, so scroll indicators
        // may appear again each time the scene starts.
        GameState.Set(name + "_hide_scrolls", false);
        
        IngamePanel.HideTip();
        IngamePanel.ShowDynamically();
        
        // A ZoomSceneTool keeps m_tempZoom untouched, so the zoom waits for the next ordinary
        // scene.
        if (m_tempZoom != null)
        {
            Debug.Log("TEMP ZOOM NOT NULL!");
            Debug.Log("running closed zoom from " + CurrentScene);
            if (!(this is ZoomSceneTool))
            {
                OpenZoom(m_tempZoom);
                Debug.Log("scene after open zoom is "+CurrentScene);
                m_tempZoom = null;
            }
        }
        
        // Pairs the scene's x with the hint circle position taken just below.
        m_sceneSeek = x;
        // Both sides are cast to UnityEngine.Object so the comparison uses Unity's overloaded
        // equality, which treats a destroyed panel as null.
        if ((UnityEngine.Object)IngamePanel.instance != (UnityEngine.Object)null)
        {
            IngamePanel.instance.RefreshGoals();
            IngamePanel.instance.HideHintIfNeeded();
            m_hintPos = IngamePanel.instance.hintCircle.globalPos;
            // Each OnStart adds one handler, and OnLeaveEx removes it. Without that removal,
            // repeated visits would stack handlers on the panel.
            IngamePanel.instance.showHint += new EventHandler<EventArgs>(HintScrollSeek);
            
            // The "zoom_hinter" screen never shows the return button. Start and DoUpdate exclude
            // the same name from CurrentScene.
            if (name!="zoom_hinter")
                IngamePanel.instance.ShowReturnButtonIfNeeded(this);
            
            // Puts the robot into the Deactive state first, then shows its panel icon, so every
            // scene starts with an idle robot.
            RobotAssistant.SetState(RobotAssistant.State.Deactive);
            IngamePanel.instance.HideRobotAssistant(false);
            IngamePanel.instance.ShowRobotAssistant();
            
            // The thoughtscope becomes active only after the "thoughtscope_in_panel" state exists,
            // and Dreamscope then shows its charged look if it applies.
            if (GameState.Has("thoughtscope_in_panel"))
            {
                IngamePanel.instance.ActivateThoughtscope();
                Dreamscope.ShowChargedIfNeeded(this);
            }
        }
        
        if (!RobotAssistant.interactive)
        {
            RobotAssistant.ShowBackLightIfNeeded(this);
        }
        
        // Builds the movie fade as a child plane the size of the full screen, with its hot spot at
        // the screen centre.
        GameObject _movieFade = new GameObject("__movie_fade");
        m_movieFade = _movieFade.AddComponent<ColorPlane>();
        m_movieFade.Init(new Vector2((float)App.ScreenWidth, (float)App.ScreenHeight));
        m_movieFade.hotSpot = new Vector2((float)(App.ScreenWidth / 2), (float)(App.ScreenHeight / 2));
        _movieFade.transform.parent = transform;
        m_movieFade.Resize();
        
        var zShift = -700f;
        zShift = -6000f;
        // The z value subtracts the scene's own local z, so with unit scale the plane ends up at
        // -6000 in the scene's parent space whatever z the scene has.
        _movieFade.transform.localPosition = new Vector3((float)(App.ScreenWidth / 2), (float)(App.ScreenHeight / 2), zShift - transform.localPosition.z);
        _movieFade.renderer.material.color = Color.black;
        // Opacity is set before Hide, so a later Show brings up a 50% black layer without any
        // further setup.
        m_movieFade.opacity = 0.5f;
        m_movieFade.Hide();
    }
    
    protected string GetParentName()
    {
        // Returns the name of the first element in the array of loaded QuestScene objects. When no
        // QuestScene exists the array is empty and indexing [0] throws an
        // IndexOutOfRangeException.
        return (UnityEngine.Object.FindObjectsOfType(typeof(QuestScene)))[0].name;
    }
    
    /// <summary>
    /// Runs last in OnZoomClose, after any portal of a disabled zoom has been hidden, and refreshes
    /// the tip and the return button for this scene.
    /// </summary>
    private void OnZoomCloseEx()
    {
        IngamePanel.HideTip();
        if (name!="zoom_hinter")
            IngamePanel.instance.ShowReturnButtonIfNeeded(this);
    }
    
    /// <summary>
    /// Called by both OpenZoom overloads right after the zoom screen load has been requested.
    /// </summary>
    private void OnZoomOpenEx(string zoomID)
    {
        IngamePanel.HideTip();
    }
    
    /// <summary>
    /// Handler for the panel's showHint event. It takes the same two snapshots as OnStart, this
    /// time at the moment a hint appears.
    /// </summary>
    private void HintScrollSeek(object sender, EventArgs e)
    {
        m_hintPos = IngamePanel.instance.hintCircle.globalPos;
        m_sceneSeek = x;
    }
    
    /// <summary>
    /// Called from OnLeave after the task flags have been recalculated.
    /// </summary>
    private void OnLeaveEx()
    {
        if ((UnityEngine.Object)IngamePanel.instance != (UnityEngine.Object)null)
        {
            // A new delegate built from the same instance method compares equal to the one added
            // in OnStart, so the handler is removed.
            IngamePanel.instance.showHint -= new EventHandler<EventArgs>(HintScrollSeek);
        }
        
        // Only the left and right scroll zones are destroyed here, and only when scrolling was
        // active. The top and bottom zones stay in place.
        if (m_scrolled)
        {
            if ((UnityEngine.Object)m_zoneScrolledLeft != (UnityEngine.Object)null)
            {
                UnityEngine.Object.DestroyImmediate((UnityEngine.Object)m_zoneScrolledLeft.gameObject);
            }
            
            if ((UnityEngine.Object)m_zoneScrolledRight != (UnityEngine.Object)null)
            {
                UnityEngine.Object.DestroyImmediate((UnityEngine.Object)m_zoneScrolledRight.gameObject);
            }
        }
        
        // Runs whether or not the scene was scrolled. It checks each indicator for null itself.
        DestroyScrollIndicators();
    }
    
    public ActiveZone zoneScrollTop
    {
        get
        {
            return m_zoneScrolledTop;
        }
    }
    
    public ActiveZone zoneScrollBottom
    {
        get
        {
            return m_zoneScrolledBottom;
        }
    }
    
    private void SetupInertia()
    {
        // Example: 10 × (1 / 0.3) × 1.5 gives about 50 units per second as the starting inertia
        // speed.
        m_inertiaScrollDistance = SCROLL_SPEED * (1f / m_scrollRate) * SCROLL_INERTIA_ACCELERATION;
        m_inertiaSetuped = true;
    }
    
    /// <summary>
    /// Moves x by the decaying inertia speed. Each call first removes 10% of the speed and then
    /// scales it by dt, so starting from 50 the next steps are 45·dt, 40.5·dt and so on.
    /// </summary>
    private void InertiaScroll(float dt)
    {
        if ((m_scrollDirection != 0))
        {
            // Friction is applied once per call and is not scaled by dt, so the speed decays per
            // frame rather than per second.
            m_inertiaScrollDistance -= m_inertiaScrollDistance * SCROLL_INERTIA_FRICTION;
            var _dist = m_inertiaScrollDistance * dt;
            if ((m_scrollDirection > 0))
            {
                _dist = -_dist;
                // A step that would cross -m_scrollRightDistance is cancelled, not clamped. x
                // stays where it was and the right end action runs instead.
                if (((x + _dist) < -m_scrollRightDistance))
                {
                    ScrollRightEndAction();
                    _dist = 0;
                }
            }
            else if (((m_scrollDirection < 0) 
                      && ((x + _dist) > m_scrollLeftDistance)))
            {
                ScrollLeftEndAction();
                _dist = 0;
            }
            
            x += _dist;
        }
    }
    
    private void ScrollSceneLeft(float timeDelta)
    {
        // Edge scrolling in all four directions works only through a camera controller. Without a
        // camera nothing moves.
        if ((UnityEngine.Object)camera == (UnityEngine.Object)null)
        {
            return;
        }
        
        PanZoomCameraController _cameraCtrl = camera.GetComponent<PanZoomCameraController>();
        Vector3 _pos = Vector3.zero;
        var _intoMousePos = (Vector2)App.mousePosition;
        
        // Depth into the band is (leftSide + 70) − mouse.x, because ZONE_SCROLLED_WIDTH is 70.
        // Example: at dt 0.02 and a depth of 20 the step is −0.02 × 10 × 20 = −4. Min with −0.1667
        // keeps a minimum leftward step even at the band's inner edge.
        _pos.x = Mathf.Min((-0.16666667f), (((-timeDelta) * SCROLL_SPEED) * ((UI.leftSide + ZONE_SCROLLED_WIDTH) - _intoMousePos.x)));
        // The result is treated as the offset the controller allows. An x of 0 means there is no
        // room left, so the end action runs instead of a move.
        _pos = _cameraCtrl.CorrectOffset(_cameraCtrl.transform.localPosition, (_cameraCtrl.transform.localPosition + _pos));
        
        if ((_pos.x == 0))
        {
            ScrollLeftEndAction();
        }
        else
        {
            _cameraCtrl.MoveBy(_pos);
        }

        // Moving left leaves the right end, so the right zone and indicator are restored if they
        // were hidden.
        CheckScrollRight();
    }
    
    private void ScrollSceneRight(float timeDelta)
    {
        if ((UnityEngine.Object)camera == (UnityEngine.Object)null)
        {
            return;
        }
        
        PanZoomCameraController _cameraCtrl = camera.GetComponent<PanZoomCameraController>();
        Vector3 _pos = Vector3.zero;
        var _intoMousePos = (Vector2)App.mousePosition;
        
        // Mirror of the left case. The depth 70 − (rightSide − mouse.x) grows as the mouse nears
        // the right side, and Max keeps at least a 0.1667 step.
        _pos.x = Mathf.Max((0.16666667f), ((timeDelta * SCROLL_SPEED) * (ZONE_SCROLLED_WIDTH - (UI.rightSide - _intoMousePos.x))));
        _pos = _cameraCtrl.CorrectOffset(_cameraCtrl.transform.localPosition, (_cameraCtrl.transform.localPosition + _pos));
        if ((_pos.x == 0))
        {
            ScrollRightEndAction();
        }
        else
        {
            _cameraCtrl.MoveBy(_pos);
        }
        
        // Moving right leaves the left end, so the left zone is restored if it was hidden.
        CheckScrollLeft();
    }
    
    private void ScrollSceneTop(float timeDelta)
    {
        if ((UnityEngine.Object)camera == (UnityEngine.Object)null)
        {
            return;
        }
        
        PanZoomCameraController _cameraCtrl = camera.GetComponent<PanZoomCameraController>();
        Vector3 _pos = Vector3.zero;
        var _intoMousePos = (Vector2)App.mousePosition;
        
        // Depth is measured from the bottom edge of the top zone's collider to the mouse. Example:
        // 30 units above min.y at dt 0.02 gives 0.02 × 10 × 30 = 6. The caller has already checked
        // that m_zoneScrolledTop is not null.
        _pos.y = Mathf.Max((0.16666667f), ((timeDelta * SCROLL_SPEED) * (_intoMousePos.y - m_zoneScrolledTop.collider.bounds.min.y)));
        _pos = _cameraCtrl.CorrectOffset(_cameraCtrl.transform.localPosition, (_cameraCtrl.transform.localPosition + _pos));
        if ((_pos.y == 0))
        {
            ScrollTopEndAction();
        }
        else
        {
            _cameraCtrl.MoveBy(_pos);
        }
        
        // Moving up leaves the bottom end, so the bottom zone is restored if it was hidden.
        CheckScrollBottom();
    }
    
    private void ScrollSceneBottom(float timeDelta)
    {
        if ((UnityEngine.Object)camera == (UnityEngine.Object)null)
        {
            return;
        }
        PanZoomCameraController _cameraCtrl = camera.GetComponent<PanZoomCameraController>();
        Vector3 _pos = Vector3.zero;
        var _intoMousePos = (Vector2)App.mousePosition;
        
        // Mirror of the top case, measured from the mouse down to the top edge of the bottom
        // zone's collider, with a minimum step of −0.1667.
        _pos.y = Mathf.Min((-0.16666667f), (((-timeDelta) * SCROLL_SPEED) * (m_zoneScrolledBottom.collider.bounds.max.y - _intoMousePos.y)));
        _pos = _cameraCtrl.CorrectOffset(_cameraCtrl.transform.localPosition, (_cameraCtrl.transform.localPosition + _pos));
        if ((_pos.y == 0))
        {
            ScrollBottomEndAction();
        }
        else
        {
            _cameraCtrl.MoveBy(_pos);
        }
        
        // Moving down leaves the top end, so the top zone is restored if it was hidden.
        CheckScrollTop();
    }
    
    /// <summary>
    /// Undoes ScrollLeftEndAction once. It expects the left zone and left indicator to exist
    /// whenever the flag is set.
    /// </summary>
    private void CheckScrollLeft()
    {
        if (m_scrolledLeftEnd)
        {
            m_scrolledLeftEnd = false;
            m_zoneScrolledLeft.Show();
            ValidateScrollArrowVisible(m_arrowScrollLeft);
            m_layerIndicatorLeft.Show();
        }
    }
    
    /// <summary>
    /// Undoes ScrollRightEndAction once, with the same expectation for the right zone and right
    /// indicator.
    /// </summary>
    private void CheckScrollRight()
    {
        if (m_scrolledRightEnd)
        {
            m_scrolledRightEnd = false;
            m_zoneScrolledRight.Show();
            ValidateScrollArrowVisible(m_arrowScrollRight);
            m_layerIndicatorRight.Show();
        }
    }
    
    /// <summary>
    /// Undoes ScrollTopEndAction once. The top side has no layer indicator to restore.
    /// </summary>
    private void CheckScrollTop()
    {
        if (m_scrolledTopEnd)
        {
            m_scrolledTopEnd = false;
            m_zoneScrolledTop.Show();
            ValidateScrollArrowVisible(m_arrowScrollTop);
        }
    }

    /// <summary>
    /// Unlike the left, right and top checks, this one tolerates a missing bottom zone and still
    /// updates the arrow and the flag.
    /// </summary>
    private void CheckScrollBottom()
    {
        if (m_scrolledBottomEnd)
        {
            m_scrolledBottomEnd = false;
            if (m_zoneScrolledBottom != null)
            {
                m_zoneScrolledBottom.Show();
            }
            ValidateScrollArrowVisible(m_arrowScrollBottom);
        }
    }

    /// <summary>
    /// Virtual so subclasses can react when the left limit is reached. The base version hides the
    /// zone and indicator, syncs the arrow, and raises the flag that CheckScrollLeft later clears.
    /// </summary>
    protected virtual void ScrollLeftEndAction()
    {
        m_zoneScrolledLeft.Hide();
        ValidateScrollArrowVisible(m_arrowScrollLeft);
        m_layerIndicatorLeft.Hide();
        m_scrolledLeftEnd = true;
    }
    
    /// <summary>
    /// Right-hand counterpart of ScrollLeftEndAction. It expects the right zone and right indicator
    /// to exist.
    /// </summary>
    protected virtual void ScrollRightEndAction()
    {
        m_zoneScrolledRight.Hide();
        ValidateScrollArrowVisible(m_arrowScrollRight);
        m_layerIndicatorRight.Hide();
        m_scrolledRightEnd = true;
    }
    
    /// <summary>
    /// Null-tolerant for the top zone. The arrow and the end flag are updated even when there is no
    /// zone.
    /// </summary>
    protected virtual void ScrollTopEndAction()
    {
        Debug.Log(1);
        if (m_zoneScrolledTop != null)
        {
            m_zoneScrolledTop.Hide();
        }
        Debug.Log(2);
        ValidateScrollArrowVisible(m_arrowScrollTop);
        Debug.Log(3);
        m_scrolledTopEnd = true;
    }
    
    /// <summary>
    /// Null-tolerant in the same way as the top version, for the bottom zone.
    /// </summary>
    protected virtual void ScrollBottomEndAction()
    {
        if (m_zoneScrolledBottom != null)
        {
            m_zoneScrolledBottom.Hide();
        }
        ValidateScrollArrowVisible(m_arrowScrollBottom);
        m_scrolledBottomEnd = true;
    }
    
    /// <summary>
    /// The else-if chain handles at most one direction per call, checked in the order left, right,
    /// top, bottom. Nothing happens unless scrolling is active.
    /// </summary>
    private void ScrollSceneIfNeeded(float timeDelta)
    {
        if (m_scrolled)
        {
            if (((m_zoneScrolledLeft != null) && m_zoneScrolledLeft.mouseOver))
            {
                ScrollSceneLeft(timeDelta);
            }
            else if (((m_zoneScrolledRight != null) && m_zoneScrolledRight.mouseOver))
            {
                ScrollSceneRight(timeDelta);
            }
            else if (((m_zoneScrolledTop != null) && m_zoneScrolledTop.mouseOver))
            {
                ScrollSceneTop(timeDelta);
            }
            else if (((m_zoneScrolledBottom != null) && m_zoneScrolledBottom.mouseOver))
            {
                ScrollSceneBottom(timeDelta);
            }
            else
            {
            }
        }
    }
    
    /// <summary>
    /// Recomputes the visible state of the end zones from the camera position. Example: with
    /// startPos.x 0 and rightBound 100, x 99 restores the right zone while x 100 runs
    /// ScrollRightEndAction. Each axis is checked only when both of its zones exist.
    /// </summary>
    public void ValidateZoneScrolledVisible()
    {
        if ((UnityEngine.Object)camera != (UnityEngine.Object)null)
        {
            PanZoomCameraController _cameraController = camera.GetComponent<PanZoomCameraController>();
            if (((m_zoneScrolledLeft != null) && (m_zoneScrolledRight != null)))
            {
                // The right limit is startPos.x + rightBound and the left limit below is
                // startPos.x − leftBound. The y axis uses upperBound and lowerBound the same way.
                if ((_cameraController.transform.localPosition.x < (_cameraController.startPos.x + _cameraController.rightBound)))
                {
                    CheckScrollRight();
                }
                else
                {
                    ScrollRightEndAction();
                }
                
                if ((_cameraController.transform.localPosition.x > (_cameraController.startPos.x - _cameraController.leftBound)))
                {
                    CheckScrollLeft();
                }
                else
                {
                    ScrollLeftEndAction();
                }
            }
            
            if (((m_zoneScrolledTop != null) && (m_zoneScrolledBottom != null)))
            {
                if ((_cameraController.transform.localPosition.y < (_cameraController.startPos.y + _cameraController.upperBound)))
                {
                    CheckScrollTop();
                }
                else
                {
                    ScrollTopEndAction();
                }
                
                if ((_cameraController.transform.localPosition.y > (_cameraController.startPos.y - _cameraController.lowerBound)))
                {
                    CheckScrollBottom();
                }
                else
                {
                    ScrollBottomEndAction();
                }
            }
        }
    }

    /// <summary>
    /// Ignores the incoming value and replaces it with ARROW_SIZE.y. This is why
    /// ZONE_SCROLLED_WIDTH yields 70 even though it starts from c_zoneScrolledWidth.
    /// </summary>
    private void GET_REAL_ZONE_SCROLLED_WIDTH(ref float value)
    {
        value = ARROW_SIZE.y;
    }
    
    /// <summary>
    /// Builds an arrow only when the zone exists and no arrow is passed in. It returns null both
    /// when the zone is missing and when an arrow already exists.
    /// </summary>
    private Sprite CreataScrollArrow(ActiveZone scrollZone, Sprite scrollArrow, float angle, Vector2 offset)
    {
        if (((scrollZone != null) && (scrollArrow == null)))
        {
            var _arrowBox = scrollZone.gameObject.GetComponent<BoxCollider>();
            if (_arrowBox != null)
            {
                // Angles that are multiples of 180 keep the 150×70 size. Any other angle swaps it,
                // so 90 gives a 70×150 collider to match the rotated arrow.
                _arrowBox.size = (((angle % 180) == 0) ? ARROW_SIZE : new Vector2(ARROW_SIZE.y,ARROW_SIZE.x));
            }

            scrollArrow = Sprite.Create("arrow_scroll_left", Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTexture("gui/common/arrow_scroll"), ARROW_SIZE);
            scrollArrow.gameObject.layer = LayerMask.NameToLayer("GUI");
            // Two frames laid out in two rows and one column. Frame 0 is the idle look, and the
            // hover handlers below switch to frame 1.
            scrollArrow.framesCount = 2;
            scrollArrow.rowsCount = 2;
            scrollArrow.colsCount = 1;
            scrollArrow.HotSpotToCenter();
            scrollArrow.frame = 0;
            scrollArrow.transform.parent = scrollZone.transform;
            // Placed at offset inside the zone, with local z of 1 relative to the zone.
            scrollArrow.transform.localPosition = new Vector3(offset.x, offset.y, 1);
            scrollArrow.transform.eulerAngles = new Vector3(0, 0, angle);
            // Starts with the zone's visibility. ValidateScrollArrowVisible keeps the two in step
            // afterwards.
            scrollArrow.visible = scrollZone.visible;
            scrollZone.cursor = Cursor.Type.Default;
            // Both handlers capture the new sprite through the scrollArrow parameter, so hovering
            // the zone flips that arrow's frame.
            scrollZone.onMouseEnter += (a =>
            {
                scrollArrow.frame = 1;
            });
            scrollZone.onMouseLeave += (a =>
            {
                scrollArrow.frame = 0;
            });
            return scrollArrow;
        }
        
        return null;
    }
    
    private void CreateScrollArrows()
    {
    }
    
    private void ValidateScrollArrowVisible(Sprite scrollArrow)
    {
        // Copies the parent element's visibility onto the arrow. It does nothing when the arrow or
        // its parent is null.
        if (((scrollArrow != null) 
            && (scrollArrow.parentElement != null)))
        {
            scrollArrow.visible = scrollArrow.parentElement.visible;
        }
    }
    
    public Vector3 topZoneStartPos
    {
        get
        {
            return m_topZoneStartPos;
        } 
    }
    
    public Vector3 bottomZoneStartPos
    {
        get
        {
            return m_bottomZoneStartPos;
        }
    }
    
    /// <summary>
    /// Static helper that acts on whichever Scene is on top of App.screenStack. It moves that
    /// scene's top or bottom zone to its start position plus offset.
    /// </summary>
    public static void MoveArrowScroll(ZoneScrollType zoneType, float time, Vector3 offset)
    {
        var zoneData = GetZoneScroll(zoneType);
        
        if (zoneData != null)
        {
            if ((zoneData.Value.Key != null))
            {
                // Removes pending LocalMoveTo actions first, so a new call replaces an unfinished
                // move instead of competing with it.
                zoneData.Value.Key.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
                // A positive time animates the move. Zero or negative time places the zone
                // immediately.
                if ((time > 0))
                {
                    zoneData.Value.Key.RunAction(Actions.LocalMoveTo.Create(time, (zoneData.Value.Value + offset)));
                }
                else
                {
                    zoneData.Value.Key.transform.localPosition = (zoneData.Value.Value + offset);
                }
            }
        }
    }
    
    private static KeyValuePair<ActiveZone, Vector3>? GetZoneScroll(ZoneScrollType zoneType)
    {
        // Returns null when the top screen is missing or is not a Scene. The Key can still be null
        // when that scene has no zone of the requested kind, and MoveArrowScroll checks for that.
        var currentScreen = App.screenStack.Top();
        if (((currentScreen != null) 
            && (currentScreen is Scene)))
        {
            Scene sceneScreen = (currentScreen as Scene);
            switch (zoneType)
            {
                case ZoneScrollType.Bottom:
                    return new KeyValuePair<ActiveZone, Vector3>(sceneScreen.zoneScrollBottom, sceneScreen.bottomZoneStartPos);
                case ZoneScrollType.Top:
                    return new KeyValuePair<ActiveZone, Vector3>(sceneScreen.zoneScrollTop, sceneScreen.topZoneStartPos);
            }
        }
        
        return null;
    }
    
    public enum ZoneScrollType
    {
        Bottom = 0,
        Top = 1,
    }
    
    private void ValidateZoneScrolledTopPos()
    {
        if ((m_zoneScrolledTop != null))
        {
            // While the "inventory_locked" state exists, the top zone sits INV_OFFSET away from
            // its base position. Otherwise it sits at the base.
            m_zoneScrolledTop.transform.localPosition = (GameState.Has("inventory_locked")
                                                         ? (topZoneStartPos - InventoryPanel.INV_OFFSET)
                                                         : topZoneStartPos);
        }
    }
    
    private void DoShowTip(string tipID)
    {
        // Plays the tip sound, then shows the text looked up under tipID in the "tips"
        // localization table.
        AudioSystem.PlaySound("common/show_tip", false);
        IngamePanel.ShowTip(Localization.GetString(tipID, "tips"));
    }
    
    private void DoAddAttractionStar(GameElement obj)
    {
        // The "sparkle" key in userInfo makes this run once per element. A null element or one
        // that already has a sparkle is left alone.
        if (((obj == null) || obj.userInfo.ContainsKey("sparkle")))
        {
            return;
        }
        
        // When the player has sparkles turned off, nothing is created and no key is stored.
        if (Profiles.current.options.showSparkles)
        {
            GameObject gameObject1 = new GameObject(("sparcle_" + obj.name));
            
            Sprite _sp = gameObject1.AddComponent<Sprite>();
            _sp.Init(Shader.Find("evnodor/Sprites/Normal"), (Texture)Resources.Load("particles/textures/particles4"));
            // Moves the hot spot to the sprite centre and shifts the transform by the world
            // distance between the new and old hot spots, so the sprite does not jump.
            Vector2 _v = new Vector2((_sp.width / 2), (_sp.height / 2));
            Vector2 _v2 = _sp.hotSpot;
            _sp.hotSpot = _v;
            _sp.transform.position += (_sp.transform.TransformPoint(_sp.hotSpot) - _sp.transform.TransformPoint(_v2));
            _sp.Resize();
            
            // The sprite goes on the "PERSPECTIVE" layer. The Sparkle component is then added to
            // the same object.
            _sp.gameObject.layer = LayerMask.NameToLayer("PERSPECTIVE");
            
            Sparkle _sprk = gameObject1.AddComponent<Sparkle>();
            // Parented to the element and then placed at the element's world position, so the
            // sparkle starts exactly on it.
            gameObject1.transform.parent = obj.transform;
            gameObject1.transform.position = obj.transform.position;
            // The stored GameObject is what ToggleSparkleVisible, HideSparkle, ShowSparkle and
            // SetSparkleDelay look up later.
            obj.userInfo.Add("sparkle", gameObject1);
            // From now on the sparkle's active state follows the element's visibility through
            // ToggleSparkleVisible.
            obj.onToggleVisible += new Action<GameElement>(ToggleSparkleVisible);
            
            // A sparkle created for a hidden element starts inactive until the element is shown.
            if (!obj.visible)
            {
                gameObject1.SetActive(false);
            }
            
            CorrectSparkle(_sprk);
        }
    }
    
    /// <summary>
    /// Virtual placement hook. The default keeps local x and y and pulls the sparkle to local z −1.
    /// </summary>
    public virtual void CorrectSparkle(Sparkle sp)
    {
        Vector3 _pos = sp.transform.localPosition;
        _pos.z = (-1f);
        sp.transform.localPosition = _pos;
    }
    
    protected void ToggleSparkleVisible(GameElement element)
    {
        // Sets the sparkle's active state to match the element's visible flag. It does nothing
        // when the element has no sparkle.
        if (((element != null) 
            && element.userInfo.ContainsKey("sparkle")))
        {
            GameObject _sparkleObject = (element.userInfo["sparkle"] as GameObject);
            _sparkleObject.SetActive(element.visible);
        }
    }
    
    protected void HideSparkle(GameElement element)
    {
        // Turns the sparkle off without touching the element. DragItem uses this while an item is
        // being dragged.
        if (((element != null) 
            && element.userInfo.ContainsKey("sparkle")))
        {
            GameObject _sparkleObject = (element.userInfo["sparkle"] as GameObject);
            _sparkleObject.SetActive(false);
        }
    }
    
    protected void ShowSparkle(GameElement element)
    {
        if (((element != null) 
            && element.userInfo.ContainsKey("sparkle")))
        {
            GameObject _sparkleObject = (element.userInfo["sparkle"] as GameObject);
            _sparkleObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Sets the pause value on the sparkle's Sparkle component. It does nothing for elements
    /// without a sparkle.
    /// </summary>
    protected void SetSparkleDelay(GameElement element, float delay)
    {
        if (((element != null) 
            && element.userInfo.ContainsKey("sparkle")))
        {
            GameObject _sparkleObject = (element.userInfo["sparkle"] as GameObject);
            _sparkleObject.GetComponent<Sparkle>().pause = delay;
        }
    }
    
    /// <summary>
    /// A static field, so a single rotation over the three wrong-tool tips is shared by every
    /// scene.
    /// </summary>
    public static ShowTipInfo m_wrongTipInfo = new ShowTipInfo(new string[] {"wrong_tool_1", "wrong_tool_2", "wrong_tool_3"});
    
    /// <summary>
    /// Shows the next wrong-tool tip and plays the matching sound. It runs through OnWrongTool
    /// after m_dontDropTool has been reset.
    /// </summary>
    private void OnWrongToolEx(ApplyToolTask task)
    {
        ShowTip(m_wrongTipInfo.GetNext());
        AudioSystem.PlaySound("common/wrong_tool_apply", false);
    }
    
    private void OnUpdate(float timeDelta)
    {
        // In a zoom scene, Escape closes the zoom and nothing else. In other scenes, Escape opens
        // the in-game menu instead.
        if ((Input.GetKeyDown(KeyCode.Escape) 
            && (this is ZoomScene)))
        {
            ((this as ZoomScene)).Close((MouseResponder)null);
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.Log("dreamscope activated "+Dreamscope.activated);
                // The menu opens only while the dreamscope is neither showing nor activated, and
                // only when this scene is the top of its own screen stack.
                if(!Dreamscope.showing && !Dreamscope.activated)
                {
                    ScreenStack _screenStack = m_screenStack;
                    if (((_screenStack != null) && (_screenStack.Top()==this)))
                    {
                        IngameMenuScreen.DoShow();
                        if (InventoryPanel.instance != null)
                        {
                            // Any tool in hand is dropped when the menu opens.
                            InventoryPanel.instance.DropActiveTool(true, true);
                        }
                    }
                }
            }
        }
        
        // Runs every frame whatever happened with Escape.
        ScrollByActiveTool(timeDelta);
        // Pressing LeftControl builds the zone overlay and releasing it removes the overlay.
        // HighlightZones does nothing when cheats are disabled.
        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            HighlightZones(true);
        }
        
        if (Input.GetKeyUp(KeyCode.LeftControl))
        {
            HighlightZones(false);
        }
    }

    protected void DragItem(GameElement item, Func<Vector2, bool> onDragFinish, Action<Vector2> onDragAbort = null)
    {
        // The sparkle is hidden for the whole drag. It is restored only when onDragFinish returns
        // false, which means the drop was rejected. The abort callback is passed through
        // untouched, so an aborted drag does not restore it here.
        HideSparkle(item);
        App.DragItem(item, (mp) =>
        {
            
            bool result = onDragFinish(mp);
            
            if (!result)
            {
                ShowSparkle(item);
            }
            
            return result;
        }
        , onDragAbort
        );
    }
    
    protected CharacterDialog CreateDialog(params object[] dialogData)
    {
        // Builds the dialog, then gives each frame the voice item found under "dialogs/" plus that
        // frame's tag.
        var _dialog = CharacterDialog.Create(this, dialogData);
        var _frames = _dialog.frames;
        foreach (DialogFrame _frame in _frames)
        {
            _frame.voice = audioHost.GetVoiceItem("dialogs/" + _frame.tag);
        }
        
        return _dialog;
    }
    
    /// <summary>
    /// The caller's onFinish is subscribed before Play, so it cannot miss the end of the dialog.
    /// </summary>
    protected CharacterDialog ShowDialog(System.Action onFinish, params object[] dialogData)
    {
        CharacterDialog _dialog = CreateDialog(dialogData);
        _dialog.onFinish += onFinish;
        _dialog.Play();
        return _dialog;
    }
    
    /// <summary>
    /// Shows a post card in modal style and arranges for everything it changes to be restored when
    /// ClosePostCard runs onFinish. In ordinary scenes it resets the scene's scale and position. In
    /// zoom scenes it lets the card pan and zoom through its own container.
    /// </summary>
    protected virtual void ShowPostCard(GameElement postcard, Action onFinish = null)
    {
        DebugUtils.Log("setting vectors");
        Vector2 savedScale = scale;
        Vector2 savedPos = pos;
        // Packs the left, right, up and down frontiers into x, y, z and w so the restore closure
        // can put them back.
        Vector4 scrollBounds = Vector4.zero;
        
        DebugUtils.Log("setting isZoom");
        bool isZoomScreen = (this is ZoomScene);
        DebugUtils.Log("checking is scrolled");

        if (scrolled)
        {
            DebugUtils.Log("this is scrolled");
            if (m_arrowScrollLeft != null)
            {
                m_arrowScrollLeft.Hide();
            }
            
            if (m_arrowScrollRight != null)
            {
                m_arrowScrollRight.Hide();
            }
            
            DebugUtils.Log("hiding left zone");
            if (m_zoneScrolledLeft != null)
            {
                m_zoneScrolledLeft.Hide();
            }
            
            DebugUtils.Log("hiding right zone");
            if (m_zoneScrolledRight != null)
            {
                m_zoneScrolledRight.Hide();
            }
        }
        
        DebugUtils.Log("setting scrollview and scrollbounds");
        var scrollView = GetComponent<ScrolledView>();
        if (scrollView != null)
        {
            // The frontiers are saved and then set to zero, which stops the ScrolledView from
            // scrolling while the card is up. A zoom scene's view is also put to sleep.
            scrollBounds.x = scrollView.leftFrontier;
            scrollBounds.y = scrollView.rightFrontier;
            scrollBounds.z = scrollView.upFrontier;
            scrollBounds.w = scrollView.downFrontier;
            scrollView.leftFrontier = 0;
            scrollView.rightFrontier = 0;
            scrollView.upFrontier = 0;
            scrollView.downFrontier = 0;
            if (isZoomScreen)
            {
                scrollView.Sleep();
            }
        }
        
        // An ordinary scene is reset to scale one at the origin so the card shows unscaled. A zoom
        // scene stays as it is, and the card's own scale and position are saved instead.
        if (!isZoomScreen)
        {
            scale = Vector2.one;
            pos = Vector2.zero;
        }
        else
        {
            savedScale = postcard.scale;
            savedPos = postcard.globalPos;
        }
        
        DebugUtils.Log("creating container");
        GameElement container = new GameObject("postcarcontainer").AddComponent<GameElement>();
        container.ignoreParentOpacity = true;
        // Copies the scene's scale. In an ordinary scene that is Vector2.one after the reset
        // above.
        container.scale = scale;
        container.transform.parent = transform;
        // The card is reparented under the container. The restore closure moves it back before the
        // container is destroyed.
        postcard.transform.parent = container.transform;
        
        DebugUtils.Log("tuning localscrollview");
        if (isZoomScreen)
        {
            // In a zoom scene the container gets its own ScrolledView, with zero frontiers, and a
            // ZoomedScreen. The card can then be zoomed from its current scale up to 1.8 on
            // phones.
            var cSView = container.gameObject.AddComponent<ScrolledView>();
            cSView.leftFrontier = 0;
            cSView.rightFrontier = 0;
            cSView.upFrontier = 0;
            cSView.downFrontier = 0;
            var zoomComponent = container.gameObject.AddComponent<ZoomedScreen>();
            zoomComponent.minZoomScale = container.scale.x;
            if (App.isPhone)
            {
                zoomComponent.maxZoomScale = 1.8f;
            }
        }
        
        DebugUtils.Log("creating currentPostcard");
        m_currentPostCard = new PostCard();
        m_currentPostCard.card = postcard;
        // The caller's callback is assigned first and the restore closure is added after it.
        // Multicast delegates run in the order they were added, so the caller runs before the
        // scene is restored.
        m_currentPostCard.onFinish = onFinish;
        m_currentPostCard.onFinish += (() =>
        {
            
            if (scrolled)
            {
                if (m_arrowScrollLeft != null)
                {
                    m_arrowScrollLeft.Show();
                }
                
                if (m_arrowScrollRight != null)
                {
                    m_arrowScrollRight.Show();
                }
                
                if (m_zoneScrolledLeft != null)
                {
                    m_zoneScrolledLeft.Show();
                }
                
                if (m_zoneScrolledRight != null)
                {
                    m_zoneScrolledRight.Show();
                }
            }
            
            
            if (scrollView != null)
            {
                scrollView.leftFrontier = scrollBounds.x;
                scrollView.rightFrontier = scrollBounds.y;
                scrollView.upFrontier = scrollBounds.z;
                scrollView.downFrontier = scrollBounds.w;
                if (isZoomScreen)
                {
                    scrollView.WakeUp();
                }
            }
            
            // The card goes back to the scene before the container is destroyed, so destroying the
            // container does not take the card with it.
            postcard.transform.parent = container.transform.parent;
            Destroy(container.gameObject);
            // Restores whichever values were saved above: the scene's scale and position in an
            // ordinary scene, or the card's in a zoom scene.
            if (!isZoomScreen)
            {
                scale = savedScale;
                pos = savedPos;
            }
            else
            {
                postcard.scale = savedScale;
                postcard.globalPos = savedPos;
            }

        }
            );
        
        PlaySound("common/open_note", false);
        DebugUtils.Log("fading in postcard");
        postcard.FadeIn();
        // Child elements fade in along with the card and ignore the mouse, so clicks land on the
        // card itself.
        if (postcard.transform.GetChildCount() > 0)
        {
            List<GameElement> _objs = postcard.GetObjects<GameElement>();
            foreach (GameElement _obj in _objs)
            {
                _obj.ShowAndFadeIn();
                _obj.ignoreMouse = true;
            }
        }
        
        DebugUtils.Log("showing postcard");
        postcard.Show();
        
        // Both the card and the m_fade backdrop close the card on click. The press handlers are
        // cleared so only clicks act on it.
        postcard.onMouseClick = ClosePostCard;
        postcard.cursor = Cursor.Type.Zoom;
        
        postcard.onMouseDown = null;
        postcard.onMouseUp = null;
        
        Debug.Log("fading m_fade");
        // The backdrop fades in to the 0.5 opacity set in Awake. It stops ignoring the mouse so
        // clicks outside the card are caught.
        m_fade.FadeIn(0.5f);
        m_fade.Show();
        m_fade.ignoreMouse = false;
        m_fade.onMouseClick = ClosePostCard;
        
        
    }
    
    /// <summary>
    /// Counts each chapter once. Example: a counter at 19 becomes 20 on a new chapter and unlocks
    /// achievement part (2, 0), while a chapter already shown never increments it again.
    /// </summary>
    protected virtual void ShowPostCard(string chapter, Action onFinish = null)
    {
        if (!GameState.Has("postcard_" + chapter + "_shown"))
        {
            int _counter = 0;
            // The stored value is parsed through ToString so any stored type works. int.TryParse
            // leaves 0 on failure, so a bad value restarts the count at 1.
            int.TryParse(GameState.Get("postcards_shown_count", 0).ToString(), out _counter);
            _counter++;
            GameState.Set("postcards_shown_count", _counter);
            GameState.Set("postcard_" + chapter + "_shown");
            if (_counter == 20)
            {
                AchievementsScreen.FindNewAchievementPart(2, 0);
            }
        }
        
        // The card texture comes from "postcards/textures/" plus the chapter name. It is centred
        // and placed at z −1999.
        Sprite postcard = Sprite.Create("postcard", Shader.Find("evnodor/Sprites/Normal"), (Texture)SubstituteHDTextures.ResourcesLoad("postcards/textures/" + chapter));
        postcard.transform.parent = transform;
        postcard.HotSpotToCenter();
        postcard.transform.localPosition = new Vector3(UI.middle.x, UI.middle.y, -1999f);
        // An optional prefab under "postcards/" plus the chapter adds text overlays. Without one,
        // the bare texture is shown.
        var ps = Resources.Load("postcards/"+chapter);
        if (ps!=null)
        {
            GameObject po = (GameObject)Instantiate(ps);
            TextMesh[] tms = po.GetComponentsInChildren<TextMesh>();
            foreach (TextMesh tm in tms)
            {
                // Each TextMesh renders with its font's material, drawn in opaque black.
                tm.renderer.sharedMaterial = tm.font.material;
                tm.renderer.material.color = new Color32(0, 0, 0, 255);
            }
            
            LocalizedText[] lzts = po.GetComponentsInChildren<LocalizedText>();
            foreach (LocalizedText lzt in lzts)
            {
                // Localized texts are built and aligned before the prefab is attached to the card.
                lzt.Build();
                lzt.Autoalign();
            }

            GameElement[] ges = po.GetComponentsInChildren<GameElement>();
            foreach (GameElement ge in ges)
            {
                // Overlay elements ignore the mouse so the card underneath receives the close
                // click.
                ge.ignoreMouse=true;
            }
            
            // After reparenting, the local transform is reset so the overlay lines up exactly with
            // the card.
            po.transform.parent = postcard.transform;
            po.transform.localPosition = new Vector3(0,0,0);
            po.transform.localEulerAngles = Vector3.zero;
            po.transform.localScale = Vector3.one;
        }
        
        ShowPostCard(postcard, onFinish);
    }
    
    /// <summary>
    /// The first click sets ignoreMouse on the backdrop and the card, which blocks further clicks.
    /// The fades then run, onFinish runs the caller's callback and then the restore closure, and
    /// the record is cleared.
    /// </summary>
    public void ClosePostCard(MouseResponder mrsp)
    {
        DebugUtils.Log("start closepostcard");
        if (m_currentPostCard != null)
        {
            DebugUtils.Log("ignoremouse, fadeout");
            m_fade.ignoreMouse = true;
            m_currentPostCard.card.ignoreMouse = true;
            m_currentPostCard.card.FadeOutAndHide();
            if (m_currentPostCard.card.transform.GetChildCount() > 0)
            {
                DebugUtils.Log("hiding child elements");
                List<GameElement> _objs = m_currentPostCard.card.GetObjects<GameElement>();
                foreach (GameElement _obj in _objs)
                {
                    _obj.FadeOutAndHide();
                }
            }
            
            m_fade.FadeOutAndHide();
            if (m_currentPostCard.onFinish != null)
            {
                DebugUtils.Log("onfinish not tull");
                m_currentPostCard.onFinish();
            }
            
            m_currentPostCard = null;
        }
        DebugUtils.Log("end closepostcard");
    }
    
    /// <summary>
    /// Builds an AnimatedTriggerTask whose start and end coroutines move or animate the robot.
    /// Returns null for a null trigger.
    /// </summary>
    public AnimatedTriggerTask AddRobotTriggerTask(MouseResponder trigger, Action<Task> callback = null, CompositionSequence animationForward = null, CompositionSequence animationBack = null, Action onClick = null, Action onReturned = null, Vector2? scrollPosition = null)
    {
        RobotTaskData _taskData = new RobotTaskData {
            animationForward = animationForward,
            animationReturn = animationBack,
            onClick = onClick,
            onReturned = onReturned,
            trigger = (GameElement)trigger
        };
        
        if ((trigger != null))
        {
            // The task name combines this scene's name, the trigger's name and "_trg".
            AnimatedTriggerTask _task = new AnimatedTriggerTask((name + (trigger.name + "_trg")), trigger);
            _task.onComplete += ((Task a) =>
            {
                // On completion the "_trigger_active" state is removed. Passing true makes
                // RecalcTriggersFlag skip every task, so it writes this scene's "_is_has_triggers"
                // flag as false.
                GameState.Remove((trigger.name + "_trigger_active"));
                RecalcTriggersFlag(true);
            }
            );
            if ((callback != null))
            {
                _task.onComplete += callback;
            }
            
            m_globalTask.AddSubtask(_task);
            // Only an incomplete task gets a sparkle and an entry in m_activeTasks. That
            // dictionary holds one list per trigger name, so several tasks on one trigger share a
            // list.
            if ((_task.complete == false))
            {
                AddAttractionStar((trigger as GameElement));
                List<Task> _taskList = null;
                if (m_activeTasks.ContainsKey(trigger.name))
                {
                    _taskList = m_activeTasks[trigger.name];
                }
                else
                {
                    _taskList = new List<Task>();
                    m_activeTasks.Add(trigger.name, _taskList);
                }
                
                _taskList.Add(_task);
            }
            
            // The task may run only when the robot is in its start position and is active,
            // activating or interactive.
            _task.condition = () => {
                return RobotAssistant.inStartPosition 
                        && (RobotAssistant.state == RobotAssistant.State.Active
                            || RobotAssistant.state == RobotAssistant.State.Activation 
                            || RobotAssistant.interactive);
            };

            // Calling an iterator method only creates the enumerator. The coroutine bodies do not
            // run until the task starts them.
            if ((animationForward != null) && (animationBack != null)) 
            {
                _task.startCoroutine = PrefixCoroutine (_taskData);
                _task.endCoroutine = EndCoroutine (_taskData);
            } 
            else 
            {
                _task.startCoroutine = PrefixCoroutineTEMP (_taskData);
                _task.endCoroutine = EndCoroutineTEMP (_taskData);

            }
            return _task;
        }
        
        return null;
    }
    
    /// <summary>
    /// Always uses PrefixCoroutine and EndCoroutine, so both animations are expected to be
    /// non-null. The trigger's cursor becomes Zoom.
    /// </summary>
    public AnimatedApplyToolTask AddRobotApplyToolTask(string toolName, GameElement trigger, CompositionSequence animationForward, CompositionSequence animationBack, Action<Task> onComplete, Action onClick, Action onReturned, Vector2? scrollPosition = null, bool multiuse = false)
    {
        
        
        if ((trigger != null))
        {
            RobotTaskData _taskData = new RobotTaskData {
                animationForward = animationForward,
                animationReturn = animationBack,
                onClick = onClick,
                onReturned = onReturned,
                trigger = trigger
            };
            
            trigger.cursor = Cursor.Type.Zoom;
            AnimatedApplyToolTask _task = new AnimatedApplyToolTask(name, toolName, trigger, multiuse);
            
            if ((onComplete != null))
            {
                _task.onComplete += onComplete;
            }
            
            m_globalTask.AddSubtask(_task);
            // An incomplete task is listed in m_activeTasks and gets a sparkle. No
            // "_trigger_active" clean-up is attached here.
            if ((_task.complete == false))
            {
                List<Task> _taskList = null;
                if (m_activeTasks.ContainsKey(trigger.name))
                {
                    _taskList = m_activeTasks[trigger.name];
                }
                else
                {
                    _taskList = new List<Task>();
                    m_activeTasks.Add(trigger.name, _taskList);
                }
                
                _taskList.Add(_task);
                AddAttractionStar(trigger);
            }
            
            _task.condition = () => {
                return RobotAssistant.inStartPosition 
                        && (RobotAssistant.state == RobotAssistant.State.Active
                            || RobotAssistant.state == RobotAssistant.State.Activation 
                            || RobotAssistant.interactive);
            };

            _task.startCoroutine = PrefixCoroutine(_taskData);
            _task.endCoroutine = EndCoroutine(_taskData);
            return _task;
        }
        
        return null;
    }
    
    /// <summary>
    /// Follows the fallback rules of the private AddFindToolTask. It returns null when neither
    /// trigger nor refObject yields a GameElement, and uses the trigger's own object as the
    /// reference when refObject is null.
    /// </summary>
    protected AnimatedFindToolTask AddRobotFindToolTask(string toolName, GameObject refObject, GameElement trigger, CompositionSequence animationForward, CompositionSequence animationBack, Action<Task> onComplete, Action onClick, Action onReturned, Vector2? scrollPosition = null)
    {
        // _taskData captures the trigger before the fallback below and is updated after it.
        RobotTaskData _taskData = new RobotTaskData {
            animationForward = animationForward,
            animationReturn = animationBack,
            onClick = onClick,
            trigger = trigger,
            onReturned = onReturned
        };
        
        if ((trigger == null))
        {
            if ((refObject == null))
            {
                return null;
            }
            
            trigger = refObject.GetComponent<GameElement>();
            if ((trigger == null))
            {
                return null;
            }
        }
        
        if ((refObject == null))
        {
            refObject = trigger.gameObject;
        }
        
        _taskData.trigger = trigger;
        trigger.cursor = Cursor.Type.HandAnimated;
        AnimatedFindToolTask _task = new AnimatedFindToolTask(toolName, refObject, trigger);
        // OnAnimatedToolFound is subscribed first, the flag reset second and the caller's callback
        // last, and they run in that order.
        _task.onComplete += OnAnimatedToolFound;
        _task.onComplete += ((Task a) =>
        {
            GameState.Remove((trigger.name + "_trigger_active"));
            RecalcFindToolsFlag(true);
        }
            );
        if ((onComplete != null))
        {
            _task.onComplete += onComplete;
        }
        
        m_globalTask.AddSubtask(_task);
        // The sparkle is added even when the task is already complete, unlike the trigger and
        // apply-tool variants.
        AddAttractionStar(trigger);
        if ((_task.complete == false))
        {
            List<Task> _taskList = null;
            if (m_activeTasks.ContainsKey(trigger.name))
            {
                _taskList = m_activeTasks[trigger.name];
            }
            else
            {
                _taskList = new List<Task>();
                m_activeTasks.Add(trigger.name, _taskList);
            }
            
            _taskList.Add(_task);
        }
        
        _task.condition = () => {
            return RobotAssistant.inStartPosition 
                    && (RobotAssistant.state == RobotAssistant.State.Active
                        || RobotAssistant.state == RobotAssistant.State.Activation 
                        || RobotAssistant.interactive);
        };

        if ((animationForward != null) && (animationBack != null)) 
        {
            _task.startCoroutine = PrefixCoroutine (_taskData);
            _task.endCoroutine = EndCoroutine (_taskData);
        } 
        else 
        {
            _task.startCoroutine = PrefixCoroutineTEMP (_taskData);
            _task.endCoroutine = EndCoroutineTEMP (_taskData);
        }

        return _task;
    }

    /// <summary>
    /// Builds a zoom link whose click runs the robot animations instead of opening the zoom
    /// directly.
    /// </summary>
    protected void CreateRobotZoomLink(ActiveZone portal, string levelID, CompositionSequence animationForward, CompositionSequence animationBack)
    {
        CreateZoomLink(portal, levelID);
        portal.userInfo.Add(ROBOT_PORTAL_KEY, ROBOT_PORTAL_KEY);
        // Plain assignment replaces the OpenZoom handler that CreateZoomLink added. The zoom
        // therefore opens only through this robot path, and a click while the robot is in none of
        // the listed states does nothing.
        portal.onMouseClick = ((mrsp) => {
            if (RobotAssistant.state == RobotAssistant.State.Active || RobotAssistant.state == RobotAssistant.State.Activation || RobotAssistant.interactive)
            {
                // hide robot for forward animation
                if (RobotAssistant.interactive)
                {
                    RobotAssistant.layerOnScene.Hide();
                }

                // Hides the panel robot, and the scene layer too when it is interactive.
                // m_inputBlocker then blocks input for the whole sequence.
                IngamePanel.instance.HideRobotAssistant(false);

                m_inputBlocker.Show();
                
                // run animation for forward
                animationForward.ShowAndPlay();
                // The zoom is requested only after the forward animation finishes. The return
                // animation starts at the same moment, and its end unblocks input and deactivates
                // the robot.
                animationForward.onFinish = (finish) =>
                {
                    animationForward.Hide();
                    OpenZoom(levelID);
                    // play animate robot return
                    animationBack.ShowAndPlay();
                };
                animationBack.onFinish = (fsh) =>
                {
                    animationBack.Hide();
                    m_inputBlocker.Hide();
                    if (RobotAssistant.interactive)
                    {
                        RobotAssistant.layerOnScene.Show();
                    }
                    
                    RobotAssistant.Deactivate();
                };
            }
        });
    }
    
    /// <summary>
    /// When the task is already complete, the trigger is hidden and the reference destroyed.
    /// Otherwise the same clean-up happens, the tool is added or fetched, and the tool-found screen
    /// is shown for the tool.
    /// </summary>
    public virtual void OnAnimatedToolFound(Task task)
    {
        AnimatedFindToolTask _task = (task as AnimatedFindToolTask);
        if (_task.complete) {
            if (_task.trigger != null) {
                _task.trigger.Hide ();
            }
            if (_task.reference != null) {
                Destroy (_task.reference);
                _task.reference = null;
            }
        } else {
            if (_task.reference != null) {
                Destroy (_task.reference);
                _task.reference = null;
            }
            if (_task.trigger != null) {
                _task.trigger.Hide ();
            }
            Tool _newTool = null;
            if (!Tools.Have (_task.toolName)) {
                _newTool = Tools.Add (_task.toolName);
            } else {
                _newTool = Tools.Get (_task.toolName);
            }
            // For multi-piece tools the found count goes up by one and the task's tag is stored as
            // a game state.
            if (_newTool.pieces > 1) {
                _newTool.piecesFound = (_newTool.piecesFound + 1);
                GameState.Set (_task.tag, true);
            }
            // After the screen closes, OnToolFoundFinish runs first and then
            // onToolFoundScreenFinish, when one is set.
            ToolFoundScreen.Show (_newTool, (scr => {
                this.OnToolFoundFinish (_newTool);
                if (onToolFoundScreenFinish != null) {
                    onToolFoundScreenFinish ();
                }
            }));
        }
    }

    protected float TimeToScroll()
    {
        // Time needed to scroll to the left limit. Example: ScreenWidth 1920 and viewSize.x 1440
        // give 240, and scrollLeftDistance 200 with x −40 adds 240. The total of 480 × 0.5 / 480
        // is 0.5 s.
        return ((((App.ScreenWidth / 2) 
                - (UI.viewSize.x / 2)) 
                + (scrollLeftDistance - x)) 
                * 0.5f / 480);
    }
    
    IEnumerator PrefixCoroutine(RobotTaskData m_taskData)
    {
        // The click callback runs first, then scrolling is turned off and the trigger hidden
        // before the robot appears.
        if ((m_taskData.onClick != null))
        {
            m_taskData.onClick();
        }
        
        scrolled = false;
        m_taskData.trigger.Hide();
        
        float _tTs = TimeToScroll();
        // A non-interactive robot first scrolls the view to the left limit and waits for that
        // scroll to end. An interactive robot skips the scroll.
        if (!RobotAssistant.interactive)
        {
            ScrollTo(scrollLeftDistance, _tTs);
            yield return new WaitForSeconds(_tTs);
        }
        
        if (!RobotAssistant.interactive)
        {
            IngamePanel.instance.HideRobotAssistant(false);
        }
        else
        {
            RobotAssistant.Hide();
        }
        
        // The forward animation plays while the coroutine waits its duration minus 0.1 s.
        m_taskData.animationForward.ShowAndPlay();

        yield return new WaitForSeconds((m_taskData.animationForward.duration - SCROLL_INERTIA_FRICTION));

        if ((m_taskData.animationForward == null) 
            || (m_taskData.animationReturn == null))
        {
            yield break;
        }

        // Swaps to the return animation, rewound and shown but not played. EndCoroutine starts it
        // later.
        m_taskData.animationForward.StopAndHide();
        m_taskData.animationReturn.Rewind(false);
        m_taskData.animationReturn.Show();
        if (!RobotAssistant.interactive)
        {
            RobotAssistant.Deactivate();
        }
    }
    
    IEnumerator EndCoroutine(RobotTaskData m_taskData)
    {
        // Plays the return animation and waits its duration minus 0.1 s before onReturned runs.
        m_taskData.animationReturn.Play();

        yield return new WaitForSeconds((m_taskData.animationReturn.duration - SCROLL_INERTIA_FRICTION));
        
        if ((m_taskData.onReturned != null))
        {
            m_taskData.onReturned();
        }
        
        if ((m_taskData.animationReturn != null))
        {
            m_taskData.animationReturn.Hide();
        }
        
        // A non-interactive robot returns to the panel with its back light. An interactive one is
        // shown on the scene again.
        if (!RobotAssistant.interactive)
        {
            IngamePanel.instance.ShowRobotAssistant();
            RobotAssistant.ShowBackLightIfNeeded(this);
        }
        else
        {
            RobotAssistant.Show();
        }
    }
    
    /// <summary>
    /// Fallback used when the robot animations are missing: the robot sprite simply moves to the
    /// trigger over 2 s.
    /// </summary>
    IEnumerator PrefixCoroutineTEMP(RobotTaskData m_taskData)
    {
        
        if ((m_taskData.onClick != null))
        {
            m_taskData.onClick();
        }
        
        if (!RobotAssistant.interactive)
        {
            IngamePanel.instance.HideRobotAssistant(false);
            IngamePanel.instance.m_animationRobotActive.Show();
            // Records the panel robot's starting position so EndCoroutineTEMP can move it back. In
            // the interactive branch this coroutine does not set positionOnScene, so it must
            // already hold a value before EndCoroutineTEMP reads .Value.
            RobotAssistant.positionOnScene = (Vector3)(IngamePanel.instance.m_animationRobotActive.pos);
            // The panel robot moves at z −3001, and the scene layer robot below moves at z −300.
            IngamePanel.instance.m_animationRobotActive.RunAction(Actions.Sequence.Create(new Actions.SingleAction[] {
                Actions.MoveTo.Create(2f, new Vector3(m_taskData.trigger.pos.x, m_taskData.trigger.pos.y, -3001))
            }));
        }
        else
        {
            RobotAssistant.layerOnScene.RunAction (Actions.Sequence.Create(new Actions.SingleAction[] {
                Actions.MoveTo.Create(2f, new Vector3(m_taskData.trigger.pos.x, m_taskData.trigger.pos.y, -300))
            }));
        }
        
        // The 2 s wait matches the 2 s move before a non-interactive robot is deactivated.
        yield return new WaitForSeconds(2f);
        
        if (!RobotAssistant.interactive)
        {
            RobotAssistant.Deactivate();
        }
    }
    
    IEnumerator EndCoroutineTEMP(RobotTaskData m_taskData)
    {
        
        if (!RobotAssistant.interactive)
        {
            // Moves the robot back to positionOnScene over 2 s, at the same z as the outbound move
            // for its kind of robot.
            IngamePanel.instance.m_animationRobotActive.RunAction(Actions.Sequence.Create(new Actions.SingleAction[] {
                Actions.MoveTo.Create(2f, new Vector3(RobotAssistant.positionOnScene.Value.x, RobotAssistant.positionOnScene.Value.y, -3001))
            }));
        }
        else
        {
            RobotAssistant.layerOnScene.RunAction (Actions.Sequence.Create(new Actions.SingleAction[] {
                Actions.MoveTo.Create(2f, new Vector3(RobotAssistant.positionOnScene.Value.x, RobotAssistant.positionOnScene.Value.y, -300))
            }));
        }
        
        // onReturned runs after the 2 s return, and then the robot is shown again the same way as
        // in EndCoroutine.
        yield return new WaitForSeconds(2f);
        
        if ((m_taskData.onReturned != null))
        {
            m_taskData.onReturned();
        }
        
        if (!RobotAssistant.interactive)
        {
            IngamePanel.instance.ShowRobotAssistant();
            RobotAssistant.ShowBackLightIfNeeded(this);
        }
        else
        {
            RobotAssistant.Show();
        }
    }
    
    /// <summary>
    /// Sends an item flying to the diary. Its running actions stop, it becomes fully opaque and its
    /// Timer is disabled, so nothing else fights the 1 s flight.
    /// </summary>
    public virtual void FlyToDiary(GameElement item, string storyPage)
    {
        item.actionManager.RemoveAllActions();
        item.opacity = 1;
        
        Timer _animTimer = item.gameObject.GetComponent<Timer>();
        if ((_animTimer != null))
        {
            _animTimer.enabled = false;
        }
        
        AudioSystem.PlaySound("common/paper_fly", false);
        item.z = -999;
        item.Detach();
        float fly = 1f;
        // A Bezier move toward a fixed target corrected by App.ScreenOffset, while the item
        // shrinks to 0.2 over the same second.
        item.RunAction(Actions.BezierTo.Create(fly, new Vector3(35 + App.ScreenOffset.x, 930 - App.ScreenOffset.y, item.transform.position.z), new Vector3(1920, 0, item.transform.position.z), new Vector3(0, 0, item.transform.position.z)));
        item.RunAction(Actions.ScaleTo.Create(fly, new Vector3(0.2f, 0.2f, 1)));
        // The item and every child Sprite move to layer 0 for the flight.
        item.gameObject.layer = 0;
        
        Sprite[] spr = item.gameObject.GetComponentsInChildren<Sprite>();
        foreach (var item1 in spr)
        {
            item1.gameObject.layer = 0;
        }
        
        // After 1 s the item's object is destroyed. When storyPage has a length above 0 the page
        // is added to the journal and "JournalAddPage" is posted. storyPage must not be null.
        item.AddTimer(fly, (t => {
            Destroy(t.gameObject);
            if (storyPage.Length > 0)
            {
                Profiles.current.map.AddPage(storyPage);
                NotificationCenter.Post("JournalAddPage", this);
            }
        }
                            ));
    }

    protected void MakeDaShake(bool showDust, bool randomRepeat)
    {
        // With randomRepeat, no shake happens now. A timer fires after 4 to 10 s, and
        // RestartDaShake uses the saved dust choice each time it fires.
        if (randomRepeat)
        {
            m_sholdMakeDustOnNextDaShake = showDust;
            AddTimer(Randomizer.Float(4f, 10f), RestartDaShake, true);
        }
        else
        {
            MakeDaShake(showDust);
        }
    }

    /// <summary>
    /// Gives the timer a new random 4 to 10 s delay before shaking, so successive shakes are spaced
    /// unevenly.
    /// </summary>
    void RestartDaShake(Timer tt)
    {
        if (tt != null)
        {
            tt.timeToFire = Randomizer.Float(4f, 10f);
        }
        MakeDaShake(m_sholdMakeDustOnNextDaShake);
    }
    
    protected void MakeDaShake(bool showDust)
    {
        // Picks variant 1, 2 or 3 at random.
        MakeDaShake(Randomizer.Select(new int[] {1, 2, 3}), showDust);
    }

    /// <summary>
    /// Any variant other than 2 or 3 uses variant 1. Each call adds a fresh Animator component to
    /// the scene object before playing it.
    /// </summary>
    protected void MakeDaShake(int variant, bool showDust)
    {
        Animator _anim = null;
        switch (variant)
        {
            case 3:
                _anim = MakeDaShakeDustAor3();
                break;
            case 2:
                _anim = MakeDaShakeDustAor2();
                break;
            default: // 1
                _anim = MakeDaShakeDustAor1();
                break;
        }
        _anim.Play();
        if (showDust)
        {
            // The dust sequence is built once, named "DaShakeDustAnim" and reused on later shakes.
            // Setting cyclic to false here overrides the true set in MakeDaShakeDust, so it plays
            // once per shake.
            CompositionSequence _seq = GetObject<CompositionSequence>("DaShakeDustAnim", false);
            if ((_seq == null))
            {
                _seq = MakeDaShakeDust();
                _seq.name = "DaShakeDustAnim";
                _seq.transform.parent = transform;
                _seq.z = -550;
                _seq.cyclic = false;
            }
            
            _seq.Play();
        }
    }
    
    // High DaHouse Shake Animation
    private Animator MakeDaShakeDustAor1()
    {
        // Variant 1 lasts 1.03 s. The position keys start and end at (512, 384), so the scene
        // returns to that point. Scale rises to 1.03 and falls back to 1, and rotation swings
        // slightly between 0.27 and 0.93 s.
        var anim = gameObject.AddComponent<Animator>();
        // Position
        anim.SetKey(Animator.Trace.Position, 0f, new Vector2(512.000000f, 384.000000f));
        anim.SetKey(Animator.Trace.Position, 0.03f, new Vector2(512.220520f, 383.794495f));
        anim.SetKey(Animator.Trace.Position, 0.07f, new Vector2(511.379425f, 383.584229f));
        anim.SetKey(Animator.Trace.Position, 0.13f, new Vector2(512.152588f, 384.257599f));
        anim.SetKey(Animator.Trace.Position, 0.17f, new Vector2(510.770142f, 382.899353f));
        anim.SetKey(Animator.Trace.Position, 0.23f, new Vector2(513.553040f, 383.584137f));
        anim.SetKey(Animator.Trace.Position, 0.27f, new Vector2(512.311584f, 381.652008f));
        anim.SetKey(Animator.Trace.Position, 0.30f, new Vector2(511.069977f, 383.120026f));
        anim.SetKey(Animator.Trace.Position, 0.33f, new Vector2(509.822662f, 382.255585f));
        anim.SetKey(Animator.Trace.Position, 0.40f, new Vector2(512.622925f, 383.943024f));
        anim.SetKey(Animator.Trace.Position, 0.43f, new Vector2(514.013000f, 382.788513f));
        anim.SetKey(Animator.Trace.Position, 0.47f, new Vector2(513.270142f, 381.652008f));
        anim.SetKey(Animator.Trace.Position, 0.53f, new Vector2(511.788849f, 384.675964f));
        anim.SetKey(Animator.Trace.Position, 0.63f, new Vector2(514.257385f, 382.257751f));
        anim.SetKey(Animator.Trace.Position, 0.67f, new Vector2(510.911652f, 382.92f));
        anim.SetKey(Animator.Trace.Position, 0.73f, new Vector2(513.158997f, 384.257538f));
        anim.SetKey(Animator.Trace.Position, 0.80f, new Vector2(511.788879f, 383.962372f));
        anim.SetKey(Animator.Trace.Position, 0.83f, new Vector2(511.930695f, 383.808563f));
        anim.SetKey(Animator.Trace.Position, 0.90f, new Vector2(512.220459f, 383.904388f));
        anim.SetKey(Animator.Trace.Position, 0.93f, new Vector2(512.11f, 383.941101f));
        anim.SetKey(Animator.Trace.Position, 0.97f, new Vector2(512.000000f, 383.817657f));
        anim.SetKey(Animator.Trace.Position, 1.00f, new Vector2(512.220459f, 383.696350f));
        anim.SetKey(Animator.Trace.Position, 1.03f, new Vector2(512.000000f, 384.000000f));
        // Scale
        anim.SetKey(Animator.Trace.Scale, 0, new Vector2(1.00f, 1.00f));
        anim.SetKey(Animator.Trace.Scale, 0.07f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 0.33f, new Vector2(1.03f, 1.03f));
        anim.SetKey(Animator.Trace.Scale, 0.43f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 0.73f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 1.03f, new Vector2(1.00f, 1.00f));
        // Rotation
        anim.SetKey(Animator.Trace.Rotation, 0.27f, 0.000000f);
        anim.SetKey(Animator.Trace.Rotation, 0.37f, 0.636000f);
        anim.SetKey(Animator.Trace.Rotation, 0.5f, 0.500000f);
        anim.SetKey(Animator.Trace.Rotation, 0.63f, -0.136000f);
        anim.SetKey(Animator.Trace.Rotation, 0.93f, 0.000000f);
        
        return anim;
    }
    
    private Animator MakeDaShakeDustAor2()
    {
        // Variant 2 lasts 1.47 s with larger position swings than variant 1. It also starts and
        // ends at (512, 384) and at scale 1.
        var anim = gameObject.AddComponent<Animator>();
        // Position
        anim.SetKey(Animator.Trace.Position, 0.00f, new Vector2(512.000000f, 384.000000f));
        anim.SetKey(Animator.Trace.Position, 0.03f, new Vector2(512.440002f, 383.616333f));
        anim.SetKey(Animator.Trace.Position, 0.07f, new Vector2(512.880005f, 383.920013f));
        anim.SetKey(Animator.Trace.Position, 0.10f, new Vector2(512.016663f, 384.216675f));
        anim.SetKey(Animator.Trace.Position, 0.13f, new Vector2(511.155548f, 383.961548f));
        anim.SetKey(Animator.Trace.Position, 0.17f, new Vector2(514.141663f, 383.694458f));
        anim.SetKey(Animator.Trace.Position, 0.23f, new Vector2(512.497192f, 383.172272f));
        anim.SetKey(Animator.Trace.Position, 0.30f, new Vector2(510.860016f, 384.559998f));
        anim.SetKey(Animator.Trace.Position, 0.33f, new Vector2(510.040009f, 383.799988f));
        anim.SetKey(Animator.Trace.Position, 0.37f, new Vector2(509.233337f, 384.556671f));
        anim.SetKey(Animator.Trace.Position, 0.43f, new Vector2(514.789917f, 383.440002f));
        anim.SetKey(Animator.Trace.Position, 0.50f, new Vector2(510.962494f, 382.329987f));
        anim.SetKey(Animator.Trace.Position, 0.53f, new Vector2(512.579956f, 381.768799f));
        anim.SetKey(Animator.Trace.Position, 0.60f, new Vector2(515.814392f, 384.338501f));
        anim.SetKey(Animator.Trace.Position, 0.63f, new Vector2(512.459900f, 385.630035f));
        anim.SetKey(Animator.Trace.Position, 0.67f, new Vector2(513.703003f, 384.579987f));
        anim.SetKey(Animator.Trace.Position, 0.70f, new Vector2(514.932495f, 384.859985f));
        anim.SetKey(Animator.Trace.Position, 0.77f, new Vector2(509.537598f, 381.707520f));
        anim.SetKey(Animator.Trace.Position, 0.80f, new Vector2(510.433289f, 380.130035f));
        anim.SetKey(Animator.Trace.Position, 0.87f, new Vector2(512.196655f, 385.457275f));
        anim.SetKey(Animator.Trace.Position, 0.90f, new Vector2(511.079834f, 388.120026f));
        anim.SetKey(Animator.Trace.Position, 0.97f, new Vector2(514.139893f, 384.92f));
        anim.SetKey(Animator.Trace.Position, 1.03f, new Vector2(509.211365f, 381.729889f));
        anim.SetKey(Animator.Trace.Position, 1.07f, new Vector2(510.445038f, 382.130005f));
        anim.SetKey(Animator.Trace.Position, 1.10f, new Vector2(511.686707f, 382.119995f));
        anim.SetKey(Animator.Trace.Position, 1.13f, new Vector2(510.796661f, 384.11f));
        anim.SetKey(Animator.Trace.Position, 1.17f, new Vector2(511.38031f, 386.100006f));
        anim.SetKey(Animator.Trace.Position, 1.23f, new Vector2(512.528992f, 382.650024f));
        anim.SetKey(Animator.Trace.Position, 1.30f, new Vector2(511.686676f, 385.630035f));
        anim.SetKey(Animator.Trace.Position, 1.37f, new Vector2(512.196655f, 383.62f));
        anim.SetKey(Animator.Trace.Position, 1.40f, new Vector2(511.940033f, 384.22f));
        anim.SetKey(Animator.Trace.Position, 1.43f, new Vector2(511.686707f, 383.620117f));
        anim.SetKey(Animator.Trace.Position, 1.47f, new Vector2(512.000000f, 384.000000f));
        // Scale
        anim.SetKey(Animator.Trace.Scale, 0, new Vector2(1f, 1f));
        anim.SetKey(Animator.Trace.Scale, 0.09f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 0.43f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 0.62f, new Vector2(1.02f, 1.02f));
        anim.SetKey(Animator.Trace.Scale, 0.80f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 1.47f, new Vector2(1f, 1f));
        // Rotation
        anim.SetKey(Animator.Trace.Rotation, 0.38f, 0f);
        anim.SetKey(Animator.Trace.Rotation, 0.57f, -0.136000f);
        anim.SetKey(Animator.Trace.Rotation, 0.71f, -0.018000f);
        anim.SetKey(Animator.Trace.Rotation, 0.95f, 0.071000f);
        anim.SetKey(Animator.Trace.Rotation, 1.32f, 0f);
        return anim;
    }
    
    private Animator MakeDaShakeDustAor3()
    {
        // Variant 3 stretches over 2 s. Reserve(33) matches the 33 position keys that follow, and
        // the keys again return to (512, 384) and scale 1.
        var anim = gameObject.AddComponent<Animator>();
        // Position
        anim.Reserve(Animator.Trace.Position, 33);
        anim.SetKey(Animator.Trace.Position, 0f, new Vector2(512.000000f, 384.000000f));
        anim.SetKey(Animator.Trace.Position, 0.05f, new Vector2(512.440002f, 383.616333f));
        anim.SetKey(Animator.Trace.Position, 0.09f, new Vector2(512.880005f, 383.920013f));
        anim.SetKey(Animator.Trace.Position, 0.14f, new Vector2(512.016663f, 384.216675f));
        anim.SetKey(Animator.Trace.Position, 0.18f, new Vector2(511.155548f, 383.961548f));
        anim.SetKey(Animator.Trace.Position, 0.23f, new Vector2(514.141663f, 383.694458f));
        anim.SetKey(Animator.Trace.Position, 0.32f, new Vector2(512.497192f, 383.172272f));
        anim.SetKey(Animator.Trace.Position, 0.41f, new Vector2(510.860016f, 384.559998f));
        anim.SetKey(Animator.Trace.Position, 0.45f, new Vector2(510.040009f, 383.799988f));
        anim.SetKey(Animator.Trace.Position, 0.50f, new Vector2(509.233337f, 384.556671f));
        anim.SetKey(Animator.Trace.Position, 0.59f, new Vector2(514.789917f, 383.440002f));
        anim.SetKey(Animator.Trace.Position, 0.68f, new Vector2(510.962494f, 382.329987f));
        anim.SetKey(Animator.Trace.Position, 0.73f, new Vector2(512.579956f, 381.768799f));
        anim.SetKey(Animator.Trace.Position, 0.82f, new Vector2(515.814392f, 384.338501f));
        anim.SetKey(Animator.Trace.Position, 0.86f, new Vector2(512.459900f, 385.630035f));
        anim.SetKey(Animator.Trace.Position, 0.91f, new Vector2(513.703003f, 384.579987f));
        anim.SetKey(Animator.Trace.Position, 0.95f, new Vector2(514.932495f, 384.859985f));
        anim.SetKey(Animator.Trace.Position, 1.05f, new Vector2(509.537598f, 381.707520f));
        anim.SetKey(Animator.Trace.Position, 1.10f, new Vector2(511.433350f, 383.130035f));
        anim.SetKey(Animator.Trace.Position, 1.18f, new Vector2(512.196655f, 385.457275f));
        anim.SetKey(Animator.Trace.Position, 1.23f, new Vector2(511.079834f, 384.119995f));
        anim.SetKey(Animator.Trace.Position, 1.33f, new Vector2(514.139893f, 383.92f));
        anim.SetKey(Animator.Trace.Position, 1.41f, new Vector2(509.211365f, 381.729889f));
        anim.SetKey(Animator.Trace.Position, 1.47f, new Vector2(510.445038f, 384.130005f));
        anim.SetKey(Animator.Trace.Position, 1.5f, new Vector2(511.686707f, 384.119995f));
        anim.SetKey(Animator.Trace.Position, 1.55f, new Vector2(510.796661f, 384.11f));
        anim.SetKey(Animator.Trace.Position, 1.59f, new Vector2(511.38031f, 386.100006f));
        anim.SetKey(Animator.Trace.Position, 1.68f, new Vector2(512.528992f, 382.650024f));
        anim.SetKey(Animator.Trace.Position, 1.77f, new Vector2(511.686676f, 385.630035f));
        anim.SetKey(Animator.Trace.Position, 1.86f, new Vector2(512.196655f, 383.62f));
        anim.SetKey(Animator.Trace.Position, 1.91f, new Vector2(511.940033f, 384.22f));
        anim.SetKey(Animator.Trace.Position, 1.95f, new Vector2(511.686707f, 383.620117f));
        anim.SetKey(Animator.Trace.Position, 2f, new Vector2(512.000000f, 384.000000f));
        // Scale
        anim.SetKey(Animator.Trace.Scale, 0, new Vector2(1f, 1f));
        anim.SetKey(Animator.Trace.Scale, 0.13f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 0.53f, new Vector2(1f, 1f));
        anim.SetKey(Animator.Trace.Scale, 0.84f, new Vector2(1.02f, 1.02f));
        anim.SetKey(Animator.Trace.Scale, 1.47f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 2f, new Vector2(1f, 1f));
        // Rotation
        anim.SetKey(Animator.Trace.Rotation, 0.52f, 0f);
        anim.SetKey(Animator.Trace.Rotation, 0.77f, -0.136000f);
        anim.SetKey(Animator.Trace.Rotation, 0.97f, 0.053000f);
        anim.SetKey(Animator.Trace.Rotation, 1.43f, -0.034000f);
        anim.SetKey(Animator.Trace.Rotation, 1.81f, 0f);
        return anim;
    }

    // High DaHouse Shake Animation
    
    private static CompositionSequence MakeDaShakeDust()
    {
        // Builds a 2 s composition of three debris elements on a 1024×768 plane. Each element
        // plays 60 frames at 30 FPS, exactly 2 s, with a lifetime from 0 to 2 s and opacity 0.46.
        CompositionSequence s = CompositionSequence.Create();
        s.manualUpdate = false;
        float duration = 2.0f;
        s.duration = duration;
        s.width = 1024.000000f;
        s.height = 768.000000f;
        s.hotSpot = s.pos/2;
        s.cyclic = true;
        
        CompositionElement ce = null;
        Animator a = null;
        float z = -1;

        var resolveParentEntry = new Dictionary<string,string>();
        
        ce = CompositionElement.Create("texture/common/derbis_anim");
        ce.name =  "derbis1_00_59_3";
        ce.transform.parent = s.transform;
        ce.z = z;
        // Each element takes the current z, and z then drops by 1 plus the count of nested
        // CompositionElements it reports, leaving room for its children.
        z -= ce.GetObjects<CompositionElement>(true).Count+1; 
        ce.framesCount = 60;
        ce.autoPlayType = ChangeType.StartToEnd;
        ce.FPS = 30;
        ce.width = 170.000000f;
        ce.height = 400.000000f;
        ce.hotSpot = new Vector2(85.000000f, 200.000000f);
        ce.Resize();
        ce.pos = new Vector2(827.000000f, 386.000000f);
        ce.scale = new Vector2(2.120005f, 1.940002f);
        ce.opacity = 0.46f;
        a = ce.gameObject.GetComponent<Animator>();
        a.SetLifeTime(0f, 2f);
        a.Play();
        
        ce = CompositionElement.Create("texture/common/derbis_anim");
        ce.name =  "derbis1_00_59_2";
        ce.transform.parent = s.transform;
        ce.z = z;
        z -= ce.GetObjects<CompositionElement>(true).Count+1; 
        ce.framesCount = 60;
        ce.autoPlayType = ChangeType.StartToEnd;
        ce.FPS = 30;
        ce.width = 170.000000f;
        ce.height = 400.000000f;
        ce.hotSpot = new Vector2(85.000000f, 200.000000f);
        ce.Resize();
        ce.pos = new Vector2(143.000000f, 398.000000f);
        // The negative x scale mirrors the second debris element horizontally.
        ce.scale = new Vector2(-1.070009f, 2.020004f);
        ce.opacity = 0.46f;
        a = ce.gameObject.GetComponent<Animator>();
        a.SetLifeTime(0f, 2f);
        a.Play();
        
        ce = CompositionElement.Create("texture/common/derbis_anim");
        ce.name =  "derbis1_00_59_1";
        ce.transform.parent = s.transform;
        ce.z = z;
        z -= ce.GetObjects<CompositionElement>(true).Count+1; 
        ce.framesCount = 60;
        ce.autoPlayType = ChangeType.StartToEnd;
        ce.FPS = 30;
        ce.width = 170.000000f;
        ce.height = 400.000000f;
        ce.hotSpot = new Vector2(85.000000f, 200.000000f);
        ce.Resize();
        ce.pos = new Vector2(985.000000f, 367.000000f);
        ce.scale = new Vector2(0.940002f, 2.020004f);
        ce.opacity = 0.46f;
        a = ce.gameObject.GetComponent<Animator>();
        a.SetLifeTime(0f, 2f);
        a.Play();

        // The dictionary of parent entries passed here is empty. The sequence starts playing as
        // soon as it is built.
        s.ResolveParentInfo(resolveParentEntry);
        s.Play();
        
        return s;
    }
    
    /// <summary>
    /// Sets the animator bool and clears it 0.1 s later, so the state machine sees a short pulse.
    /// onFinish runs after duration. With a null animator nothing happens, and onFinish is not
    /// called.
    /// </summary>
    public void PlayFrogAnimation(UnityEngine.Animator animatorFrog, string state, float duration, Action onFinish = null)
    {
        if (animatorFrog != null)
        {
            animatorFrog.SetBool(state, true);
            AddTimer (0.1f, (t =>
                                                {
                if (animatorFrog != null)
                {
                    animatorFrog.SetBool(state, false); 
                }
            }
                                                ));
            if (onFinish != null)
            {
                AddTimer (duration, (finish => {
                    onFinish();            
                }));                                     
            }
        }
    }
    
    /// <summary>
    /// Runs the main frog pulse and onFinish as above, plus the same 0.1 s pulse on the shadow
    /// animator when one is given.
    /// </summary>
    public void PlayFrogAnimation(UnityEngine.Animator animatorFrog, UnityEngine.Animator animatorFrogShadow, string state, float duration, Action onFinish = null)
    {  
        PlayFrogAnimation(animatorFrog, state, duration, onFinish);
        
        if (animatorFrogShadow != null)
        {
            animatorFrogShadow.SetBool(state, true);
            AddTimer (0.1f, (t =>
                                                        {
                    if (animatorFrogShadow != null)
                    {
                        animatorFrogShadow.SetBool(state, false);
                    }
                }
                                                        ));
        }
    }
    
    /// <summary>
    /// Virtual hook that subclasses override. The base version does nothing.
    /// </summary>
    public virtual void ValidateLayers(){}

    void HighlightZones(bool flag)
    {
        // Cheat-only debug overlay. With the flag on, every ActiveZone with a BoxCollider gets a
        // tinted plane, its name and four border lines at z −5000.
        if (!App.CHEATS_ENABLED) return;
        HighlightSizes(flag);
        var zones = GetComponentsInChildren<ActiveZone>();
        foreach(var zone in zones)
        {
            if (flag)
            {
                var boxCollider= (zone.collider as BoxCollider);
                // Zones without a BoxCollider get no overlay.
                if (boxCollider == null)
                {
                    continue;
                }

                var txtObj = new GameObject("zone_info");
                txtObj.transform.parent = zone.transform;
                
                var sizePlane = new GameObject();
                sizePlane.transform.parent = txtObj.transform;
                
                var highlight = sizePlane.AddComponent<ColorPlane>();
                // A hot spot at (0, size.y) anchors the plane by its top-left corner.
                highlight.hotSpot = new Vector2(0f, boxCollider.size.y);
                highlight.Init(boxCollider.size);
                highlight.opacity = 0.2f;
                highlight.transform.position = Vector3.zero;
                highlight.renderer.material.color = GetZoneColor(zone);
                highlight.ignoreMouse = true;

                var text = txtObj.AddComponent<TextMesh>();
                text.text = zone.name;
                text.anchor = TextAnchor.UpperLeft;
                text.alignment = TextAlignment.Left;
                text.characterSize = 15;
                
                var meshRenderer = txtObj.GetComponent<MeshRenderer>();
                meshRenderer.castShadows = true;
                meshRenderer.receiveShadows = true;
                meshRenderer.material = text.font.material;
                meshRenderer.material.color = new Color32(241, 255, 0, 255);
                // The label is wrapped at width 600 and placed at the top-left corner of the
                // collider bounds.
                text.AlignWords(600f, 50);

                
                text.transform.position = new Vector3(boxCollider.bounds.min.x, boxCollider.bounds.max.y, -5000);


                // The four lines run left, top, right and bottom along the collider bounds, in the
                // same colour as the plane.
                AddLine(new Vector3(boxCollider.bounds.min.x, boxCollider.bounds.max.y, -5000), new Vector3(boxCollider.bounds.min.x, boxCollider.bounds.min.y, -5000), GetZoneColor(zone)).transform.parent = txtObj.transform;
                AddLine(new Vector3(boxCollider.bounds.min.x, boxCollider.bounds.max.y, -5000), new Vector3(boxCollider.bounds.max.x, boxCollider.bounds.max.y, -5000), GetZoneColor(zone)).transform.parent = txtObj.transform;
                AddLine(new Vector3(boxCollider.bounds.max.x, boxCollider.bounds.max.y, -5000), new Vector3(boxCollider.bounds.max.x, boxCollider.bounds.min.y, -5000), GetZoneColor(zone)).transform.parent = txtObj.transform;
                AddLine(new Vector3(boxCollider.bounds.max.x, boxCollider.bounds.min.y, -5000), new Vector3(boxCollider.bounds.min.x, boxCollider.bounds.min.y, -5000), GetZoneColor(zone)).transform.parent = txtObj.transform;
            }
            else
            {
                // Removal relies on the "zone_info" child name given when the overlay was built.
                var info = zone.GetChild("zone_info", false);
                if (info != null)
                {
                    Destroy(info);
                }
            }
        }
    }
    
    void HighlightSizes(bool flag)
    {
        if (flag)
        {
            // Three red panels at fixed spots and a blue plane of ScreenWidth − 480 by
            // ScreenHeight. The blue plane is centred on the screen and shifted by the scene's x.
            float width = App.ScreenWidth - 480;
            float height = App.ScreenHeight;

            var sizeObject = new GameObject("main_size_object");
            sizeObject.transform.parent = transform;
            
            var leftPanel = new GameObject("left_panel");
            leftPanel.transform.parent = sizeObject.transform;
            var hl_LeftPanel = leftPanel.AddComponent<ColorPlane>();
            hl_LeftPanel.hotSpot = Vector2.zero;
            hl_LeftPanel.transform.position = new Vector3(240, 0, -6000);
            hl_LeftPanel.Init(new Vector2(328, 180));
            hl_LeftPanel.opacity = 0.3f;
            hl_LeftPanel.renderer.material.color = Color.red;
            hl_LeftPanel.ignoreMouse = true;
            
            var rightPanel = new GameObject("right_panel");
            rightPanel.transform.parent = sizeObject.transform;
            var hl_RightPanel = rightPanel.AddComponent<ColorPlane>();
            hl_RightPanel.hotSpot = new Vector2(220, 0);
            hl_RightPanel.transform.position = new Vector3(1680, 0, -6000);
            hl_RightPanel.Init(new Vector2(220, 300));
            hl_RightPanel.opacity = 0.3f;
            hl_RightPanel.renderer.material.color = Color.red;
            hl_RightPanel.ignoreMouse = true;

            var rightUpPanel = new GameObject("right_up_panel");
            rightUpPanel.transform.parent = sizeObject.transform;
            var hl_RightUpPanel = rightUpPanel.AddComponent<ColorPlane>();
            hl_RightUpPanel.hotSpot = new Vector2(250, 320);
            hl_RightUpPanel.transform.position = new Vector3(1680, 1080, -6000);
            hl_RightUpPanel.Init(new Vector2(250, 320));
            hl_RightUpPanel.opacity = 0.3f;
            hl_RightUpPanel.renderer.material.color = Color.red;
            hl_RightUpPanel.ignoreMouse = true;
            
            var sizePlane = new GameObject("size_plane");
            sizePlane.transform.parent = sizeObject.transform;
            var highlight = sizePlane.AddComponent<ColorPlane>();
            highlight.hotSpot = new Vector2(width/2, height/2);
            highlight.transform.position = new Vector3(App.ScreenWidth/2f + x, App.ScreenHeight/2f, -2000);
            highlight.Init(new Vector2(width, height));
            highlight.opacity = 0.3f;
            highlight.renderer.material.color = Color.blue;
            highlight.ignoreMouse = true;
        }
        else
        {
            // Everything hangs under "main_size_object", so a single Destroy removes the whole
            // overlay.
            var sizeObject = GetChild("main_size_object", false);
            if (sizeObject != null)
            {
                Destroy(sizeObject);
            }
        }
    }
    
    Color GetZoneColor(ActiveZone zone)
    {
        // A hidden zone shows grey even when it also ignores the mouse. A visible zone that
        // ignores the mouse shows white, and any other shows green.
        if (!zone.visible)
        {
            return Color.gray;
        }
        if (zone.ignoreMouse)
        {
            return Color.white;
        }
        return Color.green;
    }
    
    GameObject AddLine(Vector3 start, Vector3 end, Color color)
    {
        GameObject myLine = new GameObject("line");
        LineRenderer lineRenderer = myLine.AddComponent<LineRenderer>();
        lineRenderer.material = new Material (Shader.Find ("evnodor/Sprites/Normal"));
        #pragma warning disable 618
        lineRenderer.material.color = color;
        lineRenderer.SetWidth (3f, 3f);
        #pragma warning restore 618
        lineRenderer.SetVertexCount (2);
        lineRenderer.SetPosition (0, start);
        lineRenderer.SetPosition (1, end);
        return myLine;
    }

    protected void PlayRandomAnimation(CompositionSequence animRandom)
    {
        // Uses the default gap of 5 to 20 s between plays.
        PlayRandomAnimation(animRandom, new Vector2(5, 20));
    }

    protected void PlayRandomAnimation(CompositionSequence animRandom, Vector2 interval)
    {
        // The onFinish handler reschedules the sequence, so it loops with a random gap each time.
        // Calling this twice on the same sequence adds two handlers, and each finish then
        // schedules it twice.
        animRandom.onFinish += (seq =>
                                {
            seq.PlayAt(Randomizer.Float(interval.x, interval.y));
        }
                                );

        animRandom.PlayAt(Randomizer.Float(interval.x, interval.y));
    }

    protected void PlayRandomAnimationWithSound(CompositionSequence animRandom, Vector2 interval, string soundResourceName)
    {
        animRandom.onFinish += (seq =>
                                {
            // The delay is drawn once and shared, so the sound starts together with the animation.
            float delay = Randomizer.Float(interval.x, interval.y);
            seq.PlayAt(delay);
            
            if (soundResourceName != null)
            {
                PlaySoundAt(soundResourceName, delay);
            }
        }
                                );

        float initialDelay = Randomizer.Float(interval.x, interval.y);
        animRandom.PlayAt(initialDelay);
        if (soundResourceName != null)
        {
            PlaySoundAt(soundResourceName, initialDelay);
        }
    }

    protected void PlayRandomAnimations(List<CompositionSequence> animRandom)
    {
        PlayRandomAnimations(animRandom, new Vector2(5,20));
    }
    
    protected void PlayRandomAnimations(List<CompositionSequence> animRandom, Vector2 interval)
    {
        foreach(CompositionSequence seq in animRandom)
        {
            PlayRandomAnimation(seq, interval);
        }
    }
    
    protected void PlayRandomAnimation(Sprite animRandom)
    {
        PlayRandomAnimation(animRandom, new Vector2(5,20));
    }
    
    protected void PlayRandomAnimationWithSound(Sprite animRandom, string soundResourceName)
    {
        PlayRandomAnimationWithSound(animRandom, new Vector2(5,20), soundResourceName);
    }

    /// <summary>
    /// Shows the sprite if needed, plays it once and then restarts through the one-argument
    /// overload. The interval passed here applies only to the first gap, and later gaps fall back
    /// to 5 to 20 s.
    /// </summary>
    protected void PlayRandomAnimation(Sprite animRandom, Vector2 interval)
    {
        animRandom.AddTimer(Randomizer.Float(interval.x,interval.y), 
                            (t =>
                             {
            if (!animRandom.visible)
                animRandom.Show();

            animRandom.PlayAnimation(ChangeType.StartToEnd).onFinish += (() =>
                                                                         {
                PlayRandomAnimation(animRandom);
            }
                );
        }
                            )
                            );
    }
    
    protected void PlayRandomAnimationWithSound(Sprite animRandom, Vector2 interval, string soundResourceName)
    {
        // As with the plain sprite version, the restart goes through the default-interval
        // overload, so later gaps are 5 to 20 s. The sound plays at the start of each run when a
        // name is given.
        float delay = Randomizer.Float(interval.x, interval.y);
        animRandom.AddTimer(delay, 
                            (t =>
                             {
            if (!animRandom.visible)
                animRandom.Show();
            
            if (soundResourceName != null) {
                PlaySound(soundResourceName);
            };
            
            animRandom.PlayAnimation(ChangeType.StartToEnd).onFinish += (() =>
                                                                         {
                PlayRandomAnimationWithSound(animRandom, soundResourceName);
            }
                );
        }
                            )
                            );
    }
    
    protected void PlayRandomAnimations(List<Sprite> animRandom)
    {
        PlayRandomAnimations(animRandom, new Vector2(5,20));
    }
    
    protected void PlayRandomAnimations(List<Sprite> animRandom, Vector2 interval)
    {
        foreach(Sprite sprite in animRandom)
        {
            PlayRandomAnimation(sprite, interval);
        }
    }
    
    private void OnAwakeScrollable()
    {
        // Every step below needs a serialized camera. Without one the scene draws in the normal
        // way.
        if (m_camera != null)
        {
            var trans = GetComponentsInChildren<Transform>();
            foreach(var _child in trans)
            {
                // Every child except "_camera" goes to layer 15, and the culling mask below makes
                // the camera draw only that layer.
                if (_child.name != "_camera")
                {
                    _child.gameObject.layer = 15;
                }
            }
            if (m_recalculateRenderQueue)
            {
                foreach (Transform _child in GetComponentsInChildren<Transform>())
                {
                    if (_child.renderer != null && _child.renderer.sharedMaterial != null)
                    {
                        // Render queue = −(z × 10). Example: z −55.3 gives 553, so more negative z
                        // draws later. This writes the shared material, which changes every object
                        // using it.
                        _child.renderer.sharedMaterial.renderQueue = -(int)(_child.transform.position.z*10);
                    }
                }
            }

            m_camera.cullingMask = 1 << 15;
            if (m_camera.GetComponent<AlphaFill>() == null)
            {
                m_camera.gameObject.AddComponent<AlphaFill>();
            }

            // The root sprite at UI.middle and z −900 displays what the camera renders. Its
            // RayCaster uses the same camera to map mouse input.
            GameObject _rootSpriteObject = new GameObject("__root_sprite");
            _rootSpriteObject.transform.parent = transform;
            _rootSpriteObject.transform.localPosition = new Vector3(UI.middle.x, UI.middle.y, (-900));
            m_rootSprite = _rootSpriteObject.AddComponent<Sprite>(); 
            m_rootSprite.hotSpot = new Vector2((UI.viewSize.x / 2f), (UI.viewSize.y / 2f));
            RayCaster _ray = m_rootSprite.gameObject.AddComponent<RayCaster>();
            _ray.camera = m_camera;

            // The render texture matches UI.viewSize and has a 24-bit depth buffer.
            var rt = new RenderTexture(UI.viewSize.x, UI.viewSize.y, 24);
            m_camera.targetTexture = rt;
            m_rootSprite.Init(Shader.Find("evnodor/Sprites/Normal"), rt);

            // Direct3D devices get a half-texel texture offset so the image lines up with the
            // screen pixels.
            if (SystemInfo.graphicsDeviceVersion.ToLower().StartsWith("direct"))
            {
                m_rootSprite.material.SetTextureOffset("_MainTex", new Vector2(0.5f / UI.viewSize.x, 0.5f / UI.viewSize.y));
            }
        }
    }

    /// <summary>
    /// Gets or sets the camera.
    /// </summary>
    public Camera camera
    {
        get
        {
            return m_camera;
        }
        
        set
        {
            m_camera = value;
        }
    }
    
    private float ZONE_SCROLLED_WIDTH
    {
        get
        {
            // Starts from c_zoneScrolledWidth, but GET_REAL_ZONE_SCROLLED_WIDTH replaces it, so
            // the result is ARROW_SIZE.y (70).
            float value = c_zoneScrolledWidth;
            GET_REAL_ZONE_SCROLLED_WIDTH(ref value);
            return value;
        }
    }
    
    public float scrollLeftDistance
    {
        get
        {
            // The getter prefers the PanZoomCameraController bound and uses the field only when
            // there is no controller. The setter writes the field and then pushes the value to the
            // camera or the ScrolledView.
            if (((camera != null) && (camera.GetComponent<PanZoomCameraController>() != null)))
            {
                return camera.GetComponent<PanZoomCameraController>().scrollBoundsLeft;
            }
            return m_scrollLeftDistance;
        }
        
        set
        {
            // Acts only on a real change. The indicator is rechecked while scrolled.
            if ((m_scrollLeftDistance != value))
            {
                m_scrollLeftDistance = value;
                if (scrolled)
                {
                    ValidateLeftScrollIndicator();
                }
                
                if ((camera != null))
                {
                    camera.GetComponent<PanZoomCameraController>().scrollBoundsLeft = value;
                }
                else if ((GetComponent<ScrolledView>() != null))
                {
                    GetComponent<ScrolledView>().leftFrontier = value;
                }
            }
        }
    }
    
    public float scrollRightDistance
    {
        get
        {
            // Right-hand counterpart of scrollLeftDistance, using scrollBoundsRight and
            // rightFrontier.
            if (((camera != null) && (camera.GetComponent<PanZoomCameraController>() != null)))
            {
                return camera.GetComponent<PanZoomCameraController>().scrollBoundsRight;
            }
            return m_scrollRightDistance;
        }
        
        set
        {
            if ((m_scrollRightDistance != value))
            {
                m_scrollRightDistance = value;
                if (scrolled)
                {
                    ValidateRightScrollIndicator();
                }
                
                if ((camera != null))
                {
                    camera.GetComponent<PanZoomCameraController>().scrollBoundsRight = value;
                }
                else if ((GetComponent<ScrolledView>() != null))
                {
                    GetComponent<ScrolledView>().rightFrontier = value;
                }
            }
        }
    }
    
    public bool scrolled
    {
        get
        {
            return m_scrolled;
        }
        
        set
        {
            // Only a change calls SetScrollActive, and always with scrollOnlyScale false.
            if ((value != m_scrolled))
            {
                SetScrollActive(value, false);
            }
        }
    }
    
    /// <summary>
    /// With a camera, the CameraController is enabled or disabled. Without one, activating builds
    /// or reuses a ScrolledView that moves the scene and the hint circle, while deactivating
    /// destroys that view and the indicators.
    /// </summary>
    protected void SetScrollActive(bool active, bool scrollOnlyScale)
    {
        // Set early so the branch below sees the new value. The false branch tests the value
        // saved before this assignment.
        bool _wasScrolled = m_scrolled;
        // SetScrollActive writes the value a second time at the end.
        m_scrolled = active;
        if ((camera != null))
        {
            CameraController _cameraCtrl = camera.GetComponent<CameraController>();
            if ((_cameraCtrl != null))
            {
                _cameraCtrl.enabled = active;
            }
        }
        else if (active)
        {
            ScrolledView _scroller = gameObject.GetComponent<ScrolledView>();
            if ((_scroller == null))
            {
                _scroller = gameObject.AddComponent<ScrolledView>();
            }
            
            _scroller.AddObjectForScroll(this);
            _scroller.scrolledZone = this;
            if (!scrollOnlyScale)
            {
                // Full scrolling uses frontiers of 208 on both sides. Scale-only mode uses zero
                // frontiers and creates no indicators.
                _scroller.leftFrontier = 208f;
                _scroller.rightFrontier = 208f;
            }
            else
            {
                _scroller.leftFrontier = 0;
                _scroller.rightFrontier = 0;
            }
            
            // Each activation subscribes OnPositionDidChange, so indicators are rechecked whenever
            // the view moves.
            _scroller.onPositionDidChange += new Action<GameElement>(OnPositionDidChange);
            if (((IngamePanel.instance != null) 
                && (IngamePanel.instance.hintCircle != null)))
            {
                _scroller.AddObjectForScroll(IngamePanel.instance.hintCircle);
            }
            
            if (!scrollOnlyScale)
            {
                CreateScrollIndicators();
                ValidateScrollIndicators();
                // After 5 s the "_hide_scrolls" state is set and the indicators are hidden.
                // ShowLeftScrollIndicator and ShowRightScrollIndicator then refuse to show them
                // until OnStart clears the state.
                AddTimer(5.0f, t => {GameState.Set(name + "_hide_scrolls", true); HideScrollIndicators(); });
            }
        }
        else if (_wasScrolled)
        {
            ScrolledView _scroller = gameObject.GetComponent<ScrolledView>();
            if ((_scroller != null))
            {
                Destroy(_scroller);
                DestroyScrollIndicators();
            }
            
        }
        
        m_scrolled = active;
    }
    
    private ActiveZone CreateScrolledZone(string name, Vector2 zonePosition, Vector2 size)
    {
        // Builds an edge zone as a child with a box collider of the given size, at z −910.
        var _scrolledZoneObject = new GameObject(name);
        var _activeZone = _scrolledZoneObject.AddComponent<ActiveZone>();
        BoxCollider _boxCollider = _scrolledZoneObject.AddComponent<BoxCollider>();
        _boxCollider.size = (Vector3)size;
        _scrolledZoneObject.transform.parent = transform;
        _scrolledZoneObject.transform.localPosition = new Vector3(zonePosition.x, zonePosition.y, -910f);
        return _activeZone;
    }
    
    public void ScrollTo(float dest, float animationTime = -1)
    {
        // Keeps the current y and scrolls only horizontally.
        ScrollTo((new Vector2(dest, y)), animationTime);
    }
    
    public void ScrollTo(Vector2 newPos, float animationTime = -1)
    {
        if ((camera != null))
        {
            CameraController panZoomController = camera.GetComponent<CameraController>();
            // A negative time moves the camera at once. Otherwise the destination is corrected,
            // eased over animationTime, and the controller stays locked until the CallFunc at the
            // end unlocks it. Without a camera nothing happens.
            if ((animationTime < 0))
            {
                panZoomController.MoveTo(newPos);
            }
            else
            {
                
                Vector3 _finalPos = new Vector3(newPos.x, newPos.y, panZoomController.transform.localPosition.z);
                _finalPos = panZoomController.CorrectDestination(_finalPos);
                Actions.EaseOut _action1 = Actions.EaseOut.Create(Actions.LocalMoveTo.Create(animationTime, _finalPos), 2.0f);
                panZoomController.Lock();
                Actions.Action _action2 = Actions.Sequence.Create(_action1, Actions.CallFunc.Create(() => { panZoomController.Unlock(); }));
                RunAction(_action2, panZoomController.gameObject);
            }
        }
    }

    /// <summary>
    /// Same as ScrollTo except that the move runs at a constant speed with no ease-out.
    /// </summary>
    public void SimpleScrollTo(Vector2 newPos, float animationTime = -1)
    {
        if ((camera != null))
        {
            CameraController panZoomController = camera.GetComponent<CameraController>();
            if ((animationTime < 0))
            {
                panZoomController.MoveTo(newPos);
            }
            else
            {
                
                Vector3 _finalPos = new Vector3(newPos.x, newPos.y, panZoomController.transform.localPosition.z);
                _finalPos = panZoomController.CorrectDestination(_finalPos);
                Actions.LocalMoveTo _action1 = Actions.LocalMoveTo.Create(animationTime, _finalPos);
                panZoomController.Lock();
                Actions.Action _action2 = Actions.Sequence.Create(_action1, Actions.CallFunc.Create(() => { 
                    panZoomController.Unlock();
                }));
                RunAction(_action2, panZoomController.gameObject);
            }
        }
    }
    
    public float ScrollTo(Vector2 newPos, bool dynamically)
    {
        if ((dynamically && (camera!=null)))
        {
            CameraController panZoomController = camera.GetComponent<CameraController>();
            
            Vector3 _finalPos = new Vector3(newPos.x, newPos.y, panZoomController.transform.localPosition.z);
            _finalPos = panZoomController.CorrectDestination(_finalPos);
            // Duration is distance / 300, capped at 0.5 s. Example: 90 units takes 0.3 s and 600
            // units takes 0.5 s. It returns 0 when the move is immediate.
            float time = Mathf.Min((((_finalPos - panZoomController.transform.localPosition).magnitude) / 300f), 0.5f);
            
            ScrollTo(newPos, time);
            return time;
        }
        else
        {
            
            ScrollTo(newPos, -1f);
            return 0;
        }
    }
    
    public void ScrollTo(float dest, Action onFinish)
    {
        ScrollTo((new Vector2(dest, y)), onFinish);
    }
    
    public void ScrollTo(Vector2 destination, Action onFinish)
    {
        // onFinish runs once the scroll time has passed, or at once when the scroll was instant.
        float sTime = ScrollTo(destination, true);
        if ((sTime > 0f))
        {
            AddTimer(sTime, (t => {
                onFinish();        
            }
                             ));
        }
        else
        {
            onFinish();
        }
    }
    
    public void ScrollToCenter(Action onFinish)
    {
        Vector2 _destination = UI.middle;
        // The controller's startPos is used when one exists, and UI.middle otherwise. The
        // component is tested through Unity's implicit bool conversion.
        if (((camera != null) 
             && camera.GetComponent<PanZoomCameraController>()))
        {
            _destination = camera.GetComponent<PanZoomCameraController>().startPos;
        }
        
        ScrollTo(_destination, onFinish);
    }
    
    public float ZoomOut(bool dynamically = true)
    {
        if ((camera != null))
        {
            PanZoomCameraController panZoomController = camera.GetComponent<PanZoomCameraController>();
            if ((panZoomController != null))
            {
                // The zoom-out time equals the zoom difference, 1 s per zoom unit. Example: zoom
                // 1.5 with minZoom 1 takes 0.5 s. The controller stays locked until the zoom ends.
                float _diff = (panZoomController.zoom - panZoomController.minZoom);
                if ((dynamically && (_diff > 0f)))
                {
                    panZoomController.Lock();
                    Actions.Action _zoomOutAction = Actions.Sequence.Create(
                        Actions.ZoomTo.Create(_diff, panZoomController.minZoom), 
                        Actions.CallFunc.Create(() => { 
                            panZoomController.Unlock();
                        })
                        );
                    panZoomController.RunAction(_zoomOutAction);
                    return _diff;
                }
                
                // When not animated, or already at minimum, the zoom is set directly and the
                // position corrected. Without a camera, ZoomedScreen reports its own duration.
                panZoomController.zoom = panZoomController.minZoom;
                panZoomController.CorrectPos();
            }
        }
        else
        {
            ZoomedScreen _zoomedScreen = gameObject.GetComponent<ZoomedScreen>();
            if ((_zoomedScreen != null))
            {
                return _zoomedScreen.ZoomToMinScale();
            }
        }
        
        return 0f;
    }
    
    public void ZoomOut(Action onFinish)
    {
        float _time = ZoomOut();
        if ((_time > 0f))
        {
            AddTimer(_time, (t => {
                onFinish();        
            }
                             ));
        }
        else
        {
            onFinish();
        }
    }
    
    public void ZoomOutAndScroll(Vector2 destination, Action onFinish)
    {
        // Scroll and zoom run at the same time, and onFinish waits for the longer of the two. A
        // null onFinish is allowed here.
        float _time = Mathf.Max(ScrollTo(destination, true), ZoomOut());
        if ((_time > 0f))
        {
            AddTimer(_time, (t => {
                if ((onFinish != null))
                {
                    onFinish();
                }
            }
                             ));
        }
        else if ((onFinish != null))
        {
            onFinish();
        }
    }
    
    public void ZoomOutAndScrollToCenter(Action onFinish)
    {
        Vector2 _destination = (UI.middle);
        if (((camera != null) 
             && camera.GetComponent<PanZoomCameraController>()))
        {
            _destination = camera.GetComponent<PanZoomCameraController>().startPos;
        }
        
        // Same as ZoomOutAndScroll with the centre as target, but onFinish must not be null.
        float _time = Mathf.Max(ZoomOut(), ScrollTo(_destination, true));
        if ((_time > 0f))
        {
            AddTimer(_time, (t => {
                onFinish();        
            }
                             ));
        }
        else
        {
            onFinish();
        }
    }
    
    public float ZoomIn(bool dynamically = true)
    {
        if ((camera != null))
        {
            PanZoomCameraController panZoomController = camera.GetComponent<PanZoomCameraController>();
            if ((panZoomController != null))
            {
                // Mirror of ZoomOut toward maxZoom, with the same rule of 1 s per zoom unit.
                // Without a camera it returns 0.
                float _diff = (panZoomController.maxZoom - panZoomController.zoom);
                if ((dynamically && (_diff > 0f)))
                {
                    panZoomController.Lock();
                    Actions.Action _zoomOutAction = Actions.Sequence.Create(
                        Actions.ZoomTo.Create(_diff, panZoomController.maxZoom), 
                        Actions.CallFunc.Create(() => { 
                            panZoomController.Unlock();
                        })
                        );
                    panZoomController.RunAction(_zoomOutAction);
                    return _diff;
                }
                
                panZoomController.zoom = panZoomController.maxZoom;
                panZoomController.CorrectPos();
            }
        }
        
        return 0f;
    }
    
    public void ZoomIn(Action onFinish)
    {
        float _time = ZoomIn();
        if ((_time > 0f))
        {
            AddTimer(_time, (t => {
                onFinish();        
            }
                             ));
        }
        else
        {
            onFinish();
        }
    }
    
    protected void BlinkScrollArrowsIfNeeded()
    {
        // The blink runs only when GameState.SetIfNot reports true for this scene's
        // "indicators_blink" key.
        if (GameState.SetIfNot((name + "indicators_blink")))
        {
            IlluminateScrollsIndicator();
        }
    }
    
    private void ValidateScrollIndicators()
    {
        ValidateLeftScrollIndicator();
        ValidateRightScrollIndicator();
    }
    
    private void ValidateLeftScrollIndicator()
    {
        // Hidden when x is at or past the left limit. Example: with a distance of 200, x 200 hides
        // the indicator and x 150 shows it.
        if ((x >= m_scrollLeftDistance))
        {
            HideLeftScrollIndicator();
        }
        else
        {
            ShowLeftScrollIndicator();
        }
    }
    
    private void ValidateRightScrollIndicator()
    {
        // Hidden when x is at or below −m_scrollRightDistance. Example: with 200, x −200 hides it.
        if ((x <= -m_scrollRightDistance))
        {
            HideRightScrollIndicator();
        }
        else
        {
            ShowRightScrollIndicator();
        }
    }
    
    /// <summary>
    /// Handler for ScrolledView.onPositionDidChange, subscribed in SetScrollActive.
    /// </summary>
    private void OnPositionDidChange(GameElement scrollObject)
    {
        ValidateScrollIndicators();
    }
    
    private void CreateScrollIndicators()
    {
        // Each indicator is built only when absent. If the texture cannot be loaded the field
        // stays null, and every other indicator method checks for that.
        if ((m_layerIndicatorLeft == null))
        {
            var _leftIndicatorTexture = WebPTexturesCache.GetTexture("gui/common/scene_scroll_indicator");
            if ((_leftIndicatorTexture != null))
            {
                m_layerIndicatorLeft = Sprite.Create("indicator_left", Shader.Find("evnodor/Sprites/NormalShiny"), _leftIndicatorTexture, new Vector2(170, 86));
                m_layerIndicatorLeft.HotSpotToCenter();
                m_layerIndicatorLeft.transform.parent = transform;
                // Sits 55 right of and 120 below the centre of the left band, at z −920. It is
                // rotated 180 degrees to point the other way.
                m_layerIndicatorLeft.transform.localPosition = (new Vector3(55, -120, 0) + new Vector3((UI.leftSide + (ZONE_SCROLLED_WIDTH / 2)), UI.middle.y, -920f));
                m_layerIndicatorLeft.transform.eulerAngles = new Vector3(0, 0, 180);
                m_layerIndicatorLeft.ignoreMouse = true;
            }
        }
        
        if ((m_layerIndicatorRight == null))
        {
            var _rightIndicatorTexture = WebPTexturesCache.GetTexture("gui/common/scene_scroll_indicator");
            if ((_rightIndicatorTexture != null))
            {
                m_layerIndicatorRight = Sprite.Create("indicator_right", Shader.Find("evnodor/Sprites/NormalShiny"), _rightIndicatorTexture, new Vector2(170, 86));
                m_layerIndicatorRight.HotSpotToCenter();
                m_layerIndicatorRight.transform.parent = transform;
                // Mirrors the left indicator: 55 left of the right band's centre, with no
                // rotation.
                m_layerIndicatorRight.transform.localPosition = (new Vector3(-55, -120, 0) + new Vector3((UI.rightSide - (ZONE_SCROLLED_WIDTH / 2)), UI.middle.y, -920f));
                
                m_layerIndicatorRight.ignoreMouse = true;
            }
        }
        
        CreateScrollArrows();
    }
    
    protected void DestroyScrollIndicators()
    {
        
        if ((m_layerIndicatorLeft != null))
        {
            // Fields are nulled after destruction so CreateScrollIndicators can build them again.
            UnityEngine.Object.DestroyImmediate(m_layerIndicatorLeft.gameObject);
            m_layerIndicatorLeft = null;
        }
        
        if ((m_layerIndicatorRight != null))
        {
            UnityEngine.Object.DestroyImmediate(m_layerIndicatorRight.gameObject);
            m_layerIndicatorRight = null;
        }
    }
    
    private void IlluminateScrollsIndicator()
    {
        
        // Three flashes of 0.2 s on and 0.2 s off, 1.2 s in all. The right indicator gets a Clone
        // so each sprite runs its own action instance.
        if (((m_layerIndicatorLeft != null) 
            && (m_layerIndicatorRight != null)))
        {
            Actions.IlluminateTo _onAction = Actions.IlluminateTo.Create(0.2f, 1);
            Actions.IlluminateTo _offAction = Actions.IlluminateTo.Create(0.2f, 0);
            Actions.Sequence _sAction = Actions.Sequence.Create(_onAction, _offAction);
            Actions.SingleAction _rAction = Actions.Repeat.Create(_sAction, 3);
            
            m_layerIndicatorLeft.RunAction(_rAction);
            m_layerIndicatorRight.RunAction(_rAction.Clone());
        }
    }
    
    private void HideLeftScrollIndicator()
    {
        
        if ((m_layerIndicatorLeft != null))
        {
            m_layerIndicatorLeft.Hide();
        }
    }
    
    private void HideRightScrollIndicator()
    {
        
        if ((m_layerIndicatorRight != null))
        {
            m_layerIndicatorRight.Hide();
        }
    }
    
    protected void HideScrollIndicators()
    {
        HideLeftScrollIndicator();
        HideRightScrollIndicator();
    }
    
    private void ShowLeftScrollIndicator()
    {
        // Refused while the "_hide_scrolls" state is true, which stops OnPositionDidChange from
        // showing indicators again after the 5 s timeout.
        if(!((bool)GameState.Get(name + "_hide_scrolls", false)))
        if (m_layerIndicatorLeft != null)
        {
            m_layerIndicatorLeft.Show();
            m_layerIndicatorLeft.ignoreMouse = true;
        }
    }
    
    private void ShowRightScrollIndicator()
    {
        if(!((bool)GameState.Get(name + "_hide_scrolls", false)))
        if (m_layerIndicatorRight != null)
        {
            m_layerIndicatorRight.Show();
            m_layerIndicatorRight.ignoreMouse = true;
        }
    }
    
    private void ShowScrollIndicators()
    {
        ShowLeftScrollIndicator();
        ShowRightScrollIndicator();
    }
    
    /// <summary>
    /// Indicators follow the screen stack: they are rechecked when this scene becomes top and
    /// hidden when it stops being top.
    /// </summary>
    public override void OnBecameTop()
    {
        base.OnBecameTop();
        
        ValidateScrollIndicators();
    }
    
    public override void OnResignTop()
    {
        base.OnResignTop();
        
        HideScrollIndicators();
    }
    
    public void CorrectPos()
    {
        // Asks the camera controller, or the ScrolledView when there is no camera, to correct its
        // position.
        if ((camera != null))
        {
            camera.GetComponent<CameraController>().CorrectPos();
        }
        else
        {
            
            ScrolledView _sView = GetComponent<ScrolledView>();
            if ((_sView != null))
            {
                _sView.CorrectPos();
            }
        }
    }
    
    private void ScrollByActiveTool(float timeDelta)
    {
        
        var _mousePos = (Vector2)App.mousePosition;

        // && binds tighter than ||, so this branch runs either while a tool that was not taken by
        // click is active, or whenever App.trackingMouse is true.
        if (((InventoryPanel.instance != null) 
            && (InventoryPanel.instance.activeTool != null)
                && !InventoryPanel.instance.toolTakedByClick || App.trackingMouse))
        {
            // Once the tool counts as picked, the latch and last position reset and no scrolling
            // happens.
            if (InventoryPanel.instance.tool_picked)
            {
                m_doScrollByTool = false;
                m_lastMousePos = new Vector2(-1, -1);
                return;
            }
            // A downward move of more than 2 units latches m_doScrollByTool, which enables bottom
            // scrolling below.
            if (_mousePos.y < (m_lastMousePos.y - 2))
            {
                m_doScrollByTool = true;
            }
            
            m_lastMousePos = (Vector2)_mousePos;
            Vector2 _toScroll = Vector2.zero;
            
            
            // The x bands use the full 150 width. Example: leftSide 0, mouse.x 50 and dt 0.02 give
            // −0.02 × 10 × 100 = −20.
            if (_mousePos.x < (UI.leftSide + c_zoneScrolledWidth))
            {
                _toScroll.x = ((-timeDelta) * SCROLL_SPEED * ((UI.leftSide + c_zoneScrolledWidth) - _mousePos.x));
            }
            else if (_mousePos.x > (UI.rightSide - c_zoneScrolledWidth))
            {
                _toScroll.x = (timeDelta * SCROLL_SPEED * (c_zoneScrolledWidth - (UI.rightSide - _mousePos.x)));
            }
            
            // Leaving the strip 150 units below the top of the view marks the tool as moved out of
            // the inventory, and only after that can the top band scroll.
            if (_mousePos.y < (UI.viewSize.y-c_zoneScrolledWidth))
            {
                InventoryPanel.instance.tool_moved_out_from_inv = true;
            }
            
            // BOTTOM
            if (_mousePos.y < 109.994995f && m_doScrollByTool)
            {
                // Example: mouse.y 50 at dt 0.02 gives −0.02 × 10 × (150 − 50) = −20.
                _toScroll.y = -timeDelta * SCROLL_SPEED * (c_zoneScrolledWidth - _mousePos.y);
            }
                // TOP
            else if (InventoryPanel.instance.tool_moved_out_from_inv)
            {
                if (_mousePos.y > (UI.viewSize.y - c_zoneScrolledWidth))
                {
                    _toScroll.y = (timeDelta * SCROLL_SPEED * (c_zoneScrolledWidth - (UI.viewSize.y - _mousePos.y)));
                }
            }
            
            // The offset goes to the CameraController. Without a camera nothing moves.
            if ((camera != null))
            {
                camera.GetComponent<CameraController>().MoveBy(_toScroll);
            }
        }
        else
        {
            m_doScrollByTool = false;
            m_lastMousePos = new Vector2(-1, -1);
        }
    }

    public string ReturnLocationID
    {
        get
        {
            return m_returnLocationID;
        }
    }
    
    public string lastHintedName
    {
        get
        {
            // Stored per scene in GameState under the scene name, with an empty string as the
            // default. It therefore survives leaving the scene, so hints can avoid repeating the
            // last zone.
            return (string)(GameState.Get((name + "_lastHintedName"), string.Empty));
        }
        
        set
        {
            GameState.Set((name + "_lastHintedName"), value);
        }
    }
    
    public Dictionary<string, List<Task>> activeTasks
    {
        get
        {
            return m_activeTasks;
        }
    }
    
    public bool complete
    {
        get
        {
            return m_complete;
        }
        
        set
        {
            m_complete = true;
        }
    }
    
    public Dictionary<string,ActiveZone> portals
    {
        get
        {
            return m_portals;
        }
    }
    
    public override void Awake()
    {
        // m_globalTask exists before base.Awake runs, and every Add*Task method registers its task
        // there.
        m_globalTask = new Task((name + "_global"));
        base.Awake();
        GameObject _fadeObject = new GameObject("__fade");
        // The fade plane covers UI.viewSize. ShowPostCard uses it as the backdrop. Subtracting the
        // scene's local position keeps it centred on screen at −700.
        m_fade = _fadeObject.AddComponent<ColorPlane>();
        m_fade.hotSpot = new Vector2((UI.viewSize.x / 2), (UI.viewSize.y / 2));
        m_fade.Init(new Vector2(UI.viewSize.x, UI.viewSize.y));
        _fadeObject.transform.parent = transform;
        _fadeObject.transform.localPosition = (new Vector3((App.ScreenWidth / 2), (App.ScreenHeight / 2), -700f) - transform.localPosition);
        
        _fadeObject.renderer.material.color = Color.black;
        
        m_fade.opacity = 0.5f;

        m_fade.Hide();
        
        // Subclass setup runs first, then the camera and render-texture setup.
        OnAwake();
        OnAwakeScrollable();
        
        // Listens for "ScreenStarted" so zooms requested by this scene can be linked back through
        // ScreenStarted. OnDestroy removes the listener.
        NotificationCenter.AddObserver("ScreenStarted", new Action<Notification>(ScreenStarted));
        
        DestroyObjectsIfNeeded();

        // Removes this scene's "_is_needed_visit" state, provided a profile exists.
        isNeededVisit = false;
    }
    
    static public Scene CurrentScene;
    
    public override void Start()
    {
        base.Start();
        // "zoom_hinter" never becomes CurrentScene, matching the check in DoUpdate.
        if (name!="zoom_hinter")
            CurrentScene = this;
        
        Debug.Log("currentscene at start = "+CurrentScene);
        var _responders = GetComponentsInChildren<MouseResponder>();
        foreach (var _responder in _responders)
        {
            // Plain assignment replaces any earlier right-click handler on every responder, so a
            // right click anywhere drops the active tool.
            _responder.onRightMouseDown = DropActiveTool;
        }
        
        OnStart();
        // The "_visited" state is set only the first time. IsHaveFindTools and IsHaveTriggers
        // treat scenes without it as still having work.
        GameState.SetIfNot(this.name + "_visited", true);
    }

    protected string m_returnLocationID = string.Empty;
    protected string m_lastHintedName = string.Empty;
    
    private Dictionary<string, ActiveZone> m_portals = new Dictionary<string, ActiveZone>();
    
    public override void OnLeave()
    {
        // The flags are refreshed before leaving, so other scenes read current values through
        // IsHaveFindTools and IsHaveTriggers.
        RecalcTasksFlag();
        OnLeaveEx();
        GlobalHint.RewriteGameInfo(this);
        
        base.OnLeave();
    }
    
    public virtual void OnDestroy()
    {
        // A new delegate for the same instance method compares equal to the registered one, so the
        // observer is removed.
        NotificationCenter.RemoveObserver(new Action<Notification>(ScreenStarted));
    }
    
    [SerializeField]
    protected List<GameObject> m_objectsForDestroy;
    
    private void DestroyObjectsIfNeeded()
    {
        // The listed serialized objects are destroyed only when UI.needOptimizeGraphics is set.
        if (UI.needOptimizeGraphics)
        {
            foreach (var opfd in m_objectsForDestroy)
            {
                Destroy(opfd);
            }
        }
    }
    
    private Dictionary<string, List<Task>> m_activeTasks = new Dictionary<string, List<Task>>();
    protected bool m_complete = false;
    
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        OnUpdate(timeDelta);
        
        // this != null uses Unity's overload, which is false for a destroyed scene. The scene
        // becomes current again whenever its name matches the top screen's name.
        if ((this != null) 
            && (App.screenStack.Top() != null) 
            && (name!="zoom_hinter") 
            && (App.screenStack.Top().name == this.name))
        {
            CurrentScene = this;
        }
    }
    
    /// <summary>
    /// Maps a zone to the tool names that make it hintable in HintCandidate. Register and Remove
    /// keep the lists free of duplicates.
    /// </summary>
    private Dictionary<MouseResponder, List<string>> m_closesApplyTools = new Dictionary<MouseResponder, List<string>>();
    private List<MouseResponder> m_zonesForHint = new List<MouseResponder>();
    
    /// <summary>
    /// Static and shared by all scenes. OpenZoom sets it to true, and OnWrongTool sets it back to
    /// false. While true, GoToLevel skips dropping the active tool.
    /// </summary>
    public static bool m_dontDropTool = false;
    
    private Task m_globalTask;
    public Task globalTask
    {
        get
        {
            return m_globalTask;
        }
    }
    
    /// <summary>
    /// m_zooms, m_hiddenObjects and m_miniGames are filled by the Create*Link methods and read only
    /// by the hint searches.
    /// </summary>
    protected List<ActiveZone> m_zooms = new List<ActiveZone>();
    private List<ActiveZone> m_hiddenObjects = new List<ActiveZone>();
    private List<ActiveZone> m_miniGames = new List<ActiveZone>();
    
    /// <summary>
    /// Backdrop plane created in Awake, faded in and out by the post card methods.
    /// </summary>
    protected ColorPlane m_fade;
    protected void AddAttractionStar(GameElement obj)
    {
        DoAddAttractionStar(obj);
    }
    
    public void CreateLevelLink(ActiveZone portal, string levelID, Cursor.Type? cursor=null)
    {
        // Clicks go to GoToLevel, which reads "levelID" from userInfo. The default cursor is
        // MoveUp. m_portals is a Dictionary, so linking the same levelID twice throws.
        if ((portal != null))
        {
            portal.onMouseClick += new Action<MouseResponder>(GoToLevel);
            portal.userInfo.Add("levelID", levelID);
            portal.cursor = (cursor.HasValue ? cursor.Value : Cursor.Type.MoveUp);
            m_portals.Add(levelID, portal);
        }
    }
    
    public void CreateLevelLink(string activeZoneName, string levelID, Cursor.Type? cursor=null)
    {
        CreateLevelLink(GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
    }
    
    private void SetupLoadingAnimationPos(MouseResponder portal)
    {
        Vector2 _animationPos = (Vector2)portal.transform.position;
        // Keeps the loading animation above TouchScreenHint.minLowBound. Example: with a bound of
        // 100, a portal at y 40 is raised to 100.
        if (_animationPos.y < TouchScreenHint.minLowBound)
        {
            _animationPos.y = TouchScreenHint.minLowBound;
        }
        
        LoadingAnimation.animationPos = _animationPos;
    }
    
    protected void GoToLevel(MouseResponder portal)
    {
        // A click first tries to drop a tool in hand. If a tool was dropped, the click stops
        // there.
        if (((InventoryPanel.instance != null) && !m_dontDropTool && !InventoryPanel.instance.toolTakedByClick) &&
            InventoryPanel.instance.DropActiveTool())
        {
            return;
        }

        if (!InventoryPanel.instance.toolTakedByClick)
        {
            object _cursorShowed;
            // The level loads only when the portal's userInfo holds "cursorShowed" as true.
            // Otherwise the navigation cursor is shown, so loading takes a second click.
            if ((portal.userInfo.TryGetValue("cursorShowed", out _cursorShowed) && ((bool)_cursorShowed)))
            {
                m_inputBlocker.Show();
                SetupLoadingAnimationPos(portal);
                App.MobileLoadLevel(portal.userInfo["levelID"] as string);
                var lid = portal.userInfo["levelID"] as string;
                // AppState.SetIfNot gates the analytics event on a per-level "_enter" key,
                // together with the calendar and play time fields.
                if (AppState.SetIfNot("0070_1st_"+lid+"_enter"))
                {
                    DebugUtils.Log("flurry event: "+"0070_1st_"+lid+"_enter");
                    Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent(
                        "0070_1st_"+lid+"_enter",
                        new Dictionary<string,string>() {
                            {"t_log_cal", App.LogCalTime()},
                            {"t_log_play", App.LogPlayTime()}
                        }
                        );
                }
                // The portal ignores the mouse after it starts loading, so repeated clicks cannot
                // load the level twice.
                portal.ignoreMouse = true;
            }
            else
            {
                TouchScreenHint.ShowNavigationCursor(portal);
            }
        }
    }
    
    public void CreateHOLink(ActiveZone portal, string levelID)
    {
        // Hidden-object links use the Zoom cursor and are listed so HintCandidate can point at
        // them once all zooms are visited.
        CreateLevelLink(portal, levelID, Cursor.Type.Zoom);
        if ((portal != null))
        {
            m_hiddenObjects.Add(portal);
        }
    }
    
    public void CreateHOLink(string activeZoneName, string levelID)
    {
        CreateHOLink(GetObject<ActiveZone>(activeZoneName, false), levelID);
    }
    
    public void CreateMGLink(ActiveZone portal, string levelID, Cursor.Type? cursor=null)
    {
        // Mini-game links are listed so the hint searches can check their ready state.
        CreateLevelLink(portal, levelID, cursor);
        if ((portal != null))
        {
            m_miniGames.Add(portal);
        }
    }
    
    public void CreateMGLink(string activeZoneName, string levelID, Cursor.Type? cursor = null)
    {
        CreateMGLink(GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
    }
    
    public void CreateFSZoomLink(ActiveZone portal, string levelID, Cursor.Type? cursor=null)
    {
        CreateLevelLink(portal, levelID, cursor);
        if ((portal != null))
        {
            m_zooms.Add(portal);
            // The "_is_fs_zoom" state marks the level for GlobalHintCandidate. A sparkle is added
            // only with the default cursor or an explicit Zoom cursor.
            GameState.Set((levelID + "_is_fs_zoom"), true);
            if (!cursor.HasValue || (cursor.Value == Cursor.Type.Zoom))
            {
                AddAttractionStar(portal);
            }
        }
    }
    
    public void CreateFSZoomLink(string activeZoneName, string levelID, Cursor.Type? cursor=null)
    {
        CreateFSZoomLink(GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
    }
    
    public void CreateZoomLink(ActiveZone portal, string levelID)
    {
        if ((portal != null))
        {
            // A zoom whose "_disabled" state exists is hidden instead of wired. It is still added
            // to m_zooms and m_portals.
            if (!GameState.Has(levelID+"_disabled"))
            {
                // Clicks go to OpenZoom(MouseResponder), which applies the touch confirmation in
                // OpenZoomOnTouchScreen.
                portal.onMouseClick += OpenZoom;
                portal.userInfo.Add("levelID", levelID);
                portal.userInfo.Add("zoomPortal", true);
                portal.cursor = Cursor.Type.Zoom;
                AddAttractionStar(portal);
            }
            else
            {
                portal.Hide();
            }
            
            m_zooms.Add(portal);
            m_portals.Add(levelID, portal);
        }
    }
    
    public void CreateZoomLink(string activeZoneName, string levelID)
    {
        CreateZoomLink(GetObject<ActiveZone>(activeZoneName, false), levelID);
    }
    
    protected virtual void OnZoomOpen(ZoomScene zoom)
    {
    }
    
    protected void OpenZoom(MouseResponder portal)
    {
        OpenZoomOnTouchScreen(portal);
    }
    
    public void OpenZoom(string zoomLevelID)
    {
        Debug.Log("zoomlevelid = "+zoomLevelID);
        // The id is recorded so ScreenStarted can link the new zoom's onClose back to OnZoomClose.
        // m_dontDropTool is set so the tool in hand is kept across the zoom.
        App.LoadScreen(zoomLevelID);
        m_requestedZooms.Add(zoomLevelID);
        foreach (var zm in m_requestedZooms)
        {
            Debug.Log("zm = "+zm);
        }
        m_dontDropTool = true;
        OnZoomOpenEx(zoomLevelID);
    }

    private void OpenZoomOnTouchScreen(MouseResponder portal)
    {
        object _cursorShowed;
        // Opens immediately while a tool is in hand or once the navigation cursor has been shown.
        // Otherwise the click only shows that cursor.
        if ((portal.userInfo.TryGetValue("cursorShowed", out _cursorShowed) && ((bool)_cursorShowed)) || InventoryPanel.instance.activeTool != null)
        {
            SetupLoadingAnimationPos(portal);
            TouchScreenHint.DestroyAllNavigationCursor(this);
            OpenZoom(portal.userInfo["levelID"] as string);
        }
        else
        {
            TouchScreenHint.ShowNavigationCursor(portal);
        }
    }
    
    private void OpenZoom(GameEvent gameEvent)
    {
        // Marks the event as processed and opens the zoom named in the author's userInfo, with no
        // touch confirmation.
        gameEvent.processed = true;
        string zoomLevelID = (gameEvent.author.userInfo["levelID"] as string);
        App.LoadScreen(zoomLevelID);
        m_requestedZooms.Add(zoomLevelID);
        m_dontDropTool = true;
        OnZoomOpenEx(zoomLevelID);
    }
    
    public virtual void OnZoomClose(ZoomScene zoom)
    {
        // A zoom that closes disabled hides its portal. The lookup uses the zoom's name, which
        // works because m_portals is keyed by levelID.
        if (((zoom.enabled == false) 
            && m_portals.ContainsKey(zoom.name)))
        {
            var _portal = m_portals[zoom.name];
            _portal.Hide();
        }
        
        Debug.Log("currentscene after zoom.close = "+CurrentScene);
        OnZoomCloseEx();
    }
    
    private List<string> m_requestedZooms = new List<string>();
    
    private void ScreenStarted(Notification notify)
    {
        Screen _screen = (notify.sender as Screen);
        // A "zoom_hinter" screen is always linked, whether or not it was requested.
        if ((_screen.name == "zoom_hinter"))
        {
            ZoomScene _zoom = (_screen as ZoomScene);
            OnZoomOpen(_zoom);
            _zoom.onClose += new Action<ZoomScene>(OnZoomClose);
            m_requestedZooms.Remove("zoom_hinter");
        }
        else
        {
            foreach (string zName in m_requestedZooms)
            {
                Debug.Log("zoomName = "+zName+"; screenName = "+_screen.name);
                if (zName == _screen.name)
                {
                    ZoomScene _zoom = (_screen as ZoomScene);
                    OnZoomOpen(_zoom);
                    _zoom.onClose += new Action<ZoomScene>(OnZoomClose);
                    Debug.Log("removing from requested "+zName);
                    // Removing from the list inside foreach is safe only because of the break
                    // right after it.
                    m_requestedZooms.Remove(zName);
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// These lists are rebuilt by GlobalHintCandidate and TaskDestination just before
    /// FindActiveTasks fills them. The zone and tool-name lists for apply-tool tasks stay parallel.
    /// </summary>
    private List<MouseResponder> activeFindToolTaskZones;
    private List<MouseResponder> activeApplyToolTaskZones;
    private List<string> activeApplyToolTaskToolNames;
    private List<MouseResponder> activeTriggerTaskZones;
    
    /// <summary>
    /// Writes this scene's "_is_has_find_tools" flag: true when any incomplete FindToolTask with a
    /// reference has a clickable trigger or an active "_trigger_active" state. Passing true skips
    /// every task, so the flag is written false.
    /// </summary>
    protected void RecalcFindToolsFlag(bool taskComplete = false)
    {
        List<Task> _taskList;
        foreach (KeyValuePair<string, List<Task>> _taskPair in activeTasks)
        {
            _taskList = _taskPair.Value;
            foreach (var _listTask in _taskList)
            {
                FindToolTask _task = (_listTask as FindToolTask);
                if ((!taskComplete && (_task != null) && (_task.reference != null) && !_task.complete))
                {
                    if (_task.trigger.ignoreMouse == false
                        || (bool)GameState.Get((_task.trigger.name + "_trigger_active"), false))
                    {
                        GameState.Set((name + "_is_has_find_tools"), true);
                        return;
                    }
                }
            }
        }
        
        GameState.Set((name + "_is_has_find_tools"), false);
    }
    
    /// <summary>
    /// Same rule as RecalcFindToolsFlag for TriggerTask entries, written to "_is_has_triggers".
    /// </summary>
    protected void RecalcTriggersFlag(bool taskComplete = false)
    {
        List<Task> _taskList;
        foreach (KeyValuePair<string, List<Task>> _taskPair in activeTasks)
        {
            _taskList = _taskPair.Value;
            foreach (var _listTask in _taskList)
            {
                TriggerTask _task = (_listTask as TriggerTask);
                if ((!taskComplete && (_task != null) && !_task.complete))
                {
                    if (_task.trigger.ignoreMouse == false
                        || (bool)GameState.Get((_task.trigger.name + "_trigger_active"), false))
                    {
                        GameState.Set((name + "_is_has_triggers"), true);
                        return;
                    }
                }
            }
        }
        
        GameState.Set((name + "_is_has_triggers"), false);
    }
    
    /// <summary>
    /// Refreshes both flags with no forced completion. OnLeave calls it.
    /// </summary>
    public void RecalcTasksFlag()

    {
        RecalcFindToolsFlag();
        RecalcTriggersFlag();
    }
    
    public FindToolTask AddFindToolTask(string toolName, GameElement trigger, Action<Task> callback=null)
    {
        // The public overloads all lead to the private one. A string is resolved with GetChild,
        // and a proxy zone becomes the trigger.
        return AddFindToolTask(toolName, (GameObject)null, trigger, callback);
    }
    
    public FindToolTask AddFindToolTask(string toolName, string refObjectName, Action<Task> callback=null)
    {
        return AddFindToolTask(toolName, refObjectName, null, callback);
    }
    
    public FindToolTask AddFindToolTask(string toolName, string refObjectName, ActiveZone proxy, Action<Task> callback=null)
    {
        return AddFindToolTask(toolName, GetChild(refObjectName, false), proxy, callback);
    }
    
    public FindToolTask AddFindToolTask(string toolName, GameObject refObject, ActiveZone proxy, Action<Task> callback=null)
    {
        return AddFindToolTask(toolName, refObject, (GameElement)proxy, callback);
    }
    
    private FindToolTask AddFindToolTask(string toolName, GameObject refObject, GameElement trigger, Action<Task> callback)
    {
        // Without a trigger, the reference object's GameElement is used. It returns null when
        // neither exists.
        if ((trigger == null))
        {
            if ((refObject == null))
            {
                return null;
            }
            
            trigger = refObject.GetComponent<GameElement>();
            if ((trigger == null))
            {
                return null;
            }
        }
        
        // Without a reference, the trigger's own object serves as the one OnToolFound destroys.
        if ((refObject == null))
        {
            refObject = trigger.gameObject;
        }
        
        trigger.cursor = Cursor.Type.HandAnimated;
        FindToolTask _newTask = new FindToolTask(toolName, refObject, trigger);
        // OnToolFound runs first, then the flag reset, then the caller's callback.
        _newTask.onComplete += new Action<Task>(OnToolFound);
        _newTask.onComplete += ((Task a) =>
        {
            GameState.Remove((trigger.name + "_trigger_active"));
            RecalcFindToolsFlag(true);
        }
            );
        if ((callback != null))
        {
            _newTask.onComplete += callback;
        }
        
        m_globalTask.AddSubtask(_newTask);
        // The sparkle is added even when the task is already complete.
        AddAttractionStar(trigger);
        if ((_newTask.complete == false))
        {
            List<Task> _newTaskList = null;
            if (m_activeTasks.ContainsKey(trigger.name))
            {
                _newTaskList = m_activeTasks[trigger.name];
            }
            else
            {
                _newTaskList = new List<Task>();
                m_activeTasks.Add(trigger.name, _newTaskList);
            }
            
            _newTaskList.Add(_newTask);
        }
        
        return _newTask;
    }
    
    public virtual void OnToolFound(Task task)
    {
        FindToolTask _task = (task as FindToolTask);
        // An already complete task only has its trigger hidden and its reference destroyed.
        if (_task.complete)
        {
            if (_task.trigger != null)
            {
                _task.trigger.Hide();
            }
            
            if (_task.reference != null)
            {
                UnityEngine.Object.Destroy(_task.reference);
                _task.reference = null;
            }
            
        }
        else
        {
            if (_task.trigger != null)
            {
                _task.trigger.Hide();
            }
            
            Tool _newTool = null;
            if (!Tools.Have(_task.toolName))
            {
                _newTool = Tools.Add(_task.toolName);
            }
            else
            {
                _newTool = Tools.Get(_task.toolName);
            }
            
            // For multi-piece tools the found count goes up and the task's tag is stored as a
            // state.
            if (_newTool.pieces > 1)
            {
                _newTool.piecesFound = (_newTool.piecesFound + 1);
                GameState.Set((_task.tag), true);
            }

            // The tool is flagged as flying until the tool-found screen closes. It is then cleared
            // and the inventory reloaded while m_isNeedToReloadInventoryOnToolBeginFly is true.
            _newTool.flying = true;
            
            ToolFoundScreen.Show(_task, (scr => {
                if (m_isNeedToReloadInventoryOnToolBeginFly)
                {
                    _newTool.flying = false;
                    InventoryPanel.Reload();
                }
                OnToolFoundFinish(_newTool);
            }
            ));
        }
    }

    protected virtual void OnToolFoundFinish(Tool tool) {}
    
    /// <summary>
    /// Sets the cursor, adds the touch handling on mouse-up and routes wrong-tool events to
    /// OnWrongTool. An incomplete task is listed, and gets a sparkle only when enabledHint is true.
    /// </summary>
    public ApplyToolTask AddApplyToolTask(string toolName, GameElement trigger, Action<Task> callback, Cursor.Type cursor, bool multiuse = false, bool enabledHint = true)
    {
        if ((trigger != null))
        {
            trigger.cursor = cursor;
            trigger.onMouseUp += ClickOnToolZone;
            ApplyToolTask _newTask = new ApplyToolTask(name, toolName, trigger, multiuse);
            if ((callback != null))
            {
                _newTask.onComplete += callback;
            }
            
            _newTask.onWrongTool += OnWrongTool;
            m_globalTask.AddSubtask(_newTask);
            if ((_newTask.complete == false))
            {
                List<Task> _newTaskList = null;
                if (m_activeTasks.ContainsKey(trigger.name))
                {
                    _newTaskList = m_activeTasks[trigger.name];
                }
                else
                {
                    _newTaskList = new List<Task>();
                    m_activeTasks.Add(trigger.name, _newTaskList);
                }
                _newTaskList.Add(_newTask);
                if (enabledHint)
                    AddAttractionStar(trigger);
            }
            return _newTask;
        }
        
        return null;
    }

    void ClickOnToolZone(MouseResponder portal)
    {
        object _cursorShowed;
        // With a tool in hand, or after the cursor was shown, the loading animation is placed and
        // navigation cursors cleared. Otherwise the navigation cursor is shown.
        if ((portal.userInfo.TryGetValue("cursorShowed", out _cursorShowed) && ((bool)_cursorShowed))
            || InventoryPanel.instance.activeTool != null)
        {
            SetupLoadingAnimationPos(portal);
            TouchScreenHint.DestroyAllNavigationCursor(this);
        }
        else if (InventoryPanel.instance.activeTool == null)
        {
            TouchScreenHint.ShowNavigationCursor(portal);
        }
    }
    
    public ApplyToolTask AddApplyToolTask(string toolName, string triggerName, Action<Task> callback, bool multiuse = false)
    {
        
        
        // The name overload uses the Zoom cursor, while the GameElement overload below uses Apply.
        return AddApplyToolTask(toolName, GetObject<GameElement>(triggerName), callback, Cursor.Type.Zoom, multiuse);
    }
    
    /// <summary>
    /// The applied tool is dropped, as every apply-tool task does; no scene keeps it in hand.
    /// </summary>
    public ApplyToolTask AddApplyToolTask(string toolName, GameElement trigger, Action<Task> callback, bool multiuse = false, bool keepDraggable = false)
    {
        return AddApplyToolTask(toolName, trigger, callback, Cursor.Type.Apply, multiuse);
    }
    
    public virtual void OnWrongTool(ApplyToolTask task)
    {
        // Resets the static m_dontDropTool before the tip, so the next portal click drops the tool
        // again.
        m_dontDropTool = false;
        OnWrongToolEx(task);
    }
    
    private bool m_isNeedToReloadInventoryOnToolBeginFly = true;
    
    private void DropActiveTool(MouseResponder obj)
    {
        // Right-click handler set on every responder in Start.
        if (InventoryPanel.instance != null)
        {
            InventoryPanel.instance.DropActiveTool(true);
        }
    }

    public void AddTrigger(MouseResponder trigger, Action<MouseResponder> callback)
    {
        
        if ((trigger == null) || (callback == null))
        {
            return;
        }
        
        // The callback runs only when no panel exists or DropActiveTool() returns false, so a
        // click with a tool in hand first drops the tool.
        trigger.onMouseClick += ((mrsp) =>
                                 {
            if ((InventoryPanel.instance == null) || !InventoryPanel.instance.DropActiveTool())
            {
                callback(trigger);
            }
        }
                                 );
    }
    
    public TriggerTask AddTriggerTask(MouseResponder trigger, Action<Task> callback, Cursor.Type? cursor=null)
    {
        if ((trigger != null))
        {
            // Same naming and completion clean-up as the robot trigger task. The cursor changes
            // only when one is given.
            TriggerTask _newTask = new TriggerTask((name + (trigger.name + "_trg")), trigger);
            _newTask.onComplete += ((Task a) =>
                                    {
                GameState.Remove((trigger.name + "_trigger_active"));
                RecalcTriggersFlag(true);
            }
                );
            if ((callback != null))
            {
                _newTask.onComplete += callback;
            }
            
            m_globalTask.AddSubtask(_newTask);
            if ((_newTask.complete == false))
            {
                AddAttractionStar((trigger as GameElement));
                List<Task> _taskList = null;
                if (m_activeTasks.ContainsKey(trigger.name))
                {
                    _taskList = m_activeTasks[trigger.name];
                }
                else
                {
                    _taskList = new List<Task>();
                    m_activeTasks.Add(trigger.name, _taskList);
                }
                
                _taskList.Add(_newTask);
            }
            
            if (cursor != null) trigger.cursor = cursor.Value;
            
            return _newTask;
        }
        
        return null;
    }
    
    public Task MakeCompositeTask(string task_name, params Task[] tasks)
    {
        // An empty list returns null. Otherwise each task moves from the global task into a new
        // composite, which is then added to the global task. m_activeTasks is left as it was.
        if (tasks.Length < 1)
        {
            return null;
        }
        
        Task _cTask = new Task(task_name);
        foreach (Task _task in tasks)
        {
            m_globalTask.RemoveSubtask(_task);
            _cTask.AddSubtask(_task);
        }
        
        m_globalTask.AddSubtask(_cTask);
        return _cTask;
    }
    
    /// <summary>
    /// Ignores a null zone and keeps each tool name at most once per zone.
    /// </summary>
    protected void RegisterClosesApplyTool(string toolName, MouseResponder zone)
    {
        if ((zone == null))
        {
            return;
        }
        
        if ((m_closesApplyTools.ContainsKey(zone) == false))
        {
            m_closesApplyTools.Add(zone, new List<string> {toolName});
        }
        else
        {
            List<string> _tools = m_closesApplyTools[zone];
            if (_tools.Contains(toolName) == false)
            {
                _tools.Add(toolName);
            }
        }
    }
    
    protected void RegisterClosesApplyTool(string toolName, string zoneName)
    {
        RegisterClosesApplyTool(toolName, GetObject<MouseResponder>(zoneName));
    }
    
    protected void RemoveClosesApplyTool(string toolName, MouseResponder zone)
    {
        if ((zone == null))
        {
            return;
        }
        
        List<string> _tools = null;
        if (m_closesApplyTools.TryGetValue(zone, out _tools))
        {
            _tools.Remove(toolName);
        }
    }
    
    protected void RemoveClosesApplyTool(string toolName, string zoneName)
    {
        RemoveClosesApplyTool(toolName, GetObject<MouseResponder>(zoneName));
    }
    
    /// <summary>
    /// A registered zone is hinted whenever it accepts clicks, whatever the tasks are.
    /// </summary>
    protected void RegisterZoneForHint(MouseResponder zone)
    {
        if ((zone == null))
        {
            return;
        }
        
        if ((m_zonesForHint.Contains(zone) == false))
        {
            m_zonesForHint.Add(zone);
        }
    }
    
    protected void RemoveZoneForHint(MouseResponder zone)
    {
        if ((zone == null))
        {
            return;
        }
        
        m_zonesForHint.Remove(zone);
    }

    protected bool isNeededVisit
    {
        set
        {
            // Writes nothing when there is no current profile. true stores the "_is_needed_visit"
            // state and false removes it.
            if (Profiles.current != null)
            {
                if (value)
                {
                    GameState.Set(name+"_is_needed_visit", true);
                }
                else
                {
                    GameState.Remove(name+"_is_needed_visit");
                }
            }
        }
    }
    
    /// <summary>
    /// Depth-first walk that descends only into incomplete tasks.
    /// </summary>
    private void FindActiveTasks(Task rootTask)
    {
        if ((rootTask.subTasks.Count != 0))
        {
            foreach (Task _task in rootTask.subTasks)
            {
                if ((_task.complete == false))
                {
                    // An apply-tool zone counts only when a live tool matches by name and is
                    // whole, meaning one piece or all pieces found. Its tool name is added at the
                    // same index.
                    if (((_task as ApplyToolTask) != null) && ((_task as ApplyToolTask).trigger.ignoreMouse == false))
                    {
                        ApplyToolTask _appTask = (_task as ApplyToolTask);
                        foreach (Tool _ttt in Tools.GetAllAlive())
                        {
                            if (_appTask.toolName == _ttt.name)
                            {
                                if (_ttt.pieces <= 1 || _ttt.piecesFound >= _ttt.pieces)
                                {
                                    activeApplyToolTaskZones.Add(_appTask.trigger);
                                    activeApplyToolTaskToolNames.Add(_appTask.toolName);
                                    break;
                                }
                            }
                        }
                        
                    }
                    
                    if (((_task as FindToolTask) != null) && ((_task as FindToolTask).trigger.ignoreMouse == false))
                    {
                        FindToolTask _ftTask = (_task as FindToolTask);
                        activeFindToolTaskZones.Add(_ftTask.trigger);
                    }
                    
                    if (((_task as TriggerTask) != null) && ((_task as TriggerTask).trigger.ignoreMouse == false))
                    {
                        TriggerTask _trTask = (_task as TriggerTask);
                        activeTriggerTaskZones.Add(_trTask.trigger);
                    }
                    
                    FindActiveTasks(_task);
                }
            }
        }
    }
    
    /// <summary>
    /// Checks only the direct subtasks of rootTask, not deeper levels.
    /// </summary>
    private bool IsAllTasksCompleted(Task rootTask)
    {
        if ((rootTask.subTasks.Count != 0))
        {
            foreach (Task _task in rootTask.subTasks)
            {
                if ((_task.complete == false))
                {
                    return false;
                }
            }
        }
        
        return true;
    }
    
    /// <summary>
    /// Static. Each hint pick sets it according to whether the chosen zone's cursor is PunishIn.
    /// </summary>
    public static bool isHintOnRobot;
    
    /// <summary>
    /// Expects at least one zone, since an empty list would index [0]. When the names are not all
    /// equal, at least one name differs from lastHintedName, so the filtered pick always has a
    /// candidate and consecutive hints move between zones.
    /// </summary>
    private Vector2 GetRandomPosition(List<MouseResponder> activeTaskZones)
    {
        Debug.Log("XXXX run random position");
        
        if ((activeTaskZones.Count == 1))
        {
            lastHintedName = activeTaskZones[0].name;
            isHintOnRobot = (activeTaskZones[0].cursor == Cursor.Type.PunishIn);
            Debug.Log("111 cursor: "+activeTaskZones[0].cursor);
            return (Vector2)(activeTaskZones[0].transform.position);
        }
        
        bool _equal = true;
        for (int i = 1; i < activeTaskZones.Count; i++)
        {
            if ((activeTaskZones[i].name != activeTaskZones[0].name))
            {
                _equal = false;
                break;
            }
        }
        
        if (_equal)
        {
            lastHintedName = activeTaskZones[0].name;
            isHintOnRobot = (activeTaskZones[0].cursor == Cursor.Type.PunishIn);
            Debug.Log("222 cursor: "+activeTaskZones[0].cursor);
            return (Vector2)(activeTaskZones[0].transform.position);
        }
        
        MouseResponder selectedZone = null;
        selectedZone = Randomizer.Select(activeTaskZones, (zone => {
            return (zone.name != lastHintedName);}
                                                           )
            );
        lastHintedName = selectedZone.name;
        isHintOnRobot = (selectedZone.cursor == Cursor.Type.PunishIn);
        Debug.Log("333 cursor: "+selectedZone.cursor);
        return (Vector2)(selectedZone.transform.position);
    }
    
    /// <summary>
    /// Same rules as the MouseResponder version, for ActiveZone lists.
    /// </summary>
    private Vector2 GetRandomPosition(List<ActiveZone> activeTaskZones)
    {
        Debug.Log("YYYYY run random position");
 
        if ((activeTaskZones.Count == 1))
        {
            lastHintedName = activeTaskZones[0].name;
            isHintOnRobot = (activeTaskZones[0].cursor == Cursor.Type.PunishIn);
            Debug.Log("111 cursor: "+activeTaskZones[0].cursor);
            return (Vector2)activeTaskZones[0].transform.position;
        }
      

        bool _equal = true;
        for (int i = 1; i < activeTaskZones.Count; i++)
        {
            if ((activeTaskZones[i].name != activeTaskZones[0].name))
            {
                _equal = false;
                break;
            }
        }

        if (_equal)
        {
            lastHintedName = activeTaskZones[0].name;
            isHintOnRobot = (activeTaskZones[0].cursor == Cursor.Type.PunishIn);
            Debug.Log("111 cursor: "+activeTaskZones[0].cursor);
            return (Vector2)(activeTaskZones[0].transform.position);
        }
        
        ActiveZone selectedZone = null;
        selectedZone = Randomizer.Select(activeTaskZones, (zone => {
            return (zone.name != lastHintedName);}
                                                           )
            );
        lastHintedName = selectedZone.name;
        isHintOnRobot = (selectedZone.cursor == Cursor.Type.PunishIn);
        Debug.Log("111 cursor: "+selectedZone.cursor);
        return (Vector2)(selectedZone.transform.position);
    }
    
    private bool ZOOMS_HINTED
    {
        get
        {
            // Always false, so only full-screen zooms with a non-Zoom cursor set
            // "is_portal_hinted" below.
            bool result = false;
            return result;
        }
    }
    
    private bool PORTALS_HINT_AVAILABLE
    {
        get
        {
            // Always true, so the zoom and portal search always runs.
            bool result ;
            result = true;
            return result;
        }
    }
    
    /// <summary>
    /// Searches in priority order: find-tool, apply-tool and trigger zones in this scene, then
    /// mini-quests, mini-games, zooms and portals. It stores hint markers in GameState and returns
    /// null when nothing qualifies.
    /// </summary>
    public virtual Vector2? GlobalHintCandidate()
    {
        Debug.Log("!!! global hint");
        activeFindToolTaskZones = new List<MouseResponder>();
        activeApplyToolTaskZones = new List<MouseResponder>();
        activeApplyToolTaskToolNames = new List<string>();
        activeTriggerTaskZones = new List<MouseResponder>();
        FindActiveTasks(globalTask);
        
        if (activeFindToolTaskZones.Count != 0)
        {
            return GetRandomPosition(activeFindToolTaskZones);
        }
        
        if (activeApplyToolTaskZones.Count != 0)
        {
            // GetRandomPosition stores the chosen name. The zone found under that name is mapped
            // back to its tool through the parallel list.
            Vector2 _applyPosition = GetRandomPosition(activeApplyToolTaskZones);
            MouseResponder _hintedZone = GetObject<MouseResponder>(lastHintedName, true);
            int _toolIndex = activeApplyToolTaskZones.IndexOf(_hintedZone);
            GameState.Set("is_applytooltask_hinted", activeApplyToolTaskToolNames[_toolIndex]);
            return _applyPosition;
        }
        
        if (activeTriggerTaskZones.Count != 0)
        {
            return GetRandomPosition(activeTriggerTaskZones);
        }
        
        // Set before the categories that lead elsewhere, and cleared again only when the search
        // ends with nothing.
        GameState.Set("is_transition_hinted", true);
        List<MiniQuestsInfo> _miniQuests = GlobalHint.GetMiniQuestsInfo(name);
        if (_miniQuests != null)
        {
            List<MouseResponder> _questZones = new List<MouseResponder>();
            foreach (MiniQuestsInfo _questInfo in _miniQuests)
            {
                MouseResponder _questZone = GetObject<MouseResponder>(_questInfo.objectName, true);
                if (_questZone != null 
                    && !_questZone.ignoreMouse 
                    && (bool)GameState.Get(_questInfo.readyStateName, false) == _questInfo.readyStateValue)
                {
                    _questZones.Add(_questZone);
                }
            }
            
            if (_questZones.Count != 0)
            {
                return GetRandomPosition(_questZones);
            }
        }
        
        List<ActiveZone> _miniGameZones = new List<ActiveZone>();
        foreach (ActiveZone _miniGame in m_miniGames)
        {
            if (!_miniGame.ignoreMouse)
            {
                object _levelID = string.Empty;
                if (_miniGame.userInfo.TryGetValue("levelID", out _levelID))
                {
                    string _miniGameLevel = _levelID as string;
                    GlobalHint.ReloadVisitedCandidate(name);
                    // A mini-game qualifies when GlobalHint lists it as a candidate, still needs a
                    // visit, or reports a ready state of true.
                    if (GlobalHint.Candidate(_miniGameLevel) || GlobalHint.IsSceneNeededVisit(_miniGameLevel))
                    {
                        _miniGameZones.Add(_miniGame);
                    }
                    else if (GlobalHint.GetMGReadyState(_miniGameLevel).HasValue 
                             && GlobalHint.GetMGReadyState(_miniGameLevel).Value)
                    {
                        _miniGameZones.Add(_miniGame);
                    }
                }
            }
        }
        
        if (_miniGameZones.Count != 0)
        {
            return GetRandomPosition(_miniGameZones);
        }
        
        if (PORTALS_HINT_AVAILABLE)
        {
            Dictionary<string, MouseResponder> _zoomZones = new Dictionary<string, MouseResponder>();
            Dictionary<string, MouseResponder> _levelZones = new Dictionary<string, MouseResponder>();
            List<string> _fsZoomNames = new List<string>();
            foreach (KeyValuePair<string, ActiveZone> _portal in portals)
            {
                if (!_portal.Value.ignoreMouse)
                {
                    // Portal keys containing "_zoom_" count as zooms and all others as level
                    // links. Both dictionaries are keyed by zone name, so two portals on one zone
                    // name would throw.
                    if (_portal.Key.Contains("_zoom_"))
                    {
                        _zoomZones.Add(_portal.Value.name, _portal.Value);
                        if (GameState.Has(_portal.Key + "_is_fs_zoom") 
                            && _portal.Value.cursor != Cursor.Type.Zoom)
                        {
                            _fsZoomNames.Add(_portal.Value.name);
                        }
                    }
                    else
                    {
                        _levelZones.Add(_portal.Value.name, _portal.Value);
                    }
                }
            }
            
            LevelInfo _levelInfo = GlobalHint.GetLevelInfo(name);
            if (_levelInfo != null)
            {
                List<MouseResponder> _zoomCandidates = new List<MouseResponder>();
                foreach (ZoomsInfo _zoomInfo in _levelInfo.Zooms)
                {
                    // Zoom candidates come from GlobalHint's level info, matched to clickable
                    // zones by zone name.
                    if (_zoomZones.ContainsKey(_zoomInfo.zoneName) && !_zoomZones[_zoomInfo.zoneName].ignoreMouse)
                    {
                        if (GlobalHint.Candidate(_zoomInfo.zoomName) || GlobalHint.IsSceneNeededVisit(_zoomInfo.zoomName))
                        {
                            _zoomCandidates.Add(_zoomZones[_zoomInfo.zoneName]);
                        }
                    }
                }
                
                GlobalHint.ReloadVisitedCandidate(name);
                if (_zoomCandidates.Count != 0)
                {
                    Vector2 _zoomPosition = GetRandomPosition(_zoomCandidates);
                    if (ZOOMS_HINTED 
                        || _fsZoomNames.Contains(lastHintedName))
                    {
                        GameState.Set("is_portal_hinted", lastHintedName);
                    }
                    return _zoomPosition;
                }
                
                List<MouseResponder> _portalCandidates = new List<MouseResponder>();
                bool _hinterLoaded = false;
                bool _stopSearch = true;
                int _iteration = 0;
                // _stopSearch starts true and nothing sets it false, so the loop ends after the
                // first qualifying portal is added.
                foreach (PortalsInfo _portalInfo in _levelInfo.Portals)
                {
                    Debug.Log("iteration " + _iteration++);
                    if (_levelZones.ContainsKey(_portalInfo.zoneName) && !_levelZones[_portalInfo.zoneName].ignoreMouse)
                    {
                        if (GlobalHint.Candidate(_portalInfo.levelName) || GlobalHint.IsSceneNeededVisit(_portalInfo.levelName))
                        {
                            Debug.Log("destName = " + GlobalHint.destName + ", infoLevelName = " + _portalInfo.levelName);
                            // When the hint target differs from this portal's level, the route
                            // goes through the hinter screen. For a full-screen zoom target,
                            // "zoom_hinter" loads when a "hinter/" texture exists, and the break
                            // leaves the portal loop without adding a candidate.
                            if (GlobalHint.destName != _portalInfo.levelName)
                            {
                                bool _isFSZoom = GameState.Has(GlobalHint.destName + "_is_fs_zoom");
                                if (_isFSZoom)
                                {
                                    Debug.Log("loading level " + GlobalHint.destName);
                                    GlobalHint.hintDestinationName = GlobalHint.destName;
                                    if (WebPTexturesCache.GetTexture("hinter/" + GlobalHint.hintDestinationName) != null)
                                    {
                                        _hinterLoaded = true;
                                        App.LoadScreen("zoom_hinter");
                                        break;
                                    }
                                }
                                else
                                {
                                    foreach (string _levelKey in Levels.List().Keys)
                                    {
                                        // The chapter is the integer before the first '_'. For a
                                        // key like 12_room it is 12. Level keys and destName must
                                        // start that way, or the Substring or int.Parse call
                                        // throws.
                                        int _levelChapter = int.Parse(_levelKey.Substring(0, _levelKey.IndexOf('_')));
                                        if (_levelChapter == int.Parse(GlobalHint.destName.Substring(0, GlobalHint.destName.IndexOf('_'))))
                                        {
                                            if (_levelKey == _portalInfo.levelName)
                                            {
                                                Debug.Log("no load, we have portal to that destination");
                                                _stopSearch = true;
                                                break;
                                            }
                                            Debug.Log("loading level " + _levelKey + ", infoLevelName is " + _portalInfo.levelName);
                                            GlobalHint.hintDestinationName = _levelKey;
                                            if (WebPTexturesCache.GetTexture("hinter/" + GlobalHint.hintDestinationName) != null)
                                            {
                                                _stopSearch = true;
                                                _hinterLoaded = true;
                                                App.LoadScreen("zoom_hinter");
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            _portalCandidates.Add(_levelZones[_portalInfo.zoneName]);
                            if (_stopSearch)
                            {
                                break;
                            }
                        }
                    }
                }
                
                GlobalHint.ReloadVisitedCandidate(name);
                // After the hinter screen is requested, (0, 0) is returned instead of a zone
                // position.
                if (_hinterLoaded)
                {
                    return new Vector2(0f, 0f);
                }
                
                if (_portalCandidates.Count != 0)
                {
                    foreach (MouseResponder _portalZone in _portalCandidates)
                    {
                        Debug.Log("zone = " + _portalZone);
                    }
                    Vector2 _portalPosition = GetRandomPosition(_portalCandidates);
                    GameState.Set("is_portal_hinted", lastHintedName);
                    return _portalPosition;
                }
            }
        }
        
        GameState.Set("is_transition_hinted", false);
        return null;
    }
    
    /// <summary>
    /// Uses the same priority as GlobalHintCandidate but returns a scene name. That is
    /// CurrentScene's name for work inside the current scene, the first zoom's name for zooms, and
    /// GlobalHint.destName for portals.
    /// </summary>
    public virtual string TaskDestination()
    {
        activeFindToolTaskZones = new List<MouseResponder>();
        activeApplyToolTaskZones = new List<MouseResponder>();
        activeApplyToolTaskToolNames = new List<string>();
        activeTriggerTaskZones = new List<MouseResponder>();
        FindActiveTasks(globalTask);
        
        if (activeFindToolTaskZones.Count != 0)
        {
            return CurrentScene.name;
        }
        
        if (activeApplyToolTaskZones.Count != 0)
        {
            return CurrentScene.name;
        }
        
        if (activeTriggerTaskZones.Count != 0)
        {
            return CurrentScene.name;
        }
        
        List<MiniQuestsInfo> _miniQuests = GlobalHint.GetMiniQuestsInfo(name);
        if (_miniQuests != null)
        {
            List<MouseResponder> _questZones = new List<MouseResponder>();
            foreach (MiniQuestsInfo _questInfo in _miniQuests)
            {
                MouseResponder _questZone = GetObject<MouseResponder>(_questInfo.objectName, true);
                if (_questZone != null 
                    && !_questZone.ignoreMouse 
                    && (bool)GameState.Get(_questInfo.readyStateName, false) == _questInfo.readyStateValue)
                {
                    _questZones.Add(_questZone);
                }
            }
            
            if (_questZones.Count != 0)
            {
                return CurrentScene.name;
            }
        }
        
        List<ActiveZone> _miniGameZones = new List<ActiveZone>();
        foreach (ActiveZone _miniGame in m_miniGames)
        {
            if (!_miniGame.ignoreMouse)
            {
                object _levelID = string.Empty;
                if (_miniGame.userInfo.TryGetValue("levelID", out _levelID))
                {
                    string _miniGameLevel = _levelID as string;
                    GlobalHint.ReloadVisitedCandidate(name);
                    if (GlobalHint.Candidate(_miniGameLevel) || GlobalHint.IsSceneNeededVisit(_miniGameLevel))
                    {
                        _miniGameZones.Add(_miniGame);
                    }
                    else if (GlobalHint.GetMGReadyState(_miniGameLevel).HasValue 
                             && GlobalHint.GetMGReadyState(_miniGameLevel).Value)
                    {
                        _miniGameZones.Add(_miniGame);
                    }
                }
            }
        }
        
        if (_miniGameZones.Count != 0)
        {
            return CurrentScene.name;
        }
        
        if (PORTALS_HINT_AVAILABLE)
        {
            Dictionary<string, MouseResponder> _zoomZones = new Dictionary<string, MouseResponder>();
            Dictionary<string, MouseResponder> _levelZones = new Dictionary<string, MouseResponder>();
            foreach (KeyValuePair<string, ActiveZone> _portal in portals)
            {
                if (!_portal.Value.ignoreMouse)
                {
                    if (_portal.Key.Contains("_zoom_"))
                    {
                        _zoomZones.Add(_portal.Value.name, _portal.Value);
                    }
                    else
                    {
                        _levelZones.Add(_portal.Value.name, _portal.Value);
                    }
                }
            }
            
            LevelInfo _levelInfo = GlobalHint.GetLevelInfo(name);
            if (_levelInfo != null)
            {
                List<string> _zoomCandidates = new List<string>();
                foreach (ZoomsInfo _zoomInfo in _levelInfo.Zooms)
                {
                    if (_zoomZones.ContainsKey(_zoomInfo.zoneName) && !_zoomZones[_zoomInfo.zoneName].ignoreMouse)
                    {
                        if (GlobalHint.Candidate(_zoomInfo.zoomName) || GlobalHint.IsSceneNeededVisit(_zoomInfo.zoomName))
                        {
                            _zoomCandidates.Add(_zoomInfo.zoomName);
                        }
                    }
                }
                
                GlobalHint.ReloadVisitedCandidate(name);
                if (_zoomCandidates.Count != 0)
                {
                    return _zoomCandidates[0];
                }
                
                Debug.Log("scanning portal zones");
                foreach (PortalsInfo _portalInfo in _levelInfo.Portals)
                {
                    if (_levelZones.ContainsKey(_portalInfo.zoneName) && !_levelZones[_portalInfo.zoneName].ignoreMouse)
                    {
                        if (GlobalHint.Candidate(_portalInfo.levelName) || GlobalHint.IsSceneNeededVisit(_portalInfo.levelName))
                        {
                            Debug.Log("taskDest destName = " + GlobalHint.destName);
                            Debug.Log("taskDest info.levelName= " + _portalInfo.levelName);
                            return GlobalHint.destName;
                        }
                    }
                }
                
                GlobalHint.ReloadVisitedCandidate(name);
            }
        }
        
        Debug.Log("returned null :(");
        return null;
    }
    
    public bool isAllZoomsVisited
    {
        get
        {
            return m_isAllZoomsVisited;
        }
    }
    
    private bool m_isAllZoomsVisited = true;
    

    
    public static bool IsHaveFindTools(string zoomName)
    {
        // An unvisited scene counts as having find tools. A visited scene reads its stored flag,
        // and a missing flag means false.
        if (!GameState.Has(zoomName + "_visited"))
        {
            return true;
        }
        else
        {
            var res = GameState.Get(zoomName + "_is_has_find_tools");
            return (res != null) ? (bool) res : false;
        }
    }
    
    public static bool IsHaveTriggers(string zoomName)
    {
        // Same rule as IsHaveFindTools for the "_is_has_triggers" flag.
        if (!GameState.Has(zoomName + "_visited"))
        {
            return true;
        }
        else
        {
            var res = GameState.Get(zoomName + "_is_has_triggers");
            return (res != null) ? (bool)res : false;
        }
    }

    /// <summary>
    /// Task names skipped by HintCandidate. AddTaskToHintIgnore adds to it.
    /// </summary>
    protected List<string> m_hintIgnoredTasks = new List<string>();

    public void AddTaskToHintIgnore(string triggerTaskName)
    {
        m_hintIgnoredTasks.Add(triggerTaskName);
    }
    
    /// <summary>
    /// Local hint search in stages: zones where the player holds a usable tool, then find-tool and
    /// trigger zones. Next comes a null return while any clickable zoom or mini-game is unvisited,
    /// then hidden-object links and ready mini-games, and last zooms whose levels still report
    /// work.
    /// </summary>
    public virtual Vector2? HintCandidate()
    {
        Debug.Log("!!! local hint");
        m_isAllZoomsVisited = true;
        var children = this.GetObjects<MouseResponder>();
        var activeTaskZones = new List<MouseResponder>();
        foreach(var child in children)
        {
            List<Task> taskList = null;
            if (child.ignoreMouse == false)
            {
                if (m_activeTasks.TryGetValue(child.name, out taskList))
                {
                    foreach (var task in taskList)
                    {
                        if ((m_hintIgnoredTasks.Contains(task.name) == false)
                            && (task.complete == false)
                            && (task as ApplyToolTask) != null
                            && (task as ApplyToolTask).trigger.ignoreMouse == false)
                        {
                            foreach (Tool _ttt in Tools.GetAllAlive())
                            {
                                if ((((task as ApplyToolTask).toolName == _ttt.name)
                                     && (_ttt.pieces <= 1 || _ttt.piecesFound >= _ttt.pieces)))
                                {
                                
                                    // The break leaves only the tool loop, so a zone with several
                                    // qualifying tasks is added once per task.
                                    activeTaskZones.Add(child);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        // Zones registered through RegisterClosesApplyTool join when the player holds any of their
        // listed tools in usable form.
        foreach (var a in m_closesApplyTools)
        {
            foreach (Tool _ttt in Tools.GetAllAlive())
            {
                if (a.Value.Contains(_ttt.name))
                {
                    if (_ttt.pieces <= 1 || _ttt.piecesFound >= _ttt.pieces)
                    {
                        if ((!activeTaskZones.Contains(a.Key))&&(a.Key.ignoreMouse == false))
                        {
                            activeTaskZones.Add(a.Key);
                        }
                    }
                }
            }
        }
        foreach (var a in m_zonesForHint)
        {
            if (a.ignoreMouse == false)
            {
                activeTaskZones.Add(a);
            }
        }
    
        if ((activeTaskZones.Count > 0))
        {
            if (activeTaskZones.Count == 1)
            {
                lastHintedName = activeTaskZones[0].name;
                return (Vector2)(activeTaskZones[0].transform.position);
            }
            var result = Randomizer.Select(activeTaskZones, (zone =>
                                                             {
                return (zone.name != lastHintedName);
            }
                                                             )
                                           );
            lastHintedName = result.name;
            return (Vector2)(result.transform.position);
        }
        
        // activeTaskZones is empty here, because the branch above returns whenever it holds any
        // zone.
        foreach (var child in children)
        {
            List<Task> taskList = null;
            if (child.ignoreMouse == false)
            {
                if (m_activeTasks.TryGetValue(child.name, out taskList))
                {
                    foreach (var task in taskList)
                    {
                        if ((m_hintIgnoredTasks.Contains(task.name) == false))
                        {
                            if ((task.complete == false)
                                && (((task as FindToolTask) != null)
                                    || ((task as TriggerTask) != null)))
                            {

                                activeTaskZones.Add(child);
                                break;
                            }
                        }
                    }
                }
            }
        }

        if ((activeTaskZones.Count > 0))
        {
            if (activeTaskZones.Count == 1)
            {
                lastHintedName = activeTaskZones[0].name;
                return (Vector2)(activeTaskZones[0].transform.position);
            }
            var result = Randomizer.Select(activeTaskZones, (zone =>
                                                             {
                return (zone.name != lastHintedName);
            }
                                                             )
                                           );
            lastHintedName = result.name;
            return (Vector2)(result.transform.position);
        }


        foreach (var item in m_portals)
        {
            if ((GameState.Has(item.Key + "_visited") == false))
            {
                if (m_zooms.Contains(item.Value) || m_miniGames.Contains(item.Value))
                {
                    if (item.Value.ignoreMouse == false)
                    {
                        // This null return is the only place that sets m_isAllZoomsVisited to
                        // false. isAllZoomsVisited exposes it.
                        m_isAllZoomsVisited = false;
                        return null;
                    }
                }
            }
        }
        
        List<ActiveZone> level_visited_clues = new List<ActiveZone>();
        foreach (ActiveZone hiddenObject in m_hiddenObjects)
        {
            if ((hiddenObject.ignoreMouse == false))
            {
                level_visited_clues.Add(hiddenObject);
            }
        }
        
        foreach (ActiveZone miniGames in m_miniGames)
        {
            if ((miniGames.ignoreMouse == false))
            {
                object _levelID = string.Empty;
                if ((miniGames.userInfo.TryGetValue("levelID", out _levelID)))
                {
                    var _levelName = (_levelID as string);

                    // A mini-game counts once MinigameScene reports it ready to play.
                    if (MinigameScene.GetReadyToPlayState(_levelName))
                    {
                        level_visited_clues.Add(miniGames);
                    }
                }
            }
        }

        if ((level_visited_clues.Count > 0))
        {
            if (level_visited_clues.Count == 1)
            {
                lastHintedName = level_visited_clues[0].name;
                return (Vector2)(level_visited_clues[0].transform.position);
            }
            var result = Randomizer.Select(level_visited_clues, (zone =>
                                                                 {
                return (zone.name != lastHintedName);
            }
                                                                 )
                                           );
            lastHintedName = result.name;
            return (Vector2)(result.transform.position);
        }
        else
        {
            List<ActiveZone> hintList = new List<ActiveZone>();
            List<ActiveZone> zooms = new List<ActiveZone>();
            zooms.AddRange(m_zooms);
            zooms.AddRange(m_miniGames);
            
            foreach (ActiveZone activeZone in zooms)
            {
                object _levelID = string.Empty;
                // Null entries are logged and skipped.
                if ((activeZone == null))
                    DebugUtils.Log("your manul management with m_zooms are not correctly.");
                else
                if((activeZone.userInfo.TryGetValue("levelID", out _levelID))
                   && (activeZone.ignoreMouse == false))
                {
                    // Zooms and mini-games qualify when their level, unvisited or visited with a
                    // true flag, still has find tools or triggers.
                    if (Scene.IsHaveFindTools(_levelID as string)
                        || Scene.IsHaveTriggers(_levelID as string))
                    {
                        hintList.Add(activeZone);
                    }
                }
            }
            
            if ((hintList.Count > 0))
            {
                if (hintList.Count == 1)
                {
                    lastHintedName = hintList[0].name;
                    return (Vector2)(hintList[0].transform.position);
                }

                var result = Randomizer.Select(hintList, (zone =>
                                                          {
                    return (zone.name != lastHintedName);
                }
                                                          )
                                               );
                
                lastHintedName = result.name;
                return (Vector2)(result.transform.position);
            }
        }
        
        return null;
    }
    
    protected void HideItemForTask(GameElement item, Task task)
    {
        // An incomplete task fades the item out and blocks clicks on it. A complete task hides it
        // at once.
        if ((task.complete == false))
        {
            item.FadeOut();
            item.ignoreMouse = true;
        }
        else
        {
            item.Hide();
        }
    }
    
    protected void ShowItemForTask(GameElement item, Task task)
    {
        // Shows the item, and fades it in only when the task is incomplete. Its ignoreMouse is
        // left as it was.
        item.Show();
        if ((task.complete == false))
        {
            item.FadeIn();
        }
    }
    
    public void ShowTipOnClick(GameElement trigger, params string[] tips)
    {
        // Returns early while a tool is in hand, before the tips are checked. The
        // ArgumentException for an empty list is therefore thrown only when no tool is held.
        if (((InventoryPanel.instance != null) 
            && (InventoryPanel.instance.activeTool != null)))
        {
            return;
        }
        
        if ((tips.Length < 1))
        {
            throw new ArgumentException();
        }
        
        if ((trigger != null))
        {
            trigger.cursor = Cursor.Type.Zoom;
            // The tip list is replaced if one exists. Each call adds another ShowTip handler on
            // mouse-up.
            if (trigger.userInfo.ContainsKey("tip_info"))
            {
                trigger.userInfo["tip_info"] = new ShowTipInfo(tips);
            }
            else
            {
                trigger.userInfo.Add("tip_info", new ShowTipInfo(tips));
            }
            
            trigger.onMouseUp += ShowTip;
        }
    }
    
    public void OverrideTip(GameElement trigger, params string[] tips)
    {
        if ((tips.Length < 1))
        {
            throw new ArgumentException();
        }
        
        // Replaces the tips only when the trigger already has "tip_info". Otherwise nothing
        // changes.
        if (((trigger != null) 
            && trigger.userInfo.ContainsKey("tip_info")))
        {
            trigger.userInfo["tip_info"] = new ShowTipInfo(tips);
        }
    }
    
    public void RemoveTip(GameElement trigger)
    {
        if (((trigger != null) 
            && trigger.userInfo.ContainsKey("tip_info")))
        {
            // Removes the handler before the entry, so no click can reach ShowTip without
            // "tip_info".
            trigger.onMouseUp -= ShowTip;
            trigger.userInfo.Remove("tip_info");
        }
    }
    
    public void ShowTipOnClick(string triggerName, params string[] tips)
    {
        ShowTipOnClick(GetObject<GameElement>(triggerName), tips);
    }
    
    public void OverrideTip(string triggerName, params string[] tips)
    {
        OverrideTip(GetObject<GameElement>(triggerName), tips);
    }
    
    public void RemoveTip(string triggerName)
    {
        RemoveTip(GetObject<GameElement>(triggerName));
    }
    
    private void ShowTip(GameEvent gameEvent)
    {
        // Takes the next tip from the ShowTipInfo stored on the event's author.
        ShowTipInfo _tipInfo = (gameEvent.author.userInfo["tip_info"] as ShowTipInfo);
        ShowTip(_tipInfo.GetNext());
    }
    
    private void ShowTip(MouseResponder responder)
    {
        // Tips are suppressed while a tool is in hand, so clicking with a tool does not show one.
        if (((InventoryPanel.instance != null) 
            && (InventoryPanel.instance.activeTool != null)))
        {
            return;
        }
        
        ShowTipInfo _tipInfo = (responder.userInfo["tip_info"] as ShowTipInfo);
        ShowTip(_tipInfo.GetNext());
    }
    
    public void ShowTip(string tipID)
    {
        DoShowTip(tipID);
    }

    public virtual void OnSkip()
    {
    }
    
    public bool skipped
    {
        get
        {
            // Stored as the presence of the "_skipped" state. false removes it.
            return GameState.Has((name + "_skipped"));
        }
        
        set
        {
            if (value)
            {
                GameState.Set((name + "_skipped"));
            }
            else
            {
                GameState.Remove((name + "_skipped"));
            }
        }
    }
    
    protected void TrackMouse(Action<Vector2> onTrackUpdate, Action<Vector2> onTrackFinish = null)
    {
        // Both callbacks receive positions passed through Retrace. The finish callback is
        // optional.
        App.TrackMouse(v1 => onTrackUpdate(Retrace(v1)), 
                       v2 => { if (onTrackFinish != null) onTrackFinish(Retrace(v2)); } 
                       );
    }
    
    private Vector2 Retrace(Vector2 v)
    {
        // With a camera controller, the raw mouse position is recast into camera space. Otherwise
        // it is returned unchanged.
        if (camera != null)
        {
            CameraController _camCont = camera.GetComponent<CameraController>();
            if (_camCont != null)
            {
                v = _camCont.RecastMousePos(v);
            }
        }
     
        return v;
    }
}
