/*
 * Steps through the barrel zoom. Taking the spool reveals the spatula zone, applying the spatula
 * opens the cover and reveals the pump zone, and applying the pump disables the zoom.
 * ValidateLayers brings back the spatula zone when the spool is already held but the cover is
 * still closed.
 */
using UnityEngine;

public class Scene_07_zoom_barrel: ZoomSceneRound
{
	[SerializeField] private Sprite m_layerKatushka;
	[SerializeField] private ActiveZone m_zoneApplyPump;
	[SerializeField] private ActiveZone m_zoneApplySpatula;
	[SerializeField] private ActiveZone m_zoneFindKatushka;
	[SerializeField] private CompositionSequence m_wpatel1;

    public override void Awake()
	{
		base.Awake();

		m_zoneApplyPump.Hide();
		m_wpatel1.Stop();
		m_zoneApplySpatula.Hide();
	}
	
	public override void Start()
	{
		base.Start();

		ShowTipOnClick( m_zoneApplySpatula, new string[] { "07_zoom_barrel_cover_click" } );
		AddFindToolTask( "07_needle_cotton", m_layerKatushka.gameObject, m_zoneFindKatushka, task=>
		{
			m_zoneApplySpatula.Show();
		});
		
		AddApplyToolTask( "08_spatula", m_zoneApplySpatula, task => 
		{
			m_zoneApplySpatula.Hide();
			// First time
			if ( task.complete == false )
			{
				m_wpatel1.Play();
				GameState.SetIfNot( "07_zoom_barrel_cover_open");
				AudioSystem.PlaySound("07/07_open_barrel");
				
				m_wpatel1.onFinish += finish => {
					m_zoneApplyPump.Show();
				};
			}
			// Repeat
			else
			{
				// A repeat rewinds the cover animation both ways and sets the flag again, ending
				// as the first time does, with the pump zone shown.
				m_wpatel1.Rewind(false);
				m_wpatel1.Rewind(true);

				GameState.SetIfNot( "07_zoom_barrel_cover_open");
				m_zoneApplyPump.Show();
			}
		}, false);
		
		ShowTipOnClick( m_zoneApplyPump, new string[]{ "07_zoom_barrel_open_cover_click" } );
		AddApplyToolTask( "07_pump", m_zoneApplyPump, task => 
		{
			Disable();
		}, false);

		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();

		if ( Tools.Have("07_needle_cotton") )
		{
			if(!GameState.Has("07_zoom_barrel_cover_open"))
			{
				m_zoneApplySpatula.Show();
			}
		}
	}
}
