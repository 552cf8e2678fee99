/*
 * Runs the globe puzzle: the player spins the globe by dragging, then clicks country parts in the
 * order listed in m_win_combination. A correct click advances a counter and checks for a win, and
 * a wrong one darkens every part after 0.3 s and restarts the order. A win, a skip or reopening an
 * already solved puzzle calls GlobeAnimOpen, which tweens the globe to a fixed pose, plays its
 * animation and offers the blue key. Picking up the key destroys the parts and loads the fireplace
 * location. Puzzle progress and panel setup are read from and written to GameState flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class minigame_08_globe : MinigameScene 
{
	public const string GS_ZOOM_CLOSE = "02_zoom_globe_complite";
	public const string GS_OPEN_GLOBE = "02_zoom_globe_open_globe";
	
    
	[SerializeField]
	ActiveZone m_zoneFindBrush;

	[SerializeField]
    GameContainer m_layerPudra;
    [SerializeField]
    mg08_globe_part[] m_parts;
    [SerializeField]
    mg08_globe m_globe;
    [SerializeField]
    GameObject m_anim_container;
    [SerializeField]
    GameElement m_globe_container;
    [SerializeField]
    int[] m_win_combination;
    [SerializeField]
    Sprite m_toolsBlueKey;
    [SerializeField]
    ActiveZone m_zoneFindBluekey;
    [SerializeField]
    ActiveZone m_zoneRotateGlobe;
    
    /// <summary>
    /// Each property rewrites the whole eulerAngles with one component replaced, so FloatAction can
    /// animate each axis separately by property name. Reading back may give Unity's normalised
    /// equivalent angle rather than the value just set.
    /// </summary>
    public float globe_euler_x 
    {
        get {return m_globe_container.transform.eulerAngles.x;}
        set {m_globe_container.transform.eulerAngles = new Vector3 (value, m_globe_container.transform.eulerAngles.y, m_globe_container.transform.eulerAngles.z);}
    }
    public float globe_euler_y 
    {
        get {return m_globe_container.transform.eulerAngles.y;}
        set { m_globe_container.transform.eulerAngles = new Vector3 (m_globe_container.transform.eulerAngles.x, value, m_globe_container.transform.eulerAngles.z);}
    }
    public float globe_euler_z 
    {
        get {return m_globe_container.transform.eulerAngles.z;}
        set {m_globe_container.transform.eulerAngles = new Vector3 (m_globe_container.transform.eulerAngles.x, m_globe_container.transform.eulerAngles.y, value);}
    }
    /// <summary>
    /// True while a drag that began in the rotation zone lasts; any mouse release or a win clears
    /// it.
    /// </summary>
    bool m_is_drug = false;
    Vector3 m_start_pos = Vector3.zero;
    /// <summary>
    /// Remembers the direction of the last drag so inertia keeps spinning the same way.
    /// </summary>
    bool m_right_up_move = true;
    /// <summary>
    /// Cursor movement of the last update; its length becomes the inertia on release.
    /// </summary>
    Vector3 delta = Vector3.zero;
    float m_inertion = 0.0f;
    bool m_solved = false;

    /// <summary>
    /// Position in m_win_combination of the next part expected.
    /// </summary>
    int m_counter_right_parts = 0;

    List<string> randomMusic = new List<string> {"track01", "track101", "track103", "track104", "track105"};

    /// <summary>
    /// Counts the parts in their required state: indices 6, 12 and 16 must be lit and every other
    /// part dark. With 18 parts, for example, three lit targets plus 15 dark others give 18, which
    /// equals the length and wins. A win also stops dragging, starts the opening sequence and sets
    /// the solved flags.
    /// </summary>
    public bool IsWin()
	{
        int count = 0;        
        for(int i =0; i < m_parts.Length; i++)
        {
            if (i == 6 || i == 16 || i == 12)
            {
                if (m_parts[i].isSwichOn)
                {
                    count++;
                }
            }
            else
            {
                if (!m_parts[i].isSwichOn)
                {
                    count++;
                }
            }
        }
        
        if (count == m_parts.Length)
        {
            m_solved = true;
            m_is_drug = false;
            Debug.Log("WIN");
            GlobeAnimOpen();
            GameState.Set("08_mg_globe_solved");
            GameState.Set("mq_02_need_to_solve_globe", false);
            return true;
        }
        return false;
    }

    private TutorialStep step201;
    private Tutorial tutorial;

    public override void Awake() 
	{
		base.Awake();
        m_returnLocationID = "02_fireplace";
        // The key and its pickup zone stay hidden until the globe opens.
        m_toolsBlueKey.Hide();
        m_zoneFindBluekey.Hide();

        // readyToPlay only controls the tip shown on part clicks. Counting a click checks the book
        // flag directly.
        readyToPlay = false;
        if (GameState.Has("02_zoom_book_open_book"))
        {
            readyToPlay = true;
        }
	}

    /// <summary>
    /// Tweens all three Euler angles in parallel over 0.8 s from their current values to fixed
    /// targets. The callback then plays the globe animation, resets the animation container and
    /// globe rotation, and shows the key unless it is already owned.
    /// </summary>
    public void GlobeAnimOpen()
    {
        PlaySound("02/02_mg_globe/opening_globe");
        m_solved = true;
        // Setting m_solved and hiding the zone block new drags. Inertia stops once the solved flag
        // is in GameState.
        m_zoneRotateGlobe.Hide();        
        // The start values are read before the actions run, so the tween begins from whatever pose
        // dragging left.
        float angle = globe_euler_x;
        float ngle = globe_euler_y;
        float ngles = globe_euler_z;
        
        m_globe_container.RunAction(
            Actions.Sequence.Create(
                Actions.Spawn.Create(
                    Actions.FloatAction.Create("globe_euler_x", this, 0.8f, angle, 404.1987f),
                    Actions.Spawn.Create(Actions.FloatAction.Create("globe_euler_y", this, 0.8f, ngle, 245.8116f)),
                    Actions.Spawn.Create(Actions.FloatAction.Create("globe_euler_z", this, 0.8f, ngles, -21.87284f))
                ),
                Actions.CallFunc.Create(() => {
                        m_globe.animation.Play(PlayMode.StopAll);
                        if (!Tools.Have("02_blue_key")) {
                            m_toolsBlueKey.Show();
                            m_zoneFindBluekey.Show();
                        }
                        GameState.SetIfNot(GS_OPEN_GLOBE, true);
                        m_anim_container.transform.localRotation = Quaternion.Euler(new Vector3(-270 , 0, 0));
                        m_globe.transform.eulerAngles = new Vector3(0,0,0);
                    }
                ),
				Actions.Nop.Create(1.3f),
				Actions.CallFunc.Create(() => {
                    }
                )
            )
        );

        // Switches the interface back to inventory mode, the same setup Start uses when the book
        // has not been opened.
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();
		if(IngamePanel.instance != null)
        	IngamePanel.instance.ShowGadgets();
    }

	public override void Start()
	{
		base.Start();
        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("02/02_main_internoise");

        // A press cancels any leftover spin, and drags can only begin before the puzzle is solved.
        m_zoneRotateGlobe.onMouseDown += delegate(MouseResponder mousedown)
        {
            Debug.Log("rotation zone mousedown");
            if (!m_solved)
            {
                m_inertion = 0.0f;
                m_is_drug = true;
                m_start_pos = App.mousePosition;
            }
        };
        
        // The last update's movement length becomes the inertia, so a quick flick keeps the globe
        // spinning.
        m_zoneRotateGlobe.onMouseUp += delegate(MouseResponder mouseup)
        {
            m_is_drug = false;
            m_inertion = delta.magnitude;
        };
        
        // Reopening a solved puzzle goes straight to the open globe.
        if (GameState.Has("08_mg_globe_solved"))
        {
            GlobeAnimOpen();
        }

        GlobalHint.RegisterMiniQuestInfo("02_iz_powder", "zone_open_cover", "mq_02_iz_powder_need_to_open_cover");
        
		AddTriggerTask(m_zoneFindBrush, delegate(Task task)
		{
            m_layerPudra.Hide();
            m_zoneFindBrush.Hide();
			// When the task is already complete, only the hiding above runs. Otherwise the puff
			// box is granted. If the tutorial is still before step 201 and the brush is owned, the
			// current step is stored in GameState and step 201 is forced.
			if (!task.complete)
			{
                GameState.Set("tutor_back_flag_2");
                GameState.Set("mq_02_iz_powder_need_to_open_cover", true);
				ToolFoundScreen.Show(Tools.Add("02_puff_box"), delegate(ToolFoundScreen tfs)
				{
					InventoryPanel.Reload(true);
                    if (!Tutorial.isComplete && Tutorial.currentStep < 201 && Tools.Have("02_brush")) {
                        Debug.Log("!!!! saving tutor state: " + Tutorial.currentStep);
                        GameState.Set("01_tuturial_restore_state", Tutorial.currentStep);
                        Tutorial.currentStep = 201;
                        AddTutorial();
                        if (tutorial != null) {
                            tutorial.ActivateStep(201);
                        }
                    }
				});
			}
		}, Cursor.Type.HandAnimated);
        AddFindToolTask("02_blue_key", m_toolsBlueKey.gameObject, m_zoneFindBluekey, delegate(Task task)
		{
            // After 2.5 s every part is destroyed, the fireplace location is loaded and the
            // zoom-close flag is set.
            AddTimer(2.5f, delegate(Timer t) {
                for (int i = 0; i < m_parts.Length; i++)
                {
                    m_parts[i].Destroy();
                }
                App.LoadLevel("02_fireplace");
                GameState.SetIfNot(GS_ZOOM_CLOSE, true);
            });
		});

        // Book not opened: inventory mode, so the puzzle cannot be completed. Book opened and
        // unsolved: minigame panel with gadgets hidden. The solved case was set up by
        // GlobeAnimOpen.
        if (!GameState.Has("02_zoom_book_open_book"))
		{
			GenericPanel<MinigamePanel>.Hide();
			GenericPanel<InventoryPanel>.Show();
			if(IngamePanel.instance != null)
				IngamePanel.instance.ShowGadgets();
		}
        else if (!GameState.Has("08_mg_globe_solved"))
        {
            GenericPanel<MinigamePanel>.Show();
            GenericPanel<InventoryPanel>.Hide();
            if(IngamePanel.instance != null)
                IngamePanel.instance.HideGadgets();
        }
        
        for(int i = 0; i < m_parts.Length; i++)
        {   
            m_parts[i].onClick = delegate() 
            {
                Debug.Log("click parts = "+i);
                PlaySound("02/02_mg_globe/click_on_country");  
            };

            // m_index ties each part to its array slot, which is the number m_win_combination
            // entries are compared against.
            m_parts[i].m_index = i;

            m_parts[i].OnMeshCast += delegate(mg08_globe_part part) {
                Debug.Log("part on meshcast");
                if (!readyToPlay)
                {
                    ShowTip("02_zoom_globe_country_click");
                }
                // The part lights before any check, so a wrong or early click still shows briefly
                // until the reset below.
                part.SwitchOn(true);
                if (m_counter_right_parts >= m_win_combination.Length)
                {
                    return;
                }
                Debug.Log(m_win_combination[m_counter_right_parts]+" "+part.m_index+" "+m_counter_right_parts);
                // A correct click is counted only after the book is open. The index grows with
                // each correct pick, and once it reaches the last entry further clicks are ignored.
                if (m_win_combination[m_counter_right_parts] == part.m_index && GameState.Has("02_zoom_book_open_book"))
                {
                    m_counter_right_parts += 1;
                    IsWin();
                }
                else
                {
                    // A mismatch, including any click before the book is opened, schedules a
                    // reset. For example, with a combination {6, 12, 16}, clicking 6 and then 3
                    // lights both, then darkens all parts and drops the counter from 1 to 0.
                    AddTimer(0.3f, delegate(Timer t) {
                        foreach (mg08_globe_part p in m_parts)
                        {
                            p.SwitchOn(false);
                        }
                        m_counter_right_parts = 0;
                    });
                }

         
            
            };
        }

        // This does not cancel the solved path's opening, because that Play call runs from the
        // action sequence after the 0.8 s tween.
        m_globe.animation.Stop();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        
        // Any release ends the drag, even outside the rotation zone.
        if (Input.GetMouseButtonUp(0))
        {
            m_is_drug = false;
        }

        if (m_is_drug)
        {
            if (m_start_pos != App.mousePosition)
            {
                // delta is the previous point minus the current one, and the start point moves
                // each update, so rotation follows the incremental motion.
                delta = m_start_pos - App.mousePosition;
                m_start_pos = App.mousePosition;
                // The dominant axis picks the direction. For example, the cursor moving from
                // (100,100) to (112,105) gives delta (-12,-5): x dominates and is negative, so the
                // globe turns by -13/4 = -3.25 degrees. Equal |x| and |y| turn nothing.
                if ((Mathf.Abs(delta.x) > Mathf.Abs(delta.y) && delta.x < 0) || (Mathf.Abs(delta.y) > Mathf.Abs(delta.x) && delta.y < 0.0f))
                {
                    m_globe.RotateBy(-(delta.magnitude/4));
                    m_right_up_move = true;
                }
                else if ((Mathf.Abs(delta.x) > Mathf.Abs(delta.y) && delta.x > 0) || (Mathf.Abs(delta.y) > Mathf.Abs(delta.x) && delta.y > 0.0f))
                {                    
                    m_globe.RotateBy(delta.magnitude/4);
                    m_right_up_move = false;
                }
            }
            else
            {
                // An update without movement zeroes delta, so releasing after holding still gives
                // no inertia.
                delta = Vector3.zero;
            }
        }

        // Inertia shrinks by a factor of 1.02 per update, independent of timeDelta. Starting from
        // 13, it drops below 0.1 after about 246 updates.
        if (m_inertion > 0.1 && !GameState.Has("08_mg_globe_solved"))
        {
            m_inertion /= 1.02f;
            if (m_right_up_move)
            {
                m_globe.RotateBy(-(m_inertion/4));
            }
            else
            {
                m_globe.RotateBy((m_inertion/4));
            }
        }      
    }

    public override void OnComplete()
    {
        GameState.Set("08_mg_globe_complete", true);
        base.OnComplete();
    }

    /// <summary>
    /// Skipping an unsolved puzzle opens the globe and sets the same flags a win does. Skipping
    /// when it is already solved does nothing.
    /// </summary>
    public override void OnSkip() 
	{
		if (!GameState.Has("08_mg_globe_solved"))
		{
			GlobeAnimOpen();
            GameState.Set("mq_02_need_to_solve_globe", false);
			GameState.Set("08_mg_globe_solved", true);
		}
	}

    /// <summary>
    /// Builds and registers step 201, which points at the puff box in the inventory. It returns
    /// early while hint data is being collected, once the tutorial is done, or when the tutorial is
    /// already past 201.
    /// </summary>
    private void AddTutorial() {
        Debug.Log("tutorial current step = " + Tutorial.currentStep);
        if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || Tutorial.currentStep > 201) return;

        tutorial = Tutorial.instance;

        
        step201 = new TutorialStep {
            number = 201,
            actionText = "02_puff_box_click",
            text = "02_puff_box",
            position = new Vector2(1550 - UI.leftSide, 525),
            screen = this,
            arrowsPos = new List<Vector2>(),
            availableObjects = new HashSet<TutorialStep.TutorialActionObject> {
                new TutorialStep.TutorialActionObject {
                    alredyUsed = true,
                    displayAction = TutorialStep.DisplayAction.None,
                    stepAction = TutorialStep.StepAction.None,
                    elementName = "action_201"
                }
            }
        };

        // After 0.6 s the inventory is locked and opened. If a slot holds the puff box, it gets an
        // arrow at its x position and becomes an allowed responder, and clicking it advances the
        // step. When several slots match, the last one wins.
        step201.onStart += delegate(TutorialStep step) {
            Debug.Log("locking and opening invenory");
            AddTimer(.6f, delegate(Timer t) {
                GenericPanel<InventoryPanel>.instance.LockInventory();
                InventoryPanel.DoOpen();
            });
            MouseResponder responder = null;
            foreach (InventorySlot slot in GenericPanel<InventoryPanel>.instance.slots) {
                if (slot.tool != null && slot.tool.name == "02_puff_box") {
                    Debug.Log("responding tool found");
                    responder = slot;
                }
            }
            if (responder != null) {
                Debug.Log("responder si not null! adding to tutoral");
                Vector2 pos = new Vector2(responder.transform.position.x, 110);
                step201.arrowsPos.Add(pos);
                tutorial.availablesResponders.Add(responder as MouseResponder);
                responder.onMouseClick += step201.OnElementAction;
            }
        };

        // Undoes the lock and open done in onStart.
        step201.onFinish += delegate(TutorialStep a) {
            GenericPanel<InventoryPanel>.instance.UnlockInventory();
            InventoryPanel.DoClose();
        };

        tutorial.RegisterTutorialStep(step201);
        // Once started, the tutorial is moved to step 201 if it is still before that step.
        tutorial.Start(this, true, ()=> {
            if (Tutorial.currentStep < 201 && !Tutorial.isComplete) {
                if (tutorial != null)
                    tutorial.ActivateStep(201);
            }
        });
    }
}
