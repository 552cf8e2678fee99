/*
 * Runs the control panel scene: Awake sets links and hides the progress-dependent layers, Start
 * registers the note, latch and key card tasks, and ValidateLayers re-derives visible layers from
 * GameState flags after Start, after the card pickup and whenever a zoom closes. Applying the
 * latch plays the bolt insertion, then the looping door animation, and reveals the card zone.
 * Taking the card stops the loop and turns the door into delayed single replays.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class Scene_25_control_panel : QuestScene {
	public const string GS_CP_LATCH_ON = "24_latch_is_on";
	public const string GS_CP_CARD_REMOVED = "25_card_removed";

	[SerializeField] private ActiveZone m_zonePortalBack;
	[SerializeField] private ActiveZone m_zoneZoomPult;
	[SerializeField] private ActiveZone m_zoneDoorZasov;
	[SerializeField] private ActiveZone m_zoneFindCard;
	[SerializeField] private ActiveZone m_zoneNote251;

	[SerializeField] private Sprite m_card;
	[SerializeField] private Sprite m_card2;
	[SerializeField] private GameContainer m_layerBobbin;
	[SerializeField] private Sprite m_layerCode;
	[SerializeField] private Sprite m_layerOpenHatch;
	[SerializeField] private Sprite m_mg;
	[SerializeField] private Sprite m_layerVentilator;

	[SerializeField] private CompositionSequence m_boltInserting11;

	[SerializeField] private CompositionSequence m_doorAction12;

	public override void Awake() {
		base.Awake();

		m_returnLocationID = "24_security_room";

		CreateLevelLink(m_zonePortalBack, "24_security_room", Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomPult, "25_zoom_pult");

		m_zoneFindCard.Hide();
		m_card.Hide();
		m_layerCode.Hide();

		m_boltInserting11.Stop();
		m_doorAction12.StopAndHide();

		m_mg.Hide();
		m_layerOpenHatch.Hide();
		m_layerVentilator.Hide();

		Debug.Log("startLoc25");
	}

	public override void Start() {

		base.Start();

		AudioSystem.StopMusic();

		AudioSystem.PlayInternoise("25/25_internoise");

		m_zoneNote251.onMouseClick = (click) => {
			ShowPostCard("post_25_1", null);
		};

		ShowTipOnClick(m_zoneDoorZasov, new string[] { "25_door_need_latch" });
		// If the task is already complete, the bolt animation is skipped and the door starts
		// looping at once; the looping door sound plays only while the card flag is unset.
		AddApplyToolTask("25_latch", m_zoneDoorZasov, (task) => {
			m_zoneDoorZasov.Hide();
			if (!task.complete) {
				m_boltInserting11.Play();
				
				GameState.SetIfNot(GS_CP_LATCH_ON);

				AudioSystem.PlaySound("25/25_zasov_insert", false);
				// The door and the card zone start only after the bolt animation ends, so the card
				// cannot be reached mid-insertion.
				m_boltInserting11.onFinish += finish => {
					m_boltInserting11.StopAndHide();
					m_doorAction12.ShowAndPlay();
					AudioSystem.PlaySound("25/25_door_action", true);
					m_zoneFindCard.Show();
					if(IngamePanel.instance != null)
						IngamePanel.instance.CompleteGoal(9, 2);
				};
			} else {
				m_doorAction12.ShowAndPlay();
				if (!GameState.Has(GS_CP_CARD_REMOVED))
					AudioSystem.PlaySound("25/25_door_action", true);
				if(IngamePanel.instance != null)
					IngamePanel.instance.CompleteGoal(9, 2);
				m_zoneFindCard.Show();
			}
		}, false);

		var delayTime = 1f;

		AddFindToolTask("25_key_card", m_card2.gameObject, m_zoneFindCard, (task) => {
			m_zoneFindCard.Hide();
			GameState.SetIfNot(GS_CP_CARD_REMOVED);
			// Turning off cycling lets the current loop run to its end, which raises onFinish
			// below.
			m_doorAction12.cyclic = false;
			AudioSystem.StopSound("25/25_door_action");
			m_doorAction12.onFinish += finish => {
				int buff = 0;
				// The stored delay defaults to 1; if parsing fails, buff stays 0.
				Int32.TryParse(GameState.Get("25_knock_delay", 1).ToString(), out buff);
				delayTime = buff;
				Debug.Log("delay time for start " + delayTime);
				AudioSystem.StopSound("25/25_door_action");
				m_doorAction12.Rewind(false);
				m_doorAction12.Stop();
				// The wait is the stored delay plus one, and that sum is saved back: a stored 1
				// waits 2 seconds and stores 2, so the next scheduled replay waits 3.
				AddTimer(delayTime += 1, (Timer t) => {
					m_doorAction12.Play();
					AudioSystem.PlaySound("25/25_door_action", false);
					GameState.Set("25_knock_delay", delayTime);
				});
				Debug.Log("anim onFinish. duration = " + delayTime);
			};
			ValidateLayers();
		});



		// The pending flag is removed before the zoom opens, so the zoom opens only once per flag.
		if (GameState.Has("25_open_zoom_pending")) {
			GameState.Remove("25_open_zoom_pending");
			AddTimer(0.5f, t => OpenZoom("25_zoom_pult"));
		}

		ValidateLayers();
	}

	/// <summary>
	/// The door sound may be looping, so it must be stopped when leaving the scene.
	/// </summary>
	public override void OnLeave() {
		base.OnLeave();
		AudioSystem.StopSound("25/25_door_action");
	}

	public override void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	public override void ValidateLayers() {
		base.ValidateLayers();
		// m_mg is shown here, but the later snake check hides it again, so the order of these
		// checks matters.
		if (GameState.Has("25_control_panel_card_used")) {
			m_card.Show();
			m_mg.Show();
		}
		if(GameState.Has(GS_CP_CARD_REMOVED)){
			Debug.Log("start door_2");
		}
		if (GameState.Has("25_control_panel_bobbin_finded")) {
			m_layerBobbin.Hide();
		}
		if (GameState.Has("25_control_panel_code_used")) {
			m_layerCode.Show();
		}

		if (GameState.Has("24_mg_snake_complete")) {
			m_mg.Hide();
			m_layerOpenHatch.Show();
		}

		if(GameState.Has("25_control_panel_propeller_stoped")){
			m_layerOpenHatch.Hide();
			m_layerVentilator.Show();
		}

		// The scene completes only when both flags are set.
		if (GameState.Has("25_control_panel_bobbin_finded") && GameState.Has("25_control_panel_open_way_to_26")) {
			Map.CompleteScene("25_control_panel");
		}
	}
}
