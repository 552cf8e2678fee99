/*
 * Runs a three-step zoomed interaction on an iron: clicking opens it, applying the coal tool
 * inserts coal with pliers, and clicking again closes it and grants the hot iron tool. Each step's
 * zone is shown only when the previous step's animation finishes, so the steps can only happen in
 * that order. Every task callback has two branches: when the task is not yet complete it plays the
 * animation and sound, otherwise it sets the same end state at once.
 */
using UnityEngine;

public class Scene_03_iz_iron : ZoomSceneTool
{
    [SerializeField] private CompositionSequence m_animIronClose;
    [SerializeField] private CompositionSequence m_animIronOpen;
    [SerializeField] private CompositionSequence m_animPliersInsert;

    [SerializeField] private ActiveZone m_zoneApplyCoal;
    [SerializeField] private ActiveZone m_zoneCloseIron;
    [SerializeField] private ActiveZone m_zoneOpenIron;

    public override void Awake()
    {
        base.Awake();

        // The open animation stays visible in its stopped state, while the close and pliers
        // animations stay hidden until their steps begin.
        m_animIronOpen.Stop();
        m_animIronClose.StopAndHide();
        m_animPliersInsert.StopAndHide();

        m_zoneApplyCoal.Hide();
        m_zoneCloseIron.Hide();
    }

    public override void Start()
    {
        base.Start();
        // Starts the scene with the open-iron quest flag cleared.
        GameState.Set("mq_03_iz_iron_need_to_open_iron", false);

        AddTriggerTask(m_zoneOpenIron, task =>
        {
			if(!task.complete){
				m_zoneOpenIron.Hide();
				m_animIronOpen.Play();
				AudioSystem.PlaySound("03/03_iz_iron_open");
				// The coal zone appears only after the open animation ends, so coal can't be
				// applied to a closed iron.
				m_animIronOpen.onFinish += finish => 
				{
					m_animIronOpen.Stop();
					m_zoneApplyCoal.Show();
				};
			}else{
				m_zoneOpenIron.Hide();
				m_zoneApplyCoal.Show();
                m_animIronOpen.Rewind(true);
			}
        });

        ShowTipOnClick(m_zoneApplyCoal, "03_iz_iron_need_coal");        
		
        AddApplyToolTask("02_coal", m_zoneApplyCoal, task => 
        {
			if(!task.complete){  
				m_zoneCloseIron.Show();
				m_animPliersInsert.ShowAndPlay();
				AudioSystem.PlaySound("03/03_iz_iron_coal_install");
				
				m_animPliersInsert.onFinish += finish => 
				{
					m_zoneApplyCoal.Hide();
					m_animPliersInsert.StopAndHide();
					// The pliers and open-iron animations are hidden and the close animation is
					// shown in their place.
					m_animIronOpen.StopAndHide();
					m_animIronClose.Show();
				};
			}else{
				m_zoneApplyCoal.Hide();
				m_animIronOpen.StopAndHide();
				m_animIronClose.Show();
				m_zoneCloseIron.Show();
			}
        });
		
        AddTriggerTask(m_zoneCloseIron, task =>
        {
            if (!task.complete) {
				m_zoneCloseIron.Hide();
				m_animIronClose.ShowAndPlay();
				AudioSystem.PlaySound("03/03_iz_iron_close");
				m_animIronClose.onFinish += finish => 
				{
					m_animIronClose.StopAndHide(); 
					GameState.Set("mq_03_need_to_apply_hot_iron", true);
					m_animIronClose.StopAndHide();		
					// The scene is marked complete on the map, and the scene is disabled 0.3 s
					// after the found-tool screen's callback runs.
					ToolFoundScreen.Show(Tools.Add("02_hot_iron"), f => 
					{
						Map.CompleteScene("02_fireplace"); 
						InventoryPanel.Reload(true);
						AddTimer(0.3f, timer => Disable());
					}); 
				};
			}else{
				m_zoneCloseIron.Hide();
				m_animIronClose.Show();
				m_animIronClose.Rewind(true);
				GameState.Set("mq_03_need_to_apply_hot_iron", true);
				// In this branch the scene is disabled right away, before the tool screen, and no
				// scene is marked complete on the map.
				Disable();
				ToolFoundScreen.Show(Tools.Add("02_hot_iron"), f => 
				{
					InventoryPanel.Reload(true);
				}); 
			}
		});
    }
}
