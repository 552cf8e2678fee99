/*
 * A clickable box area that can be hidden. Hiding it also sets ignoreMouse and makes HitTest
 * reject every hit, and onToggleVisible fires only when visibility actually changes. Clone copies
 * the zone into a new GameObject with the same parent, local transform, BoxCollider size and
 * cursor. OnDrawGizmos outlines the box face in the editor.
 */
using UnityEngine;

public class ActiveZone : GameElement
{
	private bool m_hidden = false;

	public ActiveZone()
	{
	}

	protected virtual void Start()
	{
	}

	public override bool visible
	{
		get { return !m_hidden; }
		set
		{
			// visible is !m_hidden, so the new value differs from the current one exactly when
			// m_hidden equals it. For example, with visible true (m_hidden false), setting false
			// passes this check, while setting true again does nothing.
			if(m_hidden == value)
			{
				m_hidden = !value;
				ignoreMouse = !value;
				if (onToggleVisible != null) onToggleVisible(this);
			}
		}
	}

	public override bool HitTest(RaycastHit hit)
	{
		if(m_hidden)
			return false;
		return true;
	}

	public override GameElement CloneElement() { return this.Clone(); }

	public new ActiveZone Clone()
	{
		// создаем новый объект
		var go = new GameObject(name+"(clone)");
		// копируем трансформ
		go.transform.parent = transform.parent;
		go.transform.localPosition = transform.localPosition;
		go.transform.localScale = transform.localScale;
		go.transform.localRotation = transform.localRotation;
		// прикручиваем область
		var zone = go.AddComponent<ActiveZone>();
		// добавляется сразу же коллайдер
		var box = go.AddComponent<BoxCollider>();
		box.size = GetComponent<BoxCollider>().size;
		// настраиваем
		zone.cursor = cursor;
		return zone;
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;

		var collider = GetComponent<BoxCollider>();
		if(collider != null)
		{
			// These are the corners of the collider's local rectangle at z = size.z. For example,
			// size (2,1,0.2) gives A = (-1,-0.5,0.2), and TransformPoint then moves each corner
			// into world space.
			var vecA = collider.size;
			var vecB = collider.size;
			var vecC = collider.size;
			var vecD = collider.size;
			
			vecA.Scale(new Vector3(-0.5f, -0.5f, 1));
			vecB.Scale(new Vector3(-0.5f,  0.5f, 1));
			vecC.Scale(new Vector3( 0.5f,  0.5f, 1));
			vecD.Scale(new Vector3( 0.5f, -0.5f, 1));

			vecA = transform.TransformPoint(vecA);
			vecB = transform.TransformPoint(vecB);
			vecC = transform.TransformPoint(vecC);
			vecD = transform.TransformPoint(vecD);
	
			Gizmos.DrawLine(vecA, vecB);
			Gizmos.DrawLine(vecB, vecC);
			Gizmos.DrawLine(vecC, vecD);
			Gizmos.DrawLine(vecD, vecA);
		}
	}
}
