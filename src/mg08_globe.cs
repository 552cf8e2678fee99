/*
 * Detects left clicks on the globe's sphere collider and turns the globe container about its up
 * axis when asked, notifying listeners. A fresh mouse press in DoUpdate raises OnMeshCast when
 * MeshCast reports a hit. RotateBy applies the turn and then raises onRotationGlobe.
 */
using System;
using UnityEngine;

public class mg08_globe : GameElement
{
    [SerializeField]
    Sprite m_book_layer;
    [SerializeField]
    GameElement m_globe_container;
    
    public Action<mg08_globe> OnMeshCast = null;
    public Action onRotationGlobe = null;
    public override void Awake()
    {
        base.Awake();
        animation.playAutomatically = false;
    }

    public bool MeshCast()
    {
        
        SphereCollider meshCollider = GetComponent<SphereCollider>();
        
        if (meshCollider != null)
        {
            RaycastHit hit;
            // The ray starts at z = -10000 and points along +Z. The cast length 11000 reaches z =
            // 1000, so only colliders between those depths under the cursor can be hit.
            Ray Ray_Out = new Ray(new Vector3(App.mousePosition.x, App.mousePosition.y, -10000), new Vector3(0, 0, 1));
         
            if(meshCollider.Raycast(Ray_Out, out hit, 11000))
            {
                return true;
            }
        }
        return false;
    }

    public void RotateBy(float t_angle)
    {   
        Debug.Log("rotateby angle " + t_angle);
        // Multiplying on the right turns the container about its own local up axis, and the turns
        // add up across calls.
        m_globe_container.transform.rotation *= Quaternion.AngleAxis(t_angle, Vector3.up);
        if (onRotationGlobe != null)
            onRotationGlobe();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (Input.GetMouseButtonDown(0))
        {
            if (MeshCast())
            {
                if (OnMeshCast != null)
                    OnMeshCast(this);
            }    
        }
    }

}
