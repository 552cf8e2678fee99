/*
 * Base camera controller holding a serialized camera and virtual move, correction and lock hooks
 * whose defaults either do nothing or return their input unchanged.
 */
using UnityEngine;
 
public class CameraController : MonoBehaviourEx {
  [SerializeField]
  protected Camera m_thisCamera;
  public Camera camera {
    get { return m_thisCamera; }
    set { m_thisCamera = value; }
  }
  
  public virtual void MoveTo(Vector2 newPos) {}
  public virtual void MoveBy(Vector2 offset) {}
  public virtual void MoveBy2(Vector2 offset) {}
  public virtual Vector3 CorrectDestination(Vector3 destination) { return destination; }
  public virtual Vector2 RecastMousePos(Vector2 mp) { return mp; }
  public virtual void CorrectPos() {}
  public virtual void Lock() {}
  public virtual void Unlock() {}
}
