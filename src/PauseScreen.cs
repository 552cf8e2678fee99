/*
 * Shows the localized pause text, fading it over 0.25 together with the screen, and exposes the
 * live screen through a static instance field that is set on Awake and cleared on leave.
 */
using UnityEngine;

public class PauseScreen : Screen
{
    [SerializeField] private TextMesh m_text;

    public static PauseScreen instance = null;

    public override void Awake()
    {
        base.Awake();
        PauseScreen.instance = this;
    }

    public override void Start()
    {
        base.Start();
        m_text.text = Localization.GetString("APP_PAUSE", "common");
    }

    public override void OnLeave()
    {
        base.OnLeave();
        PauseScreen.instance = null;
    }

    public override void FadeIn(float to)
    {
        base.FadeIn(to);
        m_text.FadeInOldWay(to, 0.25f);
    }

    public override void FadeOut()
    {
        base.FadeOut();
        m_text.FadeOutOldWay(0.25f);
    }
}
