/*
 * Runs the main channel location. Awake marks chapter_02 complete and chapter_03 unlocked on the
 * map, hides or stops every animated piece, picks the bridge art for the screen shape and sets up
 * the exit and zoom links. Start starts the audio and registers the puzzle steps in order: the
 * launch movie, Jim lowering the bridge, cutting the net, opening the cellar and using the gaff on
 * the buoy. The buoy and cellar zooms communicate with this scene only through GameState flags and
 * Tools. ValidateLayers rebuilds visibility from those flags at the end of Start and after each
 * zoom closes, and DoUpdate polls for the crow-away condition each frame.
 */
using UnityEngine;

public class Scene_06_channel_zone_main : QuestScene
{
	/// <summary>
	/// GameState key that is set when the launch-movie task ends, on either of its paths. While it
	/// is missing, Start hides the in-game panel and GlobalHintCandidate does not point at Jim's
	/// zone.
	/// </summary>
	public const string GS_BOAT_HAS_BEEN_AWAY = "06_boat_has_been_away";

	public override void Awake()
	{
	    base.Awake();

		Map.UnlockChapter("chapter_03");
		Map.CompleteChapter("chapter_02");

	    // Everything starts stopped or hidden. The tasks in Start and ValidateLayers then show
	    // only what the current GameState calls for, so a zone left visible here could be clicked
	    // before its step.
	    m_actionBuy.StopAndHide();
		m_bouyIdle2.StopAndHide();
		m_waterWaves7.paused = false;
		m_doorOpening9.Stop();
		m_flyCrow.StopAndHide();
		m_crowIdle2.StopAnimation();
		m_crowIdle2.Hide();
		m_crowAway.StopAndHide();
		m_fishOnBuy1.Hide();
		m_setka1.Stop();
		m_boatIdle2.StopAndHide();
		m_BoatKlik12.Stop();
		m_jimBridgeAction.StopAndHide();
	    m_jimBridgeBack.StopAndHide();
		m_jimBridgeAction34.StopAndHide();
	    m_jimBridgeBack34.StopAndHide();
		// UI.wide chooses between two art sets: m_bridgeUp with m_chain3, or the sets suffixed
		// _34. Only the non-wide branch hides m_chain1.
		if (UI.wide) 
		{
			m_bridgeUp.Show();
			m_chain3.Show();

		}
		else
		{
			m_bridgeUp_34.Show();
			m_chain34.Show();
			m_chain2_34.Show();
			m_chain1.Hide();
		}
	    // The lowered-bridge art is hidden for both screen shapes. Only Jim's task below swaps it
	    // in.
	    m_bridgeDown.Hide();
		m_bridgeDown_34.Hide();
		m_chain1_34.Hide();

		m_fishOnBuy2.Hide();
	    m_cellarLight1.Hide();
		m_cellarLight2.Hide();
	    m_layerPump.Hide();
		m_layerTeapot.Hide();
	    m_dreamscopeCrow2.Hide();
		m_dreamscopeBoyLever.Hide();
		m_dreamscopeBoyFuel.Hide();
	    m_zoneBack.Hide();
		m_zoneNest.Hide();
		m_zoneNet.Hide();
	    m_zoneCellar.Hide();
		m_zoneBuoy.Hide();
	    m_zoneOpenCellar.Hide();
		m_zoneApplyGaff.Hide();
	    m_zone07Fisher.Hide();

		// Matches the target of the back link created below.
		m_returnLocationID = "04_zoom_CS";
	    m_zoneApplyJim.Hide();

		CreateLevelLink(m_zoneBack, "04_zoom_CS", Cursor.Type.MoveDown); // "Go back" &mdash; to the road to Cold Seaport
		CreateLevelLink(m_zone07Fisher, "07_fisher", Cursor.Type.MoveUp);

		CreateZoomLink(m_zoneNest, "06_zoom_nest");      // Zoom into buoy's "antenna" to find key
		CreateZoomLink(m_zoneCellar, "06_zoom_cellar");  // Zoom into cellar to take gaff and use lightbulb
		CreateZoomLink(m_zoneBuoy, "06_zoom_buoy");      // Zoom into buoy on the lake
	}

