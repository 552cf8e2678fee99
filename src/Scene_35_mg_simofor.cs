/*
 * Semaphore minigame: three knob zones each turn one plate in 45-degree steps, and a lever applies
 * those angles and checks them against target sets. Input and the minigame panel stay off until
 * the paper tool is applied. Each knob click updates conts and the matching handle sprite. The
 * lever turns the middle plate; HandleClick then turns the outer plates and, in their callbacks,
 * compares conts with the targets. Stage one needs winCom 1–3. Finishing it records a flag, resets
 * the knobs and swaps the diagram. Stage two needs winCom 4–6 and ends in OnComplete.
 * ValidateLayers rebuilds either stage from game state on entry.
 */
using UnityEngine;
using System;
using Actions;

public class Scene_35_mg_simofor : MinigameScene 
{
	/// <summary>
	/// Handle sprites per knob, one per 45-degree step: index i shows the knob at i*45 degrees, so
	/// each array must hold eight to fill m_handles.
	/// </summary>
	[SerializeField] Sprite[] m_handle_1;  
	[SerializeField] Sprite[] m_handle_2;
	[SerializeField] Sprite[] m_handle_3;
	[SerializeField] Sprite[] m_plashkas;

	/// <summary>
	/// Target angles, one per knob, compared index by index with conts. Sets 1–3 belong to stage
	/// one and sets 4–6 to stage two.
	/// </summary>
	[SerializeField] int[] m_winCom_1;
	[SerializeField] int[] m_winCom_2;
	[SerializeField] int[] m_winCom_3;
	[SerializeField] int[] m_winCom_4;
	[SerializeField] int[] m_winCom_5;
	[SerializeField] int[] m_winCom_6;
	[SerializeField] ActiveZone[] m_zoneHandle;
	[SerializeField] ActiveZone   m_zoneHendle;

	[SerializeField] Sprite   m_shema1;
	[SerializeField] Sprite   m_shema2;
	[SerializeField] Sprite   m_layerX1;
	[SerializeField] Sprite   m_layerX2;
	[SerializeField] Sprite   m_layerX3;
	/// <summary>
	/// Current knob angle in degrees, a multiple of 45 from 0 to 315. Index 1 drives the middle
	/// plate and indexes 0 and 2 drive the outer plates.
	/// </summary>
	[SerializeField] int[]    conts;
	[SerializeField] Sprite   m_layerLeverOff;
	[SerializeField] Sprite   m_layerLeverOn;
	[SerializeField] CompositionSequence m_animRobotAwake;
	[SerializeField] CompositionSequence m_animRobotIdle;
	[SerializeField] CompositionElement m_animRobotBack;

	[SerializeField] ActiveZone	m_zoneApplyPaper;
	[SerializeField] ActiveZone m_zoneEndTip;
	/// <summary>
	/// Marks which target set of the current stage has matched. Once a mark is true it is not
	/// rechecked, so moving the knobs afterwards does not clear it.
	/// </summary>
	bool com_1;
	bool com_2;
	bool com_3;

