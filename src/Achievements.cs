/*
 * Loads achievement ids, platform achievement ids and descriptions from a string-table text
 * resource, records which achievements the player has earned in game state, and reports new ones
 * to analytics and the social platform. Load runs once, on the first use of ids, GCID or
 * Description, and fills all three collections from keys that carry the id or description prefix.
 * SetEarned checks IsEarned first, so a second call for the same achievement does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Achievements {
  
  public const string PREFIX = "achievement_";
  const string DESCRIPTION_PATH = "misc/achievements_id_google";
  const string GCID_PREFIX = "gcid_";
  const string DESC_PREFIX = "description_";
  
  static Dictionary<string, string> s_GCIDs = null; // google play game achievement ids
  static Dictionary<string, string> s_descriptions;
  static List<string> s_ids;

  static bool s_loaded;

  /// <summary>
  /// Keys are read in table order, so a description whose id entry has not been read yet is logged
  /// as a mismatch but still stored; a repeated achievement name under one prefix makes
  /// Dictionary.Add throw.
  /// </summary>
  static void Load() {
    if (!s_loaded) {
      StringTable strings = new StringTable();
      TextAsset textAsset = Resources.Load(DESCRIPTION_PATH) as TextAsset;
      if (textAsset == null) {
        Debug.LogError("Achievemnts.Load : " + DESCRIPTION_PATH + " file not found");
      }
      strings.Load(textAsset.bytes);
      s_GCIDs = new Dictionary<string, string>();
      s_descriptions = new Dictionary<string, string> ();
      s_ids = new List<string> ();
      foreach (var key in strings.keys) {
        if (key.StartsWith(GCID_PREFIX)) {
          // Strips the prefix, so a key "gcid_first" gives the achievement name "first".
          string achievement = key.Substring(GCID_PREFIX.Length, key.Length - GCID_PREFIX.Length);
          s_GCIDs.Add(achievement, strings[key]);
          s_ids.Add(achievement);
        } else if (key.StartsWith (DESC_PREFIX)) {
          string achievement = key.Substring(DESC_PREFIX.Length, key.Length - DESC_PREFIX.Length);
          s_descriptions.Add (achievement, strings [key]);
          if (!s_ids.Contains (achievement)) {
            Debug.LogError ("Achievemnts.Load : " + DESCRIPTION_PATH + " ids mismatch");
          }
        }
      }

      s_loaded = true;
    }
  }

  public static List<string> ids {
    get {
      Load();
      return s_ids;
    }
  }

  public static string GCID(string achievement) {
    Load();
    // Throws KeyNotFoundException for a name that had no id entry in the table.
    return s_GCIDs [achievement];
  }

  public static string Description(string achievement) {
    Load();
    // Throws KeyNotFoundException for a name that had no description entry.
    return s_descriptions [achievement];
  }

  public static bool IsEarned(string achievement) {
    return GameState.Has(PREFIX + achievement);
  }

  public static void SetEarned(string achievement) {
    if (IsEarned (achievement)) {
      return;
    }
    // The analytics event is logged only when SetIfNot returns true for this per-achievement flag
    // key.
    if (AppState.SetIfNot ("flurry_event_achieve_unlocked_" + achievement, true)) {
      DebugUtils.Log("flurry event: achieve_unlocked " + achievement);
      Analytics.Flurry.Instance.LogEvent("achieve_unlocked",
                                          new Dictionary<string, string>{
                                                          {"t_log_cal", App.LogCalTime()},
                                                          {"t_log_play", App.LogPlayTime()},
                                                          {"achieve_ID", achievement}});
    }
    GameState.Set (PREFIX + achievement);
    GameState.Set ("last_earned_achievement", achievement);

    // Reports 100 percent progress under the platform id, so the achievement must have an id
    // entry; the callback only logs the result.
    Social.ReportProgress (GCID(achievement), 100.0, (bool success) => {
      Debug.Log ("achievement success: " + success);
    });
  }

}
