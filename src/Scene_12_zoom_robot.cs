/*
 * A tall zoom that runs the robot repair as a chain of five steps: the wrench unscrews the bolt,
 * the propeller is picked off, 04_propeller is put on, the nut is placed and the wrench tightens
 * it. Each step's zone appears only when the previous step's animation finishes, with the next
 * step's animation shown stopped as its still. When a task is already complete, its handler skips
 * animation and sound and sets the same end state at once. The last step sets the repaired flag
 * and disables the zoom.
 */
using UnityEngine;

public class Scene_12_zoom_robot : ZoomSceneTall {
	public const string GS_TANK_ROBOT_REPAIRED = "12_tank_robot_repaired";
	public const string GS_TANK_ROBOT_PROPELLER_REMOVED = "12_tank_robot_propeller_removed";
	public const string GS_TANK_ROBOT_PROPELLER_INSTALLED = "12_tank_robot_propeller_installed";

	[SerializeField] private ActiveZone m_zoneUseWrench;
	[SerializeField] private ActiveZone m_zonePickPropeller;
	[SerializeField] private ActiveZone m_zonePutPropeller;
	[SerializeField] private ActiveZone m_zoneNut;
	[SerializeField] private ActiveZone m_zoneUseWrench2;
	[SerializeField] private CompositionSequence m_anim_GaykaNagivlyaem6;
	[SerializeField] private CompositionSequence m_anim_GaykaZakruchivaem2;
	[SerializeField] private CompositionSequence m_anim_OdevaemPropeller5;
	[SerializeField] private CompositionSequence m_anim_otkruchivaemBolt3;
	[SerializeField] private CompositionSequence m_anim_SnimaemPropeller4;


	public override void Awake() {
		base.Awake();

		Debug.Log("startLoc24");
		// Every step animation starts hidden except the bolt one, which is only stopped, since it
		// is the first step's picture.
		m_anim_GaykaNagivlyaem6.StopAndHide();
		m_anim_GaykaZakruchivaem2.StopAndHide();
		m_anim_OdevaemPropeller5.StopAndHide();
		m_anim_SnimaemPropeller4.StopAndHide();
		m_anim_otkruchivaemBolt3.Stop();
		// Only the first wrench zone is left clickable; each later zone is revealed by the step
		// before it.
		m_zonePickPropeller.Hide();
		m_zonePutPropeller.Hide();
		m_zoneNut.Hide();
		m_zoneUseWrench2.Hide();
	}


	public override void Start() {
		base.Start();

		ShowTipOnClick(m_zoneUseWrench, "12_robot_need_wrench1");

		AddApplyToolTask("05_wrench", m_zoneUseWrench, task => {
			// Only this step drops the active tool, and only when the inventory panel instance
			// exists.
			if(InventoryPanel.instance != null) InventoryPanel.instance.DropActiveTool();
			m_zoneUseWrench.Hide();

			if(!task.complete){
				m_anim_otkruchivaemBolt3.Play(); 
				AudioSystem.PlaySound("12/12_otkruchevaem_slom_vint", false);

				// The next step is prepared only when the unscrew animation ends: this one hides,
				// the propeller-removal animation is shown stopped, and only then does the pick
				// zone appear, so it can't be clicked mid-animation.
				m_anim_otkruchivaemBolt3.onFinish = (fin) => {
					m_anim_otkruchivaemBolt3.StopAndHide();
					m_anim_SnimaemPropeller4.Show();
					m_anim_SnimaemPropeller4.Stop();
					m_zonePickPropeller.Show();
				};
			}
			else {
				m_anim_otkruchivaemBolt3.StopAndHide();
					m_anim_SnimaemPropeller4.Show();
					m_anim_SnimaemPropeller4.Stop();
					m_zonePickPropeller.Show();
			}
		});

		AddTriggerTask(m_zonePickPropeller, task => {
			m_zonePickPropeller.Hide();
			// The removed flag is set at the start of the step, before the animation, and SetIfNot
			// leaves it unchanged on a repeat run.
			GameState.SetIfNot(GS_TANK_ROBOT_PROPELLER_REMOVED);

			if(!task.complete){
				m_anim_SnimaemPropeller4.Play(); 
				AudioSystem.PlaySound("12/12_snemaem_slom_vint", false);

				m_anim_SnimaemPropeller4.onFinish = fin => {
					m_anim_SnimaemPropeller4.StopAndHide();
					m_anim_OdevaemPropeller5.Show();
					m_anim_OdevaemPropeller5.Stop(); 
					m_zonePutPropeller.Show();
				};
			}
			else{
				m_anim_SnimaemPropeller4.StopAndHide();
				m_anim_OdevaemPropeller5.Show();
				m_anim_OdevaemPropeller5.Stop(); 
				m_zonePutPropeller.Show();
			}
		});

		ShowTipOnClick(m_zonePutPropeller, "12_robot_need_propeller");

		AddApplyToolTask("04_propeller", m_zonePutPropeller, task => {

			m_zonePutPropeller.Hide();
			GameState.SetIfNot(GS_TANK_ROBOT_PROPELLER_INSTALLED);

			if(!task.complete){
				m_anim_OdevaemPropeller5.Play(); 
				AudioSystem.PlaySound("12/12_stavim_vint", false);

				m_anim_OdevaemPropeller5.onFinish = fin => {
					m_anim_OdevaemPropeller5.StopAndHide();
					m_anim_GaykaNagivlyaem6.Show();
					m_anim_GaykaNagivlyaem6.Stop();
					m_zoneNut.Show();
				};
			}
			else {
				m_anim_OdevaemPropeller5.StopAndHide();
					m_anim_GaykaNagivlyaem6.Show();
					m_anim_GaykaNagivlyaem6.Stop();
					m_zoneNut.Show();
			}
		}, false);

		AddTriggerTask(m_zoneNut, task => {
			m_zoneNut.Hide();

			if(!task.complete){
				m_anim_GaykaNagivlyaem6.Play(); 
				AudioSystem.PlaySound("12/12_stavim_gaiku", false);

				m_anim_GaykaNagivlyaem6.onFinish = fin => {
					m_anim_GaykaNagivlyaem6.StopAndHide();
					m_anim_GaykaZakruchivaem2.Show();
					m_anim_GaykaZakruchivaem2.Stop();
					m_zoneUseWrench2.Show();
				};
			}
			else {
					m_anim_GaykaNagivlyaem6.StopAndHide();
					m_anim_GaykaZakruchivaem2.Show();
					m_anim_GaykaZakruchivaem2.Stop();
					m_zoneUseWrench2.Show();
			}
		});

		ShowTipOnClick(m_zoneUseWrench2, "12_robot_need_wrench2");

		AddApplyToolTask("05_wrench", m_zoneUseWrench2, task => {
			m_zoneUseWrench2.Hide();
			if(!task.complete){
				m_anim_GaykaZakruchivaem2.Play(); 
				AudioSystem.PlaySound("12/12_zakruchevaem_gaiku", false);
				

				// The repaired flag is set and the zoom disabled only after the tightening
				// animation ends.
				m_anim_GaykaZakruchivaem2.onFinish = fin => {

					GameState.SetIfNot(GS_TANK_ROBOT_REPAIRED);
					Disable();
				};
			}
			else {
				m_anim_GaykaZakruchivaem2.Rewind(true);
					GameState.SetIfNot(GS_TANK_ROBOT_REPAIRED);
					Disable();
			}

			
		}, false);
	}


	public override void OnLeave() {
		base.OnLeave();
	}


	public override void ValidateLayers() {
		base.ValidateLayers();
	}
}
