/*
 * Rock passage location beyond the pier. On the first visit, Start blocks input and plays the
 * explosion. The explosion's onFinish starts the steam, shows the key, sets the started flag and
 * restores input, while later visits rewind the explosion instead. ValidateLayers runs at the end
 * of Start and after every zoom closes, and it rebuilds the scene from GameState flags: valves
 * stop the steam, the inserted jar starts the detonator warning, and the logjam flag clears the
 * rubble and opens the blockhouse link. GlobalHintCandidate aims the hint from those same flags.
 */
using UnityEngine;
using System;

public class Scene_14_rock_passage : QuestScene
{
	public const string GS_STARTED_14LOCATION = "14_location_started";
	public const string LOGJAM_IS_OFF = "14_location_logjam_is_off";

	[SerializeField] private ActiveZone m_zonePaper;
	[SerializeField] private ActiveZone m_zoneFindScoop;
	[SerializeField] private ActiveZone m_zoomGrid;
	[SerializeField] private ActiveZone m_zonePortalBack;
	[SerializeField] private ActiveZone m_zoomLogjam;
	[SerializeField] private ActiveZone m_zoneBlockhouse;

	[SerializeField] private Sprite m_layerPaper;
	[SerializeField] private Sprite m_layerScoop;
	[SerializeField] private Sprite m_key;
	[SerializeField] private Sprite m_stones21;
	[SerializeField] private Sprite m_dynamite24;
	[SerializeField] private Sprite m_reshitka01;
	[SerializeField] private Sprite m_reshitka01Shadow;
	[SerializeField] private GameContainer m_layerJar;
	[SerializeField] private Sprite m_irzha;


	[SerializeField] private CompositionSequence m_explosion7; //explosion
	[SerializeField] private CompositionSequence m_explosion22;
	[SerializeField] private CompositionSequence m_tube1Steam3;
	[SerializeField] private CompositionSequence m_tube2Steam2;

	[SerializeField] private CompositionSequence m_tube1Steam6; 
	[SerializeField] private CompositionSequence m_tube2Steam5;


	public override void Awake ()
	{
		base.Awake ();
		m_returnLocationID = "13_pier";
		CreateLevelLink (m_zonePortalBack, "13_pier", Cursor.Type.MoveDown);
		CreateZoomLink (m_zoomGrid, "14_zoom_grille");
		CreateZoomLink (m_zoomLogjam, "14_zoom_logjam");
		CreateLevelLink (m_zoneBlockhouse, "15_blockhouse", Cursor.Type.MoveUp);
		// The blockhouse link is created here but stays hidden until ValidateLayers sees
		// LOGJAM_IS_OFF.
		m_zoneBlockhouse.Hide ();
		m_key.Hide ();
		m_layerJar.Hide ();
	
		m_explosion7.Stop(); //explosion
		m_explosion22.StopAndHide();

		m_tube1Steam3.StopAndHide();
		m_tube2Steam2.StopAndHide();
	}

	public override void Start ()
	{
		base.Start ();

		AudioSystem.StopInternoise();
		AudioSystem.StopMusic ();
		AudioSystem.PlayInternoise ("14/14_internoise");

		GlobalHint.RegisterMiniQuestInfo(name, m_zoomLogjam.name, "mq_14_need_find_key", true);

		if (!GameState.Has (GS_STARTED_14LOCATION)) {
			m_inputBlocker.Show ();	
			if (IngamePanel.instance != null) {
				IngamePanel.instance.HideReturnButton();
			}
			m_zonePortalBack.Hide ();

			m_explosion7.ShowAndPlay();
			AudioSystem.PlaySound("14/14_explosion");
			AudioSystem.PlaySound("14/14_steam_explosion");

			//explosion
			m_explosion7.onFinish += (finish) => {
				m_explosion7.Stop();
				m_tube1Steam6.StopAndHide();
				m_tube2Steam5.StopAndHide();
				m_tube1Steam3.ShowAndPlay();
				m_tube2Steam2.ShowAndPlay();
				AudioSystem.PlaySound("14/14_steam_idle1", true);
				AudioSystem.PlaySound("14/14_steam_idle2", true);
				m_key.Show (); 
				GameState.SetIfNot(GS_STARTED_14LOCATION);
				m_zonePortalBack.Show ();
				ShowTip ("14_explosion");
				if (IngamePanel.instance != null) {
					IngamePanel.instance.AddGoal (7, 1);
				}
				m_inputBlocker.Hide ();
				if (IngamePanel.instance != null) {
					IngamePanel.instance.ShowReturnButtonIfNeeded(this);
				}
			};
		} else {
			m_explosion7.Rewind(true);
		}
		AddFindToolTask ("20_scoop", m_layerScoop.gameObject, m_zoneFindScoop);
		AddFindToolTask ("14_draft", m_layerPaper.gameObject, m_zonePaper);
	
		ValidateLayers ();
	}

