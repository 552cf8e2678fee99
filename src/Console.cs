using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Can be simply bound to script on gameObject 
/// </summary>
public class Console : MonoBehaviourEx
{
    /// <summary>
    /// Addition log string to be inserted into console output. It might be received before
    /// console initialization, so it will be stored an added to be displayed.
    /// </summary>
    private static string s_preinitLog = string.Empty;

    /// <summary>
    /// Outputed lines to the console
    /// </summary>
    private Queue<string> m_output = new Queue<string>();
    
    /// <summary>
    /// current command
    /// </summary>
    private string m_command = string.Empty;
    
    /// <summary>
    /// commands history
    /// </summary>
    private List<string> m_commandHistory = new List<string>();
    
    /// <summary>
    /// For history navigation
    /// </summary>
    private int m_commandHistoryAnchor = 0;
    
    /// <summary>
    /// positioning field
    /// </summary>
    private Vector2 m_scrollPosition = new Vector2();
    
    /// <summary>
    /// are we drawing it
    /// </summary>
    private static bool s_visible = false;

    /// <summary>
    /// global dictionary of registered commands
    /// </summary>
    private static Dictionary<string, Command> m_registeredCommands = new Dictionary<string, Command>();

    /// <summary>
    /// static Console pointer to connect static with normal data
    /// </summary>
    private static Console s_instance;

    /// <summary>
    /// The instance and the text logged before it existed are tied together here, so static LOG
    /// calls made earlier still appear once the console wakes.
    /// </summary>
    private void Awake()
    {
        s_instance = this;
        // Enqueued as one entry, so the pre-init text counts as a single line against the 100-line
        // cap in Log.
        m_output.Enqueue(s_preinitLog);
    }

    private float inch;
    private float textEditHeight;
    private float fontSize;

    private void Start()
    {
        RegisterCommand("clr", CommandClr);
        RegisterCommand("exit", CommandExit);
        RegisterCommand("nosound", CommandNoSound);
        RegisterCommand("help", CommandHelp);
        RegisterCommand("currentresolution", CommandGetResolution);
        RegisterCommand("allresolutions", CammandGetAllResolutions);
        RegisterCommand("setresolution", CommandSetResolution);
        RegisterCommand("getaspectration", CommandGetAspectRatio);
        RegisterCommand("setaspectratio", CommandSetAspectRation);
        RegisterCommand("getscreensize", CommandGetScreenSize);
        RegisterCommand("getresolutions", CommandGetAllResolutions);
        RegisterCommand("iswidescreen", GetWideScreen);
        RegisterCommand("widescreen", SetWideScreen);
        RegisterCommand("getlanguage", GetCurrentLanguage);
        RegisterCommand("setfps", CommandSetTargetFPS);
        RegisterCommand("sceneid", CommandGetSceneID);
        RegisterCommand("hierarchy", CommandObjectsTree);

        // Sizes derive from screen density: at 320 dpi, inch is 160, the font size 32 and the edit
        // height 80.
        inch = UnityEngine.Screen.dpi / 2;
        // The cast truncates inch before dividing, so 160.7 gives 32, not 32.14.
        fontSize = (int)inch / 5f;
        textEditHeight = inch/2;
    }

    private static string GetCurrentLanguage(string[] commandInput)
    {
        return Localization.currentLanguage.ToString();
    }

    private static string GetWideScreen(string[] commandInput)
    {
        return "App is widescreen " + App.widescreen;
    }

    private static string SetWideScreen(string[] commandInput)
    {
        AppState.widescreen = !AppState.widescreen;
        return "please, restart application";
    }

    private static string CommandGetResolution(string[] commandInput)
    {
        return string.Format("Resolution: W: {0}; H: {1}", UnityEngine.Screen.currentResolution.width,
            UnityEngine.Screen.currentResolution.height);
    }

    private static string CommandGetScreenSize(string[] commandInput)
    {
        return string.Format("Size: W: {0}; H: {1}", UnityEngine.Screen.width,
            UnityEngine.Screen.height);
    }

    private static string CammandGetAllResolutions(string[] commandInput)
    {
        string result = string.Empty;

        foreach (var res in UnityEngine.Screen.resolutions)
        {
            result += string.Format("W: {0}; H: {1} \n", res.width,
                res.height);
        }

        return result;
    }
    
    private static string CommandGetAllResolutions(string[] commandInput)
    {
        string result = string.Empty;

        foreach (var res in UnityEngine.Screen.GetResolution)
        {
            result += string.Format("W: {0}; H: {1} \n", res.width,
                res.height);
        }

        return result;
    }

