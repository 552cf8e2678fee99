// Engine stand-in (Unity is not rebuilt): immediate-mode GUI calls that draw nothing and give back what they were given.
using System;
using System.Collections.Generic;

namespace UnityEngine {

  public partial class GUIStyleState {
    public Color textColor { get; set; } = Color.black;
  }

  public partial class GUIStyle {
    public GUIStyle() { }
    public GUIStyle(GUIStyle other) { fontSize = other.fontSize; normal.textColor = other.normal.textColor; }
    public int fontSize { get; set; }
    public GUIStyleState normal { get; } = new GUIStyleState();
  }

  public sealed partial class GUISkin : Object {
    public GUIStyle textField { get; set; } = new GUIStyle();
  }

  public sealed partial class GUILayoutOption {
    internal readonly string m_kind;
    internal readonly float m_value;
    internal GUILayoutOption(string kind, float value) { m_kind = kind; m_value = value; }
  }

  public partial class TextEditor {
    public string text = "";
    public int pos;
    public void MoveLineEnd() { int end = text.IndexOf('\n', Mathf.Min(pos, text.Length)); pos = end < 0 ? text.Length : end; }
  }

  public static partial class GUIUtility {
    static readonly Dictionary<int, object> s_states = new Dictionary<int, object>();
    /// The id of the control with keyboard focus (0 for none).
    public static int keyboardControl { get; set; }
    /// The state object a control keeps between GUI passes, made on first use.
    public static object GetStateObject(Type type, int controlID) {
      object state;
      if (!s_states.TryGetValue(controlID, out state) || state.GetType() != type) s_states[controlID] = state = Activator.CreateInstance(type);
      return state;
    }
  }

  public static partial class GUI {
    public delegate void WindowFunction(int id);
    static string s_nextName, s_focusName;

    public static GUISkin skin { get; set; } = new GUISkin();
    public static void SetNextControlName(string name) { s_nextName = name; }
    public static void FocusControl(string name) { s_focusName = name; }
    public static void FocusWindow(int windowID) { }
    /// Keeps the text (nothing is typed into it); the named, focused field takes the keyboard focus.
    public static string TextField(Rect position, string text, GUIStyle style) {
      if (s_nextName != null && s_nextName == s_focusName) GUIUtility.keyboardControl = s_nextName.GetHashCode();
      s_nextName = null;
      return text;
    }
  }

  public static partial class GUILayout {
    public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
    public static GUILayoutOption MaxWidth(float width) { return new GUILayoutOption("MaxWidth", width); }
    public static void Label(string text, params GUILayoutOption[] options) { }
    public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
    public static void EndScrollView() { }
    /// Runs the window's contents, as the engine does each GUI pass.
    public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) {
      func(id);
      return screenRect;
    }
  }
}
