// Engine stand-in (Unity is not rebuilt): the transform hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

  public enum Space { World, Self }

  public partial class Transform : Component, IEnumerable {
    internal Transform m_parent;
    internal readonly List<Transform> m_children = new List<Transform>();
    internal Vector3 m_localPosition = Vector3.zero;
    internal Quaternion m_localRotation = Quaternion.identity;
    internal Vector3 m_localScale = Vector3.one;

    internal Transform() { }

    public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
    public void SetParent(Transform value) { SetParent(value, true); }
    public void SetParent(Transform value, bool worldPositionStays) {
      if (value == m_parent) return;
      bool wasActive = gameObject.activeInHierarchy;
      Vector3 pos = position, scale = lossyScale;
      Quaternion rot = rotation;
      if (m_parent != null) m_parent.m_children.Remove(this);
      m_parent = value;
      if (value != null) value.m_children.Add(this);
      if (worldPositionStays) {
        position = pos;
        rotation = rot;
        Vector3 ps = m_parent == null ? Vector3.one : m_parent.lossyScale;
        m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
      }
      if (wasActive != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !wasActive);
    }
    static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

    public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
    public int childCount { get { return m_children.Count; } }
    public int GetChildCount() { return m_children.Count; }
    public Transform GetChild(int index) { return m_children[index]; }
    public bool IsChildOf(Transform other) { for (Transform t = this; t != null; t = t.m_parent) if (t == other) return true; return false; }
    public void DetachChildren() { foreach (Transform c in m_children.ToArray()) c.parent = null; }
    /// <summary>
    /// A transform with no parent always reports index 0 and ignores new sibling indices here,
    /// while Unity orders root objects within their scene.
    /// </summary>
    public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }
    public void SetSiblingIndex(int index) { if (m_parent == null) return; m_parent.m_children.Remove(this); m_parent.m_children.Insert(index, this); }
    public void SetAsLastSibling() { SetSiblingIndex(m_parent == null ? 0 : m_parent.m_children.Count - 1); }
    public void SetAsFirstSibling() { SetSiblingIndex(0); }

    public Transform Find(string name) {
      Transform t = this;
      foreach (string part in name.Split('/')) {
        Transform next = null;
        foreach (Transform c in t.m_children) if (c.name == part && !c.m_destroyed) { next = c; break; }
        if (next == null) return null;
        t = next;
      }
      return t;
    }
    public Transform FindChild(string name) { return Find(name); }

    public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

    public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
    public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
    public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
    public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

    public Vector3 position {
      get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
      set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
    }
    public Quaternion rotation {
      get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
      set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
    }
    public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
    public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

    public Vector3 right { get { return rotation * Vector3.right; } }
    public Vector3 up { get { return rotation * Vector3.up; } }
    public Vector3 forward { get { return rotation * Vector3.forward; } }

    public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }
    public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

    public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
    public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
    public Vector3 InverseTransformPoint(Vector3 p) {
      Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
      return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
    }
    public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
    public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
    public Vector3 TransformVector(Vector3 v) { return rotation * Vector3.Scale(lossyScale, v); }

    public void Translate(Vector3 t) { Translate(t, Space.Self); }
    public void Translate(Vector3 t, Space space) { position += space == Space.World ? t : TransformDirection(t); }
    public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
    public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
    public void Rotate(Vector3 euler, Space space) {
      if (space == Space.Self) m_localRotation = m_localRotation * Quaternion.Euler(euler);
      else rotation = Quaternion.Euler(euler) * rotation;
    }
    public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
    public void Rotate(Vector3 axis, float angle) { m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis); }
    public void RotateAround(Vector3 point, Vector3 axis, float angle) {
      Quaternion q = Quaternion.AngleAxis(angle, axis);
      position = point + q * (position - point);
      rotation = q * rotation;
    }
  }
}
