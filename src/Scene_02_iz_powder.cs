/*
 * Runs a zoomed view of a powder box in two steps. First, a trigger on the cover zone opens the
 * cover, which reveals the zone where the "02_brush" tool is applied. Applying that tool plays a
 * brush animation, grants the "01_brush_powder" tool, and then disables the view. Each task
 * callback has two branches: one animates a new action, and one jumps straight to the end state
 * when the task is already complete. If the player holds "02_brush", tutorial steps 202 and 203
 * are registered to guide the cover click and the brush use.
 */
using UnityEngine;
using Cursor = global::Cursor;
using Task = LevelBase.Task;

public class Scene_02_iz_powder : ZoomSceneTool
{
    [SerializeField] private CompositionSequence m_animBrush;
    [SerializeField] private CompositionSequence m_animCoverOpen;
    /// <summary>
    /// Hidden in Awake and shown only after the cover has opened, so the brush cannot be applied
    /// while the cover is closed.
    /// </summary>
    [SerializeField] private ActiveZone m_zoneApplyBrush;
    [SerializeField] private ActiveZone m_zoneOpenCover;
    [SerializeField] private CompositionSequence m_brush6;

    private Tutorial tutorial;
    /// <summary>
    /// step203 is assigned only by AddTutorial, so the brush callback tests it for null to learn
    /// whether the tutorial was set up in this scene.
    /// </summary>
    private TutorialStep step202, step203;

