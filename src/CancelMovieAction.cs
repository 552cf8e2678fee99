/// <summary>
/// Lists how a mobile movie may be cancelled: not at all, by a tap, or by a double tap.
/// </summary>
public enum CancelMovieAction
{
	NoneCancel,
	CancelOnTap,
	CancelOnDoubleTap
}
