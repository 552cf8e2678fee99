/*
 * Round zoom view whose only own setting is returning to 16_phone.
 */
using UnityEngine;

public class Scene_16_zoom_spyglass : ZoomSceneRound
{
    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "16_phone";
    }

    public override void Start()
    {
        base.Start();
    }
}
