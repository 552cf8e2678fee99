/*
 * Sets up the tree-house scene. It holds links to the indoor level and three zooms, several tip
 * zones, and a bell that swings on hover. Its tasks cover the fireplace fur, the robot flight that
 * knocks the cork off so water pours, the chair that unlocks the bundle zoom, and filling the
 * empty bowl. Awake marks chapter progress and hides layers. ValidateLayers then reads flags set
 * here and in the basket and bundle zooms to hide taken items and show results, and it runs again
 * after each zoom closes.
 */
using System;
using UnityEngine;

public class Scene_32_tree_house : QuestScene
{
	public const string GS_JIM_WATER_DOWN = "32_main_jim_water_down";

	[SerializeField] private ActiveZone m_zonePortal33HouseIndoor;
	[SerializeField] private ActiveZone m_zoneZoomBasket;
	[SerializeField] private ActiveZone m_zoneZoomBundle;
	[SerializeField] private ActiveZone m_zoneZoomFlowers;

	[SerializeField] private ActiveZone m_zoneFindFireplaceFure;
	[SerializeField] private ActiveZone m_zoneUseJim;
	[SerializeField] private ActiveZone m_zoneWater;
	[SerializeField] private ActiveZone m_zoneUseChair;

	[SerializeField] private ActiveZone m_zoneWaterTip;
	[SerializeField] private ActiveZone m_zoneTipBrushwood;
	[SerializeField] private ActiveZone m_zoneBell;

	[SerializeField] private Sprite m_layerFireplaceFur;
	[SerializeField] private GameContainer m_layerChair;
	[SerializeField] private Sprite m_water21;
	[SerializeField] private Sprite m_cork13;
	[SerializeField] private Sprite m_ecateurs;
	[SerializeField] private Sprite m_bottom;
	[SerializeField] private Sprite m_weaving1;
	[SerializeField] private Sprite m_basket;
	[SerializeField] private Sprite m_layerRibbon1;
	[SerializeField] private Sprite m_layerRibbon2;

	[SerializeField] CompositionSequence m_dgimPodlet2;
	[SerializeField] CompositionSequence m_dgimPodlet34;
	[SerializeField] CompositionSequence m_dgimUlet1;
	[SerializeField] CompositionSequence m_dgimUlet34;
	[SerializeField] CompositionSequence m_bell8;

	override public void Awake()
	{
		base.Awake();

		Map.UnlockChapter("chapter_09");
		Map.CompleteChapter("chapter_08");

		CreateLevelLink(m_zonePortal33HouseIndoor, "33_house_indoor", Cursor.Type.MoveUp);
		CreateZoomLink(m_zoneZoomBasket, "32_zoom_basket");
		CreateZoomLink(m_zoneZoomBundle, "32_zoom_bundle");
		CreateZoomLink(m_zoneZoomFlowers, "32_zoom_flowers");

		m_zoneZoomBundle.Hide();
		m_zoneWater.Hide();

		m_layerChair.Hide();
		m_water21.Hide();

		m_bottom.Hide();

		m_layerRibbon2.Hide();

		m_dgimPodlet2.StopAndHide();
		m_dgimPodlet34.StopAndHide();
		m_dgimUlet1.StopAndHide();
		m_dgimUlet34.StopAndHide();
		Debug.Log("startLoc32");
		m_bell8.Stop();

		// The water layer is hidden above and shown here only if the robot knocked the cork away
		// on an earlier visit.
		if (GameState.Has(GS_JIM_WATER_DOWN))
		{
			m_cork13.Hide();

			m_water21.Show();
		}
	}

