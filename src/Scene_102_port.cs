/*
 * Runs the port location: it links the zone areas to nearby levels and zoom views, hides portals
 * and state sprites, and then shows them again as game-state flags from the zooms appear. Awake
 * builds the links and hides everything, and Start sets scrolling, audio, hints and the stick and
 * hoover tasks. ValidateLayers turns flags into visible sprites and portals, and it runs again
 * each time a zoom closes. The cashbox door animation plays only once, and
 * GS_CASSA_OPEN_MOVIE_PLAYED tells later calls to jump straight to its end state.
 */
using UnityEngine;

public class Scene_102_port : QuestScene
{   
    /// <summary>
    /// Set only when the cashbox door animation finishes, so later ValidateLayers calls restore the
    /// open door without replaying the animation or its sound.
    /// </summary>
    public const string GS_CASSA_OPEN_MOVIE_PLAYED = "102_cassa_door_movie_played";
    [SerializeField] ActiveZone m_zoneZoomClock,
                                m_zoneZoomTurniket,
                                m_zoneZoomOilAutomat,
                                m_zoomCashboxDoor,
                                m_zoomTowerDoor,
                                m_zonePortal103Cashbox,
                                m_zonePortal104Berth,
                                m_zonePortal105Semaphore,
                                m_zoneUseStick,
                                m_zoneDirijableTip,
                                m_zoneFindHoover;
    [SerializeField] Sprite     m_layerHoover,
                                m_layerCoin,
                                m_layerJug,
                                m_layerPanelClosed,
                                m_layerPanelOpen,
                                m_layerTimeFinish,
                                m_layerTimeStart,
                                m_layerOpenedTurniket,
                                m_layerClosedTurniket;
    [SerializeField] CompositionSequence    m_iskri6,
                                            m_verevkaUbiraetsa5,
                                            m_openKassa3;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc102");
        // Chapter progress is updated every time this scene wakes, not only on the first visit.
        Map.UnlockChapter("chapter_11");
        Map.CompleteChapter("chapter_10");
        CreateLevelLink(m_zonePortal103Cashbox, "103_cashbox", Cursor.Type.MoveUp);
        CreateLevelLink(m_zonePortal104Berth, "104_berth", Cursor.Type.MoveUp);
        CreateLevelLink(m_zonePortal105Semaphore, "105_semaphore", Cursor.Type.MoveLeft);
        CreateZoomLink(m_zoneZoomClock, "102_zoom_clock");
        CreateZoomLink(m_zoneZoomTurniket, "102_zoom_turniket");
        CreateZoomLink(m_zoneZoomOilAutomat, "102_zoom_oil_automat");
        CreateZoomLink(m_zoomCashboxDoor, "102_zoom_cahsbox_door");
        CreateZoomLink(m_zoomTowerDoor, "102_zoom_tower_door");
        
