using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using UnityEngine;

/// <summary>
/// The players' profiles. profiles.xml under Application.persistentDataPath lists them in order
/// with the current one; each profile is its own file, profiles/NAME.xml.
/// </summary>
public static class Profiles {

  const string INDEX_FILE = "profiles.xml";
  const string PROFILES_DIR = "profiles";

  static List<Profile> s_profiles = new List<Profile>();
  static Profile s_none = new Profile(string.Empty);

  public static Profile current { get; private set; }

  /// <summary>
  /// Names of the profiles whose files could not be read at Load; the menu reports and clears them.
  /// </summary>
  public static List<string> corruptProfiles = new List<string>();

  /// <summary>
  /// The profile that the game's state goes to: the current one, or an unsaved one while there is none.
  /// </summary>
  internal static Profile active { get { return current ?? s_none; } }

  internal static string PathOf(string name) {
    return Path.Combine(Path.Combine(Application.persistentDataPath, PROFILES_DIR), name + ".xml");
  }

  static string indexPath { get { return Path.Combine(Application.persistentDataPath, INDEX_FILE); } }

  /// <summary>
  /// Reads every listed profile; a file that fails is named in corruptProfiles and left out. True
  /// when a current profile was loaded.
  /// </summary>
  public static bool Load() {
    s_profiles.Clear();
    corruptProfiles.Clear();
    current = null;
    s_none = new Profile(string.Empty);
    if (!File.Exists(indexPath)) {
      return false;
    }
    XmlDocument index = new XmlDocument();
    try {
      index.Load(indexPath);
    } catch (Exception e) {
      Debug.LogError("Profiles.Load : " + indexPath + " " + e.Message);
      return false;
    }
    foreach (XmlElement e in index.DocumentElement.SelectNodes("profile")) {
      string name = e.GetAttribute("name");
      try {
        s_profiles.Add(Profile.Load(PathOf(name)));
      } catch (Exception ex) {
        Debug.LogError("Profiles.Load : profile " + name + " is corrupt: " + ex.Message);
        corruptProfiles.Add(name);
      }
    }
    SetCurrent(index.DocumentElement.GetAttribute("current"));
    return current != null;
  }

  /// <summary>
  /// Writes the list and every profile.
  /// </summary>
  public static void Save() {
    XmlDocument index = new XmlDocument();
    XmlElement root = index.CreateElement("profiles");
    index.AppendChild(root);
    if (current != null) {
      root.SetAttribute("current", current.name);
    }
    foreach (Profile profile in s_profiles) {
      XmlElement e = index.CreateElement("profile");
      e.SetAttribute("name", profile.name);
      root.AppendChild(e);
      profile.Save();
    }
    index.Save(indexPath);
  }

  static Profile Find(string name) { return s_profiles.Find(p => p.name == name); }

  /// <summary>
  /// Adds a new profile of that name; a name already there keeps its profile.
  /// </summary>
  public static void AddProfile(string name, bool makeCurrent) {
    if (Find(name) == null) {
      s_profiles.Add(new Profile(name));
    }
    if (makeCurrent) {
      SetCurrent(name);
    }
  }

  public static void Remove(string name) {
    Profile profile = Find(name);
    if (profile == null) {
      return;
    }
    s_profiles.Remove(profile);
    if (current == profile) {
      current = null;
    }
    File.Delete(PathOf(name));
    Save();
  }

  public static void SetCurrent(string name) { current = Find(name); }

  public static void ApplyCurrent() {
    if (current != null) {
      current.Apply();
    }
  }

  public static List<string> GetProfileNames() { return s_profiles.ConvertAll(p => p.name); }
}

/// <summary>
/// A player's settings (the casual mode's until a mode is chosen).
/// </summary>
public class ProfileOptions {
  public int gameType = -1;
  public int hintTime = 10;
  public int skipTime = 30;
  public bool showTips = true;
  public bool showHint = true;
  public bool showSkip = true;
  public bool showSparkles = true;
  public bool showZones = true;
  public bool showCursors = true;
  public bool showTutorial = true;
  public float musicVolume = 1f;
  public float soundVolume = 1f;
  public float interNoiseVolume = 1f;
  public float voiceVolume = 1f;
  public bool fullScreen = UnityEngine.Screen.fullScreen;
  public bool customCursor = true;
}

/// <summary>
/// One player: options, the level to go on from, and the game's progress (GameState values, tools,
/// goals, diary pages).
/// </summary>
public class Profile {

  public string name;
  public ProfileOptions options = new ProfileOptions();
  public string lastLevel = string.Empty;
  public Map map = new Map();
  public GlobalHintData GlobalHintData = GlobalHintData.Initial();

