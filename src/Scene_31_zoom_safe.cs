/*
 * Runs the safe close-up puzzle. First the stethoscope tool is applied to the door. After that,
 * each click on the handle zone turns the dial 36 degrees and reads off a value, which is compared
 * with the next of four code digits. Progress is kept in GameState: digits matched, turn
 * direction, solved and door opened. On re-entry, Awake uses it to restore the lock sprites and
 * direction, and ValidateLayers uses it to pick the right zone. Once the code is solved, the
 * open-door zone plays the stethoscope, handle and door sequences in turn and reveals the scroll,
 * whose pickup disables the zoom.
 */
using System;
using UnityEngine;

public class Scene_31_zoom_safe : ZoomSceneWide
{
	[SerializeField] private ActiveZone m_zoneApplyStetoscope;
	[SerializeField] private ActiveZone m_zoneTurnHandle;
	[SerializeField] private ActiveZone m_zoneOpenDoor;
	[SerializeField] private ActiveZone m_zoneFindScroll;

	[SerializeField] private CompositionSequence m_doorOpenig;
	[SerializeField] private CompositionSequence m_handleRotation;
	[SerializeField] private CompositionSequence m_stetoskopAction;
	[SerializeField] private CompositionSequence m_stetoskopIdle;
	[SerializeField] private CompositionSequence m_stetoskopInserting;

	[SerializeField] private Sprite m_layerLock;
	[SerializeField] private Sprite m_lockShadow;
	[SerializeField] private GameContainer m_paper;
	[SerializeField] private Sprite[] m_locks;
	[SerializeField] private GameContainer m_handleRound;
	/// <summary>
	/// Index into m_password of the next digit to match, from 0 to 3. It is also the count of lock
	/// sprites already slid open, and it is persisted as 31_zoom_safe_lock_number.
	/// </summary>
	int indexDigit = 0;
	int[] m_password = new int[]{ 70, 20, 90, 40 };
	/// <summary>
	/// Turn direction for the current digit. It flips after each matched digit, so the digits
	/// alternate clockwise and counter-clockwise, starting clockwise.
	/// </summary>
	bool clockwise = true;

	override public void Awake()
	{
		base.Awake();

		m_zoneTurnHandle.Hide();
		m_zoneOpenDoor.Hide();
		m_zoneFindScroll.Hide();

		m_doorOpenig.StopAndHide();
		m_stetoskopAction.StopAndHide();
		m_stetoskopIdle.StopAndHide();
		m_stetoskopInserting.StopAndHide();
		// The handle rotation is only stopped, not hidden, so its first frame stays visible until
		// the door opens.
		m_handleRotation.Stop();
		if (GameState.Has("31_zoom_safe_lock_number"))
		{
			Debug.Log("GS " + GameState.Get("31_zoom_safe_lock_number"));
			// Restores how many locks were opened: locks 0 to indexDigit-1 each slide 30 units
			// right with zero duration. When solved, the stored number is 3, so lock 3 needs the
			// extra move below.
			int.TryParse(GameState.Get("31_zoom_safe_lock_number").ToString(), out indexDigit);
			for (int i = 0; i < indexDigit; i++)
			{
				m_locks[i].MoveTo(new Vector2(m_locks[i].transform.localPosition.x + 30, m_locks[i].transform.localPosition.y), 0);
			}
			if (GameState.Has("31_zoom_safe_password_solved"))
			{
				m_locks[3].MoveTo(new Vector2(m_locks[3].transform.localPosition.x + 30, m_locks[3].transform.localPosition.y), .3f);
			}
		}
		clockwise = (bool)GameState.Get("31_zoom_safe_lock_clockwise",true);
	}

