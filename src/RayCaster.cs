/*
 * Component that only stores a camera reference behind a property.
 */
using UnityEngine;
 
public class RayCaster : MonoBehaviour {
  private Camera m_camera;
  
  public Camera camera {
    get { return m_camera; }
    set { m_camera = value; }
  }
}
