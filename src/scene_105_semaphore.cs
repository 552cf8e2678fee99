/*
 * Semaphore location linking back to the port, to the semaphore minigame and to the steam machine
 * zoom. Applying the green lamp plays a bridge sequence that reveals the steam machine zoom.
 * Applying the red lamp plays a ladder sequence that reveals the minigame portal. Finding the coin
 * sets one of two mini-quest flags, depending on whether the canister is held. The minigame portal
 * is hidden once the minigame's completion flag exists, and this is rechecked on Start and
 * whenever a zoom closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_105_semaphore : QuestScene
{
	public const string GS_MG_SEMAPHORE_COMPLETE = "105_mg_semaphore_complete";
	[SerializeField] ActiveZone    m_zonePortalBack;
	[SerializeField] Sprite   m_layerGoldencoin;
	[SerializeField] ActiveZone    m_zoneFindGoldencoin;
	[SerializeField] ActiveZone    m_zoneUseGreenLamp;
	[SerializeField] ActiveZone    m_zoneUseRedLamp;
	[SerializeField] Sprite   m_layerGreenLamp;
	[SerializeField] Sprite   m_layerGreenLight;
	[SerializeField] Sprite   m_layerRedLamp;
	[SerializeField] Sprite   m_layerRedLight;
	[SerializeField] CompositionSequence      m_Lestnisa4;
	[SerializeField] CompositionSequence      m_most5;
	[SerializeField] ActiveZone    m_zoomSteamMachine;
	[SerializeField] ActiveZone    m_zonePortal_MG;

	/// <summary>
	/// The music list is handed to AudioSystem.PlayMusic along with the first track.
	/// </summary>
	List<string> randomMusic = new List<string>() { 
		"track102",
		"track02",
		"track103",
		"track104",
		"track105" 
	};

	public override void Awake()
	{
		base.Awake();

		Debug.Log("startLoc105");
		CreateLevelLink(m_zonePortalBack, "102_port", Cursor.Type.MoveDown);
		CreateMGLink(m_zonePortal_MG, "105_mg_simofor", Cursor.Type.MoveUp);
		CreateZoomLink(m_zoomSteamMachine, "105_zoom_steam_mashine");
		m_returnLocationID =  "102_port";
		m_Lestnisa4.Stop();
		m_most5.Stop();
		// Both lamp-gated links start hidden and are shown only by the lamp tasks.
		m_zoomSteamMachine.Hide();
		m_zonePortal_MG.Hide();
		m_layerGreenLamp.Hide();
		m_layerGreenLight.Hide();
		m_layerRedLamp.Hide();
		m_layerRedLight.Hide();
	}

	public override void Start()
	{
		base.Start();
		AudioSystem.PlayMusic("track01", randomMusic);

		// The red-lamp mini-quest flag is reset to false on each Start before it is registered
		// with GlobalHint for the red-lamp zone.
		GameState.Set("mq_105_need_apply_red_lamp", false);
		GlobalHint.RegisterMiniQuestInfo(base.name, m_zoneUseRedLamp.name, "mq_105_need_apply_red_lamp", true);

		AddFindToolTask("103_golden_coin", m_layerGoldencoin.gameObject, m_zoneFindGoldencoin, (Task task) => {
			// Flags are set only on a first find, not when a completed task is replayed. With the
			// canister held it is the coin flag, otherwise the ho flag.
			if(!task.complete && Tools.Have("104_canister"))
			{
				GameState.Set("mq_102_need_apply_coin", true);
			}

			if(!task.complete && !Tools.Have("104_canister"))
			{
				GameState.Set("mq_104_need_solve_ho", true);
			}
		});

		ShowTipOnClick(m_zoneUseGreenLamp, "105_semaphore_need_green_lamp");
		AddApplyToolTask("104_green_lamp", m_zoneUseGreenLamp, (Task task) => {
			m_zoneUseGreenLamp.Hide();
			// First use: the lamp shows and turns into the light 0.2 s later while the bridge
			// plays, and the zoom appears when the bridge sequence ends. A completed task sets the
			// bridge with Rewind(true) and shows the zoom and the light at once.
			if(!task.complete)
			{
				m_layerGreenLamp.Show();
				AudioSystem.PlaySound("105/105_instal_lamp_bridge_down");
				AddTimer(0.2f, (Timer timer) => {
					m_layerGreenLamp.Hide();
					m_layerGreenLight.Show();
				});
				m_most5.Play();
				m_most5.onFinish += (CompositionSequence fin) => {
					m_zoomSteamMachine.Show();
				};

			}
			else
			{
				m_most5.Rewind(true);
				m_zoomSteamMachine.Show();
				m_layerGreenLamp.Hide();
				m_layerGreenLight.Show();
			}
		},false);


		ShowTipOnClick(m_zoneUseRedLamp, "105_semaphore_need_red_lamp");
		AddApplyToolTask("104_red_lamp", m_zoneUseRedLamp, (Task task) => {
			m_zoneUseRedLamp.Hide();
			// Same pattern for the red lamp with a 0.3 s swap. The minigame portal appears when
			// the ladder sequence ends, or at once when the task is replayed.
			if(!task.complete)
			{
				m_layerRedLamp.Show();
				AudioSystem.PlaySound("105/105_instal_lamp_steps_down");

				AddTimer(0.3f, (Timer timer) => {
					m_layerRedLamp.Hide();
					m_layerRedLight.Show();
				});
				m_Lestnisa4.Play();
				m_Lestnisa4.onFinish += (CompositionSequence fin_ladder) => {
					m_zonePortal_MG.Show();
				};
			}
			else
			{
				m_Lestnisa4.Rewind(true);
				m_zonePortal_MG.Show();
				m_layerRedLight.Show();
			}
		}, false);

		ValidateLayers();
	}

	public override void OnLeave()
	{
		base.OnLeave();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// A zoom may change game state, so the layers are rechecked when it closes.
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();

		// Once the minigame is complete its portal stays hidden, even after the red-lamp task has
		// shown it.
		if(GameState.Has(GS_MG_SEMAPHORE_COMPLETE))
		{
			m_zonePortal_MG.Hide();
		}
	}

}