	public override void Start()
	{
	    base.Start();

		AudioSystem.StopMusic();
		AudioSystem.StopInternoise();
		AudioSystem.PlayInternoise("06/06_internoise");
		AudioSystem.PlaySound("06/06_crow",true);
		ShowTipOnClick(m_zoneFisherTip, "06_fisher_tip");
		AudioSystem.PlaySound("06/06_motor_idle", true);
		RobotAssistant.ShowBackLightIfNeeded(this);


		PlayRandomAnimationWithSound(m_graySmoke01392, new Vector2(1f, 5f), "06/06_loc_steam_right_thin");
		PlayRandomAnimationWithSound(m_graySmoke01393, new Vector2(1f, 5f), "06/06_loc_steam_left");
		PlayRandomAnimationWithSound(m_graySmoke01394, new Vector2(1f, 5f), "06/06_loc_steam_right");
		PlayRandomAnimationWithSound(m_graySmoke01395, new Vector2(1f, 5f), "06/06_loc_steam_left_higher");
		PlayRandomAnimationWithSound(m_graySmoke01396, new Vector2(1f, 5f), "06/06_loc_steam_left");

		// Clears the mini-quest flag left by 04_zoom_CS, because the player has now reached the
		// channel.
		GameState.Set("mq_04_zoom_cs_need_to_go_to_channel", false);
		// Hovering the boat hides its zone while the click animation plays. A handler on the
		// animation's finish shows the zone again.
		m_zoneBoatClick.onMouseEnter += delegate(MouseResponder enter)
	    {
			m_zoneBoatClick.Hide();
			m_BoatKlik12.Play();
			m_BoatKlik12.onFinish += delegate(CompositionSequence fin) {m_zoneBoatClick.Show();};
	    };
		if (!GameState.Has(GS_BOAT_HAS_BEEN_AWAY))
			IngamePanel.HideDynamically();

	    // On a fresh run, the movie plays, and its start callback stops the motor loop and plays
	    // the cutscene sound. Its onFinish then applies the end state. On a completed task, the
	    // same end state is applied at once, so the two blocks must stay in step. In both cases
	    // goal (2,0) is completed and goals (3,0) and (3,1) are added.
	    AddTriggerTask(m_zoneLaunchMovie, delegate(Task task)
	    {
			m_dreamscopeBoat.Hide();
	        if (!task.complete)
	        {
	            var movie = PlayMovie("06_cutscene_otravitel", 1.5f, delegate()
	            {
	                AudioSystem.StopSound("06/06_motor_idle");
	                PlaySound("06/06_cutscene_otravitel");
	            });
	            movie.onFinish += delegate()
	            {
	                IngamePanel.ShowDynamically();

	                // The panel instance is checked for null before the goal calls.
	                if (IngamePanel.instance != null)
	                {
	                    IngamePanel.instance.CompleteGoal(2, 0);
	                    IngamePanel.instance.AddGoal(3, 0, false);
	                    IngamePanel.instance.AddGoal(3, 1, false);
	                }
	 
	                m_zoneLaunchMovie.Hide();
	                m_zoneApplyJim.Show();
					RobotAssistant.ShowBackLightIfNeeded(this);
					GameState.SetIfNot(GS_BOAT_HAS_BEEN_AWAY);
					m_boatIdleOtravitel.StopAndHide();
					m_zoneBack.Show();
	            };
	        }
	        else
	        {
	            if (IngamePanel.instance != null)
	            {
	                IngamePanel.instance.CompleteGoal(2, 0);
	                IngamePanel.instance.AddGoal(3, 0, false);
	                IngamePanel.instance.AddGoal(3, 1, false);
	            }
                AudioSystem.StopSound("06/06_motor_idle");
	            m_zoneLaunchMovie.Hide();
	            m_zoneApplyJim.Show();
				RobotAssistant.ShowBackLightIfNeeded(this);
				GameState.SetIfNot(GS_BOAT_HAS_BEEN_AWAY);
				m_boatIdleOtravitel.StopAndHide();
				m_zoneBack.Show();
	        }
	    });

	    // This click handler only shows a tip, and only while the robot is in the wait state. The
	    // robot trigger task below does the actual bridge work.
	    m_zoneApplyJim.onMouseClick += delegate (MouseResponder click)
	    {
		    if (RobotAssistant.state == RobotAssistant.State.wait)
		    {
			    ShowTip("06_bridge_click");
		    }
	    };

	    // The arguments are the handler, the action and back sequences chosen by UI.wide, a start
	    // callback and an end callback. The handler opens the remaining zones and sets
	    // 06_bridge_down, which ends the hint that GlobalHintCandidate points at Jim.
	    AddRobotTriggerTask(m_zoneApplyJim, delegate(Task task)
	    {
	        m_zoneApplyJim.Hide();
	        m_zoneBack.Show();
			m_zoneNet.Show();
			m_zoneBuoy.Show();
			m_zoneOpenCellar.Show();
            m_zone07Fisher.Show();
			m_zoneFisherTip.Hide();
			// On a non-wide screen, m_chain1 is swapped for its _34 variant as soon as the handler
			// runs.
			if (!UI.wide)
			{
				m_chain1.Hide();
				m_chain1_34.Show();
			}
			
	        // Enable remaining zones

			GameState.SetIfNot("06_bridge_down");

	        // A completed task restores the lowered bridge without animation. On a non-wide
	        // screen, m_bridgeDown is shown and then hidden again, so only m_bridgeDown_34 stays
	        // visible.
	        if (task.complete)
	        {
				m_bridgeUp.Hide(); //Jim has already done this
				m_bridgeUp_34.Hide(); //Jim has already done this
				m_chain3.Hide();
				m_chain34.Hide();
				m_chain2_34.Hide();
				m_bridgeDown.Show();
				if (!UI.wide)
				{
					m_bridgeDown_34.Show();
					m_bridgeDown.Hide();
					// Repeats the chain swap from a 0.001 s timer, so it is applied again when the
					// timer fires after this handler returns.
					AddTimer(0.001f, delegate(Timer timer)
					{
						m_chain1_34.Show();
						m_chain1.Hide();
					});
				}
	        }
	    }, 
			UI.wide? m_jimBridgeAction : m_jimBridgeAction34, 
			UI.wide? m_jimBridgeBack : m_jimBridgeBack34, 
			delegate()
			{	
				// The input blocker and the hidden return button keep the player from acting or
				// leaving while Jim's action sequence plays.
				m_inputBlocker.Show();

				IngamePanel.instance.HideReturnButton();
				AudioSystem.PlaySound("06/06_Jim_bridge");
			},
			delegate()
			{	
				// Undoes the start callback, then sets the same lowered-bridge sprites as the
				// completed branch above.
				m_inputBlocker.Hide();
				IngamePanel.instance.ShowReturnButtonIfNeeded(this);

				m_bridgeUp.Hide();
				m_bridgeUp_34.Hide();
				m_chain3.Hide();
				m_chain34.Hide();
				m_chain2_34.Hide();
				m_bridgeDown.Show();
				if (!UI.wide)
				{
					m_bridgeDown_34.Show();
					m_bridgeDown.Hide();
					m_chain1_34.Show();
					m_chain1.Hide();
				}

				if (!UI.wide)
				{

					AddTimer(0.001f, delegate (Timer timer)
					{
						m_chain1_34.Show();
						m_chain1.Hide();
					});
				}

			});

		ShowTipOnClick(m_zoneNet, "06_net_click");
		GlobalHint.RegisterMiniQuestInfo("07_iz_net","zone_apply_net","mq_07_iz_need_need_to_apply_net");

		// On a fresh run, the net animation plays. When it finishes, the net is flagged as found
		// and 06_net is given through ToolFoundScreen, which reloads the inventory when it closes.
		// On a completed task, the animation is rewound to its end, and 06_net is added only if it
		// is not already held, so it cannot be added twice.
		AddApplyToolTask("06_scissors", m_zoneNet, delegate (Task task)
		{
			m_zoneNet.Hide();
			if (!task.complete)
			{
				GameState.Set("mq_07_iz_need_need_to_apply_net",true);
				m_setka1.Play();
				AudioSystem.PlaySound("06/06_scissors");
				m_setka1.onFinish += delegate (CompositionSequence finish)
				{
					GameState.SetIfNot("06_chanell_net_found", true);
					ToolFoundScreen.Show(Tools.Add("06_net"), delegate(ToolFoundScreen tfsfinish)
					{
						InventoryPanel.Reload(true);
					});
				};
			}
			else // simple draw complte state, no sound and animation
			{
				m_setka1.Rewind(true);
				GameState.Set("mq_07_iz_need_need_to_apply_net", true);
				GameState.SetIfNot("06_chanell_net_found", true);
				if (!Tools.Have("06_net"))
				{
					ToolFoundScreen.Show(Tools.Add("06_net"), delegate(ToolFoundScreen tfsfinish)
					{
						InventoryPanel.Reload(true);
					});
				}
			}
		}, false);

		// The door flag is set before the branch, so it is recorded on both paths. The cellar zoom
		// zone appears only after the door animation ends, or at once on a completed task.
		AddTriggerTask(m_zoneOpenCellar, delegate (Task task)
		{
			m_zoneOpenCellar.Hide();
			GameState.SetIfNot("06_chanell_cellar_door_opend", true);
			if (!task.complete)
			{
				m_doorOpening9.Play();
				AudioSystem.PlaySound("06/06_open_doors");
				m_doorOpening9.onFinish += delegate (CompositionSequence finish)
				{
					m_zoneCellar.Show();
				};
			}
			else // simple draw complte state, no sound and animation
			{
				m_zoneCellar.Show();
				m_doorOpening9.Rewind(false);
				m_doorOpening9.Rewind(true);
			}
		},Cursor.Type.Hand);

		ShowTipOnClick(m_zoneApplyGaff, "06_buoy_click");
		ShowTipOnClick(m_zoneNestTip, "06_crow_nest_click");
		// Using the gaff first removes the buoy's first idle animation, the fish and the buoy
		// zone, on both paths. On a fresh run, the buoy action and a 0.5 s timer run in parallel.
		// The action's finish brings the buoy zone back in its new place and swaps the nest tip
		// for the nest zoom. The timer starts the crow's flight, whose finish shows the idle crow,
		// fades out the second fish and moves the dreamscope from crow region 1 to region 2.
		AddApplyToolTask("06_gaff", m_zoneApplyGaff, delegate (Task task)
		{
	        
			m_zoneApplyGaff.Hide();
			GameState.SetIfNot("06_chanell_gaff_used", true);
			m_bouyIdle1.StopAndHide();
			m_fishOnBuy1.Hide();
			m_zoneBuoy.Hide();

			if (!task.complete)
			{
				AudioSystem.PlaySound("06/06_buy_action");
				m_actionBuy.ShowAndPlay();
				m_actionBuy.onFinish += delegate (CompositionSequence finish)
				{
					// Moves the buoy zone to a fixed world position. The completed branch uses the
					// same Vector3, so the two values must match.
					m_zoneBuoy.transform.position = new Vector3(675f,257f,-501f);
					m_zoneBuoy.Show();
					m_actionBuy.StopAndHide();
					m_bouyIdle2.ShowAndPlay();
	            
					m_waterWaves7.paused = false;
					m_zoneNestTip.Hide();
					m_zoneNest.Show();
				};

				AddTimer(0.5f, delegate(Timer timer)
				{
					m_crowIdle1.StopAnimation();
					m_crowIdle1.Hide();
					m_flyCrow.ShowAndPlay();
					m_flyCrow.onFinish += delegate(CompositionSequence finishCrow)
					{
						m_crowIdle2.Show();
						m_crowIdle2.Start();
						Debug.Log("fish invisible");
						m_fishOnBuy2.FadeOutAndHide();
						m_fishOnBuy1.Hide();
					    m_flyCrow.Hide();
					    m_dreamscopeCrow1.Hide();
					    m_dreamscopeCrow2.Show();
					    Dreamscope.ShowChargedIfNeeded(this);
					};
				});
			}
			else // simple draw complte state, no sound and animation
			{
				m_actionBuy.StopAndHide();
				m_bouyIdle2.ShowAndPlay();
	        
				m_crowIdle1.StopAnimation();
				m_crowIdle1.Hide();
				m_zoneNestTip.Hide();
				m_zoneNest.Show();
				m_crowIdle2.Show();
				m_crowIdle2.Start();
				m_dreamscopeCrow1.Hide();
				m_dreamscopeCrow2.Show();
				m_fishOnBuy2.Hide();


				m_zoneBuoy.transform.position = new Vector3(675f,257f,-501f);
				m_zoneBuoy.Show();
	        
			}
		}, false);

		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		// The buoy zoom sets 06_zoom_buoy_hidden after both of its item steps are done. Until the
		// gaff is used, closing that zoom shows a tip pointing at the fish.
		if (zoom.name == "06_zoom_buoy" && GameState.Has("06_zoom_buoy_hidden") && !GameState.Has("06_chanell_gaff_used"))
		{
			ShowTip("06_fish_on_buoy_click");
		}

		// Picks up any flags or tools the closed zoom changed.
		ValidateLayers();
	}

