/*
 * Runs a seven-press button code lock. Applying the "29_hierogrif_code" tool shows the paper
 * layer, raises the mini-quest flag and hooks every button zone to ButtonClick. Each click is
 * turned into a number and compared with the next entry of m_password by ProceedDigit. A complete
 * correct sequence, or a trigger on the backdoor zone, sets the solved flag, clears the mini-quest
 * flag, shows the green light and disables the view one second later. A wrong press sends progress
 * back to the start through ResetPassword.
 */
using UnityEngine;

public class Scene_29_zoom_code : ZoomSceneTall
{
    public const string GS_DESK_CODE_PAPER = "29_main_desk_code_paper_used";

    [SerializeField]
    private ActiveZone m_zoneApplyPaper;

    [SerializeField]
    private ActiveZone m_zoneTipButtons;

    [SerializeField]
    private ActiveZone[] m_buttonZones;

    [SerializeField]
    private ActiveZone m_zoneBackdoor;

    [SerializeField]
    private Sprite[] m_buttonSprites;

    [SerializeField]
    private Texture m_buttonActivated;

    [SerializeField]
    private Texture m_buttonIdle;

    [SerializeField]
    private GameContainer m_greenLight;

    [SerializeField]
    private GameContainer m_redLight;

    [SerializeField]
    private GameContainer m_layerPaper;

    /// <summary>
    /// Position in m_password of the next expected press; it starts at 0 and goes back to 0 after
    /// every wrong press.
    /// </summary>
    int   indexDigit;
    /// <summary>
    /// Expected button numbers in order; each value minus one also indexes m_buttonZones and
    /// m_buttonSprites, so both arrays must have at least 27 entries.
    /// </summary>
    int[] m_password = { 1, 12, 10, 27, 2, 13, 8 };

    public override void Awake()
    {
        base.Awake();

        m_greenLight.Hide();
        m_redLight.Hide();
        m_layerPaper.Hide();

        // Buttons stay hidden and unclickable until the paper has been applied.
        foreach (ActiveZone a in m_buttonZones)
            a.Hide();

        m_zoneBackdoor.Hide();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneTipButtons, "29_zoom_code_buttons_click");
        ShowTipOnClick(m_zoneApplyPaper, "29_zoom_code_buttons_click");

        GameState.Set("mq_29_zoom_code_need_to_enter_code", false); //mini-quest, флаг на возможность кода

        // Registers the name of the zone at index 14 for the hint, so m_buttonZones needs at least
        // 15 entries or Start throws.
        GlobalHint.RegisterMiniQuestInfo(this.name, m_buttonZones[14].name, "mq_29_zoom_code_need_to_enter_code", true);

        AddApplyToolTask("29_hierogrif_code", m_zoneApplyPaper, delegate(Task task)
            {
                m_zoneApplyPaper.Hide();
                m_zoneTipButtons.Hide();

                if (!task.complete)
                {
                    m_layerPaper.Show();
                    AudioSystem.PlaySound("29/29_open_valise");
                }
                else
                {
                    m_layerPaper.Show();
                }

                GameState.SetIfNot(GS_DESK_CODE_PAPER);
                GameState.Set("mq_29_zoom_code_need_to_enter_code", true);

                // Click handlers are attached only here, so the buttons do nothing before the
                // paper is applied; both the first-use and already-complete branches reach this
                // loop.
                foreach (ActiveZone a in m_buttonZones)
                {
                    a.Show();
                    a.cursor = Cursor.Type.HandAnimated;
                    a.onMouseClick += ButtonClick;
                    m_zoneBackdoor.Show();
                }    
                
            });

        AddTriggerTask(m_zoneBackdoor, delegate(Task task) 
            {
                Debug.Log("have working password");
                GameState.SetIfNot("29_zoom_code_password_solved");
                GameState.Set("mq_29_zoom_code_need_to_enter_code", false);
                m_greenLight.Show();
                // The one-second delay keeps the green light visible before the view closes.
                AddTimer(1f, delegate(Timer timer) { Disable(); });
            });





    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();


    }

    void ButtonClick(MouseResponder mr)
    {
            // Parses the text after the first underscore of the clicked zone's name, e.g. "btn_12"
            // gives 12; with no underscore IndexOf returns -1, so the whole name is parsed, and a
            // failed parse leaves 0, which matches no password entry and triggers a reset.
            int resultNumber = -1;
            int.TryParse(mr.name.Substring((mr.name.IndexOf("_") + 1), mr.name.Length - (mr.name.IndexOf("_") + 1)), out resultNumber);
            Debug.Log(resultNumber);
            ProceedDigit(resultNumber);

    }

    void ProceedDigit(int digit)
    {
        if (indexDigit < 7)
        {
            if (m_password[indexDigit] == digit)
            {
                AudioSystem.PlaySound("29/29_press_button");
                // A correct button is hidden so it cannot be pressed twice, and its sprite turns
                // to the activated texture; digit - 1 maps 1-based numbers to array slots, e.g. 12
                // uses index 11.
                m_buttonZones[digit - 1].Hide();
                m_buttonSprites[digit - 1].renderer.material.mainTexture = m_buttonActivated;
                Debug.Log("right number " + digit);

                // Index 6 is the seventh and last entry, so reaching it completes the code;
                // indexDigit is not advanced past it.
                if (indexDigit == 6)
                {
                    Debug.Log("have working password");
                    GameState.SetIfNot("29_zoom_code_password_solved");
                    GameState.Set("mq_29_zoom_code_need_to_enter_code", false);
                    m_greenLight.Show();

                    foreach (Sprite m_buttonSprite in m_buttonSprites)
                    m_buttonSprite.renderer.material.mainTexture = m_buttonActivated;

                    AddTimer(1f, delegate(Timer timer) { Disable(); });
                }
                else
                {
                    indexDigit++;
                }
            }
            else
            {
                // Any mismatch restarts the whole sequence, however many presses were right.
                ResetPassword();
            }
        }
               
    }

    void ResetPassword()
    {
        indexDigit = 0;
        AudioSystem.PlaySound("29/29_fail");
        m_redLight.Show();

        // Every sprite shows the activated texture while the red light is on.
        foreach (Sprite m_buttonSprite in m_buttonSprites)
            m_buttonSprite.renderer.material.mainTexture = m_buttonActivated;

        // After one second the red light goes off, all sprites return to idle and every button
        // zone, including those hidden by correct presses, is shown again.
        AddTimer(1f, delegate(Timer timer) 
            {
                m_redLight.Hide();
            foreach (Sprite m_buttonSprite in m_buttonSprites)
                    m_buttonSprite.renderer.material.mainTexture = m_buttonIdle;

            foreach (ActiveZone m_buttonZone in m_buttonZones)
                    m_buttonZone.Show();
            }); 
    }
}
