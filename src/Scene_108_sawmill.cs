/*
 * Drives the sawmill puzzle as a chain of GameState flags. Tool and trigger tasks set flags such
 * as GS_BALK_IS_READY, GS_SAW_IS_READY, GS_LEVER_REPAIRED and GS_BOARDS_IN_DESPERGER, and each
 * then calls ValidateLayers, which shows or hides the active zones to match. Awake puts zones and
 * animations into their starting state, and Start registers the tasks and ends with one
 * ValidateLayers so that saved progress is reapplied. The clutch zoom's wedge flag reaches this
 * scene through OnZoomClose. Most callbacks branch on task.complete: when it is already set they
 * jump to the end state and skip the lead-in animations and sounds.
 */
using UnityEngine;

public class Scene_108_sawmill : QuestScene
{
    public const string GS_BALK_IS_READY = "108_balk_is_ready";
    public const string GS_BOARDS_IS_READY = "108_boards_are_ready";
    public const string GS_STRUJKA_IS_OK = "108_strugka_is_go_on";
    public const string GS_LEVER_TUBE_INSTALLED = "108_lever_tube_installed";
    public const string GS_LEVER_REPAIRED = "108_lever_repaired";
    public const string GS_SAW_IS_READY = "108_saw_is_ready";
    public const string GS_BOARDS_IN_DESPERGER = "108_boards_in_desperger";


    [SerializeField] ActiveZone m_zonePortalBack;
    [SerializeField] ActiveZone m_zoneZoomClutch;
    [SerializeField] ActiveZone m_zoneFindChisel;
    [SerializeField] ActiveZone m_zoneUsedSawdisk;
    [SerializeField] ActiveZone m_zoneFindWrench;
    [SerializeField] ActiveZone m_zoneBrokenLever;
    [SerializeField] ActiveZone m_zoneLeverTube;
    [SerializeField] ActiveZone m_zoneRepairedLever;
    [SerializeField] ActiveZone m_zoneRepairedLeverReady;
    [SerializeField] ActiveZone m_zoneLeftLeverNoSaw;
    [SerializeField] ActiveZone m_zoneLeftLeverReadySaw;
    [SerializeField] ActiveZone m_zoneCentralLever;
    [SerializeField] ActiveZone m_zoneCentralLever2;
    [SerializeField] ActiveZone m_zoneCentralLever3;

    [SerializeField] Sprite m_LayerChisel;
    [SerializeField] Sprite m_LayerWrench;
    [SerializeField] Sprite m_LayerWedge;
    [SerializeField] Sprite m_layerBrokenLever;
    [SerializeField] Sprite m_layerTubeFixLever;
    [SerializeField] Sprite m_shadow033;

    [SerializeField] CompositionSequence m_sawTray5;
    [SerializeField] CompositionSequence m_wood010;
    [SerializeField] CompositionSequence m_anim_BrevnoSpusk5;
    [SerializeField] CompositionSequence m_anim_Doska06;
    [SerializeField] CompositionSequence m_anim_Doska17;
    [SerializeField] CompositionSequence m_anim_Doska28;
    [SerializeField] CompositionSequence m_anim_Doska39;
    [SerializeField] CompositionSequence m_anim_Drobilka_Idle11;
    [SerializeField] CompositionSequence m_anim_Drobilka_On10;
    [SerializeField] CompositionSequence m_anim_Richag12;
    [SerializeField] CompositionSequence m_anim_Richag23;
    [SerializeField] CompositionSequence m_anim_Richag34;
    [SerializeField] CompositionSequence m_anim_Pila1;
    [SerializeField] CompositionSequence m_DiskPre6;

    [SerializeField] CompositionSequence m_anim_Drobilka_Vholostu1;
    

