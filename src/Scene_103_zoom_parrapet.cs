/*
 * Lets the player saw through the parapet wood with the chainsaw to get the glued perfocard.
 * Scene_103_cashbox detects the perfocard in the inventory and updates its railing layers. The
 * zoom disables itself after the found screen closes.
 */
using UnityEngine;

public class Scene_103_zoom_parrapet : ZoomSceneTall 
{
	[SerializeField] private ActiveZone 			m_zoneUseSaw;
	[SerializeField] private CompositionSequence	m_wood11;
	[SerializeField] private CompositionSequence	m_Pila1;

	public override void Awake()
	{
		base.Awake();
		
		Debug.Log("startLoc24");
		
		m_Pila1.Stop();
	}

	public override void Start()
	{
		base.Start();

		ShowTipOnClick( m_zoneUseSaw, "103_perilla_need_saw" );
		AddApplyToolTask( "103_chain_saw", m_zoneUseSaw, ( task ) => 
		{
			if( !task.complete )
			{
				m_Pila1.Play();
				AudioSystem.PlaySound( "103/103_saw_wood" );
				// The wood is hidden as soon as the saw finishes, before the found screen opens.
				m_Pila1.onFinish += ( fin ) => 
				{
					m_wood11.Hide();
					
					ToolFoundScreen.Show( Tools.Add( "103_glued_perfocard" ), ( tfs ) =>
					{
						InventoryPanel.Reload( true );
						Disable();
					} );
				};
			}
			else
			{
				m_Pila1.Rewind();
				
				// On the already-complete path, the wood is hidden only once the found screen
				// closes.
				ToolFoundScreen.Show( Tools.Add( "103_glued_perfocard" ), ( tfs ) =>
				{
					m_wood11.Hide();
					InventoryPanel.Reload( true );
					Disable();
				} );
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
