/*
 * Builds three debug text overlays under this object and updates them each tick while cheats are
 * enabled: mouse coordinates, a list of ray hits, and a playing-time clock. A five-tap gesture
 * toggles debug drawing. While it is on, DoUpdate moves the coordinate and hit-test text to the
 * mouse, OnRenderObject draws crosshair lines, and OnGUI prints the averaged frame rate. DoUpdate
 * also accumulates playing time, which Start loads from GameState when a profile is current, and
 * writes it back when the displayed seconds reach a multiple of ten.
 */
using UnityEngine;

public class DebugInformer : MonoBehaviourEx
{
    /// <summary>
    /// draw debug infromation
    /// </summary>
    private bool s_debugDraw = false;
    
    /// <summary>
    /// draw hit test result info
    /// </summary>
    private bool s_logHitTest = false;
    
    /// <summary>
    /// draw playing time evalutation
    /// </summary>
    private bool s_playingTimeTest = false;

    /// <summary>
    /// Total playing time in seconds, and the seconds since the clock text was last rebuilt; the
    /// text is rebuilt once the second value passes one.
    /// </summary>
    private float m_currentPlayingTime = 0.0f;
    private float m_timeToUpdateTimerResult = 0.0f;

    /// <summary>
    /// Pointer to TextMesh of mouse coordinates output
    /// </summary>
    private TextMesh s_mouseCoordsOutput;
    
    /// <summary>
    /// Pointer to TextMesh of hit test result data output
    /// </summary>
    private TextMesh s_hitTestList;

    /// <summary>
    /// Pointer to TextMesh of playing time output
    /// </summary>
    private TextMesh s_PlayingTime;

    /// <summary>
    /// TextMesh background
    /// </summary>
    private ColorPlane s_planeTimerBg;

    /// <summary>
    /// RayCast hits that we need to output into s_hitTestList
    /// </summary>
    private RaycastHit[] m_rayHits;

    // Add to Awake creation TextMeshes for drawing

    public static bool s_globalTimerEnabled = true;

    private void Awake()
    {
        // Each overlay follows the same pattern: a new GameObject with a TextMesh, parented to
        // this transform at local z 1, given its own material and left with its renderer disabled
        // until toggled on.
        GameObject mouseCoordsHolder = new GameObject("dbg_mouse_coords");
        s_mouseCoordsOutput = mouseCoordsHolder.AddComponent<TextMesh>();
        s_mouseCoordsOutput.text = "0, 0";
        s_mouseCoordsOutput.transform.parent = transform;
        s_mouseCoordsOutput.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
        s_mouseCoordsOutput.anchor = TextAnchor.LowerLeft;
        s_mouseCoordsOutput.characterSize = 12;
        MeshRenderer textRenderer = mouseCoordsHolder.GetComponent<MeshRenderer>();
        textRenderer.castShadows = false;
        textRenderer.receiveShadows = false;
        // A new Material built from the font material lets the green tint apply to this text
        // alone, not to the font's shared material.
        textRenderer.material = new Material(s_mouseCoordsOutput.font.material);
        textRenderer.material.color = Color.green;
        textRenderer.enabled = false;
        
        GameObject hitTestHolder = new GameObject("dbg_hit_test_list");
        s_hitTestList = hitTestHolder.AddComponent<TextMesh>();
        s_hitTestList.text = "0, 0";
        s_hitTestList.transform.parent = transform;
        s_hitTestList.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
        s_hitTestList.anchor = TextAnchor.UpperLeft;
        s_hitTestList.fontStyle = FontStyle.Normal;
        s_hitTestList.characterSize = 12;
        MeshRenderer textHitTestRenderer = hitTestHolder.GetComponent<MeshRenderer>();
        textHitTestRenderer.castShadows = false;
        textHitTestRenderer.receiveShadows = false;
        textHitTestRenderer.material = new Material(s_hitTestList.font.material);
        textHitTestRenderer.material.color = Color.white;
        textHitTestRenderer.enabled = false;

        GameObject playingTimeHolder = new GameObject("dbg_playing_time");
        s_PlayingTime = playingTimeHolder.AddComponent<TextMesh>();
        s_PlayingTime.text = "0:0:0";
        s_PlayingTime.transform.parent = transform;
        // Places the clock near the top-right of the screen relative to this object; with a screen
        // of 1024 by 768 the local position is (412, 334), and the upper-right anchor makes the
        // text extend left and down from there.
        s_PlayingTime.transform.localPosition = new Vector3(App.ScreenWidth / 2f - 100, App.ScreenHeight / 2f - 50, 1.0f);
        s_PlayingTime.anchor = TextAnchor.UpperRight;
        s_PlayingTime.fontStyle = FontStyle.Normal;
        s_PlayingTime.characterSize = 12;
        MeshRenderer playingTimeRenderer = playingTimeHolder.GetComponent<MeshRenderer>();
        playingTimeRenderer.castShadows = false;
        playingTimeRenderer.receiveShadows = false;
        playingTimeRenderer.material = new Material(s_PlayingTime.font.material);
        playingTimeRenderer.material.color = Color.green;
        playingTimeRenderer.enabled = false;

        s_planeTimerBg = ColorPlane.Create("timer_bg", new Vector2(70, 20));
        s_planeTimerBg.transform.parent = s_PlayingTime.transform;
        s_planeTimerBg.transform.localPosition = new Vector3(-30.0f, -10.0f, 1.0f);
        s_planeTimerBg.color = Color.black;
        s_planeTimerBg.opacity = 0.8f;
        s_planeTimerBg.Hide();
    }

