/*
 * Runs a hidden-object level in which the player finds listed items among the scene's sprites.
 * Each item becomes a FindObjectTask under globalTask, keyed in GameState by scene and object
 * name. The task list is randomly generated on a first visit and read back from GameState on later
 * visits, so the caller must follow PrepareTaskList with StoreTaskList and TaskListGenerated. A
 * picked item flies to its description on the panel, and m_flyingObjects delays completion until
 * every flight and postcard has ended. Missed clicks are counted, and rapid misses briefly block
 * input with a full-screen collider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HiddenObjectScene : Scene
{
	/// <summary>
	/// Seconds the punish zone keeps catching clicks after a burst of wrong clicks.
	/// </summary>
	private const float m_punishTime = 2.5f;

	protected string m_targetToolID = string.Empty; //id of tool that will be added in hiddenobject's inventory when level will complete

	protected ActiveZone m_punishZone;

	protected int m_wrongClicksCount;

	/// <summary>
	/// Number of item flights and postcards still running; CheckForComplete finishes the level only
	/// when this is zero.
	/// </summary>
	private int m_flyingObjects;

	private ActiveZone m_returnPortal;

	private List<HiddenObjectActiveZone> m_activeZones;

	private DragScreen m_dragScreen;

	public string itemClickSound = string.Empty;
	public string clickPunishSound = string.Empty;
	/// <summary>
	/// Items never chosen as tasks while the level's HOState is SearchPass1; the next list is used
	/// for SearchPass2.
	/// </summary>
	public List<HOItem> bannedItemsForFirstPass = new List<HOItem>();   //placed in inspector
	public List<HOItem> bannedItemsForSecondPass = new List<HOItem>();   //placed in inspector

	/// <summary>
	/// Sets flyTime to 2 through the ref, which is the whole effect length: a 1 s wobble, then a 1
	/// s Bezier flight that shrinks the object to 0.2 scale and hides it. The flight counter is
	/// raised at once and lowered after those 2 s.
	/// </summary>
	private void ObjectFlyToPanel(
		GameObject obj, Vector3 targetPos,
		ref float flyTime)
	{
		m_flyingObjects++;
		flyTime = 1.0f;
		float flyTimeNonRef = flyTime;        
		float realFlyTime = 1.0f;
		// Moves the object forward on z so it draws in front of the scene while flying.
		float newZ = -450.0f;

		Vector3 lpos = obj.transform.localPosition;
		lpos.z = newZ;
		obj.transform.localPosition = lpos;
		obj.GetComponent<MouseResponder>().ignoreMouse = true;
		obj.transform.localScale = Vector3.one;

		// Four 0.25 s scale steps that alternately grow and shrink the object, filling the 1 s
		// before the flight.
		float wobbleTimeDelta = realFlyTime / 4.0f;
		float wobbleDelta = 0.5f;
		var swingRight = Actions.ScaleBy.Create(wobbleTimeDelta, new Vector3(wobbleDelta, wobbleDelta, 0.0f));
		var swingLeft = Actions.ScaleBy.Create(wobbleTimeDelta, new Vector3(-wobbleDelta, -wobbleDelta, 0.0f));
		obj.transform.GetActionManager().RunAction(
			Actions.Sequence.Create(swingRight, swingLeft, (Actions.ScaleBy)swingRight.Clone(), (Actions.ScaleBy)swingLeft.Clone()));

		AddTimer(realFlyTime,
		         (Timer tt) =>
		{
			List<Vector3> poses = BezierSpline.MakeSimpleSpline(obj.transform.position,
			                                                    new Vector3(1024f, 768f, newZ),
			                                                    targetPos,
			                                                    new Vector3(0, 768f, newZ),
			                                                    200);

			// Flight from the current position to targetPos, with control points at the screen's
			// top-right (1024, 768) and top-left (0, 768) corners.
			obj.transform.GetActionManager().RunAction(
				Actions.BezierTo.Create(flyTimeNonRef, targetPos,
					new Vector3(1024f, 768f, newZ),
					new Vector3(0, 768f, newZ)));
			
			obj.transform.GetActionManager().RunAction(
				Actions.ScaleTo.Create(flyTimeNonRef, new Vector3(0.2f, 0.2f, 1)));

            obj.AddComponent<Timer>().Init(flyTimeNonRef, (timer) =>
            {
                var sprite = obj.GetComponent<Sprite>();
                sprite.Hide();
                sprite.ignoreMouse = true;
            });

            // Trail particles are parented to the object and destroyed when the flight ends.
            GameObject trailFX = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("particles/ho_trail"));
            trailFX.transform.parent = obj.transform;
            trailFX.transform.localPosition = new Vector3(0, 0, 1);
            trailFX.AddComponent<Timer>().Init(flyTimeNonRef, (t) => Destroy(t.gameObject));
        });
        flyTime = 2f;
		AddTimer(flyTime,
		         (Timer timer) =>
		{
			m_flyingObjects--;
		});
	}

    //awake is called as soon as created but before Start 
    private void OnAwake()
    {
        itemClickSound = "common/ho_item_click";
        clickPunishSound = "common/many_clicks_ho";
    }

	/// <summary>
	/// Counts the postcard as a running animation, so the level cannot complete while it shows; the
	/// decrement is chained after any existing onFinish or used as the callback on its own.
	/// </summary>
	protected override void ShowPostCard(GameElement postcard, Action onFinish)
	{
		m_flyingObjects++;
		if (onFinish != null)
		{
			onFinish += () =>
			{
				m_flyingObjects--;
			};
		}
		else
		{
			onFinish = () =>
			{
				m_flyingObjects--;
			};
		}
		base.ShowPostCard(postcard, onFinish);
	}

    public override void Awake()
    {
        base.Awake();
        AudioSystem.StopInternoise();

        OnAwake();
    }

	public override void Start()
	{
		base.Start();

		if (Profiles.current != null)
            Profiles.current.lastLevel = this.name;
		
		HiddenObjectPanel.Clear();
        
		// Full-screen collider centered on the screen at z -995, which puts it in front of the
		// scene. It ignores the mouse until PunishClicking turns it on.
		GameObject punisher = new GameObject("punisher");
		m_punishZone = punisher.AddComponent<ActiveZone>();
		m_punishZone.transform.parent = this.transform;
		m_punishZone.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -995f);
		BoxCollider bc = punisher.AddComponent<BoxCollider>();
		bc.size = new Vector3(App.ScreenWidth, App.ScreenHeight, 0);
		m_punishZone.ignoreMouse = true;

		GenericPanel<InventoryPanel>.Hide();
        GenericPanel<MinigamePanel>.Hide();        
        GenericPanel<SymbolHOPanel>.Hide();
		GenericPanel<HiddenObjectPanel>.Show();

		if (m_returnLocationID.Length > 0)
		{
            // Outside the editor the portal is created at once; in the editor it waits 0.5 s.
            if (!Application.isEditor)  //need to create portal only after panel's OnShow event has been called
                CreateReturnPortal();
            else
                AddTimer(0.5f, (t) => CreateReturnPortal()); //add little pause to see portal creation in editor (panel when appear slides so big problems aren't been seen)
		}

		if (Profiles.current != null)
			Profiles.current.Save();
        
        gameObject.AddComponent<ZoomedScreen>();

		// Updated every frame in DoUpdate, so it must exist before the first update.
		m_dragScreen = new DragScreen(this); //now works only with fullscreens, not with zooms

		Resources.UnloadUnusedAssets();
	}

    private void CreateReturnPortal()
    {
        if (GenericPanel<HiddenObjectPanel>.instance != null)
        {
            m_returnPortal = GenericPanel<HiddenObjectPanel>.instance.CreateReturnPortal();
            m_returnPortal.onMouseClick = OnReturnPortal;
        }
    }

    /// <summary>
    /// The portal stops taking clicks after the level load starts, so clicks during loading do not
    /// start another load.
    /// </summary>
    private void OnReturnPortal(MouseResponder portal)
    {
        ReturnToParentLocation();
        portal.ignoreMouse = true;
    }

	protected void ReturnToParentLocation()
	{
        App.MobileLoadLevel(m_returnLocationID);

		// Ends any water-drop effect that PunishClicking started.
		PostEffectsSystem.StopWaterDrop();
	}

	/// <summary>
	/// Persistent key marking an item as found, for example scene "Kitchen" and object "cup" give
	/// "Kitchen[cup]fnd".
	/// </summary>
	protected string FindObjectTag(string objName)
	{
		return name + "[" + objName + "]fnd";
	}

	/// <summary>
	/// Persistent key marking an enclosed item as made available, such as "Kitchen[cup]act".
	/// </summary>
	protected string FindObjectActivateTag(string objName)
	{
		return name + "[" + objName + "]act";
	}

	//name, on which click occur
	//if trigger is null use object name to create task
	public FindObjectTask AddFindObjectTask(string refObjectName, MouseResponder trigger = null)
	{
		// The trigger's own object is preferred; the name lookup is used only when no trigger is
		// given. Returns null if neither finds an object.
		GameObject obj = null;
		if (trigger != null)
		{
			obj = trigger.gameObject;
		}
		if (obj == null)
		{
			obj = this.GetChild(refObjectName);
		}
		if (obj != null)
		{            
			FindObjectTask task = new FindObjectTask(FindObjectTag(obj.name), obj);
			task.onComplete += OnItemPick;
			globalTask.AddSubtask(task);
			HiddenObjectPanel.AddTaskDescription(task, name);
			
			// Stores the task on the element under "fo_task", which lets CreateActiveZone and
			// SetZoneInversedObjects find it from the sprite. A second task for the same object
			// hits the ArgumentException branch and keeps the first entry.
			GameElement g = obj.GetComponent<GameElement>();

			try
			{
				g.userInfo.Add("fo_task", task);
			}
			catch (ArgumentException)
			{
				DebugUtils.Log("element \"" + task.reference.name + "\" already exist.");
			}
			catch (Exception exception)
			{
				DebugUtils.Log(exception.ToString());
			}
			return task;
		}
		return null;
	}

	public void HideItem(string refObjectName)
	{        
		GameObject obj = this.GetChild(refObjectName, false);
		if (obj != null)
		{
			GameElement elem = obj.GetComponent<GameElement>();
			if (elem != null)
				elem.Hide();
		}
	}

	public FindObjectTask AddFindEnclosedObjectTask(string refObjectName, MouseResponder trigger = null)
	{
		FindObjectTask task = AddFindObjectTask(refObjectName, trigger);
		// An item is enclosed until ActivateEnclosedTask has saved its activate tag, so the state
		// survives reloading the scene.
		task.enclosed = !GameState.Has(FindObjectActivateTag(task.reference.name));
		if (!task.complete && task.enclosed)
		{
			HiddenObjectPanel.HighlightAZEnclosedItem(task.reference.name, true);
		}
		return task;
	}

	/// <summary>
	/// Makes an enclosed item clickable, saves the activate tag and removes its enclosed highlight
	/// on the panel.
	/// </summary>
	public void ActivateEnclosedTask(FindObjectTask task)
	{
		task.enclosed = false;
		task.trigger.ignoreMouse = false;
		GameState.Set(FindObjectActivateTag(task.reference.name), true);
		HiddenObjectPanel.HighlightAZEnclosedItem(task.reference.name, false);
	}

	/// <summary>
	/// Used for a task that is already complete: the sprite is hidden at once, with no flight.
	/// </summary>
	protected void OnItemPickBefore(FindObjectTask findTask)
	{
		if (findTask.reference != null)
		{
			Sprite sprite = findTask.reference.GetComponent<Sprite>();
			sprite.Hide();
			sprite.opacity = 0.0f;
			sprite.ignoreMouse = true;
		}
	}

	protected void OnItemPickNow(FindObjectTask findTask)
	{
		GameObject item = findTask.reference;
		if (item != null)
		{
            if (itemClickSound != string.Empty)
                PlaySound(itemClickSound);

            // Starts at 0.25 but is reset to 2 by ObjectFlyToPanel, so the description turns gray
            // at 2 s and CheckForComplete runs at 2.25 s, after the flight counter has dropped at
            // 2 s.
            float flyTime = 0.25f;
			float timeBeforeComplete = 0.25f;

			// Fallback flight target at the bottom center of the screen, used when the panel has
			// no description for the item.
			Vector3 textPos = new Vector3(App.ScreenWidth / 2, 50, -999);

			TextMesh tm = HiddenObjectPanel.GetTaskDestription(item.name);
			if (tm != null)
			{                
				textPos.x = tm.transform.position.x;
				textPos.y = tm.transform.position.y;
			}

			ObjectFlyToPanel(item, textPos, ref flyTime);

			if (tm != null)
			{
                tm.gameObject.AddComponent<Timer>().Init(flyTime, timer =>
                {
                    tm.renderer.material.color = Color.gray;
                });
			}
			Invoke("CheckForComplete", flyTime + timeBeforeComplete);
		}
	}

	/// <summary>
	/// Subscribed to each task's onComplete. An already complete task is hidden without animation;
	/// otherwise the pick animation plays.
	/// </summary>
	public virtual void OnItemPick(Task task)
	{
		FindObjectTask findTask = task as FindObjectTask;
		if (findTask.complete)
		{
			OnItemPickBefore(findTask);
		}
		else
		{
			OnItemPickNow(findTask);
		}
	}

	private void StrikeOutDescription(GameObject obj)
	{
	}

	/// <summary>
	/// Builds a zone from the named sprites, skipping names that are not found. It can add up to
	/// nObjectsToAddToList random tasks from those sprites, but only before the level's list has
	/// been stored. Every sprite that has a task is linked so that finishing the task removes it
	/// from the zone's list.
	/// </summary>
	protected HiddenObjectActiveZone CreateActiveZone(GameElement triggerIn, GameElement triggerOut,
	                                                  string[] objectNames, int nObjectsToAddToList,
	                                                  string inTip = "")
	{
		//make list of object sprites for new active zone        
		List<Sprite> objects = new List<Sprite>();
		foreach (string objName in objectNames)
		{
			Sprite sprite = this.GetObject<Sprite>(objName);
			if (sprite)
			{
				objects.Add(sprite);
			}
		}
		HiddenObjectActiveZone az = new HiddenObjectActiveZone(triggerIn, triggerOut, objects);

        if (nObjectsToAddToList > 0 && !GameState.Has(name + "objlistgen"))
        {            
            // Skips layer sprites and items already found in an earlier visit.
            IEnumerable<Sprite> objs = Randomizer.Select(objects, nObjectsToAddToList, 
                                                      spr => spr.name.Contains("layer") == false
                                                       && GameState.Has(FindObjectTag(spr.name)) == false);

            foreach (Sprite spr in objs)
                AddFindObjectTask(spr.name);
        }

		foreach (Sprite spr in objects)
		{
			if (spr.userInfo.ContainsKey("fo_task"))
			{
				FindObjectTask task = spr.userInfo["fo_task"] as FindObjectTask;
				// Tasks finished before the zone existed are removed now, because their onComplete
				// will not fire again.
				if (task.complete)
				{
					az.RemoveObjFromList(task);
				}
				task.onComplete += az.RemoveObjFromList;
			}            
		}

		if (m_activeZones == null)
		{
			m_activeZones = new List<HiddenObjectActiveZone>();
		}
		m_activeZones.Add(az);
		// Zones start closed, and an attraction star is placed on the zone's entry trigger.
		az.Close();

        AddAttractionStar(triggerIn);
		if (inTip.Length > 0)
		{
			ShowTipOnClick(az.tipInHolder, new string[] { inTip });
		}
		else
		{
			az.tipInHolder.ignoreMouse = true;
		}		
		return az;
	}
	//all objects are not in the list
	protected void SetZoneInversedObjects(HiddenObjectActiveZone zone, params string[] objectNames)
	{
		List<Sprite> objects = new List<Sprite>();
		foreach (string objName in objectNames)
		{
			Sprite sprite = this.GetObject<Sprite>(objName);
			if (sprite && sprite.userInfo.ContainsKey("fo_task"))
			{
				FindObjectTask task = sprite.userInfo["fo_task"] as FindObjectTask;
				if (!task.complete)
				{
					objects.Add(sprite);
				}
			}
		}
		if (objects.Count > 0)
		{
			zone.SetInversedObjects(objects);
		}
	}

	public void AddFindObjectTaskToActiveZone(HiddenObjectActiveZone zone, string itemName)
	{
		FindObjectTask task = AddFindObjectTask(itemName);
		// A finished task is dropped from the zone at once. An open one is removed later through
		// onComplete and is highlighted as enclosed while the zone is closed.
		if (task.complete)
		{
			zone.RemoveObjFromList(task);
		}
		else
		{
			task.onComplete += zone.RemoveObjFromList;
			HiddenObjectPanel.HighlightAZEnclosedItem(itemName, !zone.open);
		}
	}

	//when we pick last item - check for complete
	private void CheckForComplete()
	{
		// Both conditions are needed, because the last pick completes globalTask before its flight
		// animation has finished.
		if (globalTask.complete && m_flyingObjects == 0)
		{
			OnComplete();
		}
	}

	//when all items are picked
	public virtual void OnComplete()
	{
		// Prevent multiple calls
		if (m_complete)
		{
			return;
		}
		m_complete = true;

        // Removing the stored count makes the next visit generate a fresh list instead of reading
        // this one.
        GameState.Remove(name + "objlistgen"); //clear order of items list

        // Shifts the current state one bit left and ORs in the original state; for example,
        // current 2 and original 1 give 1 | 4 = 5.
        HOState.SetState(name, HOState.GetStateOriginal(name) | (HOState.GetState(name) << 1)); //progress game level state
		
		ReturnToParentLocation();
		HiddenObjectPanel.Clear(); //refresh HOPanel

		// The reward tool is granted and announced only if the player does not already have it.
		if (m_targetToolID.Length > 0 && Tools.Get(m_targetToolID) == null)
		{
			Tools.Add(m_targetToolID);

			ToolFoundScreen.Show(Tools.Registered()[m_targetToolID]);
		}
	}

	private void OnGlobalTaskComplete(Task task)
	{
		CheckForComplete();

		// Stops the return portal from taking the player away once the level is complete.
		if (m_returnPortal != null)
			m_returnPortal.ignoreMouse = true; //not to return in level when complete
	}

    private List<HOItem> GetBannedItemsForCurrentState()
    {
        if (HOState.GetState(name) == (int)HOState.States.SearchPass1)
            return bannedItemsForFirstPass;

        if (HOState.GetState(name) == (int)HOState.States.SearchPass2)
            return bannedItemsForSecondPass;

        // A new empty list is returned in every other state, so nothing is banned.
        return new List<HOItem>();
    }

    /// <summary>
    /// On a first visit this builds candidates from every HOItem child, including inactive ones. It
    /// then removes banned items and items that are already found, inactive, or whose name contains
    /// any filter as a substring. On later visits it restores the stored list instead. It appends
    /// "layer" and "background" to the caller's own filters list.
    /// </summary>
    protected void PrepareTaskList(int count, List<string> filters)
    {
        if (!GameState.Has(name + "objlistgen"))    //first run
        {
            filters.Add("layer");   //doesn't need to search layers
            filters.Add("background");  //...and background

            List<HOItem> bannedItems = GetBannedItemsForCurrentState();

            List<HOItem> candidates = new List<HOItem>();
            foreach (HOItem i in GetComponentsInChildren<HOItem>(true))
                candidates.Add(i);

            foreach (HOItem i in bannedItems)
                candidates.Remove(i);

            candidates.RemoveAll(item =>    //filter candidates to getting task objects
            {
                bool isItemActive = false;

                isItemActive = item.gameObject.activeSelf;
                
                if (GameState.Has(FindObjectTag(item.name)) || !isItemActive)
                    return true;

                string itemName = item.name;

                foreach (string filter in filters)
                {
                    if (itemName.Contains(filter))
                        return true;
                }

                return false;
            });

            GenerateTaskList(count, candidates);
        }
        else
            ReadTaskList();
    }

    /// <summary>
    /// Adds tasks for a random selection of up to count candidates and returns their names; it does
    /// not store them.
    /// </summary>
    protected List<string> GenerateTaskList(int count, List<HOItem> candidates)
    {
        List<string> addedTaskItems = new List<string>();

        var resultTask = Randomizer.Select(candidates, count);

        foreach (HOItem item in resultTask)
        {
            AddFindObjectTask(item.name);
            addedTaskItems.Add(item.name);
        }

        return addedTaskItems;
    }

    private void ReadTaskList()
    {
        // The count was saved as a float by StoreTaskList, so it must be unboxed as float before
        // converting to int.
        int count = (int)(float)GameState.Get(name + "objlistgen");

        for (int i = 0; i < count; i++)
        {
            string itemName = (string)GameState.Get(name + "objlistord" + i);

            AddFindObjectTask(itemName);
        }
    }

    /// <summary>
    /// Writes only the per-index name keys, not the "objlistgen" count that ReadTaskList needs.
    /// </summary>
    private void StoreTaskList(List<string> taskList)
    {
        int i = 0;
        foreach (var itemName in taskList)
        {
            GameState.Set(name + "objlistord" + i, itemName);

            i++;
        }
    }

    protected void StoreTaskList() //for storing only main tasks
    {
        var taskList = globalTask.subTasks;

        // Float index, so the stored count is a boxed float; in the keys, 0f and 1f format as "0"
        // and "1", which matches the int index used by ReadTaskList.
        float i = 0;
        foreach (var taskItem in taskList)
        {
            FindObjectTask findTask = taskItem as FindObjectTask;
            if (findTask != null)
                GameState.Set(name + "objlistord" + i, findTask.reference.name);

            ++i;
        }

        GameState.Set(name + "objlistgen", i);

        // Every active sprite with no click handler reports mouse-up as a wrong click.
        Sprite[] sprites = GetComponentsInChildren<Sprite>();

        foreach (var sprite in sprites)
        {
            if (sprite.onMouseClick == null)
                sprite.onMouseUp = OnWrongClick;
        }
    }

	protected void TaskListGenerated()
	{        
		globalTask.onComplete += OnGlobalTaskComplete;
	}

	public override Vector2? GlobalHintCandidate()
	{
		return HintCandidate();
	}
	
	/// <summary>
	/// Picks a screen position to hint at. Items not in a zone are hinted directly. An item in an
	/// open, activated zone is hinted directly. An item in any other zone hints at that zone's
	/// entry trigger, added only once. It avoids the last hinted name when there is more than one
	/// choice.
	/// </summary>
	public override Vector2? HintCandidate()
	{
		List<Task> tasks = globalTask.subTasks;

		List<MouseResponder> candidates = new List<MouseResponder>();
        bool ignoreHintRedirecting = true;
		foreach (Task t in tasks)
		{
			FindObjectTask task = t as FindObjectTask;

			// Subtasks that are not FindObjectTasks are skipped here.
			if (task == null || task.complete)
				continue;			
			
			HOItem hoItem = task.reference.GetComponent<HOItem>();

            if (hoItem != null && hoItem.zone != null)
            {
                if (hoItem.zone.activated)
                {
                    ignoreHintRedirecting = false;
                    
                    if (hoItem.zone.open)
                    {
                        candidates.Add(task.trigger);
                        continue;
                    }
                }
                
                if (!candidates.Contains(hoItem.zone.triggerIn))
                    candidates.Add(hoItem.zone.triggerIn);
            }
            else
            {
                if (!task.enclosed)
                    ignoreHintRedirecting = false;

                candidates.Add(task.trigger);
            }
		}

		MouseResponder hint = null;

		if (candidates.Count == 1)
		{
			hint = candidates[0];
		}
		else if (candidates.Count > 0)
		{
			hint = Randomizer.Select(candidates, c => c.name != lastHintedName);
		}

		if (hint != null)
		{
			lastHintedName = hint.name;            
            // Still true only when every remaining item is enclosed or sits in a zone that is not
            // activated. The hint then moves to a registered "hint_substitute", if one exists.
            if (ignoreHintRedirecting) //if we are searching hiding spot, redirect hint to it
            {
                object substitute = null;
                if (hint.userInfo.TryGetValue("hint_substitute", out substitute))
                    hint = substitute as MouseResponder;
            }
			return hint.transform.position;
		}

		return null;
	}

    protected void RegisterHintRedirecting(MouseResponder candidate, MouseResponder substitute)
    {
        // Registration is skipped without error when either object is missing.
        if (candidate == null || substitute == null)
            return;

        candidate.userInfo.Add("hint_substitute", substitute);
    }

    protected void RegisterHintRedirecting(string candidateName, string substituteName)
    {
        RegisterHintRedirecting(this.GetObject<MouseResponder>(candidateName, false), this.GetObject<MouseResponder>(substituteName, false));
    }

    protected void RegisterHintRedirecting(string candidateName, MouseResponder substitute)
    {
        RegisterHintRedirecting(this.GetObject<MouseResponder>(candidateName, false), substitute);
    }

    protected void RegisterHintRedirecting(MouseResponder candidate, string substituteName)
    {
        RegisterHintRedirecting(candidate, this.GetObject<MouseResponder>(substituteName, false));
    }

	/// <summary>
	/// Cheat view: tints every non-layer, non-background sprite red. It changes the shared
	/// material, so every renderer using it is tinted too.
	/// </summary>
	private void HighlightNonLayerSprites(bool flag)
	{
		Sprite[] sprites = GetComponentsInChildren<Sprite>();
		foreach (Sprite sprite in sprites)
		{
			if (sprite.name.Contains("layer") || sprite.name == "background")
				continue;
			if (sprite.renderer)
			{
				sprite.renderer.sharedMaterial.color = flag ? Color.red : Color.white;
			}
		}
	}

	private void HighlightTaskSprites(bool flag)
	{
		List<Task> tasks = globalTask.subTasks;
		foreach (Task t in tasks)
		{
			FindObjectTask task = t as FindObjectTask;

			if (task != null && !task.complete)
			{
				task.reference.renderer.sharedMaterial.color = flag ? Color.magenta : Color.white;
			}
		}
	}

	/// <summary>
	/// Cheat that marks every subtask complete.
	/// </summary>
	private void Win()
	{
		List<Task> tasks = globalTask.subTasks;
		foreach (Task t in tasks)
		{
			t.complete = true;
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		m_dragScreen.Update();

		// Everything below is cheat input, read only in cheat builds.
		if (!App.CHEATS_ENABLED)
			return;

        if (Input.GetKeyDown(KeyCode.Tab))
        {
            HighlightNonLayerSprites(true);
        }
        if (Input.GetKeyUp(KeyCode.Tab))
        {
            HighlightNonLayerSprites(false);
        }

		if (Input.MultiTap(3))
		{
			HighlightTaskSprites(true);
		}
		if (Input.TapEnded())
		{
			HighlightTaskSprites(false);
		}

		// Enter wins the level unless the console is open.
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			if (!Console.visible)
			{
				Win();
			}
		}
	}

	/// <summary>
	/// A click that reaches the scene itself, with no item under it, counts as a wrong click.
	/// </summary>
	public override void LeftMouseUp(Vector2 mp)
	{
        OnWrongClick(this);
    }

    /// <summary>
    /// Each miss adds one to the count and is taken off again 0.5 s later. For example, misses at
    /// 0, 0.1 and 0.2 s reach 3 and trigger punishment. The count is then brought back to 2, so
    /// another quick miss punishes again.
    /// </summary>
    private void OnWrongClick(MouseResponder trg)
    {
        if (globalTask.complete) //don't punish when task is complete
            return;

        ++m_wrongClicksCount;
        if (m_wrongClicksCount > 2)
        {
            PlaySound(clickPunishSound);
            PunishClicking();
            --m_wrongClicksCount;
        }
        else
            Invoke("DecreaseClickCount", 0.5f);
    }

	private void DecreaseClickCount()
	{
		--m_wrongClicksCount;
	}

	private void PunishClicking()
	{
		// For 2.5 s the full-screen punish zone catches clicks, so no item can be picked; a
		// water-drop effect appears at the cursor 0.2 s later.
		m_punishZone.ignoreMouse = false;
		Invoke("StopPunishing", m_punishTime);

        AddTimer(0.2f, (a) => PostEffectsSystem.DropWater(App.mousePosition));
	}

	private void StopPunishing()
	{
		m_punishZone.ignoreMouse = true;
	}
}
