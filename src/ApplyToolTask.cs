using System;

/// <summary>
/// Completes when the named tool is used on the trigger: a single-use tool is used up, and the tool
/// is dropped. Another tool only raises onWrongTool.
/// </summary>
public class ApplyToolTask : Task {
  readonly GameElement m_trigger;
  readonly string m_toolName;
  readonly bool m_multiuse;

  public Action<ApplyToolTask> onWrongTool;

  public ApplyToolTask(string sceneName, string toolName, GameElement trigger, bool multiuse)
    : base(AnimatedApplyToolTask.GameStateName(sceneName, toolName, trigger.name)) {
    m_trigger = trigger;
    m_toolName = toolName;
    m_multiuse = multiuse;
    if (GameState.Has(name)) {
      complete = true;
    } else {
      trigger.onMouseUp += OnTriggerClick;
    }
  }

  public GameElement trigger { get { return m_trigger; } }

  public string toolName { get { return m_toolName; } }

  void OnTriggerClick(MouseResponder responder) {
    InventoryPanel inventory = InventoryPanel.instance;
    if (complete || inventory == null || inventory.activeTool == null) {
      return;
    }
    Tool tool = inventory.activeTool;
    if (tool.name != m_toolName) {
      if (onWrongTool != null) {
        onWrongTool(this);
      }
      return;
    }
    Scene.m_dontDropTool = true;
    if (!m_multiuse) {
      tool.state = Tool.State.NO;
    }
    complete = true;
    inventory.DropActiveTool(false, true);
  }
}
