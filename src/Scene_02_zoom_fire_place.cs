/*
 * Runs the zoomed fireplace, which holds a clock puzzle, a disk piece, a key revealed by the
 * clock, and a spot where tongs yield coal. The clock can be used only after the book scene sets
 * "02_zoom_book_clock_page_viewed". ValidateLayers then arms the minute hand, and dragging it also
 * moves the hour hand. When both hands land in their windows, CheckWinPos sets the clock flag and
 * calls ValidateLayers again, which opens the cache and reveals the key. Each find or apply
 * callback checks its own set of items and flags, and calls Disable once that set is complete.
 */
using System;
using UnityEngine;
using Actions;

public class Scene_02_zoom_fire_place : ZoomSceneTall 
{
    /// <summary>
    /// Set by ValidateLayers once the clock is solved. It freezes the minute-hand drag and chooses
    /// between playing and rewinding the cache animation.
    /// </summary>
    public const string GS_OPEN_CACHE = "02_zoom_fire_place_open_cache";

    [SerializeField] private ActiveZone m_zoneTips;                                  // tips
    [SerializeField] private ActiveZone m_zoneClick;                                 // tapble zone

	[SerializeField] private ActiveZone m_zoneFindGreenKey;                          // find green key
    [SerializeField] private ActiveZone m_zoneApplyIron;                             // apply iron
    [SerializeField] private ActiveZone m_zoneFindDisk;                              // find disk
	
	[SerializeField] private Sprite m_layerGreenkey;                                 // green key
    [SerializeField] private GameContainer m_disk4;  

	[SerializeField] private Sprite m_arrowHour;                                     // clock hour hand                                  
	[SerializeField] private Sprite m_arrowMin;                                      // clock minute hand

    [SerializeField] private CompositionSequence m_animOpen;                         // open cache
    [SerializeField] private CompositionSequence m_coal2;                            // move coal           

	/// <summary>
	/// The minute hand's previous and current Z rotation across move events, used to detect when it
	/// passes the top.
	/// </summary>
	private float m_oldAngle;
    private float m_curentAngle;
    private float m_a;
    private float m_time;
    /// <summary>
    /// Counts completed turns of the minute hand and sets the hour hand's base angle at 30 degrees
    /// per turn.
    /// </summary>
    private int m_hour;
    [SerializeField]
    private Vector2 m_centerPos = Vector2.zero;

    public override void Awake()
    {
        // The key and its zone stay hidden until the clock is solved. The cache animation is
        // stopped but stays visible, while the coal animation is hidden.
        base.Awake();
        m_returnLocationID = "02_fireplace";

        m_layerGreenkey.Hide();
        m_zoneFindGreenKey.Hide();
        m_animOpen.Stop();
        m_coal2.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        AudioSystem.PlayInternoise("02/02_zoom_internoise");

        // The minute hand is the hint target for the clock quest. The book scene raises that quest
        // flag, and CheckWinPos clears it. The coal quest flag is reset to false on every start.
        GlobalHint.RegisterMiniQuestInfo(name, m_arrowMin.name, "mq_02_zoom_fireplace_need_to_set_clock", true);
        GameState.Set("mq_02_zoom_fireplace_need_to_find_coal", false);
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneApplyIron.name, "mq_02_zoom_fireplace_need_to_find_coal", true);


        ShowTipOnClick(m_zoneClick, "02_zoom_fireplace_click_for_clock");
        // On the first find, if the brush is held and the dial is held with all 4 pieces, the book
        // scene's brush quest is raised. The disk-found flag is then always set, and the scene is
        // disabled once the key, the hot iron and the disk are all obtained.
        AddFindToolTask("01_dial#4", m_disk4.gameObject, m_zoneFindDisk, delegate(Task task) 
        {
			if(task.complete == false)
            {
                GameState.Set("tutor_back_flag_3");
                if (Tools.Have("01_brush_powder") && Tools.Have("01_dial") && Tools.Get("01_dial").piecesFound == 4)
                {
                  GameState.Set("mq_02_zoom_book_need_apply_powder_brush", true);
                  
                }
            }
            GameState.SetIfNot("02_zoom_fireplace_disk_found");
            if (Tools.Have("02_red_key") && Tools.Have("02_hot_iron") && GameState.Has("02_zoom_fireplace_disk_found"))
            {
                Disable();
            }
        });

