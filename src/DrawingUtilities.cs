using UnityEngine;

/// <summary>
/// Immediate-mode drawing for debug overlays, called while a camera renders.
/// </summary>
public static class DrawingUtilities
{
    static Material s_lineMaterial;

    /// <summary>
    /// A one-unit-wide line in world coordinates (the game's screen space), drawn as a thin quad.
    /// </summary>
    public static void DrawLine(Vector2 from, Vector2 to, Color color)
    {
        if (s_lineMaterial == null)
            s_lineMaterial = new Material(Shader.Find("Unlit/Color"));
        s_lineMaterial.color = color;
        s_lineMaterial.SetPass(0);
        Vector2 dir = (to - from).normalized;
        Vector2 side = new Vector2(-dir.y, dir.x) * 0.5f;
        GL.Begin(GL.QUADS);
        GL.Vertex3(from.x + side.x, from.y + side.y, 0f);
        GL.Vertex3(to.x + side.x, to.y + side.y, 0f);
        GL.Vertex3(to.x - side.x, to.y - side.y, 0f);
        GL.Vertex3(from.x - side.x, from.y - side.y, 0f);
        GL.End();
    }
}
