/*
 * Camera controller that pans by one-finger drag and zooms by pinch, keeping the camera inside
 * scroll bounds that widen as zoom grows. Start caches the base field of view or orthographic
 * size, and the zoom setter divides that base by the clamped zoom. DoUpdate reads input unless an
 * inventory tool is active or the mouse is tracked; LateUpdate clamps the position every frame and
 * clears the drag flag after a touch ends.
 */
using UnityEngine;


public class PanZoomCameraController : CameraController {
  const float SCROLL_ZONE_SIZE = 150.0f;
  const float SCROLL_SPEED = 10.0f;

  const float MIN_ZOOM = 1f;
  const float MAX_ZOOM = 1.5f;

  public bool isDragging = false;

  bool needResetIsDragging = false;
  /// <summary>
  /// Replaced in Start by the camera's local position; the scroll bounds are measured from this
  /// point.
  /// </summary>
  Vector3 m_startPos = new Vector3(960f, 540f, -9975f);

  Vector2 m_dragPos = Vector2.zero;

  float m_startZoom = 1f;
  [SerializeField]
  float m_minZoom = -1f;
  [SerializeField]
  float m_maxZoom = -1f;
  [SerializeField]
  float m_viewPortHeight = -1f;

  Vector3 m_panStartPos = Vector2.zero;
  [SerializeField]
  float m_scrollBoundsLeft, m_scrollBoundsRight, m_scrollBoundsTop, m_scrollBoundsBottom;
  float m_zoom = 1f;
  float m_baseFOV = -1f;
  float m_baseOrthographicSize = -1f;

  bool m_zoomLock = false;
  bool m_panLock = false;
  bool m_perspective = false;
    

  void Start() {
    m_thisCamera = gameObject.GetComponent<Camera>();
    
    m_startPos = transform.localPosition;
    m_perspective = !m_thisCamera.orthographic;
    if(m_perspective) {
      m_baseFOV = m_thisCamera.fov;
    } else {
      m_baseOrthographicSize = m_thisCamera.orthographicSize;
    }
    if(m_viewPortHeight < 0) {
      // Perspective uses half the UI view height, orthographic the orthographic size, which is
      // half the view height.
      m_viewPortHeight = m_perspective ? UI.viewSize.y/2 : m_baseOrthographicSize;
    }
    m_thisCamera.aspect = UI.viewSizeAspect;
  }
  
  public Vector3 startPos { get { return m_startPos; } }
  
  public float scrollBoundsLeft {
    get { return m_scrollBoundsLeft; }
    set { m_scrollBoundsLeft = value; }
  }

  public float scrollBoundsRight {
    get { return m_scrollBoundsRight; }
    set { m_scrollBoundsRight = value; }
  }

  public float scrollBoundsTop {
    get { return m_scrollBoundsTop; }
    set { m_scrollBoundsTop = value; }
  }

  public float scrollBoundsBottom {
    get { return m_scrollBoundsBottom; }
    set { m_scrollBoundsBottom = value; }
  }
  
  public float minZoom {
    get { return m_minZoom > 0 ? m_minZoom : MIN_ZOOM; }
    set { m_minZoom = value; }
  }

  public float maxZoom {
    get{ return m_maxZoom > 0 ? m_maxZoom : MAX_ZOOM; }
    set{ m_maxZoom = value; }
  }
  
  public float zoom {
    get { return m_zoom; }
    set {
      // With orthographic size 540 and zoom 1.5 the camera size becomes 360; nothing changes when
      // the clamped value equals the current zoom.
      float tempZoom = Mathf.Clamp(value, minZoom, maxZoom);
      if (m_zoom != tempZoom) {
        m_zoom = tempZoom;      
        if (m_perspective) 
        {
          m_thisCamera.fov = m_baseFOV / m_zoom;
        } 
        else
        {
          m_thisCamera.orthographicSize = m_baseOrthographicSize / m_zoom;
        }
      }
    }
  }
      
  public void LockZoom() {
    m_zoomLock = true;
  }

  public void UnlockZoom() {
    m_zoomLock = false;
  }

  public void LockPan() {
    m_panLock = true;
  }

  public void UnlockPan() {
    m_panLock = false;
  }

  public override void Lock() {
    LockZoom();
    LockPan();
  }

  public override void Unlock() {
    UnlockZoom();
    UnlockPan();
  }

  public override void MoveTo(Vector2 newPos) {
    // Keeps the current depth.
    MoveTo(new Vector3(newPos.x, newPos.y, transform.localPosition.z));
  }

  public void MoveTo(Vector3 newPos) {
    transform.localPosition = newPos;
    CorrectPos();
  }
          
  public override void MoveBy(Vector2 offset) {
    // Moves along the camera's own right and up axes, then clamps into bounds.
    transform.localPosition += transform.right * offset.x + transform.up * offset.y;
    CorrectPos();
  }

  public override void MoveBy2(Vector2 offset) {
    transform.localPosition += transform.right * offset.x + transform.up * offset.y;
    CorrectPos();
  }
  
  public override Vector2 RecastMousePos(Vector2 mp) {
    // Maps a screen point to scene space: with start (960,540), zoom 2 and camera at (1000,540),
    // point (1160,540) becomes (1100,540).
    mp.x -= m_startPos.x;
    mp.y -= m_startPos.y;
    mp.x /= m_zoom;
    mp.y /= m_zoom;
    mp.x += transform.localPosition.x;
    mp.y += transform.localPosition.y;
    return mp;
  }

