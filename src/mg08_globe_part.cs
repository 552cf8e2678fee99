/*
 * Represents one clickable globe region that lights up when switched on and reports deliberate
 * clicks through OnMeshCast. Awake gives each part its own material copy, so recolouring one part
 * leaves the others alone. DoUpdate fires onClick at once on a press that hits the mesh and
 * records the press point. OnMeshCast then fires after a still hold longer than 0.2 s, or on a
 * release at the exact press point.
 */
using System;
using UnityEngine;

public class mg08_globe_part : GameElement 
{
    public bool isSwichOn {
        get { return m_isSwichOn; }
    }
    Vector3 m_start_pos = Vector3.zero;
    bool m_isSwichOn = false;
    float m_spend_time = 0.0f;
    public Action onClick  = null;
    public int m_index = 0;
    public Action<mg08_globe_part> OnMeshCast = null;
    public override void Awake()
    {
        base.Awake();
		renderer.material = (Material)Material.Instantiate(renderer.material);
    }

	public void SwitchOn(bool on)
    {   
        m_isSwichOn = on;
        if (on)
        {
            renderer.material.color = Color.white;
            renderer.material.SetFloat("_Shininess", 0.5f);
        }
        else
        {
            renderer.material.SetFloat("_Shininess", 0.0f);
            renderer.material.color = new Color (129f/255f, 129f/255f, 129f/255f);
        }
	}
    public bool MeshCast()
    {
        MeshCollider meshCollider = GetComponent<MeshCollider>();
        if (meshCollider != null)
        {
            RaycastHit hit;
            Ray Ray_Out = new Ray(new Vector3(App.mousePosition.x, App.mousePosition.y, -10000), new Vector3(0, 0, 1));
         
            if(meshCollider.Raycast(Ray_Out, out hit, 11000))
            {                                   
                return true;
            }
        }
        return false;
    }
    
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (Input.GetMouseButtonDown(0))
        {
            if (MeshCast())
            {
                if (onClick != null)
                    onClick();
                m_start_pos = App.mousePosition;
            }    
        }
        if(Input.GetMouseButton(0))
        {
            // A zero m_start_pos means no press is recorded on this part, so the hold timer only
            // runs for presses that began on it.
            if ( m_start_pos != Vector3.zero)
            {
                m_spend_time += timeDelta;
            }
            if (m_spend_time > 0.2f)
            {
                m_spend_time = 0.0f;
                // The check uses 2D distance. For example, a press at (100,200) with the cursor at
                // (106,208) gives exactly 10, which fails the < 10 test. Clearing m_start_pos
                // afterwards stops the timer, so one hold fires only once.
                if (Vector2.Distance(m_start_pos, App.mousePosition2D)<10)
                {
                    if (OnMeshCast != null)
                        OnMeshCast(this);
                    m_start_pos = Vector3.zero;
                }
            }
        }
        if(Input.GetMouseButtonUp(0))
        {
            // Exact vector equality is used, so any cursor movement between press and release
            // skips the event.
            if (m_start_pos == App.mousePosition)
            {
                if (OnMeshCast != null)
                        OnMeshCast(this);
            }
            m_start_pos = Vector3.zero;
            m_spend_time = 0.0f;
        }
    }
}
