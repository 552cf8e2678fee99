/*
 * Acts as the cashbox location hub: a back link to 102_port, zoom links into the checkroom, kassa
 * and parapet, and a stick pickup. ValidateLayers turns state left behind by those zooms into
 * visible changes. It reads the glued perfocard in the inventory and the two checkroom camera
 * flags, and it runs on Start and again each time a zoom closes.
 */
using UnityEngine;

using System.Collections.Generic;

public class Scene_103_cashbox : QuestScene
{
	[SerializeField] private ActiveZone		m_zonePortalBack;

	[SerializeField] private ActiveZone		m_zoomCheckroom;
	[SerializeField] private ActiveZone		m_zoomKassa;
	[SerializeField] private ActiveZone		m_zoneZoomParrapet;

	[SerializeField] private ActiveZone		m_zoneFindStick;
	
	[SerializeField] private Sprite			m_layerStick;

	[SerializeField] private Sprite			m_doorClosedDown;
	[SerializeField] private Sprite			m_doorOpenDown;
	[SerializeField] private Sprite			m_doorClosedUp;
	[SerializeField] private Sprite			m_doorOpenUp;
	[SerializeField] private Sprite			m_layerPerfocard;
	[SerializeField] private Sprite			m_layerPerilaMask;
	
	[SerializeField] private CompositionSequence	m_termit15;
	[SerializeField] private CompositionSequence	m_termit21;

	private List<string> randomMusic = new List<string> { "track02", "track01", "track103", "track104", "track105" };

	public override void Awake()
	{
		base.Awake();

		Debug.Log( "startLoc103" );

		CreateLevelLink( m_zonePortalBack, "102_port", Cursor.Type.MoveDown );
		// This sets the same location as the back link, so returning and the portal both lead to
		// 102_port.
		m_returnLocationID = "102_port";

		m_layerPerilaMask.Hide();

		m_doorOpenDown.Hide();
		m_doorOpenUp.Hide();
	}

	public override void Start()
	{
		base.Start();

		AudioSystem.PlayMusic( "track101", randomMusic );

		// Both termite animations get the same 4.2 and 12.0 values for random playback.
		PlayRandomAnimation( m_termit15, new Vector2(4.2f, 12.0f) );
		PlayRandomAnimation( m_termit21, new Vector2(4.2f, 12.0f) );

		CreateZoomLink( m_zoomCheckroom,	"103_zoom_checkroom" );
		CreateZoomLink( m_zoomKassa,		"103_zoom_kassa" );
		CreateZoomLink( m_zoneZoomParrapet,	"103_zoom_parrapet" );
		
		AddFindToolTask( "103_stick", m_layerStick.gameObject, m_zoneFindStick, ( task ) => {} );
		
		ValidateLayers();
	}

	public override void OnLeave()
	{
		base.OnLeave();
	}
	
	/// <summary>
	/// Revalidating here makes changes made inside a zoom, such as an opened camera, visible as
	/// soon as it closes.
	/// </summary>
	public override void OnZoomClose( ZoomScene zoom )
	{
		base.OnZoomClose( zoom );

		ValidateLayers();
	}
	
	/// <summary>
	/// Each check only shows an open layer and hides a closed one; nothing here reverses them. The
	/// two keys match Scene_103_zoom_checkroom's camera constants.
	/// </summary>
	public override void ValidateLayers()
	{
		base.ValidateLayers();

		if( Tools.Have( "103_glued_perfocard" ) )
		{
			m_layerPerfocard.Hide();
			m_layerPerilaMask.Show();
		}
		
		if( GameState.Has( "scene_103_zoom_checkroom_upper_camera_opened" ) )
		{
			m_doorOpenUp.Show();
			m_doorClosedUp.Hide();
		}
		
		if( GameState.Has( "scene_103_zoom_checkroom_down_camera_opened" ) )
		{
			m_doorOpenDown.Show();
			m_doorClosedDown.Hide();
		}
	}
}
