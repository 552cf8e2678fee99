/*
 * Drives the ventilation room. Awake unlocks the next chapter, completes the previous one, wires
 * portals and zooms, and hides later-stage layers. Start runs the fan loop and ambient noise, and
 * sets up a grate trigger that opens the way to the security room. ValidateLayers runs again after
 * every zoom closes. It copies flags set by the hatch and medicine-chest zooms onto this room's
 * layers, and once the propeller-stopped flag exists it halts and silences the fan.
 */
using System;
using UnityEngine;

public class Scene_23_venting : QuestScene
{
	[SerializeField]
	private ActiveZone m_zoneZoomHatch;

	[SerializeField]
	private ActiveZone m_zoneZoomMedicchest;

	[SerializeField]
	private ActiveZone m_zonePortalBack;

	[SerializeField]
	private ActiveZone m_zoneOpenGreed;

	[SerializeField]
	private ActiveZone m_zonePortal24SecurityRoom;

	[SerializeField]
	private ActiveZone m_zoneZoomPropeller;

	[SerializeField]
	private ActiveZone m_zoneVentTip;

	[SerializeField]
	private Sprite m_layerDoorOpen;

	[SerializeField]
	private Sprite m_layerGreedClosed;

	[SerializeField]
	private Sprite m_layerGreedOpen;

	[SerializeField]
	private Sprite m_layerLaxative;

	[SerializeField]
	private Sprite m_layerOpenGreed;

	[SerializeField]
	private Sprite m_layerRedCross;

	[SerializeField]
	private CompositionSequence m_propeler_IDLE4;

	public override void Awake()
	{
		base.Awake();
		Map.UnlockChapter("chapter_07");
		Map.CompleteChapter("chapter_06");
		m_returnLocationID = "22_entrance_base";
		m_propeler_IDLE4.ShowAndPlay(null, false, null);
		CreateLevelLink(m_zonePortal24SecurityRoom, "24_security_room", new Cursor.Type?(Cursor.Type.MoveDown));
		CreateLevelLink(m_zonePortalBack, "22_entrance_base", new Cursor.Type?(Cursor.Type.MoveDown));
		CreateZoomLink(m_zoneZoomHatch, "23_zoom_hatch");
		CreateZoomLink(m_zoneZoomPropeller, "23_zoom_propeller");
		CreateZoomLink(m_zoneZoomMedicchest, "23_zoom_medicchest");
		m_zonePortal24SecurityRoom.Hide();
		m_zoneZoomPropeller.Hide();
		m_layerRedCross.Hide();
		m_layerLaxative.Hide();
		m_layerGreedOpen.Hide();
		m_layerOpenGreed.Hide();
		m_layerDoorOpen.Hide();
	}

	public override void Start()
	{
		base.Start();
		AudioSystem.PlaySound("23/23_ventilator_idle", true);
		AudioSystem.PlayInternoise("23_internoise_2", false);
		GameState.Set("mq_23_need_to_look_on_propeller", false);
		// Registers the propeller zoom's mini-quest for the global hint, using the flag just
		// cleared.
		GlobalHint.RegisterMiniQuestInfo(base.name, m_zoneZoomPropeller.name, "mq_23_need_to_look_on_propeller", true);
		ShowTipOnClick(m_zoneVentTip, new string[]
		{
			"23_ventilator"
		});
		AddTriggerTask(m_zoneOpenGreed, delegate(Task task)
		{
			// Both branches leave the same end state (grate open, security portal shown); only the
			// first opening plays the sound.
			if (!task.complete)
			{
				m_zoneOpenGreed.Hide();
				m_layerGreedClosed.Hide();
				AudioSystem.PlaySound("23/23_open_greed", false);
				m_layerGreedOpen.Show();
				m_zonePortal24SecurityRoom.Show();
			}
			else
			{
				m_zoneOpenGreed.Hide();
				m_layerGreedClosed.Hide();
				m_layerGreedOpen.Show();
				m_zonePortal24SecurityRoom.Show();
			}
		}, null);
		ValidateLayers();
	}

	public override void OnLeave()
	{
		base.OnLeave();
		AudioSystem.StopSound("23/23_ventilator_idle");
		AudioSystem.StopInternoise();
	}

	/// <summary>
	/// Zooms change flags this room displays, so its layers are refreshed whenever one closes.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
		if (GameState.Has("23_venting_zoom_hatch_greed_removed"))
		{
			m_layerOpenGreed.Show();
		}
		// Order matters: opening the chest hides the red cross and the next check shows it again
		// when the cross was inserted. The laxative is shown here and hidden again below once it
		// has been picked.
		if (GameState.Has("23_venting_zoom_medicchest_opened"))
		{
			m_layerDoorOpen.Show();
			m_layerRedCross.Hide();
			m_layerLaxative.Show();
		}
		if (GameState.Has("23_venting_zoom_cross_inserted"))
		{
			m_layerRedCross.Show();
		}
		if (GameState.Has("23_venting_zoom_laxative_picked"))
		{
			m_layerLaxative.Hide();
		}
		// The propeller zoom stays clickable while the motor is not held or clamp #5 is not found.
		// The last block stops the fan whenever the propeller is stopped.
		if (GameState.Has("25_control_panel_propeller_stoped") && !Tools.Have("23_motor"))
		{
			m_propeler_IDLE4.Stop();
			Debug.Log("Вентилятор стоп");
			m_zoneZoomPropeller.Show();
			AudioSystem.StopSound("23/23_ventilator_idle");
			m_zoneVentTip.Hide();
		}
		if (GameState.Has("25_control_panel_propeller_stoped") && !GameState.Has("23_clamp_5_finded"))
		{
			m_propeler_IDLE4.Stop();
			Debug.Log("Вентилятор стоп");
			AudioSystem.StopSound("23/23_ventilator_idle");
			m_zoneZoomPropeller.Show();
			m_zoneVentTip.Hide();
		}
		if (GameState.Has("25_control_panel_propeller_stoped"))
		{
			m_propeler_IDLE4.Stop();
			AudioSystem.StopSound("23/23_ventilator_idle");
			m_zoneVentTip.Hide();
		}
	}
}
