using UnityEngine;

namespace Actions {
  /// <summary>
  /// Anything an ActionManager can run: it is started on a target, then stepped every frame until
  /// it is done.
  /// </summary>
  public abstract class Action {
    protected GameObject m_target;
    public GameObject target { get { return m_target; } }

    public virtual void StartWithTarget(GameObject aTarget) {
      m_target = aTarget;
    }
    public abstract void Step(float dt);
    public abstract bool IsDone();
  }

  /// <summary>
  /// An action that can be put into sequences and copied; a clone is unstarted.
  /// </summary>
  public abstract class SingleAction : Action {
    public virtual SingleAction Clone() {
      SingleAction action = (SingleAction)MemberwiseClone();
      action.m_target = null;
      return action;
    }
  }

  /// <summary>
  /// A finite time action: Update gets t from 0 to 1 over duration. As in cocos2d the first step
  /// after the start applies t 0; a zero-length action applies t 1 at once.
  /// </summary>
  public class ActionInterval : SingleAction {
    protected float m_duration;
    protected float m_elapsed;
    bool m_firstTick = true;

    public float duration { get { return m_duration; } }
    public float elapsed { get { return m_elapsed; } }

    public bool InitWithDuration(float duration) {
      m_duration = duration;
      m_elapsed = 0;
      m_firstTick = true;
      return true;
    }

    protected void Copy(ActionInterval action) {
      action.InitWithDuration(m_duration);
    }

    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_elapsed = 0;
      m_firstTick = true;
    }

    public override void Step(float dt) {
      if (m_firstTick) {
        m_firstTick = false;
        m_elapsed = 0;
      } else {
        m_elapsed += dt;
      }
      Update(m_duration > 0 ? Mathf.Clamp01(m_elapsed / m_duration) : 1f);
    }

    public override bool IsDone() {
      return !m_firstTick && m_elapsed >= m_duration;
    }

    public virtual void Update(float time) { }
  }
}
