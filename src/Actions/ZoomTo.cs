/*
 * An interval action that animates a PanZoomCameraController's zoom in a straight line from its
 * value at start to a target. Create or InitWithDuration stores the target; StartWithTarget reads
 * the start zoom from the target's controller and stores the difference; Update sets the zoom from
 * its time argument and then re-clamps the camera position.
 */
using UnityEngine;


namespace Actions {
  public class ZoomTo : ActionInterval {

    //
    // Fields
    //
    protected float m_endZoom;
    protected float m_startZoom;
    protected float m_delta;
    PanZoomCameraController m_pzTarget;

    //
    // Methods
    //
    public ZoomTo() {
    }

    float GetZoom() {
      return m_pzTarget.zoom;
    }
    
    protected virtual void SetZoom(float zoom) {
      m_pzTarget.zoom = zoom;
    }
    
    public bool InitWithDuration(float duration, float zoom) {
      if (base.InitWithDuration(duration)) {
        this.m_endZoom = zoom;
        return true;
      }
      return false;
    }

    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      if (m_target != null) {
        m_pzTarget = m_target.GetComponent<PanZoomCameraController>();
        this.m_startZoom = GetZoom();
        this.m_delta = m_endZoom - m_startZoom;
      }
    }
    
    public override void Update(float time) {
      if (m_target != null) {
        // Time 0 gives the start zoom and 1 the target: from 1 to 1.5, time 0.5 gives 1.25; the
        // zoom setter still clamps to the controller's range.
        SetZoom(m_startZoom + this.m_delta * time);
        // A new zoom changes the scroll bounds, so the position is clamped again.
        m_pzTarget.CorrectPos();
      }
    }
    
    private void Copy (ZoomTo action) {
      base.Copy(action);
      action.InitWithDuration(this.duration, this.m_endZoom);
    }

    public static ZoomTo Create(float duration, float targetZoom) {
      ZoomTo tempZoom = new ZoomTo(); 
      tempZoom.InitWithDuration(duration, targetZoom);
      return tempZoom;
    }
  }
}
