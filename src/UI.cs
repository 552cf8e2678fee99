/*
 * Static layout values for a fixed logical view, 1024 by 768 until changed, centered horizontally
 * on the actual screen.
 */
using UnityEngine;

public static class UI
{
    public static Point viewSize { get; set; }
    public static float viewSizeAspect
    {
        // Width over height; 4:3 gives about 1.333.
        get { return (float)viewSize.x / viewSize.y; }
    }

    public static bool needOptimizeGraphics { get; set; }

    static UI() {
        viewSize = new Point(1024, 768);
        needOptimizeGraphics = false;
    }

    private static bool m_wide = false;
    public static bool wide
    {
        get { return m_wide; }
        set { m_wide = value; }
    }

    public static float leftSide
    {
        // Horizontal margins center the view; for example, a screen width of 1280 gives a left
        // side of 128 and a right side of 1152.
        get { return (App.ScreenWidth - viewSize.x) / 2f; }
    }

    public static float rightSide
    {
        get { return (App.ScreenWidth + viewSize.x) / 2f; }
    }

    public static float bottomSide
    {
        get { return 0; }
    }

    public static float topSide
    {
        get { return viewSize.y; }
    }

    public static Vector2 middle
    {
        get { return new Vector2(App.ScreenWidth / 2f, App.ScreenHeight / 2f); }
    } 
}
