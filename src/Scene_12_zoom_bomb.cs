/*
 * Runs the bomb close-up. The nitrogen balloon freezes the gears, which sets GS_FUZE_FROZEN and
 * "frozen_bomb_on" and reveals the fuze zone. Taking the fuze sets GS_FUZE_GET, adds the "12_fuze"
 * tool and closes the zoom through Disable. The tank scene reads GS_FUZE_GET to show the wires and
 * "frozen_bomb_on" to show frost. Start swaps the tank's detonator loop for the zoom's loops, and
 * the tank's OnZoomClose swaps them back.
 */
using UnityEngine;

public class Scene_12_zoom_bomb : ZoomSceneTall
{
	public const string GS_FUZE_FROZEN = "11_zoom_bomb_fuze_frozen";
	public const string GS_FUZE_GET = "11_zoom_bomb_fuze_get";
	
	[SerializeField] ActiveZone m_zoneFuze;
	[SerializeField] ActiveZone m_zoneApplyBalloon;
	[SerializeField] ActiveZone m_zoneTipFuze;
	
	
	[SerializeField] Sprite m_layerFuze;
	
	[SerializeField] CompositionSequence m_animApplyBallon;
	[SerializeField] CompositionSequence m_animGearsIdle;
	[SerializeField] CompositionSequence m_animLightIdle;
	[SerializeField] CompositionSequence m_bombLight5;
	[SerializeField] CompositionSequence m_animBomb;
	
	public override void Awake()
	{
		base.Awake();
		
		// The tank is the return target for this zoom.
		m_returnLocationID = "12_tank";
		
		m_zoneFuze.Hide();
		
		m_animApplyBallon.Stop();
		m_animBomb.Stop();
	}
	public override void Start()
	{
		base.Start();
		AudioSystem.StopSound ("12/12_detonator_sound");
		AudioSystem.PlaySound("12/12_detonator_sound_zoom",true);
		AudioSystem.PlaySound ("12/12_clock_mech_idle",true);
		
		ShowTipOnClick (m_zoneApplyBalloon, "12_zoom_bomb_gears_click");
		ShowTipOnClick (m_zoneTipFuze, "12_zoom_bomb_detonator_click");
		
		AddApplyToolTask("11_balloon_nitrogen", m_zoneApplyBalloon, delegate(Task task) 
		{			
			m_zoneApplyBalloon.Hide();
			// The fresh path plays the freeze animation and reveals the fuze when it ends. The
			// completed path stops the same loops and jumps straight to the frozen state.
			if(!task.complete)
			{
				GameState.SetIfNot(GS_FUZE_FROZEN);
				
				m_animLightIdle.StopAndHide();
				m_bombLight5.StopAndHide();
				m_animApplyBallon.Play();
				AudioSystem.PlaySound("12/12_zamorozka",false);
				
				m_animGearsIdle.Stop();
				AudioSystem.StopSound("12/12_detonator_sound_zoom");
				GameState.SetIfNot("frozen_bomb_on");
				// Turning off cyclic before the rewind leaves the gears halted instead of looping.
				m_animGearsIdle.cyclic = false;
				AudioSystem.StopSound ("12/12_clock_mech_idle");
				
				m_animGearsIdle.Rewind(false);
				
				m_animApplyBallon.onFinish += delegate(CompositionSequence finish) 
				{
					m_zoneTipFuze.Hide();
					m_zoneFuze.Show();
				};
			}
			else
			{
				GameState.SetIfNot(GS_FUZE_FROZEN);
				
				m_animLightIdle.StopAndHide();
				m_bombLight5.StopAndHide();
				m_animGearsIdle.Stop();
				AudioSystem.StopSound ("12/12_clock_mech_idle");
				AudioSystem.StopSound("12/12_detonator_sound_zoom");
				m_animGearsIdle.cyclic = false;
				m_animGearsIdle.Rewind(false);
				m_animApplyBallon.Rewind(true);
				m_zoneTipFuze.Hide();
				m_zoneFuze.Show();
			}
		}, false);
		
		AddTriggerTask(m_zoneFuze, delegate(Task task) {
			m_zoneFuze.Hide();
			// The flag is set before either branch, so revalidating the tank shows the wires even
			// if the zoom closes early.
			GameState.SetIfNot(GS_FUZE_GET);
			if(!task.complete)
			{
				m_animBomb.Play();
				AudioSystem.PlaySound("12/12_pick_detonator",false);
				m_animBomb.onFinish += delegate(CompositionSequence finish) 
				{
					// After the found-tool screen, the inventory reloads and the zoom closes.
					ToolFoundScreen.Show(Tools.Add ("12_fuze"),delegate(ToolFoundScreen tfs) { InventoryPanel.Reload(true); Disable(); });
				};
			}
			else
			{
				m_animBomb.Rewind (true);
				// On replay, the fuze is added only if it is not already held; otherwise the zoom
				// just closes.
				if (!Tools.Have ("12_fuze"))
				{
					ToolFoundScreen.Show(Tools.Add ("12_fuze"),delegate(ToolFoundScreen tfs) { InventoryPanel.Reload(true); Disable(); });
				}
				else
				{
					Disable();
				}
			}
			
		}, Cursor.Type.HandAnimated);
	}
}
