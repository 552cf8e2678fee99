/*
 * Gunpowder bag zoom in two steps. Applying the machete cuts the bag and then reveals the scoop
 * zone, and applying the scoop yields the gunpowder-scoop tool and closes the zoom. Each callback
 * animates when task.complete is false and waits for the animation's onFinish. Otherwise it jumps
 * to the end frame and continues at once.
 */
using UnityEngine;

public class Scene_13_zoom_powderbag : ZoomSceneTall {

	public const string GS_MACHETE_CUT_BAG = "13_machete_cut_bag";

	[SerializeField] private ActiveZone m_zoneUseMachete;
	[SerializeField] private ActiveZone m_zoneUseSovok;

	[SerializeField] private CompositionSequence m_Machete2;
	[SerializeField] private CompositionSequence m_sovok1;

	public override void Awake ()
	{
		base.Awake ();
		Debug.Log ("startLoc13_zoom_powderbag");
		// The scoop zone stays hidden until the machete step has run.
		m_zoneUseSovok.Hide ();
		m_Machete2.StopAndHide ();
		m_sovok1.StopAndHide ();
	}

	public override void Start ()
	{
		base.Start ();

		ShowTipOnClick (m_zoneUseMachete, "13_meshok_tip");

		AddApplyToolTask ("14_machete", m_zoneUseMachete, (task) => {
			if(InventoryPanel.instance != null){
				// Both branches drop the active tool, hide the machete zone and set the cut flag
				// before branching.
				InventoryPanel.instance.DropActiveTool(true, true);
			}
			m_zoneUseMachete.Hide ();
			GameState.SetIfNot (GS_MACHETE_CUT_BAG);
			if (!task.complete) {
				m_Machete2.ShowAndPlay();
				PlaySound ("13/13_cut_the_bag");
				m_Machete2.onFinish += (fin) => {
					m_zoneUseSovok.Show ();
				};
			} else {
				m_Machete2.Show();
				m_Machete2.Rewind(false);
				m_Machete2.Rewind(true);
				m_zoneUseSovok.Show ();
			}
		}, true);

		ShowTipOnClick (m_zoneUseSovok, "13_gunpowder_bag_click");

			AddApplyToolTask ("20_scoop", m_zoneUseSovok, (task) => {
				if (!task.complete) {
					m_sovok1.ShowAndPlay();
					PlaySound ("13/13_use_scoop");
					m_sovok1.onFinish += (fin)=>{
						ToolFoundScreen.Show (Tools.Add ("13_scoop_gunpowder"));
						InventoryPanel.Reload (true);
						Disable ();
					};
				} else {
					m_sovok1.Show();
					m_sovok1.Rewind(true);
					ToolFoundScreen.Show (Tools.Add ("13_scoop_gunpowder"));
					InventoryPanel.Reload (true);
					Disable ();
				}
			}, false);
		}

	public override void OnLeave ()
	{
		base.OnLeave ();
	}

	public override void ValidateLayers ()
	{
		base.ValidateLayers ();
	}

}
