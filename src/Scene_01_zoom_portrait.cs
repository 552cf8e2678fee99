/*
 * Runs a lock with three keyholes. Applying "02_red_key", "01_green_key" or "02_blue_key" shows
 * that key in its hole and a zone to turn it. Turning a key swaps it for an open-lock layer and
 * sets a per-key flag. When all three turn flags exist, they are removed,
 * "01_zoom_portrait_keys_win" is set, and the scene disables itself after a 0.3 timer. Keys can be
 * inserted and turned in any order.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_01_zoom_portrait : ZoomSceneTall
{
	public const string 			GS_RED_KEY_APPLYED	  		= "01_zoom_portret_red_key_applyed";		// Красный ключ вставлен - true = звезда найдена
	public const string 			GS_GREEN_KEY_APPLYED 		= "01_zoom_portret_green_key_applyed";		// Зеленый ключ вставлен - true = звезда найдена
	public const string 			GS_BLUE_KEY_APPLYED 			= "01_zoom_portret_blue_key_applyed";		// Синий ключ вставлен - true = звезда найдена

	[SerializeField] private ActiveZone m_zoneBlueKey; 
	[SerializeField] private ActiveZone m_zoneRedKey; 
	[SerializeField] private ActiveZone m_zoneGreenKey; 
	
	[SerializeField] private ActiveZone m_zoneClickRedKey; 
	[SerializeField] private ActiveZone m_zoneClickGreenKey; 
	[SerializeField] private ActiveZone m_zoneClickBlueKey; 

	[SerializeField]
	private List<GameContainer>				m_layerKeys = new List<GameContainer>();	//Слой с ключами - Подсказка номер - 0  - 1 - 2

	[SerializeField]
	private List<GameContainer>				m_layerKeysOpen = new List<GameContainer>();	//Слой с пустыми замками - Подсказка номер -0 - 1 - 2
	
	public override void Awake()
	{
		base.Awake();
		HideKeys(m_layerKeys);
		HideKeys(m_layerKeysOpen);
		m_zoneClickRedKey.Hide();
		m_zoneClickGreenKey.Hide();
		m_zoneClickBlueKey.Hide();
	}
	
	public override void Start()
	{
		base.Start();

		ShowTipOnClick(m_zoneRedKey, "01_zoom_picter_click_keyhole");

		AddApplyToolTask("02_red_key", m_zoneRedKey, delegate(Task task)
		{
			if(!task.complete)
			{
				AudioSystem.PlaySound("01/01_key_insert", false);
			}
			
			m_zoneRedKey.Hide();
			m_layerKeys[0].Show();
			GameState.SetIfNot(GS_RED_KEY_APPLYED);
			m_zoneClickRedKey.Show();
		}, false);
		
		ShowTipOnClick(m_zoneBlueKey, "01_zoom_picter_click_keyhole");
		
		AddApplyToolTask("02_blue_key", m_zoneBlueKey, delegate(Task task)
		{
			if(!task.complete)
			{
				AudioSystem.PlaySound("01/01_key_insert", false);
			}
			
			m_zoneBlueKey.Hide();
			m_layerKeys[2].Show();
			GameState.SetIfNot(GS_BLUE_KEY_APPLYED);
			m_zoneClickBlueKey.Show();
		}, false);
		
		ShowTipOnClick(m_zoneGreenKey, "01_zoom_picter_click_keyhole");

		AddApplyToolTask("01_green_key", m_zoneGreenKey, delegate(Task task)
		{
			if(!task.complete)
			{
				AudioSystem.PlaySound("01/01_key_insert", false);
			}
			
			m_zoneGreenKey.Hide();
			m_layerKeys[1].Show();
			GameState.SetIfNot(GS_GREEN_KEY_APPLYED);
			m_zoneClickGreenKey.Show();
		}, false);
		
		// The index and flag name must match the colour of the zone: red 0, green 1, blue 2.
		SetTriger(m_zoneClickRedKey, 0, "red_key_open");
		SetTriger(m_zoneClickGreenKey, 1, "green_key_open");
		SetTriger(m_zoneClickBlueKey, 2, "blue_key_open");
	}
	private void ShowKeys(List<GameContainer> keys)
	{
		foreach (var item in keys)
		{
			item.Show();
		}
	}
	private void HideKeys(List<GameContainer> keys)
	{
		foreach (var item in keys)
		{
			item.Hide();
		}
	}

	/// <summary>
	/// Registers the turn trigger for one key. The closure keeps key, index and state, so each zone
	/// drives only its own layers and flag.
	/// </summary>
	private void SetTriger(ActiveZone key,int index, string state)
	{
		AddTriggerTask(key, delegate (Task task)
		{
			if(!task.complete)
			{
				AudioSystem.PlaySound("01/01_key_turn", false);
			}

			Debug.Log(index);
			key.Hide();
			m_layerKeysOpen[index].Show();
			m_layerKeys[index].Hide();
			GameState.SetIfNot(state, true);

			// Example: turning red, then blue, leaves two flags set and nothing more happens. The
			// green turn then finds all three flags, clears them and sets the single win flag.
			if(GameState.Has("red_key_open") && GameState.Has("green_key_open") && GameState.Has("blue_key_open"))
			{
				GameState.Remove("red_key_open");
				GameState.Remove("green_key_open");
				GameState.Remove("blue_key_open");
				GameState.Set("01_zoom_portrait_keys_win");
				AddTimer(0.3f, (Timer t) =>
				{
					Disable();
				});
			}
			
		}, Cursor.Type.HandAnimated);
	}


}
