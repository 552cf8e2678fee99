// Engine stand-in (Unity is not rebuilt): platform names, the touch keyboard as on a desktop build, Android bridges and Social, never signed in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {

  public enum SystemLanguage { Belarusian, Dutch, English, French, German, Italian, Portuguese, Russian, Spanish, Ukrainian, Unknown }
  public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

  public static partial class SleepTimeout {
    public const int NeverSleep = -1;
    public const int SystemSetting = -2;
  }

  public enum TouchScreenKeyboardType { Default }

  /// On a desktop the keyboard is never shown: it keeps the text it is given and is never done;
  /// the keys come through Input and the GUI events.
  public partial class TouchScreenKeyboard {
    public static bool hideInput { get; set; }
    public string text { get; set; }
    public bool active { get; set; }
    public bool done { get { return false; } }
    TouchScreenKeyboard(string text) { this.text = text ?? ""; }
    public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true) {
      return new TouchScreenKeyboard(text);
    }
  }

  /// No Java here: calls are logged and answer the default value.
  public partial class AndroidJavaObject : IDisposable {
    readonly string m_className;
    public AndroidJavaObject(string className, params object[] args) { m_className = className; }
    void Log(string method) { Debug.Log("Android call not supported: " + m_className + "." + method); }
    public void Call(string methodName, params object[] args) { Log(methodName); }
    public T Call<T>(string methodName, params object[] args) { Log(methodName); return default(T); }
    public void CallStatic(string methodName, params object[] args) { Log(methodName); }
    public T CallStatic<T>(string methodName, params object[] args) { Log(methodName); return default(T); }
    public void Dispose() { }
  }
  public partial class AndroidJavaClass : AndroidJavaObject {
    public AndroidJavaClass(string className) : base(className) { }
  }

  /// No social platform: the local user is never signed in and reports fail.
  public static partial class Social {
    sealed class LocalUser : ILocalUser {
      public bool authenticated { get { return false; } }
      public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
    }
    static readonly ILocalUser s_localUser = new LocalUser();
    public static ILocalUser localUser { get { return s_localUser; } }
    public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
    public static void ShowAchievementsUI() { }
  }
}

namespace UnityEngine.SocialPlatforms {
  public partial interface ILocalUser {
    bool authenticated { get; }
    void Authenticate(Action<bool> callback);
  }
}
