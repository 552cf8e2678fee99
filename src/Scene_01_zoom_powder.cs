/*
 * Runs a zoom scene with two pickups, a brush tool and a dial piece, each wired as a trigger task.
 * The first pickup hides the item, sets its game-state flag and opens the tool-found screen. That
 * screen's callback logs an analytics event, reloads the inventory, reports the pickup to tutorial
 * step 4 and revalidates layers. When the task is already complete, only the hidden state and flag
 * are restored. AddTutorial builds tutorial steps 4 and 5, which lead from the pickups to the dial
 * in the inventory. ValidateLayers disables the scene once both flags are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_01_zoom_powder : ZoomSceneRound
{
	/// <summary>
	/// Game-state keys for the two pickups; ValidateLayers acts only once both are present.
	/// </summary>
	public const string GS_DISK2_FOUNDED = "01_disk2_founded";
	public const string GS_BRUSH_FOUNDED = "01_brush_founded";

	[SerializeField] Sprite m_layerBrush;
	[SerializeField] GameContainer m_disk2;

	[SerializeField] ActiveZone m_zoneFindBrush;
	[SerializeField] ActiveZone m_zoneFindDisk;

	/// <summary>
	/// These stay null unless AddTutorial gets past its early returns; step4 and step5 are always
	/// created together, so a non-null step4 means step5 exists too.
	/// </summary>
	Tutorial tutorial;
	TutorialStep step4;
	TutorialStep step5;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();

		AddTutorial();

		// On the first trigger the full pickup sequence runs; the complete branch below replays
		// only its end state, with no screen or analytics.
		AddTriggerTask( m_zoneFindBrush, (task) =>
		{
			if(!task.complete)
			{
				m_layerBrush.Hide();
				GameState.SetIfNot( GS_BRUSH_FOUNDED );

				// The tutorial window is hidden while the tool-found screen is up, and the
				// callback shows it again only if the dial has not been picked up yet.
				if(!Tutorial.isComplete && tutorial!=null)
					tutorial.m_display.HideWindow();

				ToolFoundScreen.Show(Tools.Add("02_brush"), delegate(ToolFoundScreen tfs)
				{
                	// The analytics event, with the calendar and play time values, is sent only
                	// when SetIfNot returns true for the key.
                	if(AppState.SetIfNot("0063_brush_found", true)) 
                	{
                		DebugUtils.Log("flurry event: 0063_brush_found");
                		DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                		DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                		Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0063_brush_found", new Dictionary<string, string>(){ {"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}});
                	}

					if(!Tutorial.isComplete && tutorial!=null && !Tools.Have("01_dial"))
						tutorial.m_display.ShowWindow();

					InventoryPanel.Reload(true);


					// While the tutorial runs and step 4 was not skipped, the pickup is reported
					// to step 4 after 0.3 s and the zone is hidden at that moment; otherwise the
					// zone hides at once.
					if(!Tutorial.isComplete && step4 != null && !step4.skipped)
					{
						Debug.Log("Brush action!");
						AddTimer(0.3f,(t)=> {step4.OnElementAction(m_zoneFindBrush); m_zoneFindBrush.Hide();});
					}
					else
						m_zoneFindBrush.Hide();

					ValidateLayers();
                    

					App.SetTargetResponder(null);
				});
			}
			else
			{
				m_layerBrush.Hide();
				GameState.SetIfNot( GS_BRUSH_FOUNDED );
				m_zoneFindBrush.Hide();
				ValidateLayers();
			}
		}, Cursor.Type.HandAnimated);

		AddTriggerTask( m_zoneFindDisk, (task) =>
		{
			if(!task.complete)
			{
				m_disk2.Hide();
				GameState.SetIfNot( GS_DISK2_FOUNDED );

				// If the dial is already owned, the existing tool is reused so that piecesFound
				// keeps counting on one instance; Tools.Add is used only the first time.
				Tool tool = Tools.Have("01_dial")?Tools.Get("01_dial"):Tools.Add("01_dial");

				if(!Tutorial.isComplete && tutorial!=null)
					tutorial.m_display.HideWindow();

				ToolFoundScreen.Show(tool, delegate(ToolFoundScreen tfs)
				{

                	if(AppState.SetIfNot("0064_part_found", true)) 
                	{
                		DebugUtils.Log("flurry event: 0064_part_found");
                		DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                		DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                		Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0064_part_found", new Dictionary<string, string>(){ {"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}});
                	}

					if(!Tutorial.isComplete && tutorial!=null && !Tools.Have("02_brush"))
						tutorial.m_display.ShowWindow();
					
						// Each disk pickup counts one piece. Example: with 3 pieces already found
						// the count becomes 4, and if 01_brush_powder is also owned, the
						// mini-quest flag for applying powder with the brush is set.
						tool.piecesFound++;
						InventoryPanel.Reload (true);
						if (Tools.Have ("01_brush_powder") && Tools.Have ("01_dial") && ( Tools.Get ("01_dial").piecesFound )== 4) {
							GameState.Set ("mq_02_zoom_book_need_apply_powder_brush", true);
						}


					if(!Tutorial.isComplete && step4 != null && !step4.skipped)
					{
						Debug.Log("disk action!");
						AddTimer(0.3f,(t)=> {step4.OnElementAction(m_zoneFindDisk); m_zoneFindDisk.Hide();});
					}
					else
						m_zoneFindDisk.Hide();


					ValidateLayers();

                    
					App.SetTargetResponder(null);
				});
			}
			else
			{
				m_disk2.Hide();
				GameState.SetIfNot( GS_DISK2_FOUNDED );
				m_zoneFindDisk.Hide();
				ValidateLayers();
			}
		}, Cursor.Type.HandAnimated);
	}

	/// <summary>
	/// Returns early while hint info is being collected, or when the tutorial is complete or past
	/// step 5. Otherwise it registers steps 4 and 5, starts the tutorial and forces step 4 if the
	/// saved step is lower.
	/// </summary>
	void AddTutorial()
	{
		if (GlobalHint.NeedCollectGameInfo) 
			return;


		if(Tutorial.isComplete || Tutorial.currentStep > 5)
			return;


		Debug.Log("Tutorial step = "+Tutorial.currentStep);

		tutorial = Tutorial.instance;

		step4 = new TutorialStep()
		{
			number = 4,
			actionText = "01_take_disk_click",
			text = "01_take_disk",
			position = new Vector2((UI.wide?405:785)-UI.leftSide,375),
			screen = (ZoomScene)this,
			arrowsPos = new List<Vector2>{m_zoneFindDisk.globalPos,m_zoneFindBrush.globalPos},
			
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>
			{
				new TutorialStep.TutorialActionObject
				{
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.None,
					stepAction = TutorialStep.StepAction.None,
					element = m_zoneFindDisk,
				},
				new TutorialStep.TutorialActionObject
				{
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.None,
					stepAction = TutorialStep.StepAction.None,
					element = m_zoneFindBrush,
				},
			}
		};

		step4.onStart += delegate(TutorialStep step) {
            if(AppState.SetIfNot("0062_dialog_5_show", true)) 
            {
                DebugUtils.Log("flurry event: 0062_dialog_5_show");
                DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0062_dialog_5_show", new Dictionary<string, string>(){ {"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}});
            }
        };

		// Opens the locked inventory and points step 5 at the dial slot. The arrow takes the
		// slot's x with y fixed at 110. If several slots hold the dial, the last one found wins.
		step4.onFinish += delegate(TutorialStep finish) {
			// Если не нашли степ диска - прячем, чоб не мешал
			if(!Tools.Have("01_dial"))
				tutorial.HideTutorial();
			
			GenericPanel<InventoryPanel>.instance.LockInventory();
			MouseResponder target = null;

			InventoryPanel.Reload(true);
			InventoryPanel.DoOpen();
			// по идее нет способа без завершения миссии перейти, так что сразу так можно
			foreach(InventorySlot slot in GenericPanel<InventoryPanel>.instance.slots)
				if(slot.tool!=null && slot.tool.name == "01_dial")
				{
					Debug.Log("set responder to dial");
					target = slot;
				}

			if(target != null)
			{
				Debug.Log("responder not null");
				Vector2 pos = new Vector2(target.transform.position.x,110);
				step5.arrowsPos.Add(pos);
			}		
		};

		step5 = new TutorialStep()
		{
			number = 5,
			actionText = "01_parts_click",
			text = "01_parts",
			position = new Vector2(1550-UI.leftSide,525),
			screen = (ZoomScene)this,
			arrowsPos = new List<Vector2>(),
			
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>
			{
				new TutorialStep.TutorialActionObject
				{
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.None,
					stepAction = TutorialStep.StepAction.None,
					element = m_inputBlocker,
				}
			}
		};

		
		// Clicks on the input blocker, the only available object of step 5, are reported to that
		// step.
		m_inputBlocker.onMouseClick += step5.OnElementAction;

		// Locks and opens the inventory and sets ToolFoundScreen.invLocked. It then shows the
		// input blocker, whose click is reported to step 5.
		step5.onStart += delegate (TutorialStep step) {
            if(AppState.SetIfNot("0065_dialog_6_show", true)) 
            {
                DebugUtils.Log("flurry event: 0065_dialog_6_show");
                DebugUtils.Log("t_log_cal: " + App.LogCalTime());
                DebugUtils.Log("t_log_play: " + App.LogPlayTime());
                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0065_dialog_6_show", new Dictionary<string, string>(){ {"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}});
            }
			
			GenericPanel<InventoryPanel>.instance.LockInventory();

			InventoryPanel.Reload (true);
			InventoryPanel.DoOpen();

            ToolFoundScreen.invLocked = true;
			m_inputBlocker.Show();
		};

		// Undoes step 5's setup, sets tutor_move_flag_4 and disables this scene.
		step5.onFinish += delegate (TutorialStep finish) {

			GenericPanel<InventoryPanel>.instance.UnlockInventory();
			InventoryPanel.DoClose();
			m_inputBlocker.Hide();

			GameState.Set("tutor_move_flag_4");

			Disable();
		};


		tutorial.RegisterTutorialStep(step4);
		tutorial.RegisterTutorialStep(step5);

		// When resuming directly at step 5, the same dial-slot arrow that step 4's finish handler
		// adds is added here.
		if(Tutorial.currentStep==5)
		{
			MouseResponder target = null;

			// по идее нет способа без завершения миссии перейти, так что сразу так можно
			foreach(InventorySlot slot in GenericPanel<InventoryPanel>.instance.slots)
				if(slot.tool!=null && slot.tool.name == "01_dial")
				{
					Debug.Log("set responder to dial");
					target = slot;
				}

			if(target != null)
			{
				Debug.Log("responder not null");
				Vector2 pos = new Vector2(target.transform.position.x,110);
				step5.arrowsPos.Add(pos);
			}
		}

		tutorial.Start(this, true, ()=>{Debug.Log("started tutorial");});

		// Below step 4 the tutorial is jumped to step 4.
		if(Tutorial.currentStep<4 && !Tutorial.isComplete && tutorial!=null)
		{
			Debug.Log("activating step");
			Tutorial.currentStep = 4;
			tutorial.ActivateStep(4);
		}

		// If step 4 was already skipped, the target responder is reset to null after 0.5 s.
		if(Tutorial.currentStep==4 && !Tutorial.isComplete && tutorial!=null && step4.skipped)
		{
			AddTimer(0.5f, t=>{
				Debug.Log("freeing responders");
				App.SetTargetResponder(null);
			});
		}
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();

		// Runs only after both pickups, and only while 01_zoom_powder_disabled is unset.
		if(GameState.Has(GS_BRUSH_FOUNDED) && GameState.Has(GS_DISK2_FOUNDED) && !GameState.Has("01_zoom_powder_disabled"))
		{
			// The timer callback checks this against null because Unity's equality treats a
			// destroyed object as null, so Disable is skipped if the scene is gone within 1.1 s.
			if(step4 != null && step4.skipped)
			AddTimer( 1.1f, t=> {if(this!=null) Disable();} );

			// With the tutorial finished, the flag is set and the scene disabled at once. During
			// an unskipped tutorial, step 5's finish handler does this instead.
			if(Tutorial.isComplete)
			{
				GameState.Set("tutor_move_flag_4");
				Disable();
			}
		}
	}
}
