/*
 * Mobile variant of the dialog that plays a movie named after the first frame's background. It
 * shows each frame's localized text as the movie's subtitles instead of drawing panels. A single
 * tap advances after a 1.5 s delay, while a two-finger tap finishes at once.
 */
using UnityEngine;
using System;


public class MobileCharacterDialog : CharacterDialog
{
	private MobileMovie m_movie;
	private string	m_movieName;
	private string[] m_srtName;
	private bool m_canSkipPhase;
	
	private System.Action m_onFinish;
	/// <summary>
	/// Handlers added before Play go to m_onFinish, which Finish calls; once the movie exists, new
	/// handlers are attached to the movie's own onFinish instead.
	/// </summary>
	public override event System.Action onFinish
	{
		add
		{
			if(m_movie == null)	m_onFinish += value;
			else			m_movie.onFinish += value;
		}
		remove
		{
			m_onFinish -= value;
			if(m_movie != null)	m_movie.onFinish -= value;
		}
	}
	
	protected override void Init(params object[] dialogData)
	{
		base.Init(dialogData);
		if(dialogData.Length >= 1)
		{
			GameElement gameElement = dialogData[0] as GameElement;
			// dialogData[0] must be a GameElement, because its name becomes the movie name.
			m_movieName = gameElement.name;
		}
	}
	
	/// <summary>
	/// Advances directly, because input comes from the movie's touches rather than a click zone.
	/// </summary>
	protected override void Continue(MouseResponder mrsp = null)
	{
		if (!ShowNextFrame()) Finish();
	}
	
	protected override void ShowFrame(int frameNum)
	{
		DialogFrame frame = m_frames[frameNum];
		
		if (frameNum > 0)
		{
			DialogFrame prevFrame = m_frames[m_currentFrame];
			if (prevFrame.voice != null) {
				prevFrame.voice.Stop();
			}
		}
		
		if (frame.voice != null) {
			frame.voice.Play();
		}
		
		// Requires Play to have created m_movie first.
		m_movie.SetSubtitles(Localization.GetString(frame.tag, "dialogs"));
		
		m_currentFrame = frameNum;
		m_skipFrameTime = frame.displayTime;
	}
	
	protected override void Finish()
	{
		m_skipFrameTime = -1f;
		
		if(m_frames[m_currentFrame] != null && m_frames[m_currentFrame].voice != null)
			m_frames[m_currentFrame].voice.Stop();
		
		m_movie.Stop();
		
		OnDialogFinish();
		
		if (m_onFinish != null) m_onFinish();
	}
	
	public override void Play()
	{
		OnDialogStart();
		
		m_canSkipPhase = false;
		m_movie = MobileMovie.Create(m_movieName, CancelMovieAction.NoneCancel, false);
		m_movie.PlayWithOutStartEndExtension();
		m_movie.touchesEnded += TouchEnded;
		m_movie.ShowDialogGUI();
		// Until this fires, single taps are ignored; after that a tap-to-continue tip is shown.
		m_movie.AddTimer(1.5f, delegate(Timer t)
		{
			if(m_movie != null)
			{
				m_canSkipPhase = true;
				m_movie.CreateTip(Localization.GetString("tap_to_continue"), new Color(0.75f, 0.7f, 0.7f, 1), TextAlignment.Right, new Vector2(-20, App.ScreenHeight/2-20), "Arial", 15);
			}
		});
		
		ShowNextFrame();
	}
	
	private void TouchEnded(Movie sender, TouchEventArgs e)
	{
		if(m_canSkipPhase && e.touchCount == 1)
		{
			Continue(); 
		} 
		else if (e.touchCount == 2)
		{
			Finish();
		}
	}
}
