/*
 * Plays a convoy cutscene on the first start of this scene and, when it finishes, advances the
 * goal panel and records that the movie has played. On every start it also marks the code as seen
 * and clears the need-to-see-code mini-quest flag. ValidateLayers starts the ambient loops only
 * once the movie flag exists.
 */
using System;
using UnityEngine;

public class Scene_22_zoom_airship : QuestScene
{
	public const string GS_MOVI_PLAY = "22_zoom_airship_movie_play";

	[SerializeField]
	private ActiveZone m_zonePortalBack;

	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "22_entrance_base";
		CreateLevelLink(m_zonePortalBack, "22_entrance_base", new Cursor.Type?(Cursor.Type.MoveDown));
	}

	public override void Start()
	{
		base.Start();
		// The movie flag is set only inside onFinish and only when IngamePanel.instance is
		// present, so the cutscene plays again on the next start until both have happened.
		if (!GameState.Has("22_zoom_airship_movie_play"))
		{
			GameState.Set("movie_unlock_" + 8, true);
			Movie movie1 = PlayMovie("22_convoy", 9f, delegate
			{
				this.PlaySound("22/22_cutscene", false);
			});
			Movie movie2 = movie1;
			// Delegate.Combine adds this handler next to any finish handler the movie already has
			// instead of replacing it.
			movie2.onFinish = (System.Action)Delegate.Combine(movie2.onFinish, new System.Action(() =>
			{
				if (IngamePanel.instance != null)
				{
					IngamePanel.instance.CompleteGoal(8, 0);
					IngamePanel.instance.AddGoal(9, 0, false);
					IngamePanel.instance.AddGoal(9, 1, false);
					GameState.SetIfNot("22_zoom_airship_movie_play");
					this.StopSound("22/22_cutscene");
					// Runs again after the flag is set so the ambient loops that depend on it
					// start right away.
					this.ValidateLayers();
				}
			}));
		}
		// Scene_22_zoom_lock reads this flag to decide whether finding the magnet shows the digit
		// arrows or the no-code tip.
		GameState.SetIfNot("22_zoom_airship_code_seen");
		GameState.Set("mq_22_need_to_see_code", false);
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
		if (GameState.Has("22_zoom_airship_movie_play"))
		{
			AudioSystem.PlayInternoise("22/22_internoise", false);
			if (GameState.Has("22_entrance_base_hatch_open"))
			{
				AudioSystem.PlaySound("22/22_rotate_wheel", true);
			}
			if (GameState.Has("21_zoom_tube_lamb_bolt_apply"))
			{
				AudioSystem.PlaySound("22/22_steam_idle", true);
			}
		}
	}
}
