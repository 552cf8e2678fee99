/*
 * Runs the inside of the tank. The crowbar pulls off a grating and exposes the robot zoom. Once
 * the robot is repaired, Jim flies in and joins the interface. The robot task on m_zoneUseJim then
 * opens the hatch, sets GS_TANK_WAY_OPENED and shows the portal back to the tank. The first entry
 * plays a cutscene. ValidateLayers rebuilds the view from flags; it runs at the end of Start,
 * after the robot task finishes and after a zoom closes.
 */
using UnityEngine;

public class Scene_12_zoom_CS : QuestScene
{
	public const string GS_TANK_WAY_OPENED = "12_tank_way_open";
	public const string GS_TANK_CUTSCENE_PLAYED = "12_tank_cutscene_played";
	public const string GS_TANK_ROBOT_IN_INTERFACE = "12_tank_robot_in_interface";	
	
	[SerializeField] ActiveZone m_zoneUseCrowbar;
	[SerializeField] ActiveZone m_zoneUseJim;
	[SerializeField] ActiveZone m_zonePortalLoc12;
	[SerializeField] ActiveZone m_zoneZoomRobot;
	[SerializeField] ActiveZone m_zoneHatchTip;
	
	[SerializeField] Sprite m_bolt13;
	[SerializeField] Sprite m_bolt134;
	[SerializeField] Sprite m_cover8;
	[SerializeField] Sprite m_cover8_34;
	[SerializeField] Sprite m_blackSquare;
	
	
	[SerializeField] CompositionSequence m_Muraha3;
	[SerializeField] CompositionSequence m_Montirovka4;
	[SerializeField] CompositionSequence m_JimOpen_Luk9;
	[SerializeField] CompositionSequence m_jimInventar26;
	[SerializeField] CompositionSequence m_JimInventar17;
	[SerializeField] CompositionSequence m_boltPadaet5;
	[SerializeField] CompositionSequence m_fonLuchi1;
	[SerializeField] CompositionSequence m_jimInventar234;
	[SerializeField] CompositionSequence m_JimInventar134;
	[SerializeField] CompositionSequence m_JimOpen_Luk34;
		
	public override void Awake()
	{
		base.Awake ();
		
		// When no IngamePanel exists, the panel levels are loaded additively, with the inventory
		// level chosen by UI.wide. This lets the scene work when entered straight from the tank by
		// App.LoadLevel.
		if (IngamePanel.instance == null)
		{
			Application.LoadLevelAdditive(App.GetLevelName("ingame_panel"));
			Application.LoadLevelAdditive(UI.wide ? App.GetLevelName("inventory_panel") : App.GetLevelName("inventory_panel_small"));
			Application.LoadLevelAdditive(App.GetLevelName("symbol_ho_panel"));
		}
		
		
		Debug.Log ("startLoc12_zoom_CS");
		
		m_jimInventar26.StopAndHide();
		m_jimInventar234.StopAndHide();
		m_JimOpen_Luk9.StopAndHide();
		m_JimOpen_Luk34.StopAndHide();
		// Each Jim arrival animation and cover comes in a wide and a 3:4 variant; only the variant
		// for the current screen is left visible.
		if (UI.wide)
		{
			m_JimInventar17.Stop();
			m_JimInventar134.StopAndHide();
			m_cover8.Show();
		}
		else
		{
			m_JimInventar17.StopAndHide();
			m_JimInventar134.Stop();
			m_cover8_34.Show();
		}
		m_Montirovka4.Stop();
		m_boltPadaet5.Stop();
		
		m_bolt13.Hide();
		m_bolt134.Hide();
		m_blackSquare.Hide();
		m_fonLuchi1.StopAndHide();
	
		m_zonePortalLoc12.Hide();
		m_zoneZoomRobot.Hide();
		
		// Cleared on every entry; ValidateLayers sets it again if the robot is already in the
		// interface.
		GameState.Remove ("robot_in_panel");
		
		CreateZoomLink(m_zoneZoomRobot, "12_zoom_robot");
	}
	
