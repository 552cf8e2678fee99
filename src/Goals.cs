using System;
using System.Collections.Generic;

/// <summary>
/// The current profile's goals: a major goal (minor 0) and its minor goals 1 and up.
/// </summary>
public static class Goals {

  static List<int[]> all { get { return Profiles.active.goals; } } // major, minor, complete

  static int[] Find(int major, int minor) { return all.Find(g => g[0] == major && g[1] == minor); }

  public static void Add(int major, int minor) {
    if (Find(major, minor) == null) {
      all.Add(new int[] { major, minor, 0 });
    }
  }

  public static bool IsExists(int major, int minor) { return Find(major, minor) != null; }

  public static bool IsComplete(int major, int minor) {
    int[] goal = Find(major, minor);
    return goal != null && goal[2] != 0;
  }

  public static void SetComplete(int major, int minor) {
    Add(major, minor);
    Find(major, minor)[2] = 1;
  }

  /// <summary>
  /// The latest major goal reached (majors only grow as the story goes on); 0 before any.
  /// </summary>
  public static int GetCurrent() {
    int major = 0;
    foreach (int[] goal in all) {
      major = Math.Max(major, goal[0]);
    }
    return major;
  }

  public static int GetMinorCount(int major) { return all.FindAll(g => g[0] == major && g[1] > 0).Count; }
}
