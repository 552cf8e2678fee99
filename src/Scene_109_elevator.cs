/*
 * Runs a three-floor elevator location. Awake links the exits and hides the lights and floor
 * buttons, while Start registers the glove and key tasks, reads the saved floor and shows that
 * floor's resting frame and exits. The floor buttons appear only once ValidateLayers finds the
 * fuse state, and that check runs again whenever a zoom closes. A button press goes through
 * MoveToFloor, which chains the door-close, travel and door-open animations through onFinish
 * handlers and then rebuilds the buttons and zones. currentFloor is shared by all of these and
 * saved to GameState, so the floor survives a reload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_109_elevator : QuestScene
{
	#region Fields
	[SerializeField]
	private ActiveZone m_zonePortal107;
	[SerializeField]
	private ActiveZone m_zonePortal110;
	[SerializeField]
	private ActiveZone m_zonePortal_HO;
	[SerializeField]
	private ActiveZone m_zoneZoomPult;
	[SerializeField]
	private ActiveZone m_zoneApplyKey;
	[SerializeField]
	private List<ActiveZone> m_zoneDigit;
	[SerializeField]
	private ActiveZone m_zoneApplyGloves;
	[SerializeField]
	private List<Sprite> m_closedDoorSprites;
	[SerializeField]
	private Sprite m_doorClose6;
	[SerializeField]
	private Sprite m_sprite_Gloves;
	[SerializeField]
	private CompositionSequence m_animCloseDoor, m_animOpenDoor, m_anim_openLock;
	[SerializeField]
	private List<CompositionSequence> m_animElevator;
	[SerializeField]
	private List<CompositionSequence> m_animLightBlue;
	[SerializeField]
	private List<CompositionSequence> m_animLightRed;
	[SerializeField]
	private CompositionElement m_termit1, m_termit2;

	private ApplyToolTask m_applyKeyTask;

	/// <summary>
	/// One-based floor, 1 to 3. EnableButtons and MoveToFloor subtract one from it to index
	/// m_zoneDigit and m_animLightRed, and Start replaces it with the saved value.
	/// </summary>
	private int currentFloor = 1;

	private List<string> randomMusic = new List<string>()
	{
		"track02",
		"track01",
		"track103",
		"track104",
		"track105"
	};

	#endregion

	#region Unity lifecycle
	public override void Awake()
	{
		base.Awake();
		Debug.Log("startLoc109");

		CreateLevelLink(m_zonePortal107, "107_elevator_platform", Cursor.Type.MoveUp);
		CreateLevelLink(m_zonePortal110, "110_cave", Cursor.Type.MoveUp);
		
		CreateMGLink(m_zonePortal_HO, "109_ho", Cursor.Type.Zoom);
		CreateMGLink(m_zoneZoomPult, "109_mg_control_room", Cursor.Type.Zoom);
		m_returnLocationID = "107_elevator_platform";

		m_animOpenDoor.StopAndHide();
		m_animCloseDoor.StopAndHide();
		m_anim_openLock.StopAndHide();

		foreach(var anim in m_animLightBlue)
		{
			anim.StopAndHide();
		}

		foreach (var anim in m_animLightRed)
		{
			anim.StopAndHide();
		}

		// The floor buttons stay hidden until ValidateLayers calls EnableButtons.
		foreach (var zone in m_zoneDigit)
		{
			zone.Hide();
		}
	}

	public override void Start()
	{
		base.Start();

		PlayRandomAnimation(m_termit1, new Vector2(1.2f, 2));
		PlayRandomAnimation(m_termit2, new Vector2(1.2f, 2));

        AudioSystem.PlayInternoise("109/109_internoise");
		GlobalHint.RegisterMiniQuestInfo(this.name, m_zoneZoomPult.name, "mq_109_need_apply_fuze");

		AddFindToolTask("109_elastik_glove", m_sprite_Gloves.gameObject, m_zoneApplyGloves, delegate(Task task) { });
		ShowTipOnClick(m_zoneApplyKey, "109_need_key");
		m_applyKeyTask = AddApplyToolTask("110_key", m_zoneApplyKey, delegate(Task task)
		{
			m_zoneApplyKey.Hide();
			// The state is set before HideAllShit runs, because HideAllShit hides the closed-door
			// sprites only when this state exists.
			GameState.Set("109_elevator_key_task_complete");

			// If the task is not yet marked complete, the unlock animation plays with its sound;
			// otherwise only the closed-door sprites are hidden.
			if (!task.complete)
			{
				m_anim_openLock.ShowAndPlay();
				HideAllShit();

				AudioSystem.PlaySound("109/109_elevator_open_door");

				// Added with += rather than assigned, so other handlers on this sequence keep
				// running; when it ends, the sound stops and the sequence is hidden.
				m_anim_openLock.onFinish += (finish) =>
				{
					AudioSystem.StopSound("109/109_elevator_open_door");
					m_anim_openLock.StopAndHide();
				};
			}
			else
			{
				HideAllShit();
			}

			if (!GameState.Has("109_ho_part_solved"))
			{
				m_zonePortal_HO.Show();
			}
		});

		// The floor must be read before ValidateCurrentFloor runs, and m_applyKeyTask must already
		// be assigned, because on floor 2 that method checks whether the key task is complete.
		GetCurrentFloor();
		ValidateCurrentFloor();

		for (int i = 0; i < 3; i++)
		{
			// i is copied so each closure keeps its own index; button i sends the elevator to
			// floor i + 1.
			var digit = i;
			m_zoneDigit[i].onMouseClick = delegate(MouseResponder a)
			{
				AudioSystem.PlaySound("109/109_push_button");
				MoveToFloor(digit + 1);
			};
		}

		ValidateLayers();
	}

	public override void OnLeave()
	{
		base.OnLeave();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// Rechecked here so that enabling the fuse inside the control room zoom shows the buttons
		// at once.
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();

		if (GameState.Has("109_lift_pult_fuze_enabled"))
		{
			EnableButtons();
			m_zoneZoomPult.Hide();
		}
	}

	#endregion

	#region Internal logic

	private void GetCurrentFloor()
	{
		// The saved value defaults to 1 when missing and is parsed from its text. If parsing
		// fails, TryParse leaves currentFloor at 0, which matches no case in ValidateCurrentFloor.
		int.TryParse(GameState.Get("109_elevator_current_floor", 1).ToString(), out currentFloor);
		Debug.Log("currentFloor = " + currentFloor);
	}
	
	private void EnableButtons()
	{
		foreach (var anim in m_animLightBlue)
		{
			anim.ShowAndPlay();
		}
		
		foreach (var anim in m_animLightRed)
		{
			anim.StopAndHide();
		}

		foreach (var zone in m_zoneDigit)
		{
			zone.Show();
		}
		
		// The current floor's button is hidden and its red light played, so only another floor can
		// be chosen; on floor 2 this hides m_zoneDigit[1] and plays m_animLightRed[1].
		m_zoneDigit[currentFloor - 1].Hide();
		m_animLightRed[currentFloor - 1].ShowAndPlay();
	}

	private void MoveToFloor(int floorNum)
	{
		Debug.Log("moving to floor " + floorNum);
		// All buttons stay hidden for the whole trip, so no second move can start until
		// EnableButtons runs at the end.
		foreach (var zone in m_zoneDigit)
		{
			zone.Hide();
		}

		foreach (var anim in m_animLightRed)
		{
			anim.StopAndHide();
		}

		m_animLightRed[floorNum - 1].Show();

		// A move between floors 1 and 3 uses the three-level sound; a move between neighbouring
		// floors uses the two-level one.
		if ((currentFloor == 3 && floorNum == 1) || (currentFloor == 1 && floorNum == 3))
		{
			AudioSystem.PlaySound("109/109_elevator_three_level");
		}
		else
		{
			AudioSystem.PlaySound("109/109_elevator_two_level");
		}
		
		m_animCloseDoor.ShowAndPlay();
		HideAllShit();

		// Assigned with =, so each trip replaces the previous trip's handler instead of stacking
		// another.
		m_animCloseDoor.onFinish = delegate(CompositionSequence finish)
		{
			foreach (var anim in m_animElevator)
			{
				anim.StopAndHide();
			}

			// The index comes from the old floor and the target: 1→2 is 0, 1→3 is 1, 2→1 is 2, 2→3
			// is 3, 3→1 is 4, 3→2 is 5. Sequences 0, 2 and 4 also serve as the rewound resting
			// frames for floors 1, 2 and 3. The index stays 0 when the target is the current
			// floor, which the buttons cannot request.
			int animNum = 0;
			switch (floorNum)
			{
				case 1:
					if(currentFloor == 2)
					{
						animNum = 2;
					}
					if(currentFloor == 3)
					{
						animNum = 4;
					}
				break;
				case 2:
					if(currentFloor == 1)
					{
						animNum = 0;
					}
					if(currentFloor == 3)
					{
						animNum = 5;
					}
				break;
				case 3:
					if(currentFloor == 1)
					{
						animNum = 1;
					}
					if(currentFloor == 2)
					{
						animNum = 3;
					}
				break;
			}

			// Updated only after the switch, which needs the old floor. It is saved immediately,
			// so a reload during travel starts on the new floor.
			currentFloor = floorNum;
			GameState.Set("109_elevator_current_floor", currentFloor);

			Debug.Log("playing animation");
			m_animElevator[animNum].ShowAndPlay();
			HideAllShit();

			// When travel ends, the close-door sequence is hidden, the open-door sequence replays
			// from the start, and the buttons and zones are rebuilt. ValidateCurrentFloor then
			// stops this travel sequence and shows the resting frame.
			m_animElevator[animNum].onFinish = delegate(CompositionSequence finishMove)
			{
				m_animCloseDoor.StopAndHide();
				m_animOpenDoor.Rewind(false);
				m_animOpenDoor.ShowAndPlay();

				EnableButtons();
				ValidateCurrentFloor();
			};
		};
	}

	private void HideAllZones()
	{
		m_zonePortal107.Hide();
		m_zonePortal_HO.Hide();
		m_zonePortal110.Hide();
		m_zoneApplyKey.Hide();
	}

	/// <summary>
	/// Does nothing until the key task state exists. After that, it is called after each animation
	/// is shown so the closed-door sprites stay hidden.
	/// </summary>
	private void HideAllShit()
	{
		if (GameState.Has("109_elevator_key_task_complete"))
		{
			foreach (var door in m_closedDoorSprites)
			{
				door.Hide();
			}
		}
	}

	/// <summary>
	/// Floor 1 shows the exit to 107 and floor 3 the exit to 110. Floor 2 offers the key zone until
	/// the key task is complete, then the hidden object portal until that part is solved.
	/// </summary>
	private void ValidateCurrentFloor()
	{
		foreach (var anim in m_animElevator)
		{
			anim.StopAndHide();
		}

		HideAllZones();

		switch (currentFloor)
		{
			case 1:
				m_animElevator[0].Show();
				m_animElevator[0].Rewind(false);
				m_zonePortal107.Show();
			break;
			case 2:
				m_animElevator[2].Show();
				m_animElevator[2].Rewind(false);
				
				if (m_applyKeyTask != null && !m_applyKeyTask.complete)
				{
					m_zoneApplyKey.Show();
				}
				else if(!GameState.Has("109_ho_part_solved"))
				{
					m_zonePortal_HO.Show();
				}
			break;
			case 3:
				m_animElevator[4].Show();
				m_animElevator[4].Rewind(false);
				m_zonePortal110.Show();
			break;
		}

		// if doors opened
		HideAllShit();
	}
	#endregion
	#region Global hints

	/// <summary>
	/// The checks run in order and the first match wins. Each returns the button of the floor to
	/// ride to and is skipped when the player is already there. Example: holding the key, key not
	/// yet applied, on floor 3, the second check returns m_zoneDigit[1], the floor 2 button. With
	/// the fuse off or no match, the base hint is used.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		if (GameState.Has("109_lift_pult_fuze_enabled"))
		{
			// елси нет ключа
			if (!Tools.Have("110_key") && currentFloor != 3)
			{
				return     m_zoneDigit[2].globalPos;
			}

			// если есть ключ - нажать кнопку открытия дверей
			if (Tools.Have("110_key") && !GameState.Has("109_elevator_key_task_complete") && currentFloor != 2)
			{
				return     m_zoneDigit[1].globalPos;
			}

			// если ключ уже вставил - нажать на кнопку квадратика
			if (GameState.Has("109_elevator_key_task_complete") && !GameState.Has("109_ho_part_solved") && currentFloor != 2)
			{
				return     m_zoneDigit[1].globalPos;
			}

			// если все квадратики собрали, иди на этаж с вратниками
			if (GameState.Has("109_ho_part_solved") && currentFloor != 3)
			{
				return     m_zoneDigit[2].globalPos;
			}
		}

		return base.GlobalHintCandidate();
	}

		#endregion
}
