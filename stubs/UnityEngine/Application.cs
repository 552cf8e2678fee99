// Engine stand-in (Unity is not rebuilt): Application's paths, platform, language, log callbacks, URL and quit.
using System;
using System.IO;

namespace UnityEngine {

  public static partial class Application {
    const string c_product = "kingdomofaurelia";
    static string s_dataPath, s_persistentDataPath;

    public delegate void LogCallback(string condition, string stackTrace, LogType type);
    static LogCallback s_logCallback;
    static bool s_inLogCallback;
    /// Every message logged (Debug.Log and the others), as the engine reports them.
    public static event LogCallback logMessageReceived;

    static Application() {
      Debug.logged += (condition, trace, type) => {
        if (s_inLogCallback) return;
        s_inLogCallback = true;
        try {
          if (s_logCallback != null) s_logCallback(condition, trace, type);
          if (logMessageReceived != null) logMessageReceived(condition, trace, type);
        } finally { s_inLogCallback = false; }
      };
    }
    public static void RegisterLogCallback(LogCallback handler) { s_logCallback = handler; }

    /// The game's data folder (src/, which holds scenes.txt and Resources/): the one found above the
    /// running assembly or the working directory, unless SetDataPath gave another.
    public static string dataPath {
      get {
        if (s_dataPath == null) {
          foreach (string start in new[] { Path.GetDirectoryName(typeof(Application).Assembly.Location), Directory.GetCurrentDirectory() })
            for (DirectoryInfo d = string.IsNullOrEmpty(start) ? null : new DirectoryInfo(start); d != null && s_dataPath == null; d = d.Parent)
              if (File.Exists(Path.Combine(d.FullName, "src", "scenes.txt"))) s_dataPath = Path.Combine(d.FullName, "src");
          if (s_dataPath == null) s_dataPath = Path.Combine(Directory.GetCurrentDirectory(), "src");
        }
        return s_dataPath;
      }
    }
    public static void SetDataPath(string dir) { s_dataPath = Path.GetFullPath(dir); s_scenes = null; Resources.s_loaded.Clear(); }

    /// Where the game saves: ~/.local/share/kingdomofaurelia unless SetPersistentDataPath gave another folder.
    public static string persistentDataPath {
      get {
        if (s_persistentDataPath == null)
          s_persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), c_product);
        Directory.CreateDirectory(s_persistentDataPath);
        return s_persistentDataPath;
      }
    }
    public static void SetPersistentDataPath(string dir) { s_persistentDataPath = Path.GetFullPath(dir); }

    public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
    public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
    public static bool isEditor { get { return false; } }
    public static bool isPlaying { get { return true; } }
    public static int targetFrameRate { get; set; } = -1;

    public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    public static void CaptureScreenshot(string filename) { }

    /// Set by Quit; the player stops after the frame in which it was set.
    public static bool quitRequested { get; private set; }
    /// Quits at the end of the frame: OnApplicationQuit goes to the active behaviours first.
    public static void Quit() {
      if (quitRequested) return;
      quitRequested = true;
      Engine.AtEndOfFrame(() => {
        foreach (MonoBehaviour mb in Engine.s_behaviours.ToArray())
          if (!mb.m_destroyed && mb.gameObject.activeInHierarchy) mb.Send("OnApplicationQuit");
      });
    }
  }
}
