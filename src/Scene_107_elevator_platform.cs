/*
 * Runs the elevator platform, which links back to the airplane, up to the sawmill and right to the
 * elevator. The elevator portal stays hidden until the lift lever is pulled. ValidateLayers turns
 * flags set in other locations into visible layers: a fixed transmission together with
 * "108_strugka_is_go_on" makes the lift lever usable. Pulling the lever sets
 * GS_LIFT_PATH_IS_OPENED, which shows the 109 portal and completes the scene. The lift-well zoom
 * gives 107_saw_disk, and this scene uses holding it to hide that zoom's link.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_107_elevator_platform : QuestScene
{
    /// <summary>
    /// Once set, ValidateLayers shows the 109 portal, hides the lever and completes the scene.
    /// </summary>
    public const string GS_LIFT_PATH_IS_OPENED = "107_lift_is_ready";

    [SerializeField] private ActiveZone m_zonePortal108Sawmall;

    [SerializeField] private ActiveZone m_zonePortal109Elevator;

    [SerializeField] private ActiveZone m_zonePortalBack;

    [SerializeField] private ActiveZone m_zoneZoomLiftWell;

    [SerializeField] private ActiveZone m_zoneZoomTransmission;

    [SerializeField] private ActiveZone m_zoneLiftLever;

    [SerializeField] private Sprite m_layerBrokenLever;

    [SerializeField] private Sprite m_layerBrokenLeverTube;

    [SerializeField] private Sprite m_layerRepairedLever;

    [SerializeField] private Sprite m_layerSaw;

    [SerializeField] private Sprite m_layerWood;

    [SerializeField] private Sprite m_sep00000000091;

    [SerializeField] private CompositionSequence m_anim_belt;

    [SerializeField] private CompositionSequence m_anim_GearIDLE;

    [SerializeField] private CompositionSequence m_anim_Lift;

    [SerializeField] private CompositionSequence m_anim_Mehanizm;

    [SerializeField] private CompositionSequence m_anim_pech;

    [SerializeField] private CompositionSequence m_anim_richag;

    [SerializeField] private CompositionSequence m_anim_weelIDLE;

    [SerializeField] private ActiveZone m_zoneLiftLeverTip;

    List<string> randomMusic = new List<string>() { "track02", "track01", "track103", "track101", "track105" };

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc107");
        CreateLevelLink(m_zonePortal108Sawmall, "108_sawmill", Cursor.Type.MoveUp);
        CreateLevelLink(m_zonePortal109Elevator, "109_elevator", Cursor.Type.MoveRight);
        CreateLevelLink(m_zonePortalBack, "106_airplane", Cursor.Type.MoveDown);
        // Sets the return target to the airplane location, the same one the back portal uses.
        m_returnLocationID = "106_airplane";
        m_zonePortal109Elevator.Hide();
        m_zoneLiftLever.Hide();
        // Evaluated only here, so the lift-well link disappears on the next visit after the saw
        // disk is taken.
        m_zoneZoomLiftWell.visible = !Tools.Have("107_saw_disk");
        m_anim_GearIDLE.Stop();
        m_anim_Lift.Stop();
        m_anim_Mehanizm.Stop();
        m_anim_pech.StopAndHide();
        m_anim_richag.Stop();
        m_anim_weelIDLE.Stop();
        m_layerBrokenLeverTube.Hide();
        m_layerRepairedLever.Hide();
        m_layerSaw.Hide();
        m_layerWood.Hide();
        m_sep00000000091.Hide();
    }

    public override void Start()
    {
        base.Start();
        // Starts "track104" and passes randomMusic along with it.
        AudioSystem.PlayMusic("track104", randomMusic);

        CreateZoomLink(m_zoneZoomLiftWell, "107_zoom_lift_well");
        CreateZoomLink(m_zoneZoomTransmission, "107_zoom_transmission");
        // The wing zoom sets this flag true when it gives the hook, and the lift-well zoom sets it
        // false when the hook is applied.
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneZoomLiftWell.name, "mq_107_need_apply_wing_hook", true);
        ShowTipOnClick(m_zoneLiftLeverTip, "107_lift_lever_tip");
        // Both branches open the 109 portal and set the flag. The fresh branch plays the lift,
        // lever and gear animations with sound. The complete branch shows the lift rewound and
        // only keeps the mechanism and idle loops running.
        AddTriggerTask(m_zoneLiftLever, delegate(Task task)
        {
            m_zoneLiftLever.Hide();
            if (!task.complete)
            {
                Debug.Log("крутнули рычаг. показываем украденный");
                m_anim_Lift.ShowAndPlay();
                AudioSystem.PlaySound("107/107_elevator_up");
                m_anim_richag.Play();
                m_anim_Mehanizm.Play();
                m_anim_GearIDLE.Play();
                m_anim_weelIDLE.Play();
                m_zonePortal109Elevator.Show();
                GameState.SetIfNot(GS_LIFT_PATH_IS_OPENED);
            }
            else
            {
                m_anim_Lift.Show();
                m_anim_Lift.Rewind();
                m_anim_richag.Rewind();
                m_anim_Mehanizm.Play();
                m_anim_GearIDLE.Play();
                m_anim_weelIDLE.Play();
                m_zonePortal109Elevator.Show();
                GameState.SetIfNot(GS_LIFT_PATH_IS_OPENED);
            }
        });
        ValidateLayers();
    }

    public override void OnLeave()
    {
        base.OnLeave();
        AudioSystem.StopSound("107/107_wood_conveir_LOOP");
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    /// <summary>
    /// Later blocks override earlier ones. Example: with the transmission fixed,
    /// "108_strugka_is_go_on" set and GS_LIFT_PATH_IS_OPENED set, the lever is shown in the second
    /// block and hidden again in the third, so the lever is not shown.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();

        if (GameState.Has("107_transmission_fixed"))
        {
            m_sep00000000091.Show();
        }

        if (GameState.Has("107_transmission_fixed") && GameState.Has("108_strugka_is_go_on"))
        {
            Debug.Log("включен стол и  механом зубщатым. Показуем левер лифта");
            m_sep00000000091.Show();
            m_zoneLiftLeverTip.Hide();
            m_zoneLiftLever.Show();
        }

        if (GameState.Has(GS_LIFT_PATH_IS_OPENED))
        {
            m_zonePortal109Elevator.Show();
            Map.CompleteScene("107_elevator_platform");
            m_zoneLiftLever.Hide();
        }

        if (GameState.Has("108_lever_tube_installed") && GameState.Has("108_lever_repaired"))
        {
            m_layerBrokenLever.Hide();
            m_layerBrokenLeverTube.Show();
        }

        if (GameState.Has("108_lever_repaired"))
        {
            m_layerBrokenLever.Hide();
            m_layerBrokenLeverTube.Hide();
            m_layerRepairedLever.Show();
        }

        if (GameState.Has("108_saw_is_ready"))
        {
            m_layerSaw.Show();
        }

        // The wood layer is visible only between "108_balk_is_ready" and
        // "108_boards_in_desperger".
        if (GameState.Has("108_balk_is_ready") && !GameState.Has("108_boards_in_desperger"))
        {
            m_layerWood.Show();
        }

        if (GameState.Has("108_boards_in_desperger"))
        {
            m_layerWood.Hide();
        }

        // Swaps m_anim_belt for m_anim_pech and starts the looping conveyor sound, which OnLeave
        // stops.
        if (GameState.Has("108_strugka_is_go_on"))
        {
            m_anim_belt.StopAndHide();
            m_anim_pech.ShowAndPlay();
            AudioSystem.PlaySound("107/107_wood_conveir_LOOP", true);
        }
    }
}