    private static string CommandSetResolution(string[] commandInput)
    {
        int width = 0;
        int height = 0;

        // Split on single spaces keeps empty parts, so "setresolution  800 600" reads an empty
        // width and is rejected.
        if (commandInput.Length < 3 || !int.TryParse(commandInput[1], out width) || !int.TryParse(commandInput[2], out height))
        {
            return "invalid arguments";
        }

        UnityEngine.Screen.SetResolution(width, height, UnityEngine.Screen.fullScreen);

        return string.Format("set resolution {0}x{1}", width, height);
    }

    private static string CommandGetAspectRatio(string[] commandInput)
    {
        return string.Format("aspect ratio: {0}", App.instance.camera.aspect);
    }

    private static string CommandSetAspectRation(string[] commandInput)
    {
        float aspectRation = 0.0f;

        // Parsing follows the current culture, so a decimal comma may be required on some devices.
        if (commandInput.Length < 2 || !float.TryParse(commandInput[1], out aspectRation))
        {
            return "invelid argument";
        }

        App.instance.camera.aspect = aspectRation;

        return string.Format("aspect ration set: {0}", App.instance.camera.aspect);
    }

    // called every Time Tick

    public override void DoUpdate(float timeDelta)
    {
        // The console is never toggled or fed keys unless cheats are enabled.
        if (!App.CHEATS_ENABLED)
        {
            return;
        }

        bool showTouchKeyboard = false;
        showTouchKeyboard = Input.TwoDoubleTap();

        if (showTouchKeyboard)
        {
            // A two-finger double tap flips visibility; hiding clears the pending command so it is
            // not run on the next show.
            s_visible = !s_visible;

            if (!s_visible)
            {
                m_command = string.Empty;
                m_iPhoneKeyboard.active = false;
            }
            else
            {
                // The keyboard opens on show and is set inactive at once; the text field
                // copies its input until the keyboard is done.
                m_iPhoneKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false);
                m_iPhoneKeyboard.active = false;
            }
        }

