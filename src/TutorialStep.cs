/*
 * A tutorial step holding a set of action objects, each tied to a MouseResponder or, failing that,
 * to an element name. Use of each object is recorded both in alredyUsed and in a GameState key
 * built from the screen name, the step text and the element. Start reloads those flags, raises
 * onFinish at once if every object is already used, and then raises onStart. The OnElementAction
 * overloads mark matching objects, persist them, check completion and run each object's
 * StepAction. Complete raises onFinish either at once or after timeToFinish through a screen
 * timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialStep
{
    /// <summary>
    /// One trigger within a step. It is bound to a responder or, when element is null, to
    /// elementName; alredyUsed tells whether it has fired.
    /// </summary>
    public class TutorialActionObject
    {
        public MouseResponder element { get; set; }
        public DisplayAction displayAction { get; set; }
        public StepAction stepAction { get; set; }
        public bool alredyUsed { get; set; }
        public string elementName { get; set; }
    }

    public enum DisplayAction
    {
        None,
        Show,
        Hide,
        ShowAllArrows,
        HideAllArrows
    }

    public enum StepAction
    {
        None,
        Complete,
        AcivateAllResponders,
    }

    public delegate void TutorialObjectHandler(TutorialStep step, TutorialActionObject element);
    public event TutorialObjectHandler onTutorialObjectAction;

    public delegate void TutorialStepEventHandler(TutorialStep step);
    public event TutorialStepEventHandler onStart;
    public event TutorialStepEventHandler onFinish;

    private Screen m_screen;

    public TutorialStep()
    {
        // The skipped key is built from number, which is still 0 here. That key is written as
        // false only when it is missing, and setting number later moves skipped onto a different
        // key.
        visible = false;
        if (!GameState.Has("tutorial_step_" + number + "_is_skipped"))
            skipped = false;
        number = 0;
    }

    public Screen screen
    {
        get { return m_screen; }
        set { m_screen = value; }
    }

    private float m_timeToFinish;
    public float timeToFinish
    {
        get { return m_timeToFinish; }
        set { m_timeToFinish = value; }
    }

    private List<Vector2> m_arrowsPos = new List<Vector2>();
    public List<Vector2> arrowsPos
    {
        get { return m_arrowsPos; }
        set { m_arrowsPos = value; }
    }

    private HashSet<TutorialActionObject> m_availableObjects = new HashSet<TutorialActionObject>();
    public HashSet<TutorialActionObject> availableObjects
    {
        get { return m_availableObjects; }
        set { m_availableObjects = value; }
    }

    public bool visible { get; set; }
    public bool skipped
    {
        // Reads false when the key is absent.
        get { return (bool) GameState.Get("tutorial_step_" + number + "_is_skipped", false); }
        set { GameState.Set("tutorial_step_" + number + "_is_skipped", value); }
    }

    public string text { get; set; }
    public string actionText { get; set; }
    public int number { get; set; }

    public Vector3 position { get; set;}

    public void Start()
    {
        // Flags are restored before IsComplete so that persisted progress counts. As a result
        // onFinish can fire before onStart.
        ValidateElementsState();
        if (IsComplete() && onFinish != null)
            onFinish(this);
        if (onStart != null)
            onStart(this);

    }

    //проверить, проходили ли мы уже этот шаг
    private void ValidateElementsState()
    {
        // Each object's flag mirrors whether its GameState key exists.
        foreach (var obj in m_availableObjects)
        {
            obj.alredyUsed = GameState.Has(GetGameStateName(obj));
        }
    }

    private bool IsComplete()
    {
        // Returns true for an empty set, so a step with no objects finishes as soon as it starts.
        bool complete=true;
        foreach (var obj in m_availableObjects)
        {
            if (!obj.alredyUsed)
                complete = false;
        }
        Debug.Log("returnong complete = " + complete);
        return complete;
    }

    public void Complete()
    {
        // Does nothing when there are no handlers. With timeToFinish > 0 and a screen, onFinish is
        // deferred through AddTimer; otherwise it is raised immediately.
        if (onFinish != null)
        {
            if (m_timeToFinish > 0 && m_screen != null)
                m_screen.AddTimer(m_timeToFinish, (timer) => onFinish(this));
            else
                onFinish(this);
        }
    }

    private void CheckCompleteness()
    {
        if (IsComplete())
        {
            Complete();
        }
    }

    public void OnElementAction(MouseResponder element)
    {
        Debug.Log("strarting onElement Action with " + element);
        // Input is ignored unless the step is visible, has a screen, and Tutorial.isComplete is
        // false.
        if (!visible || m_screen == null || Tutorial.isComplete)
        {
            Debug.Log("!visible " + !visible);
            Debug.Log("m_screen " + m_screen);
            Debug.Log("Tutorial.isComplete " + Tutorial.isComplete);
            Debug.Log("returning from OnElementAction");
            return;
        }
        foreach (var obj in m_availableObjects)
        {
            if (obj.element != null &&obj.element == element && !obj.alredyUsed)
            {
                obj.alredyUsed = true;
                GameState.SetIfNot(GetGameStateName(obj),true);
                // Complete-type objects skip this check, because RunAction marks every object and
                // then checks on its own. For other objects the check comes first, so onFinish may
                // be raised before onTutorialObjectAction.
                if (obj.stepAction != StepAction.Complete)
                     CheckCompleteness();
                RunAction(obj);
            }
            else if (obj.element == null && !obj.alredyUsed)
            {
                obj.alredyUsed = true;
                GameState.SetIfNot(GetGameStateName(obj), true);
                if (obj.stepAction != StepAction.Complete)
                    CheckCompleteness();
                RunAction(obj);
            }
        }
    }

    public void OnElementAction(string elementName)
    {
        if (!visible || m_screen == null || Tutorial.isComplete)
            return;
        foreach (var obj in m_availableObjects)
        {
            if (obj.elementName == elementName &&  !obj.alredyUsed)
            { 
                obj.alredyUsed = true;
                GameState.SetIfNot(GetGameStateName(obj), true);
                if (obj.stepAction != StepAction.Complete)
                        CheckCompleteness();
                RunAction(obj);
            }
        }
    }

    private void RunAction(TutorialActionObject element)
    {
        Debug.Log("running action with element "+element);
        // Listeners hear about the object before its StepAction runs.
        if (onTutorialObjectAction != null)
            onTutorialObjectAction(this, element);
        switch (element.stepAction)
        {
            case StepAction.Complete:
                // Marks and persists every object, so IsComplete then holds and Complete() runs.
                foreach (var actionObject in m_availableObjects)
                {
                    GameState.SetIfNot(GetGameStateName(actionObject), true);
                    actionObject.alredyUsed = true;
                }
                CheckCompleteness();
                break;
            case StepAction.AcivateAllResponders:
                // Clears App's target responder by passing null.
                App.SetTargetResponder(null);
                break;
        }

    }

    /// <summary>
    /// Clears every flag and deletes its persisted key, so the step can be played again.
    /// </summary>
    public void Revert()
    {
        foreach (var obj in m_availableObjects)
        {
            obj.alredyUsed = false;
            GameState.Remove(GetGameStateName(obj));
        }
    }

    private string GetGameStateName(TutorialActionObject actionObject)
    {
        // Uses the responder's name when one is set, otherwise elementName. Example: screen "map",
        // text "intro" and element "btn" give "tutorial_map_intro_btn_complete". If the screen or
        // the object is null, it logs and returns an empty string.
        if (m_screen != null && actionObject != null)
            return string.Format("tutorial_{0}_{1}_{2}_complete",m_screen.name,text,
                actionObject.element != null ? actionObject.element.name : actionObject.elementName);
        Debug.Log("!!! some param is null");
        return string.Empty;
    }

    public TutorialActionObject GetTutorialObject(MouseResponder responder)
    {
        // Returns the first match in HashSet enumeration order, or null when there is none.
        foreach (var obj in availableObjects)
        {
            if (obj.element == responder)
            {
                return obj;
            }
        }
        return null;
    }

    public TutorialActionObject GetTutorialObject(string elementName)
    {
        foreach (var obj in availableObjects)
        {
            if (obj.elementName == elementName)
            {
                return obj;
            }
        }
        return null;
    }

}
