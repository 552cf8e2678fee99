/*
 * Runs the monument close-up. Awake hides the ladder layer, the crown, the fail-zoom link, the
 * Jim-part zone and the tips zone. Start wires the click tips, the way back, the zoom links and
 * the tool tasks. ValidateLayers then shows or hides sprites according to game-state flags, and it
 * runs again every time a child zoom closes, so flags set inside the plate zoom appear here.
 * DoUpdate moves the ladder zone's depth each frame according to the tool being held.
 */
using System;
using UnityEngine;

/// <summary>
/// 
/// Памятник
/// 
/// GS :
/// "04_zoom_plate_door_opened"
/// "04_zoom_plate_crown_applied"
/// "04_zoom_plate_halberd_found"
/// 
/// Tools:
/// "04_halberd", "04_crystal"
/// 
/// Зум-сцены:
/// 04_zoom_plate, 04_zoom_fail_jim
/// 
/// </summary>
public class Scene_04_zoom_monument : QuestScene
{
    /// <summary>
    /// DoUpdate picks between these two depths: the apply zone gets -550 only while "04_ladder" is
    /// the active tool, and -500 otherwise.
    /// </summary>
    private const float OLD_Z_ZONE_APPLY = -500f;
    private const float NEW_Z_ZONE_APPLY = -550f;
    // Лестницу можно применить: Scene_04_ZoomMonument
    public const string GS_APPLY_LADDER = "scene_04_zoom_monument_apply_ladder";
    /// <summary>
    /// Start sets this right after it shows the opening note, so the note appears only while the
    /// flag is absent.
    /// </summary>
    public const string GS_TIP_SHOWN = "scene_04_zoom_monument_tip_shown";

    /// <summary>
    /// Set when the second Jim part is found. It is one of the three conditions ValidateLayers
    /// checks before completing the scene.
    /// </summary>
    public const string GS_PART_HALE_FINDED = "04_hale_part_finded";
    [SerializeField]
    private ActiveZone m_portalBack;
    [SerializeField]
    private ActiveZone m_zoneTips;
    [SerializeField]
    private ActiveZone m_zoneApplyLadder;
    [SerializeField]
    private ActiveZone m_zonePartJim;
    [SerializeField]
    private ActiveZone m_zoneHay;
    [SerializeField]
    private ActiveZone m_zoomPlate;
    [SerializeField]
    private ActiveZone m_zoomFailJim;
    [SerializeField]
    private ActiveZone m_zoneTipFailJim;
    [SerializeField]
    private ActiveZone m_zonePostcardList;

    [SerializeField]
    private GameContainer m_layerLadder;
    [SerializeField]
    private Sprite m_layerHay;
    [SerializeField]
    private Sprite m_layerPartOfJim;

    // Доска = закрытая двертца
    [SerializeField]
    private Sprite m_door;
    [SerializeField]
    private Sprite m_halberd;

    [SerializeField]
    private Sprite m_korona; // корона на памятнике
    [SerializeField]
    private Sprite m_layerPr;

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "04_square";
        m_zoomFailJim.Hide();
        m_layerLadder.Hide();
        m_zonePartJim.Hide();
        m_korona.Hide();
        m_zoneTips.Hide();
    }

    public override void Start()
    {        
		base.Start ();

        // The hint is keyed on "mq_04_need_to_apply_crown", which the plate zoom sets to false
        // once the crown is applied.
        GlobalHint.RegisterMiniQuestInfo(name, m_zoomPlate.name, "mq_04_need_to_apply_crown", true);

        if (!GameState.Has(GS_TIP_SHOWN))
        {
            ShowTip("04_monument_note");
            GameState.SetIfNot(GS_TIP_SHOWN);
        }

        AudioSystem.StopMusic();

        m_zonePostcardList.onMouseClick += click => ShowPostCard("post_04_1");
        ShowTipOnClick(m_zoneApplyLadder, "04_zoom_monument_princess_click");
        ShowTipOnClick(m_zoneTipFailJim, "04_zoom_monument_click_fail_jim");
        CreateLevelLink(m_portalBack, "04_square", Cursor.Type.MoveDown);
        CreateZoomLink(m_zoomPlate, "04_zoom_plate");
        CreateZoomLink(m_zoomFailJim, "04_zoom_fail_jim");

        // Finding the hay reveals the Jim-part zone, which Awake hid, so the part can only be
        // picked up after the hay is taken.
        AddFindToolTask("04_hay", m_layerHay.gameObject, m_zoneHay, task => m_zonePartJim.Show());
        AddFindToolTask("04_part_jim#2", m_layerPartOfJim.gameObject, m_zonePartJim, task => GameState.SetIfNot(GS_PART_HALE_FINDED));
        // The sound plays only when task.complete is false. The rest of the body runs in both
        // cases, so the scene ends up in the same state either way: hint zones hidden, ladder
        // layer shown and the fail-jim zoom reachable.
        AddApplyToolTask("04_ladder", m_zoneApplyLadder, task =>
        {
            if (!task.complete)
            {
                AudioSystem.PlaySound("04/04_ladder_installed");
            }
            m_zoneApplyLadder.Hide();
            m_zoneTipFailJim.Hide();
            m_zoneTips.Hide();
            m_layerLadder.Show();
            m_zoomFailJim.Show();
            GameState.SetIfNot(GS_APPLY_LADDER, true);
        }, false);

        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // The null check comes first because no tool may be held.
        if (InventoryPanel.instance.activeTool != null && InventoryPanel.instance.activeTool.name == "04_ladder")
        {
            m_zoneApplyLadder.z = NEW_Z_ZONE_APPLY;
        }
        else
        {
            m_zoneApplyLadder.z = OLD_Z_ZONE_APPLY;
        }
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // The crown shows only between crown applied and door opened. The next block hides it
        // again once the door flag is set.
        if (GameState.Has("04_zoom_plate_crown_applied") && !GameState.Has("04_zoom_plate_door_opened"))
            m_korona.Show();

        // Пластина = двертца
        if (GameState.Has("04_zoom_plate_door_opened"))
        {
            m_korona.Hide();
            m_door.Hide();
        }

        // Исчезают фрагменты памятника здесь_и_ там
        if (GameState.Has("10_caretaker_video_play"))
        {
            m_layerPr.Hide();
        }
		if (GameState.Has("04_zoom_plate_halberd_found"))
		{
			m_halberd.Hide();
		}


        // The check sits at the end of ValidateLayers, so it is re-run on Start and on every zoom
        // close. For example, if the crystal and the part flag are already present, closing the
        // plate zoom after taking the halberd completes the scene.
        if (Tools.Have("04_halberd") && Tools.Have("04_crystal") && GameState.Has(GS_PART_HALE_FINDED))
            Map.CompleteScene(name);
    }
}
