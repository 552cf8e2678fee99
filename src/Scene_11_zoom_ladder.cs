/*
 * Runs a tall ladder zoom in two steps: drilling the small holes, then inserting broom pieces into
 * the widened holes. Drilling reveals the sticks zone. Inserting sets GS_11_LADDER_STICKS_SET,
 * which the water tower reads to show the ladder and the tank link, and then closes the zoom.
 * OnWrongTool adds a specific tip when broom pieces are tried on the undrilled holes.
 */
using UnityEngine;

public class Scene_11_zoom_ladder : ZoomSceneTall
{
    public const string GS_11_LADDER_STICKS_SET = "11_ladder_sticks_set";

    [SerializeField]
    ActiveZone m_zoneSmallHoles;

    [SerializeField]
    ActiveZone m_zoneSticks;

    [SerializeField]
    CompositionSequence m_animDrilling;

    [SerializeField]
    CompositionSequence m_animSticks;

    public override void Awake()
    {
        base.Awake();
        
        // The sticks zone starts hidden and is shown only by the drilling step, which enforces the
        // order drill first, sticks second.
        m_zoneSticks.Hide();

        m_animDrilling.StopAndHide();
        m_animSticks.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneSmallHoles, "11_zoom_ladder_holes_click");

        AddApplyToolTask("10_drill", m_zoneSmallHoles, task =>
        {
            m_zoneSmallHoles.Hide();

            if (!task.complete)
            {
                m_animDrilling.ShowAndPlay();
                AudioSystem.PlaySound("11/11_drill");

                m_animDrilling.onFinish += (CompositionSequence finish) =>
                    {
                        m_zoneSticks.Show();
                    };
            }
            else
            {
                // When task.complete is true, the drilling layer is shown without playing and the
                // sticks zone appears at once.
                m_animDrilling.Show();
                m_animDrilling.Rewind(true);
                m_zoneSticks.Show();
            }
        },false);

        ShowTipOnClick(m_zoneSticks,"11_zoom_ladder_big_holes_clic");

        AddApplyToolTask("11_broom_pieces", m_zoneSticks, task =>
        {
            if (!task.complete)
            {
                // The drilling layer is hidden so the sticks animation replaces it.
                m_animDrilling.Hide();
                m_animSticks.ShowAndPlay();
                AudioSystem.PlaySound("11/11_insert_wood");

                m_animSticks.onFinish += (CompositionSequence finish) =>
                    {
                        // The flag is set only after the animation finishes, just before the zoom
                        // closes.
                        GameState.SetIfNot(GS_11_LADDER_STICKS_SET);
                        Disable();
                    };
            }
            else
            {
                m_animSticks.Rewind(true);
                GameState.SetIfNot(GS_11_LADDER_STICKS_SET);
                Disable();
            }
        },false);
    }


    public override void OnWrongTool(ApplyToolTask task)
    {
        // The tip is shown only for the small-hole zone with broom pieces selected; the null check
        // covers having no active tool.
        if (task.trigger == m_zoneSmallHoles && InventoryPanel.instance.activeTool != null && InventoryPanel.instance.activeTool.name == "11_broom_pieces")
            ShowTip("11_zoom_ladder_unextended_holes");
    }
}
