/*
 * Draws a water-drop ripple over a screenshot after the camera renders. DropWater captures the
 * camera image, seeds a dip in the height grid at a screen point and enables the effect for three
 * seconds. Update advances the wave grid every other frame, and OnPostRender draws the displaced,
 * tinted grid mesh textured with the screenshot. Initialize, run from Start, must come before any
 * drop, since it builds the mesh and keeps its rest vertices.
 */
using UnityEngine;

public class PostEffectsSystem: MonoBehaviour
{
    public static class WaterDrop
    {
        private const int m_ResX = 32; // 32x24

        private const int m_ResY = 24;

        private const float m_Power = 0.00005f;

        private const float m_Flexibility = 0.05f; // not used

        private static Material m_Material = null;

        private static Mesh m_Mesh;

        private static Matrix4x4 m_Matrix;
        /// <summary>
        /// Two height buffers with one cell per grid vertex, (32+1) by (24+1); n holds the current
        /// heights and p the previous ones, and the two swap after each step.
        /// </summary>
        private static float[,] A = new float[m_ResX + 1, m_ResY + 1];
        private static float[,] B = new float[m_ResX + 1, m_ResY + 1];
        private static float[,] p = null;
        private static float[,] n = null;

        private static Vector3[] backVert;

        public static bool Enabled = false;

        public static float TotalTime = 3f;

        private static bool m_Up = false;

            public static void Initialize()
        {
            m_Matrix = Matrix4x4.TRS(
                new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -9000),
                Quaternion.Euler(-90.0f, 360.0f, 0.0f),
				new Vector3(m_ResX, 1, m_ResY));

            m_Mesh = CreatePlane.Generate(CreatePlane.Orientation.Horizontal, CreatePlane.AnchorPoint.Center,
                                          m_ResX, m_ResY, App.ScreenWidth * 1.0f / m_ResX, App.ScreenHeight * 1.0f / m_ResY);

            // backVert keeps the undisplaced vertex positions, so each step offsets from rest
            // instead of adding onto the last displacement.
            backVert = new Vector3[m_Mesh.vertexCount];
            m_Mesh.vertices.CopyTo(backVert,0);
            m_Mesh.colors = new Color[m_Mesh.vertexCount];
        }

        private static void UpdateWawes()
        {
            Vector3[] vertices = m_Mesh.vertices;
            Color[] colors = m_Mesh.colors;
            for (int x = 1; x < m_ResX; ++x)
            {
                for (int y = 1; y < m_ResY; ++y)
                {
                    Vector3 delX = new Vector3(0, 0, 0);
                    // Each inner vertex shifts by the height difference across its neighbours, and
                    // its brightness follows its absolute height.
                    delX.x -= n[x - 1, y] * 200.0f;
                    delX.x += n[x + 1, y] * 200.0f;
                    delX.z -= n[x, y - 1] * 200.0f;
                    delX.z += n[x, y + 1] * 200.0f;
                    vertices[GetIndex(x, y)] = backVert[GetIndex(x, y)] + delX * 15.0f;
                    colors[GetIndex(x, y)] = Color.white * Mathf.Abs(n[x, y] * 1000);

                    // p is secondary buffer
                    float S = ((n[x - 1, y] + n[x + 1, y] + n[x, y + 1] + n[x, y - 1]) * 0.25f) - n[x, y];
                    // Damped wave step: the new height is 1.95 times the current one minus 0.95
                    // times the previous one, plus the pull toward the neighbour average; it is
                    // written into p, which then swaps in as current.
                    p[x, y] = 1.95f * n[x, y] - p[x, y] * 0.95f + S;
                }
            }
            // Swap
            float[,] swap = p;
            p = n;
            n = swap;

            m_Mesh.vertices = vertices;
            m_Mesh.colors = colors;
        }

        private static int GetIndex(int x, int y)
        {
            // Vertices run row by row with ResX+1 per row, so (2, 1) maps to 1*33+2 = 35.
            int res = y * (m_ResX + 1) + x;
            return res;
        }

        public static void Generate(int x, int y)
        {
            // Each drop starts from flat buffers, discarding any ripple in progress.
            A = new float[m_ResX + 1, m_ResY + 1];
            B = new float[m_ResX + 1, m_ResY + 1];
            p = A;
            n = B;

            for (int i = -3; i < 4; ++i)
            {
                for (int j = -2; j < 3; ++j)
                {
                    // Depth falls off as 6 - i^2 - j^2 over a 7 by 5 patch, e.g. 6 at the centre,
                    // 2 at i=2, j=0 and 0 where negative; the patch is shifted by 3 and clamped
                    // into the grid.
                    float delTbyR = 6.0f - i * i - j * j;
                    if (delTbyR < 0)
                    {
                        delTbyR = 0;
                    }
                    int x1 = Mathf.Clamp(i + x + 3, 0, m_ResX - 1);
                    int y1 = Mathf.Clamp(j + y + 3, 0, m_ResY - 1);
                    n[x1, y1] -= delTbyR * m_Power;
                }
            }
        }

        public static void Generate(Vector3 position)
        {
            // Converts pixels to grid cells and subtracts 1: with 32-pixel cells, x 320 becomes
            // cell 9.
            int x = (int)position.x / (App.ScreenWidth / m_ResX) - 1;
            int y = (int)position.y / (App.ScreenHeight / m_ResY) - 1;
            Generate(x, y);
        }

        public static void Update()
        {
            TotalTime -= Time.deltaTime;
            if (TotalTime < 0.0f)
            {
                Enabled = false;
                return;
            }

            // Waves advance only on every other call, so the ripple moves at half the frame rate.
            if (!m_Up)
            {
                UpdateWawes();
            }

            m_Up = !m_Up;
        }

        public static void Render(Texture texture)
        {
            if (m_Material == null)
            {
                m_Material = new Material(Shader.Find("vexillum/WaterDrop"));
            }

            m_Material.mainTexture = texture;
            m_Material.SetPass(0);

            Graphics.DrawMeshNow(m_Mesh, m_Matrix);
        }
    }

    private static bool m_Enabled = true;
    public static bool Enabled
    {
        get
        {
            return m_Enabled;
        }
        set
        {
            m_Enabled = value;
        }
    }

    private static RenderTexture m_screenShot = null;

    void Start()
    {
        WaterDrop.Initialize();
    }

    void Update()
    {
        if (WaterDrop.Enabled)
        {
            WaterDrop.Update();
        }
    }

    void OnPostRender()
    {
        if (Enabled && WaterDrop.Enabled && m_screenShot != null)
        {
            WaterDrop.Render(m_screenShot);
        }
    }

    public static void DropWater(Vector3 position)
    {
        m_screenShot = ScreenShot.Make(App.instance.camera, 1024, 1024,
                                       RenderTextureFormat.RGB565, 0x0FFFFFFF);
        
        WaterDrop.Enabled = true;
        WaterDrop.Generate(position);
        WaterDrop.TotalTime = 3.0f;
    }

    public static void StopWaterDrop()
    {
        WaterDrop.Enabled = false;
    }
}
