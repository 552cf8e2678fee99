/*
 * Runs a zoomed puzzle around a fish door. The player opens two latches, fixes each with the
 * "04_needles" tool, opens the door, takes the wrench and then the fish, and then the scene
 * disables itself. Latch progress lives in GameState: the "_latch" key is held while a latch is
 * open and waiting for a needle, and the "_latch_complite" key is held once a needle is in.
 * Clicking the action zone closes any open, unfixed latch again, rattles the door and shows the
 * tip held in tip_name. ValidateLayers runs last in Start and reapplies open latches from saved
 * state.
 */
using UnityEngine;

public class Scene_05_zoom_fish : ZoomSceneWide {

		public const string WRENCH_PICKED = "05_location_wrench_picked";
		public const string FISH_PICKED = "05_location_fish_picked";

		[SerializeField] Sprite m_layerSpicaLeft;
		[SerializeField] Sprite m_layerSpicaRight;
		[SerializeField] Sprite m_wrench;
		[SerializeField] Sprite m_wrenchShadow;
		[SerializeField] Sprite m_fishSolSmall;
		[SerializeField] Sprite m_fishSolBig;
		[SerializeField] Sprite m_fish;
		[SerializeField] ActiveZone m_zoneFindFish;
		[SerializeField] ActiveZone m_zoneClickLatchLeft;
		[SerializeField] ActiveZone m_zoneClickLatchRight;
		[SerializeField] ActiveZone m_zoneApplySpicaLeft;
		[SerializeField] ActiveZone m_zoneApplySpicaRight;
		[SerializeField] ActiveZone m_zoneClickForAction;
		[SerializeField] ActiveZone m_zoneOpenDoor;
		[SerializeField] ActiveZone m_zoneFindWrench;
		[SerializeField] CompositionSequence m_animOpenDoor;
		[SerializeField] CompositionSequence m_animActionDoor;
    	[SerializeField] CompositionSequence m_animLathLeft;
		[SerializeField] CompositionSequence m_animLatchRight;
		
		/// <summary>
		/// Key of the tip that the action zone shows. Latch clicks switch it to the "_lock"
		/// variant, and the action handler resets it to the default right after showing it.
		/// </summary>
		string tip_name = "05_zoom_fish_click";

			/// <summary>
			/// Hides the solution layers, the door animation and every zone that later steps
			/// reveal, so a scene that opens with no progress shows only the two latches and the
			/// action zone.
			/// </summary>
			public override void Awake ()
			{
					base.Awake ();
					m_returnLocationID = "05_workshop";

					m_layerSpicaLeft.Hide ();
					m_layerSpicaRight.Hide ();
					m_fishSolBig.Hide ();
					m_fishSolSmall.Hide ();
					m_animOpenDoor.StopAndHide ();
					m_animActionDoor.Stop ();
					m_animLathLeft.Stop ();
					m_animLatchRight.Stop ();
					m_zoneFindFish.Hide ();
					m_zoneFindWrench.Hide ();
					m_zoneApplySpicaLeft.Hide ();
					m_zoneApplySpicaRight.Hide ();
					m_zoneOpenDoor.Hide ();

				m_zoneClickLatchLeft.cursor = Cursor.Type.HandAnimated;
				m_zoneClickLatchRight.cursor = Cursor.Type.HandAnimated;
				m_zoneClickForAction.cursor = Cursor.Type.HandAnimated;

			}

