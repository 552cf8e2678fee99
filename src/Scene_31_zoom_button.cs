/*
 * Handles a tall zoom where an item is placed into a hole and then pressed. It sets the flags that
 * the hangar and the ornithopter zoom read, and it disables itself one second after the press.
 */
using System;
using UnityEngine;

public class Scene_31_zoom_button : ZoomSceneTall
{
    public const string GS_BUTTON_PRESSED = "31_button_pressed";
    public const string GS_BUTTON_INSERTED = "31_button_inserted";
    [SerializeField]
    private ActiveZone m_zoneClickButton;
    [SerializeField]
    private ActiveZone m_zoneUseButton;
    [SerializeField]
    private ActiveZone m_zoneNote311;
    [SerializeField]
    private Sprite m_layerButtonDown;
    [SerializeField]
    private Sprite m_layerButtonUp;

    public Scene_31_zoom_button() : base()
    {
        return;
    }

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc31_zoom_button");
        this.m_zoneClickButton.Hide();
        this.m_layerButtonUp.Hide();
        this.m_layerButtonDown.Hide();
    }

    public override void OnLeave()
    {
        base.OnLeave();
        return;
    }

    public override void Start()
    {
        base.Start();
        // The note zone opens postcard "post_31_1" on every click, with no task or flag attached.
        this.m_zoneNote311.onMouseClick += (MouseResponder click) =>
        {
            this.ShowPostCard("post_31_1", null);
        };
        this.ShowTipOnClick(this.m_zoneUseButton, new String[1] {"31_zoom_button_hole_click"});
        // Applying "30_button" shows the raised button layer, records the insertion for the
        // hangar's m_layerButton and reveals the press zone. Only a fresh use plays the sound.
        this.AddApplyToolTask("30_button", this.m_zoneUseButton, (Task task) =>
        {
            this.m_zoneUseButton.Hide();
            this.m_layerButtonUp.Show();
            GameState.SetIfNot(GS_BUTTON_INSERTED);
            this.m_zoneClickButton.Show();
            if (!task.complete)
            {
                AudioSystem.PlaySound("31/31_insert_button", false);
            }
        }, false);
        this.AddTriggerTask(this.m_zoneClickButton, (Task task) =>
        {
            this.m_zoneClickButton.Hide();
            this.m_layerButtonUp.Hide();
            this.m_layerButtonDown.Show();
            if (!task.complete)
            {
                AudioSystem.PlaySound("31/31_press_button", false);
            }
            // Besides the press flag, this sets the mini-quest key that the ornithopter zoom
            // resets to false on its Start and registers with GlobalHint.
            GameState.SetIfNot(GS_BUTTON_PRESSED);
            GameState.Set("mq_31_zoom_ornothopter_need_to_press_button", true);
            this.AddTimer(1f, (Timer timer) =>
            {
                this.Disable();
            });
        }, Cursor.Type.HandAnimated);
        return;
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        return;
    }
}
