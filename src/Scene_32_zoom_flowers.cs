/*
 * Runs the flower close-up: applying the sekator cuts the branch, grants rose petals and disables
 * the zoom. This happens after the cut animation on a fresh use, or immediately on a replay.
 */
using UnityEngine;

public class Scene_32_zoom_flowers : ZoomSceneRound
{
	public const string GS_FLOWERS_SCISSORS_USED = "30_flowers_scissors_used";

	[SerializeField] private ActiveZone m_zoneUseSekator;
	[SerializeField] private CompositionSequence m_Korni1;

	override public void Awake()
	{
		base.Awake();
		Debug.Log("startLoc32_zoom_flowers");
		m_Korni1.Stop();
	}

	override public void Start()
	{
		base.Start();

		ShowTipOnClick(m_zoneUseSekator, new string[]{"32_flowers_tip"});
		AddApplyToolTask("32_sekator", m_zoneUseSekator, delegate (Task task)
		{
			// The flag is set first so the ValidateLayers call at the end, which runs before the
			// animation finishes, already sees this use.
			GameState.SetIfNot(GS_FLOWERS_SCISSORS_USED);

			if (GenericPanel<InventoryPanel>.instance != null)
			{
				GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
			}			

			if (!task.complete)
			{

				m_Korni1.Play();
				AudioSystem.PlaySound("32/32_cut_the_branch");

				m_Korni1.onFinish += delegate (CompositionSequence fin)
				{
					ToolFoundScreen.Show(Tools.Add("32_rose_petals"), null);
					InventoryPanel.Reload(true);
					Disable();
				};
			}
			else
			{
				ToolFoundScreen.Show(Tools.Add("32_rose_petals"), null);
				InventoryPanel.Reload(true);
				Disable();
			}

			ValidateLayers();
		}, true);
	}

	override public void OnLeave()
	{
		base.OnLeave();
	}

	override public void ValidateLayers()
	{
		base.ValidateLayers();

		// This is the same three-flag check as in the bundle zoom, so the sekator state is reset
		// here if the flowers are the last of the three uses.
		if (GameState.Has("30_bag_scissors_used") && GameState.Has(GS_FLOWERS_SCISSORS_USED)  && GameState.Has(Scene_32_zoom_bundle.GS_BUNDLE_SCISSORS_USED))
		{
			Tools.Get("32_sekator").state = 0;
			InventoryPanel.Reload(true);
		}
	}
}
