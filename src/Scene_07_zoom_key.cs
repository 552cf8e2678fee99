/*
 * Zoomed door lock played in three clicks. Applying 06_house_key shows the inserted key and a
 * click zone; clicking that swaps in the turned-key layer and reveals the door zone; clicking the
 * door sets 07_house_door_opened and disables the zoom. Awake hides the later zones and layers, so
 * only the apply zone is active at first.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class Scene_07_zoom_key : ZoomSceneRound
{
    [SerializeField] private GameContainer m_layerKey1;
    [SerializeField] private GameContainer m_layerKey2;
    [SerializeField] private ActiveZone m_zoneApplyKey;
    [SerializeField] private ActiveZone m_zoneDoorOpen;
    [SerializeField] private ActiveZone m_zoneKeyClick;

    public override void Awake()
    {
        base.Awake();
        m_layerKey1.Hide();
        m_layerKey2.Hide();
        m_zoneKeyClick.Hide();
        m_zoneDoorOpen.Hide();
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zoneApplyKey, "07_door_click");

        AddApplyToolTask("06_house_key", m_zoneApplyKey, task =>
        {
            m_zoneApplyKey.Hide();
            AudioSystem.PlaySound("07/07_key_insert");
            m_layerKey1.Show();
            m_zoneKeyClick.Show();
        }, keepDraggable: false);

        AddTriggerTask(m_zoneKeyClick, task =>
        {
            m_zoneKeyClick.Hide();
            AudioSystem.PlaySound("07/07_key_rotate");
            m_zoneDoorOpen.Show();
            m_layerKey1.Hide();
            m_layerKey2.Show();
        }, Cursor.Type.HandAnimated);

        // This is the only step that writes a GameState flag in this class.
        AddTriggerTask(m_zoneDoorOpen, task =>
        {
            GameState.SetIfNot("07_house_door_opened");
            m_zoneDoorOpen.Hide();
            Disable();
        }, Cursor.Type.HandAnimated);
    }
}
