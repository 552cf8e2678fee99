/*
 * Runs a fish-herding minigame in which every fish must be pushed into a bottle, and restores that
 * progress from GameState when the scene is reloaded. Awake hides the animations and zones and
 * records the bottle position. Start then wires a chain of tasks: clicking the eye plays a crab
 * fight and lays out the fish. Applying the charged-fish tool starts play. Clicking the water
 * opens a short click window, and during it FixedUpdate pushes the fish away from the cursor and
 * from each other. When IsWin holds, the fish fly into the bottle, the eye animation plays and the
 * find-eye zone grants a piece and returns to the square.
 */
using System;
using UnityEngine;

public class Minigame_04_fishs : MinigameScene 
{
#pragma warning disable 0649
	private const string TIP_FLOWER = "23_flower";

#pragma warning restore 0649
	
	[SerializeField]
	mg04_fish m_cursore;
	[SerializeField]
	mg04_fish[] m_fishs;
	[SerializeField]
	BoxCollider m_SecurityCollider;
	[SerializeField]
	GameObject m_bottleTrigger;
	[SerializeField]
	ActiveZone m_zoneTip;
	
	[SerializeField]
	Vector3 m_fishSkipPose = Vector3.zero;
	[SerializeField]
	BoxCollider m_leftCollider;
	[SerializeField]
	BoxCollider m_rightCollider;

	[SerializeField]
	ActiveZone m_zoneClickEye;	
	[SerializeField]
	ActiveZone m_zoneApplyFish;
	[SerializeField]
	ActiveZone m_zoneFindEye;
	[SerializeField]
	CompositionSequence m_layerFish;
	
	[SerializeField]
	CompositionSequence m_bigFishAction;
	
	[SerializeField]
	CompositionSequence m_animationKrabFight;
	[SerializeField]
	CompositionSequence m_animRipples;
	[SerializeField]
	CompositionSequence m_bigFishGlaz;
	
	[SerializeField]
	BoxCollider m_triger;
	
	[SerializeField]
	SphereCollider m_blocker;
	
	[SerializeField]
	ActiveZone m_zoneClickCursor;
	
	Vector3 m_mousePose;
	/// <summary>
	/// Latch so the win sequence in FixedUpdate runs once, even though IsWin stays true on every
	/// later step.
	/// </summary>
	private bool isWin = false;
	/// <summary>
	/// Set by OnSkip so a second skip request does nothing.
	/// </summary>
	bool m_isSkip;

	/// <summary>
	/// Static so mg04_fish can read it through IsClick without a reference to the scene; it is true
	/// for 0.5 s after each accepted water click.
	/// </summary>
	static bool isClick = false;
	
	public override void Awake()
	{
		base.Awake();
		
		
		m_returnLocationID = "04_square";
		
		m_layerFish.StopAndHide();
		
		m_bigFishAction.Hide();
		
		m_animationKrabFight.StopAndHide();
		
		
		
		m_zoneClickEye.Hide();
		m_zoneApplyFish.Hide();
		
		// Captured before any fish moves, for use as the skip and win destination.
		m_fishSkipPose= m_bottleTrigger.transform.position;
		
		m_bigFishGlaz.StopAndHide();
		m_zoneFindEye.Hide();
		
		m_zoneClickCursor.Hide();
		m_animRipples.StopAndHide();
	}
	
