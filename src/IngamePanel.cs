/*
 * Runs the in-game HUD: two side panels holding the hint button and its cooldown fill, a sliding
 * tip bar, a sliding goals window, the diary button, the dreamscope slot, the robot assistant, and
 * the return and transition buttons. Awake registers one instance in s_instance, and the static
 * entry points (ShowTip, HideTip, ShowGoals, HideGoals, Show, Hide) all act through that
 * reference. DoUpdate counts the hint cooldown down every frame and stores it in GameState under
 * "hint_cooldown", makes the dreamscope animations follow the mouse, and closes an open tip or
 * goals window when the left button is held. How long tips and goals stay open is set by Timer
 * components added to this object, and a non-null timer field is what marks a window as open. Goal
 * rows are cloned check sprites with TextMesh children, named "goal_<major>_<minor>" so that
 * CompleteGoal can look them up with GameObject.Find.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Social = UnityEngine.Social;

/// <summary>
/// Derives from MouseResponder, so it receives DoUpdate ticks and freeze callbacks, and it can be
/// made the App target responder while the dreamscope is in use.
/// </summary>
public class IngamePanel : MouseResponder
{
    /// <summary>
    /// Seconds the hint circle stays on screen before fading; ActivateHint and
    /// ShowHintCircleOnObject both schedule their fade with this value.
    /// </summary>
    private const float s_hintVisibilityTime = 2.2f;
    /// <summary>
    /// Seconds the tip bar stays out. A repeated ShowTip resets the countdown to this value and
    /// does not add a second timer.
    /// </summary>
    private const float c_tipShownTime = 12.0f;
    /// <summary>
    /// Seconds the goals window stays out after an automatic open; a manual open from the goals
    /// button uses 30 instead.
    /// </summary>
    private const float c_goalsShownTime = 5.0f; 

    /// <summary>
    /// GameState key holding the remaining hint cooldown in seconds. UpdateHintFill writes it on
    /// every call, and Awake reads it back, so a cooldown in progress survives when the panel is
    /// recreated.
    /// </summary>
    public const string s_hintCooldownState = "hint_cooldown";
    [SerializeField] private CompositionSequence m_diaryRecordIdle = null;
    [SerializeField] public ActiveZone m_buttonDiary = null;
    [SerializeField] private CompositionSequence m_containerDiaryHover = null;
    [SerializeField] public CompositionSequence m_mapBook = null;
    [SerializeField] private CompositionSequence m_dreamscopeInPanel = null;
    [SerializeField] private GameContainer m_containerDiaryOpen = null;
    [SerializeField] public ActiveZone m_zoneDreamscope = null;
    /// <summary>
    /// Disabled while the cooldown runs. Its onDisabledClick handler, set in Awake, plays a refusal
    /// sound and shows a tip.
    /// </summary>
    [SerializeField] private Button m_hintButton = null;
    /// <summary>
    /// Its animation frames stand for cooldown progress: the last frame means the hint is ready.
    /// </summary>
    [SerializeField] public Sprite m_hintFill = null;
    /// <summary>
    /// Template for the hint circle. ActivateHint moves the original; ShowHintCircleOnObject clones
    /// it and attaches the clone to other objects.
    /// </summary>
    [SerializeField] private Sprite m_hintCircle = null;
    [SerializeField] private Sprite m_layerRobot = null;
    [SerializeField] public Button m_buttonStrategyGuide = null;
    [SerializeField] public Button m_buttonGoals = null;
    [SerializeField] private Button m_menuButton = null;
    [SerializeField] private Button m_returnButton = null;
    [SerializeField] public Button m_buttonTransition = null;
    /// <summary>
    /// The left and right panels sit at UI.leftSide and UI.rightSide while shown, and 450 units
    /// further outward while hidden.
    /// </summary>
    [SerializeField] private GameObject m_panelLeft = null;
    [SerializeField] private GameObject m_panelRight = null;
    [SerializeField] private ColorPlane m_topFade = null;
    [SerializeField] private ColorPlane m_bottomFade = null;
    /// <summary>
    /// Of the two tip bars, only the "Top" pair is moved by ShowTip and HideTip; m_tipBg only has
    /// its z and start position set.
    /// </summary>
    [SerializeField] private Sprite m_tipBg = null;
    [SerializeField] private TextMesh m_tipText = null;
    [SerializeField] private Sprite m_tipBgTop = null;
    [SerializeField] private TextMesh m_tipTextTop = null;
    /// <summary>
    /// Parent of every goal row. ClearGoals destroys all of its children, and its local position
    /// compared with m_goalsStartPos tells whether it is open.
    /// </summary>
    [SerializeField] public Sprite m_goalsWindow = null;
    /// <summary>
    /// Check-mark template cloned for each goal row; RefreshGoals uses frame 0 for an open goal and
    /// frame 9 for a completed one.
    /// </summary>
    [SerializeField] private Sprite m_animCheck = null;
    /// <summary>
    /// Robot frame sprite. HideGadgets hides it, and ShowRobotAssistant shows it whether or not the
    /// robot has been collected.
    /// </summary>
    [SerializeField] private Sprite m_derjakRobot = null;
    [SerializeField] public Sprite m_animationRobotNotActive = null;
    [SerializeField] private Sprite m_assistantShadow = null;
    /// <summary>
    /// Robot states: Active loops while the assistant is on, True plays forward to activate and
    /// backwards to deactivate, False is the refusal animation, and NotActive is the idle sprite.
    /// </summary>
    [SerializeField] public CompositionSequence m_animationRobotActive = null;
    [SerializeField] private CompositionSequence m_animationRobotFalse = null;
    [SerializeField] public CompositionSequence m_animationRobotTrue = null;
    [SerializeField] public CompositionSequence m_animationRobotEnable = null;
    [SerializeField] private Sprite m_layerThoughtscope = null;
    [SerializeField] private Sprite m_derjakDreamscope = null;
    /// <summary>
    /// Dreamscope cursor animations; DoUpdate moves them to the mouse position each frame while the
    /// dreamscope is active.
    /// </summary>
    [SerializeField] public CompositionSequence m_animationDreamscopeActivation = null;
    [SerializeField] public CompositionSequence m_animationDreamscopeIdle = null;
    [SerializeField] public CompositionSequence m_animationDreamscopeFound = null;
    [SerializeField] public CompositionSequence m_animationDreamscopeStartFounding = null;
    [SerializeField] private CompositionSequence m_animationDreamscopeInPanel = null;
    [SerializeField] private CompositionSequence m_dreamscopeCharged = null;

    /// <summary>
    /// Set in Awake. Each static method reads it, so if a second panel runs Awake, the static calls
    /// go to that second panel.
    /// </summary>
    private static IngamePanel s_instance;
   
    /// <summary>
    /// Record which sub-panels were visible when this panel was last hidden, so that Show and
    /// ShowDynamically reopen exactly those.
    /// </summary>
    public static bool m_inventoryWasVisible;
    public static bool m_hoPanelWasVisible;
    public static bool m_symbolHOPanelWasVisible;
    /// <summary>
    /// Guards Show and Hide against repeated calls, and gates the per-frame hint fill update in
    /// DoUpdate.
    /// </summary>
    public bool m_visible;

    /// <summary>
    /// Remaining hint cooldown in seconds; 0 means the hint is ready.
    /// </summary>
    private float m_hintCooldown;
    /// <summary>
    /// Non-null while the tip bar is out. ShowTip checks it to choose between sliding the bar in
    /// and only extending its countdown.
    /// </summary>
    private Timer m_hideTipTimer;
    private Timer m_hideGoalsTimer;
    /// <summary>
    /// Set by CompleteGoal and cleared when the check animation finishes. While it is set, AddGoal
    /// draws the new row 2.5 s later, so the row is not built during the check animation.
    /// </summary>
    private bool completionPending;
    /// <summary>
    /// Slide offsets for the tip bars: 140 up for the bottom bar, 140 down for the top bar.
    /// </summary>
    private static Vector3 TIP_OFFSET = new Vector3(0, 140, 0);
    private static Vector3 TIP_TOP_OFFSET = new Vector3(0, -140, 0);

    /// <summary>
    /// Picked once at static initialisation: the goals window slides 820 units in x on wide layouts
    /// and 1060 otherwise.
    /// </summary>
    private static Vector3 GOALS_OFFSET = new Vector3(UI.wide? 820 : (1060), 0, 0);
    /// <summary>
    /// Goals layout: the major row sits at (-160, 430), and minor rows sit at x -100, each 70 lower
    /// than the last. For example, minor row 2 is at y 430 - 2·70 = 290.
    /// </summary>
    private static int GOALS_VERTICAL_OFFSET = 430;
    private static int GOALS_MAJOR_OFFSET = -160;
    private static int GOALS_MINOR_OFFSET = -100;
    private static int GOALS_ALIGN_WORDS = 550;
    private static int GOALS_LINE_SPACING = 70;
    private static int GOALS_TEXT_VERTICAL_OFFSET = -10;
    /// <summary>
    /// Text colours: GOALS_TEXT_COLOR for open goals, GOALS_FADE_COLOR for completed ones.
    /// FadeToColor blends from the first to the second.
    /// </summary>
    private static Color GOALS_TEXT_COLOR = new Color32(222, 213, 118, 255);
    private static Color GOALS_FADE_COLOR = new Color32(196, 145, 4, 255);
    private static int GOALS_TEXT_SIZE = 10;

    /// <summary>
    /// Raised by OnShowHint once the hint circle has been placed and started animating.
    /// </summary>
    public event EventHandler<EventArgs> showHint;

    public Sprite hintCircle { get { return m_hintCircle; } }
    
    public static IngamePanel instance { get { return s_instance; } }

    public Button btnMenu { get { return m_menuButton; } }

    public Button btnHint { get { return m_hintButton; } }

    public Button btnReturn { get { return m_returnButton; } }

    private void Awake()
    {
        // Registered first, because handlers wired below (for example the disabled-hint click
        // calling ShowTip) go through s_instance.
        s_instance = this;
        m_visible = true;
        transform.position = new Vector3(0f, 0f, -5000f);
        m_dreamscopeInPanel.StopAndHide();
        // Tip text size is 10 on wide layouts and 7 otherwise.
        m_tipText.characterSize =(UI.wide ? 10 : 7);
        m_tipTextTop.characterSize =(UI.wide ? 10 : 7);

        // Hidden when hints are switched off in options; ShowDynamically later re-syncs visibility
        // with the option.
        if (!Profiles.current.options.showHint)
            m_hintButton.Hide();

        // Stops every robot and dreamscope animation so that nothing plays until a state calls for
        // it.
        m_animCheck.StopAnimation();
        m_animationDreamscopeActivation.StopAndHide();
        m_animationDreamscopeIdle.StopAndHide();
        m_animationDreamscopeFound.StopAndHide();
        m_animationDreamscopeStartFounding.StopAndHide();
        m_dreamscopeCharged.StopAndHide();
        m_animationRobotActive.StopAndHide();
        m_animationRobotFalse.StopAndHide();
        m_animationRobotTrue.StopAndHide();
        m_animationRobotEnable.StopAndHide();
        m_assistantShadow.Hide();
        m_animationRobotNotActive.Hide();
        // Clicks reach ClickOnRobot through the "jimmy" child of the active and enable sequences
        // and through the idle sprite, so the robot reacts in any of these visual states.
        m_animationRobotActive.GetChild("jimmy", false).GetComponent<GameElement>().onMouseClick = ClickOnRobot;
        m_animationRobotNotActive.onMouseClick = ClickOnRobot;
        m_animationRobotEnable.GetChild("jimmy", false).GetComponent<GameElement>().onMouseClick = ClickOnRobot;
        // Picks which robot sprite shows from GameState and RobotAssistant.state.
        ShowRobotAssistant();

        // Restores the dreamscope slot if it was collected earlier.
        if (GameState.Has("thoughtscope_in_panel"))
            ActivateThoughtscope();
      
        // Map book and diary button stay hidden until "map_in_panel" is in GameState.
        if(!GameState.Has("map_in_panel")) 
        { 
            m_mapBook.Hide();
            m_buttonDiary.Hide();
        }
        // These hide the dreamscope parts that ActivateThoughtscope may have just shown; the
        // second "thoughtscope_in_panel" check further down shows them again when the key exists.
        m_animationDreamscopeInPanel.StopAndHide();
        m_zoneDreamscope.Hide();
        animDreamscopeCharged.StopAndHide();
        layerThoughtscope.Hide();
        m_derjakDreamscope.Hide();

        // Docks the side panels at their shown positions; Hide moves them 450 units further out.
        m_panelLeft.transform.localPosition = new Vector3(UI.leftSide, 0f, 0f);
        m_panelRight.transform.localPosition = new Vector3(UI.rightSide, 0f, 0f);

        // Runs when the disabled hint button is clicked during the cooldown.
        m_hintButton.onDisabledClick += delegate(MouseResponder a)
        {
            AudioSystem.PlaySound("common/no_hint");
            ShowTip(Localization.GetString("hint_being_cooldowned", "tips"));
        };

        // The transition, hint, diary, menu, strategy-guide and goals buttons all route to the
        // handlers further down.
        buttonTransition.onMouseClick += OnTransitionZoneClick;
        m_hintButton.onMouseClick += OnHintButton;
        m_buttonDiary.onMouseClick += OnDiaryClick;
        m_menuButton.onMouseClick += OnMenuButton;
        m_buttonStrategyGuide.onMouseClick += OnStrategyGuideButton;
        m_buttonGoals.onMouseClick += OnGoalsButton;
        // Hovering plays the diary hover animation forward, and leaving plays it backwards.
        m_buttonDiary.onMouseEnter += delegate(MouseResponder responder)
        {
            m_containerDiaryHover.ShowAndPlay();
        };
        m_buttonDiary.onMouseLeave += delegate(MouseResponder responder)
        {
            m_containerDiaryHover.PlayBackwards();
        };

        // Starts disabled until ShowReturnButtonIfNeeded enables it for a scene that has somewhere
        // to return to.
        m_returnButton.Disable();

        m_hintCircle.FixedRenderQueue = 25000;
        m_hintCircle.Hide();

        // SetIfNot writes 0 only when the key is missing, so a saved cooldown is kept; the cast
        // assumes the stored value is a float.
        GameState.SetIfNot(s_hintCooldownState, 0f);
        m_hintCooldown = (float)GameState.Get(s_hintCooldownState);

        m_hintFill.Hide();
        // Calling with 0 applies the loaded cooldown without spending time: the button becomes
        // enabled when it is 0, and disabled with the matching fill frame otherwise.
        UpdateHintFill(0f);

        // A left or right click on either tip bar hides it, and the same applies to the goals
        // window.
        m_tipBg.onMouseClick += HideTip;
        m_tipBg.onRightMouseClick += HideTip;
        m_tipBgTop.onMouseClick += HideTip;
        m_tipBgTop.onRightMouseClick += HideTip;
        m_goalsWindow.onMouseClick += HideGoals;
        m_goalsWindow.onRightMouseClick += HideGoals;


        ShowRobotAssistant();
        if (GameState.Has("thoughtscope_in_panel"))
        {
            Debug.Log("ACTIVATING scope");
            ActivateThoughtscope();
        }
        
        // New journal pages update the diary button. Opening the journal swaps the hover container
        // for the open container, and closing swaps them back.
        NotificationCenter.AddObserver("JournalAddPage", OnDiaryRecord);
        NotificationCenter.AddObserver("ScreenStarted", ScreenStarted);
        NotificationCenter.AddObserver("JournalClosed", (a) =>
        {
            m_containerDiaryOpen.Hide();
            m_containerDiaryHover.Show();
            // The new-chapter idle animation restarts after closing only while the
            // "diary_new_chapter" flag is still true.
            if ((bool)GameState.Get("diary_new_chapter", false))
            {
                m_diaryRecordIdle.ShowAndPlay();
            }
        });
        NotificationCenter.AddObserver("JournalOpened", a => { m_containerDiaryOpen.Show();  m_containerDiaryHover.Hide(); m_diaryRecordIdle.Hide(); });
        m_containerDiaryOpen.Hide();
        m_diaryRecordIdle.StopAndHide();
        m_containerDiaryHover.StopAndHide();

        // Brings the diary, robot, transition and dreamscope visuals in line with GameState and
        // subscribes the dreamscope mouse handlers.
        ValidateStartState();

        //Установка отрисовки подсказки в окнах квеста
        if (Scene.CurrentScene != null)
        {
            if (Scene.CurrentScene is QuestScene || Scene.CurrentScene is MinigameScene)
                m_tipBg.z = 4100;
        }
        
        m_tipBg.z = -100;
        
        //инициализируем начальные координаты окошек, с которыми нужно сравнивать при автоматическом скрытии окошка с подсказками и целями
        m_tipBgStartPos = m_tipBg.transform.localPosition;
        // These static start positions are the reference DoUpdate and OnGoalsButton compare
        // against to decide whether a window is open, so they must be captured before anything
        // moves the windows.
        m_goalsStartPos = m_goalsWindow.transform.localPosition;
        m_tipBgTopStartPos = m_tipBgTop.transform.localPosition;
        m_btnSGStartPos = m_buttonStrategyGuide.transform.localPosition;
        
    }

    void ScreenStarted(Notification notify)
    {
        Screen screen = notify.sender as Screen;

        if(screen != null)
        {
        }
    }

//added for working with goals
    private static Vector3 m_tipBgStartPos = Vector3.zero;
    private static Vector3 m_tipBgTopStartPos = Vector3.zero;
    
    private static Vector3 m_goalsStartPos = Vector3.zero;
    
    private static Vector3 m_btnReturnStartPos = Vector3.zero;
    private static Vector3 m_btnSGStartPos = Vector3.zero;

    /// <summary>
    /// Registers a goal once, opens the goals window, and draws the goal's row. A major goal (minor
    /// 0) clears the window and draws a heading in the nrkis font. A minor goal is appended below
    /// in the mvboli_40 font, with its y position taken from Goals.GetMinorCount. While
    /// completionPending is set, the drawing waits 2.5 s.
    /// </summary>
    public void AddGoal(int major, int minor = 0, bool isManual = false)
    {
        // A duplicate major/minor pair does nothing: no window opens and no row is drawn.
        if (!Goals.IsExists(major, minor))
        {
            Goals.Add(major, minor);
            
            // Opens the window, or extends its timer, before the row exists; isManual gives a
            // first open 30 s instead of 5 s.
            ShowGoals(isManual);
            
            // Minor number 0 marks a major goal, which replaces everything shown in the window.
            if (minor == 0)
            {
                Debug.Log("adding major goal, completion pending is " + completionPending);
                if (completionPending)
                    AddTimer(2.5f, delegate(Timer timer)
                    {
                        // Removes the previous major goal and its minors before drawing the new
                        // heading.
                        ClearGoals();

                        // The clone's name "goal_<major>_<minor>" is what CompleteGoal later finds
                        // with GameObject.Find.
                        Sprite goal = m_animCheck.Clone();
                        goal.transform.parent = m_goalsWindow.transform;
                        goal.transform.localPosition = new Vector3(GOALS_MAJOR_OFFSET, GOALS_VERTICAL_OFFSET, -10);
                        goal.name = "goal_" + major + "_" + minor;
                        // autoPlayType None keeps the check on its first frame; opacity 0 followed
                        // by FadeIn makes the row appear gradually.
                        goal.autoPlayType = ChangeType.None;
                        goal.opacity = 0;
                        goal.FadeIn();

                        TextMesh text = null;
                        // The label is a child placed 30 units right of the check, so it moves and
                        // gets destroyed together with the check.
                        var textObj = new GameObject("text");
                        textObj.transform.parent = goal.transform;
                        textObj.transform.localPosition = new Vector3(30, GOALS_TEXT_VERTICAL_OFFSET, -2);
                        text = textObj.AddComponent<TextMesh>();
                        text.font = (Font)Resources.Load("gui/font/nrkis");
                        text.anchor = TextAnchor.MiddleLeft;
                        text.alignment = TextAlignment.Left;
                        text.characterSize = GOALS_TEXT_SIZE;
                        text.text = Localization.GetString("goal_" + major + "_" + minor, "goals");

                        MeshRenderer m = textObj.GetComponent<MeshRenderer>();
                        m.castShadows = true;
                        m.receiveShadows = true;
                        m.material = text.font.material;
                        m.material.color = GOALS_TEXT_COLOR;
                        // Alpha is forced to 0 so that TextFadeIn can raise it to 1 from the
                        // material's current colour.
                        m.material.color = new Color(m.material.color.r, m.material.color.g, m.material.color.b, 0);
                        StartCoroutine(TextFadeIn(m));
                        m.enabled = true;
                        // Wraps the label at a width of 550 units.
                        text.AlignWords(GOALS_ALIGN_WORDS);
                    });
                else
                {
                    // Immediate path, used when no completion animation is in progress; it draws
                    // the same heading at once.
                    ClearGoals();

                    Sprite goal = m_animCheck.Clone();
                    goal.transform.parent = m_goalsWindow.transform;
                    goal.transform.localPosition = new Vector3(GOALS_MAJOR_OFFSET, GOALS_VERTICAL_OFFSET, -10);
                    goal.name = "goal_" + major + "_" + minor;
                    goal.autoPlayType = ChangeType.None;
                    goal.opacity = 0;
                    goal.FadeIn();

                    TextMesh text = null;
                    var textObj = new GameObject("text");
                    textObj.transform.parent = goal.transform;
                    textObj.transform.localPosition = new Vector3(30, GOALS_TEXT_VERTICAL_OFFSET, -2);
                    text = textObj.AddComponent<TextMesh>();
                    text.font = (Font)Resources.Load("gui/font/nrkis");
                    text.anchor = TextAnchor.MiddleLeft;
                    text.alignment = TextAlignment.Left;
                    text.characterSize = GOALS_TEXT_SIZE;
                    text.text = Localization.GetString("goal_" + major + "_" + minor, "goals");

                    MeshRenderer m = textObj.GetComponent<MeshRenderer>();
                    m.castShadows = true;
                    m.receiveShadows = true;
                    m.material = text.font.material;
                    m.material.color = GOALS_TEXT_COLOR;
                    m.material.color = new Color(m.material.color.r, m.material.color.g, m.material.color.b, 0);
                    StartCoroutine(TextFadeIn(m));
                    m.enabled = true;
                    text.AlignWords(GOALS_ALIGN_WORDS);
                }
            }
            else
            {
                if (completionPending)
                    AddTimer(2.5f, delegate(Timer timer)
                    {
                        //показываем мининомер
                        Sprite goal = m_animCheck.Clone();
                        goal.transform.parent = m_goalsWindow.transform;
                        // Row position comes from the minor count. For example, if
                        // GetMinorCount(major) returns 2, the row lands at y 430 - 2·70 = 290.
                        goal.transform.localPosition = new Vector3(GOALS_MINOR_OFFSET, GOALS_VERTICAL_OFFSET - (Goals.GetMinorCount(major) * GOALS_LINE_SPACING), -10);
                        goal.name = "goal_" + major + "_" + minor;
                        goal.autoPlayType = ChangeType.None;
                        goal.opacity = 0;
                        goal.FadeIn();

                        TextMesh text = null;
                        var textObj = new GameObject("text");
                        textObj.transform.parent = goal.transform;
                        textObj.transform.localPosition = new Vector3(30, GOALS_TEXT_VERTICAL_OFFSET, -2);
                        text = textObj.AddComponent<TextMesh>();

                        // Minor goals use a different font from the major heading.
                        text.font = (Font)Resources.Load("gui/font/mvboli_40");
                        text.anchor = TextAnchor.MiddleLeft;
                        text.alignment = TextAlignment.Left;
                        text.characterSize = GOALS_TEXT_SIZE;
                        text.text = Localization.GetString("goal_" + major + "_" + minor, "goals");

                        MeshRenderer m = textObj.GetComponent<MeshRenderer>();
                        m.castShadows = true;
                        m.receiveShadows = true;
                        m.material = text.font.material;
                        m.material.color = GOALS_TEXT_COLOR;
                        m.material.color = new Color(m.material.color.r, m.material.color.g, m.material.color.b, 0);
                        StartCoroutine(TextFadeIn(m));
                        m.enabled = true;
                        text.AlignWords(GOALS_ALIGN_WORDS);
                    });
                else
                {
                    // Immediate minor path: it appends to the existing rows without clearing them.
                    Sprite goal = m_animCheck.Clone();
                    goal.transform.parent = m_goalsWindow.transform;
                    Debug.Log("goal window CHILD count " + m_goalsWindow.transform.GetChildCount());
                    goal.transform.localPosition = new Vector3(GOALS_MINOR_OFFSET, GOALS_VERTICAL_OFFSET - (Goals.GetMinorCount(major) * GOALS_LINE_SPACING), -10);
                    goal.name = "goal_" + major + "_" + minor;
                    goal.autoPlayType = ChangeType.None;
                    goal.opacity = 0;
                    goal.FadeIn();

                    TextMesh text = null;
                    var textObj = new GameObject("text");
                    textObj.transform.parent = goal.transform;
                    textObj.transform.localPosition = new Vector3(30, GOALS_TEXT_VERTICAL_OFFSET, -2);
                    text = textObj.AddComponent<TextMesh>();

                    text.font = (Font)Resources.Load("gui/font/mvboli_40");
                    text.anchor = TextAnchor.MiddleLeft;
                    text.alignment = TextAlignment.Left;
                    text.characterSize = GOALS_TEXT_SIZE;
                    text.text = Localization.GetString("goal_" + major + "_" + minor, "goals");

                    MeshRenderer m = textObj.GetComponent<MeshRenderer>();
                    m.castShadows = true;
                    m.receiveShadows = true;
                    m.material = text.font.material;
                    m.material.color = GOALS_TEXT_COLOR;
                    m.material.color = new Color(m.material.color.r, m.material.color.g, m.material.color.b, 0);
                    StartCoroutine(TextFadeIn(m));
                    m.enabled = true;
                    text.AlignWords(GOALS_ALIGN_WORDS);
                }
            }
        }
       
        
    }


    /// <summary>
    /// Rebuilds the window from Goals state for the current major goal: a heading row plus up to
    /// four existing minors. Rows appear at full opacity with no fade. Completed goals show check
    /// frame 9 and the faded colour; open goals show frame 0 and the normal colour.
    /// </summary>
    public void RefreshGoals()
    {
        ClearGoals();

        // Goals.GetCurrent decides which major goal the window shows.
        int major = Goals.GetCurrent();
        int minorCount = Goals.GetMinorCount(major);
        
        
        Sprite goal = null; 
        goal = m_animCheck.Clone();
        goal.transform.parent = m_goalsWindow.transform;
        goal.transform.localPosition = new Vector3(GOALS_MAJOR_OFFSET, GOALS_VERTICAL_OFFSET, -10);
        goal.name = "goal_" + major + "_" + 0;
        goal.autoPlayType = ChangeType.None;
        goal.opacity = 1;

        TextMesh text = null;
        var textObj = new GameObject("text");
        textObj.transform.parent = goal.transform;
        textObj.transform.localPosition = new Vector3(30, GOALS_TEXT_VERTICAL_OFFSET, -2);
        text = textObj.AddComponent<TextMesh>();
        text.font = (Font)Resources.Load("gui/font/nrkis");
        text.anchor = TextAnchor.MiddleLeft;
        text.alignment = TextAlignment.Left;
        text.characterSize = GOALS_TEXT_SIZE;
        text.text = Localization.GetString("goal_" + major + "_" + 0, "goals");
        MeshRenderer m = textObj.GetComponent<MeshRenderer>();
        m.castShadows = true;
        m.receiveShadows = true;
        m.material = text.font.material;
        // Completion is read per row, so a finished heading is drawn faded even when some of its
        // minors are still open.
        if (Goals.IsComplete(major, 0))
        {
            goal.frame = 9;
            m.material.color = GOALS_FADE_COLOR;
           
        }
        else
        {
            goal.frame = 0;
            m.material.color = GOALS_TEXT_COLOR;
        }
        m.enabled = true;
        text.AlignWords(GOALS_ALIGN_WORDS);

        // Counts only the minors that exist, so gaps close up. For example, if minors 1 and 3
        // exist, minor 3 is drawn on row 2 at y 290.
        int minorNumber = 0;
        // Only minor numbers 1 to 4 are checked; a minor above 4 is never drawn here.
        for (int minor = 1; minor <= 4; minor++)
        {
            if (Goals.IsExists(major, minor))
            {
                minorNumber++;
                goal = null;
                goal = m_animCheck.Clone();
                goal.transform.parent = m_goalsWindow.transform;
                goal.transform.localPosition = new Vector3(GOALS_MINOR_OFFSET, GOALS_VERTICAL_OFFSET - (minorNumber * GOALS_LINE_SPACING), -10);
                goal.name = "goal_" + major + "_" + minor;
                goal.autoPlayType = ChangeType.None;
                goal.opacity = 1;

                text = null;
                textObj = new GameObject("text");
                textObj.transform.parent = goal.transform;
                textObj.transform.localPosition = new Vector3(30, GOALS_TEXT_VERTICAL_OFFSET, -2);
                text = textObj.AddComponent<TextMesh>();

                text.font = (Font)Resources.Load("gui/font/mvboli_40");
                text.anchor = TextAnchor.MiddleLeft;
                text.alignment = TextAlignment.Left;
                text.characterSize = GOALS_TEXT_SIZE;
                text.text = Localization.GetString("goal_" + major + "_" + minor, "goals");
                m = textObj.GetComponent<MeshRenderer>();
                m.castShadows = true;
                m.receiveShadows = true;

                m.material = text.font.material;
                if (Goals.IsComplete(major, minor))
                {
                    Debug.Log("goal is complete " + major + " " + minor );
                    goal.frame = 9;
                    m.material.color = GOALS_FADE_COLOR;
                }
                else
                {
                    goal.frame = 0;
                    m.material.color = GOALS_TEXT_COLOR;
                }
                    
                m.enabled = true;
                text.AlignWords(GOALS_ALIGN_WORDS);
            }
        }
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so the child count does not shrink
    /// during the loop and every index stays valid. The destroyed rows are still present until
    /// then.
    /// </summary>
    public void ClearGoals()
    {
        for (int m = 0; m < m_goalsWindow.transform.GetChildCount(); m++)
        {
            Destroy(m_goalsWindow.transform.GetChild(m).gameObject);
        }

        // Asks Unity to release assets that nothing references any more, such as fonts loaded for
        // the removed labels.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// For an existing goal, marks it complete and animates its row 0.5 s later: the check plays
    /// its animation and the label fades to the completed colour.
    /// </summary>
    public void CompleteGoal(int major, int minor = 0)
    {
        if (Goals.IsExists(major, minor))
        {
            // Set for any existing goal, even one already complete. It is cleared only by the
            // onFinish of the check animation below.
            completionPending = true;
            if (!Goals.IsComplete(major, minor))
            {

                // The state changes at once; only the visuals wait for the timer.
                Goals.SetComplete(major, minor);
                ShowGoals();

                AddTimer(0.5f, delegate(Timer timer)
                {
                    // If no row with that name is on screen (for example, the window shows another
                    // major goal), nothing animates, but the goal stays complete.
                    var goalObj = GameObject.Find("goal_" + major + "_" + minor);

                    if (goalObj != null)
                    {
                        Sprite goal = goalObj.GetComponent<Sprite>();
                        goal.autoPlayType = ChangeType.StartToEnd;
                        // Plays the check from its first to its last frame; when it finishes,
                        // AddGoal stops delaying new rows.
                        goal.PlayAnimation(ChangeType.StartToEnd).onFinish = () => completionPending = false;
                        // The label child is found by its fixed name "text", which AddGoal and
                        // RefreshGoals give it.
                        MeshRenderer m = goalObj.transform.FindChild("text").GetComponent<MeshRenderer>();
                        StartCoroutine(FadeToColor(m));
                    }


                });
            }
        }
        else
        {
            // A goal that was never added is only logged.
            Debug.Log("!!! GOAL DOES NOT EXIST !!!");
        }
    }

 
    /// <summary>
    /// Blends a label from GOALS_TEXT_COLOR to GOALS_FADE_COLOR in steps of 0.1, one step every 0.1
    /// s, so about one second in total.
    /// </summary>
    private IEnumerator FadeToColor(MeshRenderer rdr)
    {
        Debug.Log("started fadetocolor");
        float t = 0;
        while (t <1)
        {
            // A destroyed renderer compares equal to null in Unity, so the coroutine stops cleanly
            // when ClearGoals removes the row mid-fade.
            if (rdr != null)
                rdr.material.color = Color.Lerp(GOALS_TEXT_COLOR, GOALS_FADE_COLOR, t);
            else
                break;

            t += 0.1f;
            Math.Round(t, 1);
            yield return new WaitForSeconds(0.1f);

        }
    }

    /// <summary>
    /// Fades a label from its current colour (alpha 0, as set by the caller) to the same RGB at
    /// alpha 1, in 0.1 steps every 0.1 s. A second loop then adds 0.1 alpha per step until it
    /// reaches 1, in case the blend stopped short.
    /// </summary>
    private IEnumerator TextFadeIn(MeshRenderer rdr)
    {
        float t = 0;
        // Fallback colours, used only when the renderer is already gone at start.
        Color colorStart = GOALS_TEXT_COLOR;
        Color colorEnd = colorStart;

        if (rdr != null)
        {
            colorStart = rdr.material.color;
            colorEnd = new Color(rdr.material.color.r, rdr.material.color.g, rdr.material.color.b, 1);
        }
        while (t < 1f)
        {
            if (rdr != null)
                rdr.material.color = Color.Lerp(colorStart, colorEnd, t);
            else
                break;

            t += 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
        if (rdr != null)
        {
            while (rdr.material.color.a < 1)
            {
                if (rdr != null)
                    rdr.material.color = new Color(rdr.material.color.r,
                                                                       rdr.material.color.g,
                                                                       rdr.material.color.b,
                                                                       rdr.material.color.a + 0.1f);
                else
                    break;
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Start runs after every Awake. Here HD textures are substituted, and the dreamscope
    /// animations are stopped again, including the in-panel one.
    /// </summary>
    private void Start()
    {
        SubstituteHDTextures.SubstituteIfHDDevice(this);
        m_animationDreamscopeActivation.StopAndHide();
        m_animationDreamscopeIdle.StopAndHide();
        m_animationDreamscopeFound.StopAndHide();
        m_animationDreamscopeStartFounding.StopAndHide();
        m_animationDreamscopeInPanel.StopAndHide();
    }

    /// <summary>
    /// A charged dreamscope shows the charged animation; an uncharged one shows the static layer.
    /// The frame sprite shows in both cases.
    /// </summary>
    private void ShowDreamscope()
    {
        m_zoneDreamscope.Show();

        if (Dreamscope.charged)
            animDreamscopeCharged.ShowAndPlay();
        else
            layerThoughtscope.Show();

        m_derjakDreamscope.Show();
    }

    /// <summary>
    /// Hides every dreamscope part in the panel, including the hover animation.
    /// </summary>
    private void HideDreamscope()
    {
        m_zoneDreamscope.Hide();
        animDreamscopeCharged.StopAndHide();
        layerThoughtscope.Hide();
        m_derjakDreamscope.Hide();
        m_animationDreamscopeInPanel.StopAndHide();
    }

    /// <summary>
    /// Called on mouse down on the dreamscope slot. The panel becomes the target responder, the
    /// start animation is rewound and shown at the cursor (DoUpdate keeps moving it), and the slot
    /// is emptied.
    /// </summary>
    public void ActivateDreamscope()
    {
        App.SetTargetResponder(this);

        m_animationDreamscopeStartFounding.Rewind(false);
        m_animationDreamscopeStartFounding.Show();

        Dreamscope.Activated();
        HideDreamscope();
    }

    /// <summary>
    /// Ends dreamscope use. If nothing was found or is being shown, it shows the "dreamscope_miss"
    /// tip. It then restores the cursor and input routing and flies the start animation back to the
    /// panel.
    /// </summary>
    public void DeactivateDreamscope()
    {
        if (!Dreamscope.found && !Dreamscope.showing && !Dreamscope.showingAnimation)
            Scene.CurrentScene.ShowTip("dreamscope_miss");

        App.OverrideCursor(null);
        App.SetTargetResponder(null);
        Dreamscope.Deactivate();

        // Re-sends MouseEntered to the object under the cursor, so its hover state is rebuilt
        // after the cursor override ends.
        if (App.objectUnderMouse != null)
            App.objectUnderMouse.MouseEntered(App.mousePosition2D);

        m_animationDreamscopeIdle.StopAndHide();
        m_animationDreamscopeFound.StopAndHide();
        m_animationDreamscopeStartFounding.StopAndHide();
        m_animationDreamscopeActivation.StopAndHide();
        // Rewound and shown again because it is the sprite that flies back to the panel.
        m_animationDreamscopeStartFounding.Rewind(false);
        m_animationDreamscopeStartFounding.Show();

        AudioSystem.PlaySound("dreamscope/fly_to_panel");
        // Flies to (1920, 850, -8500) over 1 s. The callback puts the sprite back under the idle
        // animation's parent, resets its scale to 1 and its z to -4000, and then refills the slot.
        ToolFoundScreen.FlyToPanel(m_animationDreamscopeStartFounding, 1f,
                                   new Vector3(1920, 850, -8500), delegate(ToolFoundScreen screen)
                                                                  {
                                                                      m_animationDreamscopeStartFounding.transform.parent = m_animationDreamscopeIdle.transform.parent;
                                                                      m_animationDreamscopeStartFounding.StopAndHide();
                                                                      m_animationDreamscopeStartFounding.scale = new Vector2(1, 1);
                                                                      m_animationDreamscopeStartFounding.z = -4000;

                                                                      Dreamscope.ShowChargedIfNeeded(Scene.CurrentScene);

                                                                      ShowDreamscope();
                                                                  }, false);
    }

    /// <summary>
    /// Three cases: an active robot is turned off; otherwise, if the top scene has robot zones, the
    /// robot is turned on; otherwise the refusal animation plays. The state changes as soon as the
    /// click lands, while RobotAssistant.Deactivate or Activate runs only when the animation
    /// finishes.
    /// </summary>
    public void ClickOnRobot(MouseResponder responder)
    {
        if (RobotAssistant.state == RobotAssistant.State.Active)
        {
            // Stops the looping flight sound that was started on activation.
            AudioSystem.StopSound("common/animation_jimmy_fly");
            RobotAssistant.SetState(RobotAssistant.State.Deactivation);
            m_animationRobotActive.Hide();
            m_animationRobotTrue.Show();
            // The activation animation played backwards serves as the deactivation animation.
            m_animationRobotTrue.PlayBackwards();
            // onFinish is assigned rather than added, so each click replaces the handler left by
            // the previous use of this sequence.
            m_animationRobotTrue.onFinish = delegate(CompositionSequence finish)
            {
                m_animationRobotTrue.StopAndHide();
                m_animationRobotNotActive.Show();
                RobotAssistant.Deactivate();
                RobotAssistant.ShowBackLightIfNeeded(App.screenStack.Top() as Scene);
            };
            return;
        }

        if (RobotAssistant.SceneHaveRobotZones(App.screenStack.Top() as Scene))
        {
            m_animationRobotEnable.StopAndHide();
            m_animationRobotNotActive.Hide();
            RobotAssistant.SetState(RobotAssistant.State.Activation);
            AudioSystem.PlaySound("common/animation_jimmy_true");
            m_animationRobotTrue.ShowAndPlay();
            m_animationRobotTrue.onFinish = delegate(CompositionSequence finish)
            {
                // The flight sound is played with the loop flag set, and it runs until
                // deactivation or HideRobotAssistant stops it.
                AudioSystem.PlaySound("common/animation_jimmy_fly",true);
                m_animationRobotTrue.StopAndHide();
                m_animationRobotActive.ShowAndPlay();
                RobotAssistant.Activate(App.screenStack.Top() as Scene);
            };
        }
        else
        {
            // The scene has no robot zones: the refusal animation plays once, then the idle sprite
            // comes back.
            AudioSystem.PlaySound("common/animation_jimmy_negative");
            m_animationRobotNotActive.Hide();
            m_animationRobotFalse.ShowAndPlay();
            m_animationRobotFalse.onFinish = delegate(CompositionSequence finish)
            {
                m_animationRobotFalse.Hide();
                m_animationRobotNotActive.Show();
            };
        }
    }

    /// <summary>
    /// Brings the panel in line with saved state: the diary new-chapter animation, the inventory
    /// lock state, the robot layer, the transition button and the dreamscope slot. It also
    /// subscribes the dreamscope mouse handlers.
    /// </summary>
    public void ValidateStartState()
    {
        if ((bool)GameState.Get("diary_new_chapter", false))
            m_diaryRecordIdle.ShowAndPlay();
        else
            m_diaryRecordIdle.StopAndHide();

        // The inventory panel may not exist yet, so both inventory calls check for it first.
        if (GenericPanel<InventoryPanel>.instance != null)
            GenericPanel<InventoryPanel>.instance.ValidateLockState();

        // The robot layer stays visible only after "robot_in_panel" has been recorded.
        if(!GameState.Has("robot_in_panel"))
            m_layerRobot.Hide();

        ValidateTransitionZone();
        
        if (!GameState.Has("thoughtscope_in_panel"))
        {
            animDreamscopeCharged.StopAndHide();
            layerThoughtscope.Hide();
            m_derjakDreamscope.Hide();
        }
        else
        {
            m_zoneDreamscope.Show();

            if (Dreamscope.charged)
                animDreamscopeCharged.ShowAndPlay();
            else
                layerThoughtscope.Show();

            m_derjakDreamscope.Show();
        }

        // Mouse down on either the static layer or the slot zone starts the dreamscope.
        layerThoughtscope.onMouseDown += (responder) =>
                                        {
                                            ActivateDreamscope();
                                        };

        

        // Hovering the slot plays the in-panel animation, and leaving stops and hides it.
        m_zoneDreamscope.onMouseEnter += delegate(MouseResponder responder)
                                        {
                                            m_animationDreamscopeInPanel.ShowAndPlay();
        };

        m_zoneDreamscope.onMouseLeave += delegate(MouseResponder responder)
                                        {
                                            m_animationDreamscopeInPanel.StopAndHide();
                                        };


        m_zoneDreamscope.onMouseDown += delegate (MouseResponder responder)
        {
            ActivateDreamscope();
        };

        if (GenericPanel<InventoryPanel>.instance != null)
            GenericPanel<InventoryPanel>.instance.ValidateStartLayers();
    }

    /// <summary>
    /// Records in GameState that the dreamscope is collected, so later panels restore it, and then
    /// shows the slot in its charged or uncharged look.
    /// </summary>
    public void ActivateThoughtscope()
    {
        GameState.Set("thoughtscope_in_panel", true);
        m_zoneDreamscope.Show();

        if (Dreamscope.charged)
            animDreamscopeCharged.ShowAndPlay();
        else
            layerThoughtscope.Show();

        m_derjakDreamscope.Show();
    }

    public void HideGadgets()
        //to hide dreamscope and robot in quest scenes
    {
        Debug.Log("running hidegadgets");
        // The dreamscope parts are hidden at once; the robot animations follow through the timer
        // below.
        m_derjakRobot.Hide(); 
        m_zoneDreamscope.Hide();
        animDreamscopeCharged.StopAndHide();
        layerThoughtscope.Hide();
        m_derjakDreamscope.Hide();
        m_derjakRobot.Hide();
        AddTimer(0.1f, delegate(Timer t) { HideRobotAssistant(true); }); // жоско задержали, чтобы событие проскочило в другую ветку. падало при первом обсчете автоактива
    }
    
    /// <summary>
    /// The dreamscope returns only if it has been collected, and it is shown charged again if
    /// needed; the robot frame is shown in every case.
    /// </summary>
    public void ShowGadgets()
    {
        Debug.Log("running showgadgets");
        if (GameState.Has("thoughtscope_in_panel"))
        {
            ActivateThoughtscope();
            Dreamscope.ShowChargedIfNeeded(Scene.CurrentScene);
        }
        ShowRobotAssistant();
        m_derjakRobot.Show();   
    }

    public override void DoUpdate(float timeDelta)
    {
        // The cooldown advances only while this panel is visible and no minigame panel is shown,
        // so it pauses otherwise.
        if (!GenericPanel<MinigamePanel>.visible && m_visible)
            UpdateHintFill(timeDelta);

        // While the dreamscope is active and not showing a find, all four cursor animations follow
        // the mouse and the system cursor is hidden each frame.
        if (Dreamscope.activated && !Dreamscope.showing)
        {
            m_animationDreamscopeActivation.pos = App.mousePosition2D;
            m_animationDreamscopeFound.pos = App.mousePosition2D;
            m_animationDreamscopeIdle.pos = App.mousePosition2D;
            m_animationDreamscopeStartFounding.pos = App.mousePosition2D;
            App.OverrideCursor(Cursor.Type.None);
        }

        // After deactivation, the activation animation keeps following the mouse for as long as it
        // stays visible.
        if (!Dreamscope.activated && m_animationDreamscopeActivation.visible && !Dreamscope.showing)
            m_animationDreamscopeActivation.pos = App.mousePosition2D;
            
        // Holding the left button closes an open tip bar and an open goals window; "open" means
        // their position differs from the captured start position. This is skipped in a symbol
        // hidden-object scene with its panel showing.
        if (Input.GetMouseButton(0))
        {
            if (!(Scene.CurrentScene is SymbolHOScene && GenericPanel<SymbolHOPanel>.visible))
            {
                if (m_tipBgTop.transform.localPosition != m_tipBgTopStartPos)
                    HideTip();

                if (m_goalsWindow.transform.localPosition != m_goalsStartPos)
                    HideGoals();
            }
        }

        // Releasing the button ends an active dreamscope unless something was found and its
        // animation has finished.
        if (Input.GetMouseButtonUp(0))
        {
            if (Dreamscope.showingAnimation || !Dreamscope.found)
            {
                if (Dreamscope.activated)
                    DeactivateDreamscope();
            }
        }

        // Cheat shortcut: the R key or the MultiTap gesture, when the console is closed. It clears
        // the minigame skip cooldown if the minigame panel is visible, and the hint cooldown
        // otherwise.
        if (App.CHEATS_ENABLED)
        {
            if (Input.GetKeyDown(KeyCode.R) || Input.MultiTap(4, 1, -1))
            {
                if (!Console.visible)
                {
                    if (GenericPanel<MinigamePanel>.visible)
                        MinigamePanel.skipCooldown = 0;
                    else
                    {
                        m_hintCooldown = 0f;

                        BlinkHintReady();
                    }
                }
            }
        }
    }

    private Vector2 m_hintTarget = Vector2.zero;
    /// <summary>
    /// Search direction for FindInventorySlot: true means scroll right first. Callers reset it to
    /// true before each search.
    /// </summary>
    private bool scrollLeftCheck = true;
    /// <summary>
    /// Read from the profile when the component is created; ShowDynamically reloads it from the
    /// options.
    /// </summary>
    private float s_HintCooldownTime = Profiles.current.options.hintTime;

    public Vector2 hintTarget
    {
        get
        {
            return m_hintTarget;
        }
        set
        {
            // The circle moves only when the target actually changes.
            if (m_hintTarget == value)
                return;

            m_hintCircle.pos = value;

            m_hintTarget = value;
        }
    }

    protected virtual void OnShowHint(EventArgs e)
    {
        if(showHint != null)
            showHint(this, e);
    }

    /// <summary>
    /// If InventoryPanel.ReturnOnActiveTool() returns true, the click does nothing else. A hint is
    /// requested only when the top screen is a Scene.
    /// </summary>
    private void OnHintButton(MouseResponder btn)
    {
        if (!InventoryPanel.ReturnOnActiveTool())
        {
            var screen = App.screenStack.Top();

            if (screen != null && screen is Scene)
            {
                var scene = screen as Scene;

                ActivateHint(scene);
            }
        }
    }

    /// <summary>
    /// Asks the scene for a hint position, using the global candidate when GlobalHint.Available.
    /// With a position, it animates the hint circle there, raises showHint, disables the button and
    /// starts the cooldown. The follow-up checks may then shorten the cooldown or add pointers.
    /// With no position, it falls back to inventory zooms, zoom close buttons or a tip.
    /// </summary>
    private void ActivateHint(Scene currentScene)
    {
        if (currentScene != null)
        {
            // Closes any open postcard before showing a hint.
            currentScene.ClosePostCard(null); // closes postcards on hint

            var hint = GlobalHint.Available ? currentScene.GlobalHintCandidate() : currentScene.HintCandidate();
            if (hint != null)
            {
                AudioSystem.PlaySound("common/hint");

                m_hintCircle.StopAnimation();

                // The circle is reset to frame 0 and hidden so that it restarts cleanly when it is
                // already on screen.
                m_hintCircle.frame = 0;
                m_hintCircle.Hide();

                Vector2 position = (Vector2)hint;

                m_hintCircle.pos = position;

                // Keeps the circle at y 180 or higher; for example, a hint at y 120 moves the
                // circle to y 180.
                if (position.y <= 180f)
                    m_hintCircle.MoveTo(new Vector2 (position.x, 180f), 0f);

                m_hintCircle.Show();

                m_hintCircle.PlayAnimation(ChangeType.StartToEnd);

                OnShowHint(EventArgs.Empty);
                m_hintCircle.opacity = 1f;
                m_hintButton.Disable();
                // Invoke calls by method name, so renaming HideHintDynamically would silently stop
                // the circle from fading.
                Invoke("HideHintDynamically", s_hintVisibilityTime);
                
                // Full cooldown from the options; ValidateHintIfNeeded, on the next line, can
                // replace it with 3 s.
                m_hintCooldown = s_HintCooldownTime;
                Debug.Log("hintcooldown after time = " + m_hintCooldown);
                ValidateHintIfNeeded(m_hintCircle.pos);
                ShowHintedToolIfNeeded();
                ShowHintOnRobotIfNeeded();

                // Places the circle in global coordinates at the candidate position. It goes on
                // layer 15 when the scene has its own camera and on layer 0 otherwise, with its z
                // set 250 below the scene's z.
                hintCircle.globalPos = position;
                hintCircle.gameObject.layer = currentScene.camera != null ? 15 : 0;
                hintCircle.globalZ = currentScene.z - 250;

                // Registering the circle with the scene's ScrolledView makes it scroll together
                // with the content.
                ScrolledView scrolledView = currentScene.GetComponent<ScrolledView>();
                if (scrolledView != null)
                    scrolledView.AddObjectForScroll(hintCircle);

                // A scrolling quest scene is scrolled to the hint, and then its zone visibility is
                // checked again.
                if (currentScene is QuestScene && currentScene.scrolled)
                {
                    currentScene.ScrollTo(hint.Value, delegate
                                                      {
                                                          currentScene.ValidateZoneScrolledVisible();
                                                      });
                }
            }
            else
            {
                // No scene candidate: the code looks for a held tool that is not yet found and
                // whose inventory zoom still has a hint, and if one exists it points at that
                // inventory slot instead.
                bool invWasOpen = false;

                if (!(Scene.CurrentScene is ZoomSceneTool))
                {
                    // Each App.invZooms pair maps a zoom key to a tool name; the first pair that
                    // qualifies wins.
                    foreach (var key in App.invZooms)
                    {
                        // Visited candidates are cleared before each check and again after the
                        // loop, so the zoom checks do not affect one another or later global
                        // hints.
                        GlobalHint.ClearVisitedCandidates();
                        if (Tools.Have(key.Value) &&
                            Tools.Get(key.Value).state !=
                            Tool.State.Found &&
                            GlobalHint.InventoryZoomCandidate(key.Key))
                        {
                            scrollLeftCheck = true;
                            invWasOpen = true;
                            FindInventorySlot(key.Value);

                            break;
                        }
                    }
                    GlobalHint.ClearVisitedCandidates();
                }

                if (!invWasOpen)
                {
                    // If every zoom was visited, the close button of the zoom scene is circled, or
                    // the "global_hint_empty" tip shows when there is no such button. Otherwise
                    // the player is told that not all zones were visited.
                    if (currentScene.isAllZoomsVisited)
                    {
                        if (currentScene is ZoomScene && (currentScene as ZoomScene).closeButton != null)
                        {
                            this.ShowHintCircleOnObject((currentScene as ZoomScene).closeButton.gameObject,
                                                   new Vector3(0, 0, -100),
                                                   null);
                        }
                        else if (currentScene is ZoomSceneTool && (currentScene as ZoomSceneTool).closeButton != null)
                        {
                            this.ShowHintCircleOnObject((currentScene as ZoomSceneTool).closeButton.gameObject,
                                                   new Vector3(0, 0, -100),
                                                   null);
                        }
                        else
                        {
                            ShowTip(Localization.GetString("global_hint_empty", "tips"));
                        }
                    }
                    else
                    {
                        ShowTip(Localization.GetString("not_all_zones_visited", "tips"));
                    }

                    // The tip sound plays in every fallback branch, including when a close button
                    // is circled.
                    AudioSystem.PlaySound("common/tip");
                    invWasOpen = false;
                }
            }
        }
    }

    /// <summary>
    /// Uses up the "is_transition_hinted" flag: the cooldown becomes a short 3 s instead of the
    /// full time, and the hinted portal gets a navigation cursor.
    /// </summary>
    private void ValidateHintIfNeeded(Vector2 hintPos)
    {
        if ((bool)GameState.Get("is_transition_hinted", false))
        {
            GameState.Set("is_transition_hinted", false);
            m_hintCooldown = 3.0f;
            ShowHintCursorOnPortals(hintPos);
        }
       
    }
    /// <summary>
    /// Uses up the portal name stored in GameState and shows a navigation cursor on that zone of
    /// the top screen for 1.5 s. An empty name does nothing.
    /// </summary>
    private void ShowHintCursorOnPortals(Vector2 position)
    {
        string portalName = (string)GameState.Get("is_portal_hinted", string.Empty);
        if (portalName != string.Empty)
        {
            GameState.Set("is_portal_hinted", string.Empty);
            ActiveZone zone = App.screenStack.Top().GetObject<ActiveZone>(portalName, true);
            float moveDeltaY;
            Vector2 newPosition = zone.globalPos;
            
            // A zone below y 180 is raised temporarily. For example, a global y of 100 gives a
            // delta of 80, added to its local y, and it is also shifted 7 left; its old position
            // comes back after 3 s.
            if (newPosition.y <= 180f)
            {
                moveDeltaY = 180f - zone.globalPos.y;
                Vector2 old_pos = new Vector2(zone.x, zone.y);
                zone.MoveTo(new Vector2(zone.x - 7, zone.y + moveDeltaY), 0);
                TouchScreenHint.ShowNavigationCursor(zone, 1.5f);
                AddTimer(3, delegate(Timer timer)
                {
                    if (zone != null)
                        zone.MoveTo(old_pos, 0);
                }
                );
                
            }
            else TouchScreenHint.ShowNavigationCursor(zone, 1.5f);
            
            
        }   
    }

    /// <summary>
    /// Uses up the tool name from an apply-tool hint and starts a fresh slot search, scrolling
    /// right first.
    /// </summary>
    private void ShowHintedToolIfNeeded()
    {
        string toolName = (string)GameState.Get("is_applytooltask_hinted", string.Empty);
        if (toolName != string.Empty)
        {
            GameState.Set("is_applytooltask_hinted", string.Empty);
            scrollLeftCheck = true;
            FindInventorySlot(toolName);
        }
    }

    /// <summary>
    /// Uses up the static Scene.isHintOnRobot flag by circling the idle robot sprite; the empty
    /// callback means nothing runs when the circle ends.
    /// </summary>
    private void ShowHintOnRobotIfNeeded()
    {
        Debug.Log("checking hint on robot if needed");
        if (Scene.isHintOnRobot)
        {
            Debug.Log("showing hint on robot");
            Scene.isHintOnRobot = false;
            this.ShowHintCircleOnObject(this.m_animationRobotNotActive.gameObject,
                                   new Vector3(0, 2.3f, -100),
                                   () => { });
        }
    }

    /// <summary>
    /// Searches recursively for the slot sprite "tool_&lt;name&gt;". If the sprite is missing, it
    /// scrolls right until it can't, then switches direction and scrolls left; when neither
    /// direction can scroll, it logs and stops. If the sprite is found below y -200, it scrolls
    /// toward it and tries again. If the sprite is visible, the inventory opens and the slot is
    /// circled.
    /// </summary>
    private void FindInventorySlot(string toolName)
    {
        var res = GenericPanel<InventoryPanel>.instance.GetObject<Sprite>("tool_" + toolName, true);

        if (res == null)
        {
            if (scrollLeftCheck)
            {
                if (GenericPanel<InventoryPanel>.instance.FastScrollRight())
                    FindInventorySlot(toolName);
                else
                {
                    scrollLeftCheck = false;
                    FindInventorySlot(toolName);
                }
            }
            else
            {
                if (GenericPanel<InventoryPanel>.instance.FastScrollLeft())
                    FindInventorySlot(toolName);
                else
                {
                    Debug.Log("ERROR!");
                }
            }
        }
        else if (res.transform.position.y < -200)
        {
            
            // The slot's x relative to half the screen width decides which way to scroll.
            if (res.transform.position.x < App.ScreenWidth / 2)
                GenericPanel<InventoryPanel>.instance.FastScrollRight();
            else
                GenericPanel<InventoryPanel>.instance.FastScrollLeft();
            FindInventorySlot(toolName);
        }
        else
        {
            // The inventory is opened with the hint flag set; the circle's onFinish clears the
            // flag and closes the inventory again.
            InventoryPanel.IsHintIbventary = true;
            InventoryPanel.DoOpen();
            this.ShowHintCircleOnObject(res.gameObject,
                                   new Vector3(0, 2.3f, -100),
                                   () =>
                                   {
                                       InventoryPanel.IsHintIbventary = false;
                                       InventoryPanel.DoClose();
                                   });
        }
    }

    /// <summary>
    /// Attaches a clone of the hint circle to obj at a local offset. The clone plays once from
    /// frame 0, fades after 2.2 s, and 0.3 s after that the callback runs and the clone is
    /// destroyed. onFinish runs even if obj, and the clone with it, was destroyed in the meantime.
    /// </summary>
    public void ShowHintCircleOnObject(GameObject obj, Vector3 position, Action onFinish = null)
    {
        if (instance != null)
        {
            var sp = instance.m_hintCircle.Clone();

            // The clone goes on the Default layer and ignores the mouse, so clicks reach the
            // object under it.
            sp.gameObject.layer = LayerMask.NameToLayer("Default");

            sp.transform.parent = obj.transform;
            sp.transform.localPosition = position;

            sp.visible = true;
            sp.ignoreMouse = true;
            sp.opacity = 1;
            sp.autoPlayType = ChangeType.None;
            sp.frame = 0;
            sp.PlayAnimation(ChangeType.StartToEnd);

            AddTimer(s_hintVisibilityTime, delegate(Timer timer)
            {
                if (sp != null)
                {
                    sp.FadeOut();
                }

                AddTimer(0.30f, delegate(Timer t)
                {
                    if (onFinish != null)
                        onFinish();
                    // Unity null: the clone disappears along with obj if obj is destroyed first.
                    if (sp != null)
                        Destroy(sp.gameObject);
                }
                );
            }
            );
        }
    }

    /// <summary>
    /// Takes timeDelta off the cooldown and shows the result on the button and the fill. At or
    /// below float.Epsilon, it snaps to 0, enables the button and shows the last fill frame.
    /// Otherwise it disables the button and picks a frame in proportion to elapsed time. Each call
    /// stores the value in GameState.
    /// </summary>
    private void UpdateHintFill(float timeDelta)
    {
        bool animated = false;

        if (instance != null)
            instance.m_hintFill.z = -19f;

        if (m_hintCooldown > 0f)
        {
            m_hintCooldown -= timeDelta;
            animated = true;
        }

        // A small negative overshoot from the subtraction also counts as finished and is clamped
        // to 0.
        if (m_hintCooldown <= float.Epsilon)
        {
            m_hintCooldown = 0;
            m_hintButton.Enable();
            m_hintFill.frame = m_hintFill.framesCount - 1;

            // The ready sound plays only on the call that actually counted the cooldown down to 0,
            // not on every frame afterward.
            if (animated)
                BlinkHintReady();
        }
        else
        {
            m_hintButton.Disable();
            m_hintFill.Show();
            // Example: with 21 frames, a 60 s cooldown and 45 s remaining, the frame is floor(20 ·
            // 15 / 60) = 5.
            m_hintFill.frame = Mathf.FloorToInt((m_hintFill.framesCount - 1) * (s_HintCooldownTime - m_hintCooldown) / s_HintCooldownTime);
        }
            

        GameState.Set(s_hintCooldownState, m_hintCooldown);
    }

    /// <summary>
    /// Lets other code drive the same fill from a 0..1 progress value. For example, 0.5 with 11
    /// frames gives frame 5, and at 1 or above the fill is hidden.
    /// </summary>
    public static void UpdateHintFillProgress(float progress)
    {
        if (s_instance != null)
        {
            s_instance.m_hintFill.frame = Mathf.FloorToInt((s_instance.m_hintFill.framesCount - 1) * progress);
            s_instance.m_hintFill.visible = progress < 1f;
        }
    }

    public static void BlinkHintReady()
    {
        if (s_instance != null)
            AudioSystem.PlaySound("common/hint_ready");
    }

    public Sprite layerThoughtscope
    {
        get { return m_layerThoughtscope; }
    }

    public CompositionSequence animDreamscopeCharged
    {
        get { return m_dreamscopeCharged; }
    }

    public float hintCooldown
    {
        get { return m_hintCooldown; }
        // Writing it directly bypasses UpdateHintFill until the next frame, which then applies the
        // new value.
        set { m_hintCooldown = value; }
    }

    public float hintCooldownTime
    {
        get { return s_HintCooldownTime; }
        // The cooldown length that UpdateHintFill divides by; 0 would make the fill frame
        // undefined.
        set { s_HintCooldownTime = value; }
    }

    public Button buttonTransition { get { return m_buttonTransition; } }

    public void HideHint()
    {
        m_hintCircle.Hide();
        // Also re-enables the button at once if the cooldown is already over.
        UpdateHintFill(0f);
    }

    public void HideHintDynamically()
    {
        m_hintCircle.FadeOut();
        // Invoke again calls by name, so HideHint must keep its name. The 0.75 s delay gives the
        // fade time to finish.
        Invoke("HideHint", 0.75f);
    }

    public void HideHintIfNeeded()
    {
        if(m_hintCircle.visible)
            HideHintDynamically();
    }

    /// <summary>
    /// Cancels running LocalMoveTo actions before starting a new one so that two moves do not
    /// conflict; a time of 0 or less snaps to the position instead.
    /// </summary>
    void MoveObject(GameElement obj, float time, Vector3 position)
    {
        if (obj != null)
        {
            obj.actionManager.RemoveAllActionByType<global::Actions.LocalMoveTo>();

            if (time > 0)
            {
                obj.RunAction(global::Actions.LocalMoveTo.Create(time, position));
            }
            else
            {
                obj.transform.localPosition = position;
            }
        }
    }

    void MoveButtons(float time, Vector3 offset)
    {
        // Moves the scene's bottom scroll arrows; HideTip calls this with a zero offset.
        Scene.MoveArrowScroll(Scene.ZoneScrollType.Bottom, time, offset);
    }

    /// <summary>
    /// Shows a tip in the top tip bar. If the bar is hidden, it slides in by TIP_TOP_OFFSET and a
    /// 12 s Timer is added. If the bar is already out, only the text changes and the countdown
    /// restarts. Nothing happens when tips are off in the options or no panel exists.
    /// </summary>
    public static void ShowTip(string tip)
    {
        if (!Profiles.current.options.showTips)
            return;

        if (s_instance != null)
        {
            // In a symbol hidden-object scene with its panel showing, the bar is used as-is, with
            // no layer or material changes.
            if (Scene.CurrentScene is SymbolHOScene && GenericPanel<SymbolHOPanel>.visible)
            {
                s_instance.m_tipTextTop.text = tip;
                s_instance.m_tipTextTop.AlignWords(UI.viewSize.x - 50);
                // The text starts at half alpha and tints to full over 0.25 s, so each new tip
                // visibly flashes in.
                Color c = s_instance.m_tipTextTop.renderer.material.color;
                c.a = 1f;

                Color ca = c;
                ca.a = 0.5f;
                s_instance.m_tipTextTop.renderer.material.color = ca;
                s_instance.m_tipTextTop.GetActionManager().RunAction(Actions.TintTo.Create(0.25f, c));

                if (s_instance.m_hideTipTimer == null)
                {
                    Debug.Log("hide tip timer is null");
                    s_instance.m_tipBgTop.RunAction(Actions.LocalMoveTo.Create(0.25f, m_tipBgTopStartPos + TIP_TOP_OFFSET));

                    s_instance.m_hideTipTimer = s_instance.gameObject.AddComponent<Timer>();
                    s_instance.m_hideTipTimer.Init(c_tipShownTime, HideTip, false);
                }
                else
                    s_instance.m_hideTipTimer.timeToFire = c_tipShownTime;

            }
            else
            {
                s_instance.m_tipTextTop.text = tip;

                
                //Установка отрисовки подсказки в окнах квеста
                if (Scene.CurrentScene != null)
                {
                    if (Scene.CurrentScene is QuestScene || Scene.CurrentScene is MinigameScene)
                    {
                        // Quest and minigame scenes: the bar and its direct children move to the
                        // Default layer.
                        s_instance.m_tipBgTop.gameObject.layer = LayerMask.NameToLayer("Default");

                        for (int i = 0; i < s_instance.m_tipBgTop.transform.childCount; i++)
                        {
                            s_instance.m_tipBgTop.transform.GetChild(i).gameObject.layer =  LayerMask.NameToLayer("Default");
                        }

                        Renderer renderer = s_instance.m_tipBgTop.renderer;
                        if (renderer != null)
                        {
                            Texture m = null;
                            if (renderer.sharedMaterial)
                                m = renderer.sharedMaterial.mainTexture;
                            // Gives the bar a new material using the "vexillum/Sprites/Normal"
                            // shader with a white tint, keeping the previous main texture.
                            renderer.sharedMaterial = new Material(Shader.Find("vexillum/Sprites/Normal"));
                            renderer.sharedMaterial.color = Color.white;
                            renderer.sharedMaterial.mainTexture = m;
                        }
                        s_instance.m_tipBgTop.z = -100;
                        // The start position gets the same z as the bar, so DoUpdate's position
                        // comparison still treats a closed bar as closed.
                        m_tipBgTopStartPos.z = -100;
                    }
                    else
                    {
                        // Other scenes: the bar follows the scene onto PERSPECTIVE if the scene is
                        // on it, and uses GUI otherwise; its children always go to GUI.
                        if (Scene.CurrentScene.gameObject.layer == LayerMask.NameToLayer("PERSPECTIVE"))
                        {
                            s_instance.m_tipBgTop.gameObject.layer = LayerMask.NameToLayer("PERSPECTIVE");
                        }
                        else
                        {
                            s_instance.m_tipBgTop.gameObject.layer = LayerMask.NameToLayer("GUI");
                        }

                        for (int i = 0; i < s_instance.m_tipBgTop.transform.childCount; i++)
                        {
                            s_instance.m_tipBgTop.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("GUI");
                        }
                        Debug.Log("set to -100");
                        Renderer renderer = s_instance.m_tipBgTop.renderer;
                        if (renderer != null)
                        {
                            Texture m = null;
                            if (renderer.sharedMaterial)
                                m = renderer.sharedMaterial.mainTexture;
                            renderer.sharedMaterial = new Material(Shader.Find("vexillum/Sprites/Normal"));
                            renderer.sharedMaterial.color = Color.white;
                            renderer.sharedMaterial.mainTexture = m;
                        }
                        s_instance.m_tipBgTop.z = -100;
                        m_tipBgTopStartPos.z = -100;
                    }
                }

                // Wraps the text to the view width minus 50 units.
                s_instance.m_tipTextTop.AlignWords(UI.viewSize.x - 50);
                Color c = s_instance.m_tipTextTop.renderer.material.color;
                c.a = 1f;

                Color ca = c;
                ca.a = 0.5f;
                s_instance.m_tipTextTop.renderer.material.color = ca;
                s_instance.m_tipTextTop.GetActionManager().RunAction(Actions.TintTo.Create(0.25f, c));

                if (s_instance.m_hideTipTimer == null)
                {
                    s_instance.m_tipBgTop.RunAction(Actions.LocalMoveTo.Create(0.25f, m_tipBgTopStartPos + TIP_TOP_OFFSET));

                    s_instance.m_hideTipTimer = s_instance.gameObject.AddComponent<Timer>();
                    s_instance.m_hideTipTimer.Init(c_tipShownTime, HideTip, false);
                }
                else
                    s_instance.m_hideTipTimer.timeToFire = c_tipShownTime;

            }
        }
    }

    /// <summary>
    /// Overrides the remaining time on whichever of the tip and goals timers is currently running.
    /// </summary>
    public static void SetHintShownTime(float time)
    {
        if (s_instance && s_instance.m_hideTipTimer!=null)
        {
          s_instance.m_hideTipTimer.timeToFire = time;
        }

        if (s_instance && s_instance.m_hideGoalsTimer!=null)
        {
            s_instance.m_hideGoalsTimer.timeToFire = time;
        }
    }

    /// <summary>
    /// Shows the panel of that type.
    /// </summary>
    public static void Show<T>() where T : GenericPanel<T>
    {
        GenericPanel<T>.Show();
    }

    /// <summary>
    /// Hides the panel of that type.
    /// </summary>
    public static void Hide<T>() where T : GenericPanel<T>
    {
        GenericPanel<T>.Hide();
    }

    /// <summary>
    /// Public close: hides the tip bar at once, without animation, and destroys its timer if there
    /// is one.
    /// </summary>
    public static void HideTip()
    {
        if (s_instance != null)
            HideTip(s_instance.m_hideTipTimer != null, 0f);
    }

    /// <summary>
    /// Closes the tip bar. With a positive time it slides back to the start position; with 0 it
    /// snaps to (960, 1200, -100). The timer component is destroyed only when destroyTimer is true,
    /// but the reference is always cleared, so the next ShowTip slides the bar in again.
    /// </summary>
    private static void HideTip(bool destroyTimer, float time = 0.25f)
    {
        s_instance.MoveButtons(time, Vector3.zero);

        // Востановление позиции bg объекта тултипа.
        if (time > 0)
        {
            s_instance.m_tipBgTop.RunAction(Actions.LocalMoveTo.Create(time, m_tipBgTopStartPos));
        }
        else
        {
            s_instance.m_tipBgTop.transform.localPosition = new  Vector3(960f, 1200f, -100);
        }

        if (destroyTimer && s_instance.m_hideTipTimer != null)
        {
                Destroy(s_instance.m_hideTipTimer);
        }
        
        s_instance.m_hideTipTimer = null;
    }

    private static void HideTip(MouseResponder trigger)
    {
        // In a symbol hidden-object scene with its panel showing, a click closes the bar but
        // leaves the Timer component in place.
        if (Scene.CurrentScene is SymbolHOScene && GenericPanel<SymbolHOPanel>.visible)
        {
            HideTip(false, 0.25f);
        }
        else
        {
            HideTip(true, 0.25f);
        }
    }

    /// <summary>
    /// Called by the tip timer when it fires; it passes false, so the timer component itself is not
    /// destroyed here.
    /// </summary>
    private static void HideTip(Timer timer)
    {
        HideTip(false, 0.25f);
    }

    /// <summary>
    /// Opens the goals window. The first call slides it out by GOALS_OFFSET over 0.25 s and starts
    /// a timer of 5 s (30 s for a manual open). A call while it is open resets the countdown to 5
    /// s, whatever isManual says. It reads s_instance without a null check.
    /// </summary>
    public static void ShowGoals(bool isManual = false)
    {
        Debug.Log("running SHOWGOALS. " + s_instance.m_hideGoalsTimer);
        Debug.Log ("ismanual = " + isManual);
        if (s_instance.m_hideGoalsTimer == null)
        {
            Debug.Log("!!! opening action");
            s_instance.m_goalsWindow.MoveTo(m_goalsStartPos + GOALS_OFFSET, 0.25f);

            Debug.Log("hide goals timer is null");
            s_instance.m_hideGoalsTimer = s_instance.gameObject.AddComponent<Timer>();
            if (!isManual)
            {
                Debug.Log("not isManual");
                s_instance.m_hideGoalsTimer.Init(c_goalsShownTime, HideGoals, false);
            }
            else
                s_instance.m_hideGoalsTimer.Init(30, HideGoals, false);
        }
        else
        {
            Debug.Log("NOT SHOWING goals");
            s_instance.m_hideGoalsTimer.timeToFire = c_goalsShownTime;
        }
    }

    /// <summary>
    /// Timer path: drops the reference without destroying the timer component.
    /// </summary>
    private static void HideGoals(Timer timer)
    {
        HideGoals(false);
    }

    /// <summary>
    /// Click path: closes the window and destroys its timer.
    /// </summary>
    private static void HideGoals(MouseResponder mr)
    {
        HideGoals(true);
    }

    /// <summary>
    /// Slides the window back to its start position over 0.25 s and clears the timer reference, so
    /// the next ShowGoals opens it again.
    /// </summary>
    public static void HideGoals(bool destroyTimer = true)
    {
        if (s_instance != null)
        {
            s_instance.m_goalsWindow.MoveTo(m_goalsStartPos, 0.25f);

            Debug.Log("!!! closing action");

            if (destroyTimer && s_instance.m_hideGoalsTimer != null)
            {
                    Destroy(s_instance.m_hideGoalsTimer);
            }
            s_instance.m_hideGoalsTimer = null;
        }
        Debug.Log ("HIDE GOALS");
    }
    
    /// <summary>
    /// Hides the panel instantly: it disables the component, moves the side panels 450 units
    /// outward, closes the inventory and hidden-object sub-panels while remembering which were
    /// open, closes the tip and goals, and makes the diary, guide and menu buttons ignore the
    /// mouse. Returns true only if the panel was visible.
    /// </summary>
    public static bool Hide()
    {
        if (s_instance != null && s_instance.m_visible)
        {
            s_instance.enabled = false;
            s_instance.m_visible = false;
            s_instance.m_panelLeft.transform.localPosition = new Vector3(UI.leftSide - 450, 0, 0);
            s_instance.m_panelRight.transform.localPosition = new Vector3(UI.rightSide + 450, 0, 0);

            m_inventoryWasVisible = GenericPanel<InventoryPanel>.visible;
            if (m_inventoryWasVisible)
                GenericPanel<InventoryPanel>.Hide();

            m_hoPanelWasVisible = GenericPanel<HiddenObjectPanel>.visible;
            if (m_hoPanelWasVisible)
                GenericPanel<HiddenObjectPanel>.Hide();

            m_symbolHOPanelWasVisible = GenericPanel<SymbolHOPanel>.visible;
            if (m_symbolHOPanelWasVisible)
                GenericPanel<SymbolHOPanel>.Hide();

            HideTip(true, 0);
            HideGoals();

            s_instance.m_buttonDiary.ignoreMouse = true;
            
            s_instance.m_buttonStrategyGuide.ignoreMouse = true;
            
            s_instance.m_menuButton.ignoreMouse = true;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Reverses Hide and reopens only the sub-panels remembered by the last hide. Returns false if
    /// there is no panel or it is already visible.
    /// </summary>
    public static bool Show()
    {
        if (s_instance != null && !s_instance.m_visible)
        {
            s_instance.enabled = true;
            s_instance.m_visible = true;
            s_instance.m_panelLeft.transform.localPosition = new Vector3(UI.leftSide, 0, 0);
            s_instance.m_panelRight.transform.localPosition = new Vector3(UI.rightSide, 0, 0);

            if (m_inventoryWasVisible)
                GenericPanel<InventoryPanel>.Show();

            if (m_hoPanelWasVisible)
                GenericPanel<HiddenObjectPanel>.Show();

            if (m_symbolHOPanelWasVisible)
            {
                Debug.Log("showing 1");
                GenericPanel<SymbolHOPanel>.Show();
            }
            
            // The diary button takes mouse input again only if it is visible, so a hidden button,
            // with no map yet, stays inert.
            if (s_instance.m_buttonDiary.visible)
                s_instance.m_buttonDiary.ignoreMouse = false;

            s_instance.m_buttonStrategyGuide.ignoreMouse = false;
            
            s_instance.m_menuButton.ignoreMouse = false;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Like Hide, but the side panels slide out over 0.25 s, and the component stays enabled while
    /// m_visible becomes false.
    /// </summary>
    public static bool HideDynamically()
    {
        if (s_instance != null && s_instance.m_visible)
        {
            s_instance.m_panelLeft.transform.GetActionManager().RunAction(global::Actions.LocalMoveTo.Create(0.25f,
                                                                                                             new Vector3(
                                                                                                                 UI.leftSide - 450,
                                                                                                                 0,
                                                                                                                 0)));
            s_instance.m_panelRight.transform.GetActionManager().RunAction(global::Actions.LocalMoveTo.Create(0.25f,
                                                                                                              new Vector3(
                                                                                                                  UI.rightSide +
                                                                                                                  450, 0,
                                                                                                                  0)));

            m_inventoryWasVisible = GenericPanel<InventoryPanel>.visible;
            if (m_inventoryWasVisible)
                GenericPanel<InventoryPanel>.Hide();

            m_hoPanelWasVisible = GenericPanel<HiddenObjectPanel>.visible;
            if (m_hoPanelWasVisible)
                GenericPanel<HiddenObjectPanel>.Hide();

            m_symbolHOPanelWasVisible = GenericPanel<SymbolHOPanel>.visible;
            if (m_symbolHOPanelWasVisible)
                GenericPanel<SymbolHOPanel>.Hide();
            s_instance.m_visible = false;

            MovieFadeOut();

            HideTip(true, 0);
            HideGoals();

            s_instance.m_buttonDiary.ignoreMouse = true;
            
            s_instance.m_buttonStrategyGuide.ignoreMouse = true;
            
            s_instance.m_menuButton.ignoreMouse = true;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Like Show, but with a 0.25 s slide. It also reapplies the hint and transition options, since
    /// they may have changed while the panel was hidden.
    /// </summary>
    public static bool ShowDynamically()
    {
        if (s_instance != null && !s_instance.m_visible)
        {
            s_instance.m_panelLeft.transform.GetActionManager().RunAction(global::Actions.LocalMoveTo.Create(0.25f,
                new Vector3(UI.leftSide, 0, 0)));
            s_instance.m_panelRight.transform.GetActionManager().RunAction(global::Actions.LocalMoveTo.Create(0.25f,
                new Vector3(UI.rightSide, 0, 0)));

            if (m_inventoryWasVisible)
                GenericPanel<InventoryPanel>.Show();

            if (m_hoPanelWasVisible)
                GenericPanel<HiddenObjectPanel>.Show();

            if (m_symbolHOPanelWasVisible)
            {
                Debug.Log("showing 2");
                GenericPanel<SymbolHOPanel>.Show();
            }

            s_instance.enabled = true;
            s_instance.m_visible = true;

            if (s_instance.m_buttonDiary.visible)
                s_instance.m_buttonDiary.ignoreMouse = false;

            s_instance.m_buttonStrategyGuide.ignoreMouse = false;
            
            s_instance.m_menuButton.ignoreMouse = false;

            // A "hint_cooldown_changed" marker restarts the current cooldown at the new full
            // length once, and is then removed.
            if (GameState.Has("hint_cooldown_changed"))
            {
                s_instance.hintCooldown = Profiles.current.options.hintTime;
                GameState.Remove("hint_cooldown_changed");
            }

            s_instance.hintCooldownTime = Profiles.current.options.hintTime;

            s_instance.m_hintButton.visible = Profiles.current.options.showHint;
            s_instance.buttonTransition.enabled = Profiles.current.options.showZones;

            return true;
        }

        return false;
    }

    public static void MovieFadeIn()
    {
        if (s_instance != null)
        {
        }
    }

    public static void MovieFadeOut()
    {
        if (s_instance != null)
        {
        }
    }

    /// <summary>
    /// Draws a blue outline of the App.ScreenWidth by App.ScreenHeight area in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0), new Vector3(App.ScreenWidth, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(0, App.ScreenHeight), Vector2.zero);
    }

    /// <summary>
    /// Freezes the panel while the application is out of focus and unfreezes it when focus returns.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if(!focus)
            Freeze();
        else
            UnFreeze();
    }

    public override void OnFreeze()
    {
        base.OnFreeze();

        // Отключаем ролики на панели управления
        MonoBehaviourEx[] movies = GetComponentsInChildren<MonoBehaviourEx>();
        // Freezing is passed to every MonoBehaviourEx below this object, so their animations stop
        // together with the panel.
        foreach (MonoBehaviourEx movie in movies)
        {
            movie.Freeze();
        }
    }

    public override void OnUnFreeze()
    {
        base.OnUnFreeze();

        // Включаем ролики на панели управления
        MonoBehaviourEx[] movies = GetComponentsInChildren<MonoBehaviourEx>();
        foreach (MonoBehaviourEx movie in movies)
        {
            movie.UnFreeze();
        }
    }

    /// <summary>
    /// Shows the robot only when RobotAssistant is not interactive and the robot has been
    /// collected: the shadow plus the active or idle sprite, according to its state. The frame
    /// sprite is shown in every case.
    /// </summary>
    public void ShowRobotAssistant()
    {
        if (!RobotAssistant.interactive)
        {
            if(GameState.Has("robot_in_panel"))
            {
                m_assistantShadow.Show();

                if (RobotAssistant.state == RobotAssistant.State.Active)
                {
                    m_animationRobotActive.Show();
                    m_animationRobotNotActive.Hide();
                }
                else
                {
                    m_animationRobotNotActive.Show();
                    m_animationRobotActive.Hide();
                }
            }
        }

        m_derjakRobot.Show();
    }

    /// <summary>
    /// Stops the flight sound and hides every robot animation and the shadow; the frame is hidden
    /// only when hideDerjak is true.
    /// </summary>
    public void HideRobotAssistant(bool hideDerjak = false)
    {
        AudioSystem.StopSound("common/animation_jimmy_fly");

        if (hideDerjak)
        {
            m_derjakRobot.Hide();
        }

        m_assistantShadow.Hide();
        m_animationRobotNotActive.Hide();
        m_animationRobotActive.Hide();
        m_animationRobotTrue.Hide();
        m_animationRobotFalse.Hide();
        m_animationRobotEnable.StopAndHide();
    }

    /// <summary>
    /// Opens the platform achievements screen through Social when the local user is signed in.
    /// Otherwise it shows a dialog with the "login_to_game_center" text.
    /// </summary>
    private void OnStrategyGuideButton(MouseResponder sgButton)
    {
        if (!InventoryPanel.ReturnOnActiveTool())
        {
            DebugUtils.Log("pressed_button_achievements");

            if (Social.localUser.authenticated)
            {
                DebugUtils.Log("User_login_achievements");
                Social.ShowAchievementsUI();
            }
            else
            {
                DebugUtils.Log("User_TRY_login_achievements");
                MessageDialog.DoShow("message_dialog", Localization.GetString("login_to_game_center", "common"), null, 7);
            }
        }

    }

    /// <summary>
    /// Opens the window, with the 30 s manual timer, only while it is at its start position; a
    /// click while it is open does nothing.
    /// </summary>
    private void OnGoalsButton(MouseResponder goalsButton)
    {
        if (m_goalsWindow.transform.localPosition == m_goalsStartPos)
            ShowGoals(true);
    }
    
    private void OnMenuButton(MouseResponder btn)
    {
        if (!InventoryPanel.ReturnOnActiveTool())
        {
            // A visible hint circle is hidden before the in-game menu opens.
            if (m_hintCircle.visible)
            {
                m_hintCircle.Hide();
            }
            IngameMenuScreen.DoShow();
        }
    }

    /// <summary>
    /// Clears the new-chapter flag and loads the "map" screen. The button ignores the mouse for 1
    /// s, which blocks double clicks, and the idle animation stops after that second.
    /// </summary>
    private void OnDiaryClick(MouseResponder m)
    {
        if (!InventoryPanel.ReturnOnActiveTool())
        {
            m_buttonDiary.ignoreMouse = true;
            GameState.Set("diary_new_chapter", false);

            AudioSystem.PlaySound("common/book_open");
            App.LoadScreen("map");

            gameObject.AddComponent<Timer>().Init(1f, a =>
            {
                m_buttonDiary.ignoreMouse = false;
                m_diaryRecordIdle.StopAndHide();
            }, false);
        }
    }

    /// <summary>
    /// Sorts the map pages whenever a journal page is added. GameState.Has checks only that the key
    /// exists: the first record ever plays the idle animation, while any later one plays the book
    /// sound and hides it. The flag then becomes true either way.
    /// </summary>
    private void OnDiaryRecord(Notification notify)
    {
        Profiles.current.map.SortPages();

        if (GameState.Has("diary_new_chapter"))
        {
            AudioSystem.PlaySound("common/book_active");
            m_buttonDiary.Hide();
            m_diaryRecordIdle.StopAndHide();
        }
        else
        {
            m_buttonDiary.Hide();
            m_diaryRecordIdle.ShowAndPlay();
        }

        GameState.Set("diary_new_chapter", true);
    }

    /// <summary>
    /// Screens that are not a Scene leave the button unchanged. A quest scene with an empty
    /// ReturnLocationID hides it; every other scene shows it.
    /// </summary>
    public void ShowReturnButtonIfNeeded(Screen currentScreen)
    {
        Debug.Log("check return button: " + currentScreen);
        if (currentScreen is Scene)
        {
            var scene = currentScreen as Scene;

            if (scene is QuestScene && scene.ReturnLocationID == string.Empty)
                HideReturnButton();
            else
                ShowReturnButton(scene);
        }
    }

    public void HideReturnButton()
    {
        if(m_returnButton.enabled)
        {
            m_returnButton.Disable();
        }

        // Clearing the handler means a disabled button has no return target left.
        m_returnButton.onMouseClick = null;
    }

    private void ShowReturnButton(Scene currentScene)
    {
        if (!m_returnButton.enabled)
        {
            m_returnButton.Enable();
        }
        else
        {
            AddTimer(0.5f, delegate(Timer t) { m_returnButton.Enable(); }); // отдельный таймер, выключить/включить. иначе кнопка ретерна подсвечивается
        }
        // The handler captures the scene it was created for. Disabling the button first blocks
        // repeated clicks while the scene changes.
        m_returnButton.onMouseClick = (MouseResponder a) =>
                                      {

                                          if (!InventoryPanel.ReturnOnActiveTool())
                                          {
                                              m_returnButton.Disable();

                                              Debug.Log("CS in ReturnClick = " + currentScene);

                                              if (currentScene != null)
                                              {
                                                  // A zoom scene closes, and 0.3 s later the button is
                                                  // checked again against whatever scene is then
                                                  // current.
                                                  if (currentScene is ZoomScene)
                                                  {
                                                      (currentScene as ZoomScene).CloseAt(0);

                                                      AddTimer(0.3f,
                                                               delegate(Timer t)
                                                               {
                                                                   if (Scene.CurrentScene != null)
                                                                   {
                                                                       ShowReturnButtonIfNeeded(Scene.CurrentScene);
                                                                   }
                                                               });
                                                  }
                                                  else if (currentScene is QuestScene || currentScene is MinigameScene || currentScene is HiddenObjectScene)
                                                  {
                                                      // Quest, minigame and hidden-object scenes load
                                                      // their return location; other scenes are popped
                                                      // from the screen stack.
                                                      App.LoadLevel(currentScene.ReturnLocationID);
                                                  }
                                                  else
                                                  {
                                                      App.screenStack.Pop(currentScene);
                                                      Resources.UnloadUnusedAssets();
                                                  }
                                              }
                                          }
                                      };
    }

    /// <summary>
    /// With zones turned off in the options, the button is disabled; with them on, a disabled
    /// button is shown again.
    /// </summary>
    public void ValidateTransitionZone()
    {
        if (!Profiles.current.options.showZones)
        {
            if (buttonTransition.enabled)
                buttonTransition.Disable();
        }
        else
        {
            if(!buttonTransition.enabled)
                buttonTransition.Show();
        }
    }

    /// <summary>
    /// The button is disabled for 2.5 s after each use. The click sound plays even when the top
    /// screen is not a Scene.
    /// </summary>
    private void OnTransitionZoneClick(MouseResponder m)
    {
        if (!InventoryPanel.ReturnOnActiveTool())
        {
            buttonTransition.Disable();

            AddTimer(2.5f, delegate(Timer t) { buttonTransition.Enable(); });

            var screen = App.screenStack.Top();

            if (screen != null && screen is Scene)
            {
                var scene = screen as Scene;

                ActivateTransition(scene);
            }
            AudioSystem.PlaySound("common/transitions_btn");
        }
    }

    /// <summary>
    /// Gathers the scene's clickable portals and the triggers of incomplete trigger, apply-tool,
    /// find-tool and animated-trigger tasks, putting a navigation cursor on each. In a scrolled
    /// scene with a camera where every target is already in view, one is picked at random and
    /// nothing else happens. Otherwise the scene zooms out. With no targets, the "no_transition"
    /// tip shows.
    /// </summary>
    private void ActivateTransition(Scene currentScene)
    {
        Vector2? farth;
        farth = null;
        List<ActiveZone> triggers = new List<ActiveZone>();
        List<ActiveZone> zones = new List<ActiveZone>();

        foreach (var portal in currentScene.portals)
        {
            // Portals count only if they take mouse input and have a cursor type.
            if (!portal.Value.ignoreMouse && portal.Value.cursor != Cursor.Type.None)
            {
                TouchScreenHint.ShowNavigationCursor(portal.Value);
                triggers.Add(portal.Value);
            } 
        }

        foreach (var key in currentScene.activeTasks)
        {
            Debug.Log("EYE: pair " + key.Key + ", " + key.Value);

            foreach (var task in key.Value)
            {
                var trigger = task as TriggerTask;
                if (trigger != null)
                    Debug.Log("task " + key.Value + " is triggertask");
                // The same filter applies to every task kind: incomplete, with a mouse-enabled
                // ActiveZone trigger that has a cursor.
                if (trigger != null && !trigger.complete && !trigger.trigger.ignoreMouse && trigger.trigger.cursor != Cursor.Type.None && trigger.trigger is ActiveZone)
                {
                    TouchScreenHint.ShowNavigationCursor(trigger.trigger as ActiveZone);
                    triggers.Add(trigger.trigger as ActiveZone);
                }
            }

            foreach (var task in key.Value)
            {
                var trigger = task as ApplyToolTask;
                if (trigger != null)
                    Debug.Log("task " + key.Value + " is applyTask");
                if (trigger != null && !trigger.complete && !trigger.trigger.ignoreMouse && trigger.trigger.cursor != Cursor.Type.None && trigger.trigger is ActiveZone)
                {
                    TouchScreenHint.ShowNavigationCursor(trigger.trigger as ActiveZone);
                    triggers.Add(trigger.trigger as ActiveZone);
                }
            }

            foreach (var task in key.Value)
            {
                var trigger = task as FindToolTask;
                if (trigger != null)
                    Debug.Log("task " + key.Value + " is findTask");
                if (trigger != null && !trigger.complete && !trigger.trigger.ignoreMouse && trigger.trigger.cursor != Cursor.Type.None && trigger.trigger is ActiveZone)
                {
                    TouchScreenHint.ShowNavigationCursor(trigger.trigger as ActiveZone);
                    triggers.Add(trigger.trigger as ActiveZone);
                }
            }

            foreach (var task in key.Value)
            {
                var trigger = task as AnimatedTriggerTask;
                if (trigger != null)
                    Debug.Log("task " + key.Value + " is robotTask");
                if (trigger != null && !trigger.complete && !trigger.trigger.ignoreMouse && trigger.trigger.cursor != Cursor.Type.None && trigger.trigger is ActiveZone)
                {
                    TouchScreenHint.ShowNavigationCursor(trigger.trigger as ActiveZone);
                    triggers.Add(trigger.trigger as ActiveZone);
                }
            }
        }

        if (triggers.Count > 0)
        {
            if (currentScene.scrolled && currentScene.camera != null)
            {
                Vector3 cameraPosition = currentScene.camera.transform.localPosition;

                foreach (var t in triggers)
                {
                    // A target is in view if its position lies within half the view size of the
                    // camera position on each axis. For example, with a camera x of 960 and a view
                    // width of 1920, x must lie between 0 and 1920.
                    if (t.transform.position.x < cameraPosition.x - UI.viewSize.x / 2 ||
                        t.transform.position.x > cameraPosition.x + UI.viewSize.x / 2 ||
                        t.transform.position.y < cameraPosition.y - UI.viewSize.y / 2 ||
                        t.transform.position.y > cameraPosition.y + UI.viewSize.y / 2)
                        continue;
                    zones.Add(t);
                }

                // A random target is chosen only when all targets are in view; if even one is off
                // screen, farth stays null and the scene zooms out.
                if (zones.Count == triggers.Count)
                    farth = zones[Randomizer.Int(0, zones.Count - 1)].transform.position;
            }

            if (farth != null)
            {

            }
            else
            {
                currentScene.ZoomOut(true);
            }
        }
        else
        {
            // портал не найден
            currentScene.ShowTip("no_transition");
        }
    }
    /// <summary>
    /// Makes the element pulse forever: it scales by 1.2 over 0.3 s, then reverses, in a loop.
    /// </summary>
    public static void BacklightObject(GameElement ge)
    {
        Actions.ScaleBy
            s1 = Actions.ScaleBy.Create(0.3f, 1.2f);

        var r2 = s1.Reverse();
        Actions.SingleAction s2 = Actions.Sequence.Create(s1, r2);
        ge.RunAction(Actions.Cyclic.Create(s2 as Actions.ActionInterval));
    }
    
    /// <summary>
    /// Pulses the responder between scale 1.2 and 1, 0.3 s each way, and starts a new cycle after
    /// each one until it is clicked or starts ignoring the mouse.
    /// </summary>
    private static void BacklightObjectUntilClick(MouseResponder m)
    {
        var cycle = true;

        m.onMouseClick += delegate(MouseResponder a)
                          {
                              cycle = false;
                          };

        var s1 = Actions.ScaleTo.Create(0.3f, 1.2f);
        var s2 = Actions.ScaleTo.Create(0.3f, 1f);

        // The CallFunc at the end of each cycle checks the click flag and starts the next cycle,
        // and each new cycle adds another click handler.
        var seq = Actions.Sequence.Create(s1, s2, Actions.CallFunc.Create(delegate()
                                                                               {
                                                                                   if (cycle && !m.ignoreMouse)
                                                                                       BacklightObjectUntilClick(m);
                                                                               }));
        m.RunAction(seq);
    }
}
