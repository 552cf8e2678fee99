// Engine stand-in (Unity is not rebuilt): the object model, the MonoBehaviour lifecycle and the one frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

  [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
  [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute {
    /// <summary>
    /// The type passed in is dropped, so AddComponent here adds no required components, while Unity
    /// adds them when a script carrying this attribute is added.
    /// </summary>
    public RequireComponent(Type type) { }
  }
  [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

  public partial class Object {
    internal bool m_destroyed;
    string m_name = "";
    static int s_nextId = 1;
    readonly int m_id = s_nextId++;

    public virtual string name { get { return m_name; } set { m_name = value; } }
    public int GetInstanceID() { return m_id; }
    public HideFlags hideFlags { get; set; }

    static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
    public static bool operator ==(Object a, Object b) {
      if (IsNull(a)) return IsNull(b);
      return !IsNull(b) && ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public static implicit operator bool(Object o) { return !IsNull(o); }
    public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
    public override int GetHashCode() { return m_id; }
    public override string ToString() { return name + " (" + GetType().FullName + ")"; }

    public static void Destroy(Object obj) { Destroy(obj, 0f); }
    public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, t); }
    public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
    public static void DestroyObject(Object obj) { Destroy(obj); }
    public static void DontDestroyOnLoad(Object obj) {
      GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
      if (go != null) go.transform.root.gameObject.m_keepOnLoad = true;
    }

    /// <summary>
    /// Any other Object is copied member by member, so its reference fields stay shared with the
    /// original, while Unity copies the serialized data into the new object.
    /// </summary>
    protected virtual Object CloneObject() { Object o = (Object)MemberwiseClone(); o.m_destroyed = false; return o; }

    public static Object Instantiate(Object original) {
      if (original is GameObject) return Engine.CloneHierarchy((GameObject)original);
      if (original is Component) {
        Component c = (Component)original;
        GameObject clone = Engine.CloneHierarchy(c.gameObject);
        int index = c.gameObject.m_components.IndexOf(c);
        return clone.m_components[index];
      }
      Object copy = original.CloneObject();
      copy.name = original.name + "(Clone)";
      return copy;
    }
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
      Object o = Instantiate(original);
      Transform t = o is GameObject ? ((GameObject)o).transform : (o as Component)?.transform;
      if (t != null) { t.position = position; t.rotation = rotation; }
      return o;
    }
    public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

    public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
    public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    public static Object[] FindObjectsOfType(Type type) {
      List<Object> found = new List<Object>();
      foreach (GameObject go in Engine.s_objects.ToArray()) {
        if (go.m_destroyed || !go.activeInHierarchy) continue;
        if (type.IsInstanceOfType(go)) found.Add(go);
        foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) found.Add(c);
      }
      return found.ToArray();
    }
    public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
  }

  public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
  public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

  public sealed partial class GameObject : Object {
    internal readonly List<Component> m_components = new List<Component>();
    internal bool m_activeSelf = true;
    internal bool m_keepOnLoad;
    Transform m_transform;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name, params Type[] components) {
      this.name = name;
      m_transform = new Transform();
      m_transform.m_gameObject = this;
      m_components.Add(m_transform);
      Engine.s_objects.Add(this);
      foreach (Type t in components) AddComponent(t);
    }

    public Transform transform { get { return m_transform; } }
    public GameObject gameObject { get { return this; } }
    public int layer { get; set; }
    public string tag { get; set; } = "Untagged";
    public bool CompareTag(string t) { return tag == t; }

    public bool activeSelf { get { return m_activeSelf; } }
    public bool activeInHierarchy {
      get { return !m_destroyed && m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
    }
    public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
    public void SetActive(bool value) {
      if (value == m_activeSelf) return;
      bool was = activeInHierarchy;
      m_activeSelf = value;
      if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
    }
    public void SetActiveRecursively(bool value) {
      foreach (Transform child in transform) child.gameObject.SetActiveRecursively(value);
      SetActive(value);
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
    public Component AddComponent(Type type) {
      Component c = (Component)Activator.CreateInstance(type, true);
      c.m_gameObject = this;
      m_components.Add(c);
      Engine.Added(c);
      return c;
    }

    public Component GetComponent(Type type) {
      foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
      return null;
    }
    public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
    public Component GetComponent(string type) {
      return m_components.FirstOrDefault(c => !c.m_destroyed && c.GetType().Name == type);
    }
    public Component[] GetComponents(Type type) {
      return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();
    }
    public T[] GetComponents<T>() where T : Component { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
    public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
      List<Component> list = new List<Component>();
      Collect(type, includeInactive, list);
      return list.ToArray();
    }
    void Collect(Type type, bool includeInactive, List<Component> list) {
      if (m_destroyed || (!includeInactive && !activeInHierarchy)) return;
      list.AddRange(GetComponents(type));
      foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.Collect(type, includeInactive, list);
    }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
      return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
    }
    public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type).FirstOrDefault(); }
    public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
    /// <summary>
    /// This walk also returns a component on an inactive GameObject, while Unity's
    /// GetComponentInParent passes over inactive GameObjects.
    /// </summary>
    public T GetComponentInParent<T>() where T : Component {
      for (Transform t = transform; t != null; t = t.parent) { T c = t.GetComponent<T>(); if (c != null) return c; }
      return null;
    }

    /// <summary>
    /// The options are ignored, so a message with no receiver is dropped silently here, while Unity
    /// logs an error for it under RequireReceiver.
    /// </summary>
    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
      foreach (Component c in m_components.ToArray()) {
        MethodInfo m = Engine.FindMethod(c.GetType(), methodName, value == null ? 0 : 1);
        if (m != null) Engine.Call(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value }));
      }
    }

    public static GameObject Find(string name) {
      foreach (GameObject go in Engine.s_objects) {
        if (!go.activeInHierarchy) continue;
        if (name.Contains("/")) {
          string path = name.TrimStart('/');
          int slash = path.IndexOf('/');
          if (go.transform.parent == null && go.name == path.Substring(0, slash)) {
            Transform t = go.transform.Find(path.Substring(slash + 1));
            if (t != null) return t.gameObject;
          }
        } else if (go.name == name) return go;
      }
      return null;
    }
    public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
    public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    /// <summary>
    /// A tag that is not defined gives an empty array here, and null from FindWithTag, unlike
    /// Unity, which throws for an undefined tag.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) {
      return Engine.s_objects.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
    }
  }

  public partial class Component : Object {
    internal GameObject m_gameObject;
    public GameObject gameObject { get { return m_gameObject; } }
    public Transform transform { get { return m_gameObject == null ? null : m_gameObject.transform; } }
    public override string name { get { return m_gameObject == null ? base.name : m_gameObject.name; } set { if (m_gameObject != null) m_gameObject.name = value; } }
    public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
    public bool CompareTag(string t) { return m_gameObject.tag == t; }

    public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
    public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
    public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
    public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
    public T[] GetComponents<T>() where T : Component { return m_gameObject.GetComponents<T>(); }
    public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
    public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
    public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }
    public T GetComponentInParent<T>() where T : Component { return m_gameObject.GetComponentInParent<T>(); }
    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessage(methodName, value, options); }
  }

  public partial class Behaviour : Component {
    internal bool m_enabled = true;
    public bool enabled {
      get { return m_enabled; }
      set {
        if (value == m_enabled) return;
        m_enabled = value;
        if (m_gameObject != null && m_gameObject.activeInHierarchy && this is MonoBehaviour) {
          MonoBehaviour mb = (MonoBehaviour)this;
          if (value) Engine.Enable(mb); else Engine.Disable(mb);
        }
      }
    }
    public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
  }

  public class YieldInstruction { }
  public sealed class WaitForSeconds : YieldInstruction {
    internal float m_seconds;
    public WaitForSeconds(float seconds) { m_seconds = seconds; }
  }
  /// <summary>
  /// Coroutine.Step treats this like yielding null. The coroutine then resumes in the next frame's
  /// coroutine pass, not at the end of the current frame as in Unity.
  /// </summary>
  public sealed class WaitForEndOfFrame : YieldInstruction { }
  public partial class AsyncOperation : YieldInstruction {
    public bool isDone { get; internal set; }
    public float progress { get; internal set; }
    public bool allowSceneActivation { get; set; } = true;
    public int priority { get; set; }
  }

  public sealed class Coroutine : YieldInstruction {
    internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
    internal MonoBehaviour m_owner;
    internal float m_resumeAt;
    internal object m_waitFor;
    internal bool m_done;

    // Runs until the next yield that waits; a nested enumerator runs at once, as in the engine.
    internal void Step() {
      m_waitFor = null;
      while (m_stack.Count > 0 && !m_done) {
        IEnumerator top = m_stack.Peek();
        bool more = false;
        try { more = top.MoveNext(); } catch (Exception e) { Debug.LogException(e); m_done = true; return; }
        if (!more) { m_stack.Pop(); continue; }
        object cur = top.Current;
        if (cur is IEnumerator) { m_stack.Push((IEnumerator)cur); continue; }
        if (cur is WaitForSeconds) m_resumeAt = Time.time + ((WaitForSeconds)cur).m_seconds;
        else if (cur is Coroutine || cur is AsyncOperation) m_waitFor = cur;
        return;
      }
      m_done = true;
    }
    internal bool Ready {
      get {
        if (m_waitFor is Coroutine && !((Coroutine)m_waitFor).m_done) return false;
        if (m_waitFor is AsyncOperation && !((AsyncOperation)m_waitFor).isDone) return false;
        return Time.time >= m_resumeAt;
      }
    }
  }

  public partial class MonoBehaviour : Behaviour {
    internal bool m_awoken, m_started, m_onEnableCalled;
    internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
    internal readonly List<KeyValuePair<string, float[]>> m_invokes = new List<KeyValuePair<string, float[]>>();
    Dictionary<string, System.Action> m_messages;

    public bool useGUILayout { get; set; } = true;
    public static void print(object message) { Debug.Log(message); }

    internal bool Has(string message) { return Message(message) != null; }
    internal System.Action Message(string message) {
      if (m_messages == null) m_messages = new Dictionary<string, System.Action>();
      System.Action a;
      if (!m_messages.TryGetValue(message, out a)) {
        MethodInfo m = Engine.FindMethod(GetType(), message, 0);
        if (m != null && m.ReturnType == typeof(IEnumerator)) a = () => StartCoroutine((IEnumerator)m.Invoke(this, null));
        else if (m != null && m.ReturnType != typeof(void)) a = () => m.Invoke(this, null);
        else if (m != null) a = (System.Action)Delegate.CreateDelegate(typeof(System.Action), this, m);
        m_messages[message] = a;
      }
      return a;
    }
    internal void Send(string message) {
      System.Action a = Message(message);
      if (a != null) Engine.Call(a);
    }

    /// <summary>
    /// The routine starts even on an inactive GameObject, where Unity refuses and logs an error.
    /// Here it runs its first step at once and resumes only once the object is active.
    /// </summary>
    public Coroutine StartCoroutine(IEnumerator routine) {
      Coroutine c = new Coroutine { m_owner = this };
      c.m_stack.Push(routine);
      m_coroutines.Add(c);
      c.Step();
      return c;
    }
    public Coroutine StartCoroutine(string methodName) {
      MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
      return m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, null));
    }
    public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
    public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_done = true; }
    public void StopCoroutine(IEnumerator routine) {
      foreach (Coroutine c in m_coroutines) if (c.m_stack.Contains(routine)) c.m_done = true;
    }
    public void StopAllCoroutines() { foreach (Coroutine c in m_coroutines) c.m_done = true; }

    public void Invoke(string methodName, float time) { m_invokes.Add(new KeyValuePair<string, float[]>(methodName, new[] { Time.time + time, -1f })); }
    public void InvokeRepeating(string methodName, float time, float repeatRate) {
      m_invokes.Add(new KeyValuePair<string, float[]>(methodName, new[] { Time.time + time, repeatRate }));
    }
    public void CancelInvoke() { m_invokes.Clear(); }
    public void CancelInvoke(string methodName) { m_invokes.RemoveAll(i => i.Key == methodName); }
    public bool IsInvoking(string methodName) { return m_invokes.Any(i => i.Key == methodName); }
  }

  /// The one frame loop: Start, Update, coroutines, invokes, LateUpdate and GUI events, then the
  /// destroys and level loads of the frame.
  public static partial class Engine {
    internal static readonly List<GameObject> s_objects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
    static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
    static readonly List<System.Action> s_endOfFrame = new List<System.Action>();
    static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

    public const float FrameTime = 1f / 30f;

    /// Every live object (the hierarchy roots are those without a parent).
    public static IEnumerable<GameObject> objects { get { return s_objects.Where(o => !o.m_destroyed); } }
    public static IEnumerable<GameObject> roots { get { return objects.Where(o => o.transform.parent == null); } }

    /// Runs at the end of the current frame, after the destroys (level loads use it).
    public static void AtEndOfFrame(System.Action action) { s_endOfFrame.Add(action); }

    internal static MethodInfo FindMethod(Type type, string name, int args) {
      string key = type.FullName + "." + name + "/" + args;
      MethodInfo found;
      if (s_methods.TryGetValue(key, out found)) return found;
      for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
        found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
          .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethod);
      return s_methods[key] = found;
    }

    internal static void Call(System.Action action) {
      try { action(); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); } catch (Exception e) { Debug.LogException(e); }
    }

    internal static void Added(Component c) {
      MonoBehaviour mb = c as MonoBehaviour;
      if (mb == null) return;
      s_behaviours.Add(mb);
      if (c.gameObject.activeInHierarchy) Awaken(mb);
    }

    static void Awaken(MonoBehaviour mb) {
      if (!mb.m_awoken) { mb.m_awoken = true; mb.Send("Awake"); }
      if (mb.m_enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
    }
    internal static void Enable(MonoBehaviour mb) {
      if (mb.m_onEnableCalled) return;
      mb.m_onEnableCalled = true;
      mb.Send("OnEnable");
    }
    internal static void Disable(MonoBehaviour mb) {
      if (!mb.m_onEnableCalled) return;
      mb.m_onEnableCalled = false;
      mb.Send("OnDisable");
    }

    internal static void ActiveChanged(GameObject go, bool nowActive) {
      foreach (Component c in go.m_components.ToArray()) {
        MonoBehaviour mb = c as MonoBehaviour;
        if (mb == null || mb.m_destroyed) continue;
        if (nowActive) Awaken(mb);
        else { Disable(mb); mb.m_coroutines.Clear(); }
      }
      foreach (Transform child in go.transform.m_children.ToArray())
        if (child.gameObject.m_activeSelf) ActiveChanged(child.gameObject, nowActive);
    }

    internal static void QueueDestroy(Object obj, float delay) {
      s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
    }

    internal static void DestroyNow(Object obj) {
      if (obj.m_destroyed) return;
      GameObject go = obj as GameObject;
      if (go != null) {
        foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
        foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
        if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
        go.m_destroyed = true;
        s_objects.Remove(go);
      } else if (obj is Component) {
        // Destroying a Transform destroys its whole GameObject here, while Unity refuses to
        // destroy a Transform and logs an error.
        if (obj is Transform) DestroyNow(((Component)obj).gameObject);
        else { DestroyComponent((Component)obj); ((Component)obj).gameObject.m_components.Remove((Component)obj); }
      } else obj.m_destroyed = true;
    }

    static void DestroyComponent(Component c) {
      MonoBehaviour mb = c as MonoBehaviour;
      if (mb != null && !mb.m_destroyed) {
        Disable(mb);
        if (mb.m_awoken) mb.Send("OnDestroy");
        mb.m_coroutines.Clear();
        s_behaviours.Remove(mb);
      }
      c.m_destroyed = true;
    }

    static bool Runs(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_enabled && mb.gameObject.activeInHierarchy; }

    /// One frame of the game: the time advances by deltaTime.
    public static void Step(float deltaTime = FrameTime) {
      Time.Advance(deltaTime);
      Input.NextFrame();
      MonoBehaviour[] all = s_behaviours.ToArray();
      foreach (MonoBehaviour mb in all) {
        if (!Runs(mb) || mb.m_started) continue;
        mb.m_started = true;
        mb.Send("Start");
      }
      // FixedUpdate runs exactly once per Step, whatever fixedDeltaTime is, while Unity calls it
      // zero or more times per frame to keep a fixed timestep.
      foreach (MonoBehaviour mb in all) if (Runs(mb) && mb.m_started) mb.Send("FixedUpdate");
      foreach (MonoBehaviour mb in all) if (Runs(mb) && mb.m_started) mb.Send("Update");
      foreach (MonoBehaviour mb in all) {
        if (mb.m_destroyed || !mb.gameObject.activeInHierarchy) continue;
        foreach (Coroutine c in mb.m_coroutines.ToArray()) if (!c.m_done && c.Ready) c.Step();
        mb.m_coroutines.RemoveAll(c => c.m_done);
        for (int i = 0; i < mb.m_invokes.Count; i++) {
          KeyValuePair<string, float[]> inv = mb.m_invokes[i];
          if (Time.time < inv.Value[0]) continue;
          if (inv.Value[1] < 0) mb.m_invokes.RemoveAt(i--); else inv.Value[0] += Mathf.Max(inv.Value[1], 0.0001f);
          MethodInfo m = FindMethod(mb.GetType(), inv.Key, 0);
          if (m != null) Call(() => m.Invoke(mb, null));
        }
      }
      foreach (MonoBehaviour mb in all) if (Runs(mb) && mb.m_started) mb.Send("LateUpdate");
      Event.Dispatch(s_behaviours.Where(mb => Runs(mb) && mb.Has("OnGUI")).ToArray());
      EndOfFrame();
    }

    static void EndOfFrame() {
      foreach (KeyValuePair<Object, float> d in s_destroyQueue.ToArray()) {
        if (d.Value > Time.time) continue;
        s_destroyQueue.Remove(d);
        DestroyNow(d.Key);
      }
      System.Action[] actions = s_endOfFrame.ToArray();
      s_endOfFrame.Clear();
      foreach (System.Action a in actions) Call(a);
    }

    /// Destroys every object and resets the clock: a fresh start of the player.
    public static void Reset() {
      foreach (GameObject go in s_objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
      s_objects.Clear();
      s_behaviours.Clear();
      s_destroyQueue.Clear();
      s_endOfFrame.Clear();
      Application.s_cells.Clear();
      Time.Reset();
      Input.Reset();
    }

    // Instantiate: a new hierarchy whose components get the original's serialized fields (public or
    // [SerializeField]); references inside the copied hierarchy point at their copies.
    internal static GameObject CloneHierarchy(GameObject original) {
      Dictionary<Object, Object> map = new Dictionary<Object, Object>();
      List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
      GameObject clone = Copy(original, map, pairs);
      clone.name = original.name + "(Clone)";
      // The clone is put under the original's parent here, unlike Unity, where the clone from
      // Instantiate without a parent argument has no parent.
      if (original.transform.parent != null) {
        clone.transform.m_parent = original.transform.parent;
        original.transform.parent.m_children.Add(clone.transform);
      }
      foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
      foreach (KeyValuePair<Component, Component> p in pairs) if (p.Value is MonoBehaviour) s_behaviours.Add((MonoBehaviour)p.Value);
      if (clone.activeInHierarchy) ActiveChanged(clone, true);
      return clone;
    }

    static GameObject Copy(GameObject original, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs) {
      GameObject go = new GameObject(original.name) { layer = original.layer, tag = original.tag };
      go.m_activeSelf = original.m_activeSelf;
      map[original] = go;
      map[original.transform] = go.transform;
      go.transform.m_localPosition = original.transform.m_localPosition;
      go.transform.m_localRotation = original.transform.m_localRotation;
      go.transform.m_localScale = original.transform.m_localScale;
      foreach (Component c in original.m_components) {
        if (c is Transform || c.m_destroyed) continue;
        Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
        copy.m_gameObject = go;
        if (c is Behaviour) ((Behaviour)copy).m_enabled = ((Behaviour)c).m_enabled;
        go.m_components.Add(copy);
        map[c] = copy;
        pairs.Add(new KeyValuePair<Component, Component>(c, copy));
      }
      foreach (Transform child in original.transform.m_children) {
        GameObject childCopy = Copy(child.gameObject, map, pairs);
        childCopy.transform.m_parent = go.transform;
        go.transform.m_children.Add(childCopy.transform);
      }
      return go;
    }

    static bool Serialized(FieldInfo f) {
      if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
      return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
    }

    static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map) {
      for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
    }

    static object CopyValue(object value, Dictionary<Object, Object> map) {
      if (value == null) return null;
      if (value is Object) { Object mapped; return map.TryGetValue((Object)value, out mapped) ? mapped : value; }
      Type type = value.GetType();
      if (type.IsArray) {
        Array src = (Array)value;
        Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
        for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map), i);
        return dst;
      }
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
        IList dst = (IList)Activator.CreateInstance(type);
        foreach (object item in (IList)value) dst.Add(CopyValue(item, map));
        return dst;
      }
      if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false)) {
        object dst = Activator.CreateInstance(type, true);
        CopyFields(value, dst, type, map);
        return dst;
      }
      // Any other reference value, such as a Dictionary or an instance of a class without
      // [Serializable], ends up shared with the original. Unity doesn't serialize such fields, so
      // its clone keeps the value its own initializer set.
      return value;
    }
  }

  public static partial class Time {
    public static float deltaTime { get; private set; }
    public static float time { get; private set; }
    public static float timeSinceLevelLoad { get { return time - s_levelLoadTime; } }
    /// <summary>
    /// This advances by each Step's unscaled delta, not by wall-clock time as Unity's does. For
    /// example, three Steps of 1/30 give 0.1, however long they took to run.
    /// </summary>
    public static float realtimeSinceStartup { get; private set; }
    /// <summary>
    /// This returns the scaled delta from Advance, unlike Unity's, which ignores timeScale. With
    /// timeScale 0 this gives 0.
    /// </summary>
    public static float unscaledDeltaTime { get { return deltaTime; } }
    /// <summary>
    /// Unity smooths this over recent frames; here it is just the current deltaTime.
    /// </summary>
    public static float smoothDeltaTime { get { return deltaTime; } }
    /// <summary>
    /// Unity's default fixed timestep is 0.02; here it starts at the frame time of 1/30.
    /// </summary>
    public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
    public static float timeScale { get; set; } = 1f;
    public static int frameCount { get; private set; }
    internal static float s_levelLoadTime;
    internal static void Advance(float dt) {
      deltaTime = dt * timeScale;
      time += deltaTime;
      realtimeSinceStartup += dt;
      frameCount++;
    }
    internal static void Reset() { deltaTime = 0; time = 0; realtimeSinceStartup = 0; frameCount = 0; s_levelLoadTime = 0; }
  }

  public enum LogType { Error, Assert, Warning, Log, Exception }

  public static partial class Debug {
    /// Every message logged, with its stack trace and type (Application's log callbacks read it).
    public static event Action<string, string, LogType> logged;
    /// <summary>
    /// This is always true here, while Unity gives false in a player build that is not a
    /// development build.
    /// </summary>
    public static bool isDebugBuild { get { return true; } }
    static void Write(object message, LogType type, string trace = "") {
      string text = message == null ? "Null" : message.ToString();
      System.Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
      if (logged != null) logged(text, trace, type);
    }
    public static void Log(object message) { Write(message, LogType.Log); }
    public static void Log(object message, Object context) { Write(message, LogType.Log); }
    public static void LogWarning(object message) { Write(message, LogType.Warning); }
    public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
    public static void LogError(object message) { Write(message, LogType.Error); }
    public static void LogError(object message, Object context) { Write(message, LogType.Error); }
    public static void LogException(Exception e) { Write(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace); }
    /// <summary>
    /// This does nothing, where Unity pauses the editor.
    /// </summary>
    public static void Break() { }
    /// <summary>
    /// These draw nothing, while Unity draws such lines in the Scene view.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end) { }
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
  }
}
