/*
 * Runs the berth location as a chain of puzzle steps. Oil brings up the box-move zone. Moving the
 * boxes sets GS_BERTH_BOX_MOVED and opens the scales zoom, and the 104_rubilnik_on flag starts the
 * lift. The robot task sets GS_LORRY_DISABLED, and the lift-final task sets GS_LIFT_BOTTOM, which
 * reveals the portal to 106_airplane. Awake makes the fixed links and hides the later step zones
 * and animations, while Start registers the tasks and ends with ValidateLayers. Task callbacks
 * have a live branch that plays animations and sound, and a branch for an already-complete task
 * that restores the result directly. ValidateLayers rebuilds visibility from GameState flags, and
 * its blocks run in order, so a later block overrides what an earlier one showed or hid.
 */
using UnityEngine;
using System;




public class Scene_104_berth : QuestScene
{

	/// <summary>
	/// Hidden in Awake and shown only once the lift reaches the bottom: by the lift-final
	/// animation, by the lift-from-top animation, or by ValidateLayers when GS_LIFT_BOTTOM is set.
	/// </summary>
	[SerializeField] private ActiveZone m_zonePortal106Airplane;
	[SerializeField] private ActiveZone m_zonePortalBack;
	[SerializeField] private ActiveZone m_zoomChest;
	[SerializeField] private HOPortal m_zone_HO;
	[SerializeField] private ActiveZone m_zoneZoomBoard;
	[SerializeField] private ActiveZone m_zoneUseOil;
	[SerializeField] private ActiveZone m_zoneFindGreenLamp;
	[SerializeField] private ActiveZone m_zoneGreenLampTip;
	[SerializeField] private ActiveZone m_zoneBoxMove;
	[SerializeField] private ActiveZone m_zoneFindRedLamp;
	[SerializeField] private ActiveZone m_zoneZoomScales;
	[SerializeField] private ActiveZone m_zoneRobotTip;
	[SerializeField] private ActiveZone m_zoneLiftActivate;
	[SerializeField] private ActiveZone m_zoneLiftFinal;
	[SerializeField] private ActiveZone m_zoneRobotActivate;
	[SerializeField] private Sprite m_layerGreenLamp;
	[SerializeField] private Sprite m_layerChestOpen;
	[SerializeField] private Sprite m_layerChestClosed;
	[SerializeField] private Sprite m_layerRedLamp;
	[SerializeField] private Sprite m_layerCard;
	[SerializeField] private Sprite m_layerRubDown;
	[SerializeField] private Sprite m_layerRubUp;
	[SerializeField] private Sprite m_blackSquare;
	[SerializeField] private CompositionSequence m_MasloNalivaetsya2;
	[SerializeField] private CompositionSequence m_Yachiki3;
	[SerializeField] private CompositionSequence m_anim_liftSeredina7;
	[SerializeField] private CompositionSequence m_anim_LiftStart11;
	[SerializeField] private CompositionSequence m_anim_liftVniz6;
	[SerializeField] private CompositionSequence m_anim_robotIdle_On9;
	[SerializeField] private CompositionSequence m_anim_robotIdet10;
	[SerializeField] private CompositionSequence m_anim_robotIDLE28;
	[SerializeField] private CompositionSequence m_anim_robotNaMeste5;
	[SerializeField] private CompositionSequence m_anim_LiftSvrhuVniz1;
	[SerializeField] private ZonalContainer m_hoZonalEmitter;
	/// <summary>
	/// Set on the live branch of the box-move task after the slide and a further 1-second timer,
	/// and at once on its completed branch; ValidateLayers shows the scales zoom while it is set
	/// and 104_rubilnik_on is not.
	/// </summary>
	public const string GS_BERTH_BOX_MOVED = "104_berth_boxes_moved"; //Перемещён груз и потушен зелёный сигнал.
	public const string GS_LIFT_BOTTOM = "104_berth_lift_bottom"; //лифт спущен в самый низ
	public const string GS_LIFT_MIDDLE = "104_berth_lift_middle"; // лифт сломан, спускается
	public const string GS_LORRY_DISABLED = "104_berth_lorry_disabled"; // Вагонетка сломана, робот не прицеплен
	public const string GS_BERTH_WAY_BOTTOM_OPEN = "104_berth_way_bottom_opened"; // Способ открытия двери внизу


	public Scene_104_berth(): base()
	{
	}

