/*
 * Lets the player pick one of four play modes and, in custom mode, edit hint and skip delays and
 * seven display toggles, then writes the choice into the current profile. Start first mirrors the
 * stored gameType onto the mode checkboxes and loads matching values through one of the Tune
 * methods. It then wires handlers: the mode boxes act as a radio group, the sliders drive their
 * number labels, and OK copies everything back. The preset modes overwrite the detail controls and
 * lock them; only custom unlocks them. The dialog's int result is the mode index 0 to 3, or -1
 * when no box is checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Analytics;

public class ModeSelect : RequestDialog<int>
{
    /// <summary>
    /// Lowest delay a slider can show; TuneCustom subtracts it to turn a stored delay back into a 0
    /// to 1 slider position, matching the literal +10 in the label formulas.
    /// </summary>
    private const int MIN_TIME = 10;

    /// <summary>
    /// Four mode boxes kept mutually exclusive by the handlers in Start; their order gives gameType
    /// and result 0, 1, 2 and 3.
    /// </summary>
    [SerializeField] CheckBox m_checkBoxCasual;
    [SerializeField] CheckBox m_checkBoxAdvanced;
    [SerializeField] CheckBox m_checkBoxExpert;
    [SerializeField] CheckBox m_checkBoxCustom;

    /// <summary>
    /// Detail toggles that OK copies into the profile's show flags; the Tune methods preset them,
    /// and they are unlocked only in custom mode.
    /// </summary>
    [SerializeField] CheckBox m_checkBoxCursors;
    [SerializeField] CheckBox m_checkBoxHints;
    [SerializeField] CheckBox m_checkBoxSkip;
    [SerializeField] CheckBox m_checkBoxSparkles;
    [SerializeField] CheckBox m_checkBoxTips;
    [SerializeField] CheckBox m_checkBoxZones;
    [SerializeField] CheckBox m_checkBoxTutorial;

    /// <summary>
    /// Labels holding the delay numbers; OK reads them back with int.Parse, and every writer in
    /// this class puts an integer string into them.
    /// </summary>
    [SerializeField] TextMesh m_hintValue;
    [SerializeField] TextMesh m_skipValue;

    /// <summary>
    /// Both sliders span 0 to 1 and map to delays of 10 to 150 through round(Value * 140) + 10.
    /// </summary>
    [SerializeField] LinearSlider m_slidebarHint;
    [SerializeField] LinearSlider m_slidebarSkip;

    [SerializeField] Button m_buttonOK;

    public override void Start()
    {
        base.Start();

        // A gameType outside 0 to 3 falls through to casual, the same as 0.
        if (Profiles.current.options.gameType == 0)
        {
            this.m_checkBoxCasual.Value = true;
            DisableDetailedOptions();
            TuneCasual();
        }
        else if (Profiles.current.options.gameType == 1)
        {
            this.m_checkBoxAdvanced.Value = true;
            TuneAdvanced();
            DisableDetailedOptions();
        }
        else if (Profiles.current.options.gameType == 2)
        {
            this.m_checkBoxExpert.Value = true;
            TuneExpert();
            DisableDetailedOptions();
        }
        else if (Profiles.current.options.gameType == 3)
        {
            this.m_checkBoxCustom.Value = true;
            TuneCustom();
            EnableDetailedOptions();
        }
        else
        {
            this.m_checkBoxCasual.Value = true;
            TuneCasual();
            DisableDetailedOptions();
        }

        // Each mode handler turns its own box back on and the other three off, so a click on the
        // selected mode cannot leave no mode selected; the preset modes then reload their fixed
        // values and lock the details.
        this.m_checkBoxCasual.onChange += (CheckBox a) =>
        {
            this.m_checkBoxCasual.Value = true;
            this.m_checkBoxAdvanced.Value = !m_checkBoxCasual.Value;
            this.m_checkBoxExpert.Value = !m_checkBoxCasual.Value;
            this.m_checkBoxCustom.Value = !m_checkBoxCasual.Value;
            TuneCasual();
            DisableDetailedOptions();
        };
        this.m_checkBoxAdvanced.onChange += (CheckBox a) =>
        {
            this.m_checkBoxAdvanced.Value = true;
            this.m_checkBoxCasual.Value = !m_checkBoxAdvanced.Value;
            this.m_checkBoxExpert.Value = !m_checkBoxAdvanced.Value;
            this.m_checkBoxCustom.Value = !m_checkBoxAdvanced.Value;
            TuneAdvanced();
            DisableDetailedOptions();
        };
        this.m_checkBoxExpert.onChange += (CheckBox a) =>
        {
            this.m_checkBoxExpert.Value = true;
            this.m_checkBoxCasual.Value = !m_checkBoxExpert.Value;
            this.m_checkBoxAdvanced.Value = !m_checkBoxExpert.Value;
            this.m_checkBoxCustom.Value = !m_checkBoxExpert.Value;
            TuneExpert();
            DisableDetailedOptions();
        };
        // Custom does not call TuneCustom, so the detail controls keep whatever the last preset or
        // the stored values put there, and the player starts editing from those.
        this.m_checkBoxCustom.onChange += (CheckBox a) =>
        {
            this.m_checkBoxCustom.Value = true;
            this.m_checkBoxCasual.Value = !m_checkBoxCustom.Value;
            this.m_checkBoxAdvanced.Value = !m_checkBoxCustom.Value;
            this.m_checkBoxExpert.Value = !m_checkBoxCustom.Value;
            EnableDetailedOptions();
        };

        // These handlers are registered after the Tune calls above, so during Start the labels are
        // set by the Tune methods themselves. From here on, any Value change, whether from
        // dragging, the arrow buttons or a later preset, refreshes the label. Example: Value 0.5
        // gives round(70) + 10 = 80.
        m_slidebarHint.onChange += (LinearSlider a) =>
        {
            this.m_hintValue.text = (Math.Round(m_slidebarHint.Value * 140) + 10).ToString();
        };
        m_slidebarSkip.onChange += (LinearSlider a) =>
        {
            this.m_skipValue.text = (Math.Round(m_slidebarSkip.Value * 140) + 10).ToString();
        };

        // Commits the dialog: the mode, the analytics events, the delays and the toggles go into
        // the profile, which is saved before the dialog closes.
        m_buttonOK.onMouseClick += (MouseResponder ok) =>
        {
            if (m_checkBoxCasual.Value)
            {
                Profiles.current.options.gameType = 0;
            }
            else if (m_checkBoxAdvanced.Value)
            {
                Profiles.current.options.gameType = 1;
            }
            else if (m_checkBoxExpert.Value)
            {
                Profiles.current.options.gameType = 2;
            }
            else if (m_checkBoxCustom.Value)
            {
                Profiles.current.options.gameType = 3;
            }
            else
            {
                Profiles.current.options.gameType = -1;
            }

            // Uses the same mapping as the gameType chain above, so result equals the stored
            // gameType.
            result = this.GetResult();

            // The first confirmation ever logs the first-run event and sets its flag. Later
            // confirmations log the second event only when SetIfNot returns true, which keeps each
            // event to one send under these AppState flags. The mode field is result + 1, giving 1
            // to 4 for the four modes.
            if (AppState.Has("0035_1st_run_mode_selected"))
            {
                if (AppState.SetIfNot("0036_2d_run_mode_selected", true))
                {
                    DebugUtils.Log("flurry event: 0036_2d_run_mode_selected");
                    DebugUtils.Log("mode: " + (result+1));

                    MonoSingleton<Flurry>.Instance.LogEvent(
                        "0036_2d_run_mode_selected",
                        new Dictionary<string, string> {
                            {"t_log_cal", App.LogCalTime()},
                            {"t_log_play", App.LogPlayTime()},
                            {"mode", (result+1).ToString()}
                        }
                    );
                }
            }
            else
            {
                DebugUtils.Log("flurry event: 0035_1st_run_mode_selected");
                DebugUtils.Log("mode: " + (result + 1));

                AppState.Set("0035_1st_run_mode_selected", true);
                MonoSingleton<Flurry>.Instance.LogEvent(
                    "0035_1st_run_mode_selected",
                    new Dictionary<string, string> {
                            {"t_log_cal", App.LogCalTime()},
                            {"t_log_play", App.LogPlayTime()},
                            {"mode", (result+1).ToString()}
                        }
                );
            }

            // Delays are read from the label text, not from the slider, so a custom value that
            // TuneCustom loaded outside 10 to 150 is saved unchanged unless the slider is moved.
            Profiles.current.options.hintTime = int.Parse(m_hintValue.text);
            Profiles.current.options.skipTime = int.Parse(m_skipValue.text);

            Profiles.current.options.showTips = m_checkBoxTips.Value;
            Profiles.current.options.showHint = m_checkBoxHints.Value;
            Profiles.current.options.showSkip = m_checkBoxSkip.Value;
            Profiles.current.options.showSparkles = m_checkBoxSparkles.Value;
            Profiles.current.options.showZones = m_checkBoxZones.Value;
            Profiles.current.options.showCursors = m_checkBoxCursors.Value;
            Profiles.current.options.showTutorial = m_checkBoxTutorial.Value;

            Profiles.current.Save();
            GameState.Set("hint_cooldown_changed");
            if (IngamePanel.instance != null)
            {
                IngamePanel.Hide();
                IngamePanel.ShowDynamically();
            }

            Close();
        };
    }

    /// <summary>
    /// Locks both delay sliders and all seven toggles for the preset modes. LinearSlider.Disable
    /// refuses drags, the arrow buttons are hidden, the knob cursor returns to the default, and the
    /// Sprite component on each control's own object is dimmed to 0.65 opacity.
    /// </summary>
    private void DisableDetailedOptions()
    {
        Sprite sprite = null;

        m_slidebarHint.Disable();
        m_slidebarHint.leftButton.Hide();
        m_slidebarHint.rightButton.Hide();
        m_slidebarHint.slider.cursor = Cursor.Type.Default;
        sprite = m_slidebarHint.GetComponent("Sprite") as Sprite;
        sprite.opacity = 0.65f;

        m_slidebarSkip.Disable();
        m_slidebarSkip.leftButton.Hide();
        m_slidebarSkip.rightButton.Hide();
        m_slidebarSkip.slider.cursor = Cursor.Type.Default;
        sprite = m_slidebarSkip.GetComponent("Sprite") as Sprite;
        sprite.opacity = 0.65f;

        m_checkBoxTips.Disable();
        m_checkBoxHints.Disable();
        m_checkBoxSkip.Disable();
        m_checkBoxSparkles.Disable();
        m_checkBoxZones.Disable();
        m_checkBoxCursors.Disable();
        m_checkBoxTutorial.Disable();

        sprite = m_checkBoxTips.GetComponent("Sprite") as Sprite;
        sprite.opacity = 0.65f;
        sprite = m_checkBoxHints.GetComponent("Sprite") as Sprite;
        sprite.opacity = 0.65f;
        sprite = m_checkBoxSkip.GetComponent("Sprite") as Sprite;
        sprite.opacity = 0.65f;
        sprite = m_checkBoxSparkles.GetComponent("Sprite") as Sprite;
        sprite.opacity = 0.65f;
        sprite = m_checkBoxZones.GetComponent("Sprite") as Sprite;
        sprite.opacity = 0.65f;
        sprite = m_checkBoxCursors.GetComponent("Sprite") as Sprite;
        sprite.opacity = 0.65f;
        sprite = m_checkBoxTutorial.GetComponent("Sprite") as Sprite;
        sprite.opacity = 0.65f;
    }

    /// <summary>
    /// The reverse of DisableDetailedOptions, used for custom mode: drags are allowed, the arrows
    /// are shown, the knob gets the animated hand cursor, and each control is drawn at full
    /// opacity.
    /// </summary>
    private void EnableDetailedOptions()
    {
        Sprite sprite = null;

        m_slidebarHint.Enable();
        m_slidebarHint.leftButton.Show();
        m_slidebarHint.rightButton.Show();
        m_slidebarHint.slider.cursor = Cursor.Type.HandAnimated;
        sprite = m_slidebarHint.GetComponent("Sprite") as Sprite;
        sprite.opacity = 1;

        m_slidebarSkip.Enable();
        m_slidebarSkip.leftButton.Show();
        m_slidebarSkip.rightButton.Show();
        m_slidebarSkip.slider.cursor = Cursor.Type.HandAnimated;
        sprite = m_slidebarSkip.GetComponent("Sprite") as Sprite;
        sprite.opacity = 1;

        m_checkBoxTips.Enable();
        m_checkBoxHints.Enable();
        m_checkBoxSkip.Enable();
        m_checkBoxSparkles.Enable();
        m_checkBoxZones.Enable();
        m_checkBoxCursors.Enable();
        m_checkBoxTutorial.Enable();

        sprite = m_checkBoxTips.GetComponent("Sprite") as Sprite;
        sprite.opacity = 1;
        sprite = m_checkBoxHints.GetComponent("Sprite") as Sprite;
        sprite.opacity = 1;
        sprite = m_checkBoxSkip.GetComponent("Sprite") as Sprite;
        sprite.opacity = 1;
        sprite = m_checkBoxSparkles.GetComponent("Sprite") as Sprite;
        sprite.opacity = 1;
        sprite = m_checkBoxZones.GetComponent("Sprite") as Sprite;
        sprite.opacity = 1;
        sprite = m_checkBoxCursors.GetComponent("Sprite") as Sprite;
        sprite.opacity = 1;
        sprite = m_checkBoxTutorial.GetComponent("Sprite") as Sprite;
        sprite.opacity = 1;
    }

    /// <summary>
    /// Checks the boxes in mode order and returns the index of the first checked one; it returns -1
    /// only when all four are off.
    /// </summary>
    private int GetResult()
    {
        if (m_checkBoxCasual.Value)
        {
            return 0;
        }
        else if (m_checkBoxAdvanced.Value)
        {
            return 1;
        }
        else if (m_checkBoxExpert.Value)
        {
            return 2;
        }
        else if (m_checkBoxCustom.Value)
        {
            return 3;
        }

        return -1;
    }

    /// <summary>
    /// Casual preset: the shortest hint delay, a short skip delay, and every toggle on.
    /// </summary>
    private void TuneCasual()
    {
        m_slidebarHint.Value = 0f;
        // One seventh of the slider; 1/7 * 140 = 20, so the skip label reads 30.
        m_slidebarSkip.Value = 0.14285714285714285714285714285714f;
        // The labels are written here because the slider onChange handlers are not attached yet
        // when Start calls this; on later calls the handlers write the same text.
        m_hintValue.text = (Math.Round(m_slidebarHint.Value * 140) + 10).ToString();
        m_skipValue.text = (Math.Round(m_slidebarSkip.Value * 140) + 10).ToString();

        m_checkBoxTips.Value = true;
        m_checkBoxHints.Value = true;
        m_checkBoxSkip.Value = true;
        m_checkBoxSparkles.Value = true;
        m_checkBoxZones.Value = true;
        m_checkBoxCursors.Value = true;
        m_checkBoxTutorial.Value = true;
    }

    private void TuneAdvanced()
    {
        // Three sevenths of the slider, giving round(60) + 10 = 70 for hints; skip at 1 gives 150.
        m_slidebarHint.Value = 0.42857142857142857142857142857143f;
        m_slidebarSkip.Value = 1f;
        m_hintValue.text = (Math.Round(m_slidebarHint.Value * 140) + 10).ToString();
        m_skipValue.text = (Math.Round(m_slidebarSkip.Value * 140) + 10).ToString();

        m_checkBoxTips.Value = true;
        m_checkBoxHints.Value = true;
        m_checkBoxSkip.Value = true;
        m_checkBoxSparkles.Value = false;
        m_checkBoxZones.Value = false;
        m_checkBoxCursors.Value = true;
        m_checkBoxTutorial.Value = false;
    }

    private void TuneExpert()
    {
        // Expert preset: both delays at the maximum of 150, and only cursors left on.
        m_slidebarHint.Value = 1f;
        m_slidebarSkip.Value = 1f;
        m_hintValue.text = (Math.Round(m_slidebarHint.Value * 140) + 10).ToString();
        m_skipValue.text = (Math.Round(m_slidebarSkip.Value * 140) + 10).ToString();

        m_checkBoxTips.Value = false;
        m_checkBoxHints.Value = false;
        m_checkBoxSkip.Value = false;
        m_checkBoxSparkles.Value = false;
        m_checkBoxZones.Value = false;
        m_checkBoxCursors.Value = true;
        m_checkBoxTutorial.Value = false;
    }

    /// <summary>
    /// Loads the stored custom settings. Example: hintTime 70 gives a slider position of (70 - 10)
    /// / 140 = 0.43. Stored values outside 10 to 150 are clamped by the slider but shown unclamped
    /// in the label.
    /// </summary>
    private void TuneCustom()
    {
        m_checkBoxTips.Value = Profiles.current.options.showTips;
        m_checkBoxHints.Value = Profiles.current.options.showHint;
        m_checkBoxSkip.Value = Profiles.current.options.showSkip;
        m_checkBoxSparkles.Value = Profiles.current.options.showSparkles;
        m_checkBoxZones.Value = Profiles.current.options.showZones;
        m_checkBoxCursors.Value = Profiles.current.options.showCursors;
        m_checkBoxTutorial.Value = Profiles.current.options.showTutorial;

        m_slidebarHint.Value = (Profiles.current.options.hintTime - MIN_TIME)/140f;
        m_slidebarSkip.Value = (Profiles.current.options.skipTime - MIN_TIME)/140f;
        // The labels are set after the sliders so they hold the exact stored numbers, replacing
        // any rounded text a slider handler may have written.
        m_hintValue.text = Profiles.current.options.hintTime.ToString();
        m_skipValue.text = Profiles.current.options.skipTime.ToString();
    }

    /// <summary>
    /// Both fade overrides only forward to the base dialog.
    /// </summary>
    public override void FadeIn(float to)
    {
        base.FadeIn(to);
    }

    public override void FadeOut()
    {
        base.FadeOut();
    }
}
