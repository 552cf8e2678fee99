/*
 * Base behaviour for zoom screens that sit on a screen stack. Awake builds a dimmed full-screen
 * close zone and a close button, and both route to Close. The zoom fades out when another screen
 * takes the top of the stack and fades back in when it returns to the top. Close and DoClose share
 * the m_closing, m_disabling and m_fading flags, so a zoom closes at most once and ignores clicks
 * during a fade or a pending disable. DoClose then fires onClose and pops the zoom. ShowPostCard
 * keeps the zoom hidden until its postcard finishes, and HintCandidate returns the screen position
 * of a responder tied to an unfinished task.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// this is one of the key classes in Vexillum. this class is base for other zooms
/// </summary>
public class ZoomScene : Scene
{
    /// <summary>
    /// Set while a postcard covers the zoom so that OnBecameTop does not fade it back in; only
    /// FadeBackFromNowhere clears it.
    /// </summary>
    protected bool m_stayFadedOut = false;
    protected Sprite m_border;
    protected Sprite m_glow;
    /// <summary>
    /// Set by DisableAt for the delay before Disable runs; Close ignores clicks once it is set.
    /// </summary>
    bool m_disabling = false;
    /// <summary>
    /// True for the 0.25 s of a fade started by FadeIn or FadeOut; Close ignores clicks meanwhile.
    /// </summary>
    bool m_fading = false;

    protected ColorPlane m_closeZone = null;
    protected Button m_closeButton = null;

    /// <summary>
    /// Guards DoClose so that onClose and the stack pop happen once, even if a click and a CloseAt
    /// timer both fire.
    /// </summary>
    bool m_closing = false;

    /// <summary>
    /// handy delegate - executed after zoom ends
    /// </summary>
    public Action<ZoomScene> onClose;

    /// <summary>
    ///  a trick to cope with postcards turning into zooms on load
    /// </summary>
    private bool m_enabled = true;
    public ZoomScene() : base() {}
    
    /// <summary>
    /// Shared by all zooms; loaded on the first OnAwake and reused after that.
    /// </summary>
    private static Texture s_closeButtonTexture = null;

    protected Vector2 offset { get; set; }

    /// <summary>
    /// Runs at the end of Awake, after the close zone exists. It disables the in-game panel's
    /// transition button, and DoClose enables it again.
    /// </summary>
    private void OnAwake()
    {
        if (s_closeButtonTexture == null) {
            s_closeButtonTexture = WebPTexturesCache.GetTexture("gui/zoom/button_close");
        }

        
        m_closeButton = Button.Create("close_button", null, s_closeButtonTexture, new Vector2(98, 98));
        m_closeButton.MouseEnterSound = "common/button_enter";
        m_closeButton.MouseClickSound = "common/button_click";

        m_closeButton.onMouseClick = Close;
        if (IngamePanel.instance != null){
            IngamePanel.instance.buttonTransition.Disable();
        }

        PlaySound("common/zoom_open", false);
    }

    /// <summary>
    /// Wraps the virtual isPointInside so that Close receives the result through a ref flag.
    /// </summary>
    private void IsPointInside(Vector2 point, ref bool res)
    {
        res = isPointInside(point);
    }

    /// <summary>
    /// determines if point is located inside zoom screen. default implementation always returns false. make sure to override it
    /// </summary>
    protected virtual bool isPointInside(Vector2 point) {
        return false;
    }

    /// <summary>
    /// The duration is fixed at 0.25 s, and DropFadingFlag is scheduled for the same delay, so
    /// m_fading clears when the fade ends.
    /// </summary>
    public override void FadeIn(float to)
    {
        base.FadeIn(to, 0.25f);
        m_fading = true;
        Invoke("DropFadingFlag", 0.25f);
    }

    public override void FadeOut()
    {
        base.FadeOut(0.25f);
        m_fading = true;
        Invoke("DropFadingFlag", 0.25f);
    }

    void DropFadingFlag() {
        m_fading = false;
    }

    /// <summary>
    /// Each time another screen takes the top, the zoom fades out; OnBecameTop fades it back unless
    /// a postcard holds it out.
    /// </summary>
    public override void OnResignTop()
    {
        FadeOut();
        base.OnResignTop();
    }

    public override void OnBecameTop()
    {
        if (!m_stayFadedOut)
            FadeIn();
        
        base.OnBecameTop();
    }

    void OpenInventory() {
    }

    /// <summary>
    /// The zoom fades out and stays out, and its fade plane moves to z 0 with its opacity made
    /// independent of the zoom's. FadeBackFromNowhere and the opacity reset are appended to
    /// onFinish after any caller callback, so they run after it once the postcard finishes. Only
    /// the postcard and its direct children move to layer 0; deeper descendants keep their layers.
    /// </summary>
    protected override void ShowPostCard(GameElement postcard, Action onFinish = null)
    {
        FadeOutAndStayThere();
        m_fade.z = 0;
        m_fade.ignoreParentOpacity = true;
        
        if (onFinish != null)
            onFinish += FadeBackFromNowhere;
        else
            onFinish = FadeBackFromNowhere;

        onFinish += () => {
            m_fade.ignoreParentOpacity = false;
        };

        base.ShowPostCard(postcard, onFinish);
        postcard.gameObject.layer = 0;
        foreach (Transform t in postcard.transform)
            t.gameObject.layer = 0;
    }

    void FadeOutAndStayThere()
    {
        FadeOut();
        m_stayFadedOut = true;
    }

    /// <summary>
    /// Returns the fade plane to z -700 in every case, but fades back in only while the zoom is
    /// still enabled; after Disable it stays hidden.
    /// </summary>
    void FadeBackFromNowhere()
    {
        m_fade.z = -700f;
        if (!m_enabled)
            return;

        m_stayFadedOut = false;
        FadeIn();
    }

    public override void Awake()
    {
        base.Awake();

        GameObject closeZero = new GameObject("close_zone");
        closeZero.transform.parent = transform;
        m_closeZone = closeZero.AddComponent<ColorPlane>();
        // The zone is centred on the screen and is at least as large as both the screen and the UI
        // view, so any click outside the zoom content lands on it.
        m_closeZone.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, 1);
        Vector2 size = new Vector2(Mathf.Max(App.ScreenWidth, UI.viewSize.x), Mathf.Max(App.ScreenHeight, UI.viewSize.y));
        m_closeZone.hotSpot = size / 2;
        m_closeZone.Init(size);
        m_closeZone.transform.parent = transform;
        m_closeZone.renderer.sharedMaterial.color = Color.black;
        m_closeZone.opacity = 0.5f;
        m_closeZone.onMouseClick = Close;
        
        OnAwake();
    }

    public override void Start()
    {
        base.Start();
    }

    public bool enabled {
        get { return m_enabled;}
    }

    /// <summary>
    /// Returns at once during a fade, a pending disable or a close already under way. A click on
    /// the close zone that falls inside the zoom window, as judged by isPointInside, is ignored.
    /// The close button closes from anywhere, and with the base isPointInside every close-zone
    /// click closes too.
    /// </summary>
    public void Close(MouseResponder closeZone)
    {
        if (m_disabling || m_closing || m_fading)
            return;
        
        Debug.Log("closing zoom");
        if (m_closeZone == closeZone){
            bool isInside = false;
            Vector2 point = App.mousePosition;
            IsPointInside(point, ref isInside);
            if (isInside)
                return;
        }
        DoClose();
        
        // Reached only when the click got past every guard above.
        m_dontDropTool = true;
    }

    /// <summary>
    /// The event counts as processed only if the close actually started, so a click ignored inside
    /// the window stays unprocessed.
    /// </summary>
    public void Close(GameEvent gameEvent){
        Close((MouseResponder) gameEvent.author);
        gameEvent.processed = m_closing;
    }

    /// <summary>
    /// Schedules DoClose directly, which bypasses Close's checks for fading, disabling and clicks
    /// inside the window.
    /// </summary>
    public void CloseAt(float time)
    {
        Invoke("DoClose", time);
    }

    /// <summary>
    /// m_closing is set before onClose runs, so a Close or DoClose call made from inside the
    /// callback returns at once; the stack pop comes last.
    /// </summary>
    void DoClose()
    {
        if (m_closing)
            return;
        
        Debug.Log("closing zoom");

        if (IngamePanel.instance != null) {
            IngamePanel.instance.buttonTransition.Enable();
        }
        m_closing = true;
        
        if (m_closeZone != null)
            m_closeZone.ignoreMouse = true;

        if (m_closeButton != null)
            m_closeButton.Disable();

        if (onClose != null) 
            onClose(this);
        
        if (m_screenStack != null)
            m_screenStack.Pop(this);
    }
    
    /// <summary>
    ///  call this to mark zoom object as closed (for example, pebble in hand puzzle after it has been chosen by player)
    /// </summary>
    public void Disable()
    {
        // Clearing m_enabled first stops FadeBackFromNowhere from fading the zoom back in if a
        // postcard finishes later. The GameState key is the object name with _disabled appended;
        // for example, a zoom named box gets box_disabled.
        m_enabled = false;
        
        GameState.Set(name + "_disabled", 1);
        DoClose();
    }
    
    /// <summary>
    /// Disables the close button and blocks clicks at once; after time seconds, Disable closes the
    /// zoom for good.
    /// </summary>
    public void DisableAt(float time)
    {
        if (m_closeButton != null)
            m_closeButton.Disable();
        m_disabling = true;
        
        Invoke("Disable", time);
    }
    
    /// <summary>
    /// Returns the first responder whose name equals name, searching searchContainer if one is
    /// given and otherwise this scene's MouseResponder objects; returns null when nothing matches.
    /// </summary>
    MouseResponder GetResponderByName(string name, List<MouseResponder> searchContainer = null)
    {
        List<MouseResponder> objArray;
        
        if (searchContainer != null)
            objArray = searchContainer;
        else
            objArray = this.GetObjects<MouseResponder>(true);

        foreach (MouseResponder zone in objArray) {
            if (zone.name == name)
                return zone;
        }
        return null;
    }
  
    /// <summary>
    /// Makes two passes over activeTasks, whose keys are responder names, and skips tasks listed in
    /// m_hintIgnoredTasks. The first pass collects keys with an unfinished ApplyToolTask whose
    /// trigger takes clicks and whose tool is still alive. Only if that yields nothing does the
    /// second pass collect keys with an unfinished FindToolTask or TriggerTask whose responder
    /// takes clicks. Each key adds at most one responder, and null means there is nothing to hint.
    /// </summary>
    public override Nullable<Vector2> HintCandidate()
    {
        List<MouseResponder> triggers = new List<MouseResponder>();
        foreach (KeyValuePair<string, List<Task>> it in activeTasks) {
            foreach (Task task in it.Value) {
                if (!m_hintIgnoredTasks.Contains(task.name)
                    && task is ApplyToolTask
                    && !task.complete 
                    && !(task as ApplyToolTask).trigger.ignoreMouse 
                    && Tools.GetAllAliveNames().Contains((task as ApplyToolTask).toolName)) {
                    
                    // GetResponderByName may return null here; such keys are skipped.
                    MouseResponder found = GetResponderByName(it.Key);
                    if (found != null)
                        triggers.Add(found);
                    break;
                }
            }
        }

        // A single candidate is returned as is. For several, Randomizer.Select gets a predicate
        // that rejects lastHintedName; for example, with door and chest and lastHintedName door,
        // only chest passes.
        if (triggers.Count != 0) {
            if (triggers.Count == 1) {
                OpenInventory();
                // lastHintedName is updated on every return so that the next call's predicate can
                // reject it.
                lastHintedName = triggers[0].name;
                return triggers[0].transform.position;
            }
            
    
            MouseResponder trigger = Randomizer.Select(triggers, 
                                                       (zone) => zone.name != lastHintedName);
            OpenInventory();
            lastHintedName = trigger.name;
            return trigger.transform.position;
        }

        //search for all FindTool tasks and TriggerTasks
        List<MouseResponder> scenaristTriggers = new List<MouseResponder>();
        foreach (KeyValuePair<string, List<Task>> it in activeTasks) {
            foreach (Task task in it.Value) {
                if (!m_hintIgnoredTasks.Contains(task.name) && !task.complete &&
                    (task is FindToolTask || task is TriggerTask))
                {
                    // The lookup uses the key rather than the task, so every task under one key
                    // finds the same responder.
                    MouseResponder t = GetResponderByName(it.Key);
                    if (t != null && !t.ignoreMouse) {
                        scenaristTriggers.Add(t);
                        break;
                    }
                }
            }
        }

        if (scenaristTriggers.Count != 0) {
            if (scenaristTriggers.Count == 1) {
                lastHintedName = scenaristTriggers[0].name;
                return scenaristTriggers[0].transform.position;
            }
            
            var trigger = Randomizer.Select(scenaristTriggers, 
                                            (zone) => zone.name != lastHintedName);
            lastHintedName = trigger.name;
            return trigger.transform.position;
        }

        return null;
    }

    public Button closeButton
    {
        get { return m_closeButton; }
    }
}
