/*
 * Runs a close-up of a bag. Clicking the cut zone shows a tip, and applying the 32_sekator tool
 * cuts the bag open. The cut reveals green leaves to collect, and collecting them disables the
 * zoom. Each handler writes its progress to GameState, so ValidateLayers can rebuild the same
 * state.
 */
using UnityEngine;

public class Scene_33_zoom_bag : ZoomSceneRound
{
	// static
	public const string GS_BAG_SCISSORS_USED = "30_bag_scissors_used";

	[SerializeField] private ActiveZone m_zoneFindLeaves;
	[SerializeField] private ActiveZone m_zoneUsedSekator;

	[SerializeField] private Sprite m_layerLeaves;

	[SerializeField] private CompositionSequence m_Nognici1;
	
	// ################################################
	// scene methods

	// awake
	public override void Awake()
	{
		base.Awake();

		// Hides
		m_zoneFindLeaves.Hide();
		m_layerLeaves.Hide();

		m_Nognici1.Stop();
		
		Debug.Log("startLoc33_zoom_bag");
	}
	
	// start
	public override void Start()
	{
		base.Start();

		// 1-st show tip
		ShowTipOnClick(m_zoneUsedSekator, "33_bag_tip");

		// 2-nd use sekator
		AddApplyToolTask("32_sekator", m_zoneUsedSekator, delegate(Task task)
		{
			GameState.SetIfNot(GS_BAG_SCISSORS_USED);
			Debug.Log("secator_in_bag_used");

			if(null != InventoryPanel.instance){
				InventoryPanel.instance.DropActiveTool(true);
			}

			m_zoneUsedSekator.Hide();
			// If the task is already complete, the sequence jumps to its end and the leaves appear
			// at once. Otherwise the cut plays with sound, and the leaves appear only when it
			// finishes.
			if(false == task.complete){
				m_Nognici1.Play();
				AudioSystem.PlaySound("33/33_cut_bag");
				m_Nognici1.onFinish += delegate(CompositionSequence fin)
				{
					m_layerLeaves.Show();
					m_zoneFindLeaves.Show();
					ValidateLayers();
				};
			}else{
				m_Nognici1.Rewind(false);
				m_Nognici1.Rewind(true);
				m_layerLeaves.Show();
				m_zoneFindLeaves.Show();
				ValidateLayers();
			}
		}, true);

		// 3-rd find zelen
		AddFindToolTask("33_green_leaves", m_layerLeaves.gameObject, m_zoneFindLeaves, delegate(Task task)
		{
			Disable();
		});
	}

	public override void OnLeave()
	{
		base.OnLeave();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();

		// The sekator tool is set to state 0 and the inventory reloaded only when all three
		// scissors flags are set: this scene's flag and the two flags from other scenes.
		if(GameState.Has(GS_BAG_SCISSORS_USED) && GameState.Has("30_flowers_scissors_used") && GameState.Has("32_zoom_bundle_scissors_used"))
		{
			Tools.Get("32_sekator").state = 0;
			InventoryPanel.Reload();
		}
	}
}
