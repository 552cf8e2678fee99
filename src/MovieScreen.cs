/*
 * Plays a full-screen movie sprite as a screen, with an optional skip button, an optional
 * auto-finish after m_duration seconds, cursor auto-hiding and timed subtitles. Awake sets these
 * up: it arms the duration timer, builds the skip button through OnAwake, hides the cursor and
 * stops then replays the video. The duration timer and the skip button both end the movie through
 * FinishMovie, which pauses the video and raises m_onFinish once. Subtitles are opt-in: a subclass
 * calls LoadSubtitles, DoUpdate then advances them each frame, and their show and hide callbacks
 * drive a single TextMesh.
 */
using System;
using UnityEngine;

public class MovieScreen : Screen {
	
	protected Button m_skipButton;
	
	/// <summary>
	/// Centered horizontally: on a 1024-pixel-wide screen x is 512. CreateSubtitleTextObject
	/// applies it as a world position.
	/// </summary>
	protected Vector3 m_subtitleTextPos = new Vector3((int)App.ScreenWidth/2, 33, -250);
	/// <summary>
	/// OnAwake overwrites this with 7.2, so the subtitle object gets 7.2 unless a subclass changes
	/// it afterwards.
	/// </summary>
	private float m_subtitleFontSize = 20.0f;
	
	private MovieSubtitles m_subtitles;
	private TextMesh m_subtitleTextObject;
	protected Font m_subtitleFont;
	
	/// <summary>
	/// Set by the first FinishMovie call. It blocks a second finish and keeps the cursor timer from
	/// hiding the cursor afterwards.
	/// </summary>
	private bool m_finishing = false;
	
	[SerializeField] protected Sprite m_video;
	protected Action m_onFinish;
	
	
	
	private Timer m_cursorHideTimer;
	/// <summary>
	/// Read only in Awake, so it must be set before Awake runs. Zero or less arms no auto-finish
	/// timer.
	/// </summary>
	protected float m_duration;

	
	protected bool m_autohideCursor = true;
	
	
	private void OnAwake()
	{
		m_subtitleFont = Resources.Load("gui/font/nrkis") as Font;
		m_subtitleFontSize = 7.2f;

		m_skipButton = Button.Create(
			"button_skip", null,
			WebPTexturesCache.GetTexture("gui/common/button_skip"),
			new Vector2(74, 52)
			);
		m_skipButton.transform.parent = transform;
		m_skipButton.transform.localPosition = new Vector3(975, 736, -400);

		
	}

	public override void Awake()
	{
		base.Awake();
		
		//skip screen after duration in seconds
		if (m_duration > 0) {
			AddTimer(m_duration,
			         delegate(Timer timer){
				FinishMovie();
			});
		}
		
		OnAwake();
		
		if (m_skipButton != null) {
			m_skipButton.onMouseClick += FinishMovie;
			// Shows the cursor over the skip button. The hide timer in AutohideCursor also holds
			// off while mouseOver is true.
			m_skipButton.onMouseEnter += delegate(MouseResponder a) {
				if (m_autohideCursor) {
					App.OverrideCursor(null);
				}
			};
		}
		
		if (m_autohideCursor){
			App.OverrideCursor(Cursor.Type.None);
		}
		
		if (m_video != null) {
			m_video.ignoreMouse = true;
			m_video.StopVideo();
			m_video.PlayVideo(false);
		} else {
					DebugUtils.Log("MovieScreen::Awake : video sprite not assigned.");
		}
		
	}
	
	/// <summary>
	/// The duration timer and the skip button both call this. The m_finishing guard lets only the
	/// first call pause the video and raise m_onFinish. The optional trigger lets the method serve
	/// as the click handler.
	/// </summary>
	protected void FinishMovie(MouseResponder trigger = null)
	{
		if (m_finishing)
			return;
		
		if (m_video != null) {
			m_video.PauseVideo();
		}
		
		
		m_finishing = true;
		
		if (m_onFinish != null)
			m_onFinish();
	}
	
	
	public override void MouseMoved(Vector2 mp)
	{
		base.MouseMoved(mp);
		AutohideCursor();
	}
	
