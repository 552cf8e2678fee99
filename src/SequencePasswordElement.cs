/*
 * Represents one step of a sequence password: it listens for a chosen mouse event on its
 * responder. When that event fires, it either reports an error because its predecessor is not done
 * or marks itself done in game state. Start builds the handler and GetReady subscribes it, while
 * Reset and ResetRecursively clear the done flag back along the predecessor chain. Callbacks for
 * error, rewind and reset let other code react to each outcome.
 */
using UnityEngine;

public class SequencePasswordElement : MonoBehaviourEx
{
    public static string GS_TEMPLATE_ROOT = "<root>";
    public static string GS_TEMPLATE_NAME = "<name>";

    public static string GS_DONE = GS_TEMPLATE_ROOT + "_" + GS_TEMPLATE_NAME + "_pass_elem_done";

    public enum SetEvent
    {
        Default,
        OnMouseClisck,
        OnMouseDown,
        OnMouseUp,
        OnMouseEnter,
        OnMouseLeave,
        OnMouseMove,
        OnRightMouseClick,
        OnRightMouseDown,
        OnRightMouseUp,
    }

    [SerializeField]
    private bool                     m_isFinalElement;
    [SerializeField]
    private bool                     m_isStartElement;
    [SerializeField]
    private MouseResponder           m_selfElement;
    /// <summary>
    /// Used for the order check here and by SequencePassword.Next; null means no predecessor.
    /// </summary>
    [SerializeField]
    private SequencePasswordElement  m_prev;
    [SerializeField]
    private SetEvent                 m_event;

    private System.Action<MouseResponder> m_onSetRealtime;
    private System.Action<MouseResponder> m_onError;
    private System.Action<MouseResponder> m_onProgressRewind;
    private System.Action<MouseResponder> m_onReset;
    private System.Action<MouseResponder, Vector2> m_onMouseMoved;

    public virtual void Start()
    {
        // A non-start element reads m_prev here, so it needs a predecessor assigned; a start
        // element is marked done on any trigger.
        m_onSetRealtime += delegate(MouseResponder resp)
        {
            if (!m_isStartElement && !m_prev.Done)
            {
                if (m_onError != null)
                {
                    m_onError(resp);
                }
            }
            else if ((!m_isStartElement && m_prev.Done) || m_isStartElement)
            {
                GameState.Set(GameStateName);
            }
        };

        // The conflict is only logged; setup still goes on.
        if (m_isFinalElement && m_isStartElement)
        {
            LOG.LogError("Sequence password element marked as start and final simultaneously: " + this.name);
        }

        GetReady();
    }

    /// <summary>
    /// Subscribes only while not done, and each such call adds another subscription; a done element
    /// raises OnProgressRewind instead. For every event except mouse move, the responder keeps the
    /// delegate value m_onSetRealtime had at this moment, so later changes to the field reach it
    /// only through the OnSetRealtime setter.
    /// </summary>
    public void GetReady()
    {
        if (!Done)
        {
            switch (m_event)
            {
                // Default subscribes to the click event, the same as OnMouseClisck.
                case SetEvent.Default:
                    m_selfElement.onMouseClick += m_onSetRealtime;
                    break;
                case SetEvent.OnMouseClisck:
                    m_selfElement.onMouseClick += m_onSetRealtime;
                    break;
                case SetEvent.OnMouseDown:
                    m_selfElement.onMouseDown += m_onSetRealtime;
                    break;
                case SetEvent.OnMouseEnter:
                    m_selfElement.onMouseEnter += m_onSetRealtime;
                    break;
                case SetEvent.OnMouseLeave:
                    m_selfElement.onMouseLeave += m_onSetRealtime;
                    break;
                case SetEvent.OnMouseMove:
                    // The move event also passes a position, so this wrapper drops it and calls
                    // whatever m_onSetRealtime holds at call time; the field keeps the wrapper so
                    // it can be removed later.
                    m_onMouseMoved = delegate(MouseResponder resp, Vector2 vector)
                    {
                        m_onSetRealtime(resp);
                    };
                    m_selfElement.onMouseMoved += m_onMouseMoved;
                    break;
                case SetEvent.OnMouseUp:
                    m_selfElement.onMouseUp += m_onSetRealtime;
                    break;
                case SetEvent.OnRightMouseClick:
                    m_selfElement.onRightMouseClick += m_onSetRealtime;
                    break;
                case SetEvent.OnRightMouseDown:
                    m_selfElement.onRightMouseDown += m_onSetRealtime;
                    break;
                case SetEvent.OnRightMouseUp:
                    m_selfElement.onRightMouseUp += m_onSetRealtime;
                    break;
            }
        }
        else
        {
            if (m_onProgressRewind != null)
            {
                m_onProgressRewind(m_selfElement);
            }
        }
    }

