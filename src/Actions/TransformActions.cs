using UnityEngine;
using System.Reflection;

namespace Actions {
  /// <summary>
  /// Moves the target's world position from where it is at the start to a point.
  /// </summary>
  public class MoveTo : ActionInterval {
    protected Vector3 m_end;
    Vector3 m_start;
    Vector3 m_to;

    protected virtual Vector3 position {
      get { return m_target.transform.position; }
      set { m_target.transform.position = value; }
    }

    protected virtual Vector3 EndFrom(Vector3 start) {
      return m_end;
    }

    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_start = position;
      m_to = EndFrom(m_start);
    }

    public override void Update(float time) {
      if (m_target != null)
        position = m_start + (m_to - m_start) * time;
    }

    public static MoveTo Create(float duration, Vector3 position) {
      MoveTo action = new MoveTo();
      action.InitWithDuration(duration);
      action.m_end = position;
      return action;
    }
  }

  /// <summary>
  /// MoveTo on the local position.
  /// </summary>
  public class LocalMoveTo : MoveTo {
    protected override Vector3 position {
      get { return m_target.transform.localPosition; }
      set { m_target.transform.localPosition = value; }
    }

    public static new LocalMoveTo Create(float duration, Vector3 position) {
      LocalMoveTo action = new LocalMoveTo();
      action.InitWithDuration(duration);
      action.m_end = position;
      return action;
    }
  }

  /// <summary>
  /// Moves the target's world position by an offset from where it is at the start.
  /// </summary>
  public class MoveBy : MoveTo {
    protected override Vector3 EndFrom(Vector3 start) {
      return start + m_end;
    }

    public static new MoveBy Create(float duration, Vector3 delta) {
      MoveBy action = new MoveBy();
      action.InitWithDuration(duration);
      action.m_end = delta;
      return action;
    }
  }

  /// <summary>
  /// Moves the target's world position along a cubic Bezier curve from its start position.
  /// </summary>
  public class BezierTo : ActionInterval {
    BezierConfig m_config;
    Vector3 m_start;

    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_start = aTarget.transform.position;
    }

    public override void Update(float time) {
      if (m_target == null)
        return;
      float u = 1f - time;
      m_target.transform.position = m_start * (u * u * u) + m_config.controlPoint1 * (3f * u * u * time)
        + m_config.controlPoint2 * (3f * u * time * time) + m_config.endPosition * (time * time * time);
    }

    public static BezierTo Create(float duration, BezierConfig config) {
      BezierTo action = new BezierTo();
      action.InitWithDuration(duration);
      action.m_config = config;
      return action;
    }

    public static BezierTo Create(float duration, Vector3 endPosition, Vector3 controlPoint1, Vector3 controlPoint2) {
      BezierConfig config;
      config.endPosition = endPosition;
      config.controlPoint1 = controlPoint1;
      config.controlPoint2 = controlPoint2;
      return Create(duration, config);
    }
  }

  /// <summary>
  /// Turns the target's world z angle to an angle the short way round.
  /// </summary>
  public class RotateTo : ActionInterval {
    protected float m_angle;
    protected float m_delta;
    Vector3 m_start;

    protected virtual Vector3 euler {
      get { return m_target.transform.eulerAngles; }
      set { m_target.transform.eulerAngles = value; }
    }

    protected virtual float DeltaFrom(float start) {
      return Mathf.DeltaAngle(start, m_angle);
    }

    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_start = euler;
      m_delta = DeltaFrom(m_start.z);
    }

    public override void Update(float time) {
      if (m_target != null)
        euler = new Vector3(m_start.x, m_start.y, m_start.z + m_delta * time);
    }

    public static RotateTo Create(float duration, float angle) {
      RotateTo action = new RotateTo();
      action.InitWithDuration(duration);
      action.m_angle = angle;
      return action;
    }
  }

  /// <summary>
  /// RotateTo on the local z angle.
  /// </summary>
  public class LocalRotateTo : RotateTo {
    protected override Vector3 euler {
      get { return m_target.transform.localEulerAngles; }
      set { m_target.transform.localEulerAngles = value; }
    }

    public static new LocalRotateTo Create(float duration, float angle) {
      LocalRotateTo action = new LocalRotateTo();
      action.InitWithDuration(duration);
      action.m_angle = angle;
      return action;
    }
  }

  /// <summary>
  /// Turns the target's world z angle by an angle, whole turns included.
  /// </summary>
  public class RotateBy : RotateTo {
    protected override float DeltaFrom(float start) {
      return m_angle;
    }

    public static new RotateBy Create(float duration, float angle) {
      RotateBy action = new RotateBy();
      action.InitWithDuration(duration);
      action.m_angle = angle;
      return action;
    }
  }

  /// <summary>
  /// Scales the target's local scale to a vector, or with one number to that x and y (z kept).
  /// </summary>
  public class ScaleTo : ActionInterval {
    protected Vector3 m_value;
    protected bool m_xy;
    Vector3 m_start;
    Vector3 m_end;

    protected virtual Vector3 EndFrom(Vector3 start) {
      return m_xy ? new Vector3(m_value.x, m_value.y, start.z) : m_value;
    }

    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_start = aTarget.transform.localScale;
      m_end = EndFrom(m_start);
    }

    public override void Update(float time) {
      if (m_target != null)
        m_target.transform.localScale = m_start + (m_end - m_start) * time;
    }

    protected void Init(float duration, Vector3 value, bool xy) {
      InitWithDuration(duration);
      m_value = value;
      m_xy = xy;
    }

    public static ScaleTo Create(float duration, float scale) {
      ScaleTo action = new ScaleTo();
      action.Init(duration, new Vector3(scale, scale, 1f), true);
      return action;
    }

    public static ScaleTo Create(float duration, Vector3 scale) {
      ScaleTo action = new ScaleTo();
      action.Init(duration, scale, false);
      return action;
    }
  }

  /// <summary>
  /// One number multiplies the x and y scale by it (Reverse divides back); a vector is added to
  /// the scale (Reverse subtracts it), so swings of +d and -d end where they began.
  /// </summary>
  public class ScaleBy : ScaleTo {
    protected override Vector3 EndFrom(Vector3 start) {
      return m_xy ? new Vector3(start.x * m_value.x, start.y * m_value.y, start.z) : start + m_value;
    }

    public ScaleBy Reverse() {
      return m_xy ? Create(m_duration, 1f / m_value.x) : Create(m_duration, -m_value);
    }

    public static new ScaleBy Create(float duration, float scale) {
      ScaleBy action = new ScaleBy();
      action.Init(duration, new Vector3(scale, scale, 1f), true);
      return action;
    }

    public static new ScaleBy Create(float duration, Vector3 delta) {
      ScaleBy action = new ScaleBy();
      action.Init(duration, delta, false);
      return action;
    }
  }

  /// <summary>
  /// Sets a named property or field of an owner object from one value to another over the
  /// duration.
  /// </summary>
  public abstract class ValueAction<T> : ActionInterval {
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    protected string m_name;
    protected object m_owner;
    protected T m_from;
    protected T m_to;

    protected void Init(string name, object owner, float duration, T from, T to) {
      InitWithDuration(duration);
      m_name = name;
      m_owner = owner;
      m_from = from;
      m_to = to;
    }

    protected abstract T Lerp(float time);

    public override void Update(float time) {
      PropertyInfo property = m_owner.GetType().GetProperty(m_name, Flags);
      if (property != null)
        property.SetValue(m_owner, Lerp(time), null);
      else
        m_owner.GetType().GetField(m_name, Flags).SetValue(m_owner, Lerp(time));
    }
  }

  public class FloatAction : ValueAction<float> {
    protected override float Lerp(float time) {
      return m_from + (m_to - m_from) * time;
    }

    public static FloatAction Create(string name, object owner, float duration, float from, float to) {
      FloatAction action = new FloatAction();
      action.Init(name, owner, duration, from, to);
      return action;
    }
  }

  public class Vector3Action : ValueAction<Vector3> {
    protected override Vector3 Lerp(float time) {
      return m_from + (m_to - m_from) * time;
    }

    public static Vector3Action Create(string name, object owner, float duration, Vector3 from, Vector3 to) {
      Vector3Action action = new Vector3Action();
      action.Init(name, owner, duration, from, to);
      return action;
    }
  }
}
