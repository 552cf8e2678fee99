/*
 * Runs the fisher location. Awake hides every zone, layer and animation that depends on progress,
 * and Start wires the zone handlers and then calls ValidateLayers, which works out what is visible
 * from GameState flags and held Tools. The handlers write the same flags that ValidateLayers
 * reads, so OnZoomClose reruns it to pick up what changed inside a zoom. Progress runs through the
 * kid's dialogue, the lever that opens the boat, and the pump that fills the teapot, while a
 * dragonfly cycles between three perches.
 */
using UnityEngine;

public class Scene_07_fisher: QuestScene
{
	[SerializeField] private CompositionSequence m_openDor;
	[SerializeField] private CompositionSequence m_boatAction;
	[SerializeField] private CompositionSequence m_DorOpenShadow;
	[SerializeField] private CompositionSequence m_LaverAction;
	[SerializeField] private CompositionSequence m_boatIdl;
	[SerializeField] private CompositionSequence m_pump;
	[SerializeField] private CompositionSequence m_kidIdle;
	[SerializeField] private CompositionSequence m_kidTurn;
	[SerializeField] private CompositionSequence m_kidTurnBack;
	[SerializeField] private CompositionSequence m_IDLE14;
	[SerializeField] private CompositionSequence m_IDLE25;
	[SerializeField] private CompositionSequence m_IDLE36;
	[SerializeField] private CompositionSequence m_Perelet123;
	[SerializeField] private CompositionSequence m_Perelet232;
	[SerializeField] private CompositionSequence m_Perelet311;
	[SerializeField] private ActiveZone m_zoneBoy;
	[SerializeField] private ActiveZone m_zoneBoyBoat;
	[SerializeField] private ActiveZone m_zoneFindFish;
	[SerializeField] private ActiveZone m_zoneFindScoopNet;
	[SerializeField] private ActiveZone m_zonePortalBack;
	[SerializeField] private ActiveZone m_zone08FisherHouse;
	[SerializeField] private ActiveZone m_zoomBarrel;
	[SerializeField] private ActiveZone m_zoomBoat;
	[SerializeField] private ActiveZone m_zoneApplyTeapot;
	[SerializeField] private ActiveZone m_zoneClick;
	[SerializeField] private ActiveZone m_zoneFindTeapot;
	[SerializeField] private ActiveZone m_zoneZoomKey;
	[SerializeField] private ActiveZone m_zoneFly1;
	[SerializeField] private ActiveZone m_zoneFly2;
	[SerializeField] private ActiveZone m_zoneFly3;
	[SerializeField] private DreamscopeRegion m_dreamscopeRegion;
	[SerializeField] private DreamscopeRegion m_dreamscopeRegionCrow;
	[SerializeField] private DreamscopeRegion m_dreamscopeRegionFuel;

	[SerializeField] private Sprite m_layerFish;
	[SerializeField] private Sprite m_layerScoopNet;
	[SerializeField] private GameContainer m_layerTeapot;
	[SerializeField] private Sprite m_layerCaver_1;
	[SerializeField] private Sprite m_layerCaver_2;
	[SerializeField] private Sprite m_layerKatushka;

	/// <summary>
	/// Set by the handlers in Start and read back by ValidateLayers to rebuild the scene.
	/// </summary>
	public const string GS_OPEN_ZOOM_BOAT = "07_fisher_open_zoom_boat";
	public const string GS_TEAPOT_FUEL    = "07_fisher_teapot_with_fuel";
	public const string GS_TEAPOT_FULL    = "07_fisher_teapot_full";
	public const string GS_SACHOK_PICKED  = "07_fisher_sachok_picked";


	private TriggerTask m_trigerClickBoy;
	
