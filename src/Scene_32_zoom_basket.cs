/*
 * Runs the basket close-up. Finding the sekator opens the twigs zone, applying twigs weaves the
 * basket and reveals it, and picking it up disables the zoom. Its three flags are public so the
 * tree-house scene can mirror them in its own layers.
 */
using UnityEngine;

public class Scene_32_zoom_basket : ZoomSceneRound
{
	public const string GS_SEKATOR_BASKET_FOUNDED = "32_zoom_basket_sekator_finded";
	public const string GS_BASKET_REPAIRED = "32_zoom_basket_repaired";
	public const string GS_BASKET_PICKED = "32_zoom_basket_picked";

	[SerializeField] private ActiveZone m_zoneFindSekator;
	[SerializeField] private ActiveZone m_zoneUseTwigs;
	[SerializeField] private ActiveZone m_zoneFindBasket;

	[SerializeField] private Sprite m_layerSekator;
	[SerializeField] private CompositionSequence m_twigsAction4;
	[SerializeField] private CompositionSequence m_weaving2;

	override public void Awake()
	{
		base.Awake();
		Debug.Log("startLoc32_zoom_basket");
		m_zoneFindBasket.Hide();
		m_zoneUseTwigs.Hide();
		m_twigsAction4.Stop();
		m_weaving2.StopAndHide();
	}

	override public void Start()
	{
		base.Start();

		// Reset to false here. The bundle zoom sets it true when the twigs are first found, which
		// points the hint at the twigs zone.
		GameState.Set("mq_32_zoom_basket_need_to_use_twigs", false);
		GlobalHint.RegisterMiniQuestInfo(this.name, m_zoneUseTwigs.name, "mq_32_zoom_basket_need_to_use_twigs");

		ShowTipOnClick(m_zoneUseTwigs, new string[] { "32_basket_tip" });
		AddApplyToolTask("32_twings", m_zoneUseTwigs, delegate(Task task)
		{
			// Set before the animations, so any ValidateLayers call made meanwhile already treats
			// the basket as repaired and keeps the twigs zone hidden.
			GameState.SetIfNot(GS_BASKET_REPAIRED);
			m_zoneUseTwigs.Hide();
			if (!task.complete)
			{
				m_twigsAction4.Play();
				AudioSystem.PlaySound("32/32_pletem_korzinu");

				m_twigsAction4.onFinish += delegate(CompositionSequence fin)
				{
					m_weaving2.ShowAndPlay();
					AudioSystem.PlaySound("32/32_pletem_korzinu");

					m_weaving2.onFinish += delegate(CompositionSequence twings_ok)
					{
						GameState.SetIfNot(GS_BASKET_REPAIRED);
						m_zoneFindBasket.Show();

						ValidateLayers();
					};
				};
			}
			else
			{
				
				// The replay path skips both animations and leaves only the woven layer visible,
				// with the basket ready to find.
				m_twigsAction4.StopAndHide();
				
				m_weaving2.Show();
				
				m_weaving2.Rewind();
				m_weaving2.Rewind(true);

				
				m_zoneFindBasket.Show();
				GameState.SetIfNot(GS_BASKET_REPAIRED);
				ValidateLayers();
			}
		});

		AddFindToolTask("32_sekator", m_layerSekator.gameObject, m_zoneFindSekator, delegate(Task task)
		{
			GameState.SetIfNot(GS_SEKATOR_BASKET_FOUNDED);
			ValidateLayers();
		});

		AddFindToolTask("32_basket", m_zoneFindBasket, delegate (Task task)
		{
			GameState.SetIfNot(GS_BASKET_PICKED);
			Disable();
		});

		ValidateLayers();
	}

	override public void OnLeave()
	{
		base.OnLeave();
	}

	override public void ValidateLayers()
	{
		base.ValidateLayers();

		// The twigs zone appears only between finding the sekator and repairing the basket.
		if (GameState.Has(GS_SEKATOR_BASKET_FOUNDED) && !GameState.Has(GS_BASKET_REPAIRED))
		{
			m_zoneUseTwigs.Show();
		}
	}
}
