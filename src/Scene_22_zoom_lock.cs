/*
 * Runs a three-digit combination lock that sits behind a cover. Finding the handle reveals the
 * magnet zone. Finding the magnet shows the six up/down arrows if the airship code has been seen,
 * and otherwise shows a tip zone. Each arrow click wraps one digit within 0–9 and calls CheckCode,
 * which redraws the dials, saves an unsolved code to GameState, and on a match opens the cover and
 * exposes the batten slot and the lamb bolt. Applying the batten and taking the bolt each raise
 * m_toolIndex, and CheckTasks closes the zoom when both are done.
 */
using UnityEngine;

public class Scene_22_zoom_lock : ZoomSceneTall
{
	public const string GS_BATTEN_APPLY = "22_zoom_lock_batten_apply";

	public const string GS_COVER_DISABLE = "22_zoom_lock_cover_disable";

	[SerializeField]
	private Texture[] m_numbers;

	[SerializeField]
	private Texture m_backgroundTwo;

	[SerializeField]
	private ActiveZone m_zoneApplyBatten;

	[SerializeField]
	private ActiveZone m_zoneLambBolt;

	[SerializeField]
	private ActiveZone m_zoneLeftDown;

	[SerializeField]
	private ActiveZone m_zoneLeftUp;

	[SerializeField]
	private ActiveZone m_zoneMiddleDown;

	[SerializeField]
	private ActiveZone m_zoneMiddleUp;

	[SerializeField]
	private ActiveZone m_zoneRightDown;

	[SerializeField]
	private ActiveZone m_zoneRightUp;

	[SerializeField]
	private ActiveZone m_zoneHandle;

	[SerializeField]
	private ActiveZone m_zoneFindMagnet;

	[SerializeField]
	private ActiveZone m_zoneTipNoCode;

	[SerializeField]
	private Sprite m_layerBatten;

	[SerializeField]
	private Sprite m_layerLambBolt;

	[SerializeField]
	private Sprite m_layerMiddleFiels;

	[SerializeField]
	private Sprite m_layerLeftField;

	[SerializeField]
	private Sprite m_layerRightField;

	[SerializeField]
	private Sprite m_bG;

	[SerializeField]
	private Sprite m_layerHandle;

	[SerializeField]
	private Sprite m_layerMagnet;

	[SerializeField]
	private GameContainer m_layerDoor;

	/// <summary>
	/// Counts the final steps done (batten applied, lamb bolt taken); CheckTasks closes the zoom
	/// when it equals 2.
	/// </summary>
	private int m_toolIndex;

	private ApplyToolTask m_applyBattenTask;

	/// <summary>
	/// Target combination, compared digit by digit against m_curCode in CheckCode.
	/// </summary>
	private byte[] m_code = new byte[]
	{
		2,
		4,
		8
	};

