/*
 * Applying "37_knife" to the hand frees an amulet. A fresh use plays a sound and animation, and
 * when the animation finishes it adds "39_transformation_amilet", which the tent checks to hide
 * its medallion. A completed task does the same without the animation. ValidateLayers resets the
 * knife once both this zoom and the bag zoom have used it.
 */
using UnityEngine;

public class scene_39_zoom_hand : ZoomSceneWide
{

    public const string GS_HAND_KNIFE_USED = "39_zoom_hand_knife_used";

    public const string GS_HAND_AMULET_PICKED = "39_zoom_hand_amulet_picked";

    [SerializeField]
    private ActiveZone m_zoneUseKnife;

    [SerializeField]
    private CompositionSequence m_Amulet1;

    public override void Awake()
    {
        base.Awake();
        m_Amulet1.Stop();
        Debug.Log("startLoc39_zoom_hand");
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zoneUseKnife, new string[]
        {
            "39_hand_need_knife"
        });
        AddApplyToolTask("37_knife", m_zoneUseKnife, delegate(Task task)
        {
            // The flag is set before either branch, so the ValidateLayers call at the end already
            // sees it.
            GameState.SetIfNot(scene_39_zoom_hand.GS_HAND_KNIFE_USED);
            m_zoneUseKnife.Hide();
            if (!task.complete)
            {
                AudioSystem.PlaySound("39/39_cut_koja", false);
                m_Amulet1.Play();
                m_Amulet1.onFinish += delegate(CompositionSequence fin)
                {
                    ToolFoundScreen.Show(Tools.Add("39_transformation_amilet"), null);
                    InventoryPanel.Reload(true);
                    // On the fresh path, adding the tool and disabling wait for the animation,
                    // while the tool drop and ValidateLayers below run immediately.
                    Disable();
                };
            }
            else
            {
                m_Amulet1.Rewind(true);
                ToolFoundScreen.Show(Tools.Add("39_transformation_amilet"), null);
                InventoryPanel.Reload(true);
                Disable();
            }
            // Here the active tool is dropped on both paths, while the bag zoom drops it only on a
            // fresh use.
            if (GenericPanel<InventoryPanel>.instance != null)
            {
                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
            }
            ValidateLayers();
        }, true);
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        if (GameState.Has("39_zoom_hand_knife_used") && GameState.Has("39_zoom_bag_knife_used"))
        {
            Tools.Get("37_knife").state = 0;
            InventoryPanel.Reload(true);
        }
    }
}
