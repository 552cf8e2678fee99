using System.Collections.Generic;

/// <summary>
/// What the hint search knows of the scenes the profile went through (kept while the game runs).
/// </summary>
public class GlobalHintData {
  public Dictionary<string, LevelInfo> GameInfo = new Dictionary<string, LevelInfo>();
  public Dictionary<string, bool> MGReadyStatesInfo = new Dictionary<string, bool>();
  public Dictionary<string, List<MiniQuestsInfo>> MiniQuestsInfo = new Dictionary<string, List<MiniQuestsInfo>>();
  public List<string> VisitedCandidates = new List<string>();
}
