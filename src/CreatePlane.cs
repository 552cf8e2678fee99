using UnityEngine;

/// <summary>
/// Builds a flat grid mesh of widthSegments x lengthSegments cells, its vertices row by row
/// (widthSegments + 1 to a row), with uvs spanning the whole plane.
/// </summary>
public static class CreatePlane
{
    public enum Orientation { Horizontal, Vertical }

    public enum AnchorPoint { Center }

    /// <summary>
    /// Horizontal lies in the xz plane, Vertical in the xy plane; Center puts the origin at the
    /// middle of the plane.
    /// </summary>
    public static Mesh Generate(Orientation orientation, AnchorPoint anchor, int widthSegments, int lengthSegments, float width, float length)
    {
        int rowLength = widthSegments + 1;
        Vector3[] vertices = new Vector3[rowLength * (lengthSegments + 1)];
        Vector2[] uvs = new Vector2[vertices.Length];
        for (int y = 0, i = 0; y <= lengthSegments; y++)
        {
            for (int x = 0; x <= widthSegments; x++, i++)
            {
                float px = x * width / widthSegments - width / 2f;
                float py = y * length / lengthSegments - length / 2f;
                vertices[i] = orientation == Orientation.Horizontal ? new Vector3(px, 0f, py) : new Vector3(px, py, 0f);
                uvs[i] = new Vector2((float)x / widthSegments, (float)y / lengthSegments);
            }
        }
        int[] triangles = new int[widthSegments * lengthSegments * 6];
        for (int y = 0, i = 0; y < lengthSegments; y++)
        {
            for (int x = 0; x < widthSegments; x++, i += 6)
            {
                int corner = y * rowLength + x;
                triangles[i] = corner;
                triangles[i + 1] = corner + rowLength;
                triangles[i + 2] = corner + 1;
                triangles[i + 3] = corner + rowLength;
                triangles[i + 4] = corner + rowLength + 1;
                triangles[i + 5] = corner + 1;
            }
        }
        Mesh mesh = new Mesh();
        mesh.name = "plane";
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();
        return mesh;
    }
}
