/*
 * Per-cell data for the hatch puzzle: its position in the scene's m_cells array, its target color
 * and whether an item occupies it. The scene reads and writes these fields while moving items. It
 * also owns an optional win animation, which ShowAnim starts and StopWinAnim tears down.
 */
using UnityEngine;

public class mg_08_cell : MonoBehaviourEx
{
    [SerializeField]
    int m_index;

    [SerializeField]
    Scene_08_mg_hatch.enElementType m_colorCell;

    [SerializeField]
    bool m_isEmpty;

    [SerializeField]
    Sprite m_win_anim_frame;

    [SerializeField]
    CompositionSequence m_anim_final;


    /// <summary>
    /// Must equal this cell's position in the scene's m_cells array, because the scene indexes that
    /// array with it.
    /// </summary>
    public int index
    {
        get { return m_index; }
        set { m_index = value; }
    }

    public Scene_08_mg_hatch.enElementType Color
    {
        get { return m_colorCell; }
        set { m_colorCell = value; }
    }

    public bool isempty
    {
        get { return m_isEmpty; }
        set { m_isEmpty = value; }
    }

    /// <summary>
    /// Plays the final sequence, and when it finishes shows the frame looping; does nothing unless
    /// both animation references are set.
    /// </summary>
    public void ShowAnim()
    {
        if(m_win_anim_frame != null && m_anim_final != null)
        {
            m_anim_final.ShowAndPlay();

            m_anim_final.onFinish += (final) =>
            {
                m_win_anim_frame.Show();
                m_win_anim_frame.PlayAnimation(ChangeType.StartToEndCycled);
            };
        }

    }

    public void StopWinAnim()
    {
        if (m_win_anim_frame != null && m_anim_final != null)
        {
            m_anim_final.StopAndHide();
            m_win_anim_frame.StopAnimation();
            m_win_anim_frame.Hide();
        }

    }
}
