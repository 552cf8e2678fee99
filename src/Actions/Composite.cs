using UnityEngine;
using System;

namespace Actions {
  /// <summary>
  /// Waits for its duration and does nothing.
  /// </summary>
  public class Nop : ActionInterval {
    public static Nop Create(float duration) {
      Nop nop = new Nop();
      nop.InitWithDuration(duration);
      return nop;
    }
  }

  /// <summary>
  /// Zero-length: calls its function once when it runs.
  /// </summary>
  public class CallFunc : ActionInterval {
    System.Action m_func;

    public override void Update(float time) {
      if (time >= 1f && m_func != null)
        m_func();
    }

    public static CallFunc Create(System.Action func) {
      CallFunc action = new CallFunc();
      action.InitWithDuration(0);
      action.m_func = func;
      return action;
    }
  }

  /// <summary>
  /// Runs its actions one after another; each starts on the target only when its turn comes (so it
  /// reads the state the previous one left), and each gets its final update exactly once.
  /// </summary>
  public class Sequence : ActionInterval {
    protected ActionInterval[] m_actions;
    int m_current;
    float m_begin;
    bool m_started;

    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_current = 0;
      m_begin = 0;
      m_started = false;
    }

    public override void Update(float time) {
      float now = time * m_duration;
      while (m_current < m_actions.Length) {
        ActionInterval action = m_actions[m_current];
        if (!m_started) {
          action.StartWithTarget(m_target);
          m_started = true;
        }
        float end = m_begin + action.duration;
        if (now < end && time < 1f) {
          action.Update((now - m_begin) / action.duration);
          return;
        }
        action.Update(1f);
        m_begin = end;
        m_current++;
        m_started = false;
      }
    }

    public override SingleAction Clone() {
      Sequence action = (Sequence)base.Clone();
      action.m_actions = Array.ConvertAll(m_actions, a => (ActionInterval)a.Clone());
      return action;
    }

    public static Sequence Create(params SingleAction[] actions) {
      Sequence sequence = new Sequence();
      sequence.m_actions = Array.ConvertAll(actions, a => (ActionInterval)a);
      float duration = 0;
      foreach (ActionInterval action in sequence.m_actions)
        duration += action.duration;
      sequence.InitWithDuration(duration);
      return sequence;
    }
  }

  /// <summary>
  /// Runs its actions together; it lasts as long as the longest one.
  /// </summary>
  public class Spawn : ActionInterval {
    protected ActionInterval[] m_actions;
    bool[] m_finished;

    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_finished = new bool[m_actions.Length];
      foreach (ActionInterval action in m_actions)
        action.StartWithTarget(aTarget);
    }

    public override void Update(float time) {
      float now = time * m_duration;
      for (int i = 0; i < m_actions.Length; i++) {
        if (m_finished[i])
          continue;
        ActionInterval action = m_actions[i];
        float t = (time >= 1f || action.duration <= 0) ? 1f : Mathf.Clamp01(now / action.duration);
        action.Update(t);
        m_finished[i] = t >= 1f;
      }
    }

    public override SingleAction Clone() {
      Spawn action = (Spawn)base.Clone();
      action.m_actions = Array.ConvertAll(m_actions, a => (ActionInterval)a.Clone());
      return action;
    }

    public static Spawn Create(params SingleAction[] actions) {
      Spawn spawn = new Spawn();
      spawn.m_actions = Array.ConvertAll(actions, a => (ActionInterval)a);
      float duration = 0;
      foreach (ActionInterval action in spawn.m_actions)
        duration = Mathf.Max(duration, action.duration);
      spawn.InitWithDuration(duration);
      return spawn;
    }
  }

  /// <summary>
  /// Runs its action the given number of times, restarting it on the target each time; a negative
  /// count repeats it forever.
  /// </summary>
  public class Repeat : ActionInterval {
    protected ActionInterval m_inner;
    protected int m_times;
    int m_count;

    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_count = 0;
      m_inner.StartWithTarget(aTarget);
    }

    public override void Update(float time) {
      float loops = time * m_times;
      while (m_count < m_times && (m_count + 1 <= loops || time >= 1f)) {
        m_inner.Update(1f);
        if (++m_count < m_times)
          m_inner.StartWithTarget(m_target);
      }
      if (m_count < m_times)
        m_inner.Update(loops - m_count);
    }

    public override void Step(float dt) {
      if (m_times >= 0) {
        base.Step(dt);
        return;
      }
      // Forever: the time past the end of one run carries into the next.
      m_inner.Step(dt);
      if (m_inner.IsDone()) {
        float over = m_inner.elapsed - m_inner.duration;
        if (m_inner.duration > 0)
          over %= m_inner.duration;
        m_inner.StartWithTarget(m_target);
        m_inner.Step(0f);
        m_inner.Step(over);
      }
    }

    public override bool IsDone() {
      return m_times >= 0 && base.IsDone();
    }

    public override SingleAction Clone() {
      Repeat action = (Repeat)base.Clone();
      action.m_inner = (ActionInterval)m_inner.Clone();
      return action;
    }

    protected void Init(ActionInterval action, int times) {
      m_inner = action;
      m_times = times;
      InitWithDuration(times < 0 ? float.PositiveInfinity : action.duration * times);
    }

    public static Repeat Create(ActionInterval action, int times) {
      Repeat repeat = new Repeat();
      repeat.Init(action, times);
      return repeat;
    }
  }

  /// <summary>
  /// Repeats its action forever.
  /// </summary>
  public class Cyclic : Repeat {
    public static Cyclic Create(ActionInterval action) {
      Cyclic cyclic = new Cyclic();
      cyclic.Init(action, -1);
      return cyclic;
    }
  }

  /// <summary>
  /// Runs its action over the same duration with time reshaped by a rate.
  /// </summary>
  public abstract class ActionEase : ActionInterval {
    protected ActionInterval m_inner;
    protected float m_rate;

    protected void Init(ActionInterval action, float rate) {
      m_inner = action;
      m_rate = rate;
      InitWithDuration(action.duration);
    }

    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_inner.StartWithTarget(aTarget);
    }

    public override void Update(float time) {
      m_inner.Update(Ease(time));
    }

    protected abstract float Ease(float time);

    public override SingleAction Clone() {
      ActionEase action = (ActionEase)base.Clone();
      action.m_inner = (ActionInterval)m_inner.Clone();
      return action;
    }
  }

  /// <summary>
  /// Starts slowly: t to the power rate.
  /// </summary>
  public class EaseIn : ActionEase {
    protected override float Ease(float time) {
      return Mathf.Pow(time, m_rate);
    }

    public static EaseIn Create(ActionInterval action, float rate) {
      EaseIn ease = new EaseIn();
      ease.Init(action, rate);
      return ease;
    }
  }

  /// <summary>
  /// Ends slowly: t to the power 1/rate.
  /// </summary>
  public class EaseOut : ActionEase {
    protected override float Ease(float time) {
      return Mathf.Pow(time, 1f / m_rate);
    }

    public static EaseOut Create(ActionInterval action, float rate) {
      EaseOut ease = new EaseOut();
      ease.Init(action, rate);
      return ease;
    }
  }
}
