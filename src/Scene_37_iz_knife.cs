/*
 * Runs a two-step zoom: clicking the handle zone plays the handle animation and reveals the rope
 * zone, and applying 39_bootlace there plays the rope animation, closes the view and hands out the
 * 37_knife tool. When a task is already complete, its callback skips the animation and goes
 * straight to the end state.
 */
using UnityEngine;

public class Scene_37_iz_knife : ZoomSceneTool
{
    [SerializeField]
    private CompositionSequence m_animApplyHandle;

    [SerializeField]
    private CompositionSequence m_animApplyRope;

    [SerializeField]
    private ActiveZone m_zoneApplyHandle;

    [SerializeField]
    private ActiveZone m_zoneApplyRope;
    
    public override void Awake()
    {
        base.Awake();

        // The handle sequence stays visible, stopped, as the opening picture; the rope zone
        // appears only after the handle step.
        m_animApplyHandle.Stop();
        m_animApplyRope.StopAndHide();
        m_zoneApplyRope.Hide();
    }

    public override void Start()
    {
        base.Start();

        AddTriggerTask(m_zoneApplyHandle, delegate(Task task)
        {
            m_zoneApplyHandle.Hide();
            if (!task.complete)
            {
                m_animApplyHandle.Play();

                m_animApplyHandle.onFinish += delegate
                {
                    m_zoneApplyRope.Show();
                };
            }
            else
            {
                m_animApplyHandle.Rewind(true);
                m_zoneApplyRope.Show();
            }
        });

        ShowTipOnClick(m_zoneApplyRope, "37_iz_knife_need_rope");
        AddApplyToolTask("39_bootlace", m_zoneApplyRope, delegate(Task task)
        {
            m_zoneApplyRope.Hide();
            if (!task.complete)
            {
                m_animApplyHandle.StopAndHide();
                m_animApplyRope.ShowAndPlay();
                AudioSystem.PlaySound("37/37_svyaz_knife");
                m_animApplyRope.onFinish += delegate
                {
              
                    // The binding sound started together with the rope animation is stopped once
                    // that animation finishes.
                    AudioSystem.StopSound("37/37_svyaz_knife");
                    m_animApplyRope.StopAndHide();
                    Disable();
                    ToolFoundScreen.Show(Tools.Add("37_knife"), delegate (ToolFoundScreen tfs)
                    {
                        InventoryPanel.Reload(true);
                    });
                };
            }
            else
            {
                // With the rope step already complete, no animation plays, but 37_knife is still
                // added and shown just as in the animated branch.
                m_animApplyHandle.StopAndHide();
                Disable();

                ToolFoundScreen.Show(Tools.Add("37_knife"), delegate (ToolFoundScreen tfs)
                {
                    InventoryPanel.Reload(true);
                });
            }
        }, false);
    }
}
