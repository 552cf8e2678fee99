/*
 * Runs the lift-well zoom. Applying 106_wing_hook clears the hook mini-quest flag, plays m_Pila1,
 * gives 107_saw_disk, and disables the zoom. The elevator platform hides the link to this zoom
 * once the disk is held.
 */
using UnityEngine;

public class Scene_107_zoom_lift_well : ZoomSceneWide
{
    [SerializeField] private ActiveZone m_zoneUseHook;

    [SerializeField] private CompositionSequence m_Pila1;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc107_zoom_lift_well");
        m_Pila1.Stop();
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zoneUseHook, "107_lift_well_need_hook");
        AddApplyToolTask("106_wing_hook", m_zoneUseHook, delegate(Task task)
        {
            // Cleared before branching, so the hint flag is off whether the task is fresh or
            // already complete.
            GameState.Set("mq_107_need_apply_wing_hook", false);
            m_zoneUseHook.Hide();
            if (!task.complete)
            {
                m_Pila1.Play();
                AudioSystem.PlaySound("107/107_saw_disc_up");
                m_Pila1.onFinish += delegate(CompositionSequence fin)
                {
                    m_Pila1.Hide();
                    ToolFoundScreen.Show(Tools.Add("107_saw_disk"), delegate(ToolFoundScreen tfs)
                    {
                        InventoryPanel.Reload();
                        Disable();
                    });
                };
            }
            else
            {
                // The complete branch skips the animation but still adds the saw disk and disables
                // the zoom after the tool screen closes.
                m_Pila1.Rewind();
                m_Pila1.Hide();
                ToolFoundScreen.Show(Tools.Add("107_saw_disk"), delegate(ToolFoundScreen tfs)
                {
                    InventoryPanel.Reload();
                    Disable();
                });
            }
        });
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
    }
}
