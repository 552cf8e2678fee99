using UnityEngine;

/// <summary>
/// A plain rectangle of one color, such as a dimming plane or a click catcher.
/// </summary>
public class ColorPlane : SpriteBase
{
    public static ColorPlane Create(string name, Vector2 size)
    {
        ColorPlane plane = new GameObject(name).AddComponent<ColorPlane>();
        plane.Init(size);
        return plane;
    }

    public void Init(Vector2 size)
    {
        EnsureComponents();
        m_width = size.x;
        m_height = size.y;
        Resize();
    }
}
