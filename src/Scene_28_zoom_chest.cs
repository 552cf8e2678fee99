/*
 * A chest zoom with a chain of steps. Inserting the 26_skull tool shows the sign and the open
 * zone, opening the chest reveals the map, and taking the map reveals two clamps. Each step sets a
 * game-state flag, and the location scene reads the skull and opened flags to redraw its chest.
 * The zoom disables itself once the map and both clamps are found.
 */
using UnityEngine;

public class Scene_28_zoom_chest : ZoomSceneWide	// zoom view
{
	[SerializeField] private ActiveZone m_zoneFindMap;
	[SerializeField] private ActiveZone m_zoneSignUse;
	[SerializeField] private ActiveZone m_zoneFindClamp2;
	[SerializeField] private ActiveZone m_zoneChestOpen;
	[SerializeField] private ActiveZone m_zoneFindClamp3;
	
	[SerializeField] private Sprite m_layerClosed;
	[SerializeField] private Sprite m_layerMap;
	[SerializeField] private Sprite m_layerSign;
	[SerializeField] private Sprite m_layerClamp2;
	[SerializeField] private Sprite m_layerClamp3;

	public const string GS_MAP_CHEST_FIND = "28_chest_map_find";
	public const string GS_CHEST_OPENED = "28_chest_opened";
	public const string GS_CHEST_SKULL_INSERTED = "28_chest_skull_inserted";
	public const string GS_CLAMP_2_CHEST_FIND = "28_chest_clamp_2_find";
	public const string GS_CLAMP_3_CHEST_FIND = "28_chest_clamp_3_find";

	public override void Awake()
	{
		base.Awake();
		m_layerSign.Hide();
		m_zoneFindMap.Hide();
		m_zoneFindClamp2.Hide();
		m_zoneFindClamp3.Hide();
		m_zoneChestOpen.Hide();
		Debug.Log ("startLoc28zoomchest");
	}

	public override void Start()
	{
		base.Start();
		ShowTipOnClick(m_zoneSignUse, "28_chest_need_sign");
		// Both branches show the open zone. Only a fresh insertion plays the sound.
		AddApplyToolTask("26_skull", m_zoneSignUse, 
		                 delegate(Task task)
		 {			
			GameState.SetIfNot(GS_CHEST_SKULL_INSERTED);
			m_zoneSignUse.Hide();
			m_layerSign.Show();
				
			if(!task.complete) 
			{
				AudioSystem.PlaySound("28/28_skull_insert");
				m_zoneChestOpen.Show();
			}
			else
			{
				m_zoneChestOpen.Show();
			}
		});
		
		AddTriggerTask(m_zoneChestOpen, 

		               delegate(Task task) {
			// Hides the closed lid and the sign together, so the sign shows only between insertion
			// and opening.
			GameState.SetIfNot(GS_CHEST_OPENED);
			if(!task.complete) 
			{
				AudioSystem.PlaySound("28/28_chest_open");
			}
			m_zoneChestOpen.Hide();
			m_layerClosed.Hide();
			m_layerSign.Hide();
			m_zoneFindMap.Show();
		});

		AddFindToolTask("28_clamp#2", m_layerClamp2.gameObject, m_zoneFindClamp2,
		                delegate(Task task) 
		                {
			GameState.SetIfNot(GS_CLAMP_2_CHEST_FIND);
			ValidateLayers();
		});
		
		AddFindToolTask("28_clamp#3", m_layerClamp3.gameObject, m_zoneFindClamp3,
		                delegate(Task task) 
		                {
			GameState.SetIfNot(GS_CLAMP_3_CHEST_FIND);
			ValidateLayers();
		});
		
		// The clamp zones stay hidden until this map pickup, so the clamps can be found only after
		// the map.
		AddFindToolTask("28_map", m_layerMap.gameObject, m_zoneFindMap,
		                delegate(Task task) 
		                {
			GameState.SetIfNot(GS_MAP_CHEST_FIND);
			m_zoneFindClamp2.Show();
			m_zoneFindClamp3.Show();
			ValidateLayers();
		});
	}
	
	public override void OnLeave()
	{
		base.OnLeave();
	}
	
	public override void ValidateLayers()
	{
		base.ValidateLayers();

		// All three flags are needed. For example, with the map and clamp 2 found but not clamp 3,
		// the zoom stays active.
		if(GameState.Has(GS_CLAMP_2_CHEST_FIND) && GameState.Has(GS_MAP_CHEST_FIND) && GameState.Has(GS_CLAMP_3_CHEST_FIND))
		{
			Disable ();
		}

	}

}
