/*
 * Runs the rooftop location as a chain of steps. Installing the crossbow reveals the shoot zone,
 * shooting replaces the bridge layer with the turning mechanism and reveals the pull zone, and
 * pulling opens the exit to the main desk. Each trigger callback plays its animation when the task
 * is not yet complete and jumps to the end state when it is, so a revisit restores the same
 * layout. Music is stopped in favour of an ambient loop that OnLeave ends, and a weather vane
 * animates on hover.
 */
using System;
using UnityEngine;

public class Scene_27_roofs : QuestScene 
{
public const string GS_ARROW_APPLY = "27_bow_arrow_apply";
public const string GS_SPOOL_APPLY = "27_bow_spool_apply";
[SerializeField] ActiveZone m_zonePortal29MainDesk;
	[SerializeField] ActiveZone m_zonePortalBack;
    [SerializeField] ActiveZone m_zoneShoot;
    [SerializeField] ActiveZone m_zonePull;
    [SerializeField] ActiveZone m_zoneBridgeTip;
    [SerializeField] ActiveZone m_zoneFindBow;
    [SerializeField] ActiveZone m_zoneUseCrossbow;
    [SerializeField] ActiveZone m_zoneVane;


[SerializeField] Sprite m_rope0127;
[SerializeField] Sprite m_reelFake;
[SerializeField] Sprite m_reel12;
[SerializeField] Sprite m_rope01110;
[SerializeField] Sprite m_handleTwist9;
[SerializeField] Sprite m_thread11;
[SerializeField] Sprite m_thread214;
[SerializeField] Sprite m_thread225;
[SerializeField] Sprite m_bridge115;
[SerializeField] Sprite m_layerBow;
[SerializeField] Sprite m_thread13;
[SerializeField] Sprite m_rope0212;

[SerializeField] CompositionSequence m_povorot3;
[SerializeField] CompositionSequence m_vistrel4;
[SerializeField] CompositionSequence m_VaneMoving22;
	
	public override void Awake()
    {
        base.Awake();
        CreateLevelLink(m_zonePortal29MainDesk, "29_main_desk", Cursor.Type.MoveUp);
		m_returnLocationID = "28_enterpot";
		CreateLevelLink(m_zonePortalBack, "28_enterpot", Cursor.Type.MoveDown);
      
	    Debug.Log("startLoc27");
        // The shoot, pull and exit zones start hidden and are opened one after another by the
        // tasks in Start.
        m_zonePull.Hide();
        m_zoneShoot.Hide();
        m_zonePortal29MainDesk.Hide();

        m_vistrel4.StopAndHide();
        m_povorot3.StopAndHide();

        m_vistrel4.Stop();
        m_VaneMoving22.Stop();
	}

	public override void Start()
    {
        base.Start();
        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("27/27_internoise");
        ShowTipOnClick(m_zoneBridgeTip, "27_bridge_tip");
        // The finish handler is assigned with =, so repeated hovers replace it instead of stacking
        // it. The zone is hidden while the vane moves and shown again when it stops.
        m_zoneVane.onMouseEnter += enter => {
            m_zoneVane.Hide();
            m_VaneMoving22.Play();
            m_VaneMoving22.onFinish = fin =>{
                m_VaneMoving22.Stop();
                m_zoneVane.Show();

            };
        };


        AddFindToolTask("27_bow", m_layerBow.gameObject, m_zoneFindBow, task => {

            } );

        ShowTipOnClick(m_zoneUseCrossbow, "27_need_arcbalet");
        // Installing the crossbow swaps the rope and thread layers for the loaded crossbow, then
        // shows the shoot zone.
        AddApplyToolTask("27_crossbow", m_zoneUseCrossbow, task => {
              m_zoneUseCrossbow.Hide();
              m_vistrel4.Show();
              AudioSystem.PlaySound("27/27_install_arbalet");
              m_rope0212.Hide();
              m_zoneShoot.Show();
              m_thread13.Hide();
        } );


        AddTriggerTask(m_zoneShoot, task=>{

            m_zoneShoot.Hide();
            m_zoneBridgeTip.Hide();
            if(!task.complete)
            {
                m_vistrel4.Play();
                AudioSystem.PlaySound("27/27_shooting");
                // After the shot, the turning animation is shown but stopped, rewound with false,
                // until the pull step plays it.
                m_vistrel4.onFinish += shoot_ok =>
                {
                m_vistrel4.StopAndHide();
                m_bridge115.Hide();
                m_povorot3.Show();
                m_povorot3.Stop();
                m_povorot3.Rewind(false);
                m_zonePull.Show();
                };
            }
            else
            {
                m_vistrel4.Rewind(true);
                m_bridge115.Hide();
                m_povorot3.Show();
                m_povorot3.Stop();
                m_povorot3.Rewind(false);
                m_zonePull.Show();
            }
        });

        // Pulling plays the turn and shows the exit only when it finishes. A completed task
        // instead rewinds the turn with true and shows the exit at once.
        AddTriggerTask(m_zonePull, task=>{
            m_zonePull.Hide();
            if(!task.complete)
            {
                m_povorot3.Play();
                AudioSystem.PlaySound("27/27_rotate");
                m_povorot3.onFinish += finish =>
                {
                    m_zonePortal29MainDesk.Show();
                };
            }
            else
            {
                m_povorot3.Rewind(true);
                m_zonePortal29MainDesk.Show();
            }
        });
    }
    
		
	public override void OnLeave()
    {
		// Stops the ambient loop that Start began.
		base.OnLeave();
        AudioSystem.StopInternoise();
	}

	public override void OnZoomClose(ZoomScene zoom)
    {
		base.OnZoomClose(zoom);
		ValidateLayers();
	}
	
	public override void ValidateLayers()
    {
		base.ValidateLayers();

	}

}
