/*
 * Runs the signboard zoom. Applying the screwdriver plays a bolt-removal sequence, then a
 * bow-appearing sequence. After that, "04_bow" is added through ToolFoundScreen and the zoom is
 * disabled. The sequences are chained through onFinish handlers, so each step waits for the
 * previous animation to end.
 */
using UnityEngine;

/// <summary>
/// Памятник - доска
/// 
/// Tools:
/// 
/// "04_screwdriver"
/// "04_bow"
/// </summary>
public class Scene_04_zoom_signboard : ZoomSceneWide
{
    /// <summary>
    /// DoUpdate uses -550 for the apply zone only while "04_screwdriver" is held, and -500
    /// otherwise.
    /// </summary>
    private const float APPLY_ZONE_OLD_Z = -500f;
    private const float APPLY_ZONE_NEW_Z = -550f;

    /// <summary>
    /// Откручивание болта
    /// </summary>
    [SerializeField]
    private CompositionSequence m_boltAction;

    /// <summary>
    /// Появление лука
    /// </summary>
    [SerializeField]
    private CompositionSequence m_bowAction;

    [SerializeField]
    private ActiveZone m_zoneApplyToolsScrewdriver;

    public override void Awake()
    {
        base.Awake();

        m_boltAction.Stop();
        // The bow sequence is hidden as well as stopped, because it only appears after the bolt
        // animation.
        m_bowAction.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zoneApplyToolsScrewdriver, "04_zoom_signboard_bow_click");
        // стол с выкрученым болтом
        AddApplyToolTask("04_screwdriver", m_zoneApplyToolsScrewdriver, task =>
        {
            if (!task.complete)
            {
                // The zone is hidden and the held tool dropped before the bolt sequence starts.
                m_zoneApplyToolsScrewdriver.Hide();
                InventoryPanel.instance.DropActiveTool(true, true);
                m_boltAction.Play();

                if (!task.complete)
                {
                    AudioSystem.PlaySound("04/04_skrewdriver2");
                }
                m_boltAction.onFinish += finish =>
                {
                    m_boltAction.StopAndHide();
                    m_bowAction.ShowAndPlay();

                    m_bowAction.onFinish += finishBow =>
                    {
                        m_bowAction.StopAndHide();
                        Disable();

                        ToolFoundScreen.Show(Tools.Add("04_bow"), tfs => InventoryPanel.Reload(true));
                    };
                };
            }
            else
            {
                // When the task is already complete, both sequences are hidden and the bow is
                // added immediately. Here Disable runs inside the found-screen callback, while the
                // animated path disables before showing that screen.
                m_boltAction.StopAndHide();
                m_bowAction.StopAndHide();
                ToolFoundScreen.Show(Tools.Add("04_bow"), tfs =>
                {
                    InventoryPanel.Reload(true);
                    Disable();
                }
                );
            }
        }, true);
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // The null check guards the case where no tool is held.
        if (InventoryPanel.instance.activeTool != null && InventoryPanel.instance.activeTool.name == "04_screwdriver")
        {
            m_zoneApplyToolsScrewdriver.z = APPLY_ZONE_NEW_Z;
        }
        else
        {
            m_zoneApplyToolsScrewdriver.z = APPLY_ZONE_OLD_Z;
        }
    }
}
