/*
 * Runs the wing zoom. The rope can be picked up here for use on the airplane. Applying 108_gas_key
 * gives 106_wing_hook and disables the zoom. The wrench flag joins the gears zoom's flag to reset
 * the key's state.
 */
using UnityEngine;

public class Scene_106_zoom_wing : ZoomSceneTall
{
    public const string GS_WRENCH_WING_USED = "106_wrench_wing_used";

    [SerializeField] private ActiveZone m_zoneUseGasKey;

    [SerializeField] private ActiveZone m_zoneFindRope;

    [SerializeField] private Sprite m_layerRope;

    [SerializeField] private Sprite m_detal9;

    [SerializeField] private CompositionSequence m_Krilo1;

    public override void Awake()
    {
        base.Awake();
        m_Krilo1.Stop();
        Debug.Log("startLoc10_zoom_wing");
    }

    public override void Start()
    {
        base.Start();
        // The pickup needs no follow-up here; the airplane's ValidateLayers hides its own rope
        // layer once the rope is held.
        AddFindToolTask("106_rope", m_layerRope.gameObject, m_zoneFindRope, delegate { });
        ShowTipOnClick(m_zoneUseGasKey, "106_wing_need_wrench");
        AddApplyToolTask("108_gas_key", m_zoneUseGasKey, delegate(Task task)
        {
            if (!task.complete)
            {
                m_Krilo1.Play();
                AudioSystem.PlaySound("106/106_bolt");
                if (InventoryPanel.instance != null)
                    InventoryPanel.instance.DropActiveTool();
                // Unlike the gears zoom, the flag is set only after the animation finishes.
                m_Krilo1.onFinish += delegate(CompositionSequence fin)
                {
                    GameState.SetIfNot(GS_WRENCH_WING_USED);
                    m_detal9.Hide();
                    ValidateLayers();
                    // The fresh branch also sets the mini-quest flag that the elevator platform
                    // uses for its lift-well hint.
                    ToolFoundScreen.Show(Tools.Add("106_wing_hook"), delegate(ToolFoundScreen tfs)
                    {
                        GameState.Set("mq_107_need_apply_wing_hook", true);
                        InventoryPanel.Reload();
                        Disable();
                    });
                };
            }
            else
            {
                // The complete branch skips the animation but still adds the wing hook before
                // disabling the zoom.
                m_Krilo1.StopAndHide();
                GameState.SetIfNot(GS_WRENCH_WING_USED);
                ValidateLayers();
                ToolFoundScreen.Show(Tools.Add("106_wing_hook"), delegate(ToolFoundScreen tfs)
                {
                    InventoryPanel.Reload();
                    Disable();
                });
            }
        }, true);
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        // Mirrors the check in the gears zoom.
        if (GameState.Has(GS_WRENCH_WING_USED) && GameState.Has("106_wrench_gears_used"))
        {
            Tools.Get("108_gas_key").state = 0;
            InventoryPanel.Reload();
        }
    }
}
