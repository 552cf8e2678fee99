/*
 * Runs the overlay shown during minigame screens, with a skip button guarded by a cooldown and a
 * help button. Awake registers the singleton, wires the disabled-click tip and the help handler,
 * then hides the panel. Start wires the skip click and hides the skip button when the profile
 * option is off. While the panel is visible, DoUpdate counts the cooldown down and drives
 * IngamePanel's hint fill and ready blink. Showing and hiding move the panel on or off screen, and
 * the static `skipCooldown` lets other code read or reset the remaining time.
 */
using UnityEngine;
using System.Text;



public class MinigamePanel : GenericPanel<MinigamePanel>
{
    public Button m_skipButton;
    public Button m_helpButton;
    /// <summary>
    /// This static value is read from the current profile once, when the class is initialised, so
    /// later changes to skipTime do not affect it.
    /// </summary>
    public static float s_skipCooldownTime = Profiles.current.options.skipTime;
    
    public Sprite m_ramka;
    float m_skipCooldown = s_skipCooldownTime;

    public Button btnHelp
    {
        get
        {
            return m_helpButton;
        }
    }

    public Button btnSkip
    {
        get
        {
            return m_skipButton;
        }
    }

    void OnAwake()
    {
		// On non-widescreen displays, the skip button is moved to a fixed x and z, keeping its y.
		if (App.widescreen == false) { 
			Vector3 p_skip = m_skipButton.transform.localPosition;
			m_skipButton.transform.localPosition = new Vector3(1583.997f, p_skip.y, -200);
		}

        m_skipButton.onDisabledClick += (a) =>
        {
            AudioSystem.PlaySound("common/no_hint", false);
            IngamePanel.ShowTip(Localization.GetString("skip_being_cooldowned", "tips"));
        };
        m_helpButton.onMouseClick += OnHelpButton;

        // Hiding at the end of Awake means the panel starts off screen until ShowThis is called.
        GenericPanel<MinigamePanel>.Hide();
    }

    void OnHideThis()
    {
        this.transform.localPosition = new Vector3(0, -App.ScreenWidth / 2, -500);
    }

    void OnShowThis()
    {
        this.transform.localPosition = new Vector3(0, 0, -500);
    }

    public override void DoUpdate(float timeDelta)
    {
        if (visible)
        {
            UpdateSkipFill(timeDelta);
        }
    }

    /// <summary>
    /// The cooldown only counts down while the panel is visible. For example, with skipTime 30 and
    /// 12 seconds left, the fill is (30 − 12) / 30 = 0.6. wasCooldown makes the hint blink only on
    /// the frame the countdown reaches zero. It does not blink on later frames, nor when the
    /// cooldown was already zero.
    /// </summary>
    void UpdateSkipFill(float timeDelta)
    {
        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.m_hintFill.z = -650;
        }
        
        bool wasCooldown = false;
        if (m_skipCooldown > 0)
        {
            m_skipCooldown -= timeDelta;
            wasCooldown = true;
        }

        if (m_skipCooldown <= 0)
        {
            m_skipCooldown = 0;
            m_skipButton.Enable();
            IngamePanel.UpdateHintFillProgress(1);
            if (wasCooldown)
                IngamePanel.BlinkHintReady();
        }
        else
        {
            m_skipButton.Disable();
            IngamePanel.UpdateHintFillProgress((s_skipCooldownTime - m_skipCooldown) / s_skipCooldownTime);
        }
    }

    /// <summary>
    /// Shows the help text keyed by the top screen's name, and keeps the help button disabled until
    /// that window closes.
    /// </summary>
    void OnHelpButton(MouseResponder button)
    {
        var scr = App.screenStack.Top();
        if (scr != null)
        {
            InfoWindowScreen.Show(Localization.GetString(scr.name, "help"), OnHelpClose);
            m_helpButton.Disable();
        }
    }

    void OnHelpClose(InfoWindowScreen scr)
    {
        m_helpButton.Enable();
    }

    /// <summary>
    /// The dialog callback re-enables help whichever answer is chosen. On "yes", the scene is
    /// skipped and marked complete, and the skip button is disabled.
    /// </summary>
    void OnSkipButton(MouseResponder btn)
    {
        m_helpButton.Disable();
        var scr = App.screenStack.Top();
        if (scr != null)
        {
            var mg = scr as Scene;
            if (mg != null)
            {
                if (!mg.complete)
                {
                    string dlgName = "yesno_dialog"; 
                    RequestDialog<bool>.DoShow(dlgName, (RequestDialog<bool> dialog)=>{
                        if (dialog.result)
                        {
                            mg.OnSkip();
                            mg.complete = true;
                            m_skipButton.Disable();
                        }

                        m_helpButton.Enable();
                    }, Localization.GetString("want_skip_mg", "common"));
                }
            }
        }
    } 
    
    public void Awake()
    {
        s_instance = this;
        
        OnAwake();
    }

	void Start ()
    {
        if (!Profiles.current.options.showSkip)
            m_skipButton.Hide();
        
        m_skipButton.onMouseClick += (MouseResponder btn)=>
        {
            OnSkipButton(btn);
        };
	}

    public override void HideThis()
    {
        base.HideThis();
        m_skipButton.enabled = false;
        m_skipButton.Hide();
        if (m_ramka != null)
            m_ramka.Hide();
        
        OnHideThis();
    }
    
    public override void ShowThis()
    {
        base.ShowThis();
        if (Profiles.current.options.showSkip)
        {
            m_skipButton.enabled = true;
            m_skipButton.Show();
        }
        m_helpButton.Enable();
        if (m_ramka != null)
            m_ramka.Show();
        OnShowThis();
    }

    /// <summary>
    /// With no instance, the getter reports the full cooldown and the setter does nothing. For
    /// example, setting 0 makes the next visible update enable the skip button at full fill without
    /// blinking.
    /// </summary>
    public static float skipCooldown
    {
        get
        {
            return s_instance != null ? s_instance.m_skipCooldown : s_skipCooldownTime;
        }
        set
        {
            if (s_instance != null)
                s_instance.m_skipCooldown = value;
        }
    }
}