        // This zone appears only through ValidateLayers after the clock is solved and while the
        // key is not held.
        AddFindToolTask("02_red_key", m_layerGreenkey.gameObject, m_zoneFindGreenKey, delegate(Task task) 
        {
            if (Tools.Have("02_red_key") && Tools.Have("02_hot_iron") && GameState.Has("02_zoom_fireplace_disk_found"))
            {
                Disable();
            }
        });

        ShowTipOnClick(m_zoneApplyIron, "02_zoom_fireplace_click_for_fireplace");
        // The first time, the coal animation plays and then the coal tool is added. If the task is
        // already complete, the animation is jumped to its end, and coal is added only if it is
        // missing, so the tool is never added twice.
        AddApplyToolTask("03_coal_tongs", m_zoneApplyIron, delegate(Task task) 
        {
            m_zoneApplyIron.Hide();
			if(task.complete == false)
            {
                m_coal2.ShowAndPlay();
                AudioSystem.PlaySound("02/02_kamin_action");
                m_coal2.onFinish += finish => 
                {
                    m_coal2.StopAndHide();
                    ToolFoundScreen.Show(Tools.Add("02_coal"), delegate(ToolFoundScreen task1) 
                    {
                        InventoryPanel.Reload(true);
                        if (Tools.Have("02_red_key") && Tools.Have("02_coal") && GameState.Has("02_zoom_fireplace_disk_found"))
                        {
                            Disable();
                        }
                    });
                };
            }
            else
            {
                m_coal2.Rewind(true);
                m_coal2.StopAndHide();
                
                if(Tools.Have("02_coal") == false)
                {
                    ToolFoundScreen.Show(Tools.Add("02_coal"), delegate(ToolFoundScreen task1) 
                    {
                        InventoryPanel.Reload(true);
                        if (Tools.Have("02_red_key") && Tools.Have("02_coal") && GameState.Has("02_zoom_fireplace_disk_found"))
                        {
                            Disable();
                        }
                    });
                }
            }
        }, false);

