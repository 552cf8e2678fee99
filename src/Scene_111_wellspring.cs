/*
 * Runs a final puzzle of four rune zones that must be pressed in the order 3, 1, 2, 4. Each
 * correct press plays its rune sequence and switches one rock from its first sequence to a
 * one-shot sequence, then to a final sequence. A press whose predecessor task is not complete
 * calls PutAllShitBack. That method plays the completed rocks' one-shot sequences backwards, shows
 * those rune zones again, and re-registers all four trigger tasks. Solving rune 4 shows the amulet
 * zone. Applying "101_amulet" there plays the closing cutscene and then loads the credits level.
 */
using System.Collections.Generic;
using UnityEngine;
using Task = LevelBase.Task;

public class Scene_111_wellspring : QuestScene
{
    [SerializeField] private ActiveZone            m_zonePortalBack;

    [SerializeField] private ActiveZone            m_zoneRune1;
    [SerializeField] private ActiveZone            m_zoneRune2;
    [SerializeField] private ActiveZone            m_zoneRune3;
    [SerializeField] private ActiveZone            m_zoneRune4;
    [SerializeField] private ActiveZone            m_zoneAmuletPlaceTip;
    [SerializeField] private ActiveZone            m_zoneApplyAmulet;
    
    [SerializeField] private CompositionSequence   m_anim_amulet_Mesto6;
    
    [SerializeField] private CompositionSequence   m_anim_Rock1Plavaet11;
    [SerializeField] private CompositionSequence   m_anim_Rock1Mesto7;
    [SerializeField] private CompositionSequence   m_anim_Rock1StaetNaMesto1;
    
    [SerializeField] private CompositionSequence   m_anim_Rock2Plavaet12;
    [SerializeField] private CompositionSequence   m_anim_Rock2Mesto8;
    [SerializeField] private CompositionSequence   m_anim_Rock2StaetNaMesto2;
                                                 
    [SerializeField] private CompositionSequence   m_anim_Rock3Plavaet13;
    [SerializeField] private CompositionSequence   m_anim_Rock3Mesto9;
    [SerializeField] private CompositionSequence   m_anim_Rock3StaetNaMesto3;
                                                 
    [SerializeField] private CompositionSequence   m_anim_Rock4Plavaet14;
    [SerializeField] private CompositionSequence   m_anim_Rock4Mesto10;
    [SerializeField] private CompositionSequence   m_anim_Rock4StaetNaMesto4;
                                                 
    [SerializeField] private CompositionSequence   m_anim_Runa1Nagatie15;
    [SerializeField] private CompositionSequence   m_anim_Runa2Nagatie16;
    [SerializeField] private CompositionSequence   m_anim_Runa3Nagatie17;
    [SerializeField] private CompositionSequence   m_anim_Runa4Nagatie18;
                                                 
    [SerializeField] private CompositionSequence   m_anim_GlowFinal1;
    [SerializeField] private CompositionSequence   m_anim_Luch_Final4;

    /// <summary>
    /// Handles to the four rune trigger tasks. The order checks read their complete flags, and
    /// RevertTask replaces each handle with a freshly registered task.
    /// </summary>
    private TriggerTask m_runeTask1, m_runeTask2, m_runeTask3, m_runeTask4;

    /// <summary>
    /// Additional track list passed along with the music in Start.
    /// </summary>
    private List<string> randomMusic = new List<string>() { "track01" };

    /// <summary>
    /// Hides every final and one-shot rock sequence and stops the rune sequences, so no rock has
    /// moved yet. The amulet zone stays hidden until rune 4 is solved.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        
        m_anim_amulet_Mesto6.StopAndHide();

        m_anim_GlowFinal1.Hide();
        m_anim_Luch_Final4.Hide();

        m_anim_Rock1Mesto7.StopAndHide();
        m_anim_Rock1StaetNaMesto1.StopAndHide();
        
        m_anim_Rock2Mesto8.StopAndHide();
        m_anim_Rock2StaetNaMesto2.StopAndHide();
        
        m_anim_Rock3Mesto9.StopAndHide();
        m_anim_Rock3StaetNaMesto3.StopAndHide();
        
        m_anim_Rock4Mesto10.StopAndHide();
        m_anim_Rock4StaetNaMesto4.StopAndHide();

        m_anim_Runa1Nagatie15.Stop();
        m_anim_Runa2Nagatie16.Stop();
        m_anim_Runa3Nagatie17.Stop();
        m_anim_Runa4Nagatie18.Stop();
        
        m_zoneApplyAmulet.Hide();
            
        
        Debug.Log("startLoc111");
        // The portal zone leads back to "110_cave", which is also set as the return location.
        CreateLevelLink(m_zonePortalBack,"110_cave",Cursor.Type.MoveDown);

