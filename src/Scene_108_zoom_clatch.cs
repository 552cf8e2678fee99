/*
 * Removes the clutch wedge in two tool steps. The chisel starts the wedge sequence, which a 0.8 s
 * timer stops while the hammer zone appears, and the hammer resumes it from 0.8 s. When the
 * sequence finishes, GS_WEDGE_REMOVED is set, which the sawmill scene reads, and the zoom disables
 * itself.
 */
using UnityEngine;

public class Scene_108_zoom_clatch : ZoomSceneTall
{
    public const string GS_WEDGE_REMOVED = "108_zoom_clatch_wedge_removed";
    public const string GS_CHISEL_CLATCH_USED = "108_chisel_clatch_used";

    [SerializeField] ActiveZone m_zoneUseChisel;
    [SerializeField] ActiveZone m_zoneUseHammer;

    [SerializeField] Sprite m_hammer3;

    [SerializeField] CompositionSequence m_klin1;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc24");
        m_zoneUseHammer.Hide();
        m_klin1.Stop();
        m_hammer3.Hide();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneUseChisel, "108_clatch_need_chisel");
        AddApplyToolTask("108_chisel", m_zoneUseChisel,

         task =>
         {
             // Both callbacks first drop the active tool when the inventory panel exists; a null
             // instance just skips this.
             if (GenericPanel<InventoryPanel>.instance != null)
             {
                 GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
             }

             m_zoneUseChisel.Hide();
             if (!task.complete)
             {
                 m_klin1.Play();
                AudioSystem.PlaySound("108/108_stamestka");                
                GameState.SetIfNot(GS_CHISEL_CLATCH_USED);
                Debug.Log("use_chisel_5");
                 ValidateLayers();

                 // The 0.8 s here, Rewind(0.8f) on replay and PlayFrom(0.8f) in the hammer step
                 // all mark the same point in m_klin1, where it waits for the hammer.
                 AddTimer(0.8f, timer =>
                 {
                     m_zoneUseHammer.Show();
                     m_klin1.Stop();
                 });
             }
             else
             {
                 // Replay sets m_klin1 to 0.8 s and shows the hammer zone at once, with no sound
                 // or timer.
                 m_klin1.Rewind(true);
                 m_klin1.Rewind(false);
                 m_klin1.Rewind(0.8f);
                 m_zoneUseHammer.Show();
                 GameState.SetIfNot(GS_CHISEL_CLATCH_USED);
                 Debug.Log("use_chisel_6");      
                 ValidateLayers();
             }
         },
         true
     );

        ShowTipOnClick(m_zoneUseHammer, "108_clatch_need_hammer");
        AddApplyToolTask("106_hammer", m_zoneUseHammer,

            task =>
            {
                if (GenericPanel<InventoryPanel>.instance != null)
                {
                    GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
                }

                if (!task.complete)
                {
                    m_zoneUseHammer.Hide();
                    m_hammer3.Show();
                    m_klin1.PlayFrom(0.8f);                    
                    AudioSystem.PlaySound("108/108_molotok_stamestka");
                    m_klin1.onFinish += delegate (CompositionSequence finish)
                    {
                        GameState.SetIfNot(GS_WEDGE_REMOVED);
                        Disable();
                    };
                }
                else
                {
                    // Replay skips the animation and closes the zoom at once.
                    GameState.SetIfNot(GS_WEDGE_REMOVED);
                    Disable();
                }
            },
            true
        );

    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // The chisel is marked inactive only when both this flag and "108_chisel_cabin_used" are
        // set; the inventory is then reloaded so the change shows.
        if (GameState.Has(GS_CHISEL_CLATCH_USED) && GameState.Has("108_chisel_cabin_used"))
        {
            Tools.Get("108_chisel").state = Tool.StateInactive;
            InventoryPanel.Reload(true);
        }
    }
}
