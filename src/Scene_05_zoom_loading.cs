/*
 * Drives a charging machine through a fixed chain of steps. Applying "05_fish" plays an insert
 * animation and reveals the open zone. Opening the panel reveals the connect zone, connecting the
 * wires reveals the changer, and cranking the changer runs the charge and lamp animations, sets
 * GS_MACHINE_ON and reveals the charged fish. Each step's task handles both a fresh play and a
 * task.complete replay, and the replay path jumps straight to the end state. Before the wires are
 * connected, a fake charger plays a crank animation and then comes back. Picking up the charged
 * fish disables the scene.
 */
using UnityEngine;

public class Scene_05_zoom_loading : ZoomSceneWide {

	public const string GS_FISH_APPLY = "05_zoom_loading_fish_apply";
	public const string GS_CONNECTORS_IN = "05_zoom_loading_connectors_in";
	public const string GS_MACHINE_ON = "05_zoom_loading_machine_on";
	
	[SerializeField] GameElement m_layerFish;
	[SerializeField] Sprite m_layerFish_Solution;
	[SerializeField] Sprite m_schemeFish;
	[SerializeField] ActiveZone m_zoneApplyFish;
	[SerializeField] ActiveZone m_zoneClickToConnect;
	[SerializeField] ActiveZone m_zoneChargerFake;
	[SerializeField] ActiveZone m_zoneClickToChanger;
	[SerializeField] ActiveZone m_zoneFindFish;
	[SerializeField] ActiveZone m_zoneClickToOpen;
	[SerializeField] ActiveZone m_zoneClickTip;
	[SerializeField] ActiveZone m_zonePostcard;
	[SerializeField] CompositionSequence m_animFishIncerting;
	[SerializeField] CompositionSequence m_animChardgingAcnion_1;
	[SerializeField] CompositionSequence m_animChardgingAcnion_2;
	[SerializeField] CompositionSequence m_animLampLight;
	[SerializeField] CompositionSequence m_animOpen;

	private bool m_flagFaiklAnim = false;

