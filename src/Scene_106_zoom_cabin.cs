/*
 * Runs the cabin zoom. The chisel opens a panel whose sequence leads to the glove zone, and the
 * glove gives 106_fuse and disables the zoom. There are two button zones: before the rope is used,
 * the click zone records GS_BUTTON_CLICK; afterwards, the trigger zone records GS_BUTTON_PRESSED.
 * Both close the zoom, and the airplane scene acts on these flags when the zoom closes.
 */
using UnityEngine;

public class Scene_106_zoom_cabin : ZoomSceneTall
{
    /// <summary>
    /// The airplane scene reads this literal. Together with its rope flag, this flag starts the
    /// ladder sequence.
    /// </summary>
    public const string GS_BUTTON_PRESSED = "106_cabin_button_pressed";

    /// <summary>
    /// The airplane scene plays its m_Vint1 sequence for this flag and then removes it.
    /// </summary>
    public const string GS_BUTTON_CLICK = "106_cabin_button_clicked";

    /// <summary>
    /// Once this flag and "108_chisel_clatch_used" are both set, ValidateLayers resets the chisel's
    /// state.
    /// </summary>
    public const string GS_CHISEL_CABIN_USED = "108_chisel_cabin_used";

    [SerializeField] private ActiveZone m_zoneButton;

    [SerializeField] private ActiveZone m_zoneUseChisel;

    [SerializeField] private ActiveZone m_zoneUseGlove;

    [SerializeField] private ActiveZone m_zoneButtonClick;

    [SerializeField] private CompositionSequence m_Spech11;

    [SerializeField] private CompositionSequence m_Spech22;

    [SerializeField] private CompositionSequence m_Spech33;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc106_zoom_cabin");
        // The glove zone stays hidden until the panel is opened with the chisel.
        m_zoneUseGlove.Hide();
        m_Spech11.Stop();
        m_Spech22.StopAndHide();
        m_Spech33.Stop();
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zoneUseChisel, "106_cabine_need_sharp");
        // On a fresh apply, the flag is set, m_Spech11 plays, and the electric loop starts 3
        // seconds later; the glove zone appears when the sequence finishes. When the task is
        // already complete, the same end state is set at once, without waiting.
        AddApplyToolTask("108_chisel", m_zoneUseChisel, delegate(Task task)
        {
            if (InventoryPanel.instance != null)
                InventoryPanel.instance.DropActiveTool();
            m_zoneUseChisel.Hide();
            Debug.Log("use_chisel_1");
            if (!task.complete)
            {
                GameState.SetIfNot(GS_CHISEL_CABIN_USED);
                ValidateLayers();
                m_Spech11.Play();
                AudioSystem.PlaySound("106/106_open_electric_block");
                // The loop is stopped by the glove task or by the airplane scene's OnZoomClose.
                AddTimer(3, delegate { AudioSystem.PlaySound("106/106_electric_loop", true); });
                Debug.Log("use_chisel_2");
                m_Spech11.onFinish += delegate(CompositionSequence fin)
                {
                    m_zoneUseGlove.Show();
                    m_Spech11.StopAndHide();
                    m_Spech22.ShowAndPlay();
                };
            }
            else
            {
                m_Spech11.StopAndHide();
                AudioSystem.PlaySound("106/106_electric_loop", true);
                m_zoneUseGlove.Show();
                m_Spech11.Rewind();
                m_Spech22.ShowAndPlay();
                GameState.SetIfNot(GS_CHISEL_CABIN_USED);
                Debug.Log("use_chisel_3");
                ValidateLayers();
            }
        }, true);
        ShowTipOnClick(m_zoneUseGlove, "106_cabine_need_gloves");
        // Both branches stop the electric loop. Only the fresh branch adds 106_fuse and sets the
        // 109 mini-quest flag, and in that branch the zoom is disabled only after the tool
        // screen's callback.
        AddApplyToolTask("109_elastik_glove", m_zoneUseGlove, delegate(Task task)
        {
            if (!task.complete)
            {
                GameState.Set("mq_109_need_apply_fuze", true);
                m_zoneUseGlove.Hide();
                m_Spech22.StopAndHide();
                m_Spech11.Hide();
                AudioSystem.StopSound("106/106_electric_loop");
                ToolFoundScreen.Show(Tools.Add("106_fuse"), delegate(ToolFoundScreen tfs)
                {
                    InventoryPanel.Reload();
                    Disable();
                });
            }
            else
            {
                AudioSystem.StopSound("106/106_electric_loop");
                Disable();
            }
        });
        // This zone has no task. The click plays m_Spech33 and, when it finishes, records
        // GS_BUTTON_CLICK and closes the zoom so the airplane scene can react.
        m_zoneButtonClick.onMouseClick += delegate(MouseResponder click)
        {
            m_Spech33.Play();
            AudioSystem.PlaySound("106/106_red_bottom");
            m_Spech33.onFinish += delegate(CompositionSequence fin2)
            {
                GameState.SetIfNot(GS_BUTTON_CLICK);
                Close(this);
            };
        };
        // Pressing the button after the robot flight clears the cabin mini-quest flag. It then
        // sets the flag that, together with the rope flag, opens the way to 107 in the airplane
        // scene.
        AddTriggerTask(m_zoneButton, delegate(Task task)
        {
            m_zoneButton.Hide();
            if (!task.complete)
            {
                m_Spech33.Play();
                m_Spech33.onFinish += delegate(CompositionSequence fin2)
                {
                    GameState.Set("mq_106_need_to_see_cabin", false);
                    GameState.SetIfNot(GS_BUTTON_PRESSED);
                    Close(this);
                };
            }
            else
            {
                GameState.SetIfNot(GS_BUTTON_PRESSED);
                Close(this);
            }
        });
        ValidateLayers();
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        // The two button zones are mutually exclusive on "106_jim_rope_used": the click zone shows
        // before the robot flight and the trigger zone after it.
        m_zoneButtonClick.visible = !GameState.Has("106_jim_rope_used");
        m_zoneButton.visible = GameState.Has("106_jim_rope_used");

        // After the press, neither zone is shown, whatever the rope flag says.
        if (GameState.Has(GS_BUTTON_PRESSED))
        {
            m_zoneButton.Hide();
            m_zoneButtonClick.Hide();
        }

        if (GameState.Has(GS_CHISEL_CABIN_USED) && GameState.Has("108_chisel_clatch_used"))
        {
            Tools.Get("108_chisel").state = 0;
            InventoryPanel.Reload();
        }
    }
}
