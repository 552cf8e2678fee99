/*
 * Zoom on the cashbox door where the player removes the door handle. A trigger zone plays the
 * pull-out animation and then grants "102_door_handle", which the clock zoom needs for opening its
 * door. Once the clock door flag exists, ValidateLayers hides the pick zone.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_102_zoom_cahsbox_door : ZoomSceneTall
{
    /// <summary>
    /// The same string the port checks to play the door-open animation; the clock zoom's CheckWin
    /// sets it.
    /// </summary>
    public const string GS_CAHSBOX_DOOR_OPENED = "102_port_cashbox_open";
   
    [SerializeField] ActiveZone m_zonePickHandle,
                                m_zoneTableTip;
    [SerializeField] CompositionSequence m_zabiranieRuchki1;

    TriggerTask m_pickHandleTask;
    ApplyToolTask m_useHandleTask;
    TriggerTask m_turnHandleTask;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc102_cashbox_door");
        m_zabiranieRuchki1.Stop();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneTableTip, "102_door_cashbox_table");
        PickHandle();
        ValidateLayers();
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    private void PickHandle() {
        // A first completion animates, then shows the tool-found screen and reloads the inventory;
        // otherwise the sequence is just shown on its last frame.
        m_pickHandleTask = AddTriggerTask(m_zonePickHandle, (task) => {
            m_zonePickHandle.Hide();
            if (!task.complete) {
                m_zabiranieRuchki1.ShowAndPlay();
                AudioSystem.PlaySound("102/102_door knob_out");
                m_zabiranieRuchki1.onFinish = (CompositionSequence fin) => {
                    ToolFoundScreen.Show(Tools.Add("102_door_handle"), (ToolFoundScreen tfs) => {
                        InventoryPanel.Reload(true);
                    });
                };
            } else {
                m_zabiranieRuchki1.Show();
                m_zabiranieRuchki1.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // After the handle has opened the clock door, it cannot be picked here again.
        if (GameState.Has("102_zoom_clock_door_opened")) {
            m_zonePickHandle.Hide();
        }
    }

    private void RevertTask(ApplyToolTask task, System.Action addTask) {
        GameState.Remove(task.name);
        activeTasks.Remove(task.trigger.name);
        task.trigger.onMouseUp = null;
        addTask();
    }
    private void RevertTask(TriggerTask task, System.Action addTask) {
        GameState.Remove(task.name);
        activeTasks.Remove(task.trigger.name);
        task.trigger.onMouseUp = null;
        addTask();
    }
}