  internal Dictionary<string, object> states = new Dictionary<string, object>();
  internal List<Tool> tools = new List<Tool>();
  internal List<int[]> goals = new List<int[]>(); // major, minor, complete (0 or 1)

  public Profile(string name) {
    this.name = name;
  }

  internal void ResetProgress() {
    states.Clear();
    tools.Clear();
    goals.Clear();
    map = new Map();
    GlobalHintData = GlobalHintData.Initial();
  }

  /// <summary>
  /// Puts the options into effect: volumes, cursor and the full screen.
  /// </summary>
  public void Apply() {
    AudioSystem.MusicVolume = options.musicVolume;
    AudioSystem.SoundVolume = options.soundVolume;
    AudioSystem.InternoiseVolume = options.interNoiseVolume;
    AudioSystem.VoiceVolume = options.voiceVolume;
    App.useSystemCursor = !options.customCursor;
    if (UnityEngine.Screen.fullScreen != options.fullScreen) {
      App.SetFullscreen(options.fullScreen);
    }
  }

  static XmlElement Add(XmlElement parent, string tag) {
    XmlElement e = parent.OwnerDocument.CreateElement(tag);
    parent.AppendChild(e);
    return e;
  }

  public void Save() {
    XmlDocument doc = new XmlDocument();
    XmlElement root = doc.CreateElement("profile");
    doc.AppendChild(root);
    root.SetAttribute("name", name);
    root.SetAttribute("lastLevel", lastLevel);
    XmlElement opts = Add(root, "options");
    foreach (FieldInfo f in typeof(ProfileOptions).GetFields()) {
      opts.SetAttribute(f.Name, Convert.ToString(f.GetValue(options), CultureInfo.InvariantCulture));
    }
    GameState.Write(root, states);
    foreach (Tool tool in tools) {
      XmlElement e = Add(root, "tool");
      e.SetAttribute("name", tool.name);
      e.SetAttribute("state", tool.state.ToString());
      e.SetAttribute("piecesFound", tool.piecesFound.ToString());
    }
    foreach (int[] goal in goals) {
      XmlElement e = Add(root, "goal");
      e.SetAttribute("major", goal[0].ToString());
      e.SetAttribute("minor", goal[1].ToString());
      e.SetAttribute("complete", goal[2].ToString());
    }
    foreach (string page in map.pages) {
      Add(root, "page").SetAttribute("name", page);
    }
    GlobalHintData.Write(Add(root, "globalHint"));
    string path = Profiles.PathOf(name);
    Directory.CreateDirectory(Path.GetDirectoryName(path));
    doc.Save(path);
  }

  /// <summary>
  /// Throws when the file is missing or not a profile.
  /// </summary>
  internal static Profile Load(string path) {
    XmlDocument doc = new XmlDocument();
    doc.Load(path);
    XmlElement root = doc.DocumentElement;
    if (root.Name != "profile" || !root.HasAttribute("name")) {
      throw new FormatException("not a profile");
    }
    Profile profile = new Profile(root.GetAttribute("name"));
    profile.lastLevel = root.GetAttribute("lastLevel");
    XmlElement opts = (XmlElement)root.SelectSingleNode("options");
    foreach (FieldInfo f in typeof(ProfileOptions).GetFields()) {
      if (opts != null && opts.HasAttribute(f.Name)) {
        f.SetValue(profile.options, Convert.ChangeType(opts.GetAttribute(f.Name), f.FieldType, CultureInfo.InvariantCulture));
      }
    }
    GameState.Read(root, profile.states);
    foreach (XmlElement e in root.SelectNodes("tool")) {
      Tool registered;
      if (Tools.Registered().TryGetValue(e.GetAttribute("name"), out registered)) {
        profile.tools.Add(registered.Copy(int.Parse(e.GetAttribute("state")), int.Parse(e.GetAttribute("piecesFound"))));
      } else {
        Debug.LogWarning("Profile.Load : unknown tool " + e.GetAttribute("name"));
      }
    }
    foreach (XmlElement e in root.SelectNodes("goal")) {
      profile.goals.Add(new int[] { int.Parse(e.GetAttribute("major")), int.Parse(e.GetAttribute("minor")), int.Parse(e.GetAttribute("complete")) });
    }
    foreach (XmlElement e in root.SelectNodes("page")) {
      profile.map.pages.Add(e.GetAttribute("name"));
    }
    XmlElement globalHint = (XmlElement)root.SelectSingleNode("globalHint");
    if (globalHint != null) {
      profile.GlobalHintData = GlobalHintData.Read(globalHint);
    }
    return profile;
  }
}
