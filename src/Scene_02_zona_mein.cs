/*
 * Runs the main room scene. Awake hides the layers that appear later, and Start sets up audio, the
 * zoom, minigame and level links, a one-time cutscene trigger and postcard clicks. ValidateLayers
 * derives layer and zone visibility from game-state flags and owned tools. It reruns at the end of
 * Start and whenever a zoom closes. It also adds tutorial step 9, which completes through the back
 * portal, the return button, or OnLeave.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_02_zona_mein : QuestScene
{
	/// <summary>
	/// Set when the cutscene trigger fires. Until then the in-game panel is hidden on start and the
	/// hole background layer stays visible.
	/// </summary>
	public const string GS_HERMENHILDA_AWAY = "02_capitansha_has_been_jump";

	[SerializeField] ActiveZone m_zonePortalBack;
	[SerializeField] ActiveZone m_zoneZoomBook;
	[SerializeField] ActiveZone m_zoneZoomFirePlace;
	[SerializeField] ActiveZone m_zoneZoomGlobe;
	[SerializeField] ActiveZone m_zoneZapiska2;
	[SerializeField] ActiveZone m_zoneClickCutscene;
	[SerializeField] ActiveZone m_zoneLightOn;
	[SerializeField] ActiveZone m_zoneBook;
	[SerializeField] ActiveZone m_zoneZoomWindow;

	[SerializeField] CompositionSequence m_LampOff3;
	[SerializeField] CompositionSequence m_LampOn2;

	[SerializeField] Sprite m_layerNoDisk;
	[SerializeField] Sprite m_layerClockOpen;
	[SerializeField] Sprite m_layerGreenKey;
	[SerializeField] Sprite m_layerStandClose;
	[SerializeField] Sprite m_layerStandOpen;
	[SerializeField] Sprite m_layerHole;
	[SerializeField] Sprite m_layerBlueKey;
	[SerializeField] Sprite m_layerNippers;
	[SerializeField] Sprite m_layerBgHole;
	[SerializeField] Sprite m_layerPowderbox;
	[SerializeField] Sprite m_layerBookNote;
	[SerializeField] Sprite m_bookOnTable;
	[SerializeField] Sprite m_layerKompas;

	List<string> randomMusic = new List<string>()
	{
		"track01",
		"track101",
		"track103",
		"track104",
		"track105",
	};

	[SerializeField] CompositionSequence m_IDLEgirl1;

	Tutorial tutorial;
	TutorialStep step9;

	public override void Awake()
	{
		base.Awake();

		m_layerHole.Hide();
		m_layerBlueKey.Hide();
		m_layerNippers.Hide();
		m_layerBookNote.Hide();
		m_LampOff3.StopAndHide();
		m_LampOn2.StopAndHide();
		m_zoneBook.Hide();
		// The return location is set here so it is in place before Start wires the scene.
		m_returnLocationID = "01_princess_room";
	}

	public override void Start()
	{
		base.Start();

        // Music stops and the room's internoise starts; OnZoomClose repeats this because a zoom
        // can change the ambient sound.
        AudioSystem.StopMusic();
        AudioSystem.StopInternoise();
        AudioSystem.PlayInternoise("02/02_main_internoise");

		CreateMGLink( m_zoneZoomGlobe, "02_zoom_globe", Cursor.Type.Zoom ); 
		CreateZoomLink( m_zoneZoomFirePlace, "02_zoom_fire_place" );
		CreateZoomLink( m_zoneZoomWindow, "02_zoom_window" ); //окно

		CreateMGLink( m_zoneZoomBook, "02_zoom_book", Cursor.Type.Zoom );
		CreateLevelLink( m_zonePortalBack, "01_princess_room", Cursor.Type.MoveDown );
		GlobalHint.RegisterMiniQuestInfo( name, m_zoneZoomGlobe.name, "mq_02_need_to_solve_globe", true );


		// Marks the room as left, which stops ValidateLayers from adding the step 9 tutorial
		// again.
		m_zonePortalBack.onMouseClick += click => {
			GameState.Set("02_leaved");
		};

		// Hovering hides the zone and swaps the lamp sequences; the zone reappears when the
		// lamp-on sequence finishes, so it can be triggered again.
		m_zoneLightOn.onMouseEnter += enter => {
			m_zoneLightOn.Hide();

			m_LampOff3.StopAndHide();
			m_LampOn2.ShowAndPlay();
			
			m_LampOn2.onFinish += fin => m_zoneLightOn.Show(); };

		if(!GameState.Has(GS_HERMENHILDA_AWAY))
			IngamePanel.HideDynamically();

		AddTriggerTask( m_zoneClickCutscene, task =>
		{
			if(!task.complete)
			{
				GameState.SetIfNot( GS_HERMENHILDA_AWAY );
				// After 5.1 s the callback starts the cutscene sound and hides the idle girl
				// animation.
				Movie m = PlayMovie("02_cutscene_piratsha", 5.1f, ()=>{ PlaySound("02/02_cutscene",false); m_IDLEgirl1.StopAndHide();});
				// When the movie ends, the sound stops, the panel returns, the tip is shown and
				// the layers switch to the after-cutscene state with the book and window zones
				// shown.
				m.onFinish += ()=>{ 
					DebugUtils.Log("finish movie!"); 
					StopSound("02/02_cutscene");
					IngamePanel.ShowDynamically();
					m_zoneClickCutscene.Hide();
					ShowTip("02_after_hermenhilda_jump");
					m_layerBgHole.Hide();
					m_layerBookNote.Show();
					m_bookOnTable.Hide();
					m_zoneBook.Show();
					m_zoneZoomWindow.Show();
				};
			}
			else
			{
				// Applies the same end state without the movie. The tip is shown only if the flag
				// was not set yet, and the flag is set afterwards.
				m_zoneClickCutscene.Hide();
				m_layerBookNote.Show();
				m_bookOnTable.Hide();
				m_zoneBook.Show();
				m_zoneZoomWindow.Show();
				if(!GameState.Has(GS_HERMENHILDA_AWAY))
					ShowTip("02_after_hermenhilda_jump");
				GameState.SetIfNot( GS_HERMENHILDA_AWAY );
				
				m_IDLEgirl1.StopAndHide();
			}

		}, null);

		m_zoneZapiska2.onMouseClick+= click => 
		{
			ShowPostCard("post_02_1");//надписи на карточках
		};

		m_zoneBook.onMouseClick += click => 
		{
			ShowPostCard("post_02_3");
		};

		ValidateLayers();		
	}

	/// <summary>
	/// Points the hint at the fireplace when the clock page has been viewed but the clock is not
	/// set yet; otherwise the base choice is used.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		if(GameState.Has("02_zoom_book_clock_page_viewed") && !GameState.Has("02_zoom_fireplace_clock_set"))
			return m_zoneZoomFirePlace.globalPos;
		else
			return base.GlobalHintCandidate();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();

		if(GameState.Has("map_in_panel"))
			m_layerKompas.Hide();

		if(GameState.Has("02_zoom_book_disk_imserted"))
			m_layerNoDisk.Hide();

		if(GameState.Has("08_mg_globe_solved"))
		{
			m_layerHole.Show();
			// After the globe is solved, the hole shows, and each item layer stays visible until
			// its tool is owned.
			m_layerBlueKey.visible = !Tools.Have("02_blue_key");
			m_layerNippers.visible = !Tools.Have("02_pliers");
		}

			m_zoneZoomGlobe.visible = !GameState.Has("02_zoom_globe_complite");

		m_layerClockOpen.visible = GameState.Has("02_zoom_fire_place_open_cache");
		// Example: the green key layer shows only when the cache is open and 02_red_key is not
		// owned; open cache plus owned 02_red_key leaves only the clock layer.
		m_layerGreenKey.visible = !Tools.Have("02_red_key") && GameState.Has("02_zoom_fire_place_open_cache");

		if(GameState.Has("02_zoom_book_open_book"))
		{
			m_layerStandClose.visible = false;
			m_layerStandOpen.visible = true;
		} 
		else 
		{
			m_layerStandClose.visible = true;
			m_layerStandOpen.visible = false;
		}
			
		// The book zoom closes once all three keys are owned.
		if(Tools.Have("01_green_key") && Tools.Have("02_blue_key") && Tools.Have("02_red_key"))
			m_zoneZoomBook.Hide();

		if(GameState.Has(GS_HERMENHILDA_AWAY))
			m_layerBgHole.Hide();

		if(Tools.Have("02_puff_box"))
			m_layerPowderbox.Hide();

		// Because ValidateLayers reruns on Start and on every zoom close, this check can add the
		// tutorial on any of those calls while the four flags are set and the room has not been
		// left.
		if(GameState.Has("tutor_back_flag_1")
		&& GameState.Has("tutor_back_flag_2")
		&& GameState.Has("tutor_back_flag_3")
		&& GameState.Has("tutor_back_flag_4") && !GameState.Has("02_leaved"))
			AddTutorial();

		// An open book with an unsolved globe raises the globe mini-quest flag that Start
		// registered for hints.
		if(GameState.Has("02_zoom_book_open_book") && !GameState.Has("08_mg_globe_solved"))
		{
			GameState.Set("mq_02_need_to_solve_globe", true);
		}
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
        AudioSystem.StopInternoise();
        AudioSystem.PlayInternoise("02/02_main_internoise");
        ValidateLayers();
	}

	/// <summary>
	/// Returns while hint info is collected or the tutorial is complete. Otherwise it builds step 9
	/// with three objects, each completing the step: the back portal, the return button and a named
	/// element reported by OnLeave. It then registers and starts the tutorial and jumps straight to
	/// step 9.
	/// </summary>
	void AddTutorial()
	{
		Debug.Log("Tutorial step = "+Tutorial.currentStep);

		if(GlobalHint.NeedCollectGameInfo || Tutorial.isComplete)
			return;


			tutorial = Tutorial.instance;

		//create tutorial step
		//You wish to return to princess after first pirateshas

		step9 = new TutorialStep()
		{
			number = 9,
			actionText = "02_return_click",
			text = "02_return",
			position = new Vector2(1550-UI.leftSide,525),
			screen = this,
			arrowsPos = new List<Vector2>{m_zonePortalBack.globalPos, UI.wide?new Vector3(1870, 120):new Vector3(1600, 110)},
			
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>
			{
				new TutorialStep.TutorialActionObject
				{
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.None,
					stepAction = TutorialStep.StepAction.Complete,
					element = m_zonePortalBack,
				},
				new TutorialStep.TutorialActionObject
				{
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.None,
					stepAction = TutorialStep.StepAction.Complete,
					element = IngamePanel.instance.btnReturn,
				},
                new TutorialStep.TutorialActionObject
                {
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.None,
                    stepAction = TutorialStep.StepAction.Complete,
                    elementName = "02_on_leave_tutorial",
                }
			}
		};

		m_zonePortalBack.onMouseClick += step9.OnElementAction;
		IngamePanel.instance.btnReturn.onMouseClick += step9.OnElementAction;

		// Clearing the four flags keeps ValidateLayers from adding step 9 again.
		step9.onFinish += delegate (TutorialStep finish) {
			GameState.Remove("tutor_back_flag_1");
			GameState.Remove("tutor_back_flag_2");
			GameState.Remove("tutor_back_flag_3");
			GameState.Remove("tutor_back_flag_4");
		};

		tutorial.RegisterTutorialStep(step9);

		tutorial.Start(this, true, ()=>{});

		if(!Tutorial.isComplete && tutorial != null)
		{
			Tutorial.currentStep = 9;
			tutorial.ActivateStep(9);
		}
	}

	public override void OnLeave()	
	{
		base.OnLeave();

        // Leaving by any route reports the named element, so step 9 finishes even if neither the
        // portal nor the button was clicked.
        if(!Tutorial.isComplete && step9!=null)
            step9.OnElementAction("02_on_leave_tutorial");
        
        AudioSystem.StopInternoise();
    }
}
