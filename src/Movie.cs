/*
 * Abstract base for movie players, holding the start and finish callbacks, a playing flag and the
 * subtitle track that DoUpdate advances while playing. The static Play factory builds an
 * AndroidMoviePlayer, loads subtitles, chains a completion report onto onFinish and starts
 * playback.
 */
using System;
using System.IO;
using UnityEngine;

public abstract class Movie : MonoBehaviourEx
{
	private static string m_moviePath = "movie";

	private bool m_skipped;

	protected System.Action m_onStart;

	protected System.Action m_onFinish;

	protected MovieSubtitles dsa;

	protected bool m_isPlaying = false;

	public static string moviePath
	{
		get
		{
			return m_moviePath;
		}
		set
		{
			m_moviePath = value;
		}
	}

	public System.Action onFinish
	{
		get
		{
			return m_onFinish;
		}
		set
		{
			m_onFinish = value;
		}
	}

	public System.Action onStart
	{
		get
		{
			return m_onStart;
		}
		set
		{
			m_onStart = value;
		}
	}

	public bool isPlaying
	{
		get
		{
			return m_isPlaying;
		}
	}

	public abstract bool LoadSubtitles(string fileName);

	public abstract void Stop();

	public abstract void Play();

	public abstract void SetSubtitles(string text);

	public abstract void ClearSubtitles();

	protected void Skipped()
	{
		m_skipped = true;
	}

	/// <summary>
	/// Subtitles load before Play, so the track is already prepared when the finish timer and the
	/// update loop begin.
	/// </summary>
	public static Movie Play(string movieName, float duration, string subtitles, System.Action onstart)
	{
		Movie movie = null;
		movie = AndroidMoviePlayer.Create(movieName, duration, onstart);
		movie.LoadSubtitles(subtitles);
		Movie movie2 = movie;
		// Delegate.Combine appends to whatever onStart already holds; a null existing value just
		// yields onstart.
		movie2.onStart = (System.Action)Delegate.Combine(movie2.onStart, onstart);
		Movie movie3 = movie;
		movie3.onFinish = (System.Action)Delegate.Combine(movie3.onFinish, (System.Action)delegate
		{
			movie.ReportComplete();
		});
		movie.Play();
		return movie;
	}

	private void ReportComplete()
	{
	}

	public void InitSubtitles()
	{
		if (dsa == null)
		{
			dsa = new MovieSubtitles();
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		// Subtitle time advances only while m_isPlaying is set, so pausing also freezes subtitles.
		if (isPlaying && dsa != null)
		{
			dsa.Update(timeDelta);
		}
	}
}