	public override void Start()
	{
		base.Start();
		AudioSystem.PlayInternoise ("04/mg/water_idle");
		GameState.Set("mq_04_need_to_apply_fish", false);

		// On a return visit with the fountain working but the eye not yet lost, the fish are
		// hidden and the crab fight and eye zone are shown instead.
		if (GameState.Has ("04_square_fountain_work") && !GameState.Has ("04_mg_fish_eye_lost"))
		{
			foreach( var fish in m_fishs)
				fish.Hide();
			m_animationKrabFight.Show();
			m_zoneClickEye.Show();
		}
		
		// Clicks are debounced: while isClick is true further clicks are ignored, and the 0.5 s
		// timer reopens the window, so at most one ripple starts per half second.
		m_zoneClickCursor.onMouseClick = delegate (MouseResponder a) {

			if (!isClick)
			{
				isClick = true;
				m_animRipples.transform.position = App.mousePosition + new Vector3(0, 0, -200);
				m_animRipples.Rewind(false);
				m_animRipples.ShowAndPlay();
				m_animRipples.onFinish += finish => {
					m_animRipples.StopAndHide();
				};
				
				AddTimer(0.5f, timer => {
					isClick = false;
				});
			}
			
			
		};
		
		
		ShowTipOnClick(m_zoneApplyFish, "04_mg_fishs_eye_disappeared");
		// With task.complete set, the same end state is applied at once without the crab animation
		// or sound.
		AddTriggerTask(m_zoneClickEye, task => {
			
			m_zoneApplyFish.Show();
			GameState.SetIfNot("04_mg_fish_eye_lost");
			
			if (!task.complete)
			{
				
				
				m_zoneClickEye.Hide();
				
				m_animationKrabFight.ShowAndPlay();
				
				AudioSystem.PlaySound("04/mg/krab_eat_eye");
				
				m_animationKrabFight.onFinish += finish => {
					foreach( var fish in m_fishs)
					{
						fish.Show();
					}
					
					// Fixed starting layout; m_fishs needs at least five entries or these lines
					// throw.
					m_fishs[0].transform.position = new Vector3(622, 793, -3);
					m_fishs[1].transform.position = new Vector3(1316, 788, -3);
					m_fishs[2].transform.position = new Vector3(944, 838, -3);
					m_fishs[3].transform.position = new Vector3(1054, 344, -3);
					m_fishs[4].transform.position = new Vector3(558, 356, -3);
					
					
					// Z-axis rotations in degrees, one per fish in the same order as the positions
					// above.
					m_fishs[0].transform.rotation = Quaternion.Euler( 0, 0 , 210);
					m_fishs[1].transform.rotation = Quaternion.Euler( 0, 0 , 91);
					m_fishs[2].transform.rotation = Quaternion.Euler( 0, 0 , 95);
					m_fishs[3].transform.rotation = Quaternion.Euler( 0, 0 , 292);
					m_fishs[4].transform.rotation = Quaternion.Euler( 0, 0 , 227);
					
					m_animationKrabFight.Hide();
					
					
					ShowTip("04_mg_fishs_eye_disappeared");
					
					
					
					
				};
				
				
			}
			else
			{
				
				m_zoneClickEye.Hide();
				
				m_animationKrabFight.Hide();
				
				foreach( var fish in m_fishs)
				{
					fish.Show();
				}
				
				m_fishs[0].transform.position = new Vector3(622, 793, -3);
				m_fishs[1].transform.position = new Vector3(1316, 788, -3);
				m_fishs[2].transform.position = new Vector3(944, 838, -3);
				m_fishs[3].transform.position = new Vector3(1054, 344, -3);
				m_fishs[4].transform.position = new Vector3(558, 356, -3);
				
				
				m_fishs[0].transform.rotation = Quaternion.Euler( 0, 0 , 210);
				m_fishs[1].transform.rotation = Quaternion.Euler( 0, 0 , 91);
				m_fishs[2].transform.rotation = Quaternion.Euler( 0, 0 , 95);
				m_fishs[3].transform.rotation = Quaternion.Euler( 0, 0 , 292);
				m_fishs[4].transform.rotation = Quaternion.Euler( 0, 0 , 227);
				
				m_animationKrabFight.Hide();
			}
			
		});
		
		m_cursore.Hide ();
		
		
		GenericPanel<InventoryPanel>.Show();
		if(IngamePanel.instance != null) IngamePanel.instance.ShowGadgets();
		
		GenericPanel<MinigamePanel>.Hide();
		
		// Play stays off, and m_triger stays inactive, until the charged fish is applied in the
		// task below.
		readyToPlay = false;
		
		m_triger.gameObject.SetActive(false);
		
		AddApplyToolTask("05_charged_fish", 
			m_zoneApplyFish,
			(task) => {
			
				if (!task.complete)
				{
					AudioSystem.PlaySound("04/mg/apply_fish");
				}
			
				// Applying the fish enables play: the click zone, cursor fish and minigame panel
				// appear, the inventory panel and gadgets are hidden, the blocker is switched off
				// and the trigger switched on.
				GameState.Set("04_mg_fish_fish_applied");
				m_zoneClickCursor.Show();
				m_zoneApplyFish.Hide();
				
				m_layerFish.ShowAndPlay();
				
				m_bigFishAction.Show();
				
				m_cursore.Show();
				
				GenericPanel<InventoryPanel>.Hide();
				if(IngamePanel.instance != null) IngamePanel.instance.HideGadgets();
				
				GenericPanel<MinigamePanel>.Show();
				
				readyToPlay = true;
				
				m_blocker.gameObject.SetActive(false);
				
				m_triger.gameObject.SetActive(true);
				
			}
		);
		
		
		AddTriggerTask(m_zoneFindEye, 
			task => {
				
				// The flag is set before the found screen so that the state holds even if the
				// scene is left early.
				GameState.Set("04_mg_fishs_eye_found");
				
				m_zoneFindEye.Hide();
			
				m_bigFishGlaz.StopAndHide();
			
				// Reuses the existing tool if the player already has one, so pieces accumulate on
				// one object.
				Tool tool = Tools.Have("04_part_jim") ? Tools.Get("04_part_jim"): Tools.Add("04_part_jim");
				
				// Counted with the eye's flag, before the found screen, so leaving mid-screen keeps it.
				tool.piecesFound++;
				
				
				
				ToolFoundScreen.Show(tool, 
					finish => {
						InventoryPanel.Reload(true);
						
						
						// Short delay after the inventory reload before the square is loaded.
						AddTimer(0.3f, t => {
			
							App.LoadLevel("04_square");
						});
						
					});
			
			},
			Cursor.Type.HandAnimated
		);
		
		
		// On a non-wide screen the side colliders are pulled inward by half the unused width; for
		// example, ScreenWidth 1366 and view 1024 give dleta 171, so the left collider moves right
		// by 271 and the right one left by 171.
		if (!App.widescreen)
		{
			var dleta = (App.ScreenWidth - UI.viewSize.x) / 2f;
			var pos = m_leftCollider.transform.position;
			pos.x += dleta + 100;
			
			Debug.Log("left pos " + pos);
			m_leftCollider.transform.position = pos;
			
			pos = m_rightCollider.transform.position;
			pos.x -= dleta;
			m_rightCollider.transform.position = pos;
			
		}

		UnityEngine.Physics.IgnoreLayerCollision(0,0, false);
		foreach (mg04_fish fish in m_fishs)
		{
			// Fish pass through the security collider; mg04_fish.OnTriggerStay turns collision
			// with its own bottle security collider back on once it is inside.
			Physics.IgnoreCollision(fish.collider, m_SecurityCollider, true);
			
			// Overrides each fish's default bottle centre, so ValidateLayers below must run after
			// this loop.
			fish.m_bottle_center = m_bottleTrigger.transform.position;
			
		}
		
		ValidateLayers();
		
		
		if(IngamePanel.instance != null) IngamePanel.instance.HideGadgets();
		
	}

	
	public static bool IsClick 
	{
		get
		{
			return isClick;
		}
	}
	
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate (timeDelta);
		
		
		
	}
	
	
	
	
	
	/// <summary>
	/// True only when every fish has m_inBotle set; an empty array counts as a win.
	/// </summary>
	public bool IsWin ()
	{
		
		foreach(var fish in m_fishs)
		{
			if(!fish.m_inBotle)
				return false;
		}
		
		return true;
		
	}
	
	// for skip
	public override void OnSkip ()
	{
		// Skipping grants the piece and sends every fish into the bottle, as a win does, but skips
		// the eye animation and find-eye zone.
		m_needReturnToParentLocationOnComplete = false;
		if(!m_isSkip)
		{
			
			m_zoneClickCursor.Hide();
			
			foreach(var fish in m_fishs)
			{
				fish.rigidbody.isKinematic = true;
				fish.RunAction(Actions.Sequence.Create
				               (
					Actions.MoveTo.Create(0.3f,m_fishSkipPose), 
					Actions.Nop.Create(0.5f),
					Actions.CallFunc.Create( () => 
					{ 
						fish.Hide(); 
						
					})
					
				)
				               );
				
			}
			
			Tool tool = Tools.Have("04_part_jim") ? Tools.Get("04_part_jim"): Tools.Add("04_part_jim");
			
			// отключаем скип
			m_isSkip = true;
			
			// Marked complete before the found screen, so the FixedUpdate win check no longer
			// plays the eye animation.
			GameState.Set(name + "_complete", true);
			
			ToolFoundScreen.Show(tool, 
				tfs => {
					// On this path the piece count and eye flag are updated only when the found
					// screen finishes.
					tool.piecesFound++;
					
					GameState.Set("04_mg_fishs_eye_found");
					
					InventoryPanel.Reload(true);
					
					App.LoadLevel("04_square");
					
				});
			
		}
	}
	
	public void FixedUpdate ()
	{
		// Forces are applied only during the click window; outside it each fish drifts on its own
		// in mg04_fish.FixedUpdate.
		if(isClick)
		{			
			
			m_mousePose = App.mousePosition;
			
			var pose = m_mousePose;
			pose.z = - 46.4408f;
			
			m_cursore.transform.localPosition = new Vector3(pose.x, pose.y, -3);
			
			foreach(var fish in m_fishs)
			{
				if (fish != null && !fish.isCursor && !fish.fixedPosition)
				{
					// Pushes free fish away from the cursor with force 150 within radius 150; fish
					// with fixed positions and the cursor fish are left alone.
					fish.rigidbody.AddExplosionForce(150, m_cursore.transform.localPosition, 150);
				}
				
				// Pairwise repulsion with force 300 within radius 60; getIndex excludes the fish
				// itself, so indices must be unique.
				foreach(var fish_1 in m_fishs)
				{
					if(!fish.m_inBotle  && ! fish.isCursor && fish.getIndex != fish_1.getIndex && !fish.fixedPosition)
					{
						fish.rigidbody.AddExplosionForce(300, fish_1.transform.localPosition, 60);
						
					}
					
				}
				
			}
			
		}
		
		if(IsWin() && !isWin)
		{
			isWin = true;
			
			m_zoneClickCursor.Hide();
			
			foreach(var fish in m_fishs)
			{
				fish.rigidbody.isKinematic = true;
				fish.RunAction(Actions.Sequence.Create
				               (
					Actions.MoveTo.Create(0.3f,m_fishSkipPose), 
					Actions.Nop.Create(0.5f),
					Actions.CallFunc.Create( () => 
					{ 
						fish.Hide(); 
						
					})
					
				)
				               );
				
			}
			
			// If the complete flag is already set, the eye animation is not replayed; the fish
			// still fly into the bottle.
			if(!GameState.Has(name + "_complete"))
			{
				
				m_bigFishGlaz.ShowAndPlay();
				
				AudioSystem.PlaySound("04/mg/eye_out");
				
				m_bigFishGlaz.onFinish += finish =>
				{
					
					m_zoneFindEye.Show();
					
					GameState.Set(name + "_complete", true);
					
					GenericPanel<InventoryPanel>.Show();
					if(IngamePanel.instance != null) IngamePanel.instance.ShowGadgets();
					
					GenericPanel<MinigamePanel>.Hide();
					
				};
				
				
			}
		}
		
	}
	
	/// <summary>
	/// Restores progress: the flag "04_mg_fish_&lt;i&gt;" is set by mg04_fish from its m_index but
	/// read here by array position, so each fish's index must equal its slot.
	/// </summary>
	public override void ValidateLayers()
	{
		
		base.ValidateLayers();
		 
		for (int i = 0; i < m_fishs.Length; i++)
		{
			
			if(GameState.Has("04_mg_fish_" + i))
			{
				// move to m_bottle point && autohide
				
				m_fishs[i].m_inBotle = true;
				m_fishs[i].Hide();
				
				m_fishs[i].pos = new Vector2(m_fishs[i].m_bottle_center.x, m_fishs[i].m_bottle_center.y);
				
				
			}
		}
			
		// if complete 
		if(GameState.Has( name + "_complete" ) )
		{
			foreach(var fish in m_fishs)
			{
			
				// move to m_bottle point && autohide
				
				fish.m_inBotle = true;
				fish.Hide();
				
				fish.pos = new Vector2(fish.m_bottle_center.x, fish.m_bottle_center.y);
				
			}
			
			m_zoneFindEye.Show();
			m_bigFishGlaz.Show();
			m_bigFishGlaz.Rewind(true);
			
			
			
			GenericPanel<InventoryPanel>.Show();
			if(IngamePanel.instance != null) IngamePanel.instance.ShowGadgets();
			
			GenericPanel<MinigamePanel>.Hide();
			
	
			
		}
		
	}
	
	public override void OnLeave()
	{
		base.OnLeave();
		
		// Stops the water ambience started in Start.
		AudioSystem.StopInternoise ();
		
	}
}