    /// <summary>
    /// Puts the scene in its closed-cover state before Start registers tasks: the brush sequence is
    /// hidden, the cover sequence is stopped, and the brush zone is hidden.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        m_animBrush.StopAndHide();
        m_animCoverOpen.Stop();
        m_zoneApplyBrush.Hide();
    }

    public override void Start()
    {
        base.Start();

        // Sets this quest flag to false on each Start, whatever value was saved before.
        GameState.Set("mq_02_iz_powder_need_to_open_cover", false);

        // For a new click, the cover animates open and the brush zone appears only when that
        // sequence finishes. For an already-complete task, the zone is shown at once.
        AddTriggerTask(m_zoneOpenCover, task =>
        {
            if (!task.complete)
            {                                                    
                // Stored as a flag so AddTutorial can choose step 203 instead of 202 when the
                // cover was already opened.
                GameState.Set("02_iz_powder_cover_opened");
                m_zoneOpenCover.Hide();
                m_animCoverOpen.Play();
                AudioSystem.PlaySound("02/02_iz_pudrennica_open");
                // When the opening sequence ends, it is stopped and the brush zone becomes
                // available.
                m_animCoverOpen.onFinish += finish =>
                {
                    
                    m_animCoverOpen.Stop();
                    m_zoneApplyBrush.Show();
                };  
                
            }
            else
            {
                // Restores the opened-cover look without playing the animation, then makes the
                // brush zone available.
                m_zoneOpenCover.Hide();
                m_animCoverOpen.Rewind(true);
                m_animCoverOpen.Rewind(false);
                m_animCoverOpen.Rewind(true);
                m_zoneApplyBrush.Show();
            } 
        });

        ShowTipOnClick(m_zoneApplyBrush,"01_zoom_powder_click_open_powder");
        
        // Fresh branch: swaps the cover sequence for the brush sequence, then grants the new tool
        // when the brush sequence finishes. Complete branch: shows the finished brush state and
        // disables the view immediately.
        AddApplyToolTask("02_brush", m_zoneApplyBrush, task =>
        {
            if (!task.complete)
            {
                m_zoneApplyBrush.Hide();
                m_animCoverOpen.StopAndHide();
                m_animBrush.ShowAndPlay();
                AudioSystem.PlaySound("02/02_iz_pudrennica_brush");
                
                // Runs only when the tutorial is active here. It reports the action to step 203,
                // then moves the tutorial back to the step saved under
                // "01_tuturial_restore_state".
                if (!Tutorial.isComplete && step203 != null)
                {
                    step203.OnElementAction(m_zoneApplyBrush);
                    int step = 0;
                    Debug.Log("old step before" + step);
                    // Get receives 0 as its fallback, and the value is parsed from its text. If
                    // that text is not an integer, TryParse sets step to 0.
                    int.TryParse(GameState.Get("01_tuturial_restore_state", 0).ToString(), out step);
                    Debug.Log("old step" + step);
                    Tutorial.currentStep = step;

                    if (tutorial != null)
                    {
                        // RevertStep is called only on the instance captured in AddTutorial, while
                        // the static currentStep is set in every case.
                        tutorial.RevertStep(step);
                    }
                    
                    Debug.Log("action, step = " + Tutorial.currentStep);
                }
                
                // After the brush animation ends, the extra brush layer is hidden and
                // "01_brush_powder" is added and announced. When that screen calls back, the view
                // is disabled after 0.30 s.
                m_animBrush.onFinish += finish =>
                {
                    m_brush6.Hide();      
                    m_animBrush.StopAndHide();
                    ToolFoundScreen.Show(Tools.Add("01_brush_powder"), fScreen =>
                    {
                        AddTimer(0.30f, t => { Disable(); });   
 
                        // The book quest flag is raised only when "01_dial" is held with exactly 4
                        // pieces found. For example, 3 pieces leaves the flag unset.
                        if (Tools.Have("01_dial") && Tools.Get("01_dial").piecesFound == 4)
                        {
                            GameState.Set("mq_02_zoom_book_need_apply_powder_brush", true);
                        } 
                        
                        // Refreshes the inventory panel after the new tool was added.
                        InventoryPanel.Reload(true);
                    });
                    
                };
                
            }
            else
            {
                // Already-complete branch: shows the brush sequence rewound instead of playing it.
                m_zoneApplyBrush.Hide();
                m_animCoverOpen.StopAndHide();
                m_animBrush.Show();
                m_animBrush.Rewind(true);
                m_brush6.Hide();
                
                // Unlike the fresh branch, this one reverts the tutorial only while the current
                // step is 202 or 203.
                if (!Tutorial.isComplete && step203 != null && Tutorial.currentStep > 201 && Tutorial.currentStep < 204)
                {
                    step203.OnElementAction(m_zoneApplyBrush);
                    int step = 0;
                    Debug.Log("old step before" + step);
                    int.TryParse(GameState.Get("01_tuturial_restore_state", 0).ToString(), out step);
                    Debug.Log("old step" + step);
                    Tutorial.currentStep = step;

                    if (tutorial != null)
                    {
                        tutorial.RevertStep(step);
                    }
                    
                    Debug.Log("action, step = " + Tutorial.currentStep);
                }
                
                // Here Disable runs immediately, before the tool screen, instead of after a timer
                // as in the fresh branch.
                Disable();
                ToolFoundScreen.Show(Tools.Add("01_brush_powder"), fScreen =>
                {
                    if (Tools.Have("01_dial") && Tools.Get("01_dial").piecesFound == 4)
                    {
                        GameState.Set("mq_02_zoom_book_need_apply_powder_brush", true);
                    }
                });
            }
        },false);

        // The tutorial is built only when the player already holds "02_brush".
        if (Tools.Have("02_brush"))
        {
            AddTutorial();
        }
        
    }
    
    /// <summary>
    /// Builds and starts tutorial steps 202 (cover) and 203 (brush). It returns early while game
    /// info is being collected, once the tutorial is complete, or when the current step lies
    /// outside 202 to 203.
    /// </summary>
    void AddTutorial()
    {
        if(GlobalHint.NeedCollectGameInfo) return;
        if(Tutorial.isComplete) return;
        if(Tutorial.currentStep > 203 ) return;
        if(Tutorial.currentStep < 202) return;
        
        tutorial = Tutorial.instance;

        //открыть крышку
        TutorialStep step202 = new TutorialStep
        {
            number = 202,
            actionText = "02_open_puff_box_click",
            text = "02_open_puff_box",
            position = new Vector2(1600 - UI.leftSide, 525),
            screen = this,
            arrowsPos = new System.Collections.Generic.List<Vector2>()
            {
                m_zoneOpenCover.globalPos,
            },
            availableObjects = new System.Collections.Generic.HashSet<TutorialStep.TutorialActionObject>()
            {
                new TutorialStep.TutorialActionObject()
                {
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.None,
                    stepAction = TutorialStep.StepAction.None,
                    element = m_zoneOpenCover,
                }
            }
        };
        
        // Forwards clicks on the cover zone to step 202 so the tutorial registers the action.
        m_zoneOpenCover.onMouseClick += step202.OnElementAction;
        
        //открыть кисть
        step203 = new TutorialStep
        {
            number = 203,
            actionText = "02_apply_brush_click",
            text = "02_apply_brush",
            position = new Vector2(1600 - UI.leftSide, 525),
            screen = this,
            arrowsPos = new System.Collections.Generic.List<Vector2>()
            {
                m_zoneApplyBrush.globalPos,
            },
            availableObjects = new System.Collections.Generic.HashSet<TutorialStep.TutorialActionObject>()
            {
                new TutorialStep.TutorialActionObject()
                {
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.Hide,
                    stepAction = TutorialStep.StepAction.AcivateAllResponders,
                    element = m_zoneApplyBrush,
                }
            }
        };

        // When step 203 starts, the inventory is locked and opened, and the slots are searched for
        // the "02_brush" tool. If several slots match, the last one wins.
        step203.onStart += step =>
        {
            GenericPanel<InventoryPanel>.instance.LockInventory();
            InventoryPanel.DoOpen();
            Debug.Log("open nventory");
            
            MouseResponder respnder = null;
            foreach (var slot in GenericPanel<InventoryPanel>.instance.slots)
            {
                if (slot.tool != null)
                {   
                    if(slot.tool.name == "02_brush")
                    {
                        Debug.Log("assgning to responder");
                        respnder = slot;
                    }
                }
            }

            if (respnder != null)
            {
                Debug.Log("adding responder to tutorial");
                // The extra arrow uses the slot's x position with a fixed y of 110.
                Vector2 pos = new Vector2(respnder.transform.position.x,110);
                step203.arrowsPos.Add(pos);
                // Registers the slot as a responder the tutorial allows, then redraws the arrows
                // so the new point is included.
                tutorial.availablesResponders.Add(respnder);
                tutorial.m_display.ResetArrows();
                tutorial.m_display.SetArrows(step203.arrowsPos);
            }
        };

        // Undoes the changes from onStart by unlocking and closing the inventory.
        step203.onFinish += step =>
        {
            GenericPanel<InventoryPanel>.instance.UnlockInventory();
            InventoryPanel.DoClose();
        };
        
        // Both steps are registered before Start so the tutorial knows about them when it begins.
        tutorial.RegisterTutorialStep(step202);
        tutorial.RegisterTutorialStep(step203);
        tutorial.Start(this, true, () => { });

        // Picks the step to activate from saved progress: 203 if the cover was already opened,
        // otherwise 202.
        if (Tutorial.currentStep < 202 && !Tutorial.isComplete && tutorial != null)
        {
            if (!GameState.Has("02_iz_powder_cover_opened"))
            {
                tutorial.ActivateStep(202);
            }
            else
            {
                tutorial.ActivateStep(203);
            }
        }
        
    }
}