    public System.Action<MouseResponder> OnError
    {
        get
        {
            return m_onError;
        }
        set
        {
            m_onError = value;
        }
    }

    /// <summary>
    /// The setter removes the old handler from the chosen event, stores the new one and
    /// resubscribes through GetReady. Writing OnSetRealtime += f reads the current chain first, so
    /// the predecessor check from Start stays in it; plain assignment drops that check.
    /// </summary>
    public System.Action<MouseResponder> OnSetRealtime
    {
        get
        {
            return m_onSetRealtime;
        }
        set
        {
            switch (m_event)
            {
                case SetEvent.Default:
                    m_selfElement.onMouseClick -= m_onSetRealtime;
                    break;
                case SetEvent.OnMouseClisck:
                    m_selfElement.onMouseClick -= m_onSetRealtime;
                    break;
                case SetEvent.OnMouseDown:
                    m_selfElement.onMouseDown -= m_onSetRealtime;
                    break;
                case SetEvent.OnMouseEnter:
                    m_selfElement.onMouseEnter -= m_onSetRealtime;
                    break;
                case SetEvent.OnMouseLeave:
                    m_selfElement.onMouseLeave -= m_onSetRealtime;
                    break;
                case SetEvent.OnMouseMove:
                    m_selfElement.onMouseMoved -= m_onMouseMoved;
                    break;
                case SetEvent.OnMouseUp:
                    m_selfElement.onMouseUp -= m_onSetRealtime;
                    break;
                case SetEvent.OnRightMouseClick:
                    m_selfElement.onRightMouseClick -= m_onSetRealtime;
                    break;
                case SetEvent.OnRightMouseDown:
                    m_selfElement.onRightMouseDown -= m_onSetRealtime;
                    break;
                case SetEvent.OnRightMouseUp:
                    m_selfElement.onRightMouseUp -= m_onSetRealtime;
                    break;
            }

            m_onSetRealtime = value;
            GetReady();
        }
    }

    public System.Action<MouseResponder> OnProgressRewind
    {
        get
        {
            return m_onProgressRewind;
        }
        set
        {
            m_onProgressRewind = value;
        }
    }

    public System.Action<MouseResponder> OnReset
    {
        get
        {
            return m_onReset;
        }
        set
        {
            m_onReset = value;
        }
    }

    public bool Done
    {
        get
        {
            return GameState.Has(GameStateName);
        }
    }

    /// <summary>
    /// Clearing the flag makes Done false again, which also puts this element back into what
    /// SequencePassword.Next can return.
    /// </summary>
    public void Reset()
    {
        GameState.Remove(GameStateName);
        if (m_onReset != null)
        {
            m_onReset(m_selfElement);
        }
    }

    /// <summary>
    /// Resets this element, then its predecessor, and so on back to an element with no predecessor;
    /// the chain must end, since each step recurses into m_prev.
    /// </summary>
    public void ResetRecursively()
    {
        Reset();
        if (this.m_prev != null)
        {
            this.m_prev.ResetRecursively();
        }
    }

    public bool IsFinal
    {
        get
        {
            return m_isFinalElement;
        }
    }

    string GameStateName
    {
        get
        {
            // Example: root "Hall" and object "Step1" give "Hall_Step1_pass_elem_done", a key
            // separate from the password's own.
            return GS_DONE.Replace(GS_TEMPLATE_ROOT, Root.name).Replace(GS_TEMPLATE_NAME, this.name); 
        }
    }

    public SequencePasswordElement Prev
    {
        get
        {
            return m_prev;
        }
    }

    public MouseResponder Responder
    {
        get
        {
            return m_selfElement;
        }
    }
}
