using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's input: the engine's keys, buttons and pointer, and the touch gestures read from the
/// touches (the held left button counts as one finger when there are none). A tap is fingers
/// coming down: MultiTap(fingers, taps) holds on the frame the taps-th tap with that many fingers
/// comes, each within interval seconds (0.3 unless given) of the one before.
/// </summary>
public static class Input
{
    const float c_tapInterval = 0.3f;

    static int s_frame = -1;
    static int s_fingers, s_prevFingers;
    static Vector2[] s_positions = new Vector2[0];
    // Each tap: its most fingers (x) and when it began (y).
    static readonly List<Vector2> s_taps = new List<Vector2>();
    static float s_zoomStart, s_zoomFactor, s_zoomDelta, s_distance;
    static bool s_zooming;

    public static Vector3 mousePosition { get { return UnityEngine.Input.mousePosition; } }
    public static bool GetKey(KeyCode key) { return UnityEngine.Input.GetKey(key); }
    public static bool GetKeyDown(KeyCode key) { return UnityEngine.Input.GetKeyDown(key); }
    public static bool GetKeyUp(KeyCode key) { return UnityEngine.Input.GetKeyUp(key); }
    public static bool GetMouseButton(int button) { return UnityEngine.Input.GetMouseButton(button); }
    public static bool GetMouseButtonDown(int button) { return UnityEngine.Input.GetMouseButtonDown(button); }
    public static bool GetMouseButtonUp(int button) { return UnityEngine.Input.GetMouseButtonUp(button); }

    /// <summary>
    /// Where the fingers are, in the reference pixels that App.mousePosition gives.
    /// </summary>
    public static Vector2[] touchPositions { get { Update(); return s_positions; } }

    public static bool MultiTap(int fingers, int taps = 1, float interval = -1f)
    {
        Update();
        if (s_fingers <= s_prevFingers || s_fingers != fingers || s_taps.Count < taps)
            return false;
        if (interval < 0f)
            interval = c_tapInterval;
        for (int i = s_taps.Count - taps; i < s_taps.Count; i++)
            if (s_taps[i].x != fingers || (i > s_taps.Count - taps && s_taps[i].y - s_taps[i - 1].y > interval))
                return false;
        return true;
    }

    public static bool DoubleTap() { return MultiTap(1, 2); }

    public static bool TwoDoubleTap() { return MultiTap(2, 2); }

    /// <summary>
    /// The last finger has just come up.
    /// </summary>
    public static bool TapEnded()
    {
        Update();
        return s_fingers == 0 && s_prevFingers > 0;
    }

    public static bool ZoomGestur(out float factor)
    {
        float delta;
        return ZoomGestur(out factor, out delta);
    }

    /// <summary>
    /// While two fingers move: factor is their distance over the one they began at, delta the
    /// change of distance since the frame before.
    /// </summary>
    public static bool ZoomGestur(out float factor, out float delta)
    {
        Update();
        factor = s_zoomFactor;
        delta = s_zoomDelta;
        return s_zooming;
    }

    // Reads the fingers once a frame.
    static void Update()
    {
        if (s_frame == Time.frameCount)
            return;
        s_frame = Time.frameCount;
        s_prevFingers = s_fingers;

        Touch[] touches = UnityEngine.Input.touches;
        if (touches.Length > 0)
        {
            s_positions = new Vector2[touches.Length];
            // As App.mousePosition, from which the touches are offset in device pixels.
            Vector2 mouse = UnityEngine.Input.mousePosition;
            Vector2 scale = new Vector2(App.ScreenWidth / (float)UnityEngine.Screen.width, App.ScreenHeight / (float)UnityEngine.Screen.height);
            for (int i = 0; i < touches.Length; i++)
                s_positions[i] = App.mousePosition2D + Vector2.Scale(touches[i].position - mouse, scale);
        }
        else
        {
            s_positions = UnityEngine.Input.GetMouseButton(0) ? new Vector2[] { App.mousePosition2D } : new Vector2[0];
        }
        s_fingers = s_positions.Length;

        // A finger joining a touch makes that tap one of more fingers.
        if (s_fingers > s_prevFingers && s_prevFingers > 0 && s_taps.Count > 0)
            s_taps[s_taps.Count - 1] = new Vector2(s_fingers, s_taps[s_taps.Count - 1].y);
        else if (s_fingers > s_prevFingers)
            s_taps.Add(new Vector2(s_fingers, Time.time));
        if (s_taps.Count > 8)
            s_taps.RemoveAt(0);

        float distance = s_fingers == 2 ? Vector2.Distance(s_positions[0], s_positions[1]) : 0f;
        s_zooming = s_fingers == 2 && s_prevFingers == 2 && distance != s_distance && s_zoomStart > 0f;
        if (s_fingers == 2 && s_prevFingers != 2)
            s_zoomStart = distance;
        s_zoomFactor = s_zoomStart > 0f ? distance / s_zoomStart : 1f;
        s_zoomDelta = s_zooming ? distance - s_distance : 0f;
        s_distance = distance;
    }
}
