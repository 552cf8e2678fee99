using UnityEngine;

/// <summary>
/// The spinner shown while a level or a screen loads: it turns on top of everything and goes away
/// once the load is done.
/// </summary>
public class LoadingAnimation : MonoBehaviour
{
    static Vector2? s_animationPos;
    static LoadingAnimation s_instance;

    int m_frames;

    /// <summary>
    /// Where the next level load shows it (the portal clicked), the middle of the screen unless
    /// set; it serves one load.
    /// </summary>
    public static Vector2 animationPos
    {
        get { return s_animationPos ?? UI.middle; }
        set { s_animationPos = value; }
    }

    /// <summary>
    /// With show, puts the spinner at animationPos for a level, in the middle for a screen.
    /// </summary>
    public static void ShowLoadingAnim(bool level, bool show)
    {
        Vector2 pos = level ? animationPos : UI.middle;
        s_animationPos = null;
        if (!show)
            return;
        if (s_instance == null)
        {
            Sprite sprite = Sprite.Create("loading_animation", Shader.Find(SpriteBase.c_defaultShader), WebPTexturesCache.GetTexture("gui/common/loading"));
            sprite.HotSpotToCenter();
            sprite.ignoreMouse = true;
            DontDestroyOnLoad(sprite.gameObject);
            s_instance = sprite.gameObject.AddComponent<LoadingAnimation>();
        }
        s_instance.transform.position = new Vector3(pos.x, pos.y, -1000f);
        s_instance.m_frames = 0;
    }

    // A load ends at the end of the frame it is asked in, or later when it runs in the background.
    void Update()
    {
        transform.Rotate(0f, 0f, -360f * Time.deltaTime);
        if (++m_frames > 1 && !Application.isLoadingLevel)
        {
            Destroy(gameObject);
            NotificationCenter.Post("wasLoadingPageLoaded", this);
        }
    }
}
