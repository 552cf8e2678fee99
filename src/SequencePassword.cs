/*
 * Watches an ordered set of elements that must be triggered in turn and reports when the final one
 * is done. Start locates the final element, DoUpdate polls it and calls OnFinish, and Next gives
 * the first waiting element whose predecessor is done. Completion is stored in game state under a
 * key built from the root's and this object's names.
 */
using UnityEngine;

public class SequencePassword : MonoBehaviourEx
{
    public static string GS_TEMPLATE_ROOT = "<root>";
    public static string GS_TEMPLATE_NAME = "<name>";

    public static string GS_PASSWORD_DONE = GS_TEMPLATE_ROOT + "_" + GS_TEMPLATE_NAME + "_pass_done";

    [SerializeField]
    private SequencePasswordElement[] m_elements;
    private SequencePasswordElement   m_finalElement;

    private System.Action<SequencePassword> m_onFinish;

    public virtual void Start ()
    {
        // DoUpdate needs at least one element flagged final; if several are flagged, the last in
        // array order is used.
        foreach (var elem in m_elements)
        {
            if (elem.IsFinal)
            {
                m_finalElement = elem;
            }
        }
    }

    public System.Action<SequencePassword> OnFinish
    {
        get
        {
            return m_onFinish;
        }
        set
        {
            m_onFinish = value;
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (m_finalElement.Done)
        {
            // The done flag is written only when a callback is present and the flag is new; both
            // paths set manualUpdate.
            if (!GameState.Has(GameStateName) && m_onFinish != null)
            {
                m_onFinish.Invoke(this);
                GameState.Set(GameStateName);
                this.manualUpdate = true;
            }
            else
            {
                if (m_onFinish != null)
                {
                    m_onFinish.Invoke(this);
                }
                this.manualUpdate = true;
            }
        }
    }

    public bool Done
    {
        get
        {
            return GameState.Has(GameStateName);
        }
    }

    string GameStateName
    {
        get
        {
            // Example: root "Hall" and object "Lock" give "Hall_Lock_pass_done".
            return GS_PASSWORD_DONE.Replace(GS_TEMPLATE_ROOT, Root.name).Replace(GS_TEMPLATE_NAME, this.name); 
        }
    }

    public SequencePasswordElement Next
    {
        get
        {
            SequencePasswordElement toReturn = null;
            foreach (var elem in m_elements)
            {
                if (!elem.Done)
                {
                    if (elem.Prev == null || elem.Prev.Done)
                    {
                        toReturn = elem;
                        break;
                    }
                }
            }
            return toReturn;
        }
    }
}
