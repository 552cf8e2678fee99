/*
 * Zoomed board view with two findable items. Each find, and Start itself, rechecks the layers.
 * Once both tools are in the inventory, the zoom disables itself.
 */
using UnityEngine;

public class Scene_104_zoom_board : ZoomSceneWide
{
	[SerializeField] ActiveZone m_zoneFindHandle;
	[SerializeField] ActiveZone m_zoneFindPaper;
	[SerializeField] GameContainer m_layerHandle;
	[SerializeField] GameContainer m_layerPaper;

	public override void Awake()
	{
		base.Awake();
		Debug.Log("startLoc104_zoom_board");
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("104_cashbox_handle", m_layerHandle.gameObject, m_zoneFindHandle, (Task task) => {
			ValidateLayers();
		});

		AddFindToolTask("104_paper", m_layerPaper.gameObject, m_zoneFindPaper, (Task task) => {
			ValidateLayers();
		});

		ValidateLayers();
	}

	public override void OnLeave()
	{
		base.OnLeave();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();

		// Both items must be held. With only one, the zoom stays open so the other can still be
		// found.
		if(Tools.Have("104_cashbox_handle") && Tools.Have("104_paper"))
		{
			Disable();
		}
	}
}
