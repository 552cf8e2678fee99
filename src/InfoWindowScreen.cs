/*
 * Modal text window. Show stores the text and callback statically and loads "info_window", and
 * Start copies each one into the new screen once, then clears it. A click on the fade, the close
 * button, or Escape while on top pops the screen and calls onFinish with this screen.
 */
using System;
using UnityEngine;

public class InfoWindowScreen : Screen {

    public ColorPlane m_fade;
    public Button m_closeButton;
    public TextMesh m_content;

    private Action<InfoWindowScreen> onFinish;
    static private string m_pendingText = null;
    static private Action<InfoWindowScreen> m_pendingCallback = null;

    //--------------------------------------------------------------------------
    public override void Start() {
        PlaySound("common/show_window", false);
        base.Start();
        m_fade.onMouseClick += Close;
        m_closeButton.onMouseClick += Close;
        // Without pending text, the content keeps its existing text.
        if (m_pendingText != null) {
            m_content.text = m_pendingText;
            m_content.AlignWords(1350);
            m_pendingText = null;
        }
        if (m_pendingCallback != null) {
            onFinish += m_pendingCallback;
            m_pendingCallback = null;
        }
    }

    public void Close(MouseResponder closeZone) {
        m_fade.ignoreMouse = true;
        // Disabled before popping so a second click cannot pop the screen and fire onFinish again.
        m_closeButton.Disable();
        if (m_screenStack != null) {
            m_screenStack.Pop(this);
        }
        if (onFinish != null) {
            onFinish(this);
        }
    }
    //--------------------------------------------------------------------------
    public override void FadeIn(float val) {
        base.FadeIn(val);
        // The text fades together with the base screen fade.
        m_content.FadeInOldWay(val, 0.25f);
    }
    public override void FadeOut() {
        base.FadeOut();
        m_content.FadeOutOldWay(0.25f);
    }
    public override void OnResignTop() {
        FadeOut();
        base.OnResignTop();
    }

    public override void OnBecameTop() {
        FadeIn();
        base.OnBecameTop();
    }

    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);
        if (Input.GetKeyDown(KeyCode.Escape)) {
            var _sc = m_screenStack;
            if (_sc != null && _sc.Top() == this) {
                Close(null);
            }
        }
    }

    //--------------------------------------------------------------------------
    public static void Show(string text, Action<InfoWindowScreen> onFinishCallback = null) {
        m_pendingText = text;
        m_pendingCallback = onFinishCallback;
        App.LoadScreen("info_window");
    }

    //--------------------------------------------------------------------------
}
