/*
 * Runs a step-by-step tutorial through a singleton that is created on first use. Steps register
 * themselves by number. Progress, completion and whether the opt-in dialog was shown are read from
 * and written to GameState. Start binds the tutorial to a screen and asks the player once whether
 * to take it; StartOnScene then builds the display and activates the stored step. When the current
 * step finishes, currentStep advances and the next step activates. A step shows only when its
 * screen's name matches the bound screen's name, and FadeIn and FadeOut follow that screen's top
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Tutorial {
    const string TUTORIAL_CURRENT_STEP_GAME_STATE = "tutorial_current_step";
    const string TUTORIAL_IS_COMPLETE = "tutorial_is_complete";
    const string TUTORIAL_CHOISE_WINDOW_SHOWED = "tutorial_choise_window_showed";

    public TutorialDisplay m_display;
    /// <summary>
    /// These responders are added to every step's target list. StartOnScene adds the skip and next
    /// buttons and the in-game menu button.
    /// </summary>
    private List<MouseResponder> m_availablesResponders = new List<MouseResponder>();
    /// <summary>
    /// Keyed by step number. RegisterTutorialStep replaces an entry that has the same number.
    /// </summary>
    SortedList<int, TutorialStep> m_steps = new SortedList<int, TutorialStep>();
    /// <summary>
    /// The screen that FadeIn and FadeOut are attached to. Start sets it, and its name is compared
    /// with each step's screen name.
    /// </summary>
    private Screen m_currentScreen = null;

    public static List<int> unskippableSteps = new List<int> {
        13, 14, 15
    };

    private static Tutorial m_instance;
    public static Tutorial instance {
        // Created on first access; every later access returns the same object.
        get { return m_instance ?? (m_instance = new Tutorial()); }
    }

    public List<MouseResponder> availablesResponders {
        get { return m_availablesResponders; }
        set { m_availablesResponders = value; }
    }

    public static bool choiseWindowShowed {
        get {
            return (bool) GameState.Get(TUTORIAL_CHOISE_WINDOW_SHOWED, false);
        }
        set {
            GameState.Set(TUTORIAL_CHOISE_WINDOW_SHOWED, value);
        }
    }

    public static int currentStep {
        get {
            // Stored as a float, so reading casts to float and then truncates to int. An unset
            // value gives 0; a stored 5 comes back as 5.
            return (int) (float) GameState.Get(TUTORIAL_CURRENT_STEP_GAME_STATE, 0f);
        }
        set {
            GameState.Set(TUTORIAL_CURRENT_STEP_GAME_STATE, (float) value);
        }
    }

    public static bool isComplete {
        get {
            // Reads false when there is no current profile, without touching GameState.
            return Profiles.current != null ? (bool) GameState.Get(TUTORIAL_IS_COMPLETE, false) : false;
        }
        set {
            GameState.Set(TUTORIAL_IS_COMPLETE, value);
        }
    }

    /// <summary>
    /// There are three cases. With the tutorial option off, the dialog is marked shown and the
    /// tutorial complete. If the dialog has not been shown and showDialog is true, the player is
    /// asked. If the dialog was shown and the tutorial is not complete, it starts at once. In any
    /// other case nothing starts and onFinish is not called, for example showDialog false before
    /// the dialog was ever shown.
    /// </summary>
    public void Start(Screen screen, bool showDialog = true, Action onFinish = null) {
        if(Profiles.current.options.showTutorial) {
            // Detaching from the previous screen stops FadeIn and FadeOut from firing for a screen
            // the tutorial has left. Handlers for the new screen are attached only in
            // StartOnScene.
            if(m_currentScreen != null) {
                m_currentScreen.onBecameTop -= FadeIn;
                m_currentScreen.onResignTop -= FadeOut;
            }
            m_currentScreen = screen;
            if(!choiseWindowShowed && showDialog) {
                // The hint and transition buttons are blocked while the dialog is up and released
                // again in its callback.
                SetIngamePanelIgnoreMouse(true);

                // The event is sent only when AppState.SetIfNot returns true for its key. The mode
                // value is the game type plus one.
                if(AppState.SetIfNot("0050_1st_run_tutorial_propose", true)) {
                    Debug.LogWarning("flurry event: 0050_1st_run_tutorial_propose");
                    Debug.LogWarning("t_log_cal: " + App.LogCalTime());
                    Debug.LogWarning("t_log_play: " + App.LogPlayTime());
                    Debug.LogWarning("Play mode: " + (Profiles.current.options.gameType + 1));
                    Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent(
                        "0050_1st_run_tutorial_propose",
                        new Dictionary<string, string> {
                            { "t_log_cal", App.LogCalTime() },
                            { "t_log_play", App.LogPlayTime() },
                            { "mode", (Profiles.current.options.gameType + 1).ToString() }
                        });
                }

                RequestDialog<bool>.DoShow("yesno_dialog",
                                   (RequestDialog<bool> dialog) => {
                                       // The dialog is marked shown before branching, so a later
                                       // Start goes to the third case and never asks again.
                                       choiseWindowShowed = true;
                                       SetIngamePanelIgnoreMouse(false);

                                       if(dialog.result) {
                                           if(AppState.SetIfNot("0052_1st_run_tutorial_accepted", true)) {
                                               Debug.LogWarning("flurry event: 0052_1st_run_tutorial_accepted");
                                               Debug.LogWarning("t_log_cal: " + App.LogCalTime());
                                               Debug.LogWarning("t_log_play: " + App.LogPlayTime());
                                               Debug.LogWarning("Play mode: " + (Profiles.current.options.gameType + 1));
                                               Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent(
                                                   "0052_1st_run_tutorial_accepted",
                                                   new Dictionary<string, string> {
                                                       { "t_log_cal", App.LogCalTime() },
                                                       { "t_log_play", App.LogPlayTime() },
                                                       { "mode", (Profiles.current.options.gameType + 1).ToString() }
                                                   });
                                           }
                                           StartOnScene(screen);
                                       } else {
                                           if(AppState.SetIfNot("0051_1st_run_tutorial_denied", true)) {
                                               Debug.LogWarning("flurry event: 0051_1st_run_tutorial_denied");
                                               Debug.LogWarning("t_log_cal: " + App.LogCalTime());
                                               Debug.LogWarning("t_log_play: " + App.LogPlayTime());
                                               Debug.LogWarning("Play mode: " + (Profiles.current.options.gameType + 1));
                                               Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent(
                                                   "0051_1st_run_tutorial_denied",
                                                   new Dictionary<string, string> {
                                                       { "t_log_cal", App.LogCalTime() },
                                                       { "t_log_play", App.LogPlayTime() },
                                                       { "mode", (Profiles.current.options.gameType + 1).ToString() }
                                                   });
                                           }
                                           // A refusal ends the tutorial. Later Start calls with
                                           // the option on then do nothing, because the dialog was
                                           // shown and the tutorial is complete.
                                           isComplete = true;
                                       }

                                       // onFinish runs after either answer, once the tutorial has
                                       // started or been marked complete.
                                       if(onFinish != null)
                                           onFinish.Invoke();
                                   },
                                   Localization.GetString("want_tutorial", "tutorial")
                );
            } else if(!isComplete && choiseWindowShowed) {
                StartOnScene(screen);
                if(onFinish != null)
                    onFinish.Invoke();
            }
        } else {
            choiseWindowShowed = true;
            isComplete = true;
        }
    }

    /// <summary>
    /// m_currentScreen must already be set to this screen, which Start does, because the top-state
    /// handlers are attached to that field rather than to the parameter.
    /// </summary>
    void StartOnScene(Screen screen) {
        if(m_display != null) m_display.Destroy();
        m_display = new TutorialDisplay(screen);
        m_display.skipButton.onMouseClick += delegate { Skip(); };
        m_display.nextButton.onMouseClick += delegate { SkipStep(); };
        m_availablesResponders.Add(m_display.skipButton);
        m_availablesResponders.Add(m_display.nextButton);
        m_availablesResponders.Add(IngamePanel.instance.btnMenu);

        // Resumes at the stored step. Nothing shows if that step is not registered, belongs to
        // another screen or was skipped.
        ActivateStep(currentStep);

        m_currentScreen.onBecameTop += FadeIn;
        m_currentScreen.onResignTop += FadeOut;
    }

    /// <summary>
    /// Ends the whole tutorial. It marks the tutorial complete, tears down the display and the
    /// screen handlers, and hides the screen's input blocker.
    /// </summary>
    void Skip() {
        isComplete = true;
        m_display.Destroy();
        m_currentScreen.onBecameTop -= FadeIn;
        m_currentScreen.onResignTop -= FadeOut;
        m_currentScreen.GetObject<ActiveZone>("zone_input_blocker", true).Hide();
        if(m_currentScreen.name == "diary_screen") {
            ColorPlane colorPlane = m_currentScreen.GetObject<ColorPlane>("_fade", true);
            if(colorPlane != null) {
                colorPlane.z = 0;
                colorPlane.opacity = 0.75f;
            }
        }

        if(AppState.SetIfNot("0065_tutorial_skipped", true)) {
            DebugUtils.Log("flurry event: 0065_tutorial_skipped");
            DebugUtils.Log("t_log_cal: " + App.LogCalTime());
            DebugUtils.Log("t_log_play: " + App.LogPlayTime());
            int n = 0;
            // Maps the current step to the dialog number sent with the event. The numbered steps
            // are the ones SkipStep can complete, taken in order: step 16 gives 10, and any
            // unlisted step gives 0.
            switch(currentStep) {
            case 0: n = 1; break;
            case 2: n = 2; break;
            case 3: n = 3; break;
            case 4: n = 4; break;
            case 6: n = 5; break;
            case 7: n = 6; break;
            case 8: n = 7; break;
            case 9: n = 8; break;
            case 10: n = 9; break;
            case 16: n = 10; break;
            case 17: n = 11; break;
            case 19: n = 12; break;
            case 20: n = 13; break;
            }
            DebugUtils.Log(" dialog_n" + n);
            Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent(
                "0068_tutorial_skipped",
                new Dictionary<string, string> {
                    { "t_log_cal", App.LogCalTime() },
                    { "t_log_play", App.LogPlayTime() },
                    { "dialog_n", n.ToString() }
                });
        }

        App.SetTargetResponder(null);
    }

    void SkipStep() {
        // The next button completes only these steps. Any other step is only marked skipped and
        // hidden, and it stays current.
        List<int> skippable = new List<int> {
            0, 2, 3, 4, 6, 7, 8, 9, 10, 16, 17, 19, 20
        };
        m_display.HideArrows();
        m_display.HideWindow();
        App.SetTargetResponder(null);
        Debug.Log("skipping step " + currentStep);
        // The indexer throws if no step is registered under currentStep. The skipped flag keeps
        // ActivateStep from showing this step again if it becomes current later.
        m_steps[currentStep].skipped = true;
        if(skippable.Contains(currentStep))
            m_steps[currentStep].Complete();
    }

    public static void SetIngamePanelIgnoreMouse(bool flag) {
        if(IngamePanel.instance != null) {
            IngamePanel.instance.btnHint.ignoreMouse = flag;
            IngamePanel.instance.buttonTransition.ignoreMouse = flag;
        }
    }

    /// <summary>
    /// Subscribes the tutorial to the step's finish, action and start events, then stores the step
    /// under its number, replacing any step already there.
    /// </summary>
    public void RegisterTutorialStep(TutorialStep step) {
        Debug.Log("registering tutorial step " + step);
        TutorialStep s = step;
        s.onFinish += OnStepFinish;
        s.onTutorialObjectAction += OnStepElementAction;
        s.onStart += OnStepStart;
        if(!m_steps.ContainsKey(step.number))
            m_steps.Add(step.number, s);
        else
            m_steps[step.number] = s;
    }

    void OnStepFinish(TutorialStep step) {
        // Only the current step advances the tutorial; finish events from any other registered
        // step are ignored.
        if(m_steps.ContainsKey(currentStep) && m_steps[currentStep] == step) {
            step.visible = false;
            App.SetTargetResponder(null);
            Debug.Log("was step " + currentStep);
            // The new step number is written to GameState before the next step activates. Example:
            // step 3 finishes, currentStep becomes 4, and step 4 shows only if it is registered
            // for this screen.
            currentStep++;
            Debug.Log("set step to " + currentStep);
            HideStep(step);
            ActivateStep(currentStep);
        }
    }

    void OnStepElementAction(TutorialStep step, TutorialStep.TutorialActionObject element) {
        // Routes a step object's display action to the shared display. Values not listed here do
        // nothing.
        switch(element.displayAction) {
        case TutorialStep.DisplayAction.Show:
            ShowStep(step);
            break;
        case TutorialStep.DisplayAction.Hide:
            m_display.HideWindow();
            break;
        case TutorialStep.DisplayAction.HideAllArrows:
            m_display.HideArrows();
            break;
        case TutorialStep.DisplayAction.ShowAllArrows:
            m_display.SetArrows(step.arrowsPos);
            break;
        }
    }

    void OnStepStart(TutorialStep step) {
        SetTargetRespondersFromStep(step);
    }

    void SetTargetRespondersFromStep(TutorialStep step) {
        List<MouseResponder> responders = new List<MouseResponder>();

        // The step's own objects come first, followed by the responders that stay available for
        // every step.
        foreach(TutorialStep.TutorialActionObject tao in step.availableObjects) {
            responders.Add(tao.element);
        }
        responders.AddRange(m_availablesResponders);

        App.SetTargetResponders(responders);
    }

    void FadeIn() {
        m_display.FadeIn();
        // Target responders are restored only while the tutorial is running and the current step's
        // screen has the same name as the bound screen.
        if(!isComplete && m_steps.ContainsKey(currentStep) && m_steps[currentStep].screen != null && m_steps[currentStep].screen.name == m_currentScreen.name)
            SetTargetRespondersFromStep(m_steps[currentStep]);
    }

    void FadeOut() {
        m_display.FadeOut();
        App.SetTargetResponder(null);
    }

    public void ShowTutorial() {
        if(m_currentScreen == null) return;
        // Unlike ActivateStep, this neither calls Start nor checks skipped. It only reshows the
        // current step and sets its responders again.
        if(!isComplete && m_steps.ContainsKey(currentStep) && m_steps[currentStep].screen != null && m_steps[currentStep].screen.name == m_currentScreen.name) {
            SetTargetRespondersFromStep(m_steps[currentStep]);
            ShowStep(m_steps[currentStep]);
            m_steps[currentStep].visible = true;
        }
    }

    public void HideTutorial() {
        if(!isComplete && m_steps.ContainsKey(currentStep) && m_steps[currentStep].screen != null && m_steps[currentStep].screen.name == m_currentScreen.name)
            HideStep(m_steps[currentStep]);

        App.SetTargetResponder(null);
    }

    public void ActivateStep(int number) {
        // All five conditions must hold, so a skipped step stays hidden and is not started.
        if(m_steps.ContainsKey(number) && m_currentScreen != null && m_steps[number].screen != null && m_currentScreen.name == m_steps[number].screen.name && !m_steps[number].skipped) {
            ShowStep(m_steps[number]);
            m_steps[number].visible = true;
            m_steps[number].Start();
        }
    }

    public void RevertStep(int number) {
        if(m_steps.ContainsKey(number)) {
            // The current step's window is hidden before currentStep moves back. A number with no
            // registered step changes nothing.
            if(m_steps.ContainsKey(currentStep)) HideStep(m_steps[currentStep]);
            currentStep = number;
            m_steps[number].Revert();
            ActivateStep(number);
        }
    }

    public void ShowStep(TutorialStep step) {
        // The window text, action text, position and arrows all come from the step and are set
        // before the window is shown.
        m_display.SetWindow(step.text, step.actionText, step.position, step.arrowsPos);
        m_display.ShowWindow();
    }

    public void HideStep(TutorialStep step) {
        m_display.HideWindow();
        m_display.ResetArrows();
    }
}