    public override void Awake()
    {
        base.Awake();        
        Debug.Log("startLoc108");
        CreateLevelLink(m_zonePortalBack, "107_elevator_platform", Cursor.Type.MoveDown);
        // Matches the back portal's target level.
        m_returnLocationID = "107_elevator_platform";

        // Zones hidden here are revealed only by task callbacks or by ValidateLayers once their
        // GameState conditions hold.
        m_zoneLeverTube.Hide();
        m_zoneRepairedLever.Hide();
        m_zoneRepairedLeverReady.Hide();
        m_zoneFindChisel.Hide();
        m_zoneLeftLeverNoSaw.Hide();
        m_zoneLeftLeverReadySaw.Hide();
        m_zoneCentralLever2.Hide();
        m_zoneCentralLever3.Hide();
        m_anim_BrevnoSpusk5.Stop();

        // These sequences are stopped and hidden until a callback shows and plays them; the others
        // in this block are only stopped and stay visible.
        m_anim_Doska06.StopAndHide();
        m_anim_Doska17.StopAndHide();
        m_anim_Doska28.StopAndHide();
        m_anim_Doska39.StopAndHide();
        m_anim_Drobilka_Idle11.StopAndHide();
        m_anim_Drobilka_On10.StopAndHide();
        m_anim_Drobilka_Vholostu1.Stop();
        m_anim_Richag12.Stop();
        m_anim_Richag23.Stop();
        m_anim_Richag34.Stop();

        m_shadow033.Hide();
        m_layerTubeFixLever.Hide();
        m_sawTray5.Show();

        m_DiskPre6.Hide();
        m_anim_Pila1.Stop();
    }

    public override void Start()
    {
        base.Start();

        CreateZoomLink(m_zoneZoomClutch, "108_zoom_clatch");

        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("108/108_internoise");

        // The mini-quest flag is reset to false on every Start, before its zone is registered with
        // GlobalHint.
        GameState.Set("mq_108_need_apply_tube", false);
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneLeverTube.name, "mq_108_need_apply_tube", true);   // Запоминаем на будущее для миниквеста 108_need_apply_tube куда потом само собой в обязательном порядке нужно будет применить найденную трубку.

        AddTriggerTask(m_zoneCentralLever,
            task =>
            {
                Debug.Log("Применяем первый рычаг. Включаем станок и пилорамы");
                m_zoneCentralLever.Hide();

                // On first use the lever plays, its onFinish lowers the log, and only when that
                // finishes is the chisel zone revealed and GS_BALK_IS_READY set; ValidateLayers
                // then keeps m_zoneCentralLever hidden.
                if (!task.complete)
                {
                    m_anim_Richag23.Play();
                    AudioSystem.PlaySound("108/108_center_arm");
                        
                    m_anim_Richag23.onFinish += delegate(CompositionSequence final)
                    {
                        m_anim_BrevnoSpusk5.Play();
                        AudioSystem.PlaySound("108/108_opuskaetsa_koloda");
                        
                        m_anim_BrevnoSpusk5.onFinish += delegate(CompositionSequence fin_brevno)
                        {           
                            m_zoneFindChisel.Show();                            
                            GameState.SetIfNot(GS_BALK_IS_READY);
                            ValidateLayers();
                        };
                    };
                }
                else
                {
                    // With the task already complete, the log sequence is rewound instead of
                    // played and the chisel zone is shown at once.
                    m_anim_BrevnoSpusk5.Rewind(true);
                    m_zoneFindChisel.Show();
                }
            },
            Cursor.Type.HandAnimated);

        // The callbacks of both find tasks are empty, so picking up the chisel or the wrench
        // changes no flag or layer in this scene.
        AddFindToolTask("108_chisel", m_LayerChisel.gameObject, m_zoneFindChisel,

            task =>
            {

            });

        AddFindToolTask("108_gas_key", m_LayerWrench.gameObject, m_zoneFindWrench,

            task =>
            {


            });

        // GS_SAW_IS_READY set by this task is what makes ValidateLayers swap the idle left lever
        // for the cutting one, once the wedge is out and the log is down.
        ShowTipOnClick(m_zoneUsedSawdisk, "108_need_sawdisk");
        AddApplyToolTask("107_saw_disk", m_zoneUsedSawdisk,


            task =>
            {                
                m_zoneUsedSawdisk.Hide();
                AudioSystem.PlaySound("108/108_instal_saw");
                m_DiskPre6.Show();
                GameState.SetIfNot(GS_SAW_IS_READY);
                Debug.Log("Диск найден. Надо примерно понять какое кфво проихо срезать");
                ValidateLayers();
            },
            false
        );



