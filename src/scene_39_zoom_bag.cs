/*
 * A bag opened in three steps: cutting the rope with "37_knife", opening the flap, and finding
 * "39_lence". Each step's callback reveals the zone for the next step. The flags for knife used,
 * bag open and lens taken are read by the tent scene. ValidateLayers matches the hand zoom's: once
 * the knife has been used in both zooms, the knife's state is set to 0 and the inventory reloads.
 */
using UnityEngine;

public class scene_39_zoom_bag : ZoomSceneRound
{

    public const string GS_BAG_ROPE_CUT = "39_zoom_bag_rope_cut";

    public const string GS_BAG_OPEN = "39_zoom_bag_open";

    public const string GS_BAG_LENCE_OFF = "39_zoom_bag_lence_off";

    public const string GS_BAG_KNIFE_USED = "39_zoom_bag_knife_used";

    [SerializeField]
    private ActiveZone m_zoneFindLupa;

    [SerializeField]
    private ActiveZone m_zoneUseKnife;

    [SerializeField]
    private ActiveZone m_zoneOpenBag;

    [SerializeField]
    private Sprite m_layerCoverOpen;

    [SerializeField]
    private Sprite m_layerCoverClosed;

    [SerializeField]
    private Sprite m_layerLupa;

    [SerializeField]
    private Sprite m_buckle12;

    [SerializeField]
    private CompositionSequence m_Knife1;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc39_zoom_bag");
        m_layerCoverOpen.Hide();
        m_zoneFindLupa.Hide();
        m_zoneOpenBag.Hide();
        m_Knife1.Stop();
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zoneUseKnife, new string[]
        {
            "39_need_knife_tip"
        });
        // On a fresh use, the open-bag zone only appears when the cutting animation finishes. A
        // restored task rewinds and shows it at once.
        AddApplyToolTask("37_knife", m_zoneUseKnife, delegate(Task task)
        {
            m_zoneUseKnife.Hide();
            if (!task.complete)
            {
                AudioSystem.PlaySound("39/39_cut_rope", false);
                m_Knife1.Play();
                m_Knife1.onFinish += delegate(CompositionSequence fin)
                {
                    m_zoneOpenBag.Show();
                };
                if (GenericPanel<InventoryPanel>.instance != null)
                {
                    GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
                }
                // The flag is set before ValidateLayers so the knife check below runs straight
                // away if the hand was already cut.
                GameState.SetIfNot(scene_39_zoom_bag.GS_BAG_KNIFE_USED);
                ValidateLayers();
            }
            else
            {
                m_Knife1.Rewind(true);
                m_zoneOpenBag.Show();
            }
        }, true);
        // Every step runs on both paths; only the sound depends on a fresh trigger.
        AddTriggerTask(m_zoneOpenBag, delegate(Task task)
        {
            if (!task.complete)
            {
                AudioSystem.PlaySound("39/39_bag_opened", false);
            }
            m_zoneOpenBag.Hide();
            m_layerCoverClosed.Hide();
            m_layerCoverOpen.Show();
            m_buckle12.Hide();
            m_zoneFindLupa.Show();
            GameState.SetIfNot(scene_39_zoom_bag.GS_BAG_OPEN);
        }, null);
        AddFindToolTask("39_lence", m_layerLupa.gameObject, m_zoneFindLupa, delegate(Task task)
        {
            GameState.SetIfNot(scene_39_zoom_bag.GS_BAG_LENCE_OFF);
            Disable();
        });
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        // Whichever of the two zooms records the second knife use is the one that resets the knife
        // here.
        if (GameState.Has("39_zoom_hand_knife_used") && GameState.Has(scene_39_zoom_bag.GS_BAG_KNIFE_USED))
        {
            Tools.Get("37_knife").state = 0;
            InventoryPanel.Reload(true);
        }
    }
}
