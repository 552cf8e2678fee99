/*
 * The pier location: it unlocks chapter_05, completes chapter_04, links the zooms, the
 * hidden-object game and the rock passage, and drives its puzzles through GameState flags. Start
 * wires the intro cutscene, the robot fetching the buoy and the crowbar on the box; each of these
 * sets a flag and calls ValidateLayers. ValidateLayers, also run after every zoom closes, rebuilds
 * layer and zone visibility from those flags and from flags set by other scenes. It also starts
 * the grille and explosion animations when their trigger flags appear, and completes the scene
 * when all required tools are held.
 */
using UnityEngine;

public class Scene_13_pier : QuestScene {
	public const string GS_CROWBAR_APPLY = "13_crowbar_apply";
	public const string GS_GRILLE_ANIM_SHOW = "13_pier_grille_anim_show";
	public const string GS_BUOY_DOWN = "13_pier_buoy_down";
	public const string GS_CAVE_CUTSCENE_PLAYED = "13_pier_cutscene_played";
	public const string GS_JUG_GUNPOWDER_UP = "13_pier_jug_gun_powder_up";
	public const string GS_JUG_GUNPOWDER_OPEN = "13_pier_jug_gun_powder_open";
	public const string GS_BOMB_EXPL = "13_pier_bomb_exp";
	
	[SerializeField] private ActiveZone m_zoomGrille;
	[SerializeField] private ActiveZone m_zoomChest;
	[SerializeField] private ActiveZone m_zoomBuoy;
	[SerializeField] private ActiveZone m_zoneApplyJim;
	[SerializeField] private ActiveZone m_zoneHO;
	[SerializeField] private ActiveZone m_zoneZoomDragon;
	[SerializeField] private ActiveZone m_zonePortalRockPassage;
	[SerializeField] private ActiveZone m_zoneApplyCrowbar;
	[SerializeField] private ActiveZone m_zoneTipBuoy;
	[SerializeField] private ActiveZone m_zoneStartMovie;
	[SerializeField] private ActiveZone m_zonePostcardList;
	[SerializeField] private ActiveZone m_zoneZoomPowderbag;
	[SerializeField] private Sprite m_coverClosed;
	[SerializeField] private Sprite m_coverOpen;
	[SerializeField] private Sprite m_maslenka;
	[SerializeField] private Sprite m_keyInCasket;
	[SerializeField] private Sprite m_detonatr;
	[SerializeField] private Sprite m_cherep;
	[SerializeField] private Sprite m_layerDragon1;
	[SerializeField] private Sprite m_layerDragon2;
	[SerializeField] private Sprite m_bujok;
	[SerializeField] private Sprite m_bujok2;
	[SerializeField] private Sprite m_bujokMask;
	[SerializeField] private Sprite m_bujokMask2;
	[SerializeField] private Sprite m_cherep3;
	[SerializeField] private Sprite m_cherep32;
	[SerializeField] private Sprite m_cherep1;
	[SerializeField] private Sprite m_layerPoroh;
	[SerializeField] private Sprite m_layerRazrez;
	[SerializeField] private Sprite m_layerMachete;
	[SerializeField] private CompositionSequence m_doorOpening2;
	[SerializeField] private CompositionSequence m_gridOpening7;
	[SerializeField] private CompositionSequence m_bujokIdle4;
	[SerializeField] private CompositionSequence m_jimmiPodletKBuyki2;
	[SerializeField] private CompositionSequence m_jimmyUletOtBuyka1;
	[SerializeField] private CompositionSequence m_jimmiPodletKBuyki34;
	[SerializeField] private CompositionSequence m_jimmyUletOtBuyka34;
	[SerializeField] private CompositionSequence m_vibuh;
	private bool m_explosionStarted;


