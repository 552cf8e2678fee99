/*
 * Runs the catacomb location. Awake resets every zone, layer and animation to hidden or stopped.
 * Start wires the cutscene, tool and click tasks and the links to zooms and levels. ValidateLayers
 * rebuilds the water, bucket, gate and cork visuals from GameState flags and held tools. The zooms
 * and the hidden-object minigame set those flags, and OnZoomClose calls ValidateLayers so their
 * results show here. Progress follows what each step reveals: the bucket zoom after the minigame
 * lever, the pipe and outlet zooms after the valve turns, and the exit to the square once both are
 * disabled.
 */
using UnityEngine;

public class Scene_03_catacomb : QuestScene
{
	[SerializeField]
	private Sprite m_layerToolMallet;

	[SerializeField]
	private GameContainer m_layerStones;

	[SerializeField]
	private Sprite m_layerCork1;

	[SerializeField]
	private Sprite m_layerCork2;

	[SerializeField]
	private Sprite m_layerIron;

	[SerializeField]
	private Sprite m_layerLever;

	[SerializeField]
	private Sprite m_waterStaream1;

	[SerializeField]
	private Sprite m_waterStaream2_1;

	[SerializeField]
	private Sprite m_waterStaream2_2;

	[SerializeField]
	private Sprite m_waterSplash1;

	[SerializeField]
	private Sprite m_waterSplash2;

	[SerializeField]
	private GameElement m_waterSplashDown1;

	[SerializeField]
	private GameElement m_waterStareamDown1_1;

	[SerializeField]
	private GameElement m_waterStareamDown1_2;

	[SerializeField]
	private Sprite m_hoClose;

	[SerializeField]
	private Sprite m_hoHandleDown;

	[SerializeField]
	private Sprite m_hoOpen;

	[SerializeField]
	private ActiveZone m_zoomHole;

	[SerializeField]
	private ActiveZone m_zoomHO;

	[SerializeField]
	private ActiveZone m_zoomEndPipe;

	[SerializeField]
	private ActiveZone m_zoomBucket;

	[SerializeField]
	private ActiveZone m_zoomSideOutlet;

	[SerializeField]
	private ActiveZone m_zoneFindTool;

	[SerializeField]
	private ActiveZone m_zoneLevelSquare;

	[SerializeField]
	private ActiveZone m_zoneApplyValve;

	[SerializeField]
	private ActiveZone m_zoneClickToValve;

	[SerializeField]
	private ActiveZone m_zonePortalBack;

	[SerializeField]
	private ActiveZone m_zoneGateClick;

	[SerializeField]
	private ActiveZone m_zoneZoomTrup;

	[SerializeField]
	private ActiveZone m_zoneSkolopendra;

	[SerializeField]
	private ActiveZone m_zoneClickCutscene;

	[SerializeField]
	private CompositionSequence m_animLever;

	[SerializeField]
	private CompositionSequence m_animBucket1Down;

	[SerializeField]
	private CompositionSequence m_animBucket1DownIdl;

	[SerializeField]
	private CompositionSequence m_animBucket1DownIdleNoWater;

	[SerializeField]
	private CompositionSequence m_animBucket1UpIdl;

	[SerializeField]
	private CompositionSequence m_animBucket2Down;

	[SerializeField]
	private CompositionSequence m_animBucket2DownIdl;

	[SerializeField]
	private CompositionSequence m_animBucket2UpIdl;

	[SerializeField]
	private CompositionSequence m_animGate1;

	[SerializeField]
	private CompositionSequence m_animGatee2;

	[SerializeField]
	private CompositionSequence m_CorkWater1;

	[SerializeField]
	private CompositionSequence m_vedraNachalo2;

	[SerializeField]
	private CompositionSequence m_SkolopendraUpolzaet1;

	[SerializeField]
	private CompositionSequence m_SkolopendraVipolzaetIDLE2;

