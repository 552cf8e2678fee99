/*
 * Plays the opening movie with its music and voice, and logs first-run analytics once each. When
 * the movie ends, it stops the audio, clears the playing flag and loads the first room.
 */
using UnityEngine;
using Analytics;
using System.Collections.Generic;


public class Scene_00_intro : Screen
{
	public override void Awake ()
	{
		base.Awake ();
		DebugUtils.Log("starting intro");
		IngamePanel.HideDynamically();
		GenericPanel<InventoryPanel>.Hide();
		
		GameState.Set("movie_unlock_" + 1, true);
		
		GameState.Set("00_intro_playing");
		
		AudioSystem.PlaySound("00/00_intro", false);
		PlayVoice("00/00_intro_voice");



		// SetIfNot is used as a once-only gate here. The event is logged on the first run that
		// reaches this point and skipped afterwards.
		if (AppState.SetIfNot("0040_1st_run_intro_start", true)) {
			DebugUtils.Log("flurry event: 0040_1st_run_intro_start");
			DebugUtils.Log("t_log_cal: " + App.LogCalTime());
			DebugUtils.Log("t_log_play: " + App.LogPlayTime());
			Flurry.Instance.LogEvent("0040_1st_run_intro_start", new Dictionary<string, string>(){
				{"t_log_cal", App.LogCalTime()},
				{"t_log_play", App.LogPlayTime()}
			});
		}

		DebugUtils.Log("play_START_1");

		Movie movie = PlayMovie("00_Intro", 107.800f, "00_intro.srt", null);
		movie.onFinish += delegate {
			DebugUtils.Log("play_START_2");


			if(AppState.SetIfNot("0045_1st_run_intro_end", true)) {
				DebugUtils.Log("play_START_3");

				DebugUtils.Log("flurry event: 0045_1st_run_intro_end");
				DebugUtils.Log("t_log_cal: " + App.LogCalTime());
				DebugUtils.Log("t_log_play: " + App.LogPlayTime());
				Flurry.Instance.LogEvent("0045_1st_run_intro_end", new Dictionary<string, string>(){
					{"t_log_cal", App.LogCalTime()},
					{"t_log_play", App.LogPlayTime()},
					{"t_sec", "0"}
				});
			}



			AudioSystem.StopSound("00/00_intro");
			StopVoice("00/00_intro_voice");
			LOG.Log("finish");
			// The flag set in Awake is cleared before the next scene loads. It therefore marks
			// only the time while the movie is running.
			GameState.Remove("00_intro_playing");
			App.LoadLevel("01_princess_room");
		};
	}
}
