/*
 * Lets the player find the lever stub and fit the chain inside a zoom view. Each task callback
 * records a GameState flag and calls ValidateLayers, which closes the zoom half a second after
 * both flags are set. The found tool id "107_lever_stub" is the one the sawmill scene later
 * applies to its tube-fixed lever.
 */
using UnityEngine;

public class Scene_107_zoom_transmission : ZoomSceneWide
{
    public const string GS_TRANSMISSION_FIXED = "107_transmission_fixed";
    public const string GS_LEVER_STUB_FINDED = "107_transmission_lever_stub_finded";

    [SerializeField] ActiveZone m_zoneUseBykeChain;
    [SerializeField] ActiveZone m_zoneFindLeverStub;

    [SerializeField] Sprite m_layerChain;
    [SerializeField] Sprite m_layerLeverStub;

    public override void Awake()
    {
        base.Awake();
        // The chain layer stays hidden until the chain task's callback shows it.
        m_layerChain.Hide();
        Debug.Log("startLoc107_zoom_transmission");
    }

    public override void Start()
    {
        base.Start();
        AddFindToolTask("107_lever_stub", m_layerLeverStub.gameObject, m_zoneFindLeverStub,
            (task) => { GameState.SetIfNot(GS_LEVER_STUB_FINDED); ValidateLayers(); }
        );
        ShowTipOnClick(m_zoneUseBykeChain, "107_need_chain");
        AddApplyToolTask("106_byke_chain", m_zoneUseBykeChain,
            (task) =>
            {
                m_zoneUseBykeChain.Hide();
                m_layerChain.Show();
                AudioSystem.PlaySound("107/107_chain_instal");
                GameState.SetIfNot(GS_TRANSMISSION_FIXED);
                ValidateLayers();
            },
            false
        );
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        if (GameState.Has(GS_LEVER_STUB_FINDED) && GameState.Has(GS_TRANSMISSION_FIXED))
        {
            // Either task can finish last, because both callbacks call ValidateLayers; the timer
            // then runs Disable 0.5 s later.
            AddTimer(0.5f, t => Disable());
        }
    }
}
