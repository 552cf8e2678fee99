/*
 * Keeps the robot helper's state in static fields: a State value, an interactive mode that swaps
 * the inventory panel for the robot's own and shows the robot sprite, and flights that send the
 * robot to a point and back. StartRobotInteractive must run before either FlyToPosition overload,
 * since it stores the sprite and home position they read. SceneHaveRobotZones decides whether the
 * scene offers the robot anything to do. That check gates Activate and drives the backlight
 * indicator in ShowBackLightIfNeeded. Panel updates are skipped whenever IngamePanel.instance is
 * null.
 */
using System.Collections.Generic;
using Actions;
using UnityEngine;

public static class RobotAssistant
{
    /// <summary>
    /// The four alias names share Deactive's value, so code comparing state cannot tell them apart
    /// and each of them matches Deactive.
    /// </summary>
    public enum State
    {
        Deactive,
        Deactivation,
        Active,
        Activation,
        // The names the scenes read for a robot that is not at work.
        sleep = Deactive, wait = Deactive, Idle = Deactive, Disabled = Deactive,
    }

    /// <summary>
    /// A portal counts as a robot target only when its userInfo has this key.
    /// </summary>
    private const string ROBOT_PORTAL_KEY = "robot_portal";

    static Sprite                  m_layerOnScene;
    /// <summary>
    /// Null until StartRobotInteractive stores it; the tween flight reads .Value, which throws on a
    /// null Nullable.
    /// </summary>
    static Vector3?                m_positionOnScene;
    static RobotAssistant.State    m_state;

    static bool                    m_interactive         = false;
    /// <summary>
    /// Guards both flights: a call made while the robot is away is ignored until the return
    /// completes.
    /// </summary>
    static bool                    m_inStartPosition     = true;

    static System.Action           m_onActivated         = null;
    static System.Action           m_onDeactivated       = null;

    #region Properties
    public static bool interactive
    {
        get
        {                
            return m_interactive;
        }
        // Private, so only the interactive start and stop paths change it; true hides the panel's
        // robot and false shows it, before the field itself changes.
        private set
        {
            if (IngamePanel.instance != null)
            {
                if (value)
                {
                    IngamePanel.instance.HideRobotAssistant(false);
                }
                else
                {
                    IngamePanel.instance.ShowRobotAssistant();
                }
            }

            m_interactive = value;
        }
    }

    public static bool inStartPosition
    {
        get
        {
            return m_inStartPosition;
        }
        set
        {
            m_inStartPosition = value;
        }
    }

    public static Vector3? positionOnScene 
    { 
        get
        {
            return m_positionOnScene;
        }
        set
        {
            m_positionOnScene = value;
        }
    }

    public static Sprite layerOnScene
    {
        get
        {
            return m_layerOnScene;
        }
        set
        {
            m_layerOnScene = value;
        }
    }

    public static System.Action onActivated 
    { 
        get { return m_onActivated; }
        set { m_onActivated = value; }
    }

    public static System.Action onDeactivated
    {
        get { return m_onDeactivated; }
        set { m_onDeactivated = value; }
    }

