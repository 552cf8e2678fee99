/*
 * Removes the hatch grate with the wrench and yields the red cross. Applying the wrench plays the
 * bolt animation and drops the tool; when the animation ends, the grate-removed flag is set and
 * the cross zone appears. Taking the cross sets its flag, and ValidateLayers then closes the zoom.
 */
using UnityEngine;

public class Scene_23_zoom_hatch : ZoomSceneRound
{
	public const string GS_CROSS_PICKED = "23_venting_zoom_hatch_cross_picked";

	public const string GS_GREED_REMOVED = "23_venting_zoom_hatch_greed_removed";

	[SerializeField]
	private ActiveZone m_zoneGreed;

	[SerializeField]
	private ActiveZone m_zoneCross;

	[SerializeField]
	private Sprite m_layerCross;

	[SerializeField]
	private CompositionSequence m_boltsAction2;

	public override void Awake()
	{
		base.Awake();
		m_boltsAction2.Stop();
		m_zoneCross.Hide();
	}

	public override void Start()
	{
		base.Start();
		ShowTipOnClick(m_zoneGreed, new string[]
		{
			"23_zoom_hatch_stick"
		});
		AddApplyToolTask("24_wrench", m_zoneGreed, delegate(Task task)
		{
			m_zoneGreed.Hide();
			if (!task.complete)
			{
				m_boltsAction2.Play();
				// The active tool is dropped only when the inventory panel instance exists.
				if (GenericPanel<InventoryPanel>.instance != null)
				{
					GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true, null);
				}
				AudioSystem.PlaySound("23/23_vint", false);
				// Assigned with = rather than +=, so any earlier finish handler on this sequence
				// is replaced.
				m_boltsAction2.onFinish = delegate(CompositionSequence finish)
				{
					GameState.SetIfNot("23_venting_zoom_hatch_greed_removed");
					m_zoneCross.Show();
				};
			}
			else
			{
				// Once the task is complete, the sequence jumps to its rewound state and the flag
				// and cross zone are set directly.
				m_boltsAction2.Rewind(true);
				GameState.SetIfNot("23_venting_zoom_hatch_greed_removed");
				m_zoneCross.Show();
			}
		}, true);
		AddFindToolTask("23_red_cross", m_layerCross.gameObject, m_zoneCross, delegate(Task task)
		{
			GameState.SetIfNot("23_venting_zoom_hatch_cross_picked");
			ValidateLayers();
		});
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
		// Also checked from Start, so reopening the zoom after the cross is taken closes it at
		// once.
		if (GameState.Has("23_venting_zoom_hatch_cross_picked"))
		{
			Disable();
		}
	}
}
