using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An inventory item. App registers one of each; the current profile holds copies of those found,
/// with their pieces and state.
/// </summary>
public class Tool {

  /// <summary>
  /// state values: NO for a used or invalid tool (it leaves the inventory), Found for one in it.
  /// </summary>
  public static class State {
    public const int NO = 0;
    public const int Found = 1;
  }

  public const int StateInactive = State.NO;

  public string name;
  public string localizedName;
  public string inventoryZoom;
  public int pieces = 1;
  public int piecesFound;
  public int state = State.Found;
  public bool flying;

  string m_iconPath;
  string m_imagePath;
  Texture m_icon;

  public Tool(string name, string iconPath, string imagePath) {
    this.name = name;
    localizedName = name;
    m_iconPath = iconPath;
    m_imagePath = imagePath;
  }

  public Texture icon {
    get {
      if (m_icon == null) {
        m_icon = Resources.Load(m_iconPath, typeof(Texture)) as Texture;
      }
      return m_icon;
    }
  }

  /// <summary>
  /// The image of the whole tool, or of piece pieceID (0 and up) of a tool in pieces.
  /// </summary>
  public Texture imageForPiece(int pieceID) {
    return Resources.Load(pieceID < 0 ? m_imagePath : m_imagePath + "_" + pieceID, typeof(Texture)) as Texture;
  }

  internal Tool Copy(int state, int piecesFound) {
    Tool tool = (Tool)MemberwiseClone();
    tool.state = state;
    tool.piecesFound = piecesFound;
    tool.flying = false;
    return tool;
  }
}

/// <summary>
/// The registered tools and the current profile's inventory, in the order found.
/// </summary>
public static class Tools {

  static Dictionary<string, Tool> s_registered = new Dictionary<string, Tool>();

  static List<Tool> held { get { return Profiles.active.tools; } }

  public static void RegisterTool(Tool tool) { s_registered[tool.name] = tool; }

  public static Dictionary<string, Tool> Registered() { return s_registered; }

  /// <summary>
  /// Puts a registered tool into the inventory with no pieces found; null for an unknown name or a
  /// tool the profile already has.
  /// </summary>
  public static Tool Add(string name) {
    Tool registered;
    if (name == null || !s_registered.TryGetValue(name, out registered)) {
      Debug.LogError("Tools.Add : unknown tool " + name);
      return null;
    }
    if (Have(name)) {
      return null;
    }
    Tool tool = registered.Copy(Tool.State.Found, 0);
    held.Add(tool);
    return tool;
  }

  public static void Remove(string name) { held.RemoveAll(t => t.name == name); }

  /// <summary>
  /// Whether the profile got the tool, used up or not.
  /// </summary>
  public static bool Have(string name) { return Get(name) != null; }

  public static Tool Get(string name) { return held.Find(t => t.name == name); }

  /// <summary>
  /// The tools still in the inventory (state not NO).
  /// </summary>
  public static List<Tool> GetAllAlive() { return held.FindAll(t => t.state != Tool.State.NO); }

  public static List<string> GetAllAliveNames() { return GetAllAlive().ConvertAll(t => t.name); }
}
