/*
 * Base class for touch-aware mobile movies. Create hands off to AndroidMovie, and OnTouchEnded
 * treats an end of two touches as a skip before it raises touchesEnded.
 */
using UnityEngine;

public abstract class MobileMovie : Movie
{
	public event MovieEventHandler<TouchEventArgs> touchesEnded;

	public static MobileMovie Create(string movieName, CancelMovieAction cancelMovieAction, bool pauseGame)
	{
		return AndroidMovie.Create(movieName, cancelMovieAction, pauseGame);
	}

	protected virtual void OnTouchEnded(TouchEventArgs e)
	{
		// Exactly two touches mark the movie skipped and stop it, and subscribers are still
		// notified afterwards.
		if (e.touchCount == 2)
		{
			Skipped();
			Stop();
		}
		if (this.touchesEnded != null)
		{
			this.touchesEnded(this, e);
		}
	}

	public abstract void PlayWithOutStartEndExtension();

	public abstract void ShowDialogGUI();

	public abstract void CreateTip(string text, Color color, TextAlignment alignment, Vector2 offset, string fontName, int fontSize);
}
