using UnityEngine;

/// <summary>
/// Completes when its trigger is clicked with no tool in hand (a click with one only drops it). A
/// name like "lamp#2" is piece 2 of the tool "lamp". It is complete from the start when the
/// profile has the tool and, for a piece, the piece's tag is saved.
/// </summary>
public class FindToolTask : Task {
  readonly GameElement m_trigger;
  readonly string m_toolName;
  readonly int m_pieceID = -1;
  GameObject m_reference;

  public FindToolTask(string toolName, GameObject refObject, GameElement trigger) : base(toolName + "_fnd") {
    m_trigger = trigger;
    m_reference = refObject;
    m_toolName = toolName;
    if (toolName.Contains("#")) {
      string[] parts = toolName.Split('#');
      m_toolName = parts[0];
      m_pieceID = int.Parse(parts[1]);
    }
    if (Tools.Get(m_toolName) != null && (m_pieceID == -1 || GameState.Has(tag))) {
      complete = true;
    } else {
      trigger.onMouseClick += OnTriggerClick;
    }
  }

  public GameObject reference {
    get { return m_reference; }
    set { m_reference = value; }
  }

  public GameElement trigger { get { return m_trigger; } }

  public string toolName { get { return m_toolName; } }

  public int pieceID { get { return m_pieceID; } }

  /// <summary>
  /// The saved tag of a found piece ("lamp#_p2_fnd"); the task name for a whole tool.
  /// </summary>
  public string tag {
    get { return m_pieceID > 0 ? AnimatedFindToolTask.PieceFoundTag(m_toolName, m_pieceID) : name; }
  }

  void OnTriggerClick(MouseResponder responder) {
    if (complete || (InventoryPanel.instance != null && InventoryPanel.instance.DropActiveTool(true, true))) {
      return;
    }
    complete = true;
  }
}
