/*
 * Runs the buoy close-up. Taking the lightbulb reveals the fish zone, and applying 07_fish puts
 * the fish on the buoy. m_toolIndex counts these two steps, and once it reaches 2, DoUpdate sets
 * 06_zoom_buoy_hidden and closes the zoom after 1 s. After the gaff has been used in the channel,
 * ValidateLayers shows the crow and the scoop-net zone. The scoop net leads to the key zone, which
 * gives 06_house_key, sets 06_zoom_buoy_destroyed for the channel's crow-away check and disables
 * this zoom.
 */
using UnityEngine;
using System;

public class Scene_06_zoom_buoy : ZoomSceneTall
{
	[SerializeField]
	private GameContainer m_layerLamp;

	[SerializeField]
	private GameContainer m_layerFeather;

	[SerializeField]
	private GameContainer m_layerFishbone;

	[SerializeField]
	private Sprite m_layerKey;

	[SerializeField]
	private Sprite m_layerFish;

	[SerializeField]
	private ActiveZone m_applyFish;

	[SerializeField]
	private ActiveZone m_takeLightBulb;

	[SerializeField]
	private ActiveZone m_zoneGetKey;

	[SerializeField]
	private ActiveZone m_zoneApplyScoopNet;
	
	[SerializeField]
	private DreamscopeRegion m_dreamscopeRegion;

	[SerializeField]
	private CompositionSequence m_scoopOn;
	[SerializeField]
	private CompositionSequence m_scoopOff;
	[SerializeField]
	private CompositionSequence m_crowIdle;

	/// <summary>
	/// An in-memory count of the steps done in this instance, raised by the lightbulb and fish
	/// handlers. It is not stored in GameState.
	/// </summary>
	private int m_toolIndex;

	public override void Awake()
	{
		base.Awake();

		m_crowIdle.StopAndHide();
		m_scoopOff.StopAndHide();
		m_scoopOn.StopAndHide();
		m_layerFish.Hide();
		m_zoneGetKey.Hide();
		m_zoneApplyScoopNet.Hide();
		m_dreamscopeRegion.Hide();

		m_applyFish.Hide();
	}

	public override void Start()
	{
		base.Start();
		GameState.Set("mq_06_zoom_buoy_need_apply_scoopnet", false);
		GlobalHint.RegisterMiniQuestInfo(this.name, m_zoneApplyScoopNet.name, "mq_06_zoom_buoy_need_apply_scoopnet");

		AddFindToolTask("06_lightbulb", m_layerLamp.gameObject, m_takeLightBulb, delegate(Task task)
		{
			m_toolIndex++;
			Debug.Log(m_toolIndex);
			
			m_applyFish.Show();
		});

		m_applyFish.onMouseClick += delegate (MouseResponder click) 
		{
			ShowTip("06_zoom_buoy_fishbone_click");
		};

		AddApplyToolTask("07_fish", m_applyFish, delegate(Task task)
		{
			GameState.SetIfNot("06_zoom_buoy_fish_applied");
			m_applyFish.Hide();
			
			m_layerFish.Show();

			if(!task.complete)
				AudioSystem.PlaySound("06/06_fish_put");

			GameState.SetIfNot("06_zoom_buoy_fish_on_buy");
			m_toolIndex++;
		}, false);

		ShowTipOnClick(m_zoneApplyScoopNet, "06_zoom_buoy_crow_click");

		AddApplyToolTask("07_scoopnet", m_zoneApplyScoopNet, delegate(Task task)
		{
			GameState.SetIfNot("06_scoopnet_applied");
			m_zoneApplyScoopNet.Hide();
			if (!task.complete)
			{
				m_scoopOn.ShowAndPlay();
				AudioSystem.PlaySound("06/06_catch_crow");
				m_zoneGetKey.Show();
			}
			else
			{
				m_scoopOn.Rewind(true);
				m_scoopOn.Show();
				m_zoneGetKey.Show();
			}
		}, false);

		AddTriggerTask(m_zoneGetKey, delegate(Task task)
		{
			m_scoopOn.StopAndHide();
			AudioSystem.PlaySound("06/06_pick_key");
			m_scoopOff.ShowAndPlay();
			m_layerKey.Hide();
			// Set here and again in the ToolFoundScreen callback. The channel scene's crow-away
			// check needs this flag together with the key.
			GameState.Set("06_zoom_buoy_destroyed");

			Disable();

			ToolFoundScreen.Show(Tools.Add("06_house_key"), delegate(ToolFoundScreen tfs)
			{
				InventoryPanel.Reload(true);
				GameState.Set("06_zoom_buoy_destroyed");
			});
		},Cursor.Type.HandAnimated);

		ValidateLayers();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// The flag is set before the timer starts, so the close is scheduled only once. For
		// example, the lightbulb makes the count 1, the fish makes it 2, and Close runs 1 s later.
		if (m_toolIndex == 2 && !GameState.Has("06_zoom_buoy_hidden"))
		{
			GameState.SetIfNot("06_zoom_buoy_hidden");
			AddTimer(1f,delegate(Timer timer) 
			{
				Close(this);
			});
		}
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();

		if (GameState.Has("06_chanell_gaff_used"))
		{
			m_dreamscopeRegion.Show();
			m_crowIdle.ShowAndPlay();
			m_layerFish.Hide();

			// The scoop-net zone stays visible only until the net has been applied.
			m_zoneApplyScoopNet.visible = !GameState.Has("06_scoopnet_applied");
		}

		// Shows the fish zone again when the lightbulb is already held but the fish has not been
		// placed.
		if (Tools.Have("06_lightbulb") && !GameState.Has("06_zoom_buoy_fish_on_buy"))
		{
			m_applyFish.Show();
		}

		Dreamscope.ShowChargedIfNeeded(this);
	}
}