	public override void OnZoomClose (ZoomScene zoom)
	{
		base.OnZoomClose (zoom);
		// The zoom variants of the steam idle sounds and the detonator are stopped here.
		// ValidateLayers then restarts this scene's own steam as the flags allow.
		AudioSystem.StopSound("14/14_detonator_sound");
			AudioSystem.StopSound("14/14_steam_idle1zoom");
			AudioSystem.StopSound("14/14_steam_idle2zoom");
		ValidateLayers ();
	}

	public  override void ValidateLayers ()
	{
		base.ValidateLayers ();
		// Order matters: the steam is started whenever the location has begun, and the valve
		// checks below then stop it, so a turned valve wins.
		if(GameState.Has(GS_STARTED_14LOCATION)){
			m_tube1Steam3.ShowAndPlay();
			m_tube2Steam2.ShowAndPlay();
			AudioSystem.PlaySound("14/14_steam_idle1", true);
			AudioSystem.PlaySound("14/14_steam_idle2", true);
		}
		if (GameState.Has ("14_zoom_grille_valve_click")) {
			m_tube1Steam3.StopAndHide();
			AudioSystem.StopSound ("14/14_steam_idle1");
		}

		if (GameState.Has ("14_zoom_grille_valve_rusty_click")) {
			m_tube2Steam2.StopAndHide ();
			AudioSystem.StopSound ("14/14_steam_idle2");
		}

		if (GameState.Has ("14_zoom_grille_grill2_off")) {
			m_reshitka01.Hide ();
			m_reshitka01Shadow.Hide ();
		}
		if (GameState.Has (GS_STARTED_14LOCATION) && !GameState.Has ("14_zoom_key_founded")) {
			m_key.Show ();
		}

		if (GameState.Has ("14_zoom_key_founded")) {
			m_key.Hide ();
		}

		if (GameState.Has("14_zoom_grille_rusty_off")){
			m_irzha.Hide();
		}
		// When the jar is inserted but the logjam is not yet off, this shows the jar, plays the
		// second explosion, hides the logjam zoom and starts the detonator sound. The repeating
		// warning tips begin 8 s later.
		if (GameState.Has ("14_zoom_jar_incerted") && !GameState.Has(LOGJAM_IS_OFF)) {
			m_layerJar.Show ();
			m_inputBlocker.Show ();	
			Debug.Log ("����� ��������� ����� 3 �������");
			m_explosion22.ShowAndPlay ();
			Debug.Log ("����� ��������� ����� 2 �������");
			m_zoomLogjam.Hide ();
			ShowTip ("14_explosion_attention_1");
			AudioSystem.PlaySound("14/14_detonator_sound", true);
			AddTimer (8f, (timer) => {
				RandomTip ();
			});
			Debug.Log ("����� ��������� ����� 1 �������");
			m_inputBlocker.Hide ();	
		}

		// This runs after the jar block. Once the logjam is off, it stops the detonator sound,
		// hides the rubble and jar, shows the blockhouse link and marks the scene complete on the
		// map.
		if (GameState.Has (LOGJAM_IS_OFF)) {
			Debug.Log ("����� ����������");
			m_zoomLogjam.Hide ();
			m_layerJar.Hide ();
			m_stones21.Hide ();
			m_dynamite24.Hide ();
			AudioSystem.StopSound("14/14_detonator_sound");
			m_zoneBlockhouse.Show ();
			Map.CompleteScene ("14_rock_passage");
		}
		// Sets the mini-quest flag registered in Start when the first valve has been turned but
		// the chest key is not in the inventory.
		if(GameState.Has("14_zoom_grille_valve_click") && !Tools.Have("14_chest_key")){
			GameState.Set("mq_14_need_find_key", true);
		}
	}

	/// <summary>
	/// Shows the second warning tip, then schedules itself again 8 s later, so the tip repeats
	/// every 8 s.
	/// </summary>
	private void RandomTip ()
	{
		ShowTip ("14_explosion_attention_2");
		Debug.Log ("����� �������������� ������ ����� �������");
		AddTimer (8f, (timer) => {
			RandomTip ();
			Debug.Log ("����� �������������� ������ ����� �������22222");
		});
	}

	public override void OnLeave ()
	{
		// Stops the detonator and steam idle sounds and the internoise before the base leave logic
		// runs.
		AudioSystem.StopSound("14/14_detonator_sound");
		AudioSystem.StopSound("14/14_steam_idle1");
		AudioSystem.StopSound("14/14_steam_idle2");
		AudioSystem.StopInternoise();
		base.OnLeave ();
	}

	public override Vector2? GlobalHintCandidate ()
	{
		// In the first case (rusty valve turned, gunpowder jug held, jar not inserted), the hint
		// points at the logjam. In the second case (jar inserted, logjam still in place), it
		// points at the back portal.
		if (GameState.Has ("14_zoom_grille_valve_rusty_click") && Tools.Have (
			    "13_jug_gunpowder") &&
		    !GameState.Has ("14_zoom_jar_incerted")) {
			return m_zoomLogjam.globalPos;
		} else if (GameState.Has ("14_zoom_jar_incerted") && !GameState.Has(LOGJAM_IS_OFF)) {
			return m_zonePortalBack.globalPos;
		}

		return base.GlobalHintCandidate ();
	}
}
