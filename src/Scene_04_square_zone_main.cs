/*
 * Runs the main town-square scene, starting with Awake, which links click zones to zooms, the fish
 * minigame and the neighbouring levels. Start then sets up hints, ambient audio and scrolling,
 * plays the intro cutscene once, and chains the hydrant, hose and fountain steps through task
 * callbacks and shared local flags. ValidateLayers recomputes sprite and zone visibility from
 * GameState flags and inventory tools; it runs at the end of Start and again after each zoom
 * closes. The fountain task sets "04_square_fountain_work", which GlobalHintCandidate reads to
 * point the player at the fish minigame.
 */
using System;
using UnityEngine;

public class Scene_04_square_zone_main : QuestScene
{
	/// <summary>
	/// Holds the same text as the literal key that the column trigger sets and GlobalHintCandidate
	/// reads.
	/// </summary>
	public const string GS_FOUNTAIN = "04_square_fountain_work";

	[SerializeField]
	private Sprite m_layerDoorOpen;

	[SerializeField]
	private Sprite m_layerBantik;

	[SerializeField]
	private CompositionElement m_layerGlas;

	[SerializeField]
	private GameContainer m_layerLadder;

	[SerializeField]
	private Sprite m_layerSino;

	[SerializeField]
	private ActiveZone m_zoomArmchair;

	[SerializeField]
	private ActiveZone m_zoomDoor;

	[SerializeField]
	private ActiveZone m_zoomFishMouth;

	[SerializeField]
	private ActiveZone m_zoomCS;

	[SerializeField]
	private ActiveZone m_zoomSignboard;

	[SerializeField]
	private ActiveZone m_zoomStable;

	[SerializeField]
	private ActiveZone m_zoomStatue;

	[SerializeField]
	private ActiveZone m_zoneMgFishs;

	[SerializeField]
	private Sprite m_bronelom;

	[SerializeField]
	private Sprite m_bronelomHand;

	[SerializeField]
	private Sprite m_bronelomHead1;

	[SerializeField]
	private Sprite m_bronelomHead2;

	[SerializeField]
	private Sprite m_cap;

	[SerializeField]
	private ActiveZone m_zoneAppllyHose;

	[SerializeField]
	private ActiveZone m_zoneClickForColumn;

	[SerializeField]
	private ActiveZone m_zoneClickFromOpen;

	[SerializeField]
	private ActiveZone m_zoneLevel_05;

	[SerializeField]
	private ActiveZone m_zonePortalBack;

	[SerializeField]
	private Sprite m_ladderSmall;

	[SerializeField]
	private Sprite m_vorotaClosed;

	[SerializeField]
	private Sprite m_vorotaOpened;

	[SerializeField]
	private Sprite m_spici;

	[SerializeField]
	private Sprite m_propeller;

	[SerializeField]
	private Sprite m_layerAlebard;

	[SerializeField]
	private Sprite m_layerDver;

	[SerializeField]
	private ActiveZone m_zoneGazeta;

	[SerializeField]
	private Sprite m_layerKorona;

	[SerializeField]
	private ActiveZone m_zoneCrown1;

	[SerializeField]
	private ActiveZone m_zoneCrown2;

	[SerializeField]
	private ActiveZone m_zoneCrown3;

	[SerializeField]
	private ActiveZone m_zoneCrown4;

	[SerializeField]
	private CompositionSequence m_animIdlGidrant;

	[SerializeField]
	private CompositionSequence m_animGidrantToFontan;

	[SerializeField]
	private CompositionSequence m_animGidrantOpen;

	[SerializeField]
	private CompositionSequence m_animApplyHose;

	[SerializeField]
	private CompositionSequence m_flags221;

	[SerializeField]
	private CompositionSequence m_flags442;

	[SerializeField]
	private CompositionSequence m_Perelet124;

	[SerializeField]
	private CompositionSequence m_Perelet233;

	[SerializeField]
	private CompositionSequence m_Perelet342;

	[SerializeField]
	private CompositionSequence m_Perelet451;

	[SerializeField]
	private CompositionSequence m_VoronaIDLE17;

	[SerializeField]
	private CompositionSequence m_VoronaIDLE25;

	[SerializeField]
	private CompositionSequence m_VoronaIDLE36;

	[SerializeField]
	private CompositionSequence m_VoronaIDLE47;