		public override void Awake ()
		{
				base.Awake ();
				m_animChardgingAcnion_1.Stop ();
				m_animChardgingAcnion_2.StopAndHide ();
				m_animFishIncerting.StopAndHide ();
				m_animLampLight.StopAndHide ();
				m_animOpen.StopAndHide ();

				m_layerFish_Solution.Hide ();
				m_zoneClickToConnect.Hide ();
				m_zoneChargerFake.cursor = Cursor.Type.HandAnimated;
				m_zoneClickToChanger.cursor = Cursor.Type.HandAnimated;
				m_zoneClickToChanger.Hide ();
				m_zoneFindFish.Hide ();
				m_zoneClickToOpen.Hide();
				m_zoneClickTip.Hide();

		}
		public override void Start ()
		{						
				base.Start ();

				ShowTipOnClick (m_zoneClickTip, "05_zone_loading_fish_connected");
				ShowTipOnClick (m_zoneApplyFish, "05_zone_loading_click");

				// Applying the fish sets GS_FISH_APPLY at once. On a fresh play the open zone and
				// its tip wait for the insert animation to finish; on a replay the animation is
				// rewound and the open zone shown directly.
				AddApplyToolTask ("05_fish", m_zoneApplyFish, task => {
						GameState.SetIfNot (GS_FISH_APPLY);
						m_zoneApplyFish.Hide ();
						if (!task.complete) {
							m_animFishIncerting.ShowAndPlay ();
							AudioSystem.PlaySound("05/05_insert_fish");							
							m_animFishIncerting.onFinish += finish => {
								m_zoneClickToOpen.Show();
								ShowTip("05_zone_loading_fish_insert");
							};
						} else {
							m_animFishIncerting.Show ();
							m_animFishIncerting.Rewind (false);
							m_animFishIncerting.Rewind (true);
							m_zoneClickToOpen.Show();

						}

						}, false);

				AddTriggerTask (m_zoneClickToOpen, task => {
					if (!task.complete) {
						m_zoneClickToOpen.Hide ();
						m_animOpen.ShowAndPlay ();
						AudioSystem.PlaySound("05/05_fish_shitok_open");							
						m_animOpen.onFinish += finish => {
							m_zoneClickToConnect.Show ();
						};
					} else {
						m_zoneClickToOpen.Hide ();
						m_animOpen.Show ();
						m_animOpen.Rewind(true);
						m_zoneClickToConnect.Show ();
				}}, Cursor.Type.HandAnimated);

						// Connecting swaps the fake charger for the real changer zone and the tip
						// zone, and shows the second charging animation rewound. Only a fresh play
						// adds the sound and the tip.
						AddTriggerTask (m_zoneClickToConnect, task => {
						if (!task.complete) {
						GameState.SetIfNot (GS_CONNECTORS_IN);
						m_zoneChargerFake.Hide ();
						m_zoneClickToChanger.Show ();
						m_zoneClickToConnect.Hide ();
						m_zoneClickTip.Show();
						AudioSystem.PlaySound("05/05_wires_connected");
						m_animChardgingAcnion_1.Hide ();
						m_animChardgingAcnion_2.Show ();
						m_animChardgingAcnion_2.Rewind (true);
						m_zoneClickToChanger.Show ();
						ShowTip ("05_zone_loading_fish_connected");
				} else {
						GameState.SetIfNot (GS_CONNECTORS_IN);
						m_zoneChargerFake.Hide ();
						m_zoneClickToChanger.Show ();
						m_zoneClickToConnect.Hide ();
						m_zoneClickTip.Show();
						m_animChardgingAcnion_1.Hide ();
						m_animChardgingAcnion_2.Show ();
						m_animChardgingAcnion_2.Rewind (true);
				}}, Cursor.Type.HandAnimated);

						// GS_MACHINE_ON is set inside onFinish, so on a fresh play the charged
						// fish zone appears only after the second charging animation ends.
						AddTriggerTask (m_zoneClickToChanger, task => {	
						if (!task.complete) {
							m_zoneClickToChanger.Hide ();
							m_zoneChargerFake.Hide ();
							m_zoneClickTip.Hide();
							m_animChardgingAcnion_2.Play ();	
							AudioSystem.PlaySound("05/05_koleso_rotate_2");														
							m_animLampLight.ShowAndPlay ();								
							m_animChardgingAcnion_2.onFinish += finish => {
								GameState.SetIfNot (GS_MACHINE_ON, true);
								m_zoneFindFish.Show ();
							};
						} else {
							m_zoneClickToChanger.Hide ();
							m_zoneChargerFake.Hide ();
							m_zoneClickTip.Hide();
							GameState.SetIfNot (GS_MACHINE_ON, true);
							m_zoneFindFish.Show ();
				}});
							
								
	
						// The fake charger hides itself while the first crank animation plays and
						// shows itself again when that animation finishes. This keeps it from
						// being clicked again mid-animation.
						m_zoneChargerFake.onMouseClick += (MouseResponder click) => {
						m_zoneChargerFake.Hide ();
						m_zoneClickTip.Hide ();
						m_animChardgingAcnion_1.Play ();	
						AudioSystem.PlaySound("05/05_koleso_rotate");

						m_animChardgingAcnion_1.onFinish += finish => {
							m_zoneChargerFake.Show ();	
						};
				};

					// Taking the charged fish sets "mq_04_need_to_apply_fish" only when
					// "04_hose_applied" is held and "04_mg_fish_fish_applied" is not. Either way
					// the scene is then disabled.
					AddFindToolTask ("05_charged_fish", m_layerFish.gameObject, m_zoneFindFish, task => {
					if (GameState.Has("04_hose_applied") && !GameState.Has("04_mg_fish_fish_applied")) {
						GameState.Set("mq_04_need_to_apply_fish", true);
					}
					Disable();
				});			

					// The postcard shows the solution sprite only while no inventory tool is
					// active.
					m_zonePostcard.onMouseClick += (MouseResponder click) => {
					if (InventoryPanel.instance.activeTool == null) {
						ShowPostCard(m_layerFish_Solution);
					}
				};

					ValidateLayers ();
		}


		/// <summary>
		/// When GS_MACHINE_ON is saved, this restores the lit lamp, hides the charger and tip zones
		/// and reveals the charged fish zone.
		/// </summary>
		public override void ValidateLayers ()
		{
				base.ValidateLayers();
				if (GameState.Has (GS_MACHINE_ON)) {
						m_animLampLight.Show ();
						m_animLampLight.Rewind (true);
						m_zoneClickToChanger.Hide ();
						m_zoneChargerFake.Hide ();
						m_zoneClickTip.Hide ();
						m_zoneFindFish.Show ();
				}
		}

}