	public override void Awake()
	{

		base.Awake();

		Debug.Log("startLoc104");
	
		//
		// Zones
		//

		CreateLevelLink(m_zonePortalBack, "102_port", Cursor.Type.MoveDown);
		CreateHOLink(m_zone_HO, "104_ho");
		CreateZoomLink(m_zoomChest, "104_zoom_chest");
		CreateZoomLink(m_zoneZoomBoard, "104_zoom_board");
		CreateZoomLink(m_zoneZoomScales, "104_zoom_scales");
		
		m_returnLocationID = "102_port";


		//
		// Initial states
		//

		m_zonePortal106Airplane.Hide();
		// The later step zones start hidden; the ValidateLayers call at the end of Start re-shows
		// those whose GameState flags are already set, so re-entering the scene lands at the
		// reached step.
		m_zoneFindGreenLamp.Hide();
		m_zoneBoxMove.Hide();
		m_zoneFindRedLamp.Hide();
		m_zoneZoomScales.Hide();
		m_zoneLiftActivate.Hide();
		m_zoneLiftFinal.Hide();
		m_zoneRobotActivate.Hide();

		// m_Yachiki3 and m_anim_LiftStart11 are only stopped, not hidden, so they stay visible;
		// the other sequences stay hidden until a step or ValidateLayers shows them.
		m_MasloNalivaetsya2.StopAndHide();
		m_Yachiki3.Stop();
		m_anim_LiftStart11.Stop();
		m_anim_liftSeredina7.StopAndHide();
		m_anim_liftVniz6.StopAndHide();
		m_anim_robotIdet10.StopAndHide();
		m_anim_robotIdle_On9.StopAndHide();
		m_anim_robotIDLE28.StopAndHide();
		m_anim_LiftSvrhuVniz1.StopAndHide();

		m_layerCard.Hide();
		m_layerChestOpen.Hide();
		m_layerRubUp.Hide();
		m_blackSquare.Hide();
	}

