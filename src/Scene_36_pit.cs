/*
 * Runs the pit close-up, where the captive character's click behaviour depends on progress. Before
 * GS_PHARION_DIALOG__COMPLETE, a trigger task plays the first dialog, hands over "36_rope_ladder"
 * and returns to "36_ogre". Afterwards, while "38_staff" is not held, a short dialog replays. With
 * the staff held and Scene_36_ogre.GS_36_MG_COMPLETE unset, another dialog plays. ValidateLayers
 * hides the character and its glow once "mg_22_sun_unlocked" is set.
 */
using UnityEngine;

public class Scene_36_pit : QuestScene
{
    public const string GS_PHARION_DIALOG__COMPLETE = "36_Pharion_dialog_1_complete";

    #region Links

    #region Zones

    [SerializeField]
    private ActiveZone m_zonePortalBack;

    [SerializeField]
    private ActiveZone m_zonePers;

    #endregion

    #region Layers

    [SerializeField]
    private GameContainer m_layerGreed;

    #endregion

    #region Animations

    [SerializeField]
    private CompositionSequence m_IDLE_Pharion2;

    [SerializeField]
    private CompositionSequence m_GlowRewetka2;
    #endregion

    #region Dreamscope

    [SerializeField]
    private DreamscopeRegion m_dreamscopeRegionPharion;

    #endregion

    #endregion //Links

    #region Unity
    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "36_ogre";

        CreateLevelLink(m_zonePortalBack, "36_ogre", Cursor.Type.MoveDown);

        Debug.Log("startLoc35_zoom_pit");
        // Stops the sleep loop that Scene_36_ogre starts, so it does not carry into this scene.
        AudioSystem.StopSound("36/35_sleeping_loop");
    }
    #endregion

    #region QuestScene
    public override void Start()
    {
        base.Start();

        // Entering the pit completes goal (11, 0) and adds goal (12, 0) on every start.
        if (IngamePanel.instance != null) IngamePanel.instance.CompleteGoal(11, 0);
        if (IngamePanel.instance != null) IngamePanel.instance.AddGoal(12, 0);

        if (!GameState.Has(GS_PHARION_DIALOG__COMPLETE))
        {
            // When the movie finishes, the ladder is added to the inventory and shown in
            // ToolFoundScreen. Closing that screen reloads the inventory and loads "36_ogre". The
            // flag is set so later visits skip this task.
            AddTriggerTask(m_zonePers, delegate
            {
                var movie = PlayMovie("36_pharion_dialog_1", 37.5f, "36_pharion_dialog_1.srt", delegate
                {
                    PlayVoice("36/36_pharion_dialog_1_voice");
                });
                movie.onFinish = delegate
                {
                    ToolFoundScreen.Show(Tools.Add("36_rope_ladder"), delegate
                    {
                        InventoryPanel.Reload();
                        App.LoadLevel("36_ogre");
                    });

                    GameState.SetIfNot(GS_PHARION_DIALOG__COMPLETE);
                    if (IngamePanel.instance != null)
                        IngamePanel.instance.AddGoal(12, 1);
                    StopVoice("36/36_pharion_dialog_1_voice");
                };
            });
        }
        if (GameState.Has(GS_PHARION_DIALOG__COMPLETE) && !Tools.Have("38_staff"))
        {
            // Plain assignment replaces the click handler, so only the latest matching dialog
            // plays.
            m_zonePers.onMouseClick = (delegate(MouseResponder click)
            {
                var movie = PlayMovie("36_pharion_dialog_2", 5.5f, "36_pharion_dialog_2.srt", delegate
                {
                    PlayVoice("36/36_pharion_dialog_2_voice");
                });
                movie.onFinish = delegate
                {
                    StopVoice("36/36_pharion_dialog_2_voice");
                };
            });
        }
        if (Tools.Have("38_staff") && !GameState.Has(Scene_36_ogre.GS_36_MG_COMPLETE))
        {
            m_zonePers.onMouseClick = (delegate(MouseResponder click)
            {
                var movie = PlayMovie("36_pharion_dialog_3", 5.2f, "36_pharion_dialog_3.srt", delegate
                {
                    PlayVoice("36/36_pharion_dialog_3_voice");
                });
                movie.onFinish = delegate
                {
                    StopVoice("36/36_pharion_dialog_3_voice");
                };
            });
        }
        ValidateLayers();
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        if (GameState.Has("mg_22_sun_unlocked"))
        {
            m_IDLE_Pharion2.Hide();
            m_layerGreed.Hide();
            m_GlowRewetka2.StopAndHide();
            m_dreamscopeRegionPharion.Hide();
        }
        // Runs on every validation, whether or not the character was hidden.
        Dreamscope.ShowChargedIfNeeded(this);
    }

    #endregion //QuestScene
}