	public override void Awake() {
		base.Awake();

		Map.UnlockChapter("chapter_05");
		Map.CompleteChapter("chapter_04");

		CreateLevelLink(m_zonePortalRockPassage, "14_rock_passage", Cursor.Type.MoveRightUp);
		CreateMGLink(m_zoneHO, "13_ho", Cursor.Type.Zoom);
		CreateZoomLink(m_zoomBuoy, "13_zoom_buoy");
		CreateZoomLink(m_zoomChest, "13_zoom_chest");
		CreateZoomLink(m_zoomGrille, "13_zoom_grille");
		CreateZoomLink(m_zoneZoomPowderbag, "13_zoom_powderbag");
		CreateMGLink(m_zoneZoomDragon, "13_zoom_dragon", Cursor.Type.Zoom);
		m_doorOpening2.Stop();
		m_gridOpening7.Stop();

		m_vibuh.StopAndHide();
		m_jimmiPodletKBuyki2.StopAndHide();
		m_jimmyUletOtBuyka1.StopAndHide();
		m_jimmiPodletKBuyki34.StopAndHide();
		m_jimmyUletOtBuyka34.StopAndHide();
		m_gridOpening7.Rewind(true);
		m_layerPoroh.Hide();
		m_layerRazrez.Hide();

		// The floating buoy is drawn only before it is knocked down and before location 14 has
		// started; UI.wide picks the wide or narrow set of buoy, mask and skull sprites, and the
		// same choice picks the robot animations in Start.
		if(!GameState.Has("14_location_started") && !GameState.Has(GS_BUOY_DOWN)){
			if(UI.wide){
				m_bujok.Show();
				m_bujokMask.Show();
				m_cherep3.Show();
			}
			else {
				m_bujok2.Show();
				m_bujokMask2.Show();
				m_cherep32.Show();
			}
			m_bujokIdle4.StopAndHide();
		}
		m_zoneTipBuoy.Hide();
		m_zoomBuoy.Hide();
		m_zoneHO.Hide();
		m_coverOpen.Hide();
		m_keyInCasket.Hide();
		m_maslenka.Hide();
		m_detonatr.Hide();
		m_cherep.Hide();
		m_layerDragon2.Hide();
		m_layerDragon1.Hide();
		m_zoneApplyJim.Hide();

		// The passage portal stays hidden until the skull is placed in the grille zoom;
		// ValidateLayers reveals it after the grille opens.
		if(!GameState.Has("13_zoom_grille_skull_input")){
			m_zonePortalRockPassage.Hide();
		}
	}


	public override void Start() {
		base.Start();

		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("13/13_internoise");
		

		if(IngamePanel.instance != null){
			IngamePanel.instance.CompleteGoal(6);
			IngamePanel.instance.AddGoal(7);
		}

		m_zonePostcardList.onMouseClick += click => {
			ShowPostCard("post_13_1");
		};


		// On a first visit, the in-game panel is hidden shortly after start; both branches of the
		// movie trigger show it again.
		if(!GameState.Has(GS_CAVE_CUTSCENE_PLAYED)){
			AddTimer(0.3f, t => IngamePanel.HideDynamically());
		}

		AddTriggerTask(m_zoneStartMovie, task => {
			if(!task.complete){
				// The intro sound is started by the callback passed to PlayMovie and stopped when
				// the movie finishes.
				var movie = PlayMovie("13_cutscene_otravitel", 6f, () => {
					PlaySound("13/13_CUT_intro", false);
				});

				movie.onFinish += () => {
					StopSound("13/13_CUT_intro");
					IngamePanel.ShowDynamically();

					m_zoneStartMovie.Hide();
					m_gridOpening7.Rewind(false);
					m_zoneApplyJim.Show();
					RobotAssistant.ShowBackLightIfNeeded(this);
					GameState.SetIfNot(GS_CAVE_CUTSCENE_PLAYED);
					ValidateLayers();
				};
			}
			else{
				m_zoneStartMovie.Hide();
				m_zoneApplyJim.Show();
				RobotAssistant.ShowBackLightIfNeeded(this);
				m_gridOpening7.Rewind(false);
				GameState.SetIfNot(GS_CAVE_CUTSCENE_PLAYED);
				IngamePanel.ShowDynamically();
				ValidateLayers();
			}
		}, Cursor.Type.Zoom);

		// This handler is added with += alongside the robot task on the same zone and only shows a
		// tip while the robot is Disabled.
		m_zoneApplyJim.onMouseClick += click => {
			if(RobotAssistant.state == RobotAssistant.State.Disabled){
				ShowTip("13_bouy_click_1");
			}
		};

		ShowTipOnClick(m_zoneTipBuoy, "13_bouy_click_2");

		// The robot task gets the wide or narrow fly-to and fly-away animations. The first
		// trailing callback blocks input and plays the pick sound; the second unblocks input,
		// starts the buoy idle and sets GS_BUOY_DOWN.
		AddRobotTriggerTask(m_zoneApplyJim, task => {
			m_zoneApplyJim.Hide();
			m_zoneTipBuoy.Show();
		}, UI.wide ? m_jimmiPodletKBuyki2 : m_jimmiPodletKBuyki34, UI.wide ? m_jimmyUletOtBuyka1 : m_jimmyUletOtBuyka34, () => {
			m_inputBlocker.Show();
			AudioSystem.PlaySound("13/13_Jim_pick_buy", false);
		}, () => {
			m_inputBlocker.Hide();
			m_bujokIdle4.ShowAndPlay();
			GameState.SetIfNot(GS_BUOY_DOWN);
			ValidateLayers();
		});

		ShowTipOnClick(m_zoneApplyCrowbar, "13_box_click");

		AddApplyToolTask("10_crowbar", m_zoneApplyCrowbar, task => {
			if(!task.complete){
				GameState.SetIfNot(GS_CROWBAR_APPLY, true);
				m_doorOpening2.Play();
				AudioSystem.PlaySound("13/13_open_box", false);
				m_zoneApplyCrowbar.Hide();

				// After the box opens, the cover-fall tip is shown only if the buoy is already
				// down.
				m_doorOpening2.onFinish += finish => {
					if(GameState.Has(GS_BUOY_DOWN)){
						ShowTip("13_cover_fall");
					}
					
					m_doorOpening2.Stop();
				};
				m_zoneApplyCrowbar.Hide();
			}
			else {
				// Already applied: the box door is rewound and the flag is set without sound.
				GameState.SetIfNot(GS_CROWBAR_APPLY, true);
				m_doorOpening2.Rewind(true);
				m_zoneApplyCrowbar.Hide();
			}
			ValidateLayers();
		}, false);

		RobotAssistant.ShowBackLightIfNeeded(this);
		ValidateLayers();
	}


