/*
 * Runs the river location: Awake hides every zone, layer and animation that depends on progress,
 * Start wires click tips, tool finds, tool uses and triggers, and ValidateLayers rebuilds what is
 * visible from GameState flags and the inventory in Tools. Most task callbacks play an animation
 * or movie and then set a flag and call ValidateLayers, so progress ends up in GameState rather
 * than in fields. Flags set by the box and cabine zoom scenes ("101_box_opened", "101_king_is_on")
 * are read here, and OnZoomClose revalidates when a zoom is left. ValidateLayers also starts the
 * king and Pharion sequences when their flags line up.
 */
using UnityEngine;

public class Scene_101_river : QuestScene 
{

	/// <summary>
	/// GameState keys that this scene sets and tests; the cabine zoom tests the literal
	/// "101_king_is_off", so that value must stay equal to GS_KING_IS_OFF.
	/// </summary>
	public const string GS_ROCKET_USED = "101_rockete_used";
	public const string GS_RAFT_USED = "101_raft_used";
	public const string GS_DIR_IDLE = "101_dir_idle";
    public const string GS_HILDA_TALK_1_FIN = "101_hilda_talk_1_finis";
	public const string GS_PHARION_TALK_1_FIN = "101_pharion_talk_1_finis";
	public const string GS_KING_IS_OFF = "101_king_is_off";



	[SerializeField] ActiveZone m_zoomBox;
	[SerializeField] ActiveZone m_zoomCabine;
	[SerializeField] ActiveZone m_zonePlate;
	[SerializeField] ActiveZone m_zoneFindPipe;
	[SerializeField] ActiveZone m_zoneDirijable;
	[SerializeField] ActiveZone m_zoneTransition102;
	[SerializeField] ActiveZone m_zoneNostramus;
	[SerializeField] ActiveZone m_zoneHilda;
	[SerializeField] ActiveZone m_zoneHilda2;
	[SerializeField] ActiveZone m_regionRiver;
	[SerializeField] ActiveZone m_regionUseBallon;
	[SerializeField] ActiveZone m_regionUseBoat;
	[SerializeField] ActiveZone m_regionUseNapkin;
	[SerializeField] ActiveZone m_zoneHildaIsFar;
	[SerializeField] ActiveZone m_zonePortTip;
	[SerializeField] ActiveZone m_zoneKingTip;
	[SerializeField] ActiveZone m_zoneKingOffTip;
	
	
	[SerializeField] Sprite m_layerBoxClosed;
	[SerializeField] Sprite m_layerBoxOpened;
	[SerializeField] Sprite m_layerRaft;
	[SerializeField] Sprite m_layerRocket;
	[SerializeField] GameContainer m_layerPipe;
	[SerializeField] GameContainer m_balloon29;
	[SerializeField] Sprite m_boat111;
	[SerializeField] Sprite m_layerOrnitopter;
	[SerializeField] CompositionSequence m_LodkaIdle5;
	[SerializeField] CompositionSequence m_Lodka6;
	[SerializeField] CompositionSequence m_panel3;
	[SerializeField] CompositionSequence m_dirigableIdle1;
	[SerializeField] CompositionSequence m_girlIDLE1;
	[SerializeField] CompositionSequence m_anim_zasnul;
	[SerializeField] CompositionSequence m_anim_prosnulsya;
	[SerializeField] CompositionSequence m_anim_MagPoyavlenie2;
	[SerializeField] CompositionSequence m_anim_MagIDLE4;

	[SerializeField] DreamscopeRegion m_dreamscopeRegionBridge;
	[SerializeField] DreamscopeRegion m_dreamscopeRegionHelicopter;
	[SerializeField] DreamscopeRegion m_dreamscopeRegionPharion;


	/// <summary>
	/// Leaves the scene in its start state; ValidateLayers at the end of Start reveals whatever the
	/// stored flags and tools allow. m_panel3 and m_anim_prosnulsya are only stopped, not hidden,
	/// so they stay visible on their stopped frame.
	/// </summary>
	public override void Awake() 
		
