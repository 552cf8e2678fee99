/*
 * Runs a fixed chain of tool steps on a broken machine: abrasive, then screwdriver, then taking
 * the propeller, then wrench, then taking the crystal. Awake hides every zone except the abrasive
 * one. Each task callback reveals the next zone, either after its animation finishes on first use
 * or at once with a rewound animation when the task is already complete. Taking the crystal sets a
 * mini-quest flag, may complete panel goal (2, 3) with the same check as the robot scene, and
 * disables the zoom.
 */
#pragma warning disable 108,114

using UnityEngine;

public class Scene_04_zoom_fail_jim : ZoomSceneTall
{
    /// <summary>
    /// Set through SetIfNot by the propeller pick-up callback.
    /// </summary>
    public const string GS_PROPELLER_PICKED = "10_caretaker_video_play";

    [SerializeField]
    private CompositionSequence m_animAbrasive;

    [SerializeField]
    private CompositionSequence m_animScrewdriver;

    [SerializeField]
    private CompositionSequence m_wrenchAction;


    [SerializeField]
    private Sprite m_layerToolsPropeller;
    [SerializeField]
    private GameContainer m_partPropeller;
    
    [SerializeField] private ActiveZone m_zoneApplyAbrasive;
    [SerializeField] private ActiveZone m_zoneApplyScrewdriver;
    [SerializeField] private ActiveZone m_zoneFindPropeller;
    [SerializeField] private ActiveZone m_zoneApplyWrench;
    [SerializeField] private ActiveZone m_zoneFindCrystal;

    public override void Awake()
    {
        base.Awake();

        m_zoneApplyScrewdriver.Hide();
        m_zoneFindPropeller.Hide();
        m_zoneApplyWrench.Hide();
        m_zoneFindCrystal.Hide();

        m_animAbrasive.Stop();
        m_animScrewdriver.Stop();

        // The wrench sequence is hidden as well as stopped because only the wrench step shows it,
        // and its object is also the crystal's find target.
        m_wrenchAction.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zoneApplyAbrasive, "04_zoom_fail_jim_click");
        AddApplyToolTask("05_abrasive", m_zoneApplyAbrasive, task => {
            // On first use the screwdriver zone appears only when the abrasive animation finishes;
            // when restoring, the animation is rewound with true and the zone appears at once.
            if(!task.complete){
                AudioSystem.PlaySound("04/04_najdak");
                m_animAbrasive.Play();
                m_animAbrasive.onFinish += finish => {
                    m_zoneApplyAbrasive.Hide();
                    m_zoneApplyScrewdriver.Show();
                };
            } else {
                m_animAbrasive.Rewind(true);
                m_zoneApplyAbrasive.Hide();
                m_zoneApplyScrewdriver.Show();
            }
        }, false);

        ShowTipOnClick(m_zoneApplyScrewdriver, "04_zoom_fail_jim_click_screw");
        ShowTipOnClick(m_zoneApplyWrench, "04_zoom_fail_jim_click_wrench");

        AddApplyToolTask("04_screwdriver", m_zoneApplyScrewdriver, task =>
        {
            if(!task.complete){
                m_animScrewdriver.Play();
                AudioSystem.PlaySound("04/04_skrewdriver_action");
                m_animScrewdriver.onFinish += finish => {
                    m_zoneApplyScrewdriver.Hide();
                    m_zoneFindPropeller.Show();
                };
            } else {
                m_animScrewdriver.Rewind(true);
                m_zoneApplyScrewdriver.Hide();
                m_zoneFindPropeller.Show();
            }
        }, false);

        // Taking the propeller opens the wrench step; the sound plays only on first use.
        AddFindToolTask("04_propeller", m_layerToolsPropeller.gameObject, m_zoneFindPropeller, task =>
        {
            m_zoneApplyWrench.Show();
            if (!task.complete)
            {
                AudioSystem.PlaySound("04/04_loc_snimaem_vint");
            }

            GameState.SetIfNot(GS_PROPELLER_PICKED);
            // Once the propeller is taken, the abrasive and screwdriver sequences are stopped and
            // hidden.
            m_animScrewdriver.StopAndHide();
            m_animAbrasive.StopAndHide();
        });

        // The held tool is dropped through InventoryPanel on both paths, when the panel exists.
        AddApplyToolTask("05_wrench", m_zoneApplyWrench, task => {
            if(InventoryPanel.instance != null)
            {
                InventoryPanel.instance.DropActiveTool(true, true);    
            }
            
            if(!task.complete)
            {
                AudioSystem.PlaySound("04/04_nut_action");
                m_zoneApplyWrench.Hide();
                // The propeller part is hidden, and the crystal zone appears without waiting for
                // the wrench sequence to finish.
                m_partPropeller.Hide();
                m_wrenchAction.ShowAndPlay();
                m_zoneFindCrystal.Show();
            }
            else
            {
                m_zoneApplyWrench.Hide();
                m_partPropeller.Hide();
                m_wrenchAction.Show();
                // When restoring, the wrench sequence is shown and rewound with true instead of
                // played.
                m_wrenchAction.Rewind(true);
                m_zoneFindCrystal.Show();
            }

        }, true);

        AddFindToolTask("04_crystal", m_wrenchAction.gameObject, m_zoneFindCrystal, task => {
            GameState.Set("mq_05_mg_need_to_apply_crystal", true);
            // Same check as the two pick-ups in Scene_04_zoom_CS: it passes only when all three
            // items are held and the part reports 3 pieces found, so 2 pieces leaves goal (2, 3)
            // open.
            if (Tools.Have("04_broken_jim") && Tools.Have("04_crystal") && Tools.Have("04_part_jim") && Tools.Get("04_part_jim").piecesFound == 3)
            {
                if (IngamePanel.instance != null)
                {
                    IngamePanel.instance.CompleteGoal(2, 3);
                }
            }
            // Taking the crystal is the last step, so the zoom is disabled.
            Disable();
        });
    }

    
}
