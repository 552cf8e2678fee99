/*
 * Shows the zoom's own content in a round window of radius 240. Awake moves every child Sprite and
 * TextMesh to layer 20, and an orthographic camera renders only that layer into a 512x512 render
 * texture. The texture is drawn on a disc mesh centred on the screen. Because the radius equals
 * the camera's orthographicSize, the disc frames the camera's whole view. Awake also moves the
 * close button created by ZoomScene onto this object and swaps its sounds.
 */
using UnityEngine;

public class ZoomSceneRound : ZoomScene
{
    RenderTexture m_renderTexture;

    GameObject m_bigSprite;
    public ZoomSceneRound() : base() {}
    public override void Awake()
    {
        base.Awake();
        
        Sprite[] zooms = GetComponentsInChildren<Sprite>();
        foreach (Sprite s in zooms)
            s.gameObject.layer = 20;
        
        TextMesh[] tms = GetComponentsInChildren<TextMesh>();
        foreach (TextMesh tm in tms)
            tm.gameObject.layer = 20;
        
        GameObject cameraObject = new GameObject("zoom_cam");
        cameraObject.transform.parent = transform;
        Camera cam = cameraObject.AddComponent<Camera>();
        cam.orthographic = true;
        // A half-height of 240, with aspect 1 below, gives a 480 by 480 view centred on the
        // screen.
        cam.orthographicSize = 240f;
        cam.transform.position = new Vector3(App.ScreenWidth / 2f, App.ScreenHeight / 2f, -999f);
        cam.far = 11000f;
        cam.clearFlags = CameraClearFlags.Depth;
        cam.cullingMask = (1 << 20);
        cam.depth = -10;
        
        m_renderTexture = new RenderTexture(512, 512, 24);
        cam.aspect = 1f;
        cam.targetTexture = m_renderTexture;

        cameraObject.AddComponent<AlphaFill>();

        m_bigSprite = new GameObject("root_sprite");
        m_bigSprite.transform.parent = base.transform;
        m_bigSprite.transform.localPosition = new Vector3(App.ScreenWidth / 2f, App.ScreenHeight / 2f, -900f);
        
        MeshFilter meshFilter = m_bigSprite.AddComponent<MeshFilter>();
        
        Mesh mesh = new Mesh();
        int N = 50;
        float R = 240f;
        
        Vector3[] vertices = new Vector3[N];
        Vector2[] uv = new Vector2[N];
        for (int i = 0; i < N; i++) {
            float angle = (float) i / N * Mathf.PI * 2;
            float cos = Mathf.Cos(angle);
            float sin = Mathf.Sin(angle);
            vertices[i] = new Vector2(R * cos, R * sin);
            // The UVs fit the unit circle into the texture square; for example, i = 0 gives vertex
            // (240, 0) and uv (1, 0.5).
            uv[i] = new Vector2(0.5f * (cos + 1), 0.5f * (sin + 1));
        }
        mesh.vertices = vertices;
        mesh.uv = uv;
        
        // Builds a triangle fan around vertex 0: 50 rim vertices give 48 triangles.
        int tN = N - 2;
        int[] triangles = new int[tN * 3];
        for (int i = 0; i < tN; i++) {
            triangles[i * 3] = 0;
            triangles[i * 3 + 1] = i + 1;
            triangles[i * 3 + 2] = i + 2;
        }
        mesh.triangles = triangles;
        
        mesh.RecalculateBounds();
        var meshBounds = mesh.bounds;
        // Forces the bounds centre onto the local origin, the centre of the disc.
        meshBounds.center = Vector3.zero;
        mesh.bounds = meshBounds;
        meshFilter.mesh = mesh;

        MeshRenderer meshRenderer = m_bigSprite.GetComponent<MeshRenderer>();
        if (meshRenderer == null) {
            meshRenderer = m_bigSprite.AddComponent<MeshRenderer>();
        }

        meshRenderer.material = new Material(Shader.Find("vexillum/Sprites/Normal"));
        meshRenderer.material.mainTexture = m_renderTexture;
        
        m_bigSprite.AddComponent<GameElement>();

        gameObject.AddComponent<ZoomBorderAnimation>();
        
        // m_closeButton already exists because base.Awake created it. It is parented to this zoom
        // and gets the main menu sounds in place of the common ones.
        m_closeButton.transform.parent = transform;
        m_closeButton.transform.localPosition = new Vector3(1230f, 710f, -992f);
        m_closeButton.MouseEnterSound = "main_menu/button_enter";
        m_closeButton.MouseClickSound = "main_menu/button_click";
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        int N = 50;
        Vector2 center = new Vector2(App.ScreenWidth / 2f, App.ScreenHeight / 2f);
        float R = 240f;
        
        Vector3 lastPoint = Vector3.zero;
        // Running to i = N closes the circle drawn in the editor.
        for (int i = 0; i <= N; i++) {
            float angle = (float) i / N * Mathf.PI * 2;
            
            Vector3 point = center + new Vector2(R * Mathf.Cos(angle), R * Mathf.Sin(angle));
            if (i > 0) {
                Gizmos.DrawLine(lastPoint, point);
            }
            lastPoint = point;
        }
    }
}
