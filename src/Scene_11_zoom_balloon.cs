/*
 * Runs a tall zoom where a balloon is placed, the grip is raised and the nitrogen balloon is taken
 * away. Applying the balloon tool plays the insert animation and then shows the grip zone.
 * Triggering the grip plays the second handle animation and then shows the pickup zone. Collecting
 * the nitrogen balloon clears both balloon flags and closes the zoom. A separate click zone plays
 * the first handle animation as idle feedback and comes back when it ends. GS_BALLOON_SET and
 * GS_BALLOON_FROZEN are what the water tower reads to show its balloon layers.
 */
using UnityEngine;

public class Scene_11_zoom_balloon : ZoomSceneTall
{
    public const string GS_BALLOON_SET = "11_balloon_set";
    public const string GS_BALLOON_FROZEN = "11_balloon_frozen";

    [SerializeField]
    ActiveZone m_zoneBalloonSet;

    [SerializeField]
    ActiveZone m_zoneBalloonGet;

    [SerializeField]
    ActiveZone m_zoneGripUp;

    [SerializeField]
    ActiveZone m_zoneClick;

    [SerializeField]
    Sprite m_layerBalloon;

    [SerializeField]
    CompositionSequence m_animBalonInseting;

    [SerializeField]
    CompositionSequence m_animHandleAction_1;

    [SerializeField]
    CompositionSequence m_animHandleAction_2;

    public override void Awake()
    {
        base.Awake();

        m_zoneGripUp.Hide();
        m_zoneBalloonGet.Hide();
        m_animHandleAction_2.StopAndHide();
        m_animHandleAction_1.Stop();
        m_animBalonInseting.Stop();

        // The cursor is set by hand because this zone uses a raw onMouseClick handler rather than
        // a task helper that takes a cursor.
        m_zoneClick.cursor = Cursor.Type.HandAnimated;
    }

    public override void Start()
    {
        base.Start();

        m_zoneClick.onMouseClick += click =>
        {
            // Hiding the zone during the animation blocks repeat clicks until onFinish shows it
            // again.
            m_zoneClick.Hide();
            m_animHandleAction_1.Play();
            AudioSystem.PlaySound("11/11_gas_idle");
            m_animHandleAction_1.onFinish += (CompositionSequence finish) =>
                {
                    m_zoneClick.Show();
                };
        };

        ShowTipOnClick(m_zoneBalloonSet, "11_zoom_balloon_place_click");

        AddApplyToolTask("10_balloon", m_zoneBalloonSet,task=>
        {
            m_zoneBalloonSet.Hide();
            // The idle click zone is hidden once the balloon is placed, so the first handle
            // animation can't be restarted over the insert.
            m_zoneClick.Hide();
            GameState.SetIfNot(GS_BALLOON_SET,true);
                
            if (!task.complete)
            {
                m_animBalonInseting.Play();
                AudioSystem.PlaySound("11/11_insert_ballon");

                m_animBalonInseting.onFinish += (CompositionSequence finish)=>
                {
                    m_zoneGripUp.Show();
                };
            }
            else
            {
                // When task.complete is true, playback and sound are skipped and the grip zone is
                // shown at once.
                m_animBalonInseting.Rewind(true);
                m_zoneGripUp.Show();
            }
                
        },false);

        AddTriggerTask(m_zoneGripUp,task=>
            {
                m_zoneGripUp.Hide();
                GameState.SetIfNot(GS_BALLOON_FROZEN,true);

                if (!task.complete)
                {
                    // The first handle animation is hidden so that only the second one is visible
                    // while it plays.
                    m_animHandleAction_1.Hide();
                    m_animHandleAction_2.ShowAndPlay();
                    AudioSystem.PlaySound("11/11_nabiraem_gas");

                    m_animHandleAction_2.onFinish += (CompositionSequence finish) =>
                    {
                        m_zoneBalloonGet.Show();
                    };
                }
                else
                {
                    m_animHandleAction_1.Hide();
                    m_animHandleAction_2.Show();
                    m_animHandleAction_2.Rewind();
                    m_animHandleAction_2.Rewind(true);
                    m_zoneBalloonGet.Show();
                }
                    
            },Cursor.Type.HandAnimated);

        AddFindToolTask("11_balloon_nitrogen", m_layerBalloon.gameObject, m_zoneBalloonGet, task =>
        {
            // Both flags are cleared on pickup, so the water tower stops showing the placed and
            // frosted balloon.
            GameState.Remove(GS_BALLOON_SET);
            GameState.Remove(GS_BALLOON_FROZEN);
            Disable();
        });
    }
}