    public override void Awake()
	{
		base.Awake();
		
		m_returnLocationID = "06_channel"; 

		// Each item hidden here is shown again only by a handler or by its GameState check in
		// ValidateLayers.
		m_dreamscopeRegion.Hide();
		m_dreamscopeRegionFuel.Hide();
		
		m_zone08FisherHouse.Hide();
		
		m_zoomBoat.Hide();
		m_zoneBoyBoat.Hide();
		
		m_zoneApplyTeapot.Hide();
		m_zoneClick.Hide();

		m_zoneFindTeapot.Hide();
		
		m_layerTeapot.Hide();
		m_layerCaver_2.Hide();
		m_pump.StopAndHide();
 
		m_kidTurn.StopAndHide();
		m_kidTurnBack.StopAndHide();
		
		m_openDor.Stop();
		m_DorOpenShadow.StopAndHide();
		
		m_LaverAction.Stop();
		
		m_boatIdl.StopAndHide();
		m_boatAction.Stop();


		// Only the first perch starts active: fly zone 1 and m_IDLE14 stay visible.
		m_zoneFly2.Hide();
		m_zoneFly3.Hide();
		m_IDLE25.StopAndHide();
		m_IDLE36.StopAndHide();
		m_Perelet123.StopAndHide();
		m_Perelet232.StopAndHide();
		m_Perelet311.StopAndHide();
	}

