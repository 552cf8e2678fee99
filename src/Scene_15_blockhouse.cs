/*
 * Drives a walkable location with level links back and to the phone, a sparrow that flies off when
 * hovered, a machete task that cuts the thicket and reveals the phone link, and a cutscene gated
 * by a visit flag. A flag set elsewhere, "16_zoom_phone_number_entered", switches the pirate
 * animations, tips and dreamscope regions. It also opens the canyon exit, which plays a cutscene
 * and then loads the canyon level.
 */
using System.Collections.Generic;
using Actions;
using UnityEngine;

public class Scene_15_blockhouse : QuestScene
{
    public const string GS_PIRATE_IN_BARREL = "15_blockhouse_pirate_in_barrel";

    [SerializeField]
    ActiveZone m_zoneLevelPhone;
    [SerializeField]
    ActiveZone m_zoneLevelCanyon;
    [SerializeField]
    ActiveZone m_zonePortalBack;
    [SerializeField]
    ActiveZone m_zoneThicket;
    [SerializeField]
    ActiveZone m_zonePirat;
    [SerializeField]
    ActiveZone m_zoneTipWayTo17;
    [SerializeField]
    ActiveZone m_zoneInteractiveVorobey;

    [SerializeField]
    CompositionSequence m_basketMoving4;
    [SerializeField]
    CompositionSequence m_rootsCutting2;
    [SerializeField]
    CompositionSequence m_pirateIDLEback1;
    [SerializeField]
    CompositionSequence m_Pirate3;
    [SerializeField]
    CompositionSequence m_vorobeyAdle;
    [SerializeField]
    CompositionSequence m_vorobey_Fly;

    [SerializeField]
    Sprite m_blackSquare;

    [SerializeField]
    DreamscopeRegion m_dreamscopeRegion;
    [SerializeField]
    DreamscopeRegion m_dreamscopeRegionPhone;

    /// <summary>
    /// This list is passed to AudioSystem.PlayMusic together with "track101" in Start.
    /// </summary>
    private List<string> randomMusic = new List<string>()
    {
    "track02",
    "track01",
    "track103",
    "track104",
    "track105",
    };

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "14_rock_passage";

        CreateLevelLink(m_zonePortalBack, "14_rock_passage", cursor: Cursor.Type.MoveDown);
        CreateLevelLink(m_zoneLevelPhone, "16_phone");
        m_zoneLevelPhone.Hide();
        m_zoneLevelCanyon.Hide();
        // The basket is stopped and rewound with true here. Start then either plays it backwards
        // after the cutscene or rewinds it with false when the cutscene branch does not run.
        m_basketMoving4.Stop();
        m_basketMoving4.Rewind(true);
        m_rootsCutting2.Stop();
        m_pirateIDLEback1.StopAndHide();
        m_vorobey_Fly.StopAndHide();        
        m_dreamscopeRegionPhone.Hide();
        m_blackSquare.Hide();
    }

    public override void Start()
    {
        base.Start();

        // The enter handler hides its own zone, and this scene's code never shows it again, so the
        // fly-away runs once per load. The idle sequence is stopped and hidden before the fly
        // sequence is shown.
        m_zoneInteractiveVorobey.onMouseEnter += enter =>
        {           
            m_zoneInteractiveVorobey.Hide();
            m_vorobeyAdle.StopAndHide();
            m_vorobey_Fly.ShowAndPlay();
            PlaySound("15/15_birds_fly");           
        };

        AudioSystem.PlayMusic("track101", randomMusic);
        // SetIfNot both sets "15_first_visit" and decides this branch, so the cutscene, movie
        // unlock and goal updates depend on what that call returns.
        if (GameState.SetIfNot("15_first_visit"))
        {
            GameState.Set("movie_unlock_" + 7, true);

            Movie movie = PlayMovie("15_otravitel", 23, () =>
            {
                PlaySound("15/15_CUT_stage_sound", false);
            });
            movie.onFinish += () =>
            {
                StopSound("15/15_CUT_stage_sound");
                m_basketMoving4.PlayBackwards();
                // If the panel instance is missing, the goal updates are skipped here and not
                // retried.
                if (IngamePanel.instance != null)
                {
                    IngamePanel.instance.CompleteGoal(7, 0);
                    IngamePanel.instance.AddGoal(8, 0);
                    IngamePanel.instance.AddGoal(8, 1);
                }

            };
        }
        else
        {         
            m_basketMoving4.Rewind(false);         
        }

        ShowTipOnClick(m_zoneThicket, "15_lianes");
        ShowTipOnClick(m_zonePirat, "15_pirat_on_way");
        ShowTipOnClick(m_zoneTipWayTo17, "15_pirat_on_way");

        AddTriggerTask(m_zoneLevelCanyon, task =>
        {
            Movie movie = PlayMovie("15_cutscene_korzina", 4, () =>
            {
                PlaySound("15/15_CUT_korzina", false);
            });
            movie.onFinish += () =>
            {
                App.LoadLevel("17_canyon");
            };
        });


        // When the task is not yet complete, the phone link appears only after the cutting
        // animation finishes. The complete branch shows it at once and rewinds the roots sequence.
        AddApplyToolTask("14_machete", m_zoneThicket, task =>
        {
            if (!task.complete)
            {
                m_zoneThicket.Hide();
                m_rootsCutting2.Play();
                AudioSystem.PlaySound("15/15_used_machete");
                m_rootsCutting2.onFinish += machete =>
                {
                    m_zoneLevelPhone.Show();
                };
            }
            else
            {
                m_zoneThicket.Hide();
                m_zoneLevelPhone.Show();
                m_rootsCutting2.Show();
                m_rootsCutting2.Rewind(true);
            }
        },false);
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // Nothing reverses these changes, and without the flag the Awake state stays: the canyon
        // link and the phone dreamscope region remain hidden.
        if (GameState.Has("16_zoom_phone_number_entered"))
        {
            m_zoneLevelCanyon.Show();
            m_zoneTipWayTo17.Hide();
            m_zonePirat.Hide();
            m_Pirate3.StopAndHide();
            m_dreamscopeRegion.Hide();
            m_dreamscopeRegionPhone.Show();
            m_pirateIDLEback1.ShowAndPlay();
           
        }
    }
}