	public override void Start()
	{
		base.Start();

		//
		// Background sound
		//

		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("104/104_internoise");

		//
		// Hints initialization
		//

		GlobalHint.RegisterMiniQuestInfo(this.name, m_zoomChest.name, "mq_104_need_to_use_perfocard", true);
		GlobalHint.RegisterMiniQuestInfo(this.name, m_zone_HO.name, "mq_104_need_solve_ho", true);
		// The robot mini-quest flag is cleared on each start before its zone is registered, while
		// the chest and HO flags are left as they are.
		GameState.Set("mq_104_need_to_use_robot", false);
		GlobalHint.RegisterMiniQuestInfo(this.name, m_zoneRobotActivate.name, "mq_104_need_to_use_robot", true);

		//
		// Tips
		//

		ShowTipOnClick(m_zoneGreenLampTip, "104_berth_green_lamp");	
		ShowTipOnClick(m_zoneRobotTip, "104_robot_tip");	
		ShowTipOnClick(m_zoneUseOil, "104_berth_need_oil");


		//
		// Tasks registration
		//

		//Выход в самолёт

		AddTriggerTask(m_zonePortal106Airplane, delegate(Task task){


			// The level loads from a 2-second timer rather than at once, which leaves time for the
			// elevator sound and for the black square, starting at zero opacity, to fade in.
			m_blackSquare.Show();
			AudioSystem.PlaySound("104/104_elevator");
			m_blackSquare.opacity =0;
			m_blackSquare.FadeIn(1,2);
			AddTimer(2, delegate(Timer timer) {
				App.LoadLevel("106_airplane");
			});


		});

		//использование масла из канистры
		AddApplyToolTask("102_oil_canister", m_zoneUseOil, task => 
		{
			m_zoneUseOil.Hide();
			// The else branch handles an already-complete task: it skips the pour animation and
			// sound and shows the box-move zone straight away.
			if(!task.complete) {
				m_MasloNalivaetsya2.ShowAndPlay();
				AudioSystem.PlaySound("104/104_oil_floor");

				// The box-move zone appears only when the pour sequence finishes, so the boxes
				// can't be moved mid-animation.
				m_MasloNalivaetsya2.onFinish += delegate(CompositionSequence fin) {
					m_zoneBoxMove.Show();
				};
			} else {
				m_MasloNalivaetsya2.Show();
				m_MasloNalivaetsya2.Rewind();	
				m_zoneBoxMove.Show();
			}
			
		});

		//перемещение груза
		AddTriggerTask(m_zoneBoxMove, delegate(Task task){
			
			m_zoneBoxMove.Hide();

			// On the live path the flag and the scales zoom wait for the slide to finish plus one
			// second; the completed path below sets them at once and calls ValidateLayers so
			// flag-driven layers catch up.
			if(!task.complete){
				m_Yachiki3.Play();
				AudioSystem.PlaySound("104/104_box_slide");
				

				m_Yachiki3.onFinish += delegate(CompositionSequence fin) {
					m_zoneFindGreenLamp.Show();
					m_zoneGreenLampTip.Hide();

					AddTimer(1, delegate(Timer timer){
						m_zoneZoomScales.Show();

						GameState.SetIfNot(GS_BERTH_BOX_MOVED);
						
					});
					
				};

			} else {
				m_Yachiki3.Rewind();
				m_zoneFindGreenLamp.Show();
				m_zoneGreenLampTip.Hide();

				
				m_zoneZoomScales.Show();
				GameState.SetIfNot(GS_BERTH_BOX_MOVED);
				ValidateLayers();


			}

		});


		//Нахождение зелёного фонаря
		AddFindToolTask("104_green_lamp", m_layerGreenLamp.gameObject, m_zoneFindGreenLamp, (task)=>{

		});

		//Нахождение красного фонаря
		AddFindToolTask("104_red_lamp", m_layerRedLamp.gameObject, m_zoneFindRedLamp, (task) => 
		{
			// The 105 mini-quest flag is set only on the live completion, not when the completed
			// task is handled again.
			if( ! task.complete )
			{
				GameState.Set ("mq_105_need_apply_red_lamp", true);
			}
		});

		// A plain click handler rather than a task, so it can fire any number of times. Each click
		// hides the zone, replays m_anim_liftSeredina7 and, when it ends, shows the lift tip and
		// the zone again. Assigning onFinish with = replaces the previous handler instead of
		// adding one per click.
		m_zoneLiftActivate.onMouseClick += delegate(MouseResponder click){

			m_zoneLiftActivate.Hide();
			m_anim_liftSeredina7.Play();
			AudioSystem.PlaySound("104/104_lift_neudachno2");
			m_anim_liftSeredina7.onFinish = delegate(CompositionSequence fin) 
			{
				ShowTip("104_lift_tip");
				m_zoneLiftActivate.Show();
			
			};

		};


		//Использование робота

		AddTriggerTask(m_zoneRobotActivate, delegate(Task task){
			m_zoneLiftActivate.Hide();
			if(!task.complete) {
				m_zoneRobotActivate.Hide();
				m_anim_robotIdle_On9.StopAndHide();
				m_anim_LiftStart11.StopAndHide();
				// GS_LIFT_MIDDLE decides whether the lift is swapped from the middle pose to
				// m_anim_liftVniz6. This is checked both when the robot starts walking and when it
				// finishes, and the lift-final zone is offered only in that case.
				if(GameState.Has(GS_LIFT_MIDDLE) ){
					m_anim_liftSeredina7.StopAndHide();
					m_anim_liftVniz6.Show();
				}

				m_anim_robotIdet10.ShowAndPlay();
				AudioSystem.PlaySound("104/104_robot_tyanet_vagonetku");

				m_anim_robotIdet10.onFinish = delegate(CompositionSequence fin) {
					m_anim_robotIdet10.StopAndHide();
					m_anim_LiftStart11.StopAndHide();
					if(GameState.Has(GS_LIFT_MIDDLE) ){
						m_anim_liftSeredina7.StopAndHide();
						m_anim_liftVniz6.Show();
						m_zoneLiftFinal.Show();
					}
					m_anim_robotIDLE28.ShowAndPlay();

					// With GS_LIFT_MIDDLE also set, the ValidateLayers call that follows keeps
					// m_zoneLiftFinal shown and hides the lift-activate zone.
					GameState.SetIfNot(GS_LORRY_DISABLED);
					ValidateLayers();

				};
			} else {
				m_zoneRobotActivate.Hide();
				m_anim_robotIdle_On9.StopAndHide();
				m_anim_robotIdet10.StopAndHide();
				m_anim_robotIDLE28.ShowAndPlay();

				GameState.SetIfNot(GS_LORRY_DISABLED);
				ValidateLayers();
			}

		});

		//Спуск лифта вниз

		AddTriggerTask(m_zoneLiftFinal, delegate(Task task){
			m_zoneLiftFinal.Hide();
			
			if(!task.complete){
				m_anim_liftSeredina7.StopAndHide();
				m_anim_liftVniz6.ShowAndPlay();
				AudioSystem.PlaySound("104/104_lift_udachno");

				// GS_LIFT_BOTTOM is set only after the descent animation ends, together with
				// showing the portal and the way-open tip.
				m_anim_liftVniz6.onFinish = delegate(CompositionSequence fin) {
					GameState.SetIfNot(GS_LIFT_BOTTOM);
					ShowTip("104_way_to_airplane_open");
					m_zonePortal106Airplane.Show();
					 
				};

			} else {
				// Completed path: show m_anim_liftVniz6 without playing it and set the bottom flag
				// directly.
				m_anim_liftSeredina7.StopAndHide();
				m_anim_liftVniz6.Show();
				m_anim_liftVniz6.Rewind();
				GameState.SetIfNot(GS_LIFT_BOTTOM);
			}


		});

		// Called after every task is registered, so restored flags can show the zones the handlers
		// above react to.
		ValidateLayers();

	}

