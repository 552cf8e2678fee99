/*
 * Runs the table puzzle as a chain of steps: the paper is placed and stamped, resin is applied and
 * the flask upper part is fitted, the letter is rolled into the flask and capped, the door is
 * opened, and the capsule is loaded and sent with the lever. Start registers one task per step.
 * Each task handler hides its own zone, plays an animation and sound, and sets a GameState flag.
 * When the task is already complete, the handler reaches the same state without sound.
 * ValidateLayers reads the flags and reveals the zones that need two earlier steps. It runs after
 * Start, after several steps, and whenever a nested zoom closes.
 */
using System;
using UnityEngine;

public class Scene_30_zoom_table : ZoomSceneWide
{
    /// <summary>
    /// GameState keys for the steps, each set once through SetIfNot. ValidateLayers tests some of
    /// them by literal strings equal to these values, so renaming a constant would not change those
    /// checks.
    /// </summary>
    public const string GS_TABLE_PAPER_OK = "30_table_paper_ok";
    public const string GS_TABLE_PAPER_READY = "30_table_paper_ready";
    public const string GS_TABLE_PAPER_FINISH = "30_table_paper_finish";
    public const string GS_TABLE_LETTER_OK = "30_table_letter_ok";
    public const string GS_TABLE_LETTER_ON_TUBE = "30_table_letter_on_tube";
    public const string GS_TABLE_KOLBA_KLEY_OK = "30_table_kolba_kley_ok";
    public const string GS_TABLE_KAPSULA_READY = "30_table_kapsula_ready";
    public const string GS_TABLE_DOOR_OPEN = "30_table_door_open";
    public const string GS_TABLE_KAPSULA_OTPTRAVLENA = "30_table_kapsula_otprav";
    [SerializeField]
    private ActiveZone m_zoneTablePaper;
    [SerializeField]
    private ActiveZone m_zoneUseStamp;
    [SerializeField]
    private ActiveZone m_zoneUsePipetka;
    [SerializeField]
    private ActiveZone m_zoneKolbaVerh;
    [SerializeField]
    private ActiveZone m_zoneLetterReady;
    [SerializeField]
    private ActiveZone m_zoneCap;
    [SerializeField]
    private ActiveZone m_zoneOpenDoor;
    [SerializeField]
    private ActiveZone m_zoneKapsulaReady;
    [SerializeField]
    private ActiveZone m_zoneLever;
    [SerializeField]
    private ActiveZone m_zoneTipKolbaUp;
    [SerializeField]
    private ActiveZone m_zoneLetterTipReadyKolbaNot;
    [SerializeField]
    private ActiveZone m_zoneCapTip;
    [SerializeField]
    private ActiveZone m_zoneLeverTip;
    [SerializeField]
    private GameContainer m_layerKolbaNiz;
    [SerializeField]
    private GameContainer m_layerKolbaVerh;
    [SerializeField]
    private GameContainer m_layerCap;
    [SerializeField]
    private GameContainer LocalizedText_1;
    [SerializeField]
    private GameContainer LocalizedText_2;
    [SerializeField]
    private CompositionSequence m_doorOpen6;
    [SerializeField]
    private CompositionSequence m_kolbaKley4;
    [SerializeField]
    private CompositionSequence m_kolbaKriwka5;
    [SerializeField]
    private CompositionSequence m_kolbaPaper8;
    [SerializeField]
    private CompositionSequence m_pepetka2;
    [SerializeField]
    private CompositionSequence m_pochtaKolba1;
    [SerializeField]
    private CompositionSequence m_richag7;
    [SerializeField]
    private CompositionSequence m_wtamp3;

    public Scene_30_zoom_table() : base()
    {
        return;
    }

