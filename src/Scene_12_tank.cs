/*
 * Runs the tank location. Start sets up links and tasks, and ValidateLayers works out which
 * sprites, zones and sounds show from GameState flags. ValidateLayers runs at the end of Start,
 * after each zoom closes and when the four wires are all cut. Taking the fuze in the bomb zoom
 * makes the wires clickable. Cutting all four sets GS_BOMB_NEUTRAL, clicking the bomb sets
 * GS_BOMB_REMOVED and opens the hatch, and the robot task reveals the card zone. Clicking the card
 * gives the access card and loads the CS zoom, or ends the demo. Callbacks whose task is already
 * complete mostly skip animation and sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_12_tank : QuestScene
{
	public const string GS_BOMB_NEUTRAL = "12_tank_bomb_neutral";
	public const string GS_BOMB_REMOVED = "12_tank_bomb_removed";
	public const string GS_HANDCUFF_KEY_FOUND = "12_handcuff_key_found";
	
	[SerializeField] ActiveZone m_zoomBomb;
	[SerializeField] ActiveZone m_zoneHatch;
	[SerializeField] ActiveZone m_zoneBomb;
	[SerializeField] ActiveZone m_zoomHatch;
	[SerializeField] ActiveZone m_zonePortalBack;
	[SerializeField] ActiveZone[] m_zonesWire;
	[SerializeField] ActiveZone[] m_zonesWireTips;
	[SerializeField] ActiveZone m_zoneRobot;
	[SerializeField] ActiveZone m_zoneFindCard;
	[SerializeField] ActiveZone m_zoneZoom_CS;
	
	[SerializeField] Sprite m_frost;
	[SerializeField] Sprite m_bomb;
	[SerializeField] Sprite m_bombPart;
	[SerializeField] Sprite m_accessCard;
	[SerializeField] Sprite m_blackSquare;
	[SerializeField] Sprite m_lampBroken;
	[SerializeField] Sprite m_lamp3;
	/// <summary>
	/// Start reads entries 0 to 3 of this array, m_zonesWire and m_zonesWireTips, so each needs at
	/// least four serialized entries.
	/// </summary>
	[SerializeField] Sprite[] m_layerWireCut = new Sprite[1];
	
	[SerializeField] CompositionSequence m_bomb2;
	[SerializeField] CompositionSequence m_hatchOpening5;
	[SerializeField] CompositionSequence m_JimBackward;
	[SerializeField] CompositionSequence m_JimForward;
	[SerializeField] CompositionSequence m_JimBackward34;
	[SerializeField] CompositionSequence m_JimForward34;
	[SerializeField] CompositionSequence m_uletBomba3;
	
	/// <summary>
	/// Counts wire-task callbacks; the inventory cleanup runs only when it reaches exactly 4.
	/// </summary>
	byte m_countWireCut = 0;

	/// <summary>
	/// Holds the four wire tasks so the composite task below can fire once all of them are done.
	/// </summary>
	List<ApplyToolTask> m_taskList = new List<ApplyToolTask>();
	
	public override void Awake()
	{
		base.Awake ();
		
		m_returnLocationID = "11_water_tower";
		
		CreateFSZoomLink(m_zoneZoom_CS, "12_zoom_CS", Cursor.Type.MoveDown);
		CreateLevelLink(m_zonePortalBack, "11_water_tower", Cursor.Type.MoveDown);
		CreateZoomLink(m_zoomBomb, "12_zoom_bomb");
		CreateZoomLink(m_zoomHatch, "12_zoom_hatch");
		
		// Everything hidden here is shown again by ValidateLayers or by task callbacks once the
		// matching flag exists.
		m_zoneZoom_CS.Hide();
		m_zoomHatch.Hide();
		m_zoneHatch.Hide();
		m_zoneBomb.Hide();
		m_zoneRobot.Hide();
	
		m_hatchOpening5.Stop();
		m_frost.Hide();
		m_JimBackward.StopAndHide();
		m_JimForward.StopAndHide();
	
		m_JimBackward34.StopAndHide();
		m_JimForward34.StopAndHide();
	
		m_lampBroken.Hide();
		m_blackSquare.Hide();
		m_accessCard.Hide();
		m_zoneFindCard.Hide();
		m_uletBomba3.StopAndHide();
		foreach (Sprite layer in m_layerWireCut)
		{
			layer.Hide();
		}
		foreach (ActiveZone zone in m_zonesWire)
		{
			zone.Hide();
		}
		
	}
	public override void Start()
	{
	
		base.Start();
		AudioSystem.PlaySound("12/12_detonator_sound", true);		
		
		// The bomb goal is added only while the bomb is still live.
		if (!GameState.Has(GS_BOMB_NEUTRAL) && IngamePanel.instance != null)
		{
			IngamePanel.instance.AddGoal(4, 4, false);
		}
		
		if (GameState.Has("12_tank_way_open") && IngamePanel.instance != null)
		{
			IngamePanel.instance.CompleteGoal(5, 0);
			IngamePanel.instance.AddGoal(6, 0, false);
		}
		
		foreach (ActiveZone item in m_zonesWire)
		{
			ShowTipOnClick (item, "12_wires_click_2");
		}
		for (int i = 0; i < 4; i++)
		{
			// Copies the loop variable so each delegate keeps its own index. C# for-loop variables
			// are shared by closures, so without the copy every callback would see 4 and index
			// past the arrays.
			int count = i;
			ShowTipOnClick (m_zonesWireTips[count], "12_wires_click_1");
			m_taskList.Add (AddApplyToolTask ("09_nippers", m_zonesWire[count] , delegate(Task task) {
				m_layerWireCut[count].Show();
				// The cut sound plays only for a fresh cut, not when a completed task is replayed
				// on re-entry.
				if (!task.complete){AudioSystem.PlaySound("12/12_cut_the_wire",false);}
				m_zonesWire[count].Hide();
				m_countWireCut++;
				Debug.Log ("Wire cut:" + m_countWireCut);
				// After the fourth cut (counter 1, 2, 3, 4), the active nippers are dropped and
				// the inventory reloads. The neutral tip is skipped if the way into the tank is
				// already open.
				if (m_countWireCut == 4)
				{
					Debug.Log ("count=" + m_countWireCut);
					if (!GameState.Has("12_tank_way_open"))
					{
						ShowTip("12_bomb_neutral");
					}
					GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
					InventoryPanel.Reload (true);
				}
				
			}, true));
		}
		
		// Fires after all four wire tasks. Setting the flag and revalidating stops the detonator
		// loop, shows the bomb zone and hides the wires.
		MakeCompositeTask ("composite_task", m_taskList.ToArray()).onComplete += delegate(Task a)
		{
			GameState.SetIfNot(GS_BOMB_NEUTRAL);
			ValidateLayers();
		};
		
		// The first delegate receives the task and, if it is already complete, also clears the run
		// flag and shows the card, as the last delegate does on a fresh run. The sequences are
		// chosen by UI.wide. The third and fourth delegates show and hide the input blocker.
		AddRobotTriggerTask(
			m_zoneRobot,
			delegate(Task task)
			{
				m_zoneFindCard.Show();
				// Clearing this flag stops GlobalHintCandidate from pointing at the hatch.
				GameState.Remove ("12_zoom_hatch_need_apply_robot");
				m_zoomHatch.Hide ();
				m_zoomBomb.Hide ();
				m_zoneHatch.Hide ();
				m_zoneBomb.Hide ();
				if (task.complete)
				{
					GameState.Remove("12_zoom_hatch_robot_run");
					m_accessCard.Show ();
				}
			},
			UI.wide ? m_JimForward : m_JimForward34,
			UI.wide ? m_JimBackward : m_JimBackward34,
			delegate {
				
				PlaySound("10/fly_into_tube", false);
				m_inputBlocker.Show();
				IngamePanel.instance.HideReturnButton();
				AudioSystem.PlaySound("12/12_jim_loc_12", false);
			},
			delegate {
				
				GameState.Remove ("12_zoom_hatch_robot_run");
				m_accessCard.Show();
				m_inputBlocker.Hide();
				IngamePanel.instance.ShowReturnButtonIfNeeded(this);
			}
		);
		
		AddTriggerTask (
			m_zoneFindCard,
			delegate (Task trigger) {
				
				
				// A first find plays the Leonard movie and hands over the card when it ends. On a
				// completed task, the card is handed over at once without the movie.
				if (!trigger.complete)
				{
					GameState.SetIfNot (GS_HANDCUFF_KEY_FOUND);
					GameState.Set ("movie_unlock_" + 6, true);
					Movie movie1 = PlayMovie ("12_leonard", 18.0f, "12_leonard.srt", delegate {
						m_blackSquare.Show ();
						PlaySound ("12/12_leonard", false); 
						PlayVoice ("12/12_leonard_voice");
					});
					movie1.onFinish += delegate {
						StopSound ("12/12_leonard");
						AudioSystem.StopMusic ();
						AudioSystem.PlayInternoise ("12/12_internoise");
						// Have/Get/Add puts the access card in the inventory without adding it
						// twice.
						Tool tool = Tools.Have ("12_access_card") ? Tools.Get ("12_access_card") : Tools.Add ("12_access_card");
						// Freemium builds without a purchase end the demo here. Otherwise the CS
						// zoom loads, unless the way is already open.
						if (App.isFreemium && !App.isPurchased)
						{
							ShowEndDemo ();
						}
						else if (!GameState.Has("12_tank_way_open"))
						{
							App.LoadLevel("12_zoom_CS");
						}
					};
				}
				else
				{
					m_blackSquare.Show ();
					GameState.SetIfNot (GS_HANDCUFF_KEY_FOUND);
					Tool tool2 = Tools.Have ("12_access_card") ? Tools.Get ("12_access_card") : Tools.Add ("12_access_card");
					if (App.isFreemium && !App.isPurchased)
					{
						ShowEndDemo ();
					}
					else if (!GameState.Has("12_tank_way_open"))
					{
						App.LoadLevel("12_zoom_CS");
					}
				}
			}, 
			Cursor.Type.HandAnimated
		);
		
		AddTriggerTask (
			m_zoneBomb,
			delegate (Task task) {
				// A fresh removal animates the bomb away and starts the hatch opening only after
				// that animation finishes. The else branch jumps the hatch to its end state.
				if(!task.complete){
					m_zoneBomb.Hide();
					m_bomb.Hide();
					m_uletBomba3.ShowAndPlay();
					m_uletBomba3.FadeOut();
					if(IngamePanel.instance != null)
					{
						IngamePanel.instance.CompleteGoal(4,4);
					}
					
					m_uletBomba3.onFinish += delegate(CompositionSequence fin) {
						m_hatchOpening5.Play();
						AudioSystem.StopMusic();
						AudioSystem.PlayInternoise("12/12_internoise");
						AudioSystem.PlaySound("12/12_open_hatch", false);
					};
					
					// GS_BOMB_REMOVED makes later ValidateLayers calls rewind the hatch open and
					// show the hatch zone.
					GameState.SetIfNot(GS_BOMB_REMOVED);
					m_frost.Hide();
					m_zoomHatch.Show();
					foreach (Sprite layer in m_layerWireCut)
					{
						layer.Hide();
					}
				}
				else
				{
					m_zoneBomb.Hide();
					m_bomb.Hide();
					AudioSystem.StopMusic();
					AudioSystem.PlayInternoise("12/12_internoise");
					
					m_hatchOpening5.Rewind(false);
					m_hatchOpening5.Rewind(true);
					
					m_frost.Hide();
					m_zoomHatch.Show();
					foreach (Sprite layer in m_layerWireCut)
					{
						layer.Hide();
					}
				}
				
			},
			Cursor.Type.HandAnimated
		);
		
		ValidateLayers();
	}
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose (zoom);
		// Undoes the zoom's audio by stopping its loops and restarting the location's looping
		// detonator sound.
		AudioSystem.StopSound("12/12_clock_mech_idle");
		AudioSystem.StopSound("12/12_detonator_sound_zoom");
		AudioSystem.PlaySound("12/12_detonator_sound",true);
		AudioSystem.StopSound("12/12_zamorozka");
		
		// If a robot animation is visible and the run flag is absent or false, the robot is
		// reactivated through the panel. Otherwise the robot goes back to its panel icon. The flag
		// can exist with false, so its value is cast and checked.
		if ((IngamePanel.instance.m_animationRobotActive.visible || IngamePanel.instance.m_animationRobotTrue.visible)
			&& (!GameState.Has("12_zoom_hatch_robot_run") || !(bool)GameState.Get("12_zoom_hatch_robot_run")))
		{
			RobotAssistant.SetState(RobotAssistant.State.Active);
			IngamePanel.instance.ClickOnRobot(this);
		}
		else
		{
			IngamePanel.instance.m_animationRobotEnable.StopAndHide();
			IngamePanel.instance.ShowRobotAssistant();
		}
		
		ValidateLayers();
	}
	public override void ValidateLayers ()
	{
		base.ValidateLayers ();
		
		// Once the fuze is taken, the wires become cuttable and the tip zones are hidden. The
		// neutral check further down hides the wires again, so that check must stay after this
		// one.
		if (GameState.Has ("11_zoom_bomb_fuze_get"))
		{
			m_bomb2.Hide();
			m_bombPart.Hide();
			
			foreach (ActiveZone zone in m_zonesWire)
			{
				zone.Show();
			}
			foreach (ActiveZone zone in m_zonesWireTips)
			{
				zone.Hide();
			}
		}
		
		// The tip depends on SetIfNot's result, so it shows only on the visit that first sets the
		// flag.
		if(GameState.SetIfNot("12_first_visit",true))
		{
			ShowTip("12_first_visit");
		}
		
		if (GameState.Has("12_zoom_hatch_robot_run"))
		{
			// A pending robot run is resumed by feeding a synthetic click to the robot zone.
			m_zoneRobot.LeftMouseUp(Vector2.zero);
		}
		
		// A frozen but not yet neutral bomb shows frost and silences the detonator.
		if (GameState.Has("frozen_bomb_on") && !GameState.Has(GS_BOMB_NEUTRAL))
		{	m_frost.Show();
			m_bomb2.StopAndHide();
			AudioSystem.StopSound("12/12_detonator_sound");
		}
		
		if (GameState.Has(GS_BOMB_NEUTRAL))
		{
			AudioSystem.StopSound("12/12_detonator_sound");
			m_zoneBomb.Show();
			foreach (ActiveZone zone in m_zonesWire)
			{
				zone.Hide();
			}
		
		}
		else
		{
			// The music track plays only while the bomb is still live.
			AudioSystem.PlayMusic("track03");
		}
		
		if (GameState.Has(GS_BOMB_REMOVED))
		{
			// The hatch animation is jumped to its end rather than replayed.
			m_hatchOpening5.Rewind(true);
			AudioSystem.StopSound("12/12_detonator_sound");
			m_zoneHatch.Show();
		}
		
		if (GameState.Has(GS_HANDCUFF_KEY_FOUND))
		{
			m_accessCard.Hide();
			m_zoneFindCard.Hide();
		}
		
		// With the way open, the hatch zoom gives way to the CS zoom link and the lamp sprite is
		// swapped for the broken one.
		if (GameState.Has("12_tank_way_open"))
		{
			m_zoneZoom_CS.Show();
			m_zoomHatch.Hide();
			m_blackSquare.Hide();
			m_lampBroken.Show();
			m_lamp3.Hide();
		}
	}
	public override void OnLeave()
	{
		base.OnLeave ();
		// Stops the looping detonator sound that Start began, so it does not carry into the next
		// location.
		AudioSystem.StopSound("12/12_detonator_sound");
		AudioSystem.StopInternoise();
	}
	
	public override Vector2? GlobalHintCandidate()
	{
		// While the robot is still needed at the hatch, the global hint targets the hatch zone.
		if (GameState.Has("12_zoom_hatch_need_apply_robot"))
		{
			return m_zoneHatch.globalPos;
		}
		
		return base.GlobalHintCandidate();
	}
 	private void ShowEndDemo()
	{
		GenericPanel<InventoryPanel>.Hide();
		IngamePanel.Hide();
		// This is reached only for unpurchased freemium builds. The upsell flag is always set,
		// while the analytics event is logged only when SetIfNot sets its app-level flag, once per
		// app state.
		if (App.isFreemium && !App.isPurchased)
		{
			AppState.Set("upsell_reached", true);
			if (AppState.SetIfNot("0085_1st_run_appsell_show", true))
			{
				Debug.LogWarning("flurry event: 0085_1st_run_appsell_show");
				Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0085_1st_run_appsell_show", new Dictionary<string, string>
				{
					{
						"t_log_cal",
						App.LogCalTime()
					},
					{
						"t_log_play",
						App.LogPlayTime()
					}
				});
			}
		}
		if (IngamePanel.instance != null)
		{
			IngamePanel.instance.Destroy();
		}
		// The promo screen receives the CS zoom id.
		PromoScreen.Show("12_zoom_CS");
	}
}
