using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hidden-object scene played with the symbol panel: the scene registers its items, each with
/// its pieces laid in the scene and the zone it is used on. A click picks a piece, which flies to
/// the item's slot and is gone; a whole item is dragged from the panel onto its zone.
/// </summary>
public class SymbolHOScene : QuestScene
{
    private const float c_flyTime = 0.6f;

    private readonly List<Sprite> m_piecesLeft = new List<Sprite>();
    private bool m_readyToPlay;

    /// <summary>
    /// Set once every item is registered: the panel then shows them and pieces can be picked.
    /// </summary>
    public bool readyToPlay
    {
        get { return m_readyToPlay; }
        set
        {
            m_readyToPlay = value;
            if (value)
                SymbolHOPanel.Reload();
        }
    }

    public override void Start()
    {
        base.Start();
        GenericPanel<InventoryPanel>.Hide();
        SymbolHOPanel.Clear();
        GenericPanel<SymbolHOPanel>.Show();
    }

    /// <summary>
    /// Piece i of the list is piece i + 1 of the item; pieces found before are removed from the
    /// scene. onUse gets whether the item was dropped on its zone and its index.
    /// </summary>
    protected SymbolHOItem RegisterItem(string itemName, List<Sprite> pieces, MouseResponder zoneUse, Action<bool, int> onUse)
    {
        SymbolHOItem item = new SymbolHOItem(name, itemName, pieces.Count, zoneUse, onUse);
        for (int i = 0; i < pieces.Count; i++)
        {
            Sprite piece = pieces[i];
            int id = i + 1;
            if (piece == null)
                continue;
            if (item.IsPieceFound(id))
            {
                Destroy(piece.gameObject);
                continue;
            }
            m_piecesLeft.Add(piece);
            piece.onMouseClick += (MouseResponder m) => PickPiece(item, piece, id);
        }
        SymbolHOPanel.AddItem(item);
        return item;
    }

    private void PickPiece(SymbolHOItem item, Sprite piece, int id)
    {
        if (!m_readyToPlay || item.IsPieceFound(id))
            return;
        item.FoundPiece(id);
        m_piecesLeft.Remove(piece);
        item.flyingPieces++;
        piece.ignoreMouse = true;
        PlaySound("common/ho_item_click");
        Vector3 target = GenericPanel<SymbolHOPanel>.instance.GetPosForItem(item.name);
        target.z = -450f;
        piece.RunAction(Actions.Sequence.Create(
            Actions.Spawn.Create(Actions.MoveTo.Create(c_flyTime, target), Actions.ScaleTo.Create(c_flyTime, 0.3f)),
            Actions.CallFunc.Create(() =>
            {
                item.flyingPieces--;
                Destroy(piece.gameObject);
                SymbolHOPanel.Reload();
            })));
    }

    public override Vector2? GlobalHintCandidate()
    {
        return ItemHint() ?? base.GlobalHintCandidate();
    }

    public override Vector2? HintCandidate()
    {
        return ItemHint() ?? base.HintCandidate();
    }

    // A whole item whose zone takes it, else a piece still to pick.
    private Vector2? ItemHint()
    {
        if (GenericPanel<SymbolHOPanel>.instance.slots.Exists(s => s.item != null && s.item.readyToUse && !s.item.zoneUse.ignoreMouse))
            return SymbolHOPanel.GetPosForHint();
        Sprite piece = m_piecesLeft.Find(p => p != null && p.visibleInHierarchy);
        return piece != null ? piece.globalPos : (Vector2?)null;
    }
}
