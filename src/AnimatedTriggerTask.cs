using UnityEngine;

/// <summary>
/// Hooks its trigger's onMouseUp unless the task was already saved as complete.
/// </summary>
public class AnimatedTriggerTask : AnimatedTask
{
	public AnimatedTriggerTask(string name, MouseResponder trigger) : base(name)
	{
		this.m_mouseTrigger = trigger;

		if (GameState.Has(name))
		{
			complete = true;
		}
		else
		{
			if(m_mouseTrigger != null) //puede ser null cuando hay que forzar un setup sin que haya un trigger delante como en skip_piece_01
				trigger.onMouseUp += OnTriggerClick;
		}
	}

    /// <summary>
    /// Copies state from a TriggerTask without hooking any mouse event.
    /// </summary>
    public AnimatedTriggerTask(TriggerTask task) : base (task.name)
	{
        complete = task.complete;
        m_onComplete = task.onComplete;
        m_mouseTrigger = task.trigger;
	}

    protected override void Complete()
    {
        // Refuses to complete while a tool is held, so clicking with a tool never finishes a plain
        // trigger task.
        if (InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null) { return; }
        base.Complete();
    }

}