	public override void MouseEntered(Vector2 mp)
	{
		base.MouseEntered(mp);
		AutohideCursor();
	}
	
	private void AutohideCursor()
	{
		if (m_autohideCursor) {
			App.OverrideCursor(null);
			if (m_skipButton != null) {
				m_skipButton.Show();
			}
			
			// Unity's object test is false for null and for a destroyed component. Each mouse
			// event either starts the 0.5 s timer or pushes it back to 0.5 s, so the cursor hides
			// half a second after the last movement.
			if (!m_cursorHideTimer) {
				m_cursorHideTimer = gameObject.AddComponent<Timer>();
				m_cursorHideTimer.Init(0.5f,
				                             delegate(Timer timer){
					if (m_finishing || (m_skipButton != null && m_skipButton.mouseOver))
						return;
					
					// Cleared only when the cursor really hides, so the next movement builds a new
					// timer. When the callback returns early, the field stays set and later moves
					// just reset timeToFire.
					m_cursorHideTimer = null;
					App.OverrideCursor(Cursor.Type.None);
				}, false);
			}
			else 
				m_cursorHideTimer.timeToFire = 0.5f;
		}
	}
	
	
	
	protected void LoadSubtitles(string fileName)
	{
		
		if (m_subtitles == null)
			m_subtitles = new MovieSubtitles();

		TextAsset textAsset = Resources.Load(Localization.rootDirectory + "/" + fileName) as TextAsset;
		if (textAsset != null && m_subtitles.Load(textAsset.bytes)) {
			CreateSubtitleTextObject();
		}
		else {
			Debug.Log("cannot parse subtitles : " + fileName);
		}
			
		m_subtitles.Prepare();
		
		m_subtitles.onSubtitleHide = delegate(MovieSubtitles.Subtitle sub)
		{
			m_subtitleTextObject.renderer.enabled = false;
		};
		
		m_subtitles.onSubtitleShow = delegate(MovieSubtitles.Subtitle sub)
		{
			m_subtitleTextObject.renderer.enabled = true;

			m_subtitleTextObject.text = sub.text;
			// Wraps to the screen width less 100, for example 924 on a 1024-wide screen.
			m_subtitleTextObject.AlignWords(App.ScreenWidth - 100);
		};
	}
	
	
	
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		
		if (m_subtitles != null) {
			m_subtitles.Update(timeDelta);
		}
	}
	
	private void CreateSubtitleTextObject()
	{
		// Built once, so later LoadSubtitles calls reuse the same object.
		if (m_subtitleTextObject == null) {
			GameObject textObject = new GameObject();
			textObject.name = "Subtitle text";
			m_subtitleTextObject = textObject.AddComponent<TextMesh>();
			m_subtitleTextObject.transform.parent = transform;
			m_subtitleTextObject.transform.position = m_subtitleTextPos;
			
			
			MeshRenderer rnd = textObject.GetComponent<MeshRenderer>();
			rnd.castShadows = false;
			rnd.receiveShadows = false;
			
			if (m_subtitleFont != null)
				m_subtitleTextObject.font = m_subtitleFont;
			
			// Without m_subtitleFont the TextMesh keeps its existing font. The renderer needs that
			// font's material to draw the glyphs.
			rnd.material = m_subtitleTextObject.font.material;
			
			
			m_subtitleTextObject.characterSize = m_subtitleFontSize;
			m_subtitleTextObject.anchor = TextAnchor.MiddleCenter;
			m_subtitleTextObject.alignment = TextAlignment.Center;
		}
		
	}

	
    public override void FadeOut()
    {
		base.FadeOut();
		if (m_subtitleTextObject != null) {
           m_subtitleTextObject.FadeOutOldWay(0.25f);
        }
    }
	
	
	
}
