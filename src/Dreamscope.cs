/*
 * Tracks the dreamscope's display state in static fields and drives the in-game panel's dreamscope
 * sequences. Found and StopFounding play the start-founding sequence forward or backwards, and the
 * forward play chains to the found loop. ShowAnimation plays the activation sequence, then a copy
 * of the given sequence with a looping sound, then reverses the activation. After a timer, it
 * calls Deactivate if Activated was called first. checkUnvisitedRegions derives charged from the
 * scene's regions, and ShowChargedIfNeeded swaps the charged animation and a plain sprite to
 * match. Panel steps are skipped while IngamePanel.instance is null, and showing blocks Found and
 * StopFounding until Deactivate clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using Actions;

public static class Dreamscope
{
    /// <summary>
    /// Set by Found as soon as it starts; cleared by Deactivate or when StopFounding's reverse play
    /// ends.
    /// </summary>
    static bool   m_found;
    static bool   m_showing;
    /// <summary>
    /// True while the copied sequence plays, or, when there is no sequence, while the activation
    /// reverses.
    /// </summary>
    static bool   m_showingAnimation;
    static bool   m_charged;

    /// <summary>
    /// Set only by Activated; the ShowAnimation timers read it to decide whether to deactivate.
    /// </summary>
    static bool   m_activated = false;

    /// <summary>
    /// Holds the instantiated copy, never the caller's template; Deactivate stops it but keeps the
    /// reference.
    /// </summary>
    static CompositionSequence m_currentAnim;

    public static Action onShowAnimation { get; set; }
    public static Action onDeactivate    { get; set; }

    public static bool activated
    { 
        get 
        { 
            return m_activated; 
        } 
    }

    public static bool found
    {
        get
        {
            return m_found;
        }
    }

    public static bool showing 
    {
        get 
        {
            return m_showing;
        }
        set
        {
            m_showing = value;
        }
    }

    public static bool charged
    {
        get
        {
            return m_charged;
        }
        set
        {
            m_charged = value;
        }
    }

    public static bool showingAnimation
    {
        get
        {
            return m_showingAnimation;
        }
        set
        {
            m_showingAnimation = value;
        }
    }

    /// <summary>
    /// Only raises the flag; its effect comes when a ShowAnimation timer sees it and deactivates.
    /// </summary>
    public static void Activated()
    {
        m_activated = true;
    }

    /// <summary>
    /// Clears showingAnimation, activated, showing and found but leaves charged, and plays the
    /// close sound on every call, even when nothing was open.
    /// </summary>
    public static void Deactivate()
    {
        m_showingAnimation = false;
        m_activated = false;
        showing = false;
        m_found = false;
        AudioSystem.StopSound("dreamscope/loop");
        AudioSystem.PlaySound("dreamscope/mysleskop_close");

        if (m_currentAnim != null)
        {
            m_currentAnim.StopAndHide();
        }

        if (onDeactivate != null)
        {
            onDeactivate();
        }
    }

    public static void Found()
    {
        if (IngamePanel.instance != null)
        {
            if (!showing)
            {
                // Cleared because StopFounding later shows this same sequence again and plays it
                // backwards.
                IngamePanel.instance.m_animationDreamscopeStartFounding.destroysOnEnd = false;
                IngamePanel.instance.m_animationDreamscopeStartFounding.Play();
                // Plain assignment replaces any earlier handler, so StopFounding's own assignment
                // cancels this chain to the found loop.
                IngamePanel.instance.m_animationDreamscopeStartFounding.onFinish = sequence =>
                {
                    IngamePanel.instance.m_animationDreamscopeStartFounding.StopAndHide();
                    IngamePanel.instance.m_animationDreamscopeFound.ShowAndPlay();
                };

                // Set at once, so found reads true while the intro is still playing.
                m_found = true;
            }
        }
    }

    public static void StopFounding()
    {
        if (IngamePanel.instance != null)
        {
            if (!showing)
            {
                IngamePanel.instance.m_animationDreamscopeStartFounding.destroysOnEnd = false;
                IngamePanel.instance.m_animationDreamscopeFound.StopAndHide();
                IngamePanel.instance.m_animationDreamscopeStartFounding.Show();
                IngamePanel.instance.m_animationDreamscopeStartFounding.onFinish = sequence =>
                {
                    // found stays true until the reverse play reports its end.
                    m_found = false;
                };
                IngamePanel.instance.m_animationDreamscopeStartFounding.PlayBackwards();
            }
        }
    }

    /// <summary>
    /// The template passed in is instantiated whenever nothing is showing, so each such call makes a
    /// new copy, and the previous copy is destroyed only when it differs from the template.
    /// </summary>
    public static void ShowAnimation(CompositionSequence anim, float yOffset = 0)
    {
        if (!showing)
        {
            if (m_currentAnim != null && !m_currentAnim.Equals(anim))
            {
                m_currentAnim.Destroy();
            }
            // A null template leaves m_currentAnim null, which selects the no-sequence branch
            // below.
            m_currentAnim = anim != null ? (CompositionSequence)GameObject.Instantiate(anim) : null;
        }

        if (IngamePanel.instance != null && m_currentAnim != null)
        {
            if (!showing)
            {
                if (onShowAnimation != null)
                {
                    onShowAnimation();
                }
                showing = true;

                // The key uses the copy's name, which for a Unity clone ends in "(Clone)"; the
                // shared counter moves only when SetIfNot returns true, going from absent to 1f,
                // then 2f and so on.
                if (GameState.SetIfNot("dreamscope_animation_" + m_currentAnim.name + "_showed", true)) 
                {
                    if (GameState.Has("dreamscope_animation_showed_count"))
                    {
                        float count = (float)GameState.Get("dreamscope_animation_showed_count");
                        count++;
                        GameState.Set("dreamscope_animation_showed_count", count);
                    }
                    else
                    {
                        GameState.Set("dreamscope_animation_showed_count", 1f);
                    }
                }

                m_currentAnim.Rewind();
                m_currentAnim.Rewind(false);
                IngamePanel.instance.m_animationDreamscopeStartFounding.StopAndHide();
                IngamePanel.instance.m_animationDreamscopeFound.StopAndHide();

                // Example: an activation at (10, 20, 0) with yOffset 5 places the copy at (10, 25,
                // -50).
                m_currentAnim.transform.parent = IngamePanel.instance.m_animationDreamscopeActivation.transform;
                m_currentAnim.transform.position = new Vector3(IngamePanel.instance.m_animationDreamscopeActivation.transform.position.x, 
                                                               IngamePanel.instance.m_animationDreamscopeActivation.transform.position.y + yOffset, 
                                                               IngamePanel.instance.m_animationDreamscopeActivation.transform.position.z - 50);

                IngamePanel.instance.m_animationDreamscopeFound.StopAndHide();
                IngamePanel.instance.m_animationDreamscopeStartFounding.StopAndHide();
                IngamePanel.instance.m_animationDreamscopeActivation.ShowAndPlay();
                m_currentAnim.StopAndHide();
                AudioSystem.PlaySound("dreamscope/mysleskop_open");

                // When the activation finishes, the copy's hierarchy moves to the Default layer,
                // then it shows and plays with the loop sound.
                IngamePanel.instance.m_animationDreamscopeActivation.onFinish = delegate(CompositionSequence sequence)
                {

                    showingAnimation = true;
                    SetChildLayer(m_currentAnim.transform);
                    m_currentAnim.ShowAndPlay();
                    AudioSystem.PlaySound("dreamscope/loop", true);
                };

                m_currentAnim.onFinish = delegate(CompositionSequence sequence)
                {
                    AudioSystem.StopSound("dreamscope/loop");
                    AudioSystem.PlaySound("dreamscope/mysleskop_close");
                    showingAnimation = false;

                    m_currentAnim.StopAndHide(); 
                    IngamePanel.instance.m_animationDreamscopeActivation.PlayBackwards();

                    // StopFounding relies on onFinish firing after a backwards play, so this
                    // handler is dropped to keep the reversal from restarting the copy.
                    IngamePanel.instance.m_animationDreamscopeActivation.onFinish = null;

                    // The wait equals the activation's duration, so it ends about when the reverse
                    // play does; the copy is then detached from the activation sequence.
                    IngamePanel.instance.AddTimer(IngamePanel.instance.m_animationDreamscopeActivation.duration, delegate(Timer timer)
                    {
                        if (m_activated)
                        {
                            IngamePanel.instance.DeactivateDreamscope();
                            Deactivate();
                        }
                        IngamePanel.instance.m_animationDreamscopeActivation.StopAndHide();
                        m_currentAnim.transform.parent = null;
                    });
                };
            }
        }
        else if (IngamePanel.instance != null && m_currentAnim == null)
        {
            if (onShowAnimation != null)
            {
                onShowAnimation();
            }

            showing = true;

            IngamePanel.instance.m_animationDreamscopeFound.StopAndHide();
            IngamePanel.instance.m_animationDreamscopeStartFounding.StopAndHide();
            IngamePanel.instance.m_animationDreamscopeActivation.ShowAndPlay();

            IngamePanel.instance.m_animationDreamscopeActivation.onFinish = delegate(CompositionSequence sequence)
            {
                showingAnimation = true;
                IngamePanel.instance.m_animationDreamscopeActivation.PlayBackwards();

                IngamePanel.instance.AddTimer(IngamePanel.instance.m_animationDreamscopeActivation.duration, delegate(Timer timer)
                {
                    if (m_activated)
                    {
                        IngamePanel.instance.DeactivateDreamscope();
                        Deactivate();
                    }

                    showingAnimation = false;
                    IngamePanel.instance.m_animationDreamscopeActivation.StopAndHide();
                });
            };
        }
    }

    /// <summary>
    /// Depth-first: the node's layer becomes Default, then each direct child is visited the same
    /// way.
    /// </summary>
    private static void SetChildLayer(Transform tr)
    {
        tr.gameObject.layer = LayerMask.NameToLayer("Default");

        foreach (Transform child in tr)
        {
            SetChildLayer(child);
        }
    }

    /// <summary>
    /// charged is true if any region is visible and not yet activated; an empty list gives false.
    /// </summary>
    public static void checkUnvisitedRegions(Scene currentScene)
    {
        bool needShowCharged = false;

        List<DreamscopeRegion> regions = currentScene.GetObjects<DreamscopeRegion>();

        foreach (DreamscopeRegion region in regions)
        {
            if (!region.activated)
            {
                if (region.visible)
                {
                    needShowCharged = true;
                }
            }
        }

        if (needShowCharged)
        {
            Dreamscope.charged = true;
        }
        else
        {
            Dreamscope.charged = false;
        }
    }

    /// <summary>
    /// Acts only when the charged animation exists and it or the sprite is visible; it then
    /// recomputes charged and shows exactly one of the two, so layerThoughtscope must be set
    /// alongside the animation.
    /// </summary>
    public static void ShowChargedIfNeeded(Scene currentScene)
    {
        Debug.Log("scanning for charged objects");
        if (IngamePanel.instance == null)
            return;

        CompositionSequence animCharged = IngamePanel.instance.animDreamscopeCharged;

        Sprite sprite = IngamePanel.instance.layerThoughtscope;

        if (animCharged != null)
        {
            if (animCharged.visible || sprite.visible)
            {
                checkUnvisitedRegions(currentScene);

                if (Dreamscope.charged)
                {
                    animCharged.ShowAndPlay();
                    sprite.Hide();
                }
                else
                {
                    animCharged.StopAndHide();
                    sprite.Show();
                }
            }
        }
    }
}