    /// <summary>
    /// Hides the zones of later steps, so at first only the paper, pipette, door and tip zones
    /// react. m_pepetka2 and m_doorOpen6 are only stopped, not hidden, so they stay visible as
    /// still frames until their steps play them.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc30_zoom_table");
        this.m_kolbaPaper8.StopAndHide();
        this.m_wtamp3.StopAndHide();
        this.m_richag7.StopAndHide();
        this.m_pochtaKolba1.StopAndHide();
        this.m_pepetka2.Stop();
        this.m_kolbaKriwka5.StopAndHide();
        this.m_kolbaKley4.StopAndHide();
        this.m_doorOpen6.Stop();
        this.m_zoneUseStamp.Hide();
        this.m_zoneCap.Hide();
        this.m_zoneKolbaVerh.Hide();
        this.m_zoneLetterReady.Hide();
        this.m_zoneKapsulaReady.Hide();
        this.m_zoneLever.Hide();
        this.m_zoneLetterTipReadyKolbaNot.Hide();
        this.LocalizedText_1.Hide();
        this.LocalizedText_2.Hide();
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    /// <summary>
    /// Flags can change while a nested zoom is open, so the dependent zones are re-derived when it
    /// closes.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        this.ValidateLayers();
    }

    public override void Start()
    {
        base.Start();
        // Tip zones show text on click. The cap and lever tip zones are hidden once the real cap
        // or lever zone is revealed, so a click reaches the working zone and not the tip.
        this.ShowTipOnClick(this.m_zoneTipKolbaUp, new String[1] {"30_zoom_table_upper_part_click"});
        this.ShowTipOnClick(this.m_zoneLetterTipReadyKolbaNot, new String[1] {"30_zoom_table_messsage_click"});
        this.ShowTipOnClick(this.m_zoneCapTip, new String[1] {"30_zoom_table_cover_click"});
        this.ShowTipOnClick(this.m_zoneTablePaper, new String[1] {"30_zoom_table_middle_table_click"});
        this.ShowTipOnClick(this.m_zoneLeverTip, new String[1] {"30_zoom_table_lever_tip"});
        // Applying "31_scroll" to the table paper zone swaps that zone for the stamp sequence at
        // its rewound start, shows both text containers and opens the stamp zone.
        this.AddApplyToolTask("31_scroll", this.m_zoneTablePaper, (Task task) =>
        {
            // Set before the branch so that both the fresh and the restored path record the paper
            // as placed.
            GameState.SetIfNot(GS_TABLE_PAPER_OK);
            if (!task.complete)
            {
                this.m_zoneTablePaper.Hide();
                this.m_wtamp3.Show();
                this.LocalizedText_1.Show();
                this.LocalizedText_2.Show();
                AudioSystem.PlaySound("30/30_insert_paper", false);
                this.m_wtamp3.Rewind(false);
                this.m_zoneUseStamp.Show();
            }
            else
            {
                this.m_zoneTablePaper.Hide();
                this.m_wtamp3.Show();
                this.m_wtamp3.Rewind(false);
                this.LocalizedText_1.Show();
                this.LocalizedText_2.Show();
                this.m_zoneUseStamp.Show();
            }
        }, false);
        this.ShowTipOnClick(this.m_zoneUseStamp, new String[1] {"30_zoom_table_unsigned_message_click"});
        // Applying "31_stamp" plays the stamp sequence. LETTER_OK is set only once the sequence
        // finishes, or at once when restored, and ValidateLayers then decides between the
        // letter-ready zone and its "flask not ready" tip.
        this.AddApplyToolTask("31_stamp", this.m_zoneUseStamp, (Task task) =>
        {
            this.m_zoneUseStamp.Hide();
            if (!task.complete)
            {
                this.m_wtamp3.Play();
                AudioSystem.PlaySound("30/30_make_stamp", false);
                this.m_wtamp3.onFinish += (CompositionSequence stamp_ok) =>
                {
                    this.m_wtamp3.Stop();
                    GameState.SetIfNot(GS_TABLE_LETTER_OK);
                    this.ValidateLayers();
                };
            }
            else
            {
                this.m_wtamp3.Rewind(true);
                this.m_wtamp3.Stop();
                GameState.SetIfNot(GS_TABLE_LETTER_OK);
                this.ValidateLayers();
            }
        }, false);
        this.ShowTipOnClick(this.m_zoneUsePipetka, new String[1] {"30_zoom_table_bottom_part_click"});
        // Applying "29_resin_pipetka" to the lower flask part hides that zone and the upper-part
        // tip, then plays the pipette sequence.
        this.AddApplyToolTask("29_resin_pipetka", this.m_zoneUsePipetka, (Task task) =>
        {
            this.m_zoneUsePipetka.Hide();
            this.m_zoneTipKolbaUp.Hide();
            if (!task.complete)
            {
                this.m_pepetka2.ShowAndPlay();
                AudioSystem.PlaySound("30/30_use_resin", false);
                this.m_pepetka2.onFinish += (CompositionSequence pipetka_ok) =>
                {
                    this.m_pepetka2.Hide();
                    // The glue sequence is shown but not played yet. The static upper flask layer
                    // is hidden and the m_zoneKolbaVerh click zone takes its place; that click
                    // plays the sequence.
                    this.m_kolbaKley4.Show();
                    this.m_layerKolbaVerh.Hide();
                    this.m_zoneKolbaVerh.Show();
                };
            }
            else
            {
                this.m_kolbaKley4.Show();
                this.m_layerKolbaVerh.Hide();
                this.m_zoneKolbaVerh.Show();
            }
        }, false);
        // Clicking the upper part plays the glue sequence, or jumps it to its end with
        // Rewind(true) when restored. In both cases it sets KOLBA_KLEY_OK and re-runs
        // ValidateLayers, which can now reveal the letter-ready zone if the stamp is also done.
        this.AddTriggerTask(this.m_zoneKolbaVerh, (Task task) =>
        {
            this.m_zoneKolbaVerh.Hide();
            if (!task.complete)
            {
                this.m_kolbaKley4.Play();
                AudioSystem.PlaySound("30/30_stavim_steklo", false);
                this.m_kolbaKley4.onFinish += (CompositionSequence kolbakleyok) =>
                {
                    GameState.SetIfNot(GS_TABLE_KOLBA_KLEY_OK);
                    this.ValidateLayers();
                };
            }
            else
            {
                this.m_kolbaKley4.Rewind(true);
                GameState.SetIfNot(GS_TABLE_KOLBA_KLEY_OK);
                this.ValidateLayers();
            }
        }, null);
        // The letter-ready zone appears only when both LETTER_OK and KOLBA_KLEY_OK are set.
        // PAPER_READY is recorded first. The stamp sequence, glue sequence and lower flask layer
        // are removed and replaced by the rolling sequence m_kolbaPaper8.
        this.AddTriggerTask(this.m_zoneLetterReady, (Task task) =>
        {
            GameState.SetIfNot(GS_TABLE_PAPER_READY);
            this.m_zoneLetterReady.Hide();
            if (!task.complete)
            {
                this.m_wtamp3.StopAndHide();
                this.LocalizedText_1.Hide();
                this.LocalizedText_2.Hide();
                this.m_kolbaKley4.StopAndHide();
                this.m_layerKolbaNiz.Hide();
                this.m_kolbaPaper8.ShowAndPlay();
                AudioSystem.PlaySound("30/30_svorachivaem", false);
                this.m_kolbaPaper8.onFinish += (CompositionSequence paperkolba) =>
                {
                    this.m_zoneCap.Show();
                    this.m_zoneCapTip.Hide();
                    // PAPER_FINISH makes ValidateLayers stop re-showing the letter-ready zone,
                    // because its first condition requires this flag to be absent.
                    GameState.SetIfNot(GS_TABLE_PAPER_FINISH);
                };
            }
            else
            {
                this.m_wtamp3.StopAndHide();
                this.m_kolbaKley4.StopAndHide();
                this.m_layerKolbaNiz.Hide();
                this.m_kolbaPaper8.Show();
                this.m_kolbaPaper8.Rewind(true);
                this.m_zoneCap.Show();
                this.m_zoneCapTip.Hide();
                GameState.SetIfNot(GS_TABLE_PAPER_FINISH);
            }
        }, null);
        // The cap click removes the cap layer and the rolled-paper sequence, then plays
        // m_kolbaKriwka5. KAPSULA_READY is set at the end, which is one of the two flags the
        // capsule zone needs.
        this.AddTriggerTask(this.m_zoneCap, (Task task) =>
        {
            this.m_zoneCap.Hide();
            this.m_layerCap.Hide();
            this.m_kolbaPaper8.StopAndHide();
            if (!task.complete)
            {
                this.m_kolbaKriwka5.ShowAndPlay();
                AudioSystem.PlaySound("30/30_probka", false);
                this.m_kolbaKriwka5.onFinish += (CompositionSequence krishkaok) =>
                {
                    GameState.SetIfNot(GS_TABLE_KAPSULA_READY);
                    this.ValidateLayers();
                };
            }
            else
            {
                this.m_kolbaKriwka5.Show();
                this.m_kolbaKriwka5.Rewind(true);
                GameState.SetIfNot(GS_TABLE_KAPSULA_READY);
                this.ValidateLayers();
            }
        }, null);
        // Nothing in this class hides or gates the door zone, so the door can be opened before or
        // after the capsule steps. ValidateLayers shows the capsule zone only once both are done.
        this.AddTriggerTask(this.m_zoneOpenDoor, (Task task) =>
        {
            this.m_zoneOpenDoor.Hide();
            if (!task.complete)
            {
                this.m_doorOpen6.Play();
                AudioSystem.PlaySound("30/30_open_post_dor", false);
                this.m_doorOpen6.onFinish += (CompositionSequence finopen) =>
                {
                    this.m_doorOpen6.Stop();
                    // After stopping, the door sequence is rewound to its start and then to its
                    // end, leaving it on its final frame. The restored branch does the same
                    // without playing.
                    this.m_doorOpen6.Rewind(false);
                    this.m_doorOpen6.Rewind(true);
                    Debug.Log("door_opened1");
                };
            }
            else
            {
                this.m_doorOpen6.Stop();
                this.m_doorOpen6.Rewind(false);
                this.m_doorOpen6.Rewind(true);
                Debug.Log("door_opened2");
            }
            // The flag is set outside the branch, so on a fresh play it is set before the door
            // animation finishes. The ValidateLayers call that follows can already reveal the
            // capsule zone at that point.
            GameState.SetIfNot(GS_TABLE_DOOR_OPEN);
            this.ValidateLayers();
        }, null);
        this.AddTriggerTask(this.m_zoneKapsulaReady, (Task task) =>
        {
            // Set before anything else so that later ValidateLayers calls no longer meet the "not
            // LETTER_ON_TUBE" condition and do not show this zone again.
            GameState.SetIfNot(GS_TABLE_LETTER_ON_TUBE);
            this.m_zoneKapsulaReady.Hide();
            this.m_kolbaKriwka5.StopAndHide();
            this.m_doorOpen6.StopAndHide();
            if (!task.complete)
            {
                this.m_pochtaKolba1.ShowAndPlay();
                AudioSystem.PlaySound("30/30_insert_letter", false);
                this.m_pochtaKolba1.onFinish += (CompositionSequence pochtaready) =>
                {
                    // The lever sequence is shown on its rewound first frame and stopped, so it
                    // waits for the lever click that plays it.
                    this.m_zoneLever.Show();
                    this.m_zoneLeverTip.Hide();
                    this.m_pochtaKolba1.StopAndHide();
                    this.m_richag7.Show();
                    this.m_richag7.Rewind(false);
                    this.m_richag7.Stop();
                };
            }
            else
            {
                this.m_pochtaKolba1.StopAndHide();
                this.m_richag7.Show();
                this.m_richag7.Rewind(false);
                this.m_richag7.Stop();
                this.m_zoneLever.Show();
                this.m_zoneLeverTip.Hide();
            }
        }, null);
        // The lever click plays the lever sequence and then sets KAPSULA_OTPTRAVLENA. Both
        // branches start a one-second timer that disables this zoom.
        this.AddTriggerTask(this.m_zoneLever, (Task task) =>
        {
            this.m_zoneLever.Hide();
            this.m_pochtaKolba1.StopAndHide();
            if (!task.complete)
            {
                this.m_richag7.ShowAndPlay();
                AudioSystem.PlaySound("30/30_lever", false);
                this.m_richag7.onFinish += (CompositionSequence richagok) =>
                {
                    Debug.Log("done!!!!!!!!!");
                    GameState.SetIfNot(GS_TABLE_KAPSULA_OTPTRAVLENA);
                    this.AddTimer(1f, (Timer timer) =>
                    {
                        this.Disable();
                    });
                };
            }
            else
            {
                this.m_richag7.Show();
                this.m_richag7.Rewind(true);
                Debug.Log("done!!!!!!!!!");
                GameState.SetIfNot(GS_TABLE_KAPSULA_OTPTRAVLENA);
                this.AddTimer(1f, (Timer timer) =>
                {
                    this.Disable();
                });
            }
        }, null);
        this.ValidateLayers();
    }

    /// <summary>
    /// Re-derives three zones from the flags. For example, with LETTER_OK set but not
    /// KOLBA_KLEY_OK, only the third check passes and the "flask not ready" tip is shown. Once
    /// KOLBA_KLEY_OK is also set, the first check shows the letter-ready zone and hides that tip.
    /// The third check then fails, so the tip stays hidden.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();
        if ((GameState.Has("30_table_kolba_kley_ok") && GameState.Has("30_table_letter_ok")) && !GameState.Has("30_table_paper_finish"))
        {
            this.m_zoneLetterReady.Show();
            this.m_zoneLetterTipReadyKolbaNot.Hide();
        }
        if ((GameState.Has("30_table_kapsula_ready") && GameState.Has("30_table_door_open")) && !GameState.Has("30_table_letter_on_tube"))
        {
            this.m_zoneKapsulaReady.Show();
        }
        if (GameState.Has("30_table_letter_ok") && !GameState.Has("30_table_kolba_kley_ok"))
        {
            this.m_zoneLetterTipReadyKolbaNot.Show();
        }
        return;
    }
}
