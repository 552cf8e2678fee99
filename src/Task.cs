// Task lives in the LevelBase namespace, imported by every file, so `Task` and `LevelBase.Task`
// name the same class.
global using LevelBase;
using System;
using System.Collections.Generic;

namespace LevelBase {

  /// <summary>
  /// A goal of a level. It completes once and raises onComplete once: live, with complete still
  /// false inside the handlers, or, when it was already complete (restored from the saved state),
  /// as it is added to its parent, with complete true. Completion is saved under the task's name.
  /// A parent completes when its last subtask does.
  /// </summary>
  public class Task {
    readonly string m_name;
    readonly List<Task> m_subTasks = new List<Task>();
    Task m_parent;
    bool m_complete;
    bool m_raised;
    protected Action<Task> m_onComplete;

    public Task(string name) {
      m_name = name;
    }

    public string name { get { return m_name; } }

    public List<Task> subTasks { get { return m_subTasks; } }

    public Action<Task> onComplete {
      get { return m_onComplete; }
      set { m_onComplete = value; }
    }

    public bool complete {
      get { return m_complete; }
      set {
        if (!value || m_complete) {
          return;
        }
        Raise();
        m_complete = true;
        GameState.Set(m_name, true);
        if (m_parent != null && m_parent.m_subTasks.TrueForAll(t => t.m_complete)) {
          m_parent.complete = true;
        }
      }
    }

    public void AddSubtask(Task task) {
      m_subTasks.Add(task);
      task.m_parent = this;
      if (task.m_complete) {
        task.Raise();
      }
    }

    public void RemoveSubtask(Task task) {
      if (m_subTasks.Remove(task) && task.m_parent == this) {
        task.m_parent = null;
      }
    }

    // A task completed before it had handlers (in its constructor) raises them later, when added.
    void Raise() {
      if (m_raised || m_onComplete == null) {
        return;
      }
      m_raised = true;
      m_onComplete(this);
    }
  }
}