	override public void Start()
	{
		base.Start();

		ShowTipOnClick(m_zoneWaterTip, new string[]{"32_water_bowl"});
		ShowTipOnClick(m_zoneTipBrushwood, new string[]{"32_brushwood_tip"});
		AudioSystem.StopMusic();

		AudioSystem.PlayInternoise("32/32_internoise");

		// The zone hides itself while the bell plays and comes back three seconds after it ends,
		// so hovering again cannot restart the swing midway.
		m_zoneBell.onMouseEnter += delegate (MouseResponder enter) 
		{
			m_zoneBell.Hide();
			m_bell8.Play();
			AudioSystem.PlaySound("32/32_bell_sound");
			m_bell8.onFinish = delegate(CompositionSequence fin)
			{
				AudioSystem.StopSound("32/32_bell_sound");
				AddTimer(3f, delegate(Timer timer) 
				{
					m_zoneBell.Show();
				});
			};
		};        

        if (IngamePanel.instance != null)
		{
			IngamePanel.instance.CompleteGoal(10, 0);
			IngamePanel.instance.CompleteGoal(10, 2);
			IngamePanel.instance.AddGoal(11, 0);
			IngamePanel.instance.AddGoal(11, 1);
		}


		AddFindToolTask("32_fireplace_fur", m_layerFireplaceFur.gameObject, m_zoneFindFireplaceFure, delegate (Task task)
		{
		});
		


		// A plain click only gives a hint; the robot task on the same zone performs the action.
		m_zoneUseJim.onMouseClick += delegate(MouseResponder click) 
		{
			ShowTip("32_jim_tip");
			Debug.Log("clic_zone_Jim");
		};
		AddRobotTriggerTask(m_zoneUseJim, delegate (Task task)
		{
			m_zoneUseJim.Hide();
			Debug.Log("start_Jim");
		},
		UI.wide ? m_dgimPodlet2 : m_dgimPodlet34,
		UI.wide ? m_dgimUlet1 : m_dgimUlet34,
		delegate ()
		{
			AudioSystem.PlaySound("32/32_jmy_fley_to_barrel");
			// Input stays blocked from the start of the flight until the end callback below, and
			// the cork disappears after one second.
			m_inputBlocker.Show();

			AddTimer(1f, delegate(Timer timer)
			{
				m_cork13.Hide();
			});

			Debug.Log("start_Jim2");
		},
		delegate ()
		{
			m_water21.Show();
			m_inputBlocker.Hide();
			// The flag is set before ValidateLayers, so that call reveals the water zone and hides
			// the water tip.
			GameState.SetIfNot(GS_JIM_WATER_DOWN);
			ValidateLayers();
		});

		
		ShowTipOnClick(m_zoneUseChair, new string[]{"32_ladder_tip"});
		AddApplyToolTask("33_chair", m_zoneUseChair, delegate(Task task)
		{
			m_zoneUseChair.Hide();
			m_zoneTipBrushwood.Hide();
			m_layerChair.Show();
			// The sound plays only on a fresh use; both paths leave the chair shown and the bundle
			// zoom open.
			if (!task.complete)
			{
				AudioSystem.PlaySound("32/32_put_chair");
			}
			// can open zoom bundle

			m_zoneZoomBundle.Show();
		});

		ShowTipOnClick(m_zoneWater, new string[]{"32_water_tip"});  
		AddApplyToolTask("33_empty_bowler", m_zoneWater, delegate (Task task)  
		{
			m_zoneWater.Hide();

			// The filled bowl is granted only on first completion, not when a finished task is
			// replayed.
			if (!task.complete)
			{
				ToolFoundScreen.Show(Tools.Add("32_water_bowler"), null);
			}
		});

		ValidateLayers();
	}

	override public void OnLeave()
	{
		base.OnLeave();

		AudioSystem.StopInternoise();
	}

	override public void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// Flags set inside a zoom, such as the sekator, basket and ribbon flags, reach this
		// scene's layers only through this call.
		ValidateLayers();
	}

	override public void ValidateLayers()
	{
		base.ValidateLayers();

		RobotAssistant.ShowBackLightIfNeeded(this);

		if (GameState.Has(Scene_32_zoom_basket.GS_SEKATOR_BASKET_FOUNDED))
		{
			m_ecateurs.Hide();
		}
		// This literal matches Scene_32_zoom_basket.GS_BASKET_REPAIRED.
		if (GameState.Has("32_zoom_basket_repaired"))
		{
			m_bottom.Show();
			m_weaving1.Hide();
		}

		if (GameState.Has("32_zoom_basket_picked"))
		{
			m_bottom.Hide();
			m_basket.Hide();
		}

		if (GameState.Has(Scene_32_zoom_bundle.GS_BUNDLE_SCISSORS_USED))
		{
			m_layerRibbon1.Hide();
			m_layerRibbon2.Show();
		}

		if (GameState.Has(GS_JIM_WATER_DOWN))
		{
			m_zoneWater.Show();
			m_zoneWaterTip.Hide();
		}

		// All four tools are required to complete the scene, and CompleteScene runs each time this
		// check passes.
		if (Tools.Have("32_basket") && Tools.Have("32_water_bowler") && Tools.Have("32_rose_petals") && Tools.Have("32_fireplace_fur"))
		{
			Map.CompleteScene("32_tree_house");
		}
	}

	override public Vector2? GlobalHintCandidate()
	{
		if (m_zoneUseJim.visible)
		{
			// The hint points at the robot zone while it is visible, ahead of whatever the base
			// class would choose.
			Scene.isHintOnRobot = true;
			return m_zoneUseJim.globalPos;
		}

		return base.GlobalHintCandidate();
	}
}
