/*
 * Runs the coin-operated checkroom. The 25-cent coin opens the lower camera and reveals the
 * pneumokey, and the 50-cent coin opens the upper camera and reveals the chainsaw. Each coin sets
 * its camera flag, which Scene_103_cashbox reads. Each pickup sets a found flag, and
 * ValidateLayers disables the zoom once both are set.
 */
using UnityEngine;

public class Scene_103_zoom_checkroom : ZoomSceneWide 
{	
	[SerializeField] private ActiveZone	m_zoneUse25c;
	[SerializeField] private ActiveZone m_zoneUse50c;
	[SerializeField] private ActiveZone			m_zoneFindChainsaw;
	[SerializeField] private ActiveZone			m_zoneFindPneumokey;
	[SerializeField] private Sprite				m_layerChainsaw;
	[SerializeField] private Sprite				m_layerPneumokey;
	[SerializeField] private CompositionSequence	m_252;
	[SerializeField] private CompositionSequence	m_501;

	public const string GS_PNEUMOKEY_FIND = "scene_103_zoom_checkroom_pneumokey_finded";
	public const string GS_CHAINSAW_FIND = "scene_103_zoom_checkroom_chainsaw_finded";
	public const string GS_UPPER_CAMERA_OPENED = "scene_103_zoom_checkroom_upper_camera_opened";
	public const string GS_DOWN_CAMERA_OPENED = "scene_103_zoom_checkroom_down_camera_opened";

	public override void Awake()
	{
		base.Awake();

		Debug.Log( "startLoc103_zoom_cherroom" );

		m_252.Stop();
		m_501.Stop();

		// The pickup zones stay hidden until their camera door has opened.
		m_zoneFindChainsaw.Hide();
		m_zoneFindPneumokey.Hide();
	}
	public override void Start()
	{
		
		base.Start();

		ShowTipOnClick( m_zoneUse25c, "103_checkbox_need_25cents" );
		AddApplyToolTask( "103_quarter_coin", m_zoneUse25c, ( task ) => 
		{
			m_zoneUse25c.Hide();

			// The camera flag is set before the animation, so it is recorded even if the animation
			// is cut short.
			GameState.SetIfNot( GS_DOWN_CAMERA_OPENED );

			if( !task.complete )
			{
				m_252.Play();
				AudioSystem.PlaySound( "103/103_25c_open_" );
				// The pneumokey becomes clickable only after the door animation ends.
				m_252.onFinish += ( fin ) => 
				{
					m_zoneFindPneumokey.Show();
				};
			}
			else
			{
				m_252.Rewind();
				m_zoneFindPneumokey.Show();
			}
		} );

		ShowTipOnClick( m_zoneUse50c, "103_checkbox_need_50cents" );
		AddApplyToolTask( "102_fiftycent_coin", m_zoneUse50c, ( task ) => 
		{
			// The 50-cent coin mirrors the 25-cent one for the upper camera and the chainsaw.
			GameState.SetIfNot( GS_UPPER_CAMERA_OPENED );

			m_zoneUse50c.Hide();

			if( !task.complete )
			{
				m_501.Play();
				AudioSystem.PlaySound( "103/103_50c_open_" );
				m_501.onFinish += ( fin2 ) => 
				{
					m_zoneFindChainsaw.Show();
				};
			}
			else
			{
				m_501.Rewind();
				m_zoneFindChainsaw.Show();
			}
		} );
		
		AddFindToolTask( "103_chain_saw", m_layerChainsaw.gameObject, m_zoneFindChainsaw, ( task ) => 
		{
			// The found flags are checked together in ValidateLayers, so whichever pickup comes
			// second disables the zoom.
			GameState.SetIfNot( GS_CHAINSAW_FIND );
			ValidateLayers();
		} );
		
		AddFindToolTask( "103_pneumokey", m_layerPneumokey.gameObject, m_zoneFindPneumokey, ( task ) =>
		{
			GameState.SetIfNot( GS_PNEUMOKEY_FIND );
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
		
		// Both flags are required, so after one pickup the zoom stays available for the other.
		if( GameState.Has( GS_CHAINSAW_FIND ) && GameState.Has( GS_PNEUMOKEY_FIND ) )
		{
			Disable();
		}
	}
}