	public override void OnLeave()
	{
		base.OnLeave();

		// Stops the internoise and both looping sounds that Start began, so they do not carry into
		// the next location.
		AudioSystem.StopInternoise();
	    AudioSystem.StopSound("06/06_motor_idle");
		AudioSystem.StopSound("06/06_crow");
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// Gives the gaff zone a depth of -550 only while the gaff is the active tool, and -500
		// otherwise. The activeTool null check comes before its name is read.
		if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "06_gaff")
		{
			m_zoneApplyGaff.z = -550f;
		}
		else
		{
			m_zoneApplyGaff.z = -500f;
		}
		
		// Fires once, when the house key is held and the buoy zoom is destroyed: the flag is set
		// first, so later frames skip the block. ValidateLayers has the same block, and whichever
		// runs first plays the crow-away animation and sound.
		if (Tools.Have("06_house_key") && GameState.Has("06_zoom_buoy_destroyed") && !GameState.Has("06_crow_flew_away"))
	    {
			GameState.SetIfNot ("06_crow_flew_away");
			m_crowIdle1.Hide();
			m_crowIdle2.Hide();
			m_crowAway.ShowAndPlay();
			AudioSystem.StopSound("06/06_crow");
	        AudioSystem.PlaySound("06/06_crow_away");
	        m_dreamscopeCrow1.Hide();
	        m_dreamscopeCrow2.Hide();
	        Dreamscope.ShowChargedIfNeeded(this);
			m_zoneBuoy.Hide();
	    }
	}

	public override Vector2? GlobalHintCandidate()
	{

		// Points the global hint at Jim's zone, and flags it as a robot hint, only after the boat
		// has been away and before the bridge is down.
		if (!GameState.Has("06_bridge_down") && GameState.Has(GS_BOAT_HAS_BEEN_AWAY))
		{
			Scene.isHintOnRobot = true;
			return m_zoneApplyJim.globalPos;
		}
		else
		{
			return base.GlobalHintCandidate();
		}
	}

	/// <summary>
	/// Rebuilds the scene from GameState and Tools and can be called any number of times. When
	/// several blocks touch the same object, the later block wins. For example, m_zoneBuoy is
	/// hidden at 464 but can be shown again at 488.
	/// </summary>
	public override void ValidateLayers()
	{
	    base.ValidateLayers();
	    RobotAssistant.ShowBackLightIfNeeded(this);

        m_layerDoorOpened.visible = GameState.Has("07_house_door_opened");

        if (GameState.Has("06_zoom_cellar_lightbulb_used"))
        {
            m_cellarLight1.Show();
            m_cellarLight2.Show();
        }

        // The fish shows on the buoy once it has been placed in the zoom and until the gaff is
        // used. If the lightbulb is also held, the buoy zone is hidden as well.
        if (GameState.Has("06_zoom_buoy_fish_on_buy") && !GameState.Has("06_chanell_gaff_used"))
        {
	        m_fishOnBuy1.Show();
        }

		if (GameState.Has("06_zoom_buoy_fish_on_buy") && !GameState.Has("06_chanell_gaff_used") && Tools.Have("06_lightbulb"))
		{
			m_fishOnBuy1.Show();
			m_zoneBuoy.Hide();
		}

		// The boy's dreamscope region moves from crow to lever while the key is held, and from
		// lever to fuel once 07_fisher_open_zoom_boat is set.
		if (Tools.Have("06_house_key") && !GameState.Has("07_fisher_open_zoom_boat"))
	    {
	        m_dreamscopeBoyCrow.Hide();
	        m_dreamscopeBoyLever.Show();

	    }

	    if (GameState.Has("06_crow_flew_away"))
	    {
	        m_crowIdle1.Hide();
	        m_crowIdle2.Hide();
	        m_zoneBuoy.Hide();
	    }

		if (GameState.Has("07_fisher_open_zoom_boat"))
		{
		    m_dreamscopeBoyCrow.Hide();
            m_dreamscopeBoyLever.Hide();
			m_dreamscopeBoyFuel.Show();
			m_boatIdle1.StopAndHide();
		    m_BoatKlik12.StopAndHide();
			m_boatIdle2.ShowAndPlay();
		}

	    // Once 06_chanell_movie_played is set, this reopens the zones that follow the movie. Each
	    // zone is skipped when its step is already done.
	    if (GameState.Has("06_chanell_movie_played"))
	    {
	        m_zone07Fisher.Show();
	        m_zoneBack.Show();

	        if (!GameState.Has("06_chanell_net_found"))
	        {
	            m_zoneNet.Show();
	        }
	        if (!GameState.Has("06_zoom_buoy_disabled"))
	        {
	            m_zoneBuoy.Show();
	        }

	        if (GameState.Has("06_zoom_buoy_hidden") && !GameState.Has("06_chanell_gaff_used"))
	        {
	            m_zoneBuoy.Hide();
	        }
	        if (!GameState.Has("06_chanell_cellar_door_opend"))
	        {
	            m_zoneOpenCellar.Show();
	        }
	    }

		// Until the gaff is used, the gaff zone shows exactly when the fish has been applied in
		// the buoy zoom. After that, the gaff handler's Hide stands.
		if (!GameState.Has("06_chanell_gaff_used"))
		{
			m_zoneApplyGaff.visible = GameState.Has("06_zoom_buoy_fish_applied");
		}

	    if (Tools.Have("06_lightbulb"))
	    {
	        m_lamp.Hide();
	    }

	    if (GameState.Has("07_fisher_sachok_picked"))
	    {
	        m_layerSachok.Hide();
	    }

	    if (GameState.Has("07_zoom_barrel_disabled"))
	    {
	        m_layerPump.Show();
	    }

	    if (GameState.Has("06_zoom_nest_disabled"))
	    {
	        m_zoneNest.Hide();
	    }

	    if (GameState.Has("06_zoom_cellar_disabled"))
	    {
	        m_zoneCellar.Hide();
	    }

		if (GameState.Has("07_fisher_teapot_with_fuel"))
		{
			m_layerTeapot.Show();
		}

		// The fuel test comes second, so holding 07_teapot_fuel hides the teapot layer even when
		// 07_fisher_teapot_with_fuel is set.
		if (Tools.Have("07_teapot_fuel"))
		{
			m_layerTeapot.Hide();
		}

		Dreamscope.ShowChargedIfNeeded(this);

		if (Tools.Have("06_house_key") && GameState.Has("06_zoom_buoy_destroyed") && !GameState.Has("06_crow_flew_away"))
		{
			GameState.SetIfNot ("06_crow_flew_away");
			m_crowIdle1.Hide();
			m_crowIdle2.Hide();
			m_crowAway.ShowAndPlay();
			AudioSystem.StopSound("06/06_crow");
			AudioSystem.PlaySound("06/06_crow_away");

			m_dreamscopeCrow1.Hide();
			m_dreamscopeCrow2.Hide();
			Dreamscope.ShowChargedIfNeeded(this);
			m_zoneBuoy.Hide();
		}

		// Holding the house key marks 06_channel complete on the map each time this runs.
		if(Tools.Have("06_house_key"))
	    {
		    Map.CompleteScene("06_channel");
	    }
	}

	[SerializeField]
	private Sprite m_crowIdle2;
	[SerializeField]
	private Sprite m_crowIdle1;
	[SerializeField]
	private Sprite m_bridgeUp;
	[SerializeField]
	private Sprite m_bridgeUp_34;
	[SerializeField]
	private Sprite m_chain3;
	[SerializeField]
	private Sprite m_chain34;
	[SerializeField]
	private Sprite m_bridgeDown;
	[SerializeField]
	private Sprite m_bridgeDown_34;
	[SerializeField]
	private Sprite m_fishOnBuy1;
	[SerializeField]
	private Sprite m_fishOnBuy2;
	[SerializeField]
	private Sprite m_layerDoorOpened;
	[SerializeField]
	private GameContainer m_lamp;
	[SerializeField]
	private Sprite m_layerSachok;
	[SerializeField]
	private Sprite m_layerPump;
	[SerializeField]
	private Sprite m_layerTeapot;


	[SerializeField]
	private Sprite m_chain2_34;
	[SerializeField]
	private Sprite m_chain1_34;
	[SerializeField]
	private Sprite m_chain1;

	[SerializeField]
	private ActiveZone m_zoneBack;
	[SerializeField]
	private ActiveZone m_zoneNest;
	[SerializeField]
	private ActiveZone m_zoneNestTip;
	[SerializeField]
	private ActiveZone m_zoneNet;
	[SerializeField]
	private ActiveZone m_zoneCellar;
	[SerializeField]
	private ActiveZone m_zoneBuoy;
	[SerializeField]
	private ActiveZone m_zoneOpenCellar;
	[SerializeField]
	private ActiveZone m_zoneApplyGaff;
	[SerializeField]
	private ActiveZone m_zone07Fisher;
	[SerializeField]
	private ActiveZone m_zoneApplyJim;
	[SerializeField]
	private ActiveZone m_zoneLaunchMovie;
	[SerializeField]
	private ActiveZone m_zoneFisherTip;
	[SerializeField]
	private ActiveZone m_zoneBoatClick;

	[SerializeField]
	private CompositionSequence m_actionBuy;
	[SerializeField]
	private CompositionSequence m_bouyIdle1;
	[SerializeField]
	private CompositionSequence m_bouyIdle2;
	[SerializeField]
	private CompositionSequence m_waterWaves7;
	[SerializeField]
	private CompositionSequence m_flyCrow;
	[SerializeField]
	private CompositionSequence m_crowAway;
	[SerializeField]
	private CompositionSequence m_doorOpening9;
	[SerializeField]
	private CompositionSequence m_boatIdle1;
	[SerializeField]
	private CompositionSequence m_boatIdle2;
	[SerializeField]
	private CompositionSequence m_boatIdleOtravitel;
	[SerializeField]
	private CompositionSequence m_jimBridgeAction;
	[SerializeField]
	private CompositionSequence m_jimBridgeBack;
	[SerializeField]
	private CompositionSequence m_jimBridgeAction34;
	[SerializeField]
	private CompositionSequence m_jimBridgeBack34;
	[SerializeField]
	private CompositionSequence m_setka1;
	[SerializeField]
	private Sprite m_cellarLight1;
	[SerializeField]
	private Sprite m_cellarLight2;
	[SerializeField]
	private Sprite m_graySmoke01392;
	[SerializeField]
	private Sprite m_graySmoke01393;
	[SerializeField]
	private Sprite m_graySmoke01394;
	[SerializeField]
	private Sprite m_graySmoke01395;
	[SerializeField]
	private Sprite m_graySmoke01396;
	[SerializeField]
	private CompositionSequence m_BoatKlik12;
	[SerializeField]
	private DreamscopeRegion m_dreamscopeCrow1;
	[SerializeField]
	private DreamscopeRegion m_dreamscopeCrow2;
	[SerializeField]
	private DreamscopeRegion m_dreamscopeBoyCrow;
	[SerializeField]
	private DreamscopeRegion m_dreamscopeBoyLever;
	[SerializeField]
	private DreamscopeRegion m_dreamscopeBoyFuel;
	[SerializeField]
	private DreamscopeRegion m_dreamscopeBoat;
}
