// Engine stand-in (Unity is not rebuilt): renderers, meshes, materials, shaders, textures and cameras hold their values; drawing draws nothing.
using System.Collections.Generic;

namespace UnityEngine {

  public partial class Renderer : Component {
    [SerializeField] bool m_enabled = true, m_castShadows = true, m_receiveShadows = true;
    [SerializeField] Material m_material;
    bool m_instanced;

    public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
    public bool castShadows { get { return m_castShadows; } set { m_castShadows = value; } }
    public bool receiveShadows { get { return m_receiveShadows; } set { m_receiveShadows = value; } }
    public Material sharedMaterial { get { return m_material; } set { m_material = value; m_instanced = false; } }
    /// The renderer's own copy of its shared material, made on first use (a blank one when it has none).
    public Material material {
      get {
        if (!m_instanced) {
          m_material = m_material == null ? new Material((Shader)null) : new Material(m_material) { name = m_material.name + " (Instance)" };
          m_instanced = true;
        }
        return m_material;
      }
      set { m_material = value; m_instanced = true; }
    }

    /// The world box around what it draws: its mesh, or the text of its TextMesh.
    public Bounds bounds { get { return WorldBounds(transform, localBounds); } }
    internal Bounds localBounds {
      get {
        MeshFilter filter = GetComponent<MeshFilter>();
        if (filter != null && filter.sharedMesh != null) return filter.sharedMesh.bounds;
        TextMesh text = GetComponent<TextMesh>();
        return text != null ? text.localBounds : new Bounds(Vector3.zero, Vector3.zero);
      }
    }

