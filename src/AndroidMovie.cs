/*
 * Plays a movie through a native Android plugin object reached via AndroidJavaObject; on other
 * platforms Play only logs and calls FinishCallback after a one-second timer. Create builds a
 * GameObject named "movie_" plus the movie name and hands that name to the plugin. FinishCallback
 * later finds the object by the same name to destroy it. The plugin object is held in a static
 * field, so all instances share whichever one the latest Create fetched.
 */
using UnityEngine;
using System;

public class AndroidMovie : MobileMovie
{
	string m_movieName;

	private static AndroidJavaClass s_plugin;
	private static AndroidJavaObject s_obj;

    string m_subtitles;

    public override bool LoadSubtitles(string fileName) {
        // Looks up "text/<current language in lower case>/<fileName>" under Resources; a missing
        // asset leaves the subtitles empty, and the method still returns true.
        TextAsset dialogTA = (TextAsset)Resources.Load("text/" + Localization.currentLanguage.ToString().ToLower() + "/" + fileName, typeof(TextAsset));
        m_subtitles = string.Empty;
        if (dialogTA != null) {
            using (System.IO.StreamReader sr = new System.IO.StreamReader(new System.IO.MemoryStream(dialogTA.bytes))) {
                string textLine;
                while ((textLine = sr.ReadLine()) != null) {
                    // Rejoining the lines with "\n" normalises line endings and leaves a trailing
                    // newline.
                    m_subtitles += textLine + "\n";
                }
            }
        }

        return true;
    }

    public override void Stop() {
		// Only clears the flag; no plugin call is made here.
		m_isPlaying = false;
	}

	public void FinishCallback(string msg) {
		GameObject movie_go = GameObject.Find("movie_" + this.m_movieName);
		if (movie_go) {
			// Unity destroys the object at the end of the frame, so the finish callback and Stop
			// below still run on this component.
			Destroy(movie_go);
		}
		if(m_onFinish != null) m_onFinish();
		
		Stop();
	}

	public override void ClearSubtitles() {
		m_subtitles = string.Empty;
	}
	private void ReadyToPlay() {
		if(m_onStart != null) m_onStart();
	}

	public override void SetSubtitles(string text) {
		if(Application.platform == RuntimePlatform.Android)
			s_obj.Call("setSubtitle", text);
    }

	public static AndroidMovie Create(string movieName, CancelMovieAction cancelMovieAction, bool pauseGame) {

		GameObject go = new GameObject("movie_" + movieName);
		go.transform.position = new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, -5500);
		
		AndroidMovie mm1 = go.AddComponent<AndroidMovie>();
		mm1.m_movieName = movieName;
		
		if(Application.platform == RuntimePlatform.Android){
			
			AndroidJavaClass plugin = new AndroidJavaClass("com.quaravio.movieplugin.MoviePlayer");
			s_obj = plugin.CallStatic<AndroidJavaObject>("getInstance");
			s_obj.Call("setGameObjectName", "movie_" + movieName);
			
			
		}
		else
			Debug.Log("not supported");
		
		// The start callback fires here, at creation, before Play is called.
		if(mm1.m_onStart != null) mm1.m_onStart();

		return mm1;
	}

	public static AndroidMovie Create(string movieName, CancelMovieAction cancelMovieAction, bool pauseGame, string subtitleName) {
		AndroidMovie mm1 = Create(movieName, cancelMovieAction, pauseGame);
		mm1.LoadSubtitles(subtitleName);
		Debug.Log("implement support of subtitles");

		return mm1;
	}

    public override void PlayWithOutStartEndExtension() {
        Play();
    }

    public override void Play()
    {     	
		if(Application.platform == RuntimePlatform.Android)
			s_obj.Call ("playMovie", m_movieName + ".mp4", m_subtitles);							
		else
			AddTimer(1f, (Timer timer) =>
            {
                Debug.Log("not supported");
                FinishCallback(string.Empty);
			});
    }

    public override void ShowDialogGUI() {
        
    }

    public override void CreateTip(string text, Color color,
						 TextAlignment alignment,
						 Vector2 offset, 
						 string fontName,
						 int fontSize) {
		
		if(Application.platform == RuntimePlatform.Android)
			s_obj.Call("createTip", text);									
	}    
}