	public override void Awake()
	{
		base.Awake();
		Map.UnlockChapter("chapter_02");
		Map.CompleteChapter("chapter_01");
		m_returnLocationID = "03_catacomb";
		CreateZoomLink(m_zoomArmchair, "04_zoom_basket");
		CreateZoomLink(m_zoomStable, "04_zoom_stable");
		CreateZoomLink(m_zoomDoor, "04_zoom_door");
		CreateLevelLink(m_zoomCS, "04_zoom_CS", Cursor.Type.MoveUp);
		CreateZoomLink(m_zoomSignboard, "04_zoom_signboard");
		CreateZoomLink(m_zoomFishMouth, "04_zoom_fish");
		CreateFSZoomLink(m_zoomStatue, "04_zoom_monument", Cursor.Type.MoveUp);
		CreateMGLink(m_zoneMgFishs, "04_mg_fishs", Cursor.Type.Zoom);
		CreateLevelLink(m_zonePortalBack, "03_catacomb", Cursor.Type.MoveDown);
		CreateLevelLink(m_zoneLevel_05, "05_workshop", Cursor.Type.MoveUp);
		// Only crown zone 1 and the VoronaIDLE17 idle stay visible, so the crow cycle always
		// begins at position 1 on each load.
		m_zoneCrown2.Hide();
		m_zoneCrown3.Hide();
		m_zoneCrown4.Hide();
		m_VoronaIDLE25.StopAndHide();
		m_VoronaIDLE36.StopAndHide();
		m_VoronaIDLE47.StopAndHide();
		m_Perelet124.StopAndHide();
		m_Perelet233.StopAndHide();
		m_Perelet342.StopAndHide();
		m_Perelet451.StopAndHide();
	}

