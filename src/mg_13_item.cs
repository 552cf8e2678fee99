/*
 * Per-piece data for the dragon minigame, set in the inspector: start and end local positions,
 * start and end rotations (only z is used), the shadow, and an optional mask and next-action zone.
 * IsEndPos exists only at runtime and starts false. IsRedy is serialized, so its inspector value
 * is the piece's initial ready state.
 */
using UnityEngine;

public class mg_13_item : MonoBehaviourEx
{
	[SerializeField] private Sprite m_shadow;
	[SerializeField] private Sprite m_layermasck;
	[SerializeField] private ActiveZone m_nextAction;

	private bool m_isEndpos;
	[SerializeField] private bool m_isRedy;

	[SerializeField] private Vector3 m_startPos = Vector2.zero;
	[SerializeField] private Vector3 m_endPos = Vector2.zero;

	[SerializeField] private Vector3 m_rotateStart = Vector3.zero;
	[SerializeField] private Vector3 m_rotateEnd = Vector3.zero;

	public Vector3 StartPos{ get { return m_startPos; } }

	public Vector3 EndPos{ get { return m_endPos; } }

	public Vector3 RotateStart{ get { return m_rotateStart; } }

	public Vector3 RotateEnd{ get { return m_rotateEnd; } }

	public bool IsEndPos{
		get{ return m_isEndpos; }
		set{ m_isEndpos = value; }
	}

	public bool IsRedy{
		get{ return m_isRedy; }
		set{ m_isRedy = value; }
	}

	public Sprite Shadow{ get { return m_shadow; } }

	public Sprite Masck { 
		get {
			if (m_layermasck != null) {
				return m_layermasck;
			} else {
				return null;
			}
		} 
	}

	public ActiveZone NerxtAction{ get{ return m_nextAction; } }

}
