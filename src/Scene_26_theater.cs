/*
 * Runs the theater location. Finding rope pieces builds a full rope that can be hung on the beam
 * and taken down again, the lit beam opens the tribune close-up, and inserting the motor lowers
 * the ladder to the next area. Hanging and removing the rope are two tasks that re-register each
 * other through RevertTask, with GS_THEATRE_ROPE_ON recording which state the beam is in.
 * ValidateLayers maps that flag and the tribune's disabled flag onto the visible zones; it reruns
 * after rope changes and whenever a zoom closes. Once the tribune is disabled, the scene is marked
 * complete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_26_theater : QuestScene 
{
public const string GS_THEATRE_ROPE_ON = "26_theatre_rope_on";
    [SerializeField] ActiveZone m_zonePortal28Enterpot;
    [SerializeField] ActiveZone m_zonePortalBack;
    [SerializeField] ActiveZone m_zoneZoomTribune;

    [SerializeField] ActiveZone m_zoneBalka;
    [SerializeField] ActiveZone m_zoneUseMotor;
    [SerializeField] ActiveZone m_zoneFindPaperCode;
    [SerializeField] ActiveZone m_zoneRopeBalka;
    [SerializeField] ActiveZone m_zoneFindRope4;
    [SerializeField] ActiveZone m_zoneFindRope5;
    [SerializeField] ActiveZone m_zoneFindRope6;
    [SerializeField] ActiveZone m_zoneTribuneTip;
    [SerializeField] ActiveZone m_zoneHatchTip;


    [SerializeField] Sprite m_layerRope;
    [SerializeField] Sprite m_layerPaperCode;
    [SerializeField] Sprite m_layerRope4;
    [SerializeField] Sprite m_layerRope5;
    [SerializeField] Sprite m_layerRope6;

    [SerializeField] CompositionSequence m_engineInserting3;
    [SerializeField] CompositionSequence m_ladderAction2;
    [SerializeField] CompositionSequence m_machineIdle4;
    /// <summary>
    /// Alternative tracks passed to PlayMusic together with track01.
    /// </summary>
    private List<string> randomMusic = new List<string>() { "track102", "track02", "track103", "track104", "track105" };
    ApplyToolTask m_applyRopeTask;
    TriggerTask m_findRopeTask;

    public override void Awake() 
    {
        
        base.Awake();
        m_returnLocationID = "24_security_room";
        
        CreateLevelLink(m_zonePortal28Enterpot, "28_enterpot", Cursor.Type.MoveUp);
        CreateLevelLink(m_zonePortalBack, "24_security_room", Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomTribune, "26_zoom_tribune");
        Debug.Log("startLoc26");
        // The tribune zoom, the exit and the rope-removal zone start hidden; ValidateLayers and
        // the motor task reveal them.
        m_zoneZoomTribune.Hide();
        m_zonePortal28Enterpot.Hide();
        m_zoneRopeBalka.Hide();
        m_layerRope.Hide();

        m_engineInserting3.StopAndHide();

        m_machineIdle4.Stop();
        m_ladderAction2.Stop();

    }

    public override void Start()
    {
        base.Start();
        AudioSystem.PlayMusic("track01",randomMusic);
        // The motor mini-quest is reset to off on each Start, and its hint is bound to the motor
        // zone.
        GameState.Set("mq_26_need_apply_motor", false);
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneUseMotor.name, "mq_26_need_apply_motor");

        ShowTipOnClick(m_zoneHatchTip, "26_hatch_tip");
        ShowTipOnClick(m_zoneTribuneTip, "26_tribune_tip");

        AddFindToolTask("26_paper_code", m_layerPaperCode.gameObject, m_zoneFindPaperCode);

        // Each of the three pieces found here reruns the shared piece count, which builds the full
        // rope once six are collected.
        AddFindToolTask("26_rope_part#4", m_layerRope4.gameObject, m_zoneFindRope4, task=> {
            CheckRopePieces();
        });

        AddFindToolTask("26_rope_part#5", m_layerRope5.gameObject, m_zoneFindRope5, task=>{
            CheckRopePieces();
        });

        AddFindToolTask("26_rope_part#6", m_layerRope6.gameObject, m_zoneFindRope6, task=>{
            CheckRopePieces();
        });

        AddApplyRope();
        
        AddFindRope();

        ShowTipOnClick(m_zoneUseMotor, "26_need_engine");
        // When the task is not yet complete, the engine animation plays, then the ladder
        // animation, and only when the ladder finishes is the exit shown and the hatch tip
        // removed. When the task is already complete, both animations are rewound with true and
        // the exit is shown directly.
        AddApplyToolTask("23_motor", m_zoneUseMotor, task => {
            if(!task.complete)
            {
                m_zoneUseMotor.Hide();
                m_engineInserting3.ShowAndPlay();
                AudioSystem.PlaySound("26/26_elevator");
                m_engineInserting3.onFinish += finish =>
                {                 
                    m_machineIdle4.Play();
                    m_ladderAction2.Play();
                    m_ladderAction2.onFinish += endladder =>
                    {
                        m_machineIdle4.Stop();
                        m_zonePortal28Enterpot.Show();
                        m_zoneHatchTip.Hide();
                    };
                };
            }
            else
            {
                m_zoneUseMotor.Hide();
                m_engineInserting3.Show();
                m_engineInserting3.Rewind(true);
                m_ladderAction2.Rewind(true);
                m_zonePortal28Enterpot.Show();
                m_zoneHatchTip.Hide();
            }
         });
    }

    /// <summary>
    /// Undoes a finished task so it can fire again. The task's name is removed from GameState, it
    /// is dropped from activeTasks by trigger name and its mouse-up handler is cleared, then
    /// addTask registers it afresh. The overload below does the same for an ApplyToolTask.
    /// </summary>
    void RevertTask(TriggerTask task, Action addTask)
    {
        GameState.Remove(task.name);
        activeTasks.Remove(task.trigger.name);
        task.trigger.onMouseUp = null;

        addTask();
    } 

    void RevertTask(ApplyToolTask task, Action addTask)
    {
        GameState.Remove(task.name);
        activeTasks.Remove(task.trigger.name);
        task.trigger.onMouseUp = null;

        addTask();
    }

    /// <summary>
    /// Hanging the rope lights the beam, sets the rope flag and re-arms the take-down task, so the
    /// rope can be removed again.
    /// </summary>
    void AddApplyRope()
    {
        ShowTipOnClick(m_zoneBalka, "26_need_rope");

        m_applyRopeTask = AddApplyToolTask("26_rope_full", m_zoneBalka, task=>{

                DebugUtils.Log("show layer rope");
                m_layerRope.Show();
                AudioSystem.PlaySound("26/26_rope");
                Debug.Log("включен свет");
                GameState.Set(GS_THEATRE_ROPE_ON);

                // m_findRopeTask is assigned only in AddFindRope, which Start calls after this
                // method, so it is null before then.
                if (m_findRopeTask != null)
                {
                    RevertTask(m_findRopeTask, AddFindRope);
                }

                ValidateLayers();
        });
    }

    /// <summary>
    /// Taking the rope down turns the light off and re-arms the apply task. When the task is not
    /// yet complete, it also returns the full rope to the inventory with state 1 and shows the
    /// found-tool screen.
    /// </summary>
    void AddFindRope() {

    m_findRopeTask = AddTriggerTask(m_zoneRopeBalka, task => {

                m_zoneRopeBalka.Hide();

                DebugUtils.Log("hiding layer rope");
                m_layerRope.Hide();

                if (m_applyRopeTask != null)
                {
                    RevertTask(m_applyRopeTask, AddApplyRope);
                }

                if(!task.complete)
                {
                    AudioSystem.PlaySound("26/26_rope");
                    var tool = Tools.Get("26_rope_full");
                    tool.state = 1;
                        ToolFoundScreen.Show(Tools.Add("26_rope_full"), tfs=> {
                            InventoryPanel.Reload(true);
                        });
                }

                // Clearing the flag makes ValidateLayers show the beam zone again, unless the
                // tribune is disabled, so the rope can be rehung.
                GameState.Remove(GS_THEATRE_ROPE_ON);
                Debug.Log("выключен свет");
                ValidateLayers();

            }, Cursor.Type.HandAnimated);
    }
    

    public override void OnLeave()
    {
        base.OnLeave();
    }

    /// <summary>
    /// Rechecks layers whenever a close-up closes, since the flags ValidateLayers reads can change
    /// while it is open.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }


    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // With the rope on, the beam zone is hidden, the take-down zone is shown and the tribune
        // close-up is offered unless disabled. With the rope off, the close-up is hidden and the
        // tribune tip is shown in its place.
        if (GameState.Has(GS_THEATRE_ROPE_ON))
        {
            Debug.Log("лебал класса ебаного свет включен");
            m_zoneBalka.Hide();
            if(!GameState.Has("26_zoom_tribune_disabled"))
            {
                m_zoneZoomTribune.Show();
                m_zoneTribuneTip.Hide();

            }
            m_zoneRopeBalka.Show();
        }
        else
        {    
            Debug.Log("лебал класса ебаного свет отруб");
            m_zoneZoomTribune.Hide();
            m_zoneTribuneTip.Show();
            if(!GameState.Has("26_zoom_tribune_disabled"))
            {
                m_zoneBalka.Show();
            }
            
        }
       
       // Once the tribune is disabled, its tip is hidden whatever the rope state, and the scene is
       // reported complete to the map on every later call.
       if(GameState.Has("26_zoom_tribune_disabled"))
       {
           m_zoneTribuneTip.Hide();
           Map.CompleteScene("26_theater");
       }
       }

    /// <summary>
    /// Reads the shared rope-part tool rather than anything in this scene. At six pieces it resets
    /// the part's state to 0 and adds the full rope, and the Have check prevents a second copy on
    /// later calls. With five pieces it only logs the count.
    /// </summary>
    public static void CheckRopePieces()
    {
        var rope = Tools.Get("26_rope_part");
        Debug.Log(rope.piecesFound + " pieces of rope found");
        if(rope.piecesFound == 6)
        {
            rope.state = 0;
            if (!Tools.Have("26_rope_full"))
            {
                var fullRope = Tools.Add("26_rope_full");
            }
        }
    }

    /// <summary>
    /// Points the global hint at the tribune close-up while that zone is visible; otherwise it
    /// defers to the base choice.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
        if (m_zoneZoomTribune.visible)
            return m_zoneZoomTribune.globalPos;
        
        return base.GlobalHintCandidate();
    } 
}
