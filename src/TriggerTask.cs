/// <summary>
/// Completes on a click (mouse up) on its trigger, unless a tool is in hand; a task saved as
/// complete does not listen.
/// </summary>
public class TriggerTask : Task {
  readonly MouseResponder m_trigger;

  public TriggerTask(string name, MouseResponder trigger) : base(name) {
    m_trigger = trigger;
    if (GameState.Has(name)) {
      complete = true;
    } else {
      trigger.onMouseUp += OnTriggerClick;
    }
  }

  public MouseResponder trigger { get { return m_trigger; } }

  void OnTriggerClick(MouseResponder responder) {
    if (complete || (InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null)) {
      return;
    }
    complete = true;
  }
}
