/*
 * Runs the horn zoom. Coal reveals the kerosene zone, the finished pour reveals a matches zone,
 * and 17_pieces_iron placed in the bowler melt once the fire is ready. Callbacks set GameState
 * flags and call ValidateLayers. Depending on whether the iron is already in, ValidateLayers
 * offers one of two matches zones. It starts melting when iron and a ready fire are both present.
 * Awake hides every later stage, and Start registers the tasks before one ValidateLayers pass.
 * Reaching the molten state calls Disable().
 */
using UnityEngine;


public class Scene_19_zoom_horn : ZoomSceneTall
{
    [SerializeField] private ActiveZone m_zoneApplyCoal;
    [SerializeField] private ActiveZone m_zoneApplyKerosene;
    [SerializeField] private ActiveZone m_zoneApplyMatches;
    [SerializeField] private ActiveZone m_zoneApplyMatches2;

    [SerializeField] private ActiveZone m_zoneApplyPiecesIron;

    [SerializeField] private Sprite m_layerCoal;

    [SerializeField] private Sprite m_lom110;
    [SerializeField] private Sprite m_fuel6;

    [SerializeField] private CompositionSequence m_fireIdle3;
    [SerializeField] private CompositionSequence m_fireIdle23;

    [SerializeField] private CompositionSequence m_kanistra5;
    [SerializeField] private CompositionSequence m_metalIdle1;
    [SerializeField] private CompositionSequence m_plavlenie2;
    [SerializeField] private CompositionSequence m_Podjog4;
    [SerializeField] private CompositionSequence m_Podjog24;


    /// <summary>
    /// GameState keys. ValidateLayers rebuilds each stage from these flags on any later visit.
    /// </summary>
    public const string GS_IRON_MOLTEN = "19_zoom_horn_iron_molten";
    public const string GS_IRON_IN_BOWLER = "19_zoom_horn_iron_in_bowler";
    public const string GS_HORN_IS_READY = "19_zoom_horn_is_ready";
    public const string GS_HORN_IS_ON_FIRE = "19_zoom_horn_is_on_fire";
    public const string GS_KEROSINE_OK = "19_zoom_horn_kerosine";
    public const string GS_METALL_IS_LIQUID_START = "19_zoom_horn_metall_is_liquid_start";

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "18_entrance_tower";

        m_layerCoal.Hide();

        m_zoneApplyKerosene.Hide();
        m_zoneApplyMatches.Hide();
        m_zoneApplyMatches2.Hide();
        m_fireIdle3.Hide();
        m_fireIdle23.Hide();
        m_kanistra5.Hide();
        m_metalIdle1.Hide();
        m_plavlenie2.StopAndHide();
        m_Podjog4.StopAndHide();
        m_Podjog24.StopAndHide();

