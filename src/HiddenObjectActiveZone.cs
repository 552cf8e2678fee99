/*
 * Manages a close-up area in a hidden-object scene: clicking the in-trigger opens it, showing its
 * objects and the out-trigger, and clicking the out-trigger closes it again. Three flags drive it:
 * enabled and activated gate Open and Close, and open tracks the current view, with the property
 * setters reapplying trigger mouse handling from them. On each toggle the hidden-object panel is
 * told which unfound objects sit inside a closed zone, and the optional inversed objects get the
 * opposite marking.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HiddenObjectActiveZone
{
    private List<Sprite> m_objects = null;
    private List<Sprite> m_inversedObjects = null;
    private GameElement m_triggerIn = null;
    private GameElement m_inTipHolder = null;
    private GameElement m_triggerOut = null;

    public Action onOpen;
    public Action onClose;
    public Action<bool> onToggle;//bool isopen

    private bool m_enabled = true;
    private bool m_activated = true;
    /// <summary>
    /// The zone starts open, so Open does nothing until Close has run once.
    /// </summary>
    private bool m_open = true;

    public string SoundOpen = string.Empty;
    public string SoundClose = string.Empty;

    public HiddenObjectActiveZone(GameElement triggerIn, GameElement triggerOut, List<Sprite> objects)
    {
        m_triggerIn = triggerIn;
        m_triggerOut = triggerOut;

        // A copy of the in-trigger, offset by -1 on z and given a zoom cursor; the activated and
        // enabled setters show and hide it.
        m_inTipHolder = m_triggerIn.CloneElement();
        Vector3 pos = m_inTipHolder.transform.localPosition;
        pos.z -= 1.0f;
        m_inTipHolder.transform.localPosition = pos;
        m_inTipHolder.cursor = Cursor.Type.Zoom;
        m_inTipHolder.name = m_triggerIn.name + "_tip";

        // Copied, so removals here do not change the caller's list.
        m_objects = new List<Sprite>(objects);

        if (m_triggerIn != null)
        {
            m_triggerIn.cursor = Cursor.Type.HandAnimated;
            m_triggerIn.onMouseClick += Open;
        }

        if (m_triggerOut != null)
        {
            m_triggerOut.cursor = Cursor.Type.HandAnimated;
            m_triggerOut.onMouseClick += Close;
        }

        // Objects carrying an HOItem component get a back-reference to this zone.
        foreach (Sprite s in m_objects)
        {
            HOItem ho = s.gameObject.GetComponent<HOItem>();
            if (ho != null)
            {
                ho.zone = this;
            }
        }
    }

    private void EnableSparkle()
    {
        if (m_triggerIn != null && m_triggerIn.userInfo.ContainsKey("sparkle"))
        {
            GameObject obj = m_triggerIn.userInfo["sparkle"] as GameObject;
            obj.SetActive(!open);
        }
    }

    private void DisableSparkle()
    {
        if (m_triggerIn != null && m_triggerIn.userInfo.ContainsKey("sparkle"))
        {
            GameObject obj = m_triggerIn.userInfo["sparkle"] as GameObject;
            obj.SetActive(false);
        }
    }

    public void Open(MouseResponder trigger = null)
    {
        if (!m_enabled || !m_activated || m_open)
            return;

        // The flag is set before the callbacks run, so handlers that read open see the new view.
        m_open = true;
        
        foreach (Sprite s in m_objects)
        {
            s.Show();
            s.ignoreMouse = false;
        }

        if (m_triggerOut != null)
        {
            m_triggerOut.ignoreMouse = false;
            if (m_triggerOut.renderer != null)
            {
                m_triggerOut.renderer.enabled = true;
            }
        }

        if (m_triggerIn != null)
        {
            m_triggerIn.Hide();
        }

        // The sound plays only for clicks; calls without a trigger open silently, and the
        // trigger's root object must carry a Screen.
        if (SoundOpen != string.Empty && trigger != null)
        {
            trigger.transform.root.GetComponent<Screen>().PlaySound(SoundOpen);
        }

        // Once open, unfound enclosed objects are unmarked on the panel while inversed objects are
        // marked, and Close does the reverse; each object must carry a FindObjectTask under
        // fo_task.
        foreach (Sprite s in m_objects)
        {
            FindObjectTask fot = s.userInfo["fo_task"] as FindObjectTask;
            if (!fot.complete)
            {
                HiddenObjectPanel.HighlightAZEnclosedItem(s.name, false);
            }
        }

        if(m_inversedObjects != null)
        {
            foreach(Sprite s in m_inversedObjects)
            {
                HiddenObjectPanel.HighlightAZEnclosedItem(s.name, true);
            }
        }

        if (onOpen != null) onOpen();
        if (onToggle != null)
        {
            onToggle(true);
        }
    }

    public void Close(MouseResponder trigger = null)
    {
        if (!m_enabled || !m_activated || !m_open)
            return;

        m_open = false;
        
        foreach (Sprite s in m_objects)
        {
            s.Hide();
            s.ignoreMouse = true;
        }

        if (m_triggerOut != null)
        {
            m_triggerOut.ignoreMouse = true;
            if (m_triggerOut.renderer != null)
            {
                m_triggerOut.renderer.enabled = false;
            }
        }

        if (m_triggerIn != null)
        {
            m_triggerIn.Show();
        }

        if (SoundClose != string.Empty && trigger != null)
        {
            trigger.transform.root.GetComponent<Screen>().PlaySound(SoundClose);
        }

        foreach (Sprite s in m_objects)
        {
            FindObjectTask fot = s.userInfo["fo_task"] as FindObjectTask;
            if (!fot.complete)
            {
                HiddenObjectPanel.HighlightAZEnclosedItem(s.name, true);
            }
        }

        if (m_inversedObjects != null)
        {
            foreach (Sprite s in m_inversedObjects)
            {
                HiddenObjectPanel.HighlightAZEnclosedItem(s.name, false);
            }
        }

        if (onClose != null) onClose();
        if (onToggle != null)
        {
            onToggle(false);
        }
    }

    /// <summary>
    /// Drops the object whose find task is passed in, so later Open and Close calls no longer show,
    /// hide or mark it; tasks of other types, or without a Sprite reference, are ignored.
    /// </summary>
    public void RemoveObjFromList(Task task)
    {
        if (task is FindObjectTask)
        {
            FindObjectTask fot = task as FindObjectTask;
            if (fot.reference != null)
            {
                Sprite s = fot.reference.GetComponent<Sprite>();
                if (s != null)
                {
                    m_objects.Remove(s);
                }
            }
        }
    }

    /// <summary>
    /// Deactivating makes both triggers ignore the mouse and shows the tip copy; activating
    /// restores mouse handling from the open flag, so only the trigger that fits the current view
    /// takes clicks.
    /// </summary>
    public bool activated
    {
        get { return m_activated; }
        set
        {
            m_activated = value;
            if (!m_activated)
            {
                m_triggerIn.ignoreMouse = true;
                if (m_triggerOut != null)
                {
                    m_triggerOut.ignoreMouse = true;
                }

                m_inTipHolder.Show();

            }
            else
            {
                m_triggerIn.ignoreMouse = m_open;
                if (m_triggerOut != null)
                {
                    m_triggerOut.ignoreMouse = !m_open;
                }

                m_inTipHolder.Hide();
            }
        }
    }

    public void Activate()
    {
        activated = true;
    }

    public void Deactivate()
    {
        activated = false;
    }

    public bool enabled
    {
        get { return m_enabled; }
        set
        {
            // Closing and then deactivation happen before m_enabled is cleared, because Close
            // returns early on a disabled or deactivated zone.
            if (!value)
            {
                Close();
                activated = false;
            }

            m_enabled = value;
            // Enabling does not reactivate the zone: activated stays false after a disable until
            // Activate is called, and until then Open and Close do nothing.
            if (!m_enabled)
            {
                m_triggerIn.Hide();
                if (m_triggerOut != null)
                {
                    m_triggerOut.ignoreMouse = true;
                }

                m_inTipHolder.Hide();

            }
            else
            {
                m_triggerIn.Show();
                m_triggerIn.ignoreMouse = m_open;
                if (m_triggerOut != null)
                {
                    m_triggerOut.ignoreMouse = !m_open;
                }

                m_inTipHolder.Show();
            }
        }
    }

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }

    public bool open
    {
        get { return m_open; }
    }

    public GameElement triggerIn
    {
        get { return m_triggerIn; }
    }

    public GameElement tipInHolder
    {
        get { return m_inTipHolder; }
    }

    /// <summary>
    /// Subscribes to each inversed object's task completion so that found objects leave the list;
    /// the list reference is kept, so removals also change the caller's list.
    /// </summary>
    public void SetInversedObjects(List<Sprite> objs)
    {
        m_inversedObjects = objs;
        foreach(Sprite s in m_inversedObjects)
        {
            FindObjectTask fot = s.userInfo["fo_task"] as FindObjectTask;
            fot.onComplete += RemoveObjFromInversedList;
        }
    }

    public void RemoveObjFromInversedList(Task task)
    {
        if (m_inversedObjects == null) return;

        if (task is FindObjectTask)
        {
            FindObjectTask fot = task as FindObjectTask;
            if (fot.reference != null)
            {
                Sprite s = fot.reference.GetComponent<Sprite>();
                if (s != null)
                {
                    m_inversedObjects.Remove(s);
                }
            }
        }
    }
}