		{
			base.Awake();
			Debug.Log ("startLoc101");

			m_zoomCabine.Hide ();
			m_regionUseBallon.Hide ();
			m_regionUseBoat.Hide ();
			m_zoneTransition102.Hide ();
			m_zoneNostramus.Hide ();
			m_zoneHilda.Hide ();
			m_zoneHilda2.Hide ();
			m_zoneHildaIsFar.Hide ();
			m_zoneKingTip.Hide ();

			m_balloon29.Hide ();
			m_layerBoxOpened.Hide ();

			m_panel3.Stop ();
			m_Lodka6.StopAndHide ();
			m_LodkaIdle5.StopAndHide ();
			m_girlIDLE1.StopAndHide ();

			m_anim_MagPoyavlenie2.StopAndHide ();
			m_anim_MagIDLE4.StopAndHide ();

			m_layerOrnitopter.Hide ();

			m_anim_prosnulsya.Stop ();
			m_anim_zasnul.StopAndHide ();

		m_dreamscopeRegionBridge.Hide ();
		m_dreamscopeRegionHelicopter.Hide ();
		m_dreamscopeRegionPharion.Hide ();

	}
	
	public override void Start() 
	{
		base.Start();
		AudioSystem.StopMusic ();
		AudioSystem.PlayInternoise("101/101_internoise");

		// m_zoomCabine was hidden in Awake and is only shown after the plate is removed or the
		// king sequence ends without the cartridge held.
		CreateZoomLink(m_zoomBox, "101_zoom_box");
		CreateZoomLink(m_zoomCabine, "101_zoom_cabine");
		ShowTipOnClick(m_regionRiver, "101_river_tip");
		ShowTipOnClick(m_zonePortTip, "101_port_tip");

		// Uses += and chooses the tip on each click, so the text follows GS_PHARION_TALK_1_FIN as
		// it is when clicked. The zone itself is only shown once the king is off.
		m_zoneKingTip.onMouseClick += delegate(MouseResponder click)
		{
			if (GameState.Has(GS_PHARION_TALK_1_FIN))
			{
				ShowTip("101_king_tip");			
			}
			
			
			else
			{
				ShowTip("101_king_tip_no_pharion");
			}

		};
		
		AddFindToolTask("101_pipe", m_layerPipe.gameObject, m_zoneFindPipe, delegate(Task task)
		                {
			m_zoneFindPipe.Hide();
		});
		
		ShowTipOnClick(m_zoneHildaIsFar, "101_hilda_is_far_tip");
		
		ShowTipOnClick(m_zonePlate, "101_need_pipe");
		
		// The not-complete branch animates the plate removal and opens the cabine zoom when the
		// animation ends; the other branch rewinds m_panel3 and opens the zoom at once, reaching
		// the same end state.
		AddApplyToolTask("101_pipe", m_zonePlate, delegate(Task task) 
		                 {
			if (!task.complete) 
			{				
				m_zonePlate.Hide();
				m_panel3.Play();
				AudioSystem.PlaySound("101/101_remove_metal_plate", false);
				// Assigned with =, so this replaces any earlier finish handler on m_panel3.
				m_panel3.onFinish = delegate (CompositionSequence fin)
				{
					AudioSystem.StopSound("101/101_remove_metal_plate");
					m_zoomCabine.Show();
				};		
			}
			else
			{
				m_zonePlate.Hide();
				m_panel3.Rewind(true);
				m_zoomCabine.Show();
			}
		});
		
		ShowTipOnClick(m_regionUseBoat, "101_river_tip");
		
		// m_regionUseBoat is only shown by the hankie task, so the river chain is hankie, then
		// raft, then balloon, and only the balloon step sets GS_RAFT_USED.
		AddApplyToolTask("101_raft", m_regionUseBoat, delegate(Task task) 
		                 {
			m_regionUseBoat.Hide();
			AudioSystem.PlaySound("101/101_drop_boat_bag");
			m_boat111.Show();
			m_regionUseBallon.Show();


		});
		ShowTipOnClick(m_zoneDirijable, "101_need_rocket");
		
		// Which movie plays depends on GS_RAFT_USED. Only the no-boat handler shows the
		// ornithopter layer, but both set GS_ROCKET_USED and call ValidateLayers, which shows that
		// layer whenever the flag is set, so both paths end the same way.
		AddApplyToolTask("101_rocket",m_zoneDirijable, delegate(Task task) 
		                 {
			m_zoneDirijable.Hide();
			if (!task.complete) 
			{

				if (GameState.Has(GS_RAFT_USED)){

				PlayMovie("101_rocket_cutscene_boat", 12.2f, delegate {
					PlaySound("101/101_raketnica_video");
				}).onFinish = delegate {
					StopSound("101/101_raketnica_video");
					m_girlIDLE1.ShowAndPlay ();
					m_dreamscopeRegionBridge.Show ();
					Dreamscope.ShowChargedIfNeeded (this);
					m_zoneHildaIsFar.Show ();
					GameState.SetIfNot (GS_ROCKET_USED);
					ValidateLayers ();
				};
				} else 
				{
					PlayMovie("101_rocket_cutscene_no_boat", 12.2f, delegate {
						PlaySound("101/101_raketnica_video");
					}).onFinish = delegate {
						StopSound("101/101_raketnica_video");
						m_girlIDLE1.ShowAndPlay ();
						m_dreamscopeRegionBridge.Show ();
						Dreamscope.ShowChargedIfNeeded (this);
						m_zoneHildaIsFar.Show ();
						m_layerOrnitopter.Show ();
						GameState.SetIfNot (GS_ROCKET_USED);
						ValidateLayers ();
					};
				}
			}
			else
			{
				m_girlIDLE1.ShowAndPlay();
				m_dreamscopeRegionBridge.Show ();
				m_layerOrnitopter.Show ();
				m_zoneHildaIsFar.Show ();
				GameState.SetIfNot (GS_ROCKET_USED);
				ValidateLayers ();
			}
			Debug.Log ("rocket_used");
			// This runs right away, before any movie finishes, so on the animated paths
			// GS_ROCKET_USED is not yet set here; the onFinish handlers revalidate later.
			ValidateLayers();
		});
		// ValidateLayers shows m_zoneHilda only when both raft and rocket are used and the first
		// talk is not finished. The talk sets GS_HILDA_TALK_1_FIN, after which ValidateLayers
		// shows m_zoneHilda2 and the transition zone instead.
		AddTriggerTask(m_zoneHilda, delegate(Task task) 
		               {
			m_zoneHilda.Hide();
			
			if (!GameState.Has(GS_HILDA_TALK_1_FIN))
			{
				 PlayMovie("101_CE_hermengilda_dialog_1", 40.6f, "101_CE_hermengilda_dialog_1.srt",delegate {
					PlayVoice("101/101_CE_hermengilda_dialog_1_voice");
				}).onFinish = delegate {
					StopVoice("101/101_CE_hermengilda_dialog_1_voice");
				
					GameState.SetIfNot( GS_HILDA_TALK_1_FIN);
					ValidateLayers();
				};
				
			}
		});
		// Assigned with =, so clicking again just replays the short dialog and changes no state.
		m_zoneHilda2.onMouseClick = delegate(MouseResponder click)
		{
			PlayMovie("101_CE_hermengilda_dialog_2", 6.4f, "101_CE_hermengilda_dialog_2.srt",delegate {
					PlayVoice("101/101_CE_hermengilda_dialog_2_voice");
			}).onFinish = delegate {
					StopVoice("101/101_CE_hermengilda_dialog_2_voice");
			};
		};
				
		// Only reachable after the first Hilda talk. The next level loads when the flight movie
		// finishes.
		AddTriggerTask (m_zoneTransition102, delegate(Task task) {
			Movie mov = PlayMovie("101_perelet", 8f, delegate {
				PlaySound("101/101_ornitopter_fly");});
				mov.onFinish += delegate() {
					App.LoadLevel("102_port");
				};
		});
		
			ShowTipOnClick(m_regionUseBallon, "101_river_tip");
		
		// The animated branch shows the balloon, plays m_Lodka6, and on finish sets GS_RAFT_USED,
		// swaps to the idle loop m_LodkaIdle5 and moves the dreamscope from the bridge region to
		// the helicopter region. The other branch applies the same end state without the
		// animation.
		AddApplyToolTask("101_air_ballon", m_regionUseBallon, delegate(Task task) 
		                 {
			m_regionUseBallon.Hide();
			if (!task.complete) 
			{
				
				m_balloon29.Show();
				
				Debug.Log("start_air");
				m_Lodka6.ShowAndPlay();
				AudioSystem.PlaySound("101/101_boat", false);
				m_Lodka6.onFinish += delegate(CompositionSequence fin)
				{
					
					GameState.SetIfNot(GS_RAFT_USED);
					Debug.Log ("raft_used");
					m_Lodka6.Hide();
					m_balloon29.Show();
					m_LodkaIdle5.ShowAndPlay();
					m_dreamscopeRegionBridge.Hide ();
					m_dreamscopeRegionHelicopter.Show ();
					Dreamscope.ShowChargedIfNeeded(this);
					GameState.SetIfNot(GS_RAFT_USED);
					
					ValidateLayers();
				
					
				};
				
			}
			
			else
			
			{
				Debug.Log ("raft_used");
				m_Lodka6.Hide();
				m_balloon29.Show();
				m_LodkaIdle5.ShowAndPlay();
				m_dreamscopeRegionBridge.Hide ();
				m_dreamscopeRegionHelicopter.Show ();
				GameState.SetIfNot(GS_RAFT_USED);
				ValidateLayers();
			}
		});
	
		ShowTipOnClick(m_regionUseNapkin, "101_river_tip");
		
		// Both branches open m_regionUseBoat; only the not-complete branch adds "101_wet_hankie",
		// the tool the cabine zoom needs.
		AddApplyToolTask("101_hankie", m_regionUseNapkin, delegate(Task task) 
		                 {
			m_regionUseNapkin.Hide();
			m_regionUseBoat.Show();
			if (!task.complete) 
			{
				ToolFoundScreen.Show(Tools.Add("101_wet_hankie"), delegate(ToolFoundScreen tfs) 
				                     {
					InventoryPanel.Reload(true);
				});
			}
		});
		
		// Replays dialog 6 on each click; the zone appears once GS_PHARION_TALK_1_FIN is set.
		m_zoneNostramus.onMouseClick = delegate(MouseResponder click)
		{
			PlayMovie("101_CE_pharion_dialog_6", 6.5f, "101_CE_pharion_dialog_6.srt", delegate {
				PlayVoice("101/101_CE_pharion_dialog_6_voice");
			}).onFinish = delegate {
				StopVoice("101/101_CE_pharion_dialog_6_voice");

			};
		};
		
			
		// Runs after all tasks are registered so that stored flags can re-hide or re-show their
		// zones.
		ValidateLayers();
	}
	
