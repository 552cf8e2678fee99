/*
 * Runs the bench zoom. The player picks up matches, sets a billet into the drill and, once the
 * generator runs, drills it into the 20_detent tool. Each task callback sets a GameState flag and
 * calls ValidateLayers, which rebuilds zone visibility from those flags and calls Disable() once
 * both the detent and the matches are taken. Awake hides every interactive piece, then Start
 * registers the tasks and handlers and runs ValidateLayers once. Before power, the drill button
 * only shows a tip.
 */
using System;
using UnityEngine;

public class Scene_19_zoom_banch : ZoomSceneTall
{
    [SerializeField] private ActiveZone m_zoneApplyBillet;
    [SerializeField] private ActiveZone m_zoneClickStart;
    [SerializeField] private ActiveZone m_zoneClickStop;
    [SerializeField] private ActiveZone m_zoneMatches;

    [SerializeField] private ActiveZone m_zoneButton;

    [SerializeField] private Sprite m_layerMatches;

    [SerializeField] private GameContainer m_detail;
    [SerializeField] private Sprite m_clip1;
    [SerializeField] private Sprite m_detailDone;
    [SerializeField] private Sprite m_overDetail;

    [SerializeField] private CompositionSequence m_drillAction5;
    [SerializeField] private CompositionSequence m_drillAction22;
    [SerializeField] private CompositionSequence m_buttonPress2;

    /// <summary>
    /// Public keys into GameState. ValidateLayers and the callbacks test these exact strings, so
    /// their values must stay fixed.
    /// </summary>
    public const string GS_DETENT_UP = "19_zoom_banch_detent_up";
    public const string GS_BILLET_DOWN = "19_zoom_banch_billet_down";
    public const string GS_MATCHES_UP = "10_zoom_banch_mathes_up";

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "19_smithy";

        m_zoneClickStart.Hide();
        m_zoneClickStop.Hide();
        m_zoneApplyBillet.Hide();
        m_detail.Hide();
        m_drillAction5.StopAndHide();
        m_drillAction22.Stop();
        m_buttonPress2.Stop();
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        // Picking up the matches sets GS_MATCHES_UP and revalidates, which disables this zoom if
        // the detent is already up.
        AddFindToolTask("20_matches", m_layerMatches.gameObject, m_zoneMatches,

            delegate (Task task)
            {
                GameState.SetIfNot(GS_MATCHES_UP);
                ValidateLayers();
            });

        ShowTipOnClick(m_zoneApplyBillet, "19_tiski_empty");

        // When task.complete is already true, this builds the end state without sound, moving the
        // clip to (-22, -257) in 0.01 s instead of 0.5 s. Both branches clear the
        // mq_19_need_to_drill hint flag and leave the start zone as the only drill control.
        AddApplyToolTask("20_billet", m_zoneApplyBillet,
            delegate (Task task)
            {
                GameState.Set("mq_19_need_to_drill", false);
                if (!task.complete)
                {
                    m_zoneApplyBillet.Hide();

                    m_clip1.MoveTo(new Vector2(-22, -257), 0.5f);

                    m_detail.Show();

                    AudioSystem.PlaySound("19/19_vstavliyaem_zagotovku");

                    // GS_BILLET_DOWN stops ValidateLayers from re-showing the billet slot and stop
                    // zone until the detent is up.
                    GameState.SetIfNot(GS_BILLET_DOWN);
                    m_zoneClickStart.Show();
                    m_zoneClickStop.Hide();
                }

                else
                {
                    m_detail.Show();

                    m_clip1.MoveTo(new Vector2(-22, -257), 0.01f);

                    m_zoneClickStart.Show();
                    m_zoneClickStop.Hide();
                }
            },
            false);

        // The stop zone plays the idle spin with the need-metal tip. It is hidden while the spin
        // runs and shown again by the finish handler, so it cannot restart mid-spin.
        m_zoneClickStop.onMouseClick +=
            delegate (MouseResponder click)
            {
                m_zoneClickStop.Hide();

                m_buttonPress2.Play();
                m_buttonPress2.Rewind(false);

                ShowTip("19_tiski_need_metal");

                m_drillAction22.Play();
                AudioSystem.PlaySound("19/19_vrachenie_holostuju");
                m_drillAction22.onFinish +=
                    delegate (CompositionSequence finish)
                    {
                        m_zoneClickStop.Show();
                        m_buttonPress2.Rewind(false);
                    };
            };

        // Only reachable without power, because ValidateLayers hides m_zoneButton once
        // 19_smithy_generator_work is set.
        m_zoneButton.onMouseClick +=
            delegate (MouseResponder click)
            {
                ShowTip("19_drill_need_power");

                m_buttonPress2.Play();

                m_buttonPress2.onFinish +=
                    delegate (CompositionSequence finish)
                    {
                        m_buttonPress2.Rewind(false);
                    };
            };

        // The idle spin is stopped and hidden before m_drillAction5 plays, so the two drill
        // sequences never show together.
        AddTriggerTask(m_zoneClickStart,
            delegate (Task task)
            {
                if (!task.complete)
                {
                    m_zoneClickStart.Hide();

                    m_drillAction22.StopAndHide();

                    m_drillAction5.ShowAndPlay();

                    m_buttonPress2.Play();

                    AudioSystem.PlaySound("19/19_sverlim_zagotovku");


                    m_buttonPress2.Rewind(false);

                    // When drilling ends, the billet sprites are hidden and the tower's detent
                    // hint flag is raised. The detent is then added through the found screen,
                    // whose close reloads the inventory.
                    m_drillAction5.onFinish +=
                        delegate (CompositionSequence finish)
                        {
                            m_detail.Hide();
                            m_detailDone.Hide();
                            m_overDetail.Hide();

                            GameState.Set("mq_20_tower_need_apply_detent", true);

                            ToolFoundScreen.Show(Tools.Add("20_detent"),
                                delegate (ToolFoundScreen tfs)
                                {
                                    InventoryPanel.Reload(true);
                                });
                            GameState.SetIfNot(GS_DETENT_UP);
                            ValidateLayers();
                        };

                }

                else
                {
                    // On the completed-task path, the detent is granted only while GS_DETENT_UP is
                    // missing, so returning to a finished bench adds no second detent.
                    m_drillAction5.Rewind(true);

                    if (!GameState.Has(GS_DETENT_UP))
                        ToolFoundScreen.Show(Tools.Add("20_detent"),

                            delegate (ToolFoundScreen tfs)
                            {
                                InventoryPanel.Reload(true);
                            });
                    GameState.SetIfNot(GS_DETENT_UP);
                    ValidateLayers();
                }
            }, Cursor.Type.HandAnimated);

        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        if (GameState.Has(GS_DETENT_UP) && GameState.Has(GS_MATCHES_UP))
        {
            Disable();
        }

        // With the generator running, the billet slot and the stop zone become usable until the
        // billet is in place, and the unpowered button is hidden.
        if (GameState.Has("19_smithy_generator_work"))
        {
            // Before the billet is placed, the slot and stop zone appear. After the billet but
            // before drilling, neither is shown here. After drilling, both show again.
            if (!GameState.Has(GS_BILLET_DOWN) || GameState.Has(GS_DETENT_UP))
            {
                m_zoneApplyBillet.Show();

                m_zoneClickStop.Show();
            }
            Debug.Log("button stop vkl");

            m_zoneButton.Hide();
        }
    }
}
