using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one of its images at a time; a click on the shown image switches to the next one, in a
/// cycle.
/// </summary>
public class ImageViewer : GameContainer
{
    [SerializeField] protected List<Sprite> m_images = new List<Sprite>();
    private int m_current;

    private void Start()
    {
        for (int i = 0; i < m_images.Count; i++)
        {
            m_images[i].onMouseClick += ShowNext;
            if (i == m_current)
                ActivateImage(m_images[i]);
            else
                DeactivateImage(m_images[i]);
        }
    }

    private void ShowNext(MouseResponder clicked)
    {
        if (m_images.Count < 2)
            return;
        Sprite shown = m_images[m_current];
        m_current = (m_current + 1) % m_images.Count;
        SwitchSprites(m_images[m_current], shown);
    }

    /// <summary>
    /// Cross-fades from the shown image to the next.
    /// </summary>
    protected virtual void SwitchSprites(Sprite forShow, Sprite forHide)
    {
        forHide.FadeOutAndHide();
        forShow.ShowAndFadeIn();
    }

    protected virtual void ActivateImage(Sprite image)
    {
        image.Show();
    }

    protected virtual void DeactivateImage(Sprite image)
    {
        image.Hide();
    }
}
