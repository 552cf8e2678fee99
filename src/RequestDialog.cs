/*
 * Generic dialog that returns a result of type T, with separate static slots for each T. DoShow
 * stores the callback statically and loads the screen. Awake copies the callback into the
 * instance, so a later DoShow does not change this instance's callback. Close passes the dialog,
 * with its result, to that callback.
 */
using System;
using UnityEngine;

public class RequestDialog<T> : Dialog
{
    protected static Action<RequestDialog<T>> s_onFinish;
    
    protected Action<RequestDialog<T>> m_onFinish;
    public T result = default(T);

    protected static object m_userInfo = null;
    
    public override void Awake()
    {
        m_onFinish = RequestDialog<T>.s_onFinish;
        base.Awake();
    }

    protected override void Close()
    {
		DebugUtils.Log("running dialog close");
        // The callback runs before base.Close, so it sees the result while the dialog is still on
        // the stack.
        if (m_onFinish != null)
            m_onFinish(this);

        base.Close();
    }

    public static void DoShow(string screenID, Action<RequestDialog<T>> onFinishCallback)
    {
        DoShow(screenID, onFinishCallback, null);
    }

    public static void DoShow(string screenID, Action<RequestDialog<T>> onFinishCallback, string message)
    {
        m_message = message;
        RequestDialog<T>.s_onFinish = onFinishCallback;
        App.LoadScreen(screenID);
    }

    public static void DoShow(string screenID, Action<RequestDialog<T>> onFinishCallback, string message, object userInfo)
    {
        m_userInfo = userInfo;

        DoShow(screenID, onFinishCallback, message);
    }
}
