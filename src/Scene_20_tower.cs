/*
 * Runs the tower scene, where two capstans close boards. The left capstan reveals the handle. The
 * right capstan fails and rolls back until 20_detent is applied; then a third zone closes that
 * board and shows the link to 21_mountain_road. Tasks rebuild their end state silently when
 * already complete. The failing click handler shares two bool fields with its finish handler.
 * Goals 8/2 and 8/3 are added on entry: 8/3 completes when the detent is applied here, and 8/2 in
 * the mountain road's Start.
 */
using System;
using UnityEngine;

public class Scene_20_tower : QuestScene
{
    [SerializeField] private Texture m_backgroundFinal;

    [SerializeField] private ActiveZone m_zoneApplyDetent;
    [SerializeField] private ActiveZone m_zoneBoard;
    [SerializeField] private ActiveZone m_zoneBrokenTelescope;
    [SerializeField] private ActiveZone m_zoneHandle;
    [SerializeField] private ActiveZone m_zoneLeftCapstan;
    [SerializeField] private ActiveZone m_zoneLevelMountainRoad;
    [SerializeField] private ActiveZone m_zonePortalBack;
    [SerializeField] private ActiveZone m_zoneRightCapstan1;
    [SerializeField] private ActiveZone m_zoneRightCapstan2;
    [SerializeField] private ActiveZone m_zoneRightCapstan3;
    [SerializeField] private ActiveZone m_zoneLevel21Tip;
    [SerializeField] private ActiveZone m_zoneHandleTip;
    [SerializeField] private ActiveZone m_zoneBoardTip;

    [SerializeField] private ActiveZone m_zoneFindSandpaper;

    [SerializeField] private Sprite m_layerBoard;
    [SerializeField] private Sprite m_layerBrokenTelescope;
    [SerializeField] private Sprite m_layerHandle;
    [SerializeField] private Sprite m_layerSandpaper;
    [SerializeField] private Sprite m_doski_L90;

    [SerializeField] private CompositionSequence m_Doska1close2;

    [SerializeField] private CompositionSequence m_Doska2Close3;
    [SerializeField] private CompositionSequence m_Doska2CloseOpen4;

    public const string GS_DETENT_USE = "20_tower_detent_use";
    public const string GS_BOARD_FINDED = "20_tower_board_finded";
    public const string GS_RIGHT_CAPSTAN_DETENT_BROKEN = "20_tower_right_capstan_detent_broken";

    /// <summary>
    /// Marks the current playback of m_Doska2CloseOpen4 as the backward roll, so the shared finish
    /// handler ignores any other finish.
    /// </summary>
    private bool m_rightCapstanRollingBack;
    /// <summary>
    /// Set once the finish handler is attached, so repeated failed clicks attach it only once.
    /// </summary>
    private bool m_rightCapstanFinishAdded;

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "18_entrance_tower";

        CreateLevelLink(m_zoneLevelMountainRoad, "21_mountain_road");
        CreateLevelLink(m_zonePortalBack, "18_entrance_tower", Cursor.Type.MoveDown);

        m_Doska1close2.Stop();
        m_doski_L90.Hide();
        m_Doska2Close3.StopAndHide();
        m_Doska2CloseOpen4.Stop();