	public override void Start()
	{
		base.Start();
		
		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("07/07_internoise");

		CreateLevelLink( m_zonePortalBack, "06_channel", Cursor.Type.MoveDown);
		CreateLevelLink( m_zone08FisherHouse, "08_fisher_house", Cursor.Type.MoveUp);
		CreateZoomLink( m_zoomBarrel, "07_zoom_barrel");
		CreateZoomLink( m_zoneZoomKey, "07_zoom_key");

		CreateLevelLink(m_zoomBoat, "07_zoom_boat");


		// Zone to play animation, after player's activity in the level
		m_zoneFly1.onMouseEnter += enter => {
			// Each perch hides its own zone and idle, then plays its flight. Only when the flight
			// finishes does it show the next idle and zone, so the cycle goes 1 to 2 to 3 and back
			// to 1, with one zone active at a time.
			m_zoneFly1.Hide();
			m_IDLE14.StopAndHide();
			m_Perelet123.ShowAndPlay();
			AudioSystem.PlaySound("07/07_dragonfly_1");

			m_Perelet123.onFinish += fin => {
				m_Perelet123.StopAndHide();
				
				m_IDLE25.ShowAndPlay();
				
				m_zoneFly2.Show();
			};
		};
		m_zoneFly2.onMouseEnter += enter => {
			m_zoneFly2.Hide();
			m_IDLE25.StopAndHide();
			
			m_Perelet232.ShowAndPlay();
			AudioSystem.PlaySound("07/07_dragonfly_2");
			
			m_Perelet232.onFinish += fin => {
				m_Perelet232.StopAndHide();
				
				m_IDLE36.ShowAndPlay();
				
				m_zoneFly3.Show();
			};
		};
		m_zoneFly3.onMouseEnter += enter =>{
			m_zoneFly3.Hide();
			m_IDLE36.StopAndHide();
			
			m_Perelet311.ShowAndPlay();
			AudioSystem.PlaySound("07/07_dragonfly_3");
			
			m_Perelet311.onFinish += fin => {
				m_Perelet311.StopAndHide();
				
				m_IDLE14.ShowAndPlay();
				
				m_zoneFly1.Show();
			};
		};

		// Kid
		m_zoneBoy.onMouseClick += click => {
			m_kidTurn.Rewind(false);
			m_kidTurn.ShowAndPlay();
			m_kidIdle.StopAndHide();
			
			// Assigned with = rather than +=, so each click replaces the earlier finish handler
			// instead of stacking dialogues. The branches are tested in order and the first match
			// wins. For example, holding 06_house_key with GS_OPEN_ZOOM_BOAT set but
			// 07_zoom_boat_key_apply missing skips the first three branches and plays talk 3.
			m_kidTurn.onFinish = finish => {
				// The first talk plays until its onFinish sets 07_kid_first_played. After that, a
				// player without the key falls through to talk 2 until 07_zoom_boat_visited is
				// set.
				if (GameState.Has("07_kid_first_played") == false && Tools.Have("06_house_key") == false)
				{
					Movie movie = PlayMovie( "07_kid_talk_1", 17.0f, "07_kid_talk_1.srt", ()=>{
						PlayVoice("07/07_kid_talk_1_voice");
					});

					// The movie's finish stops the voice started by its callback, then turns the
					// kid back, and the turn-back finish restores the looping idle. Every branch
					// closes this way.
					movie.onFinish += () => {
						Dreamscope.ShowChargedIfNeeded( this );
						StopVoice( "07/07_kid_talk_1_voice" );
						GameState.SetIfNot("07_kid_first_played");

						m_kidTurnBack.Rewind( false );
						m_kidTurnBack.Show();
						m_kidTurn.Hide();
						m_kidTurnBack.Play();

						m_kidTurnBack.onFinish = (finishBackwards)=>{
							m_kidIdle.ShowAndPlay();
							m_kidTurnBack.StopAndHide();
						};

						if(IngamePanel.instance != null)
						{
							// IngamePanel.instance can be null, so each goal update is guarded.
							IngamePanel.instance.AddGoal(3, 2, false);
						}
					};
				}
				else if (GameState.Has("07_zoom_boat_visited") == false && Tools.Have("06_house_key") == false)
				{
					Movie movie = PlayMovie( "07_kid_talk_2", 4.5f, "07_kid_talk_2.srt", ()=>{
						PlayVoice("07/07_kid_talk_2_voice");
					});

					movie.onFinish += () => {
						Dreamscope.ShowChargedIfNeeded( this );
						StopVoice( "07/07_kid_talk_2_voice" );
						
						m_kidTurnBack.Rewind( false );
						m_kidTurnBack.Show();
						m_kidTurn.Hide();
						m_kidTurnBack.Play();

						m_kidTurnBack.onFinish = (finishBackwards)=>{
							m_kidIdle.ShowAndPlay();
							m_kidTurnBack.StopAndHide();
						};

						if(IngamePanel.instance != null)
						{
							IngamePanel.instance.AddGoal(3, 2, false);
						}
					};
				}
				else if (Tools.Have("06_house_key") == true && GameState.Has(GS_OPEN_ZOOM_BOAT) == false)
				{
					// Input stays blocked from the start of talk 5 until the kid has turned back.
					// At that point the blocker is hidden and goal (3, 2), added by the first two
					// talks, is completed.
					m_inputBlocker.Show();
					Movie movie = PlayMovie( "07_kid_talk_5", 2.1f, "07_kid_talk_5.srt", ()=>{
						PlayVoice("07/07_kid_talk_5_voice");
					});

					movie.onFinish += () => {
						Dreamscope.ShowChargedIfNeeded( this );
						StopVoice( "07/07_kid_talk_5_voice" );
						
						m_kidTurnBack.Rewind( false );
						m_kidTurnBack.Show();
						m_kidTurn.Hide();
						m_kidTurnBack.Play();

						m_kidTurnBack.onFinish = (finishBackwards)=>{
							m_kidIdle.ShowAndPlay();
							m_kidTurnBack.StopAndHide();
							m_inputBlocker.Hide();

							if(IngamePanel.instance != null)
							{
								IngamePanel.instance.CompleteGoal(3, 2);
							}
						};
					};
				}
				// after zoom teapot
				else if (GameState.Has("07_zoom_boat_apply_teapot_fuel") == false || GameState.Has("07_zoom_boat_key_apply") == false )
				{
					// Reached with the key held and the boat open. This talk repeats while either
					// the teapot fuel or the key is still unapplied in the boat zoom, and it adds
					// goal (3, 3).
					Movie movie = PlayMovie( "07_kid_talk_3", 8.0f, "07_kid_talk_3.srt", ()=>{
						PlayVoice("07/07_kid_talk_3_voice");
					});

					movie.onFinish += () => {
						Dreamscope.ShowChargedIfNeeded( this );
						StopVoice( "07/07_kid_talk_3_voice" );
						
						m_kidTurnBack.Rewind( false );
						m_kidTurnBack.Show();
						m_kidTurn.Hide();
						m_kidTurnBack.Play();

						m_kidTurnBack.onFinish = (finishBackwards)=>{
							m_kidIdle.ShowAndPlay();
							m_kidTurnBack.StopAndHide();
							m_inputBlocker.Hide();

							if(IngamePanel.instance != null)
							{
								IngamePanel.instance.AddGoal(3, 3, false);
							}
						};
					};
				}
				else
				{
					Movie movie = PlayMovie( "07_kid_talk_4", 5.5f, "07_kid_talk_4.srt", ()=>{
						PlayVoice("07/07_kid_talk_4_voice");
					});

					movie.onFinish += () => {
						Dreamscope.ShowChargedIfNeeded( this );
						StopVoice( "07/07_kid_talk_4_voice" );
						m_kidTurnBack.Rewind( false );
						m_kidTurnBack.Show();
						m_kidTurn.Hide();
						m_kidTurnBack.Play();

						m_kidTurnBack.onFinish = (finishBackwards)=>{
							m_kidIdle.ShowAndPlay();
							m_kidTurnBack.StopAndHide();
							m_inputBlocker.Hide();
						};
					};
				}
			};
		};

		// The first trigger plays the lever and then the boat animation before revealing the boat
		// zoom. A repeat trigger jumps straight to the same end state: boat idle playing, boat
		// zoom shown, goal (3, 1) completed, and the fuel dreamscope region replacing the other
		// two.
		AddTriggerTask(m_zoneBoyBoat, (Task triger) =>
		{
			m_zoneBoyBoat.Hide();
			
			if ( triger.complete == false )
			{
				// Set before the animations start, so a ValidateLayers run during them already
				// treats the boat as open.
				GameState.SetIfNot(GS_OPEN_ZOOM_BOAT, true);

				m_LaverAction.Play();
				AudioSystem.PlaySound("07/07_lever");
				// The lever's finish starts the boat, and the boat's finish reveals the idle and
				// the zoom link.
				m_LaverAction.onFinish += finish => {
					m_boatAction.Play();
	
					m_boatAction.onFinish += finish1 => {
						m_boatIdl.ShowAndPlay();
						m_zoomBoat.Show();
						
						if(IngamePanel.instance != null)
						{
							IngamePanel.instance.CompleteGoal(3, 1);
						}

						m_dreamscopeRegion.Hide();
						m_dreamscopeRegionCrow.Hide();
						m_dreamscopeRegionFuel.Show();
					};
				};
			}
			else
			{
				GameState.SetIfNot(GS_OPEN_ZOOM_BOAT, true);
					
				m_boatIdl.ShowAndPlay();
				m_zoomBoat.Show();

				m_dreamscopeRegion.Hide();
				m_dreamscopeRegionCrow.Hide();
				m_dreamscopeRegionFuel.Show();
				
				m_zoneBoyBoat.Hide();
				if(IngamePanel.instance != null)
				{
					IngamePanel.instance.CompleteGoal(3, 1);
				}
			}			
		}, Cursor.Type.HandAnimated);


		AddFindToolTask("07_fish", m_layerFish.gameObject, m_zoneFindFish, task =>
		{
			m_zoneFindFish.Hide();
		});

		AddFindToolTask("07_scoopnet_empty", m_layerScoopNet.gameObject, m_zoneFindScoopNet, task =>
		{
			GameState.SetIfNot( GS_SACHOK_PICKED );
		});

		// A click shows the 07_pump_click tip. The zone itself appears only through
		// ValidateLayers, once the pump is in place.
		ShowTipOnClick( m_zoneApplyTeapot, new string[]{ "07_pump_click" } );
		// Both branches leave the same state: apply zone hidden, GS_TEAPOT_FUEL set, and click
		// zone, teapot layer and pump shown. Only the first application plays the sound.
		AddApplyToolTask( "08_teapot", m_zoneApplyTeapot, task =>
		{
			// First time
			if ( task.complete == false )
			{
				m_zoneApplyTeapot.Hide();
					
				Debug.Log("teapot_zone_disable");
				GameState.SetIfNot(GS_TEAPOT_FUEL);
				m_zoneClick.Show();
				AudioSystem.PlaySound("07/07_teapot");
				
				m_layerTeapot.Show();
				m_pump.Show();
			}
			// Repeat
			else
			{
				m_zoneApplyTeapot.Hide();
					
				GameState.SetIfNot(GS_TEAPOT_FUEL);
				m_zoneClick.Show();
				
				m_layerTeapot.Show();
				m_pump.Show();
			}
		}, false);

		// Pumping marks the teapot full. The first time, the pump plays on from 0.6, the point
		// where ValidateLayers pauses or rewinds it after insertion, and the teapot pickup zone
		// appears once it finishes. A repeat rewinds the pump and shows the pickup zone at once.
		AddTriggerTask( m_zoneClick, task =>
			{
				m_zoneClick.Hide();
					
				GameState.SetIfNot(GS_TEAPOT_FULL);
				
				// First time
				if ( task.complete == false )
				{
					m_pump.PlayFrom( 0.6f );
					AudioSystem.PlaySound("07/07_pump_use");
					
					m_pump.onFinish += finish => {
						m_zoneFindTeapot.Show();
					};
				}
				// Repeat
				else
				{
					m_pump.Rewind( true );
					
					m_zoneFindTeapot.Show();
				}				
			}, Cursor.Type.HandAnimated
		);

		AddFindToolTask( "07_teapot_fuel", m_layerTeapot.gameObject, m_zoneFindTeapot, task =>
		{

		});



		ValidateLayers();
	}
	
