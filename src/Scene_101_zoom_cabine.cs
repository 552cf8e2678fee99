/*
 * Runs the cabine zoom: the cartridge and hankie are found here, and applying "101_wet_hankie"
 * sets GS_KING_IS_ON, which the river scene's ValidateLayers turns into the king sequence. The
 * zoom disables itself once the king has been switched on or off and the cartridge is held.
 */
using UnityEngine;

public class Scene_101_zoom_cabine : ZoomSceneTall
{

	public const string GS_KING_IS_ON = "101_king_is_on";
	
	[SerializeField] ActiveZone m_zoneFindHankie;
	[SerializeField] ActiveZone m_zoneUseHankie;
	[SerializeField] ActiveZone m_zoneFindCartrige;
	[SerializeField] ActiveZone m_zoneKingTip;
	
	[SerializeField] Sprite m_layerHankie;
	[SerializeField] Sprite m_layerCartridge;
	
	
	public override void Awake ()
		{
		base.Awake ();
		m_zoneKingTip.Hide ();
		Debug.Log ("start101_zoom_cabine");
		}

	public override void Start()
	{
		base.Start();
		AddFindToolTask("101_cartridge", m_layerCartridge.gameObject, m_zoneFindCartrige, delegate(Task task) 
		                {
		});
		
		AddFindToolTask("101_hankie", m_layerHankie.gameObject, m_zoneFindHankie, delegate(Task task) 
		                {
			m_zoneFindHankie.Hide();
		});
		
		ShowTipOnClick(m_zoneUseHankie, "101_king_tip");
		ShowTipOnClick(m_zoneUseHankie, "101_king_out_tip");
		// After the king is switched on, the zoom is disabled if the cartridge is already held,
		// otherwise closed, so the river can later reopen it for the cartridge.
		AddApplyToolTask("101_wet_hankie", m_zoneUseHankie, delegate(Task task) 
		                 {
			m_zoneUseHankie.Hide();
			m_zoneKingTip.Show();
			GameState.SetIfNot(GS_KING_IS_ON );
			
			
			if(Tools.Have("101_cartridge"))
			{
			Disable();
			}
				else
			{
			Close(this);
			}
		});
		
		ValidateLayers();
	}
	
	public override void OnLeave ()
		{
		base.OnLeave ();
		}
	
	public override void ValidateLayers() 
		{
		base.ValidateLayers();
		
		if (GameState.Has(GS_KING_IS_ON))
		{
			m_zoneKingTip.Show ();
		}	
		
		if (GameState.Has(GS_KING_IS_ON) && Tools.Have("101_cartridge"))
		{
			Disable ();
			Debug.Log("zoom_king_disabled");
		}	
		
		// "101_king_is_off" is the river's GS_KING_IS_OFF literal, which is set when the king
		// sequence ends.
		if (GameState.Has("101_king_is_off") && Tools.Have("101_cartridge"))
		{
		Disable ();
		Debug.Log("zoom_king_disabled");
		}	
		
		}

}