			public override void Start ()
			{
					base.Start ();
	

					// Rattling the door undoes any latch that is open but not yet fixed. It plays
					// that latch animation backwards, clears its key and puts the latch click zone
					// back. Example: with the left latch open, one click closes it, shows
					// "05_zoom_fish_click_lock" and then sets tip_name back to
					// "05_zoom_fish_click".
					m_zoneClickForAction.onMouseClick += (MouseResponder click) => {
						if(GameState.Has("05_zoom_fish_left_latch")){
							GameState.Remove("05_zoom_fish_left_latch");
							m_animLathLeft.PlayBackwards();
							AudioSystem.PlaySound("05/05_zashelka_closed_1");
							m_zoneClickLatchLeft.Show();
							m_zoneApplySpicaLeft.Hide();
							tip_name = "05_zoom_fish_click_lock";
						}

						if(GameState.Has("05_zoom_fish_right_latch")){
							GameState.Remove("05_zoom_fish_right_latch");
							m_animLatchRight.PlayBackwards();
							AudioSystem.PlaySound("05/05_zashelka_closed");
							m_zoneApplySpicaRight.Hide();
							m_zoneClickLatchRight.Show();
							tip_name = "05_zoom_fish_click_lock";
						}

						ShowTip(tip_name);
						tip_name = "05_zoom_fish_click";

						m_animActionDoor.Play();
						AudioSystem.PlaySound("05/05_closed_fish_door");
				

					};

					// Opening the left latch swaps its click zone for the needle zone. The Has
					// check means a second click does nothing while the latch is already open.
					m_zoneClickLatchLeft.onMouseClick += (MouseResponder click) => {
						if(!GameState.Has("05_zoom_fish_left_latch")){
							GameState.SetIfNot("05_zoom_fish_left_latch");
							m_zoneClickLatchLeft.Hide();
							m_zoneApplySpicaLeft.Show();
							m_animLathLeft.Play();
							AudioSystem.PlaySound("05/05_zashelka_open");
							tip_name = "05_zoom_fish_click_lock";
						}
					};

					m_zoneClickLatchRight.onMouseClick += (MouseResponder click) => {
						if(!GameState.Has("05_zoom_fish_right_latch")){
							GameState.SetIfNot("05_zoom_fish_right_latch");
							m_zoneClickLatchRight.Hide();
							m_zoneApplySpicaRight.Show();
							m_animLatchRight.Play();
							AudioSystem.PlaySound("05/05_zashelka_open");
							tip_name = "05_zoom_fish_click_lock";
						}
					};

					// A needle in the left latch hides its zones and shows the needle layer. The
					// insert sound plays only when task.complete is false. The open-latch key is
					// removed only when SetIfNot returns true for the "_complite" key. Once the
					// right latch is also complete, the needles tool state is set to 0, the
					// inventory reloads, and the action zone gives way to the door zone.
					AddApplyToolTask("04_needles", m_zoneApplySpicaLeft, (Task task) => {
						m_zoneApplySpicaLeft.Hide();
						m_zoneClickLatchLeft.Hide();

						if (!task.complete){
							AudioSystem.PlaySound("05/05_spica_insert");							
						}
						
						m_layerSpicaLeft.Show ();
						m_animLathLeft.Rewind(true);
						if(GameState.SetIfNot("05_zoom_fish_left_latch_complite")){
							GameState.Remove("05_zoom_fish_left_latch");
						}
						if(GameState.Has("05_zoom_fish_right_latch_complite")){
							Tools.Get("04_needles").state = 0;
							InventoryPanel.Reload();
							m_zoneClickForAction.Hide();
							m_zoneOpenDoor.Show();
							m_zoneClickForAction.Hide();
						}
					}, true);

					// This mirrors the left needle task with the sides swapped. Whichever latch is
					// fixed second triggers the tool reset and reveals the door.
					AddApplyToolTask("04_needles", m_zoneApplySpicaRight, (Task task) => {
						m_zoneApplySpicaRight.Hide();
						m_zoneClickLatchRight.Hide();

						if (!task.complete){
							AudioSystem.PlaySound("05/05_spica_insert");							
						}

						m_layerSpicaRight.Show ();
						m_animLatchRight.Rewind(true);
						if(GameState.SetIfNot("05_zoom_fish_right_latch_complite")){
							GameState.Remove("05_zoom_fish_right_latch");
						}
						if(GameState.Has("05_zoom_fish_left_latch_complite")){
							Tools.Get("04_needles").state = 0;
							InventoryPanel.Reload();
							m_zoneClickForAction.Hide();
							m_zoneOpenDoor.Show();
							m_zoneClickForAction.Hide();
						}
					
					}, true);

					// Opening the door shows the wrench zone. On a fresh play it appears only
					// after the open animation finishes. When task.complete is true it appears at
					// once, and the animation is shown and rewound with no sound.
					AddTriggerTask (m_zoneOpenDoor, task => {
						m_zoneOpenDoor.Hide();
						GameState.Set("05_zoom_fish_open_door");
						if (!task.complete) {
							m_animOpenDoor.ShowAndPlay ();
							m_animActionDoor.Hide ();
							AudioSystem.PlaySound("05/05_open_fish_door");	
							m_animOpenDoor.onFinish += finish => {
								m_zoneFindWrench.Show();
							};
						} else {
							m_animOpenDoor.Show ();
							m_animActionDoor.Hide ();
							m_animOpenDoor.Rewind (true);
							m_zoneFindWrench.Show ();
						}
					}, Cursor.Type.HandAnimated);
			
					// Taking the wrench reveals the fish zone and hides the wrench shadow, so the
					// fish can only be taken after the wrench.
					AddFindToolTask ("05_wrench", m_wrench.gameObject, m_zoneFindWrench, wrenchtask => {
							m_zoneFindFish.Show();
							m_wrenchShadow.Hide();
							GameState.SetIfNot(WRENCH_PICKED);
					});

					// The tip and the FISH_PICKED flag are set only on a fresh pickup, but both
					// branches hide the zone and disable the scene.
					AddFindToolTask ("05_fish", m_fish.gameObject, m_zoneFindFish, task => {
						if(!task.complete){
							ShowTip("05_zoom_fish_get_fish");			
							m_zoneFindFish.Hide();
							GameState.SetIfNot(FISH_PICKED);
							Disable();
						} else {
							m_zoneFindFish.Hide();
							Disable();
						}
					});

					ValidateLayers ();
			}
			
			/// <summary>
			/// The hint points at the left latch until it is opened or fixed, then at the right
			/// latch, and after that defers to the base class.
			/// </summary>
			public override Vector2? GlobalHintCandidate() {	
					if (!GameState.Has("05_zoom_fish_left_latch") && !GameState.Has("05_zoom_fish_left_latch_complite")) return m_zoneClickLatchLeft.globalPos;
					if (!GameState.Has("05_zoom_fish_right_latch") && !GameState.Has("05_zoom_fish_right_latch_complite")) return m_zoneClickLatchRight.globalPos;
					return base.GlobalHintCandidate () ;
			}

			/// <summary>
			/// Puts back latches that were saved as open but not fixed: it hides the click zone,
			/// shows the needle zone and rewinds the latch animation. Fixed latches are not handled
			/// here.
			/// </summary>
			void ValidateLayers() {		

				if (GameState.Has ("05_zoom_fish_left_latch")){
						m_zoneClickLatchLeft.Hide();
						m_zoneApplySpicaLeft.Show();
						m_animLathLeft.Rewind(true);
				}

					if (GameState.Has ("05_zoom_fish_right_latch")){
						m_zoneClickLatchRight.Hide();
						m_zoneApplySpicaRight.Show();
						m_animLatchRight.Rewind(true);
					}

			}
	
}
