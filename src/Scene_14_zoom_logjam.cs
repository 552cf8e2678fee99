/*
 * Shows the steam pipes in a zoomed view; their state follows the valve flags set in the grille
 * view, which are read here by their literal keys. Turning the first valve swaps the steam tip
 * zones, stops one steam sound and shows the chest key zone. Turning both valves stops the other
 * sound and opens the gunpowder jug zone. Inserting the jug, whether animated or restored, sets
 * GS_JAR_INSERTED and disables the view.
 */
using Actions;
using UnityEngine;

public class Scene_14_zoom_logjam : ZoomSceneTall
{
    public const string GS_JAR_INSERTED = "14_zoom_jar_incerted";
    public const string GS_KEY_FOUNDED = "14_zoom_key_founded";

    [SerializeField]
    ActiveZone m_zoneApplyJugGunpowder;
    [SerializeField]
    ActiveZone m_zoneChestKey;
    [SerializeField]
    ActiveZone m_zoneTipSteam;
    [SerializeField]
    ActiveZone m_zoneTipTopTube;

    [SerializeField]
    GameContainer m_layerChestKey;

    [SerializeField]
    CompositionSequence m_powderInserting8;
    [SerializeField]
    CompositionSequence m_steamButtonTube3;
    [SerializeField]
    CompositionSequence m_steamTopTube2;

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "14_rock_passage";
        m_zoneApplyJugGunpowder.Hide();
        m_zoneChestKey.Hide();
        m_powderInserting8.StopAndHide();
        m_zoneTipTopTube.Hide();
    }

    public override void Start()
    {
        base.Start();

        // Both steam sounds start on every Start call, and the ValidateLayers call at the end of
        // Start stops whichever ones the stored valve flags call for.
        AudioSystem.PlaySound("14/14_steam_idle1zoom", true);
        AudioSystem.PlaySound("14/14_steam_idle2zoom", true);
        ShowTipOnClick(m_zoneTipSteam, "14_zoom_logjam_steam_click");
        ShowTipOnClick(m_zoneTipTopTube, "14_zoom_logjam_steam_click2");
        ShowTipOnClick(m_zoneApplyJugGunpowder, "14_zoom_logjam_bomb_place_click");
        AddApplyToolTask("13_jug_gunpowder", m_zoneApplyJugGunpowder, task =>
        {
            m_zoneApplyJugGunpowder.Hide();
            if (!task.complete)
            {
                m_powderInserting8.ShowAndPlay();
                AudioSystem.PlaySound("14/14_inserd_jug");
                // This handler is assigned with = rather than +=, so it replaces any handler
                // already on the sequence. The flag is set only when the insert animation ends.
                m_powderInserting8.onFinish = fin =>
                {
                    GameState.SetIfNot(GS_JAR_INSERTED);
                    Disable();
                };
            }
            else
            {
                m_powderInserting8.Show();
                m_powderInserting8.Rewind(true);
                GameState.SetIfNot(GS_JAR_INSERTED);
                Disable();
            }
        }, false);


        AddFindToolTask("14_chest_key", m_layerChestKey.gameObject, m_zoneChestKey, task =>
        {
            // This clears "mq_14_need_find_key" as well as setting GS_KEY_FOUNDED. Whether the
            // zone shows again is decided by Tools.Have in ValidateLayers, not by these flags.
            GameState.Set("mq_14_need_find_key", false);
            GameState.SetIfNot(GS_KEY_FOUNDED);
            m_zoneChestKey.Hide();
        });
        ValidateLayers(); 
    }
     public override void ValidateLayers()
    {
        base.ValidateLayers();
        
        if (GameState.Has("14_zoom_grille_valve_click"))
        {
            m_zoneTipSteam.Hide();
            m_zoneTipTopTube.Show();
            m_steamButtonTube3.Hide();
            AudioSystem.StopSound("14/14_steam_idle2zoom");
            if (!Tools.Have("14_chest_key"))
            {
                m_zoneChestKey.Show();
            }
          
        }
        
        // This block runs after the first one, so when both valves are turned it hides the top
        // tube tip that the first block has just shown. Example: with only the first valve turned,
        // the top tube tip stays visible; with both turned, neither tip is visible.
        if (GameState.Has("14_zoom_grille_valve_click") && GameState.Has("14_zoom_grille_valve_rusty_click"))
        {
            m_zoneTipSteam.Hide();
            m_zoneTipTopTube.Hide();
            m_steamTopTube2.Hide();
            AudioSystem.StopSound("14/14_steam_idle1zoom");
        }
        
        if (GameState.Has("14_zoom_grille_valve_click") && GameState.Has("14_zoom_grille_valve_rusty_click") && !GameState.Has(GS_JAR_INSERTED))
        {
            m_zoneApplyJugGunpowder.Show();
        }
    }
}