	override public void Start()
	{
		base.Start();

		// The mini-quest hint flag stays false until the stethoscope is in place and goes false
		// again once the code is solved.
		GameState.Set("mq_31_zoom_safe_need_to_solve", false);
		GlobalHint.RegisterMiniQuestInfo(this.name, m_zoneTurnHandle.name, "mq_31_zoom_safe_need_to_solve");

		ShowTipOnClick(m_zoneApplyStetoscope, new string[] { "31_zoom_safe_door_click" });
		AddApplyToolTask("29_stetoscope", m_zoneApplyStetoscope, delegate(Task task)
		{
			// A first application plays the insertion and enables the handle only when it ends. A
			// replay of a completed task jumps straight to the idle stethoscope.
			if (!task.complete)
			{
				m_zoneApplyStetoscope.Hide();
				m_stetoskopInserting.ShowAndPlay();
				AudioSystem.PlaySound("31/31_use_stetoscope");

				m_stetoskopInserting.onFinish += delegate(CompositionSequence finish)
				{
					m_stetoskopInserting.StopAndHide();
					m_stetoskopIdle.ShowAndPlay();

					m_zoneTurnHandle.Show();
					GameState.Set("mq_31_zoom_safe_need_to_solve", true);
				};
			}
			else
			{
				m_zoneApplyStetoscope.Hide();
				m_stetoskopIdle.ShowAndPlay();
				m_zoneTurnHandle.Show();
				GameState.Set("mq_31_zoom_safe_need_to_solve", true);
			}
		});

		AddTriggerTask(m_zoneOpenDoor, delegate (Task task)
		{
			foreach (var l in m_locks)
			{
				l.Hide();
			}
			GameState.SetIfNot("31_zoom_safe_door_opened");

			m_zoneOpenDoor.Hide();
			m_zoneTurnHandle.Hide();
			// On a fresh open, the stethoscope is pulled out by playing its insertion backwards,
			// then the handle turns, then the door opens, and only after the door finishes can the
			// scroll be found. For a completed task, the final layers are set directly.
			if (!task.complete)
			{
				m_stetoskopIdle.StopAndHide();
				m_stetoskopInserting.Show();
				m_stetoskopInserting.Rewind(true);
				m_stetoskopInserting.PlayBackwards();
				// Assigned with = so it replaces the handler added when the stethoscope went in.
				// If that handler stayed attached, it would show the idle stethoscope and the
				// handle zone again after the backward play.
				m_stetoskopInserting.onFinish = delegate (CompositionSequence finish)
				{
					m_stetoskopInserting.StopAndHide();
					m_handleRotation.Play();
					AudioSystem.PlaySound("31/31_open_safe");
					m_handleRotation.onFinish += delegate (CompositionSequence finishHandle)
					{
						m_handleRotation.StopAndHide();

						m_handleRound.Hide();
						m_layerLock.Hide();
						m_lockShadow.Hide();
						m_doorOpenig.ShowAndPlay();
						m_doorOpenig.onFinish += delegate (CompositionSequence finishDoor)
						{
							m_zoneFindScroll.Show();
						};
					};
				};
			}
			else
			{
				m_handleRound.Hide();
				m_handleRotation.StopAndHide();
				m_stetoskopIdle.StopAndHide();
				m_layerLock.Hide();
				m_lockShadow.Hide();
				m_doorOpenig.Show();
				m_doorOpenig.Rewind(true);
				m_zoneFindScroll.Show();
			}
		}, Cursor.Type.HandAnimated);

		AddFindToolTask("31_scroll", m_paper.gameObject, m_zoneFindScroll, delegate(Task task)
		{
			Disable();
		});
		m_zoneTurnHandle.onMouseClick += TurnHandle;
		ValidateLayers();

		
	}

	override public void ValidateLayers()
	{
		base.ValidateLayers();

		// On re-entry after the code is solved but before the door was opened, this offers the
		// door zone instead of the dial.
		if (GameState.Has("31_zoom_safe_password_solved") && !GameState.Has("31_zoom_safe_door_opened"))
		{
			m_zoneTurnHandle.Hide();
			m_zoneOpenDoor.Show();
		}
	}

	void TurnHandle(MouseResponder mr)
	{
		// The zone is hidden for the half-second turn and re-shown by the timer at the end unless
		// the code got solved, so clicks cannot stack up during a turn.
		m_zoneTurnHandle.Hide();
		int h = 0;
		int result;
		if (clockwise)
		{
			AudioSystem.PlaySound("31/31_disk_spin_right");
			m_layerLock.Rotate(m_layerLock.transform.eulerAngles.z + 36, .5f);
			h = 10;
		}
		else
		{
			AudioSystem.PlaySound("31/31_disk_spin_left");
			m_layerLock.Rotate(m_layerLock.transform.eulerAngles.z - 36, .5f);
			h = -10;
		}

		// Maps the dial's z angle to tens, and h adds one 10-unit step in the turn direction. For
		// example, z = 184 clockwise gives 180 / 36 * 10 = 50, plus 10 = 60. z = 328 clockwise
		// gives 90 + 10 = 100, which wraps to 0 below.
		result = (int)((m_layerLock.transform.eulerAngles.z - 4) / 36 * 10) + h;

		if (result == 100)
		{
			result = 0;
		}
		Debug.Log(result);
		if (result == m_password[indexDigit])
		{
			clockwise = !clockwise;
			Debug.Log("open lock " + indexDigit);
			// Copied because indexDigit is incremented below, before the animation finishes, while
			// the callback must slide the lock of the digit just matched.
			int hideDigit = indexDigit;
			m_stetoskopIdle.StopAndHide();
			m_stetoskopAction.ShowAndPlay();
			// Assigned with = so each match leaves a single handler rather than a growing chain.
			m_stetoskopAction.onFinish = delegate (CompositionSequence finish)
			{
				m_stetoskopAction.StopAndHide();
				m_stetoskopIdle.ShowAndPlay();
				m_locks[hideDigit].MoveTo(new Vector2(m_locks[hideDigit].transform.localPosition.x + 30, m_locks[hideDigit].transform.localPosition.y), .3f);
				AudioSystem.PlaySound("31/31_open_bolt");
			};

			// On the last digit, indexDigit stays 3 and the door zone takes over from the handle.
			if (indexDigit == 3)
			{
				m_zoneOpenDoor.Show();
				m_zoneTurnHandle.Hide();
				GameState.Set("31_zoom_safe_password_solved");
				GameState.Set("mq_31_zoom_safe_need_to_solve", false);
				GameState.Set("31_zoom_safe_lock_number", indexDigit);
				Debug.Log("Can open safe now");
				
			}
			else
			{
				indexDigit++;
				GameState.Set("31_zoom_safe_lock_number", indexDigit);
				GameState.Set("31_zoom_safe_lock_clockwise", clockwise);
			}
		}

		AddTimer(.5f, delegate
		{
			if (!GameState.Has("31_zoom_safe_password_solved"))
			{
				m_zoneTurnHandle.Show();
			}
		});
	}
}