	/// <summary>
	/// GameState key set when the cutscene trigger finishes. It splits the first visit (panel
	/// hidden, tip, goal change) from later visits, where m_SkolopendraVipolzaetIDLE2 starts on a
	/// timer instead.
	/// </summary>
	public const string GS_CATACOMB_VIDEO_SKOLOPENDRA_PLAYED = "03_catacomb_video_skolopendra_played";
	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "01_princess_room";
		// Awake only resets visuals; Start and ValidateLayers then show whatever the saved state
		// calls for.
		m_zoomBucket.Hide();
		m_zoomEndPipe.Hide();
		m_zoomSideOutlet.Hide();
		m_zoneLevelSquare.Hide();
		m_zoneClickToValve.Hide();
		m_layerLever.Hide();
		m_layerCork1.Hide();
		m_CorkWater1.StopAndHide();
		m_vedraNachalo2.StopAndHide();
		m_hoOpen.Hide();
		m_hoHandleDown.Hide();
		m_animLever.StopAndHide();
		m_animGate1.Stop();
		m_animGatee2.StopAndHide();
		m_animBucket1Down.StopAndHide();
		m_animBucket1DownIdl.StopAndHide();
		m_animBucket1DownIdleNoWater.Hide();
		m_animBucket1UpIdl.StopAndHide();
		m_animBucket2Down.StopAndHide();
		m_animBucket2DownIdl.StopAndHide();
		m_animBucket2UpIdl.StopAndHide();
		m_waterSplash1.StopAnimation();
		m_waterSplash1.Hide();
		m_waterStaream1.StopAnimation();
		m_waterStaream1.Hide();
		m_waterSplash2.Show();
		m_waterSplash2.StopAnimation();
		m_waterSplash2.Hide();
		m_waterStaream2_1.StopAnimation();
		m_waterStaream2_1.Hide();
		m_waterStaream2_2.StopAnimation();
		m_waterStaream2_2.Hide();
		m_SkolopendraUpolzaet1.StopAndHide();
		m_SkolopendraVipolzaetIDLE2.StopAndHide();
		m_zoneSkolopendra.Hide();
	}
	
	public override void Start()
	{
		base.Start();
		GlobalHint.RegisterMiniQuestInfo(name,m_zoomHO.name , "mq_03_need_to_apply_hot_iron", true);
		// The panel stays hidden until the cutscene's onFinish calls ShowDynamically; on later
		// visits the flag is already set and the panel is left alone.
		if (!GameState.Has(GS_CATACOMB_VIDEO_SKOLOPENDRA_PLAYED)) IngamePanel.HideDynamically();
		AddTriggerTask(m_zoneClickCutscene, delegate(Task task)
		{
			if (!task.complete)
			{
				// The key built here is "movie_unlock_2".
				GameState.Set("movie_unlock_" + 2, true);
				PlayMovie("03_cutscene_skolopendra_1", 9,delegate()
				{
					PlaySound("03/03_cutscene_skolopendra_1");
				}).onFinish += delegate()
				{
					IngamePanel.ShowDynamically();
					StopSound("03/03_cutscene_skolopendra_1");
					m_zoneClickCutscene.Hide();
					if (!GameState.Has(GS_CATACOMB_VIDEO_SKOLOPENDRA_PLAYED))
					{
						ShowTip("03_after_skolopendra_cutscene");
						if (IngamePanel.instance != null)
						{
							IngamePanel.instance.CompleteGoal(1, 1);
							IngamePanel.instance.AddGoal(1, 3);
						}
					}
					// SetIfNot comes last so the Has check just above still sees the flag unset on
					// the first run.
					GameState.SetIfNot(GS_CATACOMB_VIDEO_SKOLOPENDRA_PLAYED);
				};
			}
			else
			{
				m_zoneClickCutscene.Hide();
				if (!GameState.Has(GS_CATACOMB_VIDEO_SKOLOPENDRA_PLAYED))
				{
					ShowTip("10_after_skolopendra_cutscene");
					if (IngamePanel.instance != null)
					{
						IngamePanel.instance.CompleteGoal(1, 1);
						IngamePanel.instance.AddGoal(1, 3);
					}
				}
				GameState.SetIfNot(GS_CATACOMB_VIDEO_SKOLOPENDRA_PLAYED);
			}
		});
		if (GameState.Has(GS_CATACOMB_VIDEO_SKOLOPENDRA_PLAYED))
		{
			// After 8 seconds the idle plays once; its onFinish stops it and shows
			// m_zoneSkolopendra, which Awake hid.
			AddTimer(8f, delegate
			{
				m_SkolopendraVipolzaetIDLE2.ShowAndPlay();
				m_SkolopendraVipolzaetIDLE2.onFinish += delegate
				{
					m_SkolopendraVipolzaetIDLE2.Stop();
					m_zoneSkolopendra.Show();
				};
			});
		}
		// Hovering the zone hides it and swaps the idle for m_SkolopendraUpolzaet1, which hides
		// itself when it finishes.
		m_zoneSkolopendra.onMouseEnter += delegate
		{
			m_zoneSkolopendra.Hide();
			m_SkolopendraVipolzaetIDLE2.StopAndHide();
			m_SkolopendraUpolzaet1.ShowAndPlay();
			m_SkolopendraUpolzaet1.onFinish += delegate
			{
				m_SkolopendraUpolzaet1.StopAndHide();
			};
		};
		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("03/03_internoise");
		// m_zoneLevelSquare stays hidden until ValidateLayers sees both the end pipe and side
		// outlet flags.
		CreateLevelLink(m_zoneLevelSquare, "04_square", Cursor.Type.MoveUp);
		CreateMGLink(m_zoomHO, "03_ho", Cursor.Type.Zoom);
		CreateZoomLink(m_zoomBucket, "03_zoom_bucket");
		CreateZoomLink(m_zoomEndPipe, "03_zoom_end_pipe");
		CreateZoomLink(m_zoomHole, "03_zoom_hole");
		CreateZoomLink(m_zoomSideOutlet, "03_zoom_side_outlet");
		CreateZoomLink(m_zoneZoomTrup, "03_zoom_trup");
		CreateLevelLink(m_zonePortalBack, "01_princess_room", Cursor.Type.MoveDown);
		AddFindToolTask("03_mallet", m_layerToolMallet.gameObject, m_zoneFindTool);
		ShowTipOnClick(m_zoneApplyValve, new string[] { "03_main_click_valve" });
		ShowTipOnClick(m_zoneGateClick, new string[] { "03_main_gate_click" });
		// Applying the valve swaps the apply zone for m_zoneClickToValve and the lever sprite; the
		// insert sound plays only on the non-complete path.
		AddApplyToolTask("03_valve", m_zoneApplyValve, delegate(Task task)
		{
			if (!task.complete)
			{
				AudioSystem.PlaySound("03/03_valve_insert");
			}
			m_zoneApplyValve.Hide();
			m_zoneClickToValve.Show();
			m_layerLever.Show();
		}, false);
		// Sets "03_catacomb_valve_open" before anything else so the ValidateLayers call at the end
		// of this handler already sees it and starts the water animations.
		AddTriggerTask(m_zoneClickToValve, delegate(Task task)
		{
			GameState.SetIfNot("03_catacomb_valve_open", true);
			m_zoneClickToValve.Hide();
			m_zoomEndPipe.Show();
			m_zoomSideOutlet.Show();
			m_layerLever.Hide();
			// The fresh path plays the turn sound, the tip and the lever animation. The complete
			// path only Rewinds the lever animation and skips the tip.
			if (!task.complete)
			{
				AudioSystem.PlaySound("03/03_valve_turn");
				ShowTip("03_main_valve_open");
				m_animLever.Show();
				m_animLever.Play();
				// Started with the flag true; OnLeave stops it by the same name.
				AudioSystem.PlaySound("03/03_water_falling", true);
				m_animBucket1UpIdl.Play();
			}
			else
			{
				AudioSystem.PlaySound("03/03_water_falling", true);
				m_animLever.Show();
				m_animLever.Rewind();
				m_animBucket1UpIdl.Play();
			}
			ValidateLayers();
		}, Cursor.Type.HandAnimated);
		// Applies the saved state once every task above exists.
		ValidateLayers();
	}
	
	public override void OnZoomClose(ZoomScene zoom)
	{
		// Zooms change GameState and tools, so the main scene is rebuilt each time one closes.
		base.OnZoomClose(zoom);
		ValidateLayers();
	}
	public override void OnLeave()
	{
		base.OnLeave();
		// Stops the water sound started by the valve handler and by ValidateLayers.
		AudioSystem.StopSound("03/03_water_falling");
	}
	public override void ValidateLayers()
	{
		// Every branch reads the current flags, so this can run any number of times. The one-off
		// animations guard themselves with flags set when they begin (bucket 1, bucket 2) or end
		// (buckets prepared).
		base.ValidateLayers();
		m_layerStones.visible = !GameState.Has("03_zoom_hole_destroy_stone");
		// After the minigame lever, the minigame link hides and the bucket zoom shows. The first
		// time plays m_vedraNachalo2 with m_inputBlocker shown and sets "03_buckets_prepared" in
		// its onFinish; later calls jump straight to the end state.
		if (GameState.Has("03_ho_lever_complete"))
		{
			m_zoomHO.Hide();
			m_zoomBucket.Show();
			if (!GameState.Has("03_buckets_prepared"))
			{
				AudioSystem.PlaySound("03/03_buckets_down");
				m_vedraNachalo2.ShowAndPlay();
				m_inputBlocker.Show();
				m_vedraNachalo2.onFinish += delegate
				{
					if (IngamePanel.instance != null)
					{
						IngamePanel.instance.CompleteGoal(1, 3);
						IngamePanel.instance.AddGoal(1, 4);
					}
					m_vedraNachalo2.StopAndHide();
					m_inputBlocker.Hide();
					m_zoneGateClick.Hide();
					m_animBucket1UpIdl.Show();
					m_animBucket2UpIdl.Show();
					GameState.SetIfNot("03_buckets_prepared");
					ShowTip("03_main_backet_down");
				};
			}
			else
			{
				if (IngamePanel.instance != null)
				{
					IngamePanel.instance.CompleteGoal(1, 3);
					IngamePanel.instance.AddGoal(1, 4);
				}
				m_zoneGateClick.Hide();
				m_animBucket1UpIdl.Show();
				m_animBucket2UpIdl.Show();
				GameState.SetIfNot("03_buckets_prepared");
			}
		}
		// With both pipe fixes done, the gate click zone hides and the exit to the square opens.
		if (GameState.Has("03_zoom_end_pipe_disabled") && GameState.Has("03_zoom_side_outlet_disabled"))
		{
			m_zoneGateClick.Hide();
			m_zoneLevelSquare.Show();
		}
		// Cork1 appears once the side outlet is disabled; Cork2 shows until the end pipe is
		// disabled.
		m_layerCork1.visible = GameState.Has("03_zoom_side_outlet_disabled");
		m_layerCork2.visible = !GameState.Has("03_zoom_end_pipe_disabled");
		// The iron sprite disappears once the "03_iron" tool is held, which the hole zoom gives.
		m_layerIron.visible = !Tools.Have("03_iron");
		// Water runs only after the valve is open. With the end pipe still open, splash1 and
		// stream1 loop. Once the end pipe is disabled those stop and splash2 plus both stream2
		// parts loop instead, until the side outlet block below stops them too.
		if (GameState.Has("03_catacomb_valve_open"))
		{
			if (!GameState.Has("03_zoom_end_pipe_disabled"))
			{
				m_waterSplash1.Show();
				m_waterSplash1.PlayAnimation(ChangeType.StartToEndCycled);
				m_waterStaream1.Show();
				m_waterStaream1.PlayAnimation(ChangeType.StartToEndCycled);
			}
			else
			{
				m_waterSplash1.StopAnimation();
				m_waterSplash1.Hide();
				m_waterStaream1.StopAnimation();
				m_waterStaream1.Hide();
				m_waterSplash2.Show();
				m_waterSplash2.PlayAnimation(ChangeType.StartToEndCycled);
				m_waterStaream2_1.Show();
				m_waterStaream2_1.PlayAnimation(ChangeType.StartToEndCycled);
				m_waterStaream2_2.Show();
				m_waterStaream2_2.PlayAnimation(ChangeType.StartToEndCycled);
			}
			if (GameState.Has("03_zoom_end_pipe_disabled"))
			{
				// The flag is set before the animation, so later calls take the else branch and
				// show m_animBucket1DownIdl directly. The gate passes from m_animGate1 to
				// m_animGatee2 when m_animGate1 finishes.
				if (!GameState.Has("03_catacomb_bucket1_down"))
				{
					GameState.SetIfNot("03_catacomb_bucket1_down", true);
					m_animBucket1UpIdl.StopAndHide();
					m_animBucket1Down.ShowAndPlay();
					AudioSystem.PlaySound("03/03_water_rear_to_bucket");
					m_animBucket1Down.onFinish += delegate
					{
						m_animBucket1Down.StopAndHide();
						m_animBucket1DownIdl.ShowAndPlay();
					};
					m_animGate1.ShowAndPlay();
					m_animGate1.onFinish += delegate
					{
						m_animGate1.Hide();
						m_animGatee2.Show();
					};
				}
				else
				{
					m_animBucket1UpIdl.StopAndHide();
					m_animBucket1Down.StopAndHide();
					m_animBucket1DownIdl.ShowAndPlay();
				}
			}
			// If the cork is applied but the outlet is not yet disabled, cork water shows and
			// bucket 1 switches to its no-water idle.
			if (GameState.Has("03_cork_applied") && !GameState.Has("03_zoom_side_outlet_disabled"))
			{
				m_CorkWater1.ShowAndPlay();
				m_waterSplashDown1.Hide();
				m_animBucket1DownIdl.StopAndHide();
				m_animBucket1DownIdleNoWater.ShowAndPlay();
				m_waterStareamDown1_1.Hide();
				m_waterStareamDown1_2.Hide();
			}
			// Once the outlet is disabled, every stream and the cork water stop. Bucket 2 lowers
			// once, with its flag set before the animation, m_animGatee2 opens and goal (1, 4)
			// completes. The else branch restores the same end state with Rewind instead of Play.
			if (GameState.Has("03_zoom_side_outlet_disabled"))
			{
				m_waterSplashDown1.Hide();
				m_animBucket1DownIdl.StopAndHide();
				m_animBucket1DownIdleNoWater.ShowAndPlay();
				m_waterStareamDown1_1.Hide();
				m_waterStareamDown1_2.Hide();
				m_waterSplash2.StopAnimation();
				m_waterSplash2.Hide();
				m_waterStaream2_1.StopAnimation();
				m_waterStaream2_1.Hide();
				m_waterStaream2_2.StopAnimation();
				m_waterStaream2_2.Hide();
				m_CorkWater1.StopAndHide();
				if (!GameState.Has("03_catacomb_bucket2_down"))
				{
					m_animBucket2UpIdl.StopAndHide();
					GameState.SetIfNot("03_catacomb_bucket2_down", true);
					m_animBucket2Down.ShowAndPlay();
					m_animBucket2Down.onFinish += delegate
					{
						m_animBucket2Down.StopAndHide();
						m_animBucket2DownIdl.ShowAndPlay();
					};
					AudioSystem.PlaySound("03/03_gate_open");
					m_animGate1.Hide();
					m_animGatee2.Show();
					m_animGatee2.Play();
					if (IngamePanel.instance != null)
						IngamePanel.instance.CompleteGoal(1, 4);
				}
				else
				{
					if (IngamePanel.instance != null)
						IngamePanel.instance.CompleteGoal(1, 4);
					m_animBucket2UpIdl.StopAndHide();
					m_animBucket2DownIdl.ShowAndPlay();
					m_animGate1.Hide();
					m_animGatee2.Show();
					m_animGatee2.Rewind();
				}
			}
		}
		// The bucket zoom's only task gives the valve, so once the valve is held the zoom is
		// hidden even though the lever block above showed it.
		if (Tools.Have("03_valve"))
		{
			m_zoomBucket.Hide();
		}
		// m_hoOpen and m_hoHandleDown mirror the minigame's two flags; neither is hidden again
		// here.
		if (GameState.Has("03_ho_part_solved"))
		{
			m_hoOpen.Show();
		}
		if (GameState.Has("03_ho_lever_complete"))
		{
			m_hoHandleDown.Show();
		}
		// This runs again on every call while the valve is open, including after the end pipe zoom
		// stopped the sound on entry.
		if (GameState.Has("03_catacomb_valve_open"))
		{
			AudioSystem.PlaySound("03/03_water_falling", true);
		}
	}
}
