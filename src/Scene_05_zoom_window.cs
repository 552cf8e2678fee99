/*
 * Zooms onto a window where the robot assistant must be used. Clicking the apply zone sets the
 * robot-run flags and disables the scene if the robot is active, or shows a tip if it is asleep.
 * While that zone is visible, the hint targets it and sets Scene.isHintOnRobot.
 */
using UnityEngine;

public class Scene_05_zoom_window : ZoomSceneTall {

		[SerializeField] ActiveZone m_zoneApplyJim;
		[SerializeField] ActiveZone m_zoneRobot;


			public override void Awake ()
			{
					base.Awake ();
					Debug.Log("startLoc05_zoom_window");
			}
			public override void Start ()
			{
					base.Start ();
					GameState.Set("05_zoom_window_need_apply_robot");

					m_zoneApplyJim.cursor = Cursor.Type.PunishIn;
					// Assigning with = replaces any click handler already attached to this zone. A
					// robot state other than Active or sleep does nothing.
					m_zoneApplyJim.onMouseClick = responder => {
						if(RobotAssistant.state == RobotAssistant.State.Active){
							GameState.Set("05_zoom_window_robot_zone_visible", false);
							GameState.Set("05_zoom_window_robot_run");
							Disable();
						}else if (RobotAssistant.state == RobotAssistant.State.sleep){
							ShowTip("05_need_Jim");
						}
					};	

					AddRobotTriggerTask(m_zoneRobot);

					RobotAssistant.ShowBackLightIfNeeded(this);
			}

			public override Vector2? GlobalHintCandidate ()
			{
					if(m_zoneApplyJim.visible){
						Scene.isHintOnRobot = true;
						return m_zoneApplyJim.globalPos;
					}
					return base.GlobalHintCandidate ();
		}
				
			public override void OnLeave ()
			{
					base.OnLeave ();
			}


			public override void ValidateLayers ()
			{
					base.ValidateLayers ();
			
					RobotAssistant.ShowBackLightIfNeeded(this);
			}

}
