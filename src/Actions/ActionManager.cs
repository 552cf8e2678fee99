using UnityEngine;
using System.Collections.Generic;

namespace Actions {
  /// <summary>
  /// Runs actions from the object it sits on, each on its own target, stepping them every frame
  /// with Time.deltaTime; a finished action, or one whose target is gone, is dropped.
  /// </summary>
  public class ActionManager : MonoBehaviour {
    readonly List<Action> m_actions = new List<Action>();

    public void RunAction(Action action) {
      RunAction(action, gameObject);
    }

    public void RunAction(Action action, GameObject target) {
      if (action == null)
        return;
      action.StartWithTarget(target);
      m_actions.Add(action);
    }

    public void RemoveAction(Action action) {
      m_actions.Remove(action);
    }

    public void RemoveAllActions() {
      m_actions.Clear();
    }

    public void RemoveAllActionByType<T>() where T : Action {
      m_actions.RemoveAll(a => a is T);
    }

    void Update() {
      // A callback may run or remove actions on this manager while it steps, so it walks a copy
      // and skips what was removed meanwhile.
      foreach (Action action in m_actions.ToArray()) {
        if (!m_actions.Contains(action))
          continue;
        if (action.target == null) {
          m_actions.Remove(action);
          continue;
        }
        action.Step(Time.deltaTime);
        if (action.IsDone())
          m_actions.Remove(action);
      }
    }
  }
}
