/*
 * Lets the player put the lens into the eyepiece; the tool task sets the lens-used flag and then
 * closes the zoom.
 */
using UnityEngine;

public class Scene_22_zoom_binocular : ZoomSceneWide
{
	public const string GS_LENSE_APPLY = "22_entrance_base_lense_used";

	[SerializeField]
	private ActiveZone m_zoneOccular;

	[SerializeField]
	private CompositionSequence m_Linza1;

	public override void Awake()
	{
		base.Awake();
		m_Linza1.StopAndHide();
	}

	public override void Start()
	{
		base.Start();
		ShowTipOnClick(m_zoneOccular, new string[]
		{
			"22_zoom_binokular_without_lence"
		});
		// Once the task is complete, the lens sequence is shown rewound with no sound and the zoom
		// closes at once. Otherwise the rotation plays and the zoom closes one second after it
		// ends.
		AddApplyToolTask("21_lens", m_zoneOccular, delegate(Task task)
		{
			m_zoneOccular.Hide();
			GameState.SetIfNot("22_entrance_base_lense_used");
			if (!task.complete)
			{
				m_Linza1.ShowAndPlay(null, false, null);
				AudioSystem.PlaySound("22/22_lense_rotate", false);
				m_Linza1.onFinish += delegate(CompositionSequence finish)
				{
					m_Linza1.Stop();
					AddTimer(1f, delegate(Timer timer)
					{
						Disable();
					});
				};
			}
			else
			{
				m_Linza1.Show();
				m_Linza1.Stop();
				m_Linza1.Rewind(true);
				Disable();
			}
		}, false);
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
	}
}
