/*
 * Shows a message on a newly loaded screen. The static DoShow overloads store the text, the finish
 * callback and an optional font size in static fields, then load the screen, and its Start reads
 * them back. The OK button runs the callback first and then closes.
 */
using System;
using UnityEngine;

public class MessageDialog : Dialog
{
    public float m_textWidth = 350;
    public Button m_btnOk;

    private static Action<MessageDialog> m_onFinish = null;

    private static float m_fontSize = 0;
    private static bool m_useFontSizeForNextScreen = false;

    public static void DoShow(string screenID, string message, Action<MessageDialog> onFinishCallback, float fontSize)
    {
        m_fontSize = fontSize;
        // The next Start uses this flag and then clears it, so a custom size applies to one dialog
        // only.
        m_useFontSizeForNextScreen = true;

        m_message = message;
        MessageDialog.m_onFinish = onFinishCallback;
        App.LoadScreen(screenID);
    }

    public static void DoShow(string screenID, string message, Action<MessageDialog> onFinishCallback)
    {
        m_useFontSizeForNextScreen = false;

        m_message = message;
        MessageDialog.m_onFinish = onFinishCallback;
        App.LoadScreen(screenID);
    }

    public static void DoShow(string screenID, string message)
    {
        DoShow(screenID, message, null);
    }

    public override void Start()
    {
        base.Start();
        m_btnOk.onMouseClick += delegate(MouseResponder btnOk)
        {
            if (m_onFinish != null)
                m_onFinish(this);
            Close();
        };

        if (m_textMesh != null)
        {
            m_textMesh.text = Dialog.m_message;
            if (m_useFontSizeForNextScreen)
            {
                m_textMesh.characterSize = m_fontSize;
            }
            m_textMesh.AlignWords(m_textWidth);
        }
        // Cleared even when there is no text mesh, so a size set for this screen never carries
        // over to a later one.
        m_useFontSizeForNextScreen = false;
    }

    protected override void Close()
    {
        base.Close();
        m_btnOk.Disable();
    }
}