        if (s_visible)
        {
            ProcessKeyboard();
        }
    }

    /// <summary>
    /// static property to replace set/get
    /// true = show console
    /// false = hide console
    /// </summary>
    public static bool visible
    {
        get { return s_visible; }
        set { s_visible = value; }
    }

    /// <summary>
    /// Show console screen
    /// </summary>
    public static void Show()
    {
        if (s_instance != null)
        {
            visible = true;
        }
    }

    /// <summary>
    /// Hide console screen
    /// </summary>
    public static void Hide()
    {
        if (s_instance != null)
        {
            visible = false;
        }
    }

    private void ProcessKeyboard()
    {
        // reading keyboard for console commands
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) ||
            (m_iPhoneKeyboard != null && m_iPhoneKeyboard.done && m_command.Length > 0))
        {
            // repositioning console
            m_scrollPosition.y = float.MaxValue;
            if (m_command != string.Empty)
            {
                Log(m_command);

                // Only consecutive duplicates are skipped, so "a, b, a" keeps all three entries.
                if (m_commandHistory.Count == 0 || m_commandHistory[m_commandHistory.Count - 1] != m_command)
                {
                    m_commandHistory.Add(m_command);
                }

                string result = ExecuteCommand(m_command);
                Log(result);

                m_command = string.Empty;

                // reseting history cursor
                m_commandHistoryAnchor = m_commandHistory.Count;
            }
        }

        // The anchor never drops below zero, so Up on the oldest entry does nothing.
        if (Input.GetKeyDown(KeyCode.UpArrow) && m_commandHistoryAnchor > 0)
        {
            m_commandHistoryAnchor--;
            m_command = m_commandHistory[m_commandHistoryAnchor];
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            m_commandHistoryAnchor++;
            // Moving past the newest entry clamps to Count and clears the line, mirroring the
            // reset after execution.
            if (m_commandHistoryAnchor >= m_commandHistory.Count)
            {
                m_commandHistoryAnchor = m_commandHistory.Count;
                m_command = string.Empty;
            }
            else
            {
                m_command = m_commandHistory[m_commandHistoryAnchor];
            }
        }
    }

    /// <summary>
    /// As we are not so good at using GUI (because of GUILayout demand delayed call, when sizes of GUI objects
    /// are fixed, but before that they are undefined, so we cant manage GUI content) we have a problem when
    /// we type text and TextEditField, then we wait. Cursor is changing every frame, so we have to change cousor position,
    /// when there is a dedicated TextEditField. Thats why we need to perform G hack here.
    /// Text field is influenced by keys, menangin cursor position code are returning cursor postion to end of line
    /// This is not ideal, but minimal effort method to change it. Possibly create own GUISkin and own TextEditFieldStyle
    /// to incapsulate construction and crazy sizes evaluation should work far better.
    /// </summary>
    private void _MoveCursorToEndOfLine()
    {
        // The state object is the editor of whichever control holds keyboard focus, which OnGUI
        // keeps on the console input field.
        TextEditor m_terminalEditor = GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl) as TextEditor;
        if (m_terminalEditor != null)
        {
            m_terminalEditor.MoveLineEnd();
        }
    }

    private TouchScreenKeyboard m_iPhoneKeyboard;

    /// <summary>
    /// A trailing '@' typed on the touch keyboard acts as the mobile Tab key; it is removed from
    /// the text and reported once.
    /// </summary>
    private bool IsNeedMobileTextHint()
    {
        if (m_iPhoneKeyboard != null &&
            m_iPhoneKeyboard.text.Length > 0)
        {
            string tmpText = m_iPhoneKeyboard.text;
            char lastChar = tmpText[tmpText.Length - 1];
            if (lastChar == '@')
            {
                // The '@' is stripped here, so a second call in the same frame returns false.
                m_iPhoneKeyboard.text = tmpText.Remove(tmpText.Length - 1);
                return true;
            }
        }

        return false;
    }

    private void OnGUI()
    {
        // also only functions if visible
        if (s_visible)
        {
            // stupid hack to prevent console to overflow it self when [`] is in KeyPressed events
            UnityEngine.Input.eatKeyPressOnTextFieldFocus = false;

            // Make a background box [full scrn width and 150px height]
            GUILayout.Window(0, new Rect(0, 0, UnityEngine.Screen.width, 150), ConsoleWindow, string.Empty);
            // Making autocompletion when Tab was pressed at Unity
            // when [Tab] clicked and there is something in the textbox then it will draw all conditions that is equals to the text in the textbox
            if (Input.GetKeyDown(KeyCode.Tab) || IsNeedMobileTextHint())
            {
                foreach (string command in m_registeredCommands.Keys)
                {
                    // Prefix match against the lower-cased input; with an empty command every key
                    // matches and the first in dictionary order wins.
                    if (String.Compare(command, 0, m_command.ToLower(), 0, m_command.Length) == 0)
                    {
                        // The trailing space lets arguments follow without retyping the separator.
                        m_command = command + " ";
                        m_iPhoneKeyboard.text = m_command;
                        break;
                    }
                }
            }

            if (Input.GetKeyUp(KeyCode.Tab) || IsNeedMobileTextHint())
            {
                _MoveCursorToEndOfLine();
            }
        }
    }

    /// <summary>
    /// List what in the console
    /// </summary>
    /// <param name="str">list all references that is in the console[commands for eg.]</param>
    public void Log(string str)
    {
        m_output.Enqueue(str + "\n");
        m_scrollPosition.y = float.MaxValue;

        // Output is capped at 100 entries, oldest dropped first.
        while (m_output.Count > 100)
        {
            m_output.Dequeue();
        }
    }

    /// <summary>
    /// Safe way to send log  message to console. It might be even before console initialized
    /// </summary>
    /// <param name="str"></param>
    public static void LOG(string str)
    {
        if (s_instance != null)
        {
            s_instance.Log(str);
        }
        else
        {
            // Kept until Awake copies it into the first instance's output.
            s_preinitLog += (str + "\n");
        }
    }

    /// <summary>
    /// Clearing all logs at console
    /// </summary>
    public void Clear()
    {
        m_output.Clear();
    }

    private string ExecuteCommand(string commandString)
    {
        string[] cmdParts = commandString.Split(' ');

        // Names match case-insensitively, but registration keys are case-sensitive, so names
        // differing only in case can coexist and the first found wins.
        string command = cmdParts[0].ToLower();

        foreach (string registeredCommand in m_registeredCommands.Keys)
        {
            if (command == registeredCommand.ToLower())
            {
                return m_registeredCommands[registeredCommand].handler(cmdParts);
            }
        }

        return "command not found";
    }

    public static void RegisterCommand(string command, CommandHandler handler, string[] paramCandidates = null, bool multipleArgs = false)
    {
        // The first registration of a name wins; later ones are logged and ignored, so Start
        // running again on a new instance keeps the old handlers.
        if (m_registeredCommands.ContainsKey(command))
        {
            Debug.Log("Console command already registered: " + command);
            return;
        }

        // paramCandidates and multipleArgs are not stored in the command.
        Command cmd = new Command();
        cmd.handler = handler;
        m_registeredCommands.Add(command, cmd);
    }

    private string CommandClr(string[] commandParams)
    {
        m_output.Clear();
        return string.Empty;
    }

    private string CommandExit(string[] commandParams)
    {
        Application.Quit();
        return "exiting";
    }

    private string CommandNoSound(string[] commandParams)
    {
        return string.Empty;
    }

    private string CommandHelp(string[] commandParams)
    {
        string result = "Registered commands:\n";
        foreach (string registeredCommand in m_registeredCommands.Keys)
        {
            result += (registeredCommand + "\n");
        }

        return result;
    }

    private static string CommandSetTargetFPS( string[] commandInput )
    {
        int target = -1;
        if( int.TryParse( commandInput[ 1 ], out target ) )
        {
            // With -1, vsync drives timing; any other value turns vsync off so targetFrameRate
            // takes effect.
            QualitySettings.vSyncCount          = ( target == -1 ) ? 1 : 0;     // vSyncCount = 0 -> target FPS actually acts as target FPS
            Application.targetFrameRate         = target;

            return "Target FPS changed";
        }

        return "Argument error";
    }

    private static string CommandObjectsTree( string[] commandInput )
    {
        string result = string.Empty;

        int depth = -1;
        if( int.TryParse( commandInput[ 1 ], out depth ) )
        {
            UnityEngine.Object[]        objects     = FindObjectsOfType( typeof( Transform ) );
            SortedList< string, string >    sortedList  = new SortedList< string, string >();

            foreach( UnityEngine.Object obj in objects )
            {
                Transform                   transform       = obj as Transform;
                if( transform == null )
                {
                    continue;
                }

                int                         currentCount    = 0;
                Transform                   current         = transform;
                string                  currentTreeName = string.Empty;
                string                  currentTree     = current.name;
                
                // Walks to the root, counting this object as depth 1 and adding one tab per level,
                // so the indent matches depth.
                do
                {
                    currentCount++;
                    currentTreeName     = currentTreeName + ">" + current.name;
                    currentTree         = "\t" + currentTree;
                    current             = current.parent;
                }
                while( current != null);

                // Only objects at or above the given depth are listed; 0 or less lists none.
                if( depth >= currentCount )
                {
                    // Drops the leading '>' from the path key and one tab so roots are flush left.
                    currentTreeName = currentTreeName.Remove(0,1);
                    currentTree = currentTree.Remove(0,1);
                    // The root-to-leaf path is built in reverse (">child>parent"), so sorting
                    // groups by leaf name; identical paths share one entry, one line each.
                    if( sortedList.ContainsKey( currentTreeName ) )
                    {
                        sortedList[ currentTreeName ] = sortedList[ currentTreeName ] + "\n" + currentTree;
                    }
                    else
                    {
                        sortedList.Add( currentTreeName, currentTree );
                    }
                }
            }

            foreach( string str in sortedList.Values )
            {
                result      = result + str + "\n";
            }
        }
        else
        {
            result      = "Incorrect parameter, it must be positive integer";
        }

        return result;
    }

    private static string CommandGetSceneID( string[] commandInput )
    {
        Screen scene = App.screenStack.Top();
        if( scene != null )
        {
            return scene.name;
        }

        return "screen stack is empty";
    }

	// Console Window functioning method
    private void ConsoleWindow(int windowID)
    {
        string outputLog = string.Empty;

        foreach (string outputLine in m_output.ToArray())
        {
            outputLog += outputLine;
        }

        // adding scroll movement
        m_scrollPosition = GUILayout.BeginScrollView(m_scrollPosition,
            GUILayout.MaxWidth(UnityEngine.Screen.width - 20), GUILayout.Height(UnityEngine.Screen.height / 5));
        GUILayout.Label(outputLog, GUILayout.MaxWidth(UnityEngine.Screen.width - 20));
        GUILayout.EndScrollView();
        // adding height
        GUI.SetNextControlName("consoleInputField");
        GUIStyle style = new GUIStyle(GUI.skin.textField);
        style.fontSize = (int)fontSize;
        style.normal.textColor = Color.white;
        // The input field starts 20 px above the bottom of the scroll area and is as tall as the
        // area itself.
        string newCmdString = GUI.TextField(new Rect(10, UnityEngine.Screen.height / 5 - 20, UnityEngine.Screen.width - 20, UnityEngine.Screen.height / 5),
            m_command, style);

        // iphone hack
        if (m_iPhoneKeyboard == null || !m_iPhoneKeyboard.done)
        {
            m_command = newCmdString;
        }

        // Focus is reclaimed every layout pass so typing always goes to the console input.
        GUI.FocusWindow(windowID);
        GUI.FocusControl("consoleInputField");
    }
}
