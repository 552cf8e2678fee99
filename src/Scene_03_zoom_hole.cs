/*
 * Zoom on the hole. Applying the mallet breaks the stone, sets "03_zoom_hole_destroy_stone" (which
 * hides m_layerStones in the catacomb) and reveals the iron. Finding the iron sets a mini-quest
 * flag and disables the zoom.
 */
using UnityEngine;

public class Scene_03_zoom_hole : ZoomSceneWide
{
	[SerializeField]
	private CompositionSequence m_animStoneDestroy;

	[SerializeField]
	private ActiveZone m_zoneApplyMallet;

	[SerializeField]
	private ActiveZone m_zoneFindToolIron;

	[SerializeField]
	private Sprite m_layerIron;

	public override void Awake()
	{
		base.Awake();
		m_zoneFindToolIron.Hide();
		m_animStoneDestroy.Stop();
	}
	
	public override void Start()
	{
		base.Start();
		ShowTipOnClick(m_zoneApplyMallet, new string[] { "03_zoom_hole_click" });
		AddApplyToolTask("03_mallet", m_zoneApplyMallet, delegate(Task task) {
			// The mallet is dropped first, on both the fresh and the complete path.
			InventoryPanel.instance.DropActiveTool(true,true);
			GameState.SetIfNot("03_zoom_hole_destroy_stone",true);
			m_zoneApplyMallet.Hide();
			if(!task.complete)
			{
				m_animStoneDestroy.Play();
				AudioSystem.PlaySound("03/03_hammer_wall_destroy");
				// On the fresh path the iron zone waits for the break animation; the complete path
				// rewinds and shows it at once.
				m_animStoneDestroy.onFinish += delegate(CompositionSequence finish) {
					m_zoneFindToolIron.Show();
				};
			}
			else
			{
				m_animStoneDestroy.Rewind();
				m_zoneFindToolIron.Show();
			}
			}, true);
		AddFindToolTask("03_iron", m_layerIron.gameObject, m_zoneFindToolIron, delegate(Task task) {
			GameState.Set("mq_03_iz_iron_need_to_open_iron",true);
			Disable();
		});
	}
}