	public override void OnLeave()
	{
		base.OnLeave();
		
		//
		// Stop background looping sounds
		//
		
		AudioSystem.StopInternoise();
	}

	/// <summary>
	/// Revalidates so the berth reflects any GameState flags that changed while a zoom scene was
	/// open.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
		
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();

		// Once the chest flag is set, the chest is drawn open with the card, and the red lamp can
		// be found; the tool check just below hides that zone again once the lamp is held.
		if(GameState.Has("104_zoom_chestoil_quarter_find")){
			m_layerChestClosed.Hide();
			m_layerCard.Show();
			m_layerChestOpen.Show();
			m_zoneFindRedLamp.Show();
		}

		if(Tools.Have("104_red_lamp")){
			m_zoneFindRedLamp.Hide();
		}

		// The robot becomes usable once 105_mg_semaphore_complete is set and stays usable until
		// GS_LORRY_DISABLED is set.
		if(	GameState.Has("105_mg_semaphore_complete") && !GameState.Has(GS_LORRY_DISABLED)){
			m_zoneRobotActivate.Show();
			m_zoneRobotTip.Hide();
			m_anim_robotNaMeste5.Hide();
			m_anim_robotIdle_On9.Show();
		} 


		if( GameState.Has("105_mg_semaphore_complete") && !GameState.Has(GS_LORRY_DISABLED)){
			m_zoneRobotActivate.Show();
			m_zoneRobotTip.Hide();
			m_anim_robotNaMeste5.Hide();
			m_anim_robotIdle_On9.Show();
		}

		if(GameState.Has("104_ho_complete")){
			m_zone_HO.Hide();
		}
		if(GameState.Has("104_rubilnik_on")){
			m_layerRubDown.Hide();
			m_layerRubUp.Show();
			m_zoneZoomScales.Hide();
		}
		if(GameState.Has(GS_LIFT_MIDDLE) && GameState.Has(GS_LORRY_DISABLED))
		{	
			m_zoneLiftActivate.Hide();
			m_zoneLiftFinal.Show();
		}
		// The scales zoom stays available from the box move until the switch flag is set, which
		// also hides it in the block above.
		if(GameState.Has(GS_BERTH_BOX_MOVED) && !GameState.Has("104_rubilnik_on")){
			m_zoneZoomScales.Show();
		}
		// This plays the lift start when the switch is on but neither the lift-middle nor the
		// lorry flag is set. Its end sets GS_LIFT_MIDDLE, so later validations skip this block,
		// and the GS_LIFT_MIDDLE block below keeps the middle pose instead.
		if(GameState.Has("104_rubilnik_on") && ! GameState.Has(GS_LIFT_MIDDLE) && !GameState.Has(GS_LORRY_DISABLED)){
			m_anim_LiftStart11.Play();
			AudioSystem.PlaySound("104/104_lift_neudachno");
			Debug.Log("play_sound_neudachno");
			


			m_anim_LiftStart11.onFinish = delegate(CompositionSequence fin3) {
				m_anim_LiftStart11.StopAndHide();
				m_anim_liftSeredina7.Show();
				ShowTip("104_lift_tip");
				m_zoneLiftActivate.Show();
				GameState.SetIfNot(GS_LIFT_MIDDLE);
			};
		}
		// The lorry is disabled while the switch is off and no lift flag is set: the robot is put
		// in its final idle pose and the lift-final zone is offered directly.
		if(GameState.Has(GS_LORRY_DISABLED) && !GameState.Has("104_rubilnik_on") && !GameState.Has(GS_LIFT_MIDDLE) && !GameState.Has(GS_LIFT_BOTTOM)){
			m_zoneLiftFinal.Show();
			m_zoneLiftActivate.Hide();
			m_zoneRobotActivate.Hide();
			m_zoneRobotTip.Hide();
			m_anim_liftVniz6.StopAndHide();
			m_anim_LiftStart11.StopAndHide();
			m_anim_liftSeredina7.StopAndHide();
			m_anim_robotIdle_On9.StopAndHide();
			m_anim_robotIdet10.StopAndHide();
			m_anim_robotNaMeste5.StopAndHide();
			m_anim_robotIDLE28.ShowAndPlay();

		}

