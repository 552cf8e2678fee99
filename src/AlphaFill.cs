/*
 * After the camera renders, draws a full-screen quad whose material writes only the alpha channel,
 * forcing every pixel's alpha to 1; one static material is built on first use and shared by all
 * instances.
 */
using UnityEngine;

public class AlphaFill : MonoBehaviour
{
    private static Material m_material = null;

    void OnPostRender()
    {
        if (m_material == null)
        {
            m_material = new Material("Shader \"Hidden/SetAlpha\" {SubShader {\tPass {\t\tZTest Always Cull Off ZWrite Off\t\tColorMask A\t\tColor (1,1,1,1)\t}}}");
        }

        GL.PushMatrix();
        GL.LoadOrtho();
        m_material.SetPass(0);
        GL.Begin(GL.QUADS);
        GL.Vertex3(0f, 0f, 0.1f);
        GL.Vertex3(1f, 0f, 0.1f);
        GL.Vertex3(1f, 1f, 0.1f);
        GL.Vertex3(0f, 1f, 0.1f);
        GL.End();
        GL.PopMatrix();
    }
}