	public override void OnLeave ()
				{
					base.OnLeave ();
		AudioSystem.StopInternoise();
				}

	/// <summary>
	/// Zoom scenes change flags and tools, such as opening the box or switching the king on, so the
	/// river rebuilds its layers on return.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom) 
	{
		base.OnZoomClose(zoom);
		
		ValidateLayers();
    }
	
	/// <summary>
	/// Rebuilds visibility from flags and tools on every call, and also starts timed sequences
	/// whose conditions hold. Blocks further down can undo earlier ones, so their order matters;
	/// for example, a set GS_HILDA_TALK_1_FIN hides m_zoneHildaIsFar after other blocks have shown
	/// it.
	/// </summary>
	public override void ValidateLayers()
	{
		base.ValidateLayers();
		
		// Each layer is visible exactly when Tools.Have reports that the tool is not held.
		m_layerRaft.visible = !Tools.Have("101_raft");
		m_layerRocket.visible = !Tools.Have("101_rocket_unloaded");
		
		// King sequence: play m_anim_prosnulsya with input blocked and the cabine zoom hidden,
		// then king dialog 1, then give "101_box_key". After the found screen closes, the
		// animation plays backwards; when it ends, input is unblocked, the king tip appears, and
		// the cabine zoom reopens unless the cartridge is held.
		if (GameState.Has("101_king_is_on")&& !GameState.Has(GS_KING_IS_OFF)) {
			m_anim_prosnulsya.Play();
			m_inputBlocker.Show();
			m_zoomCabine.Hide();
			m_anim_prosnulsya.onFinish = delegate (CompositionSequence fin) {
				 Movie mov = PlayMovie("101_king_dialog_1", 16.7f,"101_king_dialog_1.srt", delegate {
					PlayVoice("101/101_king_dialog_1_voice");
				});
				mov.onFinish += delegate() 
				{
					StopVoice("101/101_king_dialog_1_voice");
					m_inputBlocker.Hide();
					ToolFoundScreen.Show(Tools.Add("101_box_key"), delegate(ToolFoundScreen tfs) 
					                     {
						InventoryPanel.Reload(true);
							m_inputBlocker.Show();
							m_anim_prosnulsya.Rewind (true);
							// Setting the flag before the backward animation makes later
							// ValidateLayers calls skip this block instead of starting it again.
							GameState.SetIfNot(GS_KING_IS_OFF);
							m_anim_prosnulsya.PlayBackwards();
							m_anim_prosnulsya.onFinish = delegate (CompositionSequence fin3) {
							
							m_inputBlocker.Hide();
							
							if (!Tools.Have("101_cartridge"))
								{
								
									m_zoomCabine.Show();
								}
							
							m_zoneKingTip.Show ();
							m_anim_prosnulsya.Stop ();
							GameState.SetIfNot(GS_KING_IS_OFF);
							Debug.Log("кинг выключился");
								
							};
						
					});
				};
			};

		}
		
		// Once the raft is used, the plain river tip goes away.
		if (GameState.Has (GS_RAFT_USED) )
		{
		
		m_regionRiver.Hide();
		}
		
		// The flag is set by the box zoom when its lid animation ends or is skipped.
		if (GameState.Has("101_box_opened"))
		{
			m_layerBoxOpened.Show();
			m_layerBoxClosed.Hide();
		}
	

		
		// Swaps the far-away tip for the Hilda trigger until the first talk is done.
		if (GameState.Has (GS_RAFT_USED) && GameState.Has(GS_ROCKET_USED) && !GameState.Has(GS_HILDA_TALK_1_FIN)) 
		{
			Debug.Log ("transition_open");
			m_zoneHilda.Show();
			m_zoneHildaIsFar.Hide();
		}
		
		
		if (GameState.Has(GS_PHARION_TALK_1_FIN)) {
			m_anim_MagIDLE4.ShowAndPlay();
			m_dreamscopeRegionPharion.Show ();
		
		}

		if (GameState.Has(GS_DIR_IDLE)) 
		{
			m_dirigableIdle1.ShowAndPlay();

		}

			// Pharion appears 0.5 s after validation once the king is off and the raft is held.
			// The teleport animation leads to the idle loop and then, after another 1 s, to dialog
			// 5, which gives "101_amulet" and sets GS_PHARION_TALK_1_FIN. The flag is only set
			// when the dialog ends, so the condition still holds until then.
			if (GameState.Has(GS_KING_IS_OFF) && !GameState.Has(GS_PHARION_TALK_1_FIN) && Tools.Have("101_raft")) 
			{
			AddTimer(0.5f, delegate(Timer timer) 
				{
				m_inputBlocker.Show();
				m_anim_MagPoyavlenie2.ShowAndPlay();
					AudioSystem.PlaySound("101/101_teleport");
					m_anim_MagPoyavlenie2.onFinish = delegate (CompositionSequence fin) {
						m_anim_MagPoyavlenie2.StopAndHide();
						AudioSystem.StopSound("101/101_teleport");
						m_anim_MagIDLE4.ShowAndPlay();
					m_dreamscopeRegionPharion.Show ();
					AddTimer(1.0f, delegate(Timer timer_far_talk) {
                    PlayMovie("101_CE_pharion_dialog_5", 23.3f, "101_CE_pharion_dialog_5.srt",delegate {
						PlayVoice("101/101_CE_pharion_dialog_5_voice");
					}).onFinish = delegate {
						m_inputBlocker.Hide();
						StopVoice("101/101_CE_pharion_dialog_5_voice");
						ToolFoundScreen.Show(Tools.Add("101_amulet"));
						InventoryPanel.Reload(true);
						GameState.SetIfNot( GS_PHARION_TALK_1_FIN);
					Debug.Log ("pharion_1_talked");
					m_zoneNostramus.Show();
					};	
					
				});
				};
			});
			
			
		}

		// "101_zoom_cabine_disabled" is only read here; together with the king being off it
		// reveals the king tip.
		if (GameState.Has(GS_KING_IS_OFF) && GameState.Has("101_zoom_cabine_disabled"))
		{

		m_zoneKingTip.Show ();
		Debug.Log("zone_king_tip_enabled2");	
			
		}
		
		
		if (GameState.Has(GS_PHARION_TALK_1_FIN))
		{

		m_zoneNostramus.Show();
		}
		
		if (GameState.Has(GS_ROCKET_USED))
		{
			m_girlIDLE1.ShowAndPlay();
			m_layerOrnitopter.Show();
		}

		if (GameState.Has(GS_HILDA_TALK_1_FIN))
		
		{
			m_zoneHilda2.Show();
			m_zoneHildaIsFar.Hide();
			m_zoneTransition102.Show();
		}

		// Shows m_anim_prosnulsya rewound and stopped as a still, and reopens the cabine zoom
		// while the cartridge is still missing.
		if (GameState.Has(GS_KING_IS_OFF))
		{
			m_anim_prosnulsya.Show();
			m_anim_prosnulsya.Rewind (false);
			m_anim_prosnulsya.Stop ();
			Debug.Log ("King_is_sleep");

			if (!Tools.Have("101_cartridge"))
			{
				
			m_zoomCabine.Show();
			}
		}

		if (GameState.Has("101_zoom_cabine_disabled") && GameState.Has(GS_PHARION_TALK_1_FIN))
		
		{

			m_zoneKingTip.Show ();
			Debug.Log("zone_king_tip_enabled");
		}
		// Refreshes the dreamscope marker after all regions have been shown or hidden.
		Dreamscope.ShowChargedIfNeeded(this);
	}
	
	
	
}
