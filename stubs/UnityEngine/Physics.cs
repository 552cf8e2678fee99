// Engine stand-in (Unity is not rebuilt): colliders and raycasts against their world bounds; no physics simulation.
using System.Collections.Generic;

namespace UnityEngine {

  public partial class Collider : Component {
    [SerializeField] bool m_enabled = true, m_isTrigger;

    public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
    public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
    /// The box around the collider in world space.
    public Bounds bounds { get { return Renderer.WorldBounds(transform, localBounds); } }
    internal virtual Bounds localBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }
    internal virtual bool Intersect(Ray ray, out float distance) { return bounds.IntersectRay(ray, out distance); }

    /// A disabled collider, or one on an inactive object, is never hit; nor is one the ray starts in.
    public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
      hitInfo = new RaycastHit();
      float d;
      if (!m_enabled || !gameObject.activeInHierarchy || !Intersect(ray, out d) || d < 0f || d > maxDistance) return false;
      Vector3 point = ray.GetPoint(d);
      Bounds local = localBounds;
      Vector3 p = transform.InverseTransformPoint(point) - local.min, s = local.size;
      Vector2 uv = new Vector2(s.x > 0f ? Mathf.Clamp01(p.x / s.x) : 0f, s.y > 0f ? Mathf.Clamp01(p.y / s.y) : 0f);
      hitInfo = new RaycastHit { collider = this, point = point, distance = d, textureCoord = uv };
      return true;
    }
  }

  public sealed partial class BoxCollider : Collider {
    [SerializeField] Vector3 m_center, m_size;
    [SerializeField] bool m_fitted;

    public Vector3 size { get { Fit(); return m_size; } set { Fit(); m_size = value; } }
    public Vector3 center { get { Fit(); return m_center; } set { Fit(); m_center = value; } }
    internal override Bounds localBounds { get { Fit(); return new Bounds(m_center, m_size); } }

    // As the engine sizes a new box: around what its object draws, else a unit cube.
    void Fit() {
      if (m_fitted) return;
      m_fitted = true;
      Renderer r = GetComponent<Renderer>();
      Bounds b = r != null ? r.localBounds : new Bounds(Vector3.zero, Vector3.one);
      m_center = b.center;
      m_size = b.size;
    }
  }

  public sealed partial class MeshCollider : Collider {
    [SerializeField] Mesh m_mesh;
    /// The mesh tested (as its bounds); unless set, the mesh of the object's MeshFilter.
    public Mesh sharedMesh {
      get {
        MeshFilter filter = m_mesh == null ? GetComponent<MeshFilter>() : null;
        return filter != null ? filter.sharedMesh : m_mesh;
      }
      set { m_mesh = value; }
    }
    internal override Bounds localBounds { get { Mesh m = sharedMesh; return m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.zero); } }
  }

  public sealed partial class SphereCollider : Collider {
    // The engine's default sphere: radius 0.5 around the object's position.
    const float Radius = 0.5f;
    internal override Bounds localBounds { get { return new Bounds(Vector3.zero, Vector3.one * (2f * Radius)); } }
    internal override bool Intersect(Ray ray, out float distance) {
      Vector3 s = transform.lossyScale, oc = ray.origin - transform.position;
      float r = Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
      float b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - r * r);
      distance = disc < 0f ? 0f : -b - Mathf.Sqrt(disc);
      return disc >= 0f;
    }
  }

  /// Forces change the velocity (mass 1, over one physics step); no simulation moves the body.
  public sealed partial class Rigidbody : Component {
    [SerializeField] bool m_isKinematic;
    [SerializeField] Vector3 m_velocity;
    public bool isKinematic { get { return m_isKinematic; } set { m_isKinematic = value; } }
    public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }
    public void AddForce(Vector3 force) { if (!m_isKinematic) m_velocity += force * Time.fixedDeltaTime; }
    /// A force away from the point, fading to nothing at radius.
    public void AddExplosionForce(float force, Vector3 position, float radius) {
      Vector3 d = transform.position - position;
      if (d.magnitude <= radius) AddForce(d.normalized * (force * (1f - d.magnitude / radius)));
    }
  }

  public partial struct RaycastHit {
    public Collider collider { get; internal set; }
    public Transform transform { get { return collider != null ? collider.transform : null; } }
    public Vector3 point { get; internal set; }
    public float distance { get; internal set; }
    /// Where the ray met the collider, 0..1 across its box's x and y.
    public Vector2 textureCoord { get; internal set; }
  }

  public static partial class Physics {
    public const int DefaultRaycastLayers = ~(1 << 2);
    static readonly HashSet<string> s_ignored = new HashSet<string>();

    /// Every active collider in the layer mask that the ray meets within distance, nearest first.
    public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
      List<RaycastHit> hits = new List<RaycastHit>();
      foreach (GameObject go in Engine.s_objects.ToArray()) {
        if (go.m_destroyed || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
        foreach (Component c in go.m_components.ToArray()) {
          RaycastHit hit;
          if (c is Collider && !c.m_destroyed && ((Collider)c).Raycast(ray, out hit, distance)) hits.Add(hit);
        }
      }
      hits.Sort((a, b) => a.distance.CompareTo(b.distance));
      return hits.ToArray();
    }
    public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
      return RaycastAll(new Ray(origin, direction), distance, layerMask);
    }

    // Kept, though no simulation reads them.
    public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { Ignore("c" + a.GetInstanceID() + "/" + b.GetInstanceID(), ignore); }
    public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { Ignore("l" + a + "/" + b, ignore); }
    static void Ignore(string key, bool ignore) { if (ignore) s_ignored.Add(key); else s_ignored.Remove(key); }
  }

  public partial struct LayerMask {
    // The project's named layers: the scene drawn by its own camera is PERSPECTIVE (15).
    static readonly Dictionary<string, int> s_layers = new Dictionary<string, int> { { "Default", 0 }, { "GUI", 8 }, { "PERSPECTIVE", 15 } };
    public static int NameToLayer(string name) { int layer; return s_layers.TryGetValue(name, out layer) ? layer : -1; }
  }
}
