/*
 * Runs one quest scene, the workshop, as a chain of stages held in GameState flags and Tools
 * items. Awake hides every optional layer, zone and animation and wires the zoom, minigame and
 * back links. Start attaches the click and hover handlers and registers the find, trigger and
 * robot tasks, then calls ValidateLayers. ValidateLayers rebuilds what is visible from the saved
 * flags and runs again after every zoom closes. The stages run: first dialog, parts gathered in
 * the zooms, the thoughtscope dialogs, the grenade cutscene, saving the character, the robot and
 * the crown, which completes the scene. hiddenZones is shared by the grenade handler,
 * ValidateLayers and the save task.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Scene_05_workshop_zone_main : QuestScene
{
#pragma warning disable 169
#pragma warning disable 649

    /// <summary>
    /// Extra track names passed to AudioSystem.PlayMusic together with track101 in Start.
    /// </summary>
    List<string> randomMusic = new List<string> { "track02","track105" };


    [SerializeField] GameContainer m_layerHose;
    [SerializeField] Sprite m_layerDoorOpen;
    [SerializeField] Sprite m_layerFishCupBoard;
    [SerializeField] GameContainer m_layerFish;
    [SerializeField] Sprite m_layerFishLights;
    [SerializeField] Sprite m_layerConnector;
    [SerializeField] Sprite m_layerFishIside;
    [SerializeField] Sprite m_layerDreamscope;
    [SerializeField] Sprite m_cap;
    [SerializeField] Sprite m_crystal1;
    [SerializeField] Sprite m_crystal2;
    [SerializeField] Sprite m_eye1;
    [SerializeField] Sprite m_eye2;
    [SerializeField] Sprite m_headBronelom;
    [SerializeField] Sprite m_reshetka;
    [SerializeField] Sprite m_ambrasive;
    [SerializeField] Sprite m_layerWindow;
    [SerializeField] Sprite m_korona13;
    [SerializeField] Sprite m_korona43;
    [SerializeField] Sprite m_layerLightMask;



    [SerializeField] ActiveZone m_zoomFish;
    [SerializeField] ActiveZone m_zoomLoading;
    [SerializeField] ActiveZone m_zoomConstructor;
    [SerializeField] ActiveZone m_zoomDavinchino;
    [SerializeField] ActiveZone m_zoomBack;
    [SerializeField] ActiveZone m_zoneFindHose;
    [SerializeField] ActiveZone m_zoneDavinchinoClickTalk;
    [SerializeField] ActiveZone m_zoneSaveDavinchino;
    [SerializeField] ActiveZone m_zoneZoomWindow;
    [SerializeField] ActiveZone m_zoneRobot;
    [SerializeField] ActiveZone m_zoneFindCrown;
    [SerializeField] ActiveZone m_zoneActivateGrenade;
    [SerializeField] ActiveZone m_zoneLampRotate;
    [SerializeField] ActiveZone m_zoneLampLight;

    /// <summary>
    /// Zones scanned when the save-the-character stage begins; only those visible at that moment
    /// are hidden and remembered.
    /// </summary>
    [SerializeField] List<ActiveZone> m_allZones;

    [SerializeField] List<Sprite> m_animsGraySmoke;
    [SerializeField] CompositionSequence m_animFishLight;
    [SerializeField] CompositionSequence m_idleDavinchino1;
    [SerializeField] CompositionSequence m_granata3;
    [SerializeField] CompositionSequence m_idlePersonaga2;
    [SerializeField] CompositionSequence m_padenie1;
    [SerializeField] CompositionSequence m_jimmiPriletaet1;
    [SerializeField] CompositionSequence m_jimmiUletaet2;
    [SerializeField] CompositionSequence m_jimmiPriletaet43;
    [SerializeField] CompositionSequence m_jimmiUletaet43;
    [SerializeField] CompositionSequence m_animationZtm;


    [SerializeField] Sprite m_graySmoke01391;
    [SerializeField] Sprite m_graySmoke01392;
    [SerializeField] Sprite m_graySmoke01393;
    [SerializeField] Sprite m_graySmoke01394;
    [SerializeField] Sprite m_graySmoke01395;
    [SerializeField] CompositionSequence m_lampa_Rotate1;
    [SerializeField] CompositionSequence m_LampLIght2;


    [SerializeField] DreamscopeRegion m_dreascopeRegionHand;


#pragma warning restore 169
#pragma warning restore 649


    /// <summary>
    /// Zones hidden for the save stage, kept so the save task can show exactly those again; it is
    /// emptied after they are restored.
    /// </summary>
    List<ActiveZone> hiddenZones = new List<ActiveZone>();

    public override void Awake()
    {
        base.Awake();

        
		

		// Same target as the m_zoomBack level link created below.
		m_returnLocationID = "04_square";
        m_zoneDavinchinoClickTalk.Hide();
        m_zoneSaveDavinchino.Hide();
        m_zoomLoading.Hide();
        m_zoomConstructor.Hide();
        m_zoneFindHose.Hide();
        m_zoneZoomWindow.Hide();
        m_zoneFindCrown.Hide();
        m_zoneActivateGrenade.Hide();
		m_layerDoorOpen.Hide();
        m_layerFish.Hide();
        m_layerFishLights.Hide();

        m_layerLightMask.Hide();
        m_layerDreamscope.Hide();

        m_cap.Hide();
        m_eye1.Hide();
        m_eye2.Hide();
        m_headBronelom.Hide();
        m_crystal1.Hide();
        m_crystal2.Hide();
        m_reshetka.Hide();
        m_layerWindow.Hide();
        m_animFishLight.StopAndHide();
        m_lampa_Rotate1.Stop();
        m_LampLIght2.Stop();
        m_granata3.StopAndHide();
        m_idlePersonaga2.StopAndHide();
        m_padenie1.StopAndHide();
        m_jimmiPriletaet1.StopAndHide();
        m_jimmiUletaet2.StopAndHide();
        m_jimmiPriletaet43.StopAndHide();
        m_jimmiUletaet43.StopAndHide();
        m_korona13.Hide();
        m_korona43.Hide();
		m_animationZtm.StopAndHide();
		m_dreascopeRegionHand.Hide();

        // Links are attached to zones that stay hidden until the first dialog or ValidateLayers
        // shows them; m_zoomFish and m_zoomBack are not hidden in Awake.
        CreateZoomLink(m_zoomFish, "05_zoom_fish");
        CreateMGLink(m_zoomConstructor, "05_mg_bronelom_constructor", Cursor.Type.Zoom);
        CreateZoomLink(m_zoomLoading, "05_zoom_loading");
        CreateZoomLink(m_zoneZoomWindow, "05_zoom_window");
        CreateLevelLink(m_zoomBack, "04_square", Cursor.Type.MoveDown);

        // Hides every sprite in this list; the five separate m_graySmoke sprites are animated in
        // Start instead.
        foreach (Sprite spite in m_animsGraySmoke)
        {
            spite.Hide();

        }

    }






    public override void Start()
    {
        base.Start();
        // Music starts only before the head item is built; ValidateLayers stops music once the
        // item is held.
        if (!Tools.Have("05_head_bronelom"))
        {
            AudioSystem.PlayMusic("track101",randomMusic);
        }

        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.CompleteGoal(2, 2);
        }

        // Each smoke sprite is started on its own with the same Vector2(1, 5) argument.
        PlayRandomAnimation(m_graySmoke01391, new Vector2(1f, 5f));
        PlayRandomAnimation(m_graySmoke01392, new Vector2(1f, 5f));
        PlayRandomAnimation(m_graySmoke01393, new Vector2(1f, 5f));
        PlayRandomAnimation(m_graySmoke01394, new Vector2(1f, 5f));
        PlayRandomAnimation(m_graySmoke01395, new Vector2(1f, 5f));
       
        AudioSystem.StopInternoise();

        // Cleared on every Start; only the save task sets it to true, and the robot task removes
        // it.
        GameState.Set("mq_05_zoom_window_need_apply_robot", false);
        GlobalHint.RegisterMiniQuestInfo("05_zoom_window", "zoneApplyJim", "mq_05_zoom_window_need_apply_robot", true);

        // The zone hides while its animation plays, so hovering again cannot restart it, and it
        // shows again from the animation's onFinish.
        m_zoneLampLight.onMouseEnter += enter =>
        {
            m_zoneLampLight.Hide();
            m_LampLIght2.Play();
            m_LampLIght2.onFinish += fin =>
            {
                m_zoneLampLight.Show();
            };
        };
		m_zoneLampRotate.onMouseEnter += enter =>
		{
			m_zoneLampRotate.Hide();
			m_lampa_Rotate1.Play();
            AudioSystem.PlaySound ("05/05_lampa2");
            m_lampa_Rotate1.onFinish += fin =>
			{
				m_zoneLampRotate.Show();
			};

		};

        // The first-visit tip shows once, because the flag stays in GameState after it is set.
        if (!GameState.Has("05_tip_shown"))
        {
            ShowTip("05_zone_main_first_visit");
            GameState.SetIfNot("05_tip_shown");
        }

        // The dialog flag is set at the click, before the movie plays, so from then on
        // ValidateLayers hides this zone and offers the short talk zone.
        m_zoomDavinchino.onMouseClick += click =>
        {
            GameState.SetIfNot("05_workshop_dialog_finished");
            Debug.Log("firsh dialog started");
            m_zoomDavinchino.Hide();
            m_zoneDavinchinoClickTalk.Show();
            Movie movie = PlayMovie("05_dialog_leonard_1", 11, "05_dialog_leonard_1.srt",() =>
            {
                PlayVoice("05/05_dialog_leonard_1_voice");
            });
          
                // After the dialog, each zoom or find zone shows only if its item is not yet held;
                // ValidateLayers makes the same checks.
                movie.onFinish += () =>
                {

                    if (IngamePanel.instance != null)
                    {
                        IngamePanel.instance.AddGoal(2, 3);
                    }
                    

                StopVoice("05/05_dialog_leonard_1_voice");
                m_zoomFish.Show();

                    if (!Tools.Have("05_charged_fish"))
                        m_zoomLoading.Show();
                    if (!Tools.Have("05_head_bronelom"))
                        m_zoomConstructor.Show();
                    if (!Tools.Have("05_hose"))
                        m_zoneFindHose.Show();
                };


        };

        // Replays a shorter dialog and reveals the same item zones when it ends.
        m_zoneDavinchinoClickTalk.onMouseClick += click =>
        {
            Movie movie = PlayMovie("05_dialog_leonard_1_short", 4.8f, "05_dialog_leonard_1_short.srt", () =>
            {
                PlayVoice("05/05_dialog_leonard_1_short_voice");
            });

            movie.onFinish += () =>
            {
                StopVoice("05/05_dialog_leonard_1_short_voice");
                m_zoomFish.Show();
                if (!Tools.Have("05_charged_fish"))
                    m_zoomLoading.Show();
                if (!Tools.Have("05_head_bronelom"))
                    m_zoomConstructor.Show();
                if (!Tools.Have("05_hose"))
                    m_zoneFindHose.Show();
            };
        };


        // The hose is found through m_zoneFindHose, which is hidden until a dialog or
        // ValidateLayers shows it.
        AddFindToolTask("05_hose", m_layerHose.gameObject, m_zoneFindHose);

        // The grenade zone hides on every trigger, but the cutscene runs only while the task is
        // not yet complete.
        AddTriggerTask(m_zoneActivateGrenade, (task) =>
        {

            m_zoneActivateGrenade.Hide();

            if (!task.complete)
            {
                
                // Saved first, so if the scene reloads during this stage ValidateLayers can
                // rebuild it.
                GameState.Set("05_grenade_thrown");

                
				AudioSystem.StopMusic ();
                Debug.Log("throw grenade 1");
                Movie m = PlayMovie("05_cutscene_granata", 7, () =>
                {
                    m_idleDavinchino1.StopAndHide();
                   
                    AudioSystem.PlaySound("05/05_granade");

                });

                // When the cutscene ends the scene enters the save stage: the panel, thoughtscope
                // zone, hand region and fading animation appear and the idle animation and sound
                // start.
                m.onFinish += () =>
                {
                    IngamePanel.ShowDynamically();
                    IngamePanel.instance.m_zoneDreamscope.Show();
                    m_dreascopeRegionHand.Show();
                    Dreamscope.ShowChargedIfNeeded(this);
					m_animationZtm.Show();
                    m_animationZtm.FadeIn(1f, 1f);

                    m_inputBlocker.Hide();
                    m_layerWindow.Show();
                    m_layerLightMask.Show();
                    m_granata3.StopAndHide();
                   
                    AudioSystem.StopSound("05/05_granade");
                    m_idlePersonaga2.ShowAndPlay();
                    AudioSystem.PlaySound("05/05_leonardo_idle",true);

                    // For example, if three zones in m_allZones are visible they go into
                    // hiddenZones and become invisible, and then the save zone is shown.
                    foreach (ActiveZone zone in m_allZones)
                    {
                        if (zone.visible)
                        {
                            hiddenZones.Add(zone);
                            zone.visible = false;
                        }

                    }
                    m_zoneSaveDavinchino.Show();
                };


                
            }
        });

        // The task is stored so ValidateLayers can tell whether the save stage is still open.
        m_tryToSaveDavinchinoTask = AddTriggerTask(m_zoneSaveDavinchino, (task) =>
        {

            m_zoneSaveDavinchino.Hide();
            m_idleDavinchino1.StopAndHide();
            AudioSystem.StopSound("05/05_leonardo_idle");

            
            m_zoomDavinchino.Hide();
            m_zoneDavinchinoClickTalk.Hide();
            m_layerWindow.Show();
            m_layerLightMask.Show();
            m_animationZtm.FadeOutAndHide();
			m_dreascopeRegionHand.Hide();
			Dreamscope.ShowChargedIfNeeded(this);
            // Restores the zones hidden when the save stage began, then clears the list so a later
            // restore cannot show them again.
            foreach (ActiveZone zone in hiddenZones)
            {

                zone.visible = true;

            }

            hiddenZones.Clear();
           
            

            // First completion: sets the window mini-quest flag, plays the fall with sound, and
            // opens the window zoom only after the fall ends.
            if (!task.complete)
            {
                GameState.Set("mq_05_zoom_window_need_apply_robot", true);
                m_idlePersonaga2.StopAndHide();
                AudioSystem.StopSound("05/05_leonardo_idle");
                m_padenie1.ShowAndPlay();
                AudioSystem.PlaySound("05/05_leonardo_falling", false);
                m_padenie1.onFinish += finish =>
                {
                    Debug.Log("davinchino_off");
                    
                    
                    m_zoneZoomWindow.Show();
                    AudioSystem.PlayInternoise("05/05_internoise");
                };
            }
            else
            {
                // Already complete: skips the fall sound and the wait, shows the fall animation
                // through Rewind and opens the window zoom at once.
                AudioSystem.StopMusic();
                AudioSystem.StopInternoise();
                m_idlePersonaga2.StopAndHide();
                m_padenie1.Show();
                m_padenie1.Rewind();
              
                m_zoneZoomWindow.Show();
                AudioSystem.PlayInternoise("05/05_internoise");
            }
        },Cursor.Type.HandAnimated);

        m_zoomConstructor.cursor = Cursor.Type.Zoom;


        // Registered after the save task, because the robot stage follows the window zoom that the
        // save task opens.
        AddRobotTask();

        // The crown sprite is picked by UI.wide, the same choice the robot task makes; finding it
        // hides the window zone and completes the scene on the map.
        AddFindToolTask("04_crown", UI.wide ? m_korona13.gameObject : m_korona43.gameObject, m_zoneFindCrown, (task) =>
          {
              m_zoneZoomWindow.Hide();

              if (!task.complete)
              {
                  GameState.Set("mq_04_need_to_apply_crown");

              }

              Map.CompleteScene("05_workshop");

          });

        // Start ends by aligning the scene with the saved state, which can resume any stage.
        ValidateLayers();
    }


    /// <summary>
    /// Zoom scenes change GameState and Tools, so closing one re-derives the main scene's layers.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

   


    /// <summary>
    /// Hint order: the fish zoom while needles are held and the door is closed, then the window
    /// zone, otherwise the base candidate.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
       
        if(Tools.Have("04_needles") && !GameState.Has("05_zoom_fish_open_door"))
        {
            return m_zoomFish.globalPos;
        }
        if (GameState.Has("05_zoom_window_need_apply_robot"))
        {
            return m_zoneZoomWindow.globalPos;

        }

        return base.GlobalHintCandidate();
    }

   

   /// <summary>
   /// Called at the end of Start and after every zoom close, so each branch can run many times;
   /// later blocks override the Show and Hide calls of earlier ones.
   /// </summary>
   public override void ValidateLayers()
	{
	   base.ValidateLayers();
		m_zoomFish.Show ();		
		if (!Tools.Have("05_charged_fish"))
			m_zoomLoading.Show();
		if (!Tools.Have("05_head_bronelom"))
			m_zoomConstructor.Show();
		if (!Tools.Have("05_hose"))
			m_zoneFindHose.Show();
		// Holding the fish overrides the Show of m_zoomFish just above.
		if (Tools.Have("05_fish")) {
			m_zoomFish.Hide ();
		}
		// After the first dialog the goal is added again and the talk zone switches to the short
		// one, unless the thoughtscope stage has passed.
		if(GameState.Has("05_workshop_dialog_finished"))
        {
            if (IngamePanel.instance != null)
            {
                IngamePanel.instance.AddGoal(2, 3);
            }

			// The constructor zoom stays visible only until the constructor completion flag is
			// saved.
			m_zoomConstructor.visible = !GameState.Has ("scene_05_zoom_jim_constructor_compite");
            m_zoomDavinchino.Hide();
            if (!GameState.Has("05_dreamscope_activated"))
            {
                m_zoneDavinchinoClickTalk.Show();
            }
            Debug.Log("zone_dialog_2_enabled");
        }

		if (GameState.Has ("05_zoom_fish_open_door")) {
			m_layerFishCupBoard.Hide ();
			m_layerDoorOpen.Show ();
		}

        if (GameState.Has("05_zoom_fish_disabled"))
        {
            m_layerFishCupBoard.Hide();
            m_layerFishIside.Hide();
        }

        if (Tools.Have ("05_fish")) 
		{
			m_layerFishIside.Hide ();
		}

		// Each loading-machine layer needs its own flag and also needs the loading zoom not to be
		// disabled; for example a connectors flag with the disabled flag set still hides
		// m_layerConnector.
		if (GameState.Has ("05_zoom_loading_fish_apply")&&!GameState.Has("05_zoom_loading_disabled")) {
			m_layerFish.Show ();
            m_layerFishLights.Show();
		} else {
			m_layerFish.Hide ();
            m_layerFishLights.Hide();

        }
		if (GameState.Has ("05_zoom_loading_connectors_in")&& !GameState.Has("05_zoom_loading_disabled")) {
			m_layerConnector.Show ();
		} else 
		{
			m_layerConnector.Hide ();
		}
		if (GameState.Has ("05_zoom_loading_machine_on")&& !GameState.Has("05_zoom_loading_disabled")) {
			m_animFishLight.ShowAndPlay ();
		} else 
		{
			m_animFishLight.StopAndHide ();
		}

		// Builds the constructor picture from minigame flags; the item flags below move or swap
		// pieces, such as m_eye1 swapped for m_eye2.
		if (GameState.Has ("05_mg_bronelom_parts_apply"))
		{
			 m_cap.Show ();
			 m_eye1.Show ();
			 m_reshetka.Show ();
		}
		if(GameState.Has("05_mg_bronelom_head_apply"))
		{
			 m_headBronelom.Show ();
		}
		if(GameState.Has("05_mg_bronelom_crystal_apply"))
		{
			 m_crystal1.Show ();
		}
			
		if (GameState.Has ("05_mg_item_0")) 
		{
            m_cap.MoveTo(new Vector2(504, 29));
		}
		if (GameState.Has ("05_mg_item_1")) 
		{
			m_eye1.Hide ();
			m_eye2.Show ();
		}
		if (GameState.Has ("05_mg_item_2")) 
		{
            m_reshetka.MoveTo(new Vector2(501, -15));
		}
		if (GameState.Has ("05_mg_item_3")) 
		{
			m_crystal1.Hide ();
			m_crystal2.Show ();
		}
		// Once the head item is held, every constructor piece and the zoom hide, overriding the
		// blocks above, and the music stops.
		if ( Tools.Have("05_head_bronelom")) 
		{
            AudioSystem.StopMusic();
            m_cap.Hide ();
			m_eye1.Hide ();
			m_eye2.Hide ();
			m_crystal1.Hide ();
			m_crystal2.Hide ();
			m_headBronelom.Hide ();
            m_reshetka.Hide ();
			m_zoomConstructor.Hide ();

		}
			
		// Runs the thoughtscope chain: dialog 2, the image screen, thoughtscope activation, a
		// one-second timer, dialog 3, then the grenade zone; return navigation stays hidden until
		// dialog 3 ends.
		if (Tools.Have("05_head_bronelom") && !GameState.Has("05_dreamscope_activated")) 
		{
            m_zoomDavinchino.Hide();
            m_zoneDavinchinoClickTalk.Hide();

			Movie movie = PlayMovie("05_dialog_leonard_2",11,"05_dialog_leonard_2.srt", () =>
			{
				PlayVoice("05/05_dialog_leonard_2_voice");
          });
            movie.onFinish += () =>
            {
                StopVoice("05/05_dialog_leonard_2_voice");
                m_zoomBack.Hide();
                if (IngamePanel.instance != null)
                    IngamePanel.instance.btnReturn.Hide();

                ImageScreen.Show(m_layerDreamscope, finish =>
			{
                if(IngamePanel.instance !=null)
                {
                    IngamePanel.instance.ActivateThoughtscope();
                    IngamePanel.instance.m_zoneDreamscope.Hide();
                }
				
				// Once this flag is set, later ValidateLayers runs skip this chain and take the
				// grenade-zone branch further down.
				GameState.SetIfNot ("05_dreamscope_activated");
				AddTimer (1f, timer => {
					Movie m =  PlayMovie("05_dialog_leonard_3", 15.5f,"05_dialog_leonard_3.srt",() => {
						PlayVoice("05/05_dialog_leonard_3_voice");
					  
					});
					m.onFinish += 

					() => {
                        m_zoomBack.Show();
                        if (IngamePanel.instance != null)
                            IngamePanel.instance.btnReturn.Show();

                        // The panel hides after a 0.2 second delay, not at once.
                        AddTimer(0.2f, tmr =>
                        {
                            IngamePanel.HideDynamically();
                        });

								StopVoice ("05/05_dialog_leonard_3_voice");
								m_zoneActivateGrenade.Show();
							};

				});
			});
            };
        }




// Grenade thrown but save not done: rebuilds the same state the grenade cutscene leaves, hiding
// visible zones and showing only the save zone.
if (GameState.Has("05_grenade_thrown") && !m_tryToSaveDavinchinoTask.complete)
        {
            m_zoomDavinchino.Hide();
            m_zoneDavinchinoClickTalk.Hide();
            m_idleDavinchino1.StopAndHide();
			m_layerWindow.Show();
            m_layerLightMask.Show();

			m_idlePersonaga2.ShowAndPlay();
			m_dreascopeRegionHand.Show();
           
			Dreamscope.ShowChargedIfNeeded(this);
			m_animationZtm.Show();
            m_animationZtm.FadeIn(1f,1f);
            foreach (ActiveZone zone in m_allZones)
            {
                if(zone.visible)
                {
                    hiddenZones.Add(zone);
                    zone.visible = false;

                }
                
            }
			m_zoneSaveDavinchino.Show();
        } 
		// The thoughtscope stage is done but no grenade is thrown yet, so the grenade zone is
		// offered again.
		if(GameState.Has("05_dreamscope_activated") && !GameState.Has("05_grenade_thrown"))
		{
			IngamePanel.HideDynamically ();
			m_zoneActivateGrenade.Show ();
		}
		// A saved robot run resumes by sending a mouse-up at Vector2.zero to the robot zone.
		if(GameState.Has("05_zoom_window_robot_run"))
		{
			m_zoneRobot.LeftMouseUp(Vector2.zero);
		}
		if (GameState.Has ("05_mg_bronelom_ambrasive_picked")) 
		{
			m_ambrasive.Hide ();

		}
		// Also called in several branches above; here it runs whatever state was rebuilt.
		Dreamscope.ShowChargedIfNeeded(this);
    }

    

    /// <summary>
    /// Stops the idle sound started when the grenade cutscene ends or the save stage is rebuilt.
    /// </summary>
    public override void OnLeave()
    {
        base.OnLeave();
        AudioSystem.StopSound("05/05_leonardo_idle");
    }

    /// <summary>
    /// Assigned in Start and read by ValidateLayers to tell whether the save stage is still open.
    /// </summary>
    TriggerTask m_tryToSaveDavinchinoTask;
    AnimatedTriggerTask m_robotTask;
   

   
    /// <summary>
    /// Picks the wide or the 4:3 leaving and arriving animations with UI.wide, and shows the
    /// matching crown sprite.
    /// </summary>
    void AddRobotTask()
    {
        m_robotTask = AddRobotTriggerTask(m_zoneRobot, (task) =>
        {
            Debug.Log("robot start!");
            // The window mini-quest flag is removed on every robot trigger.
            GameState.Remove("05_zoom_window_need_apply_robot");
            // When the task is already complete, the arrival animation is set with Rewind and the
            // crown is shown directly, without the animated run.
            if(task.complete)
            {
                if(UI.wide)
                {
                    m_jimmiPriletaet1.Rewind();
                    m_korona13.Show();
                }
                else
                {
                    m_jimmiPriletaet43.Rewind();
                    m_korona43.Show();
                }
                m_zoneFindCrown.Show();
                GameState.Remove("05_zoom_window_robot_run");
                Debug.Log("robot_crown_true");
            }
            
        }, UI.wide? m_jimmiUletaet2 : m_jimmiUletaet43, UI.wide? m_jimmiPriletaet1: m_jimmiPriletaet43, () =>
        {
            // Input stays blocked and the return button hidden while the robot runs.
            m_inputBlocker.Show();
          
            IngamePanel.instance.HideReturnButton();
            AudioSystem.PlaySound("05/05_jim_loc_5");
           
        }, () =>
        {
            m_inputBlocker.Hide();
            IngamePanel.instance.ShowReturnButtonIfNeeded(this);
            m_zoneFindCrown.Show();
            GameState.Remove("05_zoom_window_robot_run");
            // The crown sprite is shown through a 0.01 second timer, not in the same call as the
            // crown zone.
            AddTimer(0.01f, timer =>
            {
                if (UI.wide)
                {
                    m_korona13.Show();
                }
                else
                {
                    m_korona43.Show();
                }

            });
            Debug.Log("korona_enable");
        });
      
    }



}
