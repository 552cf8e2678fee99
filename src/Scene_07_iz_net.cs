/*
 * Drives a two-step zoomed interaction: applying the net tool plays its animation and then reveals
 * the needle zone, and applying the needle-and-cotton tool finishes the net and grants the scoop
 * net tool. Each handler plays animations and sound only when its task is not yet complete;
 * otherwise it jumps straight to the end state.
 */
using UnityEngine;

public class Scene_07_iz_net : ZoomSceneTool 
{
    [SerializeField] private CompositionSequence m_animApplyNeedle;
    [SerializeField] private CompositionSequence m_animApplyNet;
    
    [SerializeField] private ActiveZone m_zoneApplyNeedle;
    [SerializeField] private ActiveZone m_zoneApplyNet;

    public override void Awake()
    {
        base.Awake();

        // Only the net zone starts active; the needle zone waits until the net step is done.
        m_animApplyNeedle.StopAndHide();
        m_animApplyNet.Stop();
        
        m_zoneApplyNeedle.Hide();
    }

    public override void Start()
    {
        base.Start();
		GameState.Set("mq_07_iz_need_need_to_apply_net", false);
		
		ShowTipOnClick(m_zoneApplyNet, "07_iz_net_need_net");

        AddApplyToolTask("06_net", m_zoneApplyNet, task => 
        {
            if (!task.complete) {
                m_zoneApplyNet.Hide();
                m_animApplyNet.Play();

                // The needle zone appears only after the net animation ends.
                m_animApplyNet.onFinish += finish => 
                {
                    m_animApplyNet.Stop();
                    m_zoneApplyNeedle.Show();
                };
            } else {
                m_zoneApplyNet.Hide();
                m_animApplyNet.Rewind(true);
                m_zoneApplyNeedle.Show();
            }
        });
        
        ShowTipOnClick(m_zoneApplyNeedle, "07_iz_net_need_cotton");

        AddApplyToolTask("07_needle_cotton", m_zoneApplyNeedle, task => 
        {
            if (!task.complete) {
				m_zoneApplyNeedle.Hide();
				m_animApplyNet.StopAndHide();
				m_animApplyNeedle.ShowAndPlay();
				AudioSystem.PlaySound("07/07_iz_scoop_needle");

				m_animApplyNeedle.onFinish += finish => 
				{
					m_animApplyNeedle.StopAndHide();
					m_animApplyNet.StopAndHide();

					ToolFoundScreen.Show(Tools.Add("07_scoopnet"), f => 
					{
						// The quest flag for applying the scoop net is set only in this animated
						// branch, inside the tool screen callback.
						GameState.Set("mq_06_zoom_buoy_need_apply_scoopnet", true);
						InventoryPanel.Reload(true);
						AddTimer(0.3f, timer => Disable());
					});
				};
			}else{
				m_zoneApplyNeedle.Hide();
				// Here the scene is disabled right away, before the tool screen, with no 0.3 s
				// timer.
				Disable();
				
				ToolFoundScreen.Show(Tools.Add("07_scoopnet"), f => 
				{
					InventoryPanel.Reload(true);
				});
			}
        });
    }
}
