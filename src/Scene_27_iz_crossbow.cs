/*
 * Builds a crossbow: after the bow is applied and the handle turned, the arrow and the spool can
 * be applied in either order, and once both are in, the coil can be connected. Completion is
 * tracked by two GameState flags, set by the arrow and coil-connect handlers, and
 * CheckCompleteness grants the crossbow and disables the scene once both exist. The arrow, spool
 * and connect tasks are kept in fields so handlers can check each other's progress; the null
 * checks cover callbacks that refer to tasks registered later in Start.
 */
using UnityEngine;

public class Scene_27_iz_crossbow : ZoomSceneTool 
{
    [SerializeField] private CompositionSequence m_animApplyArrow;
    [SerializeField] private CompositionSequence m_animApplyBow;
    [SerializeField] private CompositionSequence m_animApplyCoil;
    [SerializeField] private CompositionSequence m_animConnectCoil;
    [SerializeField] private CompositionSequence m_animTurnHandle;

    [SerializeField] private ActiveZone m_zoneApplyArrow;
    [SerializeField] private ActiveZone m_zoneApplyCoil;
    [SerializeField] private ActiveZone m_zoneConnectCoil;
    [SerializeField] private ActiveZone m_zoneTurnHandle;
    [SerializeField] private ActiveZone m_zoneApplyBow;

    /// <summary>
    /// Read by the other handlers to decide when the connect and spool zones may appear.
    /// </summary>
    ApplyToolTask m_applyArrowTask;
    ApplyToolTask m_applyCoilTask;
    TriggerTask m_connectCoilTask;

    public override void Awake() {
        base.Awake();

        m_animApplyArrow.StopAndHide();
        m_animApplyCoil.StopAndHide();
        m_animConnectCoil.StopAndHide();
        m_animTurnHandle.StopAndHide();
        m_animApplyBow.Stop();
        
        m_zoneApplyArrow.Hide();
        m_zoneConnectCoil.Hide();
        m_zoneTurnHandle.Hide();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneApplyBow, "27_iz_crossbow_need_bow");
        AddApplyToolTask("27_bow", m_zoneApplyBow, task =>
        {
			m_zoneApplyBow.Hide();
			if(!task.complete){
				m_animApplyBow.Play();
				AudioSystem.PlaySound("27/27_iz_instal_bow");
				// onFinish is assigned with "=", so this handler replaces any earlier one on the
				// same sequence rather than adding to it.
				m_animApplyBow.onFinish = finish => 
				{
                    m_zoneTurnHandle.Show();
				};
			}else{
                m_animApplyBow.Rewind(true);
                m_zoneTurnHandle.Show();
			}
        });
        
        AddTriggerTask(m_zoneTurnHandle, task => 
        {
			m_zoneTurnHandle.Hide();
			if(!task.complete) {
				m_animApplyBow.StopAndHide();
				m_animTurnHandle.ShowAndPlay();
				AudioSystem.PlaySound("27/27_handle_spin");
				m_animTurnHandle.onFinish = finish => 
				{
					// The handle sound is stopped explicitly when the animation ends.
					AudioSystem.StopSound("27/27_handle_spin");
					
					m_zoneApplyArrow.Show();
					// The spool zone is shown only if the spool isn't applied yet; if it already
					// is, the zone stays hidden.
					if(m_applyCoilTask != null && !m_applyCoilTask.complete){
						m_zoneApplyCoil.Show();
					}
				};
			}else{
                m_animApplyBow.StopAndHide();
                m_animTurnHandle.Show();
                m_animTurnHandle.Rewind(true);
                m_zoneApplyArrow.Show();
				
				if(m_applyCoilTask!=null && !m_applyCoilTask.complete){
					m_zoneApplyCoil.Show();
				}
			}
        });
        
        ShowTipOnClick(m_zoneApplyArrow, "27_iz_crossbow_need_arrow");
        
        m_applyArrowTask = AddApplyToolTask("27_arrow", m_zoneApplyArrow, task => 
        {
			// The flag is set before the complete check, so it is recorded in both branches and
			// CheckCompleteness can see it.
			GameState.Set("27_iz_rossbow_arrow_applied");
            m_zoneApplyArrow.Hide();
            if(!task.complete){
				m_animApplyArrow.ShowAndPlay();
				AudioSystem.PlaySound("27/27_iz_instal_arrow");
				m_animApplyArrow.onFinish = finish => 
				{
					// The connect zone appears only when the spool is already in; if the arrow
					// comes first, the spool handler shows it instead.
					if(m_applyCoilTask!=null && m_applyCoilTask.complete)
						m_zoneConnectCoil.Show();
					// Does nothing until the coil-connected flag is also set.
					CheckCompleteness();
				};
			}else{
                if(m_applyCoilTask!=null && m_applyCoilTask.complete)
					m_zoneConnectCoil.Show();
                m_animApplyArrow.Show();
                m_animApplyArrow.Rewind(true);
				CheckCompleteness();
			}
        });

		ShowTipOnClick(m_zoneApplyCoil, "27_iz_crossbow_need_coil");
		
            this.m_applyCoilTask = AddApplyToolTask("27_spool", m_zoneApplyCoil, task => {
				m_zoneApplyCoil.Hide();
				if(!task.complete){	
					m_animApplyCoil.ShowAndPlay();
					AudioSystem.PlaySound("27/27_iz_instal_rope_bobin");
					
					m_animApplyCoil.onFinish = finish => 
					{
						// Mirrors the arrow handler: whichever of arrow and spool is applied
						// second reveals the connect zone.
						if(m_applyArrowTask != null && m_applyArrowTask.complete)
							m_zoneConnectCoil.Show();
					};			
				}else{
                    m_animApplyCoil.Show();
                    m_animApplyCoil.Rewind(true);
					if(m_applyArrowTask != null && m_applyArrowTask.complete)
						m_zoneConnectCoil.Show();				
				}					
			});
			
            m_connectCoilTask = AddTriggerTask(m_zoneConnectCoil, task => 
            {
				// Set before branching, like the arrow flag, so both branches can pass
				// CheckCompleteness.
				GameState.Set("27_iz_crossbow_coil_connected");
				m_zoneConnectCoil.Hide();
				
				if(!task.complete){
					m_animApplyCoil.StopAndHide();
					m_animConnectCoil.ShowAndPlay();
					AudioSystem.PlaySound("27/27_iz_instal_rope_arrow");
					m_animConnectCoil.onFinish = finish => 
					{
						CheckCompleteness();
					};
				}else{
                    m_animApplyCoil.StopAndHide();
                    m_animConnectCoil.Show();
                    m_animConnectCoil.Rewind(true);
					CheckCompleteness();
				}
            });
    }

	/// <summary>
	/// Example: applying the arrow sets the first flag, so this check finds no coil flag and
	/// returns; connecting the coil sets the second flag, and the next call disables the scene and
	/// shows the crossbow tool screen.
	/// </summary>
	private void CheckCompleteness(){
		if(GameState.Has("27_iz_rossbow_arrow_applied") && GameState.Has("27_iz_crossbow_coil_connected")){
			Disable();
			ToolFoundScreen.Show(Tools.Add("27_crossbow"), tfs => { InventoryPanel.Reload(true); });
		}	
	}
}
