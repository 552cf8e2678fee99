using System.Collections.Generic;

/// <summary>
/// The screens shown over each other; only the top one takes the pointer. A screen pushed with
/// freezesStackOnPush freezes the one under it until it is popped.
/// </summary>
public class ScreenStack
{
    private List<Screen> m_screens = new List<Screen>();

    public Screen Top()
    {
        m_screens.RemoveAll(s => s == null);
        return m_screens.Count > 0 ? m_screens[m_screens.Count - 1] : null;
    }

    public void Push(Screen screen)
    {
        Screen top = Top();
        if (top == screen)
            return;
        if (top != null)
        {
            if (screen.freezesStackOnPush)
                top.Freeze();
            top.OnResignTop();
        }
        m_screens.Remove(screen);
        m_screens.Add(screen);
        screen.screenStack = this;
        screen.OnBecameTop();
    }

    public void Pop(Screen screen)
    {
        bool wasTop = Top() == screen;
        if (!m_screens.Remove(screen))
            return;
        if (wasTop)
            screen.OnResignTop();
        screen.OnLeave();
        Screen top = Top();
        if (wasTop && top != null)
            top.OnBecameTop();
    }

    public void Clear()
    {
        Screen[] screens = m_screens.ToArray();
        m_screens.Clear();
        for (int i = screens.Length - 1; i >= 0; i--)
            if (screens[i] != null)
                screens[i].OnLeave();
    }
}
