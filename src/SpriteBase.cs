using UnityEngine;

/// <summary>
/// An element drawn as one quad of width by height units. The hot spot is the point of the quad,
/// from its lower left corner, that sits on the transform's position. It gets its own material,
/// and a MeshCollider on the quad for the mouse unless omitColliderAutoCreation.
/// </summary>
public class SpriteBase : GameElement
{
    public const string c_defaultShader = "evnodor/Sprites/Normal";

    [SerializeField] protected Vector2 m_hotSpot = Vector2.zero;
    [SerializeField] protected float m_width = 0f;
    [SerializeField] protected float m_height = 0f;
    public bool m_omitColliderAutoCreation = false;

    private Mesh m_mesh;
    private bool m_ownMaterial;

    public override void Awake()
    {
        base.Awake();
        EnsureComponents();
    }

    /// <summary>
    /// Mesh, renderer and an own material; a copy of an element shares none of them with it.
    /// </summary>
    protected void EnsureComponents()
    {
        MeshFilter filter = GetComponent<MeshFilter>();
        if (filter == null)
            filter = gameObject.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer == null)
        {
            meshRenderer = gameObject.AddComponent<MeshRenderer>();
            meshRenderer.enabled = visibleInHierarchy;
        }
        if (!m_ownMaterial)
        {
            m_ownMaterial = true;
            Material shared = meshRenderer.sharedMaterial;
            meshRenderer.sharedMaterial = shared == null ? new Material(Shader.Find(c_defaultShader)) : new Material(shared);
            ApplyOpacity();
        }
        if (m_mesh == null)
        {
            m_mesh = new Mesh();
            filter.sharedMesh = m_mesh;
            UpdateMesh();
            CreateCollider(false);
        }
    }

    public Vector2 hotSpot
    {
        get { return m_hotSpot; }
        set { m_hotSpot = value; UpdateMesh(); }
    }

    public float width
    {
        get { return m_width; }
        set { m_width = value; UpdateMesh(); }
    }

    public float height
    {
        get { return m_height; }
        set { m_height = value; UpdateMesh(); }
    }

    public void HotSpotToCenter()
    {
        hotSpot = new Vector2(m_width / 2f, m_height / 2f);
    }

    public bool omitColliderAutoCreation
    {
        get { return m_omitColliderAutoCreation; }
        set { m_omitColliderAutoCreation = value; }
    }

    public Material material
    {
        get { EnsureComponents(); return renderer.sharedMaterial; }
    }

    public Shader shader
    {
        get { return material.shader; }
        set { material.shader = value; }
    }

    /// <summary>
    /// The tint; its alpha is the opacity.
    /// </summary>
    public Color color
    {
        get { return material.color; }
        set { material.color = value; ApplyOpacity(); }
    }

    public int FixedRenderQueue
    {
        get { return material.renderQueue; }
        set { material.renderQueue = value; }
    }

    /// <summary>
    /// Rebuilds the quad from the size and hot spot, and makes the collider.
    /// </summary>
    public void Resize()
    {
        EnsureComponents();
        UpdateMesh();
        CreateCollider(!m_omitColliderAutoCreation);
    }

    // The MeshCollider, made if asked and there is no collider, tests this quad.
    void CreateCollider(bool create)
    {
        if (create && GetComponent<Collider>() == null)
            gameObject.AddComponent<MeshCollider>();
        MeshCollider meshCollider = GetComponent<MeshCollider>();
        if (meshCollider != null)
            meshCollider.sharedMesh = m_mesh;
    }

    /// <summary>
    /// The part of the texture the quad shows, in 0..1 texture space.
    /// </summary>
    protected virtual Rect FrameRect()
    {
        return new Rect(0f, 0f, 1f, 1f);
    }

    protected void UpdateMesh()
    {
        if (m_mesh == null)
            return;
        float x0 = -m_hotSpot.x, y0 = -m_hotSpot.y, x1 = m_width - m_hotSpot.x, y1 = m_height - m_hotSpot.y;
        Rect r = FrameRect();
        m_mesh.vertices = new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x1, y0, 0f), new Vector3(x1, y1, 0f), new Vector3(x0, y1, 0f) };
        m_mesh.uv = new Vector2[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin), new Vector2(r.xMax, r.yMax), new Vector2(r.xMin, r.yMax) };
        m_mesh.triangles = new int[] { 0, 3, 2, 0, 2, 1 };
        m_mesh.RecalculateBounds();
    }
}
