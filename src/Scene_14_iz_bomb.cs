/*
 * Fills a jug: applying the gunpowder scoop plays the pour animation and reveals the detonator
 * zone, and applying the fuze then grants the gunpowder jug tool. After the pour, a "20_scoop"
 * tool held by the player has its state set to 1 and the inventory is refreshed. Both handlers
 * branch on task.complete to either animate or set the end state at once.
 */
using UnityEngine;

public class Scene_14_iz_bomb : ZoomSceneTool {
    [SerializeField] private CompositionSequence m_animApplyDetonator;
    [SerializeField] private CompositionSequence m_animApplyGunpowder;
    
    [SerializeField] private ActiveZone m_zoneApplyDetonator;
    [SerializeField] private ActiveZone m_zoneApplyGunpowder;

    public override void Awake()
    {
        base.Awake();

        m_animApplyDetonator.StopAndHide();
        m_animApplyGunpowder.Stop();
        
        m_zoneApplyDetonator.Hide();
    }

    public override void Start()
    {
        base.Start();
        
        ShowTipOnClick(m_zoneApplyGunpowder, "14_iz_bomb_need_powder");

        AddApplyToolTask("13_scoop_gunpowder", m_zoneApplyGunpowder, task => 
        {
			if(!task.complete){    
				m_zoneApplyGunpowder.Hide();
				m_animApplyGunpowder.Play();
				PlaySound("13/13_zasypaem_poroh_v_sosud");
				m_animApplyGunpowder.onFinish += finish => 
				{
					m_zoneApplyDetonator.Show();
					// The scoop is shown on the found-tool screen and its state updated only if
					// the player has it.
					if(Tools.Have("20_scoop")){
						ToolFoundScreen.Show(Tools.Get("20_scoop"), tfs => {
							Tools.Get("20_scoop").state = 1;
							InventoryPanel.Reload(true);	
						});
					}
				};
			}else{
					// In the completed branch the scoop state is updated without showing the tool
					// screen.
					if(Tools.Have("20_scoop")){
						Tools.Get("20_scoop").state = 1;
						InventoryPanel.Reload(true);						
					}
				m_zoneApplyGunpowder.Hide();
				m_animApplyGunpowder.Rewind(true);
				m_zoneApplyDetonator.Show();
			}
        });
        
        ShowTipOnClick(m_zoneApplyDetonator, "14_iz_bomb_need_detonator");
        
		AddApplyToolTask("12_fuze", m_zoneApplyDetonator, task => 
		{
			if(!task.complete){
                m_zoneApplyDetonator.Hide();
                m_animApplyDetonator.ShowAndPlay();
				PlaySound("13/13_stavim_zapal");
				m_animApplyDetonator.onFinish += finish => 
				{
					m_animApplyDetonator.StopAndHide();
                    m_animApplyGunpowder.StopAndHide();
					
					ToolFoundScreen.Show(Tools.Add("13_jug_gunpowder"), f => 
					{    
						InventoryPanel.Reload(true);
						// Disable runs directly in the callback here, with no 0.3 s timer.
						Disable();
					});
				};
			}else{
                // Ends the same way as the animated branch, granting the jug; only the detonator
                // animation and sound are skipped.
                m_zoneApplyDetonator.Hide();
                
                m_animApplyDetonator.StopAndHide();
                m_animApplyGunpowder.StopAndHide();
                ToolFoundScreen.Show(Tools.Add("13_jug_gunpowder"), f => 
                {   
					InventoryPanel.Reload(true);
                    Disable();
                });             
			}
        });
    }
}