  private void ScrollByFingerDrag() {
    // No panning while the inventory has a tool active or picked.
    if (GenericPanel<InventoryPanel>.instance) {
      if (GenericPanel<InventoryPanel>.instance.activeTool != null) {
        Debug.Log ("activeTool " + ( GenericPanel<InventoryPanel>.instance.activeTool.name ));
      }
      if (GenericPanel<InventoryPanel>.instance.activeToolIcon != null) {
        Debug.Log ("tool_picked " + ( GenericPanel<InventoryPanel>.instance.activeToolIcon.name ));
      }
      if (GenericPanel<InventoryPanel>.instance.activeTool != null || GenericPanel<InventoryPanel>.instance.activeToolIcon != null || GenericPanel<InventoryPanel>.instance.tool_picked) {
        return;
      }
    }

    // begining of drag reset
    if(UnityEngine.Input.touches [0].phase == TouchPhase.Began) {
      m_dragPos = Input.touchPositions [0];
      m_panStartPos = transform.localPosition;
    } 

    if(UnityEngine.Input.touches [0].phase == TouchPhase.Ended || UnityEngine.Input.touches [0].phase == TouchPhase.Canceled) {
      // The drag flag is cleared in LateUpdate, after this frame's updates.
      needResetIsDragging = true;
    } else if(UnityEngine.Input.touches [0].phase == TouchPhase.Moved) {

      Vector2 newDragPos = Input.touchPositions [0];
      Vector2 dragOffset = newDragPos - m_dragPos;

      // Negated so the scene follows the finger and divided by zoom: at zoom 2 a 100-pixel drag
      // moves the camera 50 units.
      MoveBy(-dragOffset/ zoom);
      m_dragPos = newDragPos;
      // Counts as dragging once the camera is more than 20 units from where the touch began.
      if (!isDragging && Vector3.Distance (m_panStartPos, transform.localPosition) > 20) {
        Debug.Log (">40");
        isDragging = true;
      }
    }
  }
      
  public override void DoUpdate(float timeDelta) {
    if (((GenericPanel<InventoryPanel>.instance) && (GenericPanel<InventoryPanel>.instance.activeTool != null)) || App.trackingMouse) {
      return;
    }

    if(!m_zoomLock) {

      if(Input.MultiTap(2)) {
        // The pinch factor scales the zoom stored here, which is reset only when Input.MultiTap(2)
        // is true.
        m_startZoom = zoom;
      }

      float gestureZoom, gestureAngle;
      if(App.ZoomGestur(out gestureZoom, out gestureAngle)) {
        zoom = m_startZoom * gestureZoom;
      }
    }

    
    if (!m_panLock && UnityEngine.Input.touchCount > 0)
    {
      ScrollByFingerDrag();
    }
  }

  void LateUpdate () {
    CorrectPos();
    if(needResetIsDragging) {
      needResetIsDragging = false;
      isDragging = false;
    }
  }
  /// <summary>
  /// Bounds grow with zoom: aspect 16/9, height 540, zoom 1.5 add 960 × (1 - 1/1.5) = 320; zoom 1
  /// adds nothing.
  /// </summary>
  public float leftBound {
    get {
      return m_scrollBoundsLeft + m_thisCamera.aspect * m_viewPortHeight * (1.0f - 1.0f/m_zoom);
    }
  }

  public float rightBound {
    get {
      return m_scrollBoundsRight + m_thisCamera.aspect * m_viewPortHeight * (1.0f - 1.0f/m_zoom);
    }
  }

  public float lowerBound {
    get {
      return m_scrollBoundsBottom + m_viewPortHeight * (1.0f - 1.0f/m_zoom);
    }
  }
  
  public float upperBound {
    get {
      return m_scrollBoundsTop + m_viewPortHeight * (1.0f - 1.0f/m_zoom);
    }
  }
  
  public override void CorrectPos()
  {
    transform.localPosition = m_startPos + CorrectOffset(m_startPos, transform.localPosition);
  }

  /// <summary>
  /// Splits the offset from the start point along the camera's right and up axes and limits each
  /// part's length by the bound for the side it points to; an angle under 90 degrees means the
  /// positive side.
  /// </summary>
  public override Vector3 CorrectDestination(Vector3 destination) {
    Vector3 destOffset = destination - m_startPos;
    Vector3 vertPortion = Vector3.Project(destOffset, transform.right);//offset in the right's direction
    if (Vector3.Angle(destOffset, transform.right)< 90 ) {
      vertPortion = Vector3.ClampMagnitude(vertPortion, rightBound);
    } else {
      vertPortion = Vector3.ClampMagnitude(vertPortion, leftBound);
    }

    Vector3 horisPortion = Vector3.Project(destOffset, transform.up);
    if (Vector3.Angle(destOffset, transform.up) < 90) {
      horisPortion = Vector3.ClampMagnitude(horisPortion, upperBound);
    } else {
      horisPortion = Vector3.ClampMagnitude(horisPortion, lowerBound);
    }

    return m_startPos + vertPortion + horisPortion;
  }

  /// <summary>
  /// Returns the clamped destination relative to the control point; CorrectPos passes the start
  /// point and adds it back.
  /// </summary>
  public Vector3 CorrectOffset(Vector3 controlPoint, Vector3 destination) {
    destination = CorrectDestination(destination);
    return destination - controlPoint;
  }
}
