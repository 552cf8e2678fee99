/*
 * Marks a trigger as solved when it is clicked while the active inventory tool has the expected
 * name, and stores completion in GameState under a key built from scene, tool and trigger. A match
 * runs the inherited start/complete/end sequence and then drops the tool, resetting the tool's
 * state unless the task is multiuse. A different active tool raises onWrongTool instead.
 */
using System;
using UnityEngine;


public class AnimatedApplyToolTask : AnimatedTriggerTask
{
    private const int priority = 1000;

    private string m_toolName;
    private bool m_multiuse;
    
    /// <summary>
    /// Not raised when no tool is active.
    /// </summary>
    public Action<AnimatedApplyToolTask> onWrongTool;

	/// <summary>
	/// Reads trigger.name to build the state key, so trigger must be non-null here even though the
	/// base constructor accepts a null trigger.
	/// </summary>
	public AnimatedApplyToolTask(string sceneName, string toolName, GameElement trigger, bool multiuse) : base(GameStateName(sceneName, toolName, trigger.name), trigger)
	{
		m_toolName = toolName;
        
        m_multiuse = multiuse;
	}
	
    public string toolName { get { return m_toolName; } }
    
    /// <summary>
    /// Scene "s1", tool "key" and trigger "door" give "apl(s1)(key)(door)".
    /// </summary>
    public static string GameStateName(string sceneName, string toolName, string triggerName)
    {
        return "apl(" + sceneName + ")(" + toolName + ")(" + triggerName + ")";
    }

    protected override void OnTriggerClick(MouseResponder trigger)
    {
        InventoryPanel inventoryPanel = InventoryPanel.instance;
        if (inventoryPanel != null) 
        {
            Tool activeTool = inventoryPanel.activeTool;
            if (activeTool != null)
            {
                if(activeTool.name == m_toolName)
                {
                    // When execution starts and there is no start coroutine, Complete runs inside
                    // this call, before the tool below is dropped.
                    base.OnTriggerClick(trigger);
                    
                    if (!m_multiuse) {
						activeTool.state = 0;
						inventoryPanel.DropActiveTool(false, true);
					}
					else {
						inventoryPanel.DropActiveTool(false, true);
					}
                }
                else if(onWrongTool != null)
                {
                    onWrongTool(this);
                }
            }
        }
    }

    /// <summary>
    /// Skips the base check that returns early while a tool is active, because the matching tool
    /// can still be held at this point.
    /// </summary>
    protected override void Complete()
    {
        Scene.m_dontDropTool = true;
        complete = true;
        GameState.Set(name, true);
    }
	
    private void OnTriggerClick(GameEvent gameEvent)
    {
        Tool activeTool = InventoryPanel.instance.activeTool;
        if (activeTool.name == m_toolName)
        {
            gameEvent.processed = true;
            Scene.m_dontDropTool = true;
            GameState.Set(name, 1f);
            complete = true;
            
            if (!m_multiuse)
            {
                activeTool.state = 0;
            }
            else
            {
                gameEvent.shouldDropTool = false;
            }
        }
        else if(onWrongTool != null)
        {
            onWrongTool(this);
        }
    }
}