	public override void Start()
	{
		base.Start();
		GlobalHint.RegisterMiniQuestInfo(base.name, m_zoneMgFishs.name, "mq_04_need_to_apply_fish", true);
		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("04/04_internoise");
		scrollLeftDistance = 240f;
		// Non-wide screens get a 420 right scroll distance and wide screens get 240. The column
		// trigger also uses this value as its scroll target offset.
		scrollRightDistance = (float)((!UI.wide) ? 420 : 240);
		scrolled = true;
		// Captured by both the hose task and the hydrant click handler. Once it is true, clicking
		// the hydrant no longer plays the failing-water animation.
		bool ins_hose = false;
		m_zoneGazeta.onMouseClick += delegate
		{
			ShowPostCard("post_04_3");
		};
		if (!GameState.Has("04_gate_video_skolopendra_played"))
		{
			m_bronelomHead1.Hide();
			m_bronelomHead2.Show();
			m_cap.Hide();
		}
		// The crown zones form a loop. Entering zone N hides it and its idle and plays flight N,
		// and the end of that flight shows idle N+1 and zone N+1. Zone 4 leads back to zone 1, so
		// the crow can be chased around forever.
		m_zoneCrown1.onMouseEnter += delegate
		{
			m_zoneCrown1.Hide();
			m_VoronaIDLE17.StopAndHide();
			m_Perelet124.ShowAndPlay();
			AudioSystem.PlaySound("04/04_crown_fly_1");
			m_Perelet124.onFinish += delegate
			{
				m_Perelet124.StopAndHide();
				m_VoronaIDLE25.ShowAndPlay();
				m_zoneCrown2.Show();
			};
		};
		m_zoneCrown2.onMouseEnter += delegate
		{
			m_zoneCrown2.Hide();
			m_VoronaIDLE25.StopAndHide();
			m_Perelet233.ShowAndPlay();
			AudioSystem.PlaySound("04/04_crown_fly_2");
			m_Perelet233.onFinish += delegate
			{
				m_Perelet233.StopAndHide();
				m_VoronaIDLE36.ShowAndPlay();
				m_zoneCrown3.Show();
			};
		};
		m_zoneCrown3.onMouseEnter += delegate
		{
			m_zoneCrown3.Hide();
			m_VoronaIDLE36.StopAndHide();
			m_Perelet342.ShowAndPlay();
			AudioSystem.PlaySound("04/04_crown_fly_3");
			m_Perelet342.onFinish += delegate
			{
				m_Perelet342.StopAndHide();
				m_flags442.Stop();
				m_VoronaIDLE47.ShowAndPlay();
				m_zoneCrown4.Show();
			};
		};
		m_zoneCrown4.onMouseEnter += delegate
		{
			m_zoneCrown4.Hide();
			m_VoronaIDLE47.StopAndHide();
			m_flags442.Play();
			Debug.Log("start_wire_animation22");
			m_Perelet451.ShowAndPlay();
			AudioSystem.PlaySound("04/04_crown_fly_4");
			m_Perelet451.onFinish += delegate
			{
				m_Perelet451.StopAndHide();
				m_VoronaIDLE17.ShowAndPlay();
				m_zoneCrown1.Show();
			};
		};
		// On the first visit, the cutscene starts after a 0.5 s delay, and its finish completes
		// goal 1, adds goal 2 with its sub-goal 2 and sets the played flag. Later visits take the
		// else branch, which only completes goal 1 and adds goal 2.
		if (!GameState.Has("04_cutscene_played"))
		{
			AddTimer(0.5f, delegate
			{
				GameState.Set("movie_unlock_" + 3, true);
				Movie movie = PlayMovie("04_cutscene_otravitel", 11f, delegate
				{
					PlaySound("04/04_cutscene_otravitel");
				});
				movie.onFinish = (System.Action)Delegate.Combine(movie.onFinish, (System.Action)delegate
				{
					if ((bool)IngamePanel.instance)
					{
						IngamePanel.instance.CompleteGoal(1);
						IngamePanel.instance.AddGoal(2);
						IngamePanel.instance.AddGoal(2, 2);
					}
					GameState.SetIfNot("04_cutscene_played");
					ShowTip("04_main_start");
					StopSound("04/04_cutscene_otravitel");
				});
			});
		}
		else if ((bool)IngamePanel.instance)
		{
			IngamePanel.instance.CompleteGoal(1);
			IngamePanel.instance.AddGoal(2);
		}
		// All hydrant animations start hidden or stopped here. The hose task callback below
		// decides what to show once the hose is applied.
		m_animIdlGidrant.StopAndHide();
		m_animGidrantOpen.Stop();
		m_animGidrantToFontan.StopAndHide();
		m_animApplyHose.StopAndHide();
		m_zoneMgFishs.Hide();
		m_zoneClickForColumn.Hide();
		ShowTipOnClick(m_zoneAppllyHose, "04_kran_hole");
		// Runs both when the hose is applied and when a completed task is restored. In both cases
		// it sets ins_hose and swaps the hydrant click zone for the column zone. Only a fresh
		// apply plays the install sound and animation; a restored task shows the animation rewound
		// forward instead.
		AddApplyToolTask("05_hose", m_zoneAppllyHose, delegate(Task task)
		{
			GameState.Set("04_hose_applied");
			ins_hose = true;
			m_zoneAppllyHose.Hide();
			m_animIdlGidrant.StopAndHide();
			m_animGidrantOpen.StopAndHide();
			m_zoneClickForColumn.Show();
			m_zoneClickFromOpen.Hide();
			if (Tools.Have("05_charged_fish") && !GameState.Has("04_mg_fish_fish_applied"))
			{
				GameState.Set("mq_04_need_to_apply_fish", true);
			}
			if (!task.complete)
			{
				AudioSystem.PlaySound("04/04_goose_install");
				m_animApplyHose.ShowAndPlay();
			}
			else
			{
				m_animApplyHose.Show();
				m_animApplyHose.Rewind(forward: true);
			}
		}, Cursor.Type.Apply, enabledHint: false);
		// One onFinish handler serves every click: the forward end starts the backwards playback,
		// and the backwards end shows the click zone again.
		bool gidrantBackwards = false;
		m_animGidrantOpen.onFinish += delegate
		{
			if (!gidrantBackwards)
			{
				gidrantBackwards = true;
				m_animGidrantOpen.PlayBackwards();
			}
			else
			{
				gidrantBackwards = false;
				m_zoneClickFromOpen.Show();
			}
		};
		m_zoneClickFromOpen.onMouseClick += delegate
		{
			// ins_hose is checked when the 0.05 s timer fires, not at click time. A hose applied
			// in between therefore suppresses the failing-water animation.
			AddTimer(0.05f, delegate
			{
				if (!ins_hose)
				{
					m_zoneClickFromOpen.Hide();
					m_animGidrantOpen.Play();
					AudioSystem.PlaySound("04/04_water_fail");
				}
			});
		};
		// On first completion, the view scrolls to UI.middle.x plus scrollRightDistance (for
		// example plus 420 on a narrow screen) and then plays water pouring into the fountain with
		// its sounds and tip. A restored task skips the scroll and the sound and shows the final
		// state directly. Both paths set the fountain flag and hide the fish-mouth zoom.
		AddTriggerTask(m_zoneClickForColumn, delegate(Task task)
		{
			if (!task.complete)
			{
				ScrollTo(new Vector2(UI.middle.x + scrollRightDistance, y), delegate
				{
					m_zoneClickForColumn.Hide();
					m_zoneMgFishs.Show();
					m_animApplyHose.StopAndHide();
					m_animGidrantToFontan.ShowAndPlay();
					AudioSystem.PlaySound("04/04_water_fall");
					AudioSystem.PlaySound("04/04_eye_fall_in_water");
					m_animGidrantToFontan.onFinish += delegate
					{
						ShowTip("04_eye_in_fountain");
					};
				});
			}
			else
			{
				m_zoneClickForColumn.Hide();
				m_zoneMgFishs.Show();
				m_animApplyHose.StopAndHide();
				m_animGidrantToFontan.Show();
				m_animGidrantToFontan.Rewind(forward: true);
			}
			GameState.SetIfNot("04_square_fountain_work", true);
			m_zoomFishMouth.Hide();
		}, Cursor.Type.HandAnimated);
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
		// The same door flag controls both the exit to the workshop and the open-door sprite.
		m_zoneLevel_05.visible = GameState.Has("04_zoom_door_disabled");
		m_layerDoorOpen.visible = GameState.Has("04_zoom_door_disabled");
		// The fish minigame zone is hidden only when the minigame is complete and the eye has been
		// found. In any other case its visibility stays as Start and the column task left it.
		if (GameState.Has("04_mg_fishs_complete") && GameState.Has("04_mg_fishs_eye_found"))
		{
			m_zoneMgFishs.Hide();
		}
		m_layerBantik.visible = !Tools.Have("04_bow");
		m_layerGlas.visible = !GameState.Has("04_mg_fishs_complete");
		m_layerSino.visible = !Tools.Have("04_hay");
		m_layerLadder.visible = GameState.Has("scene_04_zoom_monument_apply_ladder");
		m_ladderSmall.visible = !Tools.Have("04_ladder");
		// The cap and the first head can appear only after the gate video. The second head shows
		// before the video, or once the bronelom is ready.
		m_cap.visible = (!GameState.Has("04_cap_found") && GameState.Has("04_gate_video_skolopendra_played"));
		m_bronelomHead1.visible = (!Tools.Have("04_broken_jim") && GameState.Has("04_gate_video_skolopendra_played"));
		m_bronelomHead2.visible = (GameState.Has("04_bronelom_ready") || !GameState.Has("04_gate_video_skolopendra_played"));
		m_vorotaClosed.visible = !GameState.Has("04_gate_opened");
		m_vorotaOpened.visible = GameState.Has("04_gate_opened");
		m_spici.visible = !GameState.Has("04_zoom_basket_spices_picked");
		m_propeller.visible = !GameState.Has("10_caretaker_video_play");
		// The crown layer shows only between the crown being applied and the plate door being
		// opened.
		m_layerKorona.visible = (GameState.Has("04_zoom_plate_crown_applied") && !GameState.Has("04_zoom_plate_door_opened"));
		m_layerDver.visible = !GameState.Has("04_zoom_plate_door_opened");
		m_layerAlebard.visible = !GameState.Has("04_zoom_plate_halberd_found");
		// Goal (2,3) is completed only when all three tools are held and 04_part_jim reports
		// exactly 3 pieces found; with 2 pieces the goal stays open. The check repeats on every
		// ValidateLayers call.
		if (Tools.Have("04_broken_jim") && Tools.Have("04_crystal") && Tools.Have("04_part_jim") && Tools.Get("04_part_jim").piecesFound == 3 && (bool)IngamePanel.instance)
		{
			IngamePanel.instance.CompleteGoal(2, 3);
		}
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// The 04_seno sound is stopped whenever any zoom closes, and the layers are then refreshed
		// so that flags or tools changed inside the zoom are shown.
		AudioSystem.StopSound("04/04_seno");
		ValidateLayers();
	}

	public override void OnLeave()
	{
		base.OnLeave();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		// Checked every frame: the hose zone's z is set to -550 only while 05_hose is the active
		// inventory tool, and is otherwise returned to -500.
		if ((bool)GenericPanel<InventoryPanel>.instance && GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "05_hose")
		{
			m_zoneAppllyHose.z = -550f;
		}
		else
		{
			m_zoneAppllyHose.z = -500f;
		}
	}

	public override Vector2? GlobalHintCandidate()
	{
		// The hint points at the fish minigame zone once the fountain runs and until the minigame
		// has been visited. Otherwise the base candidate is used.
		if (!GameState.Has("04_mg_fishs_visited") && GameState.Has("04_square_fountain_work"))
		{
			return m_zoneMgFishs.globalPos;
		}
		return base.GlobalHintCandidate();
	}
}
