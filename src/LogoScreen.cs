/*
 * Shows a logo screen that ends when the logo is clicked or, if the duration is positive, when a
 * timer of that many seconds fires. Finish acts only once: it calls the optional finish action,
 * then loads the next level if one is named.
 */
using UnityEngine;

public class LogoScreen : Screen
{
    protected bool m_finishing;

    protected Action m_onFinish;

    protected Timer m_endTimer;

    [SerializeField]
    protected Sprite m_logo = null;
    [SerializeField]
    protected float m_duration = -1.0f;
    [SerializeField]
    string m_nextLevel = string.Empty;

    public override void Awake()
    {
        base.Awake();

        InitTimer();

        m_logo.onMouseClick += Finish;
    }

    protected void InitTimer()
    {
        if (m_duration > 0.0f)
        {
            m_endTimer = AddTimer(m_duration, (Timer timer) =>
            {
                m_endTimer = null;
                Finish();
            });
        }
    }

    protected virtual void Finish(MouseResponder mrsp = null)
    {
        if (m_finishing) return;

        m_finishing = true;

        if (m_onFinish != null)
        {
            m_onFinish();
        }

        Debug.Log("next level is " + m_nextLevel);

        if (m_nextLevel.Length > 0)
        {
            App.LoadLevelWithoutAnim(m_nextLevel);
        }
    }
}
