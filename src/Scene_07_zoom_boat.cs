/*
 * Runs a zoomed boat puzzle as a chain of steps recorded in GameState flags. The player pulls the
 * lever zone to open the box, places the barrette to hold it open and takes the pump, takes the
 * barrette back, opens the fuel pipe and pours the teapot fuel, then inserts and turns the key to
 * travel to 09_gateway. Each task callback either plays the step with animation and sound or, when
 * task.complete is already true, jumps straight to the finished pose without sound. Most callbacks
 * end in ValidateLayers, which works out from the flags which zones are shown. The barrette apply
 * task and the barrette find task re-register each other through RevertTask, so the barrette can
 * be placed and taken back any number of times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class Scene_07_zoom_boat : QuestScene
{
    /// <summary>
    /// GameState flag names for the puzzle steps. ValidateLayers and the task callbacks read them
    /// to decide which zones and layers are visible.
    /// </summary>
    public const string GS_APPLY_KEY = "07_zoom_boat_key_apply";
    public const string GS_APPLY_TEAPOT_FUEL = "07_zoom_boat_apply_teapot_fuel";
    public const string GS_FIND_BARRETTE = "07_zoom_boat_find_barrette";
    public const string GS_APPLY_BARRETTE = "07_zoom_boat_apply_barrette";
    public const string GS_FIND_STATUE = "07_zoom_boat_find_satatue";

    [SerializeField] private Sprite m_layerPump;
    [SerializeField] private GameContainer m_layerStatue;
    [SerializeField] private ActiveZone m_zoneApplyBarrette;
    [SerializeField] private ActiveZone m_zoneApplyKey;
    [SerializeField] private ActiveZone m_zoneApplyTeapotFuel;
    [SerializeField] private ActiveZone m_zoneClickForKey;
    [SerializeField] private ActiveZone m_zoneFindBarrette;
    [SerializeField] private ActiveZone m_zoneFindPump;
    [SerializeField] private ActiveZone m_zonePortalBack;
    [SerializeField] private ActiveZone m_zoneFindStatue;

    /// <summary>
    /// Lever zone that opens the box. Start gives it the Apply cursor.
    /// </summary>
    [SerializeField] private ActiveZone m_zoneClick;

    [SerializeField] private ActiveZone m_zoneOpenPipe;
    [SerializeField] private ActiveZone m_zoneClickKeyFalse;

    [SerializeField] private CompositionSequence m_animOpenBox;
    [SerializeField] private CompositionSequence m_animOpenBoxFinal;
    [SerializeField] private CompositionSequence m_animKettle;
    [SerializeField] private CompositionSequence m_animTopOnPipe;
    [SerializeField] private CompositionSequence m_animArows;


    [SerializeField] private CompositionSequence m_animKeyMove;
    [SerializeField] private CompositionSequence m_anim_keyInserted;
    [SerializeField] private CompositionSequence m_anim_keyRotate;

    /// <summary>
    /// Kept so each barrette task can revert the other through RevertTask. Each stays null until
    /// AddTaskApply or AddTaskFind has run.
    /// </summary>
    private ApplyToolTask m_applyBarrette;
    private TriggerTask m_findBarrette;

    #region Initialize
    /// <summary>
    /// Hides the zones, layers and animations that later steps reveal. The task callbacks and
    /// ValidateLayers in Start show them again according to the saved flags.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // Same location that the back portal links to in Start.
        m_returnLocationID = "07_fisher";
        m_layerPump.Hide();
        m_zoneFindPump.Hide();
        m_zoneClickForKey.Hide();
        m_zoneClickKeyFalse.Hide();
        m_zoneApplyTeapotFuel.Hide();
        m_zoneFindBarrette.Hide();

        m_animOpenBox.Stop();
        m_animOpenBoxFinal.StopAndHide();
        m_animKeyMove.StopAndHide();

        m_anim_keyInserted.StopAndHide();
        m_anim_keyRotate.StopAndHide();

        m_animArows.Stop();
        m_animKettle.StopAndHide();
        m_animTopOnPipe.Stop();
    }

    public override void Start()
    {
        base.Start();

        // The mini-quest flag is reset to false on every start, before it is registered with
        // GlobalHint against the key zone.
        GameState.Set("mq_07_zoom_boat_need_apply_key", false);
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneApplyKey.name, "mq_07_zoom_boat_need_apply_key");
        GameState.SetIfNot("07_zoom_boat_visited");
        if (IngamePanel.instance != null)
            IngamePanel.instance.AddGoal(3, 3, false);
        ShowTipOnClick(m_zoneApplyTeapotFuel, "07_zoom_boat_fuel_tube_click");
        ShowTipOnClick(m_zoneApplyKey, "07_zoom_boat_keyhole_click");

        m_zoneClick.cursor = Cursor.Type.Apply;

        CreateLevelLink(m_zonePortalBack, "07_fisher", Cursor.Type.MoveDown);

        // Finding the statuette records GS_FIND_STATUE. ValidateLayers needs this flag, together
        // with the key and fuel flags, before it swaps in the final key zone.
        AddFindToolTask("06_statuette#2", m_layerStatue.gameObject, m_zoneFindStatue, (task) =>
        {
            GameState.SetIfNot(GS_FIND_STATUE);
            ValidateLayers();
        });

        // Lever click: the zone hides while the box animation plays, and the finish handler shows
        // it again and hides the pump layer. Without the barrette in place, the box only shows its
        // contents for the length of the animation.
        m_zoneClick.onMouseClick += (click) =>
        {
            m_zoneClick.Hide();
            m_animOpenBoxFinal.StopAndHide();
            m_animOpenBox.ShowAndPlay();
            AudioSystem.PlaySound("07/07_lodka_ruchka_tyanem");
            // After 2.5 seconds the closed-doors sound plays, unless the barrette has been applied
            // by then.
            AddTimer(2.5f, timer =>
            {
                if (!GameState.Has(GS_APPLY_BARRETTE))
                {
                    AudioSystem.PlaySound("07/07_closed_doors");
                }
            });

            // The pump is drawn inside the box only if the player does not already carry it.
            if (!Tools.Have("07_pump"))
            {
                m_layerPump.Show();
            }

            m_animOpenBox.onFinish += (finish) =>
            {
                ShowTip("07_zoom_boat_cover_close");
                m_layerPump.Hide();
                m_zoneClick.Show();
            };
        };

        AddTaskApply();
        AddTaskFind();

        // Key task. Both branches end with the key shown inserted but not yet rotated. The next
        // click zone depends on GS_APPLY_TEAPOT_FUEL: m_zoneClickKeyFalse before the fuel is
        // poured, m_zoneClickForKey after.
        AddApplyToolTask("08_key_boat", m_zoneApplyKey, task =>
        {
            m_zoneApplyKey.Hide();
            GameState.SetIfNot(GS_APPLY_KEY);

            if (!task.complete)
            {
                m_anim_keyInserted.ShowAndPlay();
                AudioSystem.PlaySound("07/07_key_insert");

                // Assigned with = rather than +=, so this replaces any earlier finish handler on
                // the insert sequence.
                m_anim_keyInserted.onFinish = fininsert =>
                {
                    m_anim_keyInserted.StopAndHide();
                    m_anim_keyRotate.Show();
                    m_anim_keyRotate.Stop();

                    if (!GameState.Has(GS_APPLY_TEAPOT_FUEL))
                    {
                        m_zoneClickKeyFalse.Show();
                    }
                    else
                    {
                        m_zoneClickForKey.Show();
                    }
                };
            }
            else
            {
                // Restore path: the insert animation is skipped and the rotate sequence is shown
                // stopped.
                m_anim_keyRotate.Show();
                m_anim_keyRotate.Stop();

                if (!GameState.Has(GS_APPLY_TEAPOT_FUEL))
                {
                    m_zoneClickKeyFalse.Show();
                }
                else
                {
                    m_zoneClickForKey.Show();
                }
            }

            ValidateLayers();
        }, keepDraggable: false);

        // Turning the key without fuel: the rotate animation plays forward, then its finish
        // handler is replaced by one that plays it backwards. When that ends, the zone and the
        // no-gas tip come back. The zone stays hidden in between, so the loop cannot be restarted
        // while it runs.
        m_zoneClickKeyFalse.onMouseClick += click =>
        {
            Debug.Log("click to key");
            m_zoneClickKeyFalse.Hide();
            m_anim_keyRotate.Play();
            AudioSystem.PlaySound("07/07_key_rotate");

            m_anim_keyRotate.onFinish = finrotate =>
            {
                m_anim_keyRotate.PlayBackwards();

                m_anim_keyRotate.onFinish = finrotate2 =>
                {
                    m_zoneClickKeyFalse.Show();
                    ShowTip("07_boat_key_no_gas");
                };
            };
        };

        // Pipe cap trigger. The fuel apply zone appears only once the cap is open, either when the
        // cap animation finishes or at once on restore.
        AddTriggerTask(m_zoneOpenPipe, task =>
        {
            if (!task.complete)
            {
                Debug.Log("open_tube");
                m_zoneOpenPipe.Hide();
                m_animTopOnPipe.Play();
                AudioSystem.PlaySound("07/07_lodka_open_fuel");

                m_animTopOnPipe.onFinish += finish =>
                {
                    m_zoneApplyTeapotFuel.Show();
                };
            }
            else
            {
                m_zoneOpenPipe.Hide();
                m_animTopOnPipe.Rewind(true);
                m_zoneApplyTeapotFuel.Show();
            }
        }, Cursor.Type.HandAnimated);

        // Pouring fuel sets GS_APPLY_TEAPOT_FUEL. On the fresh path, ValidateLayers waits for the
        // kettle animation to end, so any key zone swap happens after the pour has been shown.
        AddApplyToolTask("07_teapot_fuel", m_zoneApplyTeapotFuel, task =>
        {
            m_zoneApplyTeapotFuel.Hide();
            GameState.SetIfNot(GS_APPLY_TEAPOT_FUEL);

            if (!task.complete)
            {
                m_animTopOnPipe.Hide();
                m_animKettle.ShowAndPlay();
                AudioSystem.PlaySound("07/07_lodka_nalivaem");

                m_animKettle.onFinish = fin =>
                {
                    ValidateLayers();
                };
            }
            else
            {
                m_animTopOnPipe.Hide();
                m_animKettle.Show();
                m_animKettle.Rewind();
                m_animKettle.Rewind(true);

                ValidateLayers();
            }
        }, keepDraggable: false);

        // Taking the pump clears GS_APPLY_BARRETTE first, so the box no longer counts as held
        // open. On the fresh path the held-open sequence plays backwards to close the box, with
        // the lever and barrette zones hidden meanwhile.
        AddFindToolTask("07_pump", m_zoneFindPump, task =>
        {
            GameState.Remove(GS_APPLY_BARRETTE);

            if (!task.complete)
            {
                m_layerPump.Hide();
                m_animOpenBox.Hide();
                m_animOpenBoxFinal.Show();
                m_animOpenBoxFinal.Rewind(0.5f);
                m_animOpenBoxFinal.PlayBackwards();
                m_zoneClick.Hide();
                m_zoneFindBarrette.Hide();

                // Once the box has closed, the closing sounds play and the plain box sequence
                // replaces the held-open one.
                m_animOpenBoxFinal.onFinish += finish =>
                {
                    AudioSystem.PlaySound("07/07_lodka_ruchka_nazad");
                    AddTimer(0.1f, timer =>
                    {
                        AudioSystem.PlaySound("07/07_closed_doors");
                    });
                    m_animOpenBoxFinal.Hide();
                    m_animOpenBox.Show();
                    m_animOpenBox.Rewind();

                    if (!Tools.Have("08_teapot"))
                    {
                        Tool toolBarette = Tools.Get("06_barette");
                        toolBarette.state = 1;
                    }
                };

                // Runs right away, before the closing animation finishes.
                ValidateLayers();
            }
            else
            {
                m_animOpenBoxFinal.Rewind(true);
                m_animOpenBoxFinal.Rewind();
                m_animOpenBoxFinal.Stop();
                m_zoneFindPump.Hide();
                m_zoneFindBarrette.Hide();
                m_zoneClick.Hide();
                ValidateLayers();
            }
        });

        // Final key turn. While the teapot fuel tool is still held, the 07_fisher scene is marked
        // complete. The fresh path waits 0.2 seconds, stops the lingering box sounds, turns the
        // key, and then plays the wide or narrow cutscene depending on UI.wide. Both cutscene
        // variants load 09_gateway when the movie ends.
        AddTriggerTask(m_zoneClickForKey, task =>
        {
            if (Tools.Have("07_teapot_fuel"))
            {
                Map.CompleteScene("07_fisher");
            }

            if (!task.complete)
            {
                AddTimer(0.2f, timer =>
                {
                    m_anim_keyRotate.Play();
                    AudioSystem.PlaySound("07/07_key_rotate");
                    AudioSystem.StopSound("07/07_lodka_ruchka_tyanem");
                    AudioSystem.StopSound("07/07_use_holder");
                    AudioSystem.StopSound("07/07_lodka_ruchka_nazad");
                    AudioSystem.StopSound("07/07_closed_doors");

                    m_anim_keyRotate.onFinish = finrotate3 =>
                    {
                        if (UI.wide)
                        {
                            var movie = PlayMovie("07_cutscene_load_9", 7.3f, () =>
                            {
                                PlaySound("07/07_cutscene_load_9");
                            });
                            movie.onFinish += () =>
                            {
                                AudioSystem.StopSound("07/07_cutscene_load_9");
                                IngamePanel.HideDynamically();

                                App.LoadLevel("09_gateway");
                            };
                        }
                        else
                        {
                            var movie = PlayMovie("07_cutscene_load_9_LR", 7.3f, () =>
                            {
                                PlaySound("07/07_cutscene_load_9");
                            });
                            movie.onFinish += () =>
                            {
                                IngamePanel.HideDynamically();
                                AudioSystem.StopSound("07/07_cutscene_load_9");

                                App.LoadLevel("09_gateway");
                            };
                        }
                    };
                });
            }
            else
            {
                // Restore path: skips the cutscene and leaves for 09_gateway at once.
                App.LoadLevel("09_gateway");
                AudioSystem.StopSound("07/07_cutscene_load_9");
            }
        }, Cursor.Type.HandAnimated);

        ValidateLayers();
    }
    #endregion

    #region Functional
    /// <summary>
    /// Every frame, the barrette apply zone's z is set to -560 while the barrette is the active
    /// inventory tool and to -500 otherwise.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "06_barette")
        {
            m_zoneApplyBarrette.z = -560;
        }
        else
        {
            m_zoneApplyBarrette.z = -500;
        }
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Rebuilds zone visibility from the flags and tool ownership after base.ValidateLayers. The
    /// key, barrette and statue rules below are independent checks, so more than one can apply in a
    /// single call.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();

        Debug.Log(GameState.Has(GS_APPLY_KEY) && GameState.Has(GS_APPLY_TEAPOT_FUEL) && GameState.Has(GS_FIND_BARRETTE) && GameState.Has(GS_FIND_STATUE));

        Debug.Log("топливо заменено = " + GameState.Has(GS_APPLY_TEAPOT_FUEL));
        Debug.Log("ключ применен = " + GameState.Has(GS_APPLY_KEY));
        Debug.Log("ключ найден =" + GameState.Has(GS_FIND_STATUE));

        // All three of key inserted, fuel poured and statuette found are needed before the working
        // key zone replaces the no-fuel one.
        if (GameState.Has(GS_APPLY_KEY) && GameState.Has(GS_APPLY_TEAPOT_FUEL) && GameState.Has(GS_FIND_STATUE))
        {
            m_zoneClickKeyFalse.Hide();
            m_zoneClickForKey.Show();
        }

        // The barrette can be placed only after it has been taken back out of the box and while
        // the pump is still in the box.
        if (!Tools.Have("07_pump") && GameState.Has(GS_FIND_BARRETTE))
        {
            m_zoneApplyBarrette.Show();
        }

        if (GameState.Has(GS_APPLY_BARRETTE))
        {
            // The two barrette tasks clear each other's flag, so with GS_APPLY_BARRETTE set,
            // GS_FIND_BARRETTE is normally unset and the take-back zone appears.
            if (!Tools.Have("07_pump") || !GameState.Has(GS_FIND_BARRETTE))
            {
                m_zoneFindBarrette.Show();
            }
        }
    }

    /// <summary>
    /// Makes a finished task repeatable. It removes the task's GameState entry by task name, drops
    /// it from activeTasks by trigger name, and detaches the trigger's onMouseUp handler. Then
    /// addTask registers a fresh task on the same zone, so the new task starts without the old
    /// handler.
    /// </summary>
    void RevertTask(ApplyToolTask task, Action addTask)
    {
        GameState.Remove(task.name);
        activeTasks.Remove(task.trigger.name);
        task.trigger.onMouseUp = null;
        addTask();
    }

    /// <summary>
    /// Same steps as the ApplyToolTask overload, for a TriggerTask.
    /// </summary>
    void RevertTask(TriggerTask task, Action addTask)
    {
        GameState.Remove(task.name);
        activeTasks.Remove(task.trigger.name);
        task.trigger.onMouseUp = null;
        addTask();
    }

    /// <summary>
    /// Registers the barrette apply task and stores it in m_applyBarrette. Applying sets
    /// GS_APPLY_BARRETTE, clears GS_FIND_BARRETTE and shows the box held open. It exposes the pump
    /// if the player does not carry it and shows the zone for taking the barrette back. Finally it
    /// reverts the find task so that retrieval can fire again.
    /// </summary>
    void AddTaskApply()
    {
        m_applyBarrette = AddApplyToolTask("06_barette", m_zoneApplyBarrette, task =>
        {
            m_zoneClick.Hide();
            m_zoneApplyBarrette.Hide();
            GameState.SetIfNot(GS_APPLY_BARRETTE);
            GameState.Remove(GS_FIND_BARRETTE);

            if (!task.complete)
            {
                m_animOpenBoxFinal.Show();
                m_animOpenBox.StopAndHide();
                m_animOpenBoxFinal.Rewind();
                m_animOpenBoxFinal.Play();
                AudioSystem.PlaySound("07/07_lodka_ruchka_tyanem");
                AudioSystem.PlaySound("07/07_use_holder");

                // Replaces any earlier finish handler with one that only stops the held-open
                // sequence.
                m_animOpenBoxFinal.onFinish = fin_open =>
                {
                    m_animOpenBoxFinal.Stop();
                };

            }
            else
            {
                m_animOpenBoxFinal.Show();
                m_animOpenBox.Hide();
                m_animOpenBoxFinal.Rewind();
                m_animOpenBoxFinal.Rewind(true);
            }

            if (!Tools.Have("07_pump"))
            {
                m_layerPump.Show();
                m_zoneFindPump.Show();
            }
            m_zoneFindBarrette.Show();
            
            if (m_findBarrette != null)
            {
                RevertTask(m_findBarrette, AddTaskFind);
            }
        }, keepDraggable: false);
    }

    /// <summary>
    /// Registers the barrette retrieval trigger and stores it in m_findBarrette. On the fresh path,
    /// and only while the pump is not carried, it returns the barrette to the inventory through the
    /// tool-found screen, closes the box after that screen, and reverts the apply task so the
    /// barrette can be placed again. If the pump is already carried, the fresh path only updates
    /// the flags.
    /// </summary>
    void AddTaskFind()
    {
        m_findBarrette = AddTriggerTask(m_zoneFindBarrette, task =>
        {
            if (!task.complete)
            {
                m_zoneFindPump.Hide();
                GameState.SetIfNot(GS_FIND_BARRETTE);
                GameState.Remove(GS_APPLY_BARRETTE);

                if (!Tools.Have("07_pump"))
                {
                    m_zoneClick.Show();
                    Tool toolBarette = Tools.Get("06_barette");
                    toolBarette.state = 1;

                    // The inventory reload and the box closing run in the screen's callback, after
                    // the player dismisses it.
                    ToolFoundScreen.Show(Tools.Add("06_barette"), tfs =>
                    {
                        InventoryPanel.Reload(true);
                        m_animOpenBoxFinal.Show();
                        m_animOpenBoxFinal.Rewind(true);
                        m_animOpenBoxFinal.PlayBackwards();
                        AudioSystem.PlaySound("07/07_lodka_ruchka_nazad");

                        AddTimer(0.5f, timer =>
                        {
                            AudioSystem.PlaySound("07/07_closed_doors");
                        });

                        m_animOpenBoxFinal.onFinish += finish =>
                        {
                            m_animOpenBoxFinal.Hide();
                            m_animOpenBox.Show();
                            m_animOpenBox.Rewind();
                            m_animOpenBox.Stop();
                        };
                    });

                    m_zoneFindBarrette.Hide();

                    if (m_applyBarrette != null)
                    {
                        RevertTask(m_applyBarrette, AddTaskApply);
                    }
                }
            }
            else
            {
                m_animOpenBoxFinal.StopAndHide();
                m_animOpenBox.Show();
                m_animOpenBox.Rewind(true);
                m_animOpenBox.Rewind();
                Tool toolBarette = Tools.Get("06_barette");
                toolBarette.state = 1;
            }
            // GS_APPLY_BARRETTE is cleared on every path, the restore path included, before
            // visibility is recomputed.
            GameState.Remove(GS_APPLY_BARRETTE);
            ValidateLayers();
        }, Cursor.Type.HandAnimated);
    }
    #endregion
}
