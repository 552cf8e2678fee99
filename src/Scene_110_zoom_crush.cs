/*
 * Zoomed view holding a single find task for "110_key" in its zone. Completing the task disables
 * the view, and closing a nested zoom view re-runs layer validation.
 */
using UnityEngine;

public class Scene_110_zoom_crush : ZoomSceneRound
{
    [SerializeField] private ActiveZone m_zoneFindKey;
    [SerializeField] private Sprite     m_layerKey;
    
    public override void Awake()
    {
        base.Awake();
        
        Debug.Log("startLoc110 zoom crush");
        
    }

    public override void Start()
    {
        base.Start();

        AddFindToolTask("110_key",m_layerKey.gameObject,m_zoneFindKey, task => { Disable(); });
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
    }
}
