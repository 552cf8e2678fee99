using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Workshop room. Layers and animations are rebuilt from GameState flags every time ValidateLayers
/// runs, so each block must give the same picture when repeated.
/// </summary>
public class Scene_29_main_desk : QuestScene
{
    public const string GS_WAY_HANGAR_OPEN = "29_way_hangar_open";
    public const string GS_WAY_BRONEKONSTRUKTOR_START_PLAY = "29_way_bronelom_start_play";
    public const string GS_WAY_HANGAR_OPEN_PLAYED = "29_way_hangar_open_played";
    public const string GS_SPUSK_HANGAR_CUTSCENE_PLAYED = "29_spusk_hangar_played";

    /// <summary>
    /// Passed with the first track to AudioSystem.PlayMusic.
    /// </summary>
    List<string> randomMusic = new List<string> { "track02", "track01", "track103", "track104", "track101" };
    [SerializeField]
    private ActiveZone m_zonePortal30Deskhouse;
    [SerializeField]
    private ActiveZone m_zonePortal31Hangar;
    [SerializeField]
    private ActiveZone m_zoneZoomPalm;
    [SerializeField]
    private ActiveZone m_zoneZoomValise;
    [SerializeField]
    private ActiveZone m_zoneZoomElectroshield;
    [SerializeField]
    private ActiveZone m_zoneZoomTable;
    [SerializeField]
    private ActiveZone m_zoneZoomCode;
    [SerializeField]
    private ActiveZone m_zoneZoomBronelom;
    [SerializeField]
    private ActiveZone m_zoneClickCutscene;

    [SerializeField]

    private Sprite m_layerValisaClosed;
    [SerializeField]
    private Sprite m_layerValisaOpen;
    [SerializeField]
    private Sprite m_layerStetoscope;
    [SerializeField]
    private Sprite m_layerVial;
    [SerializeField]
    private Sprite m_layerCodePanel;
    [SerializeField]
    private Sprite m_layerCodePaper;
    [SerializeField]
    private Sprite m_layerGlassClosed;
    [SerializeField]
    private Sprite m_layerMap;
    [SerializeField]
    private Sprite m_layerGlassOpen;
    [SerializeField]
    private Sprite m_trapdoor7;
    [SerializeField]
    private Sprite m_layerRobotConstructor2;
    [SerializeField]
    private Sprite m_layerRobotConstructor3;
    [SerializeField]
    private Sprite m_layerRobotConstructor4;
    [SerializeField]
    private Sprite m_layerRobotConstructor;
    [SerializeField]
    private Sprite m_layerBlackSquare;

    [SerializeField]
    private CompositionSequence m_DoorOtkritie6;
    [SerializeField]
    private CompositionSequence m_liftVverh2;
    [SerializeField]
    private CompositionSequence m_TrapdoorOpuskanie5;
    [SerializeField]
    private CompositionSequence m_TrapdoorPodnimanie;
    [SerializeField]
    private CompositionSequence m_LiftBottom1;

    [SerializeField]
    private CompositionSequence m_IDLE2;
    [SerializeField]
    private CompositionSequence m_body11;

    public override void Awake()
    {
        base.Awake();
        // Entering this room unlocks chapter 8 and marks chapter 7 complete.
        Map.UnlockChapter("chapter_08");
        
        Map.CompleteChapter("chapter_07");
        // Переходы
        CreateLevelLink(m_zonePortal30Deskhouse, "30_deskhouse", Cursor.Type.MoveUp);
        CreateLevelLink(m_zonePortal31Hangar, "31_hangar", Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomPalm, "29_zoom_palm");
        CreateZoomLink(m_zoneZoomValise, "29_zoom_valise");
        CreateZoomLink(m_zoneZoomTable, "29_zoom_table");
        CreateZoomLink(m_zoneZoomCode, "29_zoom_code");
        CreateFSZoomLink(m_zoneZoomBronelom, "29_zoom_bronelom", Cursor.Type.MoveLeft);

        // Everything starts stopped or hidden. ValidateLayers then shows what the saved flags
        // allow.
        m_DoorOtkritie6.Stop();
        m_liftVverh2.Stop();
        m_TrapdoorOpuskanie5.Stop();

        m_layerValisaOpen.Hide();
        m_layerStetoscope.Hide();
        m_layerVial.Hide();
        m_layerMap.Hide();
        m_layerGlassClosed.Hide();
        m_layerCodePaper.Hide();

        m_layerRobotConstructor.Hide();
        m_layerRobotConstructor3.Hide();
        m_layerRobotConstructor4.Hide();

        m_body11.Hide();
        // The hangar portal and the robot zoom stay hidden until their flags are set in
        // ValidateLayers.
        m_zonePortal31Hangar.Hide();
        m_zoneZoomBronelom.Hide();

        m_LiftBottom1.StopAndHide();
        m_layerRobotConstructor3.Hide();
        m_trapdoor7.Hide();
        m_layerBlackSquare.Hide();
        Debug.Log("startLoc29");
    }

