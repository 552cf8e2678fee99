// Engine stand-in (Unity is not rebuilt): Input, fed by the player or a test through the frame loop, and the GUI key events.
using System.Collections.Generic;

namespace UnityEngine {

  public enum KeyCode {
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
    F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
    Mouse0 = 323, Mouse1, Mouse2
  }

  public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

  public struct Touch {
    public int fingerId { get; set; }
    public Vector2 position { get; set; }
    public Vector2 deltaPosition { get; set; }
    public TouchPhase phase { get; set; }
    public int tapCount { get; set; }
  }

  public static partial class Input {
    static readonly bool[] s_buttons = new bool[3], s_previous = new bool[3], s_wanted = new bool[3];
    static HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_released = new HashSet<KeyCode>();
    static readonly List<KeyCode> s_pendingKeys = new List<KeyCode>();
    static string s_pendingText = "";

    public static Vector3 mousePosition { get; private set; }
    public static string inputString { get; private set; } = "";
    /// <summary>
    /// Always 0 touches and an empty array here, on any device; Unity reports the touches currently
    /// on a touchscreen.
    /// </summary>
    public static int touchCount { get { return 0; } }
    public static Touch[] touches { get { return new Touch[0]; } }
    public static bool multiTouchEnabled { get; set; }
    public static bool eatKeyPressOnTextFieldFocus { get; set; } = true;
    public static bool anyKey { get { return s_held.Count > 0 || s_buttons[0] || s_buttons[1] || s_buttons[2]; } }
    public static bool anyKeyDown { get { return s_held.Count > 0 || GetMouseButtonDown(0) || GetMouseButtonDown(1); } }

    public static bool GetMouseButton(int button) { return s_buttons[button]; }
    public static bool GetMouseButtonDown(int button) { return s_buttons[button] && !s_previous[button]; }
    public static bool GetMouseButtonUp(int button) { return !s_buttons[button] && s_previous[button]; }
    public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
    /// <summary>
    /// Same as GetKey here, since a key is held only on the one frame after PressKey; in Unity
    /// GetKeyDown is true just on the first frame of a longer hold.
    /// </summary>
    public static bool GetKeyDown(KeyCode key) { return s_held.Contains(key); }
    public static bool GetKeyUp(KeyCode key) { return s_released.Contains(key); }
    /// <summary>
    /// Always 0 for any name here; Unity reads the named axis from the input settings and throws an
    /// ArgumentException for an unknown one.
    /// </summary>
    public static float GetAxis(string axis) { return 0f; }

    /// The pointer, in screen pixels from the lower left corner, as the engine gives it.
    public static void MoveMouse(Vector2 position) { mousePosition = position; }
    /// Pressed or released from the next frame on.
    public static void SetMouseButton(int button, bool down) { s_wanted[button] = down; }
    /// Down on the next frame, up on the one after.
    public static void PressKey(KeyCode key) { s_pendingKeys.Add(key); }
    /// Typed on the next frame: inputString and one GUI key event a character.
    public static void TypeText(string text) { s_pendingText += text; }

    internal static void NextFrame() {
      for (int i = 0; i < 3; i++) { s_previous[i] = s_buttons[i]; s_buttons[i] = s_wanted[i]; }
      s_released = s_held;
      s_held = new HashSet<KeyCode>(s_pendingKeys);
      foreach (KeyCode k in s_pendingKeys) Event.Queue(new Event { type = EventType.KeyDown, keyCode = k });
      foreach (char c in s_pendingText) Event.Queue(new Event { type = EventType.KeyDown, character = c });
      inputString = s_pendingText;
      s_pendingKeys.Clear();
      s_pendingText = "";
    }

    internal static void Reset() {
      for (int i = 0; i < 3; i++) s_buttons[i] = s_previous[i] = s_wanted[i] = false;
      s_held.Clear(); s_released.Clear(); s_pendingKeys.Clear(); s_pendingText = "";
      mousePosition = Vector3.zero;
    }
  }

  public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout, Used = 12 }

  public partial class Event {
    static readonly List<Event> s_queue = new List<Event>();
    public static Event current { get; private set; }
    public EventType type { get; set; }
    public KeyCode keyCode { get; set; }
    public char character { get; set; }
    public void Use() { type = EventType.Used; }

    internal static void Queue(Event e) { s_queue.Add(e); }

    // OnGUI runs once for each key event of the frame, then for the repaint.
    internal static void Dispatch(MonoBehaviour[] receivers) {
      s_queue.Add(new Event { type = EventType.Repaint });
      Event[] events = s_queue.ToArray();
      s_queue.Clear();
      foreach (Event e in events) {
        current = e;
        foreach (MonoBehaviour mb in receivers) if (!mb.m_destroyed) mb.Send("OnGUI");
      }
      current = null;
    }
  }
}
