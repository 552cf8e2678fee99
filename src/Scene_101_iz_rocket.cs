/*
 * Runs a gun-loading sequence: click to open the gun, apply the cartridge tool, then click to
 * close it and receive the rocket tool. Zones are chained through animation finish callbacks, so
 * each step becomes clickable only after the previous animation ends. The open and cartridge
 * handlers skip animation and sound when their task is already complete.
 */
using UnityEngine;

public class Scene_101_iz_rocket : ZoomSceneTool
{
    [SerializeField] private CompositionSequence m_animApplyCartridge;
    [SerializeField] private CompositionSequence m_animCloseGun;
    [SerializeField] private CompositionSequence m_animOpenGun;

    [SerializeField] private ActiveZone m_zoneApplyCartridge;
    [SerializeField] private ActiveZone m_zoneCloseGun;
    [SerializeField] private ActiveZone m_zoneOpenGun;

    public override void Awake()
    {
        base.Awake();

        m_animApplyCartridge.StopAndHide();
        m_animCloseGun.StopAndHide();
        m_animOpenGun.Stop();

        m_zoneApplyCartridge.Hide();
        m_zoneCloseGun.Hide();
    }

    public override void Start()
    {
        base.Start();
        AddTriggerTask(m_zoneOpenGun, task => 
        {
			// The zone is hidden in both branches, so the open step can't be triggered again.
			m_zoneOpenGun.Hide();
			if(!task.complete) {
				m_animOpenGun.Play();
				AudioSystem.PlaySound("101/101_open_gan");
                
				m_animOpenGun.onFinish += finish => 
				{
					m_zoneApplyCartridge.Show();
				};
			}else{
				m_animOpenGun.Rewind(true);
				m_zoneApplyCartridge.Show();
			}
        });

        ShowTipOnClick(m_zoneApplyCartridge, "101_iz_rocket_need_cartridge");        

        AddApplyToolTask("101_cartridge", m_zoneApplyCartridge, task => {
			m_zoneApplyCartridge.Hide();
            // The open-gun animation is hidden in both branches before the cartridge animation
            // takes its place.
            m_animOpenGun.StopAndHide();   
			if(!task.complete){	
				m_animApplyCartridge.ShowAndPlay();
				AudioSystem.PlaySound("101/101_patron");
				
				m_animApplyCartridge.onFinish += finish => 
				{
					m_zoneCloseGun.Show();
				};		
			}else{
                m_animApplyCartridge.Show();
                m_animApplyCartridge.Rewind(true);
                m_zoneCloseGun.Show();
            }
        }); 
        
        // Unlike the earlier steps, this handler has no branch on task.complete, so it always
        // plays the close animation and sound.
        AddTriggerTask(m_zoneCloseGun, task =>
        {
			m_zoneCloseGun.Hide();
			m_animApplyCartridge.StopAndHide();
			m_animCloseGun.ShowAndPlay();
			AudioSystem.PlaySound("101/101_close_gan");
			m_animCloseGun.onFinish += finish => 
			{
				m_animCloseGun.Hide();
				ToolFoundScreen.Show(Tools.Add("101_rocket"), tfs =>
				{
					InventoryPanel.Reload(true);
					// The scene is disabled 0.3 s after the tool screen's callback runs.
					AddTimer(0.3f, timer => Disable());
				});
			};
		});
        
    }
}
