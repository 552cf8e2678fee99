/*
 * Runs a close-up of a door. Applying the 35_emblema tool sets the opened flag and shows the sign.
 * The insert sound plays only when the task was not yet complete, and the zoom disables itself one
 * second later.
 */
using UnityEngine;

public class Scene_33_zoom_door : ZoomSceneRound
{
	// static
	public const string GS_DOOR_OPENED = "33_zoom_door_opened";

	[SerializeField] private ActiveZone m_zoneUseSign;

	[SerializeField] private Sprite m_layerSign;

	// ################################################
	// scene methods

	// awake
	public override void Awake()
	{
		base.Awake();

		m_layerSign.Hide();

		Debug.Log("startLoc33_zoom_door");
	}
	
	// start
	public override void Start()
	{
		base.Start();

		ShowTipOnClick(m_zoneUseSign, "33_door_tip");

		AddApplyToolTask("35_emblema", m_zoneUseSign, delegate(Task task)
		{
			GameState.SetIfNot(GS_DOOR_OPENED);
			m_layerSign.Show();
			if(false == task.complete){
				AudioSystem.PlaySound("33/33_insert_rune");
			}
			AddTimer(1f, delegate(Timer timer)
			{
				Disable();
			});
		});
	}

	public override void OnLeave()
	{
		base.OnLeave();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// Re-reads GameState after a nested zoom closes.
		ValidateLayers();
	}
	
	public override void ValidateLayers()
	{
		base.ValidateLayers();
	}
}
