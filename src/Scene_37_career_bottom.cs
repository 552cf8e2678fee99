/*
 * Runs a quest location whose zones, animations and dreamscope regions follow a chain of GameState
 * flags. Awake creates the portal and zoom links and hides everything that depends on progress.
 * Start registers hints, tips, click handlers and one-shot tasks, then calls ValidateLayers, which
 * shows what the current flags allow; it runs again after cutscenes and when a zoom closes. Most
 * task callbacks either play a cutscene and apply the end state in onFinish, or, when
 * task.complete is already true, apply that state at once. The stages run: Pharion's magic, dialog
 * 5, dagger taken, Marcus appears, Marcus frozen, then the dagger finishes the game.
 */
using UnityEngine;

public class Scene_37_career_bottom : QuestScene {
	/// <summary>
	/// GameState keys for this location's stages; ValidateLayers reads the enabled, ice, magic and
	/// dialog-5 flags to decide what to show.
	/// </summary>
	public const string GS_PHARIONIS_DIALOG_5_COMPLETE = "37_pharion_dialog_5_complete";
	public const string GS_MARCUS_ENABLED = "37_marcus_enabled";
	public const string GS_MARCUS_STAFF = "37_marcus_staff";
	public const string GS_MARCUS_IS_ICE = "37_marcus_is_ice";
	public const string GS_PIRAT_CARRER_DISABLE = "37_pirat_carrer_disabled";
	public const string GS_PHARION_MAKED_MAGIC = "37_pharion_maked_magic";
	
	[SerializeField]
	private ActiveZone m_zonePortal38MagicMachine;
	[SerializeField]
	private ActiveZone m_zonePortal39Tent;
	[SerializeField]
	private ActiveZone m_zonePortalBack;
	[SerializeField]
	private ActiveZone m_zonePortalBackTip;
	[SerializeField]
	private ActiveZone m_zoneZoomSheme;
	[SerializeField]
	private ActiveZone m_zoneZoomDagger;
	
	[SerializeField]
	private ActiveZone m_zoneBenny;
	[SerializeField]
	private ActiveZone m_regionLadderTip;
	[SerializeField]
	private ActiveZone m_regionLadderTip2;

	[SerializeField]
	private ActiveZone m_zoneMarcus;
	[SerializeField]
	private ActiveZone m_zonePharion;
	[SerializeField]
	private ActiveZone m_zonePharionDagger;
	[SerializeField]
	private ActiveZone m_zonePharionDaggerFinal;
	[SerializeField]
	private ActiveZone m_zoneMarcusStaff;
	[SerializeField]
	private ActiveZone m_zonePharionStuff;
	[SerializeField]
	private ActiveZone m_zonePharionStart;
	[SerializeField]
	private ActiveZone m_zonePharionAftrestart;
	[SerializeField]
	private ActiveZone m_zoneStart_CS_Piratsha;
	[SerializeField]
	private ActiveZone m_zoneMarcusFreesingTip;
	[SerializeField]
	private ActiveZone m_zoneAlthar;
	
	[SerializeField]
	private ActiveZone m_zoneStartCutscenePharionKolduet;
	
	[SerializeField]
	private Sprite m_zoom021;
	[SerializeField]
	private Sprite m_zoom022;
	[SerializeField]
	private Sprite m_zoom023;
	[SerializeField]
	private Sprite m_posoh5;
	
	[SerializeField]
	private GameContainer m_zamorojenyi1;
	
	[SerializeField]
	private CompositionSequence m_MaliwIDLE3;
	[SerializeField]
	private CompositionSequence m_SoldatIDLE13;
	
	[SerializeField]
	private CompositionSequence m_AdmiralPalatka8;
	[SerializeField]
	private CompositionSequence m_PiratwaIDLE9;
	
	[SerializeField]
	private CompositionSequence m_MarcusIDLE1;
	
	[SerializeField]
	private CompositionSequence m_IDLEMag3;
	[SerializeField]
	private CompositionSequence m_IDLE_Magik2;
	
