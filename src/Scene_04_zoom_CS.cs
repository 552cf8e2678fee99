/*
 * Runs a close-up of a robot and a gate: the robot must get its head and then a halberd before the
 * gate can be opened, and opening it leads on to the channel location. Awake stops or hides every
 * optional sequence and zone. Start then registers click tips, find and apply tool tasks, level
 * links and gate triggers, and each callback reveals the next zone in the chain. Progress is kept
 * in GameState keys such as 04_bronelom_ready and 04_halberd_applied, which later callbacks and
 * ValidateLayers read to choose what to show. Several callbacks branch on task.complete: the
 * incomplete branch plays animations and sounds, while the complete branch jumps straight to the
 * end state.
 */
#pragma warning disable 108,114

using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_04_zoom_CS : QuestScene
{
    /// <summary>
    /// Game-state key set once the skolopendra cutscene is over; Start checks it to decide whether
    /// the items the cutscene reveals stay hidden.
    /// </summary>
    public const string GS_GATE_VIDEO_SKOLOPENDRA_PLAYED = "04_gate_video_skolopendra_played";

    [SerializeField]
    private CompositionSequence m_gateAction1;
    [SerializeField]
    private CompositionSequence m_gateAction2;
    [SerializeField]
    private List<Sprite> m_layerSmoke;
    [SerializeField]
    private CompositionElement m_halberd;
    [SerializeField]
    private CompositionElement m_robotHead;
    [SerializeField]
    private CompositionSequence m_RobotAttempt;
    [SerializeField]
    private CompositionSequence m_RobotIdle;
    [SerializeField]
    private CompositionSequence m_RobotKorona;
    [SerializeField]
    private Sprite m_layerLadder;
    [SerializeField]
    private Sprite m_layerBrokenJim;
    [SerializeField]
    private Sprite m_layerPartJim;
    [SerializeField]
    private Sprite m_koronaShadow;
    [SerializeField]
    private Sprite m_shadow411;
    [SerializeField]
    private Sprite m_layerBronelomHead;
    [SerializeField]
    private Sprite m_shadow1;
    [SerializeField]
    private ActiveZone m_zonePortalBack;
    [SerializeField]
    private ActiveZone m_zoneFindLadder;
    [SerializeField]
    private ActiveZone m_zoneFindBrokenJim;
    [SerializeField]
    private ActiveZone m_zoneFindPartJim;
    [SerializeField]
    private ActiveZone m_zonePortalLevel06;
    [SerializeField]
    private ActiveZone m_zoneHook;
    [SerializeField]
    private ActiveZone m_zoneApplyHead;
    [SerializeField]
    private ActiveZone m_zoneApplyHalberd;
    [SerializeField]
    private ActiveZone m_zoneOpenGates;
    [SerializeField]
    private ActiveZone m_zoneGatesTry;
    [SerializeField]
    private ActiveZone m_zoneBronelomClick;
    [SerializeField]
    private DreamscopeRegion m_DreamscopeHalberd;
    [SerializeField]
    private DreamscopeRegion m_DreamscopeWhiteNoise;
    [SerializeField]
    private ActiveZone m_zonePostcardWanted;
    [SerializeField]
    private ActiveZone m_zoneGateTip;
    [SerializeField]
    private ActiveZone m_zoneClickCutscene;

    /// <summary>
    /// Puts every sequence and zone into its starting state before Start runs; Start's task
    /// callbacks and ValidateLayers later show the pieces that saved progress unlocks.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // Sets the inherited return target to the square location.
        m_returnLocationID = "04_square";

        // The second gate sequence, the opening one, stays hidden until the open-gates trigger
        // fires. The first one, the ring tug, stays visible but stopped until the hook is clicked.
        m_gateAction2.StopAndHide();
        m_gateAction1.Stop();

        // The robot starts with only its idle sequence visible and stopped and with no head; the
        // attempt and crown sequences appear only when their triggers run.
        m_RobotAttempt.StopAndHide();
        m_RobotIdle.Stop();
        m_robotHead.Hide();

        m_RobotKorona.StopAndHide();
        m_RobotAttempt.StopAndHide();

        m_zonePortalLevel06.Hide();

        m_halberd.Hide();

        m_shadow411.Hide();

        m_zoneApplyHalberd.Hide();
        m_zoneOpenGates.Hide();
        m_zoneGatesTry.Hide();
        m_zoneApplyHead.Hide();

        m_DreamscopeHalberd.Hide();
        m_DreamscopeWhiteNoise.Hide();

        // Smoke sprites start hidden and are then handed to PlayRandomAnimations with the pair 1
        // and 5.
        foreach (Sprite l in m_layerSmoke)
            l.Hide();
        PlayRandomAnimations(m_layerSmoke, new Vector2(1f, 5f));
    }

    /// <summary>
    /// Wires up every interaction in the scene; ValidateLayers is called last, so its checks see
    /// the zones as they were set up above.
    /// </summary>
    public override void Start()
    {
        base.Start();

        // Stops any music and starts this location's internoise track.
        AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("04/04_internoise");

        // The robot zone and the head slot show the same tip, because ValidateLayers swaps
        // m_zoneBronelomClick for m_zoneApplyHead once the head is held.
        ShowTipOnClick(m_zoneBronelomClick, "04_zoom_cs_bronelom_click");
        ShowTipOnClick(m_zoneApplyHead, "04_zoom_cs_bronelom_click");
        // Hint for the portal zone, keyed by the flag that ValidateLayers sets once the boat has
        // been away and the bridge is still up.
        GlobalHint.RegisterMiniQuestInfo(name, m_zonePortalLevel06.name, "mq_04_zoom_cs_need_to_go_to_channel");

        // Before the cutscene has played, the items it reveals are hidden, the head layer is shown
        // and the in-game panel is hidden; the cutscene trigger undoes all of this.
        if (!GameState.Has(GS_GATE_VIDEO_SKOLOPENDRA_PLAYED))
        {
            m_layerBrokenJim.Hide();
            m_layerPartJim.Hide();
            m_zoneFindPartJim.Hide();
            m_zoneFindBrokenJim.Hide();
            m_layerBronelomHead.Show();

            IngamePanel.HideDynamically();
        }

        // On the first click the movie plays and the items are revealed only when it finishes.
        // When the task is already complete, the same reveal is applied at once, without the movie
        // and without showing the panel again.
        AddTriggerTask(m_zoneClickCutscene, (task) =>
        {
            if (!task.complete)
            {
                // The callback passed to PlayMovie starts the cutscene sound, and onFinish stops
                // it.
                Movie skolopendraMov = PlayMovie("04_cutscene_skolopendra_2", 5f, () =>
                    {
                        PlaySound("04/04_zoom_CS_cutscene_skolopendra_2", false);
                    });
                skolopendraMov.onFinish += () =>
                    {
                        StopSound("04/04_zoom_CS_cutscene_skolopendra_2");
                        m_zoneClickCutscene.Hide();
                        // SetIfNot leaves the key as it is if the reveal runs again.
                        GameState.SetIfNot(GS_GATE_VIDEO_SKOLOPENDRA_PLAYED);
                        m_layerBrokenJim.Show();
                        m_layerPartJim.Show();
                        m_zoneFindPartJim.Show();
                        m_zoneFindBrokenJim.Show();
                        m_layerBronelomHead.Hide();
                        m_shadow1.Hide();
                        if (IngamePanel.instance != null)
                        {
                            // AddGoal(2, 1) here is matched by CompleteGoal(2, 1) in the halberd
                            // callback; the null check lets this run when no panel exists.
                            IngamePanel.instance.AddGoal(2, 1);
                        }
                        IngamePanel.ShowDynamically();
                    };
            }
            else
            {
                m_zoneClickCutscene.Hide();
                GameState.SetIfNot(GS_GATE_VIDEO_SKOLOPENDRA_PLAYED);
                m_layerBrokenJim.Show();
                m_layerPartJim.Show();
                m_zoneFindPartJim.Show();
                m_zoneFindBrokenJim.Show();
                m_shadow1.Hide();
                m_layerBronelomHead.Hide();
                if (IngamePanel.instance != null)
                {
                    IngamePanel.instance.AddGoal(2, 1);
                }
            }
        });

        ShowTipOnClick(m_zoneGateTip, "04_zoom_cs_gate_click");

        // The head and halberd mini-quest flags are reset to false on every Start and registered
        // against their zones for the hint system.
        GameState.Set("mq_04_zoom_cs_need_apply_head", false);
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneApplyHead.name, "mq_04_zoom_cs_need_apply_head");

        GameState.Set("mq_04_zoom_cs_need_apply_halberd", false);
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneApplyHalberd.name, "mq_04_zoom_cs_need_apply_halberd");

        // Clicking this zone opens the post_04_2 postcard with no callback.
        m_zonePostcardWanted.onMouseClick += (click) =>
        {
            ShowPostCard("post_04_2", null);
        };

        AddFindToolTask("04_ladder", m_layerLadder.gameObject, m_zoneFindLadder);
        // This callback and the broken-item callback below run the same check. Goal (2, 3) is
        // completed only when the broken item, the crystal and the part are all held and the part
        // reports 3 pieces found; the crystal comes from Scene_04_zoom_fail_jim, which runs the
        // same check.
        AddFindToolTask("04_part_jim#1", m_layerPartJim.gameObject, m_zoneFindPartJim, tooltask =>
        {
            if (Tools.Have("04_broken_jim") && Tools.Have("04_crystal") && Tools.Have("04_part_jim") && Tools.Get("04_part_jim").piecesFound == 3)
            {
                if (IngamePanel.instance != null)
                {
                    IngamePanel.instance.CompleteGoal(2, 3);
                }
            }
            // Set whether or not the goal check passed.
            GameState.SetIfNot("04_cap_found");
        });

        AddFindToolTask("04_broken_jim", m_layerBrokenJim.gameObject, m_zoneFindBrokenJim, task =>
        {
            if (IngamePanel.instance != null)
            {
                // Picking up the broken item adds goal (2, 4) before the shared completion check.
                IngamePanel.instance.AddGoal(2, 4);
            }
            if (Tools.Have("04_broken_jim") && Tools.Have("04_crystal") && Tools.Have("04_part_jim") && Tools.Get("04_part_jim").piecesFound == 3)
            {
                if (IngamePanel.instance != null)
                {
                    IngamePanel.instance.CompleteGoal(2, 3);
                }
            }
        });

        // Portals: back down to the square, and up to the channel once the gate has opened, since
        // m_zonePortalLevel06 stays hidden until then.
        CreateLevelLink(m_zonePortalBack, "04_square", Cursor.Type.MoveDown);
        CreateLevelLink(m_zonePortalLevel06, "06_channel", Cursor.Type.MoveUp);

        // Applying the head: on first use the crown sequence plays, and only when it finishes do
        // the gate-try zone, the halberd slot and the idle loop appear. When the task is already
        // complete, all of these are shown at once.
        AddApplyToolTask("05_head_bronelom", m_zoneApplyHead, task =>
        {
            if (!task.complete)
            {
                m_RobotIdle.Hide();
                // Set before ValidateLayers so that the head slot is not shown again and the
                // tutorial check can pass; the halberd callback also reads this key.
                GameState.SetIfNot("04_bronelom_ready");

                m_zoneApplyHead.Hide();

                m_DreamscopeHalberd.Show();
                ValidateLayers();

                m_RobotKorona.ShowAndPlay();
                AudioSystem.PlaySound("04/04_insert_bronelom_head_2",false);

                m_RobotKorona.onFinish += (finish) =>
                {
                    m_RobotKorona.StopAndHide();

                    m_zoneGatesTry.Show();
                    m_robotHead.Show();
                    m_RobotIdle.ShowAndPlay();
                    m_zoneApplyHalberd.Show();
                    // Looping idle sound; it is stopped by the open-gates trigger and by OnLeave.
                    AudioSystem.PlaySound("04/04_bronelom_worked_idle", true);
                    // The halberd graphic and its shadow stay hidden until the halberd is applied.
                    m_halberd.Hide();

                    m_shadow411.Hide();
                };
            }
            else
            {
                GameState.SetIfNot("04_bronelom_ready");

                m_zoneApplyHead.Hide();
                m_zoneApplyHalberd.Show();
                m_zoneGatesTry.Show();
                m_DreamscopeHalberd.Show();

                m_robotHead.Show();
                m_RobotIdle.Play();

                AudioSystem.PlaySound("04/04_bronelom_worked_idle", true);

                // The crown sequence is rewound with true only when 04_crown is not held.
                if (!Tools.Have("04_crown"))
                {
                    m_RobotKorona.Rewind(true);
                }

            }
        }, false);

        // Applying the halberd runs the same steps on first use and on restore, and only the sound
        // depends on task.complete. The open-gates zone replaces the hook zone only if the head
        // was already applied.
        AddApplyToolTask("04_halberd", m_zoneApplyHalberd, task =>
        {
			UnityEngine.Debug.Log("halberd task");

            GameState.SetIfNot("04_halberd_applied");
            m_zoneApplyHalberd.Hide();

            m_zoneBronelomClick.Hide();
            m_zoneGatesTry.Hide();
            m_DreamscopeHalberd.Hide();
            m_DreamscopeWhiteNoise.Show();

            ValidateLayers();

            m_halberd.Show();

            m_shadow411.Show();

            // Completes the goal added in the cutscene callback.
            if (IngamePanel.instance != null)
            {
                IngamePanel.instance.CompleteGoal(2, 1);
            }

            if (!task.complete)
            {
                AudioSystem.PlaySound("04/04_giving_halebard", false);
            }

            // If the head is not applied yet, the hook stays clickable and no open-gates zone
            // appears.
            if (GameState.Has("04_bronelom_ready"))
            {
                m_zoneHook.Hide();
                m_zoneOpenGates.Show();
            }
        }, false);

        // Clicking the gate-try zone plays the robot's failed attempt. When it ends, a tip is
        // shown and the zone and the idle loop come back; the zone stays hidden during the
        // attempt, so a new attempt can't start until the last one finishes.
        m_zoneGatesTry.onMouseClick += (click) =>
        {
            AudioSystem.PlaySound("04/04_bronelom_open_fail", false);
            m_zoneGatesTry.Hide();
            m_RobotIdle.StopAndHide();
            m_RobotAttempt.ShowAndPlay();

            m_RobotAttempt.onFinish += (finish) =>
            {
                ShowTip("04_zoom_cs_gates_try");
                m_zoneGatesTry.Show();
                // The attempt sequence is rewound with false and hidden so the next click can
                // ShowAndPlay it again.
                m_RobotAttempt.Rewind(false);
                m_RobotAttempt.StopAndHide();
                m_RobotIdle.ShowAndPlay();
                m_halberd.Hide();
                m_shadow411.Hide();
            };
        };

        // Clicking the hook tugs the ring: the hook is hidden while the first gate sequence plays
        // and comes back only in onFinish, after a tip and a rewind.
        m_zoneHook.onMouseClick += (click) =>
        {
            m_zoneHook.Hide();
            AudioSystem.PlaySound("04/04_gate_fail", false);
            AudioSystem.PlaySound("04/04_pull_ring", false);

            m_gateAction1.Play();
            m_gateAction1.onFinish += (finish) =>
            {
                ShowTip("04_zoom_cs_gates_click");
                m_gateAction1.Rewind(false);
                m_zoneHook.Show();
            };
        };

        // Opening the gate: on first use the opening sequence plays. When the task is already
        // complete, it is shown stopped and rewound with true, with the same zone and state
        // changes.
        AddTriggerTask(m_zoneOpenGates, task =>
        {
            if (!task.complete)
            {
                m_RobotIdle.StopAndHide();
                AudioSystem.StopSound("04/04_bronelom_worked_idle");
                m_zoneGatesTry.Hide();
                m_zoneOpenGates.Hide();
                // The tug sequence is hidden so that only the opening sequence is drawn.
                m_gateAction1.StopAndHide();
                m_gateAction2.ShowAndPlay();
                AudioSystem.PlaySound("04/04_open_gateas", false);

                // When it ends, the opening sequence is stopped but left visible.
                m_gateAction2.onFinish += (finish) =>
                {
                    m_gateAction2.Stop();
                };
                // The channel portal becomes usable as soon as the opening starts, without waiting
                // for the animation.
                m_zonePortalLevel06.Show();
                m_zoneGateTip.Hide();
                GameState.Set("04_gate_opened");
            }
            else
            {
                // task complete rewind
                m_RobotIdle.StopAndHide();
                AudioSystem.StopSound("04/04_bronelom_worked_idle");
                m_zoneGatesTry.Hide();
                m_zoneOpenGates.Hide();
                m_gateAction1.StopAndHide();
                m_gateAction2.Show();
                m_gateAction2.Stop();
                m_gateAction2.Rewind(true);
                m_zonePortalLevel06.Show();
                m_zoneGateTip.Hide();
                GameState.Set("04_gate_opened");
            }
        }, Cursor.Type.HandAnimated);

        ValidateLayers();
    }

    /// <summary>
    /// Runs every frame: the halberd slot's z is -550 while the halberd is the active inventory
    /// tool and -500 otherwise.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (InventoryPanel.instance.activeTool != null && InventoryPanel.instance.activeTool.name == "04_halberd")
        {
            m_zoneApplyHalberd.z = -550;
        }
        else
        {
            m_zoneApplyHalberd.z = -500;
        }
    }

    /// <summary>
    /// Stops the looping robot sound when the player leaves the location.
    /// </summary>
    public override void OnLeave()
    {
        base.OnLeave();
        AudioSystem.StopSound("04/04_bronelom_worked_idle");
    }

    /// <summary>
    /// Re-checks the state that drives visibility; it is called at the end of Start and again after
    /// the head and the halberd are applied.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();
        // The tutorial starts only after the robot has its head and the thoughtscope is in the
        // panel; AddTutorial itself returns early for steps outside 18 to 20.
        if (GameState.Has("thoughtscope_in_panel") && GameState.Has("04_bronelom_ready"))
        {
            AddTutorial();
        }
        // While the head is held but not applied, the head slot replaces the robot click zone.
        if (Tools.Have("05_head_bronelom") && !GameState.Has("04_bronelom_ready"))
        {
            m_zoneBronelomClick.Hide();
            m_zoneApplyHead.Show();
        }

        // Turns on the go-to-channel hint once the boat has been away but 06_bridge_down is not
        // yet set.
        if (!GameState.Has("06_bridge_down") && GameState.Has("06_boat_has_been_away"))
        {
            GameState.Set("mq_04_zoom_cs_need_to_go_to_channel", true);
        }
        Dreamscope.ShowChargedIfNeeded(this);
    }
    /// <summary>
    /// tutorial holds Tutorial.instance once AddTutorial gets past its early return.
    /// </summary>
    Tutorial tutorial;
    TutorialStep step18;
    TutorialStep step19;
    TutorialStep step20;

    /// <summary>
    /// Builds and starts tutorial steps 18 to 20. Step 18 is an info step closed by the input
    /// blocker, step 19 waits for the dreamscope to be opened, its comics shown and the dreamscope
    /// closed, and step 20 is a closing info step. Because ValidateLayers can call this more than
    /// once, the currentStep checks decide whether anything is registered.
    /// </summary>
    private void AddTutorial()
    {
        Debug.Log("Tutorial step = " + Tutorial.currentStep);
        Debug.Log("tutorial iscomplete = " + Tutorial.isComplete);

        // A currentStep above 300 or equal to 17 is moved to 18. For example, 17 becomes 18 and
        // the method goes on, while any value from 21 to 300 is left as it is and hits the return
        // below.
        if (Tutorial.currentStep > 300 || Tutorial.currentStep == 17)
        {
            Tutorial.currentStep = 18;
        }

        if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || (Tutorial.currentStep > 20)) // получил инфу и не делает обучения заново или туториал проходит или он пройден
        {
            return;
        }

        tutorial = Tutorial.instance;

        // Step 18 x is 700 if UI.wide is set and 900 if not, minus UI.leftSide; for example, a
        // narrow screen with leftSide 0 gives 900, 525.
        TutorialStep step18 = new TutorialStep()
        {
            number = 18,
            text = "05_dreamscope_found",
            actionText = "05_dreamscope_found_click",
            position = new Vector2((UI.wide?700:900) - UI.leftSide, 525),
            screen = this,
            availableObjects = new HashSet<TutorialStep.TutorialActionObject>()
            {  
                new TutorialStep.TutorialActionObject()
                {
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.None,
                    stepAction = TutorialStep.StepAction.None,
                    element = m_inputBlocker
                },
            },
        };

        // The blocker is shown only while step 18 runs and is hidden on finish, so its click is
        // the step's only action.
        step18.onStart += (TutorialStep step) =>
        {
            m_inputBlocker.Show();
        };
        // Step 20 subscribes its own handler to this same click event below, so every blocker
        // click reaches both steps.
        m_inputBlocker.onMouseClick += step18.OnElementAction;
        step18.onFinish += (TutorialStep step) =>
        {
            m_inputBlocker.Hide();
        };

        // Step 19 has three action objects, in order: pressing the panel's dreamscope zone, the
        // dreamscope's show animation, and closing it. Its arrow points at the robot click zone.
        TutorialStep step19 = new TutorialStep()
        {
            number = 19,
            text = "05_dreamscope_use",
            actionText = "05_dreamscope_use_click",
            position = new Vector2((UI.wide?600:800) - UI.leftSide, 525),
            screen = this,
            arrowsPos = new List<Vector2>() {m_zoneBronelomClick.globalPos},
            availableObjects = new HashSet<TutorialStep.TutorialActionObject>()
            {  
                new TutorialStep.TutorialActionObject()
                {
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.None,
                    stepAction = TutorialStep.StepAction.None,
                    element = IngamePanel.instance.m_zoneDreamscope
                },
                new TutorialStep.TutorialActionObject()
                {
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.HideAllArrows,
                    stepAction = TutorialStep.StepAction.None,
                    elementName = "05_tutorial_show_comics"
                },
                new TutorialStep.TutorialActionObject()
                {
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.None,
                    stepAction = TutorialStep.StepAction.None,
                    elementName = "05_tutorial_final"
                },
            },
        };

        IngamePanel.instance.m_zoneDreamscope.onMouseDown += step19.OnElementAction;
        // These handlers report named actions to step 19. The final action is sent only after the
        // comics action is marked used, so closing the dreamscope before the comics appear does
        // not finish the step.
        Dreamscope.onShowAnimation += () => {
            step19.OnElementAction("05_tutorial_show_comics");
        };
        Dreamscope.onDeactivate += () => {
            if (step19.GetTutorialObject("05_tutorial_show_comics").alredyUsed)
            {

                step19.OnElementAction("05_tutorial_final");
            }
        };

        // Step 20 works like step 18, but its x is 600 or 800 minus UI.leftSide.
        TutorialStep step20 = new TutorialStep()
        {
            number = 20,
            text = "05_dreamscope_about",
            actionText = "05_dreamscope_about_click",
            position = new Vector2((UI.wide ? 600 : 800) - UI.leftSide, 525),
            screen = this,
            availableObjects = new HashSet<TutorialStep.TutorialActionObject>()
            {  
                new TutorialStep.TutorialActionObject()
                {
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.None,
                    stepAction = TutorialStep.StepAction.None,
                    element = m_inputBlocker
                },
            },
        };

        step20.onStart += (TutorialStep step) =>
        {
            m_inputBlocker.Show();
        };
        m_inputBlocker.onMouseClick += step20.OnElementAction;
        step20.onFinish += (TutorialStep step) =>
        {
            m_inputBlocker.Hide();
        };


        // Steps are registered in order 18, 19, 20 before tutorial.Start, which is passed this
        // scene.
        tutorial.RegisterTutorialStep(step18);
        tutorial.RegisterTutorialStep(step19);
        tutorial.RegisterTutorialStep(step20);

        tutorial.Start(this);
    }
}