	/// <summary>
	/// Handle sprites by knob and angle step, filled in Start; ShowHideHendl reads all eight slots
	/// of a row.
	/// </summary>
	Sprite[,] m_handles = new Sprite[3, 8];

	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "105_semaphore"; 
		m_shema2.Hide();
		m_layerLeverOn.Hide();
		m_animRobotAwake.Stop();
		m_animRobotIdle.StopAndHide();
		m_animRobotBack.StopAnimation();
		m_zoneEndTip.Hide();
	}

	public override void Start()
	{
		base.Start();
		// Input stays off until the paper tool is applied and StartGame switches the panels.
		readyToPlay = false;
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();

		ShowTipOnClick(m_zoneApplyPaper, "105_mg_start_tip");
		AddApplyToolTask("104_paper", m_zoneApplyPaper, (Task task) => {

			m_zoneApplyPaper.Hide();
			m_animRobotAwake.Hide();
			m_animRobotBack.Hide();
			StartGame();

		},false);

		ShowTipOnClick(m_zoneEndTip, "105_mg_end_tip");

		// Only step 0 of each knob stays visible here; the start pose below then shows the right
		// step.
		for(int i = 0; i < m_handle_1.Length; i++)
		{
			if(i != 0)
			{
				m_handle_1[i].Hide();
			}

			m_handles[0, i] = m_handle_1[i];
		}

		for(int i = 0; i < m_handle_2.Length; i++)
		{
			if(i != 0)
			{
				m_handle_2[i].Hide();
			}

			m_handles[1, i] = m_handle_2[i];
		}

		for(int i = 0; i < m_handle_3.Length; i++)
		{
			if(i != 0)
			{
				m_handle_3[i].Hide();
			}

			m_handles[2, i] = m_handle_3[i];
		}


		for(int i = 0; i < m_zoneHandle.Length; i++)
		{ 
			// The handler captures key instead of the loop variable, so each click keeps its own
			// knob index.
			int key = i;
			m_zoneHandle[i].cursor = Cursor.Type.HandAnimated;
			m_zoneHandle[i].onMouseClick += (MouseResponder click) => {
				
				AudioSystem.PlaySound("105/mg/LOC_105_red_knob");
				// Adds 45 degrees and wraps to zero: 270 goes to 315, then 315 goes to 360, which
				// the check below turns into 0.
				conts[key] = conts[key] >= 360 ? 0 : conts[key] + 45;

				if(conts[key] >= 360) 
				{
					conts[key] = 0;
				}

				ShowHideHendl(conts[key], key);

			};
		}
	

		// Start pose: knob 0 at 180, knob 1 at 90, knob 2 at 0. Restatr restores the same pose
		// after stage one.
		ShowHideHendl(90, 1);
		ShowHideHendl(180, 0);
		conts[1] = 90;
		conts[0] = 180;
		conts[2] = 0;
		m_layerX1.Hide();
		m_layerX2.Hide();
		m_layerX3.Hide();

		// Near-zero-duration rotations snap the plates to the start angles, the outer two once the
		// middle one is done.
		m_plashkas[1].RunAction(Sequence.Create(RotateTo.Create(0.001f, conts[1]), CallFunc.Create(() => {
			m_plashkas[0].RunAction(RotateTo.Create(0.001f, conts[0]));
			m_plashkas[2].RunAction(RotateTo.Create(0.001f, conts[2]));
		})));

		m_zoneHendle.cursor = Cursor.Type.HandAnimated;
		m_zoneHendle.onMouseClick += (MouseResponder click) => {
			
			AudioSystem.PlaySound("105/mg/LOC_105_leveler");
			m_layerLeverOff.Hide();
			m_layerLeverOn.Show();
			AddTimer(0.3f, (Timer timer) =>{
				m_layerLeverOff.Show();
				m_layerLeverOn.Hide();
			});
			// The middle plate turns over 0.8 s to its knob angle, but 270 is drawn as 90. conts
			// still holds 270 for the checks. HandleClick runs once the turn ends.
			m_plashkas[1].RunAction(Sequence.Create(RotateTo.Create(0.8f, conts[1] == 270 ? 90 : conts[1]),CallFunc.Create(()=>{HandleClick();})));

		};

		ValidateLayers();
	}

	void StartGame()
	{
		GenericPanel<MinigamePanel>.Show();
		GenericPanel<InventoryPanel>.Hide();
		readyToPlay = true;
	}	

	/// <summary>
	/// Walks conts in order and returns at the first mismatch, so true means every entry matched
	/// and an empty conts gives false. With revers, the mismatching entry passes if the target
	/// equals the angle plus 180 wrapped at 360 (90 against 270), and the method returns after that
	/// entry. com needs at least conts.Length entries.
	/// </summary>
	bool isWinCom(int[] com, bool revers = false)
	{
		bool result = false;
		for(int i = 0; i < conts.Length; i++)
		{
			if(com[i] == conts[i])
			{
				result = true;
			}
			else
			{
				result = false;
				if(revers)
				{
					int revCord = (conts[i] + 180) == 360 ? 0 : conts[i] + 180;
					result = com[i] == revCord ? true : false;
				}
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Records completion and the robot flag, clears the markers, plays the robot wake-up and then
	/// its idle loop, and shows the closing tip zone. It also hides the knobs, restores the
	/// inventory panel and keeps the player in the minigame instead of returning to the parent
	/// location.
	/// </summary>
	public override void OnComplete()
	{
		GameState.Set("105_mg_semaphore_complete");
		GameState.Set ("mq_104_need_to_use_robot", true);
		m_layerX1.Hide();
		m_layerX2.Hide();
		m_layerX3.Hide();
		m_animRobotAwake.ShowAndPlay();
		m_animRobotAwake.onFinish += (CompositionSequence finish) => {
			m_animRobotAwake.StopAndHide();
			m_animRobotIdle.ShowAndPlay();
		};
		m_animRobotBack.Show();
		ShowTip("105_mg_end_tip");
		m_zoneEndTip.Show();
		m_needReturnToParentLocationOnComplete = false;
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();
		foreach(ActiveZone el in m_zoneHandle)
		{
			el.Hide();
		}
		base.OnComplete();
	}

	/// <summary>
	/// Skipping leaves the scene in the same end state as winning before handing over to the base
	/// skip.
	/// </summary>
	public override void OnSkip()
	{
		GameState.Set("105_mg_semaphore_complete");
		GameState.Set ("mq_104_need_to_use_robot", true);

		m_layerX1.Hide();
		m_layerX2.Hide();
		m_layerX3.Hide();
		m_animRobotAwake.ShowAndPlay();
		m_animRobotAwake.onFinish += (CompositionSequence finish) => {
			m_animRobotAwake.StopAndHide();
			m_animRobotIdle.ShowAndPlay();
		};
		m_animRobotBack.Show();
		ShowTip("105_mg_end_tip");
		m_zoneEndTip.Show();
		m_needReturnToParentLocationOnComplete = false;
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();
		foreach(ActiveZone el in m_zoneHandle)
		{
			el.Hide();
		}
		base.OnSkip();
	}

	/// <summary>
	/// Turns the two outer plates (index 1 is already turned by the lever) to their knob angles
	/// over 0.8 s. The target check runs in each plate's callback, so it runs twice per lever pull,
	/// and the com_ marks keep a set from being matched twice.
	/// </summary>
	void HandleClick()
	{
		for(int i = 0; i < m_plashkas.Length; i++)
		{
			// index is a copy made in each pass for the closure; the callback itself reads conts,
			// not the plate.
			int index = i;

			if(i != 1)
			{
				Sprite plashka = m_plashkas[index];
				AudioSystem.PlaySound("105/mg/LOC_105_semofor_move");
				plashka.RunAction(Sequence.Create(RotateTo.Create(0.8f, conts[i]), CallFunc.Create(()=>{

					// Stage one lasts until its flag exists. A set that matches shows its X
					// marker.
					if(!GameState.Has("35_mg_simafor_first_win_com"))
					{
						if(!com_1)
						{
							com_1 = isWinCom(m_winCom_1);
							if(com_1)
							{
								Debug.Log("com_1 = " + com_1);
								m_layerX1.Show();
							}
						}

						if(!com_2)
						{
							com_2 = isWinCom(m_winCom_2);
							if(com_2)
							{
								Debug.Log("com_2 = " + com_2);
								m_layerX2.Show();
							}
						}

						if(!com_3)
						{
							com_3 = isWinCom(m_winCom_3);
							if(com_3)
							{
								Debug.Log("com_3 = " + com_3);
								m_layerX3.Show();
							}
						}

						// All three sets matched: the marks are cleared and the stage recorded,
						// then Restatr resets knobs and sprites. The first diagram fades out and
						// the second fades in 0.5 s later. The plates keep their rotation until
						// the next lever pull.
						if(com_1 && com_2 && com_3)
						{
							com_1 = false;
							com_2 = false;
							com_3 = false;
							GameState.SetIfNot("35_mg_simafor_first_win_com", true);
							Restatr();
							m_shema1.FadeOutAndHide();
							AddTimer(0.5f, (Timer t) => {
								m_shema2.ShowAndFadeIn();
							});
							m_layerX1.Hide();
							m_layerX2.Hide();
							m_layerX3.Hide();
						}
					}
					else
					{
						// Stage two works like stage one with sets 4–6, marking the same three X
						// layers.
						if(!com_1)
						{
							com_1 = isWinCom(m_winCom_4);
							if(com_1)
							{
								m_layerX1.Show();
							}
						}

						if(!com_2)
						{
							com_2 = isWinCom(m_winCom_5);
							if(com_2)
							{
								m_layerX2.Show();
							}
						}

						if(!com_3)
						{
							com_3 = isWinCom(m_winCom_6);
							if(com_3)
							{
								m_layerX3.Show();
							}
						}

						// The second-stage flag lets OnComplete fire from here only once, even
						// though this check runs in both plate callbacks.
						if(com_1 && com_2 && com_3 && !GameState.Has("35_mg_simafor_second_win_com"))
						{
							GameState.SetIfNot("35_mg_simafor_second_win_com", true);
							Debug.Log("WINNNN!!!!!!!");
							OnComplete();

						}
					}

				})));
			}
		}
	}

	/// <summary>
	/// Blocks input, waits through Nop.Create(3), turns the element to 0 degrees over 0.5 s, then
	/// unblocks input.
	/// </summary>
	void RotateElementToZerou(Sprite element)
	{
		m_inputBlocker.Show();
		element.RunAction(Sequence.Create(
			Nop.Create(3),
			RotateTo.Create(0.5f, 0f),
			CallFunc.Create(()=>{
				m_inputBlocker.Hide();
			})
		));
	}

	/// <summary>
	/// Restores the start pose of knob angles and handle sprites and hides the markers; plate
	/// rotations are left as they are.
	/// </summary>
	void Restatr()
	{
		ShowHideHendl(90, 1);
		ShowHideHendl(180, 0);
		conts[1] = 90;
		conts[0] = 180;
		conts[2] = 0;
		m_layerX1.Hide();
		m_layerX2.Hide();
		m_layerX3.Hide();
	}

	/// <summary>
	/// Shows the single handle sprite of knob index for angle key (step key/45, e.g. 135 gives
	/// sprite 3) and hides the other seven. An angle outside the eight multiples of 45 matches no
	/// case and changes nothing.
	/// </summary>
	void ShowHideHendl(int key, int index)
	{
		switch(key)
		{
			case 0:
				for(int i = 0; i < 8; i++)
				{
					if(i == 0)
					{
						m_handles[index, i].Show();
					}
					else
					{
						m_handles[index, i].Hide();
					}
				}
			break;
			case 45:
				for(int i = 0; i < 8; i++)
				{
					if(i == 1)
					{
						m_handles[index, i].Show();
					}
					else
					{
						m_handles[index, i].Hide();
					}
				}
			break;
			case 90:
				for(int i = 0; i < 8; i++)
				{
					if(i == 2)
					{
						m_handles[index, i].Show();
					}
					else
					{
						m_handles[index, i].Hide();
					}
				}
			break;
			case 135:
				for(int i = 0; i < 8; i++)
				{
					if(i == 3)
					{
						m_handles[index, i].Show();
					}
					else
					{
						m_handles[index, i].Hide();
					}
				}
			break;
			case 180:
				for(int i = 0; i < 8; i++)
				{
					if(i == 4)
					{
						m_handles[index, i].Show();
					}
					else
					{
						m_handles[index, i].Hide();
					}
				}
			break;
			case 225:
				for(int i = 0; i < 8; i++)
				{
					if(i == 5)
					{
						m_handles[index, i].Show();
					}
					else
					{
						m_handles[index, i].Hide();
					}
				}
			break;
			case 270:
				for(int i = 0; i < 8; i++)
				{
					if(i == 6)
					{
						m_handles[index, i].Show();
					}
					else
					{
						m_handles[index, i].Hide();
					}
				}
			break;
			case 315:
				for(int i = 0; i < 8; i++)
				{
					if(i == 7)
					{
						m_handles[index, i].Show();
					}
					else
					{
						m_handles[index, i].Hide();
					}
				}
			break;
		}
	}

	/// <summary>
	/// After completion the hint points at the return portal and records it in game state;
	/// otherwise the base chooses.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		if (GameState.Has("105_mg_semaphore_complete"))
		{
			GameState.Set("is_transition_hinted", true);
			GameState.Set("is_portal_hinted", m_returnPortal.name);
			return m_returnPortal.globalPos;
		}
		return base.GlobalHintCandidate();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();

		// Returning after stage one shows the second diagram instead of the first.
		if(GameState.Has("35_mg_simafor_first_win_com"))
		{
			m_shema1.Hide();
			m_shema2.Show();
		}


		// Both stages recorded means the game was already won, so the end state is rebuilt through
		// OnComplete.
		if(GameState.Has("35_mg_simafor_first_win_com") && GameState.Has("35_mg_simafor_second_win_com") )
		{
			OnComplete();
		}
	}
}