	[SerializeField]
	private DreamscopeRegion m_dreamscopeRegionStop;
	[SerializeField]
	private DreamscopeRegion m_dreamscopeRegionAmulet;
	[SerializeField]
	private DreamscopeRegion m_dreamscopeRegionBed;
	[SerializeField]
	private DreamscopeRegion m_dreamscopeRegionMarcusDagger;
	[SerializeField]
	private DreamscopeRegion m_dreamscopeRegionPharionDagger;
	[SerializeField]
	private DreamscopeRegion m_dreamscopeRegionFrozen;
	

	public override void Awake () {
		base.Awake();
		// Before Marcus has appeared, the return target is the ogre location; after that,
		// m_returnLocationID keeps whatever base.Awake set.
		if(!GameState.Has(GS_MARCUS_ENABLED))
		{
			m_returnLocationID = "36_ogre";
		}
		CreateLevelLink(m_zonePortal38MagicMachine,"38_magic_machine",Cursor.Type.MoveUp);
		CreateLevelLink(m_zonePortal39Tent,"39_tent",Cursor.Type.MoveUp);
		CreateLevelLink(m_zonePortalBack,"36_ogre",Cursor.Type.MoveDown);
		
		CreateZoomLink(m_zoneZoomSheme,"37_zoom_scheme");
		CreateZoomLink(m_zoneZoomDagger,"37_zoom_dagger");
		Debug.Log("startLoc37");
		// Every progress-dependent zone, sprite and sequence starts hidden, and task callbacks and
		// ValidateLayers show them again, so a new conditional element needs both a hide here and
		// a show rule there.
		m_zonePortal38MagicMachine.Hide();
		m_zoneMarcusStaff.Hide();
		m_zoneZoomSheme.Hide();
		m_zonePortal39Tent.Hide();
		m_AdmiralPalatka8.StopAndHide();
		m_MarcusIDLE1.StopAndHide();
		m_dreamscopeRegionMarcusDagger.Hide();
		m_IDLEMag3.StopAndHide();
		m_dreamscopeRegionPharionDagger.Hide();
		m_dreamscopeRegionFrozen.Hide();
		m_zoneMarcus.Hide();
		m_zonePharion.Hide();
		m_zonePharionDaggerFinal.Hide();
		m_zoneZoomDagger.Hide();
		m_zonePharionDagger.Hide();
		m_zonePharionStart.Hide();
		m_zonePharionAftrestart.Hide();
		m_zonePharionStuff.Hide();
		m_zoom022.Hide();
		m_zoom023.Hide();
		m_zamorojenyi1.Hide();
		m_zoneStartCutscenePharionKolduet.Hide();
		m_zoneMarcusFreesingTip.Hide();
		m_zonePortalBackTip.Hide();
		
	}
	public override void Start () {
		base.Start();

		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("37/37_internoise");
		AudioSystem.PlaySound("37/37_fireplace_portal_loop", true);
		// The knife and strings hints use SetIfNot, while the magic hint is set to false on every
		// Start; each is bound to the zone where its mini-quest is done.
		GameState.SetIfNot("mq_37_need_to_take_knife", true);
		GlobalHint.RegisterMiniQuestInfo(name, m_zoneZoomSheme.name, "mq_37_need_to_take_knife");
		GameState.SetIfNot("mq_37_need_to_take_strings", true);
		GlobalHint.RegisterMiniQuestInfo(name, m_zonePortal39Tent.name, "mq_37_need_to_take_strings");
		GameState.Set("mq_37_need_to_make_magic", false);
		GlobalHint.RegisterMiniQuestInfo(name, m_zoneStartCutscenePharionKolduet.name, "mq_37_need_to_make_magic");

		// IngamePanel.instance can be null, so goal 12,2 is completed only when the panel exists;
		// the Benny task completes the same goal again.
		if (IngamePanel.instance != null)
		{
			IngamePanel.instance.CompleteGoal(12,2);
		}
		
		ShowTipOnClick(m_zoneAlthar,"37_althar_tip");
		ShowTipOnClick(m_regionLadderTip,"37_ladder_tip");
		ShowTipOnClick(m_regionLadderTip2,"37_ladder_tip");
		ShowTipOnClick(m_zoneBenny,"37_benny_tip");
		ShowTipOnClick(m_zoneMarcusFreesingTip,"37_marcus_freezing_tip");
		ShowTipOnClick(m_zonePortalBackTip,"37_portal_back_closed_tip");
		
		// task.complete being true means the task finished on an earlier visit, so the else branch
		// must leave the scene in the same state that the cutscene's onFinish reaches.
		AddTriggerTask(m_zoneStart_CS_Piratsha,delegate(Task task) {
			m_zoneStart_CS_Piratsha.Hide();
			if (task.complete == false)
			{
				m_PiratwaIDLE9.StopAndHide();
				m_dreamscopeRegionBed.Hide();
				Dreamscope.ShowChargedIfNeeded(this);
				m_AdmiralPalatka8.ShowAndPlay();
				AudioSystem.PlaySound("37/37_CUT_video_Trans_i_uhod_v_palatku", false);
			
				// The scheme zoom and the tent portal open only after the tent sequence finishes,
				// not when it starts.
				m_AdmiralPalatka8.onFinish += delegate(CompositionSequence fin) {
					m_zoneZoomSheme.Show();
					m_zonePortal39Tent.Show();
				};
			}
			else
			{
				m_PiratwaIDLE9.Hide();
				m_dreamscopeRegionBed.Hide();
				m_AdmiralPalatka8.StopAndHide();
				m_zoneZoomSheme.Show();
				m_zonePortal39Tent.Show();
			}
		});
		AddApplyToolTask("39_transformation_amilet",m_zoneBenny,delegate(Task task) {
			// The tips, the target and the amulet region are hidden before the cutscene so the
			// zone cannot be used again while it plays.
			m_regionLadderTip.Hide();
			m_regionLadderTip2.Hide();
			m_zoneBenny.Hide();
			m_dreamscopeRegionAmulet.Hide();
			if (task.complete == false)
			{
				// The delegate given to PlayMovie starts the cutscene sound; onFinish stops it and
				// applies the end state that the else branch applies without the movie.
				PlayMovie("37_pirat_uhodit_1",12.5f,delegate() {
					PlaySound("37/37_CUT_video_malysh_proganjaet_pirata",false);
				}).onFinish = delegate() {
					StopSound("37/37_CUT_video_malysh_proganjaet_pirata");
					m_MaliwIDLE3.StopAndHide();
					m_SoldatIDLE13.StopAndHide();
					m_dreamscopeRegionStop.Hide();
					m_zonePortal38MagicMachine.Show();
					GameState.SetIfNot(GS_PIRAT_CARRER_DISABLE);
					if (IngamePanel.instance != null)
					{
						IngamePanel.instance.CompleteGoal(12,2);
					}
					// The rate screen is offered only after the live cutscene, not on the replay
					// branch, and only while app_is_rated is absent.
					if (!AppState.Has("app_is_rated"))
					{
						App.LoadScreen("rate_screen");
					}
				};
			}
			else
			{
				StopSound("37/37_CUT_video_malysh_proganjaet_pirata");
				m_MaliwIDLE3.StopAndHide();
				m_SoldatIDLE13.StopAndHide();
				m_dreamscopeRegionStop.Hide();
				m_zonePortal38MagicMachine.Show();
				GameState.SetIfNot(GS_PIRAT_CARRER_DISABLE);
				if (IngamePanel.instance != null)
				{
					IngamePanel.instance.CompleteGoal(12,2);
				}
			}
		},false);
		
		AddTriggerTask(m_zoneStartCutscenePharionKolduet,delegate(Task task) {
			m_zoneStartCutscenePharionKolduet.Hide();
			// Start restarts the fireplace loop on every visit, so ValidateLayers stops it again
			// once the magic is done, until Marcus appears.
			if (task.complete == false)
			{
				AudioSystem.StopSound("37/37_fireplace_portal_loop");
				PlayMovie("37_pharion_kolduet_1",6.7f,delegate() {
					PlaySound("37/37_pharion_kolduet_1",false);
				}).onFinish = delegate() {
					StopSound("37/37_pharion_kolduet_1");
					m_IDLE_Magik2.StopAndHide();
					m_IDLEMag3.ShowAndPlay();
					m_zoneAlthar.Hide();
					m_dreamscopeRegionPharionDagger.Show();
					Dreamscope.ShowChargedIfNeeded(this);
					GameState.SetIfNot(GS_PHARION_MAKED_MAGIC);
					Debug.Log("first koldunstvo_ended");
					// Revalidating after GS_PHARION_MAKED_MAGIC is set brings up
					// m_zonePharionStart and the dagger zoom through the rules in ValidateLayers.
					ValidateLayers();
				};
			}
			else
			{
				AudioSystem.StopSound("37/37_fireplace_portal_loop");
				m_IDLE_Magik2.StopAndHide();
				m_IDLEMag3.ShowAndPlay();
				m_zoneAlthar.Hide();
				m_dreamscopeRegionPharionDagger.Show();
				Dreamscope.ShowChargedIfNeeded(this);
				GameState.SetIfNot(GS_PHARION_MAKED_MAGIC);
				Debug.Log("firstkoldunstvo_ended2");
				ValidateLayers();
			}
		});
		
		// Dialog 5 plays once here; setting GS_PHARIONIS_DIALOG_5_COMPLETE and revalidating
		// reveals m_zonePharionAftrestart, which replays the same dialog on later clicks.
		AddTriggerTask(m_zonePharionStart,delegate(Task task) {
			m_zonePharionStart.Hide();
			if (task.complete == false)
			{
				PlayMovie("37_pharion_dialog_5",5.1f,"37_pharion_dialog_5.srt",delegate() {
					Debug.Log("pharion_vnezapno_talk_on_click_one");
				PlayVoice("37/37_pharion_dialog_5_voice");
				}).onFinish = delegate() {
					StopVoice("37/37_pharion_dialog_5_voice");
					GameState.SetIfNot(GS_PHARIONIS_DIALOG_5_COMPLETE);
					ValidateLayers();
				};	
			}
			else
			{
				Debug.Log("pharion_vnezapno_talk_on_click_one2");
				GameState.SetIfNot(GS_PHARIONIS_DIALOG_5_COMPLETE);
				ValidateLayers();
			}
		});
		
		// Replays dialog 5 on every click without changing any state; ValidateLayers hides this
		// zone once Marcus is enabled.
		m_zonePharionAftrestart.onMouseClick = delegate(MouseResponder click) {
			 {
				PlayMovie("37_pharion_dialog_5",5.1f,"37_pharion_dialog_5.srt",delegate() {
					Debug.Log("pharion_vnezapno_talk_on_click");
				PlayVoice("37/37_pharion_dialog_5_voice");
				}).onFinish = delegate() {
					StopVoice("37/37_pharion_dialog_5_voice");
				};
			}
		};
		// Here onFinish is added with +=; every finished playback sets GS_MARCUS_STAFF if it is
		// not set and then revalidates.
		m_zonePharion.onMouseClick = delegate(MouseResponder click) {
		
				Movie r = 
				PlayMovie("37_pharion_dialog_7",4.7f,"37_pharion_dialog_7.srt",delegate() {
				PlayVoice("37/37_pharion_dialog_7_voice");
				});
				r.onFinish += delegate() {
					GameState.SetIfNot(GS_MARCUS_STAFF);
					ValidateLayers();
					StopVoice("37/37_pharion_dialog_7_voice");
				};
		};
		m_zoneMarcus.onMouseClick = delegate(MouseResponder click) {
				
				PlayMovie("37_marcus_dialog_2",5.2f,"37_marcus_dialog_2.srt",delegate() {
				PlayVoice("37/37_marcus_dialog_2_voice");
				}).onFinish = delegate() {
					StopVoice("37/37_marcus_dialog_2_voice");
				};
		};
		// This callback has no task.complete branch, so the outro always plays; the concatenation
		// yields the key movie_unlock_9. After the outro, the ingame panel is destroyed if present
		// and the credits level loads.
		AddApplyToolTask("37_dagger",m_zonePharionDaggerFinal,delegate(Task task) {
			m_zonePharionDaggerFinal.Hide();
			GameState.Set("STANDART_GAME_HAS_COMPLETE");
			Debug.Log("STANDART_GAME_HAS_BEEN_FINISHED");
			GameState.Set("movie_unlock_"+9,true);
			Movie outro = 
				
				PlayMovie("37_outro_SE",15f,delegate() {
				AudioSystem.PlaySound("37/37_CUT_outro_SE",false);
				});
				outro.onFinish +=  delegate() {
					AudioSystem.StopSound("06/06_cutscene_otravitel");
					if (IngamePanel.instance != null)
					{
						IngamePanel.instance.Destroy();
					}
					App.LoadLevel("credits");
				};
		},false);
		
		m_zonePharionStuff.onMouseClick = delegate(MouseResponder click) {

				PlayMovie("37_pharion_dialog_6",3.4f,"37_pharion_dialog_6.srt",delegate() {
				PlayVoice("37/37_pharion_dialog_6_voice");
				}).onFinish = delegate() {
					StopVoice("37/37_pharion_dialog_6_voice");
				};
		};
		// The callback is empty; registering the task lets OnWrongTool match m_zonePharionDagger
		// as a trigger and show the dagger tip.
		AddApplyToolTask("10_broom",m_zonePharionDagger,delegate(Task task) {
		
		},false);
		AddApplyToolTask("38_staff",m_zoneMarcusStaff,delegate(Task task) {
			m_zoneMarcusStaff.Hide();
			if (task.complete == false)
			{
				// Freezing Marcus sets GS_MARCUS_IS_ICE, after which ValidateLayers switches to
				// the frozen stage and shows m_zonePharionDaggerFinal; achievement part 10 is
				// reported on both branches.
				PlayMovie("37_marcus_freezing",4.7f,delegate() {
					PlaySound("37/37_marcus_freezing",false);
				}).onFinish = delegate() {
					StopSound("37/37_marcus_freezing");
					m_MarcusIDLE1.StopAndHide();
					m_dreamscopeRegionMarcusDagger.Hide();
					Dreamscope.ShowChargedIfNeeded(this);
					m_zamorojenyi1.Show();
					GameState.SetIfNot(GS_MARCUS_IS_ICE);
					ValidateLayers();
					AchievementsScreen.FindNewAchievementPart(10);
				};
			}
			else
			{
				m_MarcusIDLE1.StopAndHide();
				m_dreamscopeRegionMarcusDagger.Hide();
				m_zamorojenyi1.Show();
				GameState.SetIfNot(GS_MARCUS_IS_ICE);
				ValidateLayers();
				AchievementsScreen.FindNewAchievementPart(10);
			}
		},false);
		// The first pass applies the saved flags after all tasks are registered.
		ValidateLayers();
	}
	public override void OnLeave () {
		base.OnLeave();

		// Stops the loop and internoise started in Start; the loop may already have been stopped
		// by the magic stage.
		AudioSystem.StopSound("37/37_fireplace_portal_loop");
		AudioSystem.StopInternoise();
	}
	public override void OnZoomClose (ZoomScene zoom) {
		base.OnZoomClose(zoom);
		// A zoom can add the dagger or set 37_dagger_opened, so layers are rebuilt on every zoom
		// close; this is what starts the Marcus dialog after the dagger is taken.
		this.ValidateLayers();
	}
	/// <summary>
	/// Every frame, the three tool targets are reset to z 0 and those matching the held tool are
	/// moved to -150. Traced: holding 37_dagger puts m_zonePharionDagger, m_zonePharionDaggerFinal
	/// and m_zoneMarcusStaff at -150; holding 38_staff puts m_zoneMarcusStaff and
	/// m_zonePharionDagger at -150 and the final zone at 0; with no tool, all three stay at 0.
	/// </summary>
	public override void  DoUpdate (float timeDelta) {
		base.DoUpdate(timeDelta);
		m_zonePharionDagger.z = 0;
		m_zoneMarcusStaff.z = 0;
		
		
		if (InventoryPanel.instance.activeTool != null && InventoryPanel.instance.activeTool.name == "37_dagger")
		{
			m_zonePharionDagger.z = -150;
		}
		if (InventoryPanel.instance.activeTool != null && InventoryPanel.instance.activeTool.name == "37_dagger")
		{
			m_zonePharionDaggerFinal.z = -150;
		}
		else
		{
			m_zonePharionDaggerFinal.z = 0;
		}
		if (InventoryPanel.instance.activeTool != null && InventoryPanel.instance.activeTool.name == "38_staff")
		{
			m_zoneMarcusStaff.z = -150;
		}
		if (InventoryPanel.instance.activeTool != null && InventoryPanel.instance.activeTool.name == "38_staff")
		{
			m_zonePharionDagger.z = -150;
		}
		if (InventoryPanel.instance.activeTool != null && InventoryPanel.instance.activeTool.name == "37_dagger")
		{
			m_zoneMarcusStaff.z = -150;
		}
	}
	/// <summary>
	/// Adds specific tips only when 37_dagger is held: on the staff target it shows 37_marcus_tip,
	/// and on m_zonePharionDagger it shows 37_wrong_use_dagger; any other wrong tool gets only the
	/// base behaviour.
	/// </summary>
	public override void OnWrongTool(ApplyToolTask task) {
		base.OnWrongTool(task);
			if (task.trigger == m_zoneMarcusStaff && (InventoryPanel.instance.activeTool != null) && (InventoryPanel.instance.activeTool.name == "37_dagger"))
			{
				ShowTip("37_marcus_tip");

			}
			if (task.trigger == m_zonePharionDagger && (InventoryPanel.instance.activeTool != null) && (InventoryPanel.instance.activeTool.name == "37_dagger"))
			{
				ShowTip("37_wrong_use_dagger");
			}
	}
	/// <summary>
	/// Rebuilds visibility from GameState and the inventory; rules are checked top to bottom, and a
	/// later one can undo an earlier one, as the dagger-held rule does to the opened-dagger
	/// sprites.
	/// </summary>
	public override void ValidateLayers () {
		base.ValidateLayers();
		if (GameState.Has("38_zoom_agregat_off")) {
			m_zoneZoomSheme.Hide();
		}
		// With 36_Pharion_free set and the magic not yet done, the trigger for the magic cutscene
		// is offered.
		if (GameState.Has("36_Pharion_free") && !GameState.Has(GS_PHARION_MAKED_MAGIC))
		{
			m_IDLEMag3.ShowAndPlay();
			m_zoneStartCutscenePharionKolduet.Show();
			Debug.Log("zone_koldunstvo_enabled");
		}
		if(GameState.Has(GS_PHARION_MAKED_MAGIC) && !GameState.Has(GS_MARCUS_ENABLED))
		{
			m_IDLE_Magik2.StopAndHide();
			m_IDLEMag3.ShowAndPlay();
			m_dreamscopeRegionPharionDagger.Show();
			m_zoneAlthar.Hide();
			AudioSystem.StopSound("37/37_fireplace_portal_loop");
			// The dagger zoom is offered only while 37_dagger is not yet in the inventory.
			if (!Tools.Have("37_dagger"))
			{
				m_zoneZoomDagger.Show();
			}
			Debug.Log("koldunstvo_okoncheno");
		}
		if(GameState.Has(GS_PHARION_MAKED_MAGIC) && !GameState.Has(GS_PHARIONIS_DIALOG_5_COMPLETE))
		{
			m_zonePharionStart.Show();
			Debug.Log("запуск диалог фарион реплика 5");
		}
		if(GameState.Has(GS_PHARIONIS_DIALOG_5_COMPLETE) && !Tools.Have("37_dagger"))
		{
			m_zoneZoomDagger.Show();
			m_zonePharionAftrestart.Show();
		}
		if(GameState.Has("37_dagger_opened"))
		{
			m_zoom021.Hide();
			m_zoom022.Show();
			m_zoom023.Hide();
		}
		// This rule comes after the 37_dagger_opened rule, so holding the dagger overrides it:
		// when the dagger is both opened and taken, only m_zoom023 is visible.
		if(Tools.Have("37_dagger"))
		{
			m_zoom022.Hide();
			m_zoom021.Hide();
			m_zoom023.Show();
		}
		if(Tools.Have("38_staff"))
		{
			m_posoh5.Hide();
		}

		// Fires on the first validation after the dagger is taken; onFinish sets
		// GS_MARCUS_ENABLED, so later passes use the next rule instead of replaying the dialog.
		if (Tools.Have("37_dagger") && !GameState.Has(GS_MARCUS_ENABLED))
		{
			PlayMovie("37_marcus_dialog_1",7.4f,"37_marcus_dialog_1.srt",delegate() {
				PlayVoice("37/37_marcus_dialog_1_voice");
			}).onFinish = delegate() {
				StopVoice("37/37_marcus_dialog_1_voice");
				m_MarcusIDLE1.ShowAndPlay();
				m_dreamscopeRegionMarcusDagger.Show();
				m_dreamscopeRegionPharionDagger.Hide();
				m_dreamscopeRegionFrozen.Show();
				Dreamscope.ShowChargedIfNeeded(this);
				m_zoneMarcus.Show();
				m_zoneMarcusStaff.Show();
				m_zonePharion.Show();
				m_zonePharionDagger.Show();
				m_zonePortalBack.Hide();
				m_zonePortalBackTip.Show();
				m_zonePortal39Tent.Hide();
				m_zonePortal38MagicMachine.Hide();
				m_zonePharionAftrestart.Hide();
				GameState.SetIfNot(GS_MARCUS_ENABLED);
				
				
			};
		}
		
		// Restores the Marcus stage on re-entry with the same objects the dialog's onFinish shows,
		// until he is frozen.
		if (GameState.Has(GS_MARCUS_ENABLED) && !GameState.Has(GS_MARCUS_IS_ICE))
		{
			m_MarcusIDLE1.ShowAndPlay();
			m_zonePharionAftrestart.Hide();
			m_dreamscopeRegionMarcusDagger.Show();
			m_dreamscopeRegionPharionDagger.Hide();
			m_dreamscopeRegionFrozen.Show();
			Dreamscope.ShowChargedIfNeeded(this);
			m_zoneMarcus.Show();
			m_zoneMarcusStaff.Show();
			m_zonePharion.Show();
			m_zonePharionDagger.Show();
			m_zonePortalBack.Hide();
			m_zonePortalBackTip.Show();
			m_zonePortal39Tent.Hide();
			m_zonePortal38MagicMachine.Hide();
		}
		
		// Frozen stage: the Marcus targets go, m_zonePharionDaggerFinal becomes the only dagger
		// target, and both the back portal and its closed tip are hidden.
		if (GameState.Has(GS_MARCUS_IS_ICE))
		{
			m_MarcusIDLE1.Stop();
			m_zoneMarcus.Hide();
			m_zoneMarcusStaff.Hide();
			m_zonePharionStuff.Show();
			m_dreamscopeRegionPharionDagger.Show();
			m_dreamscopeRegionMarcusDagger.Hide();
			Dreamscope.ShowChargedIfNeeded(this);
			m_zonePharion.Hide();
			m_zonePharionDagger.Hide();
			m_zonePharionDaggerFinal.Show();
			m_zoneMarcusFreesingTip.Show();
			m_zonePortalBack.Hide();
			m_zonePortalBackTip.Hide();
		}
	}
}
