/*
 * Runs a tall vise zoom in three steps: opening the vise yields the borer, applying the broom sets
 * it in place, and sawing it yields broom pieces before the zoom closes. GS_BROOM_SET makes the
 * saw zone appear through ValidateLayers, and the water tower reads GS_BROOM_SET and GS_BROOM_FIN
 * to show and then hide its broom layer. In the complete branch of the saw step, a one-shot flag
 * asks the water tower's DoUpdate to refresh its layers. Tools are re-added in complete branches
 * only when they are not already held.
 */
using System.Collections.Generic;

using UnityEngine;

public class Scene_11_zoom_vise : ZoomSceneTall
{
    public const string GS_BROOM_SET = "11_vise_broom_set";
    public const string GS_BROOM_FIN = "11_vise_broom_final";

    [SerializeField]
    ActiveZone m_zoneVise;

    [SerializeField]
    ActiveZone m_zoneBroom;

    [SerializeField]
    ActiveZone m_zoneUseBroom;

    [SerializeField]
    CompositionSequence m_sverloTaking16;

    [SerializeField]
    CompositionSequence m_broomSawing7;

    [SerializeField]
    CompositionSequence m_broomPreparing23;

    private System.Collections.Generic.List<Task> m_tasksList = new List<Task>();

    public override void Awake()
    {
        base.Awake();

        m_zoneUseBroom.Hide();
        // The broom zone starts hidden; ValidateLayers shows it once GS_BROOM_SET exists.
        m_zoneBroom.Hide();

        m_sverloTaking16.Stop();
        m_broomSawing7.StopAndHide();
        m_broomPreparing23.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneUseBroom, "11_zoom_vise_vise_click");

        AddTriggerTask(m_zoneVise,task=>
        {
        m_zoneVise.Hide();

        if (!task.complete)
        {
          
                m_sverloTaking16.Play();
                AudioSystem.PlaySound("11/11_tiski_open");

                m_sverloTaking16.onFinish += (CompositionSequence fin) =>
                    {
                        // The borer is granted only after the taking animation ends, and the
                        // broom-use zone appears only in the found screen's callback.
                        ToolFoundScreen.Show(Tools.Add("11_borer"), finish =>
                        {
                            InventoryPanel.Reload();
                            m_zoneUseBroom.Show();
                        });
                    };
            
        }
        else
        {
            m_sverloTaking16.Rewind(true);

            // The Have check keeps the borer from being added twice when the step is restored as
            // complete.
            if (!Tools.Have("11_borer"))
            {
                ToolFoundScreen.Show(Tools.Add("11_borer"), finish =>
                {
                    InventoryPanel.Reload();
                });
            }
            m_zoneUseBroom.Show();
        }
                
    },Cursor.Type.HandAnimated);

        AddApplyToolTask("10_broom", m_zoneUseBroom, task =>
        {
            // The flag must be set before ValidateLayers runs, because that is what makes the saw
            // zone appear.
            GameState.SetIfNot(GS_BROOM_SET, true);
            m_zoneUseBroom.Hide();
            // The borer-taking animation is stopped and hidden so the broom preparation animation
            // takes its place.
            m_sverloTaking16.StopAndHide();

            if (!task.complete)
            {
                m_broomPreparing23.ShowAndPlay();
                AudioSystem.PlaySound("11/11_tiski");

                m_broomPreparing23.onFinish += (CompositionSequence fin) =>
                    {
                        ValidateLayers();
                    };
            }
            else
            {
                m_broomPreparing23.Show();
                m_broomPreparing23.Rewind(true);
                ValidateLayers();
            }
        },false);

        ShowTipOnClick(m_zoneBroom,"11_zoom_vise_broom_click");

        AddApplyToolTask("09_saw", m_zoneBroom, task =>
        {
            m_broomPreparing23.StopAndHide();

            // The flag is set at the start of the step, before any animation plays.
            GameState.SetIfNot(GS_BROOM_FIN);

            if (!task.complete)
            {
                m_broomSawing7.ShowAndPlay();
                AudioSystem.PlaySound("11/11_sawing_wood");

                m_broomSawing7.onFinish += (CompositionSequence fin) =>
                {
                    ToolFoundScreen.Show(Tools.Add("11_broom_pieces"), finish =>
                    {
                        InventoryPanel.Reload();
                        Disable();
                    });
                };
            }
            else
            {
                m_broomSawing7.Show();
                m_broomSawing7.Rewind(true);
                // The broom pieces are added only if not held, and the zoom closes either way.
                if (!Tools.Have("11_broom_pieces"))
                {
                    ToolFoundScreen.Show(Tools.Add("11_broom_pieces"), finish =>
                    {
                        InventoryPanel.Reload();
                        // The water tower's DoUpdate picks this flag up, removes it and reruns its
                        // ValidateLayers.
                        GameState.Set("11_zoom_vise_need_to_validate_loc");
                        Disable();
                    });
                }
                else
                {
                    GameState.Set("11_zoom_vise_need_to_validate_loc");
                    Disable();
                }
            }
        },false);
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // There is no else branch: the saw zone is shown only here and hidden only by Awake.
        if (GameState.Has(GS_BROOM_SET))
        {
            m_zoneBroom.Show();
        }
    }
}
