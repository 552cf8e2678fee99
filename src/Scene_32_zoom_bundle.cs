/*
 * Runs the bundle close-up, which the tree-house scene opens once the chair is placed. Applying
 * the sekator cuts the ribbon through two sequences and reveals the twigs. Finding the twigs
 * reveals the water can, and finding both closes the zoom one second later. ValidateLayers also
 * resets the sekator tool state once all three of its uses are flagged.
 */
using UnityEngine;

public class Scene_32_zoom_bundle : ZoomSceneWide
{
	public const string GS_TWINGS_FINDED = "32_zoom_bundle_twings_finded";
	public const string GS_WATER_CAN_FINDED = "32_zoom_bundle_water_can_finded";

	public const string GS_BUNDLE_SCISSORS_USED = "32_zoom_bundle_scissors_used";

	[SerializeField] private ActiveZone m_zoneFindTwings;
	[SerializeField] private ActiveZone m_zoneFindWaterCan;
	[SerializeField] private ActiveZone m_zoneUseSekator;

	[SerializeField] private Sprite m_layerTwings;
	[SerializeField] private Sprite m_layerWaterCan;
	[SerializeField] private CompositionSequence m_Lenta12;
	[SerializeField] private CompositionSequence m_Lenta21;

	override public void Awake()
	{
		base.Awake();

		m_zoneFindWaterCan.Hide();
		m_zoneFindTwings.Hide();
		m_Lenta12.Stop();
		m_Lenta21.Stop();
		Debug.Log("startLoc32_zoom_bundle");
	}

	override public void Start()
	{
		base.Start();

		ShowTipOnClick(m_zoneUseSekator, new string[]{"32_zoom_brushwood_tip"});
		AddApplyToolTask("32_sekator", m_zoneUseSekator, delegate (Task task)
		{
			// The flag is set before ValidateLayers so the three-flag sekator check there already
			// counts this use.
			GameState.SetIfNot(GS_BUNDLE_SCISSORS_USED);
			Debug.Log("secator_in_bundle_used");
			if (GenericPanel<InventoryPanel>.instance != null)
			{
				GenericPanel<InventoryPanel>.instance.DropActiveTool(true,true);
			}

			ValidateLayers();

			m_zoneUseSekator.Hide();

			// A fresh use plays Lenta12 and then Lenta21 before the twigs show. A replay rewinds
			// both and shows the twigs at once.
			if (!task.complete)
			{
				m_Lenta12.Play();
				AudioSystem.PlaySound("32/32_rejem_lentu");

				m_Lenta12.onFinish += delegate (CompositionSequence fin)
				{
					m_Lenta21.Play();
					AudioSystem.PlaySound("32/32_rejem_lentu");
					m_Lenta21.onFinish += delegate (CompositionSequence fin2)
					{
						m_zoneFindTwings.Show();
					};
				};
			}
			else
			{
				m_Lenta12.Rewind();
				m_Lenta12.Rewind(true);
				m_Lenta21.Rewind();
				m_Lenta21.Rewind(true);
				m_zoneFindTwings.Show();
			}
		}, true);

		AddFindToolTask("32_twings", m_layerTwings.gameObject, m_zoneFindTwings, delegate (Task task)
		{

			if (!task.complete)
			{
				// Only a fresh find switches the basket zoom's hint to its twigs zone.
				GameState.Set("mq_32_zoom_basket_need_to_use_twigs", true);
			}
			m_zoneFindWaterCan.Show();
			GameState.SetIfNot(GS_TWINGS_FINDED);
			ValidateLayers();
		});

		AddFindToolTask("32_water_can", m_layerWaterCan.gameObject, m_zoneFindWaterCan, delegate (Task task)
		{
			
			GameState.SetIfNot(GS_WATER_CAN_FINDED);
			ValidateLayers();
		});
	}

	override public void OnLeave()
	{
		base.OnLeave();
	}

	override public void ValidateLayers()
	{
		base.ValidateLayers();

		// Both finds are needed before the zoom is disabled, one second later via the timer.
		if (GameState.Has(GS_TWINGS_FINDED) && GameState.Has(GS_WATER_CAN_FINDED))
		{
			AddTimer(1f, delegate (Timer timer) 
			{
				Disable();
			});

		}

		// The sekator state becomes 0 once the bag, flowers and bundle uses are all flagged. The
		// flowers zoom runs the same check, so whichever use comes last triggers it.
		if (GameState.Has("30_bag_scissors_used") && GameState.Has("30_flowers_scissors_used") && GameState.Has(GS_BUNDLE_SCISSORS_USED))
		{
			Tools.Get("32_sekator").state = 0;
			InventoryPanel.Reload(true);
		}
	}
}
