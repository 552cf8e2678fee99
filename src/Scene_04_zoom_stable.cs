/*
 * Runs the stable zoom. Clicking the horse plays a kick sequence and then returns it to idle.
 * Applying hay switches the horse to eating and reveals the screwdriver zone. Taking the
 * screwdriver disables the zoom. Awake hides the screwdriver zone and the kick and eating
 * sequences, so the horse starts in its idle sequence.
 */
using System;
using UnityEngine;

/// <summary>
/// Конюшня
/// 
/// TOOLS: "04_hay", "04_screwdriver"
/// 
/// </summary>
public class Scene_04_zoom_stable : ZoomSceneTall
{
    /// <summary>
    /// Конюшня : сено
    /// </summary>
    [SerializeField]
    private ActiveZone m_zoneApplyToolsHay;

    /// <summary>
    /// Конюшня : отвертка
    /// </summary>
    [SerializeField]
    private ActiveZone m_zoneFindScrewdriver;
    
    /// <summary>
    /// Лошадь : лягается
    /// </summary>
    [SerializeField]
    private ActiveZone m_zonePushScrewdriver;
                       
    /// <summary>
    /// Лошадь : лягается
    /// </summary>
    [SerializeField]
    private CompositionSequence m_horseAction;

    /// <summary>
    /// Лошадь : стоит
    /// </summary>
    [SerializeField]
    private CompositionSequence m_horseIdle;

    /// <summary>
    /// Лошадь : ест сено
    /// </summary>
    [SerializeField]
    private CompositionSequence m_horseIdleHay;

    // Отвёртка
    [SerializeField]
    private GameContainer m_screwdriver;

    public override void Awake()
    {
        base.Awake();

        m_zoneFindScrewdriver.Hide();
        m_horseAction.StopAndHide();
        m_horseIdleHay.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zonePushScrewdriver, "04_zoom_stable_click_hors_fals");
        ShowTipOnClick(m_zoneApplyToolsHay, "04_zoom_stable_horse_click");

        // The cursor is set by hand because this zone uses a raw onMouseClick handler instead of a
        // task.
        m_zonePushScrewdriver.cursor = Cursor.Type.HandAnimated;

        //<t> Клик по лошади
        m_zonePushScrewdriver.onMouseClick += click =>
        {
            AudioSystem.PlaySound("04/04_horse_rjet");
            // For the length of the kick, input is blocked and the click zone is hidden. The
            // finish handler restores both and brings back the idle sequence.
            m_inputBlocker.Show();
            m_zonePushScrewdriver.Hide();

            m_horseIdle.StopAndHide();

            m_horseAction.ShowAndPlay();
            m_horseAction.onFinish += finish =>
            {
                Debug.Log("action finish!");
                m_horseAction.StopAndHide();
                m_horseIdle.ShowAndPlay();
                m_zonePushScrewdriver.Show();

                m_inputBlocker.Hide();
            };
        };

        //<t> Даём лошади сено
        AddApplyToolTask("04_hay", m_zoneApplyToolsHay, task =>
        {
            // Hides both the hay zone and the kick zone, so the horse cannot be clicked once it
            // eats, and reveals the screwdriver. The two branches differ only in the tip, which is
            // shown just when task.complete is false.
            m_zoneApplyToolsHay.Hide();

            m_zonePushScrewdriver.Hide();
            m_zoneFindScrewdriver.Show();
            if (!task.complete)
            {
                ShowTip("04_zoom_stable_hors_true");

                m_horseIdle.StopAndHide();

                AudioSystem.PlaySound("04/04_seno", true);
                m_horseIdleHay.ShowAndPlay();
            }
            else
            {
                m_horseIdle.StopAndHide();
                AudioSystem.PlaySound("04/04_seno", true);
                m_horseIdleHay.ShowAndPlay();
            }
        }, false);
        //<t> Берём отвертку из конюшни
        AddFindToolTask("04_screwdriver", m_screwdriver.gameObject, m_zoneFindScrewdriver, task =>
        {
            // Taking the screwdriver is the last step here, so the zoom disables itself.
            Disable();
        });
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
    }
}
