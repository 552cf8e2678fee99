/*
 * Shows the player's journal map: registers chapter pages in the current profile's map, opens on
 * the page for the current level, and draws location states and tutorial hints. Awake works out
 * the current level number and scene name. Start reads them to choose the page, then plays the
 * opening animation, which builds the page when it finishes. ShowPage instantiates the page prefab
 * and calls ShowPlayerIcon and MarkScenes. MarkScenes marks each location as locked, a task, done
 * or clickable, and then adds the tutorial steps. Closing plays the opening animation backwards
 * before the screen pops itself, while Escape pops it at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapScreen : Screen
{
	[SerializeField]
	private Button m_buttonLeft = null;
	[SerializeField]
	private Button m_buttonRight = null;

	[SerializeField]
	private Button m_buttonGoals = null;

	[SerializeField]
	private Button m_buttonStory = null;
	
	
	[SerializeField]
	private Button m_buttonClose = null;
	
	[SerializeField]
	private GameObject m_parentLayer = null;
	
	[SerializeField]
	private CompositionSequence m_animationOpening = null;
	
	[SerializeField]
	private CompositionSequence m_animationIdle = null;
	
	[SerializeField]
	private GameContainer m_icons = null;
	
	[SerializeField]
	private ActiveZone m_zoneTip12 = null;
	
	/// <summary>
	/// The current profile's map, assigned in Start; it holds the page list and the currentPage
	/// index that the arrows, ValidateButtons and ShowPage all read.
	/// </summary>
	private Map m_journal;
	
	private Font m_journalFont = null;
	
	private Texture m_dotTexture = null;
	
	/// <summary>
	/// Name of the page now shown; ShowPage sets it and MarkScenes passes it to Map.IsUnlocked and
	/// Map.IsCompleted, so every location on a page shares that page's lock and completion state.
	/// </summary>
	string pageName = string.Empty;
	
	/// <summary>
	/// Scene names that are matched by exact name instead of being mapped to the first
	/// Levels.List() key with the same numeric prefix; GetCurrentScene, ShowPlayerIcon and
	/// MarkScenes all consult it.
	/// </summary>
	public static List<string> fsZooms =
		new List<string> (new string[]{"07_zoom_boat", "04_zoom_CS", "04_zoom_monument"});
	
	private int m_wiki_current_page = 0;
	
	/// <summary>
	/// Numeric prefix before the first underscore of the current scene's name, or 0 when there is
	/// no scene or no such prefix; filled by GetCurrentScene.
	/// </summary>
	private int currLevelNum;
	private string currSceneName;
	
	/// <summary>
	/// Captured by GetCurrentScene in Awake, so MarkScenes uses the scene that was current when the
	/// screen woke.
	/// </summary>
	private Scene currentScene;
	
	/// <summary>
	/// Registers the chapter pages before anything reads the map; the nine base chapters are always
	/// added and three more only in the collector's edition, so the page count seen by
	/// ValidateButtons depends on the edition.
	/// </summary>
	public override void Awake()
	{
		base.Awake ();
		
		Profiles.current.map.AddPage("chapter_01"); 		
		Profiles.current.map.AddPage("chapter_02");
		Profiles.current.map.AddPage("chapter_03"); 	
		Profiles.current.map.AddPage("chapter_04");
		Profiles.current.map.AddPage("chapter_05"); 
		Profiles.current.map.AddPage("chapter_06"); 
		Profiles.current.map.AddPage("chapter_07");
		Profiles.current.map.AddPage("chapter_08");
		Profiles.current.map.AddPage("chapter_09");
		if (App.COLLECTORS_EDITION)
		{
			Profiles.current.map.AddPage("chapter_10");
			Profiles.current.map.AddPage("chapter_11");
			Profiles.current.map.AddPage("chapter_12");	
		}
		
		// Must run here, before Start, because Start's page switch and ShowPlayerIcon read
		// currLevelNum and currSceneName.
		GetCurrentScene(out currLevelNum, out currSceneName); 		
		
		// The animations and buttons start hidden, and the opening animation's finish handler in
		// Start reveals them.
		m_animationIdle.StopAndHide();
		m_animationOpening.StopAndHide();
		
		m_buttonClose.Hide();
		
		m_buttonRight.Hide();
		m_buttonGoals.Hide();
		m_buttonStory.Hide();
	}
	
	public override void Start()
	{
		NotificationCenter.Post("JournalOpened", this);
		if (Scene.CurrentScene != null)
		{
			GlobalHint.RewriteGameInfo(Scene.CurrentScene);
		}

		// When no scene is current, the tip zone is hidden.
		if (Scene.CurrentScene == null || Scene.CurrentScene.name != "12_zoom_CS")
			m_zoneTip12.Hide();
		else 
			Scene.CurrentScene.ShowTipOnClick(m_zoneTip12, new string[] {"12_CS_map_tip"});
		
		// Sorting comes before GoToPage so that the page indexes in the switch below refer to the
		// sorted order.
		m_journal = Profiles.current.map;
		m_journal.SortPages ();
		
		base.Start ();
		
		z = -8000;
		
		// Prev and Next report whether the page index changed, and only then is the old page torn
		// down, the new one built and the arrows re-checked; at either end a click does nothing.
		m_buttonLeft.onMouseClick += (MouseResponder a) =>
		{
			if (m_journal.Prev ()) 
			{
				HidePage ();
				ShowPage ();
				ValidateButtons ();
			}
		};		
		
		m_buttonRight.onMouseClick += (MouseResponder a) =>
		{			
			if (m_journal.Next ()) 
			{
				HidePage ();
				ShowPage ();
				ValidateButtons ();
			}
		};
		
		// The input blocker covers the screen while the opening animation plays, so no page or
		// button can be clicked before the page exists.
		m_inputBlocker.Show ();
		PlaySound ("common/diary_opening", false);
		m_animationOpening.ShowAndPlay();
		
		// The page is built only once the opening animation has finished. The blocker stays up
		// while the tutorial is incomplete and at step 11, so that step can take the click on the
		// blocker.
		m_animationOpening.onFinish = (CompositionSequence sequence) => 
		{
			ShowPage();									
			
			m_animationIdle.ShowAndPlay();
			
			m_buttonGoals.Show ();
			m_buttonStory.Show ();
			
			m_buttonClose.Show ();
			m_buttonRight.Show();			
			
			//tutorial logic
			if (Tutorial.isComplete || Tutorial.currentStep != 11)
				m_inputBlocker.Hide();
			
			m_animationOpening.StopAndHide();									
		};
		
		// Closing hides everything, blocks input, and replays the opening animation in reverse
		// from time 1.433. Replacing onFinish makes the screen pop when the reverse playback ends
		// rather than show the page again.
		m_buttonClose.onMouseClick += (a) =>
		{			
			m_buttonGoals.Hide ();
			m_buttonStory.Hide ();
			m_icons.Hide();
			
			HidePage();
			
			m_inputBlocker.Show();
			
			m_buttonClose.Hide ();
			m_buttonLeft.Hide ();
			m_buttonRight.Hide();
			
			m_animationIdle.StopAndHide();
			
			
			m_animationOpening.Show();
			m_animationOpening.Rewind(1.433f);
			m_animationOpening.PlayBackwards();

			m_animationOpening.onFinish = (CompositionSequence sequence) => 
			{
				screenStack.Pop(this);
			};
		};
		
		// Maps level numbers to page indexes. For example, level 14 falls in 13 to 16 and opens
		// page 4, and levels 100 to 111 open pages 9 to 11, which are registered only in the
		// collector's edition. Level 0 and unlisted numbers use page 0. With no current scene
		// GoToPage is not called, so the map keeps whatever page it already had.
		if (Scene.CurrentScene != null) 
		{
			switch (currLevelNum)
			{
				case 1:
				case 2:
				case 3:
					m_journal.GoToPage(0);
					break;
				case 4:
				case 5:
					m_journal.GoToPage(1);
					break;
				case 6:
				case 7:
				case 8:
					m_journal.GoToPage(2);
					break;
				case 9:
				case 10:
				case 11:
				case 12:
					m_journal.GoToPage(3);
					break;
				case 13:
				case 14:
				case 15:
				case 16:
					m_journal.GoToPage(4);
					break;
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
					m_journal.GoToPage(5);
					break;
				case 23:
				case 24:
				case 25:
				case 26:
				case 27:
				case 28:
					m_journal.GoToPage(6);
					break;
				case 29:
				case 30:
				case 31:
					m_journal.GoToPage(7);
					break;
				case 32:
				case 33:
				case 34:
				case 35:
				case 36:
				case 37:
				case 38:
				case 39:
					m_journal.GoToPage(8);
					break;
				case 100:
				case 101:
					m_journal.GoToPage(9);
					break;
				case 102:
				case 103:
				case 104:
				case 105:
					m_journal.GoToPage(10);
					break;
				case 106:
				case 107:
				case 108:
				case 109:
				case 110:
				case 111:
					m_journal.GoToPage(11);
					break;
				default:
					m_journal.GoToPage(0);
					break;
			}
		}
		
		ValidateButtons ();
	}
	
	/// <summary>
	/// The left arrow is enabled only above page 0 and the right one only below the last page. With
	/// 9 pages and currentPage 8, right is disabled. With no pages, 0 &lt; -1 is false, so right is
	/// disabled too.
	/// </summary>
	private void ValidateButtons() 
	{
		m_buttonLeft.enabled = m_journal.currentPage > 0;

		m_buttonRight.enabled = m_journal.currentPage < m_journal.pagesCount - 1;
	}
	
	

	/// <summary>
	/// Loaded from Resources on first read and cached. If the load returns null the field stays
	/// null, so the next read tries again.
	/// </summary>
	private Font journalFont {
		get {
			if (m_journalFont == null) 
			{
				m_journalFont = Resources.Load ("gui/font/mvboli_40") as Font;
			}
			
			return m_journalFont;
		}
	}
	
	/// <summary>
	/// Fetched from the texture cache on first read and cached, with the same retry on null as
	/// journalFont.
	/// </summary>
	private Texture dotTexture 
	{
		get 
		{
			if (m_dotTexture == null) 
			{
				m_dotTexture = WebPTexturesCache.GetTexture("map/Textures/dot");
			}
			return m_dotTexture;
		}	
	}
	
	/// <summary>
	/// The instantiated prefab of the shown page, or null when none is shown; ShowPage and HidePage
	/// destroy and clear it.
	/// </summary>
	private GameObject m_currentPageObject;

	/// <summary>
	/// Rebuilds the current page from the prefab at "map/" plus the page name, recolours its text,
	/// adds the player pointer and then the location markers.
	/// </summary>
	public void ShowPage() 
    {
		if (m_currentPageObject != null) 
		{
			GameObject.Destroy (m_currentPageObject);
			
			m_currentPageObject = null;
		}
		
		// With no registered pages nothing is built and m_currentPageObject stays null.
		if (m_journal.pages.Count < 1) 
		{
			DebugUtils.Log("No pages found in Journal ");
			return;
		}
		
		pageName = string.Empty;
		
		
		pageName = m_journal.pages [m_journal.currentPage];
		
        // When the prefab cannot be loaded, Instantiate throws and the catch below only logs,
        // leaving m_currentPageObject null. If instead ShowPlayerIcon throws after the assignment,
        // the object is still parented and marked below.
        try { m_currentPageObject = (GameObject) GameObject.Instantiate(Resources.Load("map/" + pageName)); 
			foreach (TextMesh tm in m_currentPageObject.GetComponentsInChildren<TextMesh> ())
			{
				// Each text mesh gets its own font's material, tinted with one fixed colour, and
				// its words are wrapped to a width of 340.
				tm.renderer.material = tm.font.material; 
				tm.renderer.material.color = new Color32(255, 242, 157, 255);

                tm.AlignWords(340f);
			}
            ShowPlayerIcon(); 
		 }
		
        catch {Debug.LogError("cannot load diary page");
			Debug.LogError(pageName);
        }

		if (m_currentPageObject != null)
		{
			m_currentPageObject.transform.parent = m_parentLayer.transform;
			m_currentPageObject.transform.localScale = new Vector3(1f,  1f, 1f);
			// Local z of -1 places the page in front of the parent layer; the markers added later
			// use -300 to sit in front of the page.
			m_currentPageObject.transform.localPosition = new Vector3(0f, 0f, -1f);
		}
        
        // Runs only when a page object exists, since MarkScenes reads m_currentPageObject without
        // a null check.
        if (m_currentPageObject != null)
            MarkScenes(); 
	}

	
	/// <summary>
	/// Destroys the page and also every child of the parent layer, which is where MarkScenes
	/// parents the lock, task and check icons. Unity defers Destroy to the end of the frame, so the
	/// index loop still sees a stable child count. Unused assets are then released.
	/// </summary>
	public void HidePage()
	{
		if (m_currentPageObject != null)
		{
			GameObject.Destroy (m_currentPageObject);
			
			m_currentPageObject = null;
		}
		for (int i = 0; i< m_parentLayer.transform.GetChildCount(); ++i)
		{
			GameObject.Destroy (m_parentLayer.transform.GetChild (i).gameObject);
		}
		Resources.UnloadUnusedAssets ();
	}
	
	/// <summary>
	/// Puts the pointer on the first matching location child and stops. When the current scene is
	/// in fsZooms, the child's name must equal it. Otherwise the child's numeric prefix must equal
	/// currLevelNum and its name must not be in fsZooms. For example, level 7 matches a child named
	/// "07_x", since "07" parses to 7. The fsZooms pointer is drawn at scale 0.8 and the other at
	/// 0.6.
	/// </summary>
	private void ShowPlayerIcon ()
	{
		for (int i = 0; i < m_currentPageObject.transform.GetChildCount(); ++i)
		{
			int x = -1;
			Debug.Log (  ("index = " + i + "; name = " + m_currentPageObject.transform.GetChild (i).name ));

			if (fsZooms.Contains (currSceneName))
			{
				Debug.Log ("040404    " + m_currentPageObject.transform.GetChild (i).name);
				Debug.Log ("040404    " + currSceneName);
				if (m_currentPageObject.transform.GetChild (i).name == currSceneName)
				{
					//show player icon  
					Sprite sprtArrow = Sprite.Create("player", Shader.Find ("evnodor/Sprites/Normal"), WebPTexturesCache.GetTexture("map/texture/pointer"));  
					sprtArrow.transform.parent =  m_currentPageObject.transform.GetChild (i).transform;
					sprtArrow.HotSpotToCenter ();
					sprtArrow.transform.localPosition = new Vector3(61.5f, 107f, -2f);
					sprtArrow.transform.eulerAngles = new Vector3(0f, 0f, 322.1f);
					sprtArrow.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
					sprtArrow.visible = true;
					sprtArrow.ignoreMouse = true;
					sprtArrow.opacity = 1f;
					sprtArrow.Show ();
					break;
				}
			}
			else if (m_currentPageObject.transform.GetChild (i).name.Contains ("_") &&
					int.TryParse (m_currentPageObject.transform.GetChild (i).name.Substring(0, m_currentPageObject.transform.GetChild (i).name.IndexOf ('_')), out x) && x == currLevelNum && !fsZooms.Contains(m_currentPageObject.transform.GetChild (i).name))
			{
				//show player icon  
				Sprite sprtArrow = Sprite.Create("player", Shader.Find ("evnodor/Sprites/Normal"), WebPTexturesCache.GetTexture("map/texture/pointer"));  
				sprtArrow.transform.parent =  m_currentPageObject.transform.GetChild (i).transform;
				sprtArrow.HotSpotToCenter ();
				sprtArrow.transform.localPosition = new Vector3(61.5f, 107f, -2f);
				sprtArrow.transform.eulerAngles = new Vector3(0f, 0f, 322.1f);
				sprtArrow.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
				sprtArrow.visible = true;
				sprtArrow.ignoreMouse = true;
				sprtArrow.opacity = 1f;
				sprtArrow.Show ();
				break;
			}
		}
	}
	
	
	/// <summary>
	/// Resolves the current task destination, then gives each location child of the page a hit zone
	/// and one marker state, and finally adds the tutorial.
	/// </summary>
	private void MarkScenes()
	{
		Debug.Log ("current scene = " + currentScene);
		if (currentScene != null)
		{
			GlobalHint.RewriteGameInfo(currentScene);
		}
		
		string currTaskDestination = null;
		int complexNumber = 0;
		GlobalHint.ClearVisitedCandidates ();

		// A minigame that is ready to play counts as its own destination; any other scene reports
		// TaskDestination().
		if (currentScene != null && currentScene is MinigameScene)
		{
			MinigameScene scene = (MinigameScene) currentScene;
			Debug.Log ("mg readytoplay = " + scene.readyToPlay);
			if (scene.readyToPlay)
			{
				currTaskDestination = currentScene.name;
			}
			else
				currTaskDestination = currentScene.TaskDestination ();
		}
		else if (currentScene != null)
		{
			currTaskDestination = currentScene.TaskDestination ();
		}
		Debug.Log ("current task destination BEFORE = " + currTaskDestination);
		
		// The two listed zooms are treated as the monument zoom, as in GetCurrentScene. Other
		// names outside fsZooms become the first Levels.List() key with the same numeric prefix,
		// for example "12_a" becomes the first key starting "12_". Every key is parsed with
		// int.Parse, so each must start with a number and an underscore.
		if (currTaskDestination != null && (currTaskDestination == "04_zoom_plate" || currTaskDestination == "04_zoom_fail_jim"))
		{
			currTaskDestination = "04_zoom_monument";
		}
		else if (currTaskDestination != null && !fsZooms.Contains(currTaskDestination) && int.TryParse (currTaskDestination.Substring (0, currTaskDestination.IndexOf ('_')), out complexNumber))
		{
			foreach (string sceneName in Levels.List().Keys)
			{
				if (complexNumber == int.Parse (sceneName.Substring (0, sceneName.IndexOf ('_'))))
				{
					currTaskDestination = sceneName;
					break;
				}
			}				
		}
		GlobalHint.ClearVisitedCandidates ();
		
		Debug.Log (currTaskDestination);
		
		//place check and lock icons
		for (int i = 0; i < m_currentPageObject.transform.GetChildCount(); ++i)
		{
			int x = 0;
			GlobalHint.ClearVisitedCandidates ();
			// Only children whose name starts with a number and an underscore are treated as
			// locations; other children get no hit zone and no marker.
			if (m_currentPageObject.transform.GetChild (i).name.Contains ("_") && 
					int.TryParse (m_currentPageObject.transform.GetChild (i).name.Substring(0, m_currentPageObject.transform.GetChild (i).name.IndexOf ('_')), out x))
			{	
				Debug.Log ("RUNNING isconnected: " + currSceneName + " , " + m_currentPageObject.transform.GetChild (i).name);
				
				//place hit zone to the center
				Sprite sprtHitZone = Sprite.Create("boundLayer", Shader.Find ("evnodor/Sprites/Normal"), WebPTexturesCache.GetTexture("map/texture/bound"));
				// The hit zone sits on the location's centre at local z -1 and is shrunk on page
				// index 8. Unlike the markers, it accepts the mouse and uses the loaded hit-test
				// map.
				sprtHitZone.gameObject.layer = LayerMask.NameToLayer ("Default");
				sprtHitZone.transform.parent = m_currentPageObject.transform.GetChild (i).transform;
				sprtHitZone.HotSpotToCenter ();
				sprtHitZone.transform.position = m_currentPageObject.transform.GetChild (i).transform.position;					
				sprtHitZone.transform.localPosition = new Vector3(sprtHitZone.transform.localPosition.x, sprtHitZone.transform.localPosition.y, -1f);
				if (m_journal.currentPage == 8)
					sprtHitZone.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
				sprtHitZone.visible = true;
				sprtHitZone.ignoreMouse = false;
				sprtHitZone.opacity = 1f;
				sprtHitZone.hitTestMap = Resources.Load("map/texture/bound.png.atc", typeof(TextAsset)) as TextAsset;
				sprtHitZone.Show ();
				
				// A page that is neither unlocked nor completed greys out every location and puts
				// a lock on it, whatever the location's own state.
				if(!Map.IsUnlocked (pageName) && !Map.IsCompleted (pageName))
				{
					Debug.Log ("1");
					Debug.Log ("placing LOCK for " + pageName);
					Debug.Log ("Map.IsUnlocked(pageName) = " + Map.IsUnlocked (pageName));
					Debug.Log ("Map.IsCompleted(pageName) = " + Map.IsCompleted (pageName));
					
					JournalPicture jrnlPic = m_currentPageObject.transform.GetChild (i).GetComponent<JournalPicture>();
					jrnlPic.renderer.material.shader = Shader.Find ("evnodor/Sprites/Black and white");			

					Sprite sprtLock = Sprite.Create("lock", Shader.Find ("evnodor/Sprites/Normal"), WebPTexturesCache.GetTexture("map/texture/lock"));
					sprtLock.gameObject.layer = LayerMask.NameToLayer ("Default");
					// Parented to the parent layer rather than the page, so HidePage's sweep of
					// that layer removes the marker along with the page.
					sprtLock.transform.parent = m_parentLayer.transform;
					sprtLock.HotSpotToCenter ();
					sprtLock.transform.position = m_currentPageObject.transform.GetChild (i).transform.position;
					sprtLock.transform.localPosition = new Vector3(sprtLock.transform.localPosition.x, sprtLock.transform.localPosition.y, -300f);
					if (m_journal.currentPage == 8)
						sprtLock.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
					sprtLock.visible = true;
					sprtLock.ignoreMouse = true;
					sprtLock.opacity = 1f;
					sprtLock.Show ();
				}
				else if(Map.IsUnlocked (pageName))
				{
					Debug.Log ("2");
					// On an unlocked page that is not completed, a location gets a lock when it is
					// neither the current scene nor connected to it according to GlobalHint.
					if (currSceneName != m_currentPageObject.transform.GetChild (i).name && !GlobalHint.IsConnected (currSceneName,  m_currentPageObject.transform.GetChild (i).name) && !Map.IsCompleted (pageName))
					{	
						Debug.Log ("2a");
						
						Debug.Log ("placing LOCK for " + pageName);
						Debug.Log ("Map.IsUnlocked(pageName) = " + Map.IsUnlocked (pageName));
						Debug.Log ("Map.IsCompleted(pageName) = " + Map.IsCompleted (pageName));
						
						JournalPicture jrnlPic = m_currentPageObject.transform.GetChild (i).GetComponent<JournalPicture>();
						jrnlPic.renderer.material.shader = Shader.Find ("evnodor/Sprites/Black and white");		

						Sprite sprtLock = Sprite.Create("lock", Shader.Find ("evnodor/Sprites/Normal"), WebPTexturesCache.GetTexture("map/texture/lock"));
						sprtLock.gameObject.layer = LayerMask.NameToLayer ("Default");
						sprtLock.transform.parent = m_parentLayer.transform;
						sprtLock.HotSpotToCenter ();
						sprtLock.transform.position = m_currentPageObject.transform.GetChild (i).transform.position;
						sprtLock.transform.localPosition = new Vector3(sprtLock.transform.localPosition.x, sprtLock.transform.localPosition.y, -300f);
						if (m_journal.currentPage == 8)
							sprtLock.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
						sprtLock.visible = true;
						sprtLock.ignoreMouse = true;
						sprtLock.opacity = 1f;
						sprtLock.Show ();
					} 
					else if (GlobalHint.MapCandidate (m_currentPageObject.transform.GetChild (i).name) && !Map.IsCompleted (pageName))
					{
						Debug.Log ("2b");
						
						Debug.Log ("place TASK icon " + m_currentPageObject.transform.GetChild (i).name);

						Sprite sprtTask = Sprite.Create("task", Shader.Find ("evnodor/Sprites/Normal"), WebPTexturesCache.GetTexture("map/texture/task"));
						sprtTask.gameObject.layer = LayerMask.NameToLayer ("Default");
						sprtTask.transform.parent = m_parentLayer.transform;
						sprtTask.HotSpotToCenter ();
						sprtTask.transform.position = m_currentPageObject.transform.GetChild (i).transform.position;
						sprtTask.transform.localPosition = new Vector3(sprtTask.transform.localPosition.x, sprtTask.transform.localPosition.y, -300f);
						sprtTask.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
						if (m_journal.currentPage == 8)
							sprtTask.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
						sprtTask.visible = true;
						sprtTask.ignoreMouse = true;
						sprtTask.opacity = 1f;
						sprtTask.Show ();
						
						JournalPicture jrnlPic = m_currentPageObject.transform.GetChild (i).GetComponent<JournalPicture>();
						jrnlPic.cursor = Cursor.Type.MoveUp;
						// OnLocationClick loads the level named by the clicked responder.
						jrnlPic.onMouseClick += OnLocationClick;
						GlobalHint.ClearVisitedCandidates ();
					}
					else
					{	
						Debug.Log ("2c");
						
						Debug.Log ("Map.IsCompleted(pageName) = " + Map.IsCompleted (pageName) + pageName);
						JournalPicture jrnlPic = m_currentPageObject.transform.GetChild (i).GetComponent<JournalPicture>();
						// A location counts as done when its page is completed, or when the map or
						// GlobalHint reports the scene itself as complete. Done locations are
						// greyed with a check mark, and the rest stay in colour and clickable.
						bool isDone = Map.IsCompleted (pageName) || Map.IsSceneCompleted(m_currentPageObject.transform.GetChild (i).name) || GlobalHint.IsSceneComplete(m_currentPageObject.transform.GetChild (i).name);
						
						Debug.Log("scene " + m_currentPageObject.transform.GetChild (i).name  + " completion status = " + isDone);
						GlobalHint.ClearVisitedCandidates ();

						if (isDone)
						{
							jrnlPic.renderer.material.shader = Shader.Find ("evnodor/Sprites/Black and white");
							
							Sprite sprtCheck = Sprite.Create("check", Shader.Find ("evnodor/Sprites/Normal"), WebPTexturesCache.GetTexture("map/texture/check"));
							sprtCheck.gameObject.layer = LayerMask.NameToLayer ("Default");
							sprtCheck.transform.parent = m_parentLayer.transform;
							sprtCheck.HotSpotToCenter ();
							sprtCheck.transform.position = m_currentPageObject.transform.GetChild (i).transform.position;
							sprtCheck.transform.localPosition = new Vector3(sprtCheck.transform.localPosition.x, sprtCheck.transform.localPosition.y, -300f);
							if (m_journal.currentPage == 8)
								sprtCheck.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
							sprtCheck.visible = true;
							sprtCheck.ignoreMouse = true;
							sprtCheck.opacity = 1f;
							sprtCheck.Show ();
						}
						else
						{
							jrnlPic.cursor = Cursor.Type.MoveUp;
							jrnlPic.onMouseClick += OnLocationClick;
						}
					}
				}
				GlobalHint.ClearVisitedCandidates ();
			}
		}
		
		// Added after the markers exist, so the tutorial steps are set up on a fully built page.
		AddTutorial();
	}

	private Tutorial tutorial;
	private TutorialStep step11;
	private TutorialStep step12;
	/// <summary>
	/// Sets up tutorial steps 11 and 12 on the input blocker, unless game info still needs
	/// collecting, the tutorial is complete, or it is past step 12.
	/// </summary>
	private void AddTutorial() 
	{
		Debug.Log ("Tutorial step = " + Tutorial.currentStep);
		if (GlobalHint.NeedCollectGameInfo
		    || Tutorial.isComplete || Tutorial.currentStep > 12)
			return;
		
		this.tutorial = Tutorial.instance;
		
		// Step 11 advances when the input blocker, its only action object, is clicked; the blocker
		// is shown for the step and hidden when it finishes.
		TutorialStep step11 = new TutorialStep() {
			number = 11,
			actionText = "map_signs_click",
			text = "map_signs",
			position = new Vector2 (1550f - UI.leftSide, 525f),
			screen = this,
			arrowsPos = new List<Vector2>() {new Vector2(1017f, 270f)},
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>
			{
				new TutorialStep.TutorialActionObject
				{
					alredyUsed 		= false,
					displayAction 	= TutorialStep.DisplayAction.None,
					stepAction	 	= TutorialStep.StepAction.None,
					element 		= m_inputBlocker
				}
			}
		};
		m_inputBlocker.onMouseClick += step11.OnElementAction;
		step11.onStart += (step) => m_inputBlocker.Show();
		step11.onFinish += (finish) => m_inputBlocker.Hide();
		
		TutorialStep step12 = new TutorialStep() {
			number = 12,
			actionText = "map_location_click",
			text = "map_location",
			position = new Vector2 (1550f - UI.leftSide, 525f),
			screen = this,
			arrowsPos = new List<Vector2>() {},
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>
			{
				new TutorialStep.TutorialActionObject
				{
					alredyUsed 		= false,
					displayAction 	= TutorialStep.DisplayAction.Hide,
					stepAction	 	= TutorialStep.StepAction.None,
					element 		= m_inputBlocker
				}
			}
		};
		step12.onStart += (step) => 
		{
			// Assignment, not +=, so while step 12 runs, a blocker click reaches only step 12's
			// handler and no longer step 11's.
			m_inputBlocker.onMouseClick = step12.OnElementAction;
			m_inputBlocker.Show();
		};
		step12.onFinish += (finish) => m_inputBlocker.Hide();
		
		tutorial.RegisterTutorialStep(step11);
		tutorial.RegisterTutorialStep(step12);
		
		// When the tutorial starts from a step below 11, it is moved to step 11 and that step is
		// activated.
		tutorial.Start (this, true, ()=> 
		{
			if (Tutorial.currentStep < 11 && !Tutorial.isComplete && tutorial != null)
			{
				Tutorial.currentStep = 11;
				tutorial.ActivateStep(11);
			}
		});
	}

	public override void OnLeave()
	{
		base.OnLeave();
		// Pairs with the "JournalOpened" post in Start.
		NotificationCenter.Post("JournalClosed", this);
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate (timeDelta);
		
		// Escape pops the screen at once, without the reverse animation the close button plays.
		if (Input.GetKeyDown(KeyCode.Escape))
 		{
			screenStack.Pop(this);
		}
	}
	
	/// <summary>
	/// Reads the scene that is current now. For example, "05_room" gives levelNum 5 and sceneName
	/// set to the first Levels.List() key starting "05_". "04_zoom_plate" gives levelNum 4 and
	/// sceneName "04_zoom_monument". No scene, no underscore or a non-numeric prefix give 0 and
	/// null.
	/// </summary>
	private void GetCurrentScene (out int levelNum, out string sceneName)
	{
		sceneName = null;
		
		currentScene = Scene.CurrentScene;
		string currentSceneName = null;
		if (currentScene != null) 
		{
			currentSceneName = currentScene.name;
		}
		// The || stops at a null scene before its name is read. TryParse always assigns levelNum,
		// which the failure branch then overwrites with 0.
		if (currentScene == null || currentSceneName.IndexOf ('_') < 0 || !int.TryParse (currentSceneName.Substring (0, currentSceneName.IndexOf ('_')), out levelNum))
		{
			levelNum = 0;
		} 
		else 
		{
			if (currentSceneName == "04_zoom_plate" || currentSceneName == "04_zoom_fail_jim")
				currentSceneName = "04_zoom_monument";
			if (fsZooms.Contains(currentSceneName) &&
					 int.TryParse (currentSceneName.Substring (0, currentSceneName.IndexOf ('_')), out levelNum))
			{
				sceneName = currentSceneName;
			}
			else foreach (string candidate in Levels.List().Keys)
			{
				// If no key has the same prefix, sceneName stays null while levelNum keeps the
				// parsed number.
				if (levelNum == int.Parse (candidate.Substring (0, candidate.IndexOf ('_'))))
				{
					sceneName = candidate;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Clicking a location while the tutorial is incomplete and at step 10 moves it to step 11. The
	/// page and in-game panel are then hidden and the level named by the responder is loaded.
	/// </summary>
	private void OnLocationClick(MouseResponder mr)
	{
		if (!Tutorial.isComplete &&  Tutorial.currentStep == 10)
		{
			Tutorial.currentStep = 11;
		}
			
		HidePage ();
		IngamePanel.Hide ();
		App.LoadLevel(mr.name);
	}
}
