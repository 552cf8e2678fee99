/*
 * A zoom with a dial puzzle. Applying "37_detail_mashine" inserts a detail, and StartGame makes it
 * draggable around its own position. Each drag adds the change in mouse angle to the detail's z
 * rotation and saves the result in "38_detail_rotation", so the dial resumes where it was left.
 * Releasing within the win window calls EndGame, which sets "38_zoom_agregat_off" for the magic
 * machine scene and disables the zoom after 1 second.
 */
using UnityEngine;

public class Scene_38_zoom_agregat : ZoomSceneTall
{

    public const string GS_AGREGAT_OFF = "38_zoom_agregat_off";

    public const string GS_AGREGAT_DETAIL_INSERT = "38_zoom_agregat_detail_insert";

    [SerializeField]
    private ActiveZone m_zoneUseDetail;

    [SerializeField]
    private Sprite m_layerDetail;

    [SerializeField]
    private Sprite m_layerGreen;

    [SerializeField]
    private Sprite m_layerRed;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc38_zoom_agregat");
        m_layerDetail.Hide();
        m_layerGreen.Hide();
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zoneUseDetail, new string[]
        {
            "38_need_regulator"
        });
        AddApplyToolTask("37_detail_mashine", m_zoneUseDetail, delegate(Task task)
        {
            // The insert, the flag and StartGame run on both paths; only the sound needs a fresh
            // use. This restores the dial when the zoom is opened again.
            if (!task.complete)
            {
                AudioSystem.PlaySound("38/38_insert_krutilka", false);
            }
            m_zoneUseDetail.Hide();
            m_layerDetail.Show();
            GameState.SetIfNot(Scene_38_zoom_agregat.GS_AGREGAT_DETAIL_INSERT);
            StartGame();
        }, false);
    }

    /// <summary>
    /// Vector2.Angle returns an unsigned 0 to 180 degree angle from straight up. Mirroring it when
    /// the mouse is to the right gives 0 to 360 degrees counterclockwise. For example, a mouse
    /// directly right gives 90, which becomes 270, and directly left stays 90.
    /// </summary>
    private float GetAngle(Vector2 pos, Vector2 mp)
    {
        float num = Vector2.Angle(mp - pos, new Vector2(0f, 1f));
        if (mp.x > pos.x)
        {
            num = 360f - num;
        }
        return num;
    }

    private void StartGame()
    {
        // The dial starts at 105 degrees until a drag has saved a value.
        float num = (float)GameState.Get("38_detail_rotation", 105f);
        m_layerDetail.transform.eulerAngles = new Vector3(0f, 0f, num);
        m_layerDetail.cursor = Cursor.Type.HandAnimated;
        m_layerDetail.onMouseDown = delegate(MouseResponder a)
        {
            AudioItem sound = null;
            Vector2 start = m_layerDetail.transform.position;
            // The starting angle is taken at mouse down, so only the change rotates the detail and
            // it does not jump to the cursor.
            float oldAngle = GetAngle(start, App.mousePosition2D);
            TrackMouse(delegate(Vector2 p1)
            {
                float num2 = GetAngle(start, p1);
                // The sound starts after more than 1 degree of movement. It is cleared on finish
                // so it can start again during a long drag.
                if (sound == null && Mathf.Abs(num2 - oldAngle) > 1f)
                {
                    sound = PlaySound("02/02_dial_rounding", false);
                    sound.onFinish += delegate(AudioItem item)
                    {
                        sound = null;
                    };
                }
                // Crossing the seam stays correct. For example, going from 359 to 1 gives a
                // difference of -358, which as a rotation equals +2 degrees.
                m_layerDetail.transform.eulerAngles += new Vector3(0f, 0f, num2 - oldAngle);
                oldAngle = num2;
            }, delegate(Vector2 p2)
            {
                StopSound("02/02_dial_rounding");
                sound = null;
                Debug.Log(m_layerDetail.transform.eulerAngles.z);
                Debug.Log("rotate");
                if (CheckWinPos())
                {
                    Debug.Log("win");
                    EndGame();
                }
                // Saved after every release, including the winning one.
                GameState.Set("38_detail_rotation", m_layerDetail.transform.eulerAngles.z);
            });
        };
    }

    /// <summary>
    /// eulerAngles.z is in the range 0 to 360, so the winning window spans 355 through 10 degrees
    /// across zero. For example, 358 and 4 win, while 12 does not.
    /// </summary>
    private bool CheckWinPos()
    {
        float z = m_layerDetail.transform.eulerAngles.z;
        return z < 10f || z > 355f;
    }

    private void EndGame()
    {
        GameState.Set("mq_38_need_to_turn_off", false);
        GameState.SetIfNot(Scene_38_zoom_agregat.GS_AGREGAT_OFF);
        m_layerGreen.Show();
        AudioSystem.PlaySound("38/38_maschin_off", false);
        m_layerRed.Hide();
        base.AddTimer(1f, delegate(Timer timer)
        {
            base.Disable();
        });
    }

    /// <summary>
    /// Once the detail is inserted, the hint points to a fixed point in this zoom instead of the
    /// base candidate.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
        if (GameState.Has("38_zoom_agregat_detail_insert"))
        {
            return new Vector2(952f, 731f);
        }
        return base.GlobalHintCandidate();
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
    }
}
