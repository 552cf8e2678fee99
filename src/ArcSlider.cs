/*
 * Moves the knob along an arch that peaks 15 units high at Value 0.5, and shows the number frame
 * for Value times ten.
 */
using UnityEngine;

public class ArcSlider : ScrollBar
{
    [SerializeField] Sprite m_spriteNumbers;

    protected override void UpdateKnobPosition()
    {
        float v = Value - 0.5f;
        float th = v * Mathf.PI;
        slider.x = v*range;
        slider.y = 15*Mathf.Cos(th);

        if (m_spriteNumbers != null)
        {
            m_spriteNumbers.frame = (int)(Value * 10);
        }
    }
}