    public override void Start()
    {
        base.Start();
        AudioSystem.PlayMusic("track105", randomMusic);

        if ( IngamePanel.instance != null )
        {
            // Goal 9 is completed and both parts of goal 10 are added on every entry.
            IngamePanel.instance.CompleteGoal( 9, 0 );
            IngamePanel.instance.AddGoal( 10, 0 );
            IngamePanel.instance.AddGoal( 10, 1 );
        }
      
      

        // The in-game panel stays hidden until the elevator cutscene has played once. Both
        // branches below show it again.
        if (!GameState.Has(GS_SPUSK_HANGAR_CUTSCENE_PLAYED))
            IngamePanel.HideDynamically();

        AddTriggerTask(m_zoneClickCutscene, (Task task) =>
        {
            m_inputBlocker.Show();
            m_zoneClickCutscene.Hide();
            // On the first run the elevator animation plays with sound, and the trapdoor is
            // reversed when it finishes. On a completed task the end state is set at once, with no
            // animation.
            if (!task.complete)
            {
                m_IDLE2.StopAndHide();
                m_LiftBottom1.ShowAndPlay();
                PlaySound("29/29_cutscene_elevator_piratka", false);
                m_LiftBottom1.onFinish += (fin) =>
                {
                    m_trapdoor7.Show();
                    m_inputBlocker.Hide();
                    StopSound("29/29_cutscene_elevator_piratka");
                    // Rewind(true) followed by PlayBackwards runs the lowering animation in
                    // reverse from its end, which raises the trapdoor.
                    m_TrapdoorOpuskanie5.Rewind(true);
                    m_TrapdoorOpuskanie5.PlayBackwards();
                    AudioSystem.PlaySound("29/29_loc_paluba_close");
                    IngamePanel.ShowDynamically();
                    GameState.SetIfNot(GS_SPUSK_HANGAR_CUTSCENE_PLAYED);
                };
            }
            else
            {
                m_IDLE2.StopAndHide();
                m_LiftBottom1.StopAndHide();
                StopSound("29/29_cutscene_elevator_piratka");
                m_trapdoor7.Show();
                m_inputBlocker.Hide();
                m_TrapdoorOpuskanie5.Rewind(false);
                IngamePanel.ShowDynamically();
                GameState.SetIfNot(GS_SPUSK_HANGAR_CUTSCENE_PLAYED);
            }
        });

        ValidateLayers();
    }
    public override void OnLeave()
    {
        base.OnLeave();
        // The hangar-open flag is written on leaving, and only after the robot is repaired and its
        // animation has played.
        if (GameState.Has("29_zoom_bronelom_repaired") && GameState.Has(GS_WAY_HANGAR_OPEN_PLAYED))
        {
            GameState.SetIfNot(GS_WAY_HANGAR_OPEN);
        }

    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // Zoom scenes change flags, so layers are rebuilt when one closes.
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // The repaired check further down runs after this one, so the later robot layer wins
        // whenever more than one flag is set.
        if (GameState.Has("29_zoom_bronelom_steclores_find"))
        {
            m_layerRobotConstructor4.Show();
            m_layerRobotConstructor2.Hide();
            m_layerRobotConstructor3.Hide();
            m_layerRobotConstructor.Hide();
        }

        if (GameState.Has("29_zoom_bronelom_crystall_installed"))
        {
            m_layerRobotConstructor4.Hide();
            m_layerRobotConstructor2.Hide();
            m_layerRobotConstructor3.Hide();
            m_layerRobotConstructor.Show();
        }

        // Door already opened on an earlier pass: it jumps straight to its final frame with no
        // sound.
        if (GameState.Has("29_zoom_code_password_solved") && GameState.Has(GS_WAY_BRONEKONSTRUKTOR_START_PLAY))
        {
            m_DoorOtkritie6.Rewind(false);
            m_DoorOtkritie6.Rewind(true);
            m_zoneZoomBronelom.Show();
            m_layerCodePaper.Hide();
            m_layerCodePanel.Hide();
        }


        // First pass after the code is solved. The start flag is set at once, so the door
        // animation and sound play only once, even if this runs again before the animation ends.
        if (GameState.Has("29_zoom_code_password_solved") && !GameState.Has(GS_WAY_BRONEKONSTRUKTOR_START_PLAY))
        {
            m_DoorOtkritie6.Play();
            GameState.SetIfNot(GS_WAY_BRONEKONSTRUKTOR_START_PLAY);
            AudioSystem.PlaySound("29/29_move_panel_left");
            m_DoorOtkritie6.onFinish += (fin_soor) =>
            {
                GameState.SetIfNot("29_zoom_code_animation_layed");
            };
             m_layerCodePaper.Hide();
             m_layerCodePanel.Hide();
             m_zoneZoomBronelom.Show();
        }

        // The code paper shows only while the code is still unsolved.
        if (GameState.Has("29_main_desk_code_paper_used") && !GameState.Has("29_zoom_code_password_solved"))
        {
             m_layerCodePaper.Show();
        }

        if (GameState.Has("29_table_map_ok"))
        {
            m_layerMap.Show();
        }

        if (GameState.Has("29_table_map_glass_ok"))
        {
            m_layerGlassOpen.Hide();
            m_layerGlassClosed.Show();
        }

        if (GameState.Has("29_valise_open"))
        {
            m_layerValisaClosed.Hide();
            m_layerValisaOpen.Show();
            m_layerStetoscope.Show();
            m_layerVial.Show();
        }

        if (GameState.Has("29_valise_stetoscope_finds"))
        {
            m_layerStetoscope.Hide();
        }

        // Hangar animation already played: the trapdoor and lift snap to their end frames and the
        // portal is available.
        if (GameState.Has(GS_WAY_HANGAR_OPEN_PLAYED))
        {
            m_TrapdoorOpuskanie5.Rewind(false);
            m_TrapdoorOpuskanie5.Rewind(true);
            m_body11.Show();
            m_liftVverh2.Rewind(true);
            m_zonePortal31Hangar.Show();
        }

        // First pass after the robot is repaired. The screen fades to black for 0.8 s, then the
        // trapdoor lowers. When it finishes, the lift rises, the portal opens, the played flag is
        // set and an achievement part is granted.
        if (GameState.Has("29_zoom_bronelom_repaired") && !GameState.Has(GS_WAY_HANGAR_OPEN_PLAYED))
        {
            m_layerBlackSquare.ShowAndFadeIn();
            AudioSystem.PlaySound("29/29_bronelom_worked_idle", true);
            AddTimer(0.8f,(timer)=>
            {
                m_layerBlackSquare.FadeOutAndHide();
                 m_layerRobotConstructor3.Show();
                 AudioSystem.StopSound("29/29_bronelom_worked_idle");
                m_body11.Show();
                m_TrapdoorOpuskanie5.Play();
                AudioSystem.PlaySound("29/29_move_panel_down");
                m_TrapdoorOpuskanie5.onFinish += (fin_trap) =>
                {
                    m_trapdoor7.Hide();
                    m_TrapdoorOpuskanie5.Rewind(false);
                    m_TrapdoorOpuskanie5.Stop();
                    AchievementsScreen.FindNewAchievementPart(7, 0f);
                    m_zonePortal31Hangar.Show();
                    m_liftVverh2.Play();
                    GameState.SetIfNot(GS_WAY_HANGAR_OPEN_PLAYED);
                };

            });
           
        }

        // Repeat visit after the repaired animation has played: the same end state, shown without
        // animation.
        if (GameState.Has("29_zoom_bronelom_repaired") && GameState.Has(GS_WAY_HANGAR_OPEN_PLAYED))
        {
            m_layerRobotConstructor3.Show();
            m_body11.Show();
            m_TrapdoorOpuskanie5.Show();
            m_trapdoor7.Hide();
            m_TrapdoorOpuskanie5.Rewind(false);
            m_TrapdoorOpuskanie5.Stop();
            m_zonePortal31Hangar.Show();
            m_liftVverh2.Rewind(true);
        }

        // Once the robot is repaired and the glass cutter is found, the robot zoom can no longer
        // be entered.
        if (GameState.Has("29_zoom_bronelom_repaired") && GameState.Has("29_zoom_bronelom_steclores_find"))
        {

            m_zoneZoomBronelom.Hide();
            m_layerRobotConstructor3.Show();
        }

        // The room counts as complete only once all three flags are set: hangar animation played,
        // resin found and stethoscope found.
        if (GameState.Has(GS_WAY_HANGAR_OPEN_PLAYED) && GameState.Has("29_palm_resin_finds") && GameState.Has("29_valise_stetoscope_finds"))
        {
            Map.CompleteScene("29_main_desk");
        }
    }
}
