/*
 * Opens the turnstile once the ticket is applied and also offers a pincette pickup. In both the
 * animated branch and the already-complete branch, the turnstile-open flag is set and the zoom is
 * disabled.
 */
using UnityEngine;

public class Scene_102_zoom_turniket : ZoomSceneTall
{
	[SerializeField] private ActiveZone	m_zoneFindPincette;
	[SerializeField] private ActiveZone	m_zoneUseTicket;

	[SerializeField] private Sprite					m_layerPincette;
	[SerializeField] private CompositionSequence	m_ticket1;
	[SerializeField] private CompositionSequence	m_lightGreen4;
	[SerializeField] private CompositionSequence	m_lightRed5;

	public const string GS_TURNIKET_OPEN =  "104_turniket_opened";

	public override void Awake()
	{
		base.Awake();

		Debug.Log("startLoc24");

		m_ticket1.Stop();
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("102_pincete", m_layerPincette.gameObject, m_zoneFindPincette, ( task ) => {});

		ShowTipOnClick( m_zoneUseTicket, "102_turniket_need_ticket" );
		// The opening sound plays in both branches, before the check on task.complete.
		AddApplyToolTask( "103_ticket", m_zoneUseTicket, ( task ) => 
		{
			AudioSystem.PlaySound( "102/102_tikets_turniket_open" );

			m_zoneUseTicket.Hide();

			if( !task.complete )
			{
				m_ticket1.Play();
				// The flag is set and the zoom disabled only after the ticket animation ends.
				m_ticket1.onFinish += ( finish ) => 
				{
					GameState.SetIfNot( GS_TURNIKET_OPEN );
					Disable();
				};
			}
			else
			{
				// When the task was already complete, the animation is rewound instead of played,
				// and the result is applied at once.
				m_ticket1.Rewind();
				GameState.SetIfNot( GS_TURNIKET_OPEN );
				Disable();
			}
		} );
	}

	public override void OnLeave()
	{
		base.OnLeave();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
	}
}
