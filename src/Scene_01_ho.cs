/*
 * Runs a hidden-object scene where items are applied to zones in a fixed chain. Needles free the
 * corkscrew handle; keys start a mechanism that reveals pincers; pincers expose the box handle;
 * the handle opens a box with scissors; scissors reveal the head; the head opens a place for the
 * corkscrew handle; that finally yields the corkscrew tool. Awake stops and hides the later-stage
 * layers, then Start calls ValidateLayers, which replays saved GameState flags with animations
 * rewound. Key and needle click counts persist across visits and drive tutorial steps 102 to 104.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Scene_01_ho : SymbolHOScene
{
    /// <summary>
    /// Stage animations. Awake stops them, the Use handlers play them, and ValidateLayers rewinds
    /// them for stages already finished on an earlier visit.
    /// </summary>
    [SerializeField] private CompositionSequence m_box15;
    [SerializeField] private CompositionSequence m_box26;
    [SerializeField] private CompositionSequence m_box37;
    [SerializeField] private CompositionSequence m_animOpenLord;
    [SerializeField] private CompositionSequence m_krab8;
    [SerializeField] private CompositionSequence m_animCutBox;
    [SerializeField] private CompositionSequence m_poduwka4;
    [SerializeField] private CompositionSequence m_wtopor3;

    [SerializeField] private Sprite m_layerCleshnya1;
    [SerializeField] private Sprite m_layerCleshnya2;
    [SerializeField] private GameContainer m_layerPodushka;
    [SerializeField] private GameContainer m_chela1;
    [SerializeField] private GameContainer m_chela2;
    [SerializeField] private GameContainer m_keysOnMachine;
    [SerializeField] private Sprite m_layerBoxHandle;
    [SerializeField] private Sprite m_layerBoxHandle1;
    [SerializeField] private Sprite m_headOnLord;
    [SerializeField] private Sprite m_layerCorkscrew;
    [SerializeField] private Sprite m_layerScrew;
    [SerializeField] private Sprite m_layerCork;
    /// <summary>
    /// Layer lists handed to RegisterItem with each item's apply zone and handler. Some entries
    /// start hidden in Awake and appear only after an earlier step: m_layerKeys[2] when m_openbox1
    /// is triggered, m_layerScissors[0] when m_zoneOpenBox is, and m_layerPincers[1] when keys are
    /// applied.
    /// </summary>
    [SerializeField] private List<Sprite> m_layerKeys;
    [SerializeField] private List<Sprite> m_layerNeedles;
    [SerializeField] private List<Sprite> m_layerCorkscrewHandle;
    [SerializeField] private List<Sprite> m_layerPincers;
    [SerializeField] private List<Sprite> m_layerHandleInKrab;
    [SerializeField] private List<Sprite> m_layerScissors;
    [SerializeField] private List<Sprite> m_layerHead;

	/// <summary>
	/// Zones where a registered item is used. Start gives most of them a click tip, and each Use
	/// handler hides its own zone and shows the next one in the chain.
	/// </summary>
	[SerializeField] private ActiveZone m_applyHead;
	[SerializeField] private ActiveZone m_applyHandleLord;
	[SerializeField] private ActiveZone m_applyHandleBox;
	[SerializeField] private ActiveZone m_zoneOpenBox;
	[SerializeField] private ActiveZone m_applyKeys;
	[SerializeField] private ActiveZone m_applyKleshni;
	[SerializeField] private ActiveZone m_applyNeedles;
	[SerializeField] private ActiveZone m_applyScissors;
    [SerializeField] private ActiveZone m_openbox1;

    /// <summary>
    /// m_zoneFindCorkscrew is the last pickup and stays hidden until the corkscrew handle animation
    /// ends. m_zonePortalBack leads back to 01_princess_room.
    /// </summary>
    [SerializeField] private ActiveZone m_zoneFindCorkscrew;
    [SerializeField] private ActiveZone m_zonePortalBack;

    /// <summary>
    /// Clicks on key and needle layers. OnLeave saves them and Start reads them back, so the
    /// tutorial thresholds of 3 keys and 5 needles count across visits.
    /// </summary>
    private int keysCollected = 0;
    private int needlesCollected = 0;

    /// <summary>
    /// Passed to AudioSystem.PlayMusic together with "track02" in Start.
    /// </summary>
    private List<string> randomMusic = new List<string>()
    {
        { "track01" },
        { "track101" },
        { "track103" },
        { "track104" },        
        { "track105" },        
    };

    /// <summary>
    /// Set only when AddTutorial gets past its early return. Otherwise they stay null, and the
    /// click handlers test tutorial for null before calling RevertStep.
    /// </summary>
    private Tutorial tutorial;
    private TutorialStep step102;
    private TutorialStep step103;
    private TutorialStep step104;

    /// <summary>
    /// Puts the scene into its untouched state, with later animations stopped and later layers and
    /// zones hidden. Anything hidden here needs a matching Show in ValidateLayers, or a revisit
    /// after that step would leave it invisible.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // для всех, кто попадет в эту сцену через портал
        m_returnLocationID = "01_princess_room";
        CreateLevelLink(m_zonePortalBack, "01_princess_room", Cursor.Type.MoveDown);
        GameState.Set("01_ho_visited");

        m_box15.Stop();
		m_box26.Stop();

        m_layerBoxHandle.Hide();
        m_layerBoxHandle1.Hide();
        m_layerScissors[0].Hide();

        m_box37.Stop();
        m_keysOnMachine.Hide();
        m_layerPincers[1].Hide();
        m_animOpenLord.Stop();
        m_headOnLord.Hide();

        m_krab8.Stop();
        m_layerHandleInKrab[0].Hide();
        m_animCutBox.Stop();

        m_applyScissors.Hide();
        m_layerHead[0].Hide();

        m_poduwka4.StopAndHide();
        m_layerCorkscrewHandle[0].Hide();
        // The handle is also unclickable until UseNeedles, or the needles block in ValidateLayers,
        // sets ignoreMouse back to false.
        m_layerCorkscrewHandle[0].ignoreMouse = true;

        m_wtopor3.StopAndHide();
        m_zoneOpenBox.Hide();
        m_applyHandleLord.Hide();
        m_zoneFindCorkscrew.Hide();

        m_chela1.Hide();
        m_chela2.Hide();

        m_layerKeys[2].Hide();
    }

    /// <summary>
    /// Calls run in a fixed order: restore saved layers, attach tips and trigger zones, register
    /// items, load the counters, then build the tutorial. AddTutorial reads keysCollected and
    /// needlesCollected, so the counters must be loaded before it runs.
    /// </summary>
    public override void Start()
    {
        base.Start();
        AudioSystem.PlayMusic("track02", randomMusic);
        ValidateLayers();

        ShowTipOnClick(m_applyNeedles, "01_ho_cushion_click");
        ShowTipOnClick(m_applyKleshni, "01_ho_crad_click");
        ShowTipOnClick(m_applyScissors, "01_ho_box_click");
        ShowTipOnClick(m_applyHandleBox, "01_ho_no_handle");
        ShowTipOnClick(m_applyHead, "01_ho_no_head");
        ShowTipOnClick(m_applyHandleLord, "01_ho_corkscrew_click");
        ShowTipOnClick(m_applyKeys, "01_ho_cripto_device");

        // On a first trigger (task not complete) the box plays its opening with sound. When the
        // task is already complete, the box is rewound with Rewind(true) so the opened state shows
        // silently.
        AddTriggerTask(m_openbox1, delegate(Task task)
        {
            m_openbox1.Hide();
            // The key zone comes back only while keys are unused. Otherwise ValidateLayers has
            // already hidden it, and it must stay hidden.
            if (!GameState.Has ("01_ho_keys_used")) m_applyKeys.Show ();
                
            if (!task.complete)
            {
                m_layerKeys[2].Show();
                m_box15.ShowAndPlay();
                AudioSystem.PlaySound("01/ho/open_box");
            }
            else
            {
                m_box15.Show();
                m_box15.Rewind(true);
                m_layerKeys[2].Show();
            }
        });

        AddTriggerTask(m_zoneOpenBox, delegate(Task task)
        {
            m_zoneOpenBox.Hide();
            if (!task.complete)
            {
                m_layerScissors[0].Show();
                m_box26.Play();
                AudioSystem.PlaySound("01/ho/open_box");
            }
            else
            {
                m_layerScissors[0].Show();
                m_box26.Rewind(true);
            }
        });

        // Final pickup: hides the zone and animation, grants the corkscrew tool, clears the quest
        // flag, shows the found screen, and leaves the scene.
        AddTriggerTask(m_zoneFindCorkscrew, delegate(Task task)
        {
            m_zoneFindCorkscrew.Hide();

            m_wtopor3.StopAndHide();
            // Reuses the tool if the inventory already has it, so triggering again does not add a
            // second one.
            Tool tool = (Tools.Have("02_corkscrew")) ? Tools.Get("02_corkscrew") : Tools.Add("02_corkscrew");

            GameState.Set ("mq_01_need_to_do_ho", false);

            ToolFoundScreen.Show(tool, delegate(ToolFoundScreen finish) 
            {
                InventoryPanel.Reload(true);
                // Runs after the found screen closes and the inventory reloads, waiting 0.3
                // seconds before loading 01_princess_room.
                AddTimer(0.3f, delegate(Timer timer) 
                {
                    App.LoadLevel("01_princess_room");
                });
            });
        }, Cursor.Type.HandAnimated);

        // Each entry binds an item id to its layers, its apply zone and a handler that receives
        // rightUse and index.
        RegisterItem("01_needle", m_layerNeedles, m_applyNeedles, UseNeedles);
        RegisterItem("01_keys", m_layerKeys, m_applyKeys, UseKeys);
        RegisterItem("01_corkscrew_handle", m_layerCorkscrewHandle, m_applyHandleLord, UseCorkscrewHandle);
        RegisterItem("01_pincers", m_layerPincers, m_applyKleshni, UsePincers);
        RegisterItem("01_box_handle", m_layerHandleInKrab, m_applyHandleBox, UseBoxHandle);
        RegisterItem("01_scissors", m_layerScissors, m_applyScissors, UseScissors);
        RegisterItem("01_head", m_layerHead, m_applyHead, UseHead);
        readyToPlay = true;

        // GameState values are read back as text and parsed. If parsing fails, TryParse leaves the
        // counter at 0.
        if (GameState.Has("01_ho_keys_collected"))
            int.TryParse(GameState.Get("01_ho_keys_collected", 0).ToString(), out keysCollected);
        if (GameState.Has("01_ho_needles_collected"))
            int.TryParse(GameState.Get("01_ho_needles_collected", 0).ToString(), out needlesCollected);

        AddTutorial();
        // Every key click adds one. On the click that makes exactly 3, if the tutorial is running
        // past step 101, it jumps to step 104. For example, 2 keys saved last visit plus one click
        // gives 3 and triggers the jump.
        foreach (var key in m_layerKeys)
        {
            if (key != null)
            {
                key.onMouseClick += (MouseResponder a) =>
                {
                    keysCollected++;
       
                    Debug.Log("keys collected " + keysCollected + " current step " + Tutorial.currentStep);
                    if(keysCollected == 3 && !Tutorial.isComplete && tutorial != null && Tutorial.currentStep > 101)
                    {
                        Debug.Log("!!!!!!!!!!!!!!!!!!! ACTION!!!!!!!!!!!!!!!!");
                        Tutorial.currentStep = 104;
                        tutorial.RevertStep(104);
                    }
                };
            }
        }
        // Same scheme for needles: the click that makes exactly 5 moves a running tutorial to step
        // 103.
        foreach (var needle in m_layerNeedles)
        {
            if (needle != null)
            {
                needle.onMouseClick += (a) =>
                {
                    needlesCollected++;    
                    Debug.Log("needles collected " + needlesCollected);
                    if (needlesCollected == 5 && !Tutorial.isComplete && tutorial != null && Tutorial.currentStep > 101)
                    {
                        Debug.Log("!!!!!!!!!!!!!!!!!!! ACTION!!!!!!!!!!!!!!!!");
                        Tutorial.currentStep = 103;
                        tutorial.RevertStep(103);
                    }
                };
            }
        }
	}

	/// <summary>
	/// A correct use while tutorial step 103 is active first reports "complete_103" to step103. It
	/// then returns the tutorial to the step stored under "01_tuturial_restore_state", or 0 if none
	/// is stored. A wrong use shows the next wrong-use tip.
	/// </summary>
	void UseNeedles(bool rightUse, int index)
	{
        if (rightUse)
        {
            if(!Tutorial.isComplete && Tutorial.currentStep == 103)
            {
                Debug.Log("using needles");

                step103.OnElementAction("complete_103");

                int oldStep = 0;
                Debug.Log("old step before" + oldStep);
                int.TryParse(GameState.Get("01_tuturial_restore_state", 0).ToString() , out oldStep);
                Debug.Log("old step" + oldStep);
                Tutorial.currentStep = oldStep;
                tutorial.RevertStep( oldStep);

                Debug.Log("action, step = " + Tutorial.currentStep);
            }

			// These are the same visible changes as the needles block in ValidateLayers, but the
			// animation plays with sound instead of being rewound.
			GameState.Set("01_ho_needles_used");
			m_applyNeedles.Hide();
			m_layerPodushka.Hide();
			m_layerCorkscrewHandle[0].Show();
			m_layerCorkscrewHandle[0].ignoreMouse = false;
			AudioSystem.PlaySound("01/ho/apply_needles");
			m_poduwka4.ShowAndPlay();
		}
		else
		{
			ShowTip(m_wrongTipInfo.GetNext());
		}
	}

	/// <summary>
	/// Mirrors UseNeedles for tutorial step 104: reports "complete_here" to step104, then restores
	/// the saved step before applying the keys.
	/// </summary>
	void UseKeys(bool rightUse, int index)
	{
		if (rightUse)
		{
            if (!Tutorial.isComplete && Tutorial.currentStep == 104)
            {
                step104.OnElementAction("complete_here");

                int oldStep = 0;
                int.TryParse(GameState.Get("01_tuturial_restore_state", 0).ToString(), out oldStep);
                Debug.Log("old step" + oldStep);
                Tutorial.currentStep = oldStep;
                tutorial.RevertStep( oldStep);

                Debug.Log("action, step = " + Tutorial.currentStep);
            }


			GameState.Set("01_ho_keys_used");
			m_applyKeys.Hide();
            m_keysOnMachine.Show();
            m_layerPincers[1].Show();
            m_box37.ShowAndPlay();
			AudioSystem.PlaySound("01/ho/apply_keys");
            // The pincers zone appears only once m_box37 finishes, so the pincers cannot be
            // applied while the mechanism is still moving.
            m_box37.onFinish += delegate(CompositionSequence finish)
            {
                m_applyKleshni.Show();
            };
		}
		else
		{
			ShowTip(m_wrongTipInfo.GetNext());
		}
	}

	/// <summary>
	/// Sets the pincers flag and shows the box handle layer and its apply zone, which
	/// ValidateLayers repeats on revisits.
	/// </summary>
	void UsePincers(bool rightUse, int index)
	{
		if (rightUse)
		{
            GameState.Set("01_ho_pincers_used");
            m_applyKleshni.Hide();
            m_applyHandleBox.Show();
            m_chela1.Show();
            m_chela2.Show();
            m_layerHandleInKrab[0].Show();
            AudioSystem.PlaySound("01/ho/apply_pincers");
            m_krab8.Play();
		}
		else
		{
			ShowTip(m_wrongTipInfo.GetNext());
		}
	}

	/// <summary>
	/// Placing the handle opens two ways forward at once: the box zone that reveals the scissors
	/// and the scissors apply zone.
	/// </summary>
	void UseBoxHandle(bool rightUse, int index)
	{
		if (rightUse)
		{			
			GameState.Set("01_ho_box_handle_used");
			AudioSystem.PlaySound("01/ho/apply_handle");
			m_applyHandleBox.Hide();
            m_layerBoxHandle.Show();
            m_layerBoxHandle1.Show();
            m_zoneOpenBox.Show();
            m_applyScissors.Show();
		}
		else
		{
			ShowTip(m_wrongTipInfo.GetNext());
		}
	}

	/// <summary>
	/// Cutting the box reveals the head layer and its apply zone straight away, without waiting for
	/// m_animCutBox to end.
	/// </summary>
	void UseScissors(bool rightUse, int index)
	{
		if (rightUse)
		{
			GameState.Set("01_ho_scissors_used");
            m_applyScissors.Hide();
            m_layerHead[0].Show();
            m_animCutBox.Play();
			AudioSystem.PlaySound("01/ho/apply_scissors");
            m_applyHead.Show();
		}
		else
		{
			ShowTip(m_wrongTipInfo.GetNext());
		}
	}

	/// <summary>
	/// The corkscrew handle zone waits for m_animOpenLord to finish, as the pincers zone waits in
	/// UseKeys.
	/// </summary>
	void UseHead(bool rightUse, int index)
	{
		if (rightUse)
		{
			GameState.Set("01_ho_head_used");
			m_applyHead.Hide();
			m_headOnLord.Show();
			m_animOpenLord.Play();
			AudioSystem.PlaySound("01/ho/apply_head");
	
			m_animOpenLord.onFinish += delegate(CompositionSequence finish)
			{
				m_applyHandleLord.Show();
			};
		}
		else
		{
			ShowTip(m_wrongTipInfo.GetNext());
		}
	}

	/// <summary>
	/// Removes the cork and screw layers and plays m_wtopor3. The final pickup zone opens only when
	/// that animation ends.
	/// </summary>
	void UseCorkscrewHandle(bool rightUse, int index)
	{
		if (rightUse)
		{
			GameState.Set("01_ho_corkscrew_used");
			m_applyHandleLord.Hide();
			m_layerCork.Hide();
			m_layerScrew.Hide();
			m_wtopor3.ShowAndPlay();

			AudioSystem.PlaySound("01/ho/get_corkscrew");

			m_wtopor3.onFinish += delegate(CompositionSequence finish)
			{
				m_zoneFindCorkscrew.Show();
			};
		}
		else
		{
			ShowTip(m_wrongTipInfo.GetNext());
		}
	}

	/// <summary>
	/// Flags are checked in chain order, and each block hides the zone the block before it showed.
	/// For example, with keys and pincers both used, the keys block shows m_applyKleshni and the
	/// pincers block hides it again. The result is the state after the last finished step, with
	/// animations rewound and no sounds played.
	/// </summary>
	override public void ValidateLayers()
	{
		base.ValidateLayers();
		if (GameState.Has("01_ho_needles_used"))
		{
			m_applyNeedles.Hide();
			m_layerPodushka.Hide();
			m_layerCorkscrewHandle[0].Show();
			m_layerCorkscrewHandle[0].ignoreMouse = false;
            m_poduwka4.Show();
            m_poduwka4.Rewind(true);
		}
	
		if (GameState.Has("01_ho_keys_used"))
		{
			m_applyKeys.Hide();
            m_keysOnMachine.Show();
            m_layerPincers[1].Show();
            m_box37.Show();
            m_box37.Rewind(true);
            m_applyKleshni.Show();
		}

        if(GameState.Has("01_ho_pincers_used"))
        {
            m_applyKleshni.Hide();
            m_applyHandleBox.Show();
            m_chela1.Show();
            m_chela2.Show();
            m_layerHandleInKrab[0].Show();
            m_krab8.Rewind(false);
            m_krab8.Rewind(true);
        }

		if (GameState.Has("01_ho_box_handle_used"))
		{
			m_applyHandleBox.Hide();
            m_layerBoxHandle.Show();
            m_layerBoxHandle1.Show();
            m_zoneOpenBox.Show();
            m_applyScissors.Show();
		}

		if (GameState.Has("01_ho_scissors_used"))
		{
			m_applyScissors.Hide();
            m_layerHead[0].Show();
            m_animCutBox.Rewind(false);
            m_animCutBox.Rewind(true);
            m_applyHead.Show();
		}

		if (GameState.Has("01_ho_head_used"))
		{			
			m_applyHead.Hide();
			m_headOnLord.Show();
            m_animOpenLord.Rewind(true);
            m_applyHandleLord.Show();
		}

		if (GameState.Has("01_ho_corkscrew_used"))
		{
			m_applyHandleLord.Hide();
			m_layerCork.Hide();
			m_layerScrew.Hide();
            m_wtopor3.Show();
            m_wtopor3.Rewind(true);
            m_zoneFindCorkscrew.Show();
		}
	}

    /// <summary>
    /// Saves the click counters, which Start reads back on the next visit.
    /// </summary>
    override public void OnLeave()
    {
        base.OnLeave();

        GameState.Set("01_ho_keys_collected", keysCollected);
        GameState.Set("01_ho_needles_collected", needlesCollected);
    }

    /// <summary>
    /// Returns early if game info is being collected, the tutorial is complete, or the current step
    /// is outside 102 to 105. Step 102 covers the scene with m_inputBlocker until it is clicked.
    /// Steps 103 and 104 draw arrows between an apply zone and an inventory panel slot, and finish
    /// through the element names that UseNeedles and UseKeys report.
    /// </summary>
    private void AddTutorial()
    {
        Debug.Log("Tutorial step = " + Tutorial.currentStep);
        if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || Tutorial.currentStep > 105  || Tutorial.currentStep < 102)
            return;

        tutorial = Tutorial.instance;
        TutorialStep step = null;
        // The bubble sits at x 1550 shifted left by UI.leftSide, y 525.
        step = new TutorialStep() {
                    number = 102,
                    actionText = "01_ho_can_collect_click",
                    text = "01_ho_can_collect",
                    position = new Vector2(1550f - UI.leftSide, 525f),
                    screen = this,
                    availableObjects = new HashSet<TutorialStep.TutorialActionObject>() {
                        new TutorialStep.TutorialActionObject() {
                            alredyUsed = false,
                            displayAction = TutorialStep.DisplayAction.Hide,
                            stepAction = TutorialStep.StepAction.AcivateAllResponders,
                            element = m_inputBlocker,
                        },
                    }
                };
        // The blocker is shown only while step 102 runs, and its clicks are forwarded to the
        // step's element handler.
        step.onStart += delegate(TutorialStep step1) {
            m_inputBlocker.Show();
        };
        step.onFinish += delegate(TutorialStep finish) {
            m_inputBlocker.Hide();
            tutorial.HideTutorial();
        };
        m_inputBlocker.onMouseClick += step.OnElementAction;

        step103 = new TutorialStep() {
                        number = 103,
                        actionText = "01_ho_apply_needles_click",
                        text = "01_ho_apply_needles",
                        position = (UI.wide) ? new Vector2(500f - UI.leftSide, 525f) : new Vector2(800f - UI.leftSide, 525f),
                        screen = this,
                        arrowsPos =  new List<Vector2>()
                        {
                            m_applyNeedles.globalPos,
                            GenericPanel<SymbolHOPanel>.instance.slots[0].globalPos
                        },
                        availableObjects = new HashSet<TutorialStep.TutorialActionObject>() {
                            new TutorialStep.TutorialActionObject() {
                                alredyUsed = false,
                                displayAction = TutorialStep.DisplayAction.None,
                                stepAction = TutorialStep.StepAction.None,
                                element = m_applyNeedles,
                            },
                            new TutorialStep.TutorialActionObject() {
                                alredyUsed = false,
                                displayAction = TutorialStep.DisplayAction.None,
                                stepAction = TutorialStep.StepAction.None,
                                element = GenericPanel<SymbolHOPanel>.instance.slots[0],
                            },
                            new TutorialStep.TutorialActionObject() {
                                alredyUsed = false,
                                displayAction = TutorialStep.DisplayAction.Hide,
                                stepAction   = TutorialStep.StepAction.AcivateAllResponders,
                                elementName = "complete_103",
                            },
                        }
                    };
        // Ending step 103 hides the tutorial, clears the target responder and calls
        // step104.Complete().
        step103.onFinish += delegate(TutorialStep finish) {
            tutorial.HideTutorial();
            App.SetTargetResponder(null);
            step104.Complete();
        };

        step104 = new TutorialStep() {
                        number = 104,
                        actionText = "01_ho_apply_buttons_click",
                        text = "01_ho_apply_buttons",
                        position = new Vector2(1550f - UI.leftSide, 525f),
                        screen = this,
                        arrowsPos =  new List<Vector2>()
                        {
                            m_applyKeys.globalPos,
                            GenericPanel<SymbolHOPanel>.instance.slots[1].globalPos
                        },
                        availableObjects = new HashSet<TutorialStep.TutorialActionObject>() {
                            new TutorialStep.TutorialActionObject() {
                                alredyUsed = false,
                                displayAction = TutorialStep.DisplayAction.None,
                                stepAction = TutorialStep.StepAction.None,
                                element = m_applyKeys,
                            },
                            new TutorialStep.TutorialActionObject() {
                                alredyUsed = false,
                                displayAction = TutorialStep.DisplayAction.None,
                                stepAction = TutorialStep.StepAction.None,
                                element = GenericPanel<SymbolHOPanel>.instance.slots[1],
                            },
                            new TutorialStep.TutorialActionObject() {
                                alredyUsed = false,
                                displayAction = TutorialStep.DisplayAction.None,
                                stepAction   = TutorialStep.StepAction.Complete,
                                elementName = "complete_here",
                            },
                        }
                    };
        // If fewer than 3 keys have been clicked when step 104 starts, the tutorial hides itself
        // and the step stays dormant until the third key click sends it back to 104.
        step104.onStart += delegate(TutorialStep start) {
            if(keysCollected < 3)
            {
                tutorial.HideTutorial();
                App.SetTargetResponder(null);
            }
        };


        if(step != null)
            tutorial.RegisterTutorialStep(step);
        tutorial.RegisterTutorialStep(step103);
        tutorial.RegisterTutorialStep(step104);
        // The same hiding is applied right after starting. For example, on a revisit at step 103
        // with 4 needles saved, the tutorial stays hidden until the fifth needle click.
        tutorial.Start(this, true);

        if(Tutorial.currentStep == 103 && needlesCollected < 5){
            tutorial.HideTutorial();
            App.SetTargetResponder(null);
        }
        if(Tutorial.currentStep == 104 && keysCollected < 3){
            tutorial.HideTutorial();
            App.SetTargetResponder(null);
        }
    }

    public override Vector2? GlobalHintCandidate()
    {
        // During step 104 the hint points at the box first and then at a key. Otherwise the base
        // hint logic applies.
        if(!Tutorial.isComplete && Tutorial.currentStep == 104)
        {
            // m_layerKeys[1] is used only when m_layerKeys[2] is null. If neither applies, the
            // base hint logic decides.
            if(m_openbox1.visible)
                return m_openbox1.globalPos;
            else if(m_layerKeys[2] != null)
                return m_layerKeys[2].globalPos;
            else if(m_layerKeys[1] != null)
                return m_layerKeys[1].globalPos;
        }

        return base.GlobalHintCandidate();
    }
}
