/*
 * Round zoom where the 20_pick axe is found; finding it calls Disable, and 17_canyon hides its own
 * axe layer once the tool is held.
 */
using UnityEngine;

public class Scene_17_zoom_toolbox : ZoomSceneRound
{
    [SerializeField] private ActiveZone m_zoneFindAxe;
    [SerializeField] private Sprite m_layerAxe;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc17_zoom_toolbox");
    }

    public override void Start()
    {
        base.Start();
        AddFindToolTask("20_pick", m_layerAxe.gameObject, m_zoneFindAxe, delegate (Task task) { Disable(); });
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
    }
}
