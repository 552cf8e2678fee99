/*
 * Shows a scrolling strip of item slots, lets the player drag a ready item from a slot onto its
 * use zone, and posts "CurrentHOComplete" once every registered item has been used. Items come in
 * through AddItem into a registered list. Load copies the unused ones into a current list and
 * fills the visible slots from an index window. Scrolling slides every slot one position and
 * brings a spare off-screen slot in from one edge while the slot leaving at the other edge becomes
 * the new spare. SymbolHOSlot builds the icon and hover title for whatever item is assigned to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SymbolHOPanel : GenericPanel<SymbolHOPanel>
{
    /// <summary>
    /// Number of visible slots: 8 by default, reduced to 5 in Awake when the UI is not wide.
    /// </summary>
    private int c_capacity = 8;
    /// <summary>
    /// Off-screen positions where a slot waits before it slides in, or ends up after it slides out.
    /// </summary>
    private readonly Vector2 SLOT_LEFT_POS = new Vector2(350, -165);
    private readonly Vector2 SLOT_RIGHT_POS = new Vector2(1565f, -165);

    private const float MOVE_TIME = 0.5f;
    [SerializeField] private Button m_buttonScrollLeft;
    [SerializeField] private Button m_buttonScrollRight;
    [SerializeField] private List<SymbolHOSlot> m_slots;
    /// <summary>
    /// Spare slot kept outside the visible list and swapped in and out during each scroll.
    /// </summary>
    [SerializeField] private SymbolHOSlot m_extraSlot;

    public List<SymbolHOSlot> slots { get { return m_slots; } }

    private List<SymbolHOItem> m_registeredItems = new List<SymbolHOItem>();
    /// <summary>
    /// Index range into m_currentItems shown by m_slots, starting at 0 to c_capacity - 1.
    /// </summary>
    private Interval m_visiblePart;
    /// <summary>
    /// Unused registered items in registration order; null until the first Load and again after
    /// Clear.
    /// </summary>
    private List<SymbolHOItem> m_currentItems;

    private SymbolHOItem m_activeItem;
    private SymbolHOSlot m_activeSlot;
    private Sprite m_activeItemIcon;

    public override void HideThis()
    {
        base.HideThis();
        // Hiding moves the panel up to y = 1400, and ShowThis moves it back to the origin.
        transform.localPosition = new Vector3(0, 1400, 0);
    }
    public override void ShowThis()
    {
        base.ShowThis();
        transform.localPosition = new Vector3(0, 0, 0);
    }

    private void Awake()
    {
        s_instance = this;
        if (IngamePanel.instance != null)
        {
            transform.parent = IngamePanel.instance.transform;
            transform.localPosition = new Vector3(0, 0, 0);
        }
        Hide();
        // With 8 serialized slots, removing index 0, then Count - 2, then Count - 1 takes out
        // original slots 0, 6 and 7. That leaves original slots 1 to 5, matching the capacity of
        // 5, and each is moved 120 units right.
        if (!UI.wide && m_slots.Count > 2)
        {
            m_slots.RemoveAt(0);
            m_slots.RemoveAt(m_slots.Count - 2);
            m_slots.RemoveAt(m_slots.Count - 1);
            c_capacity = 5;

            foreach(SymbolHOSlot slot in m_slots)
            {
                slot.x += 120;
            }
        }
        m_visiblePart = new Interval(0, c_capacity - 1, 1);
        // Each scroll button is moved inward by half the gap between screen width and view width,
        // and the left one by a further 70 when not wide.
        m_buttonScrollLeft.transform.position += UI.wide ? new Vector3() { x = (App.ScreenWidth - UI.viewSize.x) / 2 }
                                                         : new Vector3() { x = (App.ScreenWidth - UI.viewSize.x) / 2 + 70 };
        m_buttonScrollRight.transform.position -= new Vector3() { x = (App.ScreenWidth - UI.viewSize.x) / 2 };

        // The left button triggers ScrollRight because it reveals earlier items by sliding the
        // slots rightward; the right button does the opposite.
        m_buttonScrollLeft.onMouseClick += ScrollRight;
        m_buttonScrollRight.onMouseClick += ScrollLeft;

        foreach (SymbolHOSlot slot in m_slots)
        {
            slot.onMouseDown = OnSlotMouseDown;
            slot.onMouseDown += slot.HideName;
            slot.onMouseEnter = slot.ShowName;
            slot.onMouseLeave = slot.HideName;
        }
        // The spare slot gets only the press handler, not the hover name handlers.
        m_extraSlot.onMouseDown = OnSlotMouseDown;
    }

    private void Start()
    {
        ValidateButtons();
    }

    private void ValidateButtons()
    {
        // Left shows only when earlier items exist; right shows only when there are items past
        // Max, so with no current list it stays hidden.
        m_buttonScrollLeft.enabled = m_buttonScrollLeft.visible = m_visiblePart.Min > 0;
        m_buttonScrollRight.enabled = m_buttonScrollRight.visible = m_currentItems != null && m_visiblePart.Max < m_currentItems.Count - 1;
    }

    private void ScrollRight(MouseResponder m)
    {
        PlayScrollAnimRight(MOVE_TIME);
    }
    private void ScrollLeft(MouseResponder m)
    {
        PlayScrollAnimLeft(MOVE_TIME);
    }

    private void FastScrollRight()
    {
        PlayScrollAnimRight(0);
    }
    private void FastScrollLeft()
    {
        PlayScrollAnimLeft(0);
    }

    private void ReenumerateSlotsLeft()
    {
        // Rotates the slot list after a left scroll; with capacity 5, [A,B,C,D,E] and spare X
        // become [B,C,D,E,X] with spare A.
        SymbolHOSlot firstSlot = m_slots[0];
        m_slots = new List<SymbolHOSlot>(m_slots.GetRange(1, c_capacity - 1));
        m_slots.Add(m_extraSlot);
        m_extraSlot = firstSlot;
    }
    private void ReenumerateSlotsRight()
    {
        // Mirror of ReenumerateSlotsLeft: [A,B,C,D,E] and spare X become [X,A,B,C,D] with spare E.
        SymbolHOSlot lastSlot = m_slots[c_capacity - 1];
        m_slots = new List<SymbolHOSlot>(m_slots.GetRange(0, c_capacity - 1));
        m_slots.Insert(0, m_extraSlot);
        m_extraSlot = lastSlot;
    }

    private void MoveSlot(SymbolHOSlot slot, Vector2 newPos, float time)
    {
        // A positive time animates the move and keeps the slot's own z; earlier move actions are
        // removed first so two moves never fight. A time of zero snaps the slot into place.
        if (time > 0)
        {
            Vector3 movePos = newPos;
            movePos.z = slot.z;
            slot.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
            slot.RunAction(Actions.LocalMoveTo.Create(time, movePos));
        }
        else slot.pos = newPos;
    }

    private void PlayScrollAnimRight(float time = 0.5f)
    {
        // Both buttons stay disabled until the slide finishes, then ValidateButtons re-enables
        // whichever still applies.
        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();
        // Targets are taken from where the slots are now, so each slot moves into its neighbour's
        // place.
        List<Vector2> slotsPos = new List<Vector2>();
        for (int i = 0; i < c_capacity; i++)
            slotsPos.Add(m_slots[i].pos);

        // The spare slot gets the item just before the window, starts at the left edge and slides
        // into the first position. Every other slot moves one place right, and the last slides off
        // to the right.
        m_extraSlot.item = m_currentItems[m_visiblePart.Min - 1];
        m_extraSlot.pos = SLOT_LEFT_POS;
        MoveSlot(m_extraSlot, slotsPos[0], time);
            
        for (int i = 0; i < c_capacity - 1; i++)
        {
            MoveSlot(m_slots[i], slotsPos[i + 1], time);
        }
        MoveSlot(m_slots[c_capacity - 1], SLOT_RIGHT_POS, time);
        // The window and the slot list are updated together, so m_slots[0] again holds
        // m_currentItems[Min].
        m_visiblePart--;
        ReenumerateSlotsRight();

        if (time > 0)
        {
            AddTimer(time, delegate (Timer t)
            {
                ValidateButtons();
            });
        }
        else ValidateButtons();
    }
    private void PlayScrollAnimLeft(float time = 0.5f)
    {
        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();
        List<Vector2> slotsPos = new List<Vector2>();
        for (int i = 0; i < c_capacity; i++)
            slotsPos.Add(m_slots[i].pos);

        // Mirror of PlayScrollAnimRight: the spare brings in the item after Max from the right
        // edge, and the first slot slides off to the left.
        m_extraSlot.item = m_currentItems[m_visiblePart.Max + 1];
        m_extraSlot.pos = SLOT_RIGHT_POS;
        MoveSlot(m_extraSlot, slotsPos[c_capacity - 1], time);

        for (int i = 1; i < c_capacity; i++)
        {
            MoveSlot(m_slots[i], slotsPos[i - 1], time);
        }
        MoveSlot(m_slots[0], SLOT_LEFT_POS, time);
        m_visiblePart++;
        ReenumerateSlotsLeft();

        if (time > 0)
        {
            AddTimer(time, delegate (Timer t)
            {
                ValidateButtons();
            });
        }
        else ValidateButtons();
    }

    /// <summary>
    /// Returns the world position of the slot that shows the named item, scrolling instantly if
    /// needed so that the item is in view. When no current item has that name, it logs and returns
    /// Vector3.zero.
    /// </summary>
    public Vector3 GetPosForItem(string itemName)
    {
        SymbolHOItem targetItem = null;
        foreach(var item in m_currentItems)
        {
            if(item.name == itemName)
            {
                targetItem = item;
                break;
            }
        }
        if (targetItem == null)
        {
            Debug.Log("no item");
            return Vector3.zero;
        }

        Vector3 result = Vector3.zero;
        int index = m_currentItems.IndexOf(targetItem);
        // For an item before the window, the first slot's position is read first, then Min - index
        // instant scrolls bring the item into that slot. For example, with Min 3 and index 1, two
        // scrolls leave it in slot 0. Instant scrolls snap slots into the same positions, so the
        // stored position is still correct.
        if (index < m_visiblePart.Min)
        {
            result = m_slots[0].transform.position;
            for (int i = 0; i < m_visiblePart.Min - index; i++)
                FastScrollRight();
        }
        else if (index <= m_visiblePart.Max)
        {
            foreach(SymbolHOSlot slot in m_slots)
            {
                if (slot.item == targetItem)
                {
                    result = slot.transform.position;
                    break;
                }
            }
        }
        else
        {
            // For an item after the window, index - Max instant scrolls leave it in the last slot,
            // whose position was read beforehand.
            result = m_slots[c_capacity - 1].transform.position;
            for (int i = 0; i < index - m_visiblePart.Max; i++)
                FastScrollLeft();
        }
        return result;
    }

    public static Vector2? GetPosForHint()
    {
        if (s_instance != null)
        {
            // Picks a random visible slot whose item is ready and whose use zone accepts the
            // mouse. It circles that slot's icon and returns the use zone's world position. It
            // returns null when there is no panel or no slot qualifies.
            SymbolHOSlot w = Randomizer.Select<SymbolHOSlot>(s_instance.m_slots, delegate (SymbolHOSlot slot) { return slot.item != null && slot.item.readyToUse && !slot.item.zoneUse.m_ignoreMouse; });
            if (w != null)
            {
                IngamePanel.instance.ShowHintCircleOnObject(w.itemIcon.gameObject, new Vector3(0, 0, -10));
                return w.item.zoneUse.transform.position;
            }
        }
        return null;
    }

    void OnSlotMouseDown(MouseResponder m)
    {
        // The active slot and item are set before the checks. With an empty slot, m_activeSlot
        // stays set until the next press or drop.
        m_activeSlot = m as SymbolHOSlot;
        m_activeItem = m_activeSlot.item;
        if(m_activeItem != null)
        {
            if(m_activeItem.readyToUse && !m_activeItem.isFlying)
            {
                OnActiveItemMouseDown();
                m_activeItemIcon = m_activeSlot.itemIcon;

                Vector3 startPos = Vector3.zero;
                startPos.z -= 1;

                // Only ready items that are not already flying can be dragged. The callback runs
                // on drop with the drop position.
                App.DragItem(m_activeItemIcon,
                    pos =>
                    {
                        // The item's index in the registered list is taken before anything changes
                        // and passed to onUseFinish.
                        int ind = m_registeredItems.IndexOf(m_activeItem);
                        bool isUsed = IsPointInside(m_activeItem.zoneUse, pos) && !m_activeItem.zoneUse.ignoreMouse;
                        // The active slot is cleared before Reload so ClearSlots and Load refill
                        // that slot too. While it is set, both skip it, which keeps the dragged
                        // icon intact.
                        m_activeSlot = null;
                        if (isUsed)
                        {
                            //going to destroy
                            m_activeItem.alreadyUsed = true;
                            m_currentItems.Remove(m_activeItem);
                            Reload();
                            CheckComplete();
                        }
                        else
                        {
                            //return back to panel
                            m_activeItemIcon.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
                            // startPos (0,0,-1) is the local position CreateItemIcon gives a start
                            // or empty icon, so a missed drop slides it back over 0.25 seconds.
                            m_activeItemIcon.RunAction(Actions.LocalMoveTo.Create(0.25f, startPos));
                        }
                        m_activeItem.onUseFinish(isUsed, ind);
                        m_activeItem = null;
                        m_activeItemIcon = null;
                        return true;
                    }
                );
            }
            else
            {
                // Items still missing pieces only show a tip, and both active references are
                // dropped.
                OnIncompleteItemMouseDown();
                m_activeItem = null;
                m_activeSlot = null;
            }
        }
    }

    bool IsPointInside(MouseResponder obj, Vector2 pos)
    {
        // Only x and y are checked against the collider's bounds, with strict comparisons, so a
        // point exactly on an edge counts as outside.
        return pos.x > obj.collider.bounds.min.x &&
               pos.x < obj.collider.bounds.max.x &&
               pos.y > obj.collider.bounds.min.y &&
               pos.y < obj.collider.bounds.max.y;
    }

    void OnActiveItemMouseDown()
    {
        AudioSystem.PlaySound("common/take_item_from_inv");
    }

    void OnIncompleteItemMouseDown()
    {
        IngamePanel.ShowTip(Localization.GetString("incomplete_tool", "tips"));
    }

    /// <summary>
    /// Only registers the item. Once the current list exists, Load keeps it, so a new item appears
    /// in the strip only after Clear resets that list to null.
    /// </summary>
    public static void AddItem(SymbolHOItem item)
    {
        if (s_instance != null)
        {
            s_instance.m_registeredItems.Add(item);
        }
    }

    void CheckComplete()
    {
        // An empty registered list also counts as complete.
        bool allComplete = true;
        foreach(var item in m_registeredItems)
        {
            if(!item.alreadyUsed)
            {
                allComplete = false;
                break;
            }
        }

        if(allComplete)
        {
            NotificationCenter.Post("CurrentHOComplete", this);
        }
    }

    /// <summary>
    /// Empties every slot except the one being dragged, then fills them again from the current list
    /// and window.
    /// </summary>
    public static void Reload()
    {
        if (s_instance != null)
        {
            s_instance.ClearSlots();
            s_instance.Load();
        }
    }
    /// <summary>
    /// Empties the slots and both lists. Setting m_currentItems to null makes the next Load rebuild
    /// it from the registered items.
    /// </summary>
    public static void Clear()
    {
        if (s_instance != null)
        {
            s_instance.ClearSlots();
            
            s_instance.m_registeredItems.Clear();

            if(s_instance.m_currentItems != null)
            {
                s_instance.m_currentItems.Clear();
                s_instance.m_currentItems = null;
            }
        }
    }

    void ClearSlots()
    {
        foreach (SymbolHOSlot slot in m_slots)
        {
            if (slot != m_activeSlot)
            {
                // Setting item to null through the slot's setter destroys its icon sprites and
                // title.
                slot.item = null;
                GameObject.Destroy(slot.itemTitle);
            }
        }
    }

    void Load()
    {
        if(m_registeredItems.Count > 0)
        {
            if (m_currentItems == null)
            {
                m_currentItems = new List<SymbolHOItem>();
                foreach (SymbolHOItem item in m_registeredItems)
                {
                    if (!item.alreadyUsed)
                        m_currentItems.Add(item);
                }
            }
            // When used items shrink the list, the window is pulled back so that Max is the last
            // index again, e.g. capacity 8, window 2..9 and 9 items gives a shift of 1, so the
            // window becomes 1..8; with fewer items than slots it goes back to start at 0.
            if(m_visiblePart.Min > 0 && m_visiblePart.Max > m_currentItems.Count - 1)
            {
                m_visiblePart -= Mathf.Min(m_visiblePart.Min, m_visiblePart.Max - (m_currentItems.Count - 1));
            }

            int count = 0;

            // Slots are filled from the window start until the slots run out or the items do. The
            // active slot is skipped but still counted, so the remaining slots keep their places.
            // Slots past the item count stay empty after ClearSlots.
            for (int i = 0; i < m_currentItems.Count; i++)
            {
                if (count == c_capacity)
                    break;
                if (m_slots[count] != m_activeSlot)
                    m_slots[count].item = m_currentItems[i + m_visiblePart.Min];
                count++;
            }
            ValidateButtons();
        }
        
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // Outlines the screen area, from the origin to App.ScreenWidth by App.ScreenHeight, in the
        // editor scene view.
        Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0), new Vector3(App.ScreenWidth, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(0, App.ScreenHeight), Vector2.zero);
    }
}

public class SymbolHOSlot : Sprite
{
    SymbolHOItem m_item;
    Sprite m_itemIcon;

    GameObject m_titleObject;
    GameObject titleShadow;
    TextMesh m_title;
    TextMesh m_titleShadow;

    public SymbolHOItem item
    {
        get { return m_item; }
        set
        {
            // Assigning the same item again does nothing, so icons are not rebuilt and the
            // highlight is not replayed.
            if(m_item != value)
            {
                if(m_itemIcon != null)
                {
                    // The empty icon and every piece laid over it go, not only the last icon made.
                    foreach (Sprite icon in GetComponentsInChildren<Sprite>())
                        if (icon != this)
                            GameObject.Destroy(icon.gameObject);
                    m_itemIcon = null;
                }
                GameObject.Destroy(m_titleObject);
                m_item = value;

                if (m_item != null)
                {
                    CreateItemIcon(m_item);
                    CreateItemName(m_item);
                }
            }
        }
    }

    public Sprite itemIcon
    {
        get { return m_itemIcon; }
    }

    public GameObject itemTitle
    {
        get { return m_titleObject; }
    }

    void CreateItemIcon(SymbolHOItem item)
    {       
        // Builds one of three looks. With no pieces found, it is the empty icon. With some pieces
        // but not ready, it is the empty icon with one sprite per found piece. When ready, it is a
        // single shiny final icon. Any object with the same name under the panel is destroyed
        // first so a name is never duplicated.
        if(item.foundPiecesID.Count > 0)
        {
            if(!item.readyToUse)
            {
                GameObject.Destroy(SymbolHOPanel.instance.GetChild("item_" + item.name, true));
                m_itemIcon =
                    Sprite.Create("item_" + item.name, null, item.GetEmptyIcon(), new Vector2(100, 85));
                // Icons have their own collider removed, so the slot's collider handles the mouse.
                m_itemIcon.m_omitColliderAutoCreation = true;
                GameObject.Destroy(m_itemIcon.GetComponent<MeshCollider>());
                m_itemIcon.transform.parent = transform;
                m_itemIcon.gameObject.layer = this.gameObject.layer;
                m_itemIcon.transform.localPosition = new Vector3(0, 0, -1);

                foreach(int id in item.foundPiecesID)
                {
                    GameObject.Destroy(SymbolHOPanel.instance.GetChild("piece_" + item.name + "_" + id, true));
                    Debug.Log("(not ready to use) creating piece #" + id);
                    // m_itemIcon ends up as the last piece created, which is why the item setter
                    // destroys every child sprite.
                    m_itemIcon =
                        Sprite.Create("piece_" + item.name + "_" + id, null, item.GetPieceIcon(id), new Vector2(100, 85));
                    m_itemIcon.m_omitColliderAutoCreation = true;
                    GameObject.Destroy(m_itemIcon.GetComponent<MeshCollider>());
                    m_itemIcon.transform.parent = transform;
                    m_itemIcon.gameObject.layer = this.gameObject.layer;
                    // Each piece sits at local z equal to minus its id; for example, piece 3 is at
                    // -3.
                    m_itemIcon.transform.localPosition = new Vector3(0, 0, -1 * id);
                }

            }
            else
            {
                GameObject.Destroy(SymbolHOPanel.instance.GetChild("item_" + item.name, true));
                foreach (int id in item.foundPiecesID)
                {
                    GameObject.Destroy(SymbolHOPanel.instance.GetChild("piece_" + item.name + "_" + id, true));
                }

                Debug.Log("ready to use. create final sprite");
                m_itemIcon =
                    Sprite.Create("item_" + item.name, Shader.Find("evnodor/Sprites/NormalShiny"), item.GetReadyIcon(), new Vector2(100, 85));
                m_itemIcon.m_omitColliderAutoCreation = true;
                GameObject.Destroy(m_itemIcon.GetComponent<MeshCollider>());
                m_itemIcon.transform.parent = transform;
                m_itemIcon.gameObject.layer = this.gameObject.layer;
                // The final icon goes one step beyond the piece count: with 3 pieces found, z is
                // -3 - 1 = -4.
                m_itemIcon.transform.localPosition = new Vector3(0, 0, -1 * item.foundPiecesID.Count - 1);
                HighlightIcon(m_itemIcon);
            }
        }
        else
        {
            Debug.Log("creating start item");
            m_itemIcon =
                    Sprite.Create("item_" + item.name, null, item.GetEmptyIcon() , new Vector2(100,85));
            m_itemIcon.m_omitColliderAutoCreation = true;
            GameObject.Destroy(m_itemIcon.GetComponent<MeshCollider>());
            m_itemIcon.transform.parent = transform;
            m_itemIcon.gameObject.layer = this.gameObject.layer;
            m_itemIcon.transform.localPosition = new Vector3(0, 0, -1);
        }
    }

    void HighlightIcon(Sprite icon)
    {
        // A GameState flag keyed by the icon name limits the glow and sound to the first time each
        // item becomes ready. The glow brightens to 1 and back to 0 over 0.5 seconds each.
        if (!GameState.Has("ho_panel_highlight_" + icon.name))
        {
            GameState.Set("ho_panel_highlight_" + icon.name, true);
            Actions.IlluminateTo act = Actions.IlluminateTo.Create(0.5f, 1);
            Actions.IlluminateTo act2 = Actions.IlluminateTo.Create(0.5f, 0);

            icon.RunAction(Actions.Sequence.Create(act, act2));
            AudioSystem.PlaySound("common/tool_found");
        }
    }

    void CreateItemName(SymbolHOItem item)
    {
        Debug.Log("running show item name for " + item);
        // The title is a child named "title" that ShowName and HideName look up. It starts
        // inactive and appears only while hovered.
        m_titleObject = new GameObject("title");
        m_title = m_titleObject.AddComponent<TextMesh>();
        m_titleObject.transform.parent = transform;
        m_titleObject.transform.localPosition = new Vector3(0f, 80f, -900f);
        m_title.text = string.Empty;
        m_title.font = (Resources.Load("gui/font/nrkis") as Font);
        m_title.anchor = TextAnchor.MiddleCenter;
        m_title.characterSize = 20;
        m_title.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        m_title.transform.localRotation = Quaternion.identity;
        MeshRenderer r = m_titleObject.GetComponent<MeshRenderer>();
        r.castShadows = false;
        r.receiveShadows = false;
        // Each text gets its own material copy, so setting the colour leaves the font's shared
        // material unchanged.
        r.sharedMaterial = new Material(m_title.font.material);
        r.sharedMaterial.shader = Shader.Find("GUI/Text Shader");
        r.sharedMaterial.color = new Color(1.0f, 0.99607843f, 0.5294118f, 1.0f);
        m_title.gameObject.SetActive(false);

        titleShadow = new GameObject("titleShadow");
        m_titleShadow = titleShadow.AddComponent<TextMesh>();
        // The shadow is parented to the title with a (3,-3,1) offset, so it shows and hides along
        // with it.
        titleShadow.transform.parent = m_title.transform;
        m_titleShadow.transform.localScale = Vector3.one;
        titleShadow.transform.localPosition = new Vector3(3, -3, 1);
        m_titleShadow.text = m_title.text;
        m_titleShadow.font = (Resources.Load("gui/font/nrkis") as Font);
        m_titleShadow.anchor = TextAnchor.MiddleCenter;
        m_titleShadow.characterSize = 20;
        m_titleShadow.transform.localRotation = Quaternion.identity;
        MeshRenderer ts = titleShadow.GetComponent<MeshRenderer>();
        ts.castShadows = false;
        ts.receiveShadows = false;
        ts.sharedMaterial = new Material(m_titleShadow.font.material);
        ts.sharedMaterial.shader = Shader.Find("GUI/Text Shader");
        ts.sharedMaterial.color = new Color(0, 0, 0, 1);

        // Text is looked up by item name in the "symbol_ho" table and copied to the shadow.
        m_title.text = Localization.GetString(item.name, "symbol_ho");
        m_titleShadow.text = m_title.text;
    }

    public void ShowName(MouseResponder mr)
    {
        Debug.Log("ShowName" + mr);
        // Searches the responder's children for "title", and does nothing when the slot has no
        // item title.
        var child = mr.GetChild("title", true);
        if(child != null) 
            child.SetActive(true);
    }

    public void HideName(MouseResponder mr)
    {
        Debug.Log("HideName");
        var child = mr.GetChild("title", true);
        if (child != null)
            child.SetActive(false);
    }
}
