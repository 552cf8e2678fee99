/*
 * Runs the enterpot location: it links to the theater, the roofs, three zooms and a mini-game,
 * sets up find-tool tasks, and drives a rope that can be applied and taken back any number of
 * times. Applying the rope reveals the door lock, the mechanism zoom and the second skull. Taking
 * it hides them again, and each side rebuilds the other's task through RevertTask. ValidateLayers
 * reads game-state flags set by the zoom scenes (pipe clamps, chest, perfocard) to update sprites
 * and animations, and it runs again whenever a zoom closes. Door opening starts only with the rope
 * applied and the perfocard used, and an open door completes the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_28_enterpot : QuestScene	// explore
{
	[SerializeField] private ActiveZone m_zonePortalBack;
	[SerializeField] private ActiveZone m_zoneZoomChest;
	[SerializeField] private ActiveZone m_zoneZoomPipes;
	
	[SerializeField] private ActiveZone m_zoneFindRope1;
	[SerializeField] private ActiveZone m_zoneFindRope2;
	[SerializeField] private ActiveZone m_zoneFindRope3;
	[SerializeField] private ActiveZone m_zoneZoomDoorLock;
	[SerializeField] private ActiveZone m_zonePortal27Roofs;

	[SerializeField] private ActiveZone m_zoneApplyRope;
	[SerializeField] private ActiveZone m_zoneGetRope;
	[SerializeField] private ActiveZone m_zoneFindSkull2;

	[SerializeField] private ActiveZone m_zoneZoomAgregat;
	[SerializeField] private ActiveZone m_zoneFindCrossbowBase;

	[SerializeField] private Sprite m_layerRope1;
	[SerializeField] private Sprite m_layerRope2;
	[SerializeField] private Sprite m_layerRope3;
	[SerializeField] private Sprite m_layerScull2;

	[SerializeField] private Sprite m_lamp1;
	[SerializeField] private Sprite m_lamp2;

	// chest zoom layers
	[SerializeField] private GameContainer m_layerChestClosed;
	[SerializeField] private Sprite m_layerChestOpened;
	[SerializeField] private Sprite m_layerSkull;

	//doorlock layers
	[SerializeField] private Sprite m_zoom335;
	[SerializeField] private Sprite m_zoom324;

	[SerializeField] private Sprite m_layerCrossbowBase;

	[SerializeField] private CompositionSequence m_verevka3;
	
	[SerializeField] private CompositionSequence m_nasekomie12;
	[SerializeField] private CompositionSequence m_nasekomie23;
	[SerializeField] private CompositionSequence m_nasekomie34;
	[SerializeField] private CompositionSequence m_nasekomie45;
	[SerializeField] private CompositionSequence m_par11;
	[SerializeField] private CompositionSequence m_par26;
	[SerializeField] private CompositionSequence m_par37;
	[SerializeField] private CompositionSequence m_par48;
	[SerializeField] private CompositionSequence m_par59;
	[SerializeField] private CompositionSequence m_par610;
	[SerializeField] private CompositionSequence m_dver7;

	private ApplyToolTask m_applyRopeTask;
	private TriggerTask m_findRopeTask;
	private FindToolTask m_findSkullTask;

	/// <summary>
	/// Set while the rope hangs in place and removed when it is taken back. The door-open flag is
	/// set when the door animation finishes, and from then on it keeps the door open in every later
	/// ValidateLayers.
	/// </summary>
	public const string GS_ENTERPOT_ROPE_ON = "28_enterpot_rope_on";
	public const string GS_ENTERPOT_DOOR_OPEN = "28_enterpot_door_open";

	private List<string> randomMusic = new List<string>() {
		"track02",
		"track101",
		"track103",
		"track104",
		"track105"
	};
	
	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "26_theater";
		CreateLevelLink(m_zonePortalBack, "26_theater", Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomChest, "28_zoom_chest");
		CreateZoomLink(m_zoneZoomPipes, "28_zoom_pipes");
		CreateZoomLink(m_zoneZoomDoorLock, "28_zoom_door_lock");
		CreateMGLink(m_zoneZoomAgregat, "28_mg_secret", Cursor.Type.Zoom);
		CreateLevelLink(m_zonePortal27Roofs, "27_roofs", Cursor.Type.MoveRight);

		// What the rope reveals starts hidden here. The apply-rope callback shows it, whether the
		// task is completed fresh or its callback runs for an already complete task.
		m_verevka3.Hide();

		m_lamp1.Hide();

		m_zoom335.Hide();
		m_zoneGetRope.Hide();

		m_zoneZoomAgregat.Hide();
		m_zoneFindSkull2.Hide();
		m_zonePortal27Roofs.Hide();

		m_zoneZoomDoorLock.Hide();
		m_dver7.Stop();

		m_layerChestOpened.Hide();
		m_layerSkull.Hide();
		Debug.Log("startLoc28");
	}

	public override void Start()
	{
		base.Start ();
		AudioSystem.PlayMusic("track103", randomMusic);
		// mq_28_need_to_solve_secret is the same key the pipes zoom sets to true once every clamp
		// is installed.
		GlobalHint.RegisterMiniQuestInfo(this.name, m_zoneZoomAgregat.name, "mq_28_need_to_solve_secret", true);
		AddFindToolTask("26_rope_part#1", m_layerRope1.gameObject, m_zoneFindRope1,
		                delegate(Task task) {
			Scene_26_theater.CheckRopePieces();
		});
		
		AddFindToolTask("26_rope_part#2", m_layerRope2.gameObject, m_zoneFindRope2,
		                delegate(Task task) {
			Scene_26_theater.CheckRopePieces();
		});
		
		AddFindToolTask("26_rope_part#3", m_layerRope3.gameObject, m_zoneFindRope3,
		                delegate(Task task) {
			Scene_26_theater.CheckRopePieces();
		});

		AddFindToolTask("28_crossbow_base", m_layerCrossbowBase.gameObject, m_zoneFindCrossbowBase,
		                delegate(Task task) 
		                {
		});
		
		// Kept so the rope callbacks can show the second skull zone only while this task is
		// unfinished. No completion callback is needed.
		m_findSkullTask = AddFindToolTask("26_skull#2", m_layerScull2.gameObject, m_zoneFindSkull2, null);
		
		PlayRandomAnimation(m_nasekomie12, new Vector2(4f, 15f));
		PlayRandomAnimation(m_nasekomie23, new Vector2(4f, 15f));
		PlayRandomAnimation(m_nasekomie34, new Vector2(4f, 12f));
		PlayRandomAnimation(m_nasekomie45, new Vector2(4f, 12f));

		// Order matters. AddApplyRope runs first, so if its callback fires here, m_findRopeTask is
		// still null and no revert happens. AddFindRope then registers the take-back trigger.
		AddApplyRope();
		AddFindRope();
		ValidateLayers();
	}

	void AddApplyRope()
	{
		// RevertTask rebuilds this task each time the rope is taken back, so the two tasks
		// alternate: applying re-adds the take trigger, and taking re-adds this apply task.
		ShowTipOnClick(m_zoneApplyRope, "28_rope_need");
		m_applyRopeTask = AddApplyToolTask("26_rope_full", m_zoneApplyRope,
		                                   delegate(Task task)
		{
			m_verevka3.Show();
			
			// The sound plays only when the task was not already complete. The visibility changes
			// below run in either case.
			if(!task.complete) AudioSystem.PlaySound("28/28_rope");
			m_zoneApplyRope.Hide();
			
			// The rope can be taken back only while 26_zoom_tribune_disabled is unset.
			if(!GameState.Has("26_zoom_tribune_disabled"))
			{
				m_zoneGetRope.Show();
			}
			
			m_zoneZoomDoorLock.Show();
			
			// The mechanism zoom appears only after the pipes are finished and while the perfocard
			// is not yet in the inventory.
			if(GameState.Has("28_pipes_finish") && !Tools.Have("28_perfocard"))
			{
				m_zoneZoomAgregat.Show();
			}
			
			if(m_findSkullTask != null && !m_findSkullTask.complete)
			{
				m_zoneFindSkull2.Show();
			}
			
			Debug.Log("вернули трос");
			GameState.SetIfNot(GS_ENTERPOT_ROPE_ON);
			ValidateLayers();

			if(m_findRopeTask != null) 
			{
				// Clears the take-back task's saved state and click handler and registers a new
				// one, so the rope can be taken again.
				RevertTask(m_findRopeTask, AddFindRope);
			}
		});
	}

	void AddFindRope()
	{
		// Uses an animated hand cursor. The callback undoes everything the apply callback showed
		// and re-adds the apply task.
		m_findRopeTask = AddTriggerTask(m_zoneGetRope, 
		                          delegate(Task task) {
		                                    m_zoneGetRope.Hide();
		                                    m_zoneApplyRope.Show();
		                                    m_verevka3.Hide();

			                                m_zoneZoomDoorLock.Hide();
											m_zoneFindSkull2.Hide();
											m_zoneZoomAgregat.Hide();
											
			                                if(m_applyRopeTask != null) 
			                                {
				                                RevertTask(m_applyRopeTask, AddApplyRope);
			                                }

											// On a fresh take, the full rope goes back to the
											// inventory with its state set to 1 and the found
											// screen is shown. The inventory reloads when that
											// screen closes.
											if(!task.complete)
											{
												AudioSystem.PlaySound("28/28_rope");
												Tool tool = Tools.Get("26_rope_full");
												tool.state = 1;
												ToolFoundScreen.Show(Tools.Add("26_rope_full"), delegate(ToolFoundScreen obj) 
												{
													InventoryPanel.Reload(true);
												});
											}
											
											GameState.Remove(GS_ENTERPOT_ROPE_ON);
											Debug.Log("взяли трос");
											ValidateLayers();
		                           }, Cursor.Type.HandAnimated);
	}
	
	/// <summary>
	/// Called from Start, from both rope callbacks and after each zoom closes, so every check here
	/// has to be safe to repeat.
	/// </summary>
	public override void ValidateLayers()
	{
		base.ValidateLayers();
		
		// Clamp flags 0 to 5 come from the pipes zoom. Each one stops and hides its matching steam
		// animation, from m_par11 for clamp 0 to m_par610 for clamp 5.
		if(GameState.Has("28_zoom_pipes_clamp_0_installed"))
		{
			m_par11.StopAndHide();
		}
		
		if(GameState.Has("28_zoom_pipes_clamp_1_installed"))
		{
			m_par26.StopAndHide();
		}
		
		if(GameState.Has("28_zoom_pipes_clamp_2_installed"))
		{
			m_par37.StopAndHide();
		}
		
		if(GameState.Has("28_zoom_pipes_clamp_3_installed"))
		{
			m_par48.StopAndHide();
		}
		
		if(GameState.Has("28_zoom_pipes_clamp_4_installed"))
		{
			m_par59.StopAndHide();
		}
		
		if(GameState.Has("28_zoom_pipes_clamp_5_installed"))
		{
			m_par610.StopAndHide();
		}
		
		if(GameState.Has("28_pipes_finish"))
		{
			m_lamp1.Show();
			m_lamp2.Hide();
		}
		
		// Needs the pipes finished, the rope applied, no perfocard held and the door still shut.
		// Taking the rope hides this zone again.
		if(GameState.Has("28_pipes_finish") && m_applyRopeTask != null && m_applyRopeTask.complete && !Tools.Have("28_perfocard") && !GameState.Has(GS_ENTERPOT_DOOR_OPEN))
		{
			m_zoneZoomAgregat.Show();
		}
		
		// The perfocard has been used in the lock zoom and the rope is in place. This plays the
		// door animation and sound, and when the animation finishes it sets the open flag and
		// shows the roofs portal.
		if(GameState.Has("28_door_lock_perfocard_used") && m_applyRopeTask != null && m_applyRopeTask.complete && !GameState.Has(GS_ENTERPOT_DOOR_OPEN))
		{
			m_zoom335.Hide();
			m_zoom324.Show();
			m_dver7.Play();
			AudioSystem.PlaySound("28/28_door_open");
			m_dver7.onFinish += delegate(CompositionSequence fin) {
				
				GameState.SetIfNot(GS_ENTERPOT_DOOR_OPEN);
				m_zonePortal27Roofs.Show();
			};
		}
		if(GameState.Has(GS_ENTERPOT_DOOR_OPEN))
		{
			// Once the door is open, it is shown through Rewind(true) instead of being played, the
			// roofs portal stays visible and the lock zoom is hidden.
			m_dver7.Rewind(true);
			m_zonePortal27Roofs.Show();
			m_zoneZoomDoorLock.Hide();
			Map.CompleteScene("28_enterpot");
		}

		if(GameState.Has("28_chest_skull_inserted"))
		{
			m_layerSkull.Show();
		}
		// The opened chest overrides the inserted-skull layer, because this block hides the skull
		// again.
		if(GameState.Has("28_chest_opened"))
		{
			m_layerChestOpened.Show();
			m_layerChestClosed.Hide();
			m_layerSkull.Hide();
		}
	}
	/// <summary>
	/// Undoes a completed task. It deletes the task's saved state by task name, drops it from
	/// activeTasks under its trigger's name and clears the trigger's click handler. Then it calls
	/// addTask to register a new task on the same zone.
	/// </summary>
	void RevertTask(TriggerTask task, System.Action addTask)
	{
		GameState.Remove(task.name);
		activeTasks.Remove(task.trigger.name);
		task.trigger.onMouseUp = null;
		addTask();
	}

	/// <summary>
	/// Same steps as above, for the apply-tool task.
	/// </summary>
	void RevertTask(ApplyToolTask task, System.Action addTask)
	{
		GameState.Remove(task.name);
		activeTasks.Remove(task.trigger.name);
		task.trigger.onMouseUp = null;
		addTask();
	}
	public override void OnLeave()
	{
		base.OnLeave();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// Zooms change game-state flags, so the location's layers are refreshed whenever one
		// closes.
		ValidateLayers();
	}

	public override Vector2? GlobalHintCandidate()
	{
		Vector2? candidate = null;
		// If the hint would point at the apply-rope zone while the rope can still be taken back
		// and the second skull is found, the zone is hidden for one more query. The
		// is_applytooltask_hinted flag is set and visited candidates are cleared, so another
		// target is returned. The zone is shown again before returning.
		if(!GameState.Has("26_zoom_tribune_disabled") && m_zoneApplyRope.visible
		   && base.GlobalHintCandidate() == m_zoneApplyRope.globalPos && m_findSkullTask.complete)
		{
			m_zoneApplyRope.Hide();
			GameState.Set("is_applytooltask_hinted", string.Empty);
			GlobalHint.ClearVisitedCandidates();
			candidate = base.GlobalHintCandidate();
			m_zoneApplyRope.Show();
		}
		else
		{
			candidate = base.GlobalHintCandidate();
		}
		return candidate;
	}

}
