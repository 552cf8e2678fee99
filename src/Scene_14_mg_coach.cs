/*
 * Runs a two-stage control-panel minigame. In the first stage the player drags three handles along
 * x, applies a scheme tool and opens a cover. Handle positions and progress are kept in GameState
 * flags, so Awake can restore them on a later visit. Opening the cover calls StartGame, which
 * starts the second stage: chips sit on cells, and a chip can slide only along a connection from
 * its current cell to an empty neighbour. thief_14_mg_cell and thief_14_mg_chip hold occupancy,
 * colour and the chip-to-cell link. CheckMove passes chips between cells and lights lamps for
 * matching colours, and DoUpdate polls IsWin to call OnComplete once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class thief_14_mg_cell : MonoBehaviourEx
{
    /// <summary>
    /// Must equal this cell's position in the coach's m_cells array, because connection ends and
    /// chip lookups index that array with this value.
    /// </summary>
    [SerializeField]
    int m_index;
    [SerializeField]
    Scene_14_mg_coach.enElementType m_colorCell;
    /// <summary>
    /// True when no chip occupies the cell. The coach sets it for every cell before placing chips
    /// and updates it as chips move between cells.
    /// </summary>
    [SerializeField]
    bool m_isEmpty;
    public int index
    {
        get { return m_index; }
        set { m_index = value; }
    }
    public Scene_14_mg_coach.enElementType Color
    {
        get { return m_colorCell; }
        set { m_colorCell = value; }
    }
    public bool isempty
    {
        get { return m_isEmpty; }
        set { m_isEmpty = value; }
    }
}
public class thief_14_mg_chip : MonoBehaviour
{
    [SerializeField]
    Scene_14_mg_coach.enElementType m_colorChip;
    [SerializeField]
    thief_14_mg_cell m_cell;
    public Scene_14_mg_coach.enElementType Color
    {
        get { return m_colorChip; }
        set { m_colorChip = value; }
    }
    public thief_14_mg_cell cell
    {
        get { return m_cell; }
        set { m_cell = value; }
    }
}

public class Scene_14_mg_coach : MinigameScene
{
    /// <summary>
    /// A handle follows the mouse only while the mouse x is strictly between these two values.
    /// </summary>
    const int BOUNDS_MIN = 608;
    const int BOUNDS_MAX = 1237;

    /// <summary>
    /// Each handle's solved window excludes both ends: handle 1 counts at x 700, but not at 673 or
    /// 743.
    /// </summary>
    const int HANDLE_1_MIN = 673;
    const int HANDLE_1_MAX = 743;

    const int HANDLE_2_MIN = 1111;
    const int HANDLE_2_MAX = 1181;

    const int HANDLE_3_MIN = 1051;
    const int HANDLE_3_MAX = 1121;

    const string MOVIE_ESCAPE = "14_escape";
    const float MOVIE_DURATION_ESCAPE = 13f;

    /// <summary>
    /// A chip being dragged is taken over by a neighbouring empty cell once the chip is closer than
    /// this to that cell's position.
    /// </summary>
    const int CELL_MAX_RADIUS = 60;

    public const string GS_VIDEO_PLAYED = "14_mg_coach_video_played";

    public const float ELEMENT_MIN_LOCAL_Z = 92f;
    public const float ELEMENT_MAX_LOCAL_Z = 106f;

    public const string ELEMENT_TARGET_CELL_USERINFO_KEY = "target_cell";

    public const float MODEL_SHIFT_Y = 150f;

    [SerializeField]
    ActiveZone[] m_cells;
    [SerializeField]
    Sprite m_bt_refresh;
    [SerializeField]
    Sprite[] m_items;
    /// <summary>
    /// Edges of the cell graph. a and b are cell indices; the drag code treats startPoint as cell
    /// a's end of the line and endPoint as cell b's end.
    /// </summary>
    [SerializeField]
    List<IntPair> m_connections;
    [SerializeField]
    ActiveZone m_zoneApplyScheme;
    [SerializeField]
    ActiveZone m_zoneButtonClick;
    [SerializeField]
    ActiveZone m_zoneOpenCover;
    [SerializeField]
    Sprite m_layerGreenlight;
    [SerializeField]
    Sprite m_layerHandle1;
    [SerializeField]
    Sprite m_layerHandle2;
    [SerializeField]
    Sprite m_layerHandle3;
    [SerializeField]
    GameContainer m_layerScheme;
    [SerializeField]
    Sprite m_layerButtonOpen;
    [SerializeField]
    GameContainer m_coverLayers;
    [SerializeField]
    List<CompositionElement> m_readyLamps;
    [SerializeField]
    CompositionSequence m_animElectric;

    /// <summary>
    /// True while a chip is being dragged. DoUpdate skips the win check then, because CheckMove can
    /// reassign a chip's cell in the middle of a drag.
    /// </summary>
    bool m_isClic = false;
    Vector2 m_testStart;
    Vector2 m_testEnd;

    /// <summary>
    /// Maps each chip to its starting cell. SetStartPos fills it and SetRefresh replays it.
    /// </summary>
    Dictionary<Sprite, ActiveZone> m_startpos = new Dictionary<Sprite, ActiveZone>();
    List<string> randomMusic = new List<string> { "track02", "track101", "track103","track104", "track105" };

    public enum enElementType
    {
        red,
        silver,
        none
    }
    [Serializable]
    class IntPair
    {
        public int a;
        public int b;
        public Vector2 startPoint;
        public Vector2 endPoint;
    }

    public override void Awake()
    {
        base.Awake();

        foreach (var item in m_readyLamps)
        {
            item.Hide();
        }

        // The location the scene returns to when the minigame completes with
        // m_needReturnToParentLocationOnComplete set.
        m_returnLocationID = "10_room_caretaker";

        foreach (ActiveZone zone in m_cells)
        {
            zone.Hide();
        }

        if (!GameState.Has("09_propeler_fixed"))
        {
            m_layerGreenlight.Hide();
        }

        m_layerScheme.Hide();

        // The cover zone can be clicked only when both the propeller and the handle password are
        // done; otherwise the plain button zone stays.
        if (GameState.Has("09_propeler_fixed") && GameState.Has("10_mg_password_solved"))
        {
            m_zoneButtonClick.Hide();
            m_zoneOpenCover.Show();
        }
        else
        {
            m_zoneOpenCover.Hide();
        }

        // All three handle x positions are saved together on every handle release, so the first
        // key being present stands for all three.
        if (GameState.Has("10_mg_handle_1"))
        {
            m_layerHandle1.transform.position = new Vector3((float)GameState.Get("10_mg_handle_1"), m_layerHandle1.transform.position.y, m_layerHandle1.transform.position.z);
            m_layerHandle2.transform.position = new Vector3((float)GameState.Get("10_mg_handle_2"), m_layerHandle2.transform.position.y, m_layerHandle2.transform.position.z);
            m_layerHandle3.transform.position = new Vector3((float)GameState.Get("10_mg_handle_3"), m_layerHandle3.transform.position.y, m_layerHandle3.transform.position.z);
        }

        m_animElectric.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.AddGoal(4, 3);
        }

        // Play input stays off until StartGame has wired up the chips.
        readyToPlay = false;

        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();
        if (IngamePanel.instance != null)
            IngamePanel.instance.ShowGadgets();

        AudioSystem.PlayMusic("track01", randomMusic);

        ShowTipOnClick(m_zoneApplyScheme, "10_mg_scheme_place_click");

        AddApplyToolTask("10_scheme", m_zoneApplyScheme, (task) =>
        {
            AudioSystem.PlaySound("10/10_insert_paper");
            m_layerScheme.Show();
            m_zoneApplyScheme.Hide();
            GameState.SetIfNot("10_mg_scheme_applied");
            GameState.Set("mq_10_mg_need_to_set_password", true);
        });

        // The button shows a hint and animates: the button sprite drops 120 units over 0.5 s and
        // rises back after 0.7 s. The zone returns after a further 0.6 s, so it can't be clicked
        // again during the animation.
        m_zoneButtonClick.onMouseClick += (click) =>
        {
            m_zoneButtonClick.Hide();

            AudioSystem.PlaySound("10/mg/10_handle_wrong");
            // A solved password without the propeller means no power. Any other state gets the
            // generic handle tip.
            if (GameState.Has("10_mg_password_solved") && !GameState.Has("09_propeler_fixed"))
            {
                ShowTip("10_mg_handle_no_power");
            }
            else
            {
                ShowTip("10_mg_handle_click");
            }

            Vector2 o = m_layerButtonOpen.pos;
            m_layerButtonOpen.MoveTo(new Vector2(o.x, o.y - 120), 0.5f);

            AddTimer(0.7f, (timer) =>
            {
                m_layerButtonOpen.MoveTo(o, 0.5f);

                AddTimer(0.6f, (t) =>
                {
                    m_zoneButtonClick.Show();
                });
            });
        };

        AddTriggerTask(m_zoneOpenCover, (task) =>
        {
            GameState.SetIfNot("10_mg_door_opened");
            m_zoneOpenCover.Hide();

            // If the task is not yet complete, the cover slides 1500 units down before the chips
            // start. If it is already complete, the cover is simply hidden.
            if (!task.complete)
            {
                AudioSystem.PlaySound("10/mg/10_panel_open");

                Vector2 o = m_layerButtonOpen.pos;
                m_layerButtonOpen.MoveTo(new Vector2(o.x, o.y - 120), 0.5f);

                AddTimer(0.7f, (timer) =>
                {
                    m_coverLayers.MoveTo(new Vector2(m_coverLayers.x, m_coverLayers.y - 1500), 1.0f);
                    StartGame();
                });
            }
            else
            {
                m_coverLayers.Hide();
                StartGame();
            }
        });

        // All three handles share one drag handler, which finds the grabbed handle from the
        // responder.
        m_layerHandle1.onMouseDown += OnHandleMouseDown;
        m_layerHandle2.onMouseDown += OnHandleMouseDown;
        m_layerHandle3.onMouseDown += OnHandleMouseDown;

        GameState.Set("mq_10_mg_need_to_open_cover", false);
        GlobalHint.RegisterMiniQuestInfo(this.name, m_zoneOpenCover.name, "mq_10_mg_need_to_open_cover", true);

        GlobalHint.RegisterMiniQuestInfo(this.name, m_layerHandle2.name, "mq_10_mg_need_to_set_password", true);
    }

    /// <summary>
    /// Drags a handle horizontally. On release it saves all three positions and decides whether the
    /// password is set.
    /// </summary>
    void OnHandleMouseDown(MouseResponder m)
    {
        AudioItem sound = null;
        Sprite handle = m as Sprite;

        App.TrackMouse((v1) =>
        {
            if (v1.x > BOUNDS_MIN && v1.x < BOUNDS_MAX)
            {
                // The move sound starts only when none is playing and the mouse is more than 1
                // unit from the handle. Clearing sound when it finishes lets a later drag step
                // start it again.
                if (sound == null)
                {
                    if (Mathf.Abs(v1.x - handle.transform.position.x) > 1.0f)
                    {
                        sound = PlaySound("10/mg/10_move_handle");
                        sound.onFinish += (item) =>
                        {
                            sound = null;
                        };
                    }
                }

                handle.transform.position = new Vector3(v1.x, handle.transform.position.y, handle.transform.position.z);
            }
        },
        (a) =>
        {
            GameState.Set("10_mg_handle_1", m_layerHandle1.pos.x);
            GameState.Set("10_mg_handle_2", m_layerHandle2.pos.x);
            GameState.Set("10_mg_handle_3", m_layerHandle3.pos.x);

            // Solving needs all three handles inside their windows and the scheme applied. For
            // example, x positions 700, 1150 and 1080 pass once 10_mg_scheme_applied exists.
            if (
                m_layerHandle1.pos.x > HANDLE_1_MIN && m_layerHandle1.pos.x < HANDLE_1_MAX &&
                m_layerHandle2.pos.x > HANDLE_2_MIN && m_layerHandle2.pos.x < HANDLE_2_MAX &&
                m_layerHandle3.pos.x > HANDLE_3_MIN && m_layerHandle3.pos.x < HANDLE_3_MAX &&
                GameState.Has("10_mg_scheme_applied")
            )
            {
                GameState.Set("10_mg_password_solved");
                GameState.Set("mq_10_mg_need_to_set_password", false);

                // Without the propeller the flag is stored but the cover stays closed. Awake
                // checks the pair of flags again on the next visit.
                if (GameState.Has("09_propeler_fixed"))
                {
                    m_zoneButtonClick.Hide();
                    m_zoneOpenCover.Show();
                }
            }
            else
            {
                // Any wrong release revokes the password and closes the cover zone again.
                GameState.Remove("10_mg_password_solved");
                GameState.Set("mq_10_mg_need_to_set_password", true);

                m_zoneButtonClick.Show();
                m_zoneOpenCover.Hide();
            }
        });
    }

    public void StartGame()
    {
        GenericPanel<InventoryPanel>.Hide();
        if (IngamePanel.instance != null)
            IngamePanel.instance.HideGadgets();

        GenericPanel<MinigamePanel>.Show();

        // Cells become visible but ignore the mouse, so clicks reach the chips on top of them.
        foreach (ActiveZone zone in m_cells)
        {
            zone.Show();
            zone.ignoreMouse = true;
        }
        SetStartPos();

        foreach (Sprite item in m_items)
        {
            item.cursor = Cursor.Type.Hand;
        }

        // The refresh button puts every chip back on its starting cell.
        m_bt_refresh.onMouseClick += (e) =>
        {
            SetRefresh();
        };
        foreach (Sprite item in m_items)
        {
            item.onMouseDown = (responder) =>
            {
                PlaySound("10/mg/14_mg_coach_get_item");
                m_isClic = true;
                Sprite thisSprite = responder.GetComponent<Sprite>();
                Vector3 startPos = new Vector3(thisSprite.transform.localPosition.x, thisSprite.transform.localPosition.y, thisSprite.transform.localPosition.z);

                App.TrackMouse((mp) =>
                {
                    Vector2 start = Vector2.zero;
                    Vector2 end = Vector2.zero;

                    // The chip's cell can change during this drag through CheckMove, so candidate
                    // connections are looked up again on every move.
                    int indexCell = thisSprite.GetComponent<thief_14_mg_chip>().cell.index;
                    var ints = m_connections.FindAll(e => e.a == indexCell || e.b == indexCell);

                    bool findedLine = false;
                    float dist = 10000;
                    foreach (var connect in ints)
                    {
                        // Only a connection with an empty end counts. Since the chip's own cell is
                        // marked occupied, this means a free neighbour.
                        if (m_cells[connect.a].GetComponent<thief_14_mg_cell>().isempty ||
                            m_cells[connect.b].GetComponent<thief_14_mg_cell>().isempty)
                        {
                            // The line closest to the mouse wins, so at a junction the chip
                            // follows whichever branch the pointer is nearest to.
                            float distToLine = DistToLine(connect.startPoint, connect.endPoint, mp);
                            
                            if (distToLine < dist)
                            {
                                dist = distToLine;
                                // Orients the chosen line so it starts at the chip's current cell,
                                // whichever end of the pair that is.
                                if (connect.a == indexCell)
                                {
                                    start = connect.startPoint;
                                    end = connect.endPoint;
                                }
                                else
                                {
                                    start = connect.endPoint;
                                    end = connect.startPoint;
                                }

                                findedLine = true;
                            }
                        }
                    }

                    m_testStart = start;
                    m_testEnd = end;

                    // With no free neighbour, the chip stays where it is.
                    if (findedLine)
                    {
                        thisSprite.pos = GoToLine(start, end, mp);
                    }

                    // Called without snapping: the chip keeps following the line, but ownership
                    // may pass to the neighbour it comes close to.
                    CheckMove(thisSprite, ref startPos);
                },
               (v3) =>
               {
                   // On release, a chip near a free neighbour snaps there. Otherwise it returns to
                   // the cell stored under the target-cell key, which CheckMove keeps current.
                   if (CheckMove(thisSprite, ref startPos, true) == false)
                   {
                       PlaySound("10/mg/14_mg_coach_set_item");
                       SetPos(thisSprite);
                   }
                   m_isClic = false;
               });
            };
        }
        readyToPlay = true;
    }

    /// <summary>
    /// Marks every cell empty, then places each chip on the cell named by its chip component and
    /// records that cell as both its start and its target. m_startpos must be empty beforehand,
    /// because Dictionary.Add throws on a repeated chip.
    /// </summary>
    void SetStartPos()
    {
        foreach (ActiveZone zone in m_cells)
        {
            zone.GetComponent<thief_14_mg_cell>().isempty = true;
        }
        foreach (Sprite item in m_items)
        {
            int indexCell = item.GetComponent<thief_14_mg_chip>().cell.index;

            m_startpos.Add(item, m_cells[indexCell]);
            SetPos(item, m_cells[indexCell]);

            if (item.userInfo.ContainsKey(ELEMENT_TARGET_CELL_USERINFO_KEY))
            {
                item.userInfo.Remove(ELEMENT_TARGET_CELL_USERINFO_KEY);
            }

            item.userInfo.Add(ELEMENT_TARGET_CELL_USERINFO_KEY, m_cells[indexCell].GetComponent<thief_14_mg_cell>());
        }
    }

    /// <summary>
    /// The order matters. Cells are cleared first, because SetPos marks each destination occupied.
    /// Chips are then moved back so their chip components point at their start cells again. Only
    /// after that is m_startpos emptied and rebuilt from those cells, and the lamps are hidden.
    /// </summary>
    void SetRefresh()
    {
        foreach (ActiveZone zone in m_cells)
        {
            zone.GetComponent<thief_14_mg_cell>().isempty = true;
        }

        foreach (KeyValuePair<Sprite, ActiveZone> item in m_startpos)
        {
            SetPos(item.Key, item.Value);
        }

        foreach (Sprite item in m_items)
        {
            item.userInfo.Clear();
        }

        m_startpos.Clear();

        SetStartPos();

        foreach (var item in m_readyLamps)
        {
            item.Hide();
        }
    }

    /// <summary>
    /// With no cell given, the chip returns to its stored target cell. Only x and y come from the
    /// cell; the chip keeps its own z.
    /// </summary>
    void SetPos(Sprite element, ActiveZone cell = null)
    {
        thief_14_mg_cell _cell = null;
        if (cell != null)
        {
            _cell = cell.GetComponent<thief_14_mg_cell>();
        }
        else
        {
            _cell = element.userInfo[ELEMENT_TARGET_CELL_USERINFO_KEY] as thief_14_mg_cell;
        }

        element.transform.localPosition = new Vector3(_cell.transform.localPosition.x, _cell.transform.localPosition.y, element.transform.localPosition.z);

        element.GetComponent<thief_14_mg_chip>().cell = _cell;

        _cell.isempty = false;
    }

    /// <summary>
    /// Checks connections from the chip's current cell in list order and takes the first neighbour
    /// that is empty and within CELL_MAX_RADIUS of the chip. The old cell is freed, and the new one
    /// is marked occupied and stored as the chip's cell and target. Returns false when no neighbour
    /// qualifies, leaving everything unchanged.
    /// </summary>
    bool CheckMove(Sprite element, ref Vector3 startPos, bool updatePosition = false)
    {
        int indexCell = element.GetComponent<thief_14_mg_chip>().cell.index;
        var ints = m_connections.FindAll(e => e.a == indexCell || e.b == indexCell);

        foreach (var connect in ints)
        {
            int index = connect.a == indexCell ? connect.b : connect.a;
            thief_14_mg_cell cell = m_cells[index].GetComponent<thief_14_mg_cell>();

            if (Vector2.Distance(element.pos, m_cells[index].pos) < CELL_MAX_RADIUS && cell.isempty)
            {
                element.GetComponent<thief_14_mg_chip>().cell.isempty = true;
                // Only cells 0–3 and cells from 12 up have lamps. Cell 12 maps to lamp 4 and cell
                // 13 to lamp 5; cells 4–11 have none.
                if (element.GetComponent<thief_14_mg_chip>().cell.index < 4)
                {
                    Debug.Log("normal index hiding: " + element.GetComponent<thief_14_mg_chip>().cell.index);
                    m_readyLamps[element.GetComponent<thief_14_mg_chip>().cell.index].Hide();
                }
                else if (element.GetComponent<thief_14_mg_chip>().cell.index > 11)
                {
                    Debug.Log("MINOR index hiding: " + (element.GetComponent<thief_14_mg_chip>().cell.index - 8));
                    m_readyLamps[element.GetComponent<thief_14_mg_chip>().cell.index - 8].Hide();
                }

                cell.isempty = false;
                element.GetComponent<thief_14_mg_chip>().cell = cell;

                // The new cell's lamp lights only when the chip's colour matches the cell's
                // colour.
                if (cell.Color == element.GetComponent<thief_14_mg_chip>().Color)
                {
                    if (cell.index < 4 && !m_readyLamps[cell.index].visible)
                    {
                        Debug.Log("normal item SHOWING: " + cell.index);
                        m_readyLamps[cell.index].Show();
                    }
                    else if (cell.index > 11 && !m_readyLamps[cell.index - 8].visible)
                    {
                        Debug.Log("MINOR item SHOWING: " + (cell.index - 8));
                        m_readyLamps[cell.index - 8].Show();
                    }
                }

                // During a drag the chip stays on the line under the mouse; snapping is left to
                // the release.
                if (updatePosition)
                {
                    SetPos(element, m_cells[index]);
                }

                if (element.userInfo.ContainsKey(ELEMENT_TARGET_CELL_USERINFO_KEY))
                {
                    element.userInfo.Remove(ELEMENT_TARGET_CELL_USERINFO_KEY);
                }

                element.userInfo.Add(ELEMENT_TARGET_CELL_USERINFO_KEY, cell);

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Wins when every chip's current cell has the chip's colour. The first mismatch ends the
    /// check.
    /// </summary>
    bool IsWin()
    {
        foreach (Sprite item in m_items)
        {
            thief_14_mg_chip chip = item.GetComponent<thief_14_mg_chip>();
            thief_14_mg_cell cell = item.GetComponent<thief_14_mg_chip>().cell;

            if (chip.Color != cell.Color)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Plays the electric animation and sound for 1.5 s, then hands over to the base completion,
    /// which returns to the parent location.
    /// </summary>
    public override void OnComplete()
    {
        Debug.Log("starting onComplete");
        GameState.Set("10_mg_control_room_complete");
        m_animElectric.ShowAndPlay();
        AudioSystem.PlaySound("10/mg/10_iskrenie");

        AddTimer(1.5f, (timer) =>
        {
            AudioSystem.StopSound("10/mg/10_iskrenie");

            m_needReturnToParentLocationOnComplete = true;

            base.OnComplete();
        });
    }

    /// <summary>
    /// Projects mousePos onto the infinite line through start and end, then clamps by x (by y when
    /// the segment is steeper than diagonal) to the segment's ends. With start (0,0), end (100,0) and mouse (50,30): a = -5000, b = 0, squared
    /// length 10000, giving (50,0). A mouse at (150,30) projects to x 150 and returns the right end
    /// (100,0). needToShiftMousePos is never read.
    /// </summary>
    Vector2 GoToLine(Vector2 start, Vector2 end, Vector2 mousePos, bool needToShiftMousePos = true)
    {
        Vector2 res = Vector2.zero;

        float a = mousePos.x * (start.x - end.x) + mousePos.y * (start.y - end.y);
        float b = start.x * end.y - start.y * end.x;

        res.y = (start.x - end.x) * (start.x - end.x) + (start.y - end.y) * (start.y - end.y);
        float ss = a * (start.x - end.x) - b * (start.y - end.y);
        res.x = ss / res.y;

        ss = (start.x - end.x) * b + (start.y - end.y) * a;
        res.y = ss / res.y;

        Vector2 _s = start;
        Vector2 _e = end;
        // Orders the ends so _s is the lower one on the compared axis. For example, start (100,0)
        // and end (0,0) become _s (0,0) and _e (100,0).
        bool byX = Mathf.Abs(start.x - end.x) >= Mathf.Abs(start.y - end.y);
        if (byX ? start.x > end.x : start.y > end.y)
        {
            _s = end;
            _e = start;
        }

        // The clamp compares x, or y when the segment is steeper than diagonal.
        if (byX ? res.x < _s.x : res.y < _s.y)
        {
            return _s;
        }
        if (byX ? res.x > _e.x : res.y > _e.y)
        {
            return _e;
        }

        return res;
    }

    /// <summary>
    /// Measures from the mouse to the clamped projection, so beyond an end it measures to that end.
    /// Mouse (150,30) against (0,0)-(100,0) gives about 58.3.
    /// </summary>
    float DistToLine(Vector2 start, Vector2 end, Vector2 mousePos)
    {
        Vector2 res = mousePos - GoToLine(start, end, mousePos, false);

        return Mathf.Sqrt(res.x * res.x + res.y * res.y);
    }

    public override void OnSkip()
    {
        // Skipping sets the same completion flag as a win.
        GameState.Set("10_mg_control_room_complete");
        base.OnSkip();
    }
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        
        // completeStarted limits OnComplete to a single call, because the win state stays true
        // across frames.
        if (!m_isClic && IsWin() && !completeStarted)
        {
            completeStarted = true;
            OnComplete();
        }
    }

    /// <summary>
    /// Set once the win is detected and never cleared here.
    /// </summary>
    bool completeStarted = false;
}
