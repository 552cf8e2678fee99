using UnityEngine;

/// <summary>
/// A panel that exists once (the in-game, inventory, hidden-object, symbol and minigame panels): the
/// derived panel sets s_instance when it wakes, and the static Show and Hide act on that instance.
/// </summary>
public class GenericPanel<T> : MonoBehaviourEx where T : GenericPanel<T>
{
    protected static T s_instance;
    private bool m_visible = true;

    public static T instance { get { return s_instance; } }

    public static bool visible { get { return s_instance != null && s_instance.m_visible; } }

    public static void Show()
    {
        if (s_instance != null)
            s_instance.ShowThis();
    }

    public static void Hide()
    {
        if (s_instance != null)
            s_instance.HideThis();
    }

    public virtual void ShowThis()
    {
        m_visible = true;
    }

    public virtual void HideThis()
    {
        m_visible = false;
    }
}
