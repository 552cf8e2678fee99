/*
 * A drag-and-slide puzzle in which item sprites sit on cells and can only travel along the
 * segments listed in m_connections. Items below index 4 follow links where their cell is the a
 * end, and the others follow links where it is the b end. While dragging, an item is held to the
 * nearest allowed segment. Once it comes within CELL_SIZE of an empty linked cell, CheckMove moves
 * its occupancy to that cell. Play stays blocked until the "06_statuette" tool is applied. On
 * release the puzzle is won if every item's Color matches its cell's Color.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_08_mg_hatch : MinigameScene
{
    /// <summary>
    /// Snap radius: a dragged item claims a linked empty cell once it is closer than 100 units to
    /// that cell's position, e.g. 80 away snaps but 120 does not.
    /// </summary>
    private const int CELL_SIZE = 100;

    [SerializeField]
    ActiveZone[] m_cells;

    [SerializeField]
    Sprite[] m_items;

    /// <summary>
    /// One link between cell indices a and b, with endpoint positions copied from those cells in
    /// Awake so drag math does not reread the cells.
    /// </summary>
    [System.Serializable]
    class IntPair
    {
        public int a;
        public int b;
        public Vector2 startPoint = Vector2.zero;
        public Vector2 endPoint = Vector2.zero;
    }
    /// <summary>
    /// Links are one-way by item group: items 0–3 only use entries whose a is their cell, and items
    /// 4 and up only use entries whose b is their cell.
    /// </summary>
    [SerializeField]
    List<IntPair> m_connections;

    /// <summary>
    /// Shared by items and cells; IsWin compares the two sides' values with plain equality.
    /// </summary>
    public enum enElementType
    {
        rogue,
        warder,
        none,
    }

    [SerializeField]
    ActiveZone m_zoneApplyTables;

    [SerializeField]
    ActiveZone m_zoneBlocker;

    [SerializeField]
    Sprite m_win_anim_1;
	
    [SerializeField]
    Sprite m_win_anim_2;

    [SerializeField]
    Button m_bt_refresh;

    private bool m_flag = false;

    /// <summary>
    /// Each item's initial cell, filled once by SetStartPos and replayed by Refresh.
    /// </summary>
    Dictionary<Sprite, ActiveZone> m_startpos = new Dictionary<Sprite, ActiveZone>();

    /// <summary>
    /// Last position at which a slide sound was considered, so small jitter under 10 units plays
    /// nothing.
    /// </summary>
    Vector2 m_prevPosOfCurrentItem = Vector2.zero;
    public override void Awake()
    {
        base.Awake();

        foreach (var c in m_cells)
            c.visible = false;

        // Must run before the connection loop and before any drag, because drags read each item's
        // cell index.
        SetStartPos();

        // Endpoints are taken from the cells' pos values at this moment, so cells moved later
        // would not update the segments.
        foreach (var c in m_connections)
        {
            c.startPoint = m_cells[c.a].pos;
            c.endPoint = m_cells[c.b].pos;
        }

        // Overwrites the serialized indexItem with the array position, which decides each item's
        // link direction and slide sound.
        for (int i = 0; i < m_items.Length; i++)
            m_items[i].GetComponent<mg_08_item>().indexItem = i;

        m_returnLocationID = "08_fisher_house";

        // These four stay hidden until the statuette is applied, when the tool task shows all
        // items.
        m_items[0].Hide();
        m_items[2].Hide();
        m_items[5].Hide();
        m_items[7].Hide();

        StopAnimationFinal();
    }

    public override void Start()
    {
        base.Start();

        // Dragging is disabled and the blocker covers the board until the tool task below
        // succeeds.
        this.readyToPlay = false;

        m_zoneBlocker.Show();

        InventoryPanel.Show();

        if (IngamePanel.instance != null)
            IngamePanel.instance.ShowGadgets();

        MinigamePanel.Hide();

        Debug.Log("start");

        ShowTipOnClick(m_zoneApplyTables, "08_mg_click");

        // On success this reverses the setup above: it unblocks the board, shows every item and
        // swaps the inventory and gadgets for the minigame panel.
        AddApplyToolTask("06_statuette", m_zoneApplyTables, (task) =>
        {
            m_zoneApplyTables.Hide();
            AudioSystem.PlaySound("08/08_use_figures_on_box", false);
            readyToPlay = true;
            m_zoneBlocker.Hide();

            foreach (var item in m_items)
                item.Show();

            InventoryPanel.Hide();

            if (IngamePanel.instance != null)
                IngamePanel.instance.HideGadgets();

            MinigamePanel.Show();
        }, false);


        m_bt_refresh.onMouseClick += (r) =>
        {
            AudioSystem.PlaySound("08/08_mg_reset", false);
            Refresh();
        };

        // Each press starts a mouse-tracking session with a per-drag startPos, which ends up as
        // the last cell the item snapped to.
        foreach (var item in m_items)
        {
            item.onMouseDown = (responder) =>
            {

                var thisSprite = responder as Sprite;
                Vector2 startPos = thisSprite.pos;
                bool animofMovingInWork = false;
                // Shifted by 100 for the length of the drag and restored by the release handler.
                thisSprite.z -= 100;
                AudioItem sound = null;
                App.TrackMouse((mp) =>
                {
                    // Slide sound logic: a new sound starts only after moving more than 10 units
                    // and only when no earlier slide sound is still playing, since onFinish clears
                    // the reference.
                    if (Vector2.Distance(m_prevPosOfCurrentItem, thisSprite.globalPos) > 10)
                    {
                        if (sound == null && thisSprite != null) // чтоб звук не перебивал сам себя
                        {
                            if (thisSprite.GetComponent<mg_08_item>().indexItem < 4)
                                sound = PlaySound("08/08_loc_Mouse_slide", false);
                            else
                                sound = PlaySound("08/08_loc_Cat_slide", false);

                            sound.onFinish += (finishedSound) =>
                            {
                                sound = null;
                            };
                        }
                        m_prevPosOfCurrentItem = new Vector2(thisSprite.globalPos.x, thisSprite.globalPos.y);
                    }

                    if (!animofMovingInWork)
                        animofMovingInWork = true;
                    Vector2 start = Vector2.zero;

                    Vector2 end = Vector2.zero;
                    if (thisSprite != null)
                    {
                        // Segment choice: among the item's allowed links, pick the one whose
                        // clamped projection is nearest the mouse, then orient it so start is the
                        // item's current cell.
                        int index = thisSprite.GetComponent<mg_08_item>().cell.index;
                        var connects = (List<IntPair>)null;
                        var isExist = false;
                        if (thisSprite.GetComponent<mg_08_item>().indexItem < 4)
                            connects = m_connections.FindAll(e => e.a == index);
                        else
                            connects = m_connections.FindAll(e => e.b == index);

                        // Links farther than 10000 units from the mouse are never chosen; with
                        // none chosen, isExist stays false and the item is left where it is.
                        float min = 10000;
                        foreach (var it in connects)
                        {
                            float d = DistToLine(it.startPoint, it.endPoint, mp);
                            if (d < min)
                            {
                                min = d;
                                if (it.a == index)
                                {
                                    start = it.startPoint;
                                    end = it.endPoint;
                                }
                                else
                                {
                                    start = it.endPoint;
                                    end = it.startPoint;
                                }

                                isExist = true;
                            }
                        }

                        // The sprite follows the mouse's projection onto the chosen segment,
                        // clamped to its ends, rather than the raw mouse position.
                        if (isExist)
                            thisSprite.pos = GoToLine(start, end, mp);

                        // Snapping is checked on every mouse update, so one drag can hop through
                        // several cells and startPos follows each hop.
                        if (CheckMove(thisSprite))
                            startPos = thisSprite.pos;
                    }
                },
                (v3) =>
                {
                    // Win is checked before the position reset; the item still returns to
                    // startPos, its last snapped cell.
                    if (IsWin()) OnComplete();
                    thisSprite.pos = startPos;
                    thisSprite.z += 100;
                });
            };
        }
    }

    void SetStartPos()
    {
        foreach (var cell in m_cells)
            cell.GetComponent<mg_08_cell>().isempty = true;

        foreach (var el in m_items)
        {
            var index = el.GetComponent<mg_08_item>().cell.index;
            m_startpos.Add(el, m_cells[index]);
            SetPos(el, m_cells[index]);
        }
    }

    /// <summary>
    /// Marks the new cell occupied but does not free the item's previous cell; CheckMove and
    /// Refresh clear occupancy themselves.
    /// </summary>
    void SetPos(Sprite element, ActiveZone cell)
    {
        element.pos = cell.pos;
        element.GetComponent<mg_08_item>().cell = cell.GetComponent<mg_08_cell>();
        cell.GetComponent<mg_08_cell>().isempty = false;
    }

    /// <summary>
    /// Tries each allowed link in turn and takes the first target cell that is both empty and
    /// within CELL_SIZE. It then frees the old cell, occupies the new one, moves the sprite and
    /// returns true. If no link qualifies it returns false and changes nothing.
    /// </summary>
    bool CheckMove(Sprite element)
    {
        int index = element.GetComponent<mg_08_item>().cell.index;
        var connects = (List<IntPair>)null;
        if (element.GetComponent<mg_08_item>().indexItem < 4)
            connects = m_connections.FindAll(e => e.a == index);
        else
            connects = m_connections.FindAll(e => e.b == index);

        foreach (var it in connects)
        {
            var goToCellIndex = it.a == index ? it.b : it.a;
            var goToCell = m_cells[goToCellIndex].GetComponent<mg_08_cell>();
            if (Vector2.Distance(element.pos, m_cells[goToCellIndex].pos) < CELL_SIZE
                && goToCell.isempty)
            {
                element.GetComponent<mg_08_item>().cell.isempty = true;
                goToCell.isempty = false;

                element.GetComponent<mg_08_item>().cell = goToCell;

                // The finish sound plays for arrivals at cells 0–3 and 12–15, the same cells
                // SetWinPos fills.
                if(m_cells[goToCellIndex] == m_cells[0]
                    || m_cells[goToCellIndex] == m_cells[1]
                    || m_cells[goToCellIndex] == m_cells[2]
                    || m_cells[goToCellIndex] == m_cells[3]
                    || m_cells[goToCellIndex] == m_cells[1]
                    || m_cells[goToCellIndex] == m_cells[12]
                    || m_cells[goToCellIndex] == m_cells[13]
                    || m_cells[goToCellIndex] == m_cells[14]
                    || m_cells[goToCellIndex] == m_cells[15])

                AudioSystem.PlaySound("08/08_figure_finish", false);

                SetPos(element, m_cells[goToCellIndex]);

                // добавляем анимацию
                if (element.GetComponent<mg_08_item>().Color == goToCell.GetComponent<mg_08_cell>().Color)
                    goToCell.GetComponent<mg_08_cell>().ShowAnim();

                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// Stops at the first item whose color differs from its cell's; with no items it returns true.
    /// </summary>
    bool IsWin()
    {
        foreach (var minusl in m_items)
        {
            mg_08_item m = minusl.GetComponent<mg_08_item>();
            mg_08_cell cell = minusl.GetComponent<mg_08_item>().cell;
            if (m.Color != cell.Color)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Projects point onto the line through start and end, then clamps to the segment ends by x,
    /// or by y when the segment is steeper than diagonal.
    /// Example: start (0,0), end (100,0), point (40,30) gives (40,0); point (150,30) gives (100,0).
    /// Start equal to end divides by zero.
    /// </summary>
    Vector2 GoToLine(Vector2 start, Vector2 end, Vector2 point)
    {
        Vector2 ret = Vector2.zero;
        float A = point.x * (start.x - end.x) + point.y * (start.y - end.y);
        float B = start.x * end.y - start.y * end.x;
        // ret.y temporarily holds the squared segment length, which divides both coordinates of
        // the projection.
        ret.y = (start.x - end.x) * (start.x - end.x) + (start.y - end.y) * (start.y - end.y);
        float C = A * (start.x - end.x) - B * (start.y - end.y);

        ret.x = C / ret.y;
        C = (start.x - end.x) * B + (start.y - end.y) * A;
        ret.y = C / ret.y;
        Vector2 ps = start;
        Vector2 pe = end;
        // Clamping compares whichever axis spans more, so a vertical segment is clamped by y; ps
        // and pe are ordered ascending on that axis.
        bool byX = Mathf.Abs(start.x - end.x) >= Mathf.Abs(start.y - end.y);
        if (byX ? start.x > end.x : start.y > end.y)
        {
            ps = end;
            pe = start;
        }
        if (byX ? ret.x < ps.x : ret.y < ps.y)
            return ps;
        if (byX ? ret.x > pe.x : ret.y > pe.y)
            return pe;
        return ret;
    }

    /// <summary>
    /// Distance to the clamped projection, i.e. to the segment. Example: start (0,0), end (100,0),
    /// point (150,30) clamps to (100,0), giving sqrt(50²+30²) ≈ 58.3.
    /// </summary>
    float DistToLine(Vector2 start, Vector2 end, Vector2 point)
    {
        Vector2 dist = point - GoToLine(start, end, point);
        return Mathf.Sqrt(dist.x * dist.x + dist.y * dist.y);
    }

    public override void OnComplete()
    {
        Debug.Log("win");
        // SetIfNot sets the completion flag before the base class finishes the scene.
        GameState.SetIfNot("08_mf_complit");
        base.OnComplete();
    }

    /// <summary>
    /// Every cell must be emptied first, because SetPos only marks cells occupied and never frees
    /// the old ones.
    /// </summary>
    public void Refresh()
    {
        foreach (var cell in m_cells)
            cell.GetComponent<mg_08_cell>().isempty = true;

        foreach (var item in m_startpos)
            SetPos(item.Key, item.Value);

        StopAnimationFinal();
    }

    void StopAnimationFinal()
    {
        foreach (var cell in m_cells)
            cell.GetComponent<mg_08_cell>().StopWinAnim();

        if(m_win_anim_1 != null)
            m_win_anim_1.Hide();

        if(m_win_anim_2 != null)
            m_win_anim_2.Hide();
    }

    /// <summary>
    /// Places items 0–3 on cells 12–15 and items 4–7 on cells 0–3, then plays every cell's
    /// animation and the scene win animations.
    /// </summary>
    void SetWinPos()
    {
        SetPos(m_items[0], m_cells[12]);
        SetPos(m_items[1], m_cells[13]);
        SetPos(m_items[2], m_cells[14]);
        SetPos(m_items[3], m_cells[15]);
        SetPos(m_items[4], m_cells[0]);
        SetPos(m_items[5], m_cells[1]);
        SetPos(m_items[6], m_cells[2]);
        SetPos(m_items[7], m_cells[3]);

        foreach (var cell in m_cells) 
            cell.GetComponent<mg_08_cell>().ShowAnim();

        if (m_win_anim_1 != null)
            m_win_anim_1.Show();
        if (m_win_anim_2 != null) 
            m_win_anim_2.Show();

        PlaySound(m_sounds["win"], false);

        if(m_win_anim_1 != null)
            m_win_anim_1.PlayAnimation(ChangeType.StartToEnd);

        // Completion waits for the second win animation to finish; if that sprite is absent,
        // completion happens at once.
        if (m_win_anim_2 != null)
            m_win_anim_2.PlayAnimation(ChangeType.StartToEnd).onFinish = () => {
                m_flag = true;
                OnComplete();
            };
        else {
            m_flag = true;
            OnComplete();
        }
    }

    /// <summary>
    /// Skipping performs the full win sequence rather than only marking the puzzle complete.
    /// </summary>
    public override void OnSkip()
    {
        SetWinPos();
    }
}
