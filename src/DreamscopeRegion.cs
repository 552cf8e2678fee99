/*
 * Turns an area of the scene into a clickable region that reacts to the pointer only while the
 * Dreamscope is active and the region is visible. Each update raycasts the mouse against the
 * region's collider and reports entry and exit to Dreamscope. A mouse-up inside the region records
 * it as activated in GameState, also marking any paired region, then shows the tip and animation
 * and runs onShowDream. Activation is keyed by parent and object name, so both names must stay
 * stable.
 */
using UnityEngine;
using System;

public class DreamscopeRegion : GameElement
{
	[SerializeField]
	string m_tip = string.Empty;
    [SerializeField]
    CompositionSequence m_animation;
    [SerializeField]
    float m_yOffset;
    bool m_hidden;
	bool m_entered;
	bool m_pressed;

	private Action m_onShowDream;

	/// <summary>
	/// Example: parent "07_fisher" and name "dreamscope_region_crow" give
	/// "dsr_07_fisher_dreamscope_region_crow_activated", the key OnScopeClick also writes for the
	/// 06_channel boy crow region. The setter always stores true.
	/// </summary>
	public bool activated {
		get { return (bool)GameState.Get("dsr_" + parentElement.name + "_" + this.name + "_activated", false); }
		set { GameState.Set("dsr_" + parentElement.name + "_" + this.name + "_activated", true); }
	}

	public Action onShowDream{
		get { return this.m_onShowDream;}
		set { this.m_onShowDream = value;}
	}

	/// <summary>
	/// The animation stays stopped and hidden until a click plays it. After Awake, onShowDream is
	/// non-null unless it is later assigned null.
	/// </summary>
	public override void Awake()
    {
        base.Awake();
        if (m_animation)
        {
            m_animation.StopAndHide();
        }

        this.onShowDream += ()=>{
			Dreamscope.ShowChargedIfNeeded(Scene.CurrentScene);
		};
    }

	public override bool visible
	{
        get{ return !m_hidden; }
		set
		{
            // When m_hidden equals value, the requested visibility differs from the current one,
            // so only real changes flip the state and mouse handling and fire onToggleVisible.
            if (m_hidden == value)
			{
				m_hidden = !value;
				this.ignoreMouse = !value;
                if (onToggleVisible != null)
                {
                    onToggleVisible(this);
                }
			}
		}
	}

	public string tip
	{
		get { return m_tip; }
		set { m_tip = value; }
	}

	/// <summary>
	/// Draws the collider's x/y rectangle from corners at plus or minus half its size, moved to
	/// world space with the object's transform.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		BoxCollider col = GetComponent<BoxCollider>();
		if(col != null)
		{
			Vector3 ld = col.size;
			Vector3 lu = col.size;
			Vector3 ru = col.size;
			Vector3 rd = col.size;

			ld.Scale(new Vector3(-0.5f,-0.5f,1f));
			lu.Scale(new Vector3(-0.5f,0.5f,1f));
			ru.Scale(new Vector3(0.5f,0.5f,1f));
			rd.Scale(new Vector3(0.5f,-0.5f,1f));

			ld = this.transform.TransformPoint(ld);
			lu = this.transform.TransformPoint(lu);
			ru = this.transform.TransformPoint(ru);
			rd = this.transform.TransformPoint(rd);

			Gizmos.DrawLine(ld,lu);
			Gizmos.DrawLine(lu,ru);
			Gizmos.DrawLine(ru,rd);
			Gizmos.DrawLine(rd,ld);
		}
	}
	public override void DoUpdate(float timeDelta)
	{
        base.DoUpdate(timeDelta);
        if (Dreamscope.activated && this.visible)
		{
			// m_entered makes entry and exit edge-triggered, so Found and StopFounding run once
			// per crossing rather than every frame.
			if(!m_entered && this.MeshCast(this.gameObject,App.mousePosition2D))
			{
				this.OnScopeEnter();
			}

			if(m_entered && !this.MeshCast(this.gameObject,App.mousePosition2D))
			{
				this.OnScopeLeave();
			}

			// The click sets m_pressed, and the next frame without a mouse-up clears it, so one
			// release yields one click.
			if(m_entered && Input.GetMouseButtonUp(0) && !m_pressed)
			{
				this.OnScopeClick();
			}

			if(m_pressed && !Input.GetMouseButtonUp(0))
			{
				m_pressed = false;
			}
		}
	}

	private void OnScopeEnter()
	{
		Dreamscope.Found();
		m_entered = true;
	}

	private void OnScopeLeave()
	{
		Dreamscope.StopFounding();
		m_entered = false;
	}

	private void OnScopeClick()
	{
		this.activated = true;
		// Linked regions in paired scenes are activated together by writing the partner's
		// GameState key directly.
		if( this.parentElement.name == "06_channel" && this.name == "dreamscope_region_boy_crow" ){
			GameState.Set("dsr_07_fisher_dreamscope_region_crow_activated", true);
		}
		if( this.parentElement.name == "06_channel" && this.name == "dreamscope_crow_2" ){
			GameState.Set("dsr_06_zoom_buoy_dreamscope_region_activated", true);
		}

		if( this.parentElement.name == "07_fisher" && this.name == "dreamscope_region_crow" ){
			GameState.Set("dsr_06_channel_dreamscope_region_boy_crow_activated", true);
		}
		if( this.parentElement.name == "06_zoom_buoy" && this.name == "dreamscope_region" ){
			GameState.Set("dsr_06_channel_dreamscope_crow_2_activated", true);
		}

		////  BLOCKHOUSE PHONEBOOTH DREAM   //////////////////////////
		if( this.parentElement.name == "15_blockhouse" && this.name == "dreamscope_region_stop" ){
			GameState.Set("dsr_16_phone_dreamscope_region_stop_activated", true);
		}
		if( this.parentElement.name == "15_blockhouse" && this.name == "dreamscope_region_phone" ){
			GameState.Set("dsr_16_phone_dreamscope_region_phone_activated", true);
		}

		if( this.parentElement.name == "16_phone" && this.name == "dreamscope_region_stop" ){
			GameState.Set("dsr_15_blockhouse_dreamscope_region_stop_activated", true);
		}
		if( this.parentElement.name == "16_phone" && this.name == "dreamscope_region_phone" ){
			GameState.Set("dsr_15_blockhouse_dreamscope_region_phone_activated", true);
		}

		// scene is null when the top screen is not a Scene, and the tip is then skipped.
		Scene scene = App.screenStack.Top() as Scene;
		Dreamscope.checkUnvisitedRegions (scene);
		if(!string.IsNullOrEmpty(m_tip) && scene != null)
			scene.ShowTip(m_tip);
        Dreamscope.ShowAnimation(m_animation, m_yOffset);
        m_pressed = true;

		if (m_onShowDream != null){
			m_onShowDream();
		}
	}

	/// <summary>
	/// The ray starts at z = -10000 and runs 11000 units toward +z, so a collider surface under the
	/// mouse between z -10000 and 1000 counts. An object without a Collider returns false.
	/// </summary>
	private bool MeshCast(GameObject obj,Vector3 mousePos)
	{
		Collider meshCollider = obj.GetComponent<Collider>();
		if(meshCollider != null)
		{
			RaycastHit hit;
			Ray ray = new Ray(new Vector3(mousePos.x,mousePos.y,-10000f),new Vector3(0f,0f,1f));
			if(meshCollider.Raycast(ray,out hit,11000f))
			{
				return true;
			}
		}

		return false;
	}
}
