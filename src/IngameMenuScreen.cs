/*
 * In-game pause menu, opened through DoShow. Start saves the current cursor override, clears it
 * and freezes IngamePanel. Close restores the cursor and pops the screen, and OnLeave unfreezes
 * the panel. Leaving to the main menu asks a yes/no question first, then saves the profile and
 * tears down the in-game panel before loading.
 */
using System;
using UnityEngine;

public class IngameMenuScreen : Screen {
    public ColorPlane m_fade;
    public TextButton m_btnContinue;
    public TextButton m_btnOptions;
    public TextButton m_btnHelp;
    public TextButton m_btnMainMenu;
    private Cursor.Type? m_prevCursorOverride;
    public override void Awake() {
        base.Awake();
        m_btnContinue.onMouseClick += Close;
        m_btnMainMenu.onMouseClick += OnExitToMainMenu;
        m_btnOptions.onMouseClick += OnOptionsButton;
        m_btnHelp.onMouseClick += OnHelpButton;
        
    }
    //--------------------------------------------------------------------------
    public override void Start() {
        base.Start();
        z = -7000;
        // Saved here so Close can put it back after the override is set to null for the menu.
        m_prevCursorOverride = App.overridenCursor;
        App.OverrideCursor(null);
        if (IngamePanel.instance != null) {
            IngamePanel.instance.Freeze();
        }
    }
    public void Close(MouseResponder closeZone) {
        if (m_screenStack != null) {
            // Buttons and the fade are disabled before the pop so another click or Escape cannot
            // close the menu twice.
            DisableAll();
            GameObject __obj = GameObject.FindWithTag("android_movie");
            if (__obj != null)
                __obj.GetComponent<AndroidMoviePlayer>().Pause(false);
            m_screenStack.Pop(this);
            App.OverrideCursor(m_prevCursorOverride);
        }
    }

    /// <summary>
    /// Unfreezing here rather than in Close undoes the freeze from Start on every exit from the
    /// stack.
    /// </summary>
    public override void OnLeave() {
        if (IngamePanel.instance != null) {
            IngamePanel.instance.UnFreeze();
        }
        base.OnLeave();
    }
    public override void OnResignTop() {
        FadeOut();
        base.OnResignTop();
    }

    public override void OnBecameTop() {
        FadeIn();
        base.OnBecameTop();
    }

    //--------------------------------------------------------------------------

    private void DisableAll() {
        m_btnContinue.Disable();
        m_btnOptions.Disable();
        m_btnHelp.Disable();
        m_btnMainMenu.Disable();
        m_fade.ignoreMouse = true;
    }

    private void OnExitToMainMenu(MouseResponder button) {
        // Only a yes answer acts. The profile is saved before IngamePanel is destroyed and the
        // main menu loaded.
        RequestDialog<bool>.DoShow("yesno_dialog", (RequestDialog<bool> dialog) => {
            if (dialog.result) {
                if (Profiles.current != null) {
                    Profiles.current.Save();
                }
                IngamePanel.instance.HideRobotAssistant(false);
                IngamePanel.instance.Destroy();
                App.LoadLevel("main_menu");
            }
        }, Localization.GetString("want_to_exit_to_mainmenu"));
        
    }

    private void OnOptionsButton(MouseResponder button) {
        App.LoadScreen("options");
    }

    private void OnHelpButton(MouseResponder button) {
    }
    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);
        // Escape acts like Continue, but only while this menu is the top screen.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            var _sc = m_screenStack;
            if (_sc != null && _sc.Top() == this) {
                Close(null);
            }
        }
    }
    public static void DoShow() {
        App.LoadScreen("ingame_menu");
    }
}