    internal static Bounds WorldBounds(Transform t, Bounds local) {
      Vector3 lo = local.min, hi = local.max;
      Bounds b = new Bounds(t.TransformPoint(lo), Vector3.zero);
      for (int i = 1; i < 8; i++)
        b.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z)));
      return b;
    }
  }

  public partial class MeshRenderer : Renderer { }

  public partial class LineRenderer : Renderer {
    [SerializeField] Vector3[] m_positions = new Vector3[0];
    [SerializeField] float m_startWidth = 1f, m_endWidth = 1f;
    public void SetWidth(float start, float end) { m_startWidth = start; m_endWidth = end; }
    public void SetVertexCount(int count) { System.Array.Resize(ref m_positions, count); }
    public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
  }

  public sealed partial class MeshFilter : Component {
    [SerializeField] Mesh m_mesh;
    /// <summary>
    /// Unlike Unity, whose mesh getter makes this filter its own copy of the shared mesh on first
    /// use, this returns the same mesh that sharedMesh holds, so editing it changes it for every
    /// filter that shares it.
    /// </summary>
    public Mesh mesh { get { return m_mesh; } set { m_mesh = value; } }
    public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
  }

  public sealed partial class Mesh : Object {
    Vector3[] m_vertices = new Vector3[0], m_normals = new Vector3[0];
    Vector2[] m_uv = new Vector2[0];
    Color[] m_colors = new Color[0];
    int[] m_triangles = new int[0];

    public Mesh() { }
    public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
    public Vector3[] normals { get { return (Vector3[])m_normals.Clone(); } set { m_normals = (Vector3[])value.Clone(); } }
    public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
    public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = (Color[])value.Clone(); } }
    public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); RecalculateBounds(); } }
    public int vertexCount { get { return m_vertices.Length; } }
    public Bounds bounds { get; set; }
    public void RecalculateBounds() {
      Bounds b = new Bounds(m_vertices.Length > 0 ? m_vertices[0] : Vector3.zero, Vector3.zero);
      foreach (Vector3 v in m_vertices) b.Encapsulate(v);
      bounds = b;
    }
  }

  public partial class Material : Object {
    Dictionary<string, object> m_values = new Dictionary<string, object>();

    internal Material() { }
    public Material(Shader shader) { this.shader = shader; }
    public Material(Material source) {
      shader = source.shader;
      renderQueue = source.renderQueue;
      m_values = new Dictionary<string, object>(source.m_values);
      name = source.name;
    }
    /// A material from shader source text: its shader is the one the text names.
    public Material(string contents) {
      int a = contents.IndexOf('"'), b = a < 0 ? -1 : contents.IndexOf('"', a + 1);
      shader = Shader.Find(b < 0 ? contents : contents.Substring(a + 1, b - a - 1));
    }
    protected override Object CloneObject() { return new Material(this); }

    public Shader shader { get; set; }
    public int renderQueue { get; set; } = 2000;
    public Color color { get { return Get("_Color", Color.white); } set { m_values["_Color"] = value; } }
    public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { m_values["_MainTex"] = value; } }
    public Vector2 mainTextureScale { get { return Get("_MainTex:scale", Vector2.one); } set { m_values["_MainTex:scale"] = value; } }
    public void SetTextureOffset(string property, Vector2 offset) { m_values[property + ":offset"] = offset; }
    public void SetFloat(string property, float value) { m_values[property] = value; }
    public float GetFloat(string property) { return Get(property, 0f); }
    /// Nothing is drawn: there is no pass to set up.
    public bool SetPass(int pass) { return pass >= 0; }

    T Get<T>(string key, T fallback) { object v; return m_values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
  }

  public sealed partial class Shader : Object {
    static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
    Shader() { }
    /// The shader of that name; every name the game asks for stands in the project.
    public static Shader Find(string name) {
      Shader s;
      // A name with no shader behind it still gets one here, made on the first request and cached.
      // Unity's Find gives null for an unknown name.
      if (!s_shaders.TryGetValue(name, out s)) s_shaders[name] = s = new Shader { name = name };
      return s;
    }
  }

  public enum TextureWrapMode { Repeat, Clamp }
  public enum RenderTextureFormat { ARGB32 = 0, RGB565 = 4 }

  public partial class Texture : Object {
    public int width { get; internal set; }
    public int height { get; internal set; }
    public TextureWrapMode wrapMode { get; set; }
    public int anisoLevel { get; set; } = 1;
  }

  public sealed partial class Texture2D : Texture {
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
  }

  public sealed partial class RenderTexture : Texture {
    /// <summary>
    /// The depth and format arguments are dropped, unlike Unity, whose depth and format properties
    /// report what was passed.
    /// </summary>
    public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.ARGB32) {
      this.width = width;
      this.height = height;
    }
  }

  public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

  public sealed partial class Camera : Behaviour {
    float m_aspect = -1f;

    /// The camera rendering now; nothing renders here, so it is null.
    public static Camera current { get; private set; }
    public bool orthographic { get; set; }
    public float orthographicSize { get; set; } = 5f;
    public float fov { get; set; } = 60f;
    public float near { get; set; } = 0.3f;
    public float far { get; set; } = 1000f;
    public float depth { get; set; }
    public int cullingMask { get; set; } = -1;
    public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
    public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
    public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    public RenderTexture targetTexture { get; set; }
    /// Width over height of what it renders to, unless set.
    public float aspect {
      get {
        if (m_aspect > 0f) return m_aspect;
        float w = targetTexture != null ? targetTexture.width : Screen.width * rect.width;
        float h = targetTexture != null ? targetTexture.height : Screen.height * rect.height;
        return h > 0f ? w / h : 1f;
      }
      set { m_aspect = value; }
    }
    /// <summary>
    /// Draws nothing, where Unity renders the camera's view once into its target.
    /// </summary>
    public void Render() { }

    /// The ray through a viewport point (0..1 across the view), from the near plane.
    public Ray ViewportPointToRay(Vector3 p) {
      Transform t = transform;
      float x = p.x * 2f - 1f, y = p.y * 2f - 1f;
      if (orthographic) {
        Vector3 o = t.position + t.right * (x * orthographicSize * aspect) + t.up * (y * orthographicSize) + t.forward * near;
        return new Ray(o, t.forward);
      }
      float tan = Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
      Vector3 d = t.forward + t.right * (x * tan * aspect) + t.up * (y * tan);
      return new Ray(t.position + d * near, d);
    }
  }

  public static partial class Gizmos {
    public static Color color { get; set; } = Color.white;
    public static void DrawLine(Vector3 from, Vector3 to) { }
    public static void DrawSphere(Vector3 center, float radius) { }
  }

  public static partial class GL {
    public const int QUADS = 7;
    /// <summary>
    /// These immediate-mode calls do nothing here. In Unity they draw to the current render target.
    /// </summary>
    public static void PushMatrix() { }
    public static void PopMatrix() { }
    public static void LoadOrtho() { }
    public static void Begin(int mode) { }
    public static void End() { }
    public static void Vertex3(float x, float y, float z) { }
  }

  public static partial class Graphics {
    public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
  }
}
