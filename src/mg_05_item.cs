/*
 * Holds editor-set drag data for one minigame item: rest and target positions, shadow, optional
 * mask layer and follow-up zone, plus a runtime flag recording whether the item has been placed.
 */
using UnityEngine;

public class mg_05_item : MonoBehaviourEx {

	public Vector3 StartPos{get{return m_startPos;}}
	public Vector3 EndPos{get{return m_endPos;}}
	public bool IsEndPos{get{return m_isEndpos;} set {m_isEndpos = value;}}
	public Sprite Shadow{get{return m_shadow;}}
	public Sprite Masck{get { if (m_layermasck != null) { return m_layermasck;} return null;}}
	public ActiveZone NerxtAction{get{return m_nextAction;}}
	[SerializeField] private Vector3 m_startPos = Vector2.zero;
	[SerializeField] private Vector3 m_endPos = Vector2.zero;
	[SerializeField] private Sprite m_shadow;
	[SerializeField] private Sprite m_layermasck;
	[SerializeField] private ActiveZone m_nextAction;



	private bool m_isEndpos = false;
}
