/*
 * Runs the in-game inventory bar: a fixed ring of slot objects shows a window of the live tools
 * list, and one spare slot is swapped in to scroll that window left or right. Awake builds the
 * slot lists and hooks slot and button events, Start fills the slots through Reload, and DoUpdate
 * polls the mouse each frame to slide the bar open or shut unless it is locked. A tool is taken
 * either by a single click, which marks it as held and lights its slot, or by holding the mouse
 * down for 0.2 s, which lifts its icon into a container that follows the cursor. DropActiveTool
 * returns the icon to its slot or consumes the tool, and raises onDropTool. The static DoOpen,
 * DoClose and Reload act on the single instance stored in s_instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Actions;

public partial class InventoryPanel : GenericPanel<InventoryPanel>
{
    /// <summary>
    /// Duration in seconds of each animated scroll step, and also the delay before StopScrolling
    /// re-enables the scroll buttons.
    /// </summary>
    private const float c_scrollTime = 0.5f;
    private const int OFFSET_TO_OPEN = -740;
    /// <summary>
    /// Reduced once in OnAwake by the part of the screen outside the UI view.
    /// </summary>
    private float INV_WIDTH = 1600;
    public const int INV_HEIGHT = 100;
    public const float INV_HEIGHT_CLOSE = 200;
    public const int INV_HEIGHT_PHONE = 220;
    public static bool IsHintIbventary = false;
    /// <summary>
    /// Raised by OnDropTool after a held tool is released; the argument tells listeners whether the
    /// icon was sent back to its slot.
    /// </summary>
    public delegate void DropTool(bool goBack);
    public event DropTool onDropTool;
    
    [SerializeField] private Button m_buttonScrollLeft;
    [SerializeField] private Button m_buttonScrollRight;
    [SerializeField] private Sprite m_btnInventoryLocked;
    [SerializeField] private Sprite m_btnInventoryUnlocked;
    [SerializeField] private CompositionSequence m_anim_inv_open;
    /// <summary>
    /// Slots placed in the scene; their count fixes c_capacity, the number of visible slots.
    /// </summary>
    [SerializeField] private InventorySlot[] m_slotsEx;
    [SerializeField] private Sprite m_invPanelShadow;

    private bool m_stayOpened;
    /// <summary>
    /// When set, the next left-button release above y 220 with no tool held closes the bar in
    /// OnUpdate; DoOpen and DoClose both clear it.
    /// </summary>
    private bool m_closeOnNextMouseUp = false;
    /// <summary>
    /// Set when a click on the shadow closes the bar; while set, hovering does not reopen it, and
    /// it clears once the mouse has left the bar area and the close path in OnUpdate runs.
    /// </summary>
    private bool m_invCloseByClick = false;
    private float m_dropToolFlyTime = 0.4f;
    /// <summary>
    /// Glow sprite parented to the slot of a tool taken by click; IlluminateToolOff destroys it.
    /// </summary>
    private Sprite m_toolBacklight;
    private System.Action m_onTakedTool;
    /// <summary>
    /// Parent objects of m_slots, index for index; rebuilt after each re-enumeration so position i
    /// always names the holder for visible slot i.
    /// </summary>
    private List<GameObject> m_slotParents = new List<GameObject>();
    /// <summary>
    /// While true, OnUpdate skips hover handling and DoOpen and DoClose do nothing;
    /// ValidateLockState resets it to false.
    /// </summary>
    private bool m_ignoreMouse;
    public bool stayOpend {
        get { return m_stayOpened; }
        set { m_stayOpened = value; }
    }
    public bool CloseOnNextMouseUp {
        set { m_closeOnNextMouseUp = value; }
        get { return m_closeOnNextMouseUp; }
    }
    public bool ignoreMouse {
        get { return m_ignoreMouse; }
        set { m_ignoreMouse = value; }
    }

    public InventoryPanel()
    {
        ignoreMouse = false;
    }

    /// <summary>
    /// Local offsets of the panel shadow while the inventory is unlocked; ValidateLockState picks
    /// the phone variant when App.isPhone is set.
    /// </summary>
    public static Vector3 INV_OFFSET_PHONE = new Vector3(0, 120, 0);
    public static Vector3 INV_OFFSET = new Vector3(0, 94, 0);

    /// <summary>
    /// After the base hide, places the panel at a y of minus half the screen width, away from its
    /// shown position.
    /// </summary>
    public override void HideThis(){
        base.HideThis();
        transform.localPosition = new Vector3(0,-App.ScreenWidth/2,0); 
    }

    /// <summary>
    /// Restores the panel to its local origin after the base show.
    /// </summary>
    public override void ShowThis(){
        base.ShowThis();
        transform.localPosition =new Vector3(0,0,0);
    }

    /// <summary>
    /// Called from Awake after m_slots is created and before the slot handlers there are hooked,
    /// since those loop over the slots this method adds.
    /// </summary>
    private void OnAwake()
    {
        transform.parent = IngamePanel.instance.transform;
        transform.localPosition = new Vector3(0, 0, -500f);
        // Shrinks the bar width by the screen area outside the UI view; e.g. a 1920 screen with a
        // 1600 view gives 1600 - 320 = 1280.
        INV_WIDTH -= App.ScreenWidth - UI.viewSize.x;
        c_capacity = m_slotsEx.Length;
        foreach (var slot in m_slotsEx)
            m_slots.Add(slot);
        foreach (var slot in m_slots)
            m_slotParents.Add(slot.transform.parent.gameObject);
		// The spare slot lives outside the visible ring and is swapped in during scrolls, so it
		// needs the same press and click handlers as the visible slots.
		m_extraSlot = this.GetObject<InventorySlot>("item_slot_ex", true);
		
		m_extraSlot.onMouseDown += PrepareSlotClick;
		m_extraSlot.onMouseClick += OnSlotSingleClick;
		
		// Starts 500 units above its authored place so it stays out of view until a scroll
		// attaches it to a slot parent.
		m_extraSlot.transform.localPosition += new Vector3(0, 500, 0);
		
		// The left button runs ScrollRight, which lowers m_scrollOffset and shows earlier tools;
		// the right button runs ScrollLeft, which shows later ones.
		m_buttonScrollLeft.onMouseClick += ScrollRight;
		m_buttonScrollRight.onMouseClick += ScrollLeft;
		
		// The lock persists in GameState as the presence of the inventory_locked key;
		// ToolFoundScreen keeps its own copy of the flag.
		m_invLocked = GameState.Has("inventory_locked");
        ToolFoundScreen.invLocked = m_invLocked;
		btnInventoryLocked.visible = m_invLocked;
		btnInventoryUnlocked.visible = !m_invLocked;
		
		// Only the button for the current state is visible, so a click toggles: the locked button
		// unlocks and the unlocked one locks.
		btnInventoryLocked.onMouseClick = (a)=>{
            ToolFoundScreen.invLocked = false;
			UnlockInventory(btnInventoryLocked);
			return;
		};
        btnInventoryUnlocked.onMouseClick = (a)=> {
            ToolFoundScreen.invLocked = true;
            LockInventory(btnInventoryUnlocked);
			return;
		};
        m_invPanelShadow.onMouseClick += OpenInventoryByClick;
        // The open animation is stopped here; OnStart later rewinds it to match the lock state.
        m_anim_inv_open.Stop();
    }
	
	private void OnStart(){
		ValidateStartLayers();
	}
	
	/// <summary>
	/// Rewinds the open animation with the lock flag and sets m_open to the same value, so a locked
	/// bar starts open and an unlocked one starts closed.
	/// </summary>
	public void ValidateStartLayers(){
		m_invLocked = GameState.Has("inventory_locked");
		btnInventoryLocked.visible = m_invLocked;
		btnInventoryUnlocked.visible = !m_invLocked;
		if(m_invLocked){
			m_anim_inv_open.Rewind(true);
			m_open = true;
		}else{
			m_anim_inv_open.Rewind(false);
			m_open = false;
		}
	}
	
    #region IconSeek

    /// <summary>
    /// The body leaves the value untouched, so iconSeek and titleSeek read as zero vectors;
    /// OnSlotClick and OnSlotSingleClick offset icon and title by them.
    /// </summary>
    private static void GetIconSeek(ref Vector2 iconSeek)
    {
    }

    private static void GetTitleSeek(ref Vector3 titleSeek)
    {
    }

    public Tool activeTool { get { return m_activeTool; } }
    public Sprite activeToolIcon { get { return m_activeToolIcon; } }
    public InventorySlot activeToolSlot { get { return m_activeToolSlot; } }
    public bool tool_moved_out_from_inv = false;

    public static Vector2 iconSeek {
        get {
            Vector2 iconSeek = Vector2.zero;
            GetIconSeek(ref iconSeek);
            return iconSeek;
        }
    }

    public static Vector3 titleSeek {
        get {
            Vector3 titleSeek = Vector3.zero;
            GetTitleSeek(ref titleSeek);
            return titleSeek;
        }
    }

    #endregion
    private GameObject m_activeToolIconContainer;
    
    private InventorySlot m_activeToolSlot;
    
    private TextMesh m_title;
    
    public List<InventorySlot> slots { get { return m_slots; } }

    /// <summary>
    /// Clears any earlier glow and title first, so at most one backlight exists; the 171x171 glow
    /// is centred on the slot through a middle hotspot, drawn in front at z -10, and ignores the
    /// mouse so clicks still reach the slot.
    /// </summary>
    private void IlluminateToolOn(InventorySlot slot)
    {
        IlluminateToolOff();
        m_toolBacklight = Sprite.Create(
                                "backlight",
                                Shader.Find("evnodor/Sprites/Normal"),
                                WebPTexturesCache.GetTextureEx("gui/common/light"),
                                new Vector2(171, 171)
            );
        m_toolBacklight.hotSpot = new Vector2(m_toolBacklight.width / 2, m_toolBacklight.height / 2);
        m_toolBacklight.Resize();
        m_toolBacklight.transform.parent = slot.transform;
        m_toolBacklight.pos = new Vector2(0, 0);
        m_toolBacklight.z = -10;
        m_toolBacklight.ignoreMouse = true;
    }
    
    /// <summary>
    /// Removes the floating title as well as the glow, since both belong to the tool currently
    /// taken.
    /// </summary>
    private void IlluminateToolOff()
    {
        if (m_title != null)
            DestroyObject( m_title.gameObject);

        if (m_toolBacklight != null)
            m_toolBacklight.Destroy();
    }
    
    /// <summary>
    /// Hover compares the mouse to a band 775 units either side of screen centre: below y 150
    /// counts as inside, and above y 220 counts as inside only while the bar is open. E.g. the
    /// mouse at y 100 in the band opens the bar; once it rises past 220 after being inside, the
    /// else branch closes it unless a tool was taken by click or stayOpend is set.
    /// </summary>
    private void OnUpdate(float timeDelta)
    {
        if (!GenericPanel<InventoryPanel>.visible)
            return;
        
        var pos = App.mousePosition;
        
        if (!m_ignoreMouse) {
            float width = App.ScreenWidth/2;

            bool invBarX   = pos.x > width - 775f && pos.x < width + 775f;
            bool belowOpen = pos.y < 150f;
            bool aboveClose = pos.y > 220f;

            // A release above the bar with nothing held closes it only when CloseOnNextMouseUp was
            // armed beforehand.
            if (Input.GetMouseButtonUp(0) && activeTool == null && aboveClose && CloseOnNextMouseUp)
            {
                 
                Debug.Log("closing 1");
                InventoryPanel.DoClose();
                CloseOnNextMouseUp = false;
            }

            m_mouseInsideInventory = invBarX && (belowOpen || aboveClose && m_open);


            // Hover opens the bar only below y 220 and not while a click-close is pending.
            if (m_mouseInsideInventory && !m_invCloseByClick && !aboveClose)
                InventoryPanel.DoOpen();
            else if ((!m_invCloseByClick && m_mouseWasInsideInventory && aboveClose) || (m_invCloseByClick && !m_mouseInsideInventory))
            {
                // A tool taken by click, or stayOpend, keeps the bar open.
                if (!toolTakedByClick && !stayOpend)
                {
                    m_invCloseByClick = false;
                    InventoryPanel.DoClose();
                }
            }

            // Kept for the next frame so the close branch reacts to the mouse leaving, not to it
            // merely being above the bar.
            m_mouseWasInsideInventory = m_mouseInsideInventory;
        }

        // The lifted icon container follows the cursor at z -9990, in front of the scene.
        if (m_activeToolIconContainer != null)
            m_activeToolIconContainer.transform.position = new Vector3(pos.x, pos.y, -9990);
    }
    
    /// <summary>
    /// Marks the slot's tool and icon as held without the click side effects: no glow, title, sound
    /// or callback.
    /// </summary>
    public void SetActiveSlot(InventorySlot slot)
    {
        m_activeTool = slot.tool;
        m_activeToolIcon = slot.toolIcon;
        m_activeToolSlot = slot;
    }
    
    public bool opened { get { return m_open; } }
    public bool open { get { return m_open; } }
    private List<InventorySlot> m_slots;
    
    public System.Action onTakedTool { get { return m_onTakedTool; } set { m_onTakedTool = value; } }
    
    /// <summary>
    /// Does nothing when there is no instance, the bar is already open or the mouse is ignored;
    /// otherwise plays the open animation and sound.
    /// </summary>
    public static void DoOpen() {
        if (s_instance != null && !s_instance.m_open && !s_instance.ignoreMouse) {
            s_instance.m_open = true;
            s_instance.m_anim_inv_open.Play();
			s_instance.CloseOnNextMouseUp = false;
            AudioSystem.PlaySound("common/show_inventory_panel");
        }
    }

    /// <summary>
    /// A locked inventory never closes here. The selection title is removed 0.25 s after the close
    /// animation starts.
    /// </summary>
    public static void DoClose() {
        if (s_instance != null && s_instance.m_open && !s_instance.m_invLocked && !s_instance.ignoreMouse) {
			s_instance.m_open = false;
            s_instance.m_anim_inv_open.PlayBackwards();
			s_instance.CloseOnNextMouseUp = false;
            s_instance.stayOpend = false;
			s_instance.AddTimer(0.25f, t => HideInventorySelectionOnClose());
            AudioSystem.PlaySound("common/hide_inventory_panel");
        }
    }
    
    /// <summary>
    /// Persists the lock and swaps the buttons; it neither opens the bar nor changes m_open.
    /// </summary>
    public void LockInventory(MouseResponder responder = null)
	{
	    AudioSystem.PlaySound("common/inventory_lock");
        GameState.Set("inventory_locked", true);
		m_invLocked = true;
		btnInventoryUnlocked.Hide();
		btnInventoryLocked.Show();
	}

    /// <summary>
    /// Removes the persisted lock and swaps the buttons back; the bar stays in whatever open state
    /// it has.
    /// </summary>
    public void UnlockInventory(MouseResponder responder = null)
	{
        AudioSystem.PlaySound("common/inventory_unlock");
        GameState.Remove("inventory_locked");
		m_invLocked = false;
		btnInventoryUnlocked.Show();
		btnInventoryLocked.Hide();
	}

    /// <summary>
    /// Toggles the bar; a close done this way sets m_invCloseByClick so hover does not reopen it at
    /// once.
    /// </summary>
    private void OpenInventoryByClick(MouseResponder sender)
    {
        if (m_open) {
            m_invCloseByClick = true;
            InventoryPanel.DoClose();
        }
        else {
            InventoryPanel.DoOpen();
        }
    }
	
	/// <summary>
	/// Removes only the floating title; the glow stays until IlluminateToolOff runs.
	/// </summary>
	public static void HideInventorySelectionOnClose()
	{
		if(s_instance.m_title!=null)
			DestroyObject( s_instance.m_title.gameObject);
	}

    #region Scrolling

    /// <summary>
    /// Rotates the ring after a left scroll: the first visible slot becomes the spare and the old
    /// spare is appended. E.g. with capacity 3, visible [A,B,C] and spare S become [B,C,S] with
    /// spare A.
    /// </summary>
    private  void ReenumerateSlotsLeft()
    {
        var initial = m_slots[0];
        m_slots = new List<InventorySlot>(m_slots.GetRange(1, c_capacity - 1));
        m_slots.Add(m_extraSlot);
        m_slotParents.Clear();
        foreach (var slot in m_slots)
            m_slotParents.Add(slot.transform.parent.gameObject);

        m_extraSlot = initial;
    }

    /// <summary>
    /// Mirror of the left case: visible [A,B,C] with spare S become [S,A,B] with spare C.
    /// </summary>
    private void ReenumerateSlotsRight()
    {
        var initial = m_slots[c_capacity - 1];
        m_slots = new List<InventorySlot>(m_slots.GetRange(0, c_capacity - 1));
        m_slots.Insert(0, m_extraSlot);
        m_slotParents.Clear();
        foreach (var slot in m_slots)
            m_slotParents.Add(slot.transform.parent.gameObject);
        m_extraSlot = initial;
    }

    /// <summary>
    /// Moves the window one tool later. It refuses while another scroll runs or when the tools past
    /// the offset already fit; e.g. 7 tools with capacity 5 allow offsets 0 to 2, since at offset 2
    /// the check 7 - 2 &lt;= 5 holds.
    /// </summary>
    private void ScrollLeft(MouseResponder button = null)
    {
        if (m_scrollingInProgress || m_toolsCount - m_scrollOffset <= c_capacity)
            return;

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();

        m_scrollingInProgress = true;
        m_scrollOffset++;

        // Positions of slots 0 to capacity-2 are captured before any move, because each slot i
        // takes the spot of slot i-1 and the moves change pos.
        var prePos = new List<Vector2>();
        for (int i = 1; i < c_capacity; ++i)
        {
            prePos.Add(m_slots[i - 1].pos);
        }
        for (int i = 1; i < c_capacity; ++i)
        {
            var slot = m_slots[i];
            var parent = m_slotParents[i - 1];
            Vector3 pos = prePos[i - 1];

            slot.AttachTo(parent);
            slot.angle = 0f;
            slot.MoveTo(pos, 0f, c_scrollTime);
            // Neighbouring slots spin in opposite directions during the hop.
            slot.Rotate(i % 2 == 0 ? 360 : -360, c_scrollTime);
        }

        // The leaving first slot is reparented to the animated bar and flies off by (-133.5,
        // -386).
        var leftSlot = m_slots[0];
        leftSlot.transform.parent = m_anim_inv_open.transform;
        leftSlot.MoveTo(leftSlot.pos - new Vector2(133.5f, 386f), c_scrollTime);
        leftSlot.Rotate(360, c_scrollTime);

        // The spare enters at the last parent from a fixed start point and glides into the spot
        // the last visible slot held.
        m_extraSlot.AttachTo(m_slotParents[c_capacity - 1]);
        m_extraSlot.pos = new Vector2(-133.5f, 186f);
        m_extraSlot.angle = 0f;
        Debug.Log("extra slot = " + m_extraSlot);
        Debug.Log("extra slot tool = " + m_extraSlot.tool);
        m_extraSlot.MoveTo(prePos[c_capacity - 2], 0f, c_scrollTime);

        // The new last visible slot shows tool index capacity + offset - 1; e.g. capacity 5 and
        // offset now 1 give m_currentTools[5].
        m_extraSlot.tool = m_currentTools[c_capacity + m_scrollOffset - 1];
        m_extraSlot.Rotate(-360, c_scrollTime);
        // Must come after the moves above, which index m_slots in its pre-scroll order.
        ReenumerateSlotsLeft();
        // Until StopScrolling fires, m_scrollingInProgress blocks further animated scrolls and
        // both buttons stay disabled.
        Invoke("StopScrolling", c_scrollTime);
    }
    
    /// <summary>
    /// Same ring rotation as ScrollLeft with no tweens: positions are set at once and the buttons
    /// are revalidated before returning. Returns false, changing nothing, at the last window. It
    /// does not consult m_scrollingInProgress.
    /// </summary>
    public bool FastScrollLeft()
    {
        if (m_toolsCount - m_scrollOffset <= c_capacity) {
            return false;
        }
        
        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();
        m_scrollOffset++;
        var prePos = new List<Vector2>();
        for (int i = 1; i < c_capacity; ++i) {
            prePos.Add(m_slots[i - 1].pos);
        }
        for (int i = 1; i < c_capacity; ++i) {
            var slot = m_slots[i];
            var parent = m_slotParents[i - 1];
            Vector3 pos = prePos[i - 1];

            slot.AttachTo(parent);
            slot.angle = 0f;
            slot.transform.localPosition = new Vector3(pos.x, pos.y, 0f);
        }

        var leftSlot = m_slots[0];
        leftSlot.Detach();
        leftSlot.transform.parent = m_anim_inv_open.transform;
        leftSlot.pos =  leftSlot.pos - new Vector2(133.5f, 386f);

        m_extraSlot.AttachTo(m_slotParents[c_capacity - 1]);
        m_extraSlot.pos = new Vector2(-133.5f, 186f);
        m_extraSlot.angle = 0f;
        // Overrides the start point just set, so the spare lands directly on the last visible
        // spot.
        m_extraSlot.transform.localPosition = new Vector3(prePos[c_capacity - 2].x,prePos[c_capacity - 2].y,0f);

        m_extraSlot.tool = m_currentTools[c_capacity + m_scrollOffset - 1];
        ReenumerateSlotsLeft();
        ValidateScrollButtons();
        return true;
    }
    
    /// <summary>
    /// Instant counterpart of ScrollRight; returns false at offset 0. The spare takes
    /// m_currentTools[offset] after the decrement, e.g. offset 2 becomes 1 and tool 1 appears in
    /// the first slot.
    /// </summary>
    public bool FastScrollRight()
    {
        if (m_scrollOffset < 1)
            return false;

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();
        
        m_scrollOffset--;

        var prePos = new List<Vector2>();
        // All capacity positions are captured, since slot i moves to the spot of slot i+1 and the
        // spare takes spot 0.
        for (int i = 0; i < c_capacity; ++i)
        {
            prePos.Add(m_slots[i].pos);
        }

        m_extraSlot.AttachTo(m_slotParents[0]);
        m_extraSlot.pos = new Vector2(133.5f, 186f);
        m_extraSlot.angle = 0f;
        m_extraSlot.transform.localPosition = new Vector3(prePos[0].x,prePos[0].y,0f);

        m_extraSlot.tool = m_currentTools[m_scrollOffset];

        for (int i = 0; i < c_capacity - 1; ++i)
        {
            var slot = m_slots[i];
            var parent = m_slotParents[i + 1];
            Vector3 pos = prePos[i + 1];

            slot.AttachTo(parent);
            slot.angle = 0f;
            slot.transform.localPosition = new Vector3(pos.x,pos.y,0f);
        }

        var rightSlot = m_slots[c_capacity - 1];
		rightSlot.Detach();
        rightSlot.transform.parent = m_anim_inv_open.transform;
        // The leaving last slot is pushed off by (133.5, -386).
        rightSlot.pos = rightSlot.pos + new Vector2(133.5f, -386f);

        ReenumerateSlotsRight();
        ValidateScrollButtons();
        return true;
    }

    /// <summary>
    /// Animated move one tool earlier; blocked during a scroll or at offset 0.
    /// </summary>
    private void ScrollRight(MouseResponder button = null)
    {
        if (m_scrollingInProgress || m_scrollOffset < 1)
            return;

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();

        m_scrollingInProgress = true;
        m_scrollOffset--;

        var prePos = new List<Vector2>();
        for (int i = 0; i < c_capacity; ++i)
        {
            prePos.Add(m_slots[i].pos);
        }

        m_extraSlot.AttachTo(m_slotParents[0]);
        m_extraSlot.pos = new Vector2(133.5f, 186f);
        m_extraSlot.angle = 0f;
        Debug.Log("scrollright extraslot move to " + prePos[0]);
        m_extraSlot.MoveTo(prePos[0], 0f, c_scrollTime);
        m_extraSlot.tool = m_currentTools[m_scrollOffset];
        m_extraSlot.Rotate(-360, c_scrollTime);

        for (int i = 0; i < c_capacity - 1; ++i)
        {
            var slot = m_slots[i];
            var parent = m_slotParents[i + 1];
            Vector3 pos = prePos[i + 1];

            slot.AttachTo(parent);
            slot.angle = 0f;
            slot.MoveTo(pos, 0f, c_scrollTime);
            slot.Rotate(i % 2 == 0 ? 360 : -360, c_scrollTime);
        }

        var rightSlot = m_slots[c_capacity - 1];
        rightSlot.transform.parent = m_anim_inv_open.transform;
        Debug.Log("rightslot = " + rightSlot);
        Debug.Log("rightslot tool = " + rightSlot.tool);
        rightSlot.MoveTo(rightSlot.pos + new Vector2(133.5f, -386f), c_scrollTime);
        rightSlot.Rotate(360, c_scrollTime);

        ReenumerateSlotsRight();

        Invoke("StopScrolling", c_scrollTime);
    }
    
    /// <summary>
    /// Shifts every slot one place right with an empty spare entering at the front; m_scrollOffset
    /// is left as is. A slot still moving contributes its pending destination instead of its
    /// current pos, so a call during a scroll chains from where the slots will end up.
    /// </summary>
    public void PlayScrollingAnimation()
    {
        m_scrollingInProgress = true;

        var prePos = new List<Vector2>();
        for (int i = 0; i < c_capacity; ++i) {
            var slot = m_slots[i];
            prePos.Add(slot.destination != null ? (Vector2) slot.destination : slot.pos);
        }

        m_extraSlot.AttachTo(m_slotParents[0]);
        m_extraSlot.pos = new Vector2(-133.5f, 186f);
        m_extraSlot.angle = 0f;
        m_extraSlot.MoveTo(prePos[0], 0f, c_scrollTime);
        m_extraSlot.tool = null;
        m_extraSlot.Rotate(-360, c_scrollTime);
        
        for (int i = 0; i < c_capacity - 1; ++i) {
            var slot = m_slots[i];
            var parent = m_slotParents[i + 1];
            Vector3 pos = prePos[i + 1];
            slot.AttachTo(parent);
            slot.angle = 0f;
            slot.MoveTo(pos, 0f, c_scrollTime);
            slot.Rotate(i % 2 == 0 ? 360 : -360, c_scrollTime);
        }

        var rightSlot = m_slots[c_capacity - 1];
        rightSlot.transform.parent = m_anim_inv_open.transform;
        // The outgoing slot drops by 186 here rather than the 386 used by ScrollRight.
        rightSlot.MoveTo(
            rightSlot.pos + new Vector2(133.5f, -186f),
            c_scrollTime
            );

        ReenumerateSlotsRight();

        Invoke("StopScrolling", c_scrollTime);
    }

    /// <summary>
    /// The left button is enabled only past the first window, the right one only while tools remain
    /// beyond the visible ones; e.g. 7 tools, capacity 5, offset 1 enables both, since 7 - 1 = 6
    /// &gt; 5.
    /// </summary>
    private void ValidateScrollButtons()
    {
        m_buttonScrollLeft.enabled = m_scrollOffset > 0;
        m_buttonScrollRight.enabled = m_toolsCount - m_scrollOffset > c_capacity;
    }

    private void StopScrolling()
    {
        ValidateScrollButtons();
        m_scrollingInProgress = false;
    }

    /// <summary>
    /// Returns to the first window; the spare's tool is cleared here because Clear only empties the
    /// visible slots.
    /// </summary>
    private void OnClear() 
    {
        m_scrollOffset = 0;
        m_extraSlot.tool = null;
    }

    /// <summary>
    /// The count is taken after Load fills the slots and drives both scroll guards and
    /// ValidateScrollButtons.
    /// </summary>
    private void OnLoad() 
    {
        m_toolsCount = m_currentTools.Count;
        ValidateScrollButtons();
    }

    #endregion

    public bool Locked {
        get { return m_invLocked; }
    }
    public Sprite btnInventoryLocked {
        get { return m_btnInventoryLocked; }
    }

    public Sprite btnInventoryUnlocked {
        get { return m_btnInventoryUnlocked; }
    }
    
    private void OnDropTool(bool goBack = true) 
    {
        if (onDropTool != null)
            onDropTool(goBack);
    }
    
	public static bool ReturnOnActiveTool()
	{
		return false;
	}
	
	/// <summary>
	/// Plays the pick-up sound, then notifies the onTakedTool subscriber if one is set.
	/// </summary>
	private void OnActiveToolClick()
    {
        AudioSystem.PlaySound("common/take_item_from_inv");
		if(m_onTakedTool!=null)
			m_onTakedTool();
    }

    private void OnIncompleteToolClick() 
    {
		IngamePanel.ShowTip(Localization.GetString("incomplete_tool", "tips"));
    }
	
	/// <summary>
	/// Rereads the lock from GameState and applies it to both buttons, their parents and the
	/// shadow: locked puts the shadow at zero and marks the bar open, unlocked shifts it by the
	/// platform offset and marks it closed. Unlike ValidateStartLayers it does not rewind the
	/// animation, and it turns mouse handling back on.
	/// </summary>
	public void ValidateLockState()
	{
		m_invLocked = GameState.Has("inventory_locked");
		m_btnInventoryLocked.visible = m_invLocked;
		m_btnInventoryLocked.parentElement.visible = m_invLocked;
		m_btnInventoryUnlocked.visible = !m_invLocked;
		m_btnInventoryUnlocked.parentElement.visible = !m_invLocked;
	    if (m_invLocked) {
            m_invPanelShadow.transform.localPosition = Vector3.zero;
	        m_open = true;
	    } else {
	        m_invPanelShadow.transform.localPosition = App.isPhone ? INV_OFFSET_PHONE : INV_OFFSET;
	        m_open = false;
	    }
		
		m_ignoreMouse = false;
	}

    #region MonoBehaviour
    /// <summary>
    /// The singleton is set first so the static DoOpen, DoClose and Reload work from here on;
    /// m_slots must exist before OnAwake fills it.
    /// </summary>
    void Awake()
    {
        s_instance = this;
        m_slots = new List<InventorySlot>();
        OnAwake();
        // The visible slots get their handlers here; the spare got its own in OnAwake.
        foreach(var slot in m_slots)
		{
            slot.onMouseDown += PrepareSlotClick;
			slot.onMouseClick += OnSlotSingleClick;
		}
    }

    /// <summary>
    /// Slots are filled before OnStart reads the lock state.
    /// </summary>
    void Start()
    {
        Reload();
        OnStart();
    }

    /// <summary>
    /// Removes the cursor container once the icon reference is cleared, as happens when
    /// DropActiveTool finishes with a lifted tool.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        if (m_activeToolIconContainer != null && m_activeToolIcon == null)
        {
            DestroyObject(m_activeToolIconContainer);
            m_activeToolIconContainer = null;
        }

        OnUpdate(timeDelta);
    }
    #endregion

    #region Tools

    /// <summary>
    /// Clones the slot's title as one floating TextMesh named toolTitle, first destroying any
    /// object found by that name. It keeps the title's offset from the slot, applied to the icon
    /// position plus titleSeek, and copies font, anchor, size, scale and material so it renders
    /// alike. MonoBehaviourEx is added so it can run the same actions as the icon.
    /// </summary>
    private void CreateToolTitle(InventorySlot slot, Transform parent, Vector3 titleSeek)
    {
        var title = slot.title;
        var toolTitleObject = GameObject.Find("toolTitle");
        if (toolTitleObject != null)
            Destroy(toolTitleObject);
        m_title = new GameObject("toolTitle").AddComponent<TextMesh>();
        m_title.gameObject.AddComponent<MonoBehaviourEx>();
        m_title.transform.parent = parent;
        var delta = (Vector2)(slot.title.transform.position - slot.transform.position);
        m_title.transform.position = slot.toolIcon.transform.position + new Vector3(delta.x + titleSeek.x, delta.y + titleSeek.y, titleSeek.z);
        m_title.text = title.text;
        m_title.font = title.font;
        m_title.anchor = title.anchor;
        m_title.characterSize = title.characterSize;
        m_title.transform.localScale = title.transform.localScale;
        var renderer = m_title.gameObject.GetComponent<MeshRenderer>();
        renderer.castShadows = false;
        renderer.receiveShadows = false;
        renderer.material = m_title.font.material;
        renderer.material.mainTexture = title.renderer.material.mainTexture;
        renderer.material.shader = title.renderer.material.shader;
    }

    private void CreateToolTitle(InventorySlot slot, Transform parent) 
    {
        CreateToolTitle(slot, parent, Vector3.zero);
    }
    
    /// <summary>
    /// Drops the held tool with animation on a right-button press.
    /// </summary>
    private void OnSlotRightDown(MouseResponder slot) 
    {
        DropActiveTool( dynamically: true );
    }
    
    /// <summary>
    /// The spare slot outside the visible ring; scrolls swap it with an edge slot.
    /// </summary>
    public InventorySlot m_extraSlot;
	private bool m_scrollingInProgress;
    private int c_capacity;
    /// <summary>
    /// Index in m_currentTools of the tool shown in the first visible slot.
    /// </summary>
    private int m_scrollOffset;
    private bool m_mouseInsideInventory;
    private bool m_mouseWasInsideInventory;
    public bool m_invLocked;
    
	public bool toolTakedByClick { get { return m_toolTakedByClick; } }
    /// <summary>
    /// DropActiveTool runs first and leaves m_activeTool null, so the branch below runs and the
    /// clicked slot's tool becomes the candidate. Three outcomes follow: an incomplete multi-piece
    /// tool shows a tip, a tool with an inventory zoom switches screens, and any other tool is
    /// taken by click. An empty slot clears the glow and the click-taken mark.
    /// </summary>
    public void OnSlotSingleClick(MouseResponder slotObject)
    {       
        Debug.Log("starting on slot single click");
        // Single click lift tools - NO MORE DRAG DROP
        DropActiveTool( dynamically: true );
        if (m_activeTool == null || m_activeTool != (slotObject as InventorySlot).tool)
        {
            InventorySlot slot = (InventorySlot)slotObject;
                    
            // clicking the slot with active tool picks it up
            m_activeTool = slot.tool;
            tool_moved_out_from_inv = false;
            if (m_activeTool != null)
            {
                // A multi-piece tool is incomplete until piecesFound reaches pieces; e.g. 2 of 3
                // shows the tip and nothing is taken.
                if (m_activeTool.pieces > 1 && m_activeTool.piecesFound < m_activeTool.pieces) 
                {					
                    OnIncompleteToolClick();
                    m_activeTool = null;
                    tool_moved_out_from_inv = false;
                } else if ( m_activeTool.inventoryZoom != null && !m_invZoomLoadPending ) {
                    DebugUtils.Log("singleclick: active tool is inventory zoom. Load pending is " + m_invZoomLoadPending);
					m_invZoomLoadPending = true;
					bool grabScreen = true;
					// While a tool found screen exists, only the active tool is cleared.
					if(GameObject.Find("tool_found_screen") == null)
					{
						// If the top screen is not this tool's zoom, a zoom scene on top is closed
						// and remembered in m_tempZoom, the screen is captured into
						// Scene.m_sceneShot, its name is saved in m_tempScene, and the zoom level
						// loads. If the zoom is already on top it is closed instead, so a second
						// click toggles it.
						if(App.screenStack.Top().name != m_activeTool.inventoryZoom)
						{
							Debug.Log("screenstack is not as inv zoom " + App.screenStack.Top().name);
							if(App.screenStack.Top() is ZoomScene)
							{
								Scene.m_tempZoom = App.screenStack.Top().name;
								(App.screenStack.Top() as ZoomScene).Close(slot);
								if(grabScreen)
								{
									// Renders the screen once through a temporary orthographic
									// camera centred on it, culling to mask 1, into a 1024x576
									// texture with a transparent clear; the camera and its holder
									// are destroyed right after.
									GameObject shotHolder = new GameObject("shot_cam");
									shotHolder.transform.parent = App.screenStack.Top().transform;
									Camera shotCam = shotHolder.AddComponent<Camera>();
									shotCam.orthographic = true;
									shotCam.orthographicSize = App.ScreenHeight / 2;
									shotCam.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -999);
									shotCam.far = 11000;
									shotCam.clearFlags = CameraClearFlags.SolidColor;
									shotCam.backgroundColor = new Color(0, 0, 0, 0);
									shotCam.depth = -10;
									shotCam.cullingMask = 1;
									RenderTexture rt1 = new RenderTexture(1024, 576, 0);
									rt1.anisoLevel = 1;
									shotCam.aspect = (float)App.ScreenWidth / App.ScreenHeight;
									shotCam.targetTexture = rt1;
									shotCam.Render();
									shotCam.targetTexture = null;

									// The shot becomes a hidden, centred black-and-white sprite
									// scaled by 1.875, which stretches 1024 by 576 texels to 1920
									// by 1080 units.
									Scene.m_sceneShot = Sprite.Create("layer_background", Shader.Find("evnodor/Sprites/Black and white"), rt1);
									Scene.m_sceneShot.renderer.material.shader = Shader.Find("evnodor/Sprites/Black and white");
									Scene.m_sceneShot.scale = new Vector3(1.875f, 1.875f, 1.875f);
									Scene.m_sceneShot.HotSpotToCenter();
									Scene.m_sceneShot.transform.localPosition = new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, -1);
									Scene.m_sceneShot.visible = false;
									Scene.m_sceneShot.ignoreMouse = false;
									Scene.m_sceneShot.opacity = 1;
									Scene.m_tempScene = App.screenStack.Top().name;
									Destroy(shotCam);
									Destroy(shotHolder);
								}
								Scene.m_tempScene = App.screenStack.Top().name;
							}else
							{
								if(grabScreen)
								{
									GameObject shotHolder = new GameObject("shot_cam");
									shotHolder.transform.parent = App.screenStack.Top().transform;
									Camera shotCam = shotHolder.AddComponent<Camera>();
									shotCam.orthographic = true;
									shotCam.orthographicSize = App.ScreenHeight / 2;
									shotCam.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -999);
									shotCam.far = 11000;
									shotCam.clearFlags = CameraClearFlags.SolidColor;
									shotCam.backgroundColor = new Color(0, 0, 0, 0);
									shotCam.depth = -10;
									shotCam.cullingMask = 1;
									RenderTexture rt1 = new RenderTexture(1024, 576, 0);
									rt1.anisoLevel = 1;
									shotCam.aspect = (float)App.ScreenWidth / App.ScreenHeight;
									shotCam.targetTexture = rt1;
									shotCam.Render();
									shotCam.targetTexture = null;

									Scene.m_sceneShot = Sprite.Create("layer_background", Shader.Find("evnodor/Sprites/Black and white"), rt1);
									Scene.m_sceneShot.renderer.material.shader = Shader.Find("evnodor/Sprites/Black and white");
									Scene.m_sceneShot.scale = new Vector3(1.875f, 1.875f, 1.875f);
									Scene.m_sceneShot.HotSpotToCenter();
									Scene.m_sceneShot.transform.localPosition = new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, -1);
									Scene.m_sceneShot.visible = false;
									Scene.m_sceneShot.ignoreMouse = false;
									Scene.m_sceneShot.opacity = 1;
									Destroy(shotCam);
									Destroy(shotHolder);
								}
								Scene.m_tempScene = App.screenStack.Top().name;
							}
							App.LoadLevel(m_activeTool.inventoryZoom);
						}else{
							Debug.Log("closing invetoryzoom " + slot);
							(App.screenStack.Top() as ZoomSceneTool).Close(slot);
						}
						m_activeTool = null;
					}else{
						m_activeTool = null;
					}
					m_invZoomLoadPending = false;
                } else {
                    // Plain tool: light the slot, notify, and mark it taken by click, which also
                    // keeps OnUpdate from closing the bar.
                    IlluminateToolOn(slot);

                    OnActiveToolClick();
                    m_toolTakedByClick = true;
                    m_activeToolSlot = slot;
                    m_activeToolIcon = slot.toolIcon;
                    
                    Scene.m_dontDropTool = true;
                    CreateToolTitle(slot, slot.transform.parent,titleSeek);
                }
            }
            else
            {
                // Empty slot: clear glow and title and the click-taken mark.
                IlluminateToolOff();
                m_toolTakedByClick = false;
            }
        }
    }
	
    /// <summary>
    /// Set on every slot press and cleared when DropActiveTool finds nothing held.
    /// </summary>
    public bool tool_picked = false;
	/// <summary>
	/// Shared hold timer; at most one is pending at a time.
	/// </summary>
	private static Timer s_prepareDragTimer;
	
    /// <summary>
    /// A press starts a 0.2 s timer; a second press while it is pending only resets it to 0.2 s,
    /// and the timer keeps the slot from the first press. When it fires with the left button still
    /// down, any click-taken tool is dropped and OnSlotClick lifts the slot's tool as a drag.
    /// </summary>
    private void PrepareSlotClick(MouseResponder slotObject)
    {
        // Start catching of mouse down event in slot
        DebugUtils.Log("starting PREPARESLOTCLICK");
        tool_picked = true;
        if (s_prepareDragTimer != null)
        {
            s_prepareDragTimer.timeToFire = 0.2f;
            return;
        }
        s_prepareDragTimer = AddTimer(0.2f, t => {
            s_prepareDragTimer = null;
            if (slotObject != null)
            {
                if (Input.GetMouseButton(0)) // if we still keep mouse down
                {
                    if (toolTakedByClick) {
                        DropActiveTool();
                    }
                    OnSlotClick(slotObject);
                }

            }
        });
    }

    /// <summary>
    /// Lifts a tool only when nothing was held, since DropActiveTool returns true after releasing
    /// one. The icon moves into a new container at its current world position, which OnUpdate then
    /// drags with the cursor, with a title riding along and a hand cursor.
    /// </summary>
    private void OnSlotClick(MouseResponder slotObject)
    {
        DebugUtils.Log("startong onSlotClick");
        if (!DropActiveTool())
        {
            Debug.Log("not dropactivetool");
            InventorySlot slot = (InventorySlot)slotObject;
            m_activeTool = slot.tool;
            if (m_activeTool != null)
            {
                
                Debug.Log("active tool not null");
                if (m_activeTool.pieces > 1 && m_activeTool.piecesFound < m_activeTool.pieces) 
                {					
                    OnIncompleteToolClick();
                    m_activeTool = null;
                } else if ( m_activeTool.inventoryZoom != null ) {
                    DebugUtils.Log("slotclick: active tool is inventory zoom");
                } else {
                    OnActiveToolClick();
                    m_activeToolSlot = slot;
                    m_activeToolIcon = slot.toolIcon;

                    // create new container for tool icon and title and move the icon there
                    m_activeToolIconContainer = new GameObject("activeToolIconContainer");
                    m_activeToolIconContainer.transform.position = m_activeToolIcon.transform.position;
                    
                    // Running actions are stopped first so no earlier move fights the reparenting.
                    m_activeToolIcon.actionManager.RemoveAllActions();
                    m_activeToolIcon.transform.parent = m_activeToolIconContainer.transform;
                    m_activeToolIcon.transform.localPosition = Vector3.zero;
                    
                    CreateToolTitle(slot, m_activeToolIconContainer.transform, new Vector3(0, titleSeek.y, 0));
                    App.OverrideCursor(Cursor.Type.Hand);

                    Scene.m_dontDropTool = true;
                }

                // Nudges icon and title together by iconSeek over 0.2 s with ease-in rate 2, the
                // title running its own clone; a pending LocalMoveTo from an earlier drop is
                // removed first.
                if (m_activeToolIcon != null && m_title != null)
                {
                    m_activeToolIcon.actionManager.RemoveAllActionByType<LocalMoveTo>();
                    SingleAction seekAction = EaseIn.Create(MoveBy.Create(0.2f, (Vector3)iconSeek), 2f);
                    m_activeToolIcon.RunAction(seekAction);
                    m_title.gameObject.GetComponent<MonoBehaviourEx>().RunAction(seekAction.Clone());
                }
            }
        }
    }

    /// <summary>
    /// Drops the tool in hand at once; forever uses it up, so it leaves the inventory. The drop
    /// makes no sound either way. onDropped runs once the tool is out of hand.
    /// </summary>
    public bool DropActiveTool(bool isSilent, bool forever, Action onDropped = null)
    {
        // Captured first because the inner call clears m_activeTool.
        Tool tool = m_activeTool;
        // Setting state NO before the drop and reloading after it removes the consumed tool from
        // the slots; a forever drop also skips sending the icon back.
        if (forever && tool != null)
            tool.state = Tool.State.NO;
        // The inner drop is always instant, with dynamically false.
        bool dropped = DropActiveTool(!forever, false);
        if (forever && tool != null)
            Reload();
        // Runs whether or not a tool was held.
        if (onDropped != null)
            onDropped();
        return dropped;
    }

    /// <summary>
    /// Returns true only if a tool was held. With goBack the icon is reparented to its slot, its
    /// rotation reset and then turned 180 degrees on z, and it flies 0.4 s to local (0,0,-25) with
    /// the tool flagged flying until arrival, or jumps there when not dynamic. All held-tool state,
    /// glow, title and cursor are reset afterwards and onDropTool is raised.
    /// </summary>
    public bool DropActiveTool(bool goBack = true, bool dynamically = true)
    {
        if (m_activeTool != null) {
            if (goBack && m_activeToolIcon != null) {
                m_activeToolIcon.transform.parent = m_activeToolSlot.transform;

                // Recovery back of tool icons orientation after they are moved from the inventory panel
                m_activeToolIcon.transform.localRotation = Quaternion.identity;
                m_activeToolIcon.transform.Rotate(new Vector3(0, 0, 180));

                var actionManager = m_activeToolIcon.GetComponent<ActionManager>();
                Vector3 toolIconTargetPos = new Vector3(0f, 0f, -25f);
                if (actionManager)
                    actionManager.RemoveAllActions();
                if ( dynamically ) {
                    Tool moving = m_activeTool;
                    moving.flying = true;
                    m_activeToolIcon.RunAction(Sequence.Create(
                        LocalMoveTo.Create(m_dropToolFlyTime, toolIconTargetPos),
                        CallFunc.Create(delegate()
                        {
                            moving.flying = false;
                        })
                    ));
                }
                else {
                    m_activeToolIcon.transform.localPosition = toolIconTargetPos;
                }

            }
            else if (m_activeTool.pieces <= 1 || m_activeTool.piecesFound >= m_activeTool.pieces)
            {
                if (m_activeTool.inventoryZoom == null) {
                    // Cleared before Reload because Reload calls Clear, which calls DropActiveTool
                    // again; with no tool held that inner call returns false instead of repeating
                    // this path.
                    m_activeTool = null;
                    Reload();
                }
            }
            
            // The container goes here only if the icon reference is already gone; otherwise
            // DoUpdate removes it once the icon is cleared below.
            if (m_activeToolIconContainer != null && m_activeToolIcon == null)
            {
                DestroyObject(m_activeToolIconContainer);
                m_activeToolIconContainer = null;
            }
            
            m_activeTool = null;
            m_activeToolIcon = null;
            m_activeToolSlot = null;
            m_toolTakedByClick = false;

            IlluminateToolOff();
            OnDropTool(goBack);
            App.OverrideCursor(null);

            return true;
        }
		
        tool_picked = false;
        return false;
    }

    #endregion
    
    private bool m_toolTakedByClick;
    /// <summary>
    /// Releases any held tool instantly, empties the visible slots and resets scrolling; Reload
    /// follows it with Load.
    /// </summary>
    public void Clear() {
        DropActiveTool(dynamically: false);

        foreach (var slot in m_slots)
            slot.tool = null;
        
        OnClear();
    }
    private bool m_invZoomLoadPending = false;
    private int m_toolsCount;
    private Tool m_activeTool;
    private Sprite m_activeToolIcon;
    private List<Tool> m_currentTools;
    private bool m_open;
    
    /// <summary>
    /// Returns early if Awake has not filled the slots. Otherwise the alive tools, reversed, fill
    /// the visible slots in order until they are full; the rest are reached by scrolling. With
    /// withFlyingTools false, tools still flying are left out unless they are multi-piece with more
    /// than one piece found.
    /// </summary>
    public void Load(bool withFlyingTools = true) {
        if (m_slots.Count == 0) {
            Debug.Log("slots not ready");
            return;
        }
		
        if (withFlyingTools)
			m_currentTools = Tools.GetAllAlive();
        else {
            // This path reuses the list kept from the previous load.
            m_currentTools.Clear();
            foreach (var tool in Tools.GetAllAlive()) {
                if (!tool.flying || (tool.pieces > 1 && tool.piecesFound > 1))
                    m_currentTools.Add(tool);
            }
        }
        // Reversed so slots fill from the end of the alive list backward.
        m_currentTools.Reverse();
        int i = 0;
        foreach (var tool in m_currentTools) {
            if (i == m_slots.Count) break;
            m_slots[i].tool = tool;
            i++;
        }
        
        OnLoad();
    }
    
    public void ResetToolsFlyingState() {
        foreach (var tool in Tools.GetAllAlive())
            tool.flying = false;
    }
    
    /// <summary>
    /// Does nothing without an instance; otherwise a full clear followed by a load.
    /// </summary>
    public static void Reload(bool withFlyingTools = true) {
		if( s_instance != null) {
	        s_instance.Clear();
	        s_instance.Load(withFlyingTools);
		}
    }
    
    public Vector3 getFirstSlot() {
        return getPosForSlot(m_slots[0]);
    }

    /// <summary>
    /// Returns the first empty visible slot in current ring order; when all are full a fixed
    /// fallback point is returned.
    /// </summary>
    public Vector3 getFreeSlot() {
        foreach (var slot in m_slots) {
            if (slot.tool == null) {
                return getPosForSlot(slot);
            }
        }
        return new Vector3(512, 25, -5750);
    }

    /// <summary>
    /// Searches only the visible slots, so a tool scrolled out of view reports false and a zero
    /// position.
    /// </summary>
    public bool getSlotForTool(string toolName, out Vector3 pos) {
        pos = Vector3.zero;
        foreach (var slot in m_slots) {
            if (slot.tool != null && slot.tool.name == toolName) {
                pos = getPosForSlot(slot);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// World position with z lowered by 25, the same -25 offset a returned icon gets inside its
    /// slot.
    /// </summary>
    private Vector3 getPosForSlot(InventorySlot slot) {
        var pos = slot.transform.position;
        pos.z -= 25;
        return pos;
    }

    /// <summary>
    /// Outlines the screen rectangle from (0,0) to the screen size in the scene view.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0), new Vector3(App.ScreenWidth, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(0, App.ScreenHeight), Vector2.zero);
    }
}
