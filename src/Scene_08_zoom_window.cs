/*
 * Runs a zoom on the window mechanism. Applying the barette swaps the idle mechanism for the
 * kettle mechanism, and pulling that mechanism brings the teapot into reach. Taking the teapot
 * either closes the zoom or reveals the barette to pick back up. Handlers check task.complete to
 * skip sound and animation when rebuilding a finished step. Disable is guarded by SetIfNot on a
 * pending flag shared by both closing paths.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class Scene_08_zoom_window : ZoomSceneTall
{
    [SerializeField]
    private ActiveZone m_zoneApplyBarette;
    [SerializeField]
    private ActiveZone m_zoneClickIdling;
    [SerializeField]
    private ActiveZone m_zoneClickMove;
    [SerializeField]
    private ActiveZone m_zoneFindBarette;
    [SerializeField]
    private ActiveZone m_zoneFindTeapot;
    [SerializeField]
    private ActiveZone m_zoneTeapotClick;
    [SerializeField]
    private CompositionSequence m_kettleIdle;
    [SerializeField]
    private CompositionSequence m_mechIdling;
    [SerializeField]
    private CompositionSequence m_mechKettle;
    [SerializeField]
    private CompositionSequence m_kettleTool;
    [SerializeField]
    private Sprite m_barretteTool;
    /// <summary>
    /// These are the GameState keys set when the teapot is pulled to the window, when the barette
    /// is taken back, and when the barette is applied.
    /// </summary>
    public const string GS_TEAPOT_HAVE = "08_teapot_near_window";
    public const string GS_BARETTE_OFF = "08_barette_off";
    public const string GS_BARETTE_ON = "08_barette_on";

    public override void Awake()
    {
        base.Awake();

        m_zoneFindBarette.Hide();
        m_zoneFindTeapot.Hide();
        m_zoneClickMove.Hide();
        m_mechKettle.StopAndHide();
        m_mechIdling.Stop();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneTeapotClick, new string[] { "08_zoom_window_click" });

        AddApplyToolTask("06_barette", m_zoneApplyBarette, delegate(Task task)
        {
            GameState.SetIfNot(GS_BARETTE_ON);
            m_zoneApplyBarette.Hide();
            m_zoneClickIdling.Hide();
            // The sound plays only on a fresh application. The visual swap below runs either way,
            // so a completed task still ends in the kettle mechanism state.
            if (!task.complete)
            {
                AudioSystem.PlaySound("08/08_use_holder");
            }
            m_zoneClickMove.Show();
            m_mechIdling.Hide();
            m_kettleIdle.Hide();
            m_mechKettle.Show();
            m_mechKettle.Rewind();
        }, false);

        // Clicking the idle mechanism shows a tip and plays it once. The zone is hidden while it
        // plays and shown again when it ends, and the rewind lets the next click replay it.
        m_zoneClickIdling.onMouseClick += delegate(MouseResponder click)
        {
            ShowTip("08_zoom_window_mechanism_idle_click");
            m_zoneClickIdling.Hide();
            m_mechIdling.Play();
            AudioSystem.PlaySound("08/08_move_rope");
            m_mechIdling.onFinish += delegate(CompositionSequence finish)
            {
                m_mechIdling.Stop();
                m_mechIdling.Rewind();
                m_zoneClickIdling.Show();
            };
        };

        AddTriggerTask(m_zoneClickMove, delegate(Task task)
        {
            m_zoneClickMove.Hide();
            m_zoneTeapotClick.Hide();
            GameState.SetIfNot(GS_TEAPOT_HAVE);
            UnityEngine.Debug.Log("Teapot_near_window1");
            // On a fresh pull the teapot zone appears only after the kettle animation ends. For a
            // completed task, Rewind(true) is used and the zone appears at once.
            if (!task.complete)
            {
                m_mechKettle.Play();
                AudioSystem.PlaySound("08/08_move_rope_final");
                m_mechKettle.onFinish += delegate(CompositionSequence finish)
                {
                    m_mechKettle.Stop();
                    m_zoneFindTeapot.Show();
                };
                return;
            }
            m_mechKettle.Rewind(true);
            m_zoneFindTeapot.Show();
        }, new Cursor.Type?(Cursor.Type.HandAnimated));

        AddFindToolTask("08_teapot", m_kettleTool.gameObject, m_zoneFindTeapot, delegate(Task task)
        {
            GameState.SetIfNot("08_zoom_window_teapot");
            // If the pump is already held, the zoom closes. Otherwise the barette must be picked
            // back up first.
            if (Tools.Have("07_pump"))
            {
                if (GameState.SetIfNot("08_zoom_window_disable_pending"))
                {
                    base.Disable();
                }
            }
            else
            {
                m_zoneFindBarette.Show();
            }
        });

        AddTriggerTask(m_zoneFindBarette, delegate(Task task)
        {
            m_zoneFindBarette.Hide();
            m_barretteTool.Hide();
            var tool = Tools.Get("06_barette");
            // The held barette's state is set to 1 before the found screen shows it.
            tool.state = 1;
            ToolFoundScreen.Show(Tools.Add("06_barette"), delegate(ToolFoundScreen tfs)
            {
                InventoryPanel.Reload(true);
                GameState.SetIfNot(GS_BARETTE_OFF);
                UnityEngine.Debug.Log("barette_state_ON");
                // Both closing paths share this flag, and Disable runs only when SetIfNot returns
                // true for it.
                if (GameState.SetIfNot("08_zoom_window_disable_pending"))
                {
                    base.Disable();
                }
            });
        }, new Cursor.Type?(Cursor.Type.HandAnimated));
    }

    /// <summary>
    /// This runs every frame. The apply zone's z is -550 while the barette is the active tool and
    /// -500 otherwise, so its depth follows the current tool selection.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "06_barette")
        {
            m_zoneApplyBarette.z = -550f;
            return;
        }
        m_zoneApplyBarette.z = -500f;
    }
}
