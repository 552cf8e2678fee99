/*
 * Runs the mountain road scene, which links the tower, the base entrance and two zooms. Using the
 * pick opens the boiler zoom. The other changes come from flags set inside the boiler and tube
 * zooms: ValidateLayers reads them to toggle steam, the tube zoom, the handle layer and the boiler
 * zoom. It runs at the end of Start and again whenever a zoom closes, so changes made in a zoom
 * show as soon as the player returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_21_mountain_road : QuestScene
{
    [SerializeField] private ActiveZone m_zonePortalBack;
    [SerializeField] private ActiveZone m_zoneLevelEntranceBase;
    [SerializeField] private ActiveZone m_zoomBoiler;
    [SerializeField] private ActiveZone m_zoomTube;
    [SerializeField] private ActiveZone m_zoneBoardOne;
    [SerializeField] private ActiveZone m_zoneBoardTwo;
    [SerializeField] private ActiveZone m_zoneApplyPick;

    [SerializeField] private ActiveZone m_zoneBoilerTip;

    [SerializeField] private Sprite m_layerBoardOne;
    [SerializeField] private Sprite m_layerBoardTwo;
    [SerializeField] private Sprite m_layerRuchka;

    [SerializeField] private CompositionSequence m_steamFromTube11;
    [SerializeField] private CompositionSequence m_kirka3;
    [SerializeField] private CompositionSequence m_steamFromBalloon2;

    /// <summary>
    /// Passed with "track103" to AudioSystem.PlayMusic.
    /// </summary>
    private List<string> randomMusic = new List<string>() { "track02", "track01", "track104", "track101", "track105" };

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "20_tower";

        CreateLevelLink(m_zonePortalBack, "20_tower", Cursor.Type.MoveDown);
        CreateLevelLink(m_zoneLevelEntranceBase, "22_entrance_base");
        CreateZoomLink(m_zoomBoiler, "21_zoom_boiler");
        CreateZoomLink(m_zoomTube, "21_zoom_tube");

        // Both zooms start hidden. The boiler zoom opens after the pick is used, and the tube zoom
        // through ValidateLayers.
        m_zoomBoiler.Hide();
        m_zoomTube.Hide();

        m_layerRuchka.Hide();
        m_kirka3.StopAndHide();
        m_steamFromTube11.StopAndHide();
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();
        AudioSystem.PlayMusic("track103", randomMusic);
        if (IngamePanel.instance != null)
        {
            // Completes goal 8/2, which the tower scene added.
            IngamePanel.instance.CompleteGoal(8, 2);
        }
        AudioSystem.PlaySound("21/21_steam_1_idle", true);

        AddFindToolTask("20_board#2", m_layerBoardOne.gameObject, m_zoneBoardOne);

        AddFindToolTask("20_board#3", m_layerBoardTwo.gameObject, m_zoneBoardTwo);

        ShowTipOnClick(m_zoneBoilerTip, "21_boiler_is_hight");
        ShowTipOnClick(m_zoneApplyPick, "21_rock_ladder");

        // A live use reveals the boiler zoom when the pick animation ends. A completed task
        // rewinds to the end and reveals it at once.
        AddApplyToolTask("20_pick", m_zoneApplyPick,

        delegate (Task task)
        {
            m_zoneApplyPick.Hide();

            if (!task.complete)
            {
                m_kirka3.ShowAndPlay();
                AudioSystem.PlaySound("21/21_rubim_stupeni");

                m_kirka3.onFinish +=
                    delegate (CompositionSequence finish)
                    {
                        m_zoomBoiler.Show();
                        m_zoneBoilerTip.Hide();
                    };
            }

            else
            {
                m_kirka3.Show();
                m_kirka3.Rewind(true);

                m_zoomBoiler.Show();
                m_zoneBoilerTip.Hide();

            }

        }, false);

        ValidateLayers();
    }

    public override void OnLeave()
    {
        base.OnLeave();

        AudioSystem.StopSound("21/21_steam_1_idle");
        AudioSystem.StopSound("21/21_steam_2_idle");
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        if (!GameState.Has("21_zoom_tube_lamb_bolt_apply"))
        {
            AudioSystem.PlaySound("21_steam_2_idle", false);
        }
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // The bolt flag turns the tube steam off here and keeps the valve branch below from
        // restarting it.
        if (GameState.Has("21_zoom_tube_lamb_bolt_apply"))
        {
            m_steamFromTube11.StopAndHide();
            AudioSystem.StopSound("21/21_steam_2_idle");
        }
        // The tip shows only once, because the tips_showed flag set next blocks it on later calls.
        if (GameState.Has("21_zoom_boiler_disabled") && !GameState.Has("21_zoom_tube_tips_showed"))
        {
            ShowTip("21_tube_tip");
            GameState.SetIfNot("21_zoom_tube_tips_showed");
        }

        if (GameState.Has("21_zoom_boiler_valve_click"))
        {
            if (!GameState.Has("21_zoom_tube_lamb_bolt_apply"))
            {
                m_steamFromTube11.ShowAndPlay();
                AudioSystem.PlaySound("21/21_steam_2_idle", true);
            }
        }

        // The tube zoom stays hidden until the valve is clicked, then shows until the batten is
        // found. After that, this code leaves the zoom as it was, which is hidden from Awake on a
        // fresh load.
        if (GameState.Has("21_zoom_boiler_valve_click"))
        {
            if (!GameState.Has("21_zoom_tube_batten_find"))
                m_zoomTube.Show();
        }
        else
            m_zoomTube.Hide();

        if (GameState.Has("21_zoom_boiler_ruchka_insert"))
        {
            m_layerRuchka.Show();
        }

        // The valve click also stops the balloon steam and the looping sound started in Start.
        if (GameState.Has("21_zoom_boiler_valve_click"))
        {
            m_steamFromBalloon2.StopAndHide();
            AudioSystem.StopSound("21/21_steam_1_idle");
        }

        if (GameState.Has("21_zoom_boiler_disabled"))
        {
            m_zoomBoiler.Hide();
        }
    }
}