        m_returnLocationID = "110_cave";

    }

    public override void Start()
    {
        base.Start();

        AudioSystem.PlayMusic("track_main_menu", randomMusic);

        // Tasks are registered in solve order 3, 1, 2, 4, so each predecessor field is already
        // assigned before the task that checks it is registered.
        RuneTask3();
        RuneTask1();
        RuneTask2();        
        RuneTask4();

        ShowTipOnClick(m_zoneAmuletPlaceTip,"111_center_tip");
        ShowTipOnClick(m_zoneApplyAmulet,"111_need_amulet");

        AddApplyToolTask("101_amulet",m_zoneApplyAmulet, task =>
        {  
            // The action passed last plays the cutscene's sound and voice. When the movie ends,
            // the credits level loads.
            Movie film = PlayMovie("111_final_cutscene_CE",31f,"111_final_cutscene_CE.srt",new System.Action(()=>{ PlaySound("111/111_cutscene_final_ce_sound");  PlayVoice("111/111_cutscene_final_ce_voice");}));
            film.onFinish += () =>  
            {
                App.LoadLevel("credits");
            };      
        },false);
    }

    /// <summary>
    /// Rune 1 counts only after rune 3 and moves rock 2, not rock 1. A fresh press plays the rune
    /// sequence, hides Rock2Plavaet12, plays Rock2StaetNaMesto2 once, and then runs Rock2Mesto8. An
    /// already-complete task jumps straight to Rock2Mesto8.
    /// </summary>
    private void RuneTask1()
    {
        m_runeTask1 = AddTriggerTask(m_zoneRune1, task =>
        {
            if (!task.complete)
            {
                if (m_runeTask3 != null && m_runeTask3.complete)
                {
                    m_zoneRune1.Hide();
                    
                    m_anim_Runa1Nagatie15.Play();
                    AudioSystem.PlaySound("111/111_push_ryba_move_stone");
                    
                    // onFinish is assigned with =, so it replaces the handler. PutAllShitBack
                    // later assigns its own handler to the same rock sequence when undoing this
                    // move.
                    m_anim_Runa1Nagatie15.onFinish = fin11 =>
                    {                        
                        m_anim_Rock2Plavaet12.StopAndHide();
                        
                        m_anim_Rock2StaetNaMesto2.ShowAndPlay();
                        
                        m_anim_Rock2StaetNaMesto2.onFinish = fin12 =>
                        {
                            m_anim_Rock2StaetNaMesto2.StopAndHide();
                            
                            m_anim_Rock2Mesto8.ShowAndPlay();
                        };
                    };

                }

                else
                {
                    // Out-of-order press: the rocks moved so far are put back, and every rune task
                    // is registered again.
                    PutAllShitBack(1);
                }

            }
            else
            {
                // Restoring a completed task still checks the order, and the puzzle is reset if
                // rune 3 is not complete.
                if (m_runeTask3 != null && m_runeTask3.complete)
                {
                    m_zoneRune1.Hide();
                    
                    m_anim_Runa1Nagatie15.Rewind(true);
                    
                    m_anim_Rock2Plavaet12.StopAndHide();
                    
                    m_anim_Rock2Mesto8.ShowAndPlay();
                }

                else
                {
                    PutAllShitBack(1);
                }
            }
            
        });
    }
    
    /// <summary>
    /// Rune 2 counts only after rune 1 and moves rock 1 through the same three-sequence chain. An
    /// out-of-order press resets the puzzle.
    /// </summary>
    private void RuneTask2()
    {
        m_runeTask2 = AddTriggerTask(m_zoneRune2, task =>
        {
            if (!task.complete)
            {
                if (m_runeTask1 != null && m_runeTask1.complete)
                {
                    m_zoneRune2.Hide();
                    
                    m_anim_Runa2Nagatie16.Play();
                    
                    AudioSystem.PlaySound("111/111_push_R_move_stone");
                    
                    m_anim_Runa2Nagatie16.onFinish = fin11 =>
                    {
                        m_anim_Rock1Plavaet11.StopAndHide();
                        
                        m_anim_Rock1StaetNaMesto1.ShowAndPlay();
                        
                        m_anim_Rock1StaetNaMesto1.onFinish = fin12 =>
                        {
                            m_anim_Rock1StaetNaMesto1.StopAndHide();
                            
                            m_anim_Rock1Mesto7.ShowAndPlay();
                        };
                    };
                }

                else
                {
                    PutAllShitBack(2);
                }
            }
            else
            {
                if (m_runeTask1 != null && m_runeTask1.complete)
                {
                    m_zoneRune2.Hide();
                    
                    m_anim_Runa2Nagatie16.Rewind(true);
                    
                    m_anim_Rock1Plavaet11.StopAndHide();
                    
                    m_anim_Rock1Mesto7.ShowAndPlay();
                }

                else
                {
                    PutAllShitBack(2);
                }
            }
        });
    }
    
    /// <summary>
    /// Rune 3 starts the order, so it has no predecessor check and never triggers a reset. It moves
    /// rock 3.
    /// </summary>
    private void RuneTask3()
    {
        m_runeTask3 = AddTriggerTask(m_zoneRune3, task =>
        {
            if (!task.complete)
            {
                m_zoneRune3.Hide();
                
                m_anim_Runa3Nagatie17.Play();
                AudioSystem.PlaySound("111/111_push_strelka_move_stone");
                
                m_anim_Runa3Nagatie17.onFinish = fin11 =>
                {
                    m_anim_Rock3Plavaet13.StopAndHide();
                    
                    m_anim_Rock3StaetNaMesto3.ShowAndPlay();
                    
                    m_anim_Rock3StaetNaMesto3.onFinish = fin12 =>
                    {
                        m_anim_Rock3StaetNaMesto3.StopAndHide();
                        
                        m_anim_Rock3Mesto9.ShowAndPlay();
                    };
                };
            }
            else
            {
                m_zoneRune3.Hide();
                
                m_anim_Runa3Nagatie17.Rewind(true);
                
                m_anim_Rock3Plavaet13.StopAndHide();
                
                m_anim_Rock3Mesto9.ShowAndPlay();
            }
        });
    }
    
    /// <summary>
    /// Rune 4 counts only after rune 2 and moves rock 4. When its rune sequence ends, the amulet
    /// zone replaces the tip zone, so the amulet can be applied only once all four runes are
    /// solved.
    /// </summary>
    private void RuneTask4()
    {
        m_runeTask4 = AddTriggerTask(m_zoneRune4, task =>
        {
            if (!task.complete)
            {
                if (m_runeTask2 != null && m_runeTask2.complete)
                {
                    m_zoneRune4.Hide();
                    
                    m_anim_Runa4Nagatie18.Play();
                    AudioSystem.PlaySound("111/111_push_F_move_stone");
                    
                    m_anim_Runa4Nagatie18.onFinish = fin11 =>
                    {
                        m_zoneApplyAmulet.Show();
                        m_zoneAmuletPlaceTip.Hide();
                        
                        m_anim_Rock4Plavaet14.StopAndHide();
                        
                        m_anim_Rock4StaetNaMesto4.ShowAndPlay();
                        
                        m_anim_Rock4StaetNaMesto4.onFinish = fin12 =>
                        {
                            m_anim_Rock4StaetNaMesto4.StopAndHide();
                            
                            m_anim_Rock4Mesto10.ShowAndPlay();
                        };
                    };

                }

                else
                {
                    PutAllShitBack(4);
                }
            }
            
            else
            {
                if (m_runeTask2 != null && m_runeTask2.complete)
                {
                    m_zoneRune4.Hide();
                    
                    m_anim_Runa4Nagatie18.Rewind(true);
                    
                    m_zoneApplyAmulet.Show();
                    m_zoneAmuletPlaceTip.Hide();
                    
                    m_anim_Rock4Plavaet14.StopAndHide();
                    
                    m_anim_Rock4Mesto10.ShowAndPlay();
                }

                else
                {
                    PutAllShitBack(4);
                }
            }
        });
    }

    /// <summary>
    /// Drops a task so it can be registered again. It removes the GameState entry named after the
    /// task, removes the activeTasks entry keyed by the trigger's name, and clears the trigger's
    /// mouse-up handler. Then addTask, one of RuneTask1 to RuneTask4, creates a new task and stores
    /// it in the matching field.
    /// </summary>
    private void RevertTask(TriggerTask task, System.Action addTask)
    {
        GameState.Remove(task.name);
        activeTasks.Remove(task.trigger.name);
        task.trigger.onMouseUp = null;
        addTask();
    }
    
    /// <summary>
    /// Undoes the puzzle after an out-of-order press. For each completed task other than
    /// currentZone, whose rock did not move, it rewinds the rune sequence, hides the rock's final
    /// sequence, and plays the one-shot sequence backwards with a wrong-move sound. For example,
    /// pressing 4 after runes 3 and 1 undoes rocks 3 and 2.
    /// </summary>
    private void PutAllShitBack(int currentZone)
    {
        // Hidden first because the puzzle is no longer solved.
        m_zoneApplyAmulet.Hide();
        
        if (m_runeTask1 != null && m_runeTask1.complete && currentZone != 1)
        {
            Debug.Log("task 1 revert start");
            m_anim_Runa1Nagatie15.Rewind(false);
            
            m_anim_Rock2Mesto8.StopAndHide();
            m_anim_Rock2StaetNaMesto2.Show();
            m_anim_Rock2StaetNaMesto2.PlayBackwards();
            AudioSystem.PlaySound("111/111_push_wrong_move_stone");
            
            // Replaces the forward handler on this sequence. When the backward playback ends, the
            // rock's first sequence plays again and rune zone 1 can be pressed again.
            m_anim_Rock2StaetNaMesto2.onFinish = finish =>
            {
                Debug.Log("task 1 anim back finish");
                
                m_anim_Rock2StaetNaMesto2.StopAndHide();
                m_anim_Rock2Plavaet12.ShowAndPlay();

                m_zoneRune1.Show();
            };
        }
        
        if (m_runeTask2 != null && m_runeTask2.complete && currentZone != 2)
        {
            Debug.Log("task 2 revert start");
            
            m_anim_Runa2Nagatie16.Rewind(false);
            
            m_anim_Rock1Mesto7.StopAndHide();
            m_anim_Rock1StaetNaMesto1.Show();
            m_anim_Rock1StaetNaMesto1.PlayBackwards();
            AudioSystem.PlaySound("111/111_push_wrong_move_stone");
            
            m_anim_Rock1StaetNaMesto1.onFinish = finish =>
            {
                Debug.Log("task 2 anim back finish");
                
                m_anim_Rock1StaetNaMesto1.StopAndHide();
                m_anim_Rock1Plavaet11.ShowAndPlay();

                m_zoneRune2.Show();
            };
        }
        
        if (m_runeTask3 != null && m_runeTask3.complete && currentZone != 3)
        {
            Debug.Log("task 3 revert start");
            
            m_anim_Runa3Nagatie17.Rewind(false);
            
            m_anim_Rock3Mesto9.StopAndHide();
            m_anim_Rock3StaetNaMesto3.Show();
            m_anim_Rock3StaetNaMesto3.PlayBackwards();
            AudioSystem.PlaySound("111/111_push_wrong_move_stone");
            
            m_anim_Rock3StaetNaMesto3.onFinish = finish =>
            {
                Debug.Log("task 3 anim back finish");
                
                m_anim_Rock3StaetNaMesto3.StopAndHide();
                m_anim_Rock3Plavaet13.ShowAndPlay();

                m_zoneRune3.Show();
            };
        }
        
        if (m_runeTask4 != null && m_runeTask4.complete && currentZone != 4)
        {
            Debug.Log("task 4 revert start");
            
            m_anim_Runa4Nagatie18.Rewind(false);
            
            m_anim_Rock4Mesto10.StopAndHide();
            m_anim_Rock4StaetNaMesto4.Show();
            m_anim_Rock4StaetNaMesto4.PlayBackwards();
            AudioSystem.PlaySound("111/111_push_wrong_move_stone");
            
            m_anim_Rock4StaetNaMesto4.onFinish = finish =>
            {
                Debug.Log("task 4 anim back finish");
                
                m_anim_Rock4StaetNaMesto4.StopAndHide();
                m_anim_Rock4Plavaet14.ShowAndPlay();

                m_zoneRune4.Show();
            };
        }
        
        // Every task is re-registered, including unsolved ones, so all four fields end up pointing
        // at new tasks.
        if (m_runeTask1 != null) RevertTask(m_runeTask1,RuneTask1);
        if (m_runeTask2 != null) RevertTask(m_runeTask2,RuneTask2);
        if (m_runeTask3 != null) RevertTask(m_runeTask3,RuneTask3);
        if (m_runeTask4 != null) RevertTask(m_runeTask4,RuneTask4);
    }

    /// <summary>
    /// Points the hint at the first unsolved rune in solve order 3, 1, 2, 4. For example, once
    /// runes 3 and 1 are done it points at rune 2. When all four are solved, it defers to the base
    /// class.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
        if (m_runeTask3 != null && !m_runeTask3.complete)
        {
            return m_zoneRune3.globalPos;
        }
        
        if (m_runeTask1 != null && !m_runeTask1.complete)
        {
            return m_zoneRune1.globalPos;
        }

        if (m_runeTask2 != null && !m_runeTask2.complete)
        {
            return m_zoneRune2.globalPos;
        }

        if (m_runeTask4 != null && !m_runeTask4.complete)
        {
            return m_zoneRune4.globalPos;
        }

        return base.GlobalHintCandidate();
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    /// <summary>
    /// Re-validates layers whenever a zoomed view opened from this scene closes.
    /// </summary>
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
