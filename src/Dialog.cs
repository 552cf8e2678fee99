/*
 * Base for modal screens: it fades in on reaching the top of the screen stack, fades out when
 * covered, and closes at most once.
 */
using UnityEngine;

public abstract class Dialog : Screen
{
    public ColorPlane m_fade;
    public TextMesh m_textMesh;
    protected static string m_message;

    private bool m_closing;

    protected virtual void Close()
    {
        // Repeated calls return here, so the stack is popped only once.
        if (m_closing)
            return;

        m_closing = true;

        if (m_screenStack != null)
            m_screenStack.Pop(this);

        if (m_fade)
            m_fade.ignoreMouse = true;
    }

    public override void OnBecameTop()
    {
        FadeIn();
        base.OnBecameTop();
    }

    public override void OnResignTop()
    {
        FadeOut();
        base.OnResignTop();
    }
}
