/*
 * Runs the cash register. Pincettes pull out a ticket, which is added to the inventory. Fitting
 * the handle reveals a click zone that opens the box and exposes a quarter pickup. The zoom
 * disables itself once both the quarter and the ticket are held.
 */
using UnityEngine;

public class Scene_103_zoom_kassa : ZoomSceneTall
{
	[SerializeField] private ActiveZone		m_zoneFindQuarter;
	[SerializeField] private ActiveZone		m_zoneUseHandle;
	[SerializeField] private ActiveZone		m_zoneUsePincette;
	[SerializeField] private ActiveZone		m_zoneClickHandle;

	[SerializeField] private Sprite				m_handle112;
	[SerializeField] private Sprite				m_handle31;
	[SerializeField] private GameContainer		m_room25114;
	[SerializeField] private CompositionSequence	m_card3;
	[SerializeField] private CompositionSequence	m_OpenBox1;
	[SerializeField] private CompositionSequence	m_RuchkaVstavlyaetca2;

	public override void Awake()
	{
		base.Awake();

		Debug.Log( "startLoc103_kassa" );
		
		m_RuchkaVstavlyaetca2.StopAndHide();
		m_OpenBox1.Stop();
		m_card3.Stop();

		// The click zone, the fitted handle sprite and the quarter pickup all start hidden and
		// appear in sequence.
		m_zoneClickHandle.Hide();
		m_handle112.Hide();
		m_zoneFindQuarter.Hide();
	}
	public override void Start()
	{
		base.Start();

		ShowTipOnClick( m_zoneUsePincette, "103_cassa_need_pincet" );
		AddApplyToolTask( "102_pincete", m_zoneUsePincette, ( task ) => 
		{
			m_zoneUsePincette.Hide();

			if( !task.complete )
			{
				AudioSystem.PlaySound( "103/103_tikets" );
				m_card3.Play();
				
				m_card3.onFinish += ( fin ) =>
				{
					m_card3.StopAndHide();
					ToolFoundScreen.Show( Tools.Add( "103_ticket" ), ( tfs ) =>
					{
						InventoryPanel.Reload( true );
					} );
				};
			}
			else
			{
				m_card3.StopAndHide();
				
				// On the already-complete path, the ticket is added only when it is not already
				// held, which avoids a duplicate.
				if( !Tools.Have( "103_ticket" ) )
				{
					ToolFoundScreen.Show( Tools.Add( "103_ticket" ), ( tfs ) =>
					{
						InventoryPanel.Reload( true );
						ValidateLayers();
					} );
				}
			}
		});

		ShowTipOnClick( m_zoneUseHandle, "103_cassa_need_handle" );
		AddApplyToolTask( "104_cashbox_handle", m_zoneUseHandle, ( task ) => 
		{
			m_zoneUseHandle.Hide();

			if( !task.complete )
			{
				m_RuchkaVstavlyaetca2.ShowAndPlay();
				AudioSystem.PlaySound( "103/103_lever_install" );
				// The clickable handle appears only after the insertion animation ends.
				m_RuchkaVstavlyaetca2.onFinish += ( fin ) =>
				{
					m_RuchkaVstavlyaetca2.StopAndHide();
					m_handle112.Show();
					m_zoneClickHandle.Show();
				};
			}
			else
			{
				m_RuchkaVstavlyaetca2.Show();
				m_RuchkaVstavlyaetca2.Rewind();
				m_handle112.Show();
				m_zoneClickHandle.Show();
			}
		});

		AddTriggerTask( m_zoneClickHandle, ( task ) => 
		{
			m_zoneClickHandle.Hide();

			if( !task.complete )
			{
				m_OpenBox1.Play();
				AudioSystem.PlaySound( "103/103_casa_open" );
				// The quarter zone is shown right away, while this handler swaps the handle
				// sprites only once the box animation ends.
				m_OpenBox1.onFinish = ( fin2 ) => 
				{
					m_handle31.Hide();
					m_RuchkaVstavlyaetca2.Show();
					m_RuchkaVstavlyaetca2.Rewind();
				};
				m_zoneFindQuarter.Show();
			}
			else
			{
				m_OpenBox1.Rewind();
				m_zoneFindQuarter.Show();
			}
		} );
		
		AddFindToolTask( "103_quarter_coin", m_room25114.gameObject, m_zoneFindQuarter, ( task ) =>
		{
			ValidateLayers();
		} );
		
		ValidateLayers();
	}
	
	public override void OnLeave()
	{
		base.OnLeave();
	}
	
	public override void ValidateLayers()
	{
		base.ValidateLayers();

		// Both items must be held before the zoom disables itself.
		if( Tools.Have( "103_quarter_coin" ) && Tools.Have( "103_ticket" ) )
		{
			Disable();
		}
	}
}
