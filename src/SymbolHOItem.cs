using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An item of a symbol hidden-object scene: gathered piece by piece (ids from 1) into the symbol
/// panel, then, once whole, dragged onto zoneUse. Found pieces and the use are saved per scene.
/// </summary>
public class SymbolHOItem
{
    private readonly string m_name;
    private readonly string m_tag;
    private readonly int m_piecesCount;
    private readonly List<int> m_foundPiecesID = new List<int>();

    public readonly MouseResponder zoneUse;

    /// <summary>
    /// Called after a drag from the panel: whether it was dropped on zoneUse, and the item's index.
    /// </summary>
    public Action<bool, int> onUseFinish;

    /// <summary>
    /// Pieces on their way to the panel.
    /// </summary>
    public int flyingPieces;

    public SymbolHOItem(string sceneName, string name, int piecesCount, MouseResponder zoneUse, Action<bool, int> onUse)
    {
        m_name = name;
        m_tag = sceneName + "[" + name + "]";
        m_piecesCount = piecesCount;
        this.zoneUse = zoneUse;
        onUseFinish = onUse;
        for (int id = 1; id <= piecesCount; id++)
        {
            if (GameState.Has(PieceTag(id)))
                m_foundPiecesID.Add(id);
        }
    }

    public string name { get { return m_name; } }

    public List<int> foundPiecesID { get { return m_foundPiecesID; } }

    public bool readyToUse { get { return m_foundPiecesID.Count >= m_piecesCount; } }

    public bool isFlying { get { return flyingPieces > 0; } }

    public bool alreadyUsed
    {
        get { return GameState.Has(m_tag + "used"); }
        set
        {
            if (value)
                GameState.Set(m_tag + "used", true);
            else
                GameState.Remove(m_tag + "used");
        }
    }

    public bool IsPieceFound(int id)
    {
        return m_foundPiecesID.Contains(id);
    }

    public void FoundPiece(int id)
    {
        m_foundPiecesID.Add(id);
        GameState.Set(PieceTag(id), true);
    }

    private string PieceTag(int id)
    {
        return m_tag + "p" + id;
    }

    public Texture GetEmptyIcon()
    {
        return Icon("_empty");
    }

    public Texture GetPieceIcon(int id)
    {
        return Icon("_" + id);
    }

    public Texture GetReadyIcon()
    {
        return Icon(string.Empty);
    }

    // "01_needle" has its icons at "symbol_ho/01/01_needle", "..._empty" and "..._1", "..._2"...
    private Texture Icon(string suffix)
    {
        return Resources.Load("symbol_ho/" + m_name.Substring(0, m_name.IndexOf('_')) + "/" + m_name + suffix, typeof(Texture)) as Texture;
    }
}
