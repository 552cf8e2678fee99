/*
 * Runs the hangar location. The first visit plays a door and departure cutscene while input is
 * blocked. Later, flags set by its zooms change the scene: the inserted button and opened safe
 * layers appear, the floor door opens after the button press, and once the ornithopter is ready a
 * final departure plays and loads "32_tree_house". ValidateLayers applies these flags from Start
 * and after each zoom closes.
 */
using System;
using UnityEngine;

public class Scene_31_hangar : QuestScene
{
    public const string GS_FIRST_VISIT = "31_first_visit";
    public const string GS_DNO_OPEN = "31_dno_open";
    [SerializeField]
    private ActiveZone m_zonePortalBack;
    [SerializeField]
    private ActiveZone m_zoneZoomOrnitopter;
    [SerializeField]
    private ActiveZone m_zoneZoomButton;
    [SerializeField]
    private ActiveZone m_zoneZoomSafe;
    [SerializeField]
    private Sprite m_layerButton;
    [SerializeField]
    private Sprite m_layerSafeOpened;
    [SerializeField]
    private Sprite m_patch;
    [SerializeField]
    private Sprite m_detail1122;
    [SerializeField]
    private Sprite m_detail2252;
    [SerializeField]
    private CompositionSequence m_glow2;
    [SerializeField]
    private CompositionSequence m_close7;
    [SerializeField]
    private CompositionSequence m_open8;
    [SerializeField]
    private CompositionSequence m_fonovaya1;
    [SerializeField]
    private CompositionSequence m_VertoletAUletaet5;
    [SerializeField]
    private CompositionSequence m_VertoletBUletaet4;
    [SerializeField]
    private CompositionElement m_detail112;
    [SerializeField]
    private CompositionElement m_detail225;

    public Scene_31_hangar() : base()
    {
        return;
    }

    /// <summary>
    /// Builds the links back to the desk, to the ornithopter zoom and to the button and safe zooms.
    /// Once the first visit is recorded, the B departure sequence is hidden so the intro aircraft
    /// does not appear again.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        this.m_returnLocationID = "29_main_desk";
        this.CreateLevelLink(this.m_zonePortalBack, "29_main_desk", Cursor.Type.MoveDown);
        this.CreateFSZoomLink(this.m_zoneZoomOrnitopter, "31_zoom_ornitopter", Cursor.Type.MoveUp);
        this.CreateZoomLink(this.m_zoneZoomButton, "31_zoom_button");
        this.CreateZoomLink(this.m_zoneZoomSafe, "31_zoom_safe");
        this.m_close7.Hide();
        this.m_open8.Stop();
        Debug.Log("startLoc31");
        this.m_layerButton.Hide();
        this.m_patch.Hide();
        this.m_VertoletAUletaet5.Stop();
        this.m_VertoletBUletaet4.Stop();
        if (GameState.Has(GS_FIRST_VISIT))
        {
            this.m_VertoletBUletaet4.StopAndHide();
        }
        this.m_detail112.Hide();
        this.m_detail225.Hide();
        this.m_layerSafeOpened.Hide();
    }

    public override void OnLeave()
    {
        base.OnLeave();
        AudioSystem.StopInternoise();
        return;
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        this.ValidateLayers();
        return;
    }

    public override void Start()
    {
        base.Start();
        this.PlayRandomAnimation(this.m_glow2, new Vector2(58f, 265f));
        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("31/31_internoise");
        // The first-visit flag is set inside the timer, before the animations end, so leaving
        // during the cutscene does not replay it on return.
        if (!GameState.Has("31_first_visit"))
        {
            this.m_inputBlocker.Show();
            this.AddTimer(1f, (Timer timer) =>
            {
                this.m_open8.Play();
                AudioSystem.PlaySound("31/31_open_hangar_door", false);
                GameState.SetIfNot("31_first_visit");
                this.m_open8.onFinish += (CompositionSequence fin) =>
                {
                    this.m_VertoletBUletaet4.Play();
                    AudioSystem.PlaySound("31/31_ornitopter_first", false);
                    this.m_VertoletBUletaet4.onFinish += (CompositionSequence fin2) =>
                    {
                        this.m_inputBlocker.Hide();
                        this.m_close7.Play();
                        // The door sequence plays backwards. Its onFinish is assigned rather than
                        // added, which drops the handler that started the ornithopter, so the
                        // backward finish only updates goals.
                        this.m_open8.PlayBackwards();
                        this.m_open8.onFinish = (CompositionSequence fin_op) =>
                        {
                            // The goals are updated only when the ingame panel instance exists.
                            if (((UnityEngine.Object)IngamePanel.instance != (UnityEngine.Object)null))
                            {
                                IngamePanel.instance.CompleteGoal(10, 1);
                                IngamePanel.instance.AddGoal(10, 2, false);
                            }
                        };
                        AudioSystem.PlaySound("31/31_close_hangar_door", false);
                        this.m_VertoletBUletaet4.StopAndHide();
                        GameState.SetIfNot("31_first_visit");
                    };
                };
            });
        }
        this.ValidateLayers();
        return;
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        // "31_button_pressed" comes from the button zoom. The door opens once, and DNO_OPEN is set
        // when the animation finishes. On later calls the second check holds it on its final frame
        // by rewinding to the start and then to the end.
        if (GameState.Has("31_button_pressed") && !GameState.Has("31_dno_open"))
        {
            this.m_open8.Play();
            AudioSystem.PlaySound("31/31_open_hangar_door", false);
            this.m_open8.onFinish += (CompositionSequence open_dno) =>
            {
                GameState.SetIfNot(GS_DNO_OPEN);
            };
        }
        if (GameState.Has("31_dno_open"))
        {
            this.m_open8.Rewind(false);
            this.m_open8.Rewind(true);
        }
        if (GameState.Has("31_button_inserted"))
        {
            this.m_layerButton.Show();
        }
        if (GameState.Has("31_zoom_safe_door_opened"))
        {
            this.m_layerSafeOpened.Show();
        }
        // Set by the ornithopter zoom, which then reloads this level, so Start's ValidateLayers
        // call runs this departure. The detail sprites are swapped for composition elements, and
        // the level changes when the A sequence finishes.
        if (GameState.Has("31_hangar_ornitopter_ready"))
        {
            this.m_inputBlocker.Show();
            this.AddTimer(1f, (Timer timer) =>
            {
                AudioSystem.PlaySound("31/31_ornitopter_second", false);
                this.m_VertoletAUletaet5.Play();
                this.m_VertoletBUletaet4.Show();
                this.m_VertoletBUletaet4.Rewind(true);
                this.m_VertoletBUletaet4.z = -252f;
                this.m_fonovaya1.z = -418f;
                this.m_detail1122.Hide();
                this.m_detail2252.Hide();
                this.m_detail112.Show();
                this.m_detail225.Show();
                this.m_patch.Show();
                this.m_VertoletAUletaet5.onFinish += (CompositionSequence fin3) =>
                {
                    this.m_inputBlocker.Hide();
                    App.LoadLevel("32_tree_house");
                };
            });
        }
        return;
    }
}