        m_lom110.Hide();
        m_fuel6.Hide();
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneApplyCoal, "19_horn_need_coal");

        // Coal shows its layer in both task states but plays its sound only when task.complete is
        // false. This callback is the only place in the class that reveals the kerosene zone.
        AddApplyToolTask("18_coal", m_zoneApplyCoal,
            delegate (Task task)
            {
                GameState.Set("mq_19_need_to_apply_horn", false);

                m_zoneApplyCoal.Hide();

                m_layerCoal.Show();
                if (!task.complete)
                    AudioSystem.PlaySound("19/19_nasip_coal");

                m_zoneApplyKerosene.Show();
            },
            false);

        ShowTipOnClick(m_zoneApplyKerosene, "19_horn_need_kerosine");

        // A live pour sets GS_KEROSINE_OK only when the canister animation finishes, so the
        // matches zones stay hidden until the pour ends. A completed task jumps to the end with
        // Rewind(true).
        AddApplyToolTask("18_kerosene", m_zoneApplyKerosene,
            delegate (Task task)
            {
                if (!task.complete)
                {
                    m_zoneApplyKerosene.Hide();

                    m_kanistra5.ShowAndPlay();
                    AudioSystem.PlaySound("19/19_nalivaem_benz");

                    m_kanistra5.onFinish +=
                        delegate (CompositionSequence finish)
                        {
                            GameState.SetIfNot(GS_KEROSINE_OK);
                            ValidateLayers();
                        };
                }

                else
                {
                    m_zoneApplyKerosene.Hide();

                    m_kanistra5.Show();
                    m_kanistra5.Rewind(true);
                    GameState.SetIfNot(GS_KEROSINE_OK);
                    ValidateLayers();
                }
            },
            false);

        ShowTipOnClick(m_zoneApplyMatches, "19_horn_need_matches");

        // Lighting with the iron in sets GS_HORN_IS_ON_FIRE at once, so ValidateLayers stops
        // offering this zone. GS_HORN_IS_READY waits for the ignition animation, because readiness
        // is what starts melting.
        AddApplyToolTask("20_matches", m_zoneApplyMatches,
            delegate (Task task)
            {
                if (!task.complete)
                {
                    m_zoneApplyMatches.Hide();
                    m_zoneApplyMatches2.Hide();

                    m_Podjog4.ShowAndPlay();

                    m_lom110.Hide();
                    AudioSystem.PlaySound("19/19_matches");
                    AudioSystem.PlaySound("19/19_fire_coals");

                    GameState.SetIfNot(GS_HORN_IS_ON_FIRE);

                    Debug.Log("let's fire_with_metall");

                    m_Podjog4.onFinish +=
                        delegate (CompositionSequence finish)
                        {
                            m_lom110.Hide();

                            m_Podjog4.StopAndHide();
                            m_fireIdle3.ShowAndPlay();
                            AudioSystem.PlaySound("19/19_coal_idle", true);

                            GameState.SetIfNot(GS_HORN_IS_READY);
                            ValidateLayers();
                        };
                }

                else
                {
                    m_zoneApplyMatches.Hide();
                    m_zoneApplyMatches2.Hide();

                    m_lom110.Hide();

                    m_fireIdle3.ShowAndPlay();

                    GameState.SetIfNot(GS_HORN_IS_READY);
                    GameState.SetIfNot(GS_HORN_IS_ON_FIRE);

                    Debug.Log("let's fire_with_metall");

                    ValidateLayers();
                }
            },
            false);

        ShowTipOnClick(m_zoneApplyMatches2, "19_horn_need_matches");

        // Lighting without iron follows the same order with the other ignition and idle sequences,
        // and it leaves m_lom110 untouched.
        AddApplyToolTask("20_matches", m_zoneApplyMatches2,
            delegate (Task task)
            {
                if (!task.complete)
                {
                    m_zoneApplyMatches.Hide();
                    m_zoneApplyMatches2.Hide();

                    m_Podjog24.ShowAndPlay();
                    AudioSystem.PlaySound("19/19_matches");
                    AudioSystem.PlaySound("19/19_fire_coals");

                    GameState.SetIfNot(GS_HORN_IS_ON_FIRE);

                    Debug.Log("let's fire_whithout_metall");

                    m_Podjog24.onFinish +=
                        delegate (CompositionSequence finish)
                        {
                            m_Podjog24.StopAndHide();
                            m_fireIdle23.ShowAndPlay();
                            AudioSystem.PlaySound("19/19_coal_idle", true);
                            GameState.SetIfNot(GS_HORN_IS_READY);
                            ValidateLayers();
                        };

                }
                else
                {
                    m_zoneApplyMatches.Hide();
                    m_zoneApplyMatches2.Hide();

                    m_fireIdle23.ShowAndPlay();

                    GameState.SetIfNot(GS_HORN_IS_READY);
                    GameState.SetIfNot(GS_HORN_IS_ON_FIRE);

                    Debug.Log("let's fire_without_metall");

                    ValidateLayers();
                }
            },
            false);

        ShowTipOnClick(m_zoneApplyPiecesIron, "19_tigel_for_iron");

        // There is no task.complete branch, so the same steps, sound included, run in both task
        // states.
        AddApplyToolTask("17_pieces_iron", m_zoneApplyPiecesIron,
            delegate (Task task)
            {
                m_zoneApplyPiecesIron.Hide();

                AudioSystem.PlaySound("19/19_insert_metall");

                GameState.SetIfNot(GS_IRON_IN_BOWLER);

                Debug.Log("put_metall");

                ValidateLayers();
            },
            false);

        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // The iron sprite shows whenever the iron is in the bowler, and the melting branch below
        // hides it again.
        if (GameState.Has(GS_IRON_IN_BOWLER))
        {
            m_zoneApplyPiecesIron.Hide();

            Debug.Log("metall_in_boiler");

            m_lom110.Show();
        }

        // Example: kerosene poured, no iron, fire not ready, so only m_zoneApplyMatches2 is
        // offered. Once iron is placed, the next block hides that zone and offers
        // m_zoneApplyMatches until the horn is on fire.
        if (GameState.Has(GS_KEROSINE_OK))
            if (!GameState.Has(GS_IRON_IN_BOWLER))
            {
                if (!GameState.Has(GS_HORN_IS_READY))
                {
                    Debug.Log("fire_without_metall");
                    m_zoneApplyMatches2.Show();
                }
            }

        if (GameState.Has(GS_KEROSINE_OK))
            if (GameState.Has(GS_IRON_IN_BOWLER))
            {
                m_zoneApplyMatches2.Hide();
                if (!GameState.Has(GS_HORN_IS_ON_FIRE))
                {
                    Debug.Log("fire_whith_metall");
                    m_zoneApplyMatches.Show();
                }
            }

        // Melting needs both the iron and a ready fire, in either order. If the fire is lit
        // without iron and iron is added later, the iron callback's ValidateLayers reaches this
        // point and melting starts with no further click.
        if (GameState.Has(GS_IRON_IN_BOWLER))
        {
            if (GameState.Has(GS_HORN_IS_READY))
            {
                // This check comes before the start block, so the call that sets
                // GS_METALL_IS_LIQUID_START does not skip ahead. A later call with melting started
                // but unfinished shows the molten idle at once and disables the zoom.
                if (GameState.Has(GS_METALL_IS_LIQUID_START))
                    if (!GameState.Has(GS_IRON_MOLTEN))
                    {
                        m_lom110.Hide();
                        m_metalIdle1.ShowAndPlay();
                        GameState.SetIfNot(GS_IRON_MOLTEN);

                        Disable();
                    }

                // The start flag is set before the melting animation, and the molten flag only in
                // its finish handler, which then disables the zoom.
                if (!GameState.Has(GS_IRON_MOLTEN))
                    if (!GameState.Has(GS_METALL_IS_LIQUID_START))
                    {
                        m_plavlenie2.ShowAndPlay();
                        m_lom110.Hide();
                        GameState.SetIfNot(GS_METALL_IS_LIQUID_START);

                        m_plavlenie2.onFinish +=

                            delegate (CompositionSequence finish)
                            {
                                m_plavlenie2.StopAndHide();
                                m_metalIdle1.ShowAndPlay();

                                GameState.SetIfNot(GS_IRON_MOLTEN);

                                Disable();
                            };
                    }
            }
        }
    }
}