        // Applying the tube is the first of two lever repairs: it sets GS_LEVER_TUBE_INSTALLED,
        // and ValidateLayers then shows m_zoneLeverTube until GS_LEVER_REPAIRED is set.
        ShowTipOnClick(m_zoneBrokenLever, "108_broken_lever");
        AddApplyToolTask("106_tube", m_zoneBrokenLever,
            task =>
            {
                if (!task.complete)
                {
                    m_zoneBrokenLever.Hide();
                    m_layerTubeFixLever.Show();
                    AudioSystem.PlaySound("108/108_instal_tube_part_arm");
                    GameState.SetIfNot(GS_LEVER_TUBE_INSTALLED);
                    Debug.Log("Трубка установлена в люфт");
                    ValidateLayers();
                }
                else
                {
                    m_zoneBrokenLever.Hide();
                    m_layerTubeFixLever.Show();
                    GameState.SetIfNot(GS_LEVER_TUBE_INSTALLED);
                    Debug.Log("Трубка установлена в люфт2");
                    ValidateLayers();
                }

            },
            false
        );

        ShowTipOnClick(m_zoneLeverTube, "108_lever_whith_tube");
        // The second repair step uses the lever stub found in the transmission zoom; it hides both
        // broken-lever layers and sets GS_LEVER_REPAIRED.
        AddApplyToolTask("107_lever_stub", m_zoneLeverTube,
            task =>
            {
                if (!task.complete)
                {
                    m_zoneLeverTube.Hide();
                    m_shadow033.Show();
                    AudioSystem.PlaySound("108/108_instal_part2_arm");
                    m_layerTubeFixLever.Hide();
                    m_layerBrokenLever.Hide();
                    GameState.SetIfNot(GS_LEVER_REPAIRED);
                    Debug.Log("Рычаг починили. Рычаг в распоряжении");
                    ValidateLayers();
                }
                else
                {
                    m_zoneLeverTube.Hide();
                    m_shadow033.Show();
                    m_layerTubeFixLever.Hide();
                    m_layerBrokenLever.Hide();
                    GameState.SetIfNot(GS_LEVER_REPAIRED);
                    Debug.Log("Рычаг починили. Рычаг в распоряжении2");
                    ValidateLayers();
                }
            },
            false
        );

        // Repeatable free run of the repaired lever before the boards arrive: each click plays the
        // lever, shows a tip, runs the empty sequence and re-shows the zone when that ends. No
        // flag is set.
        m_zoneRepairedLever.onMouseClick += delegate (MouseResponder click)
        {
            m_zoneRepairedLever.Hide();
            m_anim_Richag34.Play();
            AudioSystem.PlaySound("108/108_instal_part2_arm");
            
            // This handler is assigned with = rather than +=, so it replaces any earlier Richag34
            // handler; the ready-lever trigger also assigns, so only the handler from the latest
            // click runs.
            m_anim_Richag34.onFinish = delegate (CompositionSequence fin_lev_4)
            {
                ShowTip("108_no_board_desperger");
                Debug.Log("Пускаем вхолостую . Включаем ленточник");
                
                m_anim_Drobilka_Vholostu1.Play();
                AudioSystem.PlaySound("108/108_loop_conveir_empty");
                
                m_anim_Drobilka_Vholostu1.onFinish += delegate (CompositionSequence fin)
                {
                    m_zoneRepairedLever.Show();
                };
            };
        };        

        // ValidateLayers shows this zone only when the lever is repaired and the boards are in the
        // desperger. On first use it chains lever, conveyor run and idle loop before setting
        // GS_STRUJKA_IS_OK, the flag that completes the scene.
        AddTriggerTask(m_zoneRepairedLeverReady, 
            task =>
            {
                m_zoneRepairedLeverReady.Hide();
                if (!task.complete)
                {
                    m_anim_Doska39.StopAndHide();
                    m_anim_Richag34.Play();
                    m_anim_Richag34.onFinish = delegate (CompositionSequence fin_lev_4)
                    {

                        m_anim_Drobilka_Vholostu1.StopAndHide();
                        m_anim_Drobilka_On10.ShowAndPlay();
                        // The conveyor sound loops here; OnLeave stops it by this same id.
                        AudioSystem.PlaySound("108/108_loop_conveir", true);
                        
                        m_anim_Drobilka_On10.onFinish += delegate (CompositionSequence fin)
                        {
                            m_anim_Drobilka_Vholostu1.StopAndHide();
                            m_anim_Drobilka_On10.StopAndHide();
                            m_anim_Drobilka_Idle11.ShowAndPlay();

                            GameState.SetIfNot(GS_STRUJKA_IS_OK);
                            ValidateLayers();
                            Debug.Log("Стружешный холостой. Раздаем доски до конца");
                        };
                    };
                }
                else
                {
                    m_anim_Doska39.StopAndHide();
                    m_anim_Drobilka_On10.StopAndHide();
                    m_anim_Drobilka_Idle11.ShowAndPlay();

                    GameState.SetIfNot(GS_STRUJKA_IS_OK);
                    ValidateLayers();
                }
            });

