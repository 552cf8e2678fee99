/*
 * Runs the airplane location: Awake records chapter progress, hides every animation and the portal
 * to the elevator platform, and shows the one wing sprite that matches UI.wide. Start links the
 * cabin, gears and wing zooms and registers a rope task and a robot task. The rope reveals the
 * robot zone, and the robot sequence sets GS_JIM_ROPE_USED. The cabin zoom sets
 * "106_cabin_button_pressed" or "106_cabin_button_clicked". ValidateLayers rebuilds the scene from
 * these GameState flags and from inventory, and it runs again after every zoom closes. With the
 * rope used and the cabin button pressed, the ladder sequence plays and opens the way to 107.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_106_airplane : QuestScene
{
    /// <summary>
    /// Set when the robot sequence ends. The cabin zoom reads the same literal to decide which of
    /// its two button zones to show.
    /// </summary>
    public const string GS_JIM_ROPE_USED = "106_jim_rope_used";

    /// <summary>
    /// Set when the ladder sequence finishes, or by OnLeave when both prerequisites already hold.
    /// Once it is set, ValidateLayers keeps the portal to 107 visible.
    /// </summary>
    public const string GS_WAY_TO_107_OPEN = "106_way_to_107_open";

    /// <summary>
    /// Hidden in Awake and shown only from ValidateLayers, once the way to 107 is open.
    /// </summary>
    [SerializeField] private ActiveZone m_zonePortal107ElevatorPlatform;

    [SerializeField] private ActiveZone m_zoneZoomCabin;

    [SerializeField] private ActiveZone m_zoneZoomGears;

    [SerializeField] private ActiveZone m_zoneZoomWing;

    [SerializeField] private Sprite m_ladder315;

    /// <summary>
    /// m_wing216 and m_wing21534 are alternatives chosen by UI.wide, so at most one of them is
    /// shown at a time.
    /// </summary>
    [SerializeField] private Sprite m_wing216;

    [SerializeField] private Sprite m_wing21534;

    /// <summary>
    /// m_rope419, m_rope5117 and m_rope5218 appear when the rope is applied. m_rope119, m_wing213
    /// and m_rope414 appear partway through the robot flight.
    /// </summary>
    [SerializeField] private Sprite m_rope419;

    [SerializeField] private Sprite m_rope5117;

    [SerializeField] private Sprite m_rope5218;

    [SerializeField] private Sprite m_rope119;

    [SerializeField] private Sprite m_wing213;

    [SerializeField] private Sprite m_rope414;

    /// <summary>
    /// Hidden together with m_ladder315 whenever the ladder sequence takes their place.
    /// </summary>
    [SerializeField] private GameContainer m_car214;

    [SerializeField] private Sprite m_layerSaw;

    /// <summary>
    /// These layer objects mark pickups in the scene. ValidateLayers hides each one while its tool
    /// is in the inventory.
    /// </summary>
    [SerializeField] private GameContainer m_layerHook;

    [SerializeField] private Sprite m_layerHammer;

    [SerializeField] private Sprite m_layerChain;

    [SerializeField] private Sprite m_layerTrumplet;

    [SerializeField] private Sprite m_layerRope;

    [SerializeField] private ActiveZone m_zoneLadderTip;

    [SerializeField] private ActiveZone m_zoneUseJim;

    [SerializeField] private ActiveZone m_zoneUseRope;

    /// <summary>
    /// The first sequence of each pair is used when UI.wide is true and the second otherwise. The
    /// choice is made once, when the robot task is registered in Start.
    /// </summary>
    [SerializeField] private CompositionSequence m_JimVerevka4;

    [SerializeField] private CompositionSequence m_JimVerevka34;

    [SerializeField] private CompositionSequence m_jimmyFlyBack3;

    [SerializeField] private CompositionSequence m_jimmyFlyBack34;

    /// <summary>
    /// Held stopped while the robot has flown but the button is not pressed, played once the button
    /// is pressed, and shown rewound after the way is open.
    /// </summary>
    [SerializeField] private CompositionSequence m_Lestnica2;

    [SerializeField] private CompositionSequence m_yaserka10;

    [SerializeField] private CompositionSequence m_Vint1;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc106");
        Map.UnlockChapter("chapter_12");
        Map.CompleteChapter("chapter_11");
        // The level link is created before the zone is hidden, so the portal exists but stays
        // unreachable until ValidateLayers shows it.
        CreateLevelLink(m_zonePortal107ElevatorPlatform, "107_elevator_platform", Cursor.Type.MoveUp);
        m_zonePortal107ElevatorPlatform.Hide();
        m_zoneUseJim.Hide();
        m_Lestnica2.StopAndHide();
        m_jimmyFlyBack3.StopAndHide();
        m_jimmyFlyBack34.StopAndHide();
        m_JimVerevka4.StopAndHide();
        m_JimVerevka34.StopAndHide();
        m_layerSaw.Hide();
        // The same wide or narrow choice is repeated when m_Vint1 finishes in ValidateLayers.
        if (UI.wide)
        {
            m_wing216.Show();
            m_wing21534.Hide();
        }
        else
        {
            m_wing21534.Show();
            m_wing216.Hide();
        }

        m_Vint1.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        // Each zoom scene may set flags or give tools. OnZoomClose runs ValidateLayers so the
        // scene picks those changes up.
        CreateZoomLink(m_zoneZoomCabin, "106_zoom_cabin");
        CreateZoomLink(m_zoneZoomGears, "106_zoom_gears");
        CreateZoomLink(m_zoneZoomWing, "106_zoom_wing");
        // Ties the mini quest to the cabin zoom zone. The flag "mq_106_need_to_see_cabin" is set
        // true when the robot sequence ends and false by the cabin button trigger.
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneZoomCabin.name, "mq_106_need_to_see_cabin", true);
        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("106/106_intrnoise");
        ShowTipOnClick(m_zoneLadderTip, "106_ladder_tip");
        ShowTipOnClick(m_zoneUseRope, "106_airplane_need_rope");
        // Only the sound depends on task.complete. The zone swap and the rope sprites happen
        // either way, so the complete case ends in the same layout as a fresh apply.
        AddApplyToolTask("106_rope", m_zoneUseRope, delegate(Task task)
        {
            if (!task.complete)
            {
                AudioSystem.PlaySound("106/106_rope_instal");
            }

            m_zoneUseRope.Hide();
            m_zoneUseJim.Show();
            m_rope419.Show();
            m_rope5117.Show();
            m_rope5218.Show();
            RobotAssistant.ShowBackLightIfNeeded(this);
        });
        // The click only shows a tip. The robot task below is what acts on this zone.
        m_zoneUseJim.onMouseClick += delegate
        {
            ShowTip("106_airplane_need_use_Tim");
        };
        // The arguments are the zone, a start callback, the sequence pair picked by UI.wide, and
        // two callbacks. One callback shows m_inputBlocker and hides the return button; the other
        // undoes both and records the outcome.
        AddRobotTriggerTask(m_zoneUseJim, delegate
        {
            m_zoneLadderTip.Hide();
            m_zoneUseJim.Hide();
            Debug.Log("start_Jim");
        }, UI.wide ? m_JimVerevka4 : m_JimVerevka34,
            UI.wide ? m_jimmyFlyBack3 : m_jimmyFlyBack34, delegate
            {
                m_inputBlocker.Show();
                AudioSystem.PlaySound("106/106_tim_fly_put_rope");
                // The three rope sprites appear 4.2 seconds after this callback runs, while the
                // flight is still in progress.
                AddTimer(4.2f, delegate
                {
                    m_rope119.Show();
                    m_wing213.Show();
                    m_rope414.Show();
                    Debug.Log("Rope show");
                });
                if (IngamePanel.instance != null) IngamePanel.instance.HideReturnButton();
                Debug.Log("blocker_on2");
                Debug.Log("start_Jim2");
            }, delegate
            {
                m_inputBlocker.Hide();
                if (IngamePanel.instance != null)
                    IngamePanel.instance.ShowReturnButtonIfNeeded(this);
                Debug.Log("start_Jim3");
                // Puts the ladder sequence in the same stopped state that ValidateLayers gives it
                // while the rope is used and the button is not yet pressed.
                m_Lestnica2.Show();
                m_Lestnica2.Rewind();
                m_Lestnica2.Rewind(false);
                m_Lestnica2.Stop();
                m_car214.Hide();
                m_ladder315.Hide();
                // SetIfNot leaves already-set flags unchanged. The following ValidateLayers call
                // then applies the state that matches the new flags.
                GameState.SetIfNot(GS_JIM_ROPE_USED);
                GameState.SetIfNot("mq_106_need_to_see_cabin", true);
                ValidateLayers();
            });

        // Runs last, so the layout restored from saved flags overrides the defaults set in Awake.
        ValidateLayers();
    }

    public override void OnLeave()
    {
        base.OnLeave();
        // Sets the way flag even if the player left before the ladder sequence's onFinish ran.
        // Returning to the scene then shows the open state directly.
        if (GameState.Has("106_cabin_button_pressed") && GameState.Has(GS_JIM_ROPE_USED))
        {
            GameState.SetIfNot(GS_WAY_TO_107_OPEN);
        }

        // Stops the ambient noise started in Start.
        AudioSystem.StopInternoise();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // The cabin zoom starts this loop after the chisel is used; it is stopped here in case the
        // zoom is left before the glove is applied.
        AudioSystem.StopSound("106/106_electric_loop");
        ValidateLayers();
    }

    /// <summary>
    /// The blocks are ordered by progress. Example: rope used and button not pressed takes the
    /// first block and freezes the ladder. After the button is pressed, the third block plays the
    /// ladder, and its onFinish sets GS_WAY_TO_107_OPEN. The next call then takes only the fourth
    /// block. The first and third blocks exclude each other through the button flag, and both
    /// exclude the fourth through the way flag.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();

        if (GameState.Has(GS_JIM_ROPE_USED)
            && !GameState.Has("106_cabin_button_pressed")
            && !GameState.Has(GS_WAY_TO_107_OPEN))
        {
            m_Lestnica2.Show();
            m_Lestnica2.Rewind();
            m_Lestnica2.Rewind(false);
            m_Lestnica2.Stop();
            m_car214.Hide();
            m_ladder315.Hide();
        }

        // The cabin zoom sets this flag from its click zone, which is visible while the rope is
        // unused. The zoom zones stay hidden while m_Vint1 plays.
        if (GameState.Has("106_cabin_button_clicked"))
        {
            m_wing216.Hide();
            m_wing21534.Hide();
            m_Vint1.ShowAndPlay();
            m_zoneZoomCabin.Hide();
            m_zoneZoomGears.Hide();
            m_zoneZoomWing.Hide();
            AudioSystem.PlaySound("106/106_vint_holostoy");
            m_Vint1.onFinish += delegate(CompositionSequence finish)
            {
                // Removing the flag means the sequence plays once per button click and does not
                // replay on the next ValidateLayers call.
                GameState.Remove("106_cabin_button_clicked");
                if (UI.wide)
                {
                    m_wing216.Show();
                    m_wing21534.Hide();
                }
                else
                {
                    m_wing216.Hide();
                    m_wing21534.Show();
                }

                m_Vint1.StopAndHide();
                m_zoneZoomCabin.Show();
                m_zoneZoomGears.Show();
                m_zoneZoomWing.Show();
            };
        }

        // Zoom zones stay hidden until the ladder finishes, so no zoom can open mid-animation. The
        // finish handler re-shows them and opens the way.
        if (GameState.Has("106_cabin_button_pressed")
            && GameState.Has(GS_JIM_ROPE_USED)
            && !GameState.Has(GS_WAY_TO_107_OPEN))
        {
            m_zoneZoomCabin.Hide();
            m_zoneZoomGears.Hide();
            m_zoneZoomWing.Hide();
            m_Lestnica2.Play();
            AudioSystem.PlaySound("106/106_stairs");
            m_Lestnica2.onFinish += delegate(CompositionSequence fin)
            {
                m_zoneZoomCabin.Show();
                m_zoneZoomGears.Show();
                m_zoneZoomWing.Show();
                m_zonePortal107ElevatorPlatform.Show();
                GameState.SetIfNot(GS_WAY_TO_107_OPEN);
            };
        }

        if (GameState.Has(GS_WAY_TO_107_OPEN))
        {
            // Stops the stairs sound in case this state is reached while it is still playing.
            AudioSystem.StopSound("106/106_stairs");
            m_Lestnica2.Show();
            m_Lestnica2.Rewind(false);
            m_Lestnica2.Rewind();
            m_car214.Hide();
            m_ladder315.Hide();
            m_zonePortal107ElevatorPlatform.Show();
        }

        // The saw layer is hidden in Awake and shown only after "108_saw_is_ready" is set.
        if (GameState.Has("108_saw_is_ready"))
        {
            m_layerSaw.Show();
        }

        if (Tools.Have("106_tube"))
        {
            m_layerTrumplet.Hide();
        }

        if (Tools.Have("106_byke_chain"))
        {
            m_layerChain.Hide();
        }

        if (Tools.Have("106_hammer"))
        {
            m_layerHammer.Hide();
        }

        if (Tools.Have("106_wing_hook"))
        {
            m_layerHook.Hide();
        }

        if (Tools.Have("106_rope"))
        {
            m_layerRope.Hide();
        }

        // The cabin zoom gives 106_fuse when the glove is applied, and holding it marks this scene
        // complete.
        if (Tools.Have("106_fuse"))
        {
            Map.CompleteScene("106_airplane");
        }
    }

    public override Vector2? GlobalHintCandidate()
    {
        // While the robot zone is visible, the hint points at it and flags Scene.isHintOnRobot;
        // otherwise the base candidate is used.
        if (m_zoneUseJim.visible)
        {
            Scene.isHintOnRobot = true;
            return m_zoneUseJim.globalPos;
        }

        return base.GlobalHintCandidate();
    }
}