        // Runs last, so flags set in the book scene or on an earlier visit decide whether the
        // clock is armed or already solved.
        ValidateLayers();
    }

    //------------------------------------------------------
    private void PlayGame()
    {

        
        // Arms the minute hand for dragging. ValidateLayers clears this again in its clock-solved
        // branch, which runs after this call.
        m_arrowMin.cursor = Cursor.Type.HandAnimated;
        m_arrowMin.onMouseDown = OnArrowMinutesClick;

    }

    //-------------------------------------------------------
    private void OnArrowMinutesClick(MouseResponder m)
    {
        AudioItem sound = null;
        Vector2 start = m_arrowMin.transform.position;
        // The starting pointer angle is snapped to a whole minute (6 degrees) by GetClockAngle, so
        // the first delta is measured from that snapped value.
        float oldAngle = GetClockAngle(GetAngle(start, App.mousePosition2D));

        TrackMouse((p1) =>
        {            

            // Once the cache is open, move events are ignored, so the hands stay where
            // ValidateLayers placed them.
            if (GameState.Has(GS_OPEN_CACHE) == false)
            {              
                float curAngle = GetAngle(start, p1);
                if (sound == null && Mathf.Abs(curAngle - oldAngle) > 1f)
                {
                    sound = PlaySound("02/rotate_arow");
                    sound.onFinish += (item) =>
                    {
                        sound = null;
                    };
                }

                m_arrowMin.transform.eulerAngles += new Vector3(0f, 0f, curAngle - oldAngle);
                oldAngle = curAngle;

                m_oldAngle = m_curentAngle;
                m_curentAngle = m_arrowMin.transform.eulerAngles.z;
               
                // A jump of more than 300 degrees means the hand passed the top. For example,
                // going from 358 to 2 increments m_hour, and the reverse jump decrements it.
                if (Mathf.Abs(m_oldAngle - m_curentAngle) > 300f && m_oldAngle > m_curentAngle)
                {
                    ++m_hour;
                }
                else if(Mathf.Abs(m_oldAngle - m_curentAngle) > 300f && m_oldAngle < m_curentAngle)
                {
                    --m_hour;
                }
                // The hour hand moves 30 degrees per counted turn plus one twelfth of the minute
                // angle. For example, with m_hour 6 and minute 72, the hour hand sits at 180 + 6 =
                // 186.
                m_arrowHour.transform.eulerAngles = new Vector3(0f, 0f, m_hour * 30 + m_arrowMin.transform.eulerAngles.z * 30 / 360);  
                CheckWinPos();
            }
        }, (p2) =>
            {
                StopSound("02/rotate_arow");
                sound = null;
                DebugUtils.Log(m_arrowMin.transform.eulerAngles.z);
            });
    }

    //-------------------------------------------------------
    private void CheckWinPos()
    {
        // The win needs the minute hand strictly between 67 and 77 and the hour hand strictly
        // between 181 and 191. The 72 and 186 that ValidateLayers forces are the centres of those
        // windows.
        float angleMin = m_arrowMin.transform.eulerAngles.z;
        float angleHour = m_arrowHour.transform.eulerAngles.z;
        Debug.Log("angle hour = " + angleHour);
        Debug.Log("angle min = " + angleMin);

        if (angleMin < 77 && angleMin > 67 && angleHour < 191 && angleHour > 181)
        {           
            Debug.Log("Win game");
            GameState.Set("02_zoom_fireplace_clock_set");
            GameState.Set("mq_02_zoom_fireplace_need_to_set_clock", false);
            GameState.Set("mq_02_zoom_book_need_to_see_pages", false);
            ValidateLayers();
        }
    }

    //-------------------------------------------------------
    private float GetAngle(Vector2 pos, Vector2 mp)
    {
        // Returns the angle counterclockwise from straight up: 0 for up, 90 for left, 270 for
        // right. Points to the right of the centre are mirrored from the unsigned Vector2.Angle
        // result.
        float angle = Vector2.Angle(mp - pos, new Vector2(0f, 1f));
        if (mp.x > pos.x)
            angle = 360f - angle;
        
        return angle;
    }

    //-------------------------------------------------------
    private float GetClockAngle(float angl)
    {
        // Rounds to the nearest multiple of 6, with a remainder of exactly 3 rounding down. For
        // example, 40 gives 42 and 39 gives 36.
        float angle = angl - angl % 6;
        angle += (angl % 6) <= 3 ? 0 : 6;
        return angle;
    }

    //-------------------------------------------------------
    public override void ValidateLayers()
    {
        base.ValidateLayers();

        if (GameState.Has("02_zoom_book_clock_page_viewed"))
        {
            m_zoneClick.Hide();
            PlayGame();
        }     
        
        // Hides the tips zone while the book is open but the cache is still closed.
        if(GameState.Has("02_zoom_book_open_book") && GameState.Has(GS_OPEN_CACHE) == false)
        {
            m_zoneTips.Hide();
        }
        #region opened_cache
        //--------------------------------------------
        if (GameState.Has("02_zoom_fireplace_clock_set"))
        {
            m_arrowMin.cursor = Cursor.Type.Default;
            m_arrowMin.onMouseDown = null;
            m_layerGreenkey.Show();

            m_arrowHour.transform.eulerAngles = new Vector3(0f, 0f, 186);
            m_arrowMin.transform.eulerAngles = new Vector3(0f, 0f, 72);
            m_zoneTips.Hide();
            m_zoneClick.Hide();
            
            // The sound and animation play only the first time. Later calls rewind the animation
            // to its end instead.
            if (GameState.Has(GS_OPEN_CACHE) == false)
            {
                AudioSystem.PlaySound("02/02_cache_open");
                m_animOpen.Play();
            }
            else
            {
                m_animOpen.Rewind(true);
            }

            if (Tools.Have("02_red_key") == false)
            {
                m_zoneFindGreenKey.Show();
            }
            // Set after the check above, so the first call plays the animation and every later
            // call takes the rewind path.
            GameState.Set(GS_OPEN_CACHE, true);
        }
        #endregion
    }
}