        // This zone only replays the lever and a tip, then re-shows itself; it sets no flag, so it
        // repeats until ValidateLayers hides it.
        m_zoneCentralLever2.onMouseClick += delegate (MouseResponder click)
        {
            m_zoneCentralLever2.Hide();

            m_anim_Richag23.Play();
            m_anim_Richag23.onFinish = delegate (CompositionSequence fin)
            {
                m_zoneCentralLever2.Show();
                ShowTip("108_need_tree_saw");
                Debug.Log("<Пилы не работали и цепь");
            };
        };
        
        // Before the saw disk is in, the left lever plays only m_anim_Doska06 and re-shows itself;
        // no flag is set.
        m_zoneLeftLeverNoSaw.onMouseClick += delegate (MouseResponder click)
        {
            m_zoneLeftLeverNoSaw.Hide();
            
            m_anim_Richag12.Play();
            m_anim_Pila1.StopAndHide();
            m_anim_Doska06.Show();
            m_anim_Doska06.Play();
            AudioSystem.PlaySound("108/108_saw_working");
            
            m_anim_Doska06.onFinish += delegate (CompositionSequence fin)
            {
                m_zoneLeftLeverNoSaw.Show();
                Debug.Log("Пилорамы пилят. Доска разошлась. Пила цела");
            };
        };

        
         
        // Cutting run, shown once wedge, log and saw flags hold: Doska17, Doska28 and Doska39 play
        // in turn, each started from the previous one's onFinish, and only the last sets
        // GS_BOARDS_IN_DESPERGER.
        AddTriggerTask(m_zoneLeftLeverReadySaw, 
            task =>
            {
                m_zoneLeftLeverReadySaw.Hide();

                if (!task.complete)
                {
                    m_anim_Richag12.Play();
                    m_anim_Doska06.StopAndHide();
                    m_anim_Pila1.StopAndHide();
                    m_DiskPre6.Hide();
                    m_wood010.Hide();
                    m_anim_Doska17.ShowAndPlay();
                    
                    AudioSystem.PlaySound("108/108_saw_cuting_wood");
                    m_anim_Doska17.onFinish += delegate (CompositionSequence fin1)
                    {
                        Debug.Log("Спиливфm доску. Можно потом пилу вернуть");
                        m_anim_Doska17.StopAndHide();
                        m_anim_Doska28.ShowAndPlay();

                        m_anim_Doska28.onFinish += delegate (CompositionSequence fin2)
                        {
                            m_anim_Doska28.StopAndHide();
                            m_anim_Doska39.ShowAndPlay();

                            m_anim_Doska39.onFinish += delegate (CompositionSequence fin3)
                            {
                                m_anim_Doska39.StopAndHide();
                                m_anim_Pila1.Show();
                                m_anim_Pila1.Stop();
                                m_DiskPre6.Show();
                                m_anim_Pila1.Rewind(true);
                                m_anim_Pila1.Rewind(false);
                                Debug.Log("Пилорама цела. Доска висит над левелком. Доски в ленте");
                                GameState.SetIfNot(GS_BOARDS_IN_DESPERGER);
                                // Keeps the no-saw lever hidden; ValidateLayers won't re-show it,
                                // because its block needs GS_SAW_IS_READY unset.
                                m_zoneLeftLeverNoSaw.Hide();
                                ValidateLayers();
                            };
                        };
                    };
                }
                else
                {
                    // Replay jumps to the end state, with the saw shown and stopped and no board
                    // sequences played.
                    m_anim_Doska06.StopAndHide();
                    m_anim_Pila1.StopAndHide();
                    m_wood010.Hide();
                    m_anim_Pila1.Show();
                    m_anim_Pila1.Stop();
                    m_anim_Pila1.Rewind(true);
                    m_anim_Pila1.Rewind(false);

                    Debug.Log("Пилорама цела. Доска висит над левелком. Доски в ленте");
                    GameState.SetIfNot(GS_BOARDS_IN_DESPERGER);
                    ValidateLayers();
                }

            },
            null);

