// Engine stand-in (Unity is not rebuilt): Unity 4's component shortcuts, the screen, quality and system settings, Animation and Animator.
using System.Collections.Generic;

namespace UnityEngine {

  public partial class Component {
    public Renderer renderer { get { return GetComponent<Renderer>(); } }
    public Collider collider { get { return GetComponent<Collider>(); } }
    public Camera camera { get { return GetComponent<Camera>(); } }
    public Animation animation { get { return GetComponent<Animation>(); } }
    public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
  }

  public sealed partial class GameObject {
    public Renderer renderer { get { return GetComponent<Renderer>(); } }
  }

  public partial struct Resolution {
    public int width { get; set; }
    public int height { get; set; }
  }

  /// The game window: 1280x720 unless set; the display it stands on is 1920x1080.
  public static partial class Screen {
    public static int width { get; private set; } = 1280;
    public static int height { get; private set; } = 720;
    public static bool fullScreen { get; set; }
    public static float dpi { get { return 96f; } }
    public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }
    public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
    public static Resolution[] GetResolution { get { return resolutions; } }
    public static void SetResolution(int width, int height, bool fullscreen) {
      Screen.width = width;
      Screen.height = height;
      fullScreen = fullscreen;
    }
  }

  public static partial class QualitySettings {
    public static int vSyncCount { get; set; } = 1;
  }

  public static partial class SystemInfo {
    public static string graphicsDeviceVersion { get { return "OpenGL 2.1"; } }
  }

  public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

  /// Legacy animation: the clips are art that is not here, so nothing plays.
  public sealed partial class Animation : Behaviour {
    public bool playAutomatically { get; set; } = true;
    public bool Play(PlayMode mode) { return false; }
    public void Stop() { }
  }

  /// Mecanim's controller: it keeps the parameters it is given; no clips play.
  public partial class Animator : Behaviour {
    readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
    public void SetBool(string name, bool value) { m_bools[name] = value; }
  }
}
