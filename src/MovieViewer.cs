/// <summary>
/// Extends ImageViewer so each shown or activated sprite plays its video and each hidden or
/// deactivated one stops it, after the base step.
/// </summary>
public class MovieViewer : ImageViewer
{
	protected override void SwitchSprites (Sprite forShow, Sprite forHide)
	{
		base.SwitchSprites(forShow, forHide);
		forShow.PlayVideo(true);
		forHide.StopVideo();
	}

	protected override void ActivateImage (Sprite image)
	{
		base.ActivateImage(image);
		image.PlayVideo(true);
	}

	protected override void DeactivateImage (Sprite image)
	{
		base.DeactivateImage(image);
		image.StopVideo();
	}
}