	/// <summary>
	/// Zooms change flags, so the pier refreshes its layers each time one closes.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		
		ValidateLayers();
	}
		

	public override void ValidateLayers() {
		base.ValidateLayers();
		
		if(GameState.Has(GS_CAVE_CUTSCENE_PLAYED)){
			RobotAssistant.ShowBackLightIfNeeded(this);
		}

		// The hidden-object entry is offered from the crowbar onward until the game is complete;
		// the next check hides it afterwards.
		if(GameState.Has(GS_CROWBAR_APPLY) && !GameState.Has(Scene_13_ho.GS_13_HO_COMPLITE) ){
			m_zoneHO.Show();
		}

		if(GameState.Has(Scene_13_ho.GS_13_HO_COMPLITE)){
			m_zoneHO.Hide();
		}

		if(GameState.Has(GS_CROWBAR_APPLY) && GameState.Has(GS_BUOY_DOWN) && !GameState.Has(Scene_13_zoom_buoy.GS_SKULL_UP)){
			m_zoneTipBuoy.Hide();
			m_zoomBuoy.Show();
		}

		// The grille opens once the skull is placed in the grille zoom. GS_GRILLE_ANIM_SHOW is set
		// only when the animation ends; after that, calls take the branch below and Rewind(true)
		// instead of playing.
		if(GameState.Has("13_zoom_grille_skull_input") && !GameState.Has(GS_GRILLE_ANIM_SHOW)){
				m_gridOpening7.Play();
				AudioSystem.PlaySound("13/13_open_greed", false);

				m_gridOpening7.onFinish += finish => {
					GameState.SetIfNot(GS_GRILLE_ANIM_SHOW);
					m_zonePortalRockPassage.Show();
					m_zoomGrille.Hide();
				};
		}

		if(GameState.Has("13_zoom_grille_skull_input") && GameState.Has(GS_GRILLE_ANIM_SHOW)){
			m_gridOpening7.Rewind(true);
		}

		if(GameState.Has("13_zoom_grille_skull_input")){
			m_cherep.Show();
		}

		// m_explosionStarted stops repeated ValidateLayers calls from queuing more explosions in
		// the gap before GS_BOMB_EXPL is set at the end of the animation. The portal is hidden
		// from the start of the 0.5 s timer until the explosion finishes.
		if(GameState.Has("14_zoom_jar_incerted") && !GameState.Has(GS_BOMB_EXPL) && !m_explosionStarted){
			m_explosionStarted = true;
			m_zonePortalRockPassage.Hide();
			Debug.Log("explosion_started");
			AddTimer(0.5f, timer => {
				m_vibuh.ShowAndPlay();
				AudioSystem.PlaySound("13/13_bomb_blow", false);

				m_vibuh.onFinish += finish => {
					m_zonePortalRockPassage.Show();
					GameState.SetIfNot("14_location_logjam_is_off");
					GameState.SetIfNot(GS_BOMB_EXPL);
					if(IngamePanel.instance != null){
						IngamePanel.instance.CompleteGoal(7, 1);
					}
				};
			});
		}

		// There are three exclusive chest states: just opened shows m_detonatr and m_maslenka;
		// grease taken leaves m_detonatr; grease and jug taken leaves neither. For example, opened
		// plus grease_ok without jug_ok takes the second branch.
		if(GameState.Has("13_chest_opened") && 
			!GameState.Has("13_chest_grease_ok") && 
			!GameState.Has("13_chest_jug_ok")){
			m_coverOpen.Show();
			m_coverClosed.Hide();
			m_detonatr.Show();
			m_maslenka.Show();
		}

		if(GameState.Has("13_chest_opened") && 
			GameState.Has("13_chest_grease_ok") && !
			GameState.Has("13_chest_jug_ok")){
			m_coverOpen.Show();
			m_coverClosed.Hide();
			m_detonatr.Show();
			m_maslenka.Hide();
		}

		if(GameState.Has("13_chest_opened") && 
			GameState.Has("13_chest_grease_ok") &&
			GameState.Has("13_chest_jug_ok")){
			m_coverOpen.Show();
			m_coverClosed.Hide();
			m_detonatr.Hide();
			m_maslenka.Hide();
		}

		// This runs after the earlier buoy check without its skull test; the GS_SKULL_UP block
		// below then hides the buoy zoom again.
		if(GameState.Has(GS_CROWBAR_APPLY) && GameState.Has(GS_BUOY_DOWN)){
			m_zoneTipBuoy.Hide();
			m_zoomBuoy.Show();
		}

		if(GameState.Has(Scene_13_zoom_buoy.GS_SKULL_UP)){
			m_zoneTipBuoy.Hide();
			m_zoomBuoy.Hide();
			m_cherep1.Hide();
		}

		if(GameState.Has("13_zoom_dragon_detail_put")){
			m_layerDragon1.Show();
		}

		if(GameState.Has("13_zoom_dragon_picked")){
			m_layerDragon1.Hide();
			m_layerDragon2.Hide();
			m_zoneZoomDragon.Hide();
		}

		// The dragon is cleared either when it is picked in its zoom or once the blowtorch is
		// held.
		if(Tools.Have("13_blowtorch")){
			m_layerDragon1.Hide();
			m_layerDragon2.Hide();
			m_zoneZoomDragon.Hide();
		}

		if(GameState.Has("13_machete_cut_bag")){
			m_layerPoroh.Show();
			m_layerRazrez.Show();
		}

		if(Tools.Have("14_machete")){
			m_layerMachete.Hide();
		}

		// The pier counts as complete only with all five tools and the first chest code part
		// entered.
		if(Tools.Have("14_machete") && Tools.Have("13_blowtorch")  && 
			Tools.Have("13_jug")  && 
			Tools.Have("13_scoop_gunpowder")  && 
			Tools.Have("13_grease")  &&
			GameState.Has("13_chest_code_part_one_ok")){

			Map.CompleteScene("13_pier");
		}
	}


	/// <summary>
	/// Hint order: the robot zone while the buoy is up, then the rock passage after the explosion
	/// until the blockhouse is visited, otherwise the base hint.
	/// </summary>
	public override Vector2? GlobalHintCandidate() {
		if(!GameState.Has(GS_BUOY_DOWN) && m_zoneApplyJim.visible){
			Scene.isHintOnRobot = true;
			return m_zoneApplyJim.globalPos;
		}

		if(	GameState.Has(GS_BOMB_EXPL) && !GameState.Has("15_blockhouse_visited")){
			return m_zonePortalRockPassage.globalPos;
		}
		
		return base.GlobalHintCandidate();
	}
}