        // This runs after every task is registered, so the zones match flags saved from earlier
        // visits.
        ValidateLayers();
    }

    public override void OnLeave()
    {
        base.OnLeave();
        // Stops the conveyor loop started by the ready lever or by ValidateLayers, and the ambient
        // noise started in Start.
        AudioSystem.StopSound("108/108_loop_conveir");
        AudioSystem.StopInternoise();
    }


    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // The clutch zoom sets its wedge flag while it is open; revalidating on close lets the
        // left lever zones follow that flag.
        ValidateLayers();
    }

    /// <summary>
    /// Blocks run in order and later ones win. Take a state with the wedge removed, the log down
    /// and the saw ready, but no boards yet: block two is skipped because GS_SAW_IS_READY is set,
    /// and block three shows m_zoneLeftLeverReadySaw. Once GS_BOARDS_IN_DESPERGER is set, block
    /// three is skipped and the repaired-lever block hides both left lever zones.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();

        if(GameState.Has(GS_BALK_IS_READY))
        {
            m_zoneCentralLever.Hide();
        }

        // This literal equals Scene_108_zoom_clatch.GS_WEDGE_REMOVED.
        if (GameState.Has("108_zoom_clatch_wedge_removed") && !GameState.Has(GS_SAW_IS_READY))
        {
            m_zoneLeftLeverNoSaw.Show();
            m_LayerWedge.Hide();
        }

        if (GameState.Has("108_zoom_clatch_wedge_removed") && GameState.Has(GS_BALK_IS_READY) && GameState.Has(GS_SAW_IS_READY) && !GameState.Has(GS_BOARDS_IN_DESPERGER) )
        {
            m_LayerWedge.Hide();
            m_zoneLeftLeverNoSaw.Hide();
            m_zoneLeftLeverReadySaw.Show();
        }

        if (GameState.Has(GS_LEVER_TUBE_INSTALLED) && !GameState.Has(GS_LEVER_REPAIRED))
        {
            m_zoneLeverTube.Show();
        }

        // Before the boards arrive the repaired lever only free-runs; after they arrive, its ready
        // zone takes over.
        if (GameState.Has(GS_LEVER_REPAIRED) && !GameState.Has(GS_BOARDS_IN_DESPERGER))
        {
            m_zoneRepairedLeverReady.Hide();
            m_zoneRepairedLever.Show();
        }

        if (GameState.Has(GS_LEVER_REPAIRED) && GameState.Has(GS_BOARDS_IN_DESPERGER))
        {
            m_zoneRepairedLever.Hide();
            m_zoneRepairedLeverReady.Show();
            m_zoneLeftLeverReadySaw.Hide();
            m_zoneLeftLeverNoSaw.Hide();
        }

        if (GameState.Has(GS_BOARDS_IS_READY) )
        {
            m_zoneCentralLever2.Hide();
            m_zoneCentralLever2.Hide();
            m_zoneCentralLever3.Show();
        }

        // This final state runs on every validation once the flag is set, so the scene is marked
        // complete again and the conveyor loop restarted each time, including on every Start.
        if (GameState.Has(GS_STRUJKA_IS_OK))
        {
            m_anim_Drobilka_Vholostu1.StopAndHide();
            m_zoneRepairedLeverReady.Hide();
            m_zoneLeftLeverReadySaw.Hide();
            m_zoneLeftLeverNoSaw.Hide();
            Map.CompleteScene("108_sawmill");
            AudioSystem.PlaySound("108/108_loop_conveir", true);
        }

    }

    public override Vector2? GlobalHintCandidate()
    {
        // After the last step the hint points at the back portal instead of the base candidate.
        if (GameState.Has(GS_STRUJKA_IS_OK)) return m_zonePortalBack.globalPos;
        return base.GlobalHintCandidate();
    }
}