	public override void Start()
	{
		base.Start();
		
		PlayRandomAnimation (m_Muraha3, new Vector2 (4.2f, 12.0f));
		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("12/12_loc_internoise_inside_tank");
		
		CreateLevelLink (m_zonePortalLoc12, "12_tank", Cursor.Type.MoveUp);
		
		ShowTipOnClick (m_zoneHatchTip, "12_hatch_tip");
		
		// The cutscene flag is set only 4.2 s after the movie ends (a 1.2 s fade plus a 3 s
		// timer), and only if the panel exists. Leaving before then replays the movie on the next
		// entry.
		if(!GameState.Has(GS_TANK_CUTSCENE_PLAYED))
		{
			IngamePanel.Hide();
			Movie movie = PlayMovie("12_bullet_out_1", 7.0f, delegate {
				PlaySound("12/12_bullet_out", false); 
			});
			movie.onFinish += delegate {
				
				IngamePanel.Show ();
				StopSound("12/12_bullet_out");
				m_blackSquare.ShowAndFadeIn ();
				AddTimer (1.2f, delegate(Timer timer) {
					
					m_blackSquare.FadeOutAndHide();
					ShowTip("12_after_tank_cutscene");
					AddTimer (3.0f, delegate(Timer timer2) {
						if (IngamePanel.instance != null)
						{
							IngamePanel.instance.CompleteGoal(4,0);
							IngamePanel.instance.CompleteGoal(4,2);
							IngamePanel.instance.AddGoal(5, 0, false);
							GameState.SetIfNot(GS_TANK_CUTSCENE_PLAYED);
						}
					});
				});
				
			};
		}
		
		ShowTipOnClick (m_zoneUseCrowbar, "12_CS_greed_tip");
		// On a completed task, the crowbar animation jumps to its end and the robot zoom link
		// shows at once. Otherwise the link appears only after the animation finishes.
		AddApplyToolTask("10_crowbar", m_zoneUseCrowbar, delegate(Task task) {
			m_zoneUseCrowbar.Hide();
			if (GenericPanel<InventoryPanel>.instance != null)
			{
				GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
			}
			if (!task.complete)
			{
				m_Montirovka4.Play();
				AudioSystem.PlaySound("12/12_otryvaem_reshotku",false);
				m_Montirovka4.onFinish += delegate(CompositionSequence fin) {
					
					m_zoneZoomRobot.Show();
				};
			}
			else
			{
				m_Montirovka4.Rewind(true);
				m_zoneZoomRobot.Show();
			}
		}, true);
		
		m_zoneUseJim.onMouseClick += delegate(MouseResponder click) {
			// Clicking the hole while the robot is deactivated just shows a tip.
			if(RobotAssistant.state == RobotAssistant.State.Deactive){
				ShowTip("12_hole_tip");
			}
		};
		
		// The last delegate records that the way is open, removes both covers and revalidates,
		// which also stops the Jim arrival animations.
		AddRobotTriggerTask(
			m_zoneUseJim,
			delegate(Task task) {
				m_zoneUseJim.Hide();
				m_fonLuchi1.ShowAndPlay();
				Debug.Log ("lets go");
			},
			
			UI.wide ? m_JimOpen_Luk9 : m_JimOpen_Luk34,
			UI.wide ? m_jimInventar26 : m_jimInventar234,
			delegate(){
				AudioSystem.PlaySound("12/12_jmy_letit otkryt_luk",false);
				m_inputBlocker.Show();
				Debug.Log ("lets go222222");
			},
			delegate{
				m_inputBlocker.Hide();
				m_fonLuchi1.ShowAndPlay();
				m_zonePortalLoc12.Show();
				GameState.SetIfNot(GS_TANK_WAY_OPENED);
				m_cover8.Hide();
				m_cover8_34.Hide();
				ValidateLayers ();
			}
		);
		ValidateLayers ();
	}
	
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose (zoom);
		ValidateLayers ();
	}
	
	public override void OnLeave()
	{
		base.OnLeave ();
		AudioSystem.StopInternoise();
	}
	
	public override void ValidateLayers ()
	{

		base.ValidateLayers ();
		
		RobotAssistant.ShowBackLightIfNeeded(this);
		
		// A repaired robot not yet in the interface plays the arrival animation for the current
		// screen. Its onFinish sets GS_TANK_ROBOT_IN_INTERFACE, so later calls skip this branch.
		if (GameState.Has("12_tank_robot_repaired") && !GameState.Has(GS_TANK_ROBOT_IN_INTERFACE))
		{
		
			if (UI.wide)
			{
				m_boltPadaet5.StopAndHide();
				
				m_JimInventar17.Play();
				AudioSystem.PlaySound("12/12_jmy_priletaet",false);
				m_JimInventar17.onFinish += delegate(CompositionSequence jim_repaired) {
					m_zoneUseJim.Show();
					GameState.SetIfNot(GS_TANK_ROBOT_IN_INTERFACE);
					m_JimInventar17.StopAndHide();
					GameState.SetIfNot ("robot_in_panel", true);
					RobotAssistant.SetState(RobotAssistant.State.Deactive);
					IngamePanel.instance.ShowRobotAssistant();
					RobotAssistant.ShowBackLightIfNeeded (this);
				};
			}
			else
			{
				m_boltPadaet5.StopAndHide();
				
				m_JimInventar134.Play();
				AudioSystem.PlaySound("12/12_jmy_priletaet",false);
				m_JimInventar134.onFinish += delegate(CompositionSequence jim_repaired) {
					m_zoneUseJim.Show();
					GameState.SetIfNot(GS_TANK_ROBOT_IN_INTERFACE);
					m_JimInventar134.StopAndHide();
					GameState.SetIfNot ("robot_in_panel", true);
					RobotAssistant.SetState(RobotAssistant.State.Deactive);
					IngamePanel.instance.ShowRobotAssistant();
					RobotAssistant.ShowBackLightIfNeeded (this);
				};
			}
		}
		
		if (GameState.Has(GS_TANK_WAY_OPENED))
		{
			m_cover8.Hide ();
			m_cover8_34.Hide ();
			m_zonePortalLoc12.Show();
			m_JimInventar17.StopAndHide();
			m_JimInventar134.StopAndHide();
		}
		
		if (GameState.Has ("12_tank_robot_propeller_removed"))
		{
			m_boltPadaet5.StopAndHide();
		}
		
		// The bolt shows only while the propeller is installed and the hatch is still closed.
		if (GameState.Has("12_tank_robot_propeller_installed") && !GameState.Has(GS_TANK_WAY_OPENED))
		{
			if (UI.wide)
			{
				m_bolt13.Show();
			}
			else
			{
				m_bolt134.Show();
			}
		}
		
		// Re-applied on each call so the panel robot stays deactivated and visible after panels
		// reload or a zoom closes.
		if (GameState.Has(GS_TANK_ROBOT_IN_INTERFACE))
		{
			GameState.SetIfNot ("robot_in_panel", true);
			RobotAssistant.SetState(RobotAssistant.State.Deactive);
			if (IngamePanel.instance != null)
			{
				IngamePanel.instance.ShowRobotAssistant();
			}
			RobotAssistant.ShowBackLightIfNeeded (this);
			m_JimInventar134.StopAndHide();
			m_JimInventar17.StopAndHide();
		}
	}
	
	public override Vector2? GlobalHintCandidate()
	{
		// The hint targets the robot only while its zone is usable, and it flags the hint as
		// robot-related.
		if (GameState.Has(GS_TANK_ROBOT_IN_INTERFACE) && m_zoneUseJim.visible)
		{
			Scene.isHintOnRobot = true;
			return m_zoneUseJim.globalPos;
		}
		
		return base.GlobalHintCandidate();
	}
}
