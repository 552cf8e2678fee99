/*
 * Shows the ornithopter close-up. It hides a find task for "31_stamp", reveals the start button
 * once the hangar button has been pressed, and on start sets the ready flag and reloads the
 * hangar, which plays the departure.
 */
using System;
using UnityEngine;

public class Scene_31_zoom_ornothopter : QuestScene
{
    public const string GS_ORNITOPTER_READY_TO_START = "31_hangar_ornitopter_ready";
    [SerializeField]
    private ActiveZone m_zoneStartButton;
    [SerializeField]
    private ActiveZone m_portalBack;
    [SerializeField]
    private ActiveZone m_zoneFindStamp;
    [SerializeField]
    private Sprite m_layerStamp;
    [SerializeField]
    private CompositionSequence m_angarDoor43;

    public Scene_31_zoom_ornothopter() : base()
    {
        return;
    }

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc31_zoom_ornitopter");
        this.m_angarDoor43.Stop();
        this.m_zoneStartButton.Hide();
        this.m_returnLocationID = "31_hangar";
        this.CreateLevelLink(this.m_portalBack, "31_hangar", Cursor.Type.MoveDown);
    }

    public override void OnLeave()
    {
        base.OnLeave();
        return;
    }

    public override void Start()
    {
        base.Start();
        // Resets the mini-quest key on each entry, then registers it with GlobalHint against the
        // start button zone's name.
        GameState.Set("mq_31_zoom_ornothopter_need_to_press_button", false);
        GlobalHint.RegisterMiniQuestInfo(this.name, this.m_zoneStartButton.name, "mq_31_zoom_ornothopter_need_to_press_button", true);
        this.AddFindToolTask("31_stamp", this.m_layerStamp.gameObject, this.m_zoneFindStamp, (Task task) =>
        {
            Debug.Log("stamp_finded");
        });
        this.AddTriggerTask(this.m_zoneStartButton, (Task task) =>
        {
            Debug.Log("Start_cutscene");
            GameState.SetIfNot(GS_ORNITOPTER_READY_TO_START);
            App.LoadLevel("31_hangar");
        }, null);
        this.ValidateLayers();
        return;
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        // After the hangar button press, the door sequence is held at its end with Rewind(true)
        // and the start button zone is revealed. Without the flag, the zone stays hidden as set in
        // Awake.
        if (GameState.Has("31_button_pressed"))
        {
            this.m_angarDoor43.Rewind(true);
            this.m_zoneStartButton.Show();
        }
        return;
    }
}
