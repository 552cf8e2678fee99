/*
 * Assembles a drill from three actions: clicking opens the cover, then the battery and the borer
 * can be applied in either order. The two apply tasks are stored in fields so each handler can
 * check whether the other reports complete; whichever finishes second schedules Finish, which
 * hides the animations and grants the drill tool. The borer zone is not hidden in Awake, while the
 * battery zone appears only after the cover is opened.
 */
using UnityEngine;

public class Scene_11_iz_drill : ZoomSceneTool 
{
    [SerializeField] private CompositionSequence m_animApplyBattery;
    [SerializeField] private CompositionSequence m_animApplyBorer;
    [SerializeField] private CompositionSequence m_animOpenCover;

    [SerializeField] private ActiveZone m_zoneApplyBattery;
    [SerializeField] private ActiveZone m_zoneApplyBorer;
    [SerializeField] private ActiveZone m_zoneOpenCover;

    /// <summary>
    /// Kept so each apply handler can test the other's completion.
    /// </summary>
    ApplyToolTask m_applyBatteryTask;
    ApplyToolTask m_applyBorerTask;

    public override void Awake()
    {
        base.Awake();

        m_zoneApplyBattery.Hide();
        
        m_animApplyBattery.StopAndHide();
        m_animApplyBorer.StopAndHide();
        m_animOpenCover.Stop();
    }

    public override void Start()
    {
        base.Start();
		GameState.Set("mq_11_iz_drill_need_to_open_cover", false);

        AddTriggerTask(m_zoneOpenCover, task => {
			m_zoneOpenCover.Hide();
			if(!task.complete){
				m_animOpenCover.Play();
				AudioSystem.PlaySound("10/10_iz_drill_open");
                
				m_animOpenCover.onFinish += finish => 
				{
					m_animOpenCover.StopAndHide();
					// The battery animation is made visible but not played, so it is in view
					// before the battery step.
					m_animApplyBattery.Show();
					m_zoneApplyBattery.Show();
				};
			}else{
				m_animOpenCover.StopAndHide();
				m_animApplyBattery.Show();
				m_zoneApplyBattery.Show();
			}
        });
        
        ShowTipOnClick(m_zoneApplyBattery, "11_iz_drill_need_battery");
        
		m_applyBatteryTask=AddApplyToolTask("09_battery", m_zoneApplyBattery, task1 => {
			m_zoneApplyBattery.Hide();
			if(!task1.complete){
				m_animApplyBattery.Play();
				AudioSystem.PlaySound("10/10_iz_drill_close");
				m_animApplyBattery.onFinish += finish1 => {
					// The null check covers the borer field not yet being assigned. Example: borer
					// applied first, battery second, so this callback sees the borer complete and
					// calls Finish after 0.3 s; in the reverse order nothing happens here and the
					// borer handler calls Finish instead.
					if(m_applyBorerTask != null && m_applyBorerTask.complete){
						AddTimer(0.3f, timer => Finish());
					}
				};
			}else{
				m_animApplyBattery.Rewind(true);
				if(m_applyBorerTask != null && m_applyBorerTask.complete){
					AddTimer(0.3f, timer => Finish());
				}					
			}	
		});

        ShowTipOnClick(m_zoneApplyBorer, "11_iz_drill_need_borer");
        
		m_applyBorerTask=AddApplyToolTask("11_borer", m_zoneApplyBorer, task => {
			m_zoneApplyBorer.Hide();
			if(!task.complete){
				m_animApplyBorer.ShowAndPlay();
				AudioSystem.PlaySound("10/10_iz_drill_install_bur");

				m_animApplyBorer.onFinish += finish => {
					// Mirrors the battery handler's check, so Finish runs from whichever of the
					// two steps comes last.
					if(m_applyBatteryTask!=null && m_applyBatteryTask.complete){
						AddTimer(0.3f, timer => Finish());
					}
				};
			}else{
				m_animApplyBorer.Show();
				m_animApplyBorer.Rewind(true);
				if(m_applyBatteryTask!=null && m_applyBatteryTask.complete){
					AddTimer(0.3f, timer => Finish());
				}
			}
		});
    }
    /// <summary>
    /// Hides all three animations before the found-tool screen; the scene is disabled 0.3 s after
    /// that screen's callback runs.
    /// </summary>
    private void Finish(){
			m_animApplyBattery.StopAndHide();
            m_animApplyBorer.StopAndHide();
            m_animOpenCover.StopAndHide();

			ToolFoundScreen.Show(Tools.Add("10_drill"), f => {
				InventoryPanel.Reload(true);
				AddTimer(0.3f, timer => Disable());				
			});	
	}

}
