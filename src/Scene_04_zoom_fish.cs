/*
 * Close-up that only shows the 04_zoom_fish_click tip when the eye zone is clicked.
 */
#pragma warning disable 108,114

using UnityEngine;

public class Scene_04_zoom_fish : ZoomSceneRound
{
    [SerializeField]
    private ActiveZone m_zoneEyeClick;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneEyeClick, "04_zoom_fish_click");
    }
}
