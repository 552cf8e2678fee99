using UnityEngine;

/// <summary>
/// Makes the sprite of its object twinkle: it swells, turns and fades in and out again, then rests
/// unseen for pause seconds, over and over.
/// </summary>
public class Sparkle : MonoBehaviour
{
    const float FLASH_TIME = 1f;

    public float pause = 3f;

    float m_time;
    GameElement m_element;
    Vector3 m_scale;

    void Start()
    {
        m_element = GetComponent<GameElement>();
        m_scale = transform.localScale;
        // Sparkles put up together do not twinkle in step.
        m_time = -Randomizer.Float(0f, pause);
    }

    void Update()
    {
        m_time += Time.deltaTime;
        if (m_time > FLASH_TIME)
            m_time -= FLASH_TIME + pause;
        float k = m_time > 0f ? Mathf.Sin(m_time / FLASH_TIME * Mathf.PI) : 0f;
        if (m_element != null)
            m_element.opacity = k;
        transform.localScale = m_scale * (0.5f + 0.5f * k);
        transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Max(m_time, 0f) * 90f);
    }
}
