/*
 * Uses the red cross as the key of the medicine chest. Applying the cross shows it in the door,
 * sets the inserted flag and swaps the door zone for the open zone. Opening the door hides the
 * door and cross layers, sets the opened flag and reveals the laxative. Taking the laxative raises
 * the robot mini-quest flag and closes the zoom. Scene_23_venting.ValidateLayers reads these flags
 * to redraw the room.
 */
using UnityEngine;

public class Scene_23_zoom_medicchest : ZoomSceneRound
{
	public const string GS_MEDIC_CHEST_OPEN = "23_venting_zoom_medicchest_opened";

	public const string GS_CROSS_INSERTED = "23_venting_zoom_cross_inserted";

	public const string GS_LAXATIVE_PICKED = "23_venting_zoom_laxative_picked";

	[SerializeField]
	private ActiveZone m_zoneDoor;

	[SerializeField]
	private ActiveZone m_zoneLaxative;

	[SerializeField]
	private ActiveZone m_zoneOpenDoor;

	[SerializeField]
	private GameContainer m_layerCross;

	[SerializeField]
	private GameContainer m_layerLaxative;

	[SerializeField]
	private Sprite m_layerDoor;

	public override void Awake()
	{
		base.Awake();
		m_zoneLaxative.Hide();
		m_layerCross.Hide();
		m_zoneOpenDoor.Hide();
	}

	public override void Start()
	{
		base.Start();
		ShowTipOnClick(m_zoneDoor, new string[]
		{
			"23_medic_chest_zoom_need_cross"
		});
		AddApplyToolTask("23_red_cross", m_zoneDoor, delegate(Task task)
		{
			m_layerCross.Show();
			AudioSystem.PlaySound("23/23_cross", false);
			GameState.SetIfNot("23_venting_zoom_cross_inserted");
			m_zoneDoor.Hide();
			m_zoneOpenDoor.Show();
		}, false);
		AddTriggerTask(m_zoneOpenDoor, delegate(Task task)
		{
			m_zoneOpenDoor.Hide();
			m_layerDoor.Hide();
			// Only the first opening plays the sound; once the task is complete, the same end
			// state is set silently.
			if (!task.complete)
			{
				AudioSystem.PlaySound("23/23_open_box", false);
			}
			GameState.SetIfNot("23_venting_zoom_medicchest_opened");
			m_zoneLaxative.Show();
			m_layerCross.Hide();
		}, null);
		AddFindToolTask("23_laxative", m_layerLaxative.gameObject, m_zoneLaxative, delegate(Task task)
		{
			GameState.Set("mq_24_need_to_use_robot", true);
			GameState.SetIfNot("23_venting_zoom_laxative_picked");
			Debug.Log("laxative");
			Disable();
		});
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
	}
}