    private void Start()
    {
        if (App.CHEATS_ENABLED && Profiles.current != null)
        {
            m_currentPlayingTime = (float) GameState.Get("playing_time", 0.0f);
            // Starting above one second makes the first DoUpdate rebuild the clock text at once
            // instead of after a second.
            m_timeToUpdateTimerResult = 31;
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        if (!App.CHEATS_ENABLED)
        {
            return;
        }

        // The hit-test list is only rendered when both debug drawing and hit-test logging are on,
        // so each toggle recomputes it from both flags.
        if (Input.MultiTap(5, 1, -1f))
        {
            s_debugDraw = !s_debugDraw;
            s_mouseCoordsOutput.renderer.enabled = s_debugDraw;
            s_hitTestList.renderer.enabled = s_debugDraw && s_logHitTest;
        }


        if ( Input.MultiTap( 5, 1, -1f ) )
        {
            s_logHitTest = !s_logHitTest;
            s_hitTestList.renderer.enabled = s_debugDraw && s_logHitTest;
        }

        if ( s_debugDraw && s_mouseCoordsOutput != null )
        {
            Vector3 mousePosition = App.mousePosition;
            s_mouseCoordsOutput.text = mousePosition.x + ", " + mousePosition.y;

            Vector3 transformPos = s_mouseCoordsOutput.transform.position;
            transformPos.x = mousePosition.x; transformPos.y = mousePosition.y;
            s_mouseCoordsOutput.transform.position = transformPos;
            s_hitTestList.transform.position = transformPos;

            // The anchor flips to the right side when the text would run past the screen edge;
            // with the mouse at x 950, text 100 wide and a screen width of 1024, 1050 exceeds
            // 1024, so the text extends leftwards from the cursor.
            s_mouseCoordsOutput.anchor = mousePosition.x + s_mouseCoordsOutput.renderer.bounds.size.x > App.ScreenWidth ? TextAnchor.LowerRight : TextAnchor.LowerLeft;
            s_hitTestList.anchor = mousePosition.x + s_hitTestList.renderer.bounds.size.x > App.ScreenWidth ? TextAnchor.UpperRight : TextAnchor.UpperLeft;
        }
        
        // Frames are counted each tick and averaged over real time once more than half a second
        // has passed; for example, 31 frames over 0.52 s gives about 59.6 FPS, then the count
        // restarts.
        m_frames++;
        var timeNow = Time.realtimeSinceStartup;
        
        if (timeNow > m_lastFpsInterval + m_fpsUpdateInterval)
        {
            m_fps = m_frames/(timeNow - m_lastFpsInterval);
            m_frames = 0;
            m_lastFpsInterval = timeNow;
        }

        if (Profiles.current != null)
        {
            // Clearing the static flag pauses accumulation, but the clock text keeps refreshing.
            if (s_globalTimerEnabled)
            {
                m_currentPlayingTime += timeDelta;
            }

            m_timeToUpdateTimerResult += timeDelta;

            if (m_timeToUpdateTimerResult > 1.0f)
            {
                // Splits total seconds into fields; 3725.4 s gives hours 1, minutes 2, seconds 5,
                // shown as "1:02:05".
                int hours = Mathf.FloorToInt(m_currentPlayingTime / 3600);
                int minutes = Mathf.FloorToInt((m_currentPlayingTime - (hours * 3600)) / 60);
                int seconds = Mathf.FloorToInt(m_currentPlayingTime - (hours * 3600) - (minutes * 60));
                s_PlayingTime.text = hours.ToString() + ":" + (minutes < 10 ? "0" : string.Empty) + minutes.ToString() + ":" +
                                     (seconds < 10 ? "0" : string.Empty) + seconds.ToString();
                // Because the clock refreshes about once per second, this save normally runs once
                // per ten seconds; when GameState has no "playing_time" entry, the timer restarts
                // at zero and the entry is created.
                if ((seconds % 10) == 0)
                {
                    if (GameState.Has("playing_time"))
                    {
                        GameState.Set("playing_time", m_currentPlayingTime);
                    }
                    else
                    {
                        m_currentPlayingTime = 0;
                        GameState.Set("playing_time", (0f));
                    }
                }

                m_timeToUpdateTimerResult = 0.0f;
            }
        }
    }

    private float m_lastFpsInterval;
    private int m_frames;
    private float m_fps;
    private float m_fpsUpdateInterval = 0.5f;

    // executing on each coresponding method
    
    private void OnRenderObject()
    {
        if (s_debugDraw)
        {
            // OnRenderObject runs once per rendering camera, so the crosshair is limited to the
            // camera named "app_root".
            if (Camera.current.name == "app_root")
            {
                Vector3 mousePosition = App.mousePosition;
                DrawingUtilities.DrawLine(new Vector2(mousePosition.x, 0.0f), new Vector2(mousePosition.x, App.ScreenHeight), Color.green);
                DrawingUtilities.DrawLine(new Vector2(0.0f, mousePosition.y), new Vector2(App.ScreenWidth, mousePosition.y), Color.green);
            }
        }
    }

    private void OnGUI()
    {
        if (s_debugDraw)
        {
            // Shows the frame rate from DoUpdate's last half-second sample with two decimals.
            GUILayout.Label(string.Empty + m_fps.ToString("f2"));
        }
    }

    public RaycastHit[] rayHits
    {
        get { return m_rayHits; }
        set
        {
            // The assigned array must not be null, since the loop below enumerates it. The text is
            // rebuilt as one line per hit with the collider name and its transform's z, such as
            // "door(5)".
            m_rayHits = value;
            s_hitTestList.text = string.Empty;
            foreach (var rayHit in m_rayHits)
            {
                s_hitTestList.text += (rayHit.collider.name + "(" + rayHit.collider.transform.position.z + ")\n");
            }
        }
    }
}
