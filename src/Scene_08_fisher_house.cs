/*
 * Runs the fisher house main scene. It links out to the back location, a hidden-object scene, two
 * zooms and a mini-game, and redraws its layers from GameState flags set in those places. Start
 * wires the links, hover animations on four cloth zones, the postcard and the spatula find task,
 * then calls ValidateLayers. OnZoomClose stops the rope sounds and calls ValidateLayers again, so
 * changes made inside a zoom show on return. ValidateLayers also plays the casket opening once
 * after the mini-game flag appears, and marks the scene complete while the spatula, boat key and
 * teapot are all held.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class Scene_08_fisher_house : QuestScene
{
    public const string GS_CASKET_FISHER_OPENED = "08_casket_fisher_is_opened";

    [SerializeField] private ActiveZone m_zonePortalBack;
    [SerializeField] private ActiveZone m_zoomWindow;
    [SerializeField] private ActiveZone m_zoneMGCasket;
    [SerializeField] private ActiveZone m_zoneFindSpatula;
    [SerializeField] private ActiveZone m_zoneZoomCasket;
    [SerializeField] private ActiveZone m_zonePostcardList;
    [SerializeField] private HOPortal m_zoneHo;

    [SerializeField] private ActiveZone m_zoneCloth1;
    [SerializeField] private ActiveZone m_zoneCloth2;
    [SerializeField] private ActiveZone m_zoneCloth3;
    [SerializeField] private ActiveZone m_zoneCloth4;        

    [SerializeField] private Sprite m_layerSpatula;
    [SerializeField] private Sprite m_layerOpenCover;

    [SerializeField] private Sprite m_kettle21;
    [SerializeField] private Sprite m_LayerWheel2;
    [SerializeField] private Sprite m_LayerWheel1;
    [SerializeField] private Sprite m_LayerMousecat;
    [SerializeField] private Sprite m_Layer_HO_Light;
    [SerializeField] private Sprite m_LayerBall1;
    [SerializeField] private Sprite m_handle12;
    [SerializeField] private Sprite m_handle13;
    [SerializeField] private Sprite m_barrette32;
    [SerializeField] private Sprite m_barette1;
    [SerializeField] private CompositionElement m_layerKattle;

    [SerializeField] private CompositionSequence m_animMehanizm_1;
    [SerializeField] private CompositionSequence m_animMehanizm_2;
    [SerializeField] private CompositionSequence m_open8;
    [SerializeField] private CompositionSequence m_ClotheKlik17;
    [SerializeField] private CompositionSequence m_ClotheKlik28;
    [SerializeField] private CompositionSequence m_ClotheKlik39;
    [SerializeField] private CompositionSequence m_ClotheKlik410;

    [SerializeField] private ZonalContainer m_hoZonalEmitter;

    /// <summary>
    /// Track list passed to PlayMusic in Start, together with track103.
    /// </summary>
    private List<string> randomMusic = new List<string> { "track105", "track02", "track103" };
    #region Initialize

    public override void Awake()
    {
        base.Awake();

        m_open8.Stop();
        m_animMehanizm_2.StopAndHide();
        m_animMehanizm_1.Stop();

        m_returnLocationID = "07_fisher";
        m_LayerWheel2.Hide();
        m_LayerMousecat.Hide();
        m_Layer_HO_Light.Hide();
        m_barette1.Hide();
        m_ClotheKlik17.Stop();
        m_ClotheKlik28.Stop();
        m_ClotheKlik39.Stop();
        m_ClotheKlik410.Stop();
    }

    public override void Start()
    {
        base.Start();
        AudioSystem.StopInternoise();
        AudioSystem.PlayMusic("track103", randomMusic);
        CreateLevelLink(m_zonePortalBack, "07_fisher", Cursor.Type.MoveDown);
        CreateHOLink(m_zoneHo, "08_ho");
        CreateZoomLink(m_zoomWindow, "08_zoom_window");
        CreateZoomLink(m_zoneZoomCasket, "08_zoom_casket");
        CreateMGLink(m_zoneMGCasket, "08_mg_hatch");


        // Each cloth zone plays its own sequence on mouse enter. There is no exit handler.
        m_zoneCloth1.onMouseEnter += enter =>
        {
            m_ClotheKlik17.Play();
        };

        m_zoneCloth2.onMouseEnter += enter =>
        {
            m_ClotheKlik28.Play();
        };

        m_zoneCloth3.onMouseEnter += enter =>
        {
            m_ClotheKlik39.Play();
        };

        m_zoneCloth4.onMouseEnter += enter =>
        {
            m_ClotheKlik410.Play();
        };

        m_zonePostcardList.onMouseClick += click =>
        {
            ShowPostCard("post_08_1");
        };

        AddFindToolTask("08_spatula", m_layerSpatula.gameObject, m_zoneFindSpatula);
        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        AudioSystem.StopSound("08/08_move_rope");
        AudioSystem.StopSound("08/08_move_rope_final");
        ValidateLayers();
        Debug.Log("Validate_ON");          
    }
    
    #endregion
    /// <summary>
    /// The casket mini-game zone is visible until 08_mf_complit is set. After that the casket zoom
    /// is visible until the boat key is taken.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();
        m_zoneMGCasket.visible = !GameState.Has("08_mf_complit");
        m_zoneZoomCasket.visible = GameState.Has("08_mf_complit") && !Tools.Have("08_key_boat");

        // Once the teapot is near the window, the mechanism switches to its second sequence,
        // handle 12 replaces handle 13 and the barrette layer is hidden.
        if (GameState.Has("08_teapot_near_window"))
        {
            Debug.Log("Teapot_near_window2");
            m_barette1.Hide();
            m_animMehanizm_1.Hide();
            m_animMehanizm_2.Show();
            m_handle13.Hide();
            m_handle12.Show();
        }

        // Checked before the play branch: on any later call the flag is already set, so the casket
        // is put straight into its open pose instead of replaying.
        if (GameState.Has(GS_CASKET_FISHER_OPENED))
        {
            m_open8.Rewind();
            m_open8.Rewind(true);
        }
        // First call after the mini-game is done: the opening plays and GS_CASKET_FISHER_OPENED is
        // set right away, so the next call takes the branch above.
        if (GameState.Has("08_mf_complit") && !GameState.Has(GS_CASKET_FISHER_OPENED))
        {
            m_open8.Play();
            AudioSystem.PlaySound("08/08_box_open");
            GameState.SetIfNot(GS_CASKET_FISHER_OPENED);
            m_open8.onFinish += open8 =>
            {
                Debug.Log("casket open");
            };
        }

        // Skipped when the teapot is near the window, which keeps the barrette hidden after the
        // block above.
        if (GameState.Has("08_barette_on") && !GameState.Has("08_teapot_near_window"))
        {
            m_barette1.Show();
        }

        if (GameState.Has("08_barette_off"))
        {
            m_barrette32.Hide();
            Debug.Log("barette_OFF");
        }

        //пустой чайник - взяли из POZF

        if (GameState.Has("08_zoom_window_teapot"))
        {
            m_kettle21.Hide();
        }

        //HO

        if (GameState.Has("08_ho_complete"))
        {
            m_zoneHo.Hide();
        }

        if (GameState.Has("08_ho_matches_used"))
        {
            m_Layer_HO_Light.Show();
        }

        if (GameState.Has("08_ho_gun_used"))
        {
            m_LayerBall1.Hide();
        }

        if (GameState.Has("08_ho_Wheel_used"))
        {
            m_LayerWheel1.Hide();
            m_LayerWheel2.Show();
            m_LayerMousecat.Show();
        }

        // Comes after the wheel check, so a completed hidden-object scene hides the mouse-cat
        // layer even when the wheel block has just shown it.
        if (GameState.Has("08_ho_complete"))
        {
            m_LayerMousecat.Hide();
        }

        // Runs on every call while all three tools are held, so the scene is marked complete again
        // each time.
        if (Tools.Have("08_spatula") && Tools.Have("08_key_boat")  && Tools.Have("08_teapot"))
        {
            Map.CompleteScene("08_fisher_house");
        }
    }
}
