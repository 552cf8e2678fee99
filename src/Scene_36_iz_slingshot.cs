/*
 * Runs a zoom view where items go onto a slingshot in turn: the elastic first, then the fruit,
 * which yields the 36_slingshot_apple tool, then the sleeping powder, which yields
 * 36_slingshot_powder and closes the view. Each step is an apply-tool task. Its callback plays the
 * step's animation when the task is not yet complete, or jumps to the end state otherwise, and
 * then reveals the zone for the next step. The elastic callback reads m_applyAppleTask, so
 * AppleTask has to run in Start before the elastic task is added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_36_iz_slingshot : ZoomSceneTool
{
    [SerializeField]
    private CompositionSequence m_animApplyApple;

    [SerializeField]
    private CompositionSequence m_animApplyElastic;

    [SerializeField]
    private CompositionSequence m_animApplyPowder;

    [SerializeField]
    private ActiveZone m_zoneApplyApple;

    [SerializeField]
    private ActiveZone m_zoneApplyElastic;

    [SerializeField]
    private ActiveZone m_zoneApplyPowder;

    /// <summary>
    /// Set by AppleTask and replaced when RevertTask re-adds the task; the elastic callback uses
    /// its completion to pick the next zone.
    /// </summary>
    private ApplyToolTask m_applyAppleTask;

    public override void Awake()
    {
        base.Awake();

        // Only the elastic sequence stays visible, stopped, as the starting picture; the apple and
        // powder zones are revealed later by the elastic callback.
        m_animApplyApple.StopAndHide();
        m_animApplyPowder.StopAndHide();
        m_animApplyElastic.Stop();
        m_zoneApplyApple.Hide();
        m_zoneApplyPowder.Hide();
    }

    public override void Start()
    {
        base.Start();

        GameState.Set("mq_iz_slingshot_need_to_apply_powder");
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneApplyPowder.name, "mq_iz_slingshot_need_to_apply_powder", true);
        ShowTipOnClick(m_zoneApplyPowder, "36_iz_slingshot_need_tool");

        AddApplyToolTask("33_sleeping_powder", m_zoneApplyPowder, delegate (Task task)
        {
            m_zoneApplyPowder.Hide();
            if (!task.complete)
            {
                 AudioSystem.PlaySound("36/Loc_36_pouch");
               
                m_animApplyElastic.StopAndHide();
                m_animApplyPowder.ShowAndPlay();

                Tool t = Tools.Add("36_slingshot_powder");
                // Resets the state of the inventory tool that App.invZooms maps to this scene's
                // name.
                Tools.Get(App.invZooms[name]).state = 0;

                m_animApplyPowder.onFinish += delegate
                {
                    ToolFoundScreen.Show(t, delegate
                    {
                        m_animApplyPowder.StopAndHide();
                        InventoryPanel.Reload(true);
                        Disable();
                    });
                };
            }
        }, false);

        AppleTask();
        // A completed apple step without 36_key in the inventory is undone: the task is
        // re-registered, the elastic is shown at its end frame and the apple zone is offered
        // again.
        if (m_applyAppleTask.complete && !Tools.Have("36_key"))
        {
            RevertTask(m_applyAppleTask, AppleTask);
            m_animApplyApple.StopAndHide();

            m_animApplyElastic.Show();
            m_animApplyElastic.Rewind(true);

            m_zoneApplyPowder.Hide();
            m_zoneApplyElastic.Hide();
            m_zoneApplyApple.Show();
        }


        ShowTipOnClick(m_zoneApplyElastic, "36_iz_slingshot_need_elastic");
        AddApplyToolTask("35_elastic", m_zoneApplyElastic, delegate (Task task)
        {
            
            m_zoneApplyElastic.Hide();
            if (!task.complete)
            {
                AudioSystem.PlaySound("36/Loc_36_rubber");
                m_animApplyElastic.Play();

                m_animApplyElastic.onFinish += delegate
                {
                    // The powder zone is offered only if the apple step is done and
                    // 33_sleeping_powder is held; in any other case, such as apple done but no
                    // powder, the apple zone is shown.
                    if (m_applyAppleTask.complete && Tools.Have("33_sleeping_powder"))
                    {
                        m_zoneApplyPowder.Show();
                    }
                    else
                    {
                        m_zoneApplyApple.Show();
                    }
                };
            }
            else
            {
                m_animApplyElastic.Rewind(true);

                if (m_applyAppleTask.complete && Tools.Have("33_sleeping_powder"))
                {
                    m_zoneApplyPowder.Show();
                }
                else
                {
                    m_zoneApplyApple.Show();
                }
            }
        }, false);
    }

    private void AppleTask()
    {
        ShowTipOnClick(m_zoneApplyApple, "36_iz_slingshot_need_tool");
        m_applyAppleTask = AddApplyToolTask("36_fruct", m_zoneApplyApple, delegate (Task task)
        {
            m_zoneApplyApple.Hide();
            if (!task.complete)
            {
                // Reuses the 36_slingshot_apple tool if it is already held, otherwise adds it, and
                // sets its state to 1 either way.
                Tool plum = Tools.Have("36_slingshot_apple") ? Tools.Get("36_slingshot_apple") : Tools.Add("36_slingshot_apple");
                plum.state = 1;

                RemoveFromInventory();

                AudioSystem.PlaySound("36/Loc_36_plum");

                m_animApplyElastic.StopAndHide();
                m_animApplyApple.ShowAndPlay();

                m_animApplyApple.onFinish += delegate
                {
                    m_animApplyApple.StopAndHide();
                    ToolFoundScreen.Show(plum, delegate
                    {
                        InventoryPanel.Reload(true);
                        Disable();
                    });
                };
            }
        }, false);
    }

    void RevertTask(ApplyToolTask task, Action addTask)
    {
        // Clears the task's GameState key, drops it from activeTasks by trigger name and unhooks
        // the trigger's onMouseUp so the old task no longer answers clicks, then addTask registers
        // a fresh one.
        GameState.Remove(task.name);
        activeTasks.Remove(task.trigger.name);
        task.trigger.onMouseUp = null;
        addTask();
    }
}