		// The same case with the switch on plays the lift-from-top animation instead. Its end sets
		// GS_LIFT_BOTTOM and shows the portal, so this block does not repeat.
		if(GameState.Has(GS_LORRY_DISABLED) && GameState.Has("104_rubilnik_on") && !GameState.Has(GS_LIFT_MIDDLE) && !GameState.Has(GS_LIFT_BOTTOM)){
			m_zoneLiftFinal.Show();
			m_zoneLiftActivate.Hide();
			m_zoneRobotActivate.Hide();
			m_zoneRobotTip.Hide();
			m_anim_liftVniz6.StopAndHide();
			m_anim_LiftStart11.StopAndHide();
			m_anim_liftSeredina7.StopAndHide();
			m_anim_robotIdle_On9.StopAndHide();
			m_anim_robotIdet10.StopAndHide();
			m_anim_robotNaMeste5.StopAndHide();
			m_anim_robotIDLE28.ShowAndPlay();
			m_anim_LiftSvrhuVniz1.ShowAndPlay();
			AudioSystem.PlaySound("104/104_lift_sverhuvniz");

			m_anim_LiftSvrhuVniz1.onFinish = delegate(CompositionSequence fin) {
				AudioSystem.StopSound("104/104_lift_sverhuvniz");
				m_zonePortal106Airplane.Show();
		
				GameState.SetIfNot(GS_LIFT_BOTTOM);
			};

		}

		// Example: with GS_LIFT_MIDDLE and GS_LORRY_DISABLED set but no GS_LIFT_BOTTOM, this block
		// shows the lift-activate zone. The next block then hides it and swaps the middle pose for
		// m_anim_liftVniz6, leaving only the lift-final zone.
		if(GameState.Has(GS_LIFT_MIDDLE) && ! GameState.Has(GS_LIFT_BOTTOM) ){
			m_anim_LiftStart11.StopAndHide();
			
			m_anim_liftSeredina7.Show();
			m_zoneLiftActivate.Show();

		}

		if(GameState.Has(GS_LORRY_DISABLED) && !GameState.Has(GS_LIFT_BOTTOM) && GameState.Has(GS_LIFT_MIDDLE)){
			m_zoneLiftFinal.Show();
			m_zoneLiftActivate.Hide();
			m_zoneRobotActivate.Hide();
			m_anim_liftVniz6.Show();

			m_anim_LiftStart11.StopAndHide();
			m_anim_liftSeredina7.StopAndHide();
			m_anim_robotIdle_On9.StopAndHide();
			m_anim_robotIdet10.StopAndHide();
			m_anim_robotNaMeste5.StopAndHide();
			m_anim_robotIDLE28.ShowAndPlay();
	
		}

		// Bottom reached with the lorry disabled: the lift and robot are set to their end poses
		// and every lift and robot zone is hidden.
		if(GameState.Has(GS_LORRY_DISABLED) && GameState.Has(GS_LIFT_BOTTOM)){
			m_anim_liftVniz6.Show();
			m_anim_liftVniz6.Rewind();
			m_anim_robotIDLE28.ShowAndPlay();

			m_anim_LiftStart11.StopAndHide();
			m_anim_liftSeredina7.StopAndHide();
			m_anim_robotIdle_On9.StopAndHide();
			m_anim_robotIdet10.StopAndHide();
			m_anim_robotNaMeste5.StopAndHide();
			m_zoneRobotActivate.Hide();
			m_zoneRobotTip.Hide();
			m_zoneLiftFinal.Hide();
			m_zoneLiftActivate.Hide();
		}
		// Runs last, so once GS_LIFT_BOTTOM is set the portal is shown and the lift zones are
		// hidden whatever the earlier blocks did.
		if(GameState.Has(GS_LIFT_BOTTOM)){
			m_zonePortal106Airplane.Show();
			m_zoneLiftFinal.Hide();
			m_zoneLiftActivate.Hide();

		}

	}




}
