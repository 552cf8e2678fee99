/*
 * Runs the box zoom. Applying "101_box_key" reveals an open zone; the lock animation m_Zamok22
 * then plays, followed by the lid animation m_open3, and only after both is GS_BOX_OPENED set and
 * the rocket and balloon find zones shown. ValidateLayers adds the raft zone once both of those
 * tools are held, and taking the raft disables the zoom. The river scene reads GS_BOX_OPENED to
 * swap its closed and opened box sprites.
 */
using UnityEngine;
using System;

public class Scene_101_zoom_box : ZoomSceneWide 
{
    public const string GS_BOX_OPENED = "101_box_opened";
	[SerializeField] ActiveZone m_zoneFindRaft;
	[SerializeField] ActiveZone m_zoneFindRocket;
	[SerializeField] ActiveZone m_zoneUseKey;
	[SerializeField] ActiveZone m_zoneOpenBox;
	[SerializeField] ActiveZone m_zoneFindBaloon;
	
	[SerializeField] Sprite m_layerCover;
	[SerializeField] Sprite m_layerRaft;
	[SerializeField] Sprite m_layerRocket;
	[SerializeField] Sprite m_key21;
	[SerializeField] Sprite m_layerBaloon;
	[SerializeField] CompositionSequence m_open3;
	[SerializeField] CompositionSequence m_Zamok22;

	public override void Awake()
	{
		base.Awake();
		Debug.Log ("start101_zoom_box");
		m_zoneFindRaft.Hide();
		m_zoneFindRocket.Hide();
		m_zoneFindBaloon.Hide();
		m_zoneOpenBox.Hide();
		m_open3.Stop();
		m_Zamok22.Stop();
		m_key21.Hide();
	}
	
	public override void Start() 
	{
		base.Start();
		
		ShowTipOnClick(m_zoneUseKey, "101_river_box_need_key");
		
		// The key stays in view as m_key21, and the open zone appears only after the key is
		// applied.
		AddApplyToolTask("101_box_key", m_zoneUseKey, delegate(Task task) 
		                 {
			m_zoneUseKey.Hide();
			AudioSystem.PlaySound("101/101_key_instal");
			m_key21.Show();
			m_zoneOpenBox.Show();
		});
		
		// The not-complete branch chains the lock animation into the lid animation with onFinish
		// handlers; the other branch applies the same end state at once.
		AddTriggerTask(m_zoneOpenBox, delegate(Task task) 
		               {
			m_zoneOpenBox.Hide();
			
			if (!task.complete) 
			{				
				m_Zamok22.Play();
				AudioSystem.PlaySound("101/101_open_box", false);
				m_Zamok22.onFinish += delegate (CompositionSequence fin) 
				{
					m_Zamok22.StopAndHide();
					m_open3.Play();
					m_open3.onFinish += delegate (CompositionSequence finish) 
					{						
					m_zoneFindRocket.Show();
					m_zoneFindBaloon.Show();					
					GameState.SetIfNot(GS_BOX_OPENED);	
					
					};
				};
			}
			
			else  
			{
				m_Zamok22.StopAndHide();
				m_open3.Rewind(true);
				m_zoneFindRocket.Show();
				m_zoneFindBaloon.Show();
				GameState.SetIfNot(GS_BOX_OPENED);
			}
			
			
			
		});
		
		AddFindToolTask("101_air_ballon", m_layerBaloon.gameObject, m_zoneFindBaloon, delegate(Task task)
		                {
			m_zoneFindBaloon.Hide();
			ValidateLayers();
		});
		
		AddFindToolTask("101_rocket_unloaded", m_layerRocket.gameObject, m_zoneFindRocket, delegate(Task task)
		                {
			m_zoneFindRocket.Hide();
			ValidateLayers();
		});
		
		AddTriggerTask(m_zoneFindRaft, delegate(Task task)
		               {
			m_zoneFindRaft.Hide();
			m_layerRaft.Hide();

			// Reuses the held raft instead of adding a second one, so the found screen always gets
			// a single tool.
			Tool raft = Tools.Have("101_raft")? Tools.Get("101_raft") : Tools.Add("101_raft");
			
			ToolFoundScreen.Show(raft, delegate(ToolFoundScreen finish) 
			                     {
				// Disable runs only after the found screen is closed, so the zoom stays usable
				// while it is shown.
				Disable();
			});
		}, Cursor.Type.HandAnimated);
		
		ValidateLayers();
	}
	
	public override void OnLeave() 
	{
		base.OnLeave ();
	}
	
	/// <summary>
	/// Both the rocket and the balloon must be held before the raft can be found; holding only one
	/// leaves the raft zone hidden.
	/// </summary>
	public override void ValidateLayers() 
	{
		base.ValidateLayers();
		
		if (Tools.Have("101_rocket_unloaded") && Tools.Have("101_air_ballon"))
		{
			m_zoneFindRaft.Show();
		}
	}
	
}
