/*
 * Zoom holding the valve; finding it runs the "03_valve" find task, whose handler then calls
 * Disable on this zoom.
 */
using UnityEngine;

public class Scene_03_zoom_bucket : ZoomSceneRound
{
	[SerializeField]
	private ActiveZone m_zoneFindValve;

	[SerializeField]
	private Sprite m_layerValve;

	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		AddFindToolTask("03_valve", m_layerValve.gameObject, m_zoneFindValve, delegate(Task task) {
					Disable();
			});
	}
}
