/*
 * Drives a two-step zoom puzzle: the cork tool applied to the outlet zone unlocks the mallet zone,
 * and the mallet finishes the scene with Disable. Each tool callback has an animated path for a
 * fresh use and an instant path when the task is already complete, which leaves the same visible
 * state.
 */
using UnityEngine;

public class Scene_03_zoom_side_outlet : ZoomSceneRound
{
	[SerializeField]
	ActiveZone m_zoneApplyDerevo;
	[SerializeField]
	ActiveZone m_zoneApplyMallet;
	
	[SerializeField]
	CompositionSequence m_animPlugAction;
	[SerializeField]
	CompositionSequence m_animHummerAction;
	[SerializeField]
	CompositionSequence m_animWaterIdle;
	[SerializeField]
	CompositionSequence m_animWaterTop;
	[SerializeField]
	CompositionSequence m_animWaterBack;
	
	public override void Awake()
	{
		base.Awake();
		m_zoneApplyMallet.Hide();
		m_animPlugAction.Stop();
		m_animHummerAction.StopAndHide();
		m_animWaterIdle.StopAndHide();
	}
	
	public override void Start()
	{
		base.Start();
		
		ShowTipOnClick(m_zoneApplyDerevo, "03_zoom_side_outlet_click_outlet");
		AddApplyToolTask("03_cork", 
			m_zoneApplyDerevo,
			(task) => {
				m_zoneApplyDerevo.Hide();
				GameState.SetIfNot("03_cork_applied");
				// The mallet zone and water idle loop appear only after the plug animation
				// finishes, so the mallet cannot be used mid-animation.
				if (!task.complete)
				{
					m_animPlugAction.Play();
					
					AudioSystem.PlaySound("03/03_inserting_cork");
					
					m_animPlugAction.onFinish += (finish) => {
						m_animWaterBack.StopAndHide();
						m_animWaterTop.StopAndHide();
						
						m_zoneApplyMallet.Show();
						m_animWaterIdle.ShowAndPlay();
					};
				}else
				{
					m_animWaterBack.StopAndHide();
					m_animWaterTop.StopAndHide();
					// Rewinds the plug animation rather than playing it, then sets the same end
					// state as the animated path.
					m_animPlugAction.Rewind(true);
					
					m_zoneApplyMallet.Show();
					m_animWaterIdle.ShowAndPlay();
				}
			}
		);
		
		ShowTipOnClick(m_zoneApplyMallet, "03_zoom_side_outlet_insert_cork");
		AddApplyToolTask("03_mallet", 
			m_zoneApplyMallet,
			(task) => {
				m_zoneApplyMallet.Hide();
				if (!task.complete)
				{
					m_animWaterIdle.StopAndHide();
					m_animPlugAction.StopAndHide();
					m_animHummerAction.ShowAndPlay();
					
					AudioSystem.PlaySound("03/03_hammer_cork");
					
					m_animHummerAction.onFinish += (finish) => {
						// The scene is disabled only when the hammer animation ends.
						Disable();
					};
				}else
				{
					m_animWaterIdle.StopAndHide();
					m_animPlugAction.StopAndHide();
					m_animHummerAction.Rewind(true);
					
					Disable();
				}
			}
		);
	}

}