	/// <summary>
	/// Same values as the defaults passed to GameState.Get in Start, so a fresh game and a missing
	/// saved digit start from the same dial position.
	/// </summary>
	private byte[] m_curCode = new byte[]
	{
		1,
		8,
		3
	};

	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "22_entrance_base";
		m_zoneApplyBatten.Hide();
		m_zoneLambBolt.Hide();
		m_zoneFindMagnet.Hide();
		m_zoneLeftDown.Hide();
		m_zoneLeftUp.Hide();
		m_zoneMiddleDown.Hide();
		m_zoneMiddleUp.Hide();
		m_zoneRightDown.Hide();
		m_zoneRightUp.Hide();
		m_zoneTipNoCode.Hide();
		m_layerLambBolt.Hide();
		m_layerBatten.Hide();
	}

	public override void Start()
	{
		base.Start();
		// CheckCode saves digits as floats, so each value is turned into text and parsed back into
		// a byte. If parsing fails, TryParse writes 0 into that slot.
		byte.TryParse(GameState.Get("22_zoom_lock_digit_1", 1).ToString(), out this.m_curCode[0]);
		byte.TryParse(GameState.Get("22_zoom_lock_digit_2", 8).ToString(), out this.m_curCode[1]);
		byte.TryParse(GameState.Get("22_zoom_lock_digit_3", 3).ToString(), out this.m_curCode[2]);
		AddFindToolTask("22_handle", m_layerHandle.gameObject, m_zoneHandle, delegate(Task task)
		{
			m_zoneFindMagnet.Show();
		});
		ShowTipOnClick(m_zoneTipNoCode, new string[]
		{
			"22_zoom_lock_need_find_code"
		});
		AddFindToolTask("22_magnet", m_layerMagnet.gameObject, m_zoneFindMagnet, delegate(Task task)
		{
			if (GameState.Has("22_zoom_airship_code_seen"))
			{
				m_zoneLeftDown.Show();
				m_zoneLeftUp.Show();
				m_zoneMiddleDown.Show();
				m_zoneMiddleUp.Show();
				m_zoneRightDown.Show();
				m_zoneRightUp.Show();
			}
			else
			{
				m_zoneTipNoCode.Show();
			}
		});
		// Up arrows wrap 9 to 0 and down arrows wrap 0 to 9. For example, left digit 9 pressed up
		// becomes 0, and middle digit 0 pressed down becomes 9.
		AddTrigger(m_zoneLeftUp, delegate(MouseResponder task)
		{
			AudioSystem.PlaySound("22/22_lock_up", false);
			if (this.m_curCode[0] != 9)
			{
				this.m_curCode[0]++;
			}
			else
			{
				this.m_curCode[0] = 0;
			}
			CheckCode();
		});
		AddTrigger(m_zoneLeftDown, delegate(MouseResponder task)
		{
			AudioSystem.PlaySound("22/22_lock_down", false);
			if (this.m_curCode[0] != 0)
			{
				this.m_curCode[0]--;
			}
			else
			{
				this.m_curCode[0] = 9;
			}
			CheckCode();
		});
		AddTrigger(m_zoneMiddleUp, delegate(MouseResponder task)
		{
			AudioSystem.PlaySound("22/22_lock_up", false);
			if (this.m_curCode[1] != 9)
			{
				this.m_curCode[1]++;
			}
			else
			{
				this.m_curCode[1] = 0;
			}
			CheckCode();
		});
		AddTrigger(m_zoneMiddleDown, delegate(MouseResponder task)
		{
			AudioSystem.PlaySound("22/22_lock_down", false);
			if (this.m_curCode[1] != 0)
			{
				this.m_curCode[1]--;
			}
			else
			{
				this.m_curCode[1] = 9;
			}
			CheckCode();
		});
		AddTrigger(m_zoneRightUp, delegate(MouseResponder task)
		{
			AudioSystem.PlaySound("22/22_lock_up", false);
			if (this.m_curCode[2] != 9)
			{
				this.m_curCode[2]++;
			}
			else
			{
				this.m_curCode[2] = 0;
			}
			CheckCode();
		});
		AddTrigger(m_zoneRightDown, delegate(MouseResponder task)
		{
			AudioSystem.PlaySound("22/22_lock_down", false);
			if (this.m_curCode[2] != 0)
			{
				this.m_curCode[2]--;
			}
			else
			{
				this.m_curCode[2] = 9;
			}
			CheckCode();
		});
		// Both final steps feed CheckTasks through m_toolIndex.
		AddFindToolTask("22_lamb_bolt", m_layerLambBolt.gameObject, m_zoneLambBolt, delegate(Task task)
		{
			this.m_toolIndex++;
			CheckTasks();
		});
		ShowTipOnClick(m_zoneApplyBatten, new string[]
		{
			"22_zoom_lock_need_batten"
		});
		m_applyBattenTask = AddApplyToolTask("21_batten", m_zoneApplyBatten, delegate(Task task)
		{
			m_layerBatten.Show();
			AudioSystem.PlaySound("22/22_insert_planka", false);
			GameState.SetIfNot("22_zoom_lock_batten_apply");
			m_toolIndex++;
			CheckTasks();
		}, false);
		// Shows the restored digits. If the lock was solved earlier, it also puts the zoom
		// straight into its opened state with the cover hidden.
		CheckCode();
		ValidateLayers();
	}

	private void CheckCode()
	{
		// Dial frames run in reverse of the digit: 0 shows frame 10, 2 shows frame 8, 9 shows
		// frame 1.
		m_layerLeftField.frame = 10 - m_curCode[0];
		m_layerMiddleFiels.frame = 10 - m_curCode[1];
		m_layerRightField.frame = 10 - m_curCode[2];
		bool codeMatches = true;
		codeMatches = (m_code[0] == m_curCode[0] && m_code[1] == m_curCode[1] && m_code[2] == m_curCode[2]);
		// A matching code is not saved, so the stored digits stay one click away from it. The
		// solved flag is what keeps later visits in this branch.
		if (codeMatches || GameState.Has("22_zoom_lock_solved"))
		{
			Debug.Log("Great!!!");
			m_zoneLeftDown.Hide();
			m_zoneLeftUp.Hide();
			m_zoneMiddleDown.Hide();
			m_zoneMiddleUp.Hide();
			m_zoneRightDown.Hide();
			m_zoneRightUp.Hide();
			// On the first solve, after 0.7 s, the cover slides 1500 units down over one second;
			// on later visits it is simply hidden.
			if (!GameState.Has("22_zoom_lock_solved"))
			{
				AddTimer(0.7f, delegate(Timer timer)
				{
					m_layerDoor.MoveTo(new Vector2(m_layerDoor.x, m_layerDoor.y - 1500f), 1f);
					AudioSystem.PlaySound("22/22_cover_movie", false);
					GameState.SetIfNot("22_zoom_lock_cover_disable");
				});
			}
			else
			{
				m_layerDoor.Hide();
			}
			// The batten slot reappears only while its apply task is still open.
			if (m_applyBattenTask != null && !m_applyBattenTask.complete)
			{
				m_zoneApplyBatten.Show();
			}
			// The lamb bolt and its zone appear only when the player does not already have that
			// tool.
			if (!Tools.Have("22_lamb_bolt"))
			{
				m_zoneLambBolt.Show();
				m_layerLambBolt.Show();
			}
			GameState.Set("mq_22_need_to_solve_code", false);
			// The solved flag is set last so that the check above still plays the cover animation
			// on the first solve.
			GameState.SetIfNot("22_zoom_lock_solved");
		}
		else
		{
			GameState.Set("22_zoom_lock_digit_1", (float)this.m_curCode[0]);
			GameState.Set("22_zoom_lock_digit_2", (float)this.m_curCode[1]);
			GameState.Set("22_zoom_lock_digit_3", (float)this.m_curCode[2]);
		}
	}

	private void CheckTasks()
	{
		// The test is for exactly 2, so the close timer is added only on the step that brings the
		// count to 2.
		if (m_toolIndex == 2)
		{
			AddTimer(1.5f, delegate(Timer timer)
			{
				Disable();
			});
		}
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
	}

	public override Vector2? GlobalHintCandidate()
	{
		// Points the global hint at the middle dial while the arrows are visible and the lock is
		// unsolved.
		if (!GameState.Has("22_zoom_lock_solved") && m_zoneLeftDown.visible)
		{
			return new Vector2?(m_layerMiddleFiels.globalPos);
		}
		return base.GlobalHintCandidate();
	}
}
