/*
 * Close-up with one pick-up: taking the needles sets the spices-picked key and then closes the
 * zoom through Disable.
 */
#pragma warning disable 108,114

using UnityEngine;

public class Scene_04_zoom_basket : ZoomSceneWide
{
    public const string GS_SPICES_PICKED = "04_zoom_basket_spices_picked";

    [SerializeField]
    private Sprite m_layerSpikes;
    [SerializeField]
    private ActiveZone m_zoneFindeNeedles;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        // The key is set before Disable runs.
        AddFindToolTask("04_needles", m_layerSpikes.gameObject, m_zoneFindeNeedles, task => {
            GameState.SetIfNot(GS_SPICES_PICKED);
            Disable();
        });
        
    }

}
