/*
 * Drives one room scene of the quest: it resets every layer, animation and click zone to a base
 * look, wires the scene's links, tasks and click handlers, and then redraws the room from saved
 * GameState flags. Awake hides or stops the visuals and creates the level, zoom and HO links.
 * Start attaches the handlers and tasks (amulet, portrait, Jim, candlestick robot) and ends with
 * ValidateLayers. ValidateLayers runs again after each zoom closes and from some task callbacks,
 * so flags set elsewhere become visible here. AddTutorial rebuilds the TutorialStep objects, hooks
 * them to scene and panel responders and registers them with Tutorial.instance, unhooking the
 * previous set first.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class Scene_01_princess_room_zone_main : QuestScene
{
    [SerializeField] Sprite m_layerCoverClose;
    /// <summary>
    /// Jim's container in the room. ValidateLayers hides it once m_taskJim is complete, and the Jim
    /// task hides it when it fires.
    /// </summary>
    [SerializeField] GameContainer m_layerJim;
    [SerializeField] Sprite m_layerJimClose;
    [SerializeField] Sprite m_layerJimOpen;
    /// <summary>
    /// Turned 180 degrees when the candlestick robot task runs. The robot task callbacks hide it on
    /// a 1 s timer and show it again.
    /// </summary>
    [SerializeField] Sprite m_secretLock2;
    /// <summary>
    /// The three small key sprites. ValidateLayers sets their visibility straight from the matching
    /// "01_zoom_portret_*_key_applyed" flags.
    /// </summary>
    [SerializeField] Sprite m_keyBlueSmall;
    [SerializeField] Sprite m_keyGreenSmall;
    [SerializeField] Sprite m_keyRedSmall;
    /// <summary>
    /// HO box and head layers. The HO lock and scissors flags switch box 1 to box 2, and
    /// "01_ho_head_used" shows the head.
    /// </summary>
    [SerializeField] Sprite m_Layer_HOBox1;
    [SerializeField] Sprite m_Layer_HOBox2;
    [SerializeField] Sprite m_Layer_HO_Head;
    [SerializeField] Sprite m_Layer_HO;
    /// <summary>
    /// Panel-state layers. Flags "01_panel_state_2" and "01_panel_state_3" swap the sun layers, and
    /// "01_zoom_panel_disabled" hides sun 2, sun 3 and the green tree again.
    /// </summary>
    [SerializeField] Sprite m_sun;
    [SerializeField] Sprite m_layerSun2;
    [SerializeField] Sprite m_layerSun3;
    [SerializeField] Sprite m_tree3;
    [SerializeField] GameContainer m_layerGreenTree;
    /// <summary>
    /// Overlay that Awake fades in from zero opacity. It is hidden at once when the amulet task is
    /// already complete, or faded out when the king dialog finishes.
    /// </summary>
    [SerializeField] Sprite m_layerZtm;
    [SerializeField] Sprite m_layerZapiska3;
    [SerializeField] Sprite m_layerBrush;
    [SerializeField] Sprite m_layerPartDisk;
    [SerializeField] Sprite m_layerPictureFallen;
    [SerializeField] Sprite m_layerGoldenKey;
    [SerializeField] ActiveZone m_zoneDoorBack;
    [SerializeField] ActiveZone m_zoneJim;
    [SerializeField] ActiveZone m_zoneJimTask;
    [SerializeField] ActiveZone m_zoneCandlestick;
    [SerializeField] ActiveZone m_zoneBed;
    [SerializeField] ActiveZone m_zoneMap;
    [SerializeField] ActiveZone m_zoneKing;
    [SerializeField] ActiveZone m_zonePortrait;
    [SerializeField] ActiveZone m_zoneSecretDoor;
    [SerializeField] ActiveZone m_zonePowder;
    [SerializeField] ActiveZone m_zonePanel;
    [SerializeField] ActiveZone m_zoneClickForPortreit;
    [SerializeField] ActiveZone m_zoneTipsShild;
    [SerializeField] ActiveZone m_zoneApplyAmulet;
    [SerializeField] ActiveZone m_zoneLocker;
    /// <summary>
    /// Entry into the HO scene through CreateHOLink. It stays hidden until the HO lock door has
    /// played, and holding "02_corkscrew" hides it again.
    /// </summary>
    [SerializeField] HOPortal m_zoneHO;
    [SerializeField] ActiveZone m_zoneZoomHoLock;
    [SerializeField] ActiveZone m_zoneZapiska3;
    [SerializeField] ActiveZone m_zoneSvitok;
    [SerializeField] CompositionSequence m_animOpenPicture;
    [SerializeField] CompositionSequence m_animSecretDoor;
    [SerializeField] CompositionSequence m_animOpenPanel;
    [SerializeField] CompositionSequence m_animOpenDoor;
    [SerializeField] CompositionSequence m_animCloseDoor;
    /// <summary>
    /// Robot flight animations. The plain ones are used when UI.wide is true and the "34" ones
    /// otherwise; Start makes that choice once, when the tasks are created.
    /// </summary>
    [SerializeField] CompositionSequence m_robotFlyBack;
    [SerializeField] CompositionSequence m_robotFlyForward;
    [SerializeField] CompositionSequence m_robotFlyPanel;
    [SerializeField] CompositionSequence m_robotFlyBack34;
    [SerializeField] CompositionSequence m_robotFlyForward34;
    [SerializeField] CompositionSequence m_robotFlyPanel34;
    [SerializeField] CompositionSequence m_dveri1;
    [SerializeField] CompositionSequence m_kingCry4;
    [SerializeField] ZonalContainer m_hoZonalEmitter;
    /// <summary>
    /// Task returned by AddTriggerTask in Start. ValidateLayers reads its complete flag without a
    /// null check, so ValidateLayers must not run before Start has assigned it.
    /// </summary>
    TriggerTask m_taskJim;
    /// <summary>
    /// Steps are kept in fields so that the next AddTutorial call can remove their OnElementAction
    /// handlers before it builds new ones. Without that, every rebuild would add another handler to
    /// the same responders.
    /// </summary>
    TutorialStep step1;
    Tutorial tutorial;
    TutorialStep step0;
    TutorialStep step2;
    TutorialStep step3;
    TutorialStep step6;
    TutorialStep step7;
    TutorialStep step13;
    TutorialStep step14;
    TutorialStep step15;
    TutorialStep step16;
    TutorialStep step301;
    TutorialStep step101;
    /// <summary>
    /// Set on the first AddTutorial run that builds steps. It keeps the two anonymous click
    /// handlers (robotEnable and m_inputBlocker for step 16) from being added again, because
    /// anonymous handlers cannot be removed with -=. Those handlers read the step13 and step16
    /// fields when clicked, so they reach the newest steps after a rebuild.
    /// </summary>
    bool m_tutorialClickHandlersAdded;

    /// <summary>
    /// Passed to AudioSystem.PlayMusic in Start as the second argument, next to "track02".
    /// </summary>
    private List<string> randomMusic = new List<string>()
    {
        "track01",
        "track101",
        "track103",
        "track104",
        "track105"
    };

    public Scene_01_princess_room_zone_main()
    {
    }

    /// <summary>
    /// Puts the scene into its untouched look before Start runs. Everything shown later comes from
    /// ValidateLayers or task callbacks reading GameState, so anything hidden here stays hidden
    /// unless a flag re-shows it.
    /// </summary>
    override public void Awake()
    {
        base.Awake();
        Tools.Add("01_amulet");
        Map.UnlockChapter("chapter_01");
        this.m_animCloseDoor.StopAndHide();
        this.m_animOpenDoor.Stop();
        this.m_animOpenPanel.Stop();
        this.m_animOpenPicture.Stop();
        this.m_animSecretDoor.Stop();
        this.m_robotFlyBack.StopAndHide();
        this.m_robotFlyForward.StopAndHide();
        this.m_robotFlyPanel.StopAndHide();
        this.m_robotFlyBack34.StopAndHide();
        this.m_robotFlyForward34.StopAndHide();
        this.m_robotFlyPanel34.StopAndHide();
        this.m_zoneSecretDoor.Hide();
        this.m_zoneCandlestick.Hide();
        this.m_zoneJimTask.Hide();
        this.m_zoneDoorBack.Hide();
        this.m_zonePanel.Hide();
        this.m_zonePortrait.Hide();
        this.m_zoneHO.Hide();
        this.m_zoneZapiska3.Hide();
        this.m_layerZapiska3.Hide();
        this.m_layerJimOpen.Hide();
        this.m_Layer_HOBox2.Hide();
        this.m_Layer_HOBox1.Hide();
        this.m_Layer_HO_Head.Hide();
        this.m_Layer_HO.Hide();
        this.m_dveri1.Stop();
        this.m_layerSun2.Hide();
        this.m_layerSun3.Hide();
        this.m_layerGreenTree.Hide();
        this.m_layerGoldenKey.Hide();
        this.m_layerPictureFallen.Hide();
        // Opacity is set to 0 first so that the FadeIn after it starts from fully transparent.
        this.m_layerZtm.opacity = 0f;
        this.m_layerZtm.FadeIn(1f, 2f);
        // Both link zones were hidden above. The back door becomes reachable after the amulet is
        // applied, and the secret door after ValidateLayers sees the portrait keys won.
        CreateLevelLink(this.m_zoneDoorBack, "02_fireplace", Cursor.Type.MoveLeft);
        CreateLevelLink(this.m_zoneSecretDoor, "03_catacomb", Cursor.Type.MoveUp);
        // The map and the bed use CreateFSZoomLink with the Zoom cursor. The other zoom zones use
        // CreateZoomLink.
        CreateFSZoomLink(this.m_zoneMap, "01_zoom_map", Cursor.Type.Zoom);
        CreateZoomLink(this.m_zonePanel, "01_zoom_panel");
        CreateZoomLink(this.m_zoneJim, "01_zoom_jim");
        CreateZoomLink(this.m_zonePowder, "01_zoom_powder");
        CreateZoomLink(this.m_zoneZoomHoLock, "01_zoom_lock");
        CreateZoomLink(this.m_zonePortrait, "01_zoom_portrait");
        CreateFSZoomLink(this.m_zoneBed, "01_zoom_bed", Cursor.Type.Zoom);
        CreateHOLink(m_zoneHO, "01_ho");
    }

    /// <summary>
    /// Order matters: the handlers and tasks are attached before ValidateLayers runs at the end,
    /// and m_taskJim is assigned before that call reads it.
    /// </summary>
    override public void Start()
    {
        base.Start();
        // On a first visit with the tutorial on, the in-game panel is hidden. The callback given
        // to tutorial.Start in AddTutorial shows it again and adds the first goal.
        if (!GameState.Has("01_first_goal_added") && Profiles.current.options.showTutorial)
        {
            IngamePanel.HideDynamically();
        }
        AudioSystem.PlayMusic("track02", randomMusic);
        AudioSystem.StopInternoise();
        GlobalHint.RegisterMiniQuestInfo(base.name, m_zoneMap.name, "mq_01_zoom_map_need_apply_pliers", true);
        GlobalHint.RegisterMiniQuestInfo(base.name, m_zoneHO.name, "mq_01_need_to_do_ho", true);
        // Analytics only. AppState.SetIfNot guards the event so it is sent only when
        // "0061_chair_zoomed" was not set yet. tutor_step is reported as 1 while the tutorial runs
        // and as 2 once it is complete.
        m_zonePowder.onMouseClick += delegate(MouseResponder click) {
            int tutor_step_0061 = 1;
            if (Tutorial.isComplete)
            {
                tutor_step_0061 = 2;
            }
            if (AppState.SetIfNot("0061_chair_zoomed", true))
            {
                DebugUtils.Log("flurry event: 0061_chair_zoomed");
                DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0061_chair_zoomed", new Dictionary<string, string>(){{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}, {"tutor_step", tutor_step_0061.ToString()}});
            }
        };
        m_zoneSvitok.onMouseClick += delegate(MouseResponder click) {
            ShowPostCard("post_01_2");
        };
        m_zoneZapiska3.onMouseClick += delegate(MouseResponder click) {
            ShowPostCard("post_01_3");
        };
        ShowTipOnClick(m_zoneTipsShild, new string[]{"01_main_click_on_the_shild"});
        // The candlestick repeats the shield tip while the robot assistant is deactive, which is
        // its state after Jim flies into the panel.
        m_zoneCandlestick.onMouseClick += delegate(MouseResponder click) {
            if (RobotAssistant.state == RobotAssistant.State.Deactive)
            {
                ShowTip("01_main_click_on_the_shild");
            }
        };
        ShowTipOnClick(m_zoneApplyAmulet, new string[]{"01_king_click"});
        // Between the first goal being added and the king dialog being played, the king-click tip
        // is shown again on each Start.
        if (!GameState.Has("01_first_dialog_played") && GameState.Has("01_first_goal_added"))
        {
            ShowTip("01_king_click");
        }
        // Only during the tutorial, with step1 built and the amulet as the active tool, releasing
        // the mouse over the zone advances step 1 and hides the tutorial overlay.
        m_zoneApplyAmulet.onMouseUp += delegate(MouseResponder a) {
            if (Tutorial.isComplete != true && step1 != null && GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "01_amulet")
            {
                step1.OnElementAction(m_zoneApplyAmulet);
                tutorial.HideTutorial();
            }
        };
        // Apply-amulet task. When task.complete is already true, the overlay is hidden at once;
        // otherwise it stays until the dialog's finish handler fades it out. In both cases the
        // amulet and locker zones are hidden, the back door is shown and the active tool is
        // dropped.
        AddApplyToolTask("01_amulet", m_zoneApplyAmulet, delegate(Task task) {
            // Example: with the tutorial running at step 1, tutor_step is 1; in any other case it
            // stays 2. The same value is sent with the video start and end events below.
            int tutor_step_0055 = 2;
            if (Tutorial.isComplete != true && Tutorial.currentStep == 1)
            {
                tutor_step_0055 = 1;
            }
            if (AppState.SetIfNot("0055_medallion_use", true))
            {
                DebugUtils.Log("flurry event: 0055_medallion_use");
                DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0055_medallion_use", new Dictionary<string, string>(){{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}, {"tutor_step", tutor_step_0055.ToString()}});
            }
            if (task.complete)
            {
                m_layerZtm.Hide();
            }
            m_zoneApplyAmulet.Hide();
            m_zoneLocker.Hide();
            m_zoneDoorBack.Show();
            GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
            // The king dialog plays once. "01_first_dialog_played" is set in the movie's finish
            // handler, which stops both this block and the king-click tip in Start from repeating.
            if (!GameState.Has("01_first_dialog_played"))
            {
                m_kingCry4.Stop();
                // The delegate passed to PlayMovie logs the one-time video start event and starts
                // the matching voice line.
                Movie movie = PlayMovie("01_dialog_king", 39f, "01_dialog_king.srt", delegate {
                    if (AppState.SetIfNot("0056_video_2_start", true))
                    {
                        DebugUtils.Log("flurry event: 0056_video_2_start");
                        DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                        DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0056_video_2_start", new Dictionary<string, string>(){{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}, {"tutor_step", tutor_step_0055.ToString()}});
                    }
                    PlayVoice("01/01_dialog_king_voice");
                });
                // Delegate.Combine adds this handler to whatever onFinish already holds instead of
                // replacing it.
                movie.onFinish = (System.Action)System.Delegate.Combine(movie.onFinish, new System.Action(delegate {
                    if (AppState.SetIfNot("0057_video_2_end", true))
                    {
                        DebugUtils.Log("flurry event: 0057_video_2_end");
                        DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                        DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                        DebugUtils.Log("play_movie_time: " + App.LogPlayTime());
                        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0057_video_2_end", new Dictionary<string, string>(){{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}, {"tutor_step", tutor_step_0055.ToString()}});
                    }
                    m_kingCry4.Rewind();
                    m_kingCry4.Play();
                    m_layerZtm.FadeOutAndHide();
                    StopVoice("01/01_dialog_king_voice");
                    if (IngamePanel.instance != null)
                    {
                        // Goal 0 is completed and goals (1,0) and (1,1) are added. These calls are
                        // skipped when the panel instance is null.
                        IngamePanel.instance.CompleteGoal(0, 0);
                        IngamePanel.instance.AddGoal(1, 0, false);
                        IngamePanel.instance.AddGoal(1, 1, false);
                    }
                    GameState.SetIfNot("01_first_dialog_played");
                    // Reveals the zones that the room needs after the dialog: map, bed, portrait
                    // trigger, powder, back door and Jim.
                    m_zoneMap.Show();
                    m_zoneBed.Show();
                    m_zoneClickForPortreit.Show();
                    m_zonePowder.Show();
                    m_zoneDoorBack.Show();
                    m_zoneJim.Show();
                    if (Tutorial.isComplete != true)
                    {
#pragma warning disable 0612
                        // Moves the tutorial on to the hint step. The cooldown is cleared only if
                        // the step really became 2, so the hint button can be used at once.
                        tutorial.ActivateStep(2);
                        if (Tutorial.currentStep == 2)
                        {
                            IngamePanel.instance.hintCooldown = 0f;
                        }
#pragma warning restore 0612
                    }// end if
                }));
            }// end if
        }, true);
        // The king can be clicked again later: the crying loop stops, any tutorial overlay is
        // hidden while the short talk plays, and both are restored in the finish handler.
        m_zoneKing.onMouseClick += delegate(MouseResponder click) {
            m_kingCry4.Stop();
            if (Tutorial.isComplete != true && tutorial != null && tutorial.m_display != null)
            {
                tutorial.HideTutorial();
            }// end if
            Movie movie = PlayMovie("01_king_talk", 12f, "01_king_talk.srt", delegate {
                PlayVoice("01/01_king_talk_voice");
            });
            movie.onFinish = (System.Action)System.Delegate.Combine(movie.onFinish, new System.Action(delegate {
                if (Tutorial.isComplete != true && tutorial != null && tutorial.m_display != null)
                {
                    tutorial.ShowTutorial();
                }// end if
                m_kingCry4.Rewind();
                m_kingCry4.Play();
                StopVoice("01/01_king_talk_voice");
            }));
        };
        // Hover on the back door swaps the closing animation for the opening one and stops the
        // opposite sound, so the two never play together. Leaving the door does the reverse.
        m_zoneDoorBack.onMouseEnter += delegate(MouseResponder enter) {
            this.m_animCloseDoor.StopAndHide();
            this.m_animOpenDoor.ShowAndPlay();
            AudioSystem.StopSound("01/01_left_door_open_back");
            AudioSystem.PlaySound("01/01_left_door_open_push");
        };
        m_zoneDoorBack.onMouseLeave += delegate(MouseResponder leave) {
            this.m_animCloseDoor.ShowAndPlay();
            AudioSystem.StopSound("01/01_left_door_open_push");
            AudioSystem.PlaySound("01/01_left_door_open_back");
            this.m_animOpenDoor.StopAndHide();
        };
        // Portrait trigger. On a fresh click it sets "tutor_move_flag_1" (one of the four flags
        // that step 7 checks), plays the picture animation, shows the portrait zoom zone when it
        // ends and revalidates the layers. When task.complete is already true, the animation is
        // rewound with true and the zone is shown at once.
        AddTriggerTask(m_zoneClickForPortreit, delegate(Task task) {
            m_zoneClickForPortreit.Hide();
            if (!task.complete)
            {
                GameState.Set("tutor_move_flag_1");
                AudioSystem.PlaySound("01/01_picture_move");
                m_animOpenPicture.Play();
                m_animOpenPicture.onFinish += delegate(CompositionSequence finish) {
                    m_zonePortrait.Show();
                };
                this.ValidateLayers();
            }
            else
            {
                m_animOpenPicture.Rewind(true);
                m_zonePortrait.Show();
            }// end else
        }, Cursor.Type.HandAnimated);
        // Jim task. Its zone appears from ValidateLayers once the crystal is applied and the disk
        // is found. On a fresh click Jim flies to the panel, and the finish handler makes the
        // robot assistant active in the panel.
        m_taskJim = AddTriggerTask(m_zoneJimTask, delegate(Task task) {
            m_zoneJimTask.Hide();
            if (!task.complete)
            {
                AudioSystem.PlaySound("01/01_jim_to_panel");
                m_zoneTipsShild.Hide();
                m_zoneCandlestick.Show();
                m_layerJim.Hide();
                // UI.wide picks the flight animation. The two branches differ only in the sequence
                // they use and in one debug log.
                if (UI.wide)
                {
                    m_robotFlyPanel.ShowAndPlay();
                    m_robotFlyPanel.onFinish += delegate(CompositionSequence finish) {
                        if (IngamePanel.instance != null)
                        {
                            IngamePanel.instance.CompleteGoal(1, 2);
                        }// end if
                        m_robotFlyPanel.StopAndHide();
                        // "robot_in_panel" must be set before AddTutorial runs, because
                        // AddTutorial registers steps 13 to 16 only when that flag exists. The 0.3
                        // s timer then activates step 13 on the rebuilt tutorial.
                        GameState.SetIfNot("robot_in_panel", true);
                        RobotAssistant.SetState(RobotAssistant.State.Deactive);
                        IngamePanel.instance.ShowRobotAssistant();
                        RobotAssistant.ShowBackLightIfNeeded(this);
                        if (Tutorial.isComplete != true)
                        {
                            AddTutorial();
                            AddTimer(0.3f, delegate(Timer t) {
#pragma warning disable 0612
                                if (tutorial != null)
                                {
                                    tutorial.ActivateStep(13);
                                }// end if
#pragma warning restore 0612
                            });
                        }// end if
                        ShowTip("01_got_jim");
                    };
                }
                else
                {
                    m_robotFlyPanel34.ShowAndPlay();
                    m_robotFlyPanel34.onFinish += delegate(CompositionSequence finish) {
                        if (IngamePanel.instance != null)
                        {
                            IngamePanel.instance.CompleteGoal(1, 2);
                        }// end if
                        m_robotFlyPanel34.StopAndHide();
                        GameState.SetIfNot("robot_in_panel", true);
                        RobotAssistant.SetState(RobotAssistant.State.Deactive);
                        IngamePanel.instance.ShowRobotAssistant();
                        RobotAssistant.ShowBackLightIfNeeded(this);
                        if (Tutorial.isComplete != true)
                        {
                            AddTutorial();
                            AddTimer(0.3f, delegate(Timer t) {
                                UnityEngine.Debug.Log("activating step 13");
#pragma warning disable 0612
                                if (tutorial != null)
                                {
                                    tutorial.ActivateStep(13);
                                }// end if
#pragma warning restore 0612
                            });
                        }// end if
                        ShowTip("01_got_jim");
                    };
                }// end else
            }
            else
            {
                // Restore path when task.complete is already true: the same end state with no
                // flight and no step-13 timer.
                if (IngamePanel.instance != null)
                {
                    IngamePanel.instance.CompleteGoal(1, 2);
                }// end if
                m_zoneTipsShild.Hide();
                m_zoneJimTask.Hide();
                m_zoneCandlestick.Show();
                m_layerJim.Hide();
                GameState.SetIfNot("robot_in_panel", true);
                RobotAssistant.SetState(RobotAssistant.State.Deactive);
                IngamePanel.instance.ShowRobotAssistant();
                RobotAssistant.ShowBackLightIfNeeded(this);
                if (Tutorial.isComplete != true)
                {
                    AddTutorial();
                }// end if
            }// end else
        }, Cursor.Type.Hand);
        // Candlestick robot task: the robot opens the secret panel. Both paths set
        // "01_robot_task_complete", which removes the candlestick from GlobalHintCandidate, and
        // turn the lock sprite.
        AddRobotTriggerTask(m_zoneCandlestick, delegate(Task task) {
            m_zoneCandlestick.Hide();
            if (!task.complete)
            {
                AudioSystem.PlaySound("01/01_jim_there");
                GameState.SetIfNot("01_robot_task_complete");
                m_secretLock2.Rotate(180, 0);
                m_animOpenPanel.ShowAndPlay();
                m_animOpenPanel.onFinish += delegate(CompositionSequence finish) {
                    m_zonePanel.Show();
                };
            }
            else
            {
                GameState.SetIfNot("01_robot_task_complete");
                m_secretLock2.Rotate(180, 0);
                // The restore path rewinds twice, first with no argument and then with true, and
                // shows the panel zone without playing the opening animation.
                m_animOpenPanel.Rewind();
                m_animOpenPanel.Rewind(true);
                m_zonePanel.Show();
            }// end else
        }, UI.wide ? m_robotFlyForward : m_robotFlyForward34, UI.wide ? m_robotFlyBack : m_robotFlyBack34, delegate {
            // Hides the lock sprite after 1 s, plays the return sound and shows the input blocker.
            AddTimer(1f, delegate(Timer timer) {
                m_secretLock2.Hide();
            });
            AudioSystem.PlaySound("01/01_jim_back");
            m_inputBlocker.Show();
        }, delegate {
            UnityEngine.Debug.Log("!!!!!!! tutorial currentstep = " + Tutorial.currentStep);
            // Shows the lock again. The input blocker stays up while the tutorial is at step 16,
            // whose own finish handler decides when to hide it.
            if (Tutorial.isComplete || Tutorial.currentStep != 16)
            {
                m_inputBlocker.Hide();
            }// end if
            m_secretLock2.Show();
        }, null);
        ValidateLayers();
        if (Tutorial.isComplete != true)
        {
            // When the tutorial was left at step 4 or 5, the powder zoom opens again as the scene
            // starts.
            if (Tutorial.currentStep == 4 || Tutorial.currentStep == 5)
            {
#pragma warning disable 0612
                OpenZoom(m_zonePowder);
#pragma warning restore 0612
            }// end if
        }// end if
    }

    /// <summary>
    /// Zoom scenes set the flags that change this room, so the layers are re-derived on every
    /// close. The target responder is cleared after 0.3 s, and a debug log runs after 3 s.
    /// </summary>
    override public void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        UnityEngine.Debug.Log("onzoomclose");
        ValidateLayers();
        AddTimer(0.3f, delegate(Timer timer) {
            App.SetTargetResponder(null);
        });
        AddTimer(3f, delegate(Timer timer) {
            UnityEngine.Debug.Log("currentscene from scene after zoom close = " + Scene.CurrentScene);
        });
    }

    /// <summary>
    /// Chooses where the global hint points, in order: first the candlestick while the robot is in
    /// the panel but its task is not done (also setting Scene.isHintOnRobot), then the powder zone
    /// during tutorial step 2, then the base choice. Example: with "robot_in_panel" set and
    /// "01_robot_task_complete" missing, the candlestick wins even at step 2.
    /// </summary>
    override public Vector2? GlobalHintCandidate()
    {
        if (GameState.Has("robot_in_panel") && !GameState.Has("01_robot_task_complete"))
        {
            Scene.isHintOnRobot = true;
            return m_zoneCandlestick.globalPos;
        }// end if
        if (Tutorial.isComplete != true && Tutorial.currentStep == 2)
        {
            return m_zonePowder.globalPos;
        }// end if
        return base.GlobalHintCandidate();
    }

    /// <summary>
    /// Rebuilds the room's look from GameState and Tools. Most checks only set visibility and can
    /// run repeatedly. One-shot transitions (secret door, panel lowering, HO door) are guarded by
    /// extra flags so that their animation plays once and later runs jump to the end. Later checks
    /// can override earlier ones, so their order matters.
    /// </summary>
    override public void ValidateLayers()
    {
        base.ValidateLayers();
        RobotAssistant.ShowBackLightIfNeeded(this);
        if (GameState.Has("01_zoom_portrait_keys_win"))
        {
            // SetIfNot is true only the first time "01_open_door" is set. That first pass
            // completes the scene on the map, plays the door animation and, when it ends, shows
            // the achievement part, tutorial step 301, a tip after 1 s and the catacomb link.
            // Later passes rewind to the end and show the link.
            if (GameState.SetIfNot("01_open_door", true))
            {
                Map.CompleteScene(name);
                AudioSystem.PlaySound("01/01_secret_door");
                if (Tutorial.isComplete != true)
                {
                    AddTutorial();
                }// end if
                m_animSecretDoor.Play();
                this.m_animSecretDoor.onFinish += delegate(CompositionSequence finish) {
                    AchievementsScreen.FindNewAchievementPart(1, 0f);
                    if (Tutorial.isComplete != true && tutorial != null)
                    {
                        this.tutorial.ShowTutorial();
                        this.tutorial.ActivateStep(301);
                    }
                    AddTimer(1f, delegate(Timer t) {
                        ShowTip("01_door_opened");
                    });
                    this.m_zoneSecretDoor.Show();
                };
            }
            else
            {
                m_animSecretDoor.Rewind(true);
                m_zoneSecretDoor.Show();
            }// end else
        }// end if
        if (GameState.Has("01_zoom_panel_open_cover"))
        {
            this.m_layerCoverClose.Hide();
        }// end if
        // Jim's open sprite shows only in the window after the nail is applied and before the
        // crystal is applied; in every other case the closed sprite shows.
        if (GameState.Has("01_Zoom_Jim_Apply_Nail") && !GameState.Has("01_Zoom_Jim_crystal_applied"))
        {
            m_layerJimOpen.Show();
            m_layerJimClose.Hide();
        }
        else
        {
            m_layerJimOpen.Hide();
            m_layerJimClose.Show();
        }// end else
        // The Jim task zone shows once the crystal and the disk are both in, until the robot is in
        // the panel.
        if (GameState.Has("01_Zoom_Jim_crystal_applied") && GameState.Has("01_Zoom_Jim_disk_found") && !GameState.Has("robot_in_panel"))
        {
            m_zoneJimTask.Show();
        }// end if
        if (this.m_taskJim.complete)
        {
            this.m_layerJim.Hide();
        }// end if
        if (GameState.Has("01_ho_scissors_used"))
        {
            this.m_Layer_HOBox1.Hide();
            this.m_Layer_HOBox2.Show();
        }// end if
        if (GameState.Has("01_ho_head_used"))
        {
            this.m_Layer_HO_Head.Show();
        }// end if
        if (Tutorial.isComplete != true)
        {
            // If the tutorial is caught at step 14 or 15, those steps are reverted in the order
            // 15, 14, 13, back to the start of the robot chain.
            if (Tutorial.currentStep == 14 || Tutorial.currentStep == 15)
            {
                tutorial.RevertStep(15);
                tutorial.RevertStep(14);
                tutorial.RevertStep(13);
            }// end if
        }// end if
        this.m_keyBlueSmall.visible = GameState.Has("01_zoom_portret_blue_key_applyed");
        this.m_keyGreenSmall.visible = GameState.Has("01_zoom_portret_green_key_applyed");
        this.m_keyRedSmall.visible = GameState.Has("01_zoom_portret_red_key_applyed");
        // First pass after the panel is disabled: the panel animation plays backwards and
        // "01_zoom_panel_play_backward_done" is set only in its finish handler. Once that flag
        // exists, the branch below rewinds the panel with false and hides its layers without
        // animating.
        if (GameState.Has("01_zoom_panel_disabled") && !GameState.Has("01_zoom_panel_play_backward_done"))
        {
            this.m_layerSun3.Hide();
            this.m_layerGreenTree.Hide();
            this.m_animOpenPanel.PlayBackwards();
            AudioSystem.PlaySound("01/01_tumba_fix");
            Debug.Log("panel_move_down");
            this.m_animOpenPanel.onFinish += delegate(CompositionSequence finish) {
                this.m_zonePanel.Hide();
                GameState.SetIfNot("01_zoom_panel_play_backward_done");
            };
        }// end if
        if (GameState.Has("01_zoom_panel_disabled") && GameState.Has("01_zoom_panel_play_backward_done"))
        {
            this.m_zonePanel.Hide();
            this.m_layerSun3.Hide();
            this.m_layerGreenTree.Hide();
            this.m_animOpenPanel.Rewind(false);
        }// end if
        // The panel-state checks run only while the panel is not disabled. They run in order, so
        // state 3 overrides state 2. Example: with state 2 and state 3 both set, the sun is
        // hidden, sun 2 is shown and then hidden, and sun 3 is shown.
        if (GameState.Has("01_panel_state_2") && !GameState.Has("01_zoom_panel_disabled"))
        {
            this.m_sun.Hide();
            this.m_layerSun2.Show();
            this.m_tree3.Hide();
        }// end if
        if (GameState.Has("01_panel_tree_instal") && !GameState.Has("01_zoom_panel_disabled"))
        {
            this.m_layerGreenTree.Show();
        }// end if
        if (GameState.Has("01_panel_state_3") && !GameState.Has("01_zoom_panel_disabled"))
        {
            this.m_layerSun2.Hide();
            this.m_layerSun3.Show();
        }// end if
        // First pass after the HO lock opens: the door animation plays, and "01_HO_opened_now"
        // plus the HO zone come only when it ends. During an unfinished tutorial before step 101,
        // and before the HO is visited, the current step is saved as a float (for example 7
        // becomes 7f) under "01_tuturial_restore_state", and the step jumps to 101.
        if (GameState.Has("01_ho_lock_opened") && !GameState.Has("01_HO_opened_now"))
        {
            this.m_zoneZoomHoLock.Hide();
            this.m_dveri1.Play();
            AudioSystem.PlaySound("01/01_open_ho");
            this.m_dveri1.onFinish += delegate(CompositionSequence finish) {
                GameState.SetIfNot("01_HO_opened_now");
                this.m_Layer_HOBox1.Show();
                this.m_zoneHO.Show();
            };
            this.m_Layer_HOBox1.Show();
            if (Tutorial.isComplete != true && Tutorial.currentStep < 101 && !GameState.Has("01_ho_visited"))
            {
                Debug.Log("!!!! saving tutor state: " + Tutorial.currentStep);
                GameState.Set("01_tuturial_restore_state", (float)Tutorial.currentStep);
                Tutorial.currentStep = 101;
            }// end if
        }// end if
        if (GameState.Has("01_ho_lock_opened") && GameState.Has("01_HO_opened_now"))
        {
            this.m_dveri1.Rewind(true);
            this.m_zoneHO.Show();
        }// end if
        // Comes after the HO door checks, so holding the corkscrew hides the HO zone even when
        // those checks just showed it.
        if (Tools.Have("02_corkscrew"))
        {
            m_zoneHO.Hide();
        }// end if
        // Runs after the panel-state checks, so a disabled panel hides sun 2 and sun 3 whatever
        // those checks showed.
        if (GameState.Has("01_zoom_panel_disabled"))
        {
            this.m_layerSun2.Hide();
            this.m_layerSun3.Hide();
        }// end if
        // After the jump flag is set, the king and his crying loop are removed and note 3 appears.
        // The tip is shown once, guarded by "king_disaply_after_hermenhilda".
        if (GameState.Has("02_capitansha_has_been_jump"))
        {
            this.m_kingCry4.StopAndHide();
            this.m_zoneKing.Hide();
            if (!GameState.Has("king_disaply_after_hermenhilda"))
            {
                ShowTip("01_after_hermenhilda_jump");
                GameState.SetIfNot("king_disaply_after_hermenhilda");
            }// end if
            m_zoneZapiska3.Show();
            m_layerZapiska3.Show();
        }// end if
        if (GameState.Has("01_brush_founded"))
        {
            m_layerBrush.Hide();
        }// end if
        if (GameState.Has("01_disk2_founded"))
        {
            m_layerPartDisk.Hide();
        }// end if
        if (GameState.Has("01_board_open"))
        {
            m_layerPictureFallen.Show();
            m_layerGoldenKey.Show();
        }// end if
        // Runs after the board check, so once the key is in Tools the golden key layer stays
        // hidden even with "01_board_open" set.
        if (Tools.Have("01_ho_key"))
        {
            m_layerGoldenKey.Hide();
        }// end if
        // The tutorial is rebuilt on every validation and after every zoom close; the early return
        // in AddTutorial decides when that does nothing.
        AddTutorial();
        // After 0.5 s, step 7 is activated only when all four move flags are set; step 7's finish
        // handler removes them. If any flag is missing, step 7's start handler hides the tutorial
        // instead.
        AddTimer(0.5f, delegate(Timer t) {
            if (GameState.Has("tutor_move_flag_1") && GameState.Has("tutor_move_flag_2") && GameState.Has("tutor_move_flag_3") && GameState.Has("tutor_move_flag_4"))
            {
                Debug.Log("activating step 7");
                if (Tutorial.isComplete != true && tutorial != null)
                {
#pragma warning disable 0612
                    tutorial.ActivateStep(7);
#pragma warning restore 0612
                }// end if
            }// end if
        });
    }

    /// <summary>
    /// Builds the first-chapter steps, hooks each to its responder, registers them and starts the
    /// tutorial. It can run many times, so it first removes the handlers of the previous build.
    /// </summary>
    private void AddTutorial()
    {
        // && binds tighter than ||, so the method returns when collecting info, when the tutorial
        // is complete, or when the step is in 18..100. Example: at step 17 or 101 it goes on, and
        // at step 50 it returns.
        if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || Tutorial.currentStep > 17 && Tutorial.currentStep < 101)
        {
            return;
        }// end if
        this.tutorial = Tutorial.instance;
        // step0 being set means a previous build made every step, so the others can be
        // dereferenced here. step1, step13 and step16 are not removed this way: step1 is driven by
        // the onMouseUp handler in Start, and the other two by the handlers guarded by
        // m_tutorialClickHandlersAdded.
        if (this.step0 != null)
        {
            this.m_inputBlocker.onMouseClick -= this.step0.OnElementAction;
            IngamePanel.instance.m_buttonGoals.onMouseClick -= this.step0.OnElementAction;
            IngamePanel.instance.m_goalsWindow.onMouseClick -= this.step0.OnElementAction;
            IngamePanel.instance.btnHint.onMouseClick -= this.step2.OnElementAction;
            m_zonePowder.onMouseClick -= this.step3.OnElementAction;
            IngamePanel.instance.m_buttonTransition.onMouseClick -= this.step6.OnElementAction;
            m_zoneDoorBack.onMouseClick -= this.step7.OnElementAction;
            m_inputBlocker.onMouseClick -= this.step14.OnElementAction;
            m_zoneCandlestick.onMouseClick -= this.step15.OnElementAction;
            IngamePanel.instance.m_buttonStrategyGuide.onMouseClick -= this.step301.OnElementAction;
            m_zoneHO.onMouseClick -= this.step101.OnElementAction;
        }// end if
        //step 0
        this.step0 = new TutorialStep();
        this.step0.number = 0;
        this.step0.actionText = "01_goals_click";
        this.step0.text = "01_goals";
        // Step windows are placed from a fixed x minus UI.leftSide. Example: with leftSide 100 the
        // window is at (1400, 725).
        this.step0.position = new Vector2(1500 - UI.leftSide, 725);
        this.step0.screen = this;
        // Two arrows: one 900 units right of the goals window, and one at a fixed point that
        // depends on UI.wide.
        this.step0.arrowsPos = new List<Vector2>{IngamePanel.instance.m_goalsWindow.globalPos + new Vector2(900, 0), UI.wide ? new Vector2(100, 30) : new Vector2(330, 30)};
        this.step0.availableObjects = new HashSet<TutorialStep.TutorialActionObject>
        {
            new TutorialStep.TutorialActionObject {
                alredyUsed = false,
                displayAction = TutorialStep.DisplayAction.None,
                stepAction = TutorialStep.StepAction.Complete,
                element = m_inputBlocker
            },
            new TutorialStep.TutorialActionObject {
                alredyUsed = false,
                displayAction = TutorialStep.DisplayAction.None,
                stepAction = TutorialStep.StepAction.Complete,
                element = IngamePanel.instance.m_buttonGoals
            },
            new TutorialStep.TutorialActionObject {
                alredyUsed = false,
                displayAction = TutorialStep.DisplayAction.None,
                stepAction = TutorialStep.StepAction.Complete,
                element = IngamePanel.instance.m_goalsWindow
            }
        };
        // Opens the goals list only once the first goal exists, logs the one-time event and shows
        // the input blocker. The blocker is hidden again when the step finishes.
        this.step0.onStart += delegate(TutorialStep step) {
            if (GameState.Has("01_first_goal_added"))
            {
                IngamePanel.ShowGoals(true);
            }// end if
            if (AppState.SetIfNot("0053_dialog_1_show", true))
            {
                DebugUtils.Log("flurry event: 0053_dialog_1_show");
                DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0053_dialog_1_show", new Dictionary<string, string>(){{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}});
            }
            this.m_inputBlocker.Show();
        };
        step0.onFinish += delegate(TutorialStep finish) {
            this.m_inputBlocker.Hide();
        };
        this.m_inputBlocker.onMouseClick += this.step0.OnElementAction;
        IngamePanel.instance.m_buttonGoals.onMouseClick += this.step0.OnElementAction;
        IngamePanel.instance.m_goalsWindow.onMouseClick += this.step0.OnElementAction;

        //step 1
        this.step1 = new TutorialStep();
        this.step1.number = 1;
        this.step1.actionText = "01_apply_amulet_click";
        this.step1.text = "01_apply_amulet";
        this.step1.position = new Vector2(1550 - UI.leftSide, 525);
        this.step1.screen = this;
        this.step1.arrowsPos = new List<Vector2>{m_zoneApplyAmulet.globalPos};
        this.step1.availableObjects = new HashSet<TutorialStep.TutorialActionObject>
        {
            new TutorialStep.TutorialActionObject {
                alredyUsed = false,
                displayAction = TutorialStep.DisplayAction.Hide,
                stepAction = TutorialStep.StepAction.AcivateAllResponders,
                element = m_zoneApplyAmulet,
            }
        };
        // The inventory is locked and opened for the whole step, so the amulet stays reachable,
        // and is unlocked and closed when the step finishes.
        this.step1.onStart += delegate(TutorialStep step) {
            if (AppState.SetIfNot("0054_dialog_2_show", true))
            {
                DebugUtils.Log("flurry event: 0054_dialog_2_show");
                DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0054_dialog_2_show", new Dictionary<string, string>(){{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}});
            }
            GenericPanel<InventoryPanel>.instance.LockInventory(null);
            InventoryPanel.DoOpen();
        };
        step1.onFinish += delegate(TutorialStep finish) {
            GenericPanel<InventoryPanel>.instance.UnlockInventory(null);
            InventoryPanel.DoClose();
        };
        // Looks for the inventory slot holding the amulet; if more than one slot matches, the last
        // match is used. Before step 2, that slot becomes an available responder and gets an extra
        // arrow at its x position and y 110.
        MouseResponder res = null;
        foreach (InventorySlot slot in GenericPanel<InventoryPanel>.instance.slots)
        {
            if (slot.tool != null && slot.tool.name == "01_amulet")
            {
                res = slot;
            }// end if
        }// end foreach
        if (res != null && Tutorial.currentStep < 2)
        {
            InventoryPanel.DoOpen();
            this.tutorial.availablesResponders.Add(res);
            Vector2 pos = new Vector2(res.transform.position.x, 110f);
            this.step1.arrowsPos.Add(pos);
        }// end if

        //step 2
        this.step2 = new TutorialStep();
        step2.number = 2;
        step2.actionText = "01_hint_click";
        step2.text = "01_hint";
        step2.position = new Vector2(1300 - UI.leftSide, 525);
        step2.screen = this;
        step2.arrowsPos = new List<Vector2>{UI.wide ? new Vector2(1750, 100) : new Vector2(1500, 100)};
        step2.availableObjects = new HashSet<TutorialStep.TutorialActionObject>
        {
            new TutorialStep.TutorialActionObject {
                alredyUsed = false,
                displayAction = TutorialStep.DisplayAction.None,
                stepAction = TutorialStep.StepAction.None,
                element = IngamePanel.instance.btnHint
            }
        };
        step2.onStart += delegate(TutorialStep step) {
            if (AppState.SetIfNot("0058_dialog_3_show", true))
            {
                DebugUtils.Log("flurry event: 0058_dialog_3_show");
                DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0058_dialog_3_show", new Dictionary<string, string>(){{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}});
            }// end if
            // Resets the panel's hint cooldown to 0 half a second after the step starts.
            AddTimer(0.5f, delegate(Timer timer) {
                IngamePanel.instance.hintCooldown = 0f;
            });
        };
        step2.onFinish += delegate(TutorialStep finish) {
            if (AppState.SetIfNot("0059_tutorial_hint_used", true))
            {
                DebugUtils.Log("flurry event: 0059_tutorial_hint_used");
                DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0059_tutorial_hint_used", new Dictionary<string, string>(){{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}});
            }
        };
        // At step 2 with hints turned off in the profile options, step 3 is reverted.
        if (Tutorial.isComplete != true && Tutorial.currentStep == 2 && !Profiles.current.options.showHint)
        {
            tutorial.RevertStep(3);
        }// end if
        IngamePanel.instance.btnHint.onMouseClick += step2.OnElementAction;

        //step 3
        this.step3 = new TutorialStep();
        step3.number = 3;
        step3.actionText = "01_zoom_click";
        step3.text = "01_zoom";
        step3.position = new Vector2(1550 - UI.leftSide, 525);
        step3.screen = this;
        step3.arrowsPos = new List<Vector2>{m_zonePowder.globalPos};
        step3.availableObjects = new HashSet<TutorialStep.TutorialActionObject>
        {
            new TutorialStep.TutorialActionObject {
                alredyUsed = false,
                displayAction = TutorialStep.DisplayAction.None,
                stepAction = TutorialStep.StepAction.None,
                element = m_zonePowder
            }
        };
        step3.onStart += delegate(TutorialStep step) {
            if ( AppState.SetIfNot("0060_dialog_4_show", true) )
            {
                DebugUtils.Log("flurry event: 0060_dialog_4_show");
                DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0060_dialog_4_show", new Dictionary<string, string>(){{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}});
            }// end if
        };
        m_zonePowder.onMouseClick += step3.OnElementAction;

        this.step6 = new TutorialStep();
        step6.number = 6;
        step6.actionText = "01_eye_click";
        step6.text = "01_eye";
        // Shifted left by 650 on wide screens and 450 otherwise. Example: with leftSide 0 on a
        // wide screen, x is 1550 - 650 = 900.
        step6.position = new Vector2(1550 - UI.leftSide - (UI.wide ? 650 : 450), 525);
        step6.screen = this;
        step6.arrowsPos = new List<Vector2>{IngamePanel.instance.m_buttonTransition.globalPos};
        step6.availableObjects = new HashSet<TutorialStep.TutorialActionObject>
        {
            new TutorialStep.TutorialActionObject {
                alredyUsed = false,
                displayAction = TutorialStep.DisplayAction.Hide,
                stepAction = TutorialStep.StepAction.AcivateAllResponders,
                element = IngamePanel.instance.m_buttonTransition
            }
        };
        step6.onStart += delegate(TutorialStep step) {
            if (AppState.SetIfNot("0066_dialog_7_show", true))
            {
                DebugUtils.Log("flurry event: 0066_dialog_7_show");
                DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0066_dialog_7_show", new Dictionary<string, string>(){{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}});
            }// end if
        };
        IngamePanel.instance.m_buttonTransition.onMouseClick += step6.OnElementAction;
        step6.onFinish += delegate(TutorialStep finish) {
            if (AppState.SetIfNot("0067_tutor_eye_button_tap", true))
            {
                DebugUtils.Log("flurry event: 0067_tutor_eye_button_tap");
                DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0067_tutor_eye_button_tap", new Dictionary<string, string>(){{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}});
            }// end if
            tutorial.HideTutorial();
        };

        //step7
        this.step7 = new TutorialStep();
        step7.number = 7;
        step7.actionText = "01_move_click";
        step7.text = "01_move";
        step7.position = new Vector2(1600 - UI.leftSide - (UI.wide ? 650 : 450), 525);
        step7.screen = this;
        step7.arrowsPos = new List<Vector2>{m_zoneDoorBack.globalPos};
        step7.availableObjects = new HashSet<TutorialStep.TutorialActionObject>
        {
            new TutorialStep.TutorialActionObject {
                alredyUsed = false,
                displayAction = TutorialStep.DisplayAction.None,
                stepAction = TutorialStep.StepAction.None,
                element = m_zoneDoorBack
            }
        };
        // Started without all four move flags, the step hides itself at once and clears the target
        // responder after 0.3 s; ValidateLayers activates it again when the flags are complete.
        step7.onStart += delegate(TutorialStep step) {
            if (!GameState.Has("tutor_move_flag_1") || !GameState.Has("tutor_move_flag_2") || !GameState.Has("tutor_move_flag_3") || !GameState.Has("tutor_move_flag_4"))
            {
                tutorial.HideTutorial();
                AddTimer(0.3f, delegate(Timer t) {
                    App.SetTargetResponder(null);
                });
            }// end if
        };
        // Clears the four move flags so the step-7 check in ValidateLayers cannot fire again.
        step7.onFinish += delegate(TutorialStep step) {
            GameState.Remove("tutor_move_flag_1");
            GameState.Remove("tutor_move_flag_2");
            GameState.Remove("tutor_move_flag_3");
            GameState.Remove("tutor_move_flag_4");
        };
        m_zoneDoorBack.onMouseClick += step7.OnElementAction;

        //step 13
        GameElement robotEnable = IngamePanel.instance.m_animationRobotEnable.GetChild("jimmy", false).GetComponent<GameElement>();
        this.step13 = new TutorialStep();
        step13.number = 13;
        step13.actionText = "01_take_jim_click";
        step13.text = "01_take_jim";
        step13.position = new Vector2(1600 - UI.leftSide - (UI.wide ? 750 : 350), 525);
        step13.screen = this;
        // The arrow sits at x 218 on wide screens and 418 otherwise, with y 952.
        step13.arrowsPos = new List<Vector2>{new Vector2((float)(UI.wide ? 218 : 418), 952)};
        step13.availableObjects = new HashSet<TutorialStep.TutorialActionObject>
        {
            new TutorialStep.TutorialActionObject {
                alredyUsed = false,
                displayAction = TutorialStep.DisplayAction.None,
                stepAction = TutorialStep.StepAction.None,
                element = robotEnable
            }
        };
        if (!this.m_tutorialClickHandlersAdded)
        {
            // Only the first click advances, guarded by "01_action_added". The step is made
            // visible and bound to Scene.CurrentScene before acting, since the click goes through
            // the panel.
            robotEnable.onMouseClick += delegate(MouseResponder click) {
                if (GameState.SetIfNot("01_action_added"))
                {
                    UnityEngine.Debug.Log("screen = " + Scene.CurrentScene);
                    step13.visible = true;
                    step13.screen = Scene.CurrentScene;
                    step13.OnElementAction(robotEnable);
                }// end if
            };
        }// end if
        // Steps 13, 14, 15 and 16 are chained: each step's finish handler activates the next one.
        step13.onFinish += delegate(TutorialStep step) {
            UnityEngine.Debug.Log("step 13 finish!!!");
            tutorial.ActivateStep(14);
        };

        //step 14
        this.step14 = new TutorialStep();
        step14.number = 14;
        step14.actionText = "01_jim_up_click";
        step14.text = "01_jim_up";
        step14.position = new Vector2(1550 - UI.leftSide, 525);
        step14.screen = this;
        step14.availableObjects = new HashSet<TutorialStep.TutorialActionObject>
        {
            new TutorialStep.TutorialActionObject {
                alredyUsed = false,
                displayAction = TutorialStep.DisplayAction.None,
                stepAction = TutorialStep.StepAction.None,
                element = m_inputBlocker
            }
        };
        // Step 14 completes on any click on the input blocker, which is shown for the step and
        // hidden once step 15 is activated.
        m_inputBlocker.onMouseClick += step14.OnElementAction;
        step14.onStart += delegate(TutorialStep step) {
            m_inputBlocker.Show();
        };
        step14.onFinish += delegate(TutorialStep finish) {
            tutorial.ActivateStep(15);
            m_inputBlocker.Hide();
        };

        //step 15
        this.step15 = new TutorialStep();
        step15.number = 15;
        step15.actionText = "01_jim_shield";
        step15.text = "01_jim_shield_click";
        step15.position = new Vector2(1550 - UI.leftSide, 525);
        step15.screen = this;
        step15.arrowsPos = new List<Vector2>{m_zoneCandlestick.globalPos};
        step15.availableObjects = new HashSet<TutorialStep.TutorialActionObject>
        {
            new TutorialStep.TutorialActionObject {
                alredyUsed = false,
                displayAction = TutorialStep.DisplayAction.None,
                stepAction = TutorialStep.StepAction.None,
                element = m_zoneCandlestick
            }
        };
        m_zoneCandlestick.onMouseClick += step15.OnElementAction;
        // On start, the display's arrows are reset to the candlestick so that no arrows are left
        // over from earlier steps.
        step15.onStart += delegate(TutorialStep step) {
            tutorial.m_display.ResetArrows();
            tutorial.m_display.SetArrows(step15.arrowsPos);
        };
        step15.onFinish += delegate(TutorialStep step) {
            tutorial.ActivateStep(16);
        };

        //step 16
        this.step16 = new TutorialStep();
        step16.number = 16;
        step16.actionText = "01_jim_complete_click";
        step16.text = "01_jim_complete";
        step16.position = new Vector2(1600 - UI.leftSide - (UI.wide ? 600 : 400), 525);
        step16.screen = this;
        step16.availableObjects = new HashSet<TutorialStep.TutorialActionObject>
        {
            new TutorialStep.TutorialActionObject {
                alredyUsed = true,
                displayAction = TutorialStep.DisplayAction.Hide,
                stepAction = TutorialStep.StepAction.AcivateAllResponders,
                element = m_inputBlocker
            }
        };
        // The flag is set here, after both guarded handlers, so the robotEnable handler and this
        // one are attached in the same first build and never again.
        if (!this.m_tutorialClickHandlersAdded)
        {
            m_inputBlocker.onMouseClick += delegate(MouseResponder click) {
                step16.screen = Scene.CurrentScene;
                step16.OnElementAction(m_inputBlocker);
            };
            this.m_tutorialClickHandlersAdded = true;
        }// end if
        // Sets Tutorial.currentStep to 16 directly, which is the value the robot return callback
        // in Start checks before hiding the input blocker.
        step16.onStart += delegate(TutorialStep step) {
            Tutorial.currentStep = 16;
            m_inputBlocker.Show();
            tutorial.m_display.ResetArrows();
        };
        // The input blocker stays up while a robot flight animation for the current layout is
        // still visible. The tutorial window and arrows are hidden in either case.
        step16.onFinish += delegate(TutorialStep finish) {
            if (UI.wide)
            {
                if (!m_robotFlyForward.visible && !m_robotFlyBack.visible)
                {
                    m_inputBlocker.Hide();
                }// end if
            }
            else if (!m_robotFlyForward34.visible && !m_robotFlyBack34.visible)
            {
                m_inputBlocker.Hide();
            }// end else
            App.SetTargetResponder(null);
            tutorial.HideTutorial();
            Tutorial.instance.m_display.HideArrows();
            Tutorial.instance.m_display.HideWindow();
        };

        //step 301
        this.step301 = new TutorialStep();
        step301.number = 301;
        step301.actionText = "01_achievements_click";
        step301.text = "01_achievements";
        step301.position = new Vector2(1550 - UI.leftSide, 525);
        step301.screen = this;
        // Arrow at the strategy guide button, shifted 75 units right.
        step301.arrowsPos = new List<Vector2>{IngamePanel.instance.m_buttonStrategyGuide.globalPos + new Vector2(75, 0)};
        step301.availableObjects = new HashSet<TutorialStep.TutorialActionObject>
        {
            new TutorialStep.TutorialActionObject {
                alredyUsed = true,
                displayAction = TutorialStep.DisplayAction.Hide,
                stepAction = TutorialStep.StepAction.AcivateAllResponders,
                element = IngamePanel.instance.m_buttonStrategyGuide
            }
        };
        IngamePanel.instance.m_buttonStrategyGuide.onMouseClick += step301.OnElementAction;

        //step 101
        this.step101 = new TutorialStep();
        step101.number = 101;
        step101.actionText = "01_zone_ho_click";
        step101.text = "01_zone_ho";
        step101.position = new Vector2(1550 - UI.leftSide, 525);
        step101.screen = this;
        step101.arrowsPos = new List<Vector2>{m_zoneHO.globalPos};
        step101.availableObjects = new HashSet<TutorialStep.TutorialActionObject>
        {
            new TutorialStep.TutorialActionObject {
                alredyUsed = true,
                displayAction = TutorialStep.DisplayAction.None,
                stepAction = TutorialStep.StepAction.None,
                element = m_zoneHO
            }
        };
        m_zoneHO.onMouseClick += step101.OnElementAction;

        // The robot steps 13 to 16 are registered only once "robot_in_panel" is set; that is why
        // the Jim task calls AddTutorial after setting the flag.
        tutorial.RegisterTutorialStep(step0);
        tutorial.RegisterTutorialStep(step1);
        tutorial.RegisterTutorialStep(step2);
        tutorial.RegisterTutorialStep(step3);
        tutorial.RegisterTutorialStep(step6);
        tutorial.RegisterTutorialStep(step7);
        tutorial.RegisterTutorialStep(step101);
        if (GameState.Has("robot_in_panel"))
        {
            tutorial.RegisterTutorialStep(step13);
            tutorial.RegisterTutorialStep(step14);
            tutorial.RegisterTutorialStep(step15);
            tutorial.RegisterTutorialStep(step16);
        }// end if
        tutorial.RegisterTutorialStep(step301);
        // The callback passed to tutorial.Start shows the panel that Start hid, adds goal (0,0),
        // shows the king tip until the dialog is played, and sets "01_first_goal_added" after 0.5
        // s.
        tutorial.Start(this, true, delegate {
            IngamePanel.ShowDynamically();
            if (IngamePanel.instance != null)
            {
                IngamePanel.instance.AddGoal(0, 0, true);
            }// end if
            if (!GameState.Has("01_first_dialog_played"))
            {
                ShowTip("01_king_click");
            }// end if
            AddTimer(0.5f, delegate(Timer t) {
                GameState.Set("01_first_goal_added");
            });
        });
    }
}
