/*
 * Runs the gears zoom. Applying the 108_gas_key removes a part, gives 106_tube, and reveals the
 * bike-chain find zone, which replaces the chain tip. The hammer can be picked up from the start.
 * ValidateLayers disables the zoom once the tube, chain and hammer are all held. The wing zoom
 * also uses 108_gas_key, and each zoom resets the key's state when both wrench flags are set.
 */
using UnityEngine;

public class Scene_106_zoom_gears : ZoomSceneWide
{
    /// <summary>
    /// The wing zoom reads this literal in its own key-reset check.
    /// </summary>
    public const string GS_WRENCH_GEARS_USED = "106_wrench_gears_used";

    [SerializeField] private ActiveZone m_zoneFindBykeChain;

    [SerializeField] private ActiveZone m_zoneFindHammer;

    [SerializeField] private ActiveZone m_zoneUseGasKey;

    [SerializeField] private ActiveZone m_zoneChainTip;

    [SerializeField] private GameContainer m_layerBykeChain;

    [SerializeField] private Sprite m_layerHammer;

    [SerializeField] private CompositionSequence m_key1;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc106_zoom_gears");
        // The chain cannot be picked up until the wrench has removed the tube.
        m_zoneFindBykeChain.Hide();
        m_key1.Stop();
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zoneChainTip, "106_gears_need_remove_tube");
        AddFindToolTask("106_hammer", m_layerHammer.gameObject, m_zoneFindHammer, delegate { ValidateLayers(); });
        ShowTipOnClick(m_zoneUseGasKey, "106_gears_need_wrench");
        // The fresh branch sets the flag before the animation and gives the tube only when m_key1
        // finishes. The complete branch reveals the chain zone at once and does not add the tube
        // again.
        AddApplyToolTask("108_gas_key", m_zoneUseGasKey, delegate(Task task)
        {
            m_zoneUseGasKey.Hide();
            if (!task.complete)
            {
                m_key1.Play();
                AudioSystem.PlaySound("106/106_deinstal_metal_part");
                if (InventoryPanel.instance != null)
                    InventoryPanel.instance.DropActiveTool();
                GameState.SetIfNot(GS_WRENCH_GEARS_USED);
                ValidateLayers();
                m_key1.onFinish += delegate
                {
                    m_key1.StopAndHide();
                    ToolFoundScreen.Show(Tools.Add("106_tube"), delegate(ToolFoundScreen tfs)
                    {
                        GameState.Set("mq_108_need_apply_tube", true);
                        InventoryPanel.Reload();
                        m_zoneFindBykeChain.Show();
                        m_zoneChainTip.Hide();
                        ValidateLayers();
                    });
                };
            }
            else
            {
                m_key1.StopAndHide();
                m_zoneFindBykeChain.Show();
                m_zoneChainTip.Hide();
                GameState.SetIfNot(GS_WRENCH_GEARS_USED);
                ValidateLayers();
            }
        }, true);

        AddFindToolTask("106_byke_chain", m_layerBykeChain.gameObject, m_zoneFindBykeChain,
            delegate { ValidateLayers(); });
        ValidateLayers();
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // The wing zoom runs the same check, so whichever of the two zooms uses the key second
        // resets its state.
        if (GameState.Has(GS_WRENCH_GEARS_USED) && GameState.Has("106_wrench_wing_used"))
        {
            Tools.Get("108_gas_key").state = 0;
            InventoryPanel.Reload();
        }


        // With all three pickups taken, nothing is left to do here.
        if (Tools.Have("106_tube") && Tools.Have("106_byke_chain") && Tools.Have("106_hammer"))
        {
            Disable();
        }
    }
}
