/*
 * Holds an ordered list of page names without duplicates and the index of the page shown, and
 * marks chapter and scene progress as GameState flags. The pages belong to each instance, while
 * the progress methods are static and go straight to GameState.
 */
using System.Collections.Generic;

/// <summary>
/// The diary's map: the profile's pages (one a chapter) with the page shown, and, in GameState, the
/// chapters unlocked and completed and the scenes completed.
/// </summary>
public class Map {

  /// <summary>
  /// A key is the prefix plus the name, so chapter intro is unlocked under map_unlocked_intro.
  /// </summary>
  const string UNLOCKED = "map_unlocked_";
  const string COMPLETED = "map_completed_";
  const string SCENE_COMPLETED = "map_scene_completed_";

  public List<string> pages = new List<string>();
  public int currentPage;

  public int pagesCount { get { return pages.Count; } }

  public void AddPage(string page) {
    if (pages.Contains(page)) {
      return;
    }
    pages.Add(page);
  }

  public void SortPages() { pages.Sort(string.CompareOrdinal); }

  public void GoToPage(int page) {
    if (page >= 0 && page < pages.Count) {
      currentPage = page;
    }
  }

  public bool Prev() {
    if (currentPage <= 0) {
      return false;
    }
    currentPage--;
    return true;
  }

  public bool Next() {
    // With no pages the limit is -1, so Next returns false and the index stays where it is.
    if (currentPage >= pages.Count - 1) {
      return false;
    }
    currentPage++;
    return true;
  }

  public static void UnlockChapter(string chapter) { GameState.Set(UNLOCKED + chapter); }

  public static void CompleteChapter(string chapter) { GameState.Set(COMPLETED + chapter); }

  public static void CompleteScene(string scene) { GameState.Set(SCENE_COMPLETED + scene); }

  public static bool IsUnlocked(string chapter) { return GameState.Has(UNLOCKED + chapter); }

  public static bool IsCompleted(string chapter) { return GameState.Has(COMPLETED + chapter); }

  public static bool IsSceneCompleted(string scene) { return GameState.Has(SCENE_COMPLETED + scene); }
}
