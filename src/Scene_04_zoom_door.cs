/*
 * Close-up where applying the bow plays the door circuit animation and then disables the zoom. If
 * the task is already complete, the animation is rewound with true and the zoom is disabled at
 * once. Until then, clicking the zone shows a tip.
 */
#pragma warning disable 108,114

using UnityEngine;

public class Scene_04_zoom_door : ZoomSceneTall
{
    [SerializeField]
    private CompositionSequence m_animBow;

    [SerializeField]
    private ActiveZone m_zoneApplyBow;

    const float APPLY_ZONE_OLD_Z = -500f;
    const float APPLY_ZONE_NEW_Z = -550f;

    public override void Awake()
    {
        base.Awake();
        m_animBow.Stop();
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zoneApplyBow, "04_zoom_door_click_cat");


        AddApplyToolTask("04_bow", m_zoneApplyBow, task => {
            // The zone is hidden first in both branches, so it can't be used again while the
            // animation plays.
            m_zoneApplyBow.Hide();
            if (!task.complete)
            {
                m_animBow.Play();
                AudioSystem.PlaySound("04/04_door_circuit");
                m_animBow.onFinish += finish =>
                {
                    Disable();
                };
            }
            else
            {
                m_animBow.Rewind(true);
                Disable();
            }
            
        }, false);
    }
}