        // The portals and the turnstile zoom start hidden; ValidateLayers or the stick task shows
        // them once their conditions are met.
        m_zonePortal103Cashbox.Hide();
        m_zonePortal105Semaphore.Hide();
        m_zonePortal104Berth.Hide();
        m_zoneZoomTurniket.Hide();
        m_verevkaUbiraetsa5.Stop();
        m_openKassa3.Stop();
        m_layerCoin.Hide();
        m_layerJug.Hide();
        m_layerPanelOpen.Hide();
        m_layerTimeFinish.Hide();
        m_layerOpenedTurniket.Hide();
    }

    public override void Start()
    {
        base.Start();

        // Wide screens get a shorter scroll range: 240 on both sides, against 480 left and 420
        // right otherwise.
        scrollLeftDistance = UI.wide ? 240 : 480;
        scrollRightDistance = UI.wide ? 240 : 420;

        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("102/102_internoise");
        scrolled = true;

        // The loop flag is set, so this sound plays until the stick task or OnLeave stops it.
        AudioSystem.PlaySound("102/102_elektric_cabel_noise_loop", true);

        // Both hints belong to the oil automat zone; the oil automat zoom sets these same keys to
        // false once the coin or the canister is applied.
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneZoomOilAutomat.name, "mq_102_need_apply_coin", true);
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneZoomOilAutomat.name, "mq_102_need_apply_canister", true);

        ShowTipOnClick(m_zoneDirijableTip, "102_dirijable_tip");
        ShowTipOnClick(m_zoneUseStick, "102_port_need_stick");

        // On a fresh completion the rope animation plays, and the turnstile zoom and silence come
        // only in onFinish. When task.complete is true, the rope jumps to its final frame and the
        // same end state is applied at once.
        AddApplyToolTask("103_stick", m_zoneUseStick, (task) => {
            m_zoneUseStick.Hide();
            if (!task.complete) {
                AudioSystem.PlaySound("102/102_elektric_cabel_drop");
                m_verevkaUbiraetsa5.Play();
                m_iskri6.Hide();
                m_verevkaUbiraetsa5.onFinish = (CompositionSequence fin2) => {
                    m_zoneZoomTurniket.Show();
                    AudioSystem.StopSound("102/102_elektric_cabel_noise_loop");
                };
            } else {
                m_verevkaUbiraetsa5.Rewind(true); 
                m_iskri6.Hide();
                AudioSystem.StopSound("102/102_elektric_cabel_noise_loop");
                m_zoneZoomTurniket.Show();
            }
        });

        // The callback is empty; the found item "102_hoover" is consumed later by the clock zoom's
        // hoover task.
        AddFindToolTask("102_hoover", m_layerHoover.gameObject, m_zoneFindHoover, (task) => {
        });

        // Runs after the tasks are registered, so flags set on earlier visits are reflected as
        // soon as the scene starts.
        ValidateLayers();
        Debug.Log("оставил зону к зуймке2");
    }
    
    public override void OnLeave()
    {
        base.OnLeave();
        AudioSystem.StopSound("102/102_elektric_cabel_noise_loop");
        AudioSystem.StopInternoise();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // Zoom scenes set the flags this method reads, so the port is re-validated as soon as a
        // zoom closes.
        ValidateLayers();

        Debug.Log("оставил чтоб вернутся из зуймок");
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers(); 
        if (GameState.Has("102_tower_open")) { 
            m_zonePortal105Semaphore.Show();
        }
        // The played flag is set only inside onFinish, so until the animation ends this branch
        // still matches and the block below does not.
        if (GameState.Has("102_port_cashbox_open") && !GameState.Has(GS_CASSA_OPEN_MOVIE_PLAYED)) {
            m_openKassa3.Play();
            AudioSystem.PlaySound("102/102_cassa_dour_open");
            m_openKassa3.onFinish = (CompositionSequence fin) => {
                m_zoomCashboxDoor.Hide();
                m_zonePortal103Cashbox.Show();
                GameState.SetIfNot(GS_CASSA_OPEN_MOVIE_PLAYED);
            };
        }
        // Once the animation has played, the door is restored silently by rewinding to the last
        // frame.
        if (GameState.Has("102_port_cashbox_open") && GameState.Has(GS_CASSA_OPEN_MOVIE_PLAYED)) {
            m_zoomCashboxDoor.Hide();
            m_zonePortal103Cashbox.Show();
            m_openKassa3.Rewind(true);
        }
        if (GameState.Has("104_turniket_opened")) {
            m_layerClosedTurniket.Hide();
            m_layerOpenedTurniket.Show();
            m_zonePortal104Berth.Show();
        }
        // The blocks run in order and each one acts alone, so a later one can undo an earlier one:
        // with both quarter flags set, the coin is shown and then hidden, and it ends hidden. The
        // jug pair works the same way.
        if (GameState.Has("102_zoom_oil_quarter_enabled")) { 
            m_layerCoin.Show();
        }
        if (GameState.Has("102_zoom_oil_quarter_find")) { 
            m_layerCoin.Hide();
        }
        if (GameState.Has("102_zoom_oil_apply_canister")) { 
            m_layerJug.Show();
            Debug.Log("сейчас показывает из ValidateLayers");
        }
        if (GameState.Has("102_zoom_oil_kanister_find")) { 
            m_layerJug.Hide();
        }
        // These keys match the clock zoom's GS_CLOCK_OPENED and GS_CLOCK_CORRECT constants.
        if (GameState.Has("102_port_clock_opened")) { 
            m_layerPanelClosed.Hide();
            m_layerPanelOpen.Show();
        }
        if(GameState.Has("102_port_clock_correct")) {
            m_layerTimeStart.Hide();
            m_layerTimeFinish.Show();
        }
    }
}
