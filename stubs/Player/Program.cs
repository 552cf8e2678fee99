// The host's part of the engine stand-in: starts the first scene of src/scenes.txt and runs frames of 1/30 s,
// driven by a script of commands (wait, move, click, drag, key, type, tree, quit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player
{
    static bool s_started;

    static int Main(string[] args)
    {
        string script = null, data = null, level = null, collect = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--level") level = args[++i];
            else if (args[i] == "--collect") collect = args[++i];
            else script = args[i];
        }
        if (collect != null)
        {
            Collect(collect);
            return 0;
        }
        Start(data, level);
        TextReader input = script == null || script == "-" ? System.Console.In : new StreamReader(script);
        string line;
        while (!Application.quitRequested && (line = input.ReadLine()) != null)
            if (!Run(line)) break;
        return 0;
    }

    /// <summary>
    /// A fresh start of the game: the save folder (null keeps the default) and the level to play as
    /// the editor plays one scene (null starts from the publisher logo).
    /// </summary>
    public static void Start(string dataDir, string level)
    {
        Engine.Reset();
        UnityEngine.Screen.SetResolution(1280, 720, false);
        if (s_started) ResetStatics();
        else s_initial = Collections().ToDictionary(f => f, f => Copy(f.GetValue(null)));
        s_started = true;
        if (dataDir != null) Application.SetPersistentDataPath(dataDir);
        App.SkipLevelLoading = level != null;
        Application.LoadFirstScene();
        if (level != null)
        {
            // As in the editor, a level played alone plays with a profile: the saved one, else a new one.
            if (Profiles.current == null)
            {
                Profiles.AddProfile("player", true);
                Profiles.Save();
            }
            Application.LoadLevelAdditive(level);
        }
        Engine.Step();
    }

    /// <summary>
    /// Writes the game's level data (GlobalHintData.c_levelData) as the game's development switch
    /// (GlobalHint.NeedCollectGameInfo) collects it: what each level of the scene table records of
    /// itself as it starts alone in a new game.
    /// </summary>
    static void Collect(string file)
    {
        HashSet<string> table = new HashSet<string>(File.ReadAllLines(Path.Combine(Application.dataPath, "scenes.txt")).Select(l => l.Split(' ')[0]));
        GlobalHintData all = new GlobalHintData();
        foreach (string level in Levels.List().Keys.Where(table.Contains))
        {
            string dir = Path.Combine(Path.GetTempPath(), "collect-" + Guid.NewGuid().ToString("N"));
            Application.SetPersistentDataPath(dir);
            Profiles.Load();
            Profiles.AddProfile("player", true);
            Profiles.current.GlobalHintData = new GlobalHintData();
            Profiles.Save();
            GlobalHint.NeedCollectGameInfo = true;
            Start(dir, level);
            Frames(10);
            // As the scene records itself when the player leaves it or opens the map.
            if (Scene.CurrentScene != null) GlobalHint.RewriteGameInfo(Scene.CurrentScene);
            GlobalHintData data = Profiles.current.GlobalHintData;
            foreach (KeyValuePair<string, LevelInfo> info in data.GameInfo)
                if (info.Key == level || !all.GameInfo.ContainsKey(info.Key)) all.GameInfo[info.Key] = info.Value;
            foreach (KeyValuePair<string, bool> ready in data.MGReadyStatesInfo)
                if (ready.Key == level || !all.MGReadyStatesInfo.ContainsKey(ready.Key)) all.MGReadyStatesInfo[ready.Key] = ready.Value;
            foreach (KeyValuePair<string, List<MiniQuestsInfo>> quests in data.MiniQuestsInfo)
            {
                if (!all.MiniQuestsInfo.ContainsKey(quests.Key)) all.MiniQuestsInfo[quests.Key] = new List<MiniQuestsInfo>();
                all.MiniQuestsInfo[quests.Key].AddRange(quests.Value.Where(q => !all.MiniQuestsInfo[quests.Key].Contains(q)));
            }
            Engine.Reset();
            Directory.Delete(dir, true);
        }
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.AppendChild(doc.CreateElement("globalHint"));
        all.Write(doc.DocumentElement);
        doc.Save(file);
    }

    // The game's registries as a new process starts them (a type initializer cannot run twice): the
    // statics of the classes that hold collections put back as they were at the first start
    // (collections copied; null for those made on first use), so that a "loaded" flag goes with its table.
    static Dictionary<FieldInfo, object> s_initial;

    static IEnumerable<FieldInfo> Collections()
    {
        return typeof(App).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .Select(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral))
            .Where(fs => fs.Any(f => IsCollection(f.FieldType)))
            .SelectMany(fs => fs.Where(f => !f.IsInitOnly || IsCollection(f.FieldType)));
    }

    static bool IsCollection(Type type)
    {
        return !type.IsArray && type != typeof(string) && typeof(System.Collections.IEnumerable).IsAssignableFrom(type);
    }

    static object Copy(object value)
    {
        return value == null || !IsCollection(value.GetType()) ? value : Activator.CreateInstance(value.GetType(), value);
    }

    static void ResetStatics()
    {
        foreach (KeyValuePair<FieldInfo, object> initial in s_initial)
        {
            if (!initial.Key.IsInitOnly) { initial.Key.SetValue(null, Copy(initial.Value)); continue; }
            object now = initial.Key.GetValue(null);
            now.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(now, null);
            if (now is System.Collections.IDictionary)
                foreach (System.Collections.DictionaryEntry e in (System.Collections.IDictionary)initial.Value)
                    ((System.Collections.IDictionary)now).Add(e.Key, e.Value);
            else
                foreach (object item in (System.Collections.IEnumerable)initial.Value)
                    now.GetType().GetMethod("Add").Invoke(now, new[] { item });
        }
    }

    /// <summary>
    /// Runs one script command; false when it is quit.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait": Frames(int.Parse(rest)); break;
            case "move": UnityEngine.Input.MoveMouse(Point(rest)); Frames(1); break;
            case "click": Click(rest); break;
            case "drag": Drag(rest); break;
            case "key": UnityEngine.Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); Frames(2); break;
            case "type": UnityEngine.Input.TypeText(rest); Frames(1); break;
            case "tree": Tree(); break;
            case "quit": Application.Quit(); Engine.Step(); return false;
            default: System.Console.WriteLine("unknown command: " + line); break;
        }
        return true;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.quitRequested; i++) Engine.Step();
    }

    static Vector2 Point(string text)
    {
        string[] xy = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
    }

    // A place: "X Y" in screen pixels, or NAME, the centre of the active object of that name (the last made)
    // or of that path of names ("parent/child"), whatever the name begins with. Takes its words off the list.
    static Vector2? Where(List<string> words)
    {
        float x, y;
        if (words.Count > 1 && float.TryParse(words[0], out x) && float.TryParse(words[1], out y))
        {
            words.RemoveRange(0, 2);
            return new Vector2(x, y);
        }
        string name = words[0];
        words.RemoveAt(0);
        GameObject go = Engine.objects.LastOrDefault(o => o.activeInHierarchy && IsAt(o.transform, name));
        if (go == null) { System.Console.WriteLine("no active object named " + name); return null; }
        Collider collider = go.GetComponent<Collider>();
        return ToScreen(collider != null ? collider.bounds.center : go.transform.position);
    }

    static List<string> Words(string text) { return text.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList(); }

    // "click X Y" or "click NAME": a press and a release there.
    static void Click(string target)
    {
        Vector2? at = Where(Words(target));
        if (at == null) return;
        UnityEngine.Input.MoveMouse(at.Value);
        Frames(1);
        UnityEngine.Input.SetMouseButton(0, true);
        Frames(1);
        UnityEngine.Input.SetMouseButton(0, false);
        Frames(2);
    }

    // "drag FROM TO...", each a place as click takes it: a press at the first, a move over a few frames to each
    // next one in turn, a release at the last.
    static void Drag(string places)
    {
        List<string> words = Words(places);
        Vector2? from = Where(words);
        if (from == null || words.Count == 0) return;
        UnityEngine.Input.MoveMouse(from.Value);
        Frames(1);
        UnityEngine.Input.SetMouseButton(0, true);
        Frames(3);
        for (Vector2? to = Where(words); to != null; from = to, to = words.Count > 0 ? Where(words) : null)
            for (int i = 1; i <= 5; i++)
            {
                UnityEngine.Input.MoveMouse(Vector2.Lerp(from.Value, to.Value, i / 5f));
                Frames(1);
            }
        UnityEngine.Input.SetMouseButton(0, false);
        Frames(2);
    }

    static bool IsAt(Transform t, string path)
    {
        int slash = path.LastIndexOf('/');
        if (t == null || t.name != path.Substring(slash + 1)) return false;
        return slash < 0 || IsAt(t.parent, path.Substring(0, slash));
    }

    // The inverse of App.mousePosition: world units are the game's reference pixels.
    static Vector2 ToScreen(Vector3 world)
    {
        float x = world.x;
        if (App.screenSize != UI.viewSize)
            x = (x - (App.ScreenWidth - UI.viewSize.x) / 2f) * App.ScreenWidth / UI.viewSize.x;
        return new Vector2(x * UnityEngine.Screen.width / App.ScreenWidth, world.y * UnityEngine.Screen.height / App.ScreenHeight);
    }

    static void Tree()
    {
        Screen top = App.screenStack.Top();
        System.Console.WriteLine("top screen: " + (top == null ? "none" : top.name));
        foreach (GameObject root in Engine.roots.Where(o => o.activeInHierarchy)) Print(root.transform, 0);
    }

    static void Print(Transform t, int depth)
    {
        TextMesh text = t.GetComponent<TextMesh>();
        System.Console.WriteLine(new string(' ', depth * 2) + t.name + (text != null && text.text != "" ? " \"" + text.text + "\"" : ""));
        foreach (Transform child in t)
            if (child.gameObject.activeInHierarchy) Print(child, depth + 1);
    }
}
