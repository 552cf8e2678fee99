using UnityEngine;

/// <summary>
/// A hidden object to pick: completes when the object is clicked, unless it is still enclosed.
/// </summary>
public class FindObjectTask : Task {
  readonly GameObject m_reference;
  readonly MouseResponder m_trigger;

  public bool enclosed;

  public FindObjectTask(string name, GameObject reference) : base(name) {
    m_reference = reference;
    m_trigger = reference.GetComponent<MouseResponder>();
    if (GameState.Has(name)) {
      complete = true;
    } else {
      m_trigger.onMouseClick += OnTriggerClick;
    }
  }

  public GameObject reference { get { return m_reference; } }

  public MouseResponder trigger { get { return m_trigger; } }

  void OnTriggerClick(MouseResponder responder) {
    if (!complete && !enclosed) {
      complete = true;
    }
  }
}
