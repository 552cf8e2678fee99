using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One stage of a tile puzzle: each click turns a piece a quarter turn, and the stage is solved
/// when every piece stands upright. It then raises onStartWinAnim, fades out and raises
/// onEndWinAnim.
/// </summary>
public class mg12_pazle : GameContainer
{
    private const float c_turnTime = 0.2f;
    private const float c_winTime = 1f;

    /// <summary>
    /// The stage's place in the minigame, 0 first.
    /// </summary>
    public int index;

    [SerializeField] private List<Sprite> m_pieces = new List<Sprite>();

    public Action<mg12_pazle> onStartWinAnim;
    public Action<mg12_pazle> onEndWinAnim;

    private int[] m_turns;
    private bool m_solved;

    private void Start()
    {
        foreach (Sprite piece in m_pieces)
            piece.onMouseClick += OnPieceClick;
    }

    /// <summary>
    /// Turns the pieces at random, at least one of them away from upright.
    /// </summary>
    public void Randoming()
    {
        m_solved = false;
        m_turns = new int[m_pieces.Count];
        for (int i = 0; i < m_turns.Length; i++)
            m_turns[i] = Randomizer.Int(0, 3);
        if (m_turns.Length > 0 && Array.TrueForAll(m_turns, t => t == 0))
            m_turns[Randomizer.Int(0, m_turns.Length - 1)] = Randomizer.Int(1, 3);
        for (int i = 0; i < m_turns.Length; i++)
            m_pieces[i].angle = m_turns[i] * 90f;
    }

    private void OnPieceClick(MouseResponder responder)
    {
        int i = m_pieces.IndexOf(responder as Sprite);
        if (m_solved || m_turns == null || i < 0)
            return;
        m_turns[i] = (m_turns[i] + 1) % 4;
        m_pieces[i].Rotate(m_pieces[i].angle + 90f, c_turnTime);
        if (Array.TrueForAll(m_turns, t => t == 0))
        {
            m_solved = true;
            if (onStartWinAnim != null)
                onStartWinAnim(this);
            RunAction(Actions.Sequence.Create(
                Actions.Nop.Create(c_turnTime),
                Actions.FadeTo.Create(c_winTime, 0f),
                Actions.CallFunc.Create(() =>
                {
                    HideInstantly();
                    if (onEndWinAnim != null)
                        onEndWinAnim(this);
                })));
        }
    }

    public new void Show()
    {
        ShowAndFadeIn();
    }

    public new void Hide()
    {
        FadeOutAndHide();
    }

    public void HideInstantly()
    {
        visible = false;
    }
}
