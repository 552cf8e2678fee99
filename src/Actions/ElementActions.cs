using UnityEngine;

namespace Actions {
  /// <summary>
  /// Changes the opacity of the target's GameElement from its value at the start to a value.
  /// </summary>
  public class FadeTo : ActionInterval {
    protected float m_from;
    protected float m_to;
    protected GameElement m_element;

    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_element = aTarget.GetComponent<GameElement>();
      if (m_element != null)
        m_from = m_element.opacity;
    }

    public override void Update(float time) {
      if (m_element != null)
        m_element.opacity = m_from + (m_to - m_from) * time;
    }

    public static FadeTo Create(float duration, float opacity) {
      FadeTo action = new FadeTo();
      action.InitWithDuration(duration);
      action.m_to = opacity;
      return action;
    }
  }

  /// <summary>
  /// Opacity from 0 to 1, whatever it was.
  /// </summary>
  public class FadeIn : FadeTo {
    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_from = 0f;
      m_to = 1f;
    }

    public static FadeIn Create(float duration) {
      FadeIn action = new FadeIn();
      action.InitWithDuration(duration);
      return action;
    }
  }

  /// <summary>
  /// Opacity from 1 to 0, whatever it was.
  /// </summary>
  public class FadeOut : FadeTo {
    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_from = 1f;
      m_to = 0f;
    }

    public static FadeOut Create(float duration) {
      FadeOut action = new FadeOut();
      action.InitWithDuration(duration);
      return action;
    }
  }

  /// <summary>
  /// Changes the target renderer's material color, alpha included, to a color.
  /// </summary>
  public class TintTo : ActionInterval {
    Color m_from;
    Color m_to;
    Renderer m_renderer;

    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_renderer = aTarget.GetComponent<Renderer>();
      if (m_renderer != null)
        m_from = m_renderer.material.color;
    }

    public override void Update(float time) {
      if (m_renderer != null)
        m_renderer.material.color = Color.Lerp(m_from, m_to, time);
    }

    public static TintTo Create(float duration, Color color) {
      TintTo action = new TintTo();
      action.InitWithDuration(duration);
      action.m_to = color;
      return action;
    }
  }

  /// <summary>
  /// Changes the target material's _Illumination (0 plain, 1 fully lit) to a value: a flash is an
  /// IlluminateTo 1 followed by an IlluminateTo 0.
  /// </summary>
  public class IlluminateTo : ActionInterval {
    const string Property = "_Illumination";
    float m_from;
    float m_to;
    Renderer m_renderer;

    public override void StartWithTarget(GameObject aTarget) {
      base.StartWithTarget(aTarget);
      m_renderer = aTarget.GetComponent<Renderer>();
      if (m_renderer != null)
        m_from = m_renderer.material.GetFloat(Property);
    }

    public override void Update(float time) {
      if (m_renderer != null)
        m_renderer.material.SetFloat(Property, m_from + (m_to - m_from) * time);
    }

    public static IlluminateTo Create(float duration, float illumination) {
      IlluminateTo action = new IlluminateTo();
      action.InitWithDuration(duration);
      action.m_to = illumination;
      return action;
    }
  }
}
