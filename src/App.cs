/*
 * Boots the game and routes pointer input for a Unity scene. The static constructor fixes a
 * logical 1920x1080 screen, and Awake stores the singleton before InitEx runs, because InitEx sets
 * the language, localization, cursors, tool registry, aspect-based UI size, saved state and
 * console commands before loading the first level. Each DoUpdate adds play time, resets the camera
 * aspect and calls _UpdateMouse. _UpdateMouse raycasts for the MouseResponder under the pointer
 * and sends it enter, leave, move, click and pinch events, dropping a held tool after an unhandled
 * click. Level and screen loads pass their names through GetLevelName. TrackMouse and DragItem
 * coroutines share the static tracking flag, which stops per-frame dispatch while they own the
 * pointer.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Actions;
using ChartboostSDK;
using Analytics;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

/// <summary>
/// Used as a singleton: many static members dereference s_instance (cursor setup, delayed loads,
/// mouse tracking coroutines), so they need Awake to have run on the scene's App object first.
/// </summary>
public class App : MonoBehaviourEx{

	/// <summary>
	/// Values are explicit so they stay fixed if entries are reordered; GET_REAL_PUBLISHER is the
	/// only place that picks one, and PUBLISHER returns whatever it assigns.
	/// </summary>
	public enum Publisher{
		Default=0,
		BIGFISH=1,
		G5=2,
		PLAYRIX=3,
		C1=4,
		RONDOMEDIA=5,
		GameHouse=6,
		Intenium=7,
		iWin=8,
		Wildtangent=9,
	}

    /// <summary>
    /// Scale for windowed mode in SetFullscreen(false): on a monitor 1080 high with camera aspect
    /// 16/9 the window becomes 1920*0.8 by 1080*0.8, i.e. 1536x864.
    /// </summary>
    private const float c_windowModeFactor = 0.8f;

    /// <summary>
    /// Maps a tool name to an ordered list of (texture name, game state name) pairs;
    /// GetHelpTextureName returns the first texture whose state is not yet set. Dictionary.Add
    /// throws if the same tool is registered twice.
    /// </summary>
    private static Dictionary<string, KeyValuePair<string, string>[]> m_toolsHelp = new Dictionary<string, KeyValuePair<string, string>[]>();

    /// <summary>
    /// Null until ScreenOffset is first read, then holds the offset computed from UI.viewSize at
    /// that moment.
    /// </summary>
    private static Vector2? m_screenOffset = null;

    private static Vector2 SYS_TEX_SIZE = new Vector2(32, 32);

    /// <summary>
    /// Filled by _RegisterToolEx: inventory zoom name to tool name, e.g. "02_iz_powder" to
    /// "02_puff_box". Dictionary.Add throws if two tools name the same zoom.
    /// </summary>
    public static Dictionary<string, string> invZooms = new Dictionary<string, string>();

    /// <summary>
    /// Static field initializers run before this body, so the defaults below are replaced here. The
    /// resolution starts as a copy of the screen size and is then overwritten. UI.viewSize holds
    /// the full 1920x1080 only until Init recomputes it from the monitor aspect.
    /// </summary>
    static App()
    {
        GET_REAL_SCREEN_SIZE(ref s_screenSize);
        s_screenResolution = s_screenSize;
        GET_REAL_SCREEN_RESOLUTION(ref s_screenResolution);

        //init resolution
        UI.viewSize = s_screenSize;

        s_screenStack = new ScreenStack();
    }

    /// <summary>
    /// The HD path applies only when width plus height exceeds 3500: 2560x1600 sums to 4160 and
    /// reads the saved HD flag (true when absent), while 1920x1080 sums to 3000 and is always
    /// false. The flag can be changed with the sethdstate console command.
    /// </summary>
    private static void IsHD(ref bool result)
    {
        if ((UnityEngine.Screen.width + UnityEngine.Screen.height) > 3500)
        {
			result = (bool)AppState.Get("HD_TEXTURE_STATE_IS_", true);
		}
		else
		{
			result = false;
		}
    }

    /// <summary>
    /// Ukrainian falls back to English and Belarusian to Russian; any language without a case also
    /// gets English. InitEx uses the result to pick the localization resource.
    /// </summary>
    public static Localization.Language GetPreferredLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
            case SystemLanguage.Ukrainian:
                return Localization.Language.EN;
            case SystemLanguage.French:
                return Localization.Language.FR;
            case SystemLanguage.Italian:
                return Localization.Language.IT;
            case SystemLanguage.Dutch:
                return Localization.Language.NL;
            case SystemLanguage.German:
                return Localization.Language.DE;
            case SystemLanguage.Portuguese:
                return Localization.Language.PT;
            case SystemLanguage.Spanish:
                return Localization.Language.ES;
            case SystemLanguage.Russian:
            case SystemLanguage.Belarusian:
                return Localization.Language.RU;
            default:
                return Localization.Language.EN;
        }
    }

    private void GCCollect()
    {
        Debug.Log("Collect call");
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Placeholder only: the static constructor overwrites it with GET_REAL_SCREEN_SIZE before any
    /// member of App is used.
    /// </summary>
    private static Point s_screenSize = new Point(1024, 768);

    /// <summary>
    /// Centers the UI view inside the logical screen. With ScreenWidth 1920 and a 4:3 view of
    /// 1440x1080, the offset is (240, 0).
    /// </summary>
    public static Vector2 ScreenOffset
    {
        get
        {
            if (m_screenOffset == null)
            {
                m_screenOffset = new Vector2((ScreenWidth - UI.viewSize.x) / 2, (ScreenHeight - UI.viewSize.y) / 2);
            }
            return (Vector2)m_screenOffset;
        }
    }

    private static Point s_screenResolution = s_screenSize;

    /// <summary>
    /// GetLevelName appends a level-name suffix only when this is true; while it stays false, level
    /// names are used unchanged.
    /// </summary>
    public static bool is_textures_compressed = false;
    public static bool is_video_compressed = false;

    public static List<string> s_zoomsStack = new List<string>();

    /// <summary>
    /// Responder that received BegamZoom when a two-finger touch began; _UpdateMouse clears it on
    /// any frame without exactly two touches and forwards Zoom only while it is still the object
    /// under the pointer.
    /// </summary>
    private static MouseResponder s_zoomedObj = null;

    private static DebugInformer s_debugInformer = null;

    /// <summary>
    /// Keeps the fullscreen dialogs from stacking: it is set before a dialog opens and cleared in
    /// that dialog's close callback. Both dialogs share it.
    /// </summary>
    private static bool s_fullscreenForbiddenShown = false;

    /// <summary>
    /// Set by ZoomGestur when a pinch is detected; while true, _UpdateMouse sends no hover or click
    /// events, and it resets once no touches remain.
    /// </summary>
    private static bool s_pinchedNow = false;

    /// <summary>
    /// When true, InitEx loads the panel levels itself and skips the publisher logo level.
    /// </summary>
    public static bool SkipLevelLoading = false;

    #region Init

    /// <summary>
    /// While a tool is held by dragging (not taken by a click), the ray origin is shifted by the
    /// icon offset so hit tests use the tool's tip. The hint button is excluded so it stays
    /// clickable. Note that &amp;&amp; binds tighter than ||, so the last condition is the whole
    /// null-and-name check.
    /// </summary>
    private static void CorrectMousePosition(MouseResponder activeCandidate, ref Vector3 mousePosition, ref bool corrected)
    {
        if (GenericPanel<InventoryPanel>.instance == null ||
			GenericPanel<InventoryPanel>.instance.activeTool == null ||
			GenericPanel<InventoryPanel>.instance.toolTakedByClick ||
			activeCandidate != null && activeCandidate.name == "button_hint")
        {
            return;
        }

        mousePosition += new Vector3(InventoryPanel.iconSeek.x, InventoryPanel.iconSeek.y, 0);
        corrected = true;
    }

    /// <summary>
    /// Fixed logical screen size; ScreenWidth, ScreenHeight and the mouse scale all derive from it.
    /// </summary>
    private static void GET_REAL_SCREEN_SIZE(ref Point size)
    {
        size = new Point(1920, 1080);
    }

    /// <summary>
    /// Exposed only through ScreenResolutionWidth and ScreenResolutionHeight.
    /// </summary>
    private static void GET_REAL_SCREEN_RESOLUTION(ref Point size)
    {
        size = new Point(1280, 720);
    }

    /// <summary>
    /// Order matters: the language must be chosen before Localization.Init, and localization must
    /// be ready before _RegisterTools, because each tool reads its localized name. PrepareCursors
    /// needs s_instance, which Awake sets before calling here. The handlers are added with +=, so
    /// calling this again would attach them twice.
    /// </summary>
    private static void InitEx()
    {
        TouchScreenKeyboard.hideInput = true;

        if (isPhone)
        {
            TouchScreenHint.minLowBound = 190;
        }

        Localization.currentLanguage = GetPreferredLanguage();

        var isIniFromDocumentsOnly = true;
        // A localization.xml in the parent of the data folder overrides the built-in text.
        // Clearing XmlResolver stops the loader from fetching external DTDs or entities. Without
        // the file, the resource "text/" plus the lowercase language is used, e.g. "text/en".
        var iniFile = Path.Combine(Application.dataPath, "../localization.xml");
        if (isIniFromDocumentsOnly && File.Exists(iniFile))
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(iniFile);

            Localization.Init(xmlDoc);
        }
        else
        {
            Localization.Init("text/" + Localization.currentLanguage.ToString().ToLower());
        }

		PrepareCursors();

		_RegisterTools();

        //init static classes
        Init();

        // UI.wide was set by Init just above, so the wide or small inventory panel matches the
        // current aspect.
        if (SkipLevelLoading)
        {
            Application.LoadLevelAdditive(GetLevelName("ingame_panel"));
            Application.LoadLevelAdditive(UI.wide ? GetLevelName("inventory_panel") : GetLevelName("inventory_panel_small"));
            Application.LoadLevelAdditive(GetLevelName("symbol_ho_panel"));
        }

        // Returning false keeps a tool taken by click in hand when the click lands on the hint
        // button. True lets _UpdateMouse run wrongToolApplying and then drop the tool.
        wrongToolApplyingByClick += (MouseResponder objectUnderMouse) =>
		{
			if (objectUnderMouse != null && objectUnderMouse.name == "button_hint")
			{
				return false;
			}

			return true;
		};

		// _UpdateMouse calls this only when the inventory panel exists. Above 100 logical units
		// from the bottom edge (Unity pointer y grows upward), the inventory is kept open and told
		// to close on the next mouse release.
		wrongToolApplying += (MouseResponder a) =>
		{
			if (GenericPanel<InventoryPanel>.instance.activeTool != null)
			{
				DrawCross();
				if (mousePosition.y > 100)
				{
					GenericPanel<InventoryPanel>.instance.stayOpend = true;
					GenericPanel<InventoryPanel>.instance.CloseOnNextMouseUp = true;
				}
			}
		};

		// Регистрация консольных команд
		_RegisterConsoleCommands();

        // LoadLevel clears the screen stack before loading, so the logo level starts from an empty
        // stack.
        if (!SkipLevelLoading)
        {
			LoadLevel("publisher_logo");
			if (!AudioSystem.AudioEnabled)
			{
				MessageDialog.DoShow("message_dialog", Localization.GetString("no_sound_card"), null, 7.0f);
			}
        }
    }

	#region Cursors

	/// <summary>
	/// The 3x3 sheet holds 9 frames at 18 FPS, so one pass takes 0.5 s, matching the 0.5 s wait
	/// before the 0.25 s fade; the sprite destroys itself after about 0.75 s. z -3000 puts it in
	/// front of scene content.
	/// </summary>
	private static void DrawCross()
	{
		Sprite cross = Sprite.Create("cross", Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTexture("gui/common/wrong_click_anim"), new Vector2(80, 80));
		cross.rowsCount = 3;
		cross.colsCount = 3;
		cross.framesCount = 9;
		cross.FPS = 18;
		cross.transform.position = mousePosition;
		cross.z = -3000;
		cross.autoPlayType = ChangeType.StartToEnd;
		cross.RunAction(
			Sequence.Create(
				Nop.Create(0.5f),
				FadeOut.Create(0.25f),
				CallFunc.Create(() =>
				{
					cross.Destroy();
				})
				)
			);
	}

	private static Sprite CreateSystemCursor(Cursor parent, Texture texture, Vector2 hotSpot)
	{
		Sprite cross = null;
		if (texture != null)
		{
			cross = Sprite.Create(parent.name + "(system)", null, texture, hotSpot, SYS_TEX_SIZE);
			cross.transform.parent = parent.transform;
			cross.gameObject.layer = LayerMask.NameToLayer("GUI");
			cross.transform.localPosition = new Vector3(0, 0, 1);
			cross.Hide();
			cross.omitColliderAutoCreation = true;
			Destroy(cross.GetComponent<MeshCollider>());
		}
		return cross;
	}


	/// <summary>
	/// Система использует системные курсоры
	/// </summary>
	public static bool useSystemCursor
	{
		get{ return s_useSystemCursor; }
		set{ s_useSystemCursor = value; }
	}

	private static Cursor s_currentCursor = null;

	private static bool s_wideScreen = false;

	public static bool widescreen
	{
		get { return s_wideScreen; }
		set { s_wideScreen = value; }
	}

	private static bool s_useSystemCursor = false;

	/// <summary>
	/// Builds one hidden, animated cursor object per type, each parented under the App object, so
	/// s_instance must be set. An animation sheet is colsCount by rowsCount cells, with framesCount
	/// of them used. The default cursor uses 120 of 121 cells at 14 FPS, so one loop takes about
	/// 8.6 s. Dictionary.Add throws if a type is added twice.
	/// </summary>
	private static void PrepareCursors()
	{
		s_cursors = new Dictionary<Cursor.Type, GameObject>();

		Cursor cursor = null;
		GameObject cursorObject = null;

		cursorObject = new GameObject("GlobalCursorDefault");
		cursor = cursorObject.AddComponent<Cursor>();
		// Pixel point within a frame that lines up with the pointer position.
		cursor.hotSpot = new Vector2(22, 86);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/default"));
		cursor.Hide();
		cursor.colsCount = 11;
		cursor.rowsCount = 11;
		cursor.framesCount = 120;
		cursor.FPS = 14;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.StartToEndCycled;
		cursorObject.transform.parent = s_instance.transform;
		s_cursors.Add(Cursor.Type.Default, cursorObject);

		cursorObject = new GameObject("GlobalCursorZoom");
		cursor = cursorObject.AddComponent<Cursor>();
		cursor.hotSpot = new Vector2(39, 72);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/zoom"));
		cursor.Hide();
		cursor.colsCount = 7;
		cursor.rowsCount = 7;
		cursor.framesCount = 45;
		cursor.FPS = 24;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.StartToEndCycled;
		s_cursors.Add(Cursor.Type.Zoom, cursorObject);
		cursorObject.transform.parent = s_instance.transform;

        cursorObject = new GameObject("GlobalCursorApply");
        cursor = cursorObject.AddComponent<Cursor>();
        cursor.hotSpot = new Vector2(39, 72);
        cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/gears"));
        cursor.Hide();
        cursor.colsCount = 6;
        cursor.rowsCount = 6;
        cursor.framesCount = 36;
        cursor.FPS = 24;
        cursor.FitToFrame();
        cursor.Resize();
        cursor.autoPlayType = ChangeType.StartToEndCycled;
        s_cursors.Add(Cursor.Type.Apply, cursorObject);
        cursorObject.transform.parent = s_instance.transform;

		cursorObject = new GameObject("GlobalCursorLeft");
		cursor = cursorObject.AddComponent<Cursor>();
		cursor.hotSpot = new Vector2(73, 34);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/left"));
		cursor.Hide();
		cursor.colsCount = 10;
		cursor.rowsCount = 10;
		cursor.framesCount = 96;
		cursor.FPS = 24;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.StartToEndCycled;
		cursorObject.transform.parent = s_instance.transform;
		s_cursors.Add(Cursor.Type.MoveLeft, cursorObject);

		cursorObject = new GameObject("GlobalCursorRight");
		cursor = cursorObject.AddComponent<Cursor>();
		cursor.hotSpot = new Vector2(36, 34);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/right"));
		cursor.Hide();
		cursor.colsCount = 10;
		cursor.rowsCount = 10;
		cursor.framesCount = 96;
		cursor.FPS = 24;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.StartToEndCycled;
		cursorObject.transform.parent = s_instance.transform;
		s_cursors.Add(Cursor.Type.MoveRight, cursorObject);

		cursorObject = new GameObject("GlobalCursorUp");
		cursor = cursorObject.AddComponent<Cursor>();
		cursor.hotSpot = new Vector2(38, 39);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/up"));
		cursor.Hide();
		cursor.colsCount = 10;
		cursor.rowsCount = 10;
		cursor.framesCount = 96;
		cursor.FPS = 24;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.StartToEndCycled;
		cursorObject.transform.parent = s_instance.transform;
		s_cursors.Add(Cursor.Type.MoveUp, cursorObject);

		cursorObject = new GameObject("GlobalCursorDown");
		cursor = cursorObject.AddComponent<Cursor>();
		cursor.hotSpot = new Vector2(37, 62);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/down"));
		cursor.Hide();
		cursor.colsCount = 10;
		cursor.rowsCount = 10;
		cursor.framesCount = 96;
		cursor.FPS = 12;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.StartToEndCycled;
		cursor.Hide();
		cursorObject.transform.parent = s_instance.transform;
		s_cursors.Add(Cursor.Type.MoveDown, cursorObject);

		cursorObject = new GameObject("GlobalCursorLeftUp");
		cursor = cursorObject.AddComponent<Cursor>();
		cursor.hotSpot = new Vector2(58, 34);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/left_up"));
		cursor.Hide();
		cursor.colsCount = 10;
		cursor.rowsCount = 10;
		cursor.framesCount = 96;
		cursor.FPS = 24;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.StartToEndCycled;
		cursorObject.transform.parent = s_instance.transform;
		s_cursors.Add(Cursor.Type.MoveLeftUp, cursorObject);

		cursorObject = new GameObject("GlobalCursorRightUp");
		cursor = cursorObject.AddComponent<Cursor>();
		cursor.hotSpot = new Vector2(36, 35);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/right_up"));
		cursor.Hide();
		cursor.colsCount = 10;
		cursor.rowsCount = 10;
		cursor.framesCount = 96;
		cursor.FPS = 24;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.StartToEndCycled;
		cursorObject.transform.parent = s_instance.transform;
		s_cursors.Add(Cursor.Type.MoveRightUp, cursorObject);
		s_cursors.Add(Cursor.Type.MoveLeftDown, cursorObject);

		cursorObject = new GameObject("GlobalCursorRightDown");
		cursor = cursorObject.AddComponent<Cursor>();
		cursor.hotSpot = new Vector2(35, 41);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/right_down"));
		cursor.Hide();
		cursor.colsCount = 10;
		cursor.rowsCount = 10;
		cursor.framesCount = 96;
		cursor.FPS = 24;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.StartToEndCycled;
		cursorObject.transform.parent = s_instance.transform;
		s_cursors.Add(Cursor.Type.MoveRightDown, cursorObject);

		cursorObject = new GameObject("GlobalCursorHand");
		cursor = cursorObject.AddComponent<Cursor>();
		cursor.hotSpot = new Vector2(20, 51);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/hand"));
		cursor.Hide();
		cursor.colsCount = 10;
		cursor.rowsCount = 10;
		cursor.framesCount = 96;
		cursor.FPS = 24;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.StartToEndCycled;
		cursorObject.transform.parent = s_instance.transform;
		s_cursors.Add(Cursor.Type.Hand, cursorObject);

		cursorObject = new GameObject("GlobalCursorHandAnimated");
		cursor = cursorObject.AddComponent<Cursor>();
		cursor.hotSpot = new Vector2(20, 51);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/hand_anim"));
		cursor.Hide();
		cursor.colsCount = 5;
		cursor.rowsCount = 4;
		cursor.framesCount = 17;
		cursor.FPS = 24;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.StartToEndCycled;
		cursorObject.transform.parent = s_instance.transform;
        s_cursors.Add(Cursor.Type.HandAnimated, cursorObject);

		// Punish anim
		cursorObject = new GameObject("PunishIn");
		cursor = cursorObject.AddComponent<Cursor>();
		cursor.hotSpot = new Vector2(4, 66);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/default_in"));
		cursor.Hide();
		cursor.colsCount = 1;
		cursor.rowsCount = 1;
		cursor.framesCount = 1;
		cursor.FPS = 32;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.None;
		cursorObject.transform.parent = s_instance.transform;
		s_cursors.Add(Cursor.Type.PunishIn, cursorObject);

		cursorObject = new GameObject("PunishOut");
		cursor = cursorObject.AddComponent<Cursor>();
		cursor.hotSpot = new Vector2(4, 66);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/default_out"));
		cursor.Hide();
		cursor.colsCount = 1;
		cursor.rowsCount = 1;
		cursor.framesCount = 1;
		cursor.FPS = 32;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.None;
		cursorObject.transform.parent = s_instance.transform;
		s_cursors.Add(Cursor.Type.PunishOut, cursorObject);

		// Slingshot cursor
		cursorObject = new GameObject("Slingshot");
		cursor = cursorObject.AddComponent<Cursor>();
		cursor.hotSpot = new Vector2(4, 66);
		cursor.Init(null, WebPTexturesCache.GetTexture("gui/cursor/slingshot"));
		cursor.Hide();
		cursor.colsCount = 1;
		cursor.rowsCount = 1;
		cursor.framesCount = 1;
		cursor.FPS = 32;
		cursor.FitToFrame();
		cursor.Resize();
		cursor.autoPlayType = ChangeType.None;
		cursorObject.transform.parent = s_instance.transform;
		s_cursors.Add(Cursor.Type.Slingshot, cursorObject);

		// Puts each cursor's root object on the GUI layer so it renders with the interface.
		foreach (var cur in s_cursors.Values)
		{
			cur.layer = LayerMask.NameToLayer("GUI");
		}
	}

	private static Cursor.Type? s_currentCursorType = null;
	private static Cursor.Type? s_cursorOverride = null;
	private static Stack<Cursor.Type> s_cursorStack = new Stack<Cursor.Type>();
	/// <summary>
	/// Filled only by PrepareCursors and null until then; exposed through the cursors property.
	/// </summary>
	private static Dictionary<Cursor.Type, GameObject> s_cursors;

	#endregion

	#endregion

	#region Start Game

	/// <summary>
	/// Each panel level loads only if its instance is missing, so calling this again does not
	/// duplicate panels. When the in-game panel already exists, it is reset to its start state
	/// instead. Phones always get the small inventory; other devices choose by UI.wide.
	/// </summary>
	public static void StartPlaying(string defaulLevelName = "00_intro")
	{
		AudioSystem.StopMusic();
		AudioSystem.StopInternoise();

		if (IngamePanel.instance == null)
		{
			Application.LoadLevelAdditive(GetLevelName("ingame_panel"));// загружаем игровую панель
		}
		else
		{
			IngamePanel.instance.ValidateStartState();
			// Seeds a zero cooldown only when none is stored, so the cast on the next line finds a
			// value.
			GameState.SetIfNot("hint_cooldown",0f);
			IngamePanel.instance.hintCooldown = (float)GameState.Get("hint_cooldown");
		}

		if (!GenericPanel<InventoryPanel>.instance)
		{
			if (isPhone)
			{
				Application.LoadLevelAdditive(GetLevelName("inventory_panel_small"));
			}
			else
			{
				Application.LoadLevelAdditive(UI.wide ? GetLevelName("inventory_panel") : GetLevelName("inventory_panel_small"));// грузим панельку с инвентря
			}
		}

		if (!GenericPanel<SymbolHOPanel>.instance)
		{
            Application.LoadLevelAdditive(GetLevelName("symbol_ho_panel"));
		}

        // A profile with an empty lastLevel string starts from defaulLevelName, just as having no
        // profile does.
        if (Profiles.current != null && Profiles.current.lastLevel.Length > 0)
        {
			// Грузим уровень на котором остановились в предыдущий раз
			LoadLevel(Profiles.current.lastLevel);
        }
        else
        {
			// Если вдруг не сработало - грузим начало игры.
			LoadLevel(defaulLevelName); 
        }
	}

	#endregion

	#region Tools helper

	// _RegisterToolEx - регистрация инструмента, который может быть не собран - имеет смысл указать, сколько деталей собрать
	private static void _RegisterTools()
	{
		//Первая глава
		_RegisterToolEx("01_amulet");
		// The text before the first underscore becomes the folder: "01_dial" loads
		// "tools/01/01_dial" and icon "tools/01/01_dial_icon", and needs 4 pieces. A second string
		// argument registers the tool's inventory zoom name.
		_RegisterToolEx("01_dial", 4);
		_RegisterToolEx("01_tree");
		_RegisterToolEx("01_nail");
		_RegisterToolEx("01_brush_powder");
		_RegisterToolEx("01_green_key");
		_RegisterToolEx("01_ho_key");

        //Вторая глава
        _RegisterToolEx("02_crystal");
        _RegisterToolEx("02_brush");
        _RegisterToolEx("02_blue_key");
        _RegisterToolEx("02_pliers");
        _RegisterToolEx("02_corkscrew");
        _RegisterToolEx("02_red_key");
        _RegisterToolEx("02_hot_iron");
        _RegisterToolEx("02_coal");
        // String overload: one piece, plus invZooms entry "02_iz_powder" pointing to
        // "02_puff_box".
        _RegisterToolEx("02_puff_box", "02_iz_powder");

        //Литейный цех
        _RegisterToolEx("03_iron", "03_iz_iron");
        _RegisterToolEx("03_mallet");
        _RegisterToolEx("03_cork");
        _RegisterToolEx("03_valve");
        _RegisterToolEx("03_coal_tongs");

        //Кладбище кораблей
        _RegisterToolEx("04_hay");
        _RegisterToolEx("04_screwdriver");//открывка болтов
        _RegisterToolEx("04_bow");
        _RegisterToolEx("04_ladder");
        _RegisterToolEx("04_part_jim", 3);
        _RegisterToolEx("04_needles");
        _RegisterToolEx("04_broken_jim");
        _RegisterToolEx("04_propeller");
        _RegisterToolEx("04_crystal");
        _RegisterToolEx("04_crown");
        _RegisterToolEx("04_halberd");

        //Старый Джим
        _RegisterToolEx("05_hose");
        _RegisterToolEx("05_fish");
        _RegisterToolEx("05_wrench");
        _RegisterToolEx("05_charged_fish");
        _RegisterToolEx("05_abrasive");
        _RegisterToolEx("05_head_bronelom");

        //Деревня
        _RegisterToolEx("06_scissors");
        _RegisterToolEx("06_net");
        _RegisterToolEx("06_lightbulb");
        _RegisterToolEx("06_gaff");
        _RegisterToolEx("06_barette");
        _RegisterToolEx("06_house_key");
        _RegisterToolEx("06_statuette", 2);
        
        //Озеро
        _RegisterToolEx("07_fish");
        _RegisterToolEx("07_scoopnet");
        _RegisterToolEx("07_pump");
        _RegisterToolEx("07_teapot_fuel");
        _RegisterToolEx("07_scoopnet_empty", "07_iz_net");
        _RegisterToolEx("07_needle_cotton");

        //Абаро
        _RegisterToolEx("08_spatula");
        _RegisterToolEx("08_key_boat");
        _RegisterToolEx("08_teapot");

        //Аул
        _RegisterToolEx("09_glass_shard");
        _RegisterToolEx("09_saw");
        _RegisterToolEx("09_stone");
        _RegisterToolEx("09_nippers");
        _RegisterToolEx("09_battery");

        //Хэлгетский замок
        _RegisterToolEx("10_broom");
        _RegisterToolEx("10_balloon");
        _RegisterToolEx("10_drill");
        _RegisterToolEx("10_hook");
        _RegisterToolEx("10_crowbar");
        _RegisterToolEx("10_key_cellar");
		_RegisterToolEx("10_scheme");
		// The pushpin must be collected from 12 pieces before it counts as complete.
		_RegisterToolEx("10_pushpin_part", 12);
		_RegisterToolEx("10_pushpin_full");
        _RegisterToolEx("10_drill_not_working", "11_iz_drill");

        //Урок 11
        _RegisterToolEx("11_broom_pieces");
        _RegisterToolEx("11_balloon_nitrogen");
        _RegisterToolEx("11_borer");

        //Кузня Бомрелей
        _RegisterToolEx("12_fuze");
        _RegisterToolEx("12_access_card");
        
        //Кузня Фарнос
        _RegisterToolEx("13_grease");
        _RegisterToolEx("13_blowtorch");
        _RegisterToolEx("13_jug_gunpowder");
        _RegisterToolEx("13_jug", "14_iz_bomb");
        _RegisterToolEx("13_skull");
        _RegisterToolEx("13_blowtorch_parts");
        _RegisterToolEx("13_scoop_gunpowder");
        
        //Чудный лес
        _RegisterToolEx("14_machete");
        _RegisterToolEx("14_draft");
        _RegisterToolEx("14_chest_key");

        //Чудный лес - мастерская
        _RegisterToolEx("15_insulating_tape");

        //Часовня
        _RegisterToolEx("16_book_key");
        _RegisterToolEx("16_decoder", 2);
        _RegisterToolEx("16_paper_cod");
        
        //Кузня Бомрелей 2
        _RegisterToolEx("17_tongs");
        _RegisterToolEx("17_pieces_iron", 3);

        //Старый джим
        _RegisterToolEx("18_kerosene");
        _RegisterToolEx("18_coal");
        
        //Литейная Асу
        _RegisterToolEx("19_bucket_water");
        _RegisterToolEx("19_empty_bucket");
        _RegisterToolEx("19_matrix_empty");
        
        //Старый джим
        _RegisterToolEx("20_pick");
        _RegisterToolEx("20_matrix", "19_iz_form");
        _RegisterToolEx("20_scoop");
        _RegisterToolEx("20_billet");
        _RegisterToolEx("20_matches");
        _RegisterToolEx("20_detent");
        _RegisterToolEx("20_handle");
        _RegisterToolEx("20_board", 3);
        _RegisterToolEx("20_broken_telescope");
        _RegisterToolEx("20_sandpaper");
        
        //Домик дядюшки Пи
        _RegisterToolEx("21_batten");
        _RegisterToolEx("21_lens");
        
        //Старый джим
        _RegisterToolEx("22_lamb_bolt");
        _RegisterToolEx("22_handle");
        _RegisterToolEx("22_magnet");
        
        //Домик дядюшки Пи
        _RegisterToolEx("23_red_cross");
        _RegisterToolEx("23_laxative");
        _RegisterToolEx("23_motor");
        
        //Старый джим
        _RegisterToolEx("24_wrench");
        
        //Домик дядюшки Пи
        _RegisterToolEx("25_latch");
        _RegisterToolEx("25_key_card");
        
        //Подземелье
        _RegisterToolEx("26_paper_code");
        _RegisterToolEx("26_rope_part", 6);
        _RegisterToolEx("26_rope_full");
        _RegisterToolEx("26_skull", 2);
        _RegisterToolEx("27_spool");
        _RegisterToolEx("27_arrow");
        _RegisterToolEx("27_bow");
        _RegisterToolEx("27_crossbow");
        _RegisterToolEx("28_map");
        _RegisterToolEx("28_perfocard");
        _RegisterToolEx("28_clamp",5);
        _RegisterToolEx("28_crossbow_base", "27_iz_crossbow");
        
        //Домик
        _RegisterToolEx("29_glass_cutter");
        _RegisterToolEx("29_stetoscope");
        _RegisterToolEx("29_pipetka");
        _RegisterToolEx("29_resin_pipetka");
        
        //Старый сад
        _RegisterToolEx("29_garden_knife");
        _RegisterToolEx("29_hierogrif_code");
        
        //Старый джим
        _RegisterToolEx("30_crystal");
        _RegisterToolEx("30_button");
        _RegisterToolEx("31_scroll");
        _RegisterToolEx("31_stamp");
        
        //Лесничество
        _RegisterToolEx("32_twings");
        _RegisterToolEx("32_basket");
        _RegisterToolEx("32_sekator");
        _RegisterToolEx("32_water_bowler");
        _RegisterToolEx("32_rose_petals");
        _RegisterToolEx("32_water_can");
        _RegisterToolEx("32_fireplace_fur");
        _RegisterToolEx("33_empty_bowler");
        _RegisterToolEx("33_ponder");
        _RegisterToolEx("33_otvar");
        _RegisterToolEx("33_spray_otvar");
        _RegisterToolEx("33_green_leaves");
        _RegisterToolEx("33_mushrooms");
        _RegisterToolEx("33_chair");
        _RegisterToolEx("33_mortar_powder");
        _RegisterToolEx("33_sleeping_powder");
        
        //Кузня Бомрелей 2
        _RegisterToolEx("34_hammer");

        // Лес
        _RegisterToolEx("35_slingshot", "36_iz_slingshot");
        _RegisterToolEx("35_emblema");
        _RegisterToolEx("35_elastic");

        // Сад
        _RegisterToolEx("36_spike_nail");
        _RegisterToolEx("36_fruct");
        _RegisterToolEx("36_key");
        _RegisterToolEx("36_rope_ladder");
        _RegisterToolEx("36_slingshot_apple");
        _RegisterToolEx("36_slingshot_powder");
        
        //Кузня Бомрелей 2
        _RegisterToolEx("37_detail_mashine");
        _RegisterToolEx("37_knife");
        _RegisterToolEx("37_dagger");
        _RegisterToolEx("37_knife_broken", "37_iz_knife");
        _RegisterToolEx("38_gloves");
        _RegisterToolEx("38_staff");
        _RegisterToolEx("39_bootlace");
        _RegisterToolEx("39_lence");
        _RegisterToolEx("39_transformation_amilet");
        _RegisterToolEx("39_clip");

        //Казарма Леоля
        _RegisterToolEx("101_amulet");
		_RegisterToolEx("101_pipe");
        _RegisterToolEx("101_box_key");
        _RegisterToolEx("101_rocket");
		_RegisterToolEx("101_raft");
		_RegisterToolEx("101_hankie");
		_RegisterToolEx("101_wet_hankie");
        _RegisterToolEx("101_air_ballon");
        _RegisterToolEx("101_rocket_unloaded", "101_iz_rocket");
        _RegisterToolEx("101_cartridge");

        // Каюта
        _RegisterToolEx("102_door_handle");
        _RegisterToolEx("102_hoover");
        _RegisterToolEx("102_pincete");
        _RegisterToolEx("102_fiftycent_coin");
        _RegisterToolEx("102_oil_canister");

        // Рубка
        _RegisterToolEx("103_stick");
        _RegisterToolEx("103_ticket");
        _RegisterToolEx("103_pneumokey");
        _RegisterToolEx("103_golden_coin");
        _RegisterToolEx("103_quarter_coin");
        _RegisterToolEx("103_chain_saw");
        _RegisterToolEx("103_glued_perfocard");

        // Каюта капитана
        _RegisterToolEx("104_canister");
        _RegisterToolEx("104_cashbox_handle");
        _RegisterToolEx("104_green_lamp");
        _RegisterToolEx("104_red_lamp");
        _RegisterToolEx("104_paper");

        // Воздушный шар
        _RegisterToolEx("105_perfocard");

        _RegisterToolEx("106_rope");
        _RegisterToolEx("106_fuse");
        _RegisterToolEx("106_hammer");
        _RegisterToolEx("106_wing_hook");
        _RegisterToolEx("106_byke_chain");
        _RegisterToolEx("106_tube");

        _RegisterToolEx("107_saw_disk");
        _RegisterToolEx("107_lever_stub");

        _RegisterToolEx("108_gas_key");
        _RegisterToolEx("108_chisel");

        _RegisterToolEx("109_elastik_glove");
        _RegisterToolEx("109_mine_pick");

        _RegisterToolEx("110_key");
    }


	private static void _RegisterToolsHelp()
	{
	}

	/// <summary>
	/// Walks the conditions in order and returns the texture of the first one whose game state is
	/// not set. For [("a","s1"),("b","s2")] with s1 set and s2 unset it returns "b". An unknown
	/// tool, or one with all states set, gives string.Empty.
	/// </summary>
	public static string GetHelpTextureName(string toolName)
	{
		KeyValuePair<string, string>[] conditions;
		if (m_toolsHelp.TryGetValue(toolName, out conditions))
		{
			foreach (KeyValuePair<string, string> condition in conditions)
			{
				if (!GameState.Has(condition.Value))
				{
					return condition.Key;
				}
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// An empty name returns null without touching Resources; otherwise
	/// "tools_help/texture/&lt;name&gt;" is loaded, and the as cast yields null if that asset is
	/// not a Texture.
	/// </summary>
	public static Texture GetHelpTexture(string toolName)
	{
		string textureName = GetHelpTextureName(toolName);
		if (textureName == string.Empty)
		{
			return null;
		}

		return Resources.Load("tools_help/texture/" + textureName) as Texture;
	}

	// pieces - количество кусочков, которые нужно собрать
	// inventoryZoom - под каким именем искать зум в инвентаре (нужного подтипа указанного инструмента)
	private static Tool _RegisterToolEx(string toolName, int pieces, string inventoryZoom = null)
	{
		string basePath = "tools/" + toolName.Substring(0, toolName.IndexOf('_')) + "/" + toolName;
		Tool tool = new Tool(toolName, basePath + "_icon", basePath);
		tool.localizedName = Localization.GetString(toolName, "tools");
		tool.pieces = pieces;
		tool.inventoryZoom = inventoryZoom;
		if (inventoryZoom != null)
		{
			invZooms.Add(inventoryZoom, toolName);
		}

		Tools.RegisterTool(tool);
		return tool;
	}

	// _RegisterToolEx - регистрация инструмента без кусочков
	private static Tool _RegisterToolEx(string toolName, string inventoryZoom = null)
	{
		return _RegisterToolEx(toolName, 1, inventoryZoom);
	}

	private static void _RegisterToolHelp(string toolName, KeyValuePair<string, string> textureCondition)
	{
		m_toolsHelp.Add(toolName, new KeyValuePair<string, string>[]{textureCondition});
	}

	private static void _RegisterToolHelp(string toolName, params KeyValuePair<string, string>[] textureConditions)
	{
		m_toolsHelp.Add(toolName, textureConditions);
	}

	private static void _RegisterToolHelp(string toolName, string textureName)
	{
		_RegisterToolHelp(toolName, new KeyValuePair<string, string>(textureName, string.Empty));
	}

	#endregion

	#region Console commands

	/// <summary>
	/// Each handler receives the split input with the command word at index 0, so arguments start
	/// at index 1. The returned string is the reply; commands that log their own output return an
	/// empty string.
	/// </summary>
	private static void _RegisterConsoleCommands()
	{
		Console.RegisterCommand("loadlevel", LoadLevelCommand);
		Console.RegisterCommand("addtool", AddToolCommand);
		Console.RegisterCommand("resetstates", ResetGameStatesCommand);
		Console.RegisterCommand("setstate", SetGameState);
		Console.RegisterCommand("loggamestates", LogGameStates);
		Console.RegisterCommand("win", WinLevelCommand);
		Console.RegisterCommand("activatepanel", ActivatePanel);
		Console.RegisterCommand("openinventory", OpenInventoryCommand);
		Console.RegisterCommand("gettools", GetTools);
		Console.RegisterCommand("texturesmemoryusage", TexturesMemoryUsage);
		Console.RegisterCommand("viewscreensize", ViewScreenSize);
		Console.RegisterCommand("unloadunusedmemory", UnloadUnusedMemory);
		Console.RegisterCommand("dumprootobjects", DumpRootObjects);
		Console.RegisterCommand("resetsystemstates", ResetSystemStates);
		Console.RegisterCommand("enablediarypages", EnableDiaryPages);
		Console.RegisterCommand("setsystemstate", SetSystemState);
		Console.RegisterCommand("takeachievements", TakeAchievements);
		Console.RegisterCommand("sethdstate", SetHDState);
		Console.RegisterCommand("getalltools", GetAllTools);
		Console.RegisterCommand("topscreenname", TopScreenName);
		Console.RegisterCommand("settutorialstep", SetTutorialStep);
	}

	private static string TopScreenName(string[] commandInput)
	{
		Screen topScreen = screenStack.Top();
		if(topScreen != null)
		{
			return screenStack.Top().name;
		}
		else
 		{
			return "empty screen stack";
		}
	}

	/// <summary>
	/// bool.Parse accepts only true or false, in any letter case; anything else gets the parse
	/// error reply. IsHD reads the stored value only on screens above its size threshold.
	/// </summary>
	private static string SetHDState(string[] commandInput)
	{
		if(commandInput.Length < 2)
		{
			return "not enough arguments";
		}
		
		var hdState = false;
		try
		{
			 hdState = bool.Parse(commandInput[1]);
		}
		catch(Exception)
		{
			return "parse argument error";
		}
		AppState.Set("HD_TEXTURE_STATE_IS_", hdState);
		return "hd textures is " + (hdState ? "enabled" : "disabled") ;
	}

	/// <summary>
	/// The states are set first so they apply even when no in-game panel is loaded; the panel's
	/// visible parts update only if it exists.
	/// </summary>
	private static string ActivatePanel(string[] commandInput)
	{
		GameState.Set("robot_in_panel", true);
		GameState.Set("thoughtscope_in_panel", true);
		if(IngamePanel.instance != null)
		{
			IngamePanel.instance.ShowRobotAssistant();
			IngamePanel.instance.ActivateThoughtscope();
			IngamePanel.instance.m_buttonDiary.Show();
			IngamePanel.instance.m_mapBook.ShowAndPlay();
			Dreamscope.ShowChargedIfNeeded(Scene.CurrentScene);
		}
		return "robot and thoughtscope activated";

	}

	private static string ResetSystemStates(string[] commandInput)
	{
		AppState.Reset();
		return "resetting system states";
	}

	private static string EnableDiaryPages(string[] commandInput)
	{
		return "all diary pages enabled";
	}

	/// <summary>
	/// Sets the states find_achievements_part_0 through find_achievements_part_13.
	/// </summary>
	private static string TakeAchievements(string[] commandInput)
	{
		for(int i = 0; i < 14; ++i)
		{
			GameState.Set("find_achievements_part_" + i, true);
		}
		return "all achievements enabled";
	}

	/// <summary>
	/// Tools.Add may return null, and those tools are skipped. Every tool found gets its full piece
	/// count, and the inventory reloads once after the loop.
	/// </summary>
	private static string GetAllTools(string[] commandInput)
	{
		var alltools = Tools.Registered();
		foreach(var tool in alltools)
		{
			var t = Tools.Add(tool.Key);
			if(t != null)
				t.piecesFound = t.pieces;
		}
		InventoryPanel.Reload(true);
		return "all tools added";
	}

	private static string MemoryUsage(string[] commandInput)
	{
		return (MemoryDiagnostic.GetUsedMemory() / 1024d) + " mb";
	}

	/// <summary>
	/// GameObject.FindObjectsOfType returns only active objects, so inactive roots are left out.
	/// Each root name ends with a newline.
	/// </summary>
	private static string DumpRootObjects(string[] commandInput)
	{
		var result = string.Empty;
		UnityEngine.Object[] objects = GameObject.FindObjectsOfType(typeof(GameObject));
		for(int i = 0; i < objects.Length; ++i)
		{
			var obj = objects[i] as GameObject;
			if(obj.transform.parent == null)
				result += obj.name + "\n";
		}
		return result;
	}

	private static string UnloadUnusedMemory(string[] commandInput)
	{
		Resources.UnloadUnusedAssets();
		return string.Empty;
	}

	private static string TexturesMemoryUsage(string[] commandInput)
	{
		return "textures usage: " + 
				MemoryDiagnostic.GetTexturesMemoryUsage() + "??";
	}

	private static string ViewScreenSize(string[] commandInput)
	{
		return "screen size: " + ScreenWidth + "x" + ScreenHeight + "\n" + "UI size: " + UI.viewSize;
	}

	/// <summary>
	/// Index 0 holds a placeholder for the command word, so AddToolCommand reads tool names from
	/// index 1; a count above 1 means at least one ApplyToolTask was found among the scene's active
	/// tasks.
	/// </summary>
	private static string GetTools(string[] commandInput)
	{
		var addToolCommand = new List<string>();
		var scene = screenStack.Top().GetComponent<Scene>();
		if(scene != null)
		{
			addToolCommand.Add("addtool ");
			foreach(var tasks in scene.activeTasks)
			{
				foreach(var task in tasks.Value)
				{
					var t = task as ApplyToolTask;
					if(t != null)
					{
						addToolCommand.Add(t.toolName);
					}
				}
			}
			if(addToolCommand.Count > 1)
			{
				return AddToolCommand(addToolCommand.ToArray());
			}
		}
		return "no active tools";
	}

	/// <summary>
	/// The panel is revalidated after the reset so it reflects the cleared states.
	/// </summary>
	private static string ResetGameStatesCommand(string[] commandInput)
	{
		GameState.Reset();
		if(IngamePanel.instance != null)
		{
			IngamePanel.instance.ValidateStartState();
		}
		return "resetting game states";
	}

	/// <summary>
	/// Tries bool, then float, then falls back to string: "setstate door true" stores a bool,
	/// "setstate cd 2.5" a float, "setstate x abc" a string. "1" is not a bool, so it becomes float
	/// 1. float.Parse follows the current culture's decimal separator.
	/// </summary>
	private static string SetGameState(string[] commandInput)
	{
		if(commandInput.Length < 3)
		{
			return "not enough arguments";
		}
		var name = commandInput[1];
		var val = commandInput[2];
		
		try
		{
			var boolVal = bool.Parse(val);
			GameState.Set(name, boolVal);
			return "setting state " + name + " to " + boolVal + " as bool";
		}
		catch(Exception)
		{
		}

		try
		{
			var floatVal = float.Parse(val);
			GameState.Set(name, floatVal);
			return "setting state " + name + " to " + floatVal + " as float";
		}
		catch(Exception)
		{
		}

		GameState.Set(name, val);
		return "setting state " + name + " to " + val + " as string";
	}

	/// <summary>
	/// Same bool, float, string order as SetGameState, but writes to AppState instead of GameState.
	/// </summary>
	private static string SetSystemState(string[] commandInput)
	{
		if(commandInput.Length < 3)
		{
			return "not enough arguments";
		}
		var name = commandInput[1];
		string val = commandInput[2];
		
		try
		{
			var boolVal = bool.Parse(val);
			AppState.Set(name, boolVal);
			return "setting system state " + name + " to " + boolVal + " as bool";
		}
		catch(Exception)
		{
		}

		try
		{
			var floatVal = float.Parse(val);
			AppState.Set(name, floatVal);
			return "setting system state " + name + " to " + floatVal + " as float";
		}
		catch(Exception)
		{
		}

		AppState.Set(name, val);
		return "setting system state " + name + " to " + val + " as string";
	}

	private static string LogGameStates(string[] commandInput)
	{
		var enumerator = GameState.GetAll().GetEnumerator();
		while(enumerator.MoveNext())
		{
			Console.LOG(enumerator.Current.Key + " is " + enumerator.Current.Value);
		}
		return string.Empty;
	}

	/// <summary>
	/// A tool already in the inventory just gets its full piece count. A registered tool not yet
	/// owned is added with all pieces. Unknown names are logged. The inventory reloads after each
	/// successful name.
	/// </summary>
	private static string AddToolCommand(string[] commandInput)
	{
		if (commandInput.Length < 2)
		{
			return "not enough arguments";
		}

		for (int i = 1; i < commandInput.Length; ++i)
		{
			string name = commandInput[i];
			Tool tool = Tools.Get(name);
			if (tool != null)
			{
				tool.piecesFound = tool.pieces;
				Console.LOG("tool " + name + " already found");
				InventoryPanel.Reload(true);
			}
			else if (Tools.Registered().ContainsKey(name))
			{
				tool = Tools.Add(name);
				tool.piecesFound = tool.pieces;
				InventoryPanel.Reload(true);
				Console.LOG("adding " + name + " to inventory");
			}
			else
			{
				Console.LOG("tool " + name + " does not exist");
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Usage is "loadlevel N [sub [index]]". The first key in Levels.List() whose numeric prefix
	/// equals N is loaded. A sub id requires the name to contain "_" plus that id. Level 0 is
	/// accepted because only negative numbers are rejected.
	/// </summary>
	private static string LoadLevelCommand(string[] commandInput)
	{
		if(commandInput.Length < 2)
		{
			return "not enough arguments";
		}
		
		int levelNum = 1;
		try
		{
			levelNum = int.Parse(commandInput[1]);
		}
		catch(FormatException)
		{
			return "first argument should be integer";
		}
		
		if(levelNum < 0)
		{
			return  "level num should be positive.";
		}
		
		int subLevelIndex = 0;
		int zoomscount = 0;
		foreach(string name in Levels.List().Keys)
		{
			// Every level name must start with an integer followed by an underscore, or int.Parse
			// throws here.
			int number = int.Parse(name.Substring(0,name.IndexOf('_')));
			if(number == levelNum)
			{
				if(commandInput.Length > 2)
				{
					string subLevelId = commandInput[2].ToLower();
					if(name.Contains("_" + subLevelId))
					{
						// zoomscount grows for each matching zoom name before the comparison, so
						// the index is 1-based: with 05_zoom_a and 05_zoom_b, index 2 loads the
						// second. Index 0 never matches and ends in "level not found".
						if(subLevelId == "zoom")
						{
							zoomscount += 1;
							if(commandInput.Length > 3)
							{
								try
								{
									 subLevelIndex = int.Parse(commandInput[3]);
								}
								catch(FormatException)
								{
									 return "sub level index should be integer";
								}
								if(zoomscount != subLevelIndex)
								{
									continue;
								}
							}
						}
						if(subLevelId == "ho")
						{
							// Accepts only names ending in "_ho": "07_ho" has length 5 and "_ho"
							// at index 2, so it loads, while "07_house" has "_ho" at 2 but length
							// 8 and is skipped.
							var indexHO = name.LastIndexOf("_ho"); 
							if(indexHO != (name.Length - 3))
							{
								continue;
							}
						} 	
						LoadLevel(name);
						return  "loading level " + name;
					}
					continue;
				}
				LoadLevel(name);
				return  "loading level " + name;
			}
		}
		return "level not found";
	}

	/// <summary>
	/// The top screen is tested as a minigame first, then as a hidden object scene, and OnComplete
	/// is called on whichever matches.
	/// </summary>
	private static string WinLevelCommand(string[] commandInput)
	{
		Screen topScreen = screenStack.Top();
		if(topScreen != null)
		{
			MinigameScene msc = topScreen as MinigameScene;
			if(msc != null)
			{
				msc.OnComplete();
				return "trying to win mg " + msc.name;
			}

			HiddenObjectScene hoc = topScreen as HiddenObjectScene;
			if(hoc != null)
			{
				hoc.OnComplete();
				return "trying to win ho " + hoc.name;
			}
			return "Win command error: screen is neither minigame or hidden object scene";
		}
		return "Win command error: no screen in screen stack";
	}

	private static string OpenInventoryCommand(string[] commandInput)
	{
		InventoryPanel.DoOpen();
		return "opening inventory manually";
	}

	private static string SetTutorialStep(string[] commandInput)
	{
		if(commandInput.Length < 2)
		{
			return "not enough arguments";
		}

		int step = 1;
		try
		{
			step = int.Parse(commandInput[1]);
		}
		catch(FormatException)
		{
			return "first argument should be integer";
		}

		// Step 0 is accepted; only negative steps are rejected.
		if(step < 0)
		{
			return  "tutorial step should be positive.";
		}

		Tutorial.currentStep = step;
		return "tutorial's step set to " + step;
	}
	#endregion

	#region Files helper

	/// <summary>
	/// These hooks fix the build configuration. Properties such as SURVEY, COLLECTORS_EDITION and
	/// PRODUCT_NAME start from a default and let the hook overwrite it, so SURVEY returns false
	/// despite its true default.
	/// </summary>
	private static void IS_REALLY_CHEATS_ENABLED(ref bool flag)
	{
		flag = false;//by default set to false
	}

	private static void IS_REALLY_SURVEY(ref bool flag)
	{
		flag = false;//by default set to false
	}

	private static void IS_REALLY_DEMO(ref bool flag)
	{
		flag = false;
	}

	private static void IS_REALLY_COLLECTORS_EDITION(ref bool flag)
	{
		flag = true;
	}

	private static void GET_REAL_PRODUCT_NAME(ref string name)
	{
		name = "Kingdom of Aurelia. Mystery of poisoned dagger";
	}

	private static void GET_REAL_PRODUCT_CODENAME(ref string name)
	{
		// Used as the prefix of screenshot file names in _UpdateKeyboard.
		name = "kingdomofaurelia"; //не заменяйте пробелы подчёркиваниями
	}

	private static void GET_REAL_PUBLISHER(ref Publisher pbl)
	{
		pbl = Publisher.BIGFISH;
	}

	#endregion

	//Unity callbacks on app lifecycle events iOS
	void applicationDidBecomeActive()
	{
		// When the app becomes active with the inventory loaded, it opens the in-game menu and
		// drops the held tool. Nothing happens when the top screen is the diary, main menu or a
		// profile screen.
		if (GenericPanel<InventoryPanel>.instance != null)
		{
			if (s_screenStack != null)
			{
				if (
					s_screenStack.Top().name == "diary_screen"
					|| s_screenStack.Top().name == "main_menu"
					|| s_screenStack.Top().name == "profiles"
					|| s_screenStack.Top().name == "newProfile"
				)
				{
					return;
				}
			}

			IngameMenuScreen.DoShow();
			GenericPanel<InventoryPanel>.instance.DropActiveTool();
		}
	}

	/// <summary>
	/// Saves the current cursor override and forces the default cursor while the dialog is up, then
	/// restores the saved override in the close callback.
	/// </summary>
	private static void OnFullscreenChangeForbidden()
	{
		if (!s_fullscreenForbiddenShown)
		{
			s_fullscreenForbiddenShown = true;

			var previousOverridenCursor = overridenCursor;
			OverrideCursor(Cursor.Type.Default);
			MessageDialog.DoShow("message_dialog", Localization.GetString("CANNOT_SWITCH_WINDOWED", "common"), (MessageDialog dlg) =>
				{
					s_fullscreenForbiddenShown = false;
					OverrideCursor(previousOverridenCursor);
				}
				, 7f);
		}
	}

	public static void ShowFullscreenChangeForbidden()
	{
		OnFullscreenChangeForbidden();
	}

	/// <summary>
	/// Same flow as OnFullscreenChangeForbidden, with a different message; the shared flag allows
	/// only one of the two dialogs at a time.
	/// </summary>
	private static void OnForcingFullscreen()
	{
		if (!s_fullscreenForbiddenShown)
		{
			s_fullscreenForbiddenShown = true;

			var previousOverridenCursor = overridenCursor;
			OverrideCursor(Cursor.Type.Default);
			MessageDialog.DoShow("message_dialog", Localization.GetString("FORCING_FULLSCREEN", "common"), (MessageDialog dlg) =>
			{
				s_fullscreenForbiddenShown = false;
				OverrideCursor(previousOverridenCursor);
			}
				, 7f);
		}
	}

	private static void ShowLoadLevelAsync(ref bool loadAsync)
	{
		// With this hook and ShowLoadingAnimationRules both setting true, LoadLevel(string) loads
		// asynchronously with the loading animation.
		loadAsync = true;//by default yes
	}

	private static void ShowLoadingAnimationRules(ref bool showAnimation)
	{
		showAnimation = true; //by default
	}

	public static bool GameCircleInitialized { get; private set; }

	// Условия применения инструмента по клику, чтобы он оставался зажат в руке
	// (при этом условие, принимающее MouseReponder под мышкой, должно возвращать true - для продолжения логики)
	private static Func<MouseResponder, bool> s_wrongToolApplyingByClick = null;
	// Действие при неверном применении инструмента
	private static Action<MouseResponder> s_wrongToolApplying = null;

	public static Func<MouseResponder, bool> wrongToolApplyingByClick
	{
		get { return s_wrongToolApplyingByClick; }
		set { s_wrongToolApplyingByClick = value; }
	}

	public static Action<MouseResponder> wrongToolApplying
	{
		get { return s_wrongToolApplying; }
		set { s_wrongToolApplying = value; }
	}

	/// <summary>
	/// Uses the monitor's current resolution, not the window size: 1920x1080 gives 1.78 and counts
	/// as a phone, as does a 16:10 monitor at 1.6, while 1024x768 at 1.33 does not.
	/// </summary>
	public static bool isPhone
	{
		get
		{
			return GetScreenAspectRatio() > 1.4f;
		}
	}

	public static bool isHD
	{
		get
		{
			var result = false;
			IsHD(ref result);
			return result;
		}
	}

	public static bool isWideDevice
	{
		get { return isPhone; }
	}

	/// <summary>
	/// Prefix of the AppState key written by the isPurchased setter.
	/// </summary>
	public static string productID
	{
		get { return "unlock"; }// ! Чувствительно к регистру символов на iOS
	}

	/// <summary>
	/// Seconds since the Unix epoch at first launch, persisted as "FirstStartTime".
	/// </summary>
	private static double m_firstStartTime = 0f;
	/// <summary>
	/// Accumulated play seconds; DoUpdate adds each frame's delta and persists whole seconds.
	/// </summary>
	private static double m_totalGameTime = 0f;
	/// <summary>
	/// Last value written to AppState; DoUpdate compares against it to save at most about every 10
	/// s.
	/// </summary>
	private static double m_prevSavedTotalGameTime = 0f;

	/// <summary>
	/// Unix time in seconds, as a double with fractional part, measured in UTC.
	/// </summary>
	static double GetCurrentTimestamp()
	{
		DateTime time_start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		return (DateTime.UtcNow - time_start).TotalSeconds;
	}

	/// <summary>
	/// s_instance must be set before InitEx because cursor setup parents objects under it. AppState
	/// is loaded inside InitEx, so the reads below see saved values.
	/// </summary>
	void Awake()
	{
		s_instance = this;

		InitEx();

		DebugUtils.Log("GetCurrentTimestamp(); " + GetCurrentTimestamp());
		if (AppState.Has("FirstStartTime"))
		{
			// The first start time is stored as a string with "_str" appended; "12345_str" is read
			// back as 12345. The same value is written back on every launch, so it never changes
			// after the first.
			m_firstStartTime = System.Convert.ToInt64(AppState.Get("FirstStartTime").ToString().Replace("_str", string.Empty));
		}
		else
		{
			m_firstStartTime = GetCurrentTimestamp();
		}
		AppState.Set("FirstStartTime", ((long)m_firstStartTime).ToString() + "_str");

		if (AppState.Has("TotalGameTime"))
		{
			m_totalGameTime = System.Convert.ToInt64(AppState.Get("TotalGameTime"));
			m_prevSavedTotalGameTime = m_totalGameTime;
		}

		DebugUtils.Log("FirstStartTime " + (long)m_firstStartTime);
		DebugUtils.Log("TotalGameTime " + (long)m_totalGameTime);
	}

	/// <summary>
	/// 24 times the natural log of whole seconds since the first start. After one day, 86400 s, ln
	/// is about 11.367, times 24 is about 272.8, giving "273".
	/// </summary>
	public static string LogCalTime() 
	{
        return Mathf.RoundToInt(24 * Mathf.Log((long)(GetCurrentTimestamp() - m_firstStartTime))).ToString();
    }

	/// <summary>
	/// The same formula applied to total play time: 3600 s gives ln 8.189, times 24 is 196.5, which
	/// rounds to "197".
	/// </summary>
	public static string LogPlayTime() {
        return Mathf.RoundToInt(24 * Mathf.Log((long)m_totalGameTime)).ToString();
    }

    /// <summary>
    /// Picks a level variant by name suffix. HD with compression gives "_shd_webp", or "_shdd_webp"
    /// in demo or survey builds; non-HD with compression gives "_ssd_webp" or "_ssdd_webp". Without
    /// compression the name is returned unchanged, e.g. "main_menu" stays "main_menu".
    /// </summary>
    public static string GetLevelName (string level_name) {
        if (App.isHD)
        {
            if (App.is_textures_compressed)
            {
                if(DEMO || SURVEY)
                    return level_name + "_shdd_webp";
                else
                    return level_name + "_shd_webp";
            }
        }
        else
        {
            if (App.is_textures_compressed)
            {
                if(DEMO || SURVEY)
                    return level_name + "_ssdd_webp";
                else
                    return level_name + "_ssd_webp";
            }
        }

        return level_name;
    }

	/// <summary>
	/// Keeps the screen from sleeping during play and starts the Chartboost, Google Play Games and
	/// Flurry SDKs. The camera aspect is assigned several times; only the last assignment, from
	/// UI.viewSize, remains.
	/// </summary>
	void Start()
	{
        // отключаем автоблокировку экрана на время игры
        UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Debug.Log("Chartboost_GOOGLE ");
		Chartboost.CreateWithAppId("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
		App.instance.camera.aspect = App.GetScreenAspectRatio();

		var config = new PlayGamesClientConfiguration.Builder().Build();

		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();

		App.instance.camera.aspect = App.GetScreenAspectRatio();
		FlurryAndroid.SetLogEnabled(true);
		MonoSingleton<Flurry>.Instance.StartSession("here must be ios_api_key ", "YOUR_FLURRY_API_KEY");

		// The first-splash event is logged only when SetIfNot returns true.
		if(AppState.SetIfNot("0010_1st_splash_1", true))
		{
			DebugUtils.Log("flurry event: 0010_1st_splash_1");
			MonoSingleton<Flurry>.Instance.LogEvent("0010_1st_splash_1");
		}

		App.instance.camera.aspect = (float)UI.viewSize.x / UI.viewSize.y;
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// Total play time is saved once more than 10 s have passed since the last save. For example,
	/// at 10.02 s after a save at 0, "10" is written. Outside the editor a full garbage collection
	/// runs every 30th frame.
	/// </summary>
	public override void DoUpdate(float timeDelta)
	{
		m_totalGameTime += timeDelta;
		if (m_totalGameTime - m_prevSavedTotalGameTime > 10)
		{
			m_prevSavedTotalGameTime = m_totalGameTime;
			AppState.Set("TotalGameTime", ((long)m_totalGameTime).ToString());
		}

		s_instance.camera.aspect = UI.viewSizeAspect;

		if (!Application.isEditor && (Time.frameCount % 30) == 0)
		{
			System.GC.Collect();
		}

		StaticUpdate();
	}
    void OnRenderObject()
    {
        Render();
    }
	/// <summary>
	/// Monitor aspect from Screen.currentResolution, so the window size does not affect it.
	/// </summary>
	private static float GetScreenAspectRatio()
	{
		return (float)UnityEngine.Screen.currentResolution.width / UnityEngine.Screen.currentResolution.height;
	}

	#region Static function

    /// <summary>
    /// stup reference resolution
    /// </summary>
    public static void Init()
    {
        // Maps physical pixels to the logical 1920x1080 space; a 1280x720 window gives a scale of
        // 1.5 on both axes.
        s_mouseScale = new Vector3(1.0f * ScreenWidth / UnityEngine.Screen.width, 1.0f * ScreenHeight / UnityEngine.Screen.height, 1);//проблемка с разрешениями экрана

        AppState.Load();//load app base state

        // Aspects strictly between 1.5 and 1.77 snap to 16:9, so 16:10 (1.6) becomes 1.7777, while
        // exactly 1.5 stays and counts as not widescreen.
        var aspect = GetScreenAspectRatio();
        if ((aspect > 1.5f) && (aspect < 1.77f))
        {
            aspect = 1.7777f;
        }

        widescreen = aspect > 1.5f;
        AppState.widescreen = widescreen;
        // The value read back from AppState is the one used from here on.
        widescreen = AppState.widescreen;

        // The view keeps 1080 logical rows and scales its width: 4:3 gives 1440x1080, and the
        // snapped 16:9 gives about 1920x1080.
        UI.viewSize = new Point(s_screenSize.y * aspect, s_screenSize.y);
        UI.wide = widescreen;

        //попытка чтения профиля из файла только на первом запуске
        if (Profiles.Load())
        {
			Profiles.ApplyCurrent();
        }

        RegisterLogCallback();
    }

    void CreateBorders()
    {
        SpriteBase left = null;
        SpriteBase right = null;

        if (left == null || right == null)
        {
            left = ColorPlane.Create("leftMargin", new Vector2(ScreenWidth, ScreenHeight));
            left.color = Color.black;
            left.transform.parent = transform;
            left.transform.localPosition = new Vector3(-ScreenWidth, 0, 1);
            left.ignoreMouse = true;

            right = ColorPlane.Create("rightMargin", new Vector2(ScreenWidth, ScreenHeight));
            right.color = Color.black;
            right.transform.parent = transform;
            right.transform.localPosition = new Vector3(ScreenWidth, 0, 1);
            right.ignoreMouse = true;
        }
    }

	public static void RegisterTools()
	{
		_RegisterTools();
	}

	/// <summary>
	/// Persists the profiles; called from both OnApplicationPause and OnApplicationQuit.
	/// </summary>
	public static void Close()
	{
		Profiles.Save();
	}

	static void StaticUpdate()
	{
		_UpdateMouse();
		_UpdateKeyboard();
	}

	/// <summary>
	/// Raw pointer coordinates are scaled to logical units. When the view differs from the screen,
	/// x is squeezed into the view width and centered. With a screen 1920 wide and a view 1440
	/// wide, x 0 maps to 240 and x 960 stays 960.
	/// </summary>
	public static Vector3 mousePosition
	{
		get
		{
			var position = Input.mousePosition;

			position.Scale(s_mouseScale);

			if (screenSize != UI.viewSize)
            {
				position.x = position.x * UI.viewSize.x / ScreenWidth + (ScreenWidth - UI.viewSize.x) / 2f;
            }

			return position;
		}
	}

	public static Vector2 mousePosition2D
	{
		get { return mousePosition; }
	}

	public static void LoadLevel(string levelID)
	{
		// Установки по умолчанию:
		bool showLoadingAnimation = false;

		// Теперь будет спросить у внешней системы - показывать загрузочную анимацию или нет:
		ShowLoadingAnimationRules(ref showLoadingAnimation);

		bool showLoadLevelAsync = false;// LoadLevelAsync

		// Теперь будет спросить у внешней системы - показывать асинхронную загрузку или нет:
		ShowLoadLevelAsync(ref showLoadLevelAsync);
		LoadLevel(levelID, showLoadLevelAsync, showLoadingAnimation);
	}

	/// <summary>
	/// Replaces everything: the loading animation shows, the screen stack is cleared, any video
	/// player is destroyed, unused audio and assets are unloaded and input targeting is reset
	/// before the additive load starts.
	/// </summary>
	public static void LoadLevel(string levelID, bool async, bool showAnimation)
	{
		LoadingAnimation.ShowLoadingAnim(true, showAnimation);

		screenStack.Clear();

        // Останавливаем и очищаем предыдущее видео и его плеер, если таковые есть
        var am = GameObject.FindWithTag("android_movie");
        if (am != null)
        {
            var amp = am.GetComponent<AndroidMoviePlayer>();
            if (amp != null)
            {
                amp.Destroy();
            }
        }

		AudioSystem.UnloadUnusedData();
		Resources.UnloadUnusedAssets();
		// Clearing the target list lets every responder receive input again in the new level.
		SetTargetResponder(null);

		if(async)
		{
			Application.LoadLevelAdditiveAsync(GetLevelName(levelID));
		}
		else
		{
			Application.LoadLevelAdditive(GetLevelName(levelID));
		}
	}

	public static void LoadLevelWithoutAnim(string levelID)
	{
		LoadLevel(levelID, false, false);
	}

    /// <summary>
    /// The timer runs on the App instance, so the load happens after delay seconds.
    /// </summary>
    public static void LoadLevel(string levelID, float delay)
    {
        s_instance.AddTimer(delay, (timer) => LoadLevel(levelID));
    }

	/// <summary>
	/// Always asynchronous, whatever ShowLoadLevelAsync says.
	/// </summary>
	public static void LoadLevelAsync(string levelID)
	{
		bool showLoadingAnimation = false;
		ShowLoadingAnimationRules(ref showLoadingAnimation);
		
		LoadingAnimation.ShowLoadingAnim(true, showLoadingAnimation);

		LoadLevel(levelID, true, showLoadingAnimation);
	}

	/// <summary>
	/// Unlike LoadLevel it neither destroys a video player nor unloads audio, and it loads
	/// asynchronously exactly when the loading animation is shown.
	/// </summary>
	public static void MobileLoadLevel(string levelID)
	{
		bool showLoadingAnimation = false;
        ShowLoadingAnimationRules(ref showLoadingAnimation);
		LoadingAnimation.ShowLoadingAnim(true, showLoadingAnimation);

		screenStack.Clear();
		Resources.UnloadUnusedAssets();
		SetTargetResponder(null);

		if(showLoadingAnimation)
		{
			Application.LoadLevelAdditiveAsync(GetLevelName(levelID));
		}
		else
		{
			Application.LoadLevelAdditive(GetLevelName(levelID));
		}
	}

	#region Screen Loading

	/// <summary>
	/// Always goes through LoadScreenAsync.
	/// </summary>
	public static void LoadScreen(string levelID)
	{
		LoadScreenAsync(levelID);
	}

	private static void LoadScreenStandalone(string levelID)
	{
		Screen topScreen = screenStack.Top();
		
		if(topScreen != null)
		{
			Debug.Log("freezing " + topScreen.name);
			topScreen.Freeze();
		}
		
		Application.LoadLevelAdditive(GetLevelName(levelID));
	}

    public static void LoadScreen(string levelID, float delay)
    {
        s_instance.AddTimer(delay, (timer) => LoadScreen(levelID));
    }

	public static void LoadScreenAsync(string levelID)
	{
		bool showLoadingAnimation = false;
		ShowLoadingAnimationRules(ref showLoadingAnimation);
		LoadScreen(levelID, true, showLoadingAnimation);
	}

	/// <summary>
	/// Unlike LoadLevel, a screen stacks on top: the current top screen is frozen rather than
	/// cleared, and the loading animation is started with false instead of true.
	/// </summary>
	public static void LoadScreen(string levelID, bool async, bool showAnimation)
	{
		LoadingAnimation.ShowLoadingAnim(false, showAnimation);

		Screen topScreen = screenStack.Top();
		
		if(topScreen != null)
		{
			topScreen.Freeze();
		}
		
		if(async)
		{
			Application.LoadLevelAdditiveAsync(GetLevelName(levelID));
		}
		else
		{
			Application.LoadLevelAdditive(GetLevelName(levelID));
		}
	}

	#endregion

	/// <summary>
	/// Comparator for List.Sort that orders hits by their object's z, smallest first. A hit at z -5
	/// sorts before one at 0, nearer the ray origin at z -10000 that travels toward +z. Equal z
	/// returns 0, and their order after the sort is not fixed.
	/// </summary>
	public static int HitCloser(RaycastHit r1, RaycastHit r2)
	{
		if(r1.transform.position.z == r2.transform.position.z)
			return 0;
		if(r1.transform.position.z > r2.transform.position.z)
			return 1;

		return -1;
	}

	/// <summary>
	/// The ray starts at z -10000, goes toward +z and is 10000 long, so it ends at z 0 and misses
	/// colliders beyond that. A null collider returns false.
	/// </summary>
	public static bool HitTestItemWithSeek(Collider collider,Vector2 seek)
	{
		if(collider == null)
			return false;

		Vector3 mpos = mousePosition;
		mpos.z = -10000;

		RaycastHit hit;
		return collider.Raycast(new Ray(mpos + new Vector3(seek.x, seek.y, 0), new Vector3(0.0f, 0.0f, 1.0f)),out hit, 10000);
	}

	public static bool HitTestItemWithSeek(Collider collider) 
    {
		return HitTestItemWithSeek(collider, InventoryPanel.iconSeek);
	}

	public static bool HitTestItem(Collider collider) 
    {
		return HitTestItemWithSeek(collider, Vector2.zero);
	}

	/// <summary>
	/// The mouse scale is recomputed every frame so window resizes take effect. While TrackMouse or
	/// DragItem owns the pointer, no events are dispatched here. The first stage sends hover
	/// events, the second sends clicks and gestures. s_targetResponders, when set, limits which
	/// responders receive them.
	/// </summary>
	private static void _UpdateMouse()
	{
        s_mouseScale = new Vector3(1.0f * ScreenWidth / UnityEngine.Screen.width, 1.0f * ScreenHeight / UnityEngine.Screen.height, 1);

		Vector3 mpos = mousePosition;

		if (s_trackingMouse)
		{
			return;
		}

		if (UnityEngine.Input.touchCount != 2)
		{
			s_zoomedObj = null;
		}

		Vector2 mpos2D = new Vector2(mpos.x, mpos.y);

		mpos.z = -10000;

		// Outside the logical screen the hovered object gets MouseLeft, and with no touches the
		// held tool is dropped.
		if (mpos.x < 0 || mpos.x > ScreenWidth || mpos.y < 0 || mpos.y > ScreenHeight)
		{
			if (s_objUnderMouse)
			{
				s_objUnderMouse.MouseLeft(mpos2D);
				s_objUnderMouse = null;
			}

			if (UnityEngine.Input.touchCount == 0 && GenericPanel<InventoryPanel>.instance != null)
			{
				GenericPanel<InventoryPanel>.instance.DropActiveTool();
			}

			return;
		}

		//первый этам, обработка наведения мыши
		MouseResponder responder = _GetObjUnderMouse();
		if (responder == null)
		{
			//выбираем скрин и является ли он таргетом для наших мышей
			responder = screenStack.Top();
		}

		if (!s_pinchedNow)
		{
			if (s_objUnderMouse != responder)
			{
				if (s_objUnderMouse)
				{
					s_objUnderMouse.MouseLeft(mpos2D);
				}

				if (responder)
				{
					if (s_targetResponders == null || s_targetResponders.Contains(responder))
					{
						responder.MouseEntered(mpos2D);
					}
					else
					{
						// The default cursor is pushed whenever the current cursor is not Default,
						// including when it is null, because null compares unequal to Default.
						var cu = currentCursor;
						if (cu != Cursor.Type.Default || !cu.HasValue)
						{
							PushCursor(Cursor.Type.Default);
						}
					}
				}

				s_objUnderMouse = responder;
			}
			else if (s_objUnderMouse && s_mousePosition != mpos2D)
			{
				if (s_targetResponders == null || s_targetResponders.Contains(s_objUnderMouse))
				{
					s_objUnderMouse.MouseMoved(mpos2D);
				}
			}
		}
		s_mousePosition = mpos2D;

		//Второй этам, обработка кликов и жестов
		if (s_objUnderMouse)
		{
			if (s_targetResponders == null || s_targetResponders.Contains(s_objUnderMouse))
			{
				if (!s_pinchedNow)
				{
					if (Input.GetMouseButtonDown(0))
						s_objUnderMouse.LeftMouseDown(s_mousePosition);
					if (Input.GetMouseButtonUp(0))
					{
						// Cleared before LeftMouseUp so the responder can set it to keep the tool
						// in hand; if it stays false, the wrong-tool path runs.
						Scene.m_dontDropTool = false;
						s_objUnderMouse.LeftMouseUp(s_mousePosition);

						if (!Scene.m_dontDropTool && GenericPanel<InventoryPanel>.instance != null)
						{
							var toolShouldBeDroppedIfWrongToolApplying = true;

							var activeToolTakengByClick = GenericPanel<InventoryPanel>.instance.toolTakedByClick;
							// Only a tool taken by click consults wrongToolApplyingByClick; a
							// dragged tool always takes the drop path.
							if (activeToolTakengByClick && wrongToolApplyingByClick != null)
							{
								toolShouldBeDroppedIfWrongToolApplying = wrongToolApplyingByClick(s_objUnderMouse);
							}

							if (toolShouldBeDroppedIfWrongToolApplying)
							{
								if (wrongToolApplying != null)
								{
									wrongToolApplying(s_objUnderMouse);
								}

								GenericPanel<InventoryPanel>.instance.DropActiveTool();
							}
						}
					}
					if (Input.GetMouseButtonDown(1))
						s_objUnderMouse.RightMouseDown(s_mousePosition);
					if (Input.GetMouseButtonUp(1))
						s_objUnderMouse.RightMouseUp(s_mousePosition);
				}

				//Карта мыши
				var haveActiveTool = GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.instance.activeTool != null;
				// A pinch starts on the hovered object only when one of the two touches began this
				// frame and no tool is held.
				if (UnityEngine.Input.touchCount == 2)
				{
					if (UnityEngine.Input.touches[0].phase == TouchPhase.Began || UnityEngine.Input.touches[1].phase == TouchPhase.Began)
					{
						if (!haveActiveTool)
						{
							s_objUnderMouse.BegamZoom();
							s_zoomedObj = s_objUnderMouse;
						}
					}
				}
				if (!haveActiveTool && s_zoomedObj == s_objUnderMouse)
				{
					float factor;
					if (Input.ZoomGestur(out factor))
					{
						s_objUnderMouse.Zoom(factor);
					}
				}
			}
		}

		// With no touches the pinch flag resets and any tool not taken by click is dropped.
		if (UnityEngine.Input.touchCount == 0)
		{
			s_pinchedNow = false;
			if (GenericPanel<InventoryPanel>.instance != null && !GenericPanel<InventoryPanel>.instance.toolTakedByClick)
			{
				GenericPanel<InventoryPanel>.instance.DropActiveTool();
			}
		}
	}

	//DEV-231 Добавили возвращение дельты изменения расстояния между пальцами
	public static bool ZoomGestur(out float factor, out float delta)
	{
		// Setting s_pinchedNow here makes _UpdateMouse suspend hover and click handling until all
		// fingers lift.
		bool hasZoom = Input.ZoomGestur(out factor, out delta);
		if (hasZoom)
		{
			s_pinchedNow = true;
		}
		return hasZoom;
	}

	/// <summary>
	/// Predicate for RemoveAll: a hit is dropped if it has no MouseResponder, if its responder
	/// ignores the mouse, or if the responder's own HitTest rejects it.
	/// </summary>
	private static bool hitRemove(RaycastHit hit)
	{
		var mr = hit.collider.GetComponent<MouseResponder>();
		if (mr == null || mr.ignoreMouse)
			return true;

		return !mr.HitTest(hit);
	}

	private static MouseResponder _GetObjUnderMouse()
	{
		Vector3 mpos = mousePosition;
		mpos.z = -10000;


		// The mask keeps layers 0 to 27 except layer 15: (1<<28)-1 sets bits 0 through 27, and
		// ~(1<<15) clears bit 15.
		List<RaycastHit> hits = new List<RaycastHit>(Physics.RaycastAll(mpos, new Vector3(0.0f, 0.0f, 1.0f), float.PositiveInfinity, ~(1 << 15) & ((1 << 28) - 1)));

		hits.RemoveAll(hitRemove);

		hits.Sort(HitCloser);

		MouseResponder responder = hits.Count > 0 ? hits[0].collider.GetComponent<MouseResponder>() : null;
		bool corrected = false;

		// When a tool is held, the ray is cast again from the shifted point and the responder is
		// chosen from that second cast.
		CorrectMousePosition(responder, ref mpos, ref corrected);
		if(corrected)
		{
			hits = new List<RaycastHit>(Physics.RaycastAll(mpos, new Vector3(0.0f, 0.0f, 1.0f), float.PositiveInfinity, ~(1 << 15) & ((1 << 28) - 1)));
            hits.RemoveAll(hitRemove);
			hits.Sort(HitCloser);
			responder = hits.Count > 0 ? hits[0].collider.GetComponent<MouseResponder>() : null;
		}

		// A responder with a RayCaster forwards the hit: the hit's texture coordinate becomes a
		// viewport point on the caster's camera, and a second cast checks only layer 15. Unity
		// fills textureCoord only for MeshCollider hits.
		if(responder != null)
		{
			RayCaster caster = responder.gameObject.GetComponent<RayCaster>();
			if(caster != null)
			{
			    RaycastHit fst = hits[0];
			    hits = new List<RaycastHit>(Physics.RaycastAll(caster.camera.ViewportPointToRay(fst.textureCoord), float.PositiveInfinity, 1 << 15));
                hits.RemoveAll(hitRemove);
                hits.Sort(HitCloser);

                responder = hits.Count > 0 ? hits[0].collider.GetComponent<MouseResponder>() : null;
			}
        }

        if (CHEATS_ENABLED && s_debugInformer != null)
        {
            s_debugInformer.rayHits = hits.ToArray();
        }

		return responder;
	}

	private static void _ShowCurrentCursor()
	{
	}

	#region Mouse tracking

	/// <summary>
	/// Track mouse until user releases left mouse button. Realtime callbacks are invoked after each call to App.Update
	/// </summary>
	/// <param name="onTrackUpdate">Callback invoked after each call to App.Update</param>
	/// <param name="onTrackFinish">Callback invoked when user releases left mouse button</param>
	public static void TrackMouse(Action<Vector2> onTrackUpdate, Action<Vector2> onTrackFinish = null)
	{
		// Ignored while another track or drag is running, so the first caller keeps the pointer
		// until release.
		if (s_trackingMouse)
		{
			return;
		}
	 
		s_trackingMouse = true;
		s_onMouseTrackUpdate = onTrackUpdate;
		s_onMouseTrackFinalize = onTrackFinish;
		s_instance.StartCoroutine(s_instance.DoTrackMouse());
	}

	/// <summary>
	/// Shared by TrackMouse and DragItem. While true, _UpdateMouse returns early and
	/// objectUnderMouse raycasts live instead of using the cached object.
	/// </summary>
	private static bool s_trackingMouse = false;
	private static Action<Vector2> s_onMouseTrackUpdate;
	private static Action<Vector2> s_onMouseTrackFinalize;

	private IEnumerator DoTrackMouse()
	{
		// GetMouseButtonUp is true only on the release frame, so the update callback runs once per
		// frame until then and the finish callback runs once.
		while (!Input.GetMouseButtonUp(0))
		{
			_ShowCurrentCursor();
			ContinueMouseTracking();
			yield return null;
		}

		_ShowCurrentCursor();
		FinishMouseTracking();
		yield return null;
	}

	#endregion

	#region Drag Item

	/// <summary>
	/// Track item moving while left mouse button pressed. Invoke callback onDragFinish when user releases mouse button and
	/// onDragAbort when user releases right mouse button
	/// </summary>
	/// <param name="item">Item to drag. Its global position will track current mouse position while dragging</param>
	/// <param name="onDragFinish">Callback invoked when user releases left mouse button. Returns weather release is successful</param>
	/// <param name="onDragAbort">Callback invoked if user releases right mouse button</param>
	public static void DragItem(GameElement item, Func<Vector2, bool> onDragFinish, Action<Vector2> onDragAbort, Transform sceneTransform,  bool ignorePointAndTap = false)
	{
		// Like TrackMouse, a second drag request is ignored while tracking is active.
		if (s_trackingMouse)
		{
			return;
		}

		s_trackingMouse = true;
		s_onDragFinish = onDragFinish;
		s_onDragAbort = onDragAbort;
		s_draggedItem = item;
		s_instance.StartCoroutine(s_instance.DoDragItem(sceneTransform, ignorePointAndTap));
	}

	public static void DragItem(GameElement item, Func<Vector2, bool> onDragFinish, Action<Vector2> onDragAbort = null, bool ignorePointAndTap = false)
	{
		DragItem(item, onDragFinish, onDragAbort, null, ignorePointAndTap);
	}

	private static GameElement s_draggedItem = null;
	private static Func<Vector2, bool> s_onDragFinish = null;
	private static Action<Vector2> s_onDragAbort = null;
	
	/// <summary>
	/// The item follows the pointer plus the icon offset at z -450 until release, and a right press
	/// aborts. A release within 20 units of the start counts as a tap and enters point-and-tap
	/// mode: the item follows the pointer until the next left press places it or a right press
	/// aborts. An abort, or a finish callback returning false, puts the item back at its start.
	/// </summary>
	private IEnumerator DoDragItem(Transform sceneTransform, bool ignorePointAndTap = false)
	{
		bool waitingForNextClick = false;
		
		Vector2 initialMousePos = mousePosition;
		Vector2 initialItemPos = s_draggedItem.pos;

		float originalZ = s_draggedItem.z;
		OverrideCursor(Cursor.Type.Hand);

		bool aborted = false;
		
		while (!Input.GetMouseButtonUp(0))
		{
			_ShowCurrentCursor();
            s_draggedItem.globalPos = CorrectDragPos(mousePosition + new Vector3(InventoryPanel.iconSeek.x, InventoryPanel.iconSeek.y, 0));
			s_draggedItem.z = -450;

			if (Input.GetMouseButtonDown(1))
			{
				aborted = true;
				break;
			}

			yield return null;
		}
		
		if (!ignorePointAndTap && !waitingForNextClick && !aborted)
		{
			Vector2 currentMousePos = mousePosition;

			// Pressing at (500,300) and releasing at (510,305) moves about 11.2 units, under 20,
			// so the item stays attached until the next click.
			if (Vector2.Distance(initialMousePos, currentMousePos) < 20f)
			{
				waitingForNextClick = true;
				while(true)
				{
					if (Input.GetMouseButtonDown(0))
					{
						s_draggedItem.globalPos = CorrectDragPos(mousePosition);
						break;
					}

					_ShowCurrentCursor();
                    s_draggedItem.globalPos = CorrectDragPos(mousePosition);

					if (Input.GetMouseButtonDown(1))
					{
						aborted = true;
						break;
					}

					yield return null;
				}
			}
		}
		
		if (aborted)
		{
			s_draggedItem.pos = initialItemPos;

			if (s_onDragAbort != null)
			{
				s_onDragAbort(mousePosition);
			}
		}
		else if (s_onDragFinish != null)
		{
			bool finished = s_onDragFinish(mousePosition);
			if (!finished)
			{
				s_draggedItem.pos = initialItemPos;
			}
		}



		s_draggedItem.z = originalZ;

		s_draggedItem = null;
		s_onDragFinish = null;
		// The position correction is cleared after every drag, so callers must set correctDragPos
		// again before each new drag.
		s_correctDragPos = null;

		s_trackingMouse = false;
		OverrideCursor(null);
		yield return null;
	}

	/// <summary>
	/// Optional hook that adjusts each drag position, e.g. to clamp it; CorrectDragPos applies it
	/// whenever it is set.
	/// </summary>
	public static System.Func<Vector2, Vector2> s_correctDragPos = null;

	public static System.Func<Vector2, Vector2> correctDragPos
	{
		get { return s_correctDragPos; }
		set { s_correctDragPos = value; }
	}

	private static Vector2 CorrectDragPos(Vector2 v)
	{
		if (correctDragPos != null)
		{
			v = correctDragPos(v);
		}
		return v;
	}

	#endregion

	private static void ContinueMouseTracking()
	{
		if (s_onMouseTrackUpdate != null)
		{
			s_onMouseTrackUpdate(mousePosition);
		}
	}

	private static void FinishMouseTracking()
	{
		if (s_onMouseTrackFinalize != null)
		{
			s_onMouseTrackFinalize(mousePosition);
		}

		s_trackingMouse = false;
	}



    public static MouseResponder objectUnderMouse
    {
        get
        {
            // While tracking, the cached object is frozen, so a fresh raycast is used instead.
            return s_trackingMouse ? _GetObjUnderMouse() : s_objUnderMouse;
        }
    }

	public static bool trackingMouse
	{
		get { return s_trackingMouse; }
	}

	static void _UpdateKeyboard()
	{
		// screenshot
		if(Input.GetKeyDown(KeyCode.F11))
		{
			// F11 scans the Pictures folder for "<codename>_screenshot<N>.png" and saves N+1 past
			// the largest: existing 1 and 7 produce 8. A matching file whose middle part is not a
			// number makes int.Parse throw.
			var picturesPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            var directory = new DirectoryInfo(picturesPath);
            var files = directory.GetFiles(PRODUCT_CODENAME + "_screenshot*.png");
            int max = 0;
            int scrNum = 0;
            foreach(var file in files)
            {
                int starti = file.Name.IndexOf("_screenshot") + "_screenshot".Length;
                scrNum = int.Parse(file.Name.Substring(starti, file.Name.IndexOf(".png") - starti));
                if(scrNum > max)
                    max = scrNum;
            }
            UnityEngine.Application.CaptureScreenshot(picturesPath + "/" + PRODUCT_CODENAME + "_screenshot" + (max + 1).ToString() + ".png");
		}
	}

	public static void Render()
	{

	}

	private static void _InitCursors()
	{
	}

	public static void PushCursor(Cursor.Type cursor)
	{
	}



	public static void PopCursor()
	{
	}

	public static Cursor.Type? currentCursor
	{
		get { return s_currentCursorType; }
	}

	private static void _SetCursor(Cursor.Type cursor)
	{
	}

	public static void OverrideCursor(Cursor.Type? cursorOverride = null)
	{
	}

	public static Cursor.Type? overridenCursor
	{
		get { return s_cursorOverride; }
	}

	public static Cursor CurrentCursor
	{
		get { return s_currentCursor; }
	}

	public static Point screenSize
	{
		get { return s_screenSize; }
	}

	/// <summary>
	/// Logical size truncated to int; the constructor's 1920x1080 gives exact values.
	/// </summary>
	public static int ScreenWidth
	{
		get { return (int)s_screenSize.x; }
	}

    public static int ScreenResolutionWidth
    {
        get { return (int)s_screenResolution.x; }
    }

    public static int ScreenResolutionHeight
    {
        get { return (int)s_screenResolution.y; }
    }

    public static int ScreenHeight
	{
		get { return (int)s_screenSize.y; }
	}

	public static Dictionary<Cursor.Type, GameObject> cursors
	{
		get { return s_cursors; }
	}

	public static ScreenStack screenStack
	{
        // Created lazily, so callers always get a non-null stack.
        get { 
            if (s_screenStack == null)
                App.s_screenStack = new ScreenStack();
            return s_screenStack;
        }
	}

	/// <summary>
	/// Null means every responder receives input; otherwise only the given one does.
	/// </summary>
	public static void SetTargetResponder(MouseResponder responder)
	{
		if (responder == null)
		{
			s_targetResponders = null;
		}
		else
		{
			s_targetResponders = new List<MouseResponder> { responder };
		}
	}

	public static void SetTargetResponders(List<MouseResponder> responders)
	{
		// Keeps the caller's list as is, so later changes to that list change which responders are
		// targeted.
		s_targetResponders = responders;
	}

	#endregion

	#region Member variables
	public static App instance
	{
		get { return s_instance; }
	}

	static App s_instance = null;

	static ScreenStack s_screenStack = null;

	static MouseResponder s_objUnderMouse = null;
	static Vector2 s_mousePosition = new Vector2(0, 0);

	static List<MouseResponder> s_targetResponders = null;

	static Vector3 s_mouseScale;

	#endregion

	/// <summary>
	/// Profiles are saved when the app is paused.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
		    Close();
		}
	}

	private void OnApplicationFocus(bool focus)
	{
		// Losing focus mutes audio and freezes App and every MonoBehaviourEx returned by
		// GetObjects; regaining focus reverses both.
		if (!focus)
		{
			AudioSystem.Mute();
			Freeze();

			var all = GetObjects<MonoBehaviourEx>(true);
			foreach(var go in all)
			{
				go.Freeze();
			}	
		}
		else
		{
			AudioSystem.UnMute();
			UnFreeze();

			var all = GetObjects<MonoBehaviourEx>(true);
			foreach(var go in all)
			{
				go.UnFreeze();
			}
		}
	}

    void OnApplicationQuit()
    {
		// The survey URL opens only in survey or demo builds; then the screens are cleared and
		// profiles saved.
		if(SURVEY || DEMO)
		{
			OpenSurveyURL();
		}
		screenStack.Clear();
        Close();
    }

	/// <summary>
	/// Reads survey.txt, from the folder above the data folder in builds or from build_survey under
	/// the working directory in the editor. Its whole text is opened as a URL when non-empty, and
	/// any exception is ignored.
	/// </summary>
	public static void OpenSurveyURL()
	{
		try
		{
			string docDir = null;
			if(!Application.isEditor)
			{
				//should reside in levels folder
				docDir = Application.dataPath + "/../";
			}
			else
			{
				//in dev mode executed from {$python_build_dir}/build_dev/$BuildfileName.exe
				docDir = Path.Combine(Directory.GetCurrentDirectory(), "build_survey"); 
			}
			docDir = Path.Combine(docDir, "survey.txt");
			if(File.Exists(docDir))
			{
				StreamReader sr = new StreamReader(docDir);
				string txt = sr.ReadToEnd();
				sr.Close();
				if(txt.Length > 0)
				{
					Application.OpenURL(txt);
				}
			}
		}
		catch(Exception)
		{
		}
	}

	/// <summary>
	/// In windowed mode, a window wider than the monitor is resized by SetFullscreen(false) to the
	/// windowed size.
	/// </summary>
	public static void AdjustWindowSize()
    {
        //если разрешение выставленное для запуска игры больше чем разрешение экрана монитора
        //то сбрасываем разрешение в "полный экран" 
        if (!UnityEngine.Screen.fullScreen)
        {
            if (UnityEngine.Screen.width > UnityEngine.Screen.currentResolution.width)
                SetFullscreen(false);
        }
    }

    /// <summary>
    /// Does nothing without an App instance and camera. The size is monitor height times camera
    /// aspect, scaled by c_windowModeFactor when windowed. The chosen mode is stored in the current
    /// profile's options.
    /// </summary>
    public static void SetFullscreen(bool flag)
    {
        if (s_instance != null && s_instance.camera != null)
        {
            float width = (UnityEngine.Screen.currentResolution.height * s_instance.camera.aspect);
            float height = (UnityEngine.Screen.currentResolution.height);

            if (!flag)
            {
                width *= c_windowModeFactor;
                height *= c_windowModeFactor;
            }

            UnityEngine.Screen.fullScreen = flag;
            UnityEngine.Screen.SetResolution((int)width, (int)height, flag);
            
            if (Profiles.current != null)
            {
                Profiles.current.options.fullScreen = flag;
            }           
        }
    }

	#region logging
	static void RegisterLogCallback()
	{
		// The log callback is registered only when cheats are enabled, and CHEATS_ENABLED returns
		// false.
		if(CHEATS_ENABLED)
		{
            UnityEngine.Application.RegisterLogCallback(DoLogError);
		}
	}

	/// <summary>
	/// Plain logs are skipped; errors, exceptions and asserts also open the console with their
	/// trace. Each entry is appended to gameLogs.xml in the working directory, which is created
	/// with an empty Logs root if absent. The whole file is loaded and saved for every message.
	/// </summary>
	private static void DoLogError(string condition, string trace, LogType logType)
	{
		if(logType != LogType.Log)//избавляемся от лишних системных сообщений
		{	
			Console.LOG(logType.ToString() + ": " + condition);
			if(logType == LogType.Error 
				   || logType == LogType.Exception 
				   || logType == LogType.Assert)
			{
				Console.Show();
				Console.LOG(trace);
			}
			string filename = "gameLogs.xml";
			if(!File.Exists(filename))//создание пустого файла
			{
				XmlTextWriter tx = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
				tx.WriteStartDocument();
				tx.WriteStartElement("Logs");
				tx.WriteEndElement();
				tx.Close();
			}
			XmlDocument xDoc = new XmlDocument();
			xDoc.XmlResolver = null;
			xDoc.Load(filename);
            XmlNode logNode = xDoc.CreateElement("Log");
            xDoc.DocumentElement.AppendChild(logNode);
			XmlAttribute timeAttr = xDoc.CreateAttribute("time");
			timeAttr.Value = DateTime.Now.ToString();
			logNode.Attributes.Append(timeAttr);
			XmlAttribute typeAttr = xDoc.CreateAttribute("type");
			typeAttr.Value = logType.ToString();
            logNode.Attributes.Append(typeAttr);
            XmlNode conditionNode = xDoc.CreateElement("Condition");
            conditionNode.InnerText = condition;
            logNode.AppendChild(conditionNode);
            XmlNode traceNode = xDoc.CreateElement("Trace");
            traceNode.InnerText = trace;
            logNode.AppendChild(traceNode);
			xDoc.Save(filename);
		}
	}
	#endregion

	

	#region variables

	/// <summary>
	/// Constant false; gates the log file callback and the debug ray hit output.
	/// </summary>
	public static bool CHEATS_ENABLED
	{
		get
        {
            return false;
		}
	}

	public static bool SURVEY
	{
		get
		{
			bool enable = true;
			IS_REALLY_SURVEY(ref enable);
			return enable;
		}
	}

	public static bool COLLECTORS_EDITION
	{
		get
		{
			bool enable = true;
			IS_REALLY_COLLECTORS_EDITION(ref enable);
			return enable;
		}
	}

	public static bool DEMO 
    {
		get
        {
            return false;
		}
	}

	public static string COMPANY_NAME
	{
		get { return "QuaraVio"; }
	}

	public static string PRODUCT_NAME
    {
        get 
        {
			string name = "Application";
			GET_REAL_PRODUCT_NAME(ref name);
			return name;
        }
    }

	public static string PRODUCT_CODENAME
	{
		get
		{
			string name = "app";
			GET_REAL_PRODUCT_CODENAME(ref name);
			return name;
		}
	}

	public static Publisher PUBLISHER
	{
		get
		{
			Publisher publisher = Publisher.Default;
			GET_REAL_PUBLISHER(ref publisher);
			return publisher;
		}
	}

	/// <summary>
	/// Always false.
	/// </summary>
	public static bool HARDCORE 
    {
		get {
			bool hardcoreMode = false;

			return hardcoreMode;
		} 
	}


	public static bool isFreemium
	{
		get
		{
            return false;
		}
	}

	/// <summary>
	/// The getter returns true without reading storage; the setter writes the flag to AppState
	/// under "unlock : purchased".
	/// </summary>
	public static bool isPurchased
	{
		get
		{
			return true;
		}
		set
		{
			AppState.Set(productID + " : purchased", value);
		}
	}

	public static string PurchaseName
	{
		get
		{
			return "com.absolutist.kingdomaureliafree.fullversion";
		}
	}
	#endregion
}
