/*
 * Makes a mesh-shaped variant of ActiveZone whose copies carry a MeshCollider instead of a box.
 * Clone builds a new GameObject under the same parent with the same local transform, adds a fresh
 * ActiveRegion and gives it the source's collider mesh, and CloneElement sends the base-class copy
 * call here.
 */
using UnityEngine;

public class ActiveRegion : ActiveZone
{
	public ActiveRegion()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	public override GameElement CloneElement() { return this.Clone(); }
	public new ActiveRegion Clone()
	{
		// создаем новый объект
		var go = new GameObject(name + "(clone)");
		// копируем трансформ
		go.transform.parent = transform.parent;
		go.transform.localPosition = transform.localPosition;
		go.transform.localScale = transform.localScale;
		go.transform.localRotation = transform.localRotation;
		// прикручиваем область
		var region = go.AddComponent<ActiveRegion>();
		// добавляется сразу же меш
		var mesh = go.AddComponent<MeshCollider>();
		// The source must have a MeshCollider, and both colliders end up using the same mesh
		// asset.
		mesh.sharedMesh = GetComponent<MeshCollider>().sharedMesh;
		return region;
	}

	private void OnDrawGizmos()
	{
	}
}