    public static RobotAssistant.State state
    {
        get { return m_state; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Does nothing unless the scene has a robot target; the callback runs before state becomes
    /// Active.
    /// </summary>
    public static void Activate(Scene currentScene)
    {
        if (SceneHaveRobotZones(currentScene))
        {
            if (onActivated != null)
            {
                onActivated();
            }
            SetState(State.Active);
        }
    }

    /// <summary>
    /// While interactive, every state change hides the panel's robot again.
    /// </summary>
    public static void SetState(State inState)
    {
        m_state = inState;

        if (interactive)
        {
            if (IngamePanel.instance != null)
            {
                IngamePanel.instance.HideRobotAssistant(false);
            }
        }
    }

    /// <summary>
    /// The sprite and position are stored before interactive turns true, because Show only touches
    /// layerOnScene once interactive is set. The tool named in game state is added for the session;
    /// a non-string value becomes null through the as-cast.
    /// </summary>
    public static void StartRobotInteractive(Sprite robotSprite, Vector3 pos)
    {
        positionOnScene = pos;
        layerOnScene = robotSprite;
        layerOnScene.pos = positionOnScene.Value;

        interactive = true;

        GenericPanel<InventoryPanel>.Hide();

        GenericPanel<RobotInventoryPanel>.Show();

        if (GameState.Has("robot_inventory_tool"))
        {
            Tools.Add(GameState.Get("robot_inventory_tool") as string);
        }

        Show();
    }

    /// <summary>
    /// Hide runs before interactive is cleared, since Hide does nothing once interactive is false;
    /// the same tool key is then removed from Tools and the inventory is reloaded.
    /// </summary>
    public static void StopRobotInteractive()
    {
        Hide();
        interactive = false;
        SetState(State.Deactive);
        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.ShowRobotAssistant();
        }

        GenericPanel<RobotInventoryPanel>.Hide();

        if (GameState.Has("robot_inventory_tool"))
        {
            Tools.Remove(GameState.Get("robot_inventory_tool") as string);
        }

        InventoryPanel.Reload(true);
    }

    /// <summary>
    /// The backlight refresh uses Scene.CurrentScene, not a scene passed in.
    /// </summary>
    public static void Deactivate()
    {
        if (onDeactivated != null)
        {
            onDeactivated();
        }
        SetState(State.Deactive);
        ShowBackLightIfNeeded(Scene.CurrentScene);
    }

    public static void Show()
    {
        if (interactive)
        {
            layerOnScene.Show();
        }
    }

    public static void Hide()
    {
        if (interactive)
        {
            layerOnScene.Hide();
        }
    }

    /// <summary>
    /// Example: onClick fires first, the sprite moves over 2 s to the target at z -499, onComplete
    /// runs, then 2 s back to positionOnScene, so the round trip takes about 4 s. Only at the end
    /// does inStartPosition turn true, onReturned run and Deactivate follow.
    /// </summary>
    public static void FlyToPosition(Vector3 position, Action onComplete, Action onClick = null, Action onReturned = null)
    {
        if (inStartPosition)
        {
            if (onClick != null)
            {
                onClick();
            }

            inStartPosition = false;
            layerOnScene.RunAction(Sequence.Create(
                                 MoveTo.Create(2.0f, new Vector3(position.x, position.y, -499)),
                                 CallFunc.Create(() => 
                                                 {
                                                     if (onComplete != null)
                                                     {
                                                         onComplete();
                                                     }
                                                     layerOnScene.RunAction(Sequence.Create(
                                                                              MoveTo.Create(2.0f, new Vector3(positionOnScene.Value.x, positionOnScene.Value.y, -499)),
                                                                              CallFunc.Create(() => 
                                                                                              {                                                                                             
                                                                                                  inStartPosition = true;
                                                                                                  if (onReturned != null)
                                                                                                  {
                                                                                                      onReturned();
                                                                                                  }
                                                                                                  Deactivate();
                                                    })));
                        })));
        }
    }

    /// <summary>
    /// The sprite is hidden while the forward and return sequences stand in for it, and it is shown
    /// again when the return ends; unlike the tween overload, this one does not call Deactivate.
    /// </summary>
    public static void FlyToPosition(CompositionSequence animationForward, 
                              CompositionSequence animationBack, 
                              System.Action onComplete, 
                              System.Action onClick = null, 
                              System.Action onReturned = null)
    {
        if (inStartPosition)
        {
            m_layerOnScene.Hide();
            inStartPosition = false;

            if (onClick != null)
            {
                onClick();
            }

            animationForward.ShowAndPlay();
            // Assignment replaces any earlier finish handler on the same sequence.
            animationForward.onFinish = delegate(CompositionSequence finish)
            {
                if (onComplete != null)
                {
                    onComplete();
                }

                animationForward.StopAndHide();

                animationBack.ShowAndPlay();
                animationBack.onFinish = delegate(CompositionSequence back)
                {
                    m_layerOnScene.Show();
                    inStartPosition = true;
                    if (onReturned != null)
                    {
                        onReturned();
                    }
                    animationBack.StopAndHide();
                };
            };

        }
    }

    /// <summary>
    /// Returns true as soon as a target is found. It first checks globalTask's direct subtasks for
    /// an unfinished AnimatedTask with a startCoroutine whose trigger is absent or accepts the
    /// mouse, then looks for a visible, mouse-accepting portal tagged with the robot key. A null
    /// scene gives false.
    /// </summary>
    public static bool SceneHaveRobotZones(Scene currentScene)
    {
        if (currentScene == null)
        {
            return false;
        }

        foreach (var task in currentScene.globalTask.subTasks)
        {
            var t = task as AnimatedTask;
            if (t != null && t.startCoroutine != null && !task.complete)
            {
                if (t.trigger == null || !t.trigger.ignoreMouse)
                    return true;
            }
        }

        foreach (var kvp in currentScene.portals)
        {
            var p = kvp.Value;
            if (p.userInfo.ContainsKey(ROBOT_PORTAL_KEY)
                && p.visible
                && !p.ignoreMouse)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Skipped while interactive, and runs only when the enable animation exists and it or the
    /// inactive sprite is visible; then exactly one of the two is shown, based on
    /// SceneHaveRobotZones.
    /// </summary>
    public static void ShowBackLightIfNeeded(Scene currentScene)
    {
        if (IngamePanel.instance == null)
            return;

        CompositionSequence animsEnable  = IngamePanel.instance.m_animationRobotEnable;
        Sprite              spriteNot    = IngamePanel.instance.m_animationRobotNotActive;

        if (animsEnable != null && !RobotAssistant.interactive)
        {

            if (animsEnable.visible || spriteNot.visible)
            {
                if (RobotAssistant.SceneHaveRobotZones(currentScene))
                {
                    animsEnable.ShowAndPlay();
                    spriteNot.Hide();
                }
                else
                {
                    animsEnable.StopAndHide();
                    spriteNot.Show();
                }
            }
        }

    }
    #endregion
}
