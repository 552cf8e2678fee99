/*
 * Runs a zoom scene in two finds. Finding the insulating tape reveals the boat key's zone. Finding
 * the key sets a flag for applying it to the boat and closes the zoom.
 */
using UnityEngine;

public class Scene_08_zoom_casket : ZoomSceneRound
{
    [SerializeField]
    private Sprite m_layerType;
    [SerializeField]
    private Sprite m_layerKey;
    [SerializeField]
    private ActiveZone m_zoneFindIsolenta;
    [SerializeField]
    private ActiveZone m_zoneFindKey;

    public override void Awake()
    {
        base.Awake();
        // The key zone stays hidden until the tape is found, so the key can only be taken second.
        m_zoneFindKey.Hide();
    }

    public override void Start()
    {
        base.Start();

        AddFindToolTask("15_insulating_tape", m_layerType.gameObject, m_zoneFindIsolenta, delegate(Task task)
        {
            m_zoneFindKey.Show();
        });

        AddFindToolTask("08_key_boat", m_layerKey.gameObject, m_zoneFindKey, delegate (Task task)
        {
            GameState.Set("mq_07_zoom_boat_need_apply_key", true);
            base.Disable();
        });
    }
}