	/// <summary>
	/// Start calls this once and OnZoomClose calls it after each zoom, so every block must give the
	/// right result when run again. Later blocks override earlier ones, so their order matters.
	/// </summary>
	public override void ValidateLayers()
	{
		base.ValidateLayers();
		
		// With the key held but the boat still closed, the lever zone is offered; in any other
		// case it is hidden.
		if(Tools.Have("06_house_key") && GameState.Has(GS_OPEN_ZOOM_BOAT) == false)
		{
			m_zoneBoyBoat.Show();

			// Only when SetIfNot returns true does the kid turn after one second and play talk 5,
			// completing goal (3, 2) once he has turned back. This assigns the same
			// kidTurn.onFinish that the click handler uses.
			if(GameState.SetIfNot( "07_kid_boat_played", true))
			{
				AddTimer(1.0f, timer=>{
				m_kidIdle.StopAndHide();
				m_kidTurn.ShowAndPlay();
				
					m_kidTurn.onFinish = finish => {
						Movie movie = PlayMovie( "07_kid_talk_5", 2.1f, "07_kid_talk_5.srt", ()=>{
							PlayVoice("07/07_kid_talk_5_voice");
						});

						movie.onFinish += () => {
							Dreamscope.ShowChargedIfNeeded( this );
							StopVoice( "07/07_kid_talk_5_voice" );
							m_kidIdle.StopAndHide();
							m_kidTurnBack.Rewind( false );
							m_kidTurnBack.Show();
							m_kidTurn.Hide();
							m_kidTurnBack.Play();

							m_kidTurnBack.onFinish = (finishBackwards)=>{
								m_kidIdle.ShowAndPlay();
								m_kidTurnBack.StopAndHide();

								if(IngamePanel.instance != null)
								{
									IngamePanel.instance.CompleteGoal(3, 2);
								}
							};
						};
					};
				});
			}
		}
		else
		{
			m_zoneBoyBoat.Hide();
		}

		// apply pump
		if ( GameState.Has("07_zoom_barrel_disabled") && !GameState.Has( GS_TEAPOT_FULL ) )
		{
			// When SetIfNot returns true, the insertion plays with its sound and a 0.6 timer
			// pauses it. Otherwise the pump is shown and rewound to 0.6, the point from which the
			// click handler in Start resumes it.
			if ( GameState.SetIfNot("07_apply_pomp") )
			{
				m_pump.ShowAndPlay();
				AudioSystem.PlaySound("07/07_pump_insert");
				AddTimer( 0.6f, t => { m_pump.Pause(); } );
			}
			else
			{
				m_pump.Show();
				m_pump.Rewind( 0.6f );
			}

			m_zoneApplyTeapot.Show();
		}
		
		// These checks override the pump block above. For example, with the barrel zoom disabled
		// and GS_TEAPOT_FUEL set but not GS_TEAPOT_FULL, the apply zone is shown there and hidden
		// again here.
		if ( GameState.Has(GS_TEAPOT_FUEL) )
		{
			m_zoneApplyTeapot.Hide();
		}
		
		if ( GameState.Has( GS_TEAPOT_FULL ) )
		{
			m_zoneApplyTeapot.Hide();
			m_zoneClick.Hide();
		}

		if ( GameState.Has("07_zoom_barrel_cover_open") )
		{
			m_layerCaver_1.Hide();
			m_layerCaver_2.Show();
		}
		// With the key, the main region shows while the boat is closed and the fuel region once it
		// is open. Without the key, both stay as Awake left them.
		if(Tools.Have("06_house_key") && GameState.Has(GS_OPEN_ZOOM_BOAT) == false)
		{
			m_dreamscopeRegionCrow.Hide();
			m_dreamscopeRegion.Show();
		}
		else if(Tools.Have("06_house_key") && GameState.Has(GS_OPEN_ZOOM_BOAT) == true)
		{
			m_dreamscopeRegionCrow.Hide();
			m_dreamscopeRegionFuel.Show();
		}

		if ( GameState.Has(GS_OPEN_ZOOM_BOAT) )
		{
			m_zoomBoat.Show();
			// Rewound instead of played, so coming back after the boat was opened does not replay
			// the lever.
			m_boatAction.Rewind( true );
			m_LaverAction.Rewind( true );
			m_boatIdl.ShowAndPlay();
		}

		if ( GameState.Has("07_house_door_opened") )
		{
			// When SetIfNot returns true, the door opens with its sound, and the shadow and the
			// house link appear after it finishes. Otherwise the door is rewound and both appear
			// at once.
			if ( GameState.SetIfNot("07_door_anim_played") )
			{
				m_openDor.Play();
				AudioSystem.PlaySound("07/07_door_open");
				m_openDor.onFinish += finish => {
					m_DorOpenShadow.ShowAndPlay();
					m_zone08FisherHouse.Show();
				};
			}
			else
			{
				m_openDor.Rewind( true );
				m_DorOpenShadow.ShowAndPlay();
				m_zone08FisherHouse.Show();
			}
		}
		
		// The barrel zoom takes the spool under this tool name, so this scene hides its copy.
		if ( Tools.Have("07_needle_cotton") )
			m_layerKatushka.Hide();

	}

	public override void OnZoomClose( ZoomScene zoom )
	{
		base.OnZoomClose( zoom );
		
		ValidateLayers();
	}
	
	public override void OnLeave()
	{
		base.OnLeave();
	}
	
	public override Vector2? GlobalHintCandidate()
	{
		// The flag counts as false when absent. When it is true, the hint points at the back
		// portal.
		if ( (bool)GameState.Get( "mq_06_zoom_buoy_need_apply_scoopnet",false ) )
		{
			return m_zonePortalBack.globalPos;
		}

		return base.GlobalHintCandidate();
	}
}