        // These zones stay hidden until a capstan reveals them. The mountain road link appears
        // only after the right board closes.
        m_zoneBoard.Hide();
        m_zoneHandle.Hide();
        m_zoneLevelMountainRoad.Hide();
        m_zoneRightCapstan1.Hide();
        m_zoneRightCapstan3.Hide();
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.AddGoal(8, 2, false);
            IngamePanel.instance.AddGoal(8, 3, false);
        }

        AudioSystem.PlayInternoise("20/20_internoise");

        // Cleared on every Start. The bench zoom sets this hint flag true when the detent is
        // drilled, and GlobalHint ties it to the detent zone.
        GameState.Set("mq_20_tower_need_apply_detent", false);

        GlobalHint.RegisterMiniQuestInfo(this.name, m_zoneApplyDetent.name, "mq_20_tower_need_apply_detent", true);

        // Only a live pickup raises the mq_18_need_apply_sandpaper hint flag.
        AddFindToolTask("20_sandpaper", m_layerSandpaper.gameObject, m_zoneFindSandpaper,
            delegate (Task task)
            {
                if (!task.complete)
                {
                    GameState.Set("mq_18_need_apply_sandpaper", true);
                }
            });

        AddFindToolTask("20_broken_telescope", m_layerBrokenTelescope.gameObject, m_zoneBrokenTelescope);

        AddFindToolTask("20_handle", m_layerHandle.gameObject, m_zoneHandle);

        // GS_BOARD_FINDED later decides whether the board zone shows after the right board closes.
        AddFindToolTask("20_board#1", m_layerBoard.gameObject, m_zoneBoard,
            delegate (Task task)
            {
                GameState.SetIfNot(GS_BOARD_FINDED);
            });

        ShowTipOnClick(m_zoneLevel21Tip, "20_way_to_21");
        ShowTipOnClick(m_zoneHandleTip, "20_handle_is_were");
        ShowTipOnClick(m_zoneBoardTip, "20_handle_is_were");

        // A live turn plays the close animation with sound, while a completed task rewinds to the
        // end. Both branches show the board sprite and the handle zone and hide the handle tip.
        AddTriggerTask(m_zoneLeftCapstan,
            delegate(Task task)
            {
                if (!task.complete)
                {
                    m_zoneLeftCapstan.Hide();

                    m_Doska1close2.Play();

                    m_doski_L90.Show();


                    AudioSystem.PlaySound("20/20_left_close_door");

                    m_zoneHandle.Show();

                    m_zoneHandleTip.Hide();
                }
                else
                {
                    m_zoneHandle.Show();

                    m_zoneLeftCapstan.Hide();

                    m_zoneHandleTip.Hide();

                    m_Doska1close2.Rewind(true);
                    m_doski_L90.Show();
                }
            }, Cursor.Type.HandAnimated);

        // On a failed turn, the zone hides and the sequence plays forward for 1.5 s, then
        // backwards. When the backward pass finishes, the sequence is stopped and rewound, and the
        // zone is shown again for another try. Each failure adds goal 8/3 again.
        m_zoneRightCapstan2.onMouseClick +=
            delegate (MouseResponder click)
            {
                Debug.Log("click without detent");
                m_zoneRightCapstan2.Hide();

                m_Doska2CloseOpen4.Play();
                AudioSystem.PlaySound("20/20_right_close_door_fail");

                AddTimer(1.5f,

                    delegate (Timer timer)
                    {
                        m_Doska2CloseOpen4.Stop();
                        m_rightCapstanRollingBack = true;
                        m_Doska2CloseOpen4.PlayBackwards();

                        // This finish handler is added once and acts only when the roll back ends.
                        if (!m_rightCapstanFinishAdded)
                        {
                            m_rightCapstanFinishAdded = true;
                            m_Doska2CloseOpen4.onFinish +=

                                delegate (CompositionSequence fin2)
                                {
                                    if (!m_rightCapstanRollingBack)
                                    {
                                        return;
                                    }
                                    m_rightCapstanRollingBack = false;
                                    m_Doska2CloseOpen4.Stop();
                                    m_Doska2CloseOpen4.Rewind(false);
                                    m_zoneRightCapstan2.Show();
                                };
                        }

                        if (IngamePanel.instance != null)
                        {
                            IngamePanel.instance.AddGoal(8, 3, false);
                        }
                    });

            };

        ShowTipOnClick(m_zoneApplyDetent, "20_need_dentent");

        // Swaps failing zone 2 for zone 3 and the rolling sequence for m_Doska2Close3. There is no
        // task.complete branch, so the same swap runs in both task states.
        AddApplyToolTask("20_detent", m_zoneApplyDetent,

        delegate (Task task)
            {
                m_zoneApplyDetent.Hide();

                m_zoneRightCapstan2.Hide();

                m_zoneRightCapstan3.Show();

                m_Doska2CloseOpen4.StopAndHide();
                AudioSystem.PlaySound("20/20_insert_stoper");

                m_Doska2Close3.Show();

                if (IngamePanel.instance != null)
                {
                    IngamePanel.instance.CompleteGoal(8, 3);
                }
            }, false);

            // Closing the right board reveals the path link. The board zone shows only if board #1
            // is not yet found; for example, GS_BOARD_FINDED set gives visible false.
            AddTriggerTask(m_zoneRightCapstan3,

                delegate (Task task)
                {
                    Debug.Log("click with detent");
                    m_zoneRightCapstan3.Hide();

                    if (!task.complete)
                    {
                        m_Doska2Close3.Play();
                        AudioSystem.PlaySound("20/20_right_close_door");

                        m_Doska2Close3.onFinish +=
                            delegate (CompositionSequence finish)
                            {
                                m_zoneBoard.visible = !GameState.Has(GS_BOARD_FINDED);
                                m_zoneBoardTip.Hide();
                                m_zoneLevelMountainRoad.Show();
                                m_zoneLevel21Tip.Hide();
                            };
                    }
                    else
                    {
                        m_Doska2Close3.Rewind(true);
                        m_zoneBoard.visible = !GameState.Has(GS_BOARD_FINDED);
                        m_zoneBoardTip.Hide();
                        m_zoneLevelMountainRoad.Show();
                        m_zoneLevel21Tip.Hide();
                    }

                }, Cursor.Type.HandAnimated);

        ValidateLayers();
    }

    /// <summary>
    /// Stops the door sounds and the internoise started in Start.
    /// </summary>
    public override void OnLeave()
    {
        base.OnLeave();

        AudioSystem.StopSound("20/20_right_close_door");
        AudioSystem.StopSound("20/20_right_close_door_fail");
        AudioSystem.StopSound("20/20_left_close_door");
        AudioSystem.StopInternoise();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // Start's completed-task branch for the left capstan shows the handle zone
        // unconditionally. This pass hides it again once the handle is owned.
        if (Tools.Have("20_handle"))
        {
            m_zoneHandle.Hide();
        }
    }
}
