/*
 * Initial builds a GlobalHintData from the XML text asset at c_levelData by handing the root
 * element to Read, and Write lays the same data out in the element and attribute layout that Read
 * parses. Each level becomes a <level name> element whose children are applyToolTask, toolTask,
 * zoom and portal entries, each with an available flag. Minigame and miniQuest elements are
 * siblings of the levels, not children. Feeding Write's output back to Read rebuilds all three
 * dictionaries.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// What the hint search knows of the scenes: each one's tasks, zooms and portals, the minigames'
/// ready state and the mini-quests. A new profile starts from the game's level data (misc/global_hint,
/// what the scenes record as they start in a new game); the profile keeps its own copy, rewritten as
/// the scenes start, and saves it.
/// </summary>
public class GlobalHintData {
  /// <summary>
  /// Keyed by level name; when Read meets a name twice, the later &lt;level&gt; element replaces
  /// the earlier one.
  /// </summary>
  public Dictionary<string, LevelInfo> GameInfo = new Dictionary<string, LevelInfo>();
  public Dictionary<string, bool> MGReadyStatesInfo = new Dictionary<string, bool>();
  public Dictionary<string, List<MiniQuestsInfo>> MiniQuestsInfo = new Dictionary<string, List<MiniQuestsInfo>>();
  /// <summary>
  /// Neither Write nor Read touches this list, so it is not part of the XML.
  /// </summary>
  public List<string> VisitedCandidates = new List<string>();

  public const string c_levelData = "misc/global_hint";

  /// <summary>
  /// The game's level data, a copy of its own; empty when the game has none.
  /// </summary>
  public static GlobalHintData Initial() {
    // The as cast also yields null if the asset exists but is not a TextAsset, so both cases give
    // empty data.
    TextAsset data = Resources.Load(c_levelData, typeof(TextAsset)) as TextAsset;
    if (data == null) {
      return new GlobalHintData();
    }
    XmlDocument doc = new XmlDocument();
    // LoadXml throws an XmlException when the text is not well-formed XML.
    doc.LoadXml(data.text);
    return Read(doc.DocumentElement);
  }

  public void Write(XmlElement parent) {
    foreach (KeyValuePair<string, LevelInfo> level in GameInfo) {
      XmlElement e = Add(parent, "level", "name", level.Key);
      foreach (ApplyToolTasksInfo info in level.Value.ApplyToolTasks) {
        // bool.ToString writes "True" or "False", which bool.Parse reads back without regard to
        // case.
        Add(e, "applyToolTask", "zone", info.zoneName, "tool", info.toolName, "available", info.available.ToString());
      }
      foreach (ToolTasksInfo info in level.Value.ToolTasks) {
        Add(e, "toolTask", "zone", info.zoneName, "available", info.available.ToString());
      }
      foreach (ZoomsInfo info in level.Value.Zooms) {
        Add(e, "zoom", "name", info.zoomName, "zone", info.zoneName, "available", info.available.ToString());
      }
      foreach (PortalsInfo info in level.Value.Portals) {
        Add(e, "portal", "name", info.levelName, "zone", info.zoneName, "available", info.available.ToString());
      }
    }
    foreach (KeyValuePair<string, bool> minigame in MGReadyStatesInfo) {
      Add(parent, "minigame", "name", minigame.Key, "ready", minigame.Value.ToString());
    }
    foreach (KeyValuePair<string, List<MiniQuestsInfo>> scene in MiniQuestsInfo) {
      foreach (MiniQuestsInfo info in scene.Value) {
        // Mini-quests are written as one flat element each that carries its scene name, and Read
        // groups them back into lists by scene.
        Add(parent, "miniQuest", "scene", scene.Key, "object", info.objectName, "state", info.readyStateName, "value", info.readyStateValue.ToString());
      }
    }
  }

  public static GlobalHintData Read(XmlElement parent) {
    GlobalHintData data = new GlobalHintData();
    foreach (XmlElement e in parent.SelectNodes("level")) {
      LevelInfo level = new LevelInfo();
      foreach (XmlElement info in e.ChildNodes) {
        // Parsed before the switch, so every child of a level needs a valid available attribute; a
        // missing one reads as "" and bool.Parse throws.
        bool available = bool.Parse(info.GetAttribute("available"));
        // Child elements with any other name are skipped.
        switch (info.Name) {
          case "applyToolTask": level.RegisterApplyToolTask(info.GetAttribute("zone"), info.GetAttribute("tool"), available); break;
          case "toolTask": level.RegisterToolTask(info.GetAttribute("zone"), available); break;
          case "zoom": level.RegisterZoom(info.GetAttribute("name"), info.GetAttribute("zone"), available); break;
          case "portal": level.RegisterPortal(info.GetAttribute("name"), info.GetAttribute("zone"), available); break;
        }
      }
      data.GameInfo[e.GetAttribute("name")] = level;
    }
    foreach (XmlElement e in parent.SelectNodes("minigame")) {
      data.MGReadyStatesInfo[e.GetAttribute("name")] = bool.Parse(e.GetAttribute("ready"));
    }
    foreach (XmlElement e in parent.SelectNodes("miniQuest")) {
      MiniQuestsInfo info = new MiniQuestsInfo();
      info.objectName = e.GetAttribute("object");
      info.readyStateName = e.GetAttribute("state");
      info.readyStateValue = bool.Parse(e.GetAttribute("value"));
      string scene = e.GetAttribute("scene");
      // The list for a scene is made on its first quest; later quests of that scene are appended
      // in document order.
      if (!data.MiniQuestsInfo.ContainsKey(scene)) {
        data.MiniQuestsInfo[scene] = new List<MiniQuestsInfo>();
      }
      data.MiniQuestsInfo[scene].Add(info);
    }
    return data;
  }

  /// <summary>
  /// Expects attributes as name, value pairs, for example ("name", "x", "ready", "True") sets two
  /// attributes.
  /// </summary>
  static XmlElement Add(XmlElement parent, string tag, params string[] attributes) {
    XmlElement e = parent.OwnerDocument.CreateElement(tag);
    for (int i = 0; i < attributes.Length; i += 2) {
      e.SetAttribute(attributes[i], attributes[i + 1]);
    }
    parent.AppendChild(e);
    return e;
  }
}
