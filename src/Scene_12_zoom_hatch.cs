/*
 * A round zoom over a hatch: clicking the valve zone opens the flaps, sets the
 * 12_zoom_hatch_need_apply_robot flag and swaps the valve zone for the Jim zone, the robot zone
 * and the handcuff-key layer. Clicking the Jim zone while the robot assistant is Active records
 * the robot run and disables the zoom; while it is Disabled, a tip is shown instead.
 * ValidateLayers and GlobalHintCandidate read that same flag and zone, so the robot backlight and
 * the hint follow the opened state.
 */
using UnityEngine;

public class Scene_12_zoom_hatch : ZoomSceneRound { 

	[SerializeField] private ActiveZone m_zoneValve;
	[SerializeField] private ActiveZone m_zoneApplyJim;
	[SerializeField] private ActiveZone m_zoneRobot;
	[SerializeField] private GameContainer m_layerHandcuffKey;
	[SerializeField] private Sprite m_layerValve;
	[SerializeField] private CompositionSequence m_flapsOpening2;



	public override void Awake() {
		base.Awake();

		m_returnLocationID = "12_tank";

		// Start state: only the valve can be clicked, and everything else appears once it is used.
		m_zoneValve.Show();
		m_zoneApplyJim.Hide();
		m_layerHandcuffKey.Hide();
		m_flapsOpening2.Stop();
		m_zoneRobot.Hide();
	}


	public override void Start() {
		base.Start();

		AddTriggerTask(m_zoneValve, click => {
			if(!click.complete){
				GameState.Set("12_zoom_hatch_need_apply_robot");
				m_flapsOpening2.Play(); 
				AudioSystem.PlaySound("12/12_shtorki_open", false);
				m_zoneApplyJim.Show();
				m_zoneRobot.Show();
				m_layerHandcuffKey.Show();
				m_zoneValve.Hide();
			}
			else{
				m_flapsOpening2.Show();
				m_flapsOpening2.Rewind(false);
				m_flapsOpening2.Rewind(true);
				m_zoneApplyJim.Show();
				m_zoneRobot.Show();
				m_layerHandcuffKey.Show();
				m_zoneValve.Hide();
			}
			RobotAssistant.ShowBackLightIfNeeded(this);
		}, Cursor.Type.HandAnimated);

		m_zoneApplyJim.cursor = Cursor.Type.PunishIn;
		m_zoneApplyJim.onMouseClick = responder => {
			if(RobotAssistant.state == RobotAssistant.State.Active){
				GameState.Set("12_zoom_hatch_apply_robot_zone_visible", false);
				GameState.Set("12_zoom_hatch_robot_run", true);
				Disable();
			}
			else if(RobotAssistant.state == RobotAssistant.State.Disabled){
				ShowTip("12_need_Jim");
			}
		};

		AddRobotTriggerTask(m_zoneRobot);

		ValidateLayers();
	}


	public override void ValidateLayers() {
		base.ValidateLayers();

		if(GameState.Has("12_zoom_hatch_need_apply_robot")){
			RobotAssistant.ShowBackLightIfNeeded(this);
		}
	}


	/// <summary>
	/// While the Jim zone is visible, the hint points there and is flagged as a robot hint.
	/// </summary>
	public override Vector2? GlobalHintCandidate() {
		if(m_zoneApplyJim.visible){
			Scene.isHintOnRobot = true;
			return m_zoneApplyJim.globalPos;
		}

		return base.GlobalHintCandidate();
	}
}
