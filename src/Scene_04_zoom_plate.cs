/*
 * Runs the door-plate zoom as a chain of three tasks. Applying the crown reveals the door zone.
 * Clicking the door plays the opening sequence and reveals the halberd zone. Finding the halberd
 * disables the zoom. Each step sets a game-state flag that the monument scene reads in
 * ValidateLayers after this zoom closes. Awake hides the later zones and the crown and stops the
 * door sequence, so only the crown zone starts active.
 */
using System;
using UnityEngine;

/// <summary>
/// Памятник > двертца
/// 
/// GS:
/// "04_zoom_plate_door_opened" - дверца открыта
/// "04_zoom_plate_crown_applied" - корона вставлена
/// "04_zoom_plate_halberd_found" - алебарду взяли
/// 
/// Tools:
/// "04_crown"
/// "04_halberd"
/// </summary>
public class Scene_04_zoom_plate : ZoomSceneWide
{
    /// <summary>
    /// Дверца
    /// </summary>
    [SerializeField]
    private ActiveZone m_zoneApplyCrown;

    /// <summary>
    /// Алебарда
    /// </summary>
    [SerializeField]
    private ActiveZone m_zoneFindHalberd;
    /// <summary>
    /// Дверца
    /// </summary>
    [SerializeField]
    private ActiveZone m_zoneOpenDoor;
    
    /// <summary>
    /// Короона
    /// </summary>
    [SerializeField]
    private Sprite m_korona7;

    /// <summary>
    /// Алебарда
    /// </summary>
    [SerializeField]
    private GameContainer m_halberd3;
    [SerializeField]
    private CompositionSequence m_DverOpen1;

    public override void Awake()
    {
        base.Awake();

        m_zoneFindHalberd.Hide();
        m_zoneOpenDoor.Hide();
        m_korona7.Hide();
        m_DverOpen1.Stop();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneApplyCrown, "04_plate_click");
        // <t> Вставить корону
        AddApplyToolTask("04_crown", m_zoneApplyCrown, task =>
        {
            // Clears the mini-quest flag that the monument scene registered as its hint.
            GameState.Set("mq_04_need_to_apply_crown", false);
            if (!task.complete)
            {
                AudioSystem.PlaySound("04/04_insert_crown");
            }
            GameState.SetIfNot("04_zoom_plate_crown_applied");
			m_zoneApplyCrown.Hide();
            m_zoneOpenDoor.Show();
            m_korona7.Show();
        }, false);

        // Кликнули на дверцу
        AddTriggerTask(m_zoneOpenDoor, task =>
        {
            // When task.complete is false, input is blocked while the door sequence plays. The
            // door flag is set before playback and again in the finish handler. That handler
            // unblocks input, stops the sequence and swaps the door zone for the halberd zone.
            if (!task.complete)
            {
                m_inputBlocker.Show();
                m_DverOpen1.Play();

                AudioSystem.PlaySound("04/04_press_plate");

                GameState.SetIfNot("04_zoom_plate_door_opened");

                m_DverOpen1.onFinish += finish =>
                {
                    m_inputBlocker.Hide();
                    m_DverOpen1.Stop();
                    m_zoneOpenDoor.Hide();
                    m_zoneFindHalberd.Show();
                    GameState.SetIfNot("04_zoom_plate_door_opened");
                };
            }
            else
            {
                // When the task is already complete, the animation is skipped and the zones are
                // put straight into their end state.
                m_DverOpen1.StopAndHide();
                m_zoneOpenDoor.Hide();
                m_zoneFindHalberd.Show();
                GameState.SetIfNot("04_zoom_plate_crown_applied");
            }
        }, Cursor.Type.Hand);

        AddFindToolTask("04_halberd", m_halberd3.gameObject, m_zoneFindHalberd, task =>
        {
            // Raises the next mini-quest flag and records the halberd as taken, then disables this
            // zoom.
            GameState.Set("mq_04_zoom_cs_need_apply_halberd", true);
            GameState.SetIfNot("04_zoom_plate_halberd_found");
            Disable();
        });

        ValidateLayers();       
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
    }
}
