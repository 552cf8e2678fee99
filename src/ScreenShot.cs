using UnityEngine;

/// <summary>
/// Renders a camera once into a new render texture.
/// </summary>
public static class ScreenShot
{
    /// <summary>
    /// Only the layers in cullingMask are drawn; the camera's own target and mask are restored
    /// afterwards.
    /// </summary>
    public static RenderTexture Make(Camera camera, int width, int height, RenderTextureFormat format, int cullingMask)
    {
        RenderTexture shot = new RenderTexture(width, height, 24, format);
        RenderTexture target = camera.targetTexture;
        int mask = camera.cullingMask;
        camera.targetTexture = shot;
        camera.cullingMask = cullingMask;
        camera.Render();
        camera.targetTexture = target;
        camera.cullingMask = mask;
        return shot;
    }
}
